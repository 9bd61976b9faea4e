using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Poll details
    /// </summary>
    public class PollDetails
    {
        /// <summary>
        /// Question
        /// </summary>
        public string Title;
        /// <summary>
        /// Options, separated by "\r"
        /// </summary>
        public string Items;
        /// <summary>
        /// Whether several options may be chosen
        /// </summary>
        public bool Multiple;
        /// <summary>
        /// Whether the poll is shown on the home page
        /// </summary>
        public bool inIndex;
    }

    /// <summary>
    /// Polls; Votes holds one count per option, comma-separated, in the options' order
    /// </summary>
    public class PollDB
    {
        /// <summary>
        /// Gets every poll, newest first: PollID, Title, Items, Votes, Multiple, inIndex
        /// </summary>
        public OleDbDataReader GetPolls()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT PollID,Title,Items,Votes,Multiple,inIndex FROM Poll ORDER BY PollID DESC", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets the polls shown (inIndex 1) or not shown (0) on the home page, columns as GetPolls()
        /// </summary>
        public OleDbDataReader GetPolls(int inIndex)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT PollID,Title,Items,Votes,Multiple,inIndex FROM Poll WHERE inIndex = " + inIndex + " ORDER BY PollID DESC", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets a poll's details (empty when there is no such poll)
        /// </summary>
        public PollDetails GetPollDetails(int pollID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Title,Items,Multiple,inIndex FROM Poll WHERE PollID = " + pollID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            PollDetails result = new PollDetails();
            if (myReader.Read())
            {
                result.Title = myReader.GetString(0);
                result.Items = myReader.GetString(1);
                result.Multiple = myReader.GetValue(2).ToString() == "1";
                result.inIndex = myReader.GetValue(3).ToString() == "1";
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds a poll
        /// </summary>
        public void AddPoll(string title, string items, string votes, bool multiple, bool inIndex)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Poll (Title,Items,Votes,Multiple,inIndex) VALUES (?,?,?," + (multiple ? 1 : 0) + "," + (inIndex ? 1 : 0) + ")", myConnection);
            myCommand.Parameters.AddWithValue("@Title", title);
            myCommand.Parameters.AddWithValue("@Items", items);
            myCommand.Parameters.AddWithValue("@Votes", votes);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Updates a poll, its vote counts included
        /// </summary>
        public void UpdatePoll(int pollID, string title, string items, string votes, bool multiple, bool inIndex)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Poll SET Title = ?,Items = ?,Votes = ?,Multiple = " + (multiple ? 1 : 0) + ",inIndex = " + (inIndex ? 1 : 0) + " WHERE PollID = " + pollID, myConnection);
            myCommand.Parameters.AddWithValue("@Title", title);
            myCommand.Parameters.AddWithValue("@Items", items);
            myCommand.Parameters.AddWithValue("@Votes", votes);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a poll
        /// </summary>
        public void DeletePoll(int pollID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM Poll WHERE PollID = " + pollID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Sets whether several options may be chosen (1) or one (0)
        /// </summary>
        public void UpdatePollMultiple(int pollID, int multiple)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Poll SET Multiple = " + multiple + " WHERE PollID = " + pollID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Shows (1) or hides (0) a poll on the home page
        /// </summary>
        public void UpdatePollinIndex(int pollID, int inIndex)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Poll SET inIndex = " + inIndex + " WHERE PollID = " + pollID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
