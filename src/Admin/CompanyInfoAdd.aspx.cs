/*
 * Adds or edits one company information entry, and the CompanyInfoID query value switches the page
 * to edit mode. Page_Load sets the editor's image gallery path and fills the category list. In
 * edit mode it then loads the stored entry into the form. Saving needs a title and a chosen
 * category before it calls add or update.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// CompanyInfoAdd 的摘要说明。
	/// </summary>
	public class CompanyInfoAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
        public ConfigDetails config = new ConfigDetails();
		MeltaRo.Utility.CompanyInfoDB infoDB = new MeltaRo.Utility.CompanyInfoDB();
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

			ftbContent.ImageGalleryPath=ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";
			if (!IsPostBack)
			{
				BindCategory();
				// BindCategory runs first so that the stored category ID has an item to select.
				if (Request.QueryString["CompanyInfoID"]!=null)
				{
					lbTitle.Text="企业信息编辑";
					MeltaRo.Utility.CompanyInfoDetails model=infoDB.GetCompanyInfoDetails(int.Parse(Request.QueryString["CompanyInfoID"]));
					ddlCategory.SelectedValue=model.CompanyInfoCatID.ToString();
					txtName.Text=model.InfoTitle;
					ftbContent.Text=model.InfoContent;
				}
			}
		}

		private void BindCategory()
		{
			this.ddlCategory.Items.Clear();
			System.Data.OleDb.OleDbDataReader odr=catDB.GetCompanyInfoCats();

			// The placeholder has value "0", which btnSave_Click treats as no category chosen.
			ListItem firstItem=new ListItem("请选择企业信息类别","0");
			this.ddlCategory.Items.Add(firstItem);

			// Each row becomes an item that shows CategoryName and has CompanyInfoCatID as its
			// value.
			while (odr.Read())
			{
				ListItem li=new ListItem(odr["CategoryName"].ToString(),odr["CompanyInfoCatID"].ToString());
				this.ddlCategory.Items.Add(li);
			}
			odr.Close();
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if(txtName.Text=="")
				Response.Write(WebUtils.ShowMsg("信息标题必须填写"));
			else
			{
				if (Request.QueryString["CompanyInfoID"]==null)
				{
					// Both branches refuse the placeholder value "0" and write a message instead
					// of saving.
					if (this.ddlCategory.SelectedItem.Value=="0")
						Response.Write(WebUtils.ShowMsg("请先选择类别"));
					else
					{
						// The title is trimmed on add, while the update below passes txtName.Text
						// as typed; the content is passed untrimmed in both cases.
						infoDB.AddCompanyInfo(txtName.Text.Trim(),ftbContent.Text,
							int.Parse(this.ddlCategory.SelectedItem.Value),1,1);

						Response.Write(WebUtils.ShowMsg("添加成功!"));
					}
				}
				else
				{
					if (this.ddlCategory.SelectedItem.Value=="0")
						Response.Write(WebUtils.ShowMsg("请先选择类别"));
					else
					{
						// The ID is read from the query string again, so the update targets the
						// entry the page was opened with.
						infoDB.UpdateCompanyInfo(int.Parse(Request.QueryString["CompanyInfoID"]),txtName.Text,ftbContent.Text,
							int.Parse(this.ddlCategory.SelectedItem.Value),1,1);

						Response.Write(WebUtils.ShowMsg("保存成功!"));
					}
				}

			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel returns to the list when editing, and reloads a blank add form when adding.
			if (Request.QueryString["CompanyInfoID"]!=null)
				Response.Redirect("CompanyInfo.aspx");
			else
				Response.Redirect("CompanyInfoAdd.aspx");
		}
	}
}
