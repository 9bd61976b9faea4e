/*
 * Shows the signed-in member's advance payment records in a grid. Page_Load loads the site
 * configuration and sends a visitor with no current user to the login page, with this page as the
 * return address. For a user named "anonymous" it writes a sign-in message and a redirect home. On
 * first display it binds the grid. The public helpers build HTML fragments for the page.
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

namespace MeltaRo.WebUI
{
    public class MyAdvancePayment : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DataGrid dgList;

        private void Page_Load(object sender, System.EventArgs e)
        {
            MeltaRo.Utility.ConfigDB cd = new MeltaRo.Utility.ConfigDB();
            config = cd.GetSystemConfig();
            // Response.Redirect ends the response, so Bind is not reached when no user is signed
            // in.
            if (WebUtils.CurrentUser == null)
            {
                string gotourl = "Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MyAdvancePayment.aspx";
                // When config.html is set, both the login page and the return page use that
                // extension; for example, "htm" gives
                // Login.htm?ReturnUrl=/<folder>MyAdvancePayment.htm.
                if (config.html != "")
                    gotourl = "Login." + config.html + "?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MyAdvancePayment." + config.html;
                Response.Redirect(gotourl);
            }
            else
            {
                if (WebUtils.CurrentUser != null)
                {
                    // The current member is copied into the public user field for the page to
                    // display.
                    user = WebUtils.CurrentUser;
                    if (WebUtils.CurrentUser.Name == "anonymous")
                    {
                        string gotoUrl = "default.aspx";
                        if (config.html != "")
                            gotoUrl = "index." + config.html;
                        Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                        Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + gotoUrl));
                    }
                }

                if (!IsPostBack)
                    Bind();
            }
        }

        private void Bind()
        {
            MeltaRo.Utility.AdvancePaymentDB wd = new MeltaRo.Utility.AdvancePaymentDB();
            // The grid shows the payments table for the current member's MemberID.
            dgList.DataSource = wd.GetPaymentsTable(WebUtils.CurrentUser.MemberID);
            dgList.DataBind();
        }
        
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        public string GetFrameCss(string cssMember, string defaultCss)
        {
            if (cssMember.Trim() == "")
                return defaultCss;
            else
                return cssMember;
        }

        public string GetTitlePic(string picMember, string title)
        {
            if (picMember.Trim() != "")
                return "<img src=" + picMember + " border=0 alt=" + title + ">";
            else
                return "<span class=tt>" + title + "</span>";
        }

        /// <summary>
        /// A blank picture path falls back to the generic images/items.gif picture instead of the
        /// title text.
        /// </summary>
        public string GetItemPic(string picMember, string title)
        {
            if (picMember.Trim() != "")
                return "<img src=" + picMember + " border=0 alt=" + title + ">";
            else
                return "<img src=images/items.gif border=0>";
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

            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
        /// <summary>
        /// Starts with default values and is replaced by the stored configuration in each
        /// Page_Load.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        public MeltaRo.Utility.MemberDetails user = new MeltaRo.Utility.MemberDetails();

    }
}
