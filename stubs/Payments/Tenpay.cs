// Stand-in for tenpaymd5 and tenpaymd5_med, the Tenpay (财付通) payment gateway's .NET SDKs for direct and
// mediated (escrow) payment (outside code no package registry serves). GetPayUrl builds the gateway address
// carrying the payment's fields and their signature: the upper-case hex MD5 of "name=value&...&key=<key>",
// computed for real.
namespace tenpaymd5
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>A direct Tenpay payment</summary>
    public class Md5Pay
    {
        private const string GatewayUrl = "https://www.tenpay.com/cgi-bin/v1.0/pay_gate.cgi";

        public string userID { get; set; }
        public string Key { get; set; }
        public string Desc { get; set; }
        public string Date { get; set; }
        public string Attach { get; set; }
        public string ReturnURL { get; set; }
        public long Sp_billno { get; set; }
        public long Total_fee { get; set; }

        /// <summary>The signed payment address; false without a merchant ID or key</summary>
        public bool GetPayUrl(out string url)
        {
            url = "";
            if (string.IsNullOrEmpty(userID) || string.IsNullOrEmpty(Key))
                return false;
            string transactionId = userID + Date + (Sp_billno % 10000000000L).ToString("D10");
            url = SignedUrl(GatewayUrl, Key,
                new[] { "cmdno", "date", "bargainor_id", "transaction_id", "sp_billno", "total_fee", "fee_type", "return_url", "attach" },
                new[] { "1", Date, userID, transactionId, Sp_billno.ToString(), Total_fee.ToString(), "1", ReturnURL, Attach })
                + "&desc=" + System.Uri.EscapeDataString(Desc);
            return true;
        }

        /// <summary>The gateway address with the fields and their sign</summary>
        internal static string SignedUrl(string gatewayUrl, string key, string[] names, string[] values)
        {
            StringBuilder signed = new StringBuilder(), query = new StringBuilder();
            for (int i = 0; i < names.Length; i++)
            {
                signed.Append(names[i] + "=" + values[i] + "&");
                query.Append(names[i] + "=" + System.Uri.EscapeDataString(values[i]) + "&");
            }
            string sign = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(signed + "key=" + key))).Replace("-", "");
            return gatewayUrl + "?" + query + "sign=" + sign;
        }
    }
}

namespace tenpaymd5_med
{
    /// <summary>A mediated (escrow) Tenpay payment</summary>
    public class Md5Pay_med
    {
        private const string GatewayUrl = "https://www.tenpay.com/cgi-bin/med/show_opentrans.cgi";

        public string Attach { get; set; }
        public string Chnid { get; set; }
        public string Mch_desc { get; set; }
        public string Mch_name { get; set; }
        public string Seller { get; set; }
        public string Transport_desc { get; set; }
        public string Version { get; set; }
        public string Mch_vno { get; set; }
        public string Key { get; set; }
        public string mch_Returl { get; set; }
        public int Cmdno { get; set; }
        public int Encode_type { get; set; }
        public int Mch_price { get; set; }
        public int Mch_type { get; set; }
        public int Need_buyerinfo { get; set; }
        public int Total_fee { get; set; }
        public int Trade_price { get; set; }
        public int Transport_fee { get; set; }

        /// <summary>The signed payment address (fields in name order); false without a seller or key</summary>
        public bool GetPayUrl(out string url)
        {
            url = "";
            if (string.IsNullOrEmpty(Seller) || string.IsNullOrEmpty(Key))
                return false;
            url = tenpaymd5.Md5Pay.SignedUrl(GatewayUrl, Key,
                new[] { "attach", "chnid", "cmdno", "encode_type", "mch_desc", "mch_name", "mch_price", "mch_returl", "mch_type",
                    "mch_vno", "need_buyerinfo", "seller", "total_fee", "trade_price", "transport_desc", "transport_fee", "version" },
                new[] { Attach, Chnid, Cmdno.ToString(), Encode_type.ToString(), Mch_desc, Mch_name, Mch_price.ToString(), mch_Returl,
                    Mch_type.ToString(), Mch_vno, Need_buyerinfo.ToString(), Seller, Total_fee.ToString(), Trade_price.ToString(),
                    Transport_desc, Transport_fee.ToString(), Version });
            return true;
        }
    }
}
