/*
 * Admin list of help categories (type 4), shown in a grid with up/down controls and a delete
 * command. Each load reads the system config into public UKey fields and requires "HelpCategory"
 * somewhere in Power. GetVisibility is called by the markup for each row's up and down controls.
 * Deleting a category first deletes every article in it, then the category itself, then rebinds.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using MeltaRo.Utility;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// HelpCategory 的摘要说明。
	/// </summary>
	public class HelpCategory : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;

		public ConfigDetails config=new ConfigDetails();
		private ArticleCategoryDB articleCategoryDB=new ArticleCategoryDB();
		private ArticleDB articleDB=new ArticleDB();
		
        public string strChallenge = "";

        public bool uKeyEnabled = false;
        public string strUKeyCode = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB=new ConfigDB();
			config=configDB.GetSystemConfig();
		
            strChallenge = WebUtils.GetUKeyChallengeString();

            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

			//判断他是否有对该页面的权限
			AdminDB adminDB=new AdminDB();
			// Substring test, so a Power string containing "HelpCategory" anywhere passes.
			if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("HelpCategory")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			
			if(!IsPostBack)
				Bind();
		}
		
		/// <summary>
		/// Binds the grid from a reader of type-4 categories and closes it before adding the row
		/// hover colours.
		/// </summary>
		private void Bind()
		{
			OleDbDataReader reader=articleCategoryDB.GetArticleCategorysByType(4);
			dgCategoryList.DataSource=reader;
			dgCategoryList.DataBind();
			reader.Close();
			for(int i=0;i<dgCategoryList.Items.Count;i++)
			{
				dgCategoryList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}
	
		/// <summary>
		/// Returns "hidden" for the up control ("U") when the row's sort value equals GetSort(4,
		/// "asc"), and for the down control ("D") when it equals GetSort(4, "desc"); otherwise it
		/// returns "visible". Each call queries the database, and sort must be an integer string or
		/// int.Parse throws.
		/// </summary>
		public string GetVisibility(string sort,string type)
		{
			string uVisibility="visible";
			if(type=="U")
			{
				if(int.Parse(sort)==articleCategoryDB.GetSort(4,"asc"))
					uVisibility="hidden";
			}
			if(type=="D")
			{
				if(int.Parse(sort)==articleCategoryDB.GetSort(4,"desc"))
					uVisibility="hidden";
			}
			return uVisibility;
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
		///设计器支持所需的方法 - 不要使用代码编辑器修改
		///此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// The category ID is read from DataKeys for the clicked row. Each article in that category
		/// is deleted while the reader is still open, and the reader is closed before the category
		/// row is removed. The grid is rebound last so the deleted category disappears.
		/// </summary>
		private void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
            OleDbDataReader reader = articleDB.GetArticlesByCategoryID(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			while(reader.Read())
			{
				articleDB.DeleteArticle(int.Parse(reader["ArticleID"].ToString()));
			}
			reader.Close();
            articleCategoryDB.DeleteArticleCategory(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
		
	}
}
