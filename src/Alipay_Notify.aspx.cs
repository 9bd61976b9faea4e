/*
 * Handles the server-to-server notification posted as form fields and marks the order paid when
 * the message checks out. The order is found from out_trade_no, and its payment record supplies
 * the key and the partner ID. A notify_verify request with the posted notify_id must return
 * exactly "true". An MD5 over the sorted field string with the key appended must equal the posted
 * sign, and trade_status must be one of four accepted values. Only then does UpdateOrderPayStatus
 * set status 2; the code writes nothing to the response.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class Alipay_Notify : System.Web.UI.Page
    {
        private OrderDB orderDB = new OrderDB();
        private PaymentDB paymentDB = new PaymentDB();
        private void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The lookup expects out_trade_no to name a stored order; od and its payment
                // record are used without null checks.
                OrderDetails od = orderDB.GetOrderDetails(orderDB.GetOrderID(Request.Form["out_trade_no"]));
                PaymentDetails pd = paymentDB.GetPaymentDetails(od.PaymentType);

                string Gateway = "https://www.alipay.com/cooperate/gateway.do?";
                string _Key = pd.PrivateKey;
                string _Partner = pd.UserID.Split('|')[1].ToString();

                Gateway += "service=notify_verify&partner=" + _Partner + "&notify_id=" + Request.Form["notify_id"];

                // The timeout is in milliseconds, so 120000 waits up to two minutes; a failed call
                // returns an error text, which can never equal "true".
                string responseTxt = Get_Http(Gateway, 120000);

                System.Collections.Specialized.NameValueCollection coll;
                coll = Request.Form;

                String[] requestarr = coll.AllKeys;
                // Keys are sorted ordinally before they are joined, and the signature depends on
                // that order.
                requestarr = BubbleSort(requestarr);
                string Sign = "", mysign = "", preSignStr = "";
                // Empty values and the sign and sign_type fields are skipped. For notify_id=N,
                // out_trade_no=O and trade_status=T the string is
                // "notify_id=N&out_trade_no=O&trade_status=T", and the key is then appended with
                // no separator.
                for (int i = 0; i < requestarr.Length; i++)
                {
                    if (Request.Form[requestarr[i]] != "" && requestarr[i] != "sign" && requestarr[i] != "sign_type")
                    {
                        if (i == requestarr.Length - 1)

                            preSignStr = preSignStr + requestarr[i] + "=" + Request.Form[requestarr[i]];

                        else
                            preSignStr = preSignStr + requestarr[i] + "=" + Request.Form[requestarr[i]] + "&";
                    }
                }

                preSignStr = preSignStr + _Key;

                mysign = GetMD5(preSignStr);
                Sign = Request.Form["sign"];
                string status = Request.Form["trade_status"];
                 
                // Each notification that passes sets status 2 again, so repeated notifications for
                // one order repeat the same update.
                if (mysign == Sign && responseTxt == "true" && (status == "WAIT_SELLER_SEND_GOODS" || status == "WAIT_BUYER_CONFIRM_GOODS" || status == "TRADE_FINISHED" || status == "TRADE_SUCCESS"))
                {
                    orderDB.UpdateOrderPayStatus(Request.Form["out_trade_no"], 2);                
                }
            }
        }

        #region 支付宝有关方法

        /// <summary>
        /// 计算MD5
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string GetMD5(string s)
        {
            // Hashes the UTF-8 bytes of s and writes each of the 16 bytes as two lowercase hex
            // digits, 32 characters in all; PadLeft turns byte 0x0A into "0a".
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] b = md5.ComputeHash(System.Text.Encoding.GetEncoding("utf-8").GetBytes(s));
            System.Text.StringBuilder ret = new System.Text.StringBuilder(32);
            for (int i = 0; i < b.Length; i++)
                ret.Append(b[i].ToString("x").PadLeft(2, '0'));
            return ret.ToString();
        }

        /// <summary>
        /// 冒泡排序
        /// </summary>
        /// <param name="R"></param>
        /// <returns></returns>
        public static string[] BubbleSort(string[] R)
        {
            int i, j;
            string temp;

            bool exchange;

            for (i = 0; i < R.Length; i++)
            {
                exchange = false;

                for (j = R.Length - 2; j >= i; j--)
                {
                    if (System.String.CompareOrdinal(R[j + 1], R[j]) < 0)
                    {
                        temp = R[j + 1];
                        R[j + 1] = R[j];
                        R[j] = temp;

                        exchange = true;
                    }
                }

                if (!exchange)
                {
                    break;
                }
            }

            return R;
        }

        /// <summary>
        ///  模拟远程HTTP
        /// </summary>
        /// <param name="a_strUrl"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public string Get_Http(string a_strUrl, int timeout)
        {
            // Returns the response body read with the system's default encoding and with its lines
            // joined; any exception gives a prefixed message text instead.
            string strResult;
            try
            {
                HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(a_strUrl);

                myReq.Timeout = timeout;
                HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse();
                Stream myStream = HttpWResp.GetResponseStream();
                StreamReader sr = new StreamReader(myStream, Encoding.Default);
                StringBuilder strBuilder = new StringBuilder();

                while (-1 != sr.Peek())
                {
                    strBuilder.Append(sr.ReadLine());
                }
                sr.Close();
                HttpWResp.Close();

                strResult = strBuilder.ToString();
            }
            catch (Exception exc)
            {
                strResult = "错误：" + exc.Message;
            }
            return strResult;
        }
        #endregion

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
