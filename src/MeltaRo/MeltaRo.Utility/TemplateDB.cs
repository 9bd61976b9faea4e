/*
 * Reads and writes rows of the Template table through OleDb, opening a new connection for every
 * call. GetTemplates returns a reader that still holds its connection, so closing the reader is
 * what closes that connection; each other method opens and closes its own. Name and Folder go in
 * as positional ? parameters, while TemplateID and Status are appended to the SQL text as
 * integers.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Site template details
    /// </summary>
    public class TemplateDetails
    {
        /// <summary>
        /// Template name
        /// </summary>
        public string Name;
        /// <summary>
        /// Its folder under Template/
        /// </summary>
        public string Folder;
    }

    /// <summary>
    /// Site templates
    /// </summary>
    public class TemplateDB
    {
        /// <summary>
        /// Gets all templates (TemplateID, Name, Folder, Status)
        /// </summary>
        public OleDbDataReader GetTemplates()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT TemplateID,[Name],Folder,Status FROM Template ORDER BY TemplateID", myConnection);
            myConnection.Open();
            // The caller must Close the returned reader; CloseConnection makes that also close the
            // connection, which otherwise stays open.
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets a template's details
        /// </summary>
        public TemplateDetails GetTemplateDetials(int templateID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // templateID is an int, so only digits, with a minus sign for a negative id, are
            // appended to the SQL.
            OleDbCommand myCommand = new OleDbCommand("SELECT [Name],Folder FROM Template WHERE TemplateID = " + templateID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            TemplateDetails result = new TemplateDetails();
            // An id with no row leaves Read false, and the method returns details whose Name and
            // Folder are null instead of throwing.
            if (myReader.Read())
            {
                result.Name = myReader.GetString(0);
                result.Folder = myReader.GetString(1);
            }
            // Closing the reader also closes the connection, through CloseConnection.
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Whether a template with the folder was added already
        /// </summary>
        public bool IsTemplateExist(string folder)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Count(*) FROM Template WHERE Folder = ?", myConnection);
            // OleDb binds ? placeholders by their order, not by name, so "@Folder" is only a
            // label.
            myCommand.Parameters.AddWithValue("@Folder", folder);
            myConnection.Open();
            int count = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            // True for one matching row or more, so duplicate folders also count.
            return count > 0;
        }

        /// <summary>
        /// Adds a template
        /// </summary>
        public void AddTemplate(string name, string folder, int status)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Template ([Name],Folder,Status) VALUES (?,?," + status + ")", myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            // Parameters must be added in the order of the ? marks, Name first and then Folder, or
            // the two values are swapped.
            myCommand.Parameters.AddWithValue("@Folder", folder);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Updates a template
        /// </summary>
        public void UpdateTemplate(int templateID, string name, string folder, int status)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Template SET [Name] = ?,Folder = ?,Status = " + status + " WHERE TemplateID = " + templateID, myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@Folder", folder);
            myConnection.Open();
            // An id with no row updates nothing and raises no error, because the affected-row
            // count is ignored.
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a template (its folder stays)
        /// </summary>
        public void DeleteTemplate(int templateID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM Template WHERE TemplateID = " + templateID, myConnection);
            myConnection.Open();
            // As in UpdateTemplate, an unknown id deletes nothing and raises no error.
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
