/*
 * Signs a shop member in and, when the forum is enabled, signs the same credentials into the
 * Discuz forum. Page_Load loads the system configuration into config, localizes the controls and
 * reads the fourth '|'-separated field of config.Settings to decide whether a verification code is
 * required. On first load it may also log in from fields posted by another form through BindLogin.
 * The button handlers run after Page_Load and reuse the loaded config. A successful login stores
 * the member details in Session["CurrentUser"], may write a cookie named after the host that holds
 * the member id, and redirects to a return URL or to a home page whose extension depends on
 * config.html.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.ComponentModel;
    using System.Configuration;
    using System.Data;
    using System.Data.OleDb;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Web.Mail;
    using MeltaRo.Utility;
    using Discuz.Common;

    /// <summary>
    /// Summary description for Login.
    /// </summary>
    public class Login : Page
    {
        protected LinkButton lbtLogin;
        protected DataList dlTopNav;
        protected TextBox txtName;
        protected HtmlForm Form1;
        protected TextBox txtPass;
        /// <summary>
        /// Holds the code typed on this page; btnLogin_Click compares its trimmed text with
        /// Session["LoginCode"] when the fourth Settings field is "1".
        /// </summary>
        protected TextBox logincode;
        /// <summary>
        /// Page_Load sets the texts of items 0 to 4, so the list needs at least five items or it
        /// throws. The selected value is parsed as a number of days, where 0 means one hour and no
        /// cookie.
        /// </summary>
        protected DropDownList ddlKeepLogin;
        protected Button btnLogin;
        protected Button btnBuyNow;
        /// <summary>
        /// Replaced by the stored configuration at the start of Page_Load; the click handlers run
        /// later in the page lifecycle and read the values loaded there.
        /// </summary>
        public ConfigDetails config =new  ConfigDetails();
        /// <summary>
        /// Becomes "none" only when the fourth '|'-separated field of config.Settings is "0". The
        /// try around that read means a Settings value with fewer than four fields leaves it empty.
        /// </summary>
        public  string NeedCode="";

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            ddlKeepLogin.Items[0].Text = GetResourceString("LoginTextKeep1Hour");
            ddlKeepLogin.Items[1].Text = GetResourceString("LoginTextKeep1Day");
            ddlKeepLogin.Items[2].Text = GetResourceString("LoginTextKeep1Week");
            ddlKeepLogin.Items[3].Text = GetResourceString("LoginTextKeep1Month");
            ddlKeepLogin.Items[4].Text = GetResourceString("LoginTextKeep1Year");
            btnLogin.Text= GetResourceString("LoginButtonLogin");
            btnBuyNow.Text= GetResourceString("LoginButtonBuyNow");
            //验证码是否显示
                try
                {
                    //分割验证码用到
                   if(config.Settings.Split('|')[3].ToString()=="0") NeedCode="none";
                }
                catch{}
            // Only on first load; a postback from this page's own form is handled by
            // btnLogin_Click instead.
            if (!IsPostBack)
            {
                if (Request.QueryString["ReturnUrl"] != null)
                {
                    // Takes the last '/'-separated segment, so "/shop/Checkout.aspx" yields
                    // "Checkout.aspx" and shows the buy-now button. A segment such as
                    // "checkout.aspx?id=1" does not match. Visible is kept in view state, so this
                    // choice lasts across postbacks.
                    string [] ss=Request.QueryString["ReturnUrl"].ToString().Split('/');
                    string shortname=ss[ss.Length-1];
                    if (shortname.ToLower()=="checkout.aspx")
                        btnBuyNow.Visible = true;
                    else
                        btnBuyNow.Visible = false;
                }
                else
                    btnBuyNow.Visible = false;

                // A login is tried only when a code exists in session. If the fourth Settings
                // field is "1", the posted logincode field must equal that code; otherwise the
                // posted credentials are used without a check. This split is not inside a try,
                // unlike the earlier one.
                if (Session["LoginCode"]!=null)//判断验证码是否存在,存在则保存
                {
                    //分割验证码用到
                    if(config.Settings.Split('|')[3].ToString()=="1")
                    {
                        if(Request.Form["logincode"]==Session["LoginCode"].ToString())
                            BindLogin();
                    }
                    else
                        BindLogin();
                }
   
              
            }
        }

        /// <summary>
        /// Signs in from raw form fields named memberName, memberPass and keepLogin, not from this
        /// page's controls. Nothing happens when memberName is absent. A missing memberPass or a
        /// non-numeric keepLogin throws.
        /// </summary>
        private void BindLogin()
        {
            if (Request.Form["memberName"]!=null)
            {
                string username  = Request.Form["memberName"].Trim();
                string password=Request.Form["memberPass"].Trim();
                int keepTime=int.Parse( Request.Form["keepLogin"].Trim());

                //Check if it's a valid user
                MemberDB member = new MemberDB();
                int memberID = member.MemberLogin(username,password);

                if (memberID > 0)
                {
                    DateTime keepTimeStep;
                    // keepTime 0 gives one hour and any other value that many days, so 7 expires
                    // seven days from now. For 0 the expiry goes unused because no cookie is
                    // written, and the login rests on the session alone.
                    if (keepTime == 0)
                        keepTimeStep = DateTime.Now.AddHours(1);
                    else
                        keepTimeStep = DateTime.Now.AddDays(keepTime);

                    //Register User
                    Session["CurrentUser"] = member.GetMemberDetails(memberID);
                    //User keep login
                    if (keepTime != 0)
                    {
                        // The cookie name is the request's host name followed by "Login", and the
                        // cookie holds only the member id under "mid"; Logout expires a cookie of
                        // the same name.
                        HttpCookie LoginCookie = new HttpCookie(Request.ServerVariables["SERVER_NAME"]+ "Login");
                        LoginCookie.Values.Add("mid", memberID.ToString());
                        LoginCookie.Expires = keepTimeStep;
                        Response.Cookies.Add(LoginCookie);
                    }

                    // Forum login errors are swallowed so they cannot undo the shop login, which
                    // is already in session by this point.
                    try
                    {
                        if (WebUtils.UseBBS()=="1")//启用论坛
                            LoginBBS(username, password);

                    }
                    catch { }

                    string Url="Default.aspx";
                    // An empty config.html keeps Default.aspx; otherwise a value such as "htm"
                    // gives "index.htm". This path never looks at ReturnUrl.
                    if(config.html!="")
                        Url="index."+config.html;
                    Response.Redirect(Url);
                }
                else
                    Response.Write(WebUtils.ShowMsg(GetResourceString("MsgAccountOrPasswordIncorrect"))); 
            }
        }

       
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// Checks the same username and password against the forum. Passwordmode 1 selects the
        /// DvBbs-style checks and any other mode the standard ones. Secques 1 adds the question and
        /// answer read from the request. A uid of -1 is treated as failure and ends the method.
        /// </summary>
        public void LoginBBS(string username,string password)
        {
            Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();
            int uid=-1;
            /*假如现在的密码模式为不加密*/
            if (config.Passwordmode == 1)
            {
                if (config.Secques == 1)
                    uid = Discuz.Forum.Users.CheckDvBbsPasswordAndSecques(username, password, DNTRequest.GetInt("question", 0), DNTRequest.GetString("answer"));
                else
                {
                    uid = Discuz.Forum.Users.CheckDvBbsPassword(username, password);
                }
            }
			else
			{
				if (config.Secques == 1)
					uid = Discuz.Forum.Users.CheckPasswordAndSecques(username, password, true, DNTRequest.GetInt("question", 0), DNTRequest.GetString("answer"));
				else
					uid = Discuz.Forum.Users.CheckPassword(username, password, true);
			}

            // On success, the method clears the failed-login record for the client IP and
            // refreshes credits. It then writes the forum cookie with the request's expires field
            // (default -1) and the forum password key, marks the user online with a login action
            // and records the last visit.
            if (uid != -1)
            {
                Discuz.Entity.ShortUserInfo ui = Discuz.Forum.Users.GetShortUserInfo(uid);
                //删除错误登录记录
                Discuz.Forum.LoginLogs.DeleteLoginLog(DNTRequest.GetIP());

                Discuz.Forum.UserCredits.UpdateUserCredits(uid);
                Discuz.Forum.ForumUtils.WriteUserCookie(uid, Discuz.Common.Utils.StrToInt(Discuz.Common.DNTRequest.GetString("expires"), -1), config.Passwordkey,DNTRequest.GetInt("templateid", 0),DNTRequest.GetInt("loginmode", -1));// 写入cookie
                Discuz.Entity.OnlineUserInfo olInfo = Discuz.Forum.OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
                Discuz.Forum.OnlineUsers.UpdateAction(olInfo.Olid, Discuz.Forum.UserAction.Login.ActionID, 0, config.Onlinetimeout);
                Discuz.Forum.Users.UpdateUserLastvisit(uid, DNTRequest.GetIP());
            }
        }

        /// <summary>
        /// Binds the top navigation from GetCategoriesInBar and closes the reader only after
        /// DataBind has consumed it.
        /// </summary>
        public void BindTopNav()
        {
            CategoryDB aCategory = new CategoryDB();		
            OleDbDataReader reader = aCategory.GetCategoriesInBar();
            dlTopNav.DataSource = reader;
            dlTopNav.DataBind();
            reader.Close();
        }

        /// <summary>
        /// A blank url falls back to list.aspx with the category id, so id 5 gives
        /// "list.aspx?CatID=5". The name goes into the anchor as given.
        /// </summary>
        public string GetNavLink(string categoryID,string categoryName,string url)
        {
            if (url.Trim()=="")
                url="list.aspx?CatID="+categoryID;
            return "<a href='" + url + "'>" + categoryName + "</a>";
        }

        /// <summary>
        /// Returns an image tag when a picture path is given, otherwise the title in a span with
        /// class tt; both values are concatenated as given.
        /// </summary>
        public string GetTitlePic(string picMember,string title)
        {
            string picTitle;
            if (picMember.Trim()!="")
                picTitle="<img src="+picMember+" border=0 alt="+title+">";
            else
                picTitle="<span class=tt>" + title + "</span>";
            return picTitle;
        }

        private bool AdminAuthentication(int memberID)
        {
            AdminDB   admin = new AdminDB();	
            if (admin.GetAdminCount(WebUtils.CurrentUser.MemberID) !=0 )
                return true;
            else
                return false;
        }

        /// <summary>
        /// A blank cssMember falls back to defaultCss.
        /// </summary>
        public string GetFrameCss(string cssMember,string defaultCss)
        {
            if (cssMember.Trim()=="")
                return defaultCss;
            else
                return cssMember;
        }
        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent wires the two button handlers and Page_Load; without it none of them
        /// run.
        /// </summary>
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
          
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            this.btnBuyNow.Click += new System.EventHandler(this.btnBuyNow_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// Signs in as the shared "anonymous" member. Its cookie is always written with a one-hour
        /// expiry. A successful login goes to ReturnUrl when WebUtils.IsLocalUrl accepts it, and
        /// otherwise to the home page under the ShopFolder setting.
        /// </summary>
        private void btnBuyNow_Click(object sender, System.EventArgs e)//匿名购买
        {   
            string Url="default.aspx";
            if(config.html!="")
                Url="index."+config.html;

            MemberDB member = new MemberDB();
            int memberID = member.MemberLogin("anonymous","anonymous");
            DateTime keepTimeStep;
            keepTimeStep = DateTime.Now.AddHours(1);
            if (memberID > 0)
            {
                Session["CurrentUser"] =member.GetMemberDetails(memberID);
                HttpCookie LoginCookie = new HttpCookie(Request.ServerVariables["SERVER_NAME"]+"Login");
                LoginCookie.Values.Add("mid", memberID.ToString());
                LoginCookie.Expires = keepTimeStep;
                Response.Cookies.Add(LoginCookie);
                if (WebUtils.IsLocalUrl(this.Context.Request["ReturnUrl"]))
                    this.Context.Response.Redirect(this.Context.Request["ReturnUrl"]);
                else
                    this.Context.Response.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] +Url);
                
            }
            else
            {
                // When the anonymous account does not log in, the message is written and the
                // browser is sent to the home page.
                Response.Write(WebUtils.ShowMsg(GetResourceString("MsgAnonymousNotAllow")));
                Response.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + Url);
            }

        }

        /// <summary>
        /// Handles this page's own form. With no code in session, it only redirects back to the
        /// login page. With a code and the fourth Settings field "1", the typed code must match
        /// before the credentials are checked. Any other field value skips the check.
        /// </summary>
        private void btnLogin_Click(object sender, System.EventArgs e)
        {
            string Url="default.aspx";
            string LoginUrl="Login.aspx";
            if(config.html!="")
            {
                Url="index."+config.html;
                LoginUrl="Login."+config.html;
            }

            if (Session["LoginCode"]!=null)//判断验证码是否存在
            {
                //分割验证码用到
                if(config.Settings.Split('|')[3].ToString()=="1")
                {
                if(logincode.Text.Trim()==Session["LoginCode"].ToString())
                {
            

                string username  = txtName.Text.Trim();
                string password=txtPass.Text.Trim();
                // Same rule as in BindLogin: 0 means one hour and no cookie, and n means n days.
                int keepTime=int.Parse(ddlKeepLogin.SelectedValue.Trim());

                DateTime keepTimeStep;
                if (keepTime == 0)
                    keepTimeStep = DateTime.Now.AddHours(1);
                else
                    keepTimeStep = DateTime.Now.AddDays(keepTime);

                //Check if it's a valid user
                MemberDB member = new MemberDB();
                //判断用户是否正确
                int memberID = member.MemberLogin(username,password);
                if (memberID > 0)
                {
                                   
                    // Here the forum login runs before the session is set, and its errors are
                    // swallowed. In the branch without a code check the call is not wrapped, so a
                    // forum exception there stops the login.
                    try
                    {
                        if (WebUtils.UseBBS()=="1")//启用论坛
						{
							LoginBBS(username, password);
						}

                    }
                    catch { }
                    //Register User
                    Session["CurrentUser"] =member.GetMemberDetails(memberID);
                    //User keep login
                    if (keepTime != 0)
                    {
                        HttpCookie LoginCookie = new HttpCookie(Request.ServerVariables["SERVER_NAME"]+"Login");
                        LoginCookie.Values.Add("mid", memberID.ToString());
                        LoginCookie.Expires = keepTimeStep;
                        Response.Cookies.Add(LoginCookie);
                    }
                    if (WebUtils.IsLocalUrl(this.Context.Request["ReturnUrl"]))
                        this.Context.Response.Redirect(this.Context.Request["ReturnUrl"]);
                    else
                    this.Context.Response.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] +Url);
    
                }
                else
                {
                    // Failure writes a message and the output of WebUtils.Redirect instead of
                    // calling Response.Redirect, so the response is not ended and the page still
                    // renders.
                    Response.Write(WebUtils.ShowMsg(GetResourceString("MsgAccountOrPasswordIncorrect"))); 
                    Response.Write(WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] +LoginUrl));
                }
                }
                else
                {
                    // A wrong code takes the same path as a wrong password: back to the login page
                    // under ShopFolder, named by config.html.
                    Response.Write(WebUtils.ShowMsg(GetResourceString("MsgCodeIncorrect"))); 
                    Response.Write(WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] +LoginUrl));
                }
                }
                else//不需验证直接登陆
                {
                string username  = txtName.Text.Trim();
                string password=txtPass.Text.Trim();
                int keepTime=int.Parse(ddlKeepLogin.SelectedValue.Trim());

                DateTime keepTimeStep;
                if (keepTime == 0)
                    keepTimeStep = DateTime.Now.AddHours(1);
                else
                    keepTimeStep = DateTime.Now.AddDays(keepTime);

                //Check if it's a valid user
                MemberDB member = new MemberDB();
                int memberID = member.MemberLogin(username,password);
                if (memberID > 0)
                {
                    if (WebUtils.UseBBS()=="1")//启用论坛
                        LoginBBS(username, password);
                    //Register User
                    Session["CurrentUser"] =member.GetMemberDetails(memberID);
                    //User keep login
                    if (keepTime != 0)
                    {
                        HttpCookie LoginCookie = new HttpCookie(Request.ServerVariables["SERVER_NAME"]+"Login");
                        LoginCookie.Values.Add("mid", memberID.ToString());
                        LoginCookie.Expires = keepTimeStep;
                        Response.Cookies.Add(LoginCookie);
                    }
                    if (WebUtils.IsLocalUrl(this.Context.Request["ReturnUrl"]))
                        this.Context.Response.Redirect(this.Context.Request["ReturnUrl"]);
                    else 
                    this.Context.Response.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] +Url);
    
                }
                else
                {
                    Response.Write(WebUtils.ShowMsg(GetResourceString("MsgAccountOrPasswordIncorrect"))); 
                    Response.Write(WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] +LoginUrl));
                }
                }
            }
            else 
                        
            Response.Redirect(LoginUrl);


        }


    }
}
