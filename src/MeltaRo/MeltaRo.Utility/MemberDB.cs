using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Member details
    /// </summary>
    public class MemberDetails
    {
        /// <summary>
        /// Member ID
        /// </summary>
        public int MemberID;
        /// <summary>
        /// Login name
        /// </summary>
        public string Name;
        /// <summary>
        /// Password, as MeltaRoMD5.MD5Encrypt(password, 16)
        /// </summary>
        public string Password;
        /// <summary>
        /// E-mail
        /// </summary>
        public string Email;
        /// <summary>
        /// Whether the e-mail is hidden
        /// </summary>
        public bool HideEmail;
        /// <summary>
        /// Member group, "0" for ordinary members
        /// </summary>
        public string GroupId;
        /// <summary>
        /// Remarks
        /// </summary>
        public string Remarks;
        /// <summary>
        /// Registration time
        /// </summary>
        public DateTime AddDate;
        /// <summary>
        /// QQ
        /// </summary>
        public string QQ;
        /// <summary>
        /// ICQ
        /// </summary>
        public string ICQ;
        /// <summary>
        /// MSN
        /// </summary>
        public string MSN;
        /// <summary>
        /// Password question
        /// </summary>
        public string Question;
        /// <summary>
        /// Password answer
        /// </summary>
        public string Answer;
        /// <summary>
        /// Sex
        /// </summary>
        public bool Sex;
        /// <summary>
        /// Birthday
        /// </summary>
        public DateTime Birthday;
        /// <summary>
        /// Real name
        /// </summary>
        public string Realname;
        /// <summary>
        /// Last login time
        /// </summary>
        public DateTime LastLog;
        /// <summary>
        /// Number of logins
        /// </summary>
        public int LogTimes;
        /// <summary>
        /// Photo
        /// </summary>
        public string Photo;
        /// <summary>
        /// Self introduction
        /// </summary>
        public string Introduction;
        /// <summary>
        /// Score
        /// </summary>
        public int Score;
        /// <summary>
        /// Prepaid balance
        /// </summary>
        public decimal AdvancePayment;
        /// <summary>
        /// Status
        /// </summary>
        public int Status;
    }

    /// <summary>
    /// Member database operations
    /// </summary>
    public class MemberDB
    {
        private const string MemberColumns = "MemberID,[Name],[Password],Email,HideEmail,GroupId,Remarks,AddDate,QQ,ICQ,MSN,Question,Answer,Sex,Birthday,Realname,LastLog,LogTimes,Photo,Introduction,Score,AdvancePayment,Status";

        /// <summary>
        /// Checks a member's name and password
        /// </summary>
        /// <returns>MemberID, 0 when the name or password is wrong</returns>
        public int MemberLogin(string name, string password)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT MemberID FROM Member WHERE [Name] = ? AND [Password] = ?", myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@Password", new MeltaRoMD5().MD5Encrypt(password, 16));
            myConnection.Open();
            object result = myCommand.ExecuteScalar();
            int memberID = result is DBNull ? 0 : int.Parse(result.ToString());
            if (memberID > 0)
            {
                myCommand = new OleDbCommand("UPDATE Member SET LastLog = ?, LogTimes = LogTimes + 1 WHERE MemberID = " + memberID, myConnection);
                myCommand.Parameters.AddWithValue("@LastLog", DateTime.Now);
                myCommand.ExecuteNonQuery();
            }
            myConnection.Close();
            return memberID;
        }

        /// <summary>
        /// Gets a member's details
        /// </summary>
        /// <returns>null when there is no such member</returns>
        public MemberDetails GetMemberDetails(int memberID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT " + MemberColumns + " FROM Member WHERE MemberID = " + memberID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            MemberDetails result = null;
            if (myReader.Read())
            {
                result = new MemberDetails();
                result.MemberID = myReader.GetInt32(0);
                result.Name = myReader.GetString(1);
                result.Password = myReader.GetString(2);
                result.Email = myReader.GetString(3);
                result.HideEmail = myReader.GetBoolean(4);
                result.GroupId = myReader.GetString(5);
                result.Remarks = myReader.GetString(6);
                result.AddDate = myReader.GetDateTime(7);
                result.QQ = myReader.GetString(8);
                result.ICQ = myReader.GetString(9);
                result.MSN = myReader.GetString(10);
                result.Question = myReader.GetString(11);
                result.Answer = myReader.GetString(12);
                result.Sex = myReader.GetBoolean(13);
                result.Birthday = myReader.GetDateTime(14);
                result.Realname = myReader.GetString(15);
                result.LastLog = myReader.GetDateTime(16);
                result.LogTimes = myReader.GetInt32(17);
                result.Photo = myReader.GetString(18);
                result.Introduction = myReader.GetString(19);
                result.Score = myReader.GetInt32(20);
                result.AdvancePayment = myReader.GetDecimal(21);
                result.Status = myReader.GetInt32(22);
            }
            myReader.Close();
            return result;
        }
    }
}
