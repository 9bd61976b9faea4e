using System;
using System.Data;
using System.Data.OleDb;
using static MeltaRo.Utility.OleDbHelper;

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
    /// Buyer and receiver of a member's last order
    /// </summary>
    public class MemberLastAddress
    {
        /// <summary>
        /// Buyer's name
        /// </summary>
        public string BuyerName = "";
        /// <summary>
        /// Buyer's e-mail
        /// </summary>
        public string BuyerEmail = "";
        /// <summary>
        /// Buyer's phone
        /// </summary>
        public string BuyerPhone = "";
        /// <summary>
        /// Buyer's zip code
        /// </summary>
        public string BuyerPostalcode = "";
        /// <summary>
        /// Buyer's address
        /// </summary>
        public string BuyerAddress = "";
        /// <summary>
        /// Receiver's name
        /// </summary>
        public string ReceiverName = "";
        /// <summary>
        /// Receiver's e-mail
        /// </summary>
        public string ReceiverEmail = "";
        /// <summary>
        /// Receiver's phone
        /// </summary>
        public string ReceiverPhone = "";
        /// <summary>
        /// Receiver's zip code
        /// </summary>
        public string ReceiverPostalcode = "";
        /// <summary>
        /// Receiver's address
        /// </summary>
        public string ReceiverAddress = "";
    }

    /// <summary>
    /// Member database operations
    /// </summary>
    public class MemberDB
    {
        /// <summary>
        /// This column order fixes the reader indexes in GetMemberDetails. GetMember returns its
        /// rows in the same order.
        /// </summary>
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
            // The stored password is MD5Encrypt(password, 16). The typed password is hashed the
            // same way and compared in SQL, so the plain text never reaches the query.
            myCommand.Parameters.AddWithValue("@Password", new MeltaRoMD5().MD5Encrypt(password, 16));
            myConnection.Open();
            object result = myCommand.ExecuteScalar();
            // ExecuteScalar gives null when no row matches. Both that and a NULL ID map to 0.
            int memberID = result == null || result is DBNull ? 0 : int.Parse(result.ToString());
            // Only a matched member gets LastLog set and LogTimes raised by one. A failed login
            // leaves the table unchanged. The connection that is still open is reused.
            if (memberID > 0)
            {
                myCommand = new OleDbCommand("UPDATE Member SET LastLog = ?, LogTimes = LogTimes + 1 WHERE MemberID = " + memberID, myConnection);
                // DateTime.Now is the server's local time.
                myCommand.Parameters.AddWithValue("@LastLog", DateTime.Now);
                myCommand.ExecuteNonQuery();
            }
            myConnection.Close();
            return memberID;
        }

        /// <summary>
        /// Gets a member's details
        /// </summary>
        /// <returns>empty details (MemberID 0) when there is no such member</returns>
        public MemberDetails GetMemberDetails(int memberID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT " + MemberColumns + " FROM Member WHERE MemberID = " + memberID, myConnection);
            myConnection.Open();
            // CloseConnection makes myReader.Close also close the connection.
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            // This stays at MemberID 0 with null strings when no row matches.
            MemberDetails result = new MemberDetails();
            if (myReader.Read())
            {
                // The indexes follow the order of MemberColumns, so reordering that list means
                // reordering these reads. Each typed getter expects a non-NULL value in its
                // column.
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
        /// <summary>
        /// Whether a member name is taken
        /// </summary>
        public bool MemberNameExist(string name)
        {
            return MemberNameExist(name, 0);
        }

        /// <summary>
        /// Whether a member name is taken by another member than memberID
        /// </summary>
        public bool MemberNameExist(string name, int memberID)
        {
            // The ID excludes the member being edited, so keeping one's own name is not a clash.
            // The one-argument overload passes 0, which excludes no member with a positive ID.
            return Count("SELECT COUNT(*) FROM Member WHERE [Name] = ? AND MemberID <> " + memberID, name) > 0;
        }

        /// <summary>
        /// Whether an e-mail address is taken
        /// </summary>
        public bool MemberEmailExist(string email)
        {
            return MemberEmailExist(email, 0);
        }

        /// <summary>
        /// Whether an e-mail address is taken by another member than memberID
        /// </summary>
        public bool MemberEmailExist(string email, int memberID)
        {
            // This follows the same rule as MemberNameExist: memberID 0 checks against every
            // member with a positive ID.
            return Count("SELECT COUNT(*) FROM Member WHERE Email = ? AND MemberID <> " + memberID, email) > 0;
        }

        /// <summary>
        /// Adds a member; the password is given in plain text
        /// </summary>
        /// <returns>new MemberID</returns>
        public int AddMember(string name, string password, string email, bool hideEmail, string groupId, string remarks, DateTime addDate,
            string qq, string icq, string msn, string question, string answer, bool sex, DateTime birthday, string realname,
            DateTime lastLog, int logTimes, string photo, string introduction, int advancePayment, int score, int status)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Member ([Name],[Password],Email,HideEmail,GroupId,Remarks,AddDate,QQ,ICQ,MSN,Question,Answer,Sex,Birthday,Realname,LastLog,LogTimes,Photo,Introduction,Score,AdvancePayment,Status)"
                + " VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", myConnection);
            // The values follow the column list, so score comes before advancePayment even though
            // the method takes them the other way round. The plain password is hashed as in
            // MemberLogin, so the stored value matches at login. advancePayment arrives as an int
            // and is stored as a decimal.
            AddValues(myCommand, name, new MeltaRoMD5().MD5Encrypt(password, 16), email, hideEmail, groupId, remarks, addDate, qq, icq, msn, question, answer,
                sex, birthday, realname, lastLog, logTimes, photo, introduction, score, (decimal)advancePayment, status);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // @@IDENTITY is read on the same connection, right after the insert and before Close.
            // That way it returns the MemberID this insert generated.
            int result = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Updates a member and sets a new password, given in plain text
        /// </summary>
        public void UpdateMember(int memberID, string name, string password, string email, bool hideEmail, string groupId, string remarks, DateTime addDate,
            string qq, string icq, string msn, string question, string answer, bool sex, DateTime birthday, string realname,
            DateTime lastLog, int logTimes, string photo, string introduction, int score, decimal advancePayment, int status)
        {
            // This runs as two separate statements, the other fields first and then the password.
            // The plain password is hashed here because UpdatePW stores exactly what it is given.
            UpdateMember(memberID, name, email, hideEmail, groupId, remarks, addDate, qq, icq, msn, question, answer, sex, birthday, realname,
                lastLog, logTimes, photo, introduction, score, advancePayment, status);
            UpdatePW(memberID, new MeltaRoMD5().MD5Encrypt(password, 16));
        }

        /// <summary>
        /// Updates a member, keeping the password
        /// </summary>
        public void UpdateMember(int memberID, string name, string email, bool hideEmail, string groupId, string remarks, DateTime addDate,
            string qq, string icq, string msn, string question, string answer, bool sex, DateTime birthday, string realname,
            DateTime lastLog, int logTimes, string photo, string introduction, int score, decimal advancePayment, int status)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Member SET [Name] = ?,Email = ?,HideEmail = ?,GroupId = ?,Remarks = ?,AddDate = ?,QQ = ?,ICQ = ?,MSN = ?,"
                + "Question = ?,Answer = ?,Sex = ?,Birthday = ?,Realname = ?,LastLog = ?,LogTimes = ?,Photo = ?,Introduction = ?,Score = ?,AdvancePayment = ?,Status = ?"
                + " WHERE MemberID = " + memberID, myConnection);
            AddValues(myCommand, name, email, hideEmail, groupId, remarks, addDate, qq, icq, msn, question, answer, sex, birthday, realname,
                lastLog, logTimes, photo, introduction, score, advancePayment, status);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Members of a group: column 0 MemberID, column 1 Name
        /// </summary>
        public DataSet GetMembersByGroupID(string groupId)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT MemberID,[Name] FROM Member WHERE GroupId = ? ORDER BY [Name]", myConnection);
            adapter.SelectCommand.Parameters.AddWithValue("@GroupId", groupId);
            DataSet result = new DataSet();
            // Fill opens the closed connection itself and closes it again afterwards.
            adapter.Fill(result);
            return result;
        }

        /// <summary>
        /// Moves a member into a group
        /// </summary>
        public void UpdateMemberGroupID(int memberID, string groupId)
        {
            Execute("UPDATE Member SET GroupId = ? WHERE MemberID = " + memberID, groupId);
        }

        /// <summary>
        /// Moves all members of a group back to the ordinary members ("0")
        /// </summary>
        public void UpdateMemberGroupID(string groupId)
        {
            // '0' is the group of ordinary members. All members of groupId are moved there, and
            // none are deleted.
            Execute("UPDATE Member SET GroupId = '0' WHERE GroupId = ?", groupId);
        }

        /// <summary>
        /// MemberID of a member name, 0 when there is none
        /// </summary>
        public int GetMemberIDByName(string name)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT MemberID FROM Member WHERE [Name] = ?", myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myConnection.Open();
            object result = myCommand.ExecuteScalar();
            myConnection.Close();
            // A name with no match gives null, which is returned as 0.
            return result == null || result is DBNull ? 0 : int.Parse(result.ToString());
        }

        /// <summary>
        /// Sets a member's password, given as its MD5 hash
        /// </summary>
        public void UpdatePW(int memberID, string password)
        {
            Execute("UPDATE Member SET [Password] = ? WHERE MemberID = " + memberID, password);
        }

        /// <summary>
        /// Sets a member's password by member name, given as its MD5 hash
        /// </summary>
        public void UpdatePW(string name, string password)
        {
            // The values bind in placeholder order: password for [Password] first, then name for
            // [Name].
            Execute("UPDATE Member SET [Password] = ? WHERE [Name] = ?", password, name);
        }

        /// <summary>
        /// Name of a member, "" when there is none
        /// </summary>
        public string GetMemberNameByMemberID(int memberID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT [Name] FROM Member WHERE MemberID = " + memberID, myConnection);
            myConnection.Open();
            string result = myCommand.ExecuteScalar().ToString();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Buyer and receiver of the member's last order (empty when the member has no order)
        /// </summary>
        public MemberLastAddress GetMemberLastAddress(int memberID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // TOP 1 with OrderID descending picks the member's highest OrderID, which is taken as
            // the last order. With no order, every field keeps its "" default.
            OleDbCommand myCommand = new OleDbCommand("SELECT TOP 1 BuyerName,BuyerEmail,BuyerPhone,BuyerPostalcode,BuyerAddress,"
                + "ReceiverName,ReceiverEmail,ReceiverPhone,ReceiverPostalcode,ReceiverAddress FROM Orders WHERE MemberID = " + memberID + " ORDER BY OrderID DESC", myConnection);
            MemberLastAddress result = new MemberLastAddress();
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                result.BuyerName = myReader.GetString(0);
                result.BuyerEmail = myReader.GetString(1);
                result.BuyerPhone = myReader.GetString(2);
                result.BuyerPostalcode = myReader.GetString(3);
                result.BuyerAddress = myReader.GetString(4);
                result.ReceiverName = myReader.GetString(5);
                result.ReceiverEmail = myReader.GetString(6);
                result.ReceiverPhone = myReader.GetString(7);
                result.ReceiverPostalcode = myReader.GetString(8);
                result.ReceiverAddress = myReader.GetString(9);
            }
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// The ten members with the highest score
        /// </summary>
        public DataTable GetTop10Members()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // The name 'anonymous' is left out of the ranking. Sorting on MemberID after Score
            // gives equal scores a fixed order, with the lower ID first.
            OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT TOP 10 MemberID,[Name],Email,Score,AdvancePayment,AddDate FROM Member WHERE [Name] <> 'anonymous' ORDER BY Score DESC,MemberID", myConnection);
            DataTable result = new DataTable();
            adapter.Fill(result);
            return result;
        }

        /// <summary>
        /// Deletes a member
        /// </summary>
        public void DeleteMember(int memberID)
        {
            Execute("DELETE FROM Member WHERE MemberID = " + memberID);
        }

        /// <summary>
        /// Adds an amount (negative to take off) to a member's prepaid balance
        /// </summary>
        public void UpdateMemberAdvancePayment(int memberID, decimal amount)
        {
            // The addition runs inside one SQL statement, so the balance is read and written
            // together. Example: a balance of 50 and an amount of -20 leave 30.
            Execute("UPDATE Member SET AdvancePayment = AdvancePayment + ? WHERE MemberID = " + memberID, amount);
        }

        /// <summary>
        /// Adds points (negative to take off) to a member's score
        /// </summary>
        public void UpdateMemberScore(int memberID, int score)
        {
            // score is an int written into the SQL text. Example: -5 gives "Score = Score + -5".
            Execute("UPDATE Member SET Score = Score + " + score + " WHERE MemberID = " + memberID);
        }

        /// <summary>
        /// All members
        /// </summary>
        public OleDbDataReader GetMember()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT " + MemberColumns + " FROM Member ORDER BY MemberID", myConnection);
            myConnection.Open();
            // The caller owns the open reader and must close it; CloseConnection then closes the
            // connection too.
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        private static void AddValues(OleDbCommand command, params object[] values)
        {
            foreach (object value in values)
                command.Parameters.AddWithValue("@Value", value ?? "");
        }
    }
}
