using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// One statement on a connection of its own, with ? parameters: what the data classes' short methods share
    /// </summary>
    internal static class OleDbHelper
    {
        private static OleDbCommand Command(string sql, object[] values)
        {
            OleDbCommand myCommand = new OleDbCommand(sql, new OleDbConnection(ConnectionString.GetConnectionString()));
            foreach (object value in values)
                myCommand.Parameters.AddWithValue("@Value", value);
            return myCommand;
        }

        /// <summary>
        /// Runs a statement that returns no rows
        /// </summary>
        internal static void Execute(string sql, params object[] values)
        {
            OleDbCommand myCommand = Command(sql, values);
            myCommand.Connection.Open();
            myCommand.ExecuteNonQuery();
            myCommand.Connection.Close();
        }

        /// <summary>
        /// The first column of the first row (DBNull when there is none)
        /// </summary>
        internal static object Scalar(string sql, params object[] values)
        {
            OleDbCommand myCommand = Command(sql, values);
            myCommand.Connection.Open();
            object result = myCommand.ExecuteScalar();
            myCommand.Connection.Close();
            return result;
        }

        /// <summary>
        /// A COUNT(*) as an int
        /// </summary>
        internal static int Count(string sql, params object[] values)
        {
            return int.Parse(Scalar(sql, values).ToString());
        }

        /// <summary>
        /// The rows as a DataTable
        /// </summary>
        internal static DataTable Table(string sql, params object[] values)
        {
            DataTable result = new DataTable();
            new OleDbDataAdapter(Command(sql, values)).Fill(result);
            return result;
        }

        /// <summary>
        /// A reader that closes its connection when the caller closes it
        /// </summary>
        internal static OleDbDataReader Reader(string sql, params object[] values)
        {
            OleDbCommand myCommand = Command(sql, values);
            myCommand.Connection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Moves a row one place up ("U") or down ("D"): swaps its Sort with the nearest row's among those with the
        /// same value of groupColumn (all rows when it is null)
        /// </summary>
        internal static void SwapSort(string table, string key, int id, string groupColumn, string type)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            OleDbDataReader myReader = new OleDbCommand("SELECT TOP 1 o." + key + ",o.Sort,c.Sort FROM " + table + " o," + table + " c WHERE c." + key + " = " + id
                + (groupColumn == null ? "" : " AND o." + groupColumn + " = c." + groupColumn)
                + " AND o.Sort " + (type == "U" ? "< c.Sort ORDER BY o.Sort DESC" : "> c.Sort ORDER BY o.Sort"), myConnection).ExecuteReader();
            int otherID = 0, otherSort = 0, sort = 0;
            if (myReader.Read())
            {
                otherID = myReader.GetInt32(0);
                otherSort = myReader.GetInt32(1);
                sort = myReader.GetInt32(2);
            }
            myReader.Close();
            if (otherID != 0)
            {
                new OleDbCommand("UPDATE " + table + " SET Sort = " + sort + " WHERE " + key + " = " + otherID, myConnection).ExecuteNonQuery();
                new OleDbCommand("UPDATE " + table + " SET Sort = " + otherSort + " WHERE " + key + " = " + id, myConnection).ExecuteNonQuery();
            }
            myConnection.Close();
        }
    }
}
