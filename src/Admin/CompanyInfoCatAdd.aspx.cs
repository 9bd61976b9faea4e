/*
 * Adds or renames a company information category. A CategoryID in the query string switches to
 * edit mode, where BindDetail loads the name on first load and saving calls UpdateCompanyInfoCat.
 * Without that value, saving calls AddCompanyInfoCat. An empty name is refused with a message.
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
	/// CompanyInfoCatAdd 的摘要说明。
	/// </summary>
	public class CompanyInfoCatAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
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
				if (Request.QueryString["CategoryID"]!=null)
				{
					BindDetail();
				}
			}
		}

		private void BindDetail()
		{
			lbTitle.Text="企业信息类别编辑";
			// int.Parse throws if CategoryID is not a whole number.
			int catID=int.Parse(Request.QueryString["CategoryID"]);
			MeltaRo.Utility.CompanyInfoCatDetails cat=catDB.GetCompanyInfoCatDetails(catID);
			this.txtName.Text=cat.CategoryName;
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel returns to the category list in both add and edit mode.
			Response.Redirect("CompanyInfoCat.aspx");
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// The check compares the raw text with the empty string, before any trimming.
			if(txtName.Text=="")
				Response.Write(WebUtils.ShowMsg("分类名必须填写"));
			else
			{
				if (Request.QueryString["CategoryID"]!=null)
				{
					int catID=int.Parse(Request.QueryString["CategoryID"]);
					// The name is stored as typed on update but trimmed on add below; the two 1
					// arguments are the same in both calls.
					catDB.UpdateCompanyInfoCat(catID,txtName.Text,1,1);

					Response.Write(WebUtils.ShowMsg("保存成功!"));
				}
				else
				{
					catDB.AddCompanyInfoCat(txtName.Text.Trim(),1,1);

					Response.Write(WebUtils.ShowMsg("添加成功!"));
				}
			}
		}
	}
}
