/*
 * Adds a bulletin or, when ArticleID is in the query string, edits one; bulletins are stored as
 * articles in category 1. Page_Load loads the config, sets the editor's gallery path and checks
 * the Bulletin power. On the first visit in edit mode it copies the stored title and content into
 * the form. Saving needs a title, then adds or updates, and shows the same message either way.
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
	///		BulletinAdd 的摘要说明。
	/// </summary>
	public class BulletinAdd : Page
	{
		protected Label lbTitle;
		protected TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected Button btnSave;
		protected Button btnCancel;

		public ConfigDetails config = new ConfigDetails();
		public string strChallenge, strUKeyCode;
		public bool uKeyEnabled;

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
			// This is a substring test, so any Power text that contains "Bulletin" passes.
			if(ad.Power.IndexOf("Bulletin") < 0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!IsPostBack)
			{
				//meltaro v5.0 公告编辑
				if(Request.QueryString["ArticleID"] != null)
				{
					lbTitle.Text = "公告编辑";

					int id = int.Parse(Request.QueryString["ArticleID"]);
					// articleDB is declared further down, but as a field initializer it already
					// exists by the time Page_Load runs.
					ArticleDetails _articleInfo = articleDB.GetArticleDetails(id);

					txtName.Text = _articleInfo.Title;
					ftbContent.Text = _articleInfo.Content;
				}
			}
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

		private ArticleDB articleDB = new ArticleDB();

		private void btnSave_Click(object sender, EventArgs e)
		{
			if(txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("公告标题必须填写"));
				return;
			}

			if(Request.QueryString["ArticleID"] == null)
			{
				// The category is fixed at 1, and no ResetAllCategory call follows, unlike an
				// article save.
				articleDB.AddArticle(txtName.Text.Trim(), ftbContent.Text, 1, DateTime.Now);
			}
			else
			{
				// The stored record is read only so that the update keeps its original AddTime.
				ArticleDetails ad = articleDB.GetArticleDetails( int.Parse(Request.QueryString["ArticleID"]) );
				articleDB.UpdateArticle( int.Parse(Request.QueryString["ArticleID"]),txtName.Text, ftbContent.Text, 1, ad.AddTime);
			}

			// This message is reached after both an add and an update; only an empty title returns
			// earlier.
			Response.Write(WebUtils.ShowMsg("操作成功!"));
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Cancel always returns to the bulletin list, in either mode.
			Response.Redirect("Bulletin.aspx");
		}
	}
}
