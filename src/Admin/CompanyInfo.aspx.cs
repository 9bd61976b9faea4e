/*
 * Lists company information entries in a grid and deletes them. Page_Load loads system
 * configuration and the key challenge values, and binds the grid on first load. A delete command
 * removes the row by its DataKeys ID and rebinds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// CompanyInfo 的摘要说明。
	/// </summary>
	public class CompanyInfo : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgList;
        public ConfigDetails config = new ConfigDetails();
		MeltaRo.Utility.CompanyInfoCatDB catDB = new MeltaRo.Utility.CompanyInfoCatDB();
		MeltaRo.Utility.CompanyInfoDB infoDB = new MeltaRo.Utility.CompanyInfoDB();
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
				Bind();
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
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Bind()
		{
			DataTable dt=infoDB.GetCompanyInfosTable();
			this.dgList.DataSource=dt;
			this.dgList.DataBind();
			// Items are walked after DataBind, because the rows exist only then; each row gets
			// hover handlers that swap its background colour.
			for (int i = 0; i < dgList.Items.Count; i++)
			{
				this.dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				this.dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys is indexed by the clicked row's ItemIndex and gives that row's key value,
			// which must parse as an integer.
			infoDB.DeleteCompanyInfo(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
	}
}
