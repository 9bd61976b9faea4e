/*
 * Lists members in the dgList grid for admins whose power string allows it. Page_Load checks the
 * current user's admin record before any member data is read; without the right it writes what
 * WebUtils.ShowMsg and WebUtils.Redirect return and stops.
 */
using System;
using System.Data.OleDb;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// 会员列表，链接到会员编辑（MemberAdd）和修改密码（MemberPassModify）
	/// </summary>
	public class Member : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgList;

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB adb = new AdminDB();
			// IndexOf is a substring test, so any power string containing "MemberManage", e.g.
			// "ArticleManage,MemberManage", returns an index of 0 or more and passes.
			if (adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberManage")<0)//如果该用户没有访问的权限
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				// Returning here keeps the grid unbound for users without the right.
				return;
			}

			OleDbDataReader dr = new MemberDB().GetMember();
			dgList.DataSource = dr;
			dgList.DataBind();
			// The reader is closed only after DataBind has read all its rows.
			dr.Close();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// Load is wired to Page_Load here, before base.OnInit runs.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
