using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Software category details
    /// </summary>
    public class SoftCategoryDetails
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
    /// Software categories, a tree: ParentID 0 for a top category; RootID and Depth follow from the parents
    /// </summary>
    public class SoftCategoryDB
    {
        /// <summary>
        /// Gets every category in tree order, with Depth; inactive ones too when showAll
        /// </summary>
        public DataTable GetSortCategories(bool showAll)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            DataTable categories = new DataTable();
            new OleDbDataAdapter("SELECT CategoryID,CategoryName,ParentID,RootID,Depth,Sort,IsActive,Readme FROM SoftCategory"
                + (showAll ? "" : " WHERE IsActive = 1") + " ORDER BY Sort,CategoryID", myConnection).Fill(categories);
            DataTable result = categories.Clone();
            CategoryDB.AddChildren(categories, result, 0);
            return result;
        }

        /// <summary>
        /// Gets the shown top categories
        /// </summary>
        public OleDbDataReader GetTopCategories()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT CategoryID,CategoryName,Readme FROM SoftCategory WHERE ParentID = 0 AND IsActive = 1 ORDER BY Sort,CategoryID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets a category's details (empty when there is no such category)
        /// </summary>
        public SoftCategoryDetails GetSoftCategoryDetails(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT CategoryName,Readme,IsActive FROM SoftCategory WHERE CategoryID = " + categoryID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            SoftCategoryDetails result = new SoftCategoryDetails();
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
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT ParentID FROM SoftCategory WHERE CategoryID = " + categoryID, myConnection);
            myConnection.Open();
            string result = myCommand.ExecuteScalar().ToString();
            myConnection.Close();
            return result == "" ? 0 : int.Parse(result);
        }

        /// <summary>
        /// Adds a category at the end of the sort order, under parentID
        /// </summary>
        public void AddSoftCategory(string categoryName, int parentID, bool isActive, string readme)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            string sort = new OleDbCommand("SELECT Max(Sort) + 1 FROM SoftCategory", myConnection).ExecuteScalar().ToString();
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO SoftCategory (CategoryName,ParentID,IsActive,Readme,Sort) VALUES (?," + parentID + "," + (isActive ? 1 : 0) + ",?," + (sort == "" ? "1" : sort) + ")", myConnection);
            myCommand.Parameters.AddWithValue("@CategoryName", categoryName);
            myCommand.Parameters.AddWithValue("@Readme", readme);
            myCommand.ExecuteNonQuery();
            int categoryID = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            ResetCategory(categoryID);
        }

        /// <summary>
        /// Updates a category's name, parent, shown flag and description
        /// </summary>
        public void UpdateSoftCategory(int categoryID, string categoryName, int parentID, bool isActive, string readme)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE SoftCategory SET CategoryName = ?,ParentID = " + parentID + ",IsActive = " + (isActive ? 1 : 0) + ",Readme = ? WHERE CategoryID = " + categoryID, myConnection);
            myCommand.Parameters.AddWithValue("@CategoryName", categoryName);
            myCommand.Parameters.AddWithValue("@Readme", readme);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
            ResetCategory(categoryID);
        }

        /// <summary>
        /// Updates a category's name, sort number and shown flag (the list's inline edit)
        /// </summary>
        public void UpdateSoftCategory(int categoryID, string categoryName, int sort, bool isActive)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE SoftCategory SET CategoryName = ?,Sort = " + sort + ",IsActive = " + (isActive ? 1 : 0) + " WHERE CategoryID = " + categoryID, myConnection);
            myCommand.Parameters.AddWithValue("@CategoryName", categoryName);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Sets RootID and Depth of a category and everything under it from its parent
        /// </summary>
        private void ResetCategory(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            DataTable categories = new DataTable();
            new OleDbDataAdapter("SELECT CategoryID,ParentID,RootID,Depth FROM SoftCategory", myConnection).Fill(categories);
            myConnection.Open();
            DataRow row = categories.Select("CategoryID = " + categoryID)[0];
            DataRow[] parent = categories.Select("CategoryID = " + row["ParentID"]);
            if (parent.Length == 0)
                ResetBranch(myConnection, categories, row, categoryID, 0);
            else
                ResetBranch(myConnection, categories, row, Convert.ToInt32(parent[0]["RootID"]), Convert.ToInt32(parent[0]["Depth"]) + 1);
            myConnection.Close();
        }

        /// <summary>
        /// Writes RootID and Depth of a category, then of its children one level deeper (a parent chain that loops stops)
        /// </summary>
        private void ResetBranch(OleDbConnection myConnection, DataTable categories, DataRow row, int rootID, int depth)
        {
            if (depth > categories.Rows.Count)
                return;
            new OleDbCommand("UPDATE SoftCategory SET RootID = " + rootID + ",Depth = " + depth + " WHERE CategoryID = " + row["CategoryID"], myConnection).ExecuteNonQuery();
            foreach (DataRow child in categories.Select("ParentID = " + row["CategoryID"]))
                ResetBranch(myConnection, categories, child, rootID, depth + 1);
        }
    }
}
