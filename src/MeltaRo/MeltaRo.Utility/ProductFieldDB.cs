/*
 * Reads and writes rows of the ProductField table over OleDb, and each method opens its own
 * connection from ConnectionString.GetConnectionString(). Text values go in as positional ?
 * parameters, while IDs and the IsAdvSearch and IsMultiple flags are written into the SQL as
 * numbers, the flags as 1 or 0. Deleting a field also removes the ProductFieldValue rows that
 * refer to it through FieldID.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Product field (an attribute that categories give their products) details
    /// </summary>
    public class ProductFieldDetails
    {
        /// <summary>
        /// Field ID
        /// </summary>
        public int ProductFieldID;
        /// <summary>
        /// Field name
        /// </summary>
        public string FieldName;
        /// <summary>
        /// Preset values, separated by ','
        /// </summary>
        public string FieldValues;
    }

    /// <summary>
    /// Product field definitions
    /// </summary>
    public class ProductFieldDB
    {
        /// <summary>
        /// Gets all fields (ProductFieldID, FieldName, FieldValues, IsAdvSearch, IsMultiple)
        /// </summary>
        public OleDbDataReader GetProductFields()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT ProductFieldID,FieldName,FieldValues,IsAdvSearch,IsMultiple FROM ProductField ORDER BY ProductFieldID", myConnection);
            myConnection.Open();
            // The connection stays open after this returns; CommandBehavior.CloseConnection ties
            // it to the reader, so the caller must close the reader to release the connection.
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Whether the field exists
        /// </summary>
        public bool IsProductFieldExist(int productFieldID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Count(*) FROM ProductField WHERE ProductFieldID = " + productFieldID, myConnection);
            myConnection.Open();
            // Count(*) comes back as an object, so it goes through ToString and int.Parse; for
            // example, a matching row gives 1, "1", 1 and then true.
            int count = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            return count > 0;
        }

        /// <summary>
        /// Gets a field's details
        /// </summary>
        public ProductFieldDetails GetProductFieldDetails(int productFieldID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT ProductFieldID,FieldName,FieldValues FROM ProductField WHERE ProductFieldID = " + productFieldID, myConnection);
            myConnection.Open();
            // Closing this reader also closes the connection, because of
            // CommandBehavior.CloseConnection.
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            // When no row matches, the result keeps its defaults: ProductFieldID 0, and FieldName
            // and FieldValues null.
            ProductFieldDetails result = new ProductFieldDetails();
            if (myReader.Read())
            {
                // The column positions follow the SELECT list above, so changing that list means
                // changing these indexes.
                result.ProductFieldID = myReader.GetInt32(0);
                result.FieldName = myReader.GetString(1);
                result.FieldValues = myReader.GetString(2);
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Gets a field's preset values, separated by ','
        /// </summary>
        public string GetProductFieldValues(int productFieldID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT FieldValues FROM ProductField WHERE ProductFieldID = " + productFieldID, myConnection);
            myConnection.Open();
            // A DBNull FieldValues becomes "" through ToString, so a field stored with no values
            // reads as an empty list.
            string values = myCommand.ExecuteScalar().ToString();
            myConnection.Close();
            return values;
        }

        /// <summary>
        /// Adds a field
        /// </summary>
        public void AddProductField(string fieldName, string fieldValues, bool isAdvSearch, bool isMultiple)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // OleDb matches ? placeholders by position, not by name, so the two AddWithValue calls
            // below must stay in the order FieldName, FieldValues.
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO ProductField (FieldName,FieldValues,IsAdvSearch,IsMultiple) VALUES (?,?," + (isAdvSearch ? "1" : "0") + "," + (isMultiple ? "1" : "0") + ")", myConnection);
            myCommand.Parameters.AddWithValue("@FieldName", fieldName);
            myCommand.Parameters.AddWithValue("@FieldValues", fieldValues);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Updates a field
        /// </summary>
        public void UpdateProductField(int productFieldID, string fieldName, string fieldValues, bool isAdvSearch, bool isMultiple)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Only FieldName and FieldValues are parameters; the flags and the ID are part of the
            // SQL text, so the ? order still runs FieldName, FieldValues.
            OleDbCommand myCommand = new OleDbCommand("UPDATE ProductField SET FieldName = ?,FieldValues = ?,IsAdvSearch = " + (isAdvSearch ? "1" : "0")
                + ",IsMultiple = " + (isMultiple ? "1" : "0") + " WHERE ProductFieldID = " + productFieldID, myConnection);
            myCommand.Parameters.AddWithValue("@FieldName", fieldName);
            myCommand.Parameters.AddWithValue("@FieldValues", fieldValues);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a field and the products' values of it
        /// </summary>
        public void DeleteProductField(int productFieldID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            // The ProductFieldValue rows are removed first, on the same open connection, so no
            // value row is left pointing at a FieldID whose field is gone.
            new OleDbCommand("DELETE FROM ProductFieldValue WHERE FieldID = " + productFieldID, myConnection).ExecuteNonQuery();
            // This deletes the field itself once its values are gone, and the connection is closed
            // right after.
            new OleDbCommand("DELETE FROM ProductField WHERE ProductFieldID = " + productFieldID, myConnection).ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
