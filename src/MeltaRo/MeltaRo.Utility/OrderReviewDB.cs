using System;
using System.Data;
using System.Data.OleDb;
using static MeltaRo.Utility.OleDbHelper;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Order feedback database operations; Type 1 asks for a delivery time, other types are remarks or cancel reasons
    /// </summary>
    public class OrderReviewDB
    {
        private const string ReviewColumns = "OrderReviewID,OrderID,Content,Reply,[Type],AddTime,IP";

        /// <summary>
        /// Adds feedback on an order
        /// </summary>
        public void AddOrderReview(int orderID, string content, string reply, int type, DateTime addTime, string ip)
        {
            Execute("INSERT INTO OrderReview (OrderID,Content,Reply,[Type],AddTime,IP) VALUES (" + orderID + ",?,?," + type + ",?,?)",
                content ?? "", reply ?? "", addTime, ip ?? "");
        }

        /// <summary>
        /// Gets all feedback, newest first
        /// </summary>
        public DataTable GetOrderReviewsTable()
        {
            return Table("SELECT " + ReviewColumns + " FROM OrderReview ORDER BY OrderReviewID DESC");
        }

        /// <summary>
        /// Gets the feedback on a member's orders, of one type (0 for all) and one order (0 for all), newest first
        /// </summary>
        public DataTable GetOrderReviews(int memberID, int type, int orderID)
        {
            return Table("SELECT " + ReviewColumns + " FROM OrderReview WHERE OrderID IN (SELECT OrderID FROM Orders WHERE MemberID = " + memberID + ")"
                + (type != 0 ? " AND [Type] = " + type : "") + (orderID != 0 ? " AND OrderID = " + orderID : "") + " ORDER BY OrderReviewID DESC");
        }

        /// <summary>
        /// Gets the answered feedback on a member's orders, newest first
        /// </summary>
        public OleDbDataReader GetOrderReviewsReply(int memberID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT " + ReviewColumns + " FROM OrderReview WHERE Reply <> '' AND OrderID IN (SELECT OrderID FROM Orders WHERE MemberID = "
                + memberID + ") ORDER BY OrderReviewID DESC", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets the number of feedback entries not answered yet
        /// </summary>
        public int GetOrderReviewsNoReply()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT COUNT(*) FROM OrderReview WHERE Reply = ''", myConnection);
            myConnection.Open();
            int result = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Saves the text of a feedback entry and the shop's reply
        /// </summary>
        public void UpdateOrderReview(int orderReviewID, string content, string reply)
        {
            Execute("UPDATE OrderReview SET Content = ?,Reply = ? WHERE OrderReviewID = " + orderReviewID, content ?? "", reply ?? "");
        }

        /// <summary>
        /// Deletes a feedback entry
        /// </summary>
        public void DeleteOrderReview(int orderReviewID)
        {
            Execute("DELETE FROM OrderReview WHERE OrderReviewID = " + orderReviewID);
        }
    }
}
