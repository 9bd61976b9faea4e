/*
 * Lists articles for an admin who holds the Article power, in a paged grid that can be filtered by
 * keyword and category and that supports deleting. Page_Load first loads the system config into
 * the public fields, then checks the power. On the first visit it fills the category list before
 * binding the grid, because Bind reads the selected category. Search, paging and delete each run
 * Bind again, so the grid always reflects the current filters.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data.OleDb;
	using System.Web.UI.WebControls;
	using System.Web.UI;
	using MeltaRo.Utility;

	public class Article : Page
	{
		protected TextBox txtKeyword;
		protected DropDownList ddlCategory;
		protected DataGrid dgList;
		protected Button btnSearch;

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

			//meltaro v5.0 后台权限检查程序
			AdminDB admin = new AdminDB();
			AdminDetails ad = admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// Wrapping both sides in commas makes this a whole-token match: a Power of
			// "News,Article" becomes ",News,Article,", which contains ",Article,", while
			// "ArticleCategory" alone would not match.
			if(("," + ad.Power + ",").IndexOf(",Article,") < 0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				// Response.End stops the request here, so a user without the power never reaches
				// the binding below.
				Response.End();
			}

			if (!IsPostBack)
			{
				// The order matters: Bind parses the selected category's value, which on first
				// load is the "0" placeholder added by BindCategory.
				BindCategory();
				Bind();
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

		private void Bind()
		{
			// The keyword is trimmed, and the selected value is parsed with int.Parse, so every
			// item in the list must carry a numeric value.
			dgList.DataSource = articleDB.GetArticlesTable(txtKeyword.Text.Trim(),int.Parse(ddlCategory.SelectedItem.Value), 3, "desc" );
			dgList.DataBind();

			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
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
			this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSearch_Click(object sender, EventArgs e)
		{
			Bind();
		}

		private void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			//meltaro v5.0 文章删除程序
			articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			// Category data is reset after every delete, as ArticleAdd does after every add, and
			// only then is the grid rebound.
			articleDB.ResetAllCategory();

			Bind();
		}

		private void dgList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			// The page index has to be set before Bind, so that DataBind renders the newly chosen
			// page.
			dgList.CurrentPageIndex = e.NewPageIndex;
			Bind();
		}
	}
}
