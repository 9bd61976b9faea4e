/*
 * Registers a new shop member from a form. When the forum setting is on, it also creates a
 * matching forum account and signs it in. Page_Load reloads the site configuration into the public
 * config field on every request, and on first display sets the labels and refills the form from
 * the query string. btnRegister_Click runs each validation check. Every failing check writes a
 * message and a redirect back to this page with the typed values in the query string. Only when no
 * check fails does it add the member, call AddBBSUser and LoginBBS, put the member in session and
 * mail a welcome message.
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
using System.Data.OleDb;
 

using Discuz.Forum;
using Discuz.Common;
using Discuz.Entity;
using Discuz.Config;

 


namespace MeltaRo.WebUI
{
	public class MemberRegister : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox txtPassword2;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtQuestion;
		protected System.Web.UI.WebControls.TextBox txtAnswer;
		protected System.Web.UI.WebControls.TextBox txtQQ;
		protected System.Web.UI.WebControls.TextBox txtICQ;
		protected System.Web.UI.WebControls.TextBox txtMSN;
		protected System.Web.UI.WebControls.CheckBox cbxHideEmail;
		protected System.Web.UI.WebControls.Button btnRegister;
	    protected System.Web.UI.WebControls.DataList dlTopNav;

		private void Page_Load(object sender, System.EventArgs e)
		{
            // Runs on postbacks too, because btnRegister_Click reads config.html to choose where
            // to redirect after registering.
            MeltaRo.Utility.ConfigDB cd = new MeltaRo.Utility.ConfigDB();
            config = cd.GetSystemConfig();

            if (!IsPostBack)
			{
                btnRegister.Text=GetResourceString("LoginButtonRegister");
                cbxHideEmail.Text = GetResourceString("JoinOurMailList");
                // Values are restored only on first display; on postback the controls keep what
                // the user typed through view state.
                BindInfo();
			}
		}

        private void BindInfo()
        {
            // The name parameter is present when btnRegister_Click redirects back after a failed
            // check, since it always appends ?name=...; the other fields are then refilled from
            // the same query string. Password fields are never carried, so they must be typed
            // again.
            if (Request.QueryString["name"] != null)
            {
                txtName.Text = Request.QueryString["name"];
                txtEmail.Text = Request.QueryString["email"];
                // Only the value "1" re-ticks the box; any other value or a missing parameter
                // leaves it unchecked.
                cbxHideEmail.Checked = Request.QueryString["emailCheck"] == "1";
                txtQuestion.Text = Request.QueryString["question"];
                txtAnswer.Text = Request.QueryString["answer"];
                txtQQ.Text = Request.QueryString["qq"];
                txtICQ.Text = Request.QueryString["icq"];
                txtMSN.Text = Request.QueryString["msn"];
            }
        }

        /// <summary>
        /// Looks up display text by resource key through WebUtils.GetString; the page uses it for
        /// button, label and message texts.
        /// </summary>
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

	    /// <summary>
	    /// Binds the categories returned by GetCategoriesInBar to dlTopNav. The reader is closed
	    /// only after DataBind, because binding reads it through and it cannot be read again.
	    /// </summary>
	    public void BindTopNav()
	    {
	        MeltaRo.Utility.CategoryDB cd=new MeltaRo.Utility.CategoryDB();

            OleDbDataReader dr = cd.GetCategoriesInBar();
            dlTopNav.DataSource = dr;
            dlTopNav.DataBind();
            dr.Close();
	    }

        /// <summary>
        /// A blank or whitespace-only member css falls back to defaultCss; a null cssMember throws
        /// at Trim.
        /// </summary>
        public string GetFrameCss(string cssMember, string defaultCss)
        {
            if (cssMember.Trim() == "")
                return defaultCss;
            else
                return cssMember;
        }

        /// <summary>
        /// A non-blank picture path gives an img tag with the title as its alt text; otherwise the
        /// title is shown as text in a span of class tt.
        /// </summary>
        public string GetTitlePic(string picMember, string title)
        {
            if (picMember.Trim() != "")
                return "<img src=" + picMember + " border=0 alt=" + title + ">";
            else
                return "<span class=tt>" + title + "</span>";
        }

        /// <summary>
        /// A blank url is replaced by the category list link, so category "5" with an empty url
        /// gives &lt;a href='List.aspx?CatID=5'&gt;Name&lt;/a&gt;.
        /// </summary>
        public string GetNavLink(string categoryID, string categoryName, string url)
        {
            if (url.Trim() == "")
                url = "List.aspx?CatID=" + categoryID;
            return "<a href='" + url + "'>" + categoryName + "</a>";
        }

        /// <summary>
        /// Builds a forum UserInfo from the three arguments plus fields read straight from the
        /// current request through DNTRequest, then checks it and creates the user. It returns "0"
        /// when the user is created and a message text when a name or email rule fails. It returns
        /// an empty string when the name already exists at the start or when CreateUser returns -1.
        /// The caller treats only "0" as success.
        /// </summary>
        public string AddBBSUser(string username, string pwd, string email)
        {
            string errorInfo = string.Empty;
            GeneralConfigInfo config = GeneralConfigs.GetConfig();
            // The group of the current online record decides, through groupinfo, whether a custom
            // status is kept and whether BBCode and images are allowed in the signature below.
            OnlineUserInfo olInfo = OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
            int userGroupID = olInfo.Groupid;
            UserGroupInfo groupinfo = UserGroups.GetUserGroupInfo(userGroupID);

            // An existing forum name ends the method with an empty string before anything is
            // built, so the caller skips the forum login.
            if (Users.Exists(username))               
                return "";

            UserInfo userInfo = new UserInfo();
            //基本信息
            userInfo.Username = Utils.HtmlEncode(username);
            userInfo.Nickname = Utils.HtmlEncode(DNTRequest.GetString("nickname"));
            userInfo.Password = Utils.MD5(pwd);
            // The security question and answer come from the request fields "question" and
            // "answer", not from this method's arguments.
            userInfo.Secques = ForumUtils.GetUserSecques(DNTRequest.GetInt("question", 0), DNTRequest.GetString("answer"));
            userInfo.Gender = DNTRequest.GetInt("gender", 0);
            userInfo.Adminid = 0;
            userInfo.Groupexpiry = 0;
            userInfo.Extgroupids = "";
            userInfo.Regip = DNTRequest.GetIP();
            userInfo.Joindate = Utils.GetDateTime();
            userInfo.Lastip = DNTRequest.GetIP();
            userInfo.Lastvisit = Utils.GetDateTime();
            userInfo.Lastactivity = Utils.GetDateTime();
            userInfo.Lastpost = Utils.GetDateTime();
            userInfo.Lastpostid = 0;
            userInfo.Lastposttitle = "";
            userInfo.Posts = 0;
            userInfo.Digestposts = 0;
            userInfo.Oltime = 0;
            userInfo.Pageviews = 0;
            userInfo.Credits = 0;
            // Each of the eight extended credits starts at the Init value of the score set with
            // the same number, 1 through 8.
            userInfo.Extcredits1 = Scoresets.GetScoreSet(1).Init;
            userInfo.Extcredits2 = Scoresets.GetScoreSet(2).Init;
            userInfo.Extcredits3 = Scoresets.GetScoreSet(3).Init;
            userInfo.Extcredits4 = Scoresets.GetScoreSet(4).Init;
            userInfo.Extcredits5 = Scoresets.GetScoreSet(5).Init;
            userInfo.Extcredits6 = Scoresets.GetScoreSet(6).Init;
            userInfo.Extcredits7 = Scoresets.GetScoreSet(7).Init;
            userInfo.Extcredits8 = Scoresets.GetScoreSet(8).Init;
            userInfo.Avatarshowid = 0;
            userInfo.Email = email;
            userInfo.Bday = "";

            //用户选项
            userInfo.Sigstatus = DNTRequest.GetInt("sigstatus", 0);
            // Turns any nonzero sigstatus into 1, so a submitted 5 is stored as 1.
            if (userInfo.Sigstatus != 0)
                userInfo.Sigstatus = 1;
            userInfo.Tpp = DNTRequest.GetInt("tpp", 0);
            userInfo.Ppp = DNTRequest.GetInt("ppp", 0);
            userInfo.Templateid = DNTRequest.GetInt("templateid", 1);
            userInfo.Pmsound = DNTRequest.GetInt("pmsound", 0);
            userInfo.Showemail = DNTRequest.GetInt("showemail", 0);
            // Starts at 1 and ORs in each non-empty comma-separated number from receivesetting, so
            // "2,4" gives 1|2|4 = 7. Empty pieces from an empty field or "2,,4" are skipped; a
            // non-numeric piece makes int.Parse throw.
            int newsletter = 1;
            string receivesetting = DNTRequest.GetString("receivesetting");
            foreach (string  rc in receivesetting.Split(','))
            {
                if (rc != string.Empty)
                {
                    int intreceive = int.Parse(rc);
                    newsletter = (newsletter | intreceive);
                }
            }
            // When Regadvance is 0 the submitted setting is ignored and 7 is stored.
            if (config.Regadvance == 0)
                newsletter = 7;
            userInfo.Newsletter = (Discuz.Entity.ReceivePMSettingType)newsletter;
            userInfo.Invisible = DNTRequest.GetInt("invisible", 0);
            userInfo.Newpm = 0;
            userInfo.Medals = "";
            if (config.Welcomemsg == 1)
                userInfo.Newpm = 1;
            userInfo.Accessmasks = DNTRequest.GetInt("accessmasks", 0);

            //用户资料
            userInfo.Website = Utils.HtmlEncode(DNTRequest.GetString("website"));
            userInfo.Icq = Utils.HtmlEncode(DNTRequest.GetString("icq"));
            userInfo.Qq = Utils.HtmlEncode(DNTRequest.GetString("qq"));
            userInfo.Yahoo = Utils.HtmlEncode(DNTRequest.GetString("yahoo"));
            userInfo.Msn = Utils.HtmlEncode(DNTRequest.GetString("msn"));
            userInfo.Skype = Utils.HtmlEncode(DNTRequest.GetString("skype"));
            userInfo.Location = Utils.HtmlEncode(DNTRequest.GetString("location"));
            // The custom status is taken from the request only if the user's group has
            // Allowcstatus set to 1; otherwise it is stored empty.
            if (groupinfo.Allowcstatus == 1)
                userInfo.Customstatus = Utils.HtmlEncode(DNTRequest.GetString("customstatus"));
            else
                userInfo.Customstatus = "";
            userInfo.Avatar = "avatars\\common\\0.gif";
            userInfo.Avatarwidth = 0;
            userInfo.Avatarheight = 0;
            userInfo.Bio = DNTRequest.GetString("bio");

            //个性化设置
            userInfo.Signature = Utils.HtmlEncode(ForumUtils.BanWordFilter(DNTRequest.GetString("signature")));
            PostpramsInfo postpramsInfo = new PostpramsInfo();
            postpramsInfo.Usergroupid = userGroupID;
            postpramsInfo.Attachimgpost = config.Attachimgpost;
            postpramsInfo.Showattachmentpath = config.Showattachmentpath;
            postpramsInfo.Hide = 0;
            postpramsInfo.Price = 0;
            postpramsInfo.Sdetail = userInfo.Signature;
            postpramsInfo.Smileyoff = 1;
            // Inverts the group flag: Allowsigbbcode 1 gives Bbcodeoff 0, and Allowsigbbcode 0
            // gives Bbcodeoff 1.
            postpramsInfo.Bbcodeoff = 1 - groupinfo.Allowsigbbcode;
            postpramsInfo.Parseurloff = 1;
            postpramsInfo.Showimages = groupinfo.Allowsigimgcode;
            postpramsInfo.Allowhtml = 0;
            postpramsInfo.Smiliesinfo = Smilies.GetSmiliesListWithInfo();
            postpramsInfo.Customeditorbuttoninfo = Editors.GetCustomEditButtonListWithInfo();
            postpramsInfo.Smiliesmax = config.Smiliesmax;
            userInfo.Sightml = UBB.UBBToHTML(postpramsInfo);
            userInfo.Authtime = Utils.GetDateTime();
            // Regverify 1 gets a random 20-character auth string, and Regverify 2 takes the auth
            // string from the "website" request field; both set Authflag 1 and group 8. Any other
            // value clears the auth fields and takes the group for zero credits.
            if (config.Regverify == 1)
            {
                userInfo.Authstr = ForumUtils.CreateAuthStr(20);
                userInfo.Authflag = 1;
                userInfo.Groupid = 8;
            }
            else if (config.Regverify == 2)
            {
                userInfo.Authstr = DNTRequest.GetString("website");
                userInfo.Groupid = 8;
                userInfo.Authflag = 1;
            }
            else
            {
                userInfo.Authstr = "";
                userInfo.Authflag = 0;
                userInfo.Groupid = UserCredits.GetCreditsUserGroupID(0.0f).Groupid;
            }

            // The checks run in order after the object is built, and the first that fails returns
            // its message. They cover the reserved name, the config.Censoruser list,
            // IsSafeSqlString, an existing name, banned words, and an email already in use, which
            // FindUserEmail signals by returning anything other than -1.
            if (userInfo.Username.Trim() == "系统" || ForumUtils.IsBanUsername(userInfo.Username, config.Censoruser))
                return errorInfo="用户名属于禁止名单!请换另一个用户名!";
            if (!Utils.IsSafeSqlString(userInfo.Username))
                return errorInfo="用户名存在非法字符,请换另一个用户名!";
            if (Users.Exists(userInfo.Username))
                return errorInfo="对不起,用户已被注册!";
            if (ForumUtils.InBanWordArray(userInfo.Username))
                return errorInfo="用户名含有论坛禁止的词语, 请更换!";
            if (Users.FindUserEmail(userInfo.Email) != -1)
                return errorInfo="该Email已经被其它用户注册使用,请更换!";

            // A CreateUser result of -1 falls through to the empty-string return; any other id
            // returns "0".
            int uid = Users.CreateUser(userInfo);
            if (uid != -1)
                return errorInfo="0";         
            return "";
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
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Every check runs even after an earlier one fails: each failure increments error and
		/// writes its own message and redirect, so several failures write several of them.
		/// Registration happens only when error stays 0.
		/// </summary>
		private void btnRegister_Click(object sender, System.EventArgs e)
		{
            // The target after registering is default.aspx, or index.<ext> when config.html is
            // set; for example, "htm" gives index.htm.
            string gotoUrl = "default.aspx";
            if (config.html != "")
                gotoUrl = "index." + config.html;

			int error=0;

            MeltaRo.Utility.MemberDB md=new MeltaRo.Utility.MemberDB();
            // Trimmed form values are carried back to BindInfo through the redirect after a failed
            // check; both password fields are left out.
            string parameters = "";
            parameters += "?name=" + txtName.Text.Trim();
            parameters += "&email=" + txtEmail.Text.Trim();
            parameters += "&emailCheck=" + (cbxHideEmail.Checked?"1":"0");
            parameters += "&question=" + txtQuestion.Text.Trim();
            parameters += "&answer=" + txtAnswer.Text.Trim();
            parameters += "&qq=" + txtQQ.Text.Trim();
            parameters += "&icq=" + txtICQ.Text.Trim();
            parameters += "&msn=" + txtMSN.Text.Trim();

            
            if (txtName.Text=="")
			{
                error++;
                Response.Write(WebUtils.ShowMsg(GetResourceString("LoginAccountRequest")));
                Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx" + parameters));
			}


			// A password is required and both entries must match exactly.
			if (txtPassword.Text=="" || txtPassword.Text!=txtPassword2.Text)
			{
				error++;
                Response.Write(WebUtils.ShowMsg(GetResourceString("LoginPasswordRequest")));
                Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx" + parameters));
			}

			int AtPlace=txtEmail.Text.IndexOf("@");
			int	DotPlace=txtEmail.Text.LastIndexOf(".");
			int SpacePlace=txtEmail.Text.IndexOf(" ");
			int EmailLength=txtEmail.Text.Length;

			if(AtPlace <1 || DotPlace<AtPlace || EmailLength-DotPlace<=2 || SpacePlace!=-1)
			{
				error++;
                Response.Write(WebUtils.ShowMsg(GetResourceString("MsgEmailIncorrect")));
                Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx" + parameters));
			}

            if (txtQuestion.Text == "" || txtAnswer.Text == "")
            {
                error++;
                Response.Write(WebUtils.ShowMsg(GetResourceString("FindOutPasswordQuestionAndAnswerIsNeed")));
                Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx" + parameters));
            }

            // The recovery answer must differ from the question text.
            if (txtQuestion.Text == txtAnswer.Text)
            {
                error++;
                Response.Write(WebUtils.ShowMsg(GetResourceString("FindOutPasswordQuestionAndAnswerNoSame")));
                Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx" + parameters));
            }

            // Name and email uniqueness here are checked in the shop database through MemberDB;
            // AddBBSUser checks the forum separately.
            if (md.MemberNameExist(txtName.Text.Trim()))
            {
                error++;
                Response.Write(WebUtils.ShowMsg(GetResourceString("MemberNameExist")));
                Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx" + parameters));
            }

            if (md.MemberEmailExist(txtEmail.Text.Trim()))
            {
                error++;
                Response.Write(WebUtils.ShowMsg(GetResourceString("MemberEmailExist")));
                Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx" + parameters));
            }

            if (error==0)
			{
                // Adds the member from the trimmed inputs plus fixed defaults such as
                // "nophoto.gif". A MemberID above 0 is treated as success further down.
                int MemberID=md.AddMember(txtName.Text.Trim(), txtPassword.Text.Trim(), txtEmail.Text.Trim(), cbxHideEmail.Checked, "0", "", DateTime.Now, txtQQ.Text.Trim(), txtICQ.Text.Trim(), txtMSN.Text.Trim(), txtQuestion.Text.Trim(), txtAnswer.Text.Trim(), true, DateTime.Now, txtName.Text.Trim(), DateTime.Now, 1, "nophoto.gif", "暂无自我介绍", 0, 0, 1);
                // The forum step runs whatever AddMember returned, and any exception in it is
                // swallowed, so a forum failure still leads to the shop result message and
                // redirect.
                try
                {
                    // Forum registration runs only when WebUtils.UseBBS returns "1", and the forum
                    // login only when AddBBSUser returns "0".
                    if (WebUtils.UseBBS() == "1")
                    {
                        string isSuccessBBS = AddBBSUser(txtName.Text.Trim(), txtPassword.Text.Trim(), txtEmail.Text.Trim());
                        if (isSuccessBBS == "0")
                        {
                            int userid2 = Users.CheckPasswordAndSecques(Utils.HtmlEncode(txtName.Text.Trim()), Utils.HtmlEncode(txtPassword.Text.Trim()), true, DNTRequest.GetInt("question", 0), DNTRequest.GetString("answer"));
                            LoginBBS(Utils.HtmlEncode(txtName.Text.Trim()), Utils.HtmlEncode(txtPassword.Text.Trim()));
                        }
                    }
                }
                catch { }
                if (MemberID > 0)
				{			  
					//放入登录角色
                    Session["CurrentUser"] = md.GetMemberDetails(MemberID);
                    Response.Write(WebUtils.ShowMsg(GetResourceString("RegisterSuccess")));

                    //发送Email

                    try
                    {
                        MeltaRo.Utility.EmailDB ed=new MeltaRo.Utility.EmailDB();
                        MeltaRo.Utility.EmailDetails email=ed.GetEmailDetails(1);
                        // Uses email template 1 and replaces its [Name], [Password] and [AddTime]
                        // placeholders. A mail failure is swallowed, so the redirect below still
                        // happens.
                        WebUtils.SendEMail(txtEmail.Text.Trim(), GetResourceString("RegisterInfo"), email.Centent.Replace("[Name]", txtName.Text.Trim()).Replace("[Password]", txtPassword.Text.Trim()).Replace("[AddTime]", DateTime.Now.ToString()));
                    }
                    catch
                    {
                    }

                    Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + gotoUrl));
				}
				else
				{
					Response.Write(WebUtils.ShowMsg(GetResourceString("RegisterError")));
                    Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + gotoUrl));
				}
			}
		}
        /// <summary>
        /// Chooses the credential check from the forum config. Passwordmode 1 uses the DvBbs
        /// variants, and Secques 1 also verifies the question and answer from the request fields. A
        /// result of -1 means the check failed, and nothing more is done.
        /// </summary>
        public void LoginBBS(string username, string password)
        {
            GeneralConfigInfo config = GeneralConfigs.GetConfig();
            int userid = -1;

            if (config.Passwordmode == 1)
            {
                if (config.Secques == 1)//双密码验证并且启用
                {
                    userid = Users.CheckDvBbsPasswordAndSecques(username, password, DNTRequest.GetInt("question", 0), DNTRequest.GetString("answer"));
                }
                else
                {
                    userid = Users.CheckDvBbsPassword(username, password);
                }
            }
            else
            {
                if (config.Secques == 1)
                {
                    userid = Users.CheckPasswordAndSecques(username, password, true, DNTRequest.GetInt("question", 0), DNTRequest.GetString("answer"));
                }
                else
                {
                    userid = Users.CheckPassword(username, password, true);
                }
            }
            // On success it clears the login log for the caller's IP and updates the user's
            // credits. It writes the forum cookie, with expires from the request and -1 when
            // missing, marks the online record as logged in, and updates the last visit.
            if (userid != -1)
            {
                ShortUserInfo userinfo = Users.GetShortUserInfo(userid);
                LoginLogs.DeleteLoginLog(DNTRequest.GetIP());

                //更新用户积分
                UserCredits.UpdateUserCredits(userid);

                ForumUtils.WriteUserCookie(userid, Utils.StrToInt(DNTRequest.GetString("expires"), -1), config.Passwordkey, DNTRequest.GetInt("templateid", 0), DNTRequest.GetInt("loginmode", -1));

                OnlineUserInfo oluserinfo = OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
                OnlineUsers.UpdateAction(oluserinfo.Olid, UserAction.Login.ActionID, 0, config.Onlinetimeout);
                Users.UpdateUserLastvisit(userid, DNTRequest.GetIP());
                
            }
        }
        /// <summary>
        /// Builds a two-level link list. Each top-level category (parent 0) becomes a bold link
        /// followed by " --- ", then links to its subcategories, then &lt;br&gt;. For example, 3
        /// "Books" with child 7 "Novels" gives &lt;a
        /// href='List.aspx?CatID=3'&gt;&lt;b&gt;Books&lt;/b&gt;&lt;/a&gt; --- &lt;a
        /// href='List.aspx?CatID=7'&gt;Novels&lt;/a&gt; &lt;br&gt;.
        /// </summary>
        public string GetNavList()
        {
            string navAll = "";
            MeltaRo.Utility.CategoryDB cd = new MeltaRo.Utility.CategoryDB();
            OleDbDataReader dr = cd.GetSubCategories(0);
            while (dr.Read())
            {
                navAll += "<a href='List.aspx?CatID=" + dr["CategoryID"].ToString() + "'><b>" + dr["Name"].ToString() + "</b></a> --- ";

                // A second reader is opened for each top-level row while the outer reader is still
                // open, and it is closed before the outer reader moves on.
                OleDbDataReader dr1 = cd.GetSubCategories(int.Parse(dr["CategoryID"].ToString()));
                while (dr1.Read())
                {
                    navAll += "<a href='List.aspx?CatID=" + dr1["CategoryID"].ToString() + "'>" + dr1["Name"].ToString() + "</a> ";
                }
                dr1.Close();

                navAll += "<br>";
            }
            dr.Close();
            return navAll;
        }
        /// <summary>
        /// Starts with default values and is replaced by the stored configuration in each
        /// Page_Load.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
	}
}
