/*
 * Checkout page that makes the visitor log in, fills the buyer and receiver boxes from the
 * member's last saved address, and binds the cart, the top and sub shipping areas, the shipping
 * methods priced for the chosen area, and the payment methods. Area binding always runs in the
 * order top list, then sub list, then shipping list, because each shipping price is computed from
 * whichever area is selected at that moment. On submit, btnSave_Click checks the form and the
 * delivery window and recomputes shipping and totals from the cart. It then stores the order
 * through OrderDB, can draw down the member's advance payment, tries to queue a text message, and
 * redirects to CheckoutSucc.aspx.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Text;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;
	using LorriRen.Message;

	/// <summary>
	/// Checkout 的摘要说明。
	/// </summary>
	public class Checkout : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
		protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
		protected System.Web.UI.WebControls.Button btnSave;
		/// <summary>
		/// Used only after an order is stored, to read a message count and to queue the order
		/// message.
		/// </summary>
		Message messageServer = new Message();

		public ConfigDetails config = new ConfigDetails();     //系统设置
		public TemplateSettings settings = new TemplateSettings();
		/// <summary>
		/// Replaced with WebUtils.CurrentUser on every request in Page_Load; btnSave_Click reads
		/// its AdvancePayment balance, which works because ASP.NET runs Load before click handlers.
		/// </summary>
		public MemberDetails member = new MemberDetails();
		protected CheckBox cbxSame;
		protected TextBox txtRAddress;
		protected TextBox txtRName;
		protected TextBox txtREmail;
		protected TextBox txtRPhone;
		protected TextBox txtRPostalcode;
        protected TextBox txtBAddress;
        protected TextBox txtBName;
        protected TextBox txtBEmail;
        protected TextBox txtBPhone;
        protected TextBox txtBPostalcode;
        protected Repeater rptShoppingCart;
        protected RadioButtonList rblShipping;
        protected RadioButtonList rblPayment;
        protected TextBox txtRemark;
        protected CheckBox cbPayment;
        private MemberDB memberDB = new MemberDB();
        protected TextBox txt_Date;
        protected HtmlTable TABLE1;
        protected DropDownList ddlHours1;
        protected HtmlTable TABLE2;
        protected DropDownList ddlHours;
        /// <summary>
        /// Any exception thrown during loading, not only a missing user, ends in the same redirect
        /// to the login page with Checkout.aspx as the return URL.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (WebUtils.CurrentUser == null)
                {
                    Response.Redirect("Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Checkout.aspx");
                    return;
                }
                member = WebUtils.CurrentUser;
                // The config is reloaded on postbacks too, because each request gets a new page
                // instance and btnSave_Click needs ShopStop, MarkUnit and PhoneMessage.
                ConfigDB conDB = new ConfigDB();
                config = conDB.GetSystemConfig();
                if (!Page.IsPostBack)
                {
                    btnSave.Text = this.GetResourceString("Submit");
                    btnSave.Attributes.Add("onclick", "javascript:PleaseWait('pleaseWaitButtonDiv_PleaseWaitButton1', 'pleaseWaitButtonDiv2_PleaseWaitButton1', 'Ordering...');");
                    cbxSame.Text = this.GetResourceString("ReceiverSameAsBuyer");
                    // The month and day are not zero-padded; the same text is later combined with
                    // an hour item and parsed with DateTime.Parse.
                    txt_Date.Text = DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day;
                    string[] sett;
                    // Only the fifth '|'-separated field is read: if it is empty, the date table
                    // is hidden; if it is "0", the hour table is hidden, otherwise it is shown.
                    // With fewer than five fields the index throws and the catch hides the date
                    // table, leaving the hour table as the markup set it.
                    sett = config.Settings.Split('|');
                    try
                    {
                        if (sett[4].ToString() == "")
                            TABLE1.Visible = false;
                        if (sett[4].ToString() == "0")
                            TABLE2.Visible = false;
                        else
                            TABLE2.Visible = true;
                    }
                    catch 
                    {
                        TABLE1.Visible = false;
                    }
                    cbxSame.Attributes.Add("onClick", "BuyerSame()");
                    BindShoppingCart();
                    string oldAddress = "";
                    string[] oldAddressArray;
                    // Splitting an empty string yields one element, so index 0 is valid below even
                    // when no saved address is loaded.
                    oldAddressArray = oldAddress.Split(',');
                    //绑定买家信息
                    if (WebUtils.CurrentUser.Name != "anonymous")
                    {
                        MemberLastAddress myMemberLastAddress;
                        myMemberLastAddress = memberDB.GetMemberLastAddress(WebUtils.CurrentUser.MemberID);
                        txtBName.Text = myMemberLastAddress.BuyerName;
                        txtBEmail.Text = myMemberLastAddress.BuyerEmail;
                        txtBPhone.Text = myMemberLastAddress.BuyerPhone;
                        txtBPostalcode.Text = myMemberLastAddress.BuyerPostalcode;
                        txtBAddress.Text = myMemberLastAddress.BuyerAddress;
                        txtRName.Text = myMemberLastAddress.ReceiverName;
                        txtREmail.Text = myMemberLastAddress.ReceiverEmail;
                        txtRPhone.Text = myMemberLastAddress.ReceiverPhone;
                        txtRPostalcode.Text = myMemberLastAddress.ReceiverPostalcode;
                        //切分收货地址
                        string temp = myMemberLastAddress.ReceiverAddress;
                        // Receiver addresses are stored as "top,sub,detail" (see receivedAddress
                        // in btnSave_Click), so the first two parts preselect the area lists.
                        oldAddressArray = temp.Split(',');
                        try
                        {
                            // Strips the two area names and their commas to leave only the detail
                            // part, e.g. "AB,CDE,12 Road" removes 2 + 3 + 2 = 7 characters and
                            // leaves "12 Road". With fewer than two commas the index throws and
                            // the box is simply left empty.
                            txtRAddress.Text = myMemberLastAddress.ReceiverAddress.Remove(0, (oldAddressArray[0].ToString().Length + oldAddressArray[1].ToString().Length + 2));
                        }
                        catch
                        {
                        }
                    }
                    ShippingAreaDB myShippingArea = new ShippingAreaDB();
                    System.Data.OleDb.OleDbDataReader areasReader = myShippingArea.GetTopShippingAreas();
                    ddlTopAreas.Items.Clear();
                    while (areasReader.Read())
                    {
                        ListItem myItem = new ListItem(areasReader.GetString(1), areasReader.GetInt32(0).ToString());
                        ddlTopAreas.Items.Add(myItem);
                        // An item is preselected only when its trimmed name equals the saved top
                        // area name exactly.
                        if (areasReader.GetString(1).Trim() == oldAddressArray[0])
                            myItem.Selected = true;
                    }
                    areasReader.Close();
                    // The sub list must be bound after the top list has its selection, since it
                    // loads children of the selected top area and then rebinds the shipping
                    // prices.
                    BindShippingArea(oldAddressArray.Length > 1 ? oldAddressArray[1] : "");
                    BindPayment();
                }
            }
            catch
            {
                Response.Redirect("Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Checkout.aspx");
            }
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent wires the handlers before base.OnInit so they are in place when the
		/// Load event and postback events fire.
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
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.ddlTopAreas.SelectedIndexChanged += new System.EventHandler(this.ddlTopAreas_SelectedIndexChanged);
			this.ddlSubAreas.SelectedIndexChanged += new System.EventHandler(this.ddlSubAreas_SelectedIndexChanged);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // When config.ShopStop is false the order is refused with the configured ShopStopWords
            // message and nothing is stored.
            if (!config.ShopStop)
            {
                Response.Write(WebUtils.ShowMsg(config.ShopStopWords));
                return;
            }
            // Receiver address, name, email and phone are required and share one alert; the postal
            // code and all buyer fields may be blank.
            if (txtRAddress.Text == "")
            {
                Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert1")));
                return;
            }
            if (txtRName.Text == "")
            {
                Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert1")));
                return;
            }
            if (txtREmail.Text == "")
            {
                Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert1")));
                return;
            }
            if (txtRPhone.Text == "")
            {
                Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert1")));
                return;
            }
            // Delivery text rules: date table hidden gives "", only the date table shown gives the
            // date alone, both shown gives the date plus a from/to hour range. If only the hour
            // table is shown, the hours are still checked but the stored text stays "".
            string date = "";
            if (!TABLE1.Visible)
                date = "";
            if (TABLE1.Visible && !TABLE2.Visible)
            {
                date = txt_Date.Text.ToString();
            }
            if (TABLE2.Visible)
            {
                try
                {
                    // An hour value of "24" is rejected in either list before any parsing.
                    if (ddlHours.SelectedValue == "24" || ddlHours1.SelectedValue == "24")
                    {
                        Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert7")));
                        return;
                    }
                    // The start hour on the chosen date must not be earlier than the current time.
                    if (DateTime.Parse(txt_Date.Text.Trim() + " " + ddlHours.SelectedItem.Text) < DateTime.Now)
                    {
                        Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert6")));
                        return;
                    }
                    // The window must be at least one hour, e.g. start 9:00 and end 9:30 is
                    // refused because 9:00 + 1h = 10:00 is later than 9:30, while an end of 10:00
                    // passes.
                    if (DateTime.Parse(txt_Date.Text.Trim() + " " + ddlHours.SelectedItem.Text).AddHours(1) > DateTime.Parse(txt_Date.Text.Trim() + " " + ddlHours1.SelectedItem.Text))
                    {
                        Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert6")));
                        return;
                    }
                    if (TABLE1.Visible && TABLE2.Visible)
                    {
                        date = txt_Date.Text.Trim() + "," + this.GetResourceString("CheckOut_From") + ddlHours.SelectedItem.Text + this.GetResourceString("CheckOut_To") + ddlHours1.SelectedItem.Text;
                    }
                }
                catch
                {
                    // A date that DateTime.Parse cannot read, or an empty hour list, lands here
                    // and shows the generic missing-fields alert.
                    Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert1")));
                    return;
                }
            }
            ShoppingCartDB scDB = new ShoppingCartDB();
            string cartID = scDB.GetShoppingCartId();
            // An empty cart only shows an alert; no order is created and the page is not
            // redirected.
            if (scDB.GetItemCount(cartID) == 0)
                Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert5")));
            else
            {
                if (rblShipping.SelectedIndex < 0)
                {
                    Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert2")));
                    return;
                }
                else
                {
                    if (rblPayment.SelectedIndex < 0)
                    {
                        Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert3")));
                        return;
                    }
                }

                string mySubArea = "";
                // The sub area is included with its trailing comma only when the top area has
                // children, giving "top,sub,detail" or "top,detail"; Page_Load splits on these
                // commas when it refills the form.
                if (ddlSubAreas.Items.Count > 0)
                    mySubArea = ddlSubAreas.SelectedItem.Text + ",";
                string receivedAddress = ddlTopAreas.SelectedItem.Text + "," + mySubArea + txtRAddress.Text.Trim();
                string receivedName = txtRName.Text.Trim();
                string receivedMail = txtREmail.Text.Trim();
                string receivedPhone = txtRPhone.Text.Trim();
                string receivedPostalcode = txtRPostalcode.Text.Trim();

                string buyedAddress = receivedAddress;
                string buyedName = receivedName;
                string buyedMail = receivedMail;
                string buyedPhone = receivedPhone;
                string buyedPostalcode = receivedPostalcode;

                // Buyer values default to the receiver values and are taken from the buyer boxes
                // only when "same as buyer" is unchecked.
                if (cbxSame.Checked == false)
                {
                    buyedAddress = txtBAddress.Text.Trim();
                    buyedName = txtBName.Text.Trim();
                    buyedMail = txtBEmail.Text.Trim();
                    buyedPhone = txtBPhone.Text.Trim();
                    buyedPostalcode = txtBPostalcode.Text.Trim();
                }

                // A selected sub area takes precedence over the top area, the same rule
                // GetShippingPrice uses.
                int arearID = int.Parse(ddlTopAreas.SelectedValue.Trim());
                if (ddlSubAreas.Items.Count != 0)
                    arearID = int.Parse(ddlSubAreas.SelectedValue.Trim());
                int shippingID = int.Parse(rblShipping.SelectedValue);
                // The price is recomputed on the server for the current area and cart rather than
                // taken from the displayed list text.
                decimal shippingPrice = decimal.Parse(GetShippingPrice(shippingID));
                int paymentID = int.Parse(rblPayment.SelectedValue);
                string remark = txtRemark.Text.Trim();
                decimal orderTotal, orderCustom, orderDiscount;
                ShoppingCartDB myShoppingCart = new ShoppingCartDB();
                string cartId = myShoppingCart.GetShoppingCartId();

                orderCustom = this.GetCustomItemTotal();
                orderDiscount = this.GetDiscountTotal();

                // orderTotal is shipping plus the discounted goods total plus custom items, e.g.
                // 10 + 90 + 5 = 105.
                orderTotal = shippingPrice + orderDiscount + orderCustom;


                decimal advancePayment = 0;	//预付款
                // The advance payment is capped at the order total: with a balance of 200 and a
                // total of 105 it is 105; with a balance of 50 it is 50, and the rest is paid by
                // the chosen payment method.
                if (cbPayment.Checked)
                {
                    if (member.AdvancePayment <= 0)
                    {
                        Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert4")));
                        return;
                    }
                    //预付款大于等于订单总额
                    if (member.AdvancePayment >= orderTotal)
                        advancePayment = orderTotal;
                    else
                        advancePayment = member.AdvancePayment;			//预付款小于订单金额
                }

                decimal orderWeight = myShoppingCart.GetTotalWeight(cartId);
                int orderQuantity = myShoppingCart.GetTotalQuantity(cartId);
                // Points are computed from the cart using config.MarkUnit.
                int orderScore = myShoppingCart.GetCartScore(cartId, config.MarkUnit);

                ShippingAreaDB myShippingArea = new ShippingAreaDB();
                // The code stored with the order always comes from the top area, even when a sub
                // area is selected.
                string tempCode = myShippingArea.GetShippingAreaDetails(int.Parse(this.ddlTopAreas.SelectedValue.Trim())).Code;

                //订单保存到数据库
                OrderDB Orders = new OrderDB();
                Int32 orderId = Orders.AddOrder(WebUtils.CurrentUser.MemberID, cartId, DateTime.Now, date, buyedName, buyedPhone, buyedMail, buyedAddress,
                  buyedPostalcode, receivedName, receivedPhone, receivedMail, receivedAddress,
                  receivedPostalcode, remark, orderTotal, orderDiscount, orderCustom,
                  this.GetDiscount(), shippingPrice, advancePayment, paymentID, shippingID,
                  orderScore, orderWeight, orderQuantity, false, "", false, false, 0, 0,
                  false, 1, tempCode);
                // The drawdown is recorded only after an order id above zero is returned: a
                // negative entry in the advance payment log, a matching reduction of the member
                // balance, and fresh member details put into Session["CurrentUser"].
                if (orderId > 0 && cbPayment.Checked)	//写入一条预付款记录
                {
                    AdvancePaymentDB myAdvancePayment = new AdvancePaymentDB();
                    myAdvancePayment.AddAdvancePayment(WebUtils.CurrentUser.MemberID, -advancePayment
                        , this.GetResourceString("OrderInfo1") + orderId.ToString(), WebUtils.CurrentUser.Name
                        , System.DateTime.Now);
                    this.memberDB.UpdateMemberAdvancePayment(WebUtils.CurrentUser.MemberID, -advancePayment);
                    Session["CurrentUser"] = this.memberDB.GetMemberDetails(WebUtils.CurrentUser.MemberID);			//reset logon session
                }
                //我们为客户着想，所以短信库存低时不给客户生成短信订单，当然也可以采用发送邮件的形式通知客户
                try
                {
                    int msgCount;
                    // PhoneMessage is split on '|': the first two fields go to both message calls,
                    // and the third is a comma-separated list. A message is queued only when the
                    // count returned is at least the number of entries in that list.
                    msgCount = messageServer.GetMessageCount(config.PhoneMessage.Split('|')[0].ToString(), config.PhoneMessage.Split('|')[1].ToString());
                    if (msgCount >= config.PhoneMessage.Split('|')[2].ToString().Split(',').Length)
                    {
                        string message = "";
                        // The message lists the order number, each product with its quantity, the
                        // total, the receiver address, phone and name, and the delivery text when
                        // it is not empty.
                        message = message + "No:" + Orders.GetOrderNo(orderId) + ",";
                        message = message + "购买:";
                        System.Data.OleDb.OleDbDataReader myOrderItemReader = Orders.GetOrderItems(orderId);
                        while (myOrderItemReader.Read())
                        {
                            message = message + myOrderItemReader["ProductName"].ToString() + " " + myOrderItemReader["Quantity"].ToString() + "件,";
                        }
                        myOrderItemReader.Close();
                        message = message + "总费用:" + orderTotal.ToString() + ",";
                        message = message + "送货地址:" + receivedAddress + ",";
                        message = message + "电话:" + receivedPhone + ",";
                        message = message + "联系人:" + receivedName;
                        if (date.ToString() != "")
                            message = message + ",送货时间:" + date.ToString();
                        int isSendOK = messageServer.AddMessageOrders(message, config.PhoneMessage.Split('|')[2].ToString(), Request.Url.ToString(), config.PhoneMessage.Split('|')[0].ToString(), config.PhoneMessage.Split('|')[1].ToString());
                    }
                }
                catch 
                {
                    
                }
                // The email passed to the success page is the receiver's when "same as buyer" is
                // checked, otherwise the buyer box, and it is URL-encoded for the query string.
                string temp = txtBEmail.Text.Trim();
                if (cbxSame.Checked)
                    temp = txtREmail.Text.Trim();
                Response.Redirect("CheckoutSucc.aspx?OrderID=" + orderId.ToString() + "&BEmail=" + Server.UrlEncode(temp));
            }
        }

		/// <summary>
		/// Changing the top area uses the overload without a preselection, so the first sub area
		/// becomes current and shipping prices are recomputed for it.
		/// </summary>
		private void ddlTopAreas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindShippingArea();
		}

        /// <summary>
        /// Fills the sub areas of the selected top area, selects the one whose trimmed name equals
        /// oldAddress, then rebinds shipping because prices depend on the selected area.
        /// </summary>
        private void BindShippingArea(string oldAddress)
        {
            ShippingAreaDB myShippingArea = new ShippingAreaDB();
            int areaID = int.Parse(ddlTopAreas.SelectedItem.Value);
            System.Data.OleDb.OleDbDataReader areasReader = myShippingArea.GetSubAreas(areaID);
            ddlSubAreas.Items.Clear();
            while(areasReader.Read())
            {
                ListItem myItem = new ListItem(areasReader.GetString(1), areasReader.GetInt32(0).ToString());
                ddlSubAreas.Items.Add(myItem);
                if (areasReader.GetString(1).Trim() == oldAddress)
                    myItem.Selected = true;
            }
            areasReader.Close();
            BindShippings();
        }

		private void BindShippingArea()
		{
			ShippingAreaDB myShippingArea = new ShippingAreaDB();
			int areaID = int.Parse(ddlTopAreas.SelectedItem.Value);
			OleDbDataReader areasReader = myShippingArea.GetSubAreas(areaID);
			// Binding by the column names Name and ShippingAreaID, where the other overload reads
			// columns 1 and 0 by position.
			ddlSubAreas.DataSource = areasReader;
			ddlSubAreas.DataTextField = "Name";
			ddlSubAreas.DataValueField = "ShippingAreaID";
			ddlSubAreas.DataBind();
			areasReader.Close();
			BindShippings();
		}

		private void BindShoppingCart()
		{
			ShoppingCartDB myShoppingCart = new ShoppingCartDB();
			// The repeater is bound straight to the reader, so the reader is closed only after
			// DataBind has read every row.
			OleDbDataReader myReader = myShoppingCart.GetItems(myShoppingCart.GetShoppingCartId());
			this.rptShoppingCart.DataSource = myReader;
			this.rptShoppingCart.DataBind();
			myReader.Close();
		}

		private void BindShippings()
		{
			ShippingDB myShipping = new ShippingDB();
			// Each item's text is HTML holding the method name, the price for the currently
			// selected area and the description from column 3; the value is the shipping id that
			// btnSave_Click parses.
			this.rblShipping.Items.Clear();
			OleDbDataReader myReader = myShipping.GetShippings();
			while(myReader.Read())
			{
				ListItem myItem = new ListItem(myReader.GetString(1) + "["
					+ this.GetResourceString("ShippingPrice") + ": " + this.GetCurrency() +"<b>"
					+ this.GetShippingPrice(myReader.GetInt32(0)) + "</b>]<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + myReader.GetString(3)
					, myReader.GetInt32(0).ToString());
				this.rblShipping.Items.Add(myItem);
			}
			myReader.Close();
		}

		/// <summary>
		/// Returns an empty string when items is empty or matches no rows; otherwise it returns
		/// blue HTML lines built from column 4, with column 5 added as an extra charge only when it
		/// is not zero.
		/// </summary>
		public string GetItemNames(string items)
		{
			string itemNames = "";
			if (items.Length > 0)
			{
				ProductDB product = new ProductDB();
				OleDbDataReader reader = product.GetProductFieldItems(items);
				if (reader.HasRows)
				{
					itemNames = "<font color=blue>";
					while (reader.Read())
						itemNames += reader.GetString(4) + ((reader.GetDecimal(5) == 0) ? "" : "("+this.GetResourceString("CheckOut_AddPay") + reader.GetDecimal(5).ToString() + " )") + "<br>";
				}
				reader.Close();
			}
			return itemNames;
		}

		public decimal GetFieldItemPrice(string items)
		{
			ShoppingCartDB myShoppingCart = new ShoppingCartDB();
			return myShoppingCart.GetRecordItemPrice(items);
		}

		//获取总价钱
		public string GetTotal()
		{
			ShoppingCartDB myShoppingCart = new ShoppingCartDB();
			string cartId = myShoppingCart.GetShoppingCartId();
			return String.Format("{0:f}",(myShoppingCart.GetTotalPrice(cartId)));
		}

		public string GetTotalWeight()
		{
			ShoppingCartDB myShoppingCart = new ShoppingCartDB();
			string cartId = myShoppingCart.GetShoppingCartId();
			return myShoppingCart.GetTotalWeight(cartId).ToString();
		}

		public string GetTotalQuantity()
		{
			ShoppingCartDB myShoppingCart = new ShoppingCartDB();
			string cartId = myShoppingCart.GetShoppingCartId();
			return myShoppingCart.GetTotalQuantity(cartId).ToString();
		}

		/// <summary>
		/// The price expression is looked up for the area and shipping method, then evaluated
		/// against the cart's total weight, total price and total quantity; the result is a string
		/// that callers parse or show.
		/// </summary>
		public string GetShippingPrice(int shippingID)
		{
			ShoppingCartDB myShoppingCart = new ShoppingCartDB();
			string cartId = myShoppingCart.GetShoppingCartId();
			int shippingAreaId = this.ddlSubAreas.Items.Count > 0 ? int.Parse(this.ddlSubAreas.SelectedValue)
				: int.Parse(this.ddlTopAreas.SelectedValue);
			ShippingPriceDB myShippingPrice = new ShippingPriceDB();
			string expression = myShippingPrice.GetShippingPriceExpression(shippingAreaId, shippingID);
			return myShippingPrice.CountExpression(myShoppingCart.GetTotalWeight(cartId), myShoppingCart.GetTotalPrice(cartId), myShoppingCart.GetTotalQuantity(cartId), expression);
		}

		private void BindPayment()
		{
			PaymentDB payment = new PaymentDB();
			this.rblPayment.Items.Clear();
			OleDbDataReader myReader = payment.GetPublicPayments();
			while(myReader.Read())
			{
				ListItem myItem = new ListItem(myReader.GetString(1)+ "<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + myReader.GetString(6)
					, myReader.GetInt32(0).ToString());
				this.rblPayment.Items.Add(myItem);
			}
			myReader.Close();
		}

		public decimal GetCustomItemTotal()
		{
			ShoppingCartDB myShoppingCart = new ShoppingCartDB();
			return myShoppingCart.GetCustomItemsTotalPrice(myShoppingCart.GetShoppingCartId());
		}

		/// <summary>
		/// Group "0" means no group and gives "100"; otherwise the group's Discount text is
		/// returned unparsed and passed to AddOrder.
		/// </summary>
		public string GetDiscount()
		{
			if (WebUtils.CurrentUser.GroupId == "0")
				return "100";
			else
			{
				MemberGroupDB myGroup = new MemberGroupDB();
				MemberGroupDetails groupDetails = myGroup.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
				return groupDetails.Discount;
			}
		}

		/// <summary>
		/// The member discount defaults to 100 and is parsed as a float from the group; the result
		/// adds the cart total priced with that discount to the overload that takes only the cart
		/// id.
		/// </summary>
		public decimal GetDiscountTotal()
		{
			float memberDiscount = 100;
			if (WebUtils.CurrentUser.GroupId != "0")
			{
				MemberGroupDB myGroup = new MemberGroupDB();
				MemberGroupDetails groupDetails = myGroup.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
				memberDiscount = float.Parse(groupDetails.Discount);
			}
			ShoppingCartDB myShoppingCart = new ShoppingCartDB();
			string cartId = myShoppingCart.GetShoppingCartId();
			return myShoppingCart.GetDiscountTotalPrice(cartId, memberDiscount) + myShoppingCart.GetDiscountTotalPrice(cartId);
		}


		public string GetCurrency()
		{
			CurrencyDB myCurrency = new CurrencyDB();
			return myCurrency.GetDefaultCurrencySign();
		}

        /// <summary>
        /// The price is scaled only when the product is marked IsDiscount and a user is logged in,
        /// using an integer percentage: a price of 50 at discount 80 gives 50 * 80 / 100 = 40. In
        /// every other case the parsed price is returned unchanged.
        /// </summary>
        public decimal getMemberPrice(string memberPrice, string productID)
        {
            ProductDB myProduct = new ProductDB();
            ProductDetails myProductDetails = myProduct.GetProductDetails(int.Parse(productID));
            if (myProductDetails.IsDiscount)
                if (WebUtils.CurrentUser != null)
                {
                    int memberDiscount = 100;
                    if (WebUtils.CurrentUser.GroupId == "0")
                        memberDiscount = 100;
                    else
                    {
                        MemberGroupDB myGroup = new MemberGroupDB();
                        MemberGroupDetails groupDetails = myGroup.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                        memberDiscount = int.Parse(groupDetails.Discount);
                    }
                    return (decimal.Parse(memberPrice) * memberDiscount) / 100;
                }
                else
                    return decimal.Parse(memberPrice);
            else
                return decimal.Parse(memberPrice);
            
            
        }

        /// <summary>
        /// A new sub area changes the area that GetShippingPrice uses, so the shipping list and its
        /// prices are rebuilt.
        /// </summary>
        private void ddlSubAreas_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            BindShippings();
        }
	}
}
