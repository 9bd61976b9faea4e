using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Article details (bulletins, newsletters, articles and help pages alike)
    /// </summary>
    public class ArticleDetails
    {
        /// <summary>
        /// Category of the article
        /// </summary>
        public int ArticleCategoryID;
        /// <summary>
        /// Title
        /// </summary>
        public string Title;
        /// <summary>
        /// Content (HTML)
        /// </summary>
        public string Content;
        /// <summary>
        /// Time the article was added
        /// </summary>
        public DateTime AddTime;
    }

    /// <summary>
    /// Articles; their category's type tells bulletins, newsletters, articles and help pages apart
    /// </summary>
    public class ArticleDB
    {
        /// <summary>
        /// Gets the newest topNumber articles of a category
        /// </summary>
        public OleDbDataReader GetNews(int categoryID, int topNumber)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT TOP " + topNumber + " ArticleID,Title,AddTime FROM Article WHERE ArticleCategoryID = " + categoryID + " ORDER BY ArticleID DESC", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Builds the article search: title keyword, category (0 for every category of the type), type, "asc" or "desc"
        /// </summary>
        private OleDbCommand SearchCommand(string keyword, int categoryID, int type, string order, OleDbConnection myConnection)
        {
            OleDbCommand myCommand = new OleDbCommand("SELECT a.ArticleID,a.Title,a.AddTime,a.ArticleCategoryID,c.CategoryName FROM Article a INNER JOIN ArticleCategory c ON a.ArticleCategoryID = c.ArticleCategoryID WHERE c.[Type] = " + type
                + (categoryID != 0 ? " AND a.ArticleCategoryID = " + categoryID : "") + (keyword != "" ? " AND a.Title LIKE ?" : "")
                + " ORDER BY a.ArticleID " + (order == "asc" ? "ASC" : "DESC"), myConnection);
            if (keyword != "")
                myCommand.Parameters.AddWithValue("@Title", "%" + keyword + "%");
            return myCommand;
        }

        /// <summary>
        /// Searches the articles of a type, as a reader
        /// </summary>
        public OleDbDataReader GetArticles(string keyword, int categoryID, int type, string order)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = SearchCommand(keyword, categoryID, type, order, myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Searches the articles of a type, as a table
        /// </summary>
        public DataTable GetArticlesTable(string keyword, int categoryID, int type, string order)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            DataTable result = new DataTable();
            new OleDbDataAdapter(SearchCommand(keyword, categoryID, type, order, myConnection)).Fill(result);
            return result;
        }

        /// <summary>
        /// Gets the articles of a category
        /// </summary>
        public OleDbDataReader GetArticlesByCategoryID(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT ArticleID,Title,AddTime FROM Article WHERE ArticleCategoryID = " + categoryID + " ORDER BY ArticleID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets an article's details (empty when there is no such article)
        /// </summary>
        public ArticleDetails GetArticleDetails(int articleID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT ArticleCategoryID,Title,Content,AddTime FROM Article WHERE ArticleID = " + articleID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            ArticleDetails result = new ArticleDetails();
            if (myReader.Read())
            {
                result.ArticleCategoryID = myReader.GetInt32(0);
                result.Title = myReader.GetString(1);
                result.Content = myReader.GetString(2);
                result.AddTime = myReader.GetDateTime(3);
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds an article and returns its ID
        /// </summary>
        public int AddArticle(string title, string content, int categoryID, DateTime addTime)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Article (Title,Content,ArticleCategoryID,AddTime) VALUES (?,?," + categoryID + ",?)", myConnection);
            myCommand.Parameters.AddWithValue("@Title", title);
            myCommand.Parameters.AddWithValue("@Content", content);
            myCommand.Parameters.AddWithValue("@AddTime", addTime);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            int result = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Updates an article
        /// </summary>
        public void UpdateArticle(int articleID, string title, string content, int categoryID, DateTime addTime)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Article SET Title = ?,Content = ?,ArticleCategoryID = " + categoryID + ",AddTime = ? WHERE ArticleID = " + articleID, myConnection);
            myCommand.Parameters.AddWithValue("@Title", title);
            myCommand.Parameters.AddWithValue("@Content", content);
            myCommand.Parameters.AddWithValue("@AddTime", addTime);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes an article
        /// </summary>
        public void DeleteArticle(int articleID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("DELETE FROM Article WHERE ArticleID = " + articleID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Recounts every category's articles and sets its last update to its newest article's time
        /// </summary>
        public void ResetAllCategory()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE ArticleCategory SET Number = (SELECT Count(*) FROM Article WHERE Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID),"
                + "UpdateTime = (SELECT Max(AddTime) FROM Article WHERE Article.ArticleCategoryID = ArticleCategory.ArticleCategoryID)", myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
