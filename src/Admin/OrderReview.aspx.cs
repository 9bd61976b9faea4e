/*
 * Lists order reviews in a paged DataGrid, where an admin with the OrderReview power can edit a
 * review's body and reply or delete the review. BindReviews reloads the whole table, rebinds it
 * and adds hover colours to each row. Each command handler first adjusts the edit row or page
 * index, then calls BindReviews so the grid reflects the change.
 */
using System;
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
	/// Summary description for OrderReview.
	/// </summary>
	public class OrderReview : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DataGrid dgReviews;
		public ConfigDetails config = new ConfigDetails();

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
			if(ade.Power.IndexOf("OrderReview") < 0)
			{				
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
			    Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
    
			if(!Page.IsPostBack){
				BindReviews();
			}
		}

		private void BindReviews()
		{
			OrderReviewDB db = new OrderReviewDB();
			dgReviews.DataSource = db.GetOrderReviewsTable();
			dgReviews.DataBind();
			//数据表底色设置
			for(int i=0; i<dgReviews.Items.Count;i++)
			{
				dgReviews.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgReviews.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
		}
		
		/// <summary>
		/// Returns the raw id text when parsing or the lookup throws.
		/// </summary>
		public string GetOrderNo(string orderID)
		{
			try
			{
				OrderDB db = new OrderDB();
				return db.GetOrderNo(int.Parse(orderID));
			}
			catch
			{
				return orderID;
			}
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
			this.dgReviews.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgReviews_PageIndexChanged);
			this.dgReviews.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_CancelCommand);
			this.dgReviews.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_EditCommand);
			this.dgReviews.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_UpdateCommand);
			this.dgReviews.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		//datagrid单元状态取消后的处理
		private void dgReviews_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			dgReviews.EditItemIndex = -1;
			BindReviews();
		}

		//datagrid单元状态删除
		private void dgReviews_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys holds the review id of each row on the current page, indexed by the row's
			// position.
			int id = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());
			OrderReviewDB db = new OrderReviewDB();
			db.DeleteOrderReview(id);
			// If the deleted review was the only row on a later page, the grid steps back one
			// page, for example from index 2 to 1, so it is not bound to a page past the end.
			if(dgReviews.Items.Count == 1 && dgReviews.CurrentPageIndex > 0)
				dgReviews.CurrentPageIndex = dgReviews.CurrentPageIndex - 1;
			BindReviews();
		}

		private void dgReviews_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			dgReviews.EditItemIndex = e.Item.ItemIndex;
			BindReviews();
		}
		
		private void dgReviews_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{			
			
			int id = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());
			// The edited row's text boxes hold the new body and reply.
			TextBox txtBody = (TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtBody");
			TextBox txtReply = (TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtReply");
		
			OrderReviewDB db = new OrderReviewDB();
			db.UpdateOrderReview(id, txtBody.Text.Trim(), txtReply.Text.Trim());
			
			// Leaving edit mode before rebinding shows the saved row as plain text again.
			dgReviews.EditItemIndex = -1;
			BindReviews();
		}

		private void dgReviews_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgReviews.CurrentPageIndex = e.NewPageIndex;
			BindReviews();
		}
	}
}
