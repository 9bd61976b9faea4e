/*
 * Drives the administrator's catalogue pages through a logged-in Browser: rows are seeded straight
 * into the site's SQLite database with Db.SiteSql, forms are posted, and each test checks both the
 * returned HTML and the database afterwards. Helpers build the field sets the product and category
 * forms read and the picture uploads. InRow finds, by the text a grid row shows, the name of an
 * input in the page the browser last received, so PostBack can press that row's button. The tests
 * share one site through the "site" collection. Tests that change what the whole database accepts
 * (a trigger, a full product count) undo it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Jobs 28–32 and 37: the administrator's catalogue pages, and the free version's product cap.</summary>
    [Collection("site")]
    public class AdminCatalogueTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own browser, logged in
        /// as administrator in the constructor.
        /// </summary>
        private readonly Browser b;

        public AdminCatalogueTests(SiteFixture site) { b = site.NewBrowser().AdminLogin(); }

        /// <summary>Runs SQL on the site's database with sqlite3 and gives what it prints.</summary>
        private static string Sql(string sql) { return Db.SiteSql(sql); }

        /// <summary>
        /// The id is selected in the same call as the insert because SQLite's last_insert_rowid is
        /// per connection; the new row's id comes back as printed text.
        /// </summary>
        private static string NewId(string insert) { return Sql(insert + "; SELECT last_insert_rowid();"); }

        private static string NewProduct(string name)
        {
            // Only name, unit and the two prices (10 and 8) are set; every other column takes the
            // table's default.
            return NewId("INSERT INTO Product ([Name], Unit, MarketPrice, MemberPrice) VALUES ('" + name + "', '件', 10, 8)");
        }

        private static string NewCategory(string name)
        {
            // The category's id is known only once the insert has run, so ChildIDs is written by a
            // second statement that makes it list just the category itself.
            string id = NewId("INSERT INTO Category ([Name], Sort) VALUES ('" + name + "', 99)");
            Sql("UPDATE Category SET ChildIDs = '" + id + "' WHERE CategoryID = " + id);
            return id;
        }

        /// <summary>The name of the input in the grid row that shows text whose name ends with suffix (or whose value is value).</summary>
        private string InRow(string text, string value = null, string suffix = null)
        {
            // The tempered pattern stops each match at the first </tr>, and Singleline lets it
            // span lines. Within a row that contains text, a button is chosen by its exact value
            // attribute when value is given, otherwise by a name ending in suffix such as
            // "$txtBody". The first match wins.
            foreach (Match row in Regex.Matches(b.Html, "<tr[^>]*>(?:(?!</tr>).)*</tr>", RegexOptions.Singleline))
                if (row.Value.Contains(text))
                    foreach (Match input in Regex.Matches(row.Value, "<(?:input|textarea)[^>]*name=\"([^\"]+)\"[^>]*>"))
                        if (value != null ? input.Value.Contains("value=\"" + value + "\"") : input.Groups[1].Value.EndsWith(suffix))
                            return input.Groups[1].Value;
            // Failing here makes a test stop at the lookup, rather than posting a field with no
            // name.
            throw new Exception("no input in the row of " + text);
        }

        private static Dictionary<string, string> ProductForm(string name, string category, string marketPrice)
        {
            // marketPrice is the one field the caller chooses, so passing "" reaches the page's
            // required-price alert. btnSave names the button pressed; watermark selects a radio
            // option by its id.
            return new Dictionary<string, string> { { "txtName", name }, { "lbxCategories", category }, { "txtUnit", "件" }, { "txtWeight", "0.5" },
                { "txtScore", "0" }, { "txtMarketPrice", marketPrice }, { "txtMemberPrice", "80" }, { "txtMin", "1" }, { "txtStorage", "10" },
                { "txtMininum", "0" }, { "txtPicWidth", "120" }, { "watermark", "rbPicWatermark" }, { "cbxForSale", "on" }, { "ftbContent", "<p>好</p>" }, { "btnSave", "保存" } };
        }

        private static Dictionary<string, Tuple<string, byte[]>> Pictures(string big)
        {
            // A real GIF from the upload folder is read so the saved picture is a genuine image.
            // File2 carries the big picture; when big is "" both the name and the bytes are empty,
            // so no picture is sent. File1 is always sent empty.
            byte[] gif = File.ReadAllBytes(Path.Combine(Db.RepoRoot, "src/Upload/waterImage_b.gif"));
            return new Dictionary<string, Tuple<string, byte[]>> { { "File2", Tuple.Create(big, big == "" ? new byte[0] : gif) }, { "File1", Tuple.Create("", new byte[0]) } };
        }

        /// <summary>
        /// The keyword is escaped because the product names are Chinese.
        /// </summary>
        private string ProductList(string keyword) { return "Admin/Product.aspx?keyword=" + Uri.EscapeDataString(keyword); }

        [Fact]
        public void AdminListsProductsAndSavesTheirPrices()
        {
            // The price fields are named by row (marketPrice1 is the first row), so the keyword
            // has to narrow the list until this product is the first row.
            NewProduct("批量改价商品");
            b.Post(ProductList("批量改价"), new Dictionary<string, string> { { "marketPrice1", "123" }, { "memberPrice1", "111" }, { "btnSavePrice", "保存价格" } });
            Assert.Contains("操作成功", b.Html);
            Assert.Contains("name=\"marketPrice1\" value=\"123\"", b.Html);
            Assert.Contains("name=\"memberPrice1\" value=\"111\"", b.Html);

            // A page number that isn't a number must give the input-error alert, not an exception.
            b.Post(ProductList("批量改价"), new Dictionary<string, string> { { "txtPage", "x" }, { "btnJump", "转到" } });
            Assert.Contains("alert('请检查是否输入有误')", b.Html);
        }

        [Fact]
        public void AdminAddsAProductWithAPicture()
        {
            string category = NewCategory("带图商品分类");
            // The first post leaves the market price empty, so the product is refused before
            // anything is saved.
            b.Post("Admin/ProductAdd.aspx", ProductForm("带图的衬衫", category, ""), Pictures("shirt.gif"));
            Assert.Contains("alert('市场价格必须填写')", b.Html);

            // This row belongs to another session; the assertion further down checks that saving
            // this product leaves its ProductID unchanged.
            Sql("INSERT INTO ProductCustomField (ProductID, FieldName) VALUES ('another-session', '别人的尺码')");
            var form = ProductForm("带图的衬衫", category, "100");
            form["watermark"] = "rbFontWatermark";   // a .gif is kept without it
            b.Post("Admin/ProductAdd.aspx", form, Pictures("shirt.gif"));
            Assert.Contains("成功添加商品", b.Html);
            string picture = Sql("SELECT ProductImg FROM Product WHERE [Name] = '带图的衬衫'");
            // The stored name ends in "_b.gif", the big picture. The file has to exist under
            // src/Upload and also be served from the lower-case "upload/" path, where the response
            // must begin with the GIF signature.
            Assert.EndsWith("_b.gif", picture);
            Assert.True(File.Exists(Path.Combine(Db.RepoRoot, "src/Upload", picture)));
            Assert.StartsWith("GIF8", b.Get("upload/" + picture));   // as the storefront links it
            Assert.Equal("another-session", Sql("SELECT ProductID FROM ProductCustomField WHERE FieldName = '别人的尺码'"));
            b.Get(ProductList("带图的衬衫"));
            Assert.Contains("name=\"marketPrice1\" value=\"100\"", b.Html);
        }

        [Fact]
        public void AdminEditsAProduct()
        {
            string category = NewCategory("修改商品分类");
            string id = NewProduct("待修改商品");
            // Posting with ProductID in the query edits the existing row. The empty Pictures("")
            // means no new picture is uploaded.
            b.Post("Admin/ProductAdd.aspx?ProductID=" + id, ProductForm("已修改商品", category, "99"), Pictures(""));
            Assert.Contains("成功修改商品", b.Html);
            b.Get(ProductList("已修改商品"));
            // The edit link still carries the same id under the new name, which shows that the row
            // was updated and no second product was inserted.
            Assert.Contains("ProductAdd.aspx?ProductID=" + id + "\">已修改商品", b.Html);
        }

        [Fact]
        public void AdminDeletesAProduct()
        {
            string id = NewProduct("待删除商品");
            b.Get(ProductList("待删除商品"));
            // The list is fetched first so that b.Html holds the grid InRow reads the delete
            // button's name from. The deletion sets Status to -1, which hides the product from the
            // list while its row stays in the table.
            b.PostBack(ProductList("待删除商品"), new Dictionary<string, string> { { InRow("待删除商品", "删除"), "删除" } });
            Assert.DoesNotContain("ProductID=" + id + "\"", b.Html);
            Assert.Equal("-1", Sql("SELECT Status FROM Product WHERE ProductID = " + id));
        }

        [Fact]
        public void AdminTogglesAProductFlag()
        {
            // an ASCII name: Mono writes the keyword the toggle sends back into the redirect unencoded
            NewProduct("FlagToggleProduct");
            b.Get(ProductList("FlagToggleProduct"));
            Assert.Contains("推荐:否", b.Html);
            // The toggle href is HTML-encoded in the page (&amp; between parameters), so it is
            // decoded before it is requested. The flag flips from 否 to 是 on the list the request
            // returns to.
            b.Get("Admin/" + System.Net.WebUtility.HtmlDecode(Regex.Match(b.Html, "Actions\\.aspx\\?Action=ChangePCommend[^\"]*").Value));
            Assert.Contains("FlagToggleProduct", b.Html);
            Assert.Contains("推荐:是", b.Html);
        }

        [Fact]
        public void AdminImportsProductsFromAnXlsFile()
        {
            var upload = new Dictionary<string, string> { { "btnUpload", "导入" } };
            // A one-byte upload named .csv is refused with the "choose an Excel file" alert.
            b.Post("Admin/ProductAdd_excel.aspx", upload, new Dictionary<string, Tuple<string, byte[]>> { { "excel1", Tuple.Create("products.csv", new byte[] { 65 }) } });
            Assert.Contains("alert('请选择一个execl文件！')", b.Html);

            byte[] xls = File.ReadAllBytes(Path.Combine(Db.RepoRoot, "tests/MeltaRo.Tests/products.xls"));
            b.Post("Admin/ProductAdd_excel.aspx", upload, new Dictionary<string, Tuple<string, byte[]>> { { "excel1", Tuple.Create("products.xls", xls) } });
            // The progress bar reaching 100 and the success alert both come from one response. The
            // two rows of products.xls then appear with their codes.
            Assert.Contains("setPgb('pgbMain', '100')", b.Html);
            Assert.Contains("alert('上传成功！')", b.Html);
            b.Get(ProductList("Excel导入商品"));
            Assert.Contains("Excel导入商品甲</a> XLS-001", b.Html);
            Assert.Contains("Excel导入商品乙</a> XLS-002", b.Html);

            // a row the database refuses is reported, not passed over
            Sql("CREATE TRIGGER refuse_import BEFORE INSERT ON Product WHEN NEW.[Name] = 'Excel导入商品乙' BEGIN SELECT RAISE(ABORT, 'refused'); END");
            // The trigger aborts only the second product's insert. The page has to report that
            // item by number and stop importing. The finally block drops the trigger so that later
            // tests on the shared database can insert products again.
            try
            {
                b.Post("Admin/ProductAdd_excel.aspx", upload, new Dictionary<string, Tuple<string, byte[]>> { { "excel1", Tuple.Create("products.xls", xls) } });
                Assert.Contains("alert('第2个商品导入失败，已停止导入')", b.Html);
                Assert.DoesNotContain("上传成功", b.Html);
            }
            finally
            {
                Sql("DROP TRIGGER refuse_import");
            }
        }

        /// <summary>
        /// An empty query adds a category and "?CategoryID=n" edits one. A parent of "0" puts the
        /// category at the top level.
        /// </summary>
        private void SaveCategory(string query, string name, string parent)
        {
            b.Post("Admin/CategoryAdd.aspx" + query, new Dictionary<string, string> { { "txtName", name }, { "ddlCategory", parent }, { "txtProductPageSize", "12" },
                { "ynInBar", "0" }, { "ynInNav", "1" }, { "ddlCategories", "0" }, { "btnSave", "保存" } });
        }

        [Fact]
        public void AdminAddsAndMovesCategories()
        {
            SaveCategory("", "管理家电", "0");
            Assert.Contains("alert('添加成功')", b.Html);
            string appliances = Sql("SELECT CategoryID FROM Category WHERE [Name] = '管理家电'");
            SaveCategory("", "管理电视", appliances);
            string tv = Sql("SELECT CategoryID FROM Category WHERE [Name] = '管理电视'");
            SaveCategory("", "管理冰箱", "0");
            string fridge = Sql("SELECT CategoryID FROM Category WHERE [Name] = '管理冰箱'");

            // Moving appliances under tv, its own child, must be refused, since that would make a
            // loop in the tree.
            SaveCategory("?CategoryID=" + appliances, "管理家电", tv);
            Assert.Contains("alert('不能选择类别自身以及其子类别作为父级类别，请重新选择')", b.Html);

            SaveCategory("?CategoryID=" + fridge, "管理冰箱", appliances);
            Assert.Contains("alert('修改成功')", b.Html);
            b.Get("Admin/Category.aspx");
            Assert.Contains("　├<a href=\"CategoryAdd.aspx?CategoryID=" + fridge + "\">管理冰箱</a>", b.Html);
            // ParentPath lists the ancestors from the root; with appliances at id 7, the fridge's
            // path becomes "0,7".
            Assert.Equal("0," + appliances, Sql("SELECT ParentPath FROM Category WHERE CategoryID = " + fridge));
        }

        [Fact]
        public void AdminAddsAProductField()
        {
            b.Post("Admin/ProductField.aspx", new Dictionary<string, string> { { "txtFieldName", "管理产地" }, { "txtFieldValues", "北京,上海" },
                { "cbAddToAdvSearch", "on" }, { "newMultiple", "rbIsMultiple" }, { "btnSubmit", "添加" } });
            // The two 是 cells reflect the ticked advanced-search box and the multiple-choice
            // option.
            Assert.Contains("<td>管理产地</td><td>北京,上海</td><td>是</td><td>是</td>", b.Html);
        }

        [Fact]
        public void AdminRepliesToAndDeletesAReview()
        {
            string product = NewProduct("被评论商品");
            // Status 0 leaves the review unreviewed; after the reply is saved with cbxActive
            // ticked, it shows as reviewed.
            Sql("INSERT INTO Review (ProductID, Email, Body, Score, Status) VALUES (" + product + ", 'buyer@example.com', '待回复的评论', 4, 0)");
            const string page = "Admin/Review.aspx?type=product";
            // Deleting with no review ticked gives the "select a message first" alert.
            b.Post(page, new Dictionary<string, string> { { "btnDelete", "删除选中" } });
            Assert.Contains("alert('请选择留言再进行删除操作')", b.Html);

            // Pressing the reply button turns the row into edit mode. The next post takes the
            // body, reply and checkbox names from that edit row, because InRow reads the page the
            // first postback returned.
            b.PostBack(page, new Dictionary<string, string> { { InRow("待回复的评论", "回复"), "回复" } });
            b.PostBack(page, new Dictionary<string, string> { { InRow("待回复的评论", suffix: "$txtBody"), "待回复的评论" },
                { InRow("待回复的评论", suffix: "$txtReply"), "谢谢惠顾" }, { InRow("待回复的评论", suffix: "$cbxActive"), "on" }, { InRow("待回复的评论", "保存"), "保存" } });
            Assert.Contains("待回复的评论<br />回复：谢谢惠顾</td><td>已审核", b.Html);

            b.PostBack(page, new Dictionary<string, string> { { InRow("待回复的评论", "删除"), "删除" } });
            Assert.DoesNotContain("待回复的评论", b.Html);

            // deleting the only review on the last page shows the page before it
            int count = int.Parse(Sql("SELECT COUNT(*) FROM Review WHERE ProductID <> 0")), add = (11 - count % 10) % 10;
            // A total of 1 would be a single page with nothing before it, so ten more are added. A
            // count of 0 or 10 becomes 11: two pages, the last holding one.
            if (count + add == 1) add += 10;
            // The recursive CTE yields the numbers 1 to add, one inserted review for each.
            if (add > 0) Sql("WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < " + add + ") INSERT INTO Review (ProductID, Email, Body, Score, Status) SELECT " + product + ", 'buyer@example.com', '又一条评论', 4, 0 FROM n");
            b.Get(page);
            // The pager's numbered links are __doPostBack anchors; the last one matched is taken
            // as the last page.
            var pages = Regex.Matches(b.Html, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">\\d+</a>");
            b.PostBack(page, new Dictionary<string, string> { { "__EVENTTARGET", pages[pages.Count - 1].Groups[1].Value } });
            Assert.Single(Regex.Matches(b.Html, "value=\"删除\""));
            b.PostBack(page, new Dictionary<string, string> { { Regex.Match(b.Html, "name=\"([^\"]+)\" value=\"删除\"").Groups[1].Value, "删除" } });
            // After the deletion, the full page before it is shown: 10 delete buttons, not an
            // empty page.
            Assert.Equal(10, Regex.Matches(b.Html, "value=\"删除\"").Count);
        }

        [Fact]
        public void AdminGivesAProductAnOptionOfExistingValues()
        {
            string product = NewProduct("带选项商品");
            // This value belongs to another product and exists before the test starts; the page is
            // expected to offer it as an existing value to choose.
            Sql("INSERT INTO CustomFieldItem (ProductID, FieldID, ItemName, Price) VALUES ('another-product', 0, '已有的红色', 2)");
            string page = "Admin/ProductCustomField.aspx?ProductID=" + product;
            // Posting with ddlTypes as the event target reruns the type change, so the next page
            // renders the existing-value checkboxes that InRow looks in.
            b.Post(page, new Dictionary<string, string> { { "__EVENTTARGET", "ddlTypes" }, { "ddlTypes", "2" } });
            // The checkbox value joins the item's name and its price with a comma; the page then
            // shows it with the price in yuan.
            b.PostBack(page, new Dictionary<string, string> { { "ddlCustomFieldNames", "0" }, { "txtNewFieldName", "颜色" }, { "ddlTypes", "2" },
                { InRow("已有的红色", "已有的红色,2"), "已有的红色,2" }, { "txtShopProductID", "0" }, { "btnSubmit", "添加" } });
            Assert.Contains("已有的红色（2元）", b.Html);
        }

        [Fact]
        public void TheFreeVersionRefusesTheHundredAndFiftyFirstProduct()
        {
            string category = NewCategory("上限分类");
            // Only products whose Status isn't -1 count toward the cap. With 40 such products the
            // CTE inserts 110 fillers, bringing the count to 150.
            int count = int.Parse(Sql("SELECT Count(*) FROM Product WHERE Status <> -1"));
            Sql("WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < " + (150 - count) + ") INSERT INTO Product ([Name], Unit) SELECT '上限填充', '件' FROM n");
            try
            {
                b.Post("Admin/ProductAdd.aspx", ProductForm("第151件商品", category, "100"), Pictures(""));
                Assert.Contains("alert('您使用的是免费版本，最多只能添加150个产品！如需添加更多的产品,请与我们联系！')", b.Html);
                // The refused product must not have been inserted.
                Assert.Equal("0", Sql("SELECT Count(*) FROM Product WHERE [Name] = '第151件商品'"));
            }
            finally
            {
                // The fillers are removed even when an assertion fails, so that other tests are
                // back under the cap.
                Sql("DELETE FROM Product WHERE [Name] = '上限填充'");
            }
        }
    }
}
