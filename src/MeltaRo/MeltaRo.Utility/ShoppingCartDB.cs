using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using static MeltaRo.Utility.OleDbHelper;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Shopping cart database operations; a cart is the rows of ShoppingCart under one cart ID
    /// </summary>
    public class ShoppingCartDB
    {
        /// <summary>
        /// Gets the cart ID of the current visitor, kept in the session and a cookie, so that it stays the same across login
        /// </summary>
        public string GetShoppingCartId()
        {
            HttpContext context = HttpContext.Current;
            if (context.Session != null && context.Session["ShoppingCartID"] != null)
                return context.Session["ShoppingCartID"].ToString();
            HttpCookie cookie = context.Request.Cookies["ShoppingCartID"];
            string cartID;
            if (cookie != null && cookie.Value != "")
                cartID = cookie.Value;
            else
            {
                cartID = Guid.NewGuid().ToString();
                context.Response.Cookies.Add(new HttpCookie("ShoppingCartID", cartID));
            }
            if (context.Session != null)
                context.Session["ShoppingCartID"] = cartID;
            return cartID;
        }

        /// <summary>
        /// Gets a negative number made from the cart ID, to own records of the current visitor before their real owner is saved
        /// </summary>
        public int GetTempID()
        {
            int hash = 0;
            foreach (char c in GetShoppingCartId())
                hash = unchecked(hash * 31 + c);
            return -(hash & 0x7fffffff) - 1;
        }

        /// <summary>
        /// Puts a product with its option items into a cart, adding the quantity to the row already there
        /// </summary>
        /// <returns>the cart record ID</returns>
        public int AddCartProduct(string cartID, int quantity, int productID, string items, DateTime dateCreated)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT RecordID FROM ShoppingCart WHERE CartID = ? AND ProductID = " + productID + " AND Items = ?", myConnection);
            myCommand.Parameters.AddWithValue("@CartID", cartID);
            myCommand.Parameters.AddWithValue("@Items", items);
            myConnection.Open();
            object recordID = myCommand.ExecuteScalar();
            if (recordID is DBNull)
            {
                myCommand = new OleDbCommand("INSERT INTO ShoppingCart (CartID,Quantity,ProductID,Items,DateCreated) VALUES (?," + quantity + "," + productID + ",?,?)", myConnection);
                myCommand.Parameters.AddWithValue("@CartID", cartID);
                myCommand.Parameters.AddWithValue("@Items", items);
                myCommand.Parameters.AddWithValue("@DateCreated", dateCreated);
                myCommand.ExecuteNonQuery();
                recordID = new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar();
            }
            else
                new OleDbCommand("UPDATE ShoppingCart SET Quantity = Quantity + " + quantity + " WHERE RecordID = " + recordID, myConnection).ExecuteNonQuery();
            myConnection.Close();
            return int.Parse(recordID.ToString());
        }

        /// <summary>
        /// Gets the rows of a cart with their products (RecordID, ProductID, Name, MemberPrice, Quantity, Items, Weight, Score, IsDiscount, SubTotal)
        /// </summary>
        public OleDbDataReader GetItems(string cartID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT ShoppingCart.RecordID,ShoppingCart.ProductID,Product.[Name],Product.MemberPrice,ShoppingCart.Quantity,ShoppingCart.Items,"
                + "Product.Weight,Product.Score,Product.IsDiscount,Product.MemberPrice * ShoppingCart.Quantity AS SubTotal"
                + " FROM ShoppingCart INNER JOIN Product ON ShoppingCart.ProductID = Product.ProductID WHERE ShoppingCart.CartID = ? ORDER BY ShoppingCart.RecordID", myConnection);
            myCommand.Parameters.AddWithValue("@CartID", cartID);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets the product of a cart record
        /// </summary>
        public int GetProductID(int recordID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT ProductID FROM ShoppingCart WHERE RecordID = " + recordID, myConnection);
            myConnection.Open();
            object result = myCommand.ExecuteScalar();
            myConnection.Close();
            return result is DBNull ? 0 : int.Parse(result.ToString());
        }

        /// <summary>
        /// Sets the quantity of a cart record
        /// </summary>
        public void UpdateItem(int recordID, int quantity)
        {
            Execute("UPDATE ShoppingCart SET Quantity = " + quantity + " WHERE RecordID = " + recordID);
        }

        /// <summary>
        /// Takes a product with the given option items out of a cart
        /// </summary>
        public void RemoveItem(string cartID, int productID, string items)
        {
            Execute("DELETE FROM ShoppingCart WHERE CartID = ? AND ProductID = " + productID + " AND Items = ?", cartID, items ?? "");
        }

        /// <summary>
        /// Takes a product out of every cart
        /// </summary>
        public void RemoveItem(int productID)
        {
            Execute("DELETE FROM ShoppingCart WHERE ProductID = " + productID);
        }

        /// <summary>
        /// Empties every cart
        /// </summary>
        public void RemoveItem()
        {
            Execute("DELETE FROM ShoppingCart");
        }

        /// <summary>
        /// Empties a cart
        /// </summary>
        public void ClearCart(string cartID)
        {
            Execute("DELETE FROM ShoppingCart WHERE CartID = ?", cartID);
        }

        /// <summary>
        /// Gets the number of rows in a cart
        /// </summary>
        public int GetItemCount(string cartID)
        {
            return (int)Scalar("SELECT COUNT(*) FROM ShoppingCart WHERE CartID = ?", cartID);
        }

        /// <summary>
        /// Gets the number of pieces in a cart
        /// </summary>
        public int GetTotalQuantity(string cartID)
        {
            return (int)Scalar("SELECT Sum(Quantity) FROM ShoppingCart WHERE CartID = ?", cartID);
        }

        /// <summary>
        /// Gets the goods total of a cart at member prices, without option items
        /// </summary>
        public decimal GetTotalPrice(string cartID)
        {
            decimal total = 0;
            OleDbDataReader myReader = GetItems(cartID);
            while (myReader.Read())
                total += myReader.GetDecimal(3) * myReader.GetInt32(4);
            myReader.Close();
            return total;
        }

        /// <summary>
        /// Gets the goods total of the products of a cart that allow member discount, at the given percent of their price
        /// </summary>
        public decimal GetDiscountTotalPrice(string cartID, float percent)
        {
            decimal total = 0;
            OleDbDataReader myReader = GetItems(cartID);
            while (myReader.Read())
                if (Convert.ToInt32(myReader.GetValue(8)) != 0)
                    total += myReader.GetDecimal(3) * myReader.GetInt32(4);
            myReader.Close();
            return total * (decimal)percent / 100;
        }

        /// <summary>
        /// Gets the goods total of the products of a cart that allow no member discount
        /// </summary>
        public decimal GetDiscountTotalPrice(string cartID)
        {
            decimal total = 0;
            OleDbDataReader myReader = GetItems(cartID);
            while (myReader.Read())
                if (Convert.ToInt32(myReader.GetValue(8)) == 0)
                    total += myReader.GetDecimal(3) * myReader.GetInt32(4);
            myReader.Close();
            return total;
        }

        /// <summary>
        /// Gets the weight of a cart
        /// </summary>
        public decimal GetTotalWeight(string cartID)
        {
            decimal total = 0;
            OleDbDataReader myReader = GetItems(cartID);
            while (myReader.Read())
                total += myReader.GetDecimal(6) * myReader.GetInt32(4);
            myReader.Close();
            return total;
        }

        /// <summary>
        /// Gets the score a cart earns: the products' scores when markUnit is 1, none otherwise
        /// </summary>
        public int GetCartScore(string cartID, int markUnit)
        {
            int total = 0;
            if (markUnit != 1)
                return total;
            OleDbDataReader myReader = GetItems(cartID);
            while (myReader.Read())
                total += myReader.GetInt32(7) * myReader.GetInt32(4);
            myReader.Close();
            return total;
        }

        /// <summary>
        /// Gets the extra price of the option items of a cart, each row's items counted once a piece
        /// </summary>
        public decimal GetCustomItemsTotalPrice(string cartID)
        {
            decimal total = 0;
            OleDbDataReader myReader = GetItems(cartID);
            while (myReader.Read())
                if (myReader.GetString(5) != "")
                    total += GetRecordItemPrice(myReader.GetString(5)) * myReader.GetInt32(4);
            myReader.Close();
            return total;
        }

        /// <summary>
        /// Gets the summed extra price of option items given as comma-separated item IDs
        /// </summary>
        public decimal GetRecordItemPrice(string items)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Sum(Price) FROM CustomFieldItem WHERE ItemID IN (" + ItemIDList(items) + ")", myConnection);
            myConnection.Open();
            object result = myCommand.ExecuteScalar();
            myConnection.Close();
            return result is DBNull ? 0 : Convert.ToDecimal(result);
        }

        /// <summary>
        /// Turns comma-separated item IDs into a list for IN (…), leaving out what is no number
        /// </summary>
        internal static string ItemIDList(string items)
        {
            string result = "0";
            int id;
            foreach (string item in (items ?? "").Split(','))
                if (int.TryParse(item.Trim(), out id))
                    result += "," + id;
            return result;
        }

        private static long Scalar(string sql, string cartID)
        {
            object result = OleDbHelper.Scalar(sql, cartID);
            return result is DBNull ? 0 : long.Parse(result.ToString());
        }
    }
}
