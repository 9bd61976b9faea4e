using System;
using System.Data;
using System.Data.OleDb;
using static MeltaRo.Utility.OleDbHelper;

namespace MeltaRo.Utility
{
    /// <summary>
    /// A product in a member's favourites
    /// </summary>
    public class FavoriteDetails
    {
        /// <summary>
        /// The product
        /// </summary>
        public int ProductID;
    }

    /// <summary>
    /// Members' favourite products
    /// </summary>
    public class FavoriteDB
    {
        /// <summary>
        /// A member's favourites with the product's name and price
        /// </summary>
        public DataTable GetFavoritesTable(int memberID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT f.FavoriteID,f.ProductID,p.Name,p.MemberPrice,f.AddTime FROM Favorite f INNER JOIN Product p ON f.ProductID = p.ProductID"
                + " WHERE f.MemberID = " + memberID + " ORDER BY f.FavoriteID DESC", myConnection);
            DataTable result = new DataTable();
            adapter.Fill(result);
            return result;
        }

        /// <summary>
        /// Gets a favourite
        /// </summary>
        public FavoriteDetails GetFavoriteDetails(int favoriteID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT ProductID FROM Favorite WHERE FavoriteID = " + favoriteID, myConnection);
            FavoriteDetails result = new FavoriteDetails();
            myConnection.Open();
            result.ProductID = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// How often a member has a product in the favourites
        /// </summary>
        public int GetCount(int memberID, int productID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT COUNT(*) FROM Favorite WHERE MemberID = " + memberID + " AND ProductID = " + productID, myConnection);
            myConnection.Open();
            int result = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Adds a product to a member's favourites
        /// </summary>
        public void AddFavorite(int memberID, int productID, DateTime addTime)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Favorite (MemberID,ProductID,AddTime) VALUES (" + memberID + "," + productID + ",?)", myConnection);
            myCommand.Parameters.AddWithValue("@AddTime", addTime);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a favourite
        /// </summary>
        public void DeleteFavorite(int favoriteID)
        {
            Execute("DELETE FROM Favorite WHERE FavoriteID = " + favoriteID);
        }

        /// <summary>
        /// Deletes all favourites
        /// </summary>
        public void DeleteFavorite()
        {
            Execute("DELETE FROM Favorite");
        }

        /// <summary>
        /// Deletes a product from all favourites
        /// </summary>
        public void DeleteFavoriteByProductID(int productID)
        {
            Execute("DELETE FROM Favorite WHERE ProductID = " + productID);
        }
    }
}
