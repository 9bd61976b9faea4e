/*
 * Admin page that edits one stored snippet, kept as the single ad record of type 8. Page_Load
 * loads the system configuration and the UKey fields on each request, and only on the first visit
 * calls Bind to fill txtCode from that record. Bind creates an empty type-8 record when none
 * exists, so that a later save has a row to update. Save looks the record up again and overwrites
 * its content, while Cancel only blanks the text box.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	public class _53KF : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		ADDB adDB=new ADDB();
		public MeltaRo.Utility.ConfigDetails  config=new MeltaRo.Utility.ConfigDetails();
		public string strChallenge = "";
		public bool uKeyEnabled = false;
		public string strUKeyCode = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configura = new ConfigDB();
			config = configura.GetSystemConfig();
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

			if(!IsPostBack)
				Bind();
		}

		public void Bind()
		{
			// Only the first row of type 8 is used, and column 2 is read as the text shown in the
			// box.
			System.Data.OleDb.OleDbDataReader dr=adDB.GetADs(8);
			if(dr.HasRows)
			{
				dr.Read();
				txtCode.Text=dr.GetString(2);
				dr.Close();
			}
			else
			{
				// No type-8 record exists yet, so one is added with an empty name and the current
				// box text, then reloaded by the id that AddAD returns.
				int id=adDB.AddAD("",txtCode.Text,0,0,0,0,false,8);
				Bind(id);
			}
		}

		public void Bind(int ADID)
		{
			ADDetails ad=adDB.GetADDetails(ADID);
			txtCode.Text=ad.Content;			
		}

		#region Web Form Designer generated code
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
			// Only the box is cleared; the stored record keeps its content until Save is clicked.
			txtCode.Text="";
			Response.Write(WebUtils.ShowMsg("清除成功"));
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			System.Data.OleDb.OleDbDataReader dr=adDB.GetADs(8);
			if(dr.HasRows)
			{
				dr.Read();
				// Column 0 supplies the record id that UpdateAD needs, and the name and position
				// arguments are written as empty or zero.
				int id=dr.GetInt32(0);
				dr.Close();
				adDB.UpdateAD(id,"",txtCode.Text,0,0,0,0,false);
			}
			Response.Write(WebUtils.ShowMsg("保存成功"));
		}
	}
}
