/*
 * Adds a new article or, when the query string carries an ArticleID, edits that article, using a
 * title box, a rich-text editor and a category drop-down. Page_Load loads the config, points the
 * editor's image gallery at the upload folder and checks the Article power. On the first visit it
 * fills the categories and, in edit mode, copies the stored article into the controls. Saving
 * validates the title and the category, then either adds or updates, depending on whether
 * ArticleID is present.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Configuration;
	using System.Data.SqlClient;
	using System.Data.OleDb;
	using System.IO;
	using System.Web.UI.WebControls;
	using System.Web.UI;
	using MeltaRo.Utility;

	public class ArticleAdd : Page
	{
		protected Label lbTitle;
		protected TextBox txtName;
		
		protected Button btnSave;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected DropDownList ddlCategory;
		protected Button btnCancel;

		public ConfigDetails config = new ConfigDetails();
		public string strChallenge, strUKeyCode;
		public bool uKeyEnabled;

		private ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();
		private ArticleDB articleDB = new ArticleDB();

		private void Page_Load(object sender, EventArgs e)
		{
			//meltaro v5.0 UKEY系统授权验证
			ConfigDB configDB=new ConfigDB();
			config = configDB.GetSystemConfig();
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

			//meltaro v5.0 UBB图片上传设置
			ftbContent.ImageGalleryPath=ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";

			//meltaro v5.0 后台权限检查程序
			AdminDB admin = new AdminDB();
			AdminDetails ad = admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// This is the same comma-wrapped whole-token test as on the article list.
			if(("," + ad.Power + ",").IndexOf(",Article,") < 0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!IsPostBack)
			{
				// Categories must be bound before SelectedValue is set below, because that value
				// has to match an item that already exists.
				BindCategory();
				//meltaro v5.0 文章编辑
				if(Request.QueryString["ArticleID"] != null)
				{
					lbTitle.Text = "文章编辑";

					// A non-numeric ArticleID makes int.Parse throw.
					int id = int.Parse(Request.QueryString["ArticleID"]);
					ArticleDetails _articleInfo = articleDB.GetArticleDetails(id);

					ddlCategory.SelectedValue = _articleInfo.ArticleCategoryID.ToString();
					txtName.Text = _articleInfo.Title;
					ftbContent.Text = _articleInfo.Content;
				}
			}
		}

		private void BindCategory()
		{
			ddlCategory.Items.Clear();

			OleDbDataReader dr = articleCategoryDB.GetArticleCategorysByType(3);
			ListItem item = new ListItem("请选择文章类别","0");
			ddlCategory.Items.Add(item);
			while(dr.Read())
			{
				item = new ListItem(dr["CategoryName"].ToString(),dr["ArticleCategoryID"].ToString());
				ddlCategory.Items.Add(item);
			}
			dr.Close();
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

		private void btnSave_Click(object sender, EventArgs e)
		{
			// An empty title stops the save with a message, and nothing is written.
			if(txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("文章标题必须填写"));
				return;
			}
			//meltaro v5.0 保存文章
			if(Request.QueryString["ArticleID"] == null)
			{
				// "0" is the value of the placeholder item, so this means no category was chosen.
				if(ddlCategory.SelectedItem.Value=="0")
				{
					Response.Write(WebUtils.ShowMsg("请先选择文章类别"));
					return;
				}
				articleDB.AddArticle( txtName.Text.Trim(), ftbContent.Text, int.Parse(ddlCategory.SelectedItem.Value), DateTime.Now);
				articleDB.ResetAllCategory();		//更新分类中的最后更新时间

				Response.Write(WebUtils.ShowMsg("添加成功!"));
			}
			else
			{
				if(ddlCategory.SelectedItem.Value=="0")
				{
					Response.Write(WebUtils.ShowMsg("请先选择文章类别"));
					return;
				}
				// The stored article is read only to pass its original AddTime into the update, so
				// editing keeps the time the article was added.
				ArticleDetails ad = articleDB.GetArticleDetails( int.Parse(Request.QueryString["ArticleID"]) );
				articleDB.UpdateArticle( int.Parse(Request.QueryString["ArticleID"]),txtName.Text, ftbContent.Text, int.Parse(ddlCategory.SelectedItem.Value), ad.AddTime);

				Response.Write(WebUtils.ShowMsg("保存成功!"));
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Cancel returns to the list when editing, and otherwise reloads an empty add form.
			if(Request.QueryString["ArticleID"] != null)
				Response.Redirect("Article.aspx");
			else
				Response.Redirect("ArticleAdd.aspx");
		}
	}
}
