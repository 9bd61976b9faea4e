/*
 * Admin form that sets a new password for a named member, pre-filled from the MemberName query
 * value when one is given. Unlike the other admin pages, the checks run in btnSubmit_Click, not
 * Page_Load. The admin needs "MemberManage" in Power, admins with Flag below 3 cannot target
 * member ID 1, and the admin's own password must match before UpdatePW stores the new one.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// MemberPassModify 的摘要说明。
	/// </summary>
	public class MemberPassModify : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtMemberName;
		protected System.Web.UI.WebControls.TextBox txtNewPassword;
		protected System.Web.UI.WebControls.TextBox txtManagerPassword;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.Button btnCancel;
		private MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
		public string strChallenge;
		public bool uKeyEnabled;
		public string strUKeyCode;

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
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB = new ConfigDB();
			config = configDB.GetSystemConfig();
			//UKey相关的属性
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

			if (!IsPostBack)
				if (Request.QueryString["MemberName"] != null) txtMemberName.Text = Request.QueryString["MemberName"].Trim();
		}

		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			// With no current user the click does nothing and writes no message.
			if (WebUtils.CurrentUser!=null)
			{
				AdminDB adb = new AdminDB();
				if (adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberManage")<0)//如果该用户没有访问的权限
				{
					Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
					Response.Write(WebUtils.Redirect("Main.aspx"));
					// return ends only this handler, so the page still renders after the written
					// script.
					return;
				}
				if (adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Flag < 3 && memberDB.GetMemberIDByName(txtMemberName.Text.Trim())==1)
				{
					Response.Write(WebUtils.ShowMsg("您没有权限修改超级管理员的密码"));
					Response.Write(WebUtils.Redirect("Member.aspx"));
					return;
				}

				MeltaRoMD5 MD5Helper = new MeltaRoMD5();
				int memberID = memberDB.GetMemberIDByName(txtMemberName.Text.Trim());
				// GetMemberIDByName returning 0 is treated as no such member.
				if (memberID!=0)
				{
					// The typed admin password goes through MD5Encrypt with the same arguments
					// used for the new password below. It is then compared with the current user's
					// stored password after trimming.
					if (WebUtils.CurrentUser.Password.Trim() == MD5Helper.MD5Encrypt(txtManagerPassword.Text.Trim(),16))
					{
						memberDB.UpdatePW(memberID,MD5Helper.MD5Encrypt(txtNewPassword.Text.Trim(),16));
						Response.Write(WebUtils.ShowMsg("操作已成功!"));
					}
					else Response.Write(WebUtils.ShowMsg("您的管理密码有误,请重新操作!"));
				}
				else Response.Write(WebUtils.ShowMsg("用户名有误,请检查!"));
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Member.aspx");
		}



	}
}
