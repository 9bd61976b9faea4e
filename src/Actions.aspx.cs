/*
 * Runs one side-effecting operation per request, chosen by the action query-string value. The
 * operations are switching the session currency, removing cart items or emptying the cart,
 * counting a product hit, saving a favorite for the logged-in member, mailing an error report, or
 * composing and mailing an order summary. The cart ID is fetched before the switch on every
 * request, including actions that never use it. Several branches finish with a redirect, either
 * server-side through Response.Redirect or as script text from WebUtils.Redirect, while
 * ProductHits and SendErrorEmail write nothing. The order email is built as HTML in one
 * StringBuilder, and GetItemNames adds each line's option list.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Text;

namespace MeltaRo.WebUI
{
    public class Actions : System.Web.UI.Page
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
            ShoppingCartDB cart = new ShoppingCartDB();
            string CartID = cart.GetShoppingCartId();

            string action = Request.QueryString["action"];
            // The action key must be present for Trim to run. A value that matches no case does
            // nothing and returns an empty response.
            switch(action.Trim())
            {
                case "Currency":
                    if (Request.QueryString["curr"] != null)
                    {
                        CurrencyDB currency = new CurrencyDB();
                        int currencyID = currency.GetCurrencyIDByCode(Request.QueryString["curr"].ToString());
                        // The currency ID is kept in session as a string, and the user is then
                        // sent back to the referring page. Without curr, this case does nothing.
                        Session["Currency"] = currencyID.ToString();
                        Response.Redirect(Request.UrlReferrer.AbsoluteUri);
                    }
                    break;
                case "DeleteCartItem":
                    // RemoveItem receives the cart ID, the pid parsed as an integer, and the items
                    // value passed through as raw text.
                    cart.RemoveItem(CartID,int.Parse(Request.QueryString["pid"]),Request.QueryString["items"]);
                    Response.Redirect("ShoppingCart.aspx");
                    break;
                case "EmptyCart":
                    cart.ClearCart(CartID);
                    Response.Redirect("ShoppingCart.aspx");
                    break;
                case "ProductHits":
                    ProductDB product = new ProductDB();
                    // Adds 1 to the hit count for productID. Nothing is written back, so the
                    // caller gets an empty body.
                    product.UpdateProductHits(int.Parse(Request.QueryString["productID"]),1);
                    break;
                case "Favorite":
                    // A visitor who is not logged in only gets the login prompt. Both paths fall
                    // through to the ReturnUrl redirect at the end of this case.
                    if(WebUtils.CurrentUser == null)
                        Response.Write(WebUtils.ShowMsg(GetResourceString("PleaseLogin")));
                    else
                    {
                        FavoriteDB fav = new FavoriteDB();
                        // A count of zero means this member has not saved the product yet, which
                        // keeps one favorite row per member and product.
                        if(fav.GetCount(WebUtils.CurrentUser.MemberID,int.Parse(Request.QueryString["ProductID"]))==0)
                        {

                            fav.AddFavorite(WebUtils.CurrentUser.MemberID,int.Parse(Request.QueryString["ProductID"]),System.DateTime.Now);
                            Response.Write(WebUtils.ShowMsg(GetResourceString("FavouriteSucc")));
                        }
                        else 
                            Response.Write(WebUtils.ShowMsg(GetResourceString("HadFavourite")));
                    }
                    // Runs after every outcome above, so the message script is always followed by
                    // navigation to ReturnUrl.
                    Response.Write(WebUtils.Redirect(Request.QueryString["ReturnUrl"]));
                    break;
                case "SendErrorEmail":
                    // The HTML body combines the client IP and current time with the
                    // caller-supplied Page, ErrorMessage, ErrorTargetSite and ErrorBody values.
                    // Any exception while building or sending it is discarded, so the request
                    // still completes.
                    try 
                    {
                        string Body = "访问者IP："+Request.ServerVariables["REMOTE_ADDR"]+"<br>";
                        Body += "出错时间："+System.DateTime.Now.ToString()+"<br>";
                        Body += "出错页面："+Request.QueryString["Page"]+"<br>";
                        Body += "错误信息："+Request.QueryString["ErrorMessage"]+"<br>";
                        Body += "出错关键："+Request.QueryString["ErrorTargetSite"]+"<br><br>";
                        Body += "详细信息："+"<br>"+Request.QueryString["ErrorBody"]+"<br>";
                        WebUtils.SendErrorEMail(Body);
                    }
                    catch{}
                    break;
                case "SendOrderEmail":
                    int OrderID = int.Parse(Request.QueryString["OrderID"]);

                    OrderDB order = new OrderDB();
                    //获取订单信息
                    OrderDetails details = order.GetOrderDetails(OrderID);
                    // When the OrderByMember setting is "1", the email is sent only if the
                    // logged-in member owns the order. Any other caller leaves the case without
                    // output.
                    if (System.Configuration.ConfigurationSettings.AppSettings["OrderByMember"] == "1" && (WebUtils.CurrentUser == null || details.MemberID != WebUtils.CurrentUser.MemberID))
                        break;
                    ConfigDB sysDB = new ConfigDB();
                    ConfigDetails sysConfig = sysDB.GetSystemConfig();

                    StringBuilder sb = new StringBuilder();
                    // The text starts with the site name, then the account and order number, then
                    // opens an HTML table with five header cells.
                    sb.Append("           "+sysConfig.SiteName);
                    sb.Append("           <br>\r\n"+GetResourceString("OrderEmail_Account")+WebUtils.CurrentUser.Name+"<br>\r\n"+GetResourceString("OrderEmail_OrderNo")+order.GetOrderNo(OrderID)+"<br>\r\n========================================<br>\r\n<table>\r\n<tr>\r\n<td>"+GetResourceString("OrderEmail_Sort")+" </td>\r\n<td>"+GetResourceString("OrderEmail_ProductName")+"     </td>\r\n<td>"+GetResourceString("OrderEmail_Quantity")+"     </td>\r\n<td>"+GetResourceString("OrderEmail_UnitPrice")+"     </td>\r\n<td>"+GetResourceString("OrderEmail_SumPrice")+"</td>\r\n</tr>\r\n");
                    int sum = 0;
                    int index = 0;
                    OleDbDataReader dr = order.GetOrderItems(OrderID);
                    // index numbers the rows from 1, so an order with two lines gets sort numbers
                    // 1 and 2.
                    for(;dr.Read();index++)
                    {
                        // Prices use the {0:f} format with two decimals, so a UnitPrice of 12.5
                        // prints as 12.50. The product-name cell also carries the option list from
                        // GetItemNames.
                        sb.Append("<tr><td valign=top>"+(index+1)+"</td><td valign=top>"+dr["ProductName"].ToString()+GetItemNames(dr["OrderProductID"].ToString())+"</td><td align=center valign=top>"+dr["Quantity"].ToString()+"</td><td valign=top>"+String.Format("{0:f}",decimal.Parse(dr["UnitPrice"].ToString()))+"</td><td valign=top>"+String.Format("{0:f}",decimal.Parse(dr["SubPrice"].ToString()))+"</td></tr>\r\n");
                        sum += int.Parse(dr["Quantity"].ToString());
                    }
                    dr.Close();
                    sb.Append("</table>----------------------------------------<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_ProductTotalPrice")+String.Format("{0:f}",details.ProductPrice)+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_CustomItemPrice")+String.Format("{0:f}",details.CustomItemPrice)+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_ShipPrice")+String.Format("{0:f}",details.ShipPrice)+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_TotalPrice")+String.Format("{0:f}",details.TotalPrice)+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_AdvancePayment")+String.Format("{0:f}",details.AdvancePayment)+"<br>\r\n");
                    sb.Append("<br>----------------------------------------<br>\r\n");
                    // The amount due is TotalPrice minus AdvancePayment, so 120 and 20 print
                    // 100.00. The same value fills the [Pay] placeholder in the template.
                    sb.Append(GetResourceString("OrderEmail_Pay")+String.Format("{0:f}",(details.TotalPrice-details.AdvancePayment))+"<br>\r\n");
                    sb.Append("----------------------------------------<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_BuyerName")+details.BuyerName+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_BuyerAccount")+WebUtils.CurrentUser.Name+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_Phone")+details.BuyerPhone+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_Email")+details.BuyerEmail+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_BuyerAddress")+details.BuyerAddress+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_Postalcode")+details.BuyerPostalcode+"<br>\r\n");
                    sb.Append("----------------------------------------<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_ReceiverName")+details.ReceiverName+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_Phone")+details.ReceiverPhone+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_Email")+details.ReceiverEmail+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_ReceiverAddress")+details.ReceiverAddress+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_Postalcode")+details.ReceiverPostalcode+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_ShippingTime")+details.ShipTime+"<br>\r\n");
                    sb.Append("----------------------------------------<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_OrderTime")+details.OrderTime.ToString("yyyy-MM-dd HH:mm")+"<br>\r\n");
                    sb.Append(GetResourceString("OrderEmail_Remark")+details.Remark+"<br>\r\n");


                    //发送email给订单用户和商店
                    EmailDB emailDB = new EmailDB();
                    // Email template 3 supplies the body. Its [OrderNumber], [Pay] and [Order]
                    // placeholders are replaced with the order number, the amount due and the HTML
                    // built above.
                    EmailDetails emailConfig = emailDB.GetEmailDetails(3);
                    try
                    {
                        // One copy goes to the address in the BEmail query value and one to the
                        // shop address from config. Each send has its own empty catch, so a
                        // failure on the first does not stop the second.
                        WebUtils.SendEMail(Request.QueryString["BEmail"],GetResourceString("OrderInfo"),emailConfig.Centent.Replace("[OrderNumber]",details.OrderNo).Replace("[Pay]",String.Format("{0:f}",(details.TotalPrice-details.AdvancePayment))).Replace("[Order]",sb.ToString()));
                    }
                    catch{}
                    try
                    {
                        WebUtils.SendEMail(sysConfig.Email,GetResourceString("OrderInfo"),emailConfig.Centent.Replace("[OrderNumber]",details.OrderNo).Replace("[Pay]",String.Format("{0:f}",(details.TotalPrice-details.AdvancePayment))).Replace("[Order]",sb.ToString()));
                    }
                    catch{}
                    break;

            }

            

        }

        /// <summary>
        /// Returns an HTML fragment listing the option items of one order line, or an empty string
        /// when the line has none. Column 4 holds the item name and column 5 its extra price. A
        /// nonzero extra adds the MoreAdd text and the amount in parentheses plus a line break,
        /// while a zero extra adds nothing, not even the break. The reader is closed in both cases.
        /// </summary>
        public string GetItemNames(string orderProductID)
        {
            string Items = "";
            OrderDB order = new OrderDB();

            OleDbDataReader dr;

            dr = order.GetOrderProductItems(int.Parse(orderProductID));
            if(dr.HasRows)
            {
                Items = "<br><font color=blue>";
                while(dr.Read())
                {
                    Items += dr.GetString(4) + (dr.GetDecimal(5)!=0 ? "("+GetResourceString("MoreAdd")+" "+dr.GetDecimal(5).ToString()+" )<br>":"");
                }
                Items += "</font>";
            }
            dr.Close();
            return Items;
        }


        /// <summary>
        /// 取得资源字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns>资源字符串</returns>
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent runs before base.OnInit, so Page_Load is already attached when the
        /// page lifecycle raises Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
    }
}
