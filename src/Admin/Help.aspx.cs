/*
 * Admin list of help articles, which are article type 4. The list is filtered by a keyword and by
 * a category dropdown built from type-4 categories. Access requires "Help" as an exact
 * comma-separated entry in the admin's Power string. On the first request the categories are
 * loaded before the list because Bind reads the selected category. Deleting an article also lowers
 * its category's article count by one.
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
	/// Help 的摘要说明。
	/// </summary>
	public class Help : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.TextBox txtKeyword;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.DataGrid dgList;

        public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// The category and article data objects are shared by binding, searching and deleting
        /// within one request.
        /// </summary>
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
			// Wrapping Power in commas makes this an exact-entry match. For example,
			// "Help,HelpCategory" becomes ",Help,HelpCategory," and passes, while a Power of just
			// "HelpCategory" does not.
			if(("," + adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power + ",").IndexOf(",Help,")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if(!this.IsPostBack)
			{
				BindCategory();
				Bind();
			}
		}
		
		/// <summary>
		/// Clears the dropdown first so repeated calls don't duplicate items. A prompt item with
		/// value "0" is added first, then one item per type-4 category, with the category ID as its
		/// value.
		/// </summary>
		private void BindCategory()
		{
			this.ddlCategory.Items.Clear();
			
			OleDbDataReader reader=articleCategoryDB.GetArticleCategorysByType(4);
			ListItem myItem=new ListItem("请选择帮助类别","0");
			this.ddlCategory.Items.Add(myItem);
			ListItem myItem2;
			while(reader.Read())
			{
				myItem2=new ListItem(reader["CategoryName"].ToString(),reader["ArticleCategoryID"].ToString());
				this.ddlCategory.Items.Add(myItem2);
			}			
			reader.Close();
		}
		
		private void Bind()
		{
			// Passes the trimmed keyword, the selected category ID (0 when the prompt item is
			// selected), article type 4 and "asc" to GetArticles. int.Parse relies on every
			// dropdown value being numeric.
			OleDbDataReader reader=articleDB.GetArticles(txtKeyword.Text.Trim(),int.Parse(ddlCategory.SelectedItem.Value),4,"asc");
			dgList.DataSource=reader;
			dgList.DataBind();
			reader.Close();
			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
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
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			Bind();
		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The article is read before it is deleted, because its category ID is still needed
			// after the row is gone.
			ArticleDetails article=articleDB.GetArticleDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			
			// Lowers the category's article count by one to match the deletion, then the list is
			// rebound with the current filter.
			articleCategoryDB.UpdateArticleCategoryNumber(article.ArticleCategoryID,-1);
			Bind();
		}
	}
}
