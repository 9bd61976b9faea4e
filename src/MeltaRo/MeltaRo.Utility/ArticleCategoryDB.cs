using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Article category details
    /// </summary>
    public class ArticleCategoryDetails
    {
        /// <summary>
        /// Category name
        /// </summary>
        public string CategoryName;
        /// <summary>
        /// Address the category links to, "" for its own article list
        /// </summary>
        public string Url;
        /// <summary>
        /// Whether the link opens a new window
        /// </summary>
        public bool NewWindow;
        /// <summary>
        /// Advert HTML shown with the category
        /// </summary>
        public string CategoryAD;
        /// <summary>
        /// Number of articles in the category
        /// </summary>
        public int Number;
        /// <summary>
        /// Sort order within the category type
        /// </summary>
        public int Sort;
    }

    /// <summary>
    /// Article categories; Type 1 bulletins, 2 newsletters, 3 articles, 4 help
    /// </summary>
    public class ArticleCategoryDB
    {
        /// <summary>
        /// Gets the categories of a type in sort order
        /// </summary>
        public OleDbDataReader GetArticleCategorysByType(int type)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT ArticleCategoryID,CategoryName,[Type],Url,NewWindow,Number,Sort,InNav FROM ArticleCategory WHERE [Type] = " + type + " ORDER BY Sort,ArticleCategoryID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets a category's details (empty when there is no such category)
        /// </summary>
        public ArticleCategoryDetails GetArticleCategoryDetails(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT CategoryName,Url,NewWindow,CategoryAD,Number,Sort FROM ArticleCategory WHERE ArticleCategoryID = " + categoryID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            ArticleCategoryDetails result = new ArticleCategoryDetails();
            if (myReader.Read())
            {
                result.CategoryName = myReader.GetString(0);
                result.Url = myReader.GetString(1);
                result.NewWindow = myReader.GetValue(2).ToString() == "1";
                result.CategoryAD = myReader.GetString(3);
                result.Number = myReader.GetInt32(4);
                result.Sort = myReader.GetInt32(5);
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds a category at the end of its type's sort order
        /// </summary>
        public void AddArticleCategory(string categoryName, int type, string url, bool newWindow, string readme, string categoryAD, int number, int inNav)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO ArticleCategory (CategoryName,[Type],Url,NewWindow,Readme,CategoryAD,Number,Sort,InNav) VALUES (?," + type + ",?," + (newWindow ? 1 : 0) + ",?,?," + number + "," + (GetSort(type, "desc") + 1) + "," + inNav + ")", myConnection);
            myCommand.Parameters.AddWithValue("@CategoryName", categoryName);
            myCommand.Parameters.AddWithValue("@Url", url);
            myCommand.Parameters.AddWithValue("@Readme", readme);
            myCommand.Parameters.AddWithValue("@CategoryAD", categoryAD);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Updates a category
        /// </summary>
        public void UpdateArticleCategory(int categoryID, string categoryName, int type, string url, bool newWindow, string readme, string categoryAD, int number, int sort, int inNav)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE ArticleCategory SET CategoryName = ?,[Type] = " + type + ",Url = ?,NewWindow = " + (newWindow ? 1 : 0) + ",Readme = ?,CategoryAD = ?,Number = " + number + ",Sort = " + sort + ",InNav = " + inNav + " WHERE ArticleCategoryID = " + categoryID, myConnection);
            myCommand.Parameters.AddWithValue("@CategoryName", categoryName);
            myCommand.Parameters.AddWithValue("@Url", url);
            myCommand.Parameters.AddWithValue("@Readme", readme);
            myCommand.Parameters.AddWithValue("@CategoryAD", categoryAD);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Deletes a category and its articles
        /// </summary>
        public void DeleteArticleCategory(int categoryID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            new OleDbCommand("DELETE FROM Article WHERE ArticleCategoryID = " + categoryID, myConnection).ExecuteNonQuery();
            new OleDbCommand("DELETE FROM ArticleCategory WHERE ArticleCategoryID = " + categoryID, myConnection).ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Adds change (1 or -1) to a category's article count
        /// </summary>
        public void UpdateArticleCategoryNumber(int categoryID, int change)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE ArticleCategory SET Number = Number + " + change + " WHERE ArticleCategoryID = " + categoryID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Smallest ("asc") or largest ("desc") sort number of a category type, 0 when it has none
        /// </summary>
        public int GetSort(int type, string order)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT " + (order == "asc" ? "Min" : "Max") + "(Sort) FROM ArticleCategory WHERE [Type] = " + type, myConnection);
            myConnection.Open();
            string result = myCommand.ExecuteScalar().ToString();
            myConnection.Close();
            return result == "" ? 0 : int.Parse(result);
        }

        /// <summary>
        /// Moves a category one place up ("U") or down ("D") among the categories of its type
        /// </summary>
        public void ChangeSort(int categoryID, string type)
        {
            OleDbHelper.SwapSort("ArticleCategory", "ArticleCategoryID", categoryID, "[Type]", type);
        }

        /// <summary>
        /// Shows (1) or hides (0) a category in the navigation bar
        /// </summary>
        public void ChangeInNavStatus(int categoryID, int newStatus)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE ArticleCategory SET InNav = " + newStatus + " WHERE ArticleCategoryID = " + categoryID, myConnection);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
