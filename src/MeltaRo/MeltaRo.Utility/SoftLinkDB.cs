using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Download link details
    /// </summary>
    public class SoftLinkDetails
    {
        /// <summary>
        /// Download address
        /// </summary>
        public string Address;
    }

    /// <summary>
    /// Download links; a link belongs to the software SoftID (a temporary ID while the software is being added)
    /// </summary>
    public class SoftLinkDB
    {
        /// <summary>
        /// Gets a software's links: LinkID, LinkName, Address, Hits, AddTime, SoftID, Status, Sort
        /// </summary>
        public OleDbDataReader GetSoftLinks(int softID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT LinkID,LinkName,Address,Hits,AddTime,SoftID,Status,Sort FROM SoftLink WHERE SoftID = " + softID + " ORDER BY Sort,LinkID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Number of links of a software
        /// </summary>
        public int GetSoftLinkCount(int softID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Count(*) FROM SoftLink WHERE SoftID = " + softID, myConnection);
            myConnection.Open();
            int result = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Gets a link's details (empty when there is no such link)
        /// </summary>
        public SoftLinkDetails GetSoftLinkDetails(int linkID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Address FROM SoftLink WHERE LinkID = " + linkID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            SoftLinkDetails result = new SoftLinkDetails();
            if (myReader.Read())
                result.Address = myReader.GetString(0);
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds a link to a software
        /// </summary>
        public void AddSoftLink(string linkName, string address, int hits, DateTime addTime, int softID, StatusFlag status, int sort)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO SoftLink (LinkName,Address,Hits,AddTime,SoftID,Status,Sort) VALUES (?,?," + hits + ",?," + softID + "," + (int)status + "," + sort + ")", myConnection);
            myCommand.Parameters.AddWithValue("@LinkName", linkName);
            myCommand.Parameters.AddWithValue("@Address", address);
            myCommand.Parameters.AddWithValue("@AddTime", addTime);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Updates a link; its hit count stays
        /// </summary>
        public void UpdateSoftLink(int linkID, string linkName, string address, DateTime addTime, int softID, StatusFlag status, int sort)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE SoftLink SET LinkName = ?,Address = ?,AddTime = ?,SoftID = " + softID + ",Status = " + (int)status + ",Sort = " + sort + " WHERE LinkID = " + linkID, myConnection);
            myCommand.Parameters.AddWithValue("@LinkName", linkName);
            myCommand.Parameters.AddWithValue("@Address", address);
            myCommand.Parameters.AddWithValue("@AddTime", addTime);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Gives the links made under a temporary ID to the software just added
        /// </summary>
        public void UpdateSoftLinks(int softID, int tempID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE SoftLink SET SoftID = " + softID + " WHERE SoftID = " + tempID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a link
        /// </summary>
        public void DeleteSoftLink(int linkID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM SoftLink WHERE LinkID = " + linkID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
