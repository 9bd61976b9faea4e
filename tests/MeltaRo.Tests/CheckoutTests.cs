/*
 * Drives the running web site through a Browser from the shared "site" fixture and seeds rows
 * straight into its database with SQL. Products, members and orders get random name suffixes, so
 * they stay apart from rows made by other tests using the same site. A purchase goes from the cart
 * to Checkout, QuickCheckout or AliPay, each posting the Order form, and then to CheckoutSucc and
 * OrderPrint, which show the order and any gateway form. Results are read from the page HTML, the
 * final URL or redirect, the last mail written and the Orders table.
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
    /// <summary>The buying path: cart, checkout, confirmation, Alipay direct buy, guest quick checkout, order feedback</summary>
    [Collection("site")]
    public class CheckoutTests
    {
        /// <summary>
        /// xUnit gives one fixture instance to every class in the "site" collection, so whatever
        /// these tests write to the site stays there for the others.
        /// </summary>
        private readonly SiteFixture site;

        public CheckoutTests(SiteFixture site) { this.site = site; }

        /// <summary>Runs SQL on the site's database; answers what sqlite3 prints</summary>
        private static string Sql(string sql) { return Db.SiteSql(sql); }

        /// <summary>
        /// Eight hex characters of a new GUID keep names and order numbers apart between tests and
        /// between runs.
        /// </summary>
        private static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>A product on sale at 25.00 weighing 300, in a category of its own; answers its ID</summary>
        private static string NewProduct()
        {
            // Sends three statements in one call. The CatProduct row takes the newest category and
            // last_insert_rowid(), which is the product just inserted, and the final SELECT is
            // what Sql returns as the ID. MemberPrice 25 and Weight 300 are the figures the totals
            // below are built from.
            return Sql("INSERT INTO Category (Name) VALUES ('" + Unique("cat") + "'); INSERT INTO Product (Name, ProductNo, MemberPrice, Weight, Storage) VALUES ('"
                + Unique("cup") + "', 'P1', 25, 300, 10); INSERT INTO CatProduct (CategoryID, ProductID) SELECT MAX(CategoryID), last_insert_rowid() FROM Category;"
                + " SELECT MAX(ProductID) FROM Product;");
        }

        /// <summary>A member whose password is "admin" (the seed administrator's stored hash); answers the name</summary>
        private static string NewMember()
        {
            string name = Unique("buyer");
            Sql("INSERT INTO Member (Name, Password, Email) VALUES ('" + name + "', '7a57a5a743894a0e', '" + name + "@example.com');");
            return name;
        }

        /// <summary>An Alipay payment method offered to shoppers, with a merchant account; answers its ID</summary>
        private static string AlipayPayment()
        {
            // INSERT with WHERE NOT EXISTS creates the row only on the first call, later calls
            // reuse it, and in both cases the trailing SELECT returns its ID. UserID holds two
            // values joined by a bar.
            return Sql("INSERT INTO Payment (Name, InterfaceID, UserID, PrivateKey, Status) SELECT 'Alipay test', 2, 'seller@shop.example|2088000000000001', 'key', 1"
                + " WHERE NOT EXISTS (SELECT 1 FROM Payment WHERE Name = 'Alipay test'); SELECT PaymentID FROM Payment WHERE Name = 'Alipay test';");
        }

        /// <summary>The order form of Checkout, QuickCheckout and AliPay: area Beijing/Chaoyang, buyer same as receiver, shipping 1</summary>
        private static Dictionary<string, string> Order(string receiver, string paymentID)
        {
            // Keys are the posted control names. Including btnSave makes ASP.NET run that button's
            // click handler.
            return new Dictionary<string, string> { { "ddlTopAreas", "1" }, { "ddlSubAreas", "2" }, { "txtRAddress", "Road 1" }, { "txtRName", receiver },
                { "txtREmail", "buyer@example.com" }, { "txtRPhone", "010-1234" }, { "cbxSame", "on" }, { "rblShipping", "1" }, { "rblPayment", paymentID }, { "btnSave", "x" } };
        }

        private static Dictionary<string, string> Cart(string quantity, string button)
        {
            // Image buttons post their click position as name.x and name.y, and sending both makes
            // the page raise that button's click. quantity1 is the quantity box of the first cart
            // line.
            return new Dictionary<string, string> { { "quantity1", quantity }, { button + ".x", "1" }, { button + ".y", "1" } };
        }

        [Fact]
        public void ShopperPutsAProductInTheCartAndChangesItsQuantity()
        {
            var b = site.NewBrowser();
            // Opening the cart with pid adds that product with quantity 1.
            b.Get("ShoppingCart.aspx?pid=" + NewProduct());
            Assert.Contains("name=\"quantity1\" value=\"1\"", b.Html);

            b.Post("ShoppingCart.aspx", Cart("3", "ibtUpdate"));
            Assert.Contains("name=\"quantity1\" value=\"3\"", b.Html);
            // 3 × 25.00 gives the 75.00 total.
            Assert.Contains("75.00", b.Html);

            // A quantity of 0 is refused with an alert asking for an integer greater than zero,
            // and the cart keeps the previous 3.
            b.Post("ShoppingCart.aspx", Cart("0", "ibtUpdate"));
            Assert.Contains("alert('购买数量必须是大于零的整数')", b.Html);
            Assert.Contains("name=\"quantity1\" value=\"3\"", b.Html);

            // A guest is sent to Login.aspx at the next step, with Checkout.aspx carried in the
            // query as the place to return to.
            b.Post("ShoppingCart.aspx", Cart("3", "ibtNextStep"));
            Assert.Equal("/Login.aspx", b.Url.AbsolutePath);
            Assert.Contains("Checkout.aspx", b.Url.Query);
        }

        [Fact]
        public void MemberChecksOutWithShippingAndPayment()
        {
            var b = site.NewBrowser().Login(NewMember(), "admin");
            // The AJAX endpoint answers the sub-areas of area 1 as comma-led ID|name pairs, here
            // the single sub-area 2 that Order posts.
            Assert.Equal(",2|朝阳区", b.Get("AJAX.aspx?parent_id=1"));
            b.Get("ShoppingCart.aspx?pid=" + NewProduct());

            // An empty receiver name fails with an alert asking for complete and correct receiver
            // details.
            b.Post("Checkout.aspx", Order("", "1"));
            Assert.Contains("alert('请完整、正确地填写收货信息')", b.Html);

            b.Post("Checkout.aspx", Order("Li Si", "1"));
            Assert.Equal("/CheckoutSucc.aspx", b.Url.AbsolutePath);
            Assert.Contains("Li Si，北京,朝阳区,Road 1", b.Html);
            Assert.Contains("635.00", b.Html); // 25.00 goods + shipping 10+W*2 at weight 300
            Assert.DoesNotContain("frmPay", b.Html); // offline payment
            // A completed checkout empties the cart, so no quantity box is left.
            b.Get("ShoppingCart.aspx");
            Assert.DoesNotContain("quantity1", b.Html);
        }

        [Fact]
        public void ConfirmationCarriesThePaymentFormOfTheChosenGateway()
        {
            string payment = AlipayPayment();
            var b = site.NewBrowser().Login(NewMember(), "admin");
            b.Get("ShoppingCart.aspx?pid=" + NewProduct());
            b.Post("Checkout.aspx", Order("Li Si", payment));
            Assert.Equal("/CheckoutSucc.aspx", b.Url.AbsolutePath);
            // The confirmation embeds the gateway's form, with the order total of 635.00 as its
            // price, the same goods-plus-shipping figure as the offline checkout.
            Assert.Contains("<form id=frmPay name=frmPay method=post action=https://www.alipay.com/cooperate/gateway.do?", b.Html);
            Assert.Contains("service=trade_create_by_buyer", b.Html);
            Assert.Contains("price=635.00", b.Html);
            // The order ID is read from the redirect URL and the order number from the page text,
            // because the mail and print pages are addressed by the one and show the other.
            string orderID = Regex.Match(b.Url.Query, "OrderID=(\\d+)").Groups[1].Value;
            string orderNo = Regex.Match(b.Html, "订单号：(\\d+)").Groups[1].Value;
            b.Get("Actions.aspx?action=SendOrderEmail&OrderID=" + orderID + "&BEmail=buyer@example.com");
            Assert.Contains("您的订单 " + orderNo + " 已收到", Browser.LastMail()); // the shop's copy, sent after the buyer's
            b.Get("OrderPrint.aspx?OrderID=" + orderID);
            Assert.Contains("Li Si", b.Html);
            Assert.Contains("frmPay", b.Html);

            // Another signed-in account must neither see nor mail this order. The page alerts it
            // to log in and omits the receiver, and the count of files in the mail folder is
            // unchanged before and after.
            var other = site.NewBrowser().Login("anonymous", "anonymous");
            other.Get("CheckoutSucc.aspx?OrderID=" + orderID);
            Assert.Contains("alert('请先登录')", other.Html);
            Assert.DoesNotContain("Li Si", other.Html);
            int mails = Directory.GetFiles(Path.Combine(Db.RepoRoot, "src/App_Data/Mail")).Length;
            other.Get("Actions.aspx?action=SendOrderEmail&OrderID=" + orderID + "&BEmail=other@example.com");
            Assert.Equal(mails, Directory.GetFiles(Path.Combine(Db.RepoRoot, "src/App_Data/Mail")).Length);
        }

        [Fact]
        public void GatewayFormsCarryWhatIsLeftToPayAndGoOnlyToTheBuyer()
        {
            string name = NewMember();
            var b = site.NewBrowser().Login(name, "admin");
            // 100.00 of which 30.00 was paid in advance, by the seed's payment methods 2 Alipay, 11 Alipay flower, 4 PayPal
            Func<string, string> order = payment => Sql("INSERT INTO Orders (OrderNo, MemberID, BuyerName, BuyerAddress, TotalPrice, AdvancePayment, ShipPrice, PaymentType, ShippingType)"
                + " SELECT '" + Unique("A") + "', MemberID, 'Li Si', 'Road 1 <b>', 100, 30, 10, " + payment + ", 1 FROM Member WHERE Name = '" + name + "'; SELECT last_insert_rowid();");
            // Each call inserts one order for this member, worth 100 with 30 paid in advance, and
            // both Alipay forms must ask for 100 − 30 = 70.00.
            string alipay = order("2"), flower = order("11"), paypal = order("4");
            // The confirmation and the print page both build the gateway forms, so both are
            // checked.
            foreach (string page in new[] { "CheckoutSucc.aspx?OrderID=", "OrderPrint.aspx?OrderID=" })
            {
                Assert.Contains("&price=70.00&quantity=1&", b.Get(page + alipay));
                Assert.Contains("&price=70.00&quantity=1&", b.Get(page + flower));
                // The PayPal fields carry the buyer name and the address, with the address's
                // markup HTML-encoded.
                Assert.Contains("name=first_name value='Li Si'><input type=hidden name=address1 value='Road 1 &lt;b&gt;'>", b.Get(page + paypal));
            }

            // the PayPal button pressed once the buyer's session has ended, then by the buyer
            var guest = site.NewBrowser();
            // Copying the signed-in page's HTML makes the guest's post-back carry that page's
            // fields without the buyer's session.
            guest.Html = b.Html;
            guest.PostBack("CheckoutSucc.aspx?OrderID=" + paypal, new Dictionary<string, string> { { "UploadCompleteCartButton1", "PayPal" } });
            Assert.Contains("alert('请先登录')", guest.Html);
            b.Get("CheckoutSucc.aspx?OrderID=" + paypal);
            // The owner's post-back of the same button yields the PayPal cart form, with amount_1
            // at the remaining 70.00.
            b.PostBack("CheckoutSucc.aspx?OrderID=" + paypal, new Dictionary<string, string> { { "UploadCompleteCartButton1", "PayPal" } });
            Assert.Contains("name=\"amount_1\" value=\"70.00\"", b.Html);
        }

        [Fact]
        public async Task ShopperBuysOneProductDirectlyWithAlipay()
        {
            string payment = AlipayPayment();
            var b = site.NewBrowser();
            // Without pid, the page alerts that no product was chosen.
            b.Get("AliPay.aspx");
            Assert.Contains("alert('请选择需要购买的商品')", b.Html);

            // the page sends the shopper on to Alipay: read where, without following
            string page = "AliPay.aspx?pid=" + NewProduct(), receiver = Unique("Zhao");
            foreach (string settings in new[] { "0|", "1|a|b" })   // the seed's Alipay settings, then three parts: the flower gateway
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }))
            {
                // Written before each round, so the page reads the new setting when it handles
                // this request.
                Sql("UPDATE Config SET AliPaySettings = '" + settings + "';");
                var form = Order(receiver, payment);
                // Copies the page's hidden fields into the form, so the post is handled as a
                // post-back of that page. The values are HTML-decoded because they are taken from
                // markup.
                foreach (Match m in Regex.Matches(await client.GetStringAsync(site.BaseUrl + page), "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                    form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
                // With redirects turned off, the answer to the post is the redirect itself, and
                // its Location header is the gateway URL.
                string location = (await client.PostAsync(site.BaseUrl + page, new FormUrlEncodedContent(form))).Headers.Location.ToString();
                // The expected price is 25.00 plus 10 + 0.3 × 2 = 10.60, which gives 35.60, so
                // this page counts the weight of 300 as 0.3.
                Assert.StartsWith("https://www.alipay.com/cooperate/gateway.do?", location);
                Assert.Contains(settings == "0|" ? "service=trade_create_by_buyer" : "service=create_flower_direct_pay_by_user", location);
                Assert.Contains("&price=35.60&quantity=1&", location); // 25.00 + shipping 10+W*2 at W = 300/1000, once
            }
            // Puts back the seed setting, so later tests get the standard gateway.
            Sql("UPDATE Config SET AliPaySettings = '0|';");
            // sqlite3 prints one row per line with columns joined by bars: each round stored an
            // order with MemberID 0 and quantity 1.
            Assert.Equal("0|1\n0|1", Sql("SELECT MemberID, Quantity FROM Orders WHERE ReceiverName = '" + receiver + "';"));
        }

        [Fact]
        public void GuestPlacesAQuickOrder()
        {
            string receiver = Unique("Wang");
            var b = site.NewBrowser();
            // Quick checkout needs no login, but it does require a receiver name.
            b.Post("QuickCheckout.aspx", Order("", "1"));
            Assert.Contains("alert('收货人姓名必填')", b.Html);

            b.Post("QuickCheckout.aspx", Order(receiver, "1"));
            Assert.Contains("alert('下单已成功！')", b.Html);
            // This browser never filled a cart, and the stored order has MemberID 0 and a total of
            // 0.
            Assert.Equal("0|0", Sql("SELECT MemberID, TotalPrice FROM Orders WHERE ReceiverName = '" + receiver + "';"));
        }

        [Fact]
        public void MemberLeavesFeedbackOnAnOrder()
        {
            string name = NewMember(), orderNo = Unique("FB");
            // The order row is inserted directly, with only its number and its owner.
            string orderID = Sql("INSERT INTO Orders (OrderNo, MemberID) SELECT '" + orderNo + "', MemberID FROM Member WHERE Name = '" + name + "'; SELECT last_insert_rowid();");
            string page = "OrderFeedback.aspx?OrderID=" + orderID + "&type=2";
            var b = site.NewBrowser();
            // A guest asking for the feedback page is sent to Login.aspx.
            b.Get(page);
            Assert.Equal("/Login.aspx", b.Url.AbsolutePath);

            // Login returns the same browser, so the post runs in the member's session. On success
            // the page alerts and then sends the browser to MyOrders.aspx.
            b.Login(name, "admin").Post(page, new Dictionary<string, string> { { "txtContent", "Please cancel it" }, { "btnSent", "x" } });
            Assert.Contains("alert('操作成功')", b.Html);
            Assert.Contains("location.href='/MyOrders.aspx'", b.Html);
            b.Get("MyOrders.aspx");
            Assert.Contains(orderNo, b.Html);
            Assert.Contains("OrderFeedback.aspx?OrderID=" + orderID, b.Html);
            b.Get("OrderFeedback.aspx?OrderID=" + orderID);
            Assert.Contains("Please cancel it", b.Html);

            // A different member posting on the same order must add no review, so the count stays
            // at the owner's single row.
            site.NewBrowser().Login(NewMember(), "admin").Post(page, new Dictionary<string, string> { { "txtContent", "Not my order" }, { "btnSent", "x" } });
            Assert.Equal("1", Sql("SELECT COUNT(*) FROM OrderReview WHERE OrderID = " + orderID + ";"));
        }
    }
}
