// Stand-in for com.yeepay, the YeePay payment gateway's .NET SDK (outside code no package registry serves).
// It builds the payment form and checks the callback's signature, an HMAC-MD5 with the merchant key over
// the fields concatenated in order (lower-case hex), computed for real.
namespace com.yeepay
{
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>YeePay's "Buy" payment</summary>
    public static class Buy
    {
        private const string GatewayUrl = "https://www.yeepay.com/app-merchant-proxy/node";

        /// <summary>The payment form, named formName, posting the order's fields signed with the key</summary>
        public static string CreateForm(string p1_MerId, string keyValue, string p2_Order, string p3_Amt, string p4_Cur, string p5_Pid,
            string pd_FrpId, string pa_MP, string p8_Url, string p9_SAF, string pm_Period, string pn_Unit, string formName)
        {
            string[] names = { "p0_Cmd", "p1_MerId", "p2_Order", "p3_Amt", "p4_Cur", "p5_Pid", "p8_Url", "p9_SAF", "pa_MP", "pd_FrpId", "pm_Period", "pn_Unit" };
            string[] values = { "Buy", p1_MerId, p2_Order, p3_Amt, p4_Cur, p5_Pid, p8_Url, p9_SAF, pa_MP, pd_FrpId, pm_Period, pn_Unit };
            StringBuilder form = new StringBuilder("<form id=\"" + formName + "\" name=\"" + formName + "\" method=\"post\" action=\"" + GatewayUrl + "\">");
            for (int i = 0; i < names.Length; i++)
                form.Append("<input type=\"hidden\" name=\"" + names[i] + "\" value=\"" + System.Net.WebUtility.HtmlEncode(values[i]) + "\">");
            form.Append("<input type=\"hidden\" name=\"hmac\" value=\"" + Hmac(keyValue, string.Concat(values)) + "\">");
            return form.Append("</form>").ToString();
        }

        /// <summary>Whether the callback's hmac signs the merchant ID and the callback fields with the key</summary>
        public static bool VerifyCallback(string p1_MerId, string keyValue, string r0_Cmd, string r1_Code, string r2_TrxId, string r3_Amt,
            string r4_Cur, string r5_Pid, string r6_Order, string r7_Uid, string r8_MP, string r9_BType, string hmac)
        {
            string signed = string.Concat(new[] { p1_MerId, r0_Cmd, r1_Code, r2_TrxId, r3_Amt, r4_Cur, r5_Pid, r6_Order, r7_Uid, r8_MP, r9_BType });
            return hmac != null && hmac.ToLower() == Hmac(keyValue, signed);
        }

        private static string Hmac(string key, string text)
        {
            using (HMACMD5 hmac = new HMACMD5(Encoding.UTF8.GetBytes(key ?? "")))
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in hmac.ComputeHash(Encoding.UTF8.GetBytes(text)))
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }
    }
}
