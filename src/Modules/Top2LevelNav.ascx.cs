/*
 * Builds a two-level category menu as one HTML string. GetNavList lists the subcategories of
 * category 0, and for each one reads that category's own subcategories. This gives one line per
 * top category, with its children after a dash separator. Page_Load loads the system
 * configuration.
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
	public class Top2LevelNav : System.Web.UI.UserControl
	{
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
		
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		
		public string GetNavList()
		{
			string show = "";
			CategoryDB categoryDB = new CategoryDB();
			System.Data.OleDb.OleDbDataReader dr = categoryDB.GetSubCategories(0);
			while (dr.Read())
			{
				show = show + "<a href='List.aspx?CatID=" + dr["CategoryID"].ToString() + "'><b>" + dr["Name"].ToString() + "</b></a> --- " ;
				// A second reader is opened for each top category while the outer reader is still
				// open. It is closed before the next outer row, so the menu costs one query per
				// top category.
				System.Data.OleDb.OleDbDataReader dr1 = categoryDB.GetSubCategories(int.Parse(dr["CategoryID"].ToString()));
				while (dr1.Read())
				{
					show = show +"<a href='List.aspx?CatID=" + dr1["CategoryID"].ToString() + "'>" + dr1["Name"].ToString() + "</a> " ;
				}
				dr1.Close();
				show = show + "<br>";
			}
			dr.Close();
			return show;
		}
	}
}
