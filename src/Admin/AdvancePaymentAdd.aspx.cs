/*
 * Admin form that records an advance payment for a member. The permission check runs on load, and
 * Response.End stops the request before any handler for an admin without "AdvancePayment". On Add
 * the member name must exist. A payment record is then stored with the amount, the remark, the
 * current admin's name and the current time, and the same amount is added to the member's balance.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class AdvancePaymentAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtCost;
		protected System.Web.UI.WebControls.TextBox txtDoPeople;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.Button btnAdd;

		public MeltaRo.Utility.ConfigDetails  config=new MeltaRo.Utility.ConfigDetails();
		public string strChallenge = "";
		public bool uKeyEnabled = false;
		public string strUKeyCode = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configura= new ConfigDB();
			config = configura.GetSystemConfig();
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;
			AdminDB checkAdmin=new AdminDB();
			if(checkAdmin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("AdvancePayment")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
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
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			AdvancePaymentDB payment=new AdvancePaymentDB();
			MemberDB memberDB=new MemberDB();
			// An unknown name skips both writes and only writes the message in the else branch.
			if(memberDB.MemberNameExist(txtName.Text.Trim()))
			{
				try
				{
					// The amount is parsed before AddAdvancePayment is called, so an amount that
					// cannot be parsed throws into the catch before anything is stored.
					payment.AddAdvancePayment(memberDB.GetMemberIDByName(txtName.Text.Trim()),decimal.Parse(txtCost.Text.Trim()),txtRemark.Text,WebUtils.CurrentUser.Name,DateTime.Now);
					// The member id is looked up again by name, and the amount is parsed again, to
					// raise the balance by the same amount just recorded.
					memberDB.UpdateMemberAdvancePayment(memberDB.GetMemberIDByName(txtName.Text.Trim()),decimal.Parse(txtCost.Text.Trim()));
					Response.Write(WebUtils.ShowMsg("添加成功"));
					Response.Write(WebUtils.Redirect("AdvancePayment.aspx"));
				}
				catch
				{
					Response.Write(WebUtils.ShowMsg("出错,请检查输入是否正确"));
				}
			}
			else
				Response.Write(WebUtils.ShowMsg("没有这个用户,请检查用户名是否正确"));
		}
	}
}
