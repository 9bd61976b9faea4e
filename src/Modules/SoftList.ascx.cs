/*
 * Binds software lists. BindSoftList finds a DataList child by the name it is given, fills it with
 * up to topNum entries of a category from SoftInfoDB using the given sort and order, and makes it
 * visible. Page_Load loads the system configuration.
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
	public class SoftList : System.Web.UI.UserControl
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

		public void BindSoftList(string catID, int topNum, string controlName, string sort, string orderby)
		{
			// If no child has that name, FindControl returns null and the DataSource assignment
			// throws. A control of another type makes the cast throw.
			DataList _soft = (DataList)this.FindControl(controlName);
			SoftInfoDB db = new SoftInfoDB();
			System.Data.OleDb.OleDbDataReader dr = db.GetTopList(catID, topNum, sort, orderby);
			_soft.DataSource = dr;
			_soft.DataBind();
			dr.Close();
			_soft.Visible = true;
		}
	}
}
