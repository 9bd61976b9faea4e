/*
 * Adds a news article, or edits one when the query string carries NewsID, using the same form for
 * both. Page_Load loads the existing article into the news field on every request, so
 * btnSave_Click can reuse its image name and BindNewsCategoryList can select its category. Saving
 * checks the title, can wrap it in red bold markup, and stores an uploaded .gif or .jpg under a
 * timestamped name. It then calls UpdateNews or AddNews and writes a message and a redirect to
 * News.aspx.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    public class NewsAdd : System.Web.UI.Page
    {
        protected Label lblAction;
        protected Button btnSave;
        protected DropDownList ddlNewsCategories;
        protected FreeTextBoxControls.FreeTextBox ftbContent;
        protected TextBox txtTitle;
        protected TextBox txtKeys;
        protected TextBox txtAuthor;
        protected TextBox txtFrom;
        protected CheckBox cbxIsTop;
        protected CheckBox cbxIsBest;
        protected Button btnBack;
        protected HtmlInputFile File1;
        public string strChallenge;
        public bool uKeyEnabled;
        protected CheckBox ckIsFormatRed;
        public string strUKeyCode;

        private NewsDB newsDB = new NewsDB();
        /// <summary>
        /// Filled from the database in Page_Load whenever NewsID is present; otherwise it stays an
        /// empty instance.
        /// </summary>
        private NewsDetails news = new NewsDetails();
        public ConfigDetails config = new ConfigDetails();

        public NewsAdd()
        {
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB cfgdb = new ConfigDB();
            config = cfgdb.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            // Points the editor's image gallery at the upload folder under the configured site
            // path.
            this.ftbContent.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"] +config.Path + "upload/uploadfiles";

            if (Request.QueryString["NewsID"] != null)
            {
                // Also loaded on postbacks, because btnSave_Click reads news.images. A non-numeric
                // NewsID makes int.Parse throw.
                news = newsDB.GetNewsDetails(int.Parse(Request.QueryString["NewsID"]));
                lblAction.Text = "编辑";
            }

            if (!IsPostBack)
            {
                if (Request.QueryString["NewsID"] != null)
                {
                    // Strips every tag, which removes the red bold wrapper that btnSave_Click adds
                    // to formatted titles. The checkbox below restores that choice from
                    // isFormatRed.
                    txtTitle.Text = System.Text.RegularExpressions.Regex.Replace(news.Title,"<[^>]*?>","");
                    txtKeys.Text = news.Keys;
                    cbxIsBest.Checked = news.IsBest;
                    cbxIsTop.Checked = news.IsTop;
                    txtAuthor.Text = news.Writer;
                    txtFrom.Text = news.ArticleFrom;
                    ftbContent.Text = news.Content;
                    if (news.isFormatRed == 1)
                        ckIsFormatRed.Checked = true;

                }
                BindNewsCategoryList();
            }
        }

        private void BindNewsCategoryList()
        {
            NewsCategoryDB ncDB = new NewsCategoryDB();
            ddlNewsCategories.Items.Clear();

            DataTable dt = ncDB.GetSortCategories(true);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string indent = "";
                for(int j=0; j< (int)dt.Rows[i]["Depth"];j++)
                {
                   indent += "　";
                }
                ListItem li =  new ListItem(indent +"├"+ dt.Rows[i]["CategoryName"].ToString(), dt.Rows[i]["CategoryID"].ToString());
                ddlNewsCategories.Items.Add(li);

                // Selects the article's current category only in edit mode. In add mode no entry
                // is marked, so the dropdown shows its first entry.
                if (Request.QueryString["NewsID"] != null && dt.Rows[i]["CategoryID"].ToString() == news.CategoryID.ToString())
                {
                    li.Selected = true;
                }

            }
            dt.Clear();
        }

        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            string Title = txtTitle.Text.Trim();

            if (Title == "")
            {
                Response.Write(WebUtils.ShowMsg("请输入文章标题"));
                return;
            }
            else
            {
                int isFormatRed = 0;

                if (ckIsFormatRed.Checked)
                {
                    isFormatRed = 1;
                    // The title is stored only in this wrapped form, and Page_Load strips the tags
                    // again when editing.
                    Title = "<font color=red><b>" + Title + "</font></b>";
                }
                string Keywords = txtKeys.Text.Trim();
                int categoryID = int.Parse(ddlNewsCategories.SelectedValue);
                NewsCategoryDB ncDB = new NewsCategoryDB();
                // The category name is looked up and passed along with the id.
                string categoryName = ncDB.GetNewsCategoryDetails(categoryID).CategoryName; 
                bool Istop = cbxIsTop.Checked;
                bool IsBest = cbxIsBest.Checked;
                string Writer = txtAuthor.Text.Trim();
                string from = txtFrom.Text.Trim();
                string content = ftbContent.Text;
                // An edit keeps the existing image name unless a new file is uploaded below; a new
                // article starts with none.
                string images = (Request.QueryString["NewsID"] != null)? news.images : "";

                HttpPostedFile file = File1.PostedFile;
                if(file.ContentLength >0)
                {
                    // The extension is compared in lowercase, so .JPG passes. Any other type stops
                    // the save before anything is written.
                    if(System.IO.Path.GetExtension(file.FileName).ToLower()!=".gif" && System.IO.Path.GetExtension(file.FileName).ToLower()!=".jpg")
                    {
                        Response.Write(WebUtils.ShowMsg("图片只支持.gif或者.jpg格式"));
                        return;
                    }
                    // The stored name is twelve digits of yyMMddhhmmss, where hh is the 12-hour
                    // clock, followed by the uploaded file's own name.
                    images = System.DateTime.Now.ToString("yyMMddhhmmss")+ System.IO.Path.GetFileName(file.FileName);
                    File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path + "Upload/uploadfiles/")+images);
                }

                // Both calls take the same arguments apart from the leading id. The literal values
                // are fixed by this page.
                if (Request.QueryString["NewsID"] != null)
                    newsDB.UpdateNews(int.Parse(Request.QueryString["NewsID"]), Title, content, categoryID, categoryID, categoryName, images, System.DateTime.Now, Writer, from, 1, Keywords, true, false, Istop, true, WebUtils.CurrentUser.Name, IsBest, true, 0, isFormatRed);
                else
                    newsDB.AddNews(Title, content, categoryID, categoryID, categoryName, images, System.DateTime.Now, Writer, from, 1, Keywords, true, false, Istop, true, WebUtils.CurrentUser.Name, IsBest, true, 0, isFormatRed);

                // Both results are written into the response body, and the handler ends there.
                Response.Write(WebUtils.ShowMsg("操作成功"));
                Response.Write(WebUtils.Redirect("News.aspx"));
            }
        }

        private void btnBack_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("News.aspx");
        }
    }
}
