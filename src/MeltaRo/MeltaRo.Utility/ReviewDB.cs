using System;
using System.Data;
using System.Data.OleDb;
using static MeltaRo.Utility.OleDbHelper;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Product review or guestbook entry details
    /// </summary>
    public class ReviewDetails
    {
        /// <summary>
        /// 1 = shown, 0 = waiting for approval
        /// </summary>
        public int Status;
        /// <summary>
        /// The writer's e-mail
        /// </summary>
        public string Email;
    }

    /// <summary>
    /// Product reviews and the guestbook (entries with ProductID 0)
    /// </summary>
    public class ReviewDB
    {
        private const string ReviewColumns = "ReviewID,ProductID,MemberID,Email,Body,Reply,Score,Status,AddTime";

        /// <summary>
        /// Gets all product reviews, newest first
        /// </summary>
        public DataTable GetProductReviewsTable()
        {
            return Table("SELECT " + ReviewColumns + " FROM Review WHERE ProductID <> 0 ORDER BY ReviewID DESC");
        }

        /// <summary>
        /// Gets all guestbook entries, newest first
        /// </summary>
        public DataTable GetGuest()
        {
            return Table("SELECT " + ReviewColumns + " FROM Review WHERE ProductID = 0 ORDER BY ReviewID DESC");
        }

        /// <summary>
        /// Counts the product reviews not yet replied to
        /// </summary>
        public int GetProductReviewsNoReply()
        {
            return Count("SELECT Count(*) FROM Review WHERE ProductID <> 0 AND Reply = ''");
        }

        /// <summary>
        /// Counts the guestbook entries not yet replied to
        /// </summary>
        public int GetGuestNoReply()
        {
            return Count("SELECT Count(*) FROM Review WHERE ProductID = 0 AND Reply = ''");
        }

        /// <summary>
        /// Gets the 10 newest shown reviews of a product
        /// </summary>
        public OleDbDataReader GetTop10ProductReviews(int productID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT TOP 10 " + ReviewColumns + " FROM Review WHERE ProductID = " + productID + " AND Status = 1 ORDER BY ReviewID DESC", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Average score (rounded) of the shown, scored reviews of a product, 0 when there are none
        /// </summary>
        public int GetAVGProductReviewsScore(int productID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Avg(Score) FROM Review WHERE ProductID = " + productID + " AND Status = 1 AND Score > 0", myConnection);
            myConnection.Open();
            object average = myCommand.ExecuteScalar();
            myConnection.Close();
            return average is DBNull ? 0 : (int)Math.Round(Convert.ToDouble(average));
        }

        /// <summary>
        /// Gets a review's details
        /// </summary>
        public ReviewDetails GetReviewDetails(int reviewID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Status,Email FROM Review WHERE ReviewID = " + reviewID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            ReviewDetails result = new ReviewDetails();
            if (myReader.Read())
            {
                result.Status = myReader.GetInt32(0);
                result.Email = myReader.GetString(1);
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Updates a review's text, the reply and whether it is shown (1/0)
        /// </summary>
        public void UpdateReview(int reviewID, string body, string reply, int status)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Review SET Body = ?,Reply = ?,Status = " + status + " WHERE ReviewID = " + reviewID, myConnection);
            myCommand.Parameters.AddWithValue("@Body", body);
            myCommand.Parameters.AddWithValue("@Reply", reply);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a review
        /// </summary>
        public void DeleteReview(int reviewID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM Review WHERE ReviewID = " + reviewID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
