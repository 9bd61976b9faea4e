/*
 * Lets an administrator create or edit one help category through a single form. Page_Load reads
 * the system configuration into the public UKey fields used by the page markup and checks the
 * current admin's Power string. In edit mode, marked by a CategoryID query value, it fills the
 * form on the first request. btnSave_Click uses that same query value to choose between adding and
 * updating through ArticleCategoryDB, and btnCancel_Click returns either to the list or to a blank
 * form.
 */
using System;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// HelpCategoryAdd 的摘要说明。
    /// </summary>
    public class HelpCategoryAdd : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.TextBox txtName;
        private ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();
        protected System.Web.UI.WebControls.TextBox txtUrl;
        protected System.Web.UI.WebControls.DropDownList ynNewWindow;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
        public ConfigDetails config = new ConfigDetails();
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            ConfigDB cdb = new ConfigDB();


            config = cdb.GetSystemConfig();

            //工业认证部分
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;


            AdminDB aDB = new AdminDB();
            // The permission test is a plain substring search of the admin's Power text. When
            // "HelpCategory" is absent, the page writes a message and a redirect script, and
            // Response.End stops the request so nothing below runs.
            if (aDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("HelpCategory") < 0)
            {

                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
            // Filling only on the first request keeps the user's edits from being overwritten by
            // stored values when the form posts back.
            if (!IsPostBack)
            {

                if (Request.QueryString["CategoryID"] != null)
                    BindDetail();
            }
        }

        private void BindDetail()
        {
            lbTitle.Text = "帮助类别编辑";
            int id = int.Parse(Request.QueryString["CategoryID"]);
            ArticleCategoryDetails cd = articleCategoryDB.GetArticleCategoryDetails(id);
            txtName.Text = cd.CategoryName;
            txtUrl.Text = cd.Url;
            // The drop-down holds "1" for a new window and "0" otherwise, mirroring the stored
            // bool; btnSave_Click maps it back the same way.
            ynNewWindow.SelectedValue = cd.NewWindow ? "1" : "0";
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
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            if (txtName.Text == "")
                Response.Write(WebUtils.ShowMsg("分类名必须填写"));
            else
            {
                if (Request.QueryString["CategoryID"] != null)
                {
                    int id = int.Parse(Request.QueryString["CategoryID"]);
                    // The stored record is read again so its Number and Sort pass through
                    // unchanged. The update carries the same constant arguments as the add branch,
                    // so editing changes only the name, URL and new-window flag.
                    ArticleCategoryDetails cd = articleCategoryDB.GetArticleCategoryDetails(id);
                    articleCategoryDB.UpdateArticleCategory(id, txtName.Text.Trim(), 4, txtUrl.Text.Trim(), ynNewWindow.SelectedItem.Value == "1" ? true : false, "", "", cd.Number, cd.Sort, 1);
                }
                else
                    articleCategoryDB.AddArticleCategory(txtName.Text.Trim(), 4, txtUrl.Text.Trim(), ynNewWindow.SelectedItem.Value == "1" ? true : false, "", "", 0, 1);
                Response.Write(WebUtils.ShowMsg("操作成功!"));
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // In edit mode Cancel goes back to the category list; in add mode it reloads an empty
            // add form.
            if (Request.QueryString["CategoryID"] != null)
                Response.Redirect("HelpCategory.aspx");
            else
                Response.Redirect("HelpCategoryAdd.aspx");
        }
    }
}
