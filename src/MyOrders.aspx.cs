/*
 * Lists the signed-in member's orders in a repeater. With no current user it redirects to Login,
 * with a ReturnUrl back to this page under ShopFolder. The user named "anonymous" only gets a
 * sign-in message. Any other user's orders are looked up by MemberID and bound.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Configuration;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;

    /// <summary>
    /// The member's own orders, linking to their confirmation, printable page and feedback
    /// </summary>
    public class MyOrders : System.Web.UI.Page
    {
        protected Repeater rptOrders;
        public ConfigDetails config = new ConfigDetails();

        private void Page_Load(object sender, EventArgs e)
        {
            config = new ConfigDB().GetSystemConfig();
            if (WebUtils.CurrentUser == null)
                Response.Redirect("Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MyOrders.aspx");
            else if (WebUtils.CurrentUser.Name == "anonymous")
                Response.Write(WebUtils.ShowMsg(WebUtils.GetString("MsgPleaseSignInFirst")));
            else
            {
                // MemberID is appended to the WHERE text that SearchOrdersTable receives.
                rptOrders.DataSource = new OrderDB().SearchOrdersTable(" WHERE MemberID = " + WebUtils.CurrentUser.MemberID);
                rptOrders.DataBind();
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
