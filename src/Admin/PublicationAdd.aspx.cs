/*
 * Adds or edits one newsletter article in a FreeTextBox editor. If ArticleID is in the query
 * string the page is in edit mode: the first load fills the title and content, and Save updates
 * the article while keeping its original AddTime. Without ArticleID, Save adds a new article
 * stamped with the current time. Page_Load checks the "Publication" permission before anything
 * else runs.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Configuration;


namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// PublicationAdd 的摘要说明。
	/// </summary>
	public class PublicationAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

        public ConfigDetails config = new ConfigDetails();
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;

        ArticleDB articleDB = new ArticleDB();

        #region private void Page_Load(object sender, System.EventArgs e)
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();

            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            // The path is plain concatenation of the VirtualDir app setting, config.Path and
            // "upload/uploadfiles", so the slashes must come from the configured values.
            ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
            MeltaRo.Utility.AdminDB adminDB = new MeltaRo.Utility.AdminDB();
            // Response.End stops the request here, so an admin without this permission never
            // reaches the editor.
            if (adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Publication") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
            // Loading only on the first request keeps the user's edits in the boxes when Save
            // posts back.
            if (!Page.IsPostBack)
            {
                if (Request.QueryString["ArticleID"] != null)
                {
                    lbTitle.Text = "会刊编辑";
                    // ArticleID must be numeric text, or int.Parse throws.
                    ArticleDetails art = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
                    txtName.Text = art.Title;
                    ftbContent.Text = art.Content;
                }              
            }
        }
        #endregion
        #region override void OnInit(EventArgs e)
        /// <summary>
        /// OnInit
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnInit(EventArgs e)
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
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        #region private void btnSave_Click(object sender, System.EventArgs e)
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // Only an exactly empty title is refused. A title of spaces passes and is trimmed to
            // empty when a new article is added; on update the title is stored untrimmed.
            if (txtName.Text == "")
                Response.Write(WebUtils.ShowMsg("会刊标题必须填写"));
            else
            {
                if (Request.QueryString["ArticleID"] == null)
                {
                    // Passes 2 as the type argument, the same value the update path passes.
                    articleDB.AddArticle(txtName.Text.Trim(), ftbContent.Text, 2, DateTime.Now);
                    
                    Response.Write(WebUtils.ShowMsg("添加成功!"));
                }
                else
                {
                    // The existing article is read only so that its AddTime is kept on update.
                    ArticleDetails art = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
                    articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]), txtName.Text, ftbContent.Text, 2, art.AddTime);

                    Response.Write(WebUtils.ShowMsg("保存成功!"));
                }
            }
        }
        #endregion
        #region private void btnCancel_Click(object sender, System.EventArgs e)
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Cancel returns to the list in edit mode, and reloads a blank add form otherwise.
            if (Request.QueryString["ArticleID"] != null)
                Response.Redirect("Publication.aspx");
            else
                Response.Redirect("PublicationAdd.aspx");
        }

        #endregion
    }
}
