/*
 * Admin page that manages the filtered-IP list. A text box adds entries, and a paged grid shows
 * entries and lets the admin delete them. Each load reads the system config into public UKey
 * fields, then requires "IP" in the admin's Power string. The add, page-change and delete handlers
 * all finish by calling BinddgList, so the grid always shows the stored list after a change.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using MeltaRo.Utility;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// FiltrateIP 的摘要说明。
	/// </summary>
	public class FiltrateIP : System.Web.UI.Page
	{
        #region 声明成员控件
        protected System.Web.UI.WebControls.TextBox txtIP;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.DataGrid dgList;
        #endregion
        #region 声明成员变量
        public ConfigDetails config = new ConfigDetails();

        public string strChallenge = "";

        public bool uKeyEnabled = false;
        public string strUKeyCode = "";
        #endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB=new ConfigDB();
			config=configDB.GetSystemConfig();
			
            strChallenge = WebUtils.GetUKeyChallengeString();

            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;
		
			//判断他是否有对该页面的权限
			AdminDB adminDB=new AdminDB();
			// This is a bare substring test for "IP", so any Power string containing those two
			// letters passes.
			if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("IP")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if(!Page.IsPostBack)
				BinddgList();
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
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// The reader is closed right after DataBind because the grid rows already exist at that
		/// point. The hover colours are then added to each bound row.
		/// </summary>
		private void BinddgList()
		{
			FiltrateIPDB fiDB=new FiltrateIPDB();
			System.Data.OleDb.OleDbDataReader odr=fiDB.GetFiltrateIPs();
			dgList.DataSource=odr;
			dgList.DataBind();
			odr.Close();
			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		/// <summary>
		/// Only blank input (after trimming) is rejected. The entry is stored as typed, then the
		/// grid is rebound so it shows the new entry.
		/// </summary>
		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			if(txtIP.Text.Trim()=="")
			{
				Response.Write(WebUtils.ShowMsg("IP不能为空!"));
				return;
			}
			FiltrateIPDB fiDB=new FiltrateIPDB();
			fiDB.AddFiltrateIP(txtIP.Text.Trim());
			Response.Write(WebUtils.ShowMsg("添加成功!"));			
			BinddgList();
		}

		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The new index must be set before rebinding, or the grid would show the old page
			// again.
			dgList.CurrentPageIndex=e.NewPageIndex;
			BinddgList();
		}

		/// <summary>
		/// The entry is deleted first, then the grid is rebound. If that bind throws, the page
		/// index steps back and binds again. For example, index 3 becomes 2, and an index of 1 or 0
		/// becomes 0.
		/// </summary>
		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			FiltrateIPDB fiDB=new FiltrateIPDB();
			fiDB.DeleteFiltrateIP(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			try
			{
				BinddgList();
			}
			catch
			{
				if(dgList.CurrentPageIndex>1)
					dgList.CurrentPageIndex=dgList.CurrentPageIndex-1;
				else
					dgList.CurrentPageIndex=0;
				BinddgList();
			}
		}
	}
}
