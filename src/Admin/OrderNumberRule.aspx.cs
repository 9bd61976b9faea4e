/*
 * Shows and saves the order number rule, kept in config record 1 as one pipe-separated string of
 * pattern, time format and digit count. Page_Load checks the admin's power. On first load it
 * splits the stored string into three text boxes or, if there are fewer than three parts, writes a
 * default rule. btnSave_Click validates the digit count and writes all three values back.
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
	/// Summary description for OrderNumberRule.
	/// </summary>
	public class OrderNumberRule : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button btnSave;
		public ConfigDetails config = new ConfigDetails();
		protected System.Web.UI.WebControls.TextBox txtOrderNumberRule;
		protected System.Web.UI.WebControls.TextBox txtTimeFormat;
		protected System.Web.UI.WebControls.TextBox txtOrderNum;
		protected System.Web.UI.WebControls.Button btnCancel;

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
			if(ade.Power.IndexOf("OrderNumberRule") < 0)
			{				
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
			    Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if(!Page.IsPostBack){
				string orderNumberRule = CfgDB.GetOrderNumberRule(1);
				// For example, "{Area}{Time}{Number}|yymmdd|6" splits into three parts; any parts
				// beyond the third are ignored.
				string[] strarr = orderNumberRule.Split('|');
				if(strarr.Length>2)
				{
					txtOrderNumberRule.Text = strarr[0].ToString();
					txtTimeFormat.Text = strarr[1].ToString();
					txtOrderNum.Text = strarr[2].ToString();
				}
				else
				{
					// The text boxes stay empty on this request, and the default appears only
					// after a reload.
					CfgDB.UpdateOrderNumberRule(1, "{Area}{Time}{Number}", "yymmdd", 6);
				}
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		// 更新数据
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			ConfigDB db = new ConfigDB();
			int orderNum;
			// A non-integer digit count stops the save with a message, so nothing is written.
			if(!int.TryParse(txtOrderNum.Text.Trim(), out orderNum))
			{
				Response.Write(WebUtils.ShowMsg("序号位数填写不正确"));
				return;
			}
			db.UpdateOrderNumberRule(1, txtOrderNumberRule.Text.Trim(), txtTimeFormat.Text.Trim(), orderNum);
			Response.Write(WebUtils.ShowMsg("设置成功"));
		}
	}
}
