/*
 * Admin form that adds a member group, or edits that group's name and discount when the query
 * string carries GroupID. It requires "MemberGroup" in the admin's Power text and pre-fills the
 * form on the first load of an edit. On save it validates the input, writes through MemberGroupDB
 * and returns to MemberGroup.aspx.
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
	/// MemberGroupAdd 的摘要说明。
	/// </summary>
	public class MemberGroupAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.TextBox txtDiscount;
		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
		public string strChallenge;
		public bool uKeyEnabled;
		public string strUKeyCode;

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

		//会员组操作对象
		private MemberGroupDB groupDB = new MemberGroupDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB = new ConfigDB();
			config = configDB.GetSystemConfig();
			//UKey相关的属性
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

			AdminDB adb = new AdminDB();
			if (adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberGroup")<0)//如果该用户没有访问的权限
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			// Filling the form only on first load keeps the text the admin typed from being
			// replaced on postback.
			if (!IsPostBack) if (Request.QueryString["GroupID"] != null) BindDetail();
		}

		/// <summary>
		/// 绑定会员组详细信息
		/// </summary>
		private void BindDetail()
		{
			MeltaRo.Utility.MemberGroupDetails group = groupDB.GetMemberGroupDetails(int.Parse(Request.QueryString["GroupID"]));
			txtName.Text = group.GroupName;
			lbTitle.Text = "会员组编辑";
			txtDiscount.Text = group.Discount;
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The discount must parse as a float, such as "0.8". The parsed value is
				// discarded, and the trimmed text is what gets stored.
				float i = float.Parse(txtDiscount.Text.Trim());			
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg ("输入有误"));
				return;
			}

			// This runs only after the discount parses, so a bad discount is reported before a
			// missing name.
			if (txtName.Text=="")
				Response.Write(WebUtils.ShowMsg("会员组名称必须填写"));
			else
			{
				// As in Page_Load, whether GroupID is present is all that decides between adding
				// and updating.
				if (Request.QueryString["GroupID"]==null)
				{
					groupDB.AddMemberGroup(txtName.Text.Trim(),txtDiscount.Text.Trim());
					Response.Redirect("MemberGroup.aspx");	
				}
				else
				{
					groupDB.UpdateMemberGroup(int.Parse(Request.QueryString["GroupID"]),txtName.Text.Trim(),txtDiscount.Text.Trim());
					Response.Redirect("MemberGroup.aspx");
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("MemberGroup.aspx");
		}
	}
}
