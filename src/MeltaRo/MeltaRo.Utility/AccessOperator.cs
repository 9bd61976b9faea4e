namespace MeltaRo.Utility
{
    using System.Data.OleDb;
    using System.IO;

	/// <summary>
	/// AccessOperator 的摘要说明。
	/// </summary>
	public class AccessOperator
	{
		public AccessOperator()
		{
		}

		/// <summary>
		/// Restores the database by copying a backup file over the database file; false when that fails
		/// </summary>
		public bool DbRestore(string backupPath)
		{
			// The DataSource of an OleDb connection string is the database file path.
			string dbPath = new OleDbConnection(ConnectionString.GetConnectionString()).DataSource;
			try
			{
				// Overwrites an existing file. Any copy error returns false.
				File.Copy(backupPath, dbPath, true);
			}
			catch
			{
				return false;
			}
			return true;
		}
	}
}
