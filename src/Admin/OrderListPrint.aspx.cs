/*
 * Print view of the order list. Page_Load loads the config, then binds the grid with the WHERE
 * clause OrderList last stored in Session["keys"], and binds nothing when the session holds none.
 * The public helpers turn each row's bound IDs into names, amounts, handler names and status tags
 * in the same way as the list page.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaRo.Utility;


namespace MeltaRo.WebUI.Admin
{
	public class OrderListPrint : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgOrderList;
		

                  
		public ConfigDetails config = new ConfigDetails();
		public string strChallenge;
		public bool uKeyEnabled;
		public string strUKeyCode;


		/// <summary>
		/// Runs on every request with no postback check, so each load queries again.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			ConfigDB configdb = new ConfigDB();
			config = configdb.GetSystemConfig();		
			
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

			if(Session["keys"] != null) bind(Session["keys"].ToString());
			
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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

		/// <summary>
		/// keys goes to SearchOrdersTable unchanged, so the printout shows the same orders as the
		/// list, including the Flag 1 LastModify restriction.
		/// </summary>
		public void bind(string keys)
		{
			OrderDB orderdb = new OrderDB();
			MemberDB memberdb = new MemberDB();

			DataTable dt = orderdb.SearchOrdersTable(keys).Tables[0];
            		
			dgOrderList.DataSource = dt;
			dgOrderList.DataBind();
		}

		/// <summary>
		/// Total minus advance with two decimals, e.g. "80" and "30.25" give "49.75".
		/// </summary>
		public string GetPay(string total, string advance)
		{
			return string.Format("{0:f}", decimal.Parse(total) - decimal.Parse(advance));
		}
		

		public string GetShippingName(string shippingID)
		{
			ShippingDB shippingdb = new ShippingDB();
			return shippingdb.GetShippingDetails(int.Parse(shippingID)).Name;
		}

		public string GetPaymentName(string paymentID)
		{
			PaymentDB paymentdb = new PaymentDB();
			return paymentdb.GetPaymentDetails(int.Parse(paymentID)).Name;
		}
		
		public string GetMemberName(string memberID)
		{
			MemberDB memberdb = new MemberDB();
			return memberdb.GetMemberDetails(int.Parse(memberID)).Name;
		}



		/// <summary>
		/// Returns the handler's member name, or the unassigned placeholder text when the ID is not
		/// a number or either lookup throws.
		/// </summary>
		public string GetMember(string orderID)
		{
			string username = "未指定跟单员";
			OrderDB orderdb = new OrderDB();
			try
			{
				int managerID = orderdb.GetOrderManagerMemberID(int.Parse(orderID));
				MemberDB memberdb = new MemberDB();
				username = memberdb.GetMemberNameByMemberID(managerID) ;
			}	
			catch{}
			return username;
		}

		/// <summary>
		/// Follows the same rules as the list page: four blue or red tags, replaced by a single tag
		/// when the order is cancelled.
		/// </summary>
		public string GetStatus(string orderID)
		{
			OrderDB orderdb = new OrderDB();
			OrderDetails od = orderdb.GetOrderDetails(int.Parse(orderID));
			string status = "";
			status += od.IsConfirmed ? "<font color=blue>[" + GetResourceString("OrderConfirmed") + "]</font>" : "<font color=red>[" + GetResourceString("OrderNotConfirmed") + "]</font>";
			status += od.PayStatus > 0 ? "<font color=blue>[" + GetResourceString("OrderPayed") + "]</font>" : "<font color=red>[" + GetResourceString("OrderNotPayed") + "]</font>";
			status += od.ShippingStatus > 0 ? "<font color=blue>[" + GetResourceString("OrderShipped") + "]</font>" : "<font color=red>[" + GetResourceString("OrderNotShipped") + "]</font>";
			status += od.IsFinished ? "<font color=blue>[" + GetResourceString("OrderFinished") + "]</font>" : "<font color=red>[" + GetResourceString("OrderNotFinished") + "]</font>";
			if(od.IsCancelled) status = "[" + GetResourceString("OrderCancelled")+ "]";
			return status;

		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
	}
}
