/*
 * Handles the shopper's browser return from the gateway, using the same checks as Alipay_Notify on
 * query-string values instead of form fields. The order named by out_trade_no supplies the key and
 * the partner ID. notify_verify must answer "true", the MD5 of the sorted field string plus the
 * key must equal sign, and trade_status must be one of the four accepted values. When all of these
 * hold, the order's pay status is set to 2 and a success message is written; otherwise a failure
 * message is written.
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
    public class Alipay_Return : System.Web.UI.Page
    {
        private OrderDB orderDB = new OrderDB(); 
         private PaymentDB paymentDB = new PaymentDB();
        private void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // This page and Alipay_Notify can both report the same payment, so the order may
                // be set to status 2 twice.
                OrderDetails od = orderDB.GetOrderDetails(orderDB.GetOrderID(Request.QueryString["out_trade_no"]));
                PaymentDetails pd = paymentDB.GetPaymentDetails(od.PaymentType);

                //通知支付宝，验证消息是否来自于支付宝
                string Gateway = "https://www.alipay.com/cooperate/gateway.do?";
                string _Key = pd.PrivateKey;
                // UserID holds "member|partner", and index 1 is the partner ID sent to
                // notify_verify.
                string _Partner = pd.UserID.Split('|')[1].ToString();
                Gateway += "service=notify_verify&partner=" + _Partner + "&notify_id=" + Request.QueryString["notify_id"];

                string responseTxt = Get_Http(Gateway, 120000);//验证，如果来自于支付宝，返回true

                //收集所有支付宝返回回来的参数
                System.Collections.Specialized.NameValueCollection coll;
                // ASP.NET has already URL-decoded these values, so the signed string is built from
                // the decoded text.
                coll = Request.QueryString;

                String[] requestarr = coll.AllKeys;
                requestarr = BubbleSort(requestarr);

                //构造一个字符串，每个值从URL获得，用&分开，如：subject=中文（utf-8编码）&body=中文（utf-8编码）&……
                StringBuilder preSignStr = new StringBuilder();
                for (int i = 0; i < requestarr.Length; i++)
                {
                    // A key that is present with an empty value is skipped, just like sign and
                    // sign_type.
                    if (Request.QueryString[requestarr[i]] != "" && requestarr[i] != "sign" && requestarr[i] != "sign_type")
                    {
                        if (i == requestarr.Length - 1)
                            preSignStr.Append(requestarr[i] + "=" + Request.QueryString[requestarr[i]]);
                        else
                            preSignStr.Append(requestarr[i] + "=" + Request.QueryString[requestarr[i]] + "&");
                    }
                }
                preSignStr.Append( _Key);
                //加工后的字符进行md5处理
                string mysign = GetMD5(preSignStr.ToString());

                //从支付宝返回的签名结果sign，与上方处理后的结果mysign对比，如果一致才是支付宝返回的结果
                string sign = Request.QueryString["sign"];
                string status = Request.QueryString["trade_status"];

                //验证消息是否是合法的支付宝发出的消息并且返回的判断是TRUE 
                if (mysign == sign && responseTxt == "true" && (status == "WAIT_SELLER_SEND_GOODS" || status == "WAIT_BUYER_CONFIRM_GOODS" || status == "TRADE_FINISHED" || status == "TRADE_SUCCESS"))
                {
                    orderDB.UpdateOrderPayStatus(Request.QueryString["out_trade_no"], 2);
                    Response.Write("支付成功");
                }
                else
                {
                    Response.Write("支付失败");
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
            // The comparison with sign is case-sensitive, so the lowercase hex produced here must
            // match the case the gateway uses.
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
            // Sorts R in place in ascending ordinal order and returns the same array. Each pass
            // walks from the end down to i, moving the smallest remaining key to position i, and a
            // pass without swaps ends the loop. ["c","a","b"] becomes ["a","c","b"] after the
            // first pass and ["a","b","c"] after the second; the third pass makes no swap and
            // stops.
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
            // Peek returns -1 at the end of the stream, and ReadLine drops line endings, so a body
            // of "true" followed by a newline still comes back as "true".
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
