/*
 * Reads and writes company information pages in the CompanyInfo table, each linked to a
 * CompanyInfoCat row by CompanyInfoCatID. Every method opens its own connection, and no state is
 * kept between calls. Titles and contents are bound as positional ? parameters in the order they
 * appear in the SQL, while IDs, IsShow and Sort are joined into the text as numbers. Readers are
 * returned open with CommandBehavior.CloseConnection, so the caller's Close releases the
 * connection. Adding a page returns its new ID, read back on the same connection.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Company information details
    /// </summary>
    public class CompanyInfoDetails
    {
        /// <summary>
        /// Category
        /// </summary>
        public int CompanyInfoCatID;
        /// <summary>
        /// Title
        /// </summary>
        public string InfoTitle;
        /// <summary>
        /// Content (HTML)
        /// </summary>
        public string InfoContent;
    }

    /// <summary>
    /// Company information pages
    /// </summary>
    public class CompanyInfoDB
    {
        /// <summary>
        /// Gets every page with its category name
        /// </summary>
        public DataTable GetCompanyInfosTable()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            DataTable result = new DataTable();
            // The LEFT JOIN keeps pages whose category row is missing; their CategoryName column
            // is DBNull. Fill opens and closes the still-closed connection itself.
            new OleDbDataAdapter("SELECT i.CompanyInfoID,i.InfoTitle,i.CompanyInfoCatID,c.CategoryName,i.IsShow,i.Sort FROM CompanyInfo i LEFT JOIN CompanyInfoCat c ON i.CompanyInfoCatID = c.CompanyInfoCatID ORDER BY i.Sort,i.CompanyInfoID", myConnection).Fill(result);
            return result;
        }

        /// <summary>
        /// Gets the pages of a category
        /// </summary>
        public OleDbDataReader GetCompanyInfos(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Only ID and title are read. Pages come in Sort order, with ties broken by ID.
            OleDbCommand myCommand = new OleDbCommand("SELECT CompanyInfoID,InfoTitle FROM CompanyInfo WHERE CompanyInfoCatID = " + categoryID + " ORDER BY Sort,CompanyInfoID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets a page's details (empty when there is no such page)
        /// </summary>
        public CompanyInfoDetails GetCompanyInfoDetails(int infoID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT CompanyInfoCatID,InfoTitle,InfoContent FROM CompanyInfo WHERE CompanyInfoID = " + infoID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            CompanyInfoDetails result = new CompanyInfoDetails();
            // With no matching row, the result keeps its defaults: CompanyInfoCatID 0 and null
            // title and content.
            if (myReader.Read())
            {
                result.CompanyInfoCatID = myReader.GetInt32(0);
                result.InfoTitle = myReader.GetString(1);
                result.InfoContent = myReader.GetString(2);
            }
            // Closing the reader also closes the connection.
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds a page and returns its ID
        /// </summary>
        public int AddCompanyInfo(string infoTitle, string infoContent, int categoryID, int isShow, int sort)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // The two ? placeholders are filled by position, so InfoTitle must be added before
            // InfoContent.
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO CompanyInfo (InfoTitle,InfoContent,CompanyInfoCatID,IsShow,Sort) VALUES (?,?," + categoryID + "," + isShow + "," + sort + ")", myConnection);
            myCommand.Parameters.AddWithValue("@InfoTitle", infoTitle);
            myCommand.Parameters.AddWithValue("@InfoContent", infoContent);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // @@IDENTITY reports the last ID generated on this connection, so it has to run on the
            // same open connection before Close.
            int result = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Updates a page
        /// </summary>
        public void UpdateCompanyInfo(int infoID, string infoTitle, string infoContent, int categoryID, int isShow, int sort)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // The parameters again follow the ? order: title first, then content. infoID chooses
            // the row.
            OleDbCommand myCommand = new OleDbCommand("UPDATE CompanyInfo SET InfoTitle = ?,InfoContent = ?,CompanyInfoCatID = " + categoryID + ",IsShow = " + isShow + ",Sort = " + sort + " WHERE CompanyInfoID = " + infoID, myConnection);
            myCommand.Parameters.AddWithValue("@InfoTitle", infoTitle);
            myCommand.Parameters.AddWithValue("@InfoContent", infoContent);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a page
        /// </summary>
        public void DeleteCompanyInfo(int infoID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Only the page row is removed; its category is left untouched.
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM CompanyInfo WHERE CompanyInfoID = " + infoID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
