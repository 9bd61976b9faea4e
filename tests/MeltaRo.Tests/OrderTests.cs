/*
 * Checks the order side of the shop: cart rows kept per cart ID with their sums and discounts,
 * placing an order that turns a cart into order items, order numbers, pay and shipping status,
 * sales statistics, shipping price lookup and the signature on Alipay request URLs. xUnit makes a
 * new instance per test, so the constructor inserts A and B again each time.
 */
extern alias meltaro;
using System;
using System.Collections.Generic;
using meltaro::System.Data.OleDb;
using MeltaRo.Utility;
using MeltaRo.WebUI;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The cart, order, shipping and payment rules, over a fresh database.</summary>
    public class OrderTests
    {
        private const int A = 101, B = 102;   // A allows member discount, B does not
        private readonly ShoppingCartDB cart = new ShoppingCartDB();
        private readonly OrderDB orders = new OrderDB();

        public OrderTests()
        {
            Db.Fresh();
            // A costs 10, weighs 1.5 and scores 2; B costs 20, weighs 0.5 and scores 1; the sums
            // below are traced from these.
            Run("INSERT INTO Product (ProductID, [Name], MemberPrice, Weight, Score, IsDiscount) VALUES (" + A + ", 'A', 10, 1.5, 2, 1), (" + B + ", 'B', 20, 0.5, 1, 0)");
        }

        private static void Run(string sql)
        {
            using (var connection = new OleDbConnection(ConnectionString.GetConnectionString()))
            {
                connection.Open();
                new OleDbCommand(sql, connection).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Orders for member 1 from the given cart, with the total passed twice and the discount as
        /// a percentage string, 100 for none; returns the new order ID.
        /// </summary>
        private int PlaceOrder(string cartId, DateTime time, decimal total, string discount)
        {
            return orders.AddOrder(1, cartId, time, "", "buyer", "1", "b@x", "addr", "100000", "receiver", "2", "r@x", "北京,朝阳区,street", "100000", "",
                total, total, 0, discount, 0, 0, 1, 1, 0, 0, 0, false, "", false, false, 0, 0, false, 1, "010");
        }

        [Fact]
        public void CartRowsAddUpChangeAndGo()
        {
            int first = cart.AddCartProduct("c1", 1, A, "", DateTime.Now);
            Assert.Equal(first, cart.AddCartProduct("c1", 2, A, "", DateTime.Now));   // same product and items: one row
            int second = cart.AddCartProduct("c1", 1, B, "", DateTime.Now);
            cart.AddCartProduct("c2", 5, B, "", DateTime.Now);

            // c1 now holds 3 of A in one row and 1 of B: 2 rows, 4 units, 3×10 + 20 = 50 in price
            // and 3×1.5 + 0.5 = 5 in weight.
            Assert.Equal(2, cart.GetItemCount("c1"));
            Assert.Equal(4, cart.GetTotalQuantity("c1"));
            Assert.Equal(50m, cart.GetTotalPrice("c1"));
            Assert.Equal(5m, cart.GetTotalWeight("c1"));
            // The rate applies only to discountable rows, 3×10×0.9 = 27, while the one-argument
            // overload sums the other rows.
            Assert.Equal(27m, cart.GetDiscountTotalPrice("c1", 90));      // A at 90 %
            Assert.Equal(20m, cart.GetDiscountTotalPrice("c1"));          // B at full price
            // Quantity times product score, 3×2 + 1×1 = 7, when the second argument is 1; 0 when
            // it is 0.
            Assert.Equal(7, cart.GetCartScore("c1", 1));
            Assert.Equal(0, cart.GetCartScore("c1", 0));
            Assert.Equal(B, cart.GetProductID(second));

            // UpdateItem sets the row's quantity instead of adding to it: 1×10 + 20 = 30.
            cart.UpdateItem(first, 1);
            Assert.Equal(30m, cart.GetTotalPrice("c1"));
            cart.RemoveItem("c1", A, "");
            Assert.Equal(1, cart.GetItemCount("c1"));
            // Removing by product alone also clears B from c2; ClearCart later empties only c1,
            // and the argument-less RemoveItem clears what c2 still holds.
            cart.RemoveItem(B);
            Assert.Equal(0, cart.GetItemCount("c1") + cart.GetItemCount("c2"));
            cart.AddCartProduct("c1", 1, A, "", DateTime.Now);
            cart.AddCartProduct("c2", 1, A, "", DateTime.Now);
            cart.ClearCart("c1");
            Assert.Equal(0, cart.GetItemCount("c1"));
            cart.RemoveItem();
            Assert.Equal(0, cart.GetItemCount("c2"));
        }

        [Fact]
        public void OrderTakesTheCartItsNumberFromTheRule()
        {
            cart.AddCartProduct("c3", 2, A, "", DateTime.Now);
            cart.AddCartProduct("c3", 1, B, "", DateTime.Now);
            var time = new DateTime(2008, 3, 9, 14, 5, 0);
            // TotalPrice keeps the 48 passed in; it is not recomputed from the items, which come
            // to 16 + 20 = 36.
            int orderID = PlaceOrder("c3", time, 48, "80");

            // The expected number is 010, then the order time's two-digit year, month and day,
            // then the ID padded to six digits; GetOrderID maps it back.
            Assert.Equal("010080309" + orderID.ToString("000000"), orders.GetOrderNo(orderID));
            Assert.Equal(orderID, orders.GetOrderID(orders.GetOrderNo(orderID)));
            // Placing the order empties cart c3, and its rows become order items in the order they
            // were added.
            Assert.Equal(0, cart.GetItemCount("c3"));
            var items = orders.GetOrderItems(orderID);
            Assert.True(items.Read());
            Assert.Equal("A|2|8|16|1", items["ProductName"] + "|" + items["Quantity"] + "|" + items["UnitPrice"] + "|" + items["SubPrice"] + "|" + items["IsDiscount"]);
            Assert.True(items.Read());
            Assert.Equal("B|1|20|20|0", items["ProductName"] + "|" + items["Quantity"] + "|" + items["UnitPrice"] + "|" + items["SubPrice"] + "|" + items["IsDiscount"]);
            Assert.False(items.Read());
            items.Close();
            var order = orders.GetOrderDetails(orderID);
            Assert.Equal(48m, order.TotalPrice);
            Assert.Equal(time, order.OrderTime);

            // {Number} becomes the order ID padded to the given width, 4 here, so ID 7 would read
            // 0007, and {Time} the order time in the given format.
            new ConfigDB().UpdateOrderNumberRule(1, "NO{Number}-{Time}", "yyyymmhhnn", 4);
            int next = PlaceOrder("none", time, 0, "100");
            Assert.Equal("NO" + next.ToString("0000") + "-2008031405", orders.GetOrderNo(next));   // mm month, hh hour, nn minutes
        }

        [Fact]
        public void PayShipAndFinishAnOrder()
        {
            int orderID = PlaceOrder("none", DateTime.Now, 30, "100");
            string orderNo = orders.GetOrderNo(orderID);
            orders.UpdateOrderPayStatus(orderNo, 2);
            orders.UpdateOrderShippingStatus(orderNo, 2);
            var order = orders.GetOrderDetails(orderID);
            Assert.Equal(2, order.PayStatus);
            Assert.Equal(2, order.ShippingStatus);
            Assert.False(order.IsFinished);

            // The pay status 0 set here is overwritten by UpdateOrder's 2; UpdateOrder's first
            // argument becomes the managing member.
            orders.UpdateOrderPayStatus(orderID, 0, "<font>refund</font><br>");
            orders.UpdateOrder(1, orderID, true, 2, 0, true, false, "<font>Modified By admin</font><br>done");
            order = orders.GetOrderDetails(orderID);
            Assert.True(order.IsConfirmed && order.IsFinished && !order.IsCancelled);
            Assert.Equal(2, order.PayStatus);
            Assert.Equal(0, order.ShippingStatus);
            Assert.Equal(1, orders.GetOrderManagerMemberID(orderID));
            // Both notes are kept in call order, and the history ends with <br>.
            Assert.Equal("<font>refund</font><br><font>Modified By admin</font><br>done<br>", orders.GetOrderManageHistory(orderID));
        }

        [Fact]
        public void SalesCountByDayHourMonthAndYear()
        {
            DateTime now = DateTime.Now;
            // Three orders at the same hour: 30 today, 5 yesterday, 7 a year back; day 0 counts
            // today, day 1 sums yesterday, and the hour sums all three, 42.
            PlaceOrder("none", now, 30, "100");
            PlaceOrder("none", now.AddDays(-1), 5, "100");
            PlaceOrder("none", now.AddYears(-1), 7, "100");
            Assert.Equal(1, orders.GetOrderCount(0));
            Assert.Equal(5m, orders.GetSellTotal(1));
            Assert.Equal(42m, orders.GetTimeSellTotal(now.Hour));
            Assert.Equal(0m, orders.GetTimeSellTotal((now.Hour + 1) % 24));
            // Month 12 matches only the year-old order.
            Assert.Equal(1, orders.GetMonthOrderCount(12));
            Assert.Equal(7m, orders.GetMonthSellTotal(12));
            // This year holds 30 + 5 = 35, except on the year's first day, when yesterday falls in
            // the previous year.
            Assert.Equal(now.DayOfYear == 1 ? 30m : 35m, orders.GetYearSellTotal(0));
        }

        [Fact]
        public void ShippingPriceComesFromTheAreaThenItsParentThenTheMethod()
        {
            var prices = new ShippingPriceDB();
            Assert.Equal("10+W*2", prices.GetShippingPriceExpression(2, 1));     // seed: sub-area 2 of area 1, method 1
            // W is the weight here: 10 + 1.5×2 = 13.
            Assert.Equal("13", prices.CountExpression(1.5m, 100, 3, "10+W*2"));

            // Sub-area 2 has no price of its own, so setting area 1 changes what it shows.
            prices.UpdateShippingPrice(1, 1, "[p/10]+Q");
            Assert.Equal("[p/10]+Q", prices.GetShippingPriceExpression(2, 1));
            // With price 25 and quantity 2: 25/10 + 2 = 4.5.
            Assert.Equal("4.5", prices.CountExpression(0, 25, 2, prices.GetShippingPriceExpression(2, 1)));

            prices.UpdateShippingPrice(2, 1, "5");
            // The later update wins, and the parent area keeps its own expression.
            prices.UpdateShippingPrice(2, 1, "6");
            Assert.Equal("6", prices.GetShippingPriceExpression(2, 1));
            Assert.Equal("[p/10]+Q", prices.GetShippingPriceExpression(1, 1));
        }

        [Fact]
        public void AlipayUrlsCarryTheSignatureAlipayNotifyChecks()
        {
            string online = new AliPayOnline().CreatUrl("https://gateway/do?", "trade_create_by_buyer", "2088", "MD5", "010080309000001", "订单：1的费用", "body",
                "1", "48.00", "http://shop/", "seller@x", "secret", "http://shop/Alipay_Return.aspx", "utf-8", "http://shop/Alipay_Notify.aspx", "POST",
                "0", "BUYER_PAY", "EXPRESS", "", "BUYER_PAY", "1");
            string flower = new AliPayFlower().CreatUrl("https://gateway/do?", "create_flower_direct_pay_by_user", "2088", "MD5", "010080309000001", "订单", "body",
                "15", "48.00", "http://shop/", "seller@x", "secret", "http://shop/Alipay_Return.aspx", "http://shop/Alipay_Notify.aspx");
            foreach (string url in new[] { online, flower })
            {
                Assert.StartsWith("https://gateway/do?", url);
                Assert.EndsWith("&sign_type=MD5", url);
                var form = new Dictionary<string, string>();
                // Splits each query pair at its first = and unescapes the value, rebuilding the
                // form the gateway would post.
                foreach (string pair in url.Substring(url.IndexOf('?') + 1).Split('&'))
                    form[pair.Substring(0, pair.IndexOf('='))] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1));
                // as Alipay_Notify does it over what the gateway posts back
                var names = Alipay_Notify.BubbleSort(new List<string>(form.Keys).ToArray());
                var signed = new List<string>();
                foreach (string name in names)
                    if (form[name] != "" && name != "sign" && name != "sign_type") signed.Add(name + "=" + form[name]);
                Assert.Equal(Alipay_Notify.GetMD5(string.Join("&", signed) + "secret"), form["sign"]);
            }
            Assert.Contains("subject=%E8%AE%A2%E5%8D%95%EF%BC%9A1%E7%9A%84%E8%B4%B9%E7%94%A8", online);   // UTF-8
            Assert.DoesNotContain("discount=", online);
        }
    }
}
