/*
 * Lets a signed-in member change their password. Page_Load sends a visitor with no current user to
 * the login page with a return URL back here; otherwise it loads the configuration and member into
 * public fields. btnSubmit_Click checks the old password against the stored hash and requires a
 * non-empty new password that matches the confirmation. It then saves the new hash and refreshes
 * Session["CurrentUser"]. Every outcome writes a message and a redirect back to this page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// ChangePW 的摘要说明。
	/// </summary>
	public class ChangePW : System.Web.UI.Page
	{
        public ConfigDetails config = new ConfigDetails();
		public MemberDetails user = new MemberDetails();
		protected System.Web.UI.WebControls.TextBox txtOldPW;
		protected System.Web.UI.WebControls.TextBox txtNewPW;
        protected System.Web.UI.WebControls.TextBox txtCPW;
        protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(WebUtils.CurrentUser == null)
			{
                // The return URL uses the ShopFolder app setting, for example "shop/" gives
                // Login.aspx?ReturnUrl=/shop/ChangePW.aspx.
                string url = "Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "ChangePW.aspx";
                if(config.html != "")
                    url = "Login." + config.html + "?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "ChangePW." + config.html;
                // Redirect stops processing of this request.
                Response.Redirect(url);
			}
			else
			{
                ConfigDB configDB = new ConfigDB();
                config = configDB.GetSystemConfig();

                if(WebUtils.CurrentUser != null)
                {
                    user = WebUtils.CurrentUser;
                    // A member named "anonymous" counts as not signed in. A message and a redirect
                    // to default.aspx are written, but the page still goes on rendering.
                    if(WebUtils.CurrentUser.Name == "anonymous")
                    {
                        Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                        Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "default.aspx"));
                    }
                }
			}
		}

        /// <summary>
        /// 获取资源字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        public string GetFrameCss(string cssMember,string defaultCss)
        {
            if(cssMember.Trim() == "")
                return defaultCss;
            else
                return cssMember;
        }

        public string GetTitlePic(string picMember,string title)
        {
            if(picMember.Trim() == "")
                return "<span class=tt>" + title + "</span>";
            else
                return "<img src=" + picMember + " border=0 alt=" + title + ">";
        }

        /// <summary>
        /// Unlike GetTitlePic, a blank picture falls back to images/items.gif.
        /// </summary>
        public string GetItemPic(string picMember,string title)
        {
            if(picMember.Trim() == "")
                return "<img src=images/items.gif border=0>";
            else
                return "<img src=" + picMember + " border=0 alt=" + title + ">";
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
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

        private void btnSubmit_Click(object sender, System.EventArgs e)
        {
            MeltaRoMD5 MD5 = new MeltaRoMD5();
            // The typed old password is trimmed and run through MD5Encrypt with 16, and the result
            // is compared with the session member's Password.
            string passwordOld = MD5.MD5Encrypt(txtOldPW.Text.Trim(),16);
			// The empty check uses the untrimmed new-password text.
			if(passwordOld != WebUtils.CurrentUser.Password || txtNewPW.Text == "")
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPasswordIncorrect")));
                Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "ChangePW.aspx"));
                return;
            }

            // The confirmation is compared as raw text, so "abc " and "abc" differ here even
            // though only trimmed text is hashed.
            if(txtNewPW.Text != txtCPW.Text)
            {
                Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPasswordIncorrect")));
                Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "ChangePW.aspx"));
                return;
            }

            string passwordNew = MD5.MD5Encrypt(txtNewPW.Text.Trim(),16);
            MemberDB db = new MemberDB();
            // The trimmed new password is hashed the same way as the old one before storing.
            db.UpdatePW(WebUtils.CurrentUser.MemberID,passwordNew);  //更新密码
            // The session entry is replaced with a fresh read so that later requests see the new
            // password hash.
            Session["CurrentUser"] = db.GetMemberDetails(WebUtils.CurrentUser.MemberID); //更新用户数据
            Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
            Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "ChangePW.aspx"));

        }
	}
}
