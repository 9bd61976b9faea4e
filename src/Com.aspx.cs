/*
 * Lets an outside site manage members through this page. A request must carry an action and a vc
 * value equal to the configured SCode; only then is the action dispatched, from the query string
 * if it has an action and otherwise from the posted form. The actions check a name, log in, log
 * out, register, change a password or delete a member, and every one except the name check first
 * confirms the name and password through MemberLogin. Registration and logout also repeat the
 * change in the Discuz forum when WebUtils.UseBBS() returns "1", and errors from that step are
 * ignored. The configDB, config and memberDB fields are created for each page instance and used by
 * all methods.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using MeltaRo.Utility;
using Discuz;
using Discuz.Common;
using Discuz.Forum;


namespace MeltaRo.WebUI
{
	public class Com : System.Web.UI.Page
	{
		
		/// <summary>
		/// config must be loaded first because the SCode check below reads it; postbacks and
		/// requests without a matching vc produce no output from this method.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{					
			//取得配置信息
			config=configDB.GetSystemConfig();	

			//当不是PostBack时,执行方法
			if(!IsPostBack)
			{
				// If the query string has an action, the form is never read, even when the vc in
				// the query string is missing or wrong.
				if(Request.QueryString["action"] != null)
				{
					if(Request.QueryString["vc"] != null && config.SCode == Request.QueryString["vc"].ToString())
					{
						RequestQueryString(Request.QueryString["action"].ToString());
					}
				}
				else
				{
					if(Request.Form["action"] != null && Request.Form["vc"] != null && config.SCode == Request.Form["vc"].ToString())
					{
						RequestForm(Request.Form["action"].ToString());
					}
				}
			}			
		}

		/// <summary>
		/// 外部顾客数据请求分派 - Get方式
		/// </summary>
		/// <param name="str"></param>
		private void RequestQueryString(string str)
		{
			// An unknown action matches no case and does nothing.
			switch(str)
			{
				case "checkuser":	//检验用户名
					// The name is trimmed before the lookup, and the reply is one of two fixed
					// messages written to the response.
					if(Request.QueryString["memberName"] != null)
					{
						string memberName = Request.QueryString["memberName"].Trim();
						if(memberDB.MemberNameExist(memberName)) 
						{
							Response.Write("该用户名已存在");
						}
						else
						{
							Response.Write("该用户名可以使用");
						}
					}
					break;
				case "login":	//登陆
					if(Request.QueryString["memberName"] != null && Request.QueryString["memberPass"] != null)
					{
						string memberName = Request.QueryString["memberName"].Trim();
						string memberPass = Request.QueryString["memberPass"].Trim();
						// A result greater than zero is taken as the member id of a valid login;
						// zero or less means the credentials failed, and nothing is written back.
						int mid = memberDB.MemberLogin(memberName,memberPass);
						if(mid > 0) 	
						{
							//过一小时
							System.DateTime dt = System.DateTime.Now.AddHours(1);
							// The session holds the member details, and a cookie named SERVER_NAME
							// + "Login" holds mid for one hour; Logout looks for the cookie under
							// that same name.
							Session["CurrentUser"] = memberDB.GetMemberDetails(mid);						
							HttpCookie cookie = new HttpCookie(Request.ServerVariables["SERVER_NAME"] + "Login");
							cookie.Values.Add("mid", mid.ToString());
							cookie.Expires = dt;
							Response.Cookies.Add(cookie);
						}
					}
					break;
				case "logout":	//退出
					if(Request.QueryString["memberName"] != null && Request.QueryString["memberPass"] != null)
					{
						string memberName = Request.QueryString["memberName"].Trim();
						string memberPass = Request.QueryString["memberPass"].Trim();
						int mid = memberDB.MemberLogin(memberName,memberPass);
						// Logout works on this request's cookie and session, not on a record tied
						// to the named member; the credentials only gate the call.
						if(mid > 0) this.Logout();
					}
					break;
				case "reg":		//注册
					// Every field must be present and the name must not already exist; otherwise
					// registration is skipped silently.
					if(Request.QueryString["memberName"] != null && 
						Request.QueryString["memberPass"] != null &&
						Request.QueryString["email"] != null &&
						Request.QueryString["question"] != null &&
						Request.QueryString["answer"] != null &&
						Request.QueryString["sex"] != null &&
						!memberDB.MemberNameExist(Request.QueryString["memberName"].ToString()))
					{
						// Only the exact value "1" gives true; any other value gives false.
						bool sex = Request.QueryString["sex"].ToString()=="1"? true:false;
						Reg(Request.QueryString["memberName"].ToString().Trim(),
							Request.QueryString["memberPass"].ToString().Trim(),
							Request.QueryString["email"].ToString().Trim(),
							Request.QueryString["question"].ToString().Trim(),
							Request.QueryString["answer"].ToString().Trim(),
							sex);
					}
					break;
				case "changepass"://修改密码
					if(Request.QueryString["memberName"] != null && Request.QueryString["memberPass"] != null && Request.QueryString["newPass"] != null)
					{
						string memberName = Request.QueryString["memberName"].Trim();
						string memberPass = Request.QueryString["memberPass"].Trim();
						int mid = memberDB.MemberLogin(memberName,memberPass);
						if(mid > 0) 
						{
							MeltaRoMD5 md5 = new MeltaRoMD5();
							// The new password, untrimmed, is hashed with MeltaRoMD5.MD5Encrypt
							// using length argument 16 before UpdatePW stores it for the given
							// name.
							memberDB.UpdatePW(memberName,md5.MD5Encrypt(Request.QueryString["newPass"],16));							
						
						}	
					}
					break;
				case "del": //删会员
					if(Request.QueryString["memberName"] != null && Request.QueryString["memberPass"] != null)
					{
						string memberName = Request.QueryString["memberName"].Trim();
						string memberPass = Request.QueryString["memberPass"].Trim();
						int mid = memberDB.MemberLogin(memberName,memberPass);
						// The member is deleted by the id that the login check returned, so a
						// wrong password deletes nothing.
						if(mid > 0) memberDB.DeleteMember(mid);
					}
					break;
			}
		}
		
		/// <summary>
		/// 外部顾客数据请求分派 - Post方式
		/// </summary>
		/// <param name="str"></param>
		private void RequestForm(string str)
		{
			// Mirrors RequestQueryString case by case but reads Request.Form, so a change to one
			// handler usually belongs in the other too.
			switch(str)
			{
				case "checkuser":	//检验用户名
					if(Request.Form["memberName"] != null)
					{
						string memberName = Request.Form["memberName"].Trim();
						if(memberDB.MemberNameExist(memberName)) 
						{
							Response.Write("该用户名已存在");
						}
						else
						{
							Response.Write("该用户名可以使用");
						}
					}
					break;
				case "login":	//登陆
					if(Request.Form["memberName"] != null && Request.Form["memberPass"] != null)
					{
						string memberName = Request.Form["memberName"].Trim();
						string memberPass = Request.Form["memberPass"].Trim();
						int mid = memberDB.MemberLogin(memberName,memberPass);
						if(mid > 0) 	
						{
							//过一小时
							System.DateTime dt = System.DateTime.Now.AddHours(1);
							Session["CurrentUser"] = memberDB.GetMemberDetails(mid);						
							HttpCookie cookie = new HttpCookie(Request.ServerVariables["SERVER_NAME"] + "Login");
							cookie.Values.Add("mid", mid.ToString());
							cookie.Expires = dt;
							Response.Cookies.Add(cookie);
						}
					}
					break;
				case "logout":	//退出
					if(Request.Form["memberName"] != null && Request.Form["memberPass"] != null)
					{
						string memberName = Request.Form["memberName"].Trim();
						string memberPass = Request.Form["memberPass"].Trim();
						int mid = memberDB.MemberLogin(memberName,memberPass);
						if(mid > 0) this.Logout();
					}
					break;
				case "reg":		//注册
					if(Request.Form["memberName"] != null && 
						Request.Form["memberPass"] != null &&
						Request.Form["email"] != null &&
						Request.Form["question"] != null &&
						Request.Form["answer"] != null && 
						Request.Form["sex"] != null &&
						!memberDB.MemberNameExist(Request.Form["memberName"].ToString()))
					{
						bool sex = Request.Form["sex"].ToString()=="1"? true:false;
						Reg(Request.Form["memberName"].ToString().Trim(),
							Request.Form["memberPass"].ToString().Trim(),
							Request.Form["email"].ToString().Trim(),
							Request.Form["question"].ToString().Trim(),
							Request.Form["answer"].ToString().Trim(),
							sex);
					}
					break;
				case "changepass":	//修改密码
					if(Request.Form["memberName"] != null && Request.Form["memberPass"] != null && Request.Form["newPass"] != null)
					{
						string memberName = Request.Form["memberName"].Trim();
						string memberPass = Request.Form["memberPass"].Trim();
						int mid = memberDB.MemberLogin(memberName,memberPass);
						if(mid > 0) 
						{
							MeltaRoMD5 md5 = new MeltaRoMD5();
							// Hashes the new password the same way as the query-string path, so
							// both paths store the same value.
							memberDB.UpdatePW(memberName,md5.MD5Encrypt(Request.Form["newPass"].ToString(),16));							
						
						}
					}
					break;
				case "del": //删会员
					if(Request.Form["memberName"] != null && Request.Form["memberPass"] != null)
					{
						string memberName = Request.Form["memberName"].Trim();
						string memberPass = Request.Form["memberPass"].Trim();
						int mid = memberDB.MemberLogin(memberName,memberPass);
						if(mid > 0) memberDB.DeleteMember(mid);
					}
					break;
			}
		}

		/// <summary>
		/// 登出方法
		/// </summary>
		private void Logout()
		{
			// A browser drops a cookie when it is sent back with an expiry in the past (one minute
			// ago here).
			if(Request.Cookies[Request.ServerVariables["SERVER_NAME"]+"Login"]!=null)
			{
				HttpCookie cookie = Request.Cookies[Request.ServerVariables["SERVER_NAME"]+"Login"];
				cookie.Expires = System.DateTime.Now.AddMinutes(-1);
				Response.Cookies.Add(cookie);
			}
					
			// Session sign-out and forum logout run only when a member is in the session; the
			// cookie above is expired either way.
			if(Session["CurrentUser"] != null)
			{
				//退论坛
				Session["CurrentUser"]=null;
				FormsAuthentication.SignOut();
				// Abandon ends the session once the request completes, after
				// FormsAuthentication.SignOut has removed the forms ticket.
				Session.Abandon();
				
				try
				{
					// Forum logout errors are swallowed so that the site logout still counts as
					// done.
					if(WebUtils.UseBBS() == "1")
						LogoutBBS();
				}
				catch
				{}
			}			
		}

		/// <summary>
		/// 注册方法
		/// </summary>
		private void Reg(string name,string pass,string email,string question,string answer,bool sex)
		{
			// The member is stored with many fixed defaults, such as nophoto.gif and dates set to
			// now; the return value is treated as the new member id, and anything above zero
			// counts as success.
			int maxUid = memberDB.AddMember(name,pass,email,true,"0","",DateTime.Now,"","","",question,answer,
				sex,DateTime.Now,name,DateTime.Now,1,"nophoto.gif","暂无自我介绍",0,0,1);
				
			try
			{
				// The forum account is created and logged in before maxUid is checked, so this
				// step runs even when the local insert failed; AddBBSUser's result message is not
				// acted on.
				if(WebUtils.UseBBS() == "1")
				{
					string strInfo = AddBBSUser(name,pass,email);
					LoginBBS(name,pass);
				}
			}
			catch
			{}

			// Registration logs in only through the session; unlike the login action, it sets no
			// cookie.
			if(maxUid > 0)
			{
				//登录
				Session["CurrentUser"] = memberDB.GetMemberDetails(maxUid);					

				try
				{
					EmailDB ed = new EmailDB();
					// Email template 1 supplies the body, where [Name], [Password] and [AddTime]
					// are replaced; any mail error is ignored, so registration still succeeds.
					EmailDetails emaild=ed.GetEmailDetails(1);
					
					string title=GetResourceString("RegisterInfo");
					string body=emaild.Centent.Replace("[Name]",name).Replace("[Password]",pass).Replace("[AddTime]",DateTime.Now.ToString());
					WebUtils.SendEMail(email,title,body);
				}
				catch
				{}
			}
			
		}

		#region 公共函数
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		#endregion
		#region Discuz
		/// <summary>
		/// 添加BBS会员
		/// </summary>
		/// <param name="username">用户名</param>
		/// <param name="pwd">密码</param>
		/// <returns>添加成功返回"0",失败返回提示信息</returns>
		public string AddBBSUser(string username,string pwd,string email)
		{
			// Returns "0" when the forum user is created, "" when the name already exists or
			// CreateUser fails, and a message for any rejected name or email.
			string info = String.Empty;
			Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();
			// The current visitor's online record supplies the group whose permissions, in
			// ugChecked, decide the custom status and the signature formatting below.
			Discuz.Entity.OnlineUserInfo olid = Discuz.Forum.OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
			int userGroupId = olid.Groupid;
			Discuz.Entity.UserGroupInfo ugChecked = Discuz.Forum.UserGroups.GetUserGroupInfo(userGroupId);
			
			//检查用户名是否已经存在
			if( Discuz.Forum.Users.Exists(username) )
				return "";
			
			//实例化用户对象
			Discuz.Entity.UserInfo __userinfo = new Discuz.Entity.UserInfo();

			__userinfo.Username = Discuz.Common.Utils.HtmlEncode(username);
			// Nickname, question, gender and the other profile values come from the current
			// request through DNTRequest, not from the parameters, so missing values take the
			// defaults given in each call.
			__userinfo.Nickname = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("nickname"));
			// The forum stores Utils.MD5 of the plain password passed in, not the hash kept by the
			// site's member table.
			__userinfo.Password = Discuz.Common.Utils.MD5(pwd);
			__userinfo.Secques = Discuz.Forum.ForumUtils.GetUserSecques(Discuz.Common.DNTRequest.GetInt("question", 0), Discuz.Common.DNTRequest.GetString("answer"));
			__userinfo.Gender = Discuz.Common.DNTRequest.GetInt("gender", 0);
			__userinfo.Adminid = 0;
			__userinfo.Groupexpiry = 0;
			__userinfo.Extgroupids = "";
			__userinfo.Regip = Discuz.Common.DNTRequest.GetIP();
			__userinfo.Joindate = Discuz.Common.Utils.GetDateTime();
			__userinfo.Lastip = Discuz.Common.DNTRequest.GetIP();
			__userinfo.Lastvisit = Discuz.Common.Utils.GetDateTime();
			__userinfo.Lastactivity = Discuz.Common.Utils.GetDateTime();
			__userinfo.Lastpost = Discuz.Common.Utils.GetDateTime();
			__userinfo.Lastpostid = 0;
			__userinfo.Lastposttitle = "";
			__userinfo.Posts = 0;
			__userinfo.Digestposts = 0;
			__userinfo.Oltime = 0;
			__userinfo.Pageviews = 0;
			__userinfo.Credits = 0;
			// Each of the eight extended credit fields starts at the Init value of its own score
			// set.
			__userinfo.Extcredits1 = Discuz.Forum.Scoresets.GetScoreSet(1).Init;
			__userinfo.Extcredits2 = Discuz.Forum.Scoresets.GetScoreSet(2).Init;
			__userinfo.Extcredits3 = Discuz.Forum.Scoresets.GetScoreSet(3).Init;
			__userinfo.Extcredits4 = Discuz.Forum.Scoresets.GetScoreSet(4).Init;
			__userinfo.Extcredits5 = Discuz.Forum.Scoresets.GetScoreSet(5).Init;
			__userinfo.Extcredits6 = Discuz.Forum.Scoresets.GetScoreSet(6).Init;
			__userinfo.Extcredits7 = Discuz.Forum.Scoresets.GetScoreSet(7).Init;
			__userinfo.Extcredits8 = Discuz.Forum.Scoresets.GetScoreSet(8).Init;
			__userinfo.Avatarshowid = 0;
			__userinfo.Email = email;					
			__userinfo.Bday = "";
			__userinfo.Sigstatus = Discuz.Common.DNTRequest.GetInt("sigstatus", 0);
			// Any nonzero sigstatus is stored as 1, so the field only ever holds 0 or 1.
			if(__userinfo.Sigstatus!=0) __userinfo.Sigstatus = 1; //快速注册时，标识符的值为1
			__userinfo.Tpp = Discuz.Common.DNTRequest.GetInt("tpp", 0);
			__userinfo.Ppp = Discuz.Common.DNTRequest.GetInt("ppp", 0);
			__userinfo.Templateid = Discuz.Common.DNTRequest.GetInt("templateid", 1);
			__userinfo.Pmsound = Discuz.Common.DNTRequest.GetInt("pmsound", 0);
			__userinfo.Showemail = Discuz.Common.DNTRequest.GetInt("showemail", 0);
			// receivesetting is a comma list of integers that are OR-ed into a bitmask starting at
			// 1; for example "2,4" gives 1|2|4 = 7. Empty pieces are skipped, and a piece that is
			// not a number throws, which Reg's catch absorbs.
			int nt = 1;
			string receivesetting = Discuz.Common.DNTRequest.GetString("receivesetting");
			foreach(string _setting in receivesetting.Split(','))
			{
				if(_setting!=string.Empty)
				{
					int _pmset = int.Parse(_setting);
					nt = nt|_pmset;
				}
			}
            // When Regadvance is 0, the request's settings are ignored and the mask is forced to
            // 7.
            if (config.Regadvance == 0)
                nt = 7;
			__userinfo.Newsletter = (Discuz.Entity.ReceivePMSettingType)nt;
			__userinfo.Invisible = Discuz.Common.DNTRequest.GetInt("invisible", 0);
			__userinfo.Newpm = 0;
			__userinfo.Medals = "";
			// When welcome messages are enabled, the new user starts with one unread message flag.
			if(config.Welcomemsg == 1)
				__userinfo.Newpm = 1;
			__userinfo.Accessmasks = Discuz.Common.DNTRequest.GetInt("accessmasks", 0);

			__userinfo.Website = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("website"));
			__userinfo.Icq = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("icq"));
			__userinfo.Qq = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("qq"));
			__userinfo.Yahoo = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("yahoo"));
			__userinfo.Msn = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("msn"));
			__userinfo.Skype = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("skype"));
			__userinfo.Location = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("location"));
			// Custom status is kept only if the visitor's group allows it; otherwise it is
			// blanked.
			if(ugChecked.Allowcstatus == 1)
				__userinfo.Customstatus = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("customstatus"));
			else 
				__userinfo.Customstatus = "";
            
            // 初始未设置时，头像为空
			__userinfo.Avatar = "avatars\\common\\0.gif";
			// The avatar starts at the common default image with zero size.
			__userinfo.Avatarwidth = 0;
			__userinfo.Avatarheight = 0;
			__userinfo.Bio = Discuz.Common.DNTRequest.GetString("bio");
			__userinfo.Signature = Discuz.Common.Utils.HtmlEncode(Discuz.Forum.ForumUtils.BanWordFilter(Discuz.Common.DNTRequest.GetString("signature")));

			//添加签名的HTML代码
			Discuz.Entity.PostpramsInfo __postpramsinfo = new Discuz.Entity.PostpramsInfo();
			// The signature is turned into HTML with smilies, URL parsing and raw HTML off; BBCode
			// is on only when the group's Allowsigbbcode is 1, because 1 - 1 = 0 clears the off
			// flag.
			__postpramsinfo.Usergroupid =  userGroupId; //判断签名是否可以使用图片
			__postpramsinfo.Attachimgpost = config.Attachimgpost;
			__postpramsinfo.Showattachmentpath = config.Showattachmentpath; 
			__postpramsinfo.Hide = 0;
			__postpramsinfo.Price = 0;
			__postpramsinfo.Sdetail = __userinfo.Signature;
			__postpramsinfo.Smileyoff = 1 ;
			__postpramsinfo.Bbcodeoff = 1 - ugChecked.Allowsigbbcode;
			__postpramsinfo.Parseurloff = 1;
			__postpramsinfo.Showimages = ugChecked.Allowsigimgcode;
			__postpramsinfo.Allowhtml = 0;
			__postpramsinfo.Smiliesinfo = Discuz.Forum.Smilies.GetSmiliesListWithInfo(); //为用户信息处理添加表情和可添加的表情数量
			__postpramsinfo.Customeditorbuttoninfo = Discuz.Forum.Editors.GetCustomEditButtonListWithInfo();
			__postpramsinfo.Smiliesmax = config.Smiliesmax;
			__userinfo.Sightml = Discuz.Forum.UBB.UBBToHTML(__postpramsinfo);

			__userinfo.Authtime = Discuz.Common.Utils.GetDateTime();
			// Regverify 1 gives a random 20-character auth string and group 8 with authentication
			// required; Regverify 2 uses the request's website value as the auth string, also in
			// group 8; any other value needs no authentication and takes the group for zero
			// credits.
			if(config.Regverify == 1)
			{
				__userinfo.Authstr = Discuz.Forum.ForumUtils.CreateAuthStr(20);
				__userinfo.Authflag = 1;//需要认证
				__userinfo.Groupid = 8;
			}
			else if (config.Regverify == 2)
			{
				__userinfo.Authstr = Discuz.Common.DNTRequest.GetString("website");
				__userinfo.Groupid = 8;//未通过审核会员
				__userinfo.Authflag=1;
			}
			else
			{
				__userinfo.Authstr = "";
				__userinfo.Authflag = 0;
				__userinfo.Groupid = Discuz.Forum.UserCredits.GetCreditsUserGroupID(Convert.ToSingle(0)).Groupid;
			}
	
			// The checks run in order and the first failure returns its message; the user is
			// created only if all pass, and the name is checked in its HTML-encoded form.
			if (__userinfo.Username.Trim() == "系统" || Discuz.Forum.ForumUtils.IsBanUsername(__userinfo.Username, config.Censoruser))
			{
				return info = "用户名属于禁止名单!请换另一个用户名!";
			}
			else if(!Discuz.Common.Utils.IsSafeSqlString(__userinfo.Username))
			{
				return info = "用户名存在非法字符,请换另一个用户名!";
			}
			else if (Discuz.Forum.Users.Exists(__userinfo.Username))
			{
				return info = "对不起,用户已被注册!";
			}
			else if (Discuz.Forum.ForumUtils.InBanWordArray(__userinfo.Username))
			{
				return info = "用户名含有论坛禁止的词语, 请更换!";
			}
			else if (Discuz.Forum.Users.FindUserEmail(__userinfo.Email) != -1)
			{
				return info = "该Email已经被其它用户注册使用,请更换!";
			}
			else 
			{
				int uid = Discuz.Forum.Users.CreateUser(__userinfo);
				// CreateUser returns -1 on failure, which is reported as "" rather than as a
				// message.
				if (uid != -1)
					return info = "0";
				else
					return "";
			}
		}

		/// <summary>
		/// 同步登录
		/// </summary>
		/// <param name="username">用户名</param>
		/// <param name="password">密码</param>
		public void LoginBBS(string username, string password)
		{
			// Passwordmode 1 selects the DvBbs-style password check, and Secques 1 adds the
			// question and answer read from the request; a uid of -1 means the check failed and
			// nothing else happens.
			Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();
			int uid = -1;
			if(config.Passwordmode == 1)
			{
				if(config.Secques == 1)
					uid = Discuz.Forum.Users.CheckDvBbsPasswordAndSecques(username, password, Discuz.Common.DNTRequest.GetInt("question", 0), Discuz.Common.DNTRequest.GetString("answer"));
				else	
					uid = Discuz.Forum.Users.CheckDvBbsPassword(username, password);
			}
			else
			{
				if(config.Secques == 1)
					uid = Discuz.Forum.Users.CheckPasswordAndSecques(username, password, true, Discuz.Common.DNTRequest.GetInt("question", 0), Discuz.Common.DNTRequest.GetString("answer"));
				else
					uid = Discuz.Forum.Users.CheckPassword(username, password, true);
			}
			
			if(uid != -1)
			{
				Discuz.Entity.ShortUserInfo userinfo = Discuz.Forum.Users.GetShortUserInfo(uid);
				// 根据IP删除放错密码记录表
				Discuz.Forum.LoginLogs.DeleteLoginLog(Discuz.Common.DNTRequest.GetIP());
				// After a successful check, credits are updated and the forum cookie is written,
				// using the request's expires value (-1 when missing), template and login mode.
				Discuz.Forum.UserCredits.UpdateUserCredits(uid);	
				Discuz.Forum.ForumUtils.WriteUserCookie(uid, Discuz.Common.Utils.StrToInt(Discuz.Common.DNTRequest.GetString("expires"),-1), config.Passwordkey, Discuz.Common.DNTRequest.GetInt("templateid", 0), Discuz.Common.DNTRequest.GetInt("loginmode", -1));

				Discuz.Entity.OnlineUserInfo olid;
				olid = Discuz.Forum.OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
				// Marks the visitor's online record with the Login action and refreshes its
				// activity time before the last visit and IP are saved.
				Discuz.Forum.OnlineUsers.UpdateAction(olid.Olid, Discuz.Forum.UserAction.Login.ActionID, 0, config.Onlinetimeout); //刷新用户上次活动时间和动作
				Discuz.Forum.Users.UpdateUserLastvisit(uid,  Discuz.Common.DNTRequest.GetIP());
			}
		}


		/// <summary>
		/// 退出bbs
		/// </summary>
		public void LogoutBBS()
		{
			// Finds the online record for the current request, adds its online time to that user,
			// deletes the row and clears the forum cookie; it acts on whoever this request belongs
			// to.
			Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();
			Discuz.Entity.OnlineUserInfo olinfo;
			olinfo = Discuz.Forum.OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
			int UID = olinfo.Userid;
			int OLID = olinfo.Olid;
			Discuz.Forum.Users.UpdateOnlineTime(UID);
			Discuz.Forum.OnlineUsers.DeleteRows(OLID);
            Discuz.Forum.ForumUtils.ClearUserCookie();
		}
		#endregion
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// These are created once for each page instance; Page_Load replaces config with the stored
		/// system configuration before any check uses it.
		/// </summary>
		private ConfigDB configDB = new ConfigDB();
		private ConfigDetails config = new ConfigDetails();
		private MemberDB memberDB = new MemberDB();
	}
}
