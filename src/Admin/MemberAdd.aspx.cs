/*
 * Admin form that creates a member, or edits one when the query string carries MemberID. Page_Load
 * loads system config and UKey values into public fields. It turns away admins whose Power text
 * lacks "MemberManage", and admins with Flag below 3 who try to open member ID 1. On first load it
 * fills the group list and, for an edit, the form. btnSave_Click branches on the same MemberID
 * value: adding validates every field and checks name and email before AddMember, and editing
 * picks one of two UpdateMember overloads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// MemberAdd 的摘要说明。
	/// </summary>
	public class MemberAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox txtPassword2;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.CheckBox cbxHideEmail;
		protected System.Web.UI.WebControls.TextBox txtQuestion;
		protected System.Web.UI.WebControls.TextBox txtAnswer;
		protected System.Web.UI.WebControls.TextBox txtQQ;
		protected System.Web.UI.WebControls.TextBox txtICQ;
		protected System.Web.UI.WebControls.TextBox txtMSN;
		protected System.Web.UI.WebControls.Button btnCancel;
		private MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
		protected System.Web.UI.WebControls.DropDownList ddlGroup;
		protected System.Web.UI.WebControls.TextBox txtScore;
		/// <summary>
		/// Page_Load replaces this on every request with the stored system config, and the three
		/// fields below are refreshed there too, so they are current whenever the page renders.
		/// </summary>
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

        //web页载入事件
		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB = new ConfigDB();
			config = configDB.GetSystemConfig();
			//UKey相关的属性
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

			AdminDB adb = new AdminDB();
			// Power is matched as a substring, so any Power text containing "MemberManage" passes.
			// Response.End stops the request, so nothing below runs for a rejected admin.
			if (adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberManage")<0)//如果该用户没有访问的权限
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (Request.QueryString["MemberID"] != null
				&& adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Flag < 3
				&& Request.QueryString["MemberID"]=="1")
			{
				Response.Write(WebUtils.ShowMsg("您没有权限修改超级管理员的资料"));
				Response.Write(WebUtils.Redirect("Member.aspx"));
				Response.End();
			}

			// The group list must be filled before Bind, because Bind sets ddlGroup.SelectedValue
			// and that needs the items to exist. Skipping this on postback keeps the values the
			// admin typed.
			if (!IsPostBack)
			{
				BindMemberGroup();
				if (Request.QueryString["MemberID"] != null) Bind();
			}
		}

		/// <summary>
		/// 绑定可选的会员组
		/// </summary>
		private void BindMemberGroup()
		{
			// Clearing first keeps repeated calls from stacking duplicate entries. After the fixed
			// "0" entry, each GetMemberGroups row adds one item, with its text from column 1 and
			// its value from column 0.
			ddlGroup.Items.Clear();
			ListItem item1 = new ListItem("普通会员组","0");
			ddlGroup.Items.Add(item1);

			MemberGroupDB mgDB = new MemberGroupDB();

			System.Data.OleDb.OleDbDataReader dr = mgDB.GetMemberGroups();
			while(dr.Read())
			{  
				ListItem item = new ListItem(dr[1].ToString(),dr[0].ToString());
				ddlGroup.Items.Add(item);
			}
			dr.Close();
		}

		private void Bind()//绑定会员资料
		{
			MeltaRoMD5 MD5Helper = new MeltaRoMD5();
			MemberDetails member = memberDB.GetMemberDetails(int.Parse(Request.QueryString["MemberID"]));

			lbTitle.Text = "会员编辑"; //更改标题
			txtName.Text = member.Name;
			// Both password boxes get the stored password, so an untouched edit form passes the
			// match check in btnSave_Click and keeps the password unchanged.
			txtPassword.Text = member.Password; 
			txtPassword2.Text = member.Password; 
			txtEmail.Text = member.Email; 
			cbxHideEmail.Checked  = member.HideEmail;
			txtQuestion.Text = member.Question; 
			txtAnswer.Text = member.Answer; 
			txtScore.Text = member.Score.ToString(); 
			txtQQ.Text = member.QQ; 
			txtICQ.Text = member.ICQ; 
			txtMSN.Text = member.MSN; 
			ddlGroup.SelectedValue = member.GroupId; 
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if (Request.QueryString["MemberID"]== null)//如果是添加
			{
				if (txtName.Text == "") Response.Write(WebUtils.ShowMsg("用户名必须填写"));
				else if (txtPassword.Text == "" || txtPassword.Text != txtPassword2.Text) Response.Write(WebUtils.ShowMsg("密码填写不正确"));
				else
				{
					int atLoc = txtEmail.Text.IndexOf("@");
					int dotLoc = txtEmail.Text.LastIndexOf(".");
					int spaceLoc = txtEmail.Text.IndexOf(" ");
					int len = txtEmail.Text.Length;
					if (atLoc<1 || dotLoc<atLoc || len - dotLoc <=2 || spaceLoc != -1) Response.Write(WebUtils.ShowMsg("Email填写不正确"));
					else if (txtQuestion.Text == "" || txtAnswer.Text == "") Response.Write(WebUtils.ShowMsg("找回密码问题和找回密码答案必须填写"));
					else if (txtQuestion.Text == txtAnswer.Text) Response.Write(WebUtils.ShowMsg("找回密码问题和找回密码答案不能相同"));
					else	{
								//会员积分检测
								try{	int sd = int.Parse(txtScore.Text.Trim());		}
								catch{Response.Write(WebUtils.ShowMsg("积分填写不正确"));return;	}


								if (memberDB.MemberNameExist(txtName.Text.Trim())) Response.Write(WebUtils.ShowMsg("用户名已被使用，请重新选择"));
								else if (memberDB.MemberEmailExist(txtEmail.Text.Trim())) Response.Write(WebUtils.ShowMsg("电子邮件地址已被使用，请重新选择"));
								else
								{
									int a=memberDB.AddMember(txtName.Text.Trim(),
										txtPassword.Text.Trim(),
										txtEmail.Text.Trim(),
										cbxHideEmail.Checked,
										ddlGroup.SelectedItem.Value,
										"",
										System.DateTime.Now,
										txtQQ.Text.Trim(),
										txtICQ.Text.Trim(),
										txtMSN.Text.Trim(),
										txtQuestion.Text.Trim(),
										txtAnswer.Text.Trim(),
										true,
										System.DateTime.Now,
										txtName.Text.Trim(),
										System.DateTime.Now,
										1,
										"nophoto.gif",
										"暂无自我介绍",0,int.Parse(txtScore.Text.Trim()),1);

									Response.Write(WebUtils.ShowMsg("添加成功"));
								}		
					}
				}
			}
			else //编辑
			{ 
				// The member is loaded fresh so that fields the form doesn't show, such as
				// Remarks, AddDate, Sex and Photo, are written back unchanged.
				MemberDetails member = memberDB.GetMemberDetails(int.Parse(Request.QueryString["MemberID"]));
				// An email conflict is reported only when MemberEmailExist is true and the entered
				// email also differs, ignoring case, from the member's current one. The single &
				// evaluates both sides.
				if (memberDB.MemberNameExist(txtName.Text.Trim(),int.Parse(Request.QueryString["MemberID"]))) Response.Write(WebUtils.ShowMsg("用户名已被使用，请重新选择"));
				else if (memberDB.MemberEmailExist(txtEmail.Text.Trim(),int.Parse(Request.QueryString["MemberID"])) & member.Email.ToLower() != txtEmail.Text.Trim().ToLower()) Response.Write(WebUtils.ShowMsg("电子邮件地址已被使用，请重新选择"));
				else if (txtPassword.Text == "" || txtPassword.Text != txtPassword2.Text) Response.Write(WebUtils.ShowMsg("密码填写不正确"));
				else
				{
					string newpass = txtPassword.Text.Trim();
					// This compares trimmed text, ignoring case. If the box still holds what Bind
					// put there, the overload without a password runs; any other text is saved
					// through the overload that takes newpass.
					if (txtPassword.Text.Trim().ToLower() != member.Password.Trim().ToLower()) memberDB.UpdateMember(int.Parse(Request.QueryString["MemberID"]), //如果填写了新的密码
						txtName.Text.Trim(),
						newpass,
						txtEmail.Text.Trim(),
						cbxHideEmail.Checked,
						ddlGroup.SelectedItem.Value,
						member.Remarks,
						member.AddDate,
						txtQQ.Text.Trim(),
						txtICQ.Text.Trim(),
						txtMSN.Text.Trim(),
						txtQuestion.Text.Trim(),
						txtAnswer.Text.Trim(),
						member.Sex,
						member.Birthday,
						member.Realname,
						member.LastLog,
						member.LogTimes,
						member.Photo,
						member.Introduction,
						int.Parse(txtScore.Text.Trim()), 
						member.AdvancePayment, 
						member.Status);
					else memberDB.UpdateMember(int.Parse(Request.QueryString["MemberID"]), //如果未填写新的密码
						txtName.Text.Trim(),
						txtEmail.Text.Trim(),
						cbxHideEmail.Checked,
						ddlGroup.SelectedItem.Value,
						member.Remarks,
						member.AddDate,
						txtQQ.Text.Trim(),
						txtICQ.Text.Trim(),
						txtMSN.Text.Trim(),
						txtQuestion.Text.Trim(),
						txtAnswer.Text.Trim(),
						member.Sex,
						member.Birthday,
						member.Realname,
						member.LastLog,
						member.LogTimes,
						member.Photo,
						member.Introduction,
						int.Parse(txtScore.Text.Trim()), 
						member.AdvancePayment, 
						member.Status);
					Response.Write(WebUtils.ShowMsg("编辑成功"));
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel on a new-member form reloads a blank form; on an edit it returns to
			// Member.aspx.
			if (Request.QueryString["MemberID"]== null) Response.Redirect("MemberAdd.aspx");
			else Response.Redirect("Member.aspx");
		}





	}
}
