/*
 * Builds the left-hand news category navigation. BindLeftNewsNav reads CatID from the query
 * string, asks NewsCategoryDB for that category's root, and binds the sorted categories under that
 * root to dlLeftNav. Page_Load only loads the system configuration into config.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
	public class NewsCatNav : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataList dlLeftNav;
		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();

		#region ---Web 窗体设计---
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB = new ConfigDB();
			config = configDB.GetSystemConfig();		
		}

		public void BindLeftNewsNav()
		{
			#region 绑定左导航

			NewsCategoryDB nCategoryDB = new NewsCategoryDB();

			int firstCatId;
			// Without CatID the lookup starts from category 0. A CatID that is not an integer
			// makes int.Parse throw a FormatException.
			if (Request.QueryString["CatID"]!=null)
				firstCatId = int.Parse(Request.QueryString["CatID"]);
			else
				firstCatId = 0;

			int rootID = nCategoryDB.GetRootID(firstCatId);
			DataTable Categories = nCategoryDB.GetSortCategories(false,rootID);
			
			dlLeftNav.DataSource = Categories.DefaultView;
			dlLeftNav.DataBind();
			// The rows are cleared only after DataBind, which has already built the list items
			// from them.
			Categories.Clear();
			#endregion
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		
	}
}
