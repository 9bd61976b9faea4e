using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI
{
	public class NewsShow : System.Web.UI.Page
	{
		public Utility.ConfigDetails config = new Utility.ConfigDetails();
		public Utility.NewsDetails article = new Utility.NewsDetails();
		public Utility.NewsCategoryDetails category = new Utility.NewsCategoryDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Only the first GET loads data; on a postback the fields keep their fresh empty
			// instances.
			if (!IsPostBack)
			{
				Utility.ConfigDB cg = new Utility.ConfigDB();
				config = cg.GetSystemConfig();
			
				Utility.NewsDB nw = new Utility.NewsDB();
				// Int32.Parse throws if NewsID is missing or not numeric.
				article = nw.GetNewsDetails(Int32.Parse(Request.QueryString["NewsID"]));

				Utility.NewsCategoryDB nc = new Utility.NewsCategoryDB();
				// Needs the article loaded first for its CategoryID.
				category = nc.GetNewsCategoryDetails(article.CategoryID);

				// Adds one hit per initial view, only after both lookups succeed.
				nw.UpdateNewsHits(Int32.Parse(Request.QueryString["NewsID"]),1);
			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
