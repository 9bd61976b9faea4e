/*
 * Admin page for the visit-statistics settings kept in the system config. Each load refreshes the
 * config and uKey values. The first load fills the code and login-link boxes, checks any of
 * rb1–rb3 whose text equals the stored tool name, and shows that name. Each radio handler sets the
 * tool-name label and the link. Save writes the label, code and link through UpdateConfig(1, …),
 * and cancel clears the controls and writes empty values the same way.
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
	/// VisitStatManage 的摘要说明。
	/// </summary>
	public class VisitStatManage : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.RadioButton rb1;
		protected System.Web.UI.WebControls.RadioButton rb2;
		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Label lbName;
		protected System.Web.UI.WebControls.TextBox txtLoginLine;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.RadioButton rb4;
		protected System.Web.UI.WebControls.RadioButton rb3;
		public string strChallenge;
		public bool uKeyEnabled;
		public string strUKeyCode;

		public ConfigDetails config = new ConfigDetails();
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB cfg = new ConfigDB();
			config=cfg.GetSystemConfig();
			strChallenge  = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;
		
			if (!IsPostBack)
			{
	
				txtCode.Text = config.StatsCode;
				txtLoginLine.Text = config.StatsLoginUrl;
				rb1.Checked = (rb1.Text==config.StatsToolName);
				rb2.Checked = (rb2.Text==config.StatsToolName);
				rb3.Checked = (rb3.Text==config.StatsToolName);
				// Shows the stored name even when no radio text matched it.
				lbName.Text=config.StatsToolName;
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.rb1.CheckedChanged += new System.EventHandler(this.rb1_CheckedChanged);
			this.rb2.CheckedChanged += new System.EventHandler(this.rb2_CheckedChanged);
			this.rb3.CheckedChanged += new System.EventHandler(this.rb3_CheckedChanged);
			this.rb4.CheckedChanged += new System.EventHandler(this.rb4_CheckedChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Runs on the postback after rb1 becomes checked, replacing the label and the link box.
		/// </summary>
		private void rb1_CheckedChanged(object sender, System.EventArgs e)
		{
			lbName.Text = "我要啦-流量统计";
			txtLoginLine.Text = "http://www.51.la/login.asp";
		}

		private void rb2_CheckedChanged(object sender, System.EventArgs e)
		{
			lbName.Text = "武林榜-流量统计";
			txtLoginLine.Text = "http://www.50bang.com";
		}

		private void rb3_CheckedChanged(object sender, System.EventArgs e)
		{
			 lbName.Text=  "一统统计";
			txtLoginLine.Text = "http://beta.1tong.com.cn/?m=index";
	
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{

			ConfigDB updcfg = new ConfigDB();
			// The stored tool name is the label text, so it is whatever the first load or the last
			// radio handler put there. Only the link is trimmed.
			updcfg.UpdateConfig(1,lbName.Text  ,txtCode.Text ,txtLoginLine.Text.Trim() );
			Response.Write(WebUtils.ShowMsg("保存成功"));				 
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			txtCode.Text="";
			txtLoginLine.Text = "";
			rb1.Checked = false;
			rb2.Checked = false;
			rb3.Checked = false;
			lbName.Text="";
	
			ConfigDB updcfg = new ConfigDB();
			// Clearing also writes empty strings into the stored config, not just into the form.
			updcfg.UpdateConfig(1,"" ,"","" );
			Response.Write(WebUtils.ShowMsg("清除成功"));				 
		}

		private void rb4_CheckedChanged(object sender, System.EventArgs e)
		{
			lbName.Text = "其它";
			txtLoginLine.Text = "";
		}
	
	}
}
