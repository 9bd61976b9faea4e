using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// News category details
    /// </summary>
    public class NewsCategoryDetails
    {
        /// <summary>
        /// Category name
        /// </summary>
        public string CategoryName;
        /// <summary>
        /// Description
        /// </summary>
        public string Readme;
        /// <summary>
        /// Whether the category is shown
        /// </summary>
        public bool IsActive;
    }

    /// <summary>
    /// News categories, a tree: ParentID 0 for a top category; RootID and Depth are kept by ResetAllNewsCategories
    /// </summary>
    public class NewsCategoryDB
    {
        /// <summary>
        /// Gets every category in tree order, with Depth; inactive ones too when showAll
        /// </summary>
        public DataTable GetSortCategories(bool showAll)
        {
            return GetSortCategories(showAll, 0);
        }

        /// <summary>
        /// Gets the categories under a top category (0 for all) in tree order, with Depth; inactive ones too when showAll
        /// </summary>
        public DataTable GetSortCategories(bool showAll, int rootID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            DataTable categories = new DataTable();
            new OleDbDataAdapter("SELECT CategoryID,CategoryName,ParentID,RootID,Depth,Sort,IsActive,Readme FROM NewsCategory WHERE 1 = 1"
                + (showAll ? "" : " AND IsActive = 1") + (rootID != 0 ? " AND RootID = " + rootID : "") + " ORDER BY Sort,CategoryID", myConnection).Fill(categories);
            DataTable result = categories.Clone();
            CategoryDB.AddChildren(categories, result, 0);
            return result;
        }

        /// <summary>
        /// Gets a category's details (empty when there is no such category)
        /// </summary>
        public NewsCategoryDetails GetNewsCategoryDetails(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT CategoryName,Readme,IsActive FROM NewsCategory WHERE CategoryID = " + categoryID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            NewsCategoryDetails result = new NewsCategoryDetails();
            if (myReader.Read())
            {
                result.CategoryName = myReader.GetString(0);
                result.Readme = myReader.GetString(1);
                result.IsActive = myReader.GetValue(2).ToString() == "1";
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Parent of a category, 0 for a top category
        /// </summary>
        public int GetParentID(int categoryID)
        {
            return GetColumn("ParentID", categoryID);
        }

        /// <summary>
        /// Top category a category belongs to, 0 when there is no such category
        /// </summary>
        public int GetRootID(int categoryID)
        {
            return GetColumn("RootID", categoryID);
        }

        /// <summary>
        /// Reads an int column of a category, 0 when there is no such category
        /// </summary>
        private int GetColumn(string column, int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT " + column + " FROM NewsCategory WHERE CategoryID = " + categoryID, myConnection);
            myConnection.Open();
            string result = myCommand.ExecuteScalar().ToString();
            myConnection.Close();
            return result == "" ? 0 : int.Parse(result);
        }

        /// <summary>
        /// Adds a category at the end of the sort order and returns its ID; ResetAllNewsCategories places it in the tree
        /// </summary>
        public int AddNewsCategory(string categoryName, int parentID, bool isActive, string readme)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            string sort = new OleDbCommand("SELECT Max(Sort) + 1 FROM NewsCategory", myConnection).ExecuteScalar().ToString();
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO NewsCategory (CategoryName,ParentID,IsActive,Readme,Sort) VALUES (?," + parentID + "," + (isActive ? 1 : 0) + ",?," + (sort == "" ? "1" : sort) + ")", myConnection);
            myCommand.Parameters.AddWithValue("@CategoryName", categoryName);
            myCommand.Parameters.AddWithValue("@Readme", readme);
            myCommand.ExecuteNonQuery();
            int result = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Updates a category's name, sort number and shown flag (the list's inline edit)
        /// </summary>
        public void UpdateNewsCategory(int categoryID, string categoryName, int sort, bool isActive)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE NewsCategory SET CategoryName = ?,Sort = " + sort + ",IsActive = " + (isActive ? 1 : 0) + " WHERE CategoryID = " + categoryID, myConnection);
            myCommand.Parameters.AddWithValue("@CategoryName", categoryName);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Updates a category's name, parent, shown flag and description; ResetAllNewsCategories places it in the tree
        /// </summary>
        public void UpdateNewsCategoryInfo(int categoryID, string categoryName, int parentID, bool isActive, string readme)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE NewsCategory SET CategoryName = ?,ParentID = " + parentID + ",IsActive = " + (isActive ? 1 : 0) + ",Readme = ? WHERE CategoryID = " + categoryID, myConnection);
            myCommand.Parameters.AddWithValue("@CategoryName", categoryName);
            myCommand.Parameters.AddWithValue("@Readme", readme);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Sets RootID and Depth of a category and everything under it from their parents (every category for 0)
        /// </summary>
        public void ResetAllNewsCategories(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            DataTable categories = new DataTable();
            new OleDbDataAdapter("SELECT CategoryID,ParentID,RootID,Depth FROM NewsCategory", myConnection).Fill(categories);
            myConnection.Open();
            DataRow[] start = categories.Select(categoryID == 0 ? "ParentID = 0" : "CategoryID = " + categoryID);
            foreach (DataRow row in start)
            {
                DataRow[] parent = categories.Select("CategoryID = " + row["ParentID"]);
                if (parent.Length == 0)
                    ResetBranch(myConnection, categories, row, Convert.ToInt32(row["CategoryID"]), 0);
                else
                    ResetBranch(myConnection, categories, row, Convert.ToInt32(parent[0]["RootID"]), Convert.ToInt32(parent[0]["Depth"]) + 1);
            }
            myConnection.Close();
        }

        /// <summary>
        /// Writes RootID and Depth of a category, then of its children one level deeper (a parent chain that loops stops)
        /// </summary>
        private void ResetBranch(OleDbConnection myConnection, DataTable categories, DataRow row, int rootID, int depth)
        {
            if (depth > categories.Rows.Count)
                return;
            new OleDbCommand("UPDATE NewsCategory SET RootID = " + rootID + ",Depth = " + depth + " WHERE CategoryID = " + row["CategoryID"], myConnection).ExecuteNonQuery();
            foreach (DataRow child in categories.Select("ParentID = " + row["CategoryID"]))
                ResetBranch(myConnection, categories, child, rootID, depth + 1);
        }

        /// <summary>
        /// Deletes a category with everything under it, and their news
        /// </summary>
        public void DeleteNewsCategory(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            DataTable categories = new DataTable();
            new OleDbDataAdapter("SELECT CategoryID,ParentID,Sort FROM NewsCategory", myConnection).Fill(categories);
            DataTable branch = categories.Clone();
            CategoryDB.AddChildren(categories, branch, categoryID);
            string ids = categoryID.ToString();
            foreach (DataRow row in branch.Rows)
                ids += "," + row["CategoryID"];
            myConnection.Open();
            new OleDbCommand("DELETE FROM News WHERE CategoryID IN (" + ids + ")", myConnection).ExecuteNonQuery();
            new OleDbCommand("DELETE FROM NewsCategory WHERE CategoryID IN (" + ids + ")", myConnection).ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
