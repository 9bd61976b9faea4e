/*
 * Reads and writes the rows of the CompanyInfoCat table through OleDb. Each method builds its own
 * connection from ConnectionString.GetConnectionString, so no connection or state is shared
 * between calls. Category names go in as positional ? parameters, while IDs, IsShow and Sort are
 * joined into the SQL text as numbers. The list method hands back an open reader that the caller
 * must close. Deleting a category removes only its own row and leaves any CompanyInfo rows that
 * point at it.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Company information category details
    /// </summary>
    public class CompanyInfoCatDetails
    {
        /// <summary>
        /// Category name
        /// </summary>
        public string CategoryName;
    }

    /// <summary>
    /// Company information categories
    /// </summary>
    public class CompanyInfoCatDB
    {
        /// <summary>
        /// Gets every category
        /// </summary>
        public OleDbDataReader GetCompanyInfoCats()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Sort comes first and the ID breaks ties, so rows with Sort 0 and IDs 3 and 5 are
            // returned as 3, then 5.
            OleDbCommand myCommand = new OleDbCommand("SELECT CompanyInfoCatID,CategoryName,IsShow,Sort FROM CompanyInfoCat ORDER BY Sort,CompanyInfoCatID", myConnection);
            myConnection.Open();
            // CloseConnection ties the connection to the reader: it closes only when the caller
            // closes the returned reader.
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets a category's details (empty when there is no such category)
        /// </summary>
        public CompanyInfoCatDetails GetCompanyInfoCatDetails(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT CategoryName FROM CompanyInfoCat WHERE CompanyInfoCatID = " + categoryID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            CompanyInfoCatDetails result = new CompanyInfoCatDetails();
            // With no matching row, the result comes back with CategoryName still null rather than
            // throwing.
            if (myReader.Read())
                result.CategoryName = myReader.GetString(0);
            // Closing the reader also closes the connection, because of CloseConnection.
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds a category
        /// </summary>
        public void AddCompanyInfoCat(string categoryName, int isShow, int sort)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // OleDb binds ? placeholders by position, so the single added parameter fills the
            // CategoryName slot.
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO CompanyInfoCat (CategoryName,IsShow,Sort) VALUES (?," + isShow + "," + sort + ")", myConnection);
            myCommand.Parameters.AddWithValue("@CategoryName", categoryName);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Updates a category
        /// </summary>
        public void UpdateCompanyInfoCat(int categoryID, string categoryName, int isShow, int sort)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // The one ? is CategoryName. The other values are concatenated, and categoryID picks
            // the row to update.
            OleDbCommand myCommand = new OleDbCommand("UPDATE CompanyInfoCat SET CategoryName = ?,IsShow = " + isShow + ",Sort = " + sort + " WHERE CompanyInfoCatID = " + categoryID, myConnection);
            myCommand.Parameters.AddWithValue("@CategoryName", categoryName);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a category
        /// </summary>
        public void DeleteCompanyInfoCat(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM CompanyInfoCat WHERE CompanyInfoCatID = " + categoryID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
