/*
 * Loads the site config and the article whose ID is the nid query value into public fields for the
 * page markup, and passes resource lookups to WebUtils.GetString.
 */
using System;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// An article (a bulletin, news article ...) as Show, List and Modules/NewsList link it: NewsDetail.aspx?nid={ArticleID}
	/// </summary>
	public class NewsDetail : System.Web.UI.Page
	{
		public ConfigDetails config = new ConfigDetails();
		public ArticleDetails article = new ArticleDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB = new ConfigDB();
			config = configDB.GetSystemConfig();

			ArticleDB articleDB = new ArticleDB();
			// int.Parse throws when nid is missing or is not a number, so the page fails instead
			// of showing an empty article.
			article = articleDB.GetArticleDetails(int.Parse(Request.QueryString["nid"]));
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
