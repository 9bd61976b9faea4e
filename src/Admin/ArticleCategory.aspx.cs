/*
 * Lists article categories of type 3 for users with the ArticleCategory power, and deletes a
 * category together with every article in it. Bind hands an open data reader to the grid and
 * closes it after DataBind. A delete first removes each article of the category through a reader,
 * closes that reader, then deletes the category itself and binds the grid again.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data.OleDb;
	using System.Data.SqlClient;
	using System.Web.UI.WebControls;
	using System.Web.UI;
	using MeltaRo.Utility;

	/// <summary>
	///		ArticleCategory 的摘要说明。
	/// </summary>
	public class ArticleCategory : Page
	{
		protected DataGrid dgCategoryList;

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

			//meltaro v5.0 后台权限检查程序
			AdminDB admin = new AdminDB();
			AdminDetails ad = admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// This is a plain substring search without comma wrapping, so any Power text that
			// contains "ArticleCategory" anywhere passes.
			if(ad.Power.IndexOf("ArticleCategory") < 0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!IsPostBack)
				Bind();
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
			this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();
		private ArticleDB articleDB = new ArticleDB();
		private void Bind()
		{

			OleDbDataReader dr = articleCategoryDB.GetArticleCategorysByType(3);
			// The grid consumes the forward-only reader during DataBind, so the reader can be
			// closed right after that call.
			dgCategoryList.DataSource = dr;
			dgCategoryList.DataBind();
			dr.Close();
			for(int i=0;i<dgCategoryList.Items.Count;i++)
			{
				dgCategoryList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
		}

		private void dgCategoryList_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			// The category ID comes from the grid's DataKeys, looked up by the clicked row's
			// ItemIndex.
			OleDbDataReader dr = articleDB.GetArticlesByCategoryID(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			//meltaro v5.0 连带删除此文章分类下所有文章;
			while(dr.Read())
			{
				// Each article is deleted while the reader is still open on the list of that
				// category's articles.
				articleDB.DeleteArticle(int.Parse(dr["ArticleID"].ToString()));
			}
			dr.Close();
			// The category row is removed only after all of its articles are gone and the reader
			// is closed.
			articleCategoryDB.DeleteArticleCategory(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
	}
}
