using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Member group details
    /// </summary>
    public class MemberGroupDetails
    {
        /// <summary>
        /// Group name
        /// </summary>
        public string GroupName = "";
        /// <summary>
        /// Price percentage for the group's members, "100" = full price
        /// </summary>
        public string Discount = "100";
    }

    /// <summary>
    /// Member group database operations (group "0", the ordinary members, is no row)
    /// </summary>
    public class MemberGroupDB
    {
        /// <summary>
        /// All groups: GroupID, GroupName, Discount
        /// </summary>
        public OleDbDataReader GetMemberGroups()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT GroupID,GroupName,Discount FROM MemberGroup ORDER BY GroupID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets a group; full price when there is no such group
        /// </summary>
        public MemberGroupDetails GetMemberGroupDetails(int groupID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT GroupName,Discount FROM MemberGroup WHERE GroupID = " + groupID, myConnection);
            MemberGroupDetails result = new MemberGroupDetails();
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                result.GroupName = myReader.GetString(0);
                result.Discount = myReader.GetString(1);
            }
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Number of members in a group
        /// </summary>
        public int GetMemberCount(int groupID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT COUNT(*) FROM Member WHERE GroupId = '" + groupID + "'", myConnection);
            myConnection.Open();
            int result = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Adds a group
        /// </summary>
        public void AddMemberGroup(string groupName, string discount)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO MemberGroup (GroupName,Discount) VALUES (?,?)", myConnection);
            myCommand.Parameters.AddWithValue("@GroupName", groupName);
            myCommand.Parameters.AddWithValue("@Discount", Convert.ToInt32(float.Parse(discount)));   // a whole number, as in an Access integer column
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Updates a group
        /// </summary>
        public void UpdateMemberGroup(int groupID, string groupName, string discount)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE MemberGroup SET GroupName = ?,Discount = ? WHERE GroupID = " + groupID, myConnection);
            myCommand.Parameters.AddWithValue("@GroupName", groupName);
            myCommand.Parameters.AddWithValue("@Discount", Convert.ToInt32(float.Parse(discount)));   // a whole number, as in an Access integer column
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a group
        /// </summary>
        public void DeleteMemberGroup(int groupID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM MemberGroup WHERE GroupID = " + groupID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
