/*
 * Resets a forgotten password in two steps. btnSubmit_Click looks up the typed account, stores its
 * id, question, answer and email in session, and reloads the page with Step=2 and the user name in
 * the query string. GetTitle picks the heading from Step. btnSend_Click then compares the typed
 * answer with the stored one. On a match it saves the MD5Encrypt result for the new password and
 * sends it with email template 2, so the session keys from the first step are the only link
 * between the two handlers.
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

    /// <summary>
    /// Summary description for MemberLostpass.
    /// </summary>
    public class MemberLostpass : Page
    {
        public ConfigDetails config = new ConfigDetails();
        protected DataList dlTopNav;
        protected TextBox txtAccount;
        protected Button btnSubmit;
        protected TextBox txtAnswer;
        protected Button btnSend;
        protected TextBox txtPW;

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            // A null current user makes the Name read throw, and the empty catch lets visitors who
            // are not signed in through; only the anonymous account gets the sign-in message.
            try
            {
                if (WebUtils.CurrentUser.Name=="anonymous")
                {
                    Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPleaseSignInFirst"))); 
                    Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] + "default.aspx"));               
                }
            }
            catch{}
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        public void BindTopNav()
        {
            CategoryDB aCategory = new CategoryDB();		
            OleDbDataReader reader = aCategory.GetCategoriesInBar();
            dlTopNav.DataSource = reader;
            dlTopNav.DataBind();
            reader.Close();
        }

        public string GetNavLink(string categoryID,string categoryName,string url)
        {
            if (url.Trim()=="")
                url="List.aspx?CatID="+categoryID;
            return "<a href='" + url + "' >" + categoryName + "</a>";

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
        /// No Step gives the first heading, "2" gives the second, and any other value gives an
        /// empty title.
        /// </summary>
        public string GetTitle()
        {
            string myTitle="";
            if (Request.QueryString["Step"]==null)
                myTitle=GetResourceString("MemberLostpassSetup1");
            if (Request.QueryString["Step"]=="2")
                myTitle=GetResourceString("MemberLostpassSetup2");
            return myTitle;
        }

        /// <summary>
        /// Builds one line per top-level category, parent 0: a bold link, " --- ", the child links,
        /// then &lt;br&gt;. For example, category 3 with children 7 and 8 gives a bold link to
        /// List.aspx?CatID=3 followed by links to 7 and 8. Each child reader is closed before the
        /// next parent row is read.
        /// </summary>
        public string GetNavList()
        {
            string retStr="";	
            CategoryDB aCategory = new CategoryDB();		
            OleDbDataReader reader;	
            OleDbDataReader reader2;
            reader = aCategory.GetSubCategories(0);
            while(reader.Read())
            {
                retStr+="<a href='List.aspx?CatID="+reader["CategoryID"].ToString()+"'><b>"+reader["Name"].ToString()+"</b></a> --- ";


                reader2=aCategory.GetSubCategories(int.Parse(reader["CategoryID"].ToString()));
                while (reader2.Read())
                     retStr+="<a href='List.aspx?CatID="+reader2["CategoryID"].ToString()+"'>"+reader2["Name"].ToString()+"</a> ";
                reader2.Close();
                retStr+="<br>";
            }
            reader.Close();
            return retStr;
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
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void btnSend_Click(object sender, System.EventArgs e)
        {
            string Url="Default.aspx";     
            string Url2="MemberLostpass.aspx";
            if(config.html!="")
            {
                Url="index."+config.html;
                Url2="memberLostpass."+config.html;
            }     


            // The stored answer must be present and non-empty. An account without an answer, or a
            // session that lost the first step's values, always takes the failure branch.
            if (Session["LostPWAnswer"]!=null && Session["LostPWAnswer"].ToString()!="" && txtAnswer.Text.Trim()==Session["LostPWAnswer"].ToString())
            {
                MemberDB member=new MemberDB();	
                MeltaRoMD5 encryDecry=new MeltaRoMD5();
                MemberDetails user= member.GetMemberDetails(int.Parse(Session["LostPWMemberID"].ToString()));
                // The stored password is the MD5Encrypt result with argument 16, and the same
                // trimmed text replaces [Password] in the email.
                member.UpdatePW(int.Parse(Session["LostPWMemberID"].ToString()),encryDecry.MD5Encrypt(txtPW.Text.Trim(),16));
                // Mail errors are swallowed, so the change is reported as successful even when no
                // email goes out.
                try
                {
                    EmailDB email=new EmailDB();
                    EmailDetails iEmail=email.GetEmailDetails(2);
                    WebUtils.SendEMail(Session["LostPWEmail"].ToString(),GetResourceString("FindOutPW"),iEmail.Centent.Replace("[Password]",txtPW.Text.Trim()));
                }
                catch{}
                Response.Write(WebUtils.ShowMsg(GetResourceString("ChangePWSuccess")));
                Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] + Url));
            }
            else
            {
                Response.Write(WebUtils.ShowMsg(GetResourceString("AnswerNoCorrect")));
                Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] + Url2));
            }
        }

        private void btnSubmit_Click(object sender, System.EventArgs e)
        {
            string Url="MemberLostpass.aspx";
            if(config.html!="")
                Url="memberLostpass."+config.html;

            MemberDB member=new MemberDB();	
            if (member.MemberNameExist(txtAccount.Text.Trim()))
            {
                MemberDetails user=member.GetMemberDetails(member.GetMemberIDByName(txtAccount.Text.Trim()));
                // These session values carry the account from this step to btnSend_Click, which
                // reads the id, answer and email.
                Session["LostPWMemberID"]=user.MemberID;
                Session["LostPWQuestion"]=user.Question;
                Session["LostPWAnswer"]=user.Answer;
                Session["LostPWEmail"]=user.Email;
                // The Step=2 query makes GetTitle show the second heading on the reloaded page.
                Response.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] + 
                    "MemberLostpass.aspx?UserName=" + txtAccount.Text.Trim() + "&Step=2");
            }
            else
            {
                Response.Write(WebUtils.ShowMsg(GetResourceString("UserNameInexistence")));
                Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] + Url));
            }
        }
    }
}
