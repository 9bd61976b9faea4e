using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// News details
    /// </summary>
    public class NewsDetails
    {
        /// <summary>
        /// Title, wrapped in red bold tags when isFormatRed is 1
        /// </summary>
        public string Title;
        /// <summary>
        /// Content (HTML)
        /// </summary>
        public string Content;
        /// <summary>
        /// News category
        /// </summary>
        public int CategoryID;
        /// <summary>
        /// Keywords
        /// </summary>
        public string Keys;
        /// <summary>
        /// Author
        /// </summary>
        public string Writer;
        /// <summary>
        /// Source
        /// </summary>
        public string ArticleFrom;
        /// <summary>
        /// Picture file in Upload/uploadfiles/, "" for none
        /// </summary>
        public string images;
        /// <summary>
        /// Whether the news is recommended
        /// </summary>
        public bool IsBest;
        /// <summary>
        /// Whether the news stays on top of the lists
        /// </summary>
        public bool IsTop;
        /// <summary>
        /// 1 when the title is shown red
        /// </summary>
        public int isFormatRed;
    }

    /// <summary>
    /// News; the key is ArticleID, as the lists' order clauses name it
    /// </summary>
    public class NewsDB
    {
        /// <summary>
        /// Gets a news item's details (empty when there is no such item)
        /// </summary>
        public NewsDetails GetNewsDetails(int newsID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Title,Content,CategoryID,[Keys],Writer,ArticleFrom,images,IsBest,IsTop,isFormatRed FROM News WHERE ArticleID = " + newsID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            NewsDetails result = new NewsDetails();
            if (myReader.Read())
            {
                result.Title = myReader.GetString(0);
                result.Content = myReader.GetString(1);
                result.CategoryID = myReader.GetInt32(2);
                result.Keys = myReader.GetString(3);
                result.Writer = myReader.GetString(4);
                result.ArticleFrom = myReader.GetString(5);
                result.images = myReader.GetString(6);
                result.IsBest = myReader.GetValue(7).ToString() == "1";
                result.IsTop = myReader.GetValue(8).ToString() == "1";
                result.isFormatRed = myReader.GetInt32(9);
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Searches the news: title keyword (null or "" for any), category (0 for all; a top category takes in those under it), top rows (0 for all), raw ORDER BY clause
        /// </summary>
        public DataSet SearchNews(string keyword, int categoryID, int topNumber, string orderInfo)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT " + (topNumber > 0 ? "TOP " + topNumber + " " : "") + "* FROM News WHERE 1 = 1"
                + (categoryID != 0 ? " AND CategoryID IN (SELECT CategoryID FROM NewsCategory WHERE CategoryID = " + categoryID + " OR RootID = " + categoryID + ")" : "")
                + (string.IsNullOrEmpty(keyword) ? "" : " AND Title LIKE ?") + " " + orderInfo, myConnection);
            if (!string.IsNullOrEmpty(keyword))
                myCommand.Parameters.AddWithValue("@Title", "%" + keyword + "%");
            DataSet result = new DataSet();
            new OleDbDataAdapter(myCommand).Fill(result);
            return result;
        }

        /// <summary>
        /// Adds a news item
        /// </summary>
        public void AddNews(string title, string content, int categoryID, int classID, string categoryName, string images, DateTime addTime, string writer, string articleFrom, int stars,
            string keys, bool isPassed, bool isDeleted, bool isTop, bool isShow, string editor, bool isBest, bool allowComment, int hits, int isFormatRed)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO News (Title,Content,CategoryID,ClassID,CategoryName,images,AddTime,Writer,ArticleFrom,Stars,[Keys],IsPassed,IsDeleted,IsTop,IsShow,Editor,IsBest,AllowComment,Hits,isFormatRed) VALUES (?,?,"
                + categoryID + "," + classID + ",?,?,?,?,?," + stars + ",?," + (isPassed ? 1 : 0) + "," + (isDeleted ? 1 : 0) + "," + (isTop ? 1 : 0) + "," + (isShow ? 1 : 0) + ",?,"
                + (isBest ? 1 : 0) + "," + (allowComment ? 1 : 0) + "," + hits + "," + isFormatRed + ")", myConnection);
            AddTextParameters(myCommand, title, content, categoryName, images, addTime, writer, articleFrom, keys, editor);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Updates a news item
        /// </summary>
        public void UpdateNews(int newsID, string title, string content, int categoryID, int classID, string categoryName, string images, DateTime addTime, string writer, string articleFrom, int stars,
            string keys, bool isPassed, bool isDeleted, bool isTop, bool isShow, string editor, bool isBest, bool allowComment, int hits, int isFormatRed)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE News SET Title = ?,Content = ?,CategoryID = " + categoryID + ",ClassID = " + classID + ",CategoryName = ?,images = ?,AddTime = ?,Writer = ?,ArticleFrom = ?,Stars = " + stars
                + ",[Keys] = ?,IsPassed = " + (isPassed ? 1 : 0) + ",IsDeleted = " + (isDeleted ? 1 : 0) + ",IsTop = " + (isTop ? 1 : 0) + ",IsShow = " + (isShow ? 1 : 0) + ",Editor = ?,IsBest = " + (isBest ? 1 : 0)
                + ",AllowComment = " + (allowComment ? 1 : 0) + ",Hits = " + hits + ",isFormatRed = " + isFormatRed + " WHERE ArticleID = " + newsID, myConnection);
            AddTextParameters(myCommand, title, content, categoryName, images, addTime, writer, articleFrom, keys, editor);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Adds the ? parameters AddNews and UpdateNews share, in their order
        /// </summary>
        private void AddTextParameters(OleDbCommand myCommand, string title, string content, string categoryName, string images, DateTime addTime, string writer, string articleFrom, string keys, string editor)
        {
            myCommand.Parameters.AddWithValue("@Title", title);
            myCommand.Parameters.AddWithValue("@Content", content);
            myCommand.Parameters.AddWithValue("@CategoryName", categoryName);
            myCommand.Parameters.AddWithValue("@images", images);
            myCommand.Parameters.AddWithValue("@AddTime", addTime);
            myCommand.Parameters.AddWithValue("@Writer", writer);
            myCommand.Parameters.AddWithValue("@ArticleFrom", articleFrom);
            myCommand.Parameters.AddWithValue("@Keys", keys);
            myCommand.Parameters.AddWithValue("@Editor", editor);
        }

        /// <summary>
        /// Deletes a news item
        /// </summary>
        public void DeleteNews(int newsID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM News WHERE ArticleID = " + newsID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Adds hits to a news item's hit count
        /// </summary>
        public void UpdateNewsHits(int newsID, int hits)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE News SET Hits = Hits + " + hits + " WHERE ArticleID = " + newsID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
