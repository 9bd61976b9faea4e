using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Links between products and their categories (written by ProductDB.AddProduct/UpdateProduct)
    /// </summary>
    public class CatProductDB
    {
        /// <summary>
        /// Whether the product is in the category
        /// </summary>
        public bool IsCatProductExist(int categoryID, int productID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Count(*) FROM CatProduct WHERE CategoryID = " + categoryID + " AND ProductID = " + productID, myConnection);
            myConnection.Open();
            int count = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            // Any number of matching rows, including duplicates, counts as true.
            return count > 0;
        }

        /// <summary>
        /// Gets the first category the product was put in, 0 when it is in none
        /// </summary>
        public int GetFirstProductCategoryID(int productID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // "First" means the link with the lowest CatProductID.
            OleDbCommand myCommand = new OleDbCommand("SELECT TOP 1 CategoryID FROM CatProduct WHERE ProductID = " + productID + " ORDER BY CatProductID", myConnection);
            myConnection.Open();
            // When there is no row the scalar is null, and Convert.ToString gives "", which maps
            // to 0.
            string categoryID = Convert.ToString(myCommand.ExecuteScalar());
            myConnection.Close();
            return categoryID == "" ? 0 : int.Parse(categoryID);
        }
    }
}
