/*
 * Builds a printable statement for one order. On first load it reads the system config and loads
 * the order named by the OrderID query value. It can limit viewing to the order's owner, binds the
 * line items to a repeater and builds a colored status string. It then writes an HTML payment
 * form, chosen by the payment type's InterfaceID, into a literal. Results are kept in public
 * fields and controls, and the public helper methods turn ids into product numbers, option lists,
 * names and the amount due. On postback Page_Load does nothing, so these fields keep their fresh
 * default instances.
 */
using System;
using System.Data;
using System.Configuration;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Security.Cryptography;
using com.yeepay;
using PayPal.Web.Controls;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// 打印对账单
	/// </summary>
	public partial class OrderPrint_aspx : System.Web.UI.Page
	{
        /// <summary>
        /// Replaced by the loaded order in Page_Load. It stays an empty instance on postback, when
        /// OrderID is absent, or when the config lookup path is never reached.
        /// </summary>
        public OrderDetails order = new OrderDetails();
        public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// Built as a run of bracketed labels by Page_Load. It stays empty until then.
        /// </summary>
        public string orderStatus = "";
        /// <summary>
        /// Set to "none" only when the payment interface is 1; every other case leaves it empty.
        /// </summary>
        public string payOnline = "";
        PaymentDB paymentDB=new PaymentDB();
        /// <summary>
        /// Holds the payment method of the current order once Page_Load has looked it up. The
        /// switch reads its InterfaceID, UserID and PrivateKey.
        /// </summary>
        public PaymentDetails payment = new PaymentDetails();
        protected System.Web.UI.WebControls.Repeater rptOrderItems;
        protected System.Web.UI.WebControls.Literal ltrPayment;
        /// <summary>
        /// Its trimmed text is sent as the currency code in the interface 4 form, so it must hold a
        /// code before Page_Load runs.
        /// </summary>
        protected System.Web.UI.WebControls.Label lbHidden;
        protected UploadCompleteCartButton UploadCompleteCartButton1;

        /// <summary>
        /// Runs only on the first request, not on postbacks. Each branch here works on the single
        /// order whose id comes from the query string.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            if(!IsPostBack)
            {	
                //----------------读配置文件-----------------------
                ConfigDB configdb = new ConfigDB();
                config = configdb.GetSystemConfig();
                // Without an OrderID only the config is read: no order, items, status or payment
                // form are produced.
                if (Request.QueryString["OrderID"] != null)
                {
                    OrderDB orderdb = new OrderDB();
                    // int.Parse throws a FormatException for a non-numeric OrderID and an
                    // OverflowException for one outside the int range.
                    int orderID = int.Parse(Request.QueryString["OrderID"]);
                    order = orderdb.GetOrderDetails(orderID);
                    //----------------当前用户是否有权查看该订单-----------------
                    try
                    {
                        // The owner check applies only when the OrderByMember app setting is
                        // exactly "1". In that mode an anonymous visitor, or a member whose
                        // MemberID differs from the order's, is refused.
                        if (ConfigurationSettings.AppSettings["OrderByMember"].ToString() == "1" && (WebUtils.CurrentUser == null || order.MemberID != WebUtils.CurrentUser.MemberID))
                        {
                            // The message and window-closing script are written straight to the
                            // response. Returning only leaves Page_Load, so the page still
                            // renders, but with an unbound item list and no payment form.
                            Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPleaseSignInFirst")));
                            Response.Write(WebUtils.CloseWindow());
                            return;
                        }
                    }
                    catch { }
                    
                    // DataBind reads the whole reader before Close runs. Closing it first would
                    // bind no rows.
                    System.Data.OleDb.OleDbDataReader dr = orderdb.GetOrderItems(orderID);
                    rptOrderItems.DataSource = dr;
                    rptOrderItems.DataBind();
                   dr.Close();
                   //-------------------订单状态显示------------------------------
                    orderStatus += order.IsConfirmed ? "<font color=blue>["+GetResourceString("OrderConfirmed")+"]</font>" : "<font color=red>["+GetResourceString("OrderNotConfirmed")+"]</font>";
                    // Each of the four flags adds one bracketed label, blue when the condition
                    // holds and red otherwise. A PayStatus or ShippingStatus above zero counts as
                    // done; for example, confirmed, unpaid, unshipped and unfinished gives one
                    // blue label and three red ones.
                    orderStatus += order.PayStatus>0 ? "<font color=blue>["+GetResourceString("OrderPayed")+"]</font>" : "<font color=red>["+GetResourceString("OrderNotPayed")+"]</font>";
                    orderStatus += order.ShippingStatus>0 ? "<font color=blue>["+GetResourceString("OrderShipped")+"]</font>" : "<font color=red>["+GetResourceString("OrderNotShipped")+"]</font>";
                    orderStatus += order.IsFinished ? "<font color=blue>["+GetResourceString("OrderFinished")+"]</font>" : "<font color=red>["+GetResourceString("OrderNotFinished")+"]</font>";
                    // A cancelled order replaces the whole string with one uncolored label,
                    // dropping the four labels built above.
                    if(order.IsCancelled)  orderStatus = "["+GetResourceString("OrderCancelled")+"]";
                    
                    
                    //---------------读付款方式----------------
                    string payUrl = "";

                    // The order's PaymentType is the payment id, and the interface id of that
                    // record picks the branch below. An InterfaceID not listed in the switch, such
                    // as 5, leaves ltrPayment empty and payOnline blank.
                    payment = paymentDB.GetPaymentDetails(order.PaymentType);

                    switch (payment.InterfaceID)
                    {
                        case 1:
                            // Interface 1 builds no online form, and the "none" flag is the only
                            // output.
                            payOnline = "none";

                            break;
                        // Interfaces 2 and 11 both read UserID as two parts split on '|': index 0
                        // is the key and index 1 the partner. A UserID without '|' makes
                        // Split('|')[1] throw an IndexOutOfRangeException.
                        case 2:
                            #region 支付宝支付

                            string out_trade_no = order.OrderNo.ToString();
                            string GateWay = "https://www.alipay.com/cooperate/gateway.do?";
                            string service = "trade_create_by_buyer";
                            string partner = payment.UserID.Split('|')[1].ToString();
                            string _input_charset = "MD5";
                            string subject = "订单："+order.OrderNo+"的费用";
                            string body = "订单："+order.OrderNo+"的费用";
                            string payment_type = "1";
                            // The amount charged is the total minus the advance payment, with two
                            // decimals. For example, 120.5 − 20 gives "100.50".
                            string price = (order.TotalPrice - order.AdvancePayment).ToString("0.00");
                            string logistics_type = "1";
                            // The return, notify and show URLs are built from the request's
                            // scheme, host and port plus the ShopFolder app setting. That setting
                            // must end with a separator for the page names to join correctly.
                            string show_url = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"];
                            string mykey = payment.UserID.Split('|')[0].ToString();
                            string privatekey = payment.PrivateKey;
                            string return_url = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx";

                            string notify_url = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx";

                            string encoding = "utf-8";
                            string method = "POST";
                            string receive_name = "0";
                            string logistics_payment = "BUYER_PAY";
                            string logistics_fee = "EXPRESS";
                            string paymethod = "0";
                            string og_postcode = "BUYER_PAY";
                            AliPayOnline alip = new AliPayOnline();
                            // AliPayOnline builds a signed gateway URL from these values. The page
                            // only wraps it as the action of an empty POST form named frmPay.
                            string sbHtml = alip.CreatUrl(GateWay, service, partner, _input_charset, out_trade_no, subject, body, payment_type, price, show_url, mykey, privatekey, return_url, encoding, notify_url, method, receive_name, logistics_payment, logistics_fee, paymethod, og_postcode, logistics_type);
                            ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + sbHtml + "></form>";

                            #endregion

                            break;
                        case 3:
                            #region  网银在线支付
                                                     
                            // Interfaces 3 and 6 use only the part of UserID before the first '|'
                            // as the merchant id.
                            string userID = payment.UserID.Split('|')[0].ToString();

                            DateTime dt = DateTime.Now;
                            string date_number = dt.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
                            string out_trade_no1 = dt.ToString("HHmmss", DateTimeFormatInfo.InvariantInfo);
                            // The gateway order id is an eight-digit date, a hyphen, the merchant
                            // id, a hyphen and a six-digit time. Two requests in the same second
                            // for the same merchant get the same id.
                            string service_order = date_number + "-" + userID + "-" + out_trade_no1;
                            // The callback page receives the local OrderID in its query string,
                            // which ties the gateway reply back to this order.
                            string successnotifyURL = Request.Url.GetLeftPart(UriPartial.Authority) + "/ChinaBankReceive.aspx?OrderID=" + order.OrderID.ToString();

                            // "{0:f}" formats with the current culture's default fixed-point
                            // digits, so the signed amount and the posted v_amount are the same
                            // string.
                            string orderPayTotalPrice = string.Format("{0:f}",order.TotalPrice - order.AdvancePayment);
                            string currency = "0";

                            // The signature source joins amount, currency code "0", gateway order
                            // id, merchant id, callback URL and private key, in that order. Its
                            // MD5 is uppercased. Changing any posted value, or the order of
                            // joining, breaks the match with v_md5info.
                            string sMd5Src = orderPayTotalPrice+ currency+ service_order+ userID+ successnotifyURL+ payment.PrivateKey;
                            string sMd5Dest = global::cn.com.chinabank.CBSecurity.MD5Util.getMD5(sMd5Src).ToUpper();

                            payUrl = "<form id=frmPay name=frmPay method=post action=https://pay3.chinabank.com.cn/PayGate>";
                            payUrl += "<input name=v_mid value='" + userID + "' type=hidden>";
                            payUrl += "<input name=v_oid value='" + service_order + "' type=hidden>";
                            payUrl += "<input name=v_amount value='" + orderPayTotalPrice + "' type=hidden>";
                            payUrl += "<input name=v_moneytype value='0' type=hidden>";
                            payUrl += "<input name=v_url value='" + successnotifyURL + "' type=hidden>";
                            // remark1 carries the member and order ids as plain text beside the
                            // signed fields; it is not part of the signature.
                            payUrl += "<input name=remark1 value='UserID:" + order.MemberID.ToString() + ",OrderID:" + order.OrderID.ToString() + "' type=hidden>";
                            payUrl += "<input name=v_md5info value='" + sMd5Dest + "' type=hidden>";
                            payUrl += "</form>";

                            ltrPayment.Text = payUrl;
                            #endregion
                            break;
                        case 4:
                            #region paypal
                            // This amount leaves out the shipping price, which is posted
                            // separately in the shipping field. For example, a total of 110 with
                            // advance 0 and ship price 10 gives amount 100.00 and shipping 10.00.
                            string paypalTotalPrice = string.Format("{0:f}",order.TotalPrice - order.AdvancePayment-order.ShipPrice);
                            payUrl = "<form id=frmPay name=frmPay action=https://www.paypal.com/cgi-bin/webscr method=POST>";
                            payUrl += "<input type=hidden name=cmd value=_xclick>";
                            payUrl += "<input type=hidden name=business value=" + payment.UserID.Split('|')[0].ToString() + ">";
                            // The currency code is whatever the hidden label holds. This branch
                            // takes no currency from the order itself.
                            payUrl += "<input type=hidden name=currency_code value=" + lbHidden.Text.Trim() + ">";
                            payUrl += "<input type=hidden name=item_name value=orderNo:" + order.OrderNo + ">";
                            payUrl += "<input type=hidden name=quantity value=1>";
                            payUrl += "<input type=hidden name=amount value=" + paypalTotalPrice + ">";
                            // The return URL adds the order id so the completion page can find the
                            // order; cancelling goes back to the site's default page.
                            payUrl += "<input type=hidden name=return value=" + Request.Url.GetLeftPart(UriPartial.Authority) + "/OrderComplete.aspx?orderID=" + order.OrderID + ">";
                            payUrl += "<input type=hidden name=cancel_return value=" + Request.Url.GetLeftPart(UriPartial.Authority) + "/default.aspx>";
                            // The buyer name and address are HTML-encoded because they sit inside
                            // single-quoted attribute values.
                            payUrl += "<input type=hidden name=first_name value='" + System.Web.HttpUtility.HtmlEncode(order.BuyerName) + "'>";
                            payUrl += "<input type=hidden name=address1 value='" + System.Web.HttpUtility.HtmlEncode(order.BuyerAddress) + "'>";
                            payUrl += "<input type=hidden name=shipping value=" + string.Format("{0:f}",order.ShipPrice) + ">";
                            payUrl += "</form>";

                            ltrPayment.Text = payUrl;


                            #endregion

                            break;
                        // Interface 6 signs and posts exactly like interface 3, including the same
                        // callback page. It differs only in the form action and two extra fields.
                        case 6:

                            #region  中国银行
                                                     
                            string userID1 = payment.UserID.Split('|')[0].ToString();

                            DateTime dt1 = DateTime.Now;
                            string date_number1 = dt1.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
                            string out_trade_no2 = dt1.ToString("HHmmss", DateTimeFormatInfo.InvariantInfo);
                            string service_order1 = date_number1 + "-" + userID1 + "-" + out_trade_no2;
                            string successnotifyURL1 = Request.Url.GetLeftPart(UriPartial.Authority) + "/ChinaBankReceive.aspx?OrderID=" + order.OrderID.ToString();

                            string orderPayTotalPrice1 = string.Format("{0:f}",order.TotalPrice - order.AdvancePayment);
                            string currency1 = "0";

                            string sMd5Src1 = orderPayTotalPrice1+ currency1+ service_order1+ userID1+ successnotifyURL1+ payment.PrivateKey;
                            string sMd5Dest1 = global::cn.com.chinabank.CBSecurity.MD5Util.getMD5(sMd5Src1).ToUpper();

                            payUrl = "<form id=frmPay name=frmPay method=post action=https://pay.chinabank.com.cn/select_bank>";
                            payUrl += "<input name=v_mid value='" + userID1 + "' type=hidden>";
                            payUrl += "<input name=v_oid value='" + service_order1 + "' type=hidden>";
                            payUrl += "<input name=v_amount value='" + orderPayTotalPrice1 + "' type=hidden>";
                            payUrl += "<input name=v_moneytype value='0' type=hidden>";
                            payUrl += "<input name=v_url value='" + successnotifyURL1 + "' type=hidden>";
                            payUrl += "<input name=remark1 value='UserID:" + order.MemberID.ToString() + ",OrderID:" + order.OrderID.ToString() + "' type=hidden>";
                            payUrl += "<input name=v_md5info value='" + sMd5Dest1 + "' type=hidden>";
                            // bankid and v_language are appended after the signed fields and are
                            // not part of the signature source.
                            payUrl += "<input name=bankid value='3D' type=hidden>";
                            payUrl += "<input name=v_language value='EN' type=hidden>";
                            payUrl += "</form>";

                            ltrPayment.Text = payUrl;

                            #endregion

                            break;
                        case 7:
                            #region  快钱支付

                            #region  快钱支付

                            // Interface 7 signs a query-style string of merchant_id, orderid,
                            // amount, merchant_url and merchant_key. Only the first four of these
                            // are posted; the key stays server-side.
                            string strMerchantId = payment.UserID.Split('|')[0].ToString();
                            string merchantKey = payment.PrivateKey;
                            string orderid = order.OrderNo;
                            string amm = string.Format("{0:f}",order.TotalPrice - order.AdvancePayment);
                            string currencymark = "1";
                            string paytype = "2";
                            string strNotifyUrl = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "BillReceive.aspx";
                            // The buyer name is URL-encoded as GB2312 bytes rather than UTF-8
                            // before being placed in pname.
                            string pm = System.Web.HttpUtility.UrlEncode(order.BuyerName, System.Text.Encoding.GetEncoding("GB2312"));
                            string cif = "";
                            string mp = "";
                            string pe = order.BuyerEmail;
                            string id = "";

                            string signSource = "merchant_id=" + strMerchantId +
                                    "&orderid=" + orderid + "&amount="
                                    + amm + "&merchant_url="
                                    + strNotifyUrl + "&merchant_key=" + merchantKey;
                            // HashPasswordForStoringInConfigFile with "MD5" returns the hex digest
                            // of the string's bytes. The uppercase result is posted as mac.
                            string md5Result = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(signSource, "MD5").ToUpper();

                            payUrl = "<form id=frmPay name=frmPay method=post action=https://www.99bill.com/webapp/receiveMerchantInfoAction.do>";
                            payUrl += "<input name=merchant_id value='" + strMerchantId + "' type=hidden>";
                            payUrl += "<input name=orderid value='" + orderid + "' type=hidden>";
                            payUrl += "<input name=amount value='" + amm + "' type=hidden>";
                            payUrl += "<input name=currency  value='" + currencymark + "' type=hidden>";
                            payUrl += "<input name=isSupportDES value='" + paytype + "' type=hidden>";
                            payUrl += "<input name=mac value='" + md5Result + "' type=hidden>";
                            payUrl += "<input name=merchant_url value='" + strNotifyUrl + "' type=hidden>";
                            payUrl += "<input name=pname value='" + pm + "' type=hidden>";
                            payUrl += "<input name=commodity_info value='" + cif + "' type=hidden>";
                            payUrl += "<input name=merchant_param value='" + mp + "' type=hidden>";
                            payUrl += "<input name=pemail value='" + pe + "' type=hidden>";
                            payUrl += "<input name=pid value='" + id + "' type=hidden>";
                            payUrl += "</form>";

                            ltrPayment.Text = payUrl;

                            #endregion

                            #endregion

                            break;
                        case 8:
                            #region  易宝支付

                            // Interface 8 passes merchant id, key, amount, currency "CNY", order
                            // number and a callback URL carrying the local OrderID to
                            // Buy.CreateForm. That helper returns the complete form markup, named
                            // by its last argument "frmPay".
                            string p1_MerId = payment.UserID.Split('|')[0].ToString(); ;
                            string keyValue = payment.PrivateKey;
                            string pd_FrpId = "";
                            string p3_Amt = string.Format("{0:f}",order.TotalPrice - order.AdvancePayment);
                            string p4_Cur = "CNY";
                            string p5_Pid = order.OrderNo;
                            string p8_Url = "";
                            string p9_SAF = "";
                            string pb_ServerNotifyUrl = Request.Url.GetLeftPart(UriPartial.Authority) + "/CallbackYeepay.aspx?OrderID=" + order.OrderID.ToString();
                            string p7_Ver = "0";
                            string pa_MP = "";
                            string html = Buy.CreateForm(p1_MerId, keyValue, "", p3_Amt, p4_Cur, p5_Pid, pd_FrpId, pa_MP, pb_ServerNotifyUrl, p9_SAF, "", "", "frmPay");

                            ltrPayment.Text = html;

                            #endregion


                            break;
                        case 9:

                            #region  支付大全


                            // Interface 9 signs merchant id, order number, amount and key joined
                            // with no separators, as lowercase MD5 hex. The bill date is also
                            // posted but is not signed.
                            string merchantId = payment.UserID.Split('|')[0].ToString();
                            string chk_value = payment.PrivateKey;
                            string strOrderNo = order.OrderNo;
                            string strAmount = string.Format("{0:F}", (order.TotalPrice - order.AdvancePayment));
                            string strNotifyUrl1 = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "OrderReturnBy.aspx";
                            string billDate = System.DateTime.Now.ToString("yyyyMMdd");

                            string para = merchantId + strOrderNo + strAmount + chk_value;

                            string chkValue = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(para, "MD5").ToLower();

                            payUrl = "<form id=frmPay name=frmPay action=http://express.ips.com.cn/pay/payment.asp  METHOD=POST> ";
                            payUrl += "<input name=Merchant  value='" + merchantId + "' type=hidden>";
                            payUrl += "<input name=BillNo  value='" + strOrderNo + "' type=hidden>";
                            payUrl += "<input name=Amount value='" + strAmount + "' type=hidden>";
                            payUrl += "<input name=Date value='" + billDate + "' type=hidden>";
                            payUrl += "<input name=Remark value='' type=hidden>";
                            payUrl += "<input name=BackUrl value='" + strNotifyUrl1 + "' type=hidden>";
                            payUrl += "<input name=Sign value='" + chkValue + "' type=hidden>";

                            // The bank choice radio table is added inside the form only while the
                            // order is unpaid, that is when PayStatus is zero or below. A paid
                            // order gets the hidden fields with no bank choice.
                            if (order.PayStatus <= 0)
                            {
                                payUrl += "<table width=450 border=1 bgColor=#bfe8f9 align=center cellpadding=0 cellspacing=0 bordercolor=#ff9966>";

                                payUrl += "<tr><td width=175 height=25 valign=bottom></td><td width=175 height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00018 checked> 中国工商银行 </span></td>";
                                payUrl += "<td width=175 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00021> 招商银行 </span></td></tr>";

                                payUrl += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00003> 中国建设银行 </span></td>";
                                payUrl += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00017> 中国农业银行 </span></td></tr>";

                                payUrl += "<tr><td width=125 height=25 valign=bottom></td><td height=25 valign=bottom><span class=fount style='color: #ff3333;'>  <input type=radio name=PayBank value=00013> 民生银行</span></td>";
                                payUrl += "<td valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00030> 光大银行</span></td></tr>";


                                payUrl += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00016> 兴业银行</span></td>";
                                payUrl += "<td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00111> 中国银行 </span></td></tr>";


                                payUrl += "<tr><td width=125 height=25 valign=bottom style='color: #ff3333;' bordercolor=#bfe8f9>所用支付银行</td><td height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00211> 交通银行</span></td>";
                                payUrl += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00311> 交通银行上海 </span></td></tr>";


                                payUrl += "<tr><td width=125 height=25 valign=bottom></td><td height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00411> 广东发展银行 </span></td>";
                                payUrl += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00023>深圳发展银行</span></td></tr>";




                                payUrl += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00032>浦东发展银行 </span></td>";
                                payUrl += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00511>中信实业银行 </span></td></tr>";


                                payUrl += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00611>广州商业银行 </span></td>";
                                payUrl += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00711>邮政储蓄</span></td></tr>";

                                payUrl += "<tr><td width=125 height=25 valign=bottom></td><td valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00811>华夏银行</span></td>";
                                payUrl += "<td width=100 height=25 valign=bottom style=color: #bfe8f9;>结束</td></tr> </table>";
                            }
                            // The form closes after the optional table, so the selected PayBank
                            // value is posted along with the hidden fields.
                            payUrl += "</form>";

                            ltrPayment.Text = payUrl;



                            #endregion
                            break;
                        case 10:
                            #region 财付通支付

                            // Interface 10 fills a Md5Pay object, and GetPayUrl produces the
                            // signed URL used as the form action.
                            tenpaymd5.Md5Pay m = new tenpaymd5.Md5Pay();

                            m.userID = payment.UserID.Split('|')[0].ToString();
                            m.Key = payment.PrivateKey;
                            m.Desc = "订单："+order.OrderNo+"的费用";
                            m.Date = System.DateTime.Now.ToString("yyyyMMdd");

                            // long.Parse requires OrderNo to be all digits within the long range.
                            // Otherwise it throws and no form is written.
                            m.Sp_billno = long.Parse(order.OrderNo);
                            // The fee is sent in the smallest currency unit. "100.50" becomes
                            // 100.5 × 100 = 10050, which is assigned to Total_fee.
                            string fileMoney=string.Format("{0:f}",order.TotalPrice - order.AdvancePayment);
                            double moneys= Convert.ToDouble(fileMoney) * 100;
                            long money =long.Parse(moneys.ToString());
                            m.Total_fee = money;
                            m.Attach = "订单："+order.OrderNo+"的费用";
                            m.ReturnURL = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "PayResult.aspx";

                            string url = "";
                            // When GetPayUrl returns false, ltrPayment keeps its previous text and
                            // no form is written.
                            if (!m.GetPayUrl(out url))
                            {
                            }
                            else ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + url + "></form>";


                            #endregion

                            break;
                        case 11:
                            #region 支付宝黄钻

                            string out_trade_no11 = order.OrderNo.ToString();
                            string GateWay11 = "https://www.alipay.com/cooperate/gateway.do?";
                            string service11 = "create_flower_direct_pay_by_user";
                            // Interface 11 reads UserID the same way as interface 2: the key
                            // before '|' and the partner after it.
                            string partner11 = payment.UserID.Split('|')[1].ToString();
                            string _input_charset11 = "MD5";
                            string subject11 = "订单："+order.OrderNo+"的费用";
                            string body11 = "订单："+order.OrderNo+"的费用";
                            string price11 = (order.TotalPrice - order.AdvancePayment).ToString("0.00");
                            string logistics_type11 = "1";
                            string show_url11 = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"];
                            string mykey11 = payment.UserID.Split('|')[0].ToString();
                            string privatekey11 = payment.PrivateKey;
                            string return_url11 = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx";
                            string notify_url11 = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx";


                            AliPayFlower alipFlower = new AliPayFlower();
                            // AliPayFlower takes fewer values than AliPayOnline: no payment type,
                            // encoding, method or logistics fields. It returns the URL that
                            // becomes the form action.
                            string sbHtmlFlower = alipFlower.CreatUrl(GateWay11, service11, partner11, _input_charset11, out_trade_no11, subject11, body11, logistics_type11, price11, show_url11, mykey11, privatekey11, return_url11, notify_url11);

                            ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + sbHtmlFlower + "></form>";

                            #endregion

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a product by its id, given as a string, and returns its product number. A
        /// non-numeric id throws a FormatException from int.Parse.
        /// </summary>
        public string GetProductNo(string id)
        {
            ProductDB productdb = new ProductDB();
            ProductDetails product = productdb.GetProductDetails(int.Parse(id));
            return product.ProductNo;
        }


        /// <summary>
        /// Returns true for exactly the interface ids that build an online payment form in
        /// Page_Load: 2, 3, 4, 6, 7, 8, 9, 10 and 11. Interface 1 and any other value return false.
        /// </summary>
        public bool Getbool(int i)
        {
            bool bl = false;
            switch (i)
            {
                case 2:
                    bl = true;
                    break;
                case 3:
                    bl = true;
                    break;
                case 4:
                    bl = true;
                    break;
                case 6:
                    bl = true;
                    break;
                case 7:
                    bl = true;
                    break;
                case 8:
                    bl = true;
                    break;
                case 9:
                    bl = true;
                    break;
                case 10:
                    bl = true;
                    break;
                case 11:
                    bl = true;
                    break;
            }
            return bl;

        }

        /// <summary>
        /// Returns the localized text for a resource key. Every label and message on this page goes
        /// through here.
        /// </summary>
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// Lists the options recorded for one order line, one per line followed by a break tag.
        /// Column 4 is the option name and column 5 its surcharge, which is added in brackets only
        /// when it is nonzero. An order line with no option rows returns an empty string.
        /// </summary>
        public string GetItemNames(string orderProductID)
        {
            string strNames = "";
            OrderDB orderdb = new OrderDB();
            System.Data.OleDb.OleDbDataReader dr = orderdb.GetOrderProductItems(int.Parse(orderProductID));
            // The blue font tag is opened only when there are rows, so an empty result adds no
            // markup.
            if (dr.HasRows)
            {
                strNames = "<font color=blue>";
                while (dr.Read())
                    strNames += dr.GetString(4) + (dr.GetDecimal(5) == 0 ? "" : "(" + GetResourceString("CheckOut_AddPay") + dr.GetDecimal(5).ToString() + " )") + "<br>";
            }
            // The reader is closed on both paths, but only when GetOrderProductItems and the reads
            // return without throwing.
            dr.Close();
            return strNames;
        }
        /// <summary>
        /// The name fields come straight from the loaded detail objects. What these lookups return
        /// for an unknown id depends on the data classes.
        /// </summary>
        public string GetMemberName(int memberID)
        {
            MemberDB memberdb = new MemberDB();
            MemberDetails md = memberdb.GetMemberDetails(memberID);
            return md.Name;
        }
        public string GetShippingName(int shippingID)
        {
            ShippingDB shippingdb = new ShippingDB();
            ShippingDetails sd = shippingdb.GetShippingDetails(shippingID);
            return sd.Name;
        }
        public string GetPaymentName(int paymentID)
        {
            PaymentDB paymentdb = new PaymentDB();
            PaymentDetails spd = paymentdb.GetPaymentDetails(paymentID);
            return spd.Name;
        }

        /// <summary>
        /// Only the exact string "1" maps to Yes. Any other value, null included, maps to No.
        /// </summary>
        public string GetIsDiscount(string isDiscount)
        {
            if (isDiscount == "1")
                return GetResourceString("Yes"); ;
            return GetResourceString("No");
        }


        //实际付款金额
        public string GetPay()
        {
            // This is the same amount the payment forms charge, except the interface 4 form, which
            // also subtracts the ship price. For example, a total of 88 with advance 8 returns
            // "80.00" under a culture with two default decimals.
            decimal p = order.TotalPrice - order.AdvancePayment;
            return string.Format("{0:f}",p);
        }


        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent attaches Page_Load to the Load event. It must run during Init,
        /// before Load fires, or Page_Load would never be called.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
