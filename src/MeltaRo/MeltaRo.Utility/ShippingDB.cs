using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Shipping method details
    /// </summary>
    public class ShippingDetails
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name;
        /// <summary>
        /// Default price formula in W (weight), P (price), Q (quantity) and C (ceiling)
        /// </summary>
        public string Price;
        /// <summary>
        /// Description
        /// </summary>
        public string Description;
    }

    /// <summary>
    /// Shipping method database operations
    /// </summary>
    public class ShippingDB
    {
        /// <summary>
        /// Gets the shipping methods (ShippingID, Name, Price, Description)
        /// </summary>
        public OleDbDataReader GetShippings()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT ShippingID,[Name],Price,Description FROM Shipping ORDER BY ShippingID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets a shipping method's details; an empty one when there is no such method
        /// </summary>
        public ShippingDetails GetShippingDetails(int shippingID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT [Name],Price,Description FROM Shipping WHERE ShippingID = " + shippingID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            ShippingDetails result = new ShippingDetails();
            result.Name = result.Price = result.Description = "";
            if (myReader.Read())
            {
                result.Name = myReader.GetString(0);
                result.Price = myReader.GetString(1);
                result.Description = myReader.GetString(2);
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds a shipping method
        /// </summary>
        /// <returns>the new ShippingID</returns>
        public int AddShipping(string name, string price, string description)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Shipping ([Name],Price,Description) VALUES (?,?,?)", myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@Price", price);
            myCommand.Parameters.AddWithValue("@Description", description);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            int result = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Saves a shipping method
        /// </summary>
        /// <returns>the number of rows saved</returns>
        public int UpdateShipping(int shippingID, string name, string price, string description)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Shipping SET [Name] = ?,Price = ?,Description = ? WHERE ShippingID = " + shippingID, myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@Price", price);
            myCommand.Parameters.AddWithValue("@Description", description);
            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Deletes a shipping method with its area formulas
        /// </summary>
        public void DeleteShipping(int shippingID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            new OleDbCommand("DELETE FROM ShippingPrice WHERE ShippingID = " + shippingID, myConnection).ExecuteNonQuery();
            new OleDbCommand("DELETE FROM Shipping WHERE ShippingID = " + shippingID, myConnection).ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
