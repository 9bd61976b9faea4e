// Stand-in for cn.com.chinabank.CBSecurity, the ChinaBank (网银在线) payment gateway's signing library
// (outside code no package registry serves): the MD5 it signs and checks with, computed for real.
namespace cn.com.chinabank.CBSecurity
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>ChinaBank's MD5 signature</summary>
    public static class MD5Util
    {
        /// <summary>Lower-case hex MD5 of the text (the callers upper-case it)</summary>
        public static string getMD5(string text)
        {
            return BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
        }

        /// <summary>Whether md5 is the upper-case hex MD5 of the text, as ChinaBank sends it</summary>
        public static bool verifyMD5(string text, string md5)
        {
            return getMD5(text).ToUpper() == md5;
        }
    }
}
