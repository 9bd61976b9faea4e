/*
 * Creates an article category of type 3 or, when CategoryID is in the query string, edits that
 * category: its name, link URL, new-window flag and a rich-text ad block. Page_Load loads the
 * config, sets the editor's gallery path and toolbar, and checks the ArticleCategory power. On the
 * first visit in edit mode it fills the form from the stored category. Saving writes the same
 * fields in both modes, and an edit keeps Number and Sort from the stored record.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Configuration;
	using System.Data.OleDb;
	using System.Data.SqlClient;
	using System.Web.UI.WebControls;
	using System.Web.UI;
	using MeltaRo.Utility;

	/// <summary>
	///		ArticleCategoryAdd 的摘要说明。
	/// </summary>
	public class ArticleCategoryAdd : Page
	{
		protected TextBox txtName;
		protected TextBox txtUrl;
		protected DropDownList ynNewWindow;

		protected Button btnSave;
		protected FreeTextBoxControls.FreeTextBox ftbAD;
		protected Button btnCancel;
		protected Label lbTitle;

		public ConfigDetails config = new ConfigDetails();
		public string strChallenge, strUKeyCode;
		public bool uKeyEnabled;

		private ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();

		private void Page_Load(object sender, EventArgs e)
		{
			//meltaro v5.0 UKEY系统授权验证
			ConfigDB configDB=new ConfigDB();
			config = configDB.GetSystemConfig();
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

			//meltaro v5.0 UBB图片上传设置
			ftbAD.ImageGalleryPath=ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";

			//meltaro v5.0 后台权限检查程序
			AdminDB admin = new AdminDB();
			AdminDetails ad = admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// This is a substring test: any Power text that contains "ArticleCategory" passes.
			if(ad.Power.IndexOf("ArticleCategory") < 0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			// The toolbar is set on every request, ahead of the first-visit check, so it also
			// applies after postbacks.
			ftbAD.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertTable";
			if (!IsPostBack && Request.QueryString["CategoryID"]!=null)
				BindDetail();
		}

		private void BindDetail()
		{   
			lbTitle.Text = "文章类别编辑";
			int id = int.Parse(Request.QueryString["CategoryID"]);
			ArticleCategoryDetails articleCategoryInfo = articleCategoryDB.GetArticleCategoryDetails(id);
			txtName.Text = articleCategoryInfo.CategoryName;
			txtUrl.Text = articleCategoryInfo.Url;
			ftbAD.Text = articleCategoryInfo.CategoryAD;
			// The NewWindow flag maps to the item values "1" and "0", and the save handler maps
			// them back by comparing with "1".
			ynNewWindow.SelectedValue= articleCategoryInfo.NewWindow? "1":"0";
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
			//xpshdo v5.0 保存文章分类程序
			if(txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("分类名必须填写"));
				return;
			}
			// The mode is decided by the query string alone, so after an add the page is still in
			// add mode, and pressing save again creates another category.
			if(Request.QueryString["CategoryID"] != null)
			{				
				int id = int.Parse(Request.QueryString["CategoryID"]);
				ArticleCategoryDetails ad = articleCategoryDB.GetArticleCategoryDetails( id );
				// Each "<IMG height" in the ad HTML becomes "<IMG align=left height"; for example,
				// <IMG height=50 src=a.gif> turns into <IMG align=left height=50 src=a.gif>. The
				// match is case-sensitive and only hits tags whose first attribute is height.
				// Number and Sort are copied from the stored record.
				articleCategoryDB.UpdateArticleCategory(id, txtName.Text.Trim(), 3, txtUrl.Text.Trim(),(ynNewWindow.SelectedItem.Value=="1")?true:false, "", ftbAD.Text.Replace("<IMG height","<IMG align=left height"), ad.Number, ad.Sort, 1);

				Response.Write(WebUtils.ShowMsg("保存成功!"));
			}
			else
			{
				// The add applies the same image rewrite as the update, but passes fixed 0 and 1
				// where the update passes the stored record's values.
				articleCategoryDB.AddArticleCategory(txtName.Text.Trim(), 3, txtUrl.Text.Trim(),(ynNewWindow.SelectedItem.Value=="1")?true:false, "", ftbAD.Text.Replace("<IMG height","<IMG align=left height"), 0, 1);

				Response.Write(WebUtils.ShowMsg("添加成功!"));
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Cancel goes back to the category list when editing, and otherwise reloads an empty
			// add form.
			if(Request.QueryString["CategoryID"] != null)
				Response.Redirect("ArticleCategory.aspx");
			else
				Response.Redirect("ArticleCategoryAdd.aspx");
		}
	}
}
