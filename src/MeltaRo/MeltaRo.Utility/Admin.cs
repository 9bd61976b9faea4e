using System.Data;
using System.Data.OleDb;
namespace MeltaRo.Utility
{
	/// <summary>
	/// Admin 的摘要说明。
	/// </summary>
	public class AdminDetails
	{
        /// <summary>
        /// 管理员编号
        /// </summary>
        public int AdminID;

        /// <summary>
        /// 管理员级别
        /// </summary>
        public int Flag;

        /// <summary>
        /// 此管理员具有的权限
        /// </summary>
        public string Power;

        /// <summary>
        /// 此管理员对应的会员编号
        /// </summary>
        public int MemberID;

	}
}

namespace MeltaRo.Utility
{
    /// <summary>
    /// Administrator database operations
    /// </summary>
    public class AdminDB
    {
        /// <summary>
        /// Gets the administrator row of a member; Flag 0 and no power when the member is no administrator
        /// </summary>
        public AdminDetails GetAdminDetailsFromMemberID(int memberID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT AdminID,Flag,Power,MemberID FROM Admin WHERE MemberID = " + memberID, myConnection);
            AdminDetails result = new AdminDetails();
            // Power starts as "" rather than null, and AdminID and Flag stay 0 when the member has
            // no Admin row.
            result.Power = "";
            result.MemberID = memberID;
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader();
            // Only the first row is read if a member has several.
            if (myReader.Read())
            {
                result.AdminID = myReader.GetInt32(0);
                result.Flag = myReader.GetInt32(1);
                result.Power = myReader.GetString(2);
            }
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Number of administrator rows of a member (non-zero: the member is an administrator)
        /// </summary>
        public int GetAdminCount(int memberID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT COUNT(*) FROM Admin WHERE MemberID = " + memberID, myConnection);
            myConnection.Open();
            // COUNT always returns one row, so the parse sees a number, with 0 when there are no
            // rows.
            int result = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Administrators below the super administrator (the order followers)
        /// </summary>
        public OleDbDataReader GetNormalAdmins()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Rows with Flag 3 or higher are left out.
            OleDbCommand myCommand = new OleDbCommand("SELECT AdminID,Flag,Power,MemberID FROM Admin WHERE Flag < 3 ORDER BY AdminID", myConnection);
            myConnection.Open();
            // The caller must close the reader to release the connection.
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }
    }
}
