/*
 * Admin order search page. Page_Load checks the admin's power string and level, then on the first
 * load BindOrderList turns query-string filters into a WHERE clause, stores it in Session["keys"],
 * binds the grid and fills each row's handler dropdown. The search button never queries directly:
 * it redirects back here with the filters in the query string, so every search arrives as a fresh
 * GET, and BindKeys copies those parameters back into the form. The paging, jump, delete and save
 * handlers post back and call BindOrderList again. The print button opens a page that replays the
 * filter saved in the session.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// OrderList 的摘要说明
	/// </summary>
	public class OrderList : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DataGrid dgOrderList;
		protected System.Web.UI.WebControls.DropDownList ddlKeyType;
		protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.DropDownList ddlConfirmed;
		protected System.Web.UI.WebControls.DropDownList ddlPayed;
		protected System.Web.UI.WebControls.DropDownList ddlShipped;
		protected System.Web.UI.WebControls.DropDownList ddlFinished;
		protected System.Web.UI.WebControls.DropDownList ddlCancelled;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.WebControls.Label lblTitleInfo;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
		protected HtmlInputHidden controlID;
		protected System.Web.UI.WebControls.Button btnUpdateManagers;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected HtmlInputHidden Hidden1;
		protected System.Web.UI.WebControls.Button bt_print;

		/// <summary>
		/// Loads the system config and the u-key fields on every request, postbacks included,
		/// before any permission check.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
                  
			ConfigDB configdb = new ConfigDB();
			config = configdb.GetSystemConfig();			
			
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

            
            //检查管理员权限
			AdminDB admindb = new AdminDB();
			// The check is a substring search of the Power string, so "OrderManage" anywhere in it
			// grants access. Response.End stops the request, so nothing below runs for an admin
			// without that power.
			if(admindb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("OrderManage") < 0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
            
            //判断当前管理员级别
			AdminDetails admindetails = admindb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// Only Flag 3 keeps column 0 and the save-handlers button; BindOrderList hides more
			// columns for Flag 1.
			if (admindetails.Flag!=3)
			{
				dgOrderList.Columns[0].Visible = false;
                btnUpdateManagers.Visible      = false;
			}
            
			
			// The list is bound only on the first request, so on postbacks the grid and its
			// dropdowns come back from view state. That keeps the chosen handlers and ticked
			// checkboxes until an event handler reads them.
			if(!IsPostBack)
			{
				// Seeds the session filter with an empty string so the print page has a value even
				// before any search.
				if(Session["keys"] == null) Session["keys"] = "";
				if(Request.QueryString["AdminMemberID"] != null)
				{
					MemberDB memberdb = new MemberDB();
					// int.Parse throws if AdminMemberID is not a number.
					lblTitleInfo.Text = "--正在查看<font color=red>" + memberdb.GetMemberNameByMemberID(int.Parse(Request.QueryString["AdminMemberID"])) + "</font>所管理的订单";
				}
				BindOrderList();
				BindKeys();
			}
		}

		/// <summary>
		/// Each query-string filter appends one condition, and haschar records whether WHERE has
		/// been written so later conditions start with AND. Example: OrderNo=12&amp;IsPayed=1 gives
		/// " WHERE OrderNo LIKE '%12%' AND  PayStatus = 1".
		/// </summary>
		private void BindOrderList()
		{
			bool haschar = false;
			string strWhere = "";
            Hidden1.Value="";
			if(Request.QueryString["AdminMemberID"] != null)
			{
				strWhere += haschar ? " AND " : " WHERE ";
				strWhere += "LastModify = " + SqlNumber(Request.QueryString["AdminMemberID"]) ;
				haschar = true;
			}
			if(Request.QueryString["OrderNo"] != null)
			{
				strWhere += haschar ? " AND " : " WHERE ";
				strWhere += "OrderNo LIKE '%" + SqlText(Request.QueryString["OrderNo"]) + "%'" ;
				haschar = true;
			}
			if(Request.QueryString["Name"] != null)
			{
				strWhere += haschar ? " AND " : " WHERE ";
				// Uses a subquery on Member, so any order whose member name contains the text
				// matches.
				strWhere += "MemberID in (select MemberID from Member where [Name] LIKE '%" + SqlText(Request.QueryString["Name"]) + "%')";
				haschar = true;
			}
            if (Request.QueryString["IsConfirmed"] != null)
            {
                strWhere += haschar ? " AND " : " WHERE ";
                strWhere += "IsConfirmed = " + SqlNumber(Request.QueryString["IsConfirmed"]);
                haschar = true;
            }
            if (Request.QueryString["IsPayed"] != null)
            {
                strWhere += haschar ? " AND " : " WHERE ";
                strWhere += " PayStatus = " + SqlNumber(Request.QueryString["IsPayed"]);
                haschar = true;
            }
            if (Request.QueryString["IsShipped"] != null)
            {
                strWhere += haschar ? " AND " : " WHERE ";
                strWhere += " ShippingStatus = " + SqlNumber(Request.QueryString["IsShipped"]);
                haschar = true;
            }
            if (Request.QueryString["IsFinished"] != null)
            {
                strWhere += haschar ? " AND " : " WHERE ";
                strWhere += " IsFinished = " + SqlNumber(Request.QueryString["IsFinished"]);
                haschar = true;
            }
            if (Request.QueryString["IsCancelled"] != null)
            {
                strWhere += haschar ? " AND " : " WHERE ";
                strWhere += " IsCancelled = " + SqlNumber(Request.QueryString["IsCancelled"]);
                haschar = true;
            }
			if(Request.QueryString["DateFrom"] != null)
			{
				strWhere += haschar ? " AND " : " WHERE ";
				// A DbType of "SqlServer" uses the day keyword; any other value uses the 'd'
				// interval string. DateDiff(day, OrderTime, DateFrom) is DateFrom minus OrderTime
				// in days, so "< 1" keeps orders on or after the DateFrom day.
				if(System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim()=="SqlServer")
					strWhere += " DateDiff(day, OrderTime, '" + SqlText(Request.QueryString["DateFrom"]) + "') < 1" ;
				else
					strWhere += " DateDiff('d', OrderTime, '" + SqlText(Request.QueryString["DateFrom"]) + "') < 1" ;
				haschar = true;
			}
			if(Request.QueryString["DateTo"] != null)
			{
				strWhere += haschar ? " AND " : " WHERE ";
				// "> -1" means DateTo minus OrderTime is at least zero, which keeps orders up to
				// and including the DateTo day.
				if(System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim()=="SqlServer")
					strWhere += " DateDiff(day, OrderTime, '" + SqlText(Request.QueryString["DateTo"]) + "') > -1" ;
				else
					strWhere += " DateDiff('d', OrderTime, '" + SqlText(Request.QueryString["DateTo"]) + "') > -1" ;
				haschar = true;
			}
	
			//如果是根据管理员身份来的话
			AdminDB admindb = new AdminDB();
			OrderDB orderdb = new OrderDB();
			AdminDetails admindetails = admindb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);			
			// A Flag 1 admin sees only orders whose LastModify is their own member ID, ANDed with
			// any query-string filters. They also lose the handler and delete columns and buttons.
			if(admindetails.Flag==1)
			{
				strWhere += haschar ? " AND " : " WHERE ";
				strWhere += "LastModify = " + admindetails.MemberID;
				dgOrderList.Columns[0].Visible = false;
				btnUpdateManagers.Visible      = false;
				dgOrderList.Columns[1].Visible = false;
				btnDelete.Visible              = false;

			}

            
            
            
			// Saved before the query runs so OrderListPrint replays exactly this filter; every
			// rebind overwrites it.
			Session["keys"] = strWhere;
			DataTable dt = orderdb.SearchOrdersTable(strWhere).Tables[0];
            		
			dgOrderList.DataSource = dt;
			dgOrderList.DataBind();
			
			MemberDB memberdb = new MemberDB();
			// Each row's dropdown is rebuilt after DataBind: value "0" is the unassigned
			// placeholder, then one item per normal admin, labelled by member name and valued by
			// member ID. A new reader is opened for every row and closed at the end of that
			// iteration.
			foreach(DataGridItem dgi in dgOrderList.Items)
			{	
				//取得控件
				DropDownList ddlManagers = (DropDownList) dgi.FindControl("ddlManagers");
				ddlManagers.Items.Clear();
				ListItem item = new ListItem("未指定跟单员","0");
				ddlManagers.Items.Add(item);

				//从数据库取出管理员，绑定到下拉列表
				OleDbDataReader drMembers = admindb.GetNormalAdmins();
				while(drMembers.Read())
				{					
					ListItem it= new ListItem(memberdb.GetMemberNameByMemberID(int.Parse(drMembers["MemberID"].ToString())),drMembers["MemberID"].ToString());
					ddlManagers.Items.Add(it);
				}

				// Setting SelectedValue throws when the order's handler ID is not in the list or
				// the lookup fails. The empty catch then leaves the placeholder selected.
				try
				{
					//选择中当前订单的跟单员		
					ddlManagers.SelectedValue = orderdb.GetOrderManagerMemberID(int.Parse(dgOrderList.DataKeys[dgi.ItemIndex].ToString())).ToString();
				}
				catch{}

				drMembers.Close();
			}

			// total counts every row of the result, not just the visible page; currentPage is made
			// 1-based for display.
			SetPagerInfo("dgOrderList", dt.Rows.Count, dgOrderList.CurrentPageIndex + 1, dgOrderList.PageSize);

			// Adds hover highlighting to each rendered row; mouse-out restores a fixed background
			// colour.
			for(int i = 0; i < dgOrderList.Items.Count; i++)
			{
				dgOrderList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgOrderList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
		}

		/// <summary>
		/// Returns the integer as text, or "0" for anything int.TryParse rejects, so "12abc" and
		/// null both become "0".
		/// </summary>
		private static string SqlNumber(string value)
		{
			int number;
			return int.TryParse(value, out number) ? number.ToString() : "0";
		}

		/// <summary>
		/// Doubles each single quote so the value stays inside its quoted literal, e.g. O'Neil
		/// becomes O''Neil; null becomes "".
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? "" : value.Replace("'", "''");
		}

		/// <summary>
		/// Stores the grid's ID in the hidden controlID field, which btnJump_Click uses to find the
		/// grid. Pages is a ceiling division: 45 orders at 20 per page give 2 with a remainder, so
		/// 3.
		/// </summary>
		private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
		{
			this.controlID.Value = controlID;
			int Pages = total / pagesize;
			if(total % pagesize != 0) Pages++;
			lblPager.Text = "订单总数：<font color=blue>" + total + "</font>个，一共<font color=blue>" + Pages + "</font>页，当前页：<font color=red>" + currentPage + "</font>";
		}

		/// <summary>
		/// Copies the query-string filters back into the search form, so after btnSearch_Click's
		/// redirect the controls show the filter behind the list. If both keys are present,
		/// MemberID's ddlKeyType index replaces OrderID's.
		/// </summary>
		private void BindKeys()
		{
			if(Request.QueryString["OrderID"] != null)
			{
				ddlKeyType.SelectedIndex = 0;
				txtKeyword.Text  = Request.QueryString["OrderID"];
			}
			if(Request.QueryString["MemberID"] != null)
			{
				ddlKeyType.SelectedIndex = 1;
				txtKeyword.Text  = Request.QueryString["MemberID"];
			}
            if (Request.QueryString["IsConfirmed"] != null) ddlConfirmed.SelectedValue = Request.QueryString["IsConfirmed"];
            if (Request.QueryString["IsPayed"] != null) ddlPayed.SelectedValue = Request.QueryString["IsPayed"];
            if (Request.QueryString["IsShipped"] != null) ddlShipped.SelectedValue = Request.QueryString["IsShipped"];
            if (Request.QueryString["IsFinished"] != null) ddlFinished.SelectedValue = Request.QueryString["IsFinished"];
            if (Request.QueryString["IsCancelled"] != null) ddlCancelled.SelectedValue = Request.QueryString["IsCancelled"];
            if (Request.QueryString["DateFrom"] != null) txtDateFrom.Text = Request.QueryString["DateFrom"];
            if (Request.QueryString["DateTo"] != null) txtDateTo.Text = Request.QueryString["DateTo"];
		}

		/// <summary>
		/// These helpers take a bound ID as a string, int.Parse it and load the record only to
		/// return its Name, one query per call.
		/// </summary>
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
		/// Subtracts the advance from the total and formats with two decimals: "120.5" and "20"
		/// give "100.50".
		/// </summary>
		public string GetPay(string total, string advance)
		{
			return string.Format("{0:f}", decimal.Parse(total) - decimal.Parse(advance));
		}

		/// <summary>
		/// Loads the order and builds four coloured tags, blue for reached and red for not;
		/// PayStatus and ShippingStatus count as reached when above zero. A cancelled order
		/// replaces all four with one plain tag.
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


		/// <summary>
		/// Filled in Page_Load from the system configuration on each request.
		/// </summary>
		public ConfigDetails config = new ConfigDetails();
		public string strChallenge;
		public bool uKeyEnabled;
		public string strUKeyCode;		

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Load and control event handlers are
        /// wired before those events fire.
        /// </summary>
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
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.btnUpdateManagers.Click += new System.EventHandler(this.btnUpdateManagers_Click);
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            this.bt_print.Click += new System.EventHandler(this.bt_print_Click);
            this.dgOrderList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgOrderList_PageIndexChanged);
            this.dgOrderList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgOrderList_DeleteCommand);
            this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
            this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Builds a query string instead of binding directly. The selected key type's value becomes
		/// the parameter name for the keyword, and index 0 of each status dropdown means no filter.
		/// AdminMemberID is carried over, and the date range is added only when both dates are
		/// filled. The redirect reloads the page with IsPostBack false.
		/// </summary>
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			string param = "";
			param = ddlKeyType.SelectedValue + "=" + txtKeyword.Text.Trim();
			param += ddlConfirmed.SelectedIndex > 0 ? "&IsConfirmed=" + ddlConfirmed.SelectedValue : "";
			param += ddlPayed.SelectedIndex > 0 ? "&IsPayed=" + ddlPayed.SelectedValue : "";
			param += ddlShipped.SelectedIndex > 0 ? "&IsShipped=" + ddlShipped.SelectedValue : "";
			param += ddlFinished.SelectedIndex > 0 ? "&IsFinished=" + ddlFinished.SelectedValue : "";
			param += ddlCancelled.SelectedIndex > 0 ? "&IsCancelled=" + ddlCancelled.SelectedValue : "";
			if(Request.QueryString["AdminMemberID"] != null) param += "&AdminMemberID=" + Request.QueryString["AdminMemberID"];
            if (txtDateFrom.Text != "" && txtDateTo.Text != "") param += "&DateFrom=" + txtDateFrom.Text.Trim() + "&DateTo=" + txtDateTo.Text.Trim();
			Response.Redirect("OrderList.aspx?" + param);
		}

		/// <summary>
		/// Deletes the order's products and reviews before the order itself, then rebinds so the
		/// row disappears.
		/// </summary>
		private void dgOrderList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			OrderDB orderdb = new OrderDB();
			orderdb.DeleteOrderProduct(int.Parse(dgOrderList.DataKeys[e.Item.ItemIndex].ToString()));
			orderdb.DeleteOrderReviews(int.Parse(dgOrderList.DataKeys[e.Item.ItemIndex].ToString()));
			orderdb.DeleteOrder(int.Parse(dgOrderList.DataKeys[e.Item.ItemIndex].ToString()));
			BindOrderList();
		}

		/// <summary>
		/// The entered page number is 1-based, so 1 maps to index 0. A non-numeric entry, or an
		/// index the grid rejects when BindOrderList binds, lands in the catch, which shows a
		/// message and sends the browser back.
		/// </summary>
		private void btnJump_Click(object sender, System.EventArgs e)
		{
			DataGrid dgControl = (DataGrid) this.FindControl(controlID.Value.Trim());
			try
			{
				dgControl.CurrentPageIndex =  int.Parse(txtPage.Text.Trim()) -1;
				BindOrderList();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}

		/// <summary>
		/// Rebinding is needed because the grid is bound only on the first request or inside these
		/// handlers.
		/// </summary>
		private void dgOrderList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgOrderList.CurrentPageIndex = e.NewPageIndex;
			BindOrderList();
		}

		/// <summary>
		/// Saves each visible row's dropdown choice as that order's handler, "0" for the
		/// placeholder, without rebinding.
		/// </summary>
		private void btnUpdateManagers_Click(object sender, System.EventArgs e)
		{			
			OrderDB orderdb = new OrderDB();
			//遍历datagrid
			foreach(DataGridItem dgi in dgOrderList.Items)
			{
				//取得控件
				DropDownList ddlManagers = ((DropDownList) dgi.FindControl("ddlManagers"));
                //保存
				orderdb.UpdateOrderManager(int.Parse(dgOrderList.DataKeys[dgi.ItemIndex].ToString()), int.Parse(ddlManagers.SelectedValue.Trim()));

			}
		}

		/// <summary>
		/// Walks the visible rows and deletes each checked order in the same three steps as the row
		/// delete command. After any deletion it resets to page 0, since the remaining orders may
		/// fill fewer pages.
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			OrderDB orderdb = new OrderDB();
			int count = 0;
			for(int i=0; i<dgOrderList.Items.Count; i++)
			{
				CheckBox cb = (CheckBox) dgOrderList.Items[i].FindControl("deleteCheckbox");
				if(cb.Checked)
				{
					count++;
					orderdb.DeleteOrderProduct(int.Parse(dgOrderList.DataKeys[i].ToString()));
					orderdb.DeleteOrderReviews(int.Parse(dgOrderList.DataKeys[i].ToString()));
					orderdb.DeleteOrder(int.Parse(dgOrderList.DataKeys[i].ToString()));
				}
			}
			if(count != 0)
			{
				dgOrderList.CurrentPageIndex = 0;
				BindOrderList();
			}
			else 
				Response.Write(WebUtils.ShowMsg("请先选择订单再进行删除操作"));
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

        /// <summary>
        /// Opens OrderListPrint in a new window through a script written into the response. That
        /// page reads the filter BindOrderList last stored in Session["keys"].
        /// </summary>
        private void bt_print_Click(object sender, System.EventArgs e)
        {
            Response.Write("<script>window.open('OrderListPrint.aspx','print','top=0,left=0, toolbar=no, menubar=no,resizable=yes,location=no,status=no')</script>");
          
        }
	}
}
