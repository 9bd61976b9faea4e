/*
 * Edits one stored email template, chosen by the numeric "type" query value. On the first request
 * the template text goes into the rich-text editor, and for types 1 to 5 a title and a list of
 * placeholder tokens are shown. Save inserts a row when none exists for that type and updates it
 * otherwise. Access requires "Email" somewhere in the admin's Power string.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using MeltaRo.Utility;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Email 的摘要说明。
	/// </summary>
	public class Email : System.Web.UI.Page
	{
		#region 声明成员控件
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Label lbHelp;
		protected System.Web.UI.WebControls.Label lbTitle;
		#endregion
        #region 声明成员变量
        public ConfigDetails config = new ConfigDetails();

        public string strChallenge = "";

        public bool uKeyEnabled = false;
        public string strUKeyCode = "";
        #endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB=new ConfigDB();
			config=configDB.GetSystemConfig();
			
            strChallenge = WebUtils.GetUKeyChallengeString();

            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;
			
			// The editor's image gallery path is built by joining the VirtualDir app setting,
			// config.Path and "upload/uploadfiles". For example, "/" + "shop/" gives
			// "/shop/upload/uploadfiles".
			ftbContent.ImageGalleryPath=ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";

			//判断他是否有对该页面的权限
			AdminDB adminDB=new AdminDB();
			// Substring test, so any Power string containing "Email" passes; Response.End stops
			// the request for everyone else.
			if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Email")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if(!IsPostBack)
			{
				string type=Request.QueryString["type"];
				EmailDB emailDB=new EmailDB();
				// The type value must be present and numeric, or int.Parse throws. The content is
				// loaded for any number, even outside 1 to 5.
				EmailDetails email=emailDB.GetEmailDetails(int.Parse(type));
				ftbContent.Text=email.Centent;
				// Only types 1 to 5 set the title and help text; any other type leaves both labels
				// as the markup defines them.
				if(type=="1")
				{
					lbTitle.Text="注册邮件";
					lbHelp.Text="[Name]代表用户名<br>[Password]代表密码<br>[AddTime]代表注册时间";
				}
				if(type=="2")
				{
					lbTitle.Text="忘记密码";
					lbHelp.Text="[Password]代表密码";
				}
				if(type=="3")
				{
					lbTitle.Text="订单邮件";
                    lbHelp.Text = "[OrderNumber]代表订单号<br>[Pay]代表需付款<br>[Order]代表订单内容";
				}
				if(type=="4")
				{
					lbTitle.Text="库存警告";
					lbHelp.Text="[ProductName]代表商品名称<br>[ProductID]代表商品ID<br>[Storage]代表库存量";
				}
				if(type=="5")
				{
					lbTitle.Text="留言反馈";
					lbHelp.Text="[Review]代表顾客留言<br>[Reply]代表商家回复";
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

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			EmailDB emailDB=new EmailDB();
			// The count for the type decides between insert and update, so saving works even when
			// no template row exists yet.
			if(emailDB.GetEmailIDCount(int.Parse(Request.QueryString["type"]))==0)
			{
				emailDB.AddEmail(int.Parse(Request.QueryString["type"]),ftbContent.Text);
			}
			else
			{
				emailDB.UpdateEmail(int.Parse(Request.QueryString["type"]),ftbContent.Text);
			}
			Response.Write(WebUtils.ShowMsg("保存成功"));
		}
	}
}
