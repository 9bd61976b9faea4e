/*
 * Exercises the content data classes directly against their OLE DB database, which is rebuilt by
 * Db.Fresh before every test, with the OleDb types taken through the meltaro extern alias. Column
 * drains a reader into strings and closes it, and Run sends raw SQL for the states the test needs
 * to set by hand. The tests cover sort moves inside a list, deletes that spread to child rows, the
 * option and vote strings of polls, category tree order and depth, and restoring a copied database
 * file.
 */
extern alias meltaro;
using System;
using System.Collections.Generic;
using System.IO;
using meltaro::System.Data.OleDb;
using MeltaRo.Utility;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Links, help, articles, polls, software links and backup: the rules their admin pages rest on.</summary>
    public class ContentTests
    {
        public ContentTests() { Db.Fresh(); }

        /// <summary>
        /// Reads every row to the end and closes the reader, so callers need not close it. Values
        /// become strings, and DBNull gives an empty string.
        /// </summary>
        private static List<string> Column(OleDbDataReader reader, string column)
        {
            var values = new List<string>();
            while (reader.Read()) values.Add(reader[column].ToString());
            reader.Close();
            return values;
        }

        private static void Run(string sql)
        {
            // Opens and disposes its own connection for each statement.
            using (var connection = new OleDbConnection(ConnectionString.GetConnectionString()))
            {
                connection.Open();
                new OleDbCommand(sql, connection).ExecuteNonQuery();
            }
        }

        [Fact]
        public void LinksAndHelpCategoriesMoveUpAndDownWithinTheirList()
        {
            var links = new LinkDB();
            // Links are listed in Sort order, and the three start as a, b, c.
            int a = links.AddLink("a", "http://a/", "", "", DateTime.Now, false, true);
            links.AddLink("b", "http://b/", "", "", DateTime.Now, false, true);
            int c = links.AddLink("c", "http://c/", "", "", DateTime.Now, false, true);
            // Moving c up gives a, c, b. Moving a up then changes nothing, because a is already
            // first.
            links.ChangeSort(c, "U");
            links.ChangeSort(a, "U");
            Assert.Equal(new[] { "a", "c", "b" }, Column(links.GetLinks(null), "Name"));
            links.ChangeSort(a, "D");
            Assert.Equal(new[] { "c", "a", "b" }, Column(links.GetLinks(null), "Name"));
            // GetSort with "asc" returns the smallest Sort value, which is c's now that c heads
            // the list.
            Assert.Equal(links.GetLinkDetails(c).Sort, links.GetSort(null, "asc"));

            var categories = new ArticleCategoryDB();
            // Types 4 and 3 are stored side by side, and the type-3 category between the two
            // type-4 ones must not take part in their moves.
            categories.AddArticleCategory("h1", 4, "", false, "", "", 0, 1);
            categories.AddArticleCategory("article", 3, "", false, "", "", 0, 1);
            categories.AddArticleCategory("h2", 4, "", false, "", "", 0, 1);
            var ids = Column(categories.GetArticleCategorysByType(4), "ArticleCategoryID");
            // Moving the first type-4 category down swaps it with the next one of the same type,
            // skipping the type-3 row. The "asc" and "desc" sorts then return the values of h2 and
            // h1, the lowest and the highest.
            categories.ChangeSort(int.Parse(ids[0]), "D");
            Assert.Equal(new[] { "h2", "h1" }, Column(categories.GetArticleCategorysByType(4), "CategoryName"));
            Assert.Equal(categories.GetArticleCategoryDetails(int.Parse(ids[1])).Sort, categories.GetSort(4, "asc"));
            Assert.Equal(categories.GetArticleCategoryDetails(int.Parse(ids[0])).Sort, categories.GetSort(4, "desc"));
        }

        [Fact]
        public void DeletingAnArticleCategoryDeletesItsArticles()
        {
            var categories = new ArticleCategoryDB();
            var articles = new ArticleDB();
            categories.AddArticleCategory("news", 3, "", false, "", "", 0, 1);
            int category = int.Parse(Column(categories.GetArticleCategorysByType(3), "ArticleCategoryID")[0]);
            articles.AddArticle("one", "1", category, DateTime.Now);
            articles.AddArticle("two", "2", category, DateTime.Now);
            // This article sits in category 1, outside the category about to be deleted, and must
            // survive the delete.
            int bulletin = articles.AddArticle("bulletin", "b", 1, DateTime.Now);
            // The type-3 listing counts the two articles of the new category.
            Assert.Equal(2, articles.GetArticlesTable("", 0, 3, "desc").Rows.Count);

            // Deleting the category removes its articles as well, so both type-3 listings come
            // back empty while category 1 keeps its article.
            categories.DeleteArticleCategory(category);
            Assert.Empty(Column(articles.GetArticlesByCategoryID(category), "ArticleID"));
            Assert.Equal(0, articles.GetArticlesTable("", 0, 3, "desc").Rows.Count);
            Assert.Equal(new[] { "bulletin" }, Column(articles.GetArticles("", 1, 1, "desc"), "Title"));
            Assert.Equal(1, articles.GetArticleDetails(bulletin).ArticleCategoryID);
        }

        [Fact]
        public void PollsKeepTheirOptionsAndOneVoteCountPerOption()
        {
            var polls = new PollDB();
            // Options are joined by carriage returns and votes by commas, with one count per
            // option in the same order.
            polls.AddPoll("shown", "red\rgreen\rblue", "0,0,0", false, true);
            polls.AddPoll("hidden", "yes\rno", "0,0", true, false);
            // For the argument 1 only the first poll is returned, and its column 4 reads 0.
            var reader = polls.GetPolls(1);
            Assert.True(reader.Read());
            int poll = reader.GetInt32(0);
            Assert.Equal("shown", reader[1].ToString());
            Assert.Equal(new[] { "red", "green", "blue" }, reader[2].ToString().Split((char)13));
            Assert.Equal("0", reader[4].ToString());
            Assert.False(reader.Read());
            reader.Close();

            // Vote counts are set by raw SQL to give nonzero values to check.
            Run("UPDATE Poll SET Votes = '2,0,1' WHERE PollID = " + poll);
            // The listing without an argument returns both polls, the one added second first.
            Assert.Equal(new[] { "0,0", "2,0,1" }, Column(polls.GetPolls(), "Votes"));
            // The update posts two options with "0,0", which replaces the old three counts, and
            // UpdatePollMultiple then sets column 4 to 1.
            polls.UpdatePoll(poll, "shown", "red\rgreen", "0,0", false, true);
            polls.UpdatePollMultiple(poll, 1);
            reader = polls.GetPolls(1);
            Assert.True(reader.Read());
            Assert.Equal("0,0", reader[3].ToString());
            Assert.Equal("1", reader[4].ToString());
            reader.Close();
            Assert.Equal("red\rgreen", polls.GetPollDetails(poll).Items);
        }

        [Fact]
        public void SoftwareLinksBelongToTheirSoftware()
        {
            var softwares = new SoftInfoDB();
            var links = new SoftLinkDB();
            int a = softwares.AddSoftInfo("A", "1.0", "", "", "", "", "", "", "", 10, "WinXP", 3, DateTime.Now, 0, DateTime.Now, 0, DateTime.Now, 0,
                DateTime.Now, 0, "admin", true, false, 50, 0, false, 0, 0, "", "", "", StatusFlag.Valid);
            // Two links are filed under A and one under 987654, an ID no software row has yet.
            // Once B exists, UpdateSoftLinks moves that link to B.
            links.AddSoftLink("mirror 1", "http://one/a.zip", 0, DateTime.Now, a, StatusFlag.Valid, 0);
            links.AddSoftLink("mirror 2", "http://two/a.zip", 0, DateTime.Now, a, StatusFlag.Valid, 0);
            const int tempID = 987654;
            links.AddSoftLink("mirror", "http://one/b.zip", 0, DateTime.Now, tempID, StatusFlag.Valid, 0);
            int b = softwares.AddSoftInfo("B", "1.0", "", "", "", "", "", "", "", 10, "WinXP", 3, DateTime.Now, 0, DateTime.Now, 0, DateTime.Now, 0,
                DateTime.Now, 0, "admin", true, false, 50, 0, false, 0, 0, "", "", "", StatusFlag.Valid);
            links.UpdateSoftLinks(b, tempID);
            Assert.Equal(2, links.GetSoftLinkCount(a));
            Assert.Equal(1, links.GetSoftLinkCount(b));

            // Links come back with their ID in column 0, their name in column 1 and the software
            // ID in column 5, and the first one is mirror 1.
            var reader = links.GetSoftLinks(a);
            Assert.True(reader.Read());
            Assert.Equal("mirror 1", reader.GetString(1));
            Assert.Equal(a, reader.GetInt32(5));
            int link = reader.GetInt32(0);
            reader.Close();
            Assert.Equal("http://one/a.zip", links.GetSoftLinkDetails(link).Address);

            // Deleting software A also deletes its links and leaves B's link in place.
            softwares.DeleteSoftInfo(a);
            Assert.Equal(0, links.GetSoftLinkCount(a));
            Assert.Equal(1, links.GetSoftLinkCount(b));
        }

        [Fact]
        public void CategoryTreesComeInTreeOrderWithInt32Depth()
        {
            var news = new NewsCategoryDB();
            // Each add is followed by ResetAllNewsCategories on the new ID before the tree is
            // read.
            int root = news.AddNewsCategory("root", 0, true, "");
            news.ResetAllNewsCategories(root);
            int other = news.AddNewsCategory("other", 0, true, "");
            news.ResetAllNewsCategories(other);
            int child = news.AddNewsCategory("child", root, true, "");
            news.ResetAllNewsCategories(child);
            // Tree order puts child right after root and ahead of other, even though other was
            // added first. The (int) casts need Depth to hold Int32 values.
            var rows = news.GetSortCategories(true).Rows;
            Assert.Equal(new[] { "root", "child", "other" }, new[] { rows[0]["CategoryName"].ToString(), rows[1]["CategoryName"].ToString(), rows[2]["CategoryName"].ToString() });
            Assert.Equal(1, (int)rows[1]["Depth"]);
            Assert.Equal(root, news.GetRootID(child));
            // Listing under root returns root and child, which makes two rows.
            Assert.Equal(2, news.GetSortCategories(false, root).Rows.Count);

            var soft = new SoftCategoryDB();
            soft.AddSoftCategory("top", 0, true, "");
            // The parent ID is read back from the tree, and Convert.ToInt32 accepts whatever
            // numeric type CategoryID holds, while the Depth check below needs an exact Int32.
            soft.AddSoftCategory("sub", Convert.ToInt32(soft.GetSortCategories(true).Rows[0]["CategoryID"]), true, "");
            Assert.Equal(1, (int)soft.GetSortCategories(true).Rows[1]["Depth"]);
        }

        [Fact]
        public void RestoringABackupBringsBackTheData()
        {
            // The database file path is taken from the connection string without opening a
            // connection. The backup is a plain file copy, made while the links table holds only
            // "kept".
            string database = new OleDbConnection(ConnectionString.GetConnectionString()).DataSource;
            string backup = database + ".backup";
            var links = new LinkDB();
            links.AddLink("kept", "http://kept/", "", "", DateTime.Now, false, true);
            File.Copy(database, backup, true);
            links.AddLink("later", "http://later/", "", "", DateTime.Now, false, true);
            // Rows added after the copy, in two different tables, must both be gone once the
            // backup is restored.
            new FiltrateIPDB().AddFiltrateIP("10.0.0.1");

            Assert.True(new AccessOperator().DbRestore(backup));
            Assert.Equal(new[] { "kept" }, Column(links.GetLinks(null), "Name"));
            Assert.Empty(Column(new FiltrateIPDB().GetFiltrateIPs(), "IP"));
            // Restoring from a path with no file answers false.
            Assert.False(new AccessOperator().DbRestore(backup + ".missing"));
            File.Delete(backup);
        }
    }
}
