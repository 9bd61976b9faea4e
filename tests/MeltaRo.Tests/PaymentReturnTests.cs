using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The payment gateways' returns and notifications (jobs 9–12), over orders put straight into the site's database.</summary>
    [Collection("site")]
    public class PaymentReturnTests
    {
        private readonly SiteFixture site;

        /// <summary>
        /// The fixture is shared across the "site" collection, and xUnit runs that collection's
        /// tests one at a time.
        /// </summary>
        public PaymentReturnTests(SiteFixture site) { this.site = site; }

        /// <summary>An unpaid order of 12.50 to pay with a new payment method of the gateway (interface), its account and key: ID and number.</summary>
        private static (int id, string no) Order(int interfaceId, string userId, string key)
        {
            // Ticks keep each number unique per call. The leading 0 is what Tenpay's numeric
            // sp_billno drops.
            string no = "0" + DateTime.Now.Ticks;
            // sqlite3 waits up to 5000 ms for a lock the running site may hold, instead of failing
            // at once.
            var p = Process.Start(new ProcessStartInfo("sqlite3", "-cmd \".timeout 5000\" src/App_Data/MeltaRo.db")
                { WorkingDirectory = Db.RepoRoot, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // The order's PaymentType is the new payment's rowid. The final SELECT prints the
            // order's ID.
            p.StandardInput.Write("INSERT INTO Payment ([Name], InterfaceID, UserID, PrivateKey) VALUES ('" + no + "', " + interfaceId + ", '" + userId + "', '" + key + "');"
                + "INSERT INTO Orders (OrderNo, PaymentType, TotalPrice) VALUES ('" + no + "', last_insert_rowid(), 12.50); SELECT last_insert_rowid();");
            p.StandardInput.Close();
            // Reading all output before WaitForExit keeps a full pipe from stalling the child
            // process.
            int id = int.Parse(p.StandardOutput.ReadToEnd().Trim());
            p.WaitForExit();
            return (id, no);
        }

        /// <summary>
        /// This gives upper-case hex without dashes. The Yeepay and Alipay callers lower it.
        /// </summary>
        private static string Hex(byte[] hash) { return BitConverter.ToString(hash).Replace("-", ""); }

        private static string Md5(string text) { using (var md5 = MD5.Create()) return Hex(md5.ComputeHash(Encoding.UTF8.GetBytes(text))); }

        /// <summary>What the return page shows of the order: paid, unpaid, or else the whole page.</summary>
        private string Paid(string page)
        {
            string html = site.NewBrowser().Get(page);
            // Returning the page itself makes a failed assertion show what came back.
            return html.Contains("[已付款]") ? "paid" : html.Contains("[未付款]") ? "unpaid" : html;
        }

        [Fact]
        public void ChinaBankReturnSignedRightMarksTheOrderPaid()
        {
            var (id, no) = Order(3, "1001|", "cbkey");
            // The signature covers the order number, status 20, the amount given here, the
            // currency and the key. The caller appends the v_amount actually sent, so the two can
            // differ.
            Func<string, string> url = amount => "ChinaBankReceive.aspx?OrderID=" + id + "&v_oid=" + no + "&v_pstatus=20&v_moneytype=CNY&v_md5str=" + Md5(no + "20" + amount + "CNY" + "cbkey") + "&v_amount=";
            var b = site.NewBrowser();
            // Signed for 12.50 but sending 0.01, the check fails.
            Assert.Contains("MD5校验码错误", b.Get(url("12.50") + "0.01"));
            // a payment signed right for another amount than the order's pays nothing of it
            Assert.Contains("MD5校验码错误", b.Get(url("0.01") + "0.01"));
            Assert.Equal("unpaid", Paid("OrderComplete.aspx?orderID=" + id));
            Assert.Contains("支付成功", b.Get(url("12.50") + "12.50"));
            Assert.Equal("paid", Paid("OrderComplete.aspx?orderID=" + id));
        }

        [Fact]
        public void BillReturnSignedRightMarksTheOrderPaid()
        {
            var (id, no) = Order(7, "1001234567801|", "billkey");
            // The mac is MD5 of these fields in this order, with merchant_key last. The amount
            // sent is again appended outside the signature.
            Func<string, string> url = amount => "BillReceive.aspx?merchant_id=1001234567801&orderid=" + no + "&date=20250101&succeed=Y&merchant_param=&mac="
                + Md5("merchant_id=1001234567801&orderid=" + no + "&amount=" + amount + "&date=20250101&succeed=Y&merchant_key=billkey") + "&amount=";
            var b = site.NewBrowser();
            Assert.Contains(">失败<", b.Get(url("12.50") + "1"));
            // signed right for another amount than the order's: not paid; the amount is shown as text
            Assert.Contains(">失败<", b.Get(url("1250") + "1250"));
            Assert.Contains(">1&lt;2<", b.Get(url("12.50") + "1%3C2"));
            // This page looks the order up by its number.
            Assert.Equal("unpaid", Paid("OrderReturnBy.aspx?billno=" + no));
            Assert.Contains(">成功<", b.Get(url("12.50") + "12.50"));
            Assert.Equal("paid", Paid("OrderReturnBy.aspx?billno=" + no));
        }

        [Fact]
        public void YeepayCallbackSignedRightMarksTheOrderPaid()
        {
            var (id, no) = Order(8, "10001|", "ykey");
            // the checkout sends the order number as the product (p5_Pid) and leaves Yeepay to number its order (r6_Order)
            Func<string, string, string> url = (amount, pid) =>
            {
                // HMAC-MD5 keyed with the merchant key runs over the merchant ID, then the r
                // fields in order, giving lower-case hex.
                using (var h = new HMACMD5(Encoding.UTF8.GetBytes("ykey")))
                    return "CallbackYeepay.aspx?OrderID=" + id + "&r0_Cmd=Buy&r1_Code=1&r2_TrxId=T42&r4_Cur=CNY&r5_Pid=" + pid + "&r6_Order=Y42&r9_BType=1&hmac="
                        + Hex(h.ComputeHash(Encoding.UTF8.GetBytes("10001" + "Buy" + "1" + "T42" + amount + "CNY" + pid + "Y42" + "1"))).ToLower() + "&r3_Amt=";
            };
            // Tenpay's return names the order by its number read as a number (no leading zero) and in attach
            string tenpay = "PayResult.aspx?sp_billno=" + long.Parse(no) + "&attach=" + Uri.EscapeDataString("订单：" + no + "的费用");
            var b = site.NewBrowser();
            // Signed for 12.50 but sending 0.01.
            Assert.Contains("交易签名被篡改", b.Get(url("12.50", no) + "0.01"));
            // signed right, but for another amount or another order than the one OrderID names: not paid
            Assert.Contains("交易签名被篡改", b.Get(url("0.01", no) + "0.01"));
            // p5_Pid here names a different order from the one OrderID names.
            Assert.Contains("交易签名被篡改", b.Get(url("12.50", "1" + no) + "12.50"));
            Assert.Equal("unpaid", Paid(tenpay));
            Assert.Contains("SUCCESS交易成功", b.Get(url("12.50", no) + "12.50"));
            Assert.Equal("paid", Paid(tenpay));
        }

        [Fact]
        public async Task AlipayNotifySignedRightWithANotifyIdHeldPaidMarksTheOrderPaid()
        {
            var (id, no) = Order(2, "seller@x|2088", "akey");
            var fields = new Dictionary<string, string> { { "notify_id", "n" + no }, { "out_trade_no", no }, { "total_fee", "12.50" }, { "trade_status", "TRADE_FINISHED" } };
            // The fields are signed in sorted name order, with the key appended and the hash in
            // lower-case hex.
            fields["sign"] = Md5("notify_id=n" + no + "&out_trade_no=" + no + "&total_fee=12.50&trade_status=TRADE_FINISHED" + "akey").ToLower();
            fields["sign_type"] = "MD5";
            // This has the right length but the wrong value.
            var wrongSign = new Dictionary<string, string>(fields) { ["sign"] = new string('0', 32) };
            using (var client = new HttpClient())
            {
                // Alipay posts to the plain notify_url; notify_verify goes to https://www.alipay.com, answered by the stand-in
                Func<Dictionary<string, string>, Task<string>> notify = async f =>
                {
                    (await client.PostAsync(site.BaseUrl + "Alipay_Notify.aspx", new FormUrlEncodedContent(f))).EnsureSuccessStatusCode();
                    return Paid("OrderComplete.aspx?orderID=" + id);
                };
                // The signature is right, but the outside server does not yet hold this notify_id
                // as paid.
                Assert.Equal("unpaid", await notify(fields));
                (await client.PostAsync(site.OutsideUrl + "mark?notify_id=n" + no, null)).EnsureSuccessStatusCode();
                // A held notify_id does not make up for a wrong signature.
                Assert.Equal("unpaid", await notify(wrongSign));
                // a genuine notification of a trade still waiting for the buyer to pay
                var waiting = new Dictionary<string, string>(fields) { ["trade_status"] = "WAIT_BUYER_PAY" };
                waiting["sign"] = Md5("notify_id=n" + no + "&out_trade_no=" + no + "&total_fee=12.50&trade_status=WAIT_BUYER_PAY" + "akey").ToLower();
                Assert.Equal("unpaid", await notify(waiting));
                Assert.Contains("支付失败", site.NewBrowser().Get("Alipay_Return.aspx?" + await new FormUrlEncodedContent(waiting).ReadAsStringAsync()));
                Assert.Equal("unpaid", Paid("OrderComplete.aspx?orderID=" + id));
                // Only now, signed, held and TRADE_FINISHED, is the order paid.
                Assert.Equal("paid", await notify(fields));
                Assert.Contains("支付成功", site.NewBrowser().Get("Alipay_Return.aspx?" + await new FormUrlEncodedContent(fields).ReadAsStringAsync()));
            }
            // the legacy notification asks notify.alipay.com over plain http, answers call after call (also without a buyer field),
            // and sendOff sets paid, checkOut shipped, only for a message id held paid
            var (legacyId, legacyNo) = Order(2, "seller@x|2088", "akey");
            string legacy = "AlipayReceive.aspx?msg_id=m" + legacyNo + "&order_no=" + legacyNo + "&gross=12.50&buyer_email=b&buyer_name=b&buyer_address=a&buyer_zipcode=1"
                + "&buyer_tel=1&buyer_mobile=1&date=20250101&ac=1&action=";
            var b = site.NewBrowser();
            for (int i = 0; i < 20; i++) Assert.Equal("Error", b.Get(legacy + "unknown"));
            Assert.Equal("Y", b.Get(legacy.Replace("&buyer_mobile=1", "") + "test"));
            // Before its message id is held, neither action changes the order, which stays at 0|0.
            Assert.Equal("Error", b.Get(legacy + "sendOff"));
            Assert.Equal("Error", b.Get(legacy + "checkOut"));
            Assert.Equal("0|0", Db.SiteSql("SELECT PayStatus, ShippingStatus FROM Orders WHERE OrderID = " + legacyId));
            using (var client = new HttpClient())
                (await client.PostAsync(site.OutsideUrl + "mark?notify_id=m" + legacyNo, null)).EnsureSuccessStatusCode();
            // With the message id now held, sendOff marks the order paid.
            Assert.Equal("Y", b.Get(legacy + "sendOff"));
            Assert.Equal("paid", Paid("OrderComplete.aspx?orderID=" + legacyId));
        }
    }
}
