/*
 * Keeps the list of blocked IP addresses in the FiltrateIP table, with one row per address and an
 * ID used for removal. Each method opens its own connection. The add method inserts a new row on
 * every call, so the same address can appear more than once.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Blocked IP addresses
    /// </summary>
    public class FiltrateIPDB
    {
        /// <summary>
        /// Gets every blocked address
        /// </summary>
        public OleDbDataReader GetFiltrateIPs()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Addresses come back in ID order, which is the order the rows were added.
            OleDbCommand myCommand = new OleDbCommand("SELECT FiltrateIPID,IP FROM FiltrateIP ORDER BY FiltrateIPID", myConnection);
            myConnection.Open();
            // The caller must close the reader; CloseConnection then closes the connection too.
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Blocks an address
        /// </summary>
        public void AddFiltrateIP(string ip)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO FiltrateIP (IP) VALUES (?)", myConnection);
            // The address is passed as an OleDb parameter, exactly as given.
            myCommand.Parameters.AddWithValue("@IP", ip);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Unblocks an address
        /// </summary>
        public void DeleteFiltrateIP(int filtrateIPID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Rows are removed by ID, not by address.
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM FiltrateIP WHERE FiltrateIPID = " + filtrateIPID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
