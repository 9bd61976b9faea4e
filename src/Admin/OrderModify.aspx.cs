/*
 * Serves an admin page that shows one order, chosen by the OrderID query value, and lets an admin
 * with the OrderManage power change its status flags. Page_Load checks the power string, loads the
 * order and binds its item rows to a repeater, builds a coloured status summary and, on first load
 * only, copies the flags into five checkboxes. The other public methods return display strings
 * built from lookups by id. btnSave_Click reloads the order and compares the stored flags with the
 * checkboxes to adjust member score and product stock. It then writes the new flags with a history
 * note, emails stock warnings and redirects back.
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

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Summary description for OrderModify.
	/// </summary>
	public class OrderModify : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Repeater rptOrderItems;
		/// <summary>
		/// Filled in Page_Load when OrderID is present. btnSave_Click reads its MemberID and Score,
		/// which works because Load runs before the click event on a postback.
		/// </summary>
		public OrderDetails order = new OrderDetails();
		protected System.Web.UI.WebControls.Button btnSave;
		public ConfigDetails config = new ConfigDetails();
		protected System.Web.UI.WebControls.CheckBox cb1;
		protected System.Web.UI.WebControls.CheckBox cb2;
		public string orderStatus = "";
		protected System.Web.UI.WebControls.CheckBox cb3;
		protected System.Web.UI.WebControls.CheckBox cb4;
		protected System.Web.UI.WebControls.CheckBox cb5;
		protected System.Web.UI.WebControls.TextBox txtMessage;

		public string strChallenge;
		public bool uKeyEnabled;
		public string strUKeyCode;

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB CfgDB = new ConfigDB();
			this.config = CfgDB.GetSystemConfig();

			this.strChallenge = WebUtils.GetUKeyChallengeString();
			this.uKeyEnabled = config.uKeyEnabled;
			this.strUKeyCode = config.UKeyCode;

			AdminDB ad = new AdminDB();
			AdminDetails ade = ad.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// Power is searched as a plain substring. If "OrderManage" is absent, the admin gets a
			// message and a redirect to Main.aspx, and Response.End stops the request before any
			// order is read.
			if(ade.Power.IndexOf("OrderManage") < 0)
			{				
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
			    Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(Request.QueryString["OrderID"] != null)
			{
				OrderDB db = new OrderDB();
				int orderID = int.Parse(Request.QueryString["OrderID"]);
				this.order = db.GetOrderDetails(orderID);

				OleDbDataReader dr = db.GetOrderItems(orderID);
				rptOrderItems.DataSource = dr;
				rptOrderItems.DataBind();
				dr.Close();

				// Each of the four checks appends one bracketed label, blue when the step is done
				// and red when not. A cancelled order replaces the whole summary with one label.
				this.orderStatus += (this.order.IsConfirmed)?"<font color=blue>[" + this.GetResourceString("OrderConfirmed") + "]</font>":"<font color=red>[" + this.GetResourceString("OrderNotConfirmed") + "]</font>";
				this.orderStatus += (this.order.PayStatus>0)?"<font color=blue>[" + this.GetResourceString("OrderPayed") + "]</font>":"<font color=red>[" + this.GetResourceString("OrderNotPayed") + "]</font>";
				this.orderStatus += (this.order.ShippingStatus>0)?"<font color=blue>[" + this.GetResourceString("OrderShipped") + "]</font>":"<font color=red>[" + this.GetResourceString("OrderNotShipped") + "]</font>";
				this.orderStatus += (this.order.IsFinished)?"<font color=blue>[" + this.GetResourceString("OrderFinished") + "]</font>":"<font color=red>[" + this.GetResourceString("OrderNotFinished") + "]</font>";
				if(this.order.IsCancelled) this.orderStatus = "[" + this.GetResourceString("OrderCancelled") + "]";
			}
			
			if(!Page.IsPostBack)
			{
				// Set only on first load so the admin's posted choices survive until btnSave_Click
				// reads them.
				cb1.Checked = this.order.IsConfirmed;
				cb2.Checked = (this.order.PayStatus>0)?true:false;
				cb3.Checked = (this.order.ShippingStatus>0)?true:false;
				cb4.Checked = this.order.IsFinished;
				cb5.Checked = this.order.IsCancelled;
			}
		}

		//获取语言标签
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		public string GetProductNo(string id)
		{
			ProductDB productDB = new ProductDB();
			ProductDetails product = productDB.GetProductDetails(int.Parse(id));
			return product.ProductNo;
		}
		public string GetItemNames(string orderProductID)
		{
			string s = "";
			OrderDB db = new OrderDB();
			// Columns are read by position: ordinal 4 gives the text and ordinal 5 a decimal
			// surcharge. A row "Red" with surcharge 5 gives "Red(加收 5 元)<br>", and a zero
			// surcharge adds only the text. With no rows the result is an empty string.
			OleDbDataReader dr = db.GetOrderProductItems(int.Parse(orderProductID));
			if(dr.HasRows)
			{
				s = "<font color=blue>";
				while(dr.Read())
				{
					s += dr.GetString(4) + (dr.GetDecimal(5)==0?"":"(加收 " + dr.GetDecimal(5).ToString() + " 元)") +"<br>";
				}
			}
			dr.Close();
			return s;
		}
		public string GetMemberName(int memberID)
		{
			MemberDB db = new MemberDB();
			return db.GetMemberDetails(memberID).Name;
		}
		public string GetShippingName(int shippingID)
		{
			ShippingDB db = new ShippingDB();
			return db.GetShippingDetails(shippingID).Name;
		}
		public string GetPaymentName(int paymentID)
		{
			PaymentDB db = new PaymentDB();
			return db.GetPaymentDetails(paymentID).Name;
		}
		public string GetIsDiscount(string isDiscount)
		{
			if(isDiscount == "1") return "是";
			else return "否";
		}
		
		// 应付金额
		public string GetPay()
		{
			// For example, TotalPrice 120.5 minus AdvancePayment 20 gives 100.5, which is
			// formatted with two decimals as "100.50".
			decimal total = order.TotalPrice - order.AdvancePayment;
			return string.Format("{0:f}",total);
		}
		//显示订单处理历史记录
		public string GetManageHistory()
		{
			if(Request.QueryString["OrderID"] != null)
			{
				int orderID = int.Parse(Request.QueryString["OrderID"].ToString());
				OrderDB db = new OrderDB();
				return db.GetOrderManageHistory(orderID);
			}
			return "无订单处理记录";
		}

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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			int orderID = int.Parse(Request.QueryString["OrderID"]);
			OrderDB db = new OrderDB();

			OrderDetails orderDetails = db.GetOrderDetails(orderID);

			AdminDB adb = new AdminDB();
			AdminDetails ad = adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);

			// Admins whose Flag is 1 may only save orders whose recorded manager is themselves.
			// Other admins skip this check.
			if(ad.Flag == 1 & db.GetOrderManagerMemberID(orderID) != ad.MemberID)
			{
				Response.Write(WebUtils.ShowMsg("你没有管理此订单的权限"));
				return ;
			}


			MemberDB mdb = new MemberDB();
			ProductDB pdb = new ProductDB();

			// Score moves only when the finished flag changes. Finishing adds the order's Score to
			// the member, un-finishing takes it back, and an unchanged flag leaves it alone.
			if(!orderDetails.IsFinished && cb4.Checked)
				mdb.UpdateMemberScore(order.MemberID, order.Score);

			if(orderDetails.IsFinished && !cb4.Checked)
				mdb.UpdateMemberScore(order.MemberID, -order.Score);

			// Stock follows changes of shipping status to and from 2, the value saved for a
			// checked box. For example, an item of 3 units moves its product's storage by -3 on
			// shipping and by +3 when shipping is undone. This runs before UpdateOrder, so the
			// stored status still holds the old state.
			if(orderDetails.ShippingStatus != 2 && cb3.Checked)
			{
				OleDbDataReader dr = db.GetOrderItems(orderID);
				while(dr.Read())
					pdb.UpdateStorage(int.Parse(dr["ProductID"].ToString()), -int.Parse(dr["Quantity"].ToString()));
				dr.Close();
			}
			else if(orderDetails.ShippingStatus == 2 && !cb3.Checked)
			{
				OleDbDataReader dr = db.GetOrderItems(orderID);
				while(dr.Read())
					pdb.UpdateStorage(int.Parse(dr["ProductID"].ToString()), int.Parse(dr["Quantity"].ToString()));
				dr.Close();
			}			

		
			// The paid and shipped booleans are stored as 2 or 0. The history note starts with the
			// admin's name and the current time, followed by the HTML-encoded message.
			db.UpdateOrder(WebUtils.CurrentUser.MemberID, int.Parse(Request.QueryString["OrderID"]), cb1.Checked, cb2.Checked?2:0, cb3.Checked?2:0, cb4.Checked, cb5.Checked, "<font color=red>Modified By " + WebUtils.CurrentUser.Name + "(" + DateTime.Now.ToString() + ")</font><br>" + HttpUtility.HtmlEncode(txtMessage.Text.Trim()));

			OleDbDataReader dr1 = db.GetOrderItems(orderID);
			// After storage has changed, each item's product is checked. When MiniNum is not -1
			// and Storage is at or below it, email template 4 is filled with the product's name,
			// id and storage and sent to the configured address. The empty catch lets one failing
			// product not stop the others.
			while(dr1.Read())
			{
				//检查产品库存
				try
				{
					ProductDetails product = pdb.GetProductDetails(int.Parse(dr1["ProductID"].ToString()));
					if(product.MiniNum != -1 )
					{
						if(product.Storage <= product.MiniNum)
						{
							//库存警报
							EmailDB edb = new EmailDB();
							EmailDetails de = edb.GetEmailDetails(4);
							WebUtils.SendEMail(config.Email, "商品库存警告", de.Centent.Replace("[ProductName]", product.Name).Replace("[ProductID]", product.ProductID.ToString()).Replace("[Storage]", product.Storage.ToString()));
						}
					}
				}
				catch{}
			}
			dr1.Close();

			Response.Write(WebUtils.ShowMsg("保存成功"));
			// The reload shows the saved state in the summary and checkboxes.
			Response.Write(WebUtils.Redirect("OrderModify.aspx?OrderID=" + Request.QueryString["OrderID"]));
		}
	}
}
