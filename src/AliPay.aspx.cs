/*
 * Builds a checkout page for a single product that records an order and sends the shopper to an
 * Alipay payment gateway. Page_Load needs a pid query value and loads that product. On the first
 * request it fills the buyer and receiver boxes from the member's last address, then the area
 * lists, the shipping options and the payment options. The area drop-downs feed GetShippingPrice,
 * so shipping prices are bound again whenever an area changes. btnSave_Click validates the form,
 * saves an order with a quantity of one, reads the stored order back, and redirects to a gateway
 * URL made by one of two URL builders, chosen from the configured Alipay type.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	public class AliPay : System.Web.UI.Page
	{
		protected DropDownList ddlTopAreas;
		protected DropDownList ddlSubAreas;
		protected TextBox txtRAddress,txtRName,txtREmail,txtRPhone,txtRPostalcode;
		protected System.Web.UI.WebControls.CheckBox cbxSame;
		protected TextBox txtBAddress,txtBName,txtBEmail,txtBPhone,txtBPostalcode;
		protected System.Web.UI.WebControls.RadioButtonList rblShipping;
		protected System.Web.UI.WebControls.RadioButtonList rblPayment;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Repeater rptShoppingCart;
		/// <summary>
		/// These are public so the markup can read them; Page_Load replaces config and settings on
		/// every request, and replaces product only when pid is present.
		/// </summary>
		public ConfigDetails config = new ConfigDetails();
		public TemplateSettings settings = new TemplateSettings();
		public MemberDetails member = new MemberDetails();
		public ProductDetails product = new ProductDetails();
		private MemberDB memberDB = new MemberDB();
		protected System.Web.UI.WebControls.TextBox txt_Date;
		protected System.Web.UI.HtmlControls.HtmlTable TABLE1;
		protected System.Web.UI.WebControls.DropDownList ddlHours1;
		protected System.Web.UI.HtmlControls.HtmlTable TABLE2;
		protected System.Web.UI.WebControls.DropDownList ddlHours;
	


		private void Page_Load(object sender, System.EventArgs e)
		{
			//get settings for page meta
			TemplateSettingDB tdb = new TemplateSettingDB();
			settings = tdb.GetTemplateSettings();
			//get mall settings
			ConfigDB cdb = new ConfigDB();
			config = cdb.GetSystemConfig();
			
			//get product details
			if(Request.QueryString["pid"]==null)
			{
				// The message and the redirect markup are only written into the response and the
				// request goes on; the else branch, and with it all binding, is skipped.
				Response.Write(WebUtils.ShowMsg("请选择需要购买的商品")); 
				Response.Write(WebUtils.Redirect("Default.aspx"));
			} 
			else 
			{
				
				ProductDB pDB = new ProductDB();
				// int.Parse throws a FormatException for a non-numeric pid, and nothing here
				// catches it.
				product = pDB.GetProductDetails(int.Parse(Request.QueryString["pid"].Trim()));
				// Writing these messages does not stop the request, so the first-request binding
				// below still runs for a product that is missing or not for sale.
				if(product.Status==-1 || !product.IsForSale)
				{
					Response.Write(WebUtils.ShowMsg("该商品不存在")); 
					Response.Write(WebUtils.Redirect("Default.aspx"));
				}
				if(!Page.IsPostBack)
				{		
						btnSave.Attributes.Add("onclick","javascript:PleaseWait('pleaseWaitButtonDiv_PleaseWaitButton1', 'pleaseWaitButtonDiv2_PleaseWaitButton1', '订单处理中,请稍等...');");
						cbxSame.Attributes.Add("onClick", "BuyerSame()");
						// Month and day are not zero-padded, so single-digit values give one-digit
						// parts.
						txt_Date.Text=System.DateTime.Now.Year.ToString()+"-"+System.DateTime.Now.Month+"-"+System.DateTime.Now.Day;
						// The fifth '|' field of config.Settings controls the two tables: empty
						// hides TABLE1, "0" hides TABLE2, and anything else shows TABLE2. For
						// "a|b|c|d|0", TABLE1 keeps its markup visibility and TABLE2 is hidden.
						// With fewer than five fields, the IndexOutOfRangeException is caught and
						// only TABLE1 is hidden.
						string[] settingParts=config.Settings.Split('|');
						// For guests str stays two nulls, so the str.Length > 1 test below still
						// picks str[1] and passes null.
						string[] str=new string[2];
						try
						{
							if(settingParts[4].ToString()=="")
								TABLE1.Visible=false;
							if(settingParts[4].ToString()=="0")
								TABLE2.Visible=false;
							else
								TABLE2.Visible=true;
						}
						catch
						{
							TABLE1.Visible=false;
						}
						if(WebUtils.CurrentUser!=null)//default member info
					{
						member = WebUtils.CurrentUser;
						//get user's last address
						MemberLastAddress la = this.memberDB.GetMemberLastAddress(WebUtils.CurrentUser.MemberID);
						txtBName.Text = la.BuyerName;
						txtBEmail.Text = la.BuyerEmail;
						txtBPhone.Text = la.BuyerPhone;
						txtBPostalcode.Text = la.BuyerPostalcode;
						txtBAddress.Text = la.BuyerAddress;
						
						txtRName.Text = la.ReceiverName;
						txtREmail.Text = la.ReceiverEmail;
						txtRPhone.Text = la.ReceiverPhone;
						txtRPostalcode.Text = la.ReceiverPostalcode;
						// btnSave_Click saves addresses as "Top,Sub,Street" or "Top,Street". So
						// the last part is the street, str[0] is the top area and str[1] the sub
						// area: "A,B,Street" gives street "Street", top "A" and sub "B".
						str = la.ReceiverAddress.Split(',');
						txtRAddress.Text =str[str.Length-1];
					}
					
						ShippingAreaDB sa = new ShippingAreaDB();
						//ddlTopAreas
						OleDbDataReader dr = sa.GetTopShippingAreas();
						this.ddlTopAreas.Items.Clear();
						// Column 0 is the area ID used as the value and column 1 is the shown
						// name; for a member, the item whose trimmed name equals str[0] is
						// preselected.
						while(dr.Read())
						{
							ListItem sel = new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
							this.ddlTopAreas.Items.Add(sel);
							if(WebUtils.CurrentUser!=null)
							{
								if(dr.GetString(1).Trim()==str[0])
									sel.Selected=true;
							}
						}
						dr.Close();
					
						// BindShippingArea reads ddlTopAreas.SelectedItem, so the top list must be
						// filled first; for a "Top,Street" address str[1] is the street and
						// matches no sub area unless one has that name.
						this.BindShippingArea(str.Length>1?str[1]:"");
						BindPayment();
				}//end if(!this.IsPostBack)		
			}//end if
	
	}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		/// <summary>
		/// Fills rblPayment from the Alipay payment rows, with column 0 as the value and columns 1
		/// and 6, joined by an HTML line break, as the text. Each added item is flagged Selected,
		/// so a payment is selected whenever at least one row is read, which meets the check in
		/// btnSave_Click.
		/// </summary>
		private void BindPayment()
		{
			PaymentDB py = new PaymentDB();
			//Get Way
			this.rblPayment.Items.Clear();
			//拿到有关支付宝的支付方式
			OleDbDataReader reader = py.GetAliPayPayments();
			while(reader.Read())//bind payment way
			{
				ListItem sel = new ListItem(reader.GetString(1)+"<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+reader.GetString(6),reader.GetInt32(0).ToString());
				this.rblPayment.Items.Add(sel);
				sel.Selected=true;
			}
			reader.Close();
		}

		//显示购物车
        private void BindShoppingCart()
		{
			// DataBind reads every row from the live reader, so Close must stay after it.
			ShoppingCartDB cb = new ShoppingCartDB();
			OleDbDataReader reader = cb.GetItems(cb.GetShoppingCartId());
			rptShoppingCart.DataSource = reader;
			rptShoppingCart.DataBind();
			reader.Close();
		}

		#region Binding Shippings

		//Bind Shipping Area
		private void BindShippingArea(string oldAddress)
		{
			//送货区域的设置获取
			ShippingAreaDB sa = new ShippingAreaDB();
			// Rebuilds the sub-area list for the selected top area and preselects the item whose
			// trimmed name equals oldAddress; if none matches, the drop-down reports its first
			// item as selected. SelectedItem is null when ddlTopAreas is empty, and this line then
			// throws.
			int parentId = int.Parse(this.ddlTopAreas.SelectedItem.Value);
			OleDbDataReader dr = sa.GetSubAreas(parentId);
			this.ddlSubAreas.Items.Clear();
			while(dr.Read())
			{
				ListItem sit = new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
				this.ddlSubAreas.Items.Add(sit);
				if(dr.GetString(1).Trim()==oldAddress)
					sit.Selected=true;
			}
			dr.Close();
			// Shipping prices depend on the selected sub area, so they are bound only after the
			// sub-area list is complete.
			this.BindShippings();
		}

		/// <summary>
		/// Overload used when the top area changes: it binds sub areas by the Name and
		/// ShippingAreaID columns without preselecting one, then binds shipping options again for
		/// the new area.
		/// </summary>
		private void BindShippingArea()
		{
			ShippingAreaDB sa = new ShippingAreaDB();
			int parentId = int.Parse(this.ddlTopAreas.SelectedItem.Value);
			OleDbDataReader dr = sa.GetSubAreas(parentId);
			this.ddlSubAreas.DataSource = dr;
			this.ddlSubAreas.DataTextField = "Name";
			this.ddlSubAreas.DataValueField = "ShippingAreaID";
			this.ddlSubAreas.DataBind();
			dr.Close();

			this.BindShippings();
		}
		/// <summary>
		/// Lists each returned shipping method with its price for the current area, using column 0
		/// as the value and columns 1 and 3 as the text; rblShipping is cleared first, so an
		/// earlier choice is dropped and must be made again.
		/// </summary>
		private void BindShippings()
		{
			ShippingDB s = new ShippingDB();
			this.rblShipping.Items.Clear();
			OleDbDataReader dr = s.GetShippings();
			while(dr.Read())
			{
				ListItem sit = new ListItem(dr.GetString(1)+"[配送价格：￥<b>"+GetShippingPrice(dr.GetInt32(0))+"</b>]<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+dr.GetString(3),dr.GetInt32(0).ToString());
				this.rblShipping.Items.Add(sit);
			}
			dr.Close();
		}
		#endregion

		#region functions

		/// <summary>
		/// Prices one unit of the product for the given method. The area is the selected sub area
		/// when that list has items, otherwise the top area. Its stored expression is evaluated by
		/// CountExpression with the weight divided by 1000, the member price and a quantity of 1.
		/// The string result is parsed by btnSave_Click with decimal.Parse.
		/// </summary>
		public string GetShippingPrice(int shippingID)
		{
			//get Shipping price for a product and a shipping
			ShoppingCartDB cb = new ShoppingCartDB();
			int q1=this.ddlSubAreas.Items.Count>0? int.Parse(this.ddlSubAreas.SelectedValue) : int.Parse(this.ddlTopAreas.SelectedValue);
			ShippingPriceDB sp = new ShippingPriceDB();
			string shippingExpression = sp.GetShippingPriceExpression(q1,shippingID);
			//根据重量和数量来算钱数
			return sp.CountExpression(product.Weight/1000,product.MemberPrice,1,shippingExpression);
		}

		/// <summary>
		/// Returns HTML for the option items named in items, or an empty string when items is empty
		/// or no rows are found; a null items throws on Length. Each row adds its column 4 text, a
		/// surcharge note when column 5 is non-zero, and a line break, all after one blue font tag.
		/// Rows ("Red", 0) and ("XL", 5) give "Red&lt;br&gt;" and then "XL" with a note for 5.
		/// </summary>
		public string GetItemNames(string items)
		{
			string names=""; 
			if(items.Length>0)
			{
				ProductDB pb = new ProductDB();
				OleDbDataReader reader = pb.GetProductFieldItems(items);
				if(reader.HasRows)
				{
					names = "<font color=blue>";
					while(reader.Read())
						names += reader.GetString(4)+(reader.GetDecimal(5)==0?"":"(加收 "+reader.GetDecimal(5).ToString()+" 元)")+"<br>";
				}
				reader.Close();
			}
			return names;
		}
		/// <summary>
		/// Delegates to ShoppingCartDB for the extra price of the given option items.
		/// </summary>
		public decimal GetFieldItemPrice(string items)
		{
			ShoppingCartDB cb = new ShoppingCartDB();
			return cb.GetRecordItemPrice(items);
		}

		/// <summary>
		/// Returns the discount percentage as text: "100" for guests and for group "0", otherwise
		/// the member group's Discount value; the order stores it next to the amount from
		/// GetDiscountTotal.
		/// </summary>
		public string GetDiscount()
		{
			if(WebUtils.CurrentUser!=null)
			{
				if(WebUtils.CurrentUser.GroupId=="0")
					return "100";
				else
				{
					MemberGroupDB db = new MemberGroupDB();
					MemberGroupDetails group = db.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
					return group.Discount; 
				}
			}
			else
				return "100";
		}

		/// <summary>
		/// Applies the same percentage to the member price: a price of 200 with a group discount of
		/// "85" gives 200 * 85 / 100 = 170. decimal.Parse throws if Discount is not numeric.
		/// </summary>
		public decimal GetDiscountTotal()
		{
			decimal percent = 100;
			if(WebUtils.CurrentUser!=null && WebUtils.CurrentUser.GroupId!="0")
			{
				MemberGroupDB db = new MemberGroupDB();
				MemberGroupDetails group = db.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
				percent = decimal.Parse(group.Discount); 
			}
	
			return this.product.MemberPrice*percent/100;	
		}

		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches the handlers, Page_Load among them, before base.OnInit
		/// runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ddlTopAreas.SelectedIndexChanged += new System.EventHandler(this.ddlTopAreas_SelectedIndexChanged);
			this.ddlSubAreas.SelectedIndexChanged += new System.EventHandler(this.ddlSubAreas_SelectedIndexChanged);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Changing the top area rebuilds the sub areas, and that in turn binds the shipping prices
		/// again.
		/// </summary>
		private void ddlTopAreas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.BindShippingArea();
		}

		/// <summary>
		/// Only shipping prices depend on the sub area, so only those are bound again.
		/// </summary>
		private void ddlSubAreas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.BindShippings();
		}
		

		private void btnSave_Click(object sender, System.EventArgs e)
		{

			// The checks run in order and only the first failure's message is written; an order is
			// placed only when config.ShopStop is true and every check passes.
			if(!config.ShopStop)
				Response.Write(WebUtils.ShowMsg(config.ShopStopWords));
			else if(this.txtRAddress.Text=="")
				Response.Write(WebUtils.ShowMsg("收货地点必填")); 
			else if(this.txtRName.Text=="")
				Response.Write(WebUtils.ShowMsg("收货人姓名必填"));
			else if(this.txtREmail.Text=="")
				Response.Write(WebUtils.ShowMsg("收货人Email必填"));
			else if(this.txtRPhone.Text=="")
				Response.Write(WebUtils.ShowMsg("收货人电话必填"));
			else if(this.rblShipping.SelectedIndex<0)
				Response.Write(WebUtils.ShowMsg("请选择配送方式"));
			else if(this.rblPayment.SelectedIndex<0)
				Response.Write(WebUtils.ShowMsg("请选择支付方式"));
			else
			{
				//get user address
				string tempAddress = this.ddlSubAreas.Items.Count>0?this.ddlSubAreas.SelectedItem.Text+",":"";
				// Stores the receiver address as "Top,Sub,Street", or as "Top,Street" when the top
				// area has no sub areas; Page_Load splits this form again. Top "A", sub "B" and
				// street "Street" give "A,B,Street".
				string rAddress = this.ddlTopAreas.SelectedItem.Text +","+ tempAddress + txtRAddress.Text.Trim();
				string rName = txtRName.Text.Trim();
				string rEmail = txtREmail.Text.Trim();
				string rPhone = txtRPhone.Text.Trim();
				string rPostcode = txtRPostalcode.Text.Trim();
				// When cbxSame is checked, the buyer copies the receiver values; otherwise the
				// buyer boxes are used as typed, with no required-field checks.
				string bAddress = rAddress, bName = rName, bEmail = rEmail, bPhone = rPhone, bPostcode = rPostcode;
				if(!this.cbxSame.Checked)
				{
					bAddress = txtBAddress.Text.Trim();
					bName = txtBName.Text.Trim();
					bEmail = txtBEmail.Text.Trim();
					bPhone = txtBPhone.Text.Trim();
					bPostcode = txtBPostalcode.Text.Trim();
				}
				//-------------------------
				int topShippingID = int.Parse(this.ddlTopAreas.SelectedValue.Trim());
				if(ddlSubAreas.Items.Count!=0)
					topShippingID = int.Parse(this.ddlSubAreas.SelectedValue.Trim());
				int shippingId=int.Parse(this.rblShipping.SelectedValue);
				// The fee is computed again on the server from the chosen method and the current
				// area, not read from the list text.
				decimal shippingFee = decimal.Parse(GetShippingPrice(shippingId));
				int paymentId = int.Parse(rblPayment.SelectedValue);
				string remark = txtRemark.Text.Trim();
				decimal discountAmount = GetDiscountTotal();
				// The total is the shipping fee plus the discounted price of one unit: a fee of 10
				// and a discounted price of 170 give 180.
				decimal totalAmount = shippingFee+discountAmount;
				decimal weight = product.Weight;
				int quantity = 1;
				// Points are given only when config.MarkUnit is 1.
				int score =config.MarkUnit==1?product.Score:0;
				ShippingAreaDB sad = new ShippingAreaDB();
				// The area code is taken from the top area even when a sub area is selected.
				string code = sad.GetShippingAreaDetails(int.Parse(this.ddlTopAreas.SelectedValue.Trim())).Code;
				//-------------------------
				int memberId = WebUtils.CurrentUser!=null? WebUtils.CurrentUser.MemberID : 0;
			
				//save order info to database
				OrderDB odb = new OrderDB();
				// The returned ID is used below to read the stored order, whose order number and
				// total drive the payment request.
				int orderId = odb.AddOrder						
					(
					memberId,					
					"0",//Ipassport info
					DateTime.Now,
					DateTime.Now.ToString(),
					bName,
					bPhone,
					bEmail,
					bAddress,
					bPostcode,
					rName,
					rPhone,
					rEmail,
					rAddress,
					rPostcode,
					remark,
					totalAmount,
					discountAmount,
					0,
					GetDiscount(),
					shippingFee,		
					0,	
					paymentId,
					shippingId,
					score,
					weight,
					quantity,
					false,
					"",
					false,//is out of stock
					false,//sendmail
					0,
					0,
					false,
					0,
					code
					);

                //支付宝接口
                PaymentDB paydb = new PaymentDB();
                PaymentDetails pad = paydb.GetPaymentDetails(paymentId);
                //判断支付方式是国内还是国外
                ConfigDB confdb = new ConfigDB();
                string aliPayType = confdb.GetAlipayType();
                // The configured type counts as inland when it has exactly three '|' fields:
                // "a|b|c" selects the inland service and builder, and "a|b" selects the other one.
                bool isInland = aliPayType.Split('|').Length == 3 ? true : false;

                OnlinePayments pay = new OnlinePayments();

                //获取订单的信息
                OrderDetails o = odb.GetOrderDetails(orderId);
                string _out_trade_no = o.OrderNo.ToString();
                string _gateway = "https://www.alipay.com/cooperate/gateway.do?";
                string _service = isInland ? "create_flower_direct_pay_by_user" : "trade_create_by_buyer";
                // UserID is read as "member|partner": "m|p" gives partner "p" and member ID "m",
                // and a value without '|' throws IndexOutOfRangeException.
                string _partner = pad.UserID.Split('|')[1].ToString();
                string _sign_type = "MD5"; 
                // GetLeftPart(UriPartial.Authority) gives the scheme, the host and any non-default
                // port. The callback page names below are added straight after ShopFolder, so that
                // setting must end with a slash for the paths to be valid.
                string _notify_url = this.Request.Url.GetLeftPart(UriPartial.Authority) + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
                string _memberid = pad.UserID.Split('|')[0].ToString();
                string _key = pad.PrivateKey;

                //商品信息
                string _subject = "订单：" + o.OrderNo + "的费用";
                string _body = "订单：" + o.OrderNo + "的费用";
                string _transport_type = "1";
                // The total comes from the stored order and is formatted with two decimals, so 180
                // becomes "180.00".
                string _total_fee = o.TotalPrice.ToString("0.00");

                //1.与支付宝有关的信息
                string _return_url = this.Request.Url.GetLeftPart(UriPartial.Authority) + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx";
                string _notifyserver_url = this.Request.Url.GetLeftPart(UriPartial.Authority) + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx";

                string input_charset = "utf-8";
                string schame = "POST";//接受方式
                string show_url = "0";
                string payment_type = "BUYER_PAY";//默认使用购买方时候支付，卖家方支付：SELLER_PAY
                string logistics_type = "EXPRESS";//物流方式：POST（平邮）, EMS（EMS） ,EXPRESS（其他快递公司）
                string paymethod = "0";

                string paygateway = "";

                // The inland builder takes fewer values; the other branch also passes the charset,
                // the posting method, the payment and logistics types, and the quantity.
                if (isInland)
                {
                    AliPayFlower ali = new AliPayFlower();
                    paygateway = ali.CreatUrl(_gateway, _service, _partner, _sign_type, _out_trade_no, _subject, _body, _transport_type, _total_fee, _notify_url, _memberid, _key, _return_url, _notifyserver_url);

                
                }
                else
                {
                    AliPayOnline ali = new AliPayOnline();
                    paygateway = ali.CreatUrl(_gateway, _service, _partner, _sign_type, _out_trade_no, _subject, _body, _transport_type, _total_fee, _notify_url, _memberid, _key, _return_url, input_charset, _notifyserver_url, schame, show_url, payment_type, logistics_type, paymethod, "BUYER_PAY", quantity.ToString());
                }

                // Response.Redirect ends the response by default, so nothing after it runs.
                Response.Redirect(paygateway);//订单页的支付到支付宝的网关接口
			}
		}
	}
}
