/*
 * Lists news items: a host calls BindNews with a category and a count, which queries NewsDB and
 * binds the first result table to dlNews. Page_Load only loads the system configuration into
 * config.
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
	public class News : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataList dlNews;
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


		public void BindNews(int categoryID, int topNumber)
		{
			#region 排序
			// Pinned items come first (IsTop descending), then newer articles by descending
			// ArticleID. The clause is handed to SearchNews as text.
			string OrderInfo = " Order By IsTop DESC,ArticleID DESC";			
			#endregion
			NewsDB newsDB = new NewsDB();
			DataTable newsDS = newsDB.SearchNews("",categoryID,topNumber,OrderInfo).Tables[0];
			dlNews.DataSource = newsDS;
			dlNews.DataBind();
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
	}
}
