using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Software entry details
    /// </summary>
    public class SoftInfoDetails
    {
        /// <summary>
        /// Software ID
        /// </summary>
        public int SoftID;
        /// <summary>
        /// Name
        /// </summary>
        public string SoftName;
        /// <summary>
        /// Version
        /// </summary>
        public string SoftVer;
        /// <summary>
        /// Description
        /// </summary>
        public string Content;
        /// <summary>
        /// Software category
        /// </summary>
        public int CategoryID;
        /// <summary>
        /// Size in KB
        /// </summary>
        public int SoftSize;
        /// <summary>
        /// Author's web site
        /// </summary>
        public string SoftFrom;
        /// <summary>
        /// Author's e-mail
        /// </summary>
        public string AuthorEmail;
        /// <summary>
        /// Registration address
        /// </summary>
        public string RegURL;
        /// <summary>
        /// Whether the software is recommended
        /// </summary>
        public bool IsCommend;
        /// <summary>
        /// Whether the software stays on top of the lists
        /// </summary>
        public bool IsTop;
        /// <summary>
        /// Operating systems, comma-separated
        /// </summary>
        public string System;
        /// <summary>
        /// Languages, comma-separated
        /// </summary>
        public string Lang;
        /// <summary>
        /// Rating, 1 to 5 stars
        /// </summary>
        public int Rank;
        /// <summary>
        /// Licence type
        /// </summary>
        public string LicenceType;
        /// <summary>
        /// Software type
        /// </summary>
        public string SoftType;
        /// <summary>
        /// Screenshots
        /// </summary>
        public string Images;
        /// <summary>
        /// Logo
        /// </summary>
        public string Logo;
    }

    /// <summary>
    /// Software entries of the download section
    /// </summary>
    public class SoftInfoDB
    {
        /// <summary>
        /// Condition on a software category (0 for all; a top category takes in those under it)
        /// </summary>
        private string InCategory(int categoryID)
        {
            // Returns "" for 0 so the caller's "WHERE 1 = 1" stays valid. Otherwise it matches the
            // category itself and every category whose RootID is that ID.
            return categoryID == 0 ? "" : " AND CategoryID IN (SELECT CategoryID FROM SoftCategory WHERE CategoryID = " + categoryID + " OR RootID = " + categoryID + ")";
        }

        /// <summary>
        /// Gets the first topNumber entries of a category ("" or "0" for all) ordered by column sort (SoftID when "") in direction orderby
        /// </summary>
        public OleDbDataReader GetTopList(string categoryID, int topNumber, string sort, string orderby)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // "" maps to 0, and any other non-numeric categoryID throws from int.Parse. Sort and
            // orderby go into the SQL text as given, and an empty orderby leaves the default
            // ascending order.
            OleDbCommand myCommand = new OleDbCommand("SELECT TOP " + topNumber + " * FROM SoftInfo WHERE 1 = 1" + InCategory(categoryID == "" ? 0 : int.Parse(categoryID))
                + " ORDER BY " + (sort == "" ? "SoftID" : sort) + " " + orderby, myConnection);
            myConnection.Open();
            // With CloseConnection, closing the returned reader also closes the connection, so the
            // caller must close the reader.
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Searches the entries: name keyword (null or "" for any), category (see InCategory), top rows (0 for all), raw ORDER BY clause
        /// </summary>
        public DataSet SearchSoftwares(string keyword, int categoryID, int topNumber, string orderInfo)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // A topNumber of 0 or less drops TOP. orderInfo must be a whole clause such as "ORDER
            // BY SoftID DESC", or "".
            OleDbCommand myCommand = new OleDbCommand("SELECT " + (topNumber > 0 ? "TOP " + topNumber + " " : "") + "* FROM SoftInfo WHERE 1 = 1" + InCategory(categoryID)
                + (string.IsNullOrEmpty(keyword) ? "" : " AND SoftName LIKE ?") + " " + orderInfo, myConnection);
            // The parameter is added only when the LIKE placeholder was added, so the two always
            // match. The % on both sides makes it a contains-match.
            if (!string.IsNullOrEmpty(keyword))
                myCommand.Parameters.AddWithValue("@SoftName", "%" + keyword + "%");
            DataSet result = new DataSet();
            // Fill opens the closed connection itself and closes it again when done.
            new OleDbDataAdapter(myCommand).Fill(result);
            return result;
        }

        /// <summary>
        /// Gets an entry's details (empty when there is no such entry)
        /// </summary>
        public SoftInfoDetails GetSoftInfoDetails(int softID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // The column order here is what the ordinal reads below rely on.
            OleDbCommand myCommand = new OleDbCommand("SELECT SoftID,SoftName,SoftVer,Content,CategoryID,SoftSize,SoftFrom,AuthorEmail,RegURL,IsCommend,IsTop,[System],Lang,Rank,LicenceType,SoftType,Images,Logo FROM SoftInfo WHERE SoftID = " + softID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            SoftInfoDetails result = new SoftInfoDetails();
            // When no row exists, the result keeps its defaults: 0, null and false.
            if (myReader.Read())
            {
                result.SoftID = myReader.GetInt32(0);
                // GetString and GetInt32 throw on DBNull, so every column read here must be
                // non-null in the row.
                result.SoftName = myReader.GetString(1);
                result.SoftVer = myReader.GetString(2);
                result.Content = myReader.GetString(3);
                result.CategoryID = myReader.GetInt32(4);
                result.SoftSize = myReader.GetInt32(5);
                result.SoftFrom = myReader.GetString(6);
                result.AuthorEmail = myReader.GetString(7);
                result.RegURL = myReader.GetString(8);
                // A flag is true only when its value prints as "1", which is how AddSoftInfo and
                // UpdateSoftInfo store it.
                result.IsCommend = myReader.GetValue(9).ToString() == "1";
                result.IsTop = myReader.GetValue(10).ToString() == "1";
                result.System = myReader.GetString(11);
                result.Lang = myReader.GetString(12);
                result.Rank = myReader.GetInt32(13);
                result.LicenceType = myReader.GetString(14);
                result.SoftType = myReader.GetString(15);
                result.Images = myReader.GetString(16);
                result.Logo = myReader.GetString(17);
            }
            // Closing the reader also closes the connection, because of CloseConnection.
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds an entry and returns its ID
        /// </summary>
        public int AddSoftInfo(string softName, string softVer, string content, string images, string logo, string softFrom, string licenceType, string lang, string softType,
            int softSize, string system, int rank, DateTime addTime, int hits, DateTime dayHitTime, int dayHits, DateTime weekHitTime, int weekHits, DateTime monthHitTime, int monthHits,
            string editor, bool isPassed, bool isCommend, int points, int reviewCount, bool isTop, int errorCount, int categoryID, string categoryName, string regURL, string authorEmail, StatusFlag status)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Numbers and flags go in as text, with flags as 1/0 and status as its enum number.
            // The 18 placeholders are filled by position, in the order of the three loops below.
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO SoftInfo (SoftName,SoftVer,Content,Images,Logo,SoftFrom,LicenceType,Lang,SoftType,SoftSize,[System],Rank,AddTime,Hits,DayHitTime,DayHits,"
                + "WeekHitTime,WeekHits,MonthHitTime,MonthHits,Editor,IsPassed,IsCommend,Points,ReviewCount,IsTop,ErrorCount,CategoryID,CategoryName,RegURL,AuthorEmail,Status) VALUES (?,?,?,?,?,?,?,?,?,"
                + softSize + ",?," + rank + ",?," + hits + ",?," + dayHits + ",?," + weekHits + ",?," + monthHits + ",?," + (isPassed ? 1 : 0) + "," + (isCommend ? 1 : 0) + "," + points + ","
                + reviewCount + "," + (isTop ? 1 : 0) + "," + errorCount + "," + categoryID + ",?,?,?," + (int)status + ")", myConnection);
            // The first ten values fill the nine placeholders before SoftSize and the one for
            // [System]. The duplicate "@Text" names do no harm because binding is positional.
            foreach (string text in new string[] { softName, softVer, content, images, logo, softFrom, licenceType, lang, softType, system })
                myCommand.Parameters.AddWithValue("@Text", text);
            // The four times fill the placeholders for AddTime, DayHitTime, WeekHitTime and
            // MonthHitTime in turn.
            foreach (DateTime time in new DateTime[] { addTime, dayHitTime, weekHitTime, monthHitTime })
                myCommand.Parameters.AddWithValue("@Time", time);
            foreach (string text in new string[] { editor, categoryName, regURL, authorEmail })
                myCommand.Parameters.AddWithValue("@Text", text);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // @@IDENTITY is read on the same connection before it closes, giving the AutoNumber
            // that this connection's insert just created.
            int result = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Updates an entry's description; its counters and times stay
        /// </summary>
        public void UpdateSoftInfo(int softID, string softName, string softVer, string content, string images, string logo, string softFrom, string licenceType, string lang, string softType,
            int softSize, string system, int rank, string editor, bool isCommend, bool isTop, int categoryID, string categoryName, string regURL, string authorEmail)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // The 14 placeholders take, in order, the nine texts, then System, Editor,
            // CategoryName, RegURL and AuthorEmail, matching the array below.
            OleDbCommand myCommand = new OleDbCommand("UPDATE SoftInfo SET SoftName = ?,SoftVer = ?,Content = ?,Images = ?,Logo = ?,SoftFrom = ?,LicenceType = ?,Lang = ?,SoftType = ?,SoftSize = " + softSize
                + ",[System] = ?,Rank = " + rank + ",Editor = ?,IsCommend = " + (isCommend ? 1 : 0) + ",IsTop = " + (isTop ? 1 : 0) + ",CategoryID = " + categoryID
                + ",CategoryName = ?,RegURL = ?,AuthorEmail = ? WHERE SoftID = " + softID, myConnection);
            foreach (string text in new string[] { softName, softVer, content, images, logo, softFrom, licenceType, lang, softType, system, editor, categoryName, regURL, authorEmail })
                myCommand.Parameters.AddWithValue("@Text", text);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes an entry and its download links
        /// </summary>
        public void DeleteSoftInfo(int softID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            // The two deletes run as separate statements, each taking effect on its own. Links go
            // first, then the entry.
            new OleDbCommand("DELETE FROM SoftLink WHERE SoftID = " + softID, myConnection).ExecuteNonQuery();
            new OleDbCommand("DELETE FROM SoftInfo WHERE SoftID = " + softID, myConnection).ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
