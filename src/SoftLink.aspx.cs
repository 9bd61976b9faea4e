/*
 * Redirect page: with an ID in the query string, it looks up that software link and sends the
 * browser to its Address; without ID it does nothing.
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
	/// SoftLink 的摘要说明。
	/// </summary>
	public class SoftLink : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.QueryString["ID"] != null)
			{
				SoftLinkDB sdb = new SoftLinkDB();
				// ID must be an integer string, since int.Parse throws otherwise;
				// Response.Redirect ends the request here.
				Response.Redirect(sdb.GetSoftLinkDetails(int.Parse(Request.QueryString["ID"])).Address);
			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
