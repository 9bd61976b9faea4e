/*
 * Shows a signed-in member the checkout result for one order and prepares the matching online
 * payment. Page_Load runs only on the first request: it checks that the order in the query string
 * belongs to the current member, binds the order's items and builds a bracketed status text. It
 * then chooses a payment interface by number and writes a hidden payment form, redirect script or
 * button into the page's literals. The public fields and helper methods are read by the page
 * markup while it renders. A click on the PayPal cart button posts back to SubmitBtn_Click, which
 * loads the order again and fills the button's cart item, customer data and return addresses.
 */
using System;
using System.Text;
using System.Configuration;
using System.Data.OleDb;
using System.Web.Security;
using cn.com.chinabank.CBSecurity;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// Code-behind page; its public fields and helper methods are there for data-binding
	/// expressions in the markup.
	/// </summary>
	public class CheckoutSucc : System.Web.UI.Page
	{
    /// <summary>
    /// Starts as an empty instance so that markup reading order fields still has an object when
    /// Page_Load returns early, before any order is loaded.
    /// </summary>
    public Utility.OrderDetails order = new Utility.OrderDetails();
    /// <summary>
    /// Filled from the system configuration on the first request only; on a postback it keeps its
    /// default values.
    /// </summary>
    public Utility.ConfigDetails config = new Utility.ConfigDetails();
    /// <summary>
    /// Holds four bracketed flags, or a single cancelled flag; stays empty when the page stops
    /// early.
    /// </summary>
    public string orderStatus = "";
    /// <summary>
    /// Set to "none" only for interface 1; other interfaces leave it empty.
    /// </summary>
    public string payOnline = "";
    Utility.PaymentDB paymentDB = new Utility.PaymentDB();
    /// <summary>
    /// Filled from the order's PaymentType before the switch; its InterfaceID picks the case, and
    /// its UserID and PrivateKey supply the merchant account and signing key.
    /// </summary>
    public Utility.PaymentDetails payment = new Utility.PaymentDetails(); 

    protected System.Web.UI.WebControls.Repeater rptOrderItems;
    protected System.Web.UI.WebControls.Literal ltrPayment;
    protected System.Web.UI.WebControls.Literal ltrPayment1;
    protected PayPal.Web.Controls.UploadCompleteCartButton UploadCompleteCartButton1;
    protected System.Web.UI.WebControls.Label lbHidden;
    /// <summary>
    /// Becomes true only when case 12 gets a payment URL; read through IsMd5Pay_med.
    /// </summary>
    private bool isMd5PayMed = false;
    /// <summary>
    /// Wired to Load in InitializeComponent; does all its work on the first request and nothing on
    /// postbacks, which go to SubmitBtn_Click instead.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e)
    {
      if (!IsPostBack)
      {
        Utility.ConfigDB configDB = new Utility.ConfigDB();
        config = configDB.GetSystemConfig();

        // A visitor who is not signed in gets a message and a close-window script, and the page
        // stops before any order is read.
        if (WebUtils.CurrentUser == null)
        {
          Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPleaseSignInFirst")));
          Response.Write(WebUtils.CloseWindow());
          return;
        }

        // Without an OrderID the page renders with the default, empty order and no payment form.
        if (Request.QueryString["OrderID"] == null) return;

        Utility.OrderDB orderDB = new Utility.OrderDB();
        // int.Parse throws FormatException when OrderID is not a whole number, so a bad query
        // string fails the request instead of being skipped.
        int orderID = int.Parse(Request.QueryString["OrderID"]);
        order = orderDB.GetOrderDetails(orderID);
        // Stops a member from viewing another member's order by changing OrderID in the query
        // string.
        if (order.MemberID != WebUtils.CurrentUser.MemberID)
        {
          Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPleaseSignInFirst")));
          Response.Write(WebUtils.CloseWindow());
          return;
        }
				
        // The repeater reads every row during DataBind, so the reader can be closed right after
        // binding.
        OleDbDataReader myReader = orderDB.GetOrderItems(orderID);
        rptOrderItems.DataSource = myReader;
        rptOrderItems.DataBind();	
        myReader.Close();

        // Each of the four lines adds one bracketed flag, so a confirmed and paid but unshipped,
        // unfinished order reads as confirmed, paid, not shipped, not finished, in that order.
        orderStatus += order.IsConfirmed ? "[" + GetResourceString("OrderConfirmed") + "]" : "[" + GetResourceString("OrderNotConfirmed") + "]";
        orderStatus += order.PayStatus>0 ? "[" + GetResourceString("OrderPayed") + "]" : "[" + GetResourceString("OrderNotPayed") + "]";
        orderStatus += order.ShippingStatus>0 ? "[" + GetResourceString("OrderShipped") + "]" : "[" + GetResourceString("OrderNotShipped") + "]";
        orderStatus += order.IsFinished ? "[" + GetResourceString("OrderFinished") + "]" : "[" + GetResourceString("OrderNotFinished") + "]";	
        // Replaces the whole text rather than appending, so a cancelled order shows only the
        // cancelled flag.
        if (order.IsCancelled) orderStatus = "[" + GetResourceString("OrderCancelled") + "]";

        string strPayString = "";
        payment = paymentDB.GetPaymentDetails(order.PaymentType);
        // Each case that pays online builds the gateway request from the amount still owed,
        // TotalPrice minus AdvancePayment; for example 120.50 minus 20.00 gives "100.50".
        switch(payment.InterfaceID)
        {
          case 1 :
          {
            // Interface 1 is no online payment, so no form is written.
            payOnline = "none";
            break;
          }
          //支付宝
         case 2 :
         {
             string lb_out_trade_no = order.OrderNo.ToString();
             string lb_url = "https://www.alipay.com/cooperate/gateway.do?";
             string lb_service = "trade_create_by_buyer";               //接口名称 create_direct_pay_by_user trade_create_by_buyer
             // UserID holds two values joined by '|': index 0 is the seller email and index 1 the
             // partner ID. Without a '|' this index throws IndexOutOfRangeException.
             string lb_partner = payment.UserID.Split('|')[1].ToString();              //合作伙伴ID string:16
             string lb_sign_type = "MD5"; 
             string lb_subjiect = "订单：" + order.OrderNo + "的费用";
             string lb_body = "订单：" + order.OrderNo + "的费用";
             string lb_quantity="1";
             // Formatted with two decimals, as in "100.50", which is the price the signed URL
             // carries.
             string lb_price = (order.TotalPrice - order.AdvancePayment).ToString("0.00");
             string lb_payment_type = "1";
             // ShopFolder is joined straight to the page names below, so it must be empty or end
             // with "/" for the return and notify URLs to point at real pages.
             string lb_show_url = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"];
             string lb_seller_email = payment.UserID.Split('|')[0].ToString();           //卖家email string:30
             string lb_key = payment.PrivateKey;
             string lb_return_url = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx";
             string lb_notify_url = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx";
             string lb_input_charset="utf-8";        //字符集
             string lb_req_method = "POST";
             string lb_logistics_fee = "0";
             string lb_logistics_type = "EXPRESS";
             string lb_logistics_payment = "BUYER_PAY";
             string lb_discount="0";
             string lb_paymethod="BUYER_PAY";
             Utility.AliPayOnline aliPayOnline = new Utility.AliPayOnline();
             // The helper gets every parameter plus the key and returns the full gateway URL,
             // which becomes the action of an empty form.
             string lb_url_all = aliPayOnline.CreatUrl(lb_url, lb_service, lb_partner, lb_sign_type, lb_out_trade_no, lb_subjiect, lb_body, lb_quantity, lb_price, lb_show_url, lb_seller_email, lb_key, lb_return_url, lb_input_charset, lb_notify_url, lb_req_method, lb_logistics_fee, lb_logistics_payment, lb_logistics_type, lb_discount, lb_paymethod, lb_payment_type);
           
             // The form has no fields; all data travels in the action URL's query string.
             ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + lb_url_all + "></form>";
           	
              
              break;
          }
          case 3:
          {
            // Only the first '|' part is used here, so a UserID without '|' still works for this
            // case.
            string strMrchantAccount = payment.UserID.Split('|')[0].ToString();
            DateTime dtNow = System.DateTime.Now;
            string datetime1 = dtNow.ToString("yyyyMMdd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            string datetime2 = dtNow.ToString("HHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            // The request id has the form yyyyMMdd-account-HHmmss, from the server clock in the
            // invariant culture, so two requests in the same second for one merchant get the same
            // id.
            string strRequestString = datetime1 + "-" + strMrchantAccount + "-" + datetime2;

            string strReturnUrl = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "ChinaBankReceive.aspx?OrderID=" + order.OrderID.ToString();
						// "{0:f}" gives two decimals in the current culture, and this same string
						// is both signed and posted as v_amount, so the two always match.
						string Order_Amt = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);
						
						string Order_no = "0";
						// The signature input is amount, "0", request id, merchant account, return
						// URL and private key joined with no separators, in this order; changing
						// any posted value or the order breaks the gateway's check.
						string plaintext = Order_Amt + Order_no + strRequestString + strMrchantAccount + strReturnUrl + payment.PrivateKey;
						// The MD5 hex digest is uppercased before it is posted as v_md5info.
						string ShaStr = MD5Util.getMD5(plaintext).ToUpper();
            strPayString = "<form id=frmPay name=frmPay method=post action=https://pay3.chinabank.com.cn/PayGate>";

            
            strPayString += "<input name=v_mid value='" + strMrchantAccount + "' type=hidden>";
            strPayString += "<input name=v_oid value='" + strRequestString + "' type=hidden>";
            strPayString += "<input name=v_amount value='" + Order_Amt + "' type=hidden>";
            strPayString += "<input name=v_moneytype value='0' type=hidden>";
            strPayString += "<input name=v_url value='" + strReturnUrl + "' type=hidden>";
            // remark1 carries the member and order ids so the return page can find the order even
            // though v_oid is built from the time rather than the order.
            strPayString += "<input name=remark1 value='UserID:" + order.MemberID.ToString() + ",OrderID:" + order.OrderID.ToString() + "' type=hidden>";
            strPayString += "<input name=v_md5info value='" + ShaStr + "' type=hidden>";
            strPayString += "</form>";
            ltrPayment.Text = strPayString;
          	
						
						break;
          }

          case 4:
          {
            //Paypal
						string orderMoney = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment - order.ShipPrice);
            strPayString = "<form id=frmPay name=frmPay action=https://www.paypal.com/cgi-bin/webscr method=POST>";
            strPayString += "<input type=hidden name=cmd value=_xclick>";
						strPayString += "<input type=hidden name=business value=" + payment.UserID.Split('|')[0].ToString() + ">";
						// The currency code comes from the hidden label's text as set in the
						// markup, since Page_Load never sets it.
						strPayString += "<input type=hidden name=currency_code value=" + lbHidden.Text.Trim() + ">";
						strPayString += "<input type=hidden name=item_name value=orderNo:" + order.OrderNo + ">";
						strPayString += "<input type=hidden name=quantity value=1>";
						strPayString += "<input type=hidden name=amount value=" + orderMoney + ">";
						strPayString += "<input type=hidden name=return value=" + Request.Url.GetLeftPart(UriPartial.Authority) + "/" + "OrderComplete.aspx?orderID=" + order.OrderID + ">";
						strPayString += "<input type=hidden name=cancel_return value=" + Request.Url.GetLeftPart(UriPartial.Authority) + "/" + "default.aspx>";
						// Buyer name and address are HTML-encoded because they are placed inside
						// quoted attribute values.
						strPayString += "<input type=hidden name=first_name value='" + System.Web.HttpUtility.HtmlEncode(order.BuyerName) + "'>";
						strPayString += "<input type=hidden name=address1 value='" + System.Web.HttpUtility.HtmlEncode(order.BuyerAddress) + "'>";
						strPayString += "<input type=hidden name=shipping value=" + string.Format("{0:f}", order.ShipPrice) + ">";
						strPayString += "</form>";
            ltrPayment.Text = strPayString;
          	break;
          }
					// Builds the same signed form as case 3, with two extra fields, bankid and
					// v_language, added after the signature; neither is part of the signed text.
					case 6:
					{
						//ChinaBank International Debit Card Pay

						string Order_Amt = string.Format("{0:f}",order.TotalPrice - order.AdvancePayment);
					  string strMrchantAccount = payment.UserID.Split('|')[0].ToString();
						DateTime dtNow = System.DateTime.Now;
						string datetime1 = dtNow.ToString("yyyyMMdd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
						string datetime2 = dtNow.ToString("HHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
						string strRequestString = datetime1 + "-" + strMrchantAccount + "-" + datetime2;
						string strReturnUrl = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "ChinaBankReceive.aspx?OrderID=" + order.OrderID.ToString();
						
						string Order_no = "0";
						// Same signature order as case 3: amount, "0", request id, account, return
						// URL, key.
						string plaintext = Order_Amt + Order_no + strRequestString + strMrchantAccount + strReturnUrl + payment.PrivateKey;
						string ShaStr = MD5Util.getMD5(plaintext).ToUpper();
						strPayString = "<form id=frmPay name=frmPay method=post action=https://pay3.chinabank.com.cn/PayGate>";
						strPayString += "<input name=v_mid value='" + strMrchantAccount + "' type=hidden>";
						strPayString += "<input name=v_oid value='" + strRequestString + "' type=hidden>";
						strPayString += "<input name=v_amount value='" + Order_Amt + "' type=hidden>";
						strPayString += "<input name=v_moneytype value='0' type=hidden>";
						strPayString += "<input name=v_url value='" + strReturnUrl + "' type=hidden>";
						strPayString += "<input name=remark1 value='UserID:" + order.MemberID.ToString() + ",OrderID:" + order.OrderID.ToString() + "' type=hidden>";
						strPayString += "<input name=v_md5info value='" + ShaStr + "' type=hidden>";
						strPayString += "<input name=bankid value='3D' type=hidden>";
						strPayString += "<input name=v_language value='EN' type=hidden>";
						strPayString += "</form>";
            ltrPayment.Text = strPayString;
          	break;
					}
					// Posts a form signed with an uppercased MD5 over the merchant id, order
					// number, amount, return URL and merchant key.
					case 7:
					{
						//Bill Pay
						string bilMrchantAccount = payment.UserID.Split('|')[0].ToString();
						string merchant_key = payment.PrivateKey;
						string orderid = order.OrderNo;
						string amount = string.Format("{0:f}",order.TotalPrice - order.AdvancePayment);
						string currency = "1";
						string isSupportDES="2";
						string merchant_url = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "BillReceive.aspx";
						// The buyer name is URL-encoded with the GB2312 encoding rather than UTF-8
						// before it goes into the form.
						string pname=System.Web.HttpUtility.UrlEncode(order.BuyerName,System.Text.Encoding.GetEncoding("GB2312"));
						string commodity_info="";
						string merchant_param="";
						string pemail=order.BuyerEmail;
						string pid="";
						// The signed text is written as name=value pairs joined by '&', in this
						// fixed order; merchant_key is only part of the hashed text and is not
						// posted.
						string mac_document="merchant_id="+bilMrchantAccount+"&orderid="+orderid+"&amount="+amount+"&merchant_url="+merchant_url+"&merchant_key="+merchant_key;
						// HashPasswordForStoringInConfigFile with "MD5" returns the digest as hex;
						// ToUpper keeps it in upper case.
						String mac=System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(mac_document, "MD5").ToUpper();
						
						strPayString = "<form id=frmPay name=frmPay method=post action=https://www.99bill.com/webapp/receiveMerchantInfoAction.do>";
						strPayString += "<input name=merchant_id value='" + bilMrchantAccount + "' type=hidden>";
						strPayString += "<input name=orderid value='" + orderid + "' type=hidden>";
						strPayString += "<input name=amount value='" + amount + "' type=hidden>";
						strPayString += "<input name=currency  value='" + currency + "' type=hidden>";
						strPayString += "<input name=isSupportDES value='" + isSupportDES + "' type=hidden>";
						strPayString += "<input name=mac value='" + mac + "' type=hidden>";
						strPayString += "<input name=merchant_url value='" + merchant_url + "' type=hidden>";
						strPayString += "<input name=pname value='"+pname+"' type=hidden>";
						strPayString += "<input name=commodity_info value='"+commodity_info+"' type=hidden>";
						strPayString += "<input name=merchant_param value='"+merchant_param+"' type=hidden>";
						strPayString += "<input name=pemail value='"+pemail+"' type=hidden>";
						strPayString += "<input name=pid value='"+pid+"' type=hidden>";
						strPayString += "</form>";
            ltrPayment.Text = strPayString;
						break;
					}
					// Passes the merchant id, key, amount, currency and order number to a helper
					// that returns the whole form markup, with form name frmPay as its last
					// argument.
					case 8:
					{
						//Yeepay						
						string p1_MerId=payment.UserID.Split('|')[0].ToString();
						string keyValue=payment.PrivateKey;
						string	p2_Order = "";
						// Empty strings here leave those optional fields unset in the helper call.
						string p3_Amt =string.Format("{0:f}",order.TotalPrice - order.AdvancePayment);
						string p4_Cur = "CNY";
						string p5_OrderNo = order.OrderNo;
						string pd_FrpId = "";
						string pa_MP = "";
						// The callback URL is built from the host only, without the ShopFolder
						// setting.
						string p8_Url = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + "CallbackYeepay.aspx?OrderID=" + order.OrderID.ToString();
						string	p9_SAF = "0";
						string	pm_Period = "";
						string	pr_NeedResponse = com.yeepay.Buy.CreateForm(p1_MerId,keyValue,p2_Order,p3_Amt,p4_Cur,p5_OrderNo,pd_FrpId,pa_MP,p8_Url,p9_SAF,pm_Period,"","frmPay");
						ltrPayment.Text =  pr_NeedResponse;
					
						break;
					}
					// Posts a signed form and lets the buyer pick a bank from a radio group named
					// PayBank, which is submitted with the form.
					case 9:
					{  
						//ips
						string p1_MerId= payment.UserID.Split('|')[0].ToString();
						string keyValue= payment.PrivateKey;
						string billNo = order.OrderNo;
						string amount = string.Format("{0:f}",order.TotalPrice - order.AdvancePayment);
						string backUrl = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "OrderReturnBy.aspx";
					
						// Date uses the current culture's calendar and digits, unlike the
						// invariant culture used in cases 3 and 6.
						string strDate = System.DateTime.Now.ToString("yyyyMMdd");
						string Remark="";
						// The signature covers merchant, bill number, amount, the empty remark and
						// the key, joined in this order; Date and BackUrl are posted but not
						// signed.
						string plaintext = p1_MerId + billNo + amount + Remark + keyValue;
						// This gateway takes the MD5 digest in lower case, unlike cases 3, 6 and
						// 7.
						string ShaStr= FormsAuthentication.HashPasswordForStoringInConfigFile(plaintext,"MD5").ToLower();
						
						strPayString = "<form id=frmPay name=frmPay action=http://express.ips.com.cn/pay/payment.asp  METHOD=POST> ";	
						strPayString +=  "<input name=Merchant  value='"+p1_MerId+"' type=hidden>";
						strPayString += "<input name=BillNo  value='"+billNo+"' type=hidden>";
						strPayString += "<input name=Amount value='"+amount+"' type=hidden>";
						strPayString += "<input name=Date value='"+strDate+"' type=hidden>";
						strPayString += "<input name=Remark value='"+Remark+"' type=hidden>";
						strPayString += "<input name=BackUrl value='"+backUrl+"' type=hidden>";
						strPayString += "<input name=Sign value='"+ShaStr+"' type=hidden>";

                        // The table sits inside the form so that the selected PayBank value is
                        // posted; the first option is checked, so a value is always sent.
                        strPayString += "<table width=450 border=1 bgColor=#bfe8f9 align=center cellpadding=0 cellspacing=0 bordercolor=#ff9966>";
    strPayString += "<tr><td width=175 height=25 valign=bottom></td><td width=175 height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00018 checked> 中国工商银行 </span></td>";
        strPayString += "<td width=175 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00021> 招商银行 </span></td></tr>";
    strPayString += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00003> 中国建设银行 </span></td>";
        strPayString += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00017> 中国农业银行 </span></td></tr>";
    strPayString += "<tr><td width=125 height=25 valign=bottom></td><td height=25 valign=bottom><span class=fount style='color: #ff3333;'>  <input type=radio name=PayBank value=00013> 民生银行</span></td>";
        strPayString += "<td valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00030> 光大银行</span></td></tr>";
    strPayString += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00016> 兴业银行</span></td>";
        strPayString += "<td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00111> 中国银行 </span></td></tr>";
    strPayString += "<tr><td width=125 height=25 valign=bottom style='color: #ff3333;' bordercolor=#bfe8f9>所用支付银行</td><td height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00211> 交通银行</span></td>";
        strPayString += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00311> 交通银行上海 </span></td></tr>";
    strPayString += "<tr><td width=125 height=25 valign=bottom></td><td height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00411> 广东发展银行 </span></td>";
        strPayString += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00023>深圳发展银行</span></td></tr>";
    strPayString += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00032>浦东发展银行 </span></td>";
        strPayString += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00511>中信实业银行 </span></td></tr>";
    strPayString += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00611>广州商业银行 </span></td>";
        strPayString += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00711>邮政储蓄</span></td></tr>";
    strPayString += "<tr><td width=125 height=25 valign=bottom></td><td valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00811>华夏银行</span></td>";
        strPayString += "<td width=100 height=25 valign=bottom style=color: #bfe8f9;>结束</td></tr> </table>";
      
						strPayString += "</form>";
            ltrPayment.Text = strPayString;
            break;
					}
					//Tenpay
					case 10:
					{
             // Fills the payment object's fields, asks it for a signed URL and only writes the
             // form when that call succeeds.
             tenpaymd5.Md5Pay md5pay = new tenpaymd5.Md5Pay();
             md5pay.userID = payment.UserID.Split('|')[0].ToString();
             md5pay.Key = payment.PrivateKey;
             md5pay.Desc = "订单：" + order.OrderNo + "的费用";
             md5pay.Date =System.DateTime.Now.ToString("yyyyMMdd");
             // long.Parse requires the order number to be all digits; any other order number
             // throws FormatException here.
             md5pay.Sp_billno = long.Parse(order.OrderNo);
             string strTotalPrice=string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);
             // The fee is sent in the smallest currency unit: "100.50" becomes 10050.0, whose text
             // "10050" is then parsed into the long fee.
             double dblTotalPrice = Convert.ToDouble(strTotalPrice) * 100;
          
             long totalFee = long.Parse(dblTotalPrice.ToString()); 
             md5pay.Total_fee = totalFee;
             md5pay.Attach = "订单：" + order.OrderNo + "的费用"; 
             md5pay.ReturnURL =Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "PayResult.aspx";
             string sPayURL = "";
             // When GetPayUrl returns false, ltrPayment stays empty and the page shows no payment
             // form.
             if (md5pay.GetPayUrl(out sPayURL))
             {
               ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + sPayURL + "></form>";
             }
                         			
            break;
					}
          //AliPayFlower
          case 11:
          {
            // Uses the same '|' split and URL pattern as case 2, with a different service name and
            // helper and fewer parameters.
            string lf_out_trade_no = order.OrderNo.ToString();
            string lf_url = "https://www.alipay.com/cooperate/gateway.do?";
            string lf_service = "create_flower_direct_pay_by_user";               //接口名称 create_direct_pay_by_user trade_create_by_buyer
            // As in case 2, a UserID without a '|' makes this index throw.
            string lf_partner = payment.UserID.Split('|')[1].ToString();              //合作伙伴ID string:16
            string lf_sign_type = "MD5";
            string lf_subjiect = "订单：" + order.OrderNo + "的费用";
            string lf_body = "订单：" + order.OrderNo + "的费用";
            string lf_quantity = "1";
            string lf_price = (order.TotalPrice - order.AdvancePayment).ToString("0.00");
            string lf_show_url = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"];
            string lf_seller_email = payment.UserID.Split('|')[0].ToString();           //卖家email string:30
            string lf_key = payment.PrivateKey;
            string lf_return_url = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx";
            string lf_notify_url = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx";
            Utility.AliPayFlower aliPayFlower = new Utility.AliPayFlower();
            string lf_url_all = aliPayFlower.CreatUrl(lf_url, lf_service, lf_partner, lf_sign_type, lf_out_trade_no, lf_subjiect, lf_body, lf_quantity, lf_price, lf_show_url, lf_seller_email, lf_key, lf_return_url, lf_notify_url);
            ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + lf_url_all + "></form>";
            break;
          }
          //tenpay med
          case 12:
          {
              // Unlike the other cases, this one writes no form: on success it writes a script
              // with a redirect function and a button that calls it.
              tenpaymd5_med.Md5Pay_med md5pay = new tenpaymd5_med.Md5Pay_med();
              string strTotalPrice_med = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);
              double dblTotalPrice_med = Convert.ToDouble(strTotalPrice_med) * 100;
              // As in case 10 the amount becomes the smallest unit, but it is parsed as int;
              // "100.50" gives 10050, used below as item price, trade price and total fee.
              int totalFee_med = int.Parse(dblTotalPrice_med.ToString());
              md5pay.Attach = "test111";
              md5pay.Chnid = "CHANNEL_ID_PLACEHOLDER";
              md5pay.Cmdno = 12;
              md5pay.Encode_type = 1;
              md5pay.Mch_desc = "";
              md5pay.Mch_name = "订单:" + order.OrderNo + "的费用";
              md5pay.Mch_price = totalFee_med;
              md5pay.Mch_type = 1;
              md5pay.Need_buyerinfo = 2;
              md5pay.Seller = payment.UserID.Split('|')[0].ToString();
              // Shipping name comes from a separate lookup of the order's shipping type.
              md5pay.Transport_desc = GetShippingName(order.ShippingType);
              md5pay.Version = "2";
              md5pay.Total_fee = totalFee_med;
              md5pay.Trade_price=totalFee_med;
              md5pay.Transport_fee = 0;
              md5pay.Mch_vno = "1122334455";
              md5pay.Key = payment.PrivateKey;
              md5pay.mch_Returl = Request.Url.GetLeftPart(UriPartial.Authority) + "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "PayResult.aspx";
             
              string sPayURL_med = "";
              // The script is built in pieces; it is only completed and written when a URL comes
              // back.
              string js_window = "<script language='javascript'>";
              js_window += "function tiao() {";
              js_window += "window.location.href='";
              // On failure nothing is written and isMd5PayMed stays false, so markup checking
              // IsMd5Pay_med can show something else.
              if (md5pay.GetPayUrl(out sPayURL_med))
              {
                isMd5PayMed = true;
                // The button goes into ltrPayment1, not ltrPayment, and its onclick calls tiao()
                // from the script below.
                ltrPayment1.Text = "<input type='button'style='BORDER-RIGHT: #000000 1px solid; BORDER-TOP: #000000 1px solid; BORDER-LEFT: #000000 1px solid; WIDTH: 69px; BORDER-BOTTOM: #000000 1px solid; HEIGHT: 22px' value='在线支付' onclick='tiao()'/>"; 
                js_window += sPayURL_med;
                js_window += "';}";
                js_window += "</script>";
                // Response.Write during Load puts the script before the page's own markup in the
                // response.
                this.Response.Write(js_window);
              }
              break;
          }
        }
      }
    }

    /// <summary>
    /// Lets the markup ask whether case 12 produced a payment URL on this request; false on
    /// postbacks and for every other interface.
    /// </summary>
    public bool IsMd5Pay_med()
    {
        return isMd5PayMed;
    }

    /// <summary>
    /// All user-facing texts on the page go through this lookup by resource key.
    /// </summary>
    public string GetResourceString(string str)
    {
      return WebUtils.GetString(str);
    }

    /// <summary>
    /// Returns an empty string when the ordered product has no option rows; otherwise a blue font
    /// tag followed by one line per option.
    /// </summary>
    public string GetItemNames(string orderProductID)
    {
      string itemNames = "";
      Utility.OrderDB orderDB = new Utility.OrderDB();
      OleDbDataReader myReader = orderDB.GetOrderProductItems(int.Parse(orderProductID));
      if (myReader.HasRows)
      {
        itemNames = "<font color=blue>";
        while(myReader.Read())
        {
          // Column 4 is the option name and column 5 its surcharge; a surcharge of 0 adds nothing,
          // anything else adds the localized add-pay text and the amount in parentheses.
          itemNames += myReader.GetString(4) + (myReader.GetDecimal(5) == 0 ? "" : "(" + GetResourceString("CheckOut_AddPay") + myReader.GetDecimal(5).ToString() + " )") + "<br>";
        }
      }
      // Closed in both branches, including when there are no rows.
      myReader.Close();
      return itemNames;
    }

    /// <summary>
    /// Called once per bound row, so each call runs its own product lookup; int.Parse throws on a
    /// non-numeric id.
    /// </summary>
    public string GetProductNo(string productID)
    {
      Utility.ProductDB productDB = new Utility.ProductDB();
      Utility.ProductDetails product = productDB.GetProductDetails(int.Parse(productID));
      return product.ProductNo;
    }

    /// <summary>
    /// Returns the Name of the member record loaded for the given id.
    /// </summary>
    public string GetMemberName(int memberID)
    {
      Utility.MemberDB memberDB = new Utility.MemberDB();
      return memberDB.GetMemberDetails(memberID).Name;
    }

    /// <summary>
    /// Also used by case 12 to describe the shipping method to the gateway.
    /// </summary>
    public string GetShippingName(int shippingID)
    {
      Utility.ShippingDB shippingDB = new Utility.ShippingDB();
      return shippingDB.GetShippingDetails(shippingID).Name;
    }

    public string GetPaymentName(int paymentID)
    {
      Utility.PaymentDB paymentDB = new Utility.PaymentDB();
      return paymentDB.GetPaymentDetails(paymentID).Name;
    }

    /// <summary>
    /// Only the exact string "1" counts as yes; anything else, including null or "true", gives the
    /// "No" text.
    /// </summary>
    public string GetIsDiscount(string isDiscount)
    {
      if (isDiscount == "1")
        return GetResourceString("Yes");
      else
        return GetResourceString("No");
    }

    /// <summary>
    /// Same two-decimal amount owed as the payment cases use; 120.50 minus 20.00 gives "100.50".
    /// </summary>
    public string GetPay()
    {
		return string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);
    }

 

    /// <summary>
    /// Runs on the postback from the PayPal cart button; Page_Load skips its body on postbacks, so
    /// the order is loaded and checked again here.
    /// </summary>
    private void SubmitBtn_Click(object sender, System.EventArgs e)
    {
      Utility.OrderDB orderDB = new Utility.OrderDB();
      int orderID = int.Parse(Request.QueryString["OrderID"]);
      order = orderDB.GetOrderDetails(orderID);
      // A null CurrentUser is tested first, so the MemberID comparison never runs without a
      // signed-in member.
      if (WebUtils.CurrentUser == null || order.MemberID != WebUtils.CurrentUser.MemberID)
      {
        Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPleaseSignInFirst")));
        Response.Write(WebUtils.CloseWindow());
        return;
      }

      PayPal.Web.Controls.CartItem CartItem_Obj = new PayPal.Web.Controls.CartItem();
      CartItem_Obj.ItemName = "OrderNo:" + order.OrderNo;
      CartItem_Obj.Option1FieldName = "Member:" + WebUtils.CurrentUser.Name;
      CartItem_Obj.Quantity = 1; 
      // GetPay's text is parsed back into a float, so the same culture is used for formatting and
      // parsing.
      CartItem_Obj.Amount = float.Parse(GetPay());
      // Only one cart item is added: the whole amount owed as quantity 1, labeled with the order
      // number and member name.
      UploadCompleteCartButton1.CartItems.Add(CartItem_Obj);

      UploadCompleteCartButton1.CustomerInfo = GetCustomerInfo();
      // The order id travels in Custom so that it can be read back after payment.
      UploadCompleteCartButton1.Custom = order.OrderID.ToString(); 

      // SERVER_NAME gives the host name only, so the return and cancel addresses are built without
      // a scheme.
      UploadCompleteCartButton1.ReturnUrl = Request.ServerVariables["SERVER_NAME"].ToString() + "/" + "OrderComplete.aspx?orderID=" + order.OrderID;
      UploadCompleteCartButton1.CancelPurchaseUrl = Request.ServerVariables["SERVER_NAME"].ToString() + "/" + "Default.aspx";
      
    }

    /// <summary>
    /// Fills the constructor by position: name, address, postal code and phone take slots 1, 3, 7
    /// and 8, and every other slot gets an empty string.
    /// </summary>
    private PayPal.Web.Controls.CustomerInfo GetCustomerInfo()
    {
      //构建客户信息对象
      return new PayPal.Web.Controls.CustomerInfo(
        order.BuyerName, 
        "", 
        order.BuyerAddress, 
        "", 
        "", 
        "", 
        order.BuyerPostalcode, 
        order.BuyerPhone, 
        "", 
        "",
        "",
        "",
        "");
    }

    /// <summary>
    /// Returns the sign of the default currency from the currency table.
    /// </summary>
    public string GetCurrency()
    {
      Utility.CurrencyDB currencyDB = new Utility.CurrencyDB();
      return currencyDB.GetDefaultCurrencySign();
    }

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent runs before base.OnInit so that the Load and Click handlers are
		/// attached before those events fire.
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
      this.UploadCompleteCartButton1.Click += new System.EventHandler(this.SubmitBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
