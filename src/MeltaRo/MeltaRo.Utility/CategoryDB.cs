using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Product category details
    /// </summary>
    public class CategoryDetails
    {
        /// <summary>
        /// Category name
        /// </summary>
        public string Name;
        /// <summary>
        /// Parent category, 0 for a top category
        /// </summary>
        public int ParentID;
        /// <summary>
        /// Depth in the tree, 0 for a top category
        /// </summary>
        public int Depth;
        /// <summary>
        /// Ancestor IDs from the root, e.g. "0,3" (the category itself not included)
        /// </summary>
        public string ParentPath;
        /// <summary>
        /// The category's own ID and those of all its descendants, e.g. "3,7,9"
        /// </summary>
        public string ChildIDs;
        /// <summary>
        /// ProductField IDs of the category, separated by '|'
        /// </summary>
        public string CustomField;
        /// <summary>
        /// Products per page in the category list
        /// </summary>
        public int ProductPageSize;
        /// <summary>
        /// Whether it shows in the top bar
        /// </summary>
        public bool InBar;
        /// <summary>
        /// Whether it shows in the navigation menu
        /// </summary>
        public bool InNav;
        /// <summary>
        /// Logo (HTML)
        /// </summary>
        public string Logo;
        /// <summary>
        /// Advert shown beside the products (HTML)
        /// </summary>
        public string ProductAd;
        /// <summary>
        /// Head advert (HTML)
        /// </summary>
        public string HeadAd;
    }

    /// <summary>
    /// Product category tree operations
    /// </summary>
    public class CategoryDB
    {
        /// <summary>
        /// The columns shared by the list queries.
        /// </summary>
        private const string ListColumns = "CategoryID,[Name],ParentID,Depth,Sort,InBar,InNav,IsShow,IsActive,Url,ProductPageSize";

        /// <summary>
        /// Gets the categories in tree order (each followed by its sub-categories, siblings by Sort); all = every category, otherwise only those with each switch given true set
        /// </summary>
        public DataTable GetSortCategories(bool all, bool inBar, bool inNav, bool isActive, bool isShow)
        {
            // "1 = 1" lets each filter be appended with AND, whichever ones are on.
            string where = " WHERE 1 = 1";
            if (!all)
            {
                if (inBar) where += " AND InBar = 1";
                if (inNav) where += " AND InNav = 1";
                if (isActive) where += " AND IsActive = 1";
                if (isShow) where += " AND IsShow = 1";
            }
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbDataAdapter myAdapter = new OleDbDataAdapter("SELECT " + ListColumns + " FROM Category" + where + " ORDER BY Sort, CategoryID", myConnection);
            DataTable categories = new DataTable();
            myAdapter.Fill(categories);
            // Clone copies only the schema. AddChildren fills the rows in tree order.
            DataTable result = categories.Clone();
            // Starts at the top (ParentID 0). A category whose parent was filtered out is
            // unreachable, so it and its whole subtree are left out.
            AddChildren(categories, result, 0);
            return result;
        }

        /// <summary>
        /// Copies the children of parentID, each followed by its own children, from categories to result (tree order;
        /// also for the news and software category trees)
        /// </summary>
        internal static void AddChildren(DataTable categories, DataTable result, int parentID)
        {
            // ParentID links must form a tree. A cycle would recurse until the stack overflows.
            foreach (DataRow row in categories.Select("ParentID = " + parentID, "Sort, CategoryID"))
            {
                result.ImportRow(row);
                AddChildren(categories, result, Convert.ToInt32(row["CategoryID"]));
            }
        }

        /// <summary>
        /// Gets the active categories shown in the top bar (CategoryID, Name, Url)
        /// </summary>
        public OleDbDataReader GetCategoriesInBar()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Sorting by Depth first puts every top category before any deeper one.
            OleDbCommand myCommand = new OleDbCommand("SELECT CategoryID,[Name],Url FROM Category WHERE InBar = 1 AND IsActive = 1 ORDER BY Depth, Sort, CategoryID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets the active sub-categories of a category (0 = the top categories), by Sort
        /// </summary>
        public OleDbDataReader GetSubCategories(int parentID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT CategoryID,[Name],Url,Depth FROM Category WHERE ParentID = " + parentID + " AND IsActive = 1 ORDER BY Sort, CategoryID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets a category's details (empty details when there is no such category)
        /// </summary>
        public CategoryDetails GetCategoryDetails(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT [Name],ParentID,Depth,ParentPath,ChildIDs,CustomField,ProductPageSize,InBar,InNav,Logo,ProductAd,HeadAd FROM Category WHERE CategoryID = " + categoryID, myConnection);
            myConnection.Open();
            // CloseConnection lets closing the reader below also close the connection.
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            CategoryDetails result = new CategoryDetails();
            // An unknown ID leaves null strings, zeros and false.
            if (myReader.Read())
            {
                result.Name = myReader.GetString(0);
                result.ParentID = myReader.GetInt32(1);
                result.Depth = myReader.GetInt32(2);
                result.ParentPath = myReader.GetString(3);
                result.ChildIDs = myReader.GetString(4);
                result.CustomField = myReader.GetString(5);
                result.ProductPageSize = myReader.GetInt32(6);
                // InBar and InNav are read as boolean columns.
                result.InBar = myReader.GetBoolean(7);
                result.InNav = myReader.GetBoolean(8);
                result.Logo = myReader.GetString(9);
                result.ProductAd = myReader.GetString(10);
                result.HeadAd = myReader.GetString(11);
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Gets a category's name ("" when there is no such category)
        /// </summary>
        public string GetCategoryNameFromID(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT [Name] FROM Category WHERE CategoryID = " + categoryID, myConnection);
            myConnection.Open();
            object result = myCommand.ExecuteScalar();
            myConnection.Close();
            // No row gives a null scalar, which Convert.ToString turns into "".
            return Convert.ToString(result);
        }

        /// <summary>
        /// Shows or hides the category in the navigation menu
        /// </summary>
        public void ChangeInNavStatus(int categoryID, bool inNav)
        {
            SetFlag(categoryID, "InNav", inNav);
        }

        /// <summary>
        /// Shows or hides the category in the top bar
        /// </summary>
        public void ChangeInBarStatus(int categoryID, bool inBar)
        {
            SetFlag(categoryID, "InBar", inBar);
        }

        /// <summary>
        /// Sets whether the category is shown
        /// </summary>
        public void ChangeIsShowStatus(int categoryID, bool isShow)
        {
            SetFlag(categoryID, "IsShow", isShow);
        }

        /// <summary>
        /// Enables or disables the category
        /// </summary>
        public void ChangeActiveStatus(int categoryID, bool isActive)
        {
            SetFlag(categoryID, "IsActive", isActive);
        }

        private static void SetFlag(int categoryID, string column, bool value)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // The column name is concatenated into the SQL. It comes only from the fixed names in
            // the methods above.
            OleDbCommand myCommand = new OleDbCommand("UPDATE Category SET " + column + " = " + (value ? "1" : "0") + " WHERE CategoryID = " + categoryID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Moves a category one place up ("U") or down ("D") among its siblings
        /// </summary>
        public void ChangeCatSort(int categoryID, string type)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Siblings are the categories with the same ParentID, in the order they are shown.
            OleDbDataAdapter myAdapter = new OleDbDataAdapter("SELECT CategoryID,Sort FROM Category WHERE ParentID = (SELECT ParentID FROM Category WHERE CategoryID = " + categoryID + ") ORDER BY Sort, CategoryID", myConnection);
            DataTable siblings = new DataTable();
            myAdapter.Fill(siblings);
            for (int i = 0; i < siblings.Rows.Count; i++)
            {
                if (Convert.ToInt32(siblings.Rows[i]["CategoryID"]) != categoryID)
                    continue;
                // "U" takes the previous sibling. Any other type takes the next one.
                int j = type == "U" ? i - 1 : i + 1;
                // The first category moving up or the last moving down does nothing.
                if (j >= 0 && j < siblings.Rows.Count)
                {
                    myConnection.Open();
                    // Swaps the two Sort values, for example 2 and 3 become 3 and 2. If both
                    // values are equal the swap changes nothing and CategoryID decides the order.
                    new OleDbCommand("UPDATE Category SET Sort = " + siblings.Rows[j]["Sort"] + " WHERE CategoryID = " + categoryID, myConnection).ExecuteNonQuery();
                    new OleDbCommand("UPDATE Category SET Sort = " + siblings.Rows[i]["Sort"] + " WHERE CategoryID = " + siblings.Rows[j]["CategoryID"], myConnection).ExecuteNonQuery();
                    myConnection.Close();
                }
                // Stops after the category is found. An unknown ID leaves everything unchanged.
                break;
            }
        }

        /// <summary>
        /// "hidden" for the up arrow ("U") of the first sibling and the down arrow ("D") of the last, otherwise "visible"
        /// </summary>
        public string GetCatArrayVisibility(int sort, int parentID, string type)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT " + (type == "U" ? "Min" : "Max") + "(Sort) FROM Category WHERE ParentID = " + parentID, myConnection);
            myConnection.Open();
            // With no siblings Max and Min are DBNull, whose text "" never equals a number, so the
            // arrow stays visible.
            string edge = myCommand.ExecuteScalar().ToString();
            myConnection.Close();
            // A type other than "U" or "D" always gives "visible".
            return (type == "U" || type == "D") && edge == sort.ToString() ? "hidden" : "visible";
        }

        /// <summary>
        /// Adds a category after its siblings; ResetAllCategory then fills its tree columns
        /// </summary>
        /// <returns>the new CategoryID</returns>
        public int AddCategory(string name, string customField, int parentID, bool isActive, int depth, int productPageSize, bool inBar, bool inNav,
            string url, string logo, string productAd, string headAd, DateTime updateTime, int hits)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            // New categories go last among their siblings, for example Sorts 1 to 4 give 5. With
            // no siblings the result is "" and becomes 1.
            string sort = new OleDbCommand("SELECT Max(Sort) + 1 FROM Category WHERE ParentID = " + parentID, myConnection).ExecuteScalar().ToString();
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Category ([Name],CustomField,ParentID,IsActive,Depth,ProductPageSize,InBar,InNav,Url,Logo,ProductAd,HeadAd,UpdateTime,Sort,IsShow,ParentPath,ChildIDs)"
                + " VALUES (?,?," + parentID + "," + (isActive ? "1" : "0") + "," + depth + "," + productPageSize + "," + (inBar ? "1" : "0") + "," + (inNav ? "1" : "0")
                + ",?,?,?,?,?," + (sort == "" ? "1" : sort) + ",1,'','')", myConnection);
            // These bind to "?" by position: Name, CustomField, Url, Logo, ProductAd, HeadAd,
            // UpdateTime.
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@CustomField", customField);
            myCommand.Parameters.AddWithValue("@Url", url);
            myCommand.Parameters.AddWithValue("@Logo", logo);
            myCommand.Parameters.AddWithValue("@ProductAd", productAd);
            myCommand.Parameters.AddWithValue("@HeadAd", headAd);
            myCommand.Parameters.AddWithValue("@UpdateTime", updateTime);
            myCommand.ExecuteNonQuery();
            // @@IDENTITY is the last ID generated on this connection, so it must be read on it
            // before Close.
            int categoryID = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            return categoryID;
        }

        /// <summary>
        /// Updates a category's own fields; a new parent puts it after its new siblings. The tree columns, IsActive and IsShow keep their values (ResetAllCategory recomputes the tree)
        /// </summary>
        public void UpdateCategory(int categoryID, string name, string customField, int parentID, bool isActive, string parentPath, string childIDs, int productPageSize,
            int depth, int rootID, int child, int sort, bool isShow, bool inBar, bool inNav, string url, string logo, string productAd, string headAd, DateTime updateTime, int hits)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            string sortSql = "";
            // categoryID must exist, since an unknown ID gives a null scalar and ToString throws.
            // The parents are compared as text.
            if (new OleDbCommand("SELECT ParentID FROM Category WHERE CategoryID = " + categoryID, myConnection).ExecuteScalar().ToString() != parentID.ToString())
            {
                string last = new OleDbCommand("SELECT Max(Sort) + 1 FROM Category WHERE ParentID = " + parentID, myConnection).ExecuteScalar().ToString();
                // A category moved to a new parent is put after its new siblings, with 1 when it
                // has none.
                sortSql = ",Sort = " + (last == "" ? "1" : last);
            }
            OleDbCommand myCommand = new OleDbCommand("UPDATE Category SET [Name] = ?,CustomField = ?,ParentID = " + parentID + ",ProductPageSize = " + productPageSize
                + ",InBar = " + (inBar ? "1" : "0") + ",InNav = " + (inNav ? "1" : "0") + ",Url = ?,Logo = ?,ProductAd = ?,HeadAd = ?,UpdateTime = ?" + sortSql
                + " WHERE CategoryID = " + categoryID, myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@CustomField", customField);
            myCommand.Parameters.AddWithValue("@Url", url);
            myCommand.Parameters.AddWithValue("@Logo", logo);
            myCommand.Parameters.AddWithValue("@ProductAd", productAd);
            myCommand.Parameters.AddWithValue("@HeadAd", headAd);
            myCommand.Parameters.AddWithValue("@UpdateTime", updateTime);
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a category with all its sub-categories and their product links
        /// </summary>
        public void DeleteCategory(int categoryID)
        {
            // ChildIDs holds the category and all its descendants, so the IN lists cover the whole
            // subtree.
            string ids = GetCategoryDetails(categoryID).ChildIDs;
            // Falls back to the category's own ID when ChildIDs has not been filled yet or the
            // category does not exist.
            if (ids == null || ids == "")
                ids = categoryID.ToString();
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            // Only the product links are removed. The products themselves stay.
            new OleDbCommand("DELETE FROM CatProduct WHERE CategoryID IN (" + ids + ")", myConnection).ExecuteNonQuery();
            new OleDbCommand("DELETE FROM Category WHERE CategoryID IN (" + ids + ")", myConnection).ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Recomputes Depth, ParentPath and ChildIDs of every category from ParentID, and numbers the sub-categories of categoryID 1, 2, 3… in their order
        /// </summary>
        public void ResetAllCategory(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // The whole table is loaded once, so the traversal runs on this copy and is not
            // affected by the updates it makes.
            OleDbDataAdapter myAdapter = new OleDbDataAdapter("SELECT CategoryID,ParentID,Sort FROM Category ORDER BY Sort, CategoryID", myConnection);
            DataTable categories = new DataTable();
            myAdapter.Fill(categories);
            myConnection.Open();
            // Top categories get depth 0 and path "0". Categories not reachable from 0 keep their
            // old tree columns.
            ResetChildren(categories, myConnection, 0, 0, "0");
            int sort = 1;
            // Uses the Sort values loaded above, for example sub-categories with Sorts 2, 5 and 9
            // become 1, 2 and 3.
            foreach (DataRow row in categories.Select("ParentID = " + categoryID, "Sort, CategoryID"))
                new OleDbCommand("UPDATE Category SET Sort = " + sort++ + " WHERE CategoryID = " + row["CategoryID"], myConnection).ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>Writes the tree columns below parentID; returns the IDs of the sub-categories and all their descendants.</summary>
        private static string ResetChildren(DataTable categories, OleDbConnection myConnection, int parentID, int depth, string parentPath)
        {
            string all = "";
            foreach (DataRow row in categories.Select("ParentID = " + parentID, "Sort, CategoryID"))
            {
                int id = Convert.ToInt32(row["CategoryID"]);
                // Descendants are handled first so that the parent's ChildIDs can include them.
                // For example, 3 with child 7, which has child 9, gives 3 the ChildIDs "3,7,9",
                // and 9 gets ParentPath "0,3,7" and Depth 2.
                string descendants = ResetChildren(categories, myConnection, id, depth + 1, parentPath + "," + id);
                string childIDs = id + (descendants == "" ? "" : "," + descendants);
                new OleDbCommand("UPDATE Category SET Depth = " + depth + ",ParentPath = '" + parentPath + "',ChildIDs = '" + childIDs + "' WHERE CategoryID = " + id, myConnection).ExecuteNonQuery();
                // Collects the IDs of all sub-categories and their descendants as a
                // comma-separated list, which is empty when there are none.
                all += (all == "" ? "" : ",") + childIDs;
            }
            return all;
        }
    }
}
