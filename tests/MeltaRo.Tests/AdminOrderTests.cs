/*
 * Drives the admin pages through a logged-in browser from the shared site fixture, covering the
 * desk, orders, feedback, sales charts, payments, shipping and currencies. Rows the pages would
 * normally create are inserted straight into the site's SQLite database, and the results are then
 * checked in the returned HTML or by querying the database. Row, Named and Button pull WebForms
 * control names out of grid rows so that a post can target one row's checkbox, textbox or button.
 * The site is shared by every test in the collection, so tests that change global settings (the
 * order number rule, the default currency, Alipay settings) put them back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The admin desk, orders, statistics, payments, shipping and currencies, through the pages (issue 13).</summary>
    [Collection("site")]
    public class AdminOrderTests
    {
        private readonly SiteFixture site;

        public AdminOrderTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Arguments alternate between name and value, so Form("a", "1", "b", "2") gives {a: 1, b:
        /// 2}. A repeated name keeps its last value, and an odd count throws when pairs[i + 1] is
        /// read.
        /// </summary>
        private static Dictionary<string, string> Form(params string[] pairs)
        {
            var form = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2) form[pairs[i]] = pairs[i + 1];
            return form;
        }

        /// <summary>
        /// "T" plus the first 10 hex digits of a new GUID gives an 11-character value, unlikely to
        /// clash with existing order numbers, names or currency codes.
        /// </summary>
        private static string Unique() { return "T" + Guid.NewGuid().ToString("N").Substring(0, 10); }

        /// <summary>Runs SQL on the site's database with the sqlite3 command line; returns what it prints.</summary>
        private static string Sql(string sql) { return Db.SiteSql(sql); }

        /// <summary>An order placed now (the cart and checkout pages are not used here), with one item when a product is given.</summary>
        private static (string id, string no) AddOrder(string memberID, int total, int score = 0, string productID = null, int quantity = 0)
        {
            // The row id is returned as the text sqlite3 prints for last_insert_rowid. TotalPrice
            // and ProductPrice both get the total, and payment and shipping types are fixed at 1.
            string no = Unique();
            string id = Sql("INSERT INTO Orders (OrderNo, MemberID, OrderTime, TotalPrice, ProductPrice, Score, PaymentType, ShippingType) VALUES ('"
                + no + "', " + memberID + ", datetime('now', 'localtime'), " + total + ", " + total + ", " + score + ", 1, 1); SELECT last_insert_rowid();");
            // An item row is added only for a product; its quantity is what shipping later takes
            // from stock.
            if (productID != null)
                Sql("INSERT INTO OrderProduct (OrderID, ProductID, ProductName, Quantity) VALUES (" + id + ", " + productID + ", 'item', " + quantity + ")");
            return (id, no);
        }

        /// <summary>The grid row (from its &lt;tr) holding the text.</summary>
        private static string Row(string html, string text)
        {
            // Splitting on "<tr" leaves the text before the first row in element 0, so the search
            // starts at 1. The first matching row wins, and "" comes back when none matches, which
            // makes Named and Button return "" too.
            var rows = html.Split(new[] { "<tr" }, StringSplitOptions.None);
            for (int i = 1; i < rows.Length; i++) if (rows[i].Contains(text)) return rows[i];
            return "";
        }

        /// <summary>
        /// WebForms names a control inside a grid row by its container path joined with '$', so
        /// this matches a name ending in "$" plus the given ending and returns it, or "" when
        /// nothing matches.
        /// </summary>
        private static string Named(string row, string ending) { return Regex.Match(row, "name=\"([^\"]+\\$" + ending + ")\"").Groups[1].Value; }

        /// <summary>
        /// Finds the name of the input whose value attribute equals the text, as long as value
        /// directly follows name in the markup.
        /// </summary>
        private static string Button(string row, string text) { return Regex.Match(row, "name=\"([^\"]+)\" value=\"" + text + "\"").Groups[1].Value; }

        [Fact]
        public void DeskListsANewOrderAndTheVendorNews()
        {
            var order = AddOrder("1", 10);
            var b = site.NewBrowser().AdminLogin();
            b.Get("Admin/Main.aspx");
            // The desk links the new order to its edit page, with the order number as the link
            // text.
            Assert.Contains("OrderModify.aspx?OrderID=" + order.id + "\">" + order.no + "</a>", b.Html);
            Assert.Contains("vendor news (stand-in)", b.Html);
        }

        [Fact]
        public void RssButtonWritesTheProductFeeds()
        {
            string name = Unique();
            Sql("INSERT INTO Product ([Name], ShortDesc) VALUES ('" + name + "', 'rss')");
            var b = site.NewBrowser().AdminLogin();
            // An image button click is posted as its x and y coordinates, and their presence alone
            // counts as the click.
            b.Post("Admin/Main.aspx", Form("imbRss.x", "5", "imbRss.y", "5"));
            Assert.Contains("alert('生成成功')", b.Html);
            // The feed file is written under the repository's src/rss folder, with product names
            // wrapped in CDATA.
            Assert.Contains("<![CDATA[" + name + "]]>", File.ReadAllText(Path.Combine(Db.RepoRoot, "src/rss/products.xml")));
        }

        [Fact]
        public void OrdersAreSearchedPrintedAndDeleted()
        {
            var keep = AddOrder("1", 10);
            var drop = AddOrder("1", 20);
            var b = site.NewBrowser().AdminLogin();
            b.Post("Admin/OrderList.aspx", Form("ddlKeyType", "OrderNo", "txtKeyword", keep.no, "btnSearch", "搜索"));
            Assert.Contains(">" + keep.no + "</a>", b.Html);
            Assert.DoesNotContain(drop.no, b.Html);
            b.Get("Admin/OrderListPrint.aspx");
            Assert.Contains(keep.no, b.Html);

            // The OrderNo query narrows the list to the order being dropped, so its row is the one
            // on the page.
            string list = "Admin/OrderList.aspx?OrderNo=" + drop.no;
            // Posting delete with no row ticked only raises the alert and removes nothing.
            b.Post(list, Form("btnDelete", "删除选中的订单"));
            Assert.Contains("alert('请先选择订单再进行删除操作')", b.Html);
            // "on" is what a browser posts for a ticked checkbox; the checkbox name comes from the
            // page returned by the previous post.
            b.Post(list, Form(Named(Row(b.Html, drop.no), "deleteCheckbox"), "on", "btnDelete", "删除选中的订单"));
            Assert.Equal("0", Sql("SELECT COUNT(*) FROM Orders WHERE OrderID = " + drop.id));
        }

        [Fact]
        public void ShippingAnOrderTakesStockAndFinishingItGivesScore()
        {
            // The product starts with 10 in stock; the order takes 3 of it and is worth a score of
            // 5.
            string product = Sql("INSERT INTO Product ([Name], Storage) VALUES ('" + Unique() + "', 10); SELECT last_insert_rowid();");
            string member = Sql("INSERT INTO Member ([Name]) VALUES ('" + Unique() + "'); SELECT last_insert_rowid();");
            var order = AddOrder(member, 50, 5, product, 3);
            var b = site.NewBrowser().AdminLogin();
            string page = "Admin/OrderModify.aspx?OrderID=" + order.id;

            // Ticking cb2 and cb3 ships the order: stock falls 10 - 3 = 7 and the member's score
            // stays 0. The two SELECTs print one line each, joined here as "7|0".
            b.Post(page, Form("cb2", "on", "cb3", "on", "txtMessage", "sent by courier", "btnSave", "保存"));
            Assert.Contains("alert('保存成功')", b.Html);
            Assert.Equal("7|0", Sql("SELECT Storage FROM Product WHERE ProductID = " + product + "; SELECT Score FROM Member WHERE MemberID = " + member).Replace("\n", "|"));

            // Adding cb4 finishes the order and gives the score of 5, while stock stays at 7, so
            // saving again with cb2 and cb3 still ticked must not take the stock twice.
            b.Post(page, Form("cb2", "on", "cb3", "on", "cb4", "on", "btnSave", "保存"));
            Assert.Equal("7|5", Sql("SELECT Storage FROM Product WHERE ProductID = " + product + "; SELECT Score FROM Member WHERE MemberID = " + member).Replace("\n", "|"));
            b.Get(page);
            Assert.Contains("[已付款]", b.Html);
            Assert.Contains("[已完成]", b.Html);
            Assert.Contains("sent by courier", b.Html);

            // A message containing <, & and > must come back HTML-encoded on the order page.
            b.Post(page, Form("cb2", "on", "cb3", "on", "cb4", "on", "txtMessage", "size 1<2 & 3>2", "btnSave", "保存"));
            Assert.Contains("size 1&lt;2 &amp; 3&gt;2", b.Get(page));
        }

        [Fact]
        public void OrderNumberRuleIsSaved()
        {
            var b = site.NewBrowser().AdminLogin();
            try
            {
                // The rule's tokens are saved with a time format and a sequence of 4 digits.
                b.Post("Admin/OrderNumberRule.aspx", Form("txtOrderNumberRule", "{Time}{Number}", "txtTimeFormat", "yyyymmdd", "txtOrderNum", "4", "btnSave", "保存"));
                Assert.Contains("alert('设置成功')", b.Html);
                b.Get("Admin/OrderNumberRule.aspx");
                Assert.Contains("value=\"{Time}{Number}\"", b.Html);
                Assert.Contains("value=\"yyyymmdd\"", b.Html);
                // An empty digit count is refused with an alert.
                b.Post("Admin/OrderNumberRule.aspx", Form("txtOrderNumberRule", "{Number}", "txtTimeFormat", "yymmdd", "txtOrderNum", "", "btnSave", "保存"));
                Assert.Contains("alert('序号位数填写不正确')", b.Html);
            }
            finally
            {
                // the other tests' orders are numbered by the default rule
                b.Post("Admin/OrderNumberRule.aspx", Form("txtOrderNumberRule", "{Area}{Time}{Number}", "txtTimeFormat", "yymmdd", "txtOrderNum", "6", "btnSave", "保存"));
            }
        }

        [Fact]
        public void FeedbackIsAnswered()
        {
            var order = AddOrder("1", 10);
            string question = Unique();
            Sql("INSERT INTO OrderReview (OrderID, Content) VALUES (" + order.id + ", '" + question + "')");
            var b = site.NewBrowser().AdminLogin();
            b.Get("Admin/OrderReview.aspx");
            // Clicking the row's reply button opens it for editing, so the row is read again from
            // the new page to get the names of its body and reply textboxes.
            b.Post("Admin/OrderReview.aspx", Form(Button(Row(b.Html, question), "回复"), "回复"));
            string row = Row(b.Html, question);
            b.PostBack("Admin/OrderReview.aspx", Form(Named(row, "txtBody"), question, Named(row, "txtReply"), "tomorrow", Button(row, "保存"), "保存"));
            Assert.Contains(question + "<br />回复：tomorrow", b.Html);

            // deleting the only feedback on the last page shows the page before it
            int count = int.Parse(Sql("SELECT COUNT(*) FROM OrderReview")), add = (21 - count % 20) % 20;
            if (count + add == 1) add += 20;
            // The recursive CTE yields the numbers 1 to add, giving one filler feedback row for
            // each.
            if (add > 0) Sql("WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < " + add + ") INSERT INTO OrderReview (OrderID, Content) SELECT " + order.id + ", 'more' FROM n");
            b.Get("Admin/OrderReview.aspx");
            // Follows the pager's ">" postback link, HTML-encoded in the markup, until it is gone,
            // which means the last page is showing.
            for (Match next; (next = Regex.Match(b.Html, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">&gt;</a>")).Success; )
                b.PostBack("Admin/OrderReview.aspx", Form("__EVENTTARGET", next.Groups[1].Value));
            Assert.Single(Regex.Matches(b.Html, "value=\"删除\""));
            b.PostBack("Admin/OrderReview.aspx", Form(Button(b.Html, "删除"), "删除"));
            // After its only row is deleted, the list shows the full page before it.
            Assert.Equal(20, Regex.Matches(b.Html, "value=\"删除\"").Count);
        }

        [Fact]
        public void SalesOfAMonthRangeAreCharted()
        {
            AddOrder("1", 40);
            var now = DateTime.Now;
            var b = site.NewBrowser().AdminLogin();
            // Mode 1 charts sales amounts and mode 0 order counts; period rb2 gives monthly points
            // dated the 1st of the month, and rb1 yearly points dated 1 January.
            var form = Form("rblMode", "1", "ddlStartTimeYear", now.Year.ToString(), "ddlStartTimeMonth", now.Month.ToString(),
                "ddlEndTimeYear", now.Year.ToString(), "ddlEndTimeMonth", now.Month.ToString(), "Period", "rb2", "btnCreat", "统计");
            b.Post("Admin/SaleState.aspx", form);
            var point = Regex.Match(b.Html, "<td>SellAnalysis</td><td>" + now.ToString("yyyy-MM") + "-01</td><td>([0-9.]+)</td>");
            // Other orders placed this month add to the sum, so only a lower bound of 40 is
            // checked, with the page as the failure message.
            Assert.True(point.Success && decimal.Parse(point.Groups[1].Value, CultureInfo.InvariantCulture) >= 40, b.Html);

            // An end year before the start year is refused.
            form["ddlEndTimeYear"] = (now.Year - 1).ToString();
            b.Post("Admin/SaleState.aspx", form);
            Assert.Contains("alert('请选择正确时间')", b.Html);

            // by year, before this one: each year shows its own orders
            string year = (now.Year - 5).ToString(), before = (now.Year - 6).ToString();
            // The order is moved to mid-year five years back, so that year is expected to count 1
            // order worth 777 and the year before it none.
            Sql("UPDATE Orders SET OrderTime = '" + year + "-06-01 10:00:00' WHERE OrderID = " + AddOrder("1", 777).id);
            form = Form("rblMode", "0", "ddlStartTimeYear", before, "ddlStartTimeMonth", "1", "ddlEndTimeYear", year, "ddlEndTimeMonth", "1", "Period", "rb1", "btnCreat", "统计");
            b.Post("Admin/SaleState.aspx", form);
            Assert.Contains("<td>OrderAnalysis</td><td>" + before + "-01-01</td><td>0</td>", b.Html);
            Assert.Contains("<td>OrderAnalysis</td><td>" + year + "-01-01</td><td>1</td>", b.Html);
            form["rblMode"] = "1";
            b.Post("Admin/SaleState.aspx", form);
            Assert.Contains("<td>SellAnalysis</td><td>" + year + "-01-01</td><td>777</td>", b.Html);
        }

        [Fact]
        public void PaymentMethodIsAddedOnlyWithItsKey()
        {
            string name = Unique(), add = "Admin/Payment.aspx?Action=Add", manage = "Admin/Payment.aspx?Action=Manage";
            var b = site.NewBrowser().AdminLogin();
            // Posting the dropdown as __EVENTTARGET runs its auto-postback, which shows the fields
            // for interface 2.
            b.Post(add, Form("ddlInterface", "2", "__EVENTTARGET", "ddlInterface"));
            var alipay = Form("ddlInterface", "2", "txtName", name, "txtUserID", "2088", "txtPrivateKey", "", "txtParentID", "2088", "btnSave", "保存");
            b.PostBack(add, alipay);
            Assert.Contains("alert('私钥必须提供')", b.Html);
            alipay["txtPrivateKey"] = "key";
            // The first item of the supported currencies checkbox list is ticked with CNY.
            alipay["cblSupportCoins$0"] = "CNY";
            b.PostBack(add, alipay);
            Assert.Contains("alert('成功保存支付方法')", b.Html);

            b.Get(manage);
            Assert.Contains("<td>" + name + "</td><td>支付宝支付</td><td>CNY</td>", b.Html);
            // not offered at the other tests' checkouts
            b.Post(manage, Form(Button(Row(b.Html, name), "删除"), "删除"));
            Assert.DoesNotContain(name, b.Html);

            // another method leaves the Alipay settings (here the flower payment's) as they are
            string settings = Sql("SELECT AliPaySettings FROM Config");
            Sql("UPDATE Config SET AliPaySettings = '1|alipay_button.gif|Flower'");
            b.Post(add, Form("ddlInterface", "1", "__EVENTTARGET", "ddlInterface"));
            b.PostBack(add, Form("ddlInterface", "1", "txtName", name, "cblSupportCoins$0", "CNY", "btnSave", "保存"));
            Assert.Contains("alert('成功保存支付方法')", b.Html);
            Assert.Equal("1|alipay_button.gif|Flower", Sql("SELECT AliPaySettings FROM Config; UPDATE Config SET AliPaySettings = '" + settings + "'"));
            b.Get(manage);
            b.Post(manage, Form(Button(Row(b.Html, name), "删除"), "删除"));
        }

        [Fact]
        public void ShippingMethodAreaAndPriceRefuseABadFormula()
        {
            string method = Unique(), area = Unique();
            var b = site.NewBrowser().AdminLogin();
            // A formula using the unknown symbol x is refused, while W*2 is accepted.
            b.Post("Admin/Shipping.aspx?Action=Add", Form("txtName", method, "txtPrice", "5+W*x", "btnSave", "保存"));
            Assert.Contains("alert('输入的公式有误，请重新输入')", b.Html);
            b.Post("Admin/Shipping.aspx?Action=Add", Form("txtName", method, "txtPrice", "5+W*2", "btnSave", "保存"));
            Assert.Contains("alert('成功保存配送方式')", b.Html);
            b.Post("Admin/ShippingArea.aspx?Action=Add", Form("txtName", area, "txtCode", "021", "ddlArea", "0", "btnSave", "保存"));
            Assert.Contains("alert('成功保存配送地区')", b.Html);

            b.Get("Admin/Shipping.aspx?Action=Manage");
            // The new method's and area's ids are read from the edit links in their manage lists.
            string shippingID = Regex.Match(Row(b.Html, method), "ShippingID=(\\d+)").Groups[1].Value;
            b.Get("Admin/ShippingArea.aspx?Action=Manage");
            string areaID = Regex.Match(Row(b.Html, area), "ShippingAreaID=(\\d+)").Groups[1].Value;
            string prices = "Admin/ShippingPrice.aspx?ShippingAreaID=" + areaID + "&ShippingID=" + shippingID;
            b.Get(prices);
            string expression = Named(Row(b.Html, area), "txtExpression");
            // "W%2" is refused; "W*3" is saved and shows up again when the page is reloaded.
            b.Post(prices, Form(expression, "W%2", "btnSave", "全部保存"));
            Assert.Contains("不符合要求", b.Html);
            b.Post(prices, Form(expression, "W*3", "btnSave", "全部保存"));
            b.Get(prices);
            Assert.Contains("value=\"W*3\"", b.Html);
        }

        [Fact]
        public void PriceTestWorksOutTheShipping()
        {
            var b = site.NewBrowser().AdminLogin();
            // A weight of 3 under the seed formula gives 10 + 3 * 2 = 16.
            b.Post("Admin/PriceTest.aspx", Form("ddlTopAreas", "1", "ddlSubAreas", "2", "txtPrice", "100", "txtWeight", "3", "txtQuantity", "1", "btnTest", "计算运费"));
            Assert.Contains("<td>快递</td><td>16</td>", b.Html);   // seed formula 10+W*2
        }

        [Fact]
        public void CurrencyIsAddedMadeDefaultAndNotDeletedWhileDefault()
        {
            string code = Unique(), add = "Admin/Currency.aspx?Action=Add", manage = "Admin/Currency.aspx?Action=Manage";
            var b = site.NewBrowser().AdminLogin();
            try
            {
                // Choosing USD runs the dropdown's auto-postback before the form is saved.
                b.Post(add, Form("ddlName", "USD", "__EVENTTARGET", "ddlName"));
                // The new currency is saved as the default with a rate of 0.14, so deleting it
                // must be refused.
                b.PostBack(add, Form("ddlName", "USD", "txtCode", code, "txtSign", "US$", "txtRate", "0.14", "cbxDefault", "on", "btnSave", "保存"));
                Assert.Contains("alert('成功保存货币信息')", b.Html);
                b.Get(manage);
                string row = Row(b.Html, "<td>" + code + "</td>");
                Assert.Contains("默认货币", row);
                b.Post(manage, Form(Button(row, "删除"), "删除"));
                Assert.Contains("alert('默认货币不能删除')", b.Html);
            }
            finally
            {
                // the shop's prices are in CNY for the other tests
                b.Post("Admin/Currency.aspx?Action=Modify&CID=1", Form("ddlName", "CNY", "txtCode", "CNY", "txtSign", "RMB￥", "txtRate", "1", "cbxDefault", "on", "btnSave", "保存"));
            }
            // Once CNY is the default again, the test currency is no longer protected, and
            // deleting it succeeds.
            b.Get(manage);
            b.Post(manage, Form(Button(Row(b.Html, "<td>" + code + "</td>"), "删除"), "删除"));
            Assert.Contains("alert('操作成功')", b.Html);
            Assert.DoesNotContain(code, b.Html);
        }
    }
}
