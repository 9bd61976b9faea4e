/*
 * Takes a quick checkout: recipient details, optional separate billing details, a shipping area, a
 * shipping method and a payment method, and records them as a new order. On the first request
 * Page_Load fills the top-level areas, which feed the sub-areas, which feed the shipping methods,
 * each labelled with a price computed from the cart and the chosen area; payment methods are
 * filled separately. Changing an area on postback rebinds the lists below it, and the save button
 * validates the input, builds the address strings and calls AddOrder.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Discuz.Config;
    using Discuz.Forum;
    using Discuz.Common;
    using Discuz.Entity;
    using MeltaRo.Utility;

    public class QuickCheckout : System.Web.UI.Page
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
        protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
        protected System.Web.UI.WebControls.TextBox txtRAddress;
        protected System.Web.UI.WebControls.TextBox txtRName;
        protected System.Web.UI.WebControls.TextBox txtREmail;
        protected System.Web.UI.WebControls.TextBox txtRPhone;
        protected System.Web.UI.WebControls.TextBox txtRPostalcode;
        protected System.Web.UI.WebControls.CheckBox cbxSame;
        protected System.Web.UI.WebControls.TextBox txtBAddress;
        protected System.Web.UI.WebControls.TextBox txtBName;
        protected System.Web.UI.WebControls.TextBox txtBEmail;
        protected System.Web.UI.WebControls.TextBox txtBPhone;
        protected System.Web.UI.WebControls.TextBox txtBPostalcode;
        protected System.Web.UI.WebControls.RadioButtonList rblShipping;
        protected System.Web.UI.WebControls.RadioButtonList rblPayment;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.Button btnSave;

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB conf = new ConfigDB();
            config = conf.GetSystemConfig();
            if(!this.IsPostBack)
            {
                this.btnSave.Attributes.Add("onclick","javascript:PleaseWait('pleaseWaitButtonDiv_PleaseWaitButton1', 'pleaseWaitButtonDiv2_PleaseWaitButton1', '订单处理中,请稍等...');");
                this.cbxSame.Attributes.Add("onClick","BuyerSame()");
                ShippingAreaDB area = new ShippingAreaDB();
                // Each reader row gives the area ID in column 0 and its display name in column 1,
                // which become the item's value and text.
                OleDbDataReader dr = area.GetTopShippingAreas();
                this.ddlTopAreas.Items.Clear();
                while(dr.Read())
                {
                    ListItem li = new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
                    this.ddlTopAreas.Items.Add(li);
                }
                dr.Close();
                // Must follow the top-area fill, since BindShippingArea reads the selected top
                // area; with no top areas SelectedItem is null and the call throws.
                BindShippingArea();
                BindPayment();
            }
        }
        
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        
        public string GetFrameCss(string cssMember,string defaultCss)
        {
            return (cssMember.Trim()=="")? defaultCss:cssMember;
        }

        public string GetTitlePic(string picMember,string title)
        {
            string titlePic="";
            if(picMember.Trim()!="")
                titlePic = "<img src=" + picMember + " border=0 alt="+title+">";
            else
                titlePic = "<span class=tt>" + title + "</span>";
            return titlePic;
        }


        #region Shipping
        private void BindShippingArea()
        {
            ShippingAreaDB area = new ShippingAreaDB();
            // On the first request no item has been picked, so the dropdown's first item is used.
            int topAreaID = int.Parse(this.ddlTopAreas.SelectedItem.Value);
            OleDbDataReader dr = area.GetSubAreas(topAreaID);
            this.ddlSubAreas.Items.Clear();
            while(dr.Read())
            {
                ListItem li = new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
                this.ddlSubAreas.Items.Add(li);
            }
            dr.Close();
            // Shipping prices depend on the sub-area selection, so the shipping list is rebuilt
            // after the sub-areas.
            this.BindShippings();
        }
        
        private void BindPayment()
        {
            PaymentDB payment = new PaymentDB();
            this.rblPayment.Items.Clear();
            OleDbDataReader dr = payment.GetPublicPayments();
            while(dr.Read())
            {
                // The label shows column 1, then column 6 on a second indented line; the value is
                // the payment ID.
                ListItem li = new ListItem(dr.GetString(1)+"<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+dr.GetString(6),dr.GetInt32(0).ToString());
                this.rblPayment.Items.Add(li);
            }
            dr.Close();
        }

        private void BindShippings()
        {
            ShippingDB ship = new ShippingDB();
            this.rblShipping.Items.Clear();
            OleDbDataReader dr = ship.GetShippings();
            while(dr.Read())
            {
                // Each shipping row calls GetShippingPrice, so every label carries the price for
                // the current cart and area; the value is the shipping ID.
                ListItem li = new ListItem(dr.GetString(1)+"[配送价格：￥<b>"+GetShippingPrice(dr.GetInt32(0))+"</b>]<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+dr.GetString(3),dr.GetInt32(0).ToString());
                this.rblShipping.Items.Add(li);
            }
            dr.Close();
        }

        public string GetShippingPrice(int shippingID)
        {
            ShoppingCartDB cart = new ShoppingCartDB();                  
            string cartId = cart.GetShoppingCartId();
            // The sub-area wins when the top area has any: with sub-area 12 selected under top
            // area 10 the ID is 12, and with no sub-areas it is 10.
            int divisionID = (ddlSubAreas.Items.Count>0) ? int.Parse(this.ddlSubAreas.SelectedValue): int.Parse(this.ddlTopAreas.SelectedValue);
            ShippingPriceDB spdb = new ShippingPriceDB();
            string spe = spdb.GetShippingPriceExpression(divisionID,shippingID);
            // The price expression stored for this division and shipping method is evaluated
            // against the cart's total weight, total price and total quantity, and the result is
            // returned as text.
            return spdb.CountExpression(cart.GetTotalWeight(cartId),cart.GetTotalPrice(cartId),cart.GetTotalQuantity(cartId),spe);
        }

        #endregion
        #region Web 窗体设计器生成的代码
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
            this.ddlTopAreas.SelectedIndexChanged += new System.EventHandler(this.ddlTopAreas_SelectedIndexChanged);
            this.ddlSubAreas.SelectedIndexChanged += new System.EventHandler(this.ddlSubAreas_SelectedIndexChanged);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
        
        private void ddlTopAreas_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A new top area changes the sub-areas and so the shipping prices; a new sub-area only
            // needs the shipping list rebuilt.
            this.BindShippingArea();
        }

        private void ddlSubAreas_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.BindShippings();            
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // Orders go through only while ShopStop is true; when it is false ShopStopWords is
            // shown and nothing is saved.
            if (!this.config.ShopStop)
            {
                Response.Write(WebUtils.ShowMsg(this.config.ShopStopWords));
                return;
            }
            // Checks run in order and stop at the first failure with a message; only an exactly
            // empty field fails, and the postal code is not required.
            if (this.txtRAddress.Text=="")
            {
                Response.Write(WebUtils.ShowMsg("收货地点必填"));
                return;
            }
            if (this.txtRName.Text=="")
            {
                Response.Write(WebUtils.ShowMsg("收货人姓名必填"));
                return;
            }
            if (this.txtREmail.Text=="")
            {
                Response.Write(WebUtils.ShowMsg("收货人Email必填"));
                return;
            }            
            if(this.txtRPhone.Text=="")
            {
                Response.Write(WebUtils.ShowMsg("收货人电话必填"));
                return;
            }            
            if(this.rblShipping.SelectedIndex<0)
            {
                Response.Write(WebUtils.ShowMsg("请选择配送方式"));
                return;
            }
            if(this.rblPayment.SelectedIndex<0)
            {
                Response.Write(WebUtils.ShowMsg("请选择支付方式"));
                return;
            }
            string stmp = (this.ddlSubAreas.Items.Count>0) ? this.ddlSubAreas.SelectedItem.Text+"," : "";
            // With top area A, sub-area B and address X the region is A,B,X; without sub-areas it
            // is A,X.
            string Rregion = this.ddlTopAreas.SelectedItem.Text+","+stmp+this.txtRAddress.Text.Trim();
            string Rname = this.txtRName.Text.Trim();
            string Remail = this.txtREmail.Text.Trim();
            string Rphone = this.txtRPhone.Text.Trim();
            string Rpostalcode = this.txtRPostalcode.Text.Trim();
            // Billing defaults to the recipient values and is read from the billing boxes only
            // when cbxSame is unchecked; that billing address has no area prefix.
            string billingaddress = Rregion;
            string billingname = Rname;
            string billingemail = Remail;
            string billingphone = Rphone;
            string billingpostalcode = Rpostalcode;

            if (!this.cbxSame.Checked)
            {
                billingaddress = this.txtBAddress.Text.Trim();
                billingname = this.txtBName.Text.Trim();
                billingemail = this.txtBEmail.Text.Trim();
                billingphone = this.txtBPhone.Text.Trim();
                billingpostalcode = this.txtBPostalcode.Text.Trim();
            }
            // Uses the same rule as GetShippingPrice: the sub-area ID when sub-areas exist, else
            // the top area ID.
            int divisionId = int.Parse(this.ddlTopAreas.SelectedValue.Trim());
            if (ddlSubAreas.Items.Count!=0)
                divisionId = int.Parse(this.ddlSubAreas.SelectedValue.Trim());

            int shippingId = int.Parse(this.rblShipping.SelectedValue);
            // The fee is recomputed on the server from the current selections; decimal.Parse
            // throws if the expression result is not a number.
            decimal shippingFee = decimal.Parse(this.GetShippingPrice(shippingId));
            int paymentId = int.Parse(this.rblPayment.SelectedValue);
            // Encoding happens before the line-break swap, so the inserted br tags stay as markup
            // while the user's own text is escaped.
            string remark = HttpUtility.HtmlEncode(txtRemark.Text.Trim()).Replace("\r\n","<br/>");
            decimal weight = 0;
            int quantity=0;            
            int score=0;
            
            ShippingAreaDB topArea = new ShippingAreaDB();

            // The area code is taken from the top-level area even when a sub-area is chosen.
            string shippingAreaCode = topArea.GetShippingAreaDetails(int.Parse(this.ddlTopAreas.SelectedValue.Trim())).Code;

            // 添加订单
            OrderDB order = new OrderDB();
            int orderId = order.AddOrder(0, "0",DateTime.Now,DateTime.Now.ToString(),billingname,billingphone,billingemail,billingaddress,billingpostalcode,Rname,Rphone,Remail,Rregion,Rpostalcode,remark,0,0,0,"0",0,0,paymentId,shippingId,score,weight,quantity,false,"",false,false,0,0,false,0,shippingAreaCode);

            // A success message is written into the response; the page is not redirected.
            Response.Write(WebUtils.ShowMsg("下单已成功！"));
        }
    }
}
