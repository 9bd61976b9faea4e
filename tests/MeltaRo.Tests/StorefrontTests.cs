/*
 * Runs storefront scenarios against the one running site shared by the "site" collection. Each
 * test inserts its own rows straight into the site's database through Sql, tagging names with a
 * random eight-character suffix. This keeps them apart from rows that earlier tests left behind.
 * The test then drives pages with a Browser and checks the returned HTML, the final URL after
 * redirects, or the Hits counters read back from the database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace MeltaRo.Tests
{
    [Collection("site")]
    public class StorefrontTests
    {
        private readonly SiteFixture site;
        /// <summary>
        /// A fresh suffix is made for each test instance; it keeps names like "P1" unique in the
        /// shared database.
        /// </summary>
        private readonly string u = Guid.NewGuid().ToString("N").Substring(0, 8);

        public StorefrontTests(SiteFixture site) { this.site = site; }

        /// <summary>Runs SQL on the site's database with the sqlite3 command line; returns the first value it selects, else the ID of the row it inserted last.</summary>
        private static int Sql(string sql)
        {
            var p = Process.Start(new ProcessStartInfo("sqlite3", "\"" + Path.Combine(Db.RepoRoot, "src/App_Data/MeltaRo.db") + "\"")
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // The timeout makes sqlite3 wait up to ten seconds while the site holds a lock.
            // Because last_insert_rowid is selected after the given SQL, a SELECT's first row
            // comes out first. Otherwise the only line is the new row's ID, which is 0 if nothing
            // was inserted in this process.
            p.StandardInput.Write(".timeout 10000\n" + sql + ";\nSELECT last_insert_rowid();\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // The first line must be an integer, or int.Parse throws.
            return int.Parse(output.Trim().Split('\n')[0]);
        }

        /// <summary>A shown product in a category (0 = none), with more columns set (e.g. "IsHot = 1").</summary>
        private static int Product(string name, int categoryID, string set = "Sort = 0")
        {
            // The ID of the inserted product comes back through the last_insert_rowid line.
            int id = Sql("INSERT INTO Product (Name, MarketPrice, MemberPrice) VALUES ('" + name + "', 120, 100)");
            // The default set clause "Sort = 0" only keeps the UPDATE valid when no other columns
            // are wanted. This call's own result is the CatProduct row ID and is ignored.
            Sql("UPDATE Product SET " + set + " WHERE ProductID = " + id + "; INSERT INTO CatProduct (CategoryID, ProductID) VALUES (" + categoryID + ", " + id + ")");
            return id;
        }

        private static string Hits(string table, string key, int id)
        {
            // If no row matches, nothing is selected, and the value falls through to
            // last_insert_rowid, which is 0 in a new sqlite3 process.
            return Sql("SELECT Hits FROM " + table + " WHERE " + key + " = " + id).ToString();
        }

        [Fact]
        public void ShopperBrowsesACategoryPageByPage()
        {
            // With a page size of 2, three products make two pages: ceil(3/2) = 2, hence "第 1/2
            // 页".
            int cat = Sql("INSERT INTO Category (Name, ProductPageSize) VALUES ('Cat" + u + "', 2)");
            for (int i = 1; i <= 3; i++) Product("P" + i + u, cat);
            var b = site.NewBrowser();
            b.Get("List.aspx?CatID=" + cat);
            Assert.Contains("Cat" + u + "</a>", b.Html);
            // Page 1 is expected to hold the newest products, P3 and P2, leaving P1 for page 2.
            Assert.Contains("P3" + u, b.Html);
            Assert.DoesNotContain("P1" + u, b.Html);
            Assert.Contains("第 1/2 页", b.Html);

            var go = new Dictionary<string, string> { { "txtGOPage", "2" }, { "btnGo", "GO" } };
            b.Post("List.aspx?CatID=" + cat, go);
            // Browser.Url is the request URI after redirects, so the GO button is expected to
            // redirect to a Page query.
            Assert.Equal("?CatID=" + cat + "&Page=2", b.Url.Query);
            Assert.Contains("P1" + u, b.Html);
            Assert.DoesNotContain("P3" + u, b.Html);

            // Page 9 is outside the range 1–2 and should be refused with an alert.
            go["txtGOPage"] = "9";
            b.Post("List.aspx?CatID=" + cat, go);
            Assert.Contains("alert('输入有误')", b.Html);
        }

        [Fact]
        public void ShopperListsNewHotCommendedAndSpecialProducts()
        {
            Product("Hot" + u, 0, "IsHot = 1");
            Product("Special" + u, 0, "IsSpecialOffer = 1");
            var b = site.NewBrowser();
            b.Get("ListOther.aspx?Type=hot");
            Assert.Contains("Hot" + u, b.Html);
            Assert.DoesNotContain("Special" + u, b.Html);
            b.Get("ListOther.aspx?Type=special");
            Assert.Contains("Special" + u, b.Html);
            Assert.DoesNotContain("Hot" + u, b.Html);
            b.Get("ListOther.aspx?Type=commend");
            Assert.DoesNotContain("Special" + u, b.Html);
            b.Get("ListOther.aspx?Type=new");
            Assert.Contains("Hot" + u, b.Html);
            b.Get("Default.aspx");
            // The search starts at the special-offers heading, so the product must appear under
            // that section, not just anywhere on the page.
            Assert.Contains("Special" + u, b.Html.Substring(b.Html.IndexOf("特价商品")));
        }

        [Fact]
        public void ShopperViewsAProductOnceADayAndNotOneThatIsNotForSale()
        {
            int pid = Product("Show" + u, 0, "Description = 'About" + u + "'");
            var b = site.NewBrowser();
            // The lower-case path and parameter name check that both are matched without regard to
            // case.
            b.Get("show.aspx?pid=" + pid);
            Assert.Contains("About" + u, b.Html);
            b.Get("Show.aspx?PID=" + pid);
            // Two views from the same browser count once.
            Assert.Equal("1", Hits("Product", "ProductID", pid));
            site.NewBrowser().Get("Show.aspx?PID=" + pid);
            // A new browser has no cookies, so its view counts again.
            Assert.Equal("2", Hits("Product", "ProductID", pid));

            int off = Product("Off" + u, 0, "IsForSale = 0");
            b.Get("Show.aspx?PID=" + off);
            Assert.Contains("alert('该商品不存在')", b.Html);
        }

        [Fact]
        public async Task ShopperSwitchesCurrencyAndReturnsToThePage()
        {
            // Redirects are turned off so that the 302 and its Location can be read directly.
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var request = new HttpRequestMessage(HttpMethod.Get, site.BaseUrl + "actions.aspx?action=Currency&curr=CNY");
                request.Headers.Referrer = new Uri(site.BaseUrl + "Price.aspx");
                var response = await client.SendAsync(request);
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                // The site is expected to send the visitor back to the Referer page.
                Assert.Equal(site.BaseUrl + "Price.aspx", response.Headers.Location.ToString());
            }
        }

        [Fact]
        public void MemberAddsAndRemovesAFavourite()
        {
            int pid = Product("Fav" + u, 0);
            string add = "Actions.aspx?action=Favorite&ProductID=" + pid + "&ReturnUrl=MyFavorite.aspx";
            var b = site.NewBrowser();
            b.Get(add);
            Assert.Contains("alert('请先登录')", b.Html);

            b.Login("admin", "admin");
            b.Get(add);
            Assert.Contains("alert('已成功加入收藏夹')", b.Html);
            b.Get(add);
            Assert.Contains("alert('该商品已在您的收藏夹中')", b.Html);

            b.Get("MyFavorite.aspx");
            Assert.Contains("Fav" + u, b.Html);
            // Singleline lets .*? span lines, and the lazy match picks the first delete button
            // after this product's link. That button's generated name is posted as the clicked
            // button.
            string delete = Regex.Match(b.Html, "PID=" + pid + "\".*?name=\"([^\"]+)\" value=\"删除\"", RegexOptions.Singleline).Groups[1].Value;
            b.Post("MyFavorite.aspx", new Dictionary<string, string> { { delete, "删除" } });
            Assert.Equal("/MyFavorite.aspx", b.Url.AbsolutePath);
            Assert.DoesNotContain("Fav" + u, b.Html);
        }

        [Fact]
        public void VisitorReadsNewsAndABulletin()
        {
            int news = Sql("INSERT INTO News (Title, Content) VALUES ('News" + u + "', 'Story" + u + "')");
            // The doubled quote is SQL escaping; the home page should show the apostrophe
            // HTML-encoded as &#39;.
            int quoted = Sql("INSERT INTO Article (ArticleCategoryID, Title) VALUES (1, 'Tom''s offer" + u + "')");
            int bulletin = Sql("INSERT INTO Article (ArticleCategoryID, Title, Content) VALUES (1, 'Bulletin" + u + "', 'Notice" + u + "')");
            var b = site.NewBrowser();
            b.Get("Default.aspx");
            Assert.Contains("NewsShow.aspx?NewsID=" + news + "\">News" + u, b.Html);
            Assert.Contains("NewsDetail.aspx?nid=" + bulletin + "'>Bulletin" + u, b.Html);
            Assert.Contains("NewsDetail.aspx?nid=" + quoted + "'>Tom&#39;s offer" + u + "</a>", b.Html);

            b.Get("NewsShow.aspx?NewsID=" + news);
            Assert.Contains("Story" + u, b.Html);
            // The News table keys on ArticleID; a single view should make Hits 1.
            Assert.Equal("1", Hits("News", "ArticleID", news));
            b.Get("NewsDetail.aspx?nid=" + bulletin);
            Assert.Contains("Notice" + u, b.Html);
            b.Get("Bulletin.aspx?id=" + bulletin);
            Assert.Contains("Notice" + u, b.Html);
        }

        [Fact]
        public void VisitorVotesInAPoll()
        {
            // Options are separated by a carriage return, and Votes holds one count per option in
            // the same order.
            int poll = Sql("INSERT INTO Poll (Title, Items, Votes, inIndex) VALUES ('Poll" + u + "', 'Yes' || char(13) || 'No', '0,0', 1)");
            var b = site.NewBrowser();
            b.Get("Default.aspx");
            Assert.Contains("<form action='pollView.aspx?pollID=" + poll + "'", b.Html);

            // Item 1 is the zero-based index of "No", so its count becomes 1 while "Yes" stays 0.
            b.Post("pollView.aspx?pollID=" + poll, new Dictionary<string, string> { { "item", "1" } });
            Assert.Contains("Poll" + u + "</h3><table><tr><td>Yes</td><td>0</td></tr><tr><td>No</td><td>1</td></tr>", b.Html);

            // Posting with no item selected must bring an alert and leave the earlier vote
            // unchanged.
            b.Post("pollView.aspx?pollID=" + poll, new Dictionary<string, string>());
            Assert.Contains("alert('请选择投票项')", b.Html);
            Assert.Contains("<td>No</td><td>1</td>", b.Html);
        }

        [Fact]
        public void VisitorFollowsASoftwareDownloadLink()
        {
            int cat = Sql("INSERT INTO SoftCategory (CategoryName) VALUES ('Soft" + u + "')");
            int soft = Sql("INSERT INTO SoftInfo (SoftName, CategoryID) VALUES ('Tool" + u + "', " + cat + ")");
            int link = Sql("INSERT INTO SoftLink (LinkName, Address, SoftID) VALUES ('Mirror" + u + "', '/Upload/soft/tool" + u + ".zip', " + soft + ")");
            var b = site.NewBrowser();
            b.Get("SoftIndex.aspx");
            Assert.Contains("Tool" + u, b.Html);
            Assert.Contains("SoftLink.aspx?ID=" + link + "'>Mirror" + u, b.Html);
            b.Get("SoftLink.aspx?ID=" + link);
            // The HttpClient follows redirects, so the final path should be the link's stored
            // Address.
            Assert.Equal("/Upload/soft/tool" + u + ".zip", b.Url.AbsolutePath);
        }
    }
}
