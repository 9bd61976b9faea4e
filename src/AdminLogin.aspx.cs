/*
 * Admin login form. On load it reads the system config, sets NeedCode to "none" when the fourth
 * '|' field of Settings is "0", and fills the keep-login dropdown and the button with localized
 * text. On submit, btnLogin_Click requires a LoginCode in session, checks the typed code only when
 * that fourth field is "1", and then logs the member in through MemberDB. A successful login
 * stores the member details in Session["CurrentUser"]. A Forms authentication cookie with "Admin"
 * user data is added only when AdminDB counts the member as an admin. The user is then sent to a
 * local ReturnUrl or to the shop's default page.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class AdminLogin : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.TextBox txtPass; 
        protected System.Web.UI.WebControls.TextBox logincode;
        protected System.Web.UI.WebControls.DropDownList ddlKeepLogin; 
        protected System.Web.UI.WebControls.Button btnLogin; 
        protected System.Web.UI.WebControls.Button btnBuyNow;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB db = new ConfigDB();
            config = db.GetSystemConfig();
            try
            {
                // Split('|')[3] is the fourth field. If Settings has fewer fields, the exception
                // is swallowed and NeedCode stays empty, exactly as when the field holds anything
                // but "0".
                if (config.Settings.Split('|')[3].ToString() == "0")
                    NeedCode = "none";                
            }
            catch { }

            // The markup must supply at least five dropdown items. Their values, read on submit,
            // are day counts, where 0 means one hour.
            this.ddlKeepLogin.Items[0].Text = this.GetResourceString("LoginTextKeep1Hour");
            this.ddlKeepLogin.Items[1].Text = this.GetResourceString("LoginTextKeep1Day");
            this.ddlKeepLogin.Items[2].Text = this.GetResourceString("LoginTextKeep1Week");
            this.ddlKeepLogin.Items[3].Text = this.GetResourceString("LoginTextKeep1Month");
            this.ddlKeepLogin.Items[4].Text = this.GetResourceString("LoginTextKeep1Year");
            this.btnLogin.Text = this.GetResourceString("AdminLoginButtonLogin");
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
        /// <summary>
        /// 管理员权限检查
        /// </summary>
        private bool AdminAuthentication(int memberID)
        {
            AdminDB admin = new AdminDB();
            // The count is taken for WebUtils.CurrentUser's MemberID. btnLogin_Click stores
            // Session["CurrentUser"] immediately before calling this.
            if (admin.GetAdminCount(WebUtils.CurrentUser.MemberID) != 0)
                return true;
            return false;
        }

        /// <summary>
        /// config is filled on every Page_Load, postbacks included, so btnLogin_Click can read
        /// Settings because Load runs before click events. NeedCode is public so the page markup
        /// can read it.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();
        public string NeedCode = "";
        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void btnLogin_Click(object sender, System.EventArgs e)
        {
            // With no LoginCode in session, the browser is sent back to this page and no login is
            // attempted.
            if (Session["LoginCode"] != null)
            {
                // Settings needs at least four '|' fields here. Only "1" enforces the code; any
                // other value takes the else branch, which logs in without it.
                if (config.Settings.Split('|')[3].ToString() == "1")
                {
                    if (logincode.Text.Trim() == Session["LoginCode"].ToString())
                    {
                        string username = txtName.Text.Trim();
                        string password = txtPass.Text.Trim();
                        //判断是否保存cookie
                        int cookieTime = int.Parse(ddlKeepLogin.SelectedValue.Trim());
                        // A cookieTime of 0 sets the expiry one hour ahead, and any other value N
                        // sets it N days ahead, so 7 gives one week.
                        DateTime dt = (cookieTime == 0) ? System.DateTime.Now.AddHours(1) : System.DateTime.Now.AddDays(cookieTime);

                        MemberDB member = new MemberDB();

                        int memberid = member.MemberLogin(username, password);
                        if (memberid > 0)
                        {
                            // Save the user to the session
                            Session["CurrentUser"] = member.GetMemberDetails(memberid);

                            //判断管理员是否合法
                            if (AdminAuthentication(memberid))
                            {
                                string userData = "Admin";
                                // Builds a version 1 ticket named by the member ID, issued now,
                                // expiring at dt, not persistent, with "Admin" as user data. The
                                // ticket is encrypted into the Forms cookie. The cookie sets no
                                // Expires, so the browser keeps it only for the session.
                                FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, memberid.ToString(), System.DateTime.Now, dt, false, userData);
                                string authTicket = FormsAuthentication.Encrypt(ticket);
                                HttpCookie ck = new HttpCookie(FormsAuthentication.FormsCookieName,authTicket);
                                this.Context.Response.Cookies.Add(ck);
                                
                            }
                            // return the user to the previous page 
                            if (WebUtils.IsLocalUrl(this.Context.Request["ReturnUrl"]))
                                this.Context.Response.Redirect(this.Context.Request["ReturnUrl"]);
                            else
                                this.Context.Response.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Default.aspx");

                        }
                        else
                        {
                            // A failed login writes the message script and a script redirect back
                            // to this page, then returns.
                            Response.Write(WebUtils.ShowMsg(GetResourceString("LoginError")));
                            Response.Write(WebUtils.Redirect("/" +System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "AdminLogin.aspx"));
                            return;
                        }
                    }
                    else
                    {
                        // A typed code that does not match the session value gets the
                        // CertificationError message.
                        Response.Write(WebUtils.ShowMsg(GetResourceString("CertificationError")));
                        Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "AdminLogin.aspx"));
                        return;
                    }
                }
                else
                {
                    // Same login steps as the branch above, without the code check.
                    string username = txtName.Text.Trim();
                    string password = txtPass.Text.Trim();
                    //判断是否保存cookie
                    int cookieTime = int.Parse(ddlKeepLogin.SelectedValue.Trim());
                    DateTime dt = (cookieTime == 0) ? System.DateTime.Now.AddHours(1) : System.DateTime.Now.AddDays(cookieTime);

                    MemberDB member = new MemberDB();

                    int memberid = member.MemberLogin(username, password);
                    if (memberid > 0)
                    {
                        // Save the user to the session
                        Session["CurrentUser"] = member.GetMemberDetails(memberid);

                        //判断管理员是否合法
                        if (AdminAuthentication(memberid))
                        {
                            string userData = "Admin";
                            FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, memberid.ToString(), System.DateTime.Now, dt, false, userData);
                            string authTicket = FormsAuthentication.Encrypt(ticket);
                            HttpCookie ck = new HttpCookie(FormsAuthentication.FormsCookieName,authTicket);
                            this.Context.Response.Cookies.Add(ck);
                            
                        }
                        // return the user to the previous page 
                        if (WebUtils.IsLocalUrl(this.Context.Request["ReturnUrl"]))
                            this.Context.Response.Redirect(this.Context.Request["ReturnUrl"]);
                        else
                            this.Context.Response.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Default.aspx");
                    }
                    else
                    {
                        Response.Write(WebUtils.ShowMsg(GetResourceString("LoginError")));
                        Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "AdminLogin.aspx"));
                        return;
                    }
                }
            }
            else
                Response.Redirect("AdminLogin.aspx");
        }
    }
}
