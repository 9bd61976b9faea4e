/*
 * Reads and writes the AdvancePayment table through OleDb. Listings come back as DataTables from
 * OleDbHelper.Table, and a single booking is read into AdvancePaymentDetails. Adds and deletes run
 * direct commands. Each method opens its own connection from ConnectionString.GetConnectionString,
 * and no state is kept between calls. Adding or deleting a booking changes only the AdvancePayment
 * table; nothing here touches the member's row.
 */
using System;
using System.Data;
using System.Data.OleDb;
using static MeltaRo.Utility.OleDbHelper;

namespace MeltaRo.Utility
{
    /// <summary>
    /// A booking on a member's prepaid balance
    /// </summary>
    public class AdvancePaymentDetails
    {
        /// <summary>
        /// Member the booking belongs to
        /// </summary>
        public int MemberID;
        /// <summary>
        /// Amount booked (negative when paid out)
        /// </summary>
        public decimal AdvancePayment;
    }

    /// <summary>
    /// Prepaid balance bookings, the ledger behind Member.AdvancePayment
    /// </summary>
    public class AdvancePaymentDB
    {
        /// <summary>
        /// The LEFT JOIN keeps bookings whose member row is missing, with a null Name. Both
        /// listings append their WHERE and ORDER BY to this text.
        /// </summary>
        private const string SelectPayments = "SELECT a.AdvancePaymentID,a.MemberID,m.[Name],a.AdvancePayment,a.Remark,a.Operator,a.AddTime FROM AdvancePayment a LEFT JOIN Member m ON a.MemberID = m.MemberID";

        /// <summary>
        /// All bookings, newest first
        /// </summary>
        public DataTable GetPaymentsTable()
        {
            // Rows are ordered by AdvancePaymentID, not AddTime, so a booking added with an
            // earlier AddTime still sorts by its ID.
            return Table(SelectPayments + " ORDER BY a.AdvancePaymentID DESC");
        }

        /// <summary>
        /// A member's bookings, newest first
        /// </summary>
        public DataTable GetPaymentsTable(int memberID)
        {
            // memberID is an int, so concatenating it adds only digits or a minus sign to the SQL.
            return Table(SelectPayments + " WHERE a.MemberID = " + memberID + " ORDER BY a.AdvancePaymentID DESC");
        }

        /// <summary>
        /// Gets a booking
        /// </summary>
        public AdvancePaymentDetails GetAdvancePaymentDetails(int advancePaymentID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT MemberID,AdvancePayment FROM AdvancePayment WHERE AdvancePaymentID = " + advancePaymentID, myConnection);
            // If no row matches, this object is returned with MemberID and AdvancePayment left at
            // 0, never null.
            AdvancePaymentDetails result = new AdvancePaymentDetails();
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                result.MemberID = myReader.GetInt32(0);
                // GetDecimal needs a non-null decimal-typed column here.
                result.AdvancePayment = myReader.GetDecimal(1);
            }
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Books an amount for a member
        /// </summary>
        public void AddAdvancePayment(int memberID, decimal advancePayment, string remark, string operatorName, DateTime addTime)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // OleDb binds ? placeholders by position, not by name, so the AddWithValue calls must
            // stay in the INSERT's column order.
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO AdvancePayment (MemberID,AdvancePayment,Remark,Operator,AddTime) VALUES (?,?,?,?,?)", myConnection);
            myCommand.Parameters.AddWithValue("@MemberID", memberID);
            myCommand.Parameters.AddWithValue("@AdvancePayment", advancePayment);
            // A null remark or operator is stored as an empty string.
            myCommand.Parameters.AddWithValue("@Remark", remark ?? "");
            myCommand.Parameters.AddWithValue("@Operator", operatorName ?? "");
            myCommand.Parameters.AddWithValue("@AddTime", addTime);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a booking
        /// </summary>
        public void DeleteAdvancePayment(int advancePaymentID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Only this booking row is removed.
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM AdvancePayment WHERE AdvancePaymentID = " + advancePaymentID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
