/*
 * Guards the member center. A visitor with no current user is redirected to the login page with a
 * ReturnUrl that points back here. The shared anonymous account is told to sign in and sent to the
 * home page. Otherwise the current user is copied into the public user field on first load, and
 * helper methods format CSS names, title pictures and item pictures.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.ComponentModel;
    using System.Configuration;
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

    /// <summary>
    /// Summary description for MemberCenter.
    /// </summary>
    public class MemberCenter : Page
    {
        public ConfigDetails config =new  ConfigDetails();
        public MemberDetails user = new MemberDetails();
        protected DataList dlTopNav;

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            string Url;
            if (WebUtils.CurrentUser==null)
            {
                // With config.html set to, say, "htm", the target becomes "Login.htm?ReturnUrl=/"
                // plus ShopFolder plus "Center.htm"; otherwise Login.aspx returns to
                // MemberCenter.aspx.
                Url="Login.aspx?ReturnUrl=/"+ConfigurationSettings.AppSettings["ShopFolder"] + "MemberCenter.aspx";
                if(config.html!="")
                    Url="Login."+config.html+"?ReturnUrl=/"+ConfigurationSettings.AppSettings["ShopFolder"] + "Center."+config.html;
                Response.Redirect(Url); 
            }
            else
            {
                // On postbacks user stays a fresh MemberDetails, since it is filled only here on
                // first load.
                if (!IsPostBack)
                {
                    if (WebUtils.CurrentUser!=null)
                    {
                        user = WebUtils.CurrentUser;
                        if (user.Name=="anonymous")
                        {
                            Url="default.aspx";
                            if(config.html!="")
                                Url="index."+config.html;
                            // The message and the WebUtils.Redirect output are written without
                            // ending the response, so the page still renders after them.
                            Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                            Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] + Url));
                        }
                    }
                }
            }
            
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        public string GetFrameCss(string cssMember,string defaultCss)
        {
            if (cssMember.Trim()=="")
                return defaultCss;
            else
                return cssMember;
        }

        public string GetTitlePic(string picMember,string title)
        {
            string picTitle;
            if (picMember.Trim()!="")
                picTitle="<img src="+picMember+" border=0 alt="+title+">";
            else
                picTitle="<span class=tt>" + title + "</span>";
            return picTitle;
        }
        
        /// <summary>
        /// Unlike GetTitlePic, a blank picture falls back to images/items.gif with no alt text.
        /// </summary>
        public string GetItemPic(string picMember,string title)
        {
            string picTitle;
            if (picMember.Trim()!="")
                picTitle="<img src="+picMember+" border=0 alt="+title+">";
            else
                picTitle="<img src=images/items.gif border=0>";
            return picTitle;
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
