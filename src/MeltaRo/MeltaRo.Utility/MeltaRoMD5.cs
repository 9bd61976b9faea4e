using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Hashing of passwords and decryption of licence and U-KEY codes
    /// </summary>
    public class MeltaRoMD5
    {
        private static readonly byte[] LicxKey = Encoding.ASCII.GetBytes("MeltaRo!");
        private static readonly byte[] LicxIV = Encoding.ASCII.GetBytes("LicxCode");

        /// <summary>
        /// MD5 hash of a string as lower-case hex: 32 characters, or its middle 16 characters when code is 16
        /// </summary>
        public string MD5Encrypt(string str, int code)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(str ?? ""));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));
            return code == 16 ? sb.ToString().Substring(8, 16) : sb.ToString();
        }

        /// <summary>
        /// Decrypts a Base64 DES code (licence, copyright, U-KEY); an empty code gives an empty string
        /// </summary>
        public string LicxDecrypt(string code)
        {
            if (code == null || code.Trim() == "")
                return "";
            byte[] data = Convert.FromBase64String(code.Trim());
            using (DES des = DES.Create())
            using (ICryptoTransform decryptor = des.CreateDecryptor(LicxKey, LicxIV))
            using (CryptoStream cs = new CryptoStream(new MemoryStream(data), decryptor, CryptoStreamMode.Read))
            using (StreamReader sr = new StreamReader(cs, Encoding.UTF8))
                return sr.ReadToEnd();
        }
    }
}
