using System;
using System.Data;
using System.Data.OleDb;
using static MeltaRo.Utility.OleDbHelper;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Payment method details
    /// </summary>
    public class PaymentDetails
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name;
        /// <summary>
        /// Gateway: 1 offline, 2 Alipay, 3 ChinaBank, 4 PayPal, 5 Beibao, 6 ChinaBank card, 7 99Bill, 8 YeePay, 9 IPS, 10 Tenpay, 11 Alipay flower, 12 Tenpay escrow
        /// </summary>
        public int InterfaceID;
        /// <summary>
        /// Merchant account or e-mail and partner ID, "account|partnerID"
        /// </summary>
        public string UserID;
        /// <summary>
        /// Merchant key
        /// </summary>
        public string PrivateKey;
        /// <summary>
        /// Currency codes taken, comma-separated
        /// </summary>
        public string SupportCoins;
        /// <summary>
        /// Description shown under the name
        /// </summary>
        public string Description;
    }

    /// <summary>
    /// Payment method database operations; Status 1 = offered to shoppers
    /// </summary>
    public class PaymentDB
    {
        private const string PaymentColumns = "PaymentID,[Name],InterfaceID,UserID,PrivateKey,SupportCoins,Description,Status";

        /// <summary>
        /// Gets all payment methods (PaymentID, Name, InterfaceID, UserID, PrivateKey, SupportCoins, Description, Status)
        /// </summary>
        public OleDbDataReader GetPayments()
        {
            return Reader("SELECT " + PaymentColumns + " FROM Payment ORDER BY PaymentID");
        }

        /// <summary>
        /// Gets the payment methods offered to shoppers, with the columns of GetPayments
        /// </summary>
        public OleDbDataReader GetPublicPayments()
        {
            return Reader("SELECT " + PaymentColumns + " FROM Payment WHERE Status = 1 ORDER BY PaymentID");
        }

        /// <summary>
        /// Gets the Alipay payment methods offered to shoppers (interfaces 2 and 11), with the columns of GetPayments
        /// </summary>
        public OleDbDataReader GetAliPayPayments()
        {
            return Reader("SELECT " + PaymentColumns + " FROM Payment WHERE Status = 1 AND InterfaceID IN (2,11) ORDER BY PaymentID");
        }

        /// <summary>
        /// Gets a payment method's details; an empty one when there is no such method
        /// </summary>
        public PaymentDetails GetPaymentDetails(int paymentID)
        {
            OleDbDataReader myReader = Reader("SELECT " + PaymentColumns + " FROM Payment WHERE PaymentID = " + paymentID);
            PaymentDetails result = new PaymentDetails();
            result.Name = result.UserID = result.PrivateKey = result.SupportCoins = result.Description = "";
            if (myReader.Read())
            {
                result.Name = myReader.GetString(1);
                result.InterfaceID = myReader.GetInt32(2);
                result.UserID = myReader.GetString(3);
                result.PrivateKey = myReader.GetString(4);
                result.SupportCoins = myReader.GetString(5);
                result.Description = myReader.GetString(6);
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds a payment method
        /// </summary>
        /// <returns>the new PaymentID</returns>
        public int AddPayment(string name, int interfaceID, string userID, string privateKey, string supportCoins, string description, int status)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Payment ([Name],InterfaceID,UserID,PrivateKey,SupportCoins,Description,Status) VALUES (?," + interfaceID + ",?,?,?,?," + status + ")", myConnection);
            AddText(myCommand, name, userID, privateKey, supportCoins, description);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            int result = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Saves a payment method
        /// </summary>
        /// <returns>the number of rows saved</returns>
        public int UpdatePayment(int paymentID, string name, int interfaceID, string userID, string privateKey, string supportCoins, string description)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Payment SET [Name] = ?,InterfaceID = " + interfaceID + ",UserID = ?,PrivateKey = ?,SupportCoins = ?,Description = ? WHERE PaymentID = " + paymentID, myConnection);
            AddText(myCommand, name, userID, privateKey, supportCoins, description);
            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Offers (1) or withdraws (0) a payment method
        /// </summary>
        public void ChangePaymentStatus(int paymentID, int status)
        {
            Execute("UPDATE Payment SET Status = " + status + " WHERE PaymentID = " + paymentID);
        }

        /// <summary>
        /// Deletes a payment method
        /// </summary>
        public void DeletePayment(int paymentID)
        {
            Execute("DELETE FROM Payment WHERE PaymentID = " + paymentID);
        }

        private static void AddText(OleDbCommand command, params string[] values)
        {
            foreach (string value in values)
                command.Parameters.AddWithValue("@Value", value ?? "");
        }
    }
}
