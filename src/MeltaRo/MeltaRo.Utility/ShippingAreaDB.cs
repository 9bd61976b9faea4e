using System;
using System.Data;
using System.Data.OleDb;
using static MeltaRo.Utility.OleDbHelper;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Shipping area details
    /// </summary>
    public class ShippingAreaDetails
    {
        /// <summary>
        /// Shipping area ID
        /// </summary>
        public int ShippingAreaID;
        /// <summary>
        /// Name
        /// </summary>
        public string Name;
        /// <summary>
        /// Area code, the {Area} of order numbers
        /// </summary>
        public string Code;
        /// <summary>
        /// Parent area, 0 for a top area
        /// </summary>
        public int ParentID;
        /// <summary>
        /// Description
        /// </summary>
        public string Description;
    }

    /// <summary>
    /// Shipping area database operations (two levels: top areas and their sub-areas)
    /// </summary>
    public class ShippingAreaDB
    {
        private const string AreaColumns = "ShippingAreaID,[Name],Code,ParentID,Description";

        /// <summary>
        /// Gets the top areas (ShippingAreaID, Name, Code, ParentID, Description)
        /// </summary>
        public OleDbDataReader GetTopShippingAreas()
        {
            return GetSubAreas(0);
        }

        /// <summary>
        /// Gets the sub-areas of an area (ShippingAreaID, Name, Code, ParentID, Description)
        /// </summary>
        public OleDbDataReader GetSubAreas(int parentID)
        {
            return Reader("SELECT " + AreaColumns + " FROM ShippingArea WHERE ParentID = " + parentID + " ORDER BY ShippingAreaID");
        }

        /// <summary>
        /// Gets the sub-areas of an area for the price list (ShippingAreaID, Name, ParentID)
        /// </summary>
        public OleDbDataReader GetSubAreasForPrice(int parentID)
        {
            return Reader("SELECT ShippingAreaID,[Name],ParentID FROM ShippingArea WHERE ParentID = " + parentID + " ORDER BY ShippingAreaID");
        }

        /// <summary>
        /// Gets the number of sub-areas of an area
        /// </summary>
        public int GetSubAreaCount(int parentID)
        {
            return int.Parse(Scalar("SELECT COUNT(*) FROM ShippingArea WHERE ParentID = " + parentID).ToString());
        }

        /// <summary>
        /// Gets an area's name, "" when there is no such area
        /// </summary>
        public string GetShippingAreaName(int shippingAreaID)
        {
            return Scalar("SELECT [Name] FROM ShippingArea WHERE ShippingAreaID = " + shippingAreaID).ToString();
        }

        /// <summary>
        /// Gets an area's details; an empty one when there is no such area
        /// </summary>
        public ShippingAreaDetails GetShippingAreaDetails(int shippingAreaID)
        {
            OleDbDataReader myReader = Reader("SELECT " + AreaColumns + " FROM ShippingArea WHERE ShippingAreaID = " + shippingAreaID);
            ShippingAreaDetails result = new ShippingAreaDetails();
            result.Name = result.Code = result.Description = "";
            if (myReader.Read())
            {
                result.ShippingAreaID = myReader.GetInt32(0);
                result.Name = myReader.GetString(1);
                result.Code = myReader.GetString(2);
                result.ParentID = myReader.GetInt32(3);
                result.Description = myReader.GetString(4);
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds an area
        /// </summary>
        /// <returns>the new ShippingAreaID</returns>
        public int AddShippingArea(string name, string code, int parentID, string description)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO ShippingArea ([Name],Code,ParentID,Description) VALUES (?,?," + parentID + ",?)", myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@Code", code);
            myCommand.Parameters.AddWithValue("@Description", description);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            int result = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Saves an area
        /// </summary>
        /// <returns>the number of rows saved</returns>
        public int UpdateShippingArea(int shippingAreaID, string name, string code, int parentID, string description)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE ShippingArea SET [Name] = ?,Code = ?,ParentID = " + parentID + ",Description = ? WHERE ShippingAreaID = " + shippingAreaID, myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@Code", code);
            myCommand.Parameters.AddWithValue("@Description", description);
            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Deletes an area with its sub-areas and their price formulas
        /// </summary>
        public void DeleteShippingArea(int shippingAreaID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            new OleDbCommand("DELETE FROM ShippingPrice WHERE ShippingAreaID IN (SELECT ShippingAreaID FROM ShippingArea WHERE ShippingAreaID = "
                + shippingAreaID + " OR ParentID = " + shippingAreaID + ")", myConnection).ExecuteNonQuery();
            new OleDbCommand("DELETE FROM ShippingArea WHERE ShippingAreaID = " + shippingAreaID + " OR ParentID = " + shippingAreaID, myConnection).ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
