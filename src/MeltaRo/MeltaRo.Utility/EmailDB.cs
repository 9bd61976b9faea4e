using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// An e-mail template
    /// </summary>
    public class EmailDetails
    {
        /// <summary>
        /// Template text (HTML) with its placeholders
        /// </summary>
        public string Centent = "";
    }

    /// <summary>
    /// E-mail templates by type: 1 register, 2 lost password, 3 order, 4 stock alert, 5 feedback reply
    /// </summary>
    public class EmailDB
    {
        /// <summary>
        /// Gets the template of a type (empty when there is none)
        /// </summary>
        public EmailDetails GetEmailDetails(int emailType)
        {
            // Each call opens its own connection and closes it before returning.
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Content FROM Email WHERE EmailType = " + emailType, myConnection);
            EmailDetails result = new EmailDetails();
            myConnection.Open();
            object content = myCommand.ExecuteScalar();
            // ExecuteScalar gives null when the type has no row and DBNull when Content is NULL.
            // Both cases leave Centent as "". With several rows of one type, only the first is
            // read.
            if (content != null && !(content is System.DBNull))
                result.Centent = content.ToString();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Number of templates of a type
        /// </summary>
        public int GetEmailIDCount(int emailType)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT COUNT(*) FROM Email WHERE EmailType = " + emailType, myConnection);
            myConnection.Open();
            // COUNT(*) always yields exactly one row, so the scalar is never null here. A count of
            // 0 means UpdateEmail would change nothing.
            int result = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Adds the template of a type
        /// </summary>
        public void AddEmail(int emailType, string content)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Email (EmailType,Content) VALUES (" + emailType + ",?)", myConnection);
            // Null content is stored as "", so the ? placeholder always has a value.
            myCommand.Parameters.AddWithValue("@Content", content ?? "");
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Updates the template of a type
        /// </summary>
        public void UpdateEmail(int emailType, string content)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // This changes every row of the type. It adds none when the type has no row yet.
            OleDbCommand myCommand = new OleDbCommand("UPDATE Email SET Content = ? WHERE EmailType = " + emailType, myConnection);
            myCommand.Parameters.AddWithValue("@Content", content ?? "");
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
