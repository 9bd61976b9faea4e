using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Friendly link details
    /// </summary>
    public class LinkDetails
    {
        /// <summary>
        /// Site name
        /// </summary>
        public string Name;
        /// <summary>
        /// Site address
        /// </summary>
        public string Url;
        /// <summary>
        /// Remark
        /// </summary>
        public string Remark;
        /// <summary>
        /// Logo image address, "" for a text link
        /// </summary>
        public string Logo;
        /// <summary>
        /// Time the link was added
        /// </summary>
        public DateTime AddTime;
        /// <summary>
        /// Sort order
        /// </summary>
        public int Sort;
        /// <summary>
        /// Whether the link is shown on the home page
        /// </summary>
        public bool Home;
        /// <summary>
        /// Whether the link is approved
        /// </summary>
        public bool Passed;
    }

    /// <summary>
    /// Friendly links
    /// </summary>
    public class LinkDB
    {
        /// <summary>
        /// WHERE clause of a link list: "nopass" the links not yet approved, "pass" the approved ones, anything else all
        /// </summary>
        private string Where(string type)
        {
            return type == "nopass" ? " WHERE Passed = 0" : type == "pass" ? " WHERE Passed = 1" : "";
        }

        /// <summary>
        /// Gets the links of a list (see Where) in sort order
        /// </summary>
        public OleDbDataReader GetLinks(string type)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT LinkID,[Name],Url,Remark,Logo,AddTime,Sort,InNav,Home,Passed FROM Link" + Where(type) + " ORDER BY Sort,LinkID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Smallest ("asc") or largest ("desc") sort number of a list, 0 when it is empty
        /// </summary>
        public int GetSort(string type, string order)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT " + (order == "asc" ? "Min" : "Max") + "(Sort) FROM Link" + Where(type), myConnection);
            myConnection.Open();
            string result = myCommand.ExecuteScalar().ToString();
            myConnection.Close();
            return result == "" ? 0 : int.Parse(result);
        }

        /// <summary>
        /// Gets a link's details (empty when there is no such link)
        /// </summary>
        public LinkDetails GetLinkDetails(int linkID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT [Name],Url,Remark,Logo,AddTime,Sort,Home,Passed FROM Link WHERE LinkID = " + linkID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            LinkDetails result = new LinkDetails();
            if (myReader.Read())
            {
                result.Name = myReader.GetString(0);
                result.Url = myReader.GetString(1);
                result.Remark = myReader.GetString(2);
                result.Logo = myReader.GetString(3);
                result.AddTime = myReader.GetDateTime(4);
                result.Sort = myReader.GetInt32(5);
                result.Home = myReader.GetValue(6).ToString() == "1";
                result.Passed = myReader.GetValue(7).ToString() == "1";
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds a link at the end of the sort order and returns its ID
        /// </summary>
        public int AddLink(string name, string url, string remark, string logo, DateTime addTime, bool home, bool passed)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            string sort = new OleDbCommand("SELECT Max(Sort) + 1 FROM Link", myConnection).ExecuteScalar().ToString();
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Link ([Name],Url,Remark,Logo,AddTime,Sort,Home,Passed) VALUES (?,?,?,?,?,"
                + (sort == "" ? "1" : sort) + "," + (home ? 1 : 0) + "," + (passed ? 1 : 0) + ")", myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@Url", url);
            myCommand.Parameters.AddWithValue("@Remark", remark);
            myCommand.Parameters.AddWithValue("@Logo", logo);
            myCommand.Parameters.AddWithValue("@AddTime", addTime);
            myCommand.ExecuteNonQuery();
            int result = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Updates a link and returns the number of rows changed
        /// </summary>
        public int UpdateLink(int linkID, string name, string url, string remark, string logo, DateTime addTime, int sort, bool home, bool passed)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Link SET [Name] = ?,Url = ?,Remark = ?,Logo = ?,AddTime = ?,Sort = " + sort
                + ",Home = " + (home ? 1 : 0) + ",Passed = " + (passed ? 1 : 0) + " WHERE LinkID = " + linkID, myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@Url", url);
            myCommand.Parameters.AddWithValue("@Remark", remark);
            myCommand.Parameters.AddWithValue("@Logo", logo);
            myCommand.Parameters.AddWithValue("@AddTime", addTime);
            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Deletes a link
        /// </summary>
        public void DeleteLink(int linkID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM Link WHERE LinkID = " + linkID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Moves a link one place up ("U") or down ("D")
        /// </summary>
        public void ChangeSort(int linkID, string type)
        {
            OleDbHelper.SwapSort("Link", "LinkID", linkID, null, type);
        }

        /// <summary>
        /// Shows (1) or hides (0) a link in the site's link bar
        /// </summary>
        public void ChangeInNavStatus(int linkID, int newStatus)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Link SET InNav = " + newStatus + " WHERE LinkID = " + linkID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Shows (1) or hides (0) a link on the home page
        /// </summary>
        public void ChangeInNavHome(int linkID, int newStatus)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Link SET Home = " + newStatus + " WHERE LinkID = " + linkID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
