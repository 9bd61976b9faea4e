/*
 * Signs a member out of the shop and, when the forum is enabled, out of the forum, then redirects.
 * Page_Load first expires the host-named "Login" cookie, then clears the session only if a member
 * is stored in it. It then picks a destination: a ReturnUrl accepted by WebUtils.IsLocalUrl, the
 * admin home when a type parameter is present, or the shop home page named by config.html.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Web.Mail;

   
    using MeltaRo.Utility;
    using System.Web.UI.WebControls.WebParts;

    /// <summary>
    /// Summary description for Logout.
    /// </summary>
    public class Logout : Page
    {
        public ConfigDetails config =new  ConfigDetails();
        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            if (Request.Cookies[Request.ServerVariables["SERVER_NAME"] + "Login"]!=null)
            {
                HttpCookie LoginCookie = Request.Cookies[Request.ServerVariables["SERVER_NAME"] + "Login"];
                // Sending the cookie back with an expiry one minute in the past makes the browser
                // drop it, so the stored member id no longer restores a login.
                LoginCookie.Expires = System.DateTime.Now.AddMinutes(-1);
                Response.Cookies.Add(LoginCookie);
            }

            // With no member in session, the session and forum are left as they are, and only the
            // cookie expiry and the redirect apply.
            if (Session["CurrentUser"]!=null)
            {
                Session["CurrentUser"]=null;
                FormsAuthentication.SignOut();
                Session.Abandon();
                // Forum logout errors are ignored so the redirect still happens.
                try
                {
                	if(WebUtils.UseBBS()=="1") //启用论坛
                		LogoutBBS();
                    
                }catch{}
            }

           
            if (WebUtils.IsLocalUrl(Request.QueryString["ReturnUrl"]))
            {
                Response.Redirect(Request.QueryString["ReturnUrl"]);
            }
            else if (Request.QueryString["type"]!=null)
            {
                Response.Redirect("admin/default.aspx");
            
            }
            else
            {
                string Url="default.aspx";
                if(config.html!="")
                    Url="index."+config.html;
                Response.Redirect(Url);
            }
   
      
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }


		/// <summary>
		/// 退出登陆论坛
		/// </summary>
		public void LogoutBBS()
		{
			// Finds the current forum online record through UpdateInfo, then records the user's
			// online time, deletes that online row and clears the forum cookie.
			Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();
			Discuz.Entity.OnlineUserInfo oluinfo = Discuz.Forum.OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
			int uid = oluinfo.Userid;
			int olid = oluinfo.Olid;
			Discuz.Forum.Users.UpdateOnlineTime(uid);
			Discuz.Forum.OnlineUsers.DeleteRows(olid);
			Discuz.Forum.ForumUtils.ClearUserCookie();
		}
		#region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);

        }
		#endregion
    }
}
