/*
 * Fills rptNextCategory with the subcategories of the current page's top-level category, working
 * on a tree of depths 0 to 2. Page_Load takes a category from CatID, or from the product in PID
 * through its first category. It climbs to the depth-0 ancestor and binds that ancestor's
 * subcategories, so pages anywhere in one top-level branch show the same list. CatID wins when
 * both parameters are present, and with neither, nothing is bound.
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
	public class NextCat : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Repeater rptNextCategory;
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
			CategoryDB categoryDB = new CategoryDB();
			ConfigDB cDB = new ConfigDB();
			config = cDB.GetSystemConfig();

			if (Request.QueryString["CatID"] != null)
			{
				int catID = int.Parse(Request.QueryString["CatID"]);
				CategoryDetails cd = categoryDB.GetCategoryDetails(catID);
				// Depth 0 is already the top level, so its own children are listed. For example,
				// CatID 5 at depth 0 lists the children of 5, and its depth-1 child 12 (ParentID
				// 5) lists the same set.
				if (cd.Depth == 0) 
				{
					System.Data.OleDb.OleDbDataReader dr;
					dr = categoryDB.GetSubCategories(catID);
					rptNextCategory.DataSource = dr;
					rptNextCategory.DataBind();
					dr.Close();
				}
				if (cd.Depth == 1) 
				{
					catID = cd.ParentID;
					System.Data.OleDb.OleDbDataReader dr;
					dr = categoryDB.GetSubCategories(catID);
					rptNextCategory.DataSource = dr;
					rptNextCategory.DataBind();
					dr.Close();
				}
				// At depth 2, two lookups climb to the grandparent. Depths above 2 match no branch
				// and leave the repeater unbound.
				if (cd.Depth == 2) 
				{
					catID = cd.ParentID;
					CategoryDetails cds = categoryDB.GetCategoryDetails(catID);
					catID = cds.ParentID;
					System.Data.OleDb.OleDbDataReader dr;
					dr = categoryDB.GetSubCategories(catID);
					rptNextCategory.DataSource = dr;
					rptNextCategory.DataBind();
					dr.Close();
				}
			} 
			else if (Request.QueryString["PID"] != null)
			{
				#region 从ProductID获得ListType
				CatProductDB catProductDB = new CatProductDB();
				int ProductID = int.Parse(Request.QueryString["PID"]);
				// A product is placed only by the first category that CatProductDB returns for it.
				int firstCatId = catProductDB.GetFirstProductCategoryID(ProductID);
				CategoryDetails cd = categoryDB.GetCategoryDetails(firstCatId);
				if (cd.Depth == 0) 
				{
					System.Data.OleDb.OleDbDataReader dr;
					dr = categoryDB.GetSubCategories(firstCatId);
					rptNextCategory.DataSource = dr;
					rptNextCategory.DataBind();
					dr.Close();
				}
				if (cd.Depth == 1) 
				{
					firstCatId = cd.ParentID;
					System.Data.OleDb.OleDbDataReader dr;
					dr = categoryDB.GetSubCategories(firstCatId);
					rptNextCategory.DataSource = dr;
					rptNextCategory.DataBind();
					dr.Close();
				}
				if (cd.Depth == 2) 
				{
					firstCatId = cd.ParentID;
					CategoryDetails cds = categoryDB.GetCategoryDetails(firstCatId);
					firstCatId = cds.ParentID;
					System.Data.OleDb.OleDbDataReader dr;
					dr = categoryDB.GetSubCategories(firstCatId);
					rptNextCategory.DataSource = dr;
					rptNextCategory.DataBind();
					dr.Close();
				}
				#endregion
			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

	}
}
