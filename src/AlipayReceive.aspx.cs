/*
 * Answers a callback from the payment service by confirming the message with a remote notify_query
 * request and then updating the matching order. Each incoming value passes through DelStr; msg_id
 * and order_no are sent back in the query, and the whole response body is kept. Once that request
 * succeeds, a "test" action answers "Y". "sendOff" and "checkOut" answer "Y" only when the body is
 * exactly "true", setting the order's pay status or shipping status to 2. Other cases write
 * "Error", and an exception leaves the response with no result.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net;
using System.IO;
using System.Text;
using MeltaRo.WebUI;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class AlipayReceive : System.Web.UI.Page
    {
        private void Page_Load(object sender, EventArgs e)
        {
            OrderDB dbOrder = new OrderDB();
            try
            {
                //获取支付宝回馈消息信息
                string strResult = "N";
                string strUrl;
                string strResp = "false";
                strResult = "Error";
                strUrl = "http://notify.alipay.com/trade/notify_query.do?";
                string strEmail = "填写您的支付宝帐号";
                // Request[...] searches the query string, form, cookies and server variables;
                // DelStr turns a missing value into an empty string.
                string strReqMsgID = DelStr(Request["msg_id"]);
                string strReqOrderID = DelStr(Request["order_no"]);
                string strReqGross = DelStr(Request["gross"]);
                string strReqEmail = DelStr(Request["buyer_email"]);
                string strReqBuyerName = DelStr(Request["buyer_name"]);
                string strReqAddress = DelStr(Request["buyer_address"]);
                string strReqZipCode = DelStr(Request["buyer_zipcode"]);
                string strReqTel = DelStr(Request["buyer_tel"]);
                string strReqMobile = DelStr(Request["buyer_mobile"]);
                string strAction = DelStr(Request["action"]);
                string strTheDate = DelStr(Request["date"]);
                string AC = DelStr(Request["ac"]);
                strUrl += "msg_id=" + strReqMsgID + "&email=" + strEmail + "&order_no=" + strReqOrderID;
                Uri target = new Uri(strUrl);
                WebRequest req = WebRequest.Create(target);
                Stream strm = req.GetResponse().GetResponseStream();
                StreamReader sr = new StreamReader(strm);
                strResp = sr.ReadToEnd();
                sr.Close();
                // strResult stays "Error" unless one of the branches below sets it.
                if (strAction == "test")//被操作的类型是测试 
                    strResult = "Y"; //返回给支付宝世纪服务器成功信息
                else if (strAction == "sendOff")
                {//被操作的类型是"付款方发送付款通知" 
                    if (strResp == "true")
                    {
                        dbOrder.UpdateOrderPayStatus(strReqOrderID, 2);
                        strResult = "Y";
                    }
                }
                else if (strAction == "checkOut")
                {//被操作的类型是"收款方发送发货通知" 
                    if (strResp == "true")
                    {
                        strResult = "Y";
                        dbOrder.UpdateOrderShippingStatus(strReqOrderID, 2);
                    }
                }
                Response.Write(strResult); //返回给支付宝世纪服务器成功信息
            }
            catch
            {
            }
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// Returns an empty string for null or empty input; otherwise each listed character or
        /// sequence is removed in turn. "%20" is removed before "%", so "a%20b" becomes "ab", where
        /// the reverse order would leave "a20b". "a b;c'd" becomes "abcd".
        /// </summary>
        public string DelStr(string Str)
        {
            String mStr = "";
            if (!String.IsNullOrEmpty(Str))
            {
                mStr = Str.Replace(";", "");
                mStr = mStr.Replace("'", "");
                mStr = mStr.Replace("&", "");
                mStr = mStr.Replace(" ", "");
                // Removes the full-width ideographic space as well as the ASCII one.
                mStr = mStr.Replace("　", "");
                mStr = mStr.Replace("%20", "");
                mStr = mStr.Replace("--", "");
                mStr = mStr.Replace("==", "");
                mStr = mStr.Replace("<", "");
                mStr = mStr.Replace(">", "");
                mStr = mStr.Replace("%", "");
            }
            return mStr;
        }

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
