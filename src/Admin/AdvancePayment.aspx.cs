/*
 * Admin list of advance-payment records in a paged grid, with an optional filter by member name.
 * The permission check runs first, and then Bind rebuilds the data source on every bind, because
 * paging is kept only in the grid's CurrentPageIndex. SetPagerInfo stores the grid's id in a
 * hidden field that the jump button later uses to find the grid. Deleting a record first takes its
 * amount back off the member's balance and then removes the record.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class AdvancePayment : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;

		AdvancePaymentDB payment=new AdvancePaymentDB();
		MemberDB memberDB=new MemberDB();
		public MeltaRo.Utility.ConfigDetails config=new MeltaRo.Utility.ConfigDetails();
		public string strChallenge = "";
		public bool uKeyEnabled = false;
		public string strUKeyCode = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB checkAdmin=new AdminDB();
			// Substring test: any Power string containing "AdvancePayment" passes, and
			// Response.End stops the page before any data is loaded.
			if(checkAdmin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("AdvancePayment")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			ConfigDB configura = new ConfigDB();
			config = configura.GetSystemConfig();
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;
			if(!IsPostBack)
				Bind();
		}

		private void Bind()
		{
			// The full table is loaded first and is replaced by one member's rows only when the
			// keyword names an existing member.
			DataTable dt=payment.GetPaymentsTable();
			if(txtKeyword.Text!="")
			{
				if(memberDB.MemberNameExist(txtKeyword.Text.Trim()))
					dt=payment.GetPaymentsTable(memberDB.GetMemberIDByName(txtKeyword.Text.Trim()));
				else
				{
					Response.Write(WebUtils.ShowMsg("没有这个用户"));
					// For an unknown name it returns before binding, so the pager text is not
					// updated.
					return;
				}
			}
			dgList.DataSource=dt;
			dgList.DataBind();

			// The total counts every row of the table, and CurrentPageIndex is zero-based, so 1 is
			// added to show page numbers from 1.
			SetPagerInfo("dgList",dt.Rows.Count,dgList.CurrentPageIndex+1,dgList.PageSize);
		}

		private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
		{
			this.controlID.Value=controlID;

			// Integer division plus one for any remainder gives a rounded-up count: 25 rows at 10
			// per page give 2, plus 1 for the remainder of 5, so 3 pages. Zero rows give 0 pages.
			int pageCount=total/pagesize;
			if(total % pagesize!=0)
				pageCount+=1;

			lblPager.Text="记录总数：<font color=blue>"+total+"</font>条，一共<font color=blue>"+pageCount+"</font>页，当前页：<font color=red>"+currentPage+"</font>";
		}

		#region Web Form Designer generated code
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
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int id=int.Parse(this.dgList.DataKeys[e.Item.ItemIndex].ToString());
			AdvancePaymentDetails payDetail=payment.GetAdvancePaymentDetails(id);
			// The record's details are read before it is deleted, because the delete would remove
			// them. Its amount is added back negated, so an amount of 50 lowers the balance by 50.
			memberDB.UpdateMemberAdvancePayment(payDetail.MemberID,-payDetail.AdvancePayment);
			//添加删除消费记录
			payment.DeleteAdvancePayment(id);
			Bind();
		}

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			// Search starts again at the first page, so a shorter filtered list is not asked for a
			// page it no longer has.
			dgList.CurrentPageIndex=0;
			Bind();
		}

		private void btnJump_Click(object sender, System.EventArgs e)
		{
			// The grid is found by the name stored in the hidden field. The typed page is 1-based,
			// so "3" sets index 2, and a non-numeric entry lands in the catch.
			DataGrid myGrid=(DataGrid)this.FindControl(this.controlID.Value.Trim());
			try
			{
				myGrid.CurrentPageIndex=int.Parse(txtPage.Text.Trim())-1;
				Bind();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}

		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// Only the index is stored here; Bind must run again, because the grid keeps no data
			// between requests.
			dgList.CurrentPageIndex=e.NewPageIndex;
			Bind();
		}
	}
}
