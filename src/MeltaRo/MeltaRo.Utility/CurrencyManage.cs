using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Currency Details
    /// </summary>
    public class CurrencyDetails
    {
        /// <summary>
        /// Currency ID
        /// </summary>
        public int CurrencyID;
        /// <summary>
        /// currency name
        /// </summary>
        public string Name;
        /// <summary>
        /// currency code
        /// </summary>
        public string Code;
        /// <summary>
        /// Currency sign
        /// </summary>
        public string Sign;
        /// <summary>
        /// conversion rate
        /// </summary>
        public decimal Rate;
        /// <summary>
        /// Is it benchmark currency 
        /// </summary>
        public bool IsDefault;
    }

    /// <summary>
    /// Currency operations; exactly one currency is the default (the shop's own prices are in it)
    /// </summary>
    public class CurrencyDB
    {
        /// <summary>
        /// Gets all currencies (CurrencyID, Name, Code, Sign, Rate, IsDefault), the default first
        /// </summary>
        public OleDbDataReader GetCurrencies()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT CurrencyID,[Name],Code,Sign,Rate,IsDefault FROM Currency ORDER BY IsDefault DESC, CurrencyID", myConnection);
            myConnection.Open();
            // CloseConnection ties the connection to the reader: the caller must close the reader,
            // and doing so closes the connection.
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets a currency's details
        /// </summary>
        public CurrencyDetails GetCurrencyDetails(int currencyID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT CurrencyID,[Name],Code,Sign,Rate,IsDefault FROM Currency WHERE CurrencyID = " + currencyID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            CurrencyDetails result = new CurrencyDetails();
            // An unknown ID returns an empty CurrencyDetails with CurrencyID 0 and null strings.
            if (myReader.Read())
            {
                result.CurrencyID = myReader.GetInt32(0);
                result.Name = myReader.GetString(1);
                result.Code = myReader.GetString(2);
                result.Sign = myReader.GetString(3);
                result.Rate = myReader.GetDecimal(4);
                result.IsDefault = myReader.GetBoolean(5);
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Gets the sign of the default currency
        /// </summary>
        public string GetDefaultCurrencySign()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Sign FROM Currency WHERE IsDefault = 1", myConnection);
            myConnection.Open();
            // This relies on a default currency existing; with none, ExecuteScalar returns null
            // and ToString throws.
            string sign = myCommand.ExecuteScalar().ToString();
            myConnection.Close();
            return sign;
        }

        /// <summary>
        /// Gets the ID of the currency with the code, 0 when there is none
        /// </summary>
        public int GetCurrencyIDByCode(string code)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT CurrencyID FROM Currency WHERE Code = ?", myConnection);
            myCommand.Parameters.AddWithValue("@Code", code);
            myConnection.Open();
            // Convert.ToString turns a null result (no matching code) into "", which is returned
            // as 0.
            string currencyID = System.Convert.ToString(myCommand.ExecuteScalar());
            myConnection.Close();
            return currencyID == "" ? 0 : int.Parse(currencyID);
        }

        /// <summary>
        /// Counts the currencies
        /// </summary>
        public int GetCurrentyNum()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Count(*) FROM Currency", myConnection);
            myConnection.Open();
            int count = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            return count;
        }

        /// <summary>
        /// Adds a currency (made the default when isDefault)
        /// </summary>
        /// <returns>the new CurrencyID</returns>
        public int AddCurrency(string name, string code, string sign, decimal rate, bool isDefault)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // New rows are always inserted as non-default; SetDefaultCurrency then makes one the
            // default, keeping exactly one.
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Currency ([Name],Code,Sign,Rate,IsDefault) VALUES (?,?,?,?,0)", myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@Code", code);
            myCommand.Parameters.AddWithValue("@Sign", sign);
            myCommand.Parameters.AddWithValue("@Rate", rate);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // @@IDENTITY is tracked per connection, so it must run on this connection before
            // Close.
            int currencyID = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            if (isDefault)
                SetDefaultCurrency(currencyID);
            return currencyID;
        }

        /// <summary>
        /// Updates a currency; isDefault makes it the default, but the default stays so until another is chosen
        /// </summary>
        /// <returns>the number of currencies updated</returns>
        public int UpdateCurrency(int currencyID, string name, string code, string sign, decimal rate, bool isDefault)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Currency SET [Name] = ?,Code = ?,Sign = ?,Rate = ? WHERE CurrencyID = " + currencyID, myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@Code", code);
            myCommand.Parameters.AddWithValue("@Sign", sign);
            myCommand.Parameters.AddWithValue("@Rate", rate);
            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            // A false isDefault never clears the flag, so the current default stays until another
            // currency is chosen.
            if (isDefault)
                SetDefaultCurrency(currencyID);
            return result;
        }

        /// <summary>
        /// Makes the currency the only default one
        /// </summary>
        public void SetDefaultCurrency(int currencyID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // The EXISTS guard stops the other currencies being cleared when the ID is missing, so
            // a bad ID never leaves the table without a default.
            OleDbCommand myCommand = new OleDbCommand("UPDATE Currency SET IsDefault = 0 WHERE CurrencyID <> " + currencyID
                + " AND EXISTS (SELECT CurrencyID FROM Currency WHERE CurrencyID = " + currencyID + ")", myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // The flag is set only after the others are cleared, on the same open connection.
            new OleDbCommand("UPDATE Currency SET IsDefault = 1 WHERE CurrencyID = " + currencyID, myConnection).ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a currency unless it is the default (so the last one, the default, stays too)
        /// </summary>
        public void DeleteCurrency(int currencyID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Deleting the default currency matches no row and does nothing, without any error.
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM Currency WHERE CurrencyID = " + currencyID + " AND IsDefault = 0", myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
