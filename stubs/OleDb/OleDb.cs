// Stand-in for System.Data.OleDb (the Microsoft Jet / SQL Server OLE DB providers the shop was written for).
// Mono's own System.Data.OleDb only throws NotImplementedException, so these classes, compiled into the
// shop's assembly, win over it and hand every call on to SQLite through Mono.Data.Sqlite. The connection
// string's "Data Source=" names the SQLite file. Only the members the shop calls are here, and only the
// Access SQL it uses is adapted: ? parameters, SELECT TOP n, @@IDENTITY, Now(), DateDiff() and Hour().
// An Excel connection (the Jet provider's "Extended Properties=Excel 8.0") is read with the ExcelDataReader package.
namespace System.Data.OleDb
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;
    using Mono.Data.Sqlite;

    /// <summary>
    /// Holds only seven members of the real OleDbType, with the same numeric values.
    /// </summary>
    public enum OleDbType { Integer = 3, Currency = 6, Date = 7, Boolean = 11, VarChar = 200, LongVarChar = 201, VarWChar = 202 }

    public sealed class OleDbConnection : DbConnection
    {
        private string connectionString;
        internal SqliteConnection Inner;

        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { this.connectionString = connectionString; }

        public override string ConnectionString { get { return connectionString; } set { connectionString = value; } }
        public override string Database { get { return ""; } }
        public override string DataSource { get { return DataSourceOf(connectionString); } }
        /// <summary>
        /// Gives a fixed "SQLite" on open and closed connections, where the real class reports the
        /// provider's version and throws while closed.
        /// </summary>
        public override string ServerVersion { get { return "SQLite"; } }
        public override ConnectionState State { get { return Inner == null ? ConnectionState.Closed : Inner.State; } }

        /// <summary>
        /// The real Open throws on a connection that is already open; here a second call opens a
        /// new SQLite connection over Inner without closing the first. The Provider keyword is
        /// ignored, and only Data Source is read.
        /// </summary>
        public override void Open()
        {
            AccessFunctions.Register();
            Inner = new SqliteConnection("Data Source=" + DataSourceOf(connectionString) + ";Version=3;Default Timeout=30");
            Inner.Open();
        }

        public override void Close()
        {
            if (Inner != null) Inner.Dispose();
            Inner = null;
        }

        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
        /// <summary>
        /// Returns SQLite's own transaction, not an OleDbTransaction as the real class does.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Inner.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return new OleDbCommand("", this); }

        internal static string DataSourceOf(string connectionString)
        {
            foreach (string part in (connectionString ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().ToLowerInvariant() == "data source")
                    return part.Substring(eq + 1).Trim();
            }
            return "";
        }
    }

    public sealed class OleDbCommand : DbCommand
    {
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand() { CommandText = ""; }
        public OleDbCommand(string commandText) { CommandText = commandText; }
        public OleDbCommand(string commandText, OleDbConnection connection) { CommandText = commandText; Connection = connection; }

        public override string CommandText { get; set; }
        /// <summary>
        /// CommandTimeout and CommandType both start at 0, not at 30 and Text as in the real class,
        /// and neither reaches SQLite.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OleDbConnection Connection { get; set; }
        public new OleDbParameterCollection Parameters { get { return parameters; } }
        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OleDbConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbTransaction DbTransaction { get; set; }

        /// <summary>
        /// Empty bodies: nothing is cancelled or prepared.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }

        public override int ExecuteNonQuery() { using (SqliteCommand c = Build()) return c.ExecuteNonQuery(); }

        public override object ExecuteScalar()
        {
            using (SqliteCommand c = Build())
            {
                object o = c.ExecuteScalar();
                // An empty result also comes back as DBNull here. The real ExecuteScalar gives
                // null for an empty result and keeps DBNull for a NULL first cell.
                return o ?? DBNull.Value;
            }
        }

        public new OleDbDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }
        public new OleDbDataReader ExecuteReader(CommandBehavior behavior) { return new OleDbDataReader(Build().ExecuteReader(), Connection, behavior == CommandBehavior.CloseConnection); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(behavior); }

        private SqliteCommand Build()
        {
            if (Connection == null || Connection.Inner == null) throw new InvalidOperationException("ExecuteReader requires an open connection.");
            // The text is rewritten by AccessSql.Translate before SQLite sees it, where the real
            // provider passes it on unchanged. Parameters are bound by position as @p0, @p1 and so
            // on, so their names are dropped and only their order counts.
            SqliteCommand c = new SqliteCommand(AccessSql.Translate(CommandText), Connection.Inner);
            for (int i = 0; i < parameters.Count; i++)
                c.Parameters.Add(new SqliteParameter("@p" + i, parameters[i].Value ?? DBNull.Value));
            return c;
        }
    }

    public sealed class OleDbDataReader : DbDataReader
    {
        // Access lets the shop write while it still reads (e.g. deleting a category's articles one by one as it
        // reads them), and a request that fails with a reader open must not lock the database for the others;
        // SQLite makes a write wait for every open statement. So a reader reads its whole result into memory at
        // once and closes its statement; it goes on from memory.
        private readonly OleDbConnection connection;
        private readonly bool closeConnection;
        private readonly bool hasRows;
        private readonly int recordsAffected;
        private List<object[]> rows = new List<object[]>();
        private readonly List<string[]> texts = new List<string[]>();    // their text and date cells as SQLite's GetString gives them
        private int pos = -1;
        private readonly string[] names;
        private readonly Type[] types;
        private readonly string[] typeNames;
        private readonly DataTable schema;

        internal OleDbDataReader(SqliteDataReader inner, OleDbConnection connection, bool closeConnection)
        {
            this.connection = connection;
            this.closeConnection = closeConnection;
            using (inner)
            {
                int n = inner.FieldCount;
                names = new string[n]; types = new Type[n]; typeNames = new string[n];
                for (int i = 0; i < n; i++) { names[i] = inner.GetName(i); types[i] = inner.GetFieldType(i); typeNames[i] = inner.GetDataTypeName(i); }
                schema = inner.GetSchemaTable();
                hasRows = inner.HasRows;
                recordsAffected = inner.RecordsAffected;
                while (inner.Read())
                {
                    object[] values = new object[n];
                    string[] text = new string[n];
                    inner.GetValues(values);
                    for (int i = 0; i < n; i++)
                        if (values[i] is string || values[i] is DateTime) text[i] = inner.GetString(i);
                    rows.Add(values); texts.Add(text);
                }
            }
        }

        private object V(int ordinal) { return rows[pos][ordinal]; }

        public override void Close()
        {
            rows = null;
            if (closeConnection) connection.Close();
        }

        public override object this[int ordinal] { get { return V(ordinal); } }
        public override object this[string name] { get { return V(GetOrdinal(name)); } }
        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return names.Length; } }
        public override bool HasRows { get { return hasRows; } }
        public override bool IsClosed { get { return rows == null; } }
        public override int RecordsAffected { get { return recordsAffected; } }
        /// <summary>
        /// The typed getters go through Convert, so text or real values are converted where the
        /// real reader throws InvalidCastException.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(V(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(V(ordinal)); }
        /// <summary>
        /// GetBytes and GetChars throw, where the real reader copies the data.
        /// </summary>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
        public override char GetChar(int ordinal) { return Convert.ToChar(V(ordinal)); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
        public override string GetDataTypeName(int ordinal) { return typeNames[ordinal]; }
        public override DateTime GetDateTime(int ordinal) { return AccessFunctions.ToDate(V(ordinal)); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(V(ordinal), CultureInfo.InvariantCulture); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(V(ordinal), CultureInfo.InvariantCulture); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, false); }
        public override Type GetFieldType(int ordinal) { return types[ordinal]; }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(V(ordinal), CultureInfo.InvariantCulture); }
        public override Guid GetGuid(int ordinal) { return (Guid)V(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(V(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(V(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(V(ordinal)); }
        public override string GetName(int ordinal) { return names[ordinal]; }
        /// <summary>
        /// An unknown name gives -1 here, where the real GetOrdinal throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override int GetOrdinal(string name) { return Array.FindIndex(names, x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase)); }
        public override DataTable GetSchemaTable() { return schema; }
        /// <summary>
        /// A NULL cell reads as "" and a number reads as its text, where the real GetString throws
        /// InvalidCastException for both.
        /// </summary>
        public override string GetString(int ordinal) { return texts[pos][ordinal] ?? Convert.ToString(V(ordinal), CultureInfo.InvariantCulture); }
        public override object GetValue(int ordinal) { return V(ordinal); }
        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, names.Length);
            Array.Copy(rows[pos], values, n);
            return n;
        }
        public override bool IsDBNull(int ordinal) { return V(ordinal) is DBNull; }
        /// <summary>
        /// Always false, so later result sets of a batch can't be reached, unlike with the real
        /// reader.
        /// </summary>
        public override bool NextResult() { return false; }
        public override bool Read() { return ++pos < rows.Count; }
    }

    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter(OleDbCommand selectCommand) { SelectCommand = selectCommand; }
        public OleDbDataAdapter(string selectCommandText, OleDbConnection connection) { SelectCommand = new OleDbCommand(selectCommandText, connection); }
        public new OleDbCommand SelectCommand { get { return (OleDbCommand)base.SelectCommand; } set { base.SelectCommand = value; } }

        /// <summary>Fills the table; from an Excel connection ("Extended Properties=Excel 8.0", Data Source = the .xls), the sheet
        /// that "Select * from [Sheet1$]" names, read with ExcelDataReader, its first row naming the columns as Jet does.</summary>
        public new int Fill(DataSet dataSet, string srcTable)
        {
            // Fill hides the base method rather than overriding it, so only a call made through an
            // OleDbDataAdapter reference comes here. A call made through DbDataAdapter runs the
            // base Fill.
            OleDbConnection connection = SelectCommand.Connection;
            if (connection.ConnectionString.IndexOf("Excel", StringComparison.OrdinalIgnoreCase) < 0)
                return base.Fill(dataSet, srcTable);
            string sheet = Regex.Match(SelectCommand.CommandText, @"\[(.+)\$\]").Groups[1].Value;
            using (System.IO.Stream stream = System.IO.File.OpenRead(connection.DataSource))
            using (ExcelDataReader.IExcelDataReader reader = ExcelDataReader.ExcelReaderFactory.CreateReader(stream))
            {
                while (reader.Name != sheet)
                    if (!reader.NextResult()) throw new InvalidOperationException("'" + sheet + "$' is not a valid name.");
                DataTable table = dataSet.Tables.Add(srcTable);
                // The first row always names the columns, because HDR=No in Extended Properties is
                // not read here as Jet reads it.
                if (reader.Read())
                    for (int i = 0; i < reader.FieldCount; i++)
                        table.Columns.Add(reader.IsDBNull(i) ? "F" + (i + 1) : reader.GetValue(i).ToString());
                while (reader.Read())
                {
                    DataRow row = table.NewRow();
                    for (int i = 0; i < table.Columns.Count; i++)
                        row[i] = reader.GetValue(i) ?? DBNull.Value;
                    table.Rows.Add(row);
                }
                return table.Rows.Count;
            }
        }
    }

    public sealed class OleDbParameter : DbParameter
    {
        public OleDbParameter() { }
        public OleDbParameter(string name, object value) { ParameterName = name; Value = value; }
        public OleDbParameter(string name, OleDbType dataType, int size) { ParameterName = name; OleDbType = dataType; Size = size; }

        /// <summary>
        /// OleDbType and DbType are kept separate: setting one doesn't set the other as it does in
        /// the real class, and Build passes on only Value.
        /// </summary>
        public OleDbType OleDbType { get; set; }
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> items = new List<OleDbParameter>();

        public OleDbParameter Add(OleDbParameter value) { items.Add(value); return value; }
        public OleDbParameter AddWithValue(string parameterName, object value) { return Add(new OleDbParameter(parameterName, value)); }
        public new OleDbParameter this[int index] { get { return items[index]; } }

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return items; } }
        public override int Add(object value) { items.Add((OleDbParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains((OleDbParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf((OleDbParameter)value); }
        public override int IndexOf(string parameterName) { return items.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { items.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { items.Remove((OleDbParameter)value); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = (OleDbParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = (OleDbParameter)value; }
    }

    /// <summary>Rewrites the Access SQL the shop uses into SQLite's dialect.</summary>
    public static class AccessSql
    {
        private static readonly Regex Top = new Regex(@"^\s*SELECT\s+(DISTINCT\s+)?TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);

        public static string Translate(string sql)
        {
            StringBuilder sb = new StringBuilder();
            int n = 0;
            bool quoted = false;
            foreach (char ch in sql)
            {
                if (ch == '\'') quoted = !quoted;
                if (ch == '?' && !quoted) sb.Append("@p").Append(n++);
                else sb.Append(ch);
            }
            string result = sb.ToString().Replace("@@IDENTITY", "last_insert_rowid()").Replace("@@identity", "last_insert_rowid()");
            Match top = Top.Match(result);
            // Only a TOP at the very start of the statement becomes LIMIT. A TOP inside a subquery
            // stays as it is, and SQLite rejects it.
            if (top.Success)
                result = "SELECT " + top.Groups[1].Value + result.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value;
            return result;
        }
    }

    /// <summary>Access functions registered with SQLite: Now(), DateDiff(interval, date1, date2) and Hour(date).</summary>
    internal static class AccessFunctions
    {
        private static bool registered;

        internal static void Register()
        {
            if (registered) return;
            SqliteFunction.RegisterFunction(typeof(NowFunction));
            SqliteFunction.RegisterFunction(typeof(DateDiffFunction));
            SqliteFunction.RegisterFunction(typeof(HourFunction));
            registered = true;
        }

        internal static DateTime ToDate(object value)
        {
            if (value is DateTime) return (DateTime)value;
            return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        [SqliteFunction(Name = "Now", Arguments = 0, FuncType = FunctionType.Scalar)]
        private sealed class NowFunction : SqliteFunction
        {
            /// <summary>
            /// Gives text in yyyy-MM-dd HH:mm:ss form, not the date value Access's Now gives;
            /// readers turn it back into a date through ToDate.
            /// </summary>
            public override object Invoke(object[] args) { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
        }

        /// <summary>Counts the interval boundaries crossed from date1 to date2, as Access does.</summary>
        [SqliteFunction(Name = "DateDiff", Arguments = 3, FuncType = FunctionType.Scalar)]
        private sealed class DateDiffFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[1] == null || args[1] is DBNull || args[2] == null || args[2] is DBNull) return DBNull.Value;
                DateTime a = ToDate(args[1]), b = ToDate(args[2]);
                // The "w" interval, which Access accepts, throws here. No firstdayofweek argument
                // can be passed either, since the function is registered with exactly three
                // arguments.
                switch (Convert.ToString(args[0]).Trim('\'').ToLowerInvariant())
                {
                    case "yyyy": return (long)(b.Year - a.Year);
                    case "q": return (long)((b.Year * 4 + (b.Month - 1) / 3) - (a.Year * 4 + (a.Month - 1) / 3));
                    case "m": return (long)((b.Year * 12 + b.Month) - (a.Year * 12 + a.Month));
                    case "d": case "y": return (long)(b.Date - a.Date).TotalDays;
                    case "ww": return (long)((b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).TotalDays / 7);
                    case "h": return (long)(Trunc(b, TimeSpan.TicksPerHour) - Trunc(a, TimeSpan.TicksPerHour));
                    case "n": return (long)(Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute));
                    case "s": return (long)(Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond));
                    default: throw new ArgumentException("DateDiff interval " + args[0]);
                }
            }

            private static long Trunc(DateTime d, long unit) { return d.Ticks / unit; }
        }

        [SqliteFunction(Name = "Hour", Arguments = 1, FuncType = FunctionType.Scalar)]
        private sealed class HourFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] == null || args[0] is DBNull) return DBNull.Value;
                return (long)ToDate(args[0]).Hour;
            }
        }
    }
}
