/*
 * Adds or edits one link through a form, chosen by whether a LinkID query value is present.
 * Page_Load loads the UKey settings, applies the "Link" permission check and, in edit mode, fills
 * the form on the first request. btnSave_Click writes through LinkDB, and btnCancel_Click returns
 * to the list or to a blank form.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// LinkAdd 的摘要说明。
	/// </summary>
    public class LinkAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		private LinkDB linkDB = new LinkDB();
		protected System.Web.UI.WebControls.TextBox txtUrl;
		protected System.Web.UI.WebControls.TextBox txtLogo;
		protected System.Web.UI.WebControls.TextBox txtremark;
		protected System.Web.UI.WebControls.CheckBox cbTop;
		public ConfigDetails config = new ConfigDetails();
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;

		private void Page_Load(object sender, System.EventArgs e)
		{
            #region 验证权限
			// 在此处放置用户代码以初始化页面
           
            ConfigDB cdb = new ConfigDB();
            config = cdb.GetSystemConfig();

            //工业认证部分
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;


            AdminDB aDB = new AdminDB();
            if (aDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Link") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();

            }
            #endregion

            // Filling only when the request is not a postback keeps typed changes from being
            // replaced by stored values.
            if (!IsPostBack )
				{

				if(Request.QueryString["LinkID"] != null)
					BindDetail();
			}
		}

		private void BindDetail()
		{
			lbTitle.Text     = "友情链接编辑";
			int id           = int.Parse(Request.QueryString["LinkID"]);
			LinkDetails lk   = linkDB.GetLinkDetails(id);   
			txtName.Text     = lk.Name;
			txtLogo.Text     = lk.Logo;
			txtremark.Text     = lk.Remark;
			txtUrl.Text      = lk.Url;
			cbTop.Checked    = lk.Home;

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

		private void btnSave_Click(object sender, System.EventArgs e)
		{
            // Only the name is required; an empty URL, remark or logo is saved as it is.
            if (txtName.Text == "")
					Response.Write(WebUtils.ShowMsg("网站名称必须填写"));
			else			
			{
				// A new link is stamped with the current time and the checkbox value, with the
				// final flag fixed to true.
				if(Request.QueryString["LinkID"] == null)
					linkDB.AddLink(txtName.Text.Trim(),txtUrl.Text.Trim(),txtremark.Text.Trim(),txtLogo.Text.Trim()
						,System.DateTime.Now,cbTop.Checked,true);
				else
				{
					int LinkID               = int.Parse(Request.QueryString["LinkID"]);
					// The stored record is read first so AddTime, Sort and Passed keep their
					// values. Only the text fields and the checkbox change.
					LinkDetails lk           = linkDB.GetLinkDetails(LinkID);
					linkDB.UpdateLink(LinkID,txtName.Text.Trim(),txtUrl.Text.Trim(),txtremark.Text.Trim(),txtLogo.Text.Trim()
						,lk.AddTime,lk.Sort,cbTop.Checked,lk.Passed);
				}
                Response.Write(WebUtils.ShowMsg("操作成功!"));
			}
		}		

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// In edit mode the type query value is carried back so the list shows the same filter.
			if(Request.QueryString["LinkID"] != null)
				Response.Redirect("Link.aspx?type="+Request.QueryString["type"]);
			else
				Response.Redirect("LinkAdd.aspx");
		}
	}
}
