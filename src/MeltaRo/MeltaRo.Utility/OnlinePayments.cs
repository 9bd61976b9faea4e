using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Online payment gateways: the signed request URLs sent to them
    /// </summary>
    public class OnlinePayments
    {
        /// <summary>
        /// Makes a gateway URL: the non-empty parameters sorted by name, then sign, the lower-case hex MD5 (UTF-8) of
        /// "name=value&amp;…" sorted the same way followed by the key, as Alipay_Notify checks it, then sign_type; values are escaped in UTF-8
        /// </summary>
        protected static string CreateSignedUrl(string gateway, IDictionary<string, string> parameters, string key, string signType)
        {
            List<string> names = new List<string>();
            foreach (KeyValuePair<string, string> parameter in parameters)
                if (!string.IsNullOrEmpty(parameter.Value))
                    names.Add(parameter.Key);
            names.Sort(string.CompareOrdinal);
            StringBuilder signed = new StringBuilder();
            StringBuilder url = new StringBuilder(gateway);
            foreach (string name in names)
            {
                signed.Append((signed.Length > 0 ? "&" : "") + name + "=" + parameters[name]);
                url.Append(name + "=" + Uri.EscapeDataString(parameters[name]) + "&");
            }
            byte[] hash = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(signed.ToString() + key));
            StringBuilder sign = new StringBuilder();
            foreach (byte b in hash)
                sign.Append(b.ToString("x2"));
            url.Append("sign=" + sign + "&sign_type=" + signType);
            return url.ToString();
        }
    }

    /// <summary>
    /// Alipay trade_create_by_buyer (escrow) payment
    /// </summary>
    public class AliPayOnline : OnlinePayments
    {
        /// <summary>
        /// Makes the signed Alipay request URL; reqMethod is how the URL is sent (POST form or redirect) and is no request parameter
        /// </summary>
        public string CreatUrl(string gateway, string service, string partner, string signType, string outTradeNo, string subject, string body,
            string quantity, string price, string showUrl, string sellerEmail, string key, string returnUrl, string inputCharset, string notifyUrl,
            string reqMethod, string logisticsFee, string logisticsPayment, string logisticsType, string discount, string paymethod, string paymentType)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["service"] = service;
            parameters["partner"] = partner;
            parameters["out_trade_no"] = outTradeNo;
            parameters["subject"] = subject;
            parameters["body"] = body;
            parameters["quantity"] = quantity;
            parameters["price"] = price;
            parameters["show_url"] = showUrl;
            parameters["seller_email"] = sellerEmail;
            parameters["return_url"] = returnUrl;
            parameters["_input_charset"] = inputCharset;
            parameters["notify_url"] = notifyUrl;
            parameters["logistics_fee"] = logisticsFee;
            parameters["logistics_payment"] = logisticsPayment;
            parameters["logistics_type"] = logisticsType;
            parameters["discount"] = discount;
            parameters["paymethod"] = paymethod;
            parameters["payment_type"] = paymentType;
            return CreateSignedUrl(gateway, parameters, key, signType);
        }
    }

    /// <summary>
    /// Alipay create_flower_direct_pay_by_user (flower shop direct) payment
    /// </summary>
    public class AliPayFlower : OnlinePayments
    {
        /// <summary>
        /// Makes the signed Alipay request URL, in UTF-8 as it is signed
        /// </summary>
        public string CreatUrl(string gateway, string service, string partner, string signType, string outTradeNo, string subject, string body,
            string quantity, string price, string showUrl, string sellerEmail, string key, string returnUrl, string notifyUrl)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["service"] = service;
            parameters["partner"] = partner;
            parameters["out_trade_no"] = outTradeNo;
            parameters["subject"] = subject;
            parameters["body"] = body;
            parameters["quantity"] = quantity;
            parameters["price"] = price;
            parameters["show_url"] = showUrl;
            parameters["seller_email"] = sellerEmail;
            parameters["return_url"] = returnUrl;
            parameters["notify_url"] = notifyUrl;
            parameters["_input_charset"] = "utf-8";
            return CreateSignedUrl(gateway, parameters, key, signType);
        }
    }
}
