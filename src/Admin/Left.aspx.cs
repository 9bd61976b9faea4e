/*
 * Supplies the admin menu frame with the system configuration, the current admin's record and the
 * UKey values. It also offers helpers that the markup calls to pick menu targets and to show items
 * by permission.
 */
using System;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// Left 的摘要说明。
    /// </summary>
    public class Left : System.Web.UI.Page
	{
		public ConfigDetails config = new ConfigDetails();
		public AdminDetails admin = new AdminDetails();
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;

		private void Page_Load(object sender, System.EventArgs e)
		{

            ConfigDB cdb = new ConfigDB();
            config = cdb.GetSystemConfig();

            AdminDB aDB = new AdminDB();
            admin = aDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);

            //工业认证部分
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;
		}


        public string GetUrl(string url)
        {
            // An empty menu URL falls back to the visit statistics page.
            if (url == "")
                return "VisitStat.aspx";
            else
                return url;
        }

        public bool IsPowerIncluded(string power)
        {
            // Wrapping both sides in commas matches whole entries only: with Power "News,Link",
            // ",News,Link," contains ",Link," but not ",Lin,".
            if (("," + admin.Power + ",").IndexOf("," + power + ",") >= 0)
                return true;
            else
                return false;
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
	}
}
