/*
 * Lists company information categories and deletes them together with their entries. The grid is
 * bound from a data reader on first load and again after each delete. Deleting reads the
 * category's entries and deletes each one by CompanyInfoID. It then deletes the category and
 * rebinds.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// CompanyInfoCat 的摘要说明。
	/// </summary>
	public class CompanyInfoCat : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;
        public ConfigDetails config = new ConfigDetails();
		MeltaRo.Utility.CompanyInfoCatDB catDB = new MeltaRo.Utility.CompanyInfoCatDB();
		public string strChallenge;
		public bool uKeyEnabled = false;
		public string strUKeyCode = "";
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
            ConfigDB _configDB = new ConfigDB();
            config = _configDB.GetSystemConfig();
			
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

			if (!IsPostBack)
			{
				this.Bind();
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
		}
		#endregion
		private void Bind()
		{
			System.Data.OleDb.OleDbDataReader odr=catDB.GetCompanyInfoCats();
			this.dgCategoryList.DataSource=odr;
			this.dgCategoryList.DataBind();
			// DataBind has copied the rows by this point, so the reader can be closed before the
			// hover handlers are added.
			odr.Close();
			for (int i = 0; i < dgCategoryList.Items.Count; i++)
			{
				this.dgCategoryList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				this.dgCategoryList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
		}

		private void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//删除该类别下的所有企业信息
			MeltaRo.Utility.CompanyInfoDB infoDB=new MeltaRo.Utility.CompanyInfoDB();
			System.Data.OleDb.OleDbDataReader odr=infoDB.GetCompanyInfos(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			// Entries are deleted while the reader over them is still open; the category itself is
			// removed after the reader is closed.
			while (odr.Read())
			{
				infoDB.DeleteCompanyInfo(int.Parse(odr["CompanyInfoID"].ToString()));
			}
			odr.Close();

			// The key is read again from DataKeys for the clicked row; it is the same ID that was
			// used to fetch the entries.
			catDB.DeleteCompanyInfoCat(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
	}
}
