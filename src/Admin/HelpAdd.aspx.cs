/*
 * Form for adding a new help article, or editing one when the ArticleID query value is present.
 * Each load reads the system config, sets the editor's image gallery path, and requires "Help" as
 * an exact comma-separated entry in Power. On the first request the category dropdown is filled,
 * and in edit mode the stored title, category and content are copied into the form. Saving
 * requires a title and a real category. An add also raises the category's article count by one,
 * while an edit keeps the article's original AddTime.
 */
using System;
using System.Configuration;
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
	/// HelpAdd 的摘要说明。
	/// </summary>
	public class HelpAdd : System.Web.UI.Page
	{
		#region 声明成员控件
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected FreeTextBoxControls.FreeTextBox ftbContent;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
		#endregion
		#region 声明成员变量
		private ArticleCategoryDB articleCategoryDB=new ArticleCategoryDB();
		private ArticleDB articleDB=new ArticleDB();
		public ConfigDetails config=new ConfigDetails();

        public string strChallenge = "";

        public bool uKeyEnabled = false;
        public string strUKeyCode = "";
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB=new ConfigDB();
			config=configDB.GetSystemConfig();

            strChallenge = WebUtils.GetUKeyChallengeString();

            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

			// Same gallery path rule as the other editor pages: VirtualDir, then config.Path, then
			// "upload/uploadfiles".
			ftbContent.ImageGalleryPath=ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";
			
			//判断他是否有对该页面的权限
			AdminDB adminDB=new AdminDB();
			// An exact entry match: ",Help," must appear once Power is wrapped in commas.
			if(("," + adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power + ",").IndexOf(",Help,")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			
			if(!IsPostBack)
			{
				// BindCategory must run before SelectedValue is set below, since the stored
				// category ID has to exist among the dropdown items.
				BindCategory();
				if(Request.QueryString["ArticleID"] != null)
				{
					lbTitle.Text="帮助信息编辑";
                    // ArticleID must be an integer here, or int.Parse throws.
                    ArticleDetails article = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					ddlCategory.SelectedValue=article.ArticleCategoryID.ToString();
					txtName.Text=article.Title;
					ftbContent.Text=article.Content;
				}
			}
		}
		
		/// <summary>
		/// Same as the list page's version: clear, add a prompt item with value "0", then add one
		/// item per type-4 category keyed by its ID.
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
			// The title is compared untrimmed, so a title of only spaces passes this check.
			if(txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("文章标题必须填写"));
			}
			else
			{
				if(Request.QueryString["ArticleID"] == null)
				{					
					// The value "0" belongs to the prompt item, so an add is refused until a real
					// category is chosen.
					if(ddlCategory.SelectedItem.Value=="0")
					{
						Response.Write(WebUtils.ShowMsg("请先选择帮助类别"));
					}
					else
					{
						// The new article is stamped with the current server time. The category
						// count is raised right after so it stays in step with the insert.
						articleDB.AddArticle(txtName.Text.Trim(),ftbContent.Text,int.Parse(ddlCategory.SelectedItem.Value),DateTime.Now);
						articleCategoryDB.UpdateArticleCategoryNumber(int.Parse(ddlCategory.SelectedItem.Value),1);
						Response.Write(WebUtils.ShowMsg("添加成功!"));
					}
				}
				else
				{
					if(ddlCategory.SelectedItem.Value=="0")
					{
						Response.Write(WebUtils.ShowMsg("请先选择帮助类别"));
					}
					else
					{
						// The stored article is read again only to pass its AddTime through, so
						// editing doesn't change the creation time. The title is saved untrimmed
						// on this path.
						ArticleDetails article=articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
						articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]),txtName.Text,ftbContent.Text,int.Parse(ddlCategory.SelectedItem.Value),article.AddTime);
						Response.Write(WebUtils.ShowMsg("保存成功!"));
					}
				}
			}
		}

		/// <summary>
		/// In edit mode, cancel returns to the help list; in add mode it reloads an empty add form.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			if(Request.QueryString["ArticleID"] != null)
				Response.Redirect("Help.aspx");
			else
				Response.Redirect("HelpAdd.aspx");
		}
	}
}
