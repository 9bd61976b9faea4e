/*
 * Software index page. Page_Load only loads the system config, while BindTopList binds the
 * top-level software categories into dlTopList. As each category item is bound, its child repeater
 * is filled from SearchSoftwares for that category, passing 8 and an order by SoftID descending.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using MeltaRo.Utility;
	
	/// <summary>
	/// SoftIndex 的摘要说明。
	/// </summary>
	public class SoftIndex : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataList dlTopList;
        public ConfigDetails config = new ConfigDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB cfConfig = new ConfigDB();

			config = cfConfig.GetSystemConfig();
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		//取顶级分类
		public void BindTopList()
		{
			SoftCategoryDB cdb = new SoftCategoryDB();
			OleDbDataReader rd = cdb.GetTopCategories() ;

			dlTopList.DataSource = rd ;
			dlTopList.DataBind();

			// ItemDataBound runs for each item inside DataBind, so the reader is closed only after
			// every child repeater is filled.
			rd.Close();
		}

		#region Web Form 设计器生成的代码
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
			this.dlTopList.ItemDataBound += new System.Web.UI.WebControls.DataListItemEventHandler(this.dlTopList_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void dlTopList_ItemDataBound(object sender, System.Web.UI.WebControls.DataListItemEventArgs e)
		{
			Repeater rptChild = (Repeater)e.Item.FindControl("rptChild");

			SoftInfoDB pb = new SoftInfoDB();

			// The data key at the item's index gives the category id; the first table of the
			// returned data set feeds the repeater.
			rptChild.DataSource = pb.SearchSoftwares("",int.Parse(dlTopList.DataKeys[e.Item.ItemIndex].ToString()),8,"Order By SoftID DESC").Tables[0].DefaultView;
			rptChild.DataBind();
		}
	}
}
