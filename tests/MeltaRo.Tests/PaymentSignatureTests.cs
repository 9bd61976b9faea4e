/*
 * Checks three payment signature routines against hashes the test works out itself: a callback
 * check keyed by HMAC-MD5, an MD5 receipt check, and the sign parameter of a pay URL. Each test
 * builds the expected hash from the same fields and asserts the routine accepts it. It then
 * changes the amount or the key and asserts the result no longer matches.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The payment gateways' signatures that the stand-in SDKs compute: a right one passes, a changed field fails.</summary>
    public class PaymentSignatureTests
    {
        private static string Hex(byte[] hash)
        {
            // BitConverter writes each byte as an upper-case pair joined by dashes, such as AB-01;
            // removing the dashes leaves plain upper-case hex.
            return BitConverter.ToString(hash).Replace("-", "");
        }

        private static string Md5(string text)
        {
            using (var md5 = MD5.Create()) return Hex(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        [Fact]
        public void YeepayCallbackIsCheckedByHmacOfMerchantAndFields()
        {
            string hmac;
            using (var h = new HMACMD5(Encoding.UTF8.GetBytes("secret")))
                hmac = Hex(h.ComputeHash(Encoding.UTF8.GetBytes("10001" + "Buy" + "1" + "T42" + "12.50" + "RMB" + "" + "2024001" + "" + "" + "1"))).ToLower();
            Assert.True(com.yeepay.Buy.VerifyCallback("10001", "secret", "Buy", "1", "T42", "12.50", "RMB", null, "2024001", null, null, "1", hmac));
            Assert.False(com.yeepay.Buy.VerifyCallback("10001", "secret", "Buy", "1", "T42", "1250.00", "RMB", null, "2024001", null, null, "1", hmac));
            Assert.False(com.yeepay.Buy.VerifyCallback("10001", "other", "Buy", "1", "T42", "12.50", "RMB", null, "2024001", null, null, "1", hmac));
        }

        [Fact]
        public void ChinaBankReceiptIsCheckedByUpperCaseMd5()
        {
            string text = "20240101-1001-120000" + "20" + "12.50" + "0" + "key";
            Assert.True(cn.com.chinabank.CBSecurity.MD5Util.verifyMD5(text, Md5(text)));
            Assert.False(cn.com.chinabank.CBSecurity.MD5Util.verifyMD5(text.Replace("12.50", "1250.00"), Md5(text)));
        }

        [Fact]
        public void TenpayPayUrlCarriesTheMd5OfItsFieldsAndKey()
        {
            var pay = new tenpaymd5.Md5Pay { userID = "1200000001", Key = "key", Desc = "订单", Date = "20240101", Attach = "a",
                ReturnURL = "http://shop/PayResult.aspx", Sp_billno = 2024001, Total_fee = 1250 };
            Assert.True(pay.GetPayUrl(out string url));
            string sign = Regex.Match(url, "[?&]sign=([^&]*)").Groups[1].Value;
            // transaction_id is bargainor_id, then date, then sp_billno padded to ten digits:
            // 1200000001 + 20240101 + 0002024001. Desc is not part of the signed text.
            Assert.Equal(Md5("cmdno=1&date=20240101&bargainor_id=1200000001&transaction_id=1200000001202401010002024001&sp_billno=2024001"
                + "&total_fee=1250&fee_type=1&return_url=http://shop/PayResult.aspx&attach=a&key=key"), sign);
            // Only the fee changes, so a different sign shows that total_fee is part of the hashed
            // fields.
            pay.Total_fee = 125000;
            pay.GetPayUrl(out string changed);
            Assert.NotEqual(sign, Regex.Match(changed, "[?&]sign=([^&]*)").Groups[1].Value);
        }
    }
}
