/*
 * Admin page that lists member groups in a grid and moves members between two groups chosen in
 * ddl1 and ddl2. Page_Load requires "MemberGroup" in the admin's Power text, then on first load
 * fills both drop-downs and calls Bind. Bind rebinds the grid and refills lb1 and lb2 with the
 * members of the selected groups. Every move, selection change and delete ends with Bind, so the
 * grid and both lists show the database's current state.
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
	/// MemberGroup 的摘要说明。
	/// </summary>
	public class MemberGroup : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgList;

		protected System.Web.UI.WebControls.ListBox lb1;
		protected System.Web.UI.WebControls.ListBox lb2;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.DropDownList ddl1;
		protected System.Web.UI.WebControls.DropDownList ddl2;

		private MemberGroupDB groupDB = new MemberGroupDB();
		private MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
		public MeltaRo.Utility.MemberGroupDetails group = new MemberGroupDetails();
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
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.ddl1.SelectedIndexChanged += new System.EventHandler(this.ddl1_SelectedIndexChanged);
			this.ddl2.SelectedIndexChanged += new System.EventHandler(this.ddl2_SelectedIndexChanged);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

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

			if (!IsPostBack)
			{
				// BindMemberGroup must run first, because Bind reads ddl1.SelectedItem and
				// ddl2.SelectedItem, which point at the "0" entry until another group is picked.
				BindMemberGroup();
				Bind();
			}
		}

		private void BindMemberGroup()
		{
			ddl1.Items.Clear();
			ddl2.Items.Clear();
			// A single ListItem instance goes into both drop-downs, and each group row below
			// likewise yields one item shared by both lists.
			ListItem item1 = new ListItem("普通会员","0");
			ddl1.Items.Add(item1);
			ddl2.Items.Add(item1);

			MemberGroupDB mgDB = new MemberGroupDB();

			System.Data.OleDb.OleDbDataReader dr = mgDB.GetMemberGroups();
			while(dr.Read())
			{  
				ListItem item = new ListItem(dr[1].ToString(),dr[0].ToString());
				ddl1.Items.Add(item);
				ddl2.Items.Add(item);
			}
			dr.Close();
		}

		private void Bind()
		{
			// The reader is closed right after DataBind; the hover colour handlers are then
			// attached to each rendered grid row.
			System.Data.OleDb.OleDbDataReader dr = groupDB.GetMemberGroups();
			dgList.DataSource = dr;
			dgList.DataBind();
			dr.Close();  

			for (int i=0; i < dgList.Items.Count; i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}

			// For each member row, column 1 becomes the list text and column 0 the value, which
			// Button1_Click and Button2_Click parse back into a member ID.
			DataTable dt1 = memberDB.GetMembersByGroupID(ddl1.SelectedItem.Value).Tables[0];
			DataTable dt2 = memberDB.GetMembersByGroupID(ddl2.SelectedItem.Value).Tables[0];

			lb1.Items.Clear();
			if (dt1.Rows.Count!=0)
			{
				for (int j=0;j<dt1.Rows.Count;j++)
				{
					ListItem item = new ListItem(dt1.Rows[j][1].ToString(),dt1.Rows[j][0].ToString());
					lb1.Items.Add(item);
				}
			}
			lb2.Items.Clear();
			if (dt2.Rows.Count!=0)
			{
				for (int j=0;j<dt2.Rows.Count;j++)
				{
					ListItem item = new ListItem(dt2.Rows[j][1].ToString(),dt2.Rows[j][0].ToString());
					lb2.Items.Add(item);
				}
			}
		}

		public string GetNumber(string groupID)
		{
			// int.Parse throws FormatException if groupID is not a whole number.
			return groupDB.GetMemberCount(int.Parse(groupID)).ToString();
		}

		private void Button1_Click(object sender, System.EventArgs e)
		{
			foreach (ListItem item in lb1.Items)
			{
				// Only the selected entries in lb1 are moved, into the group chosen in ddl2.
				// Button2_Click mirrors this, from lb2 into ddl1's group.
				if (item.Selected) memberDB.UpdateMemberGroupID(int.Parse(item.Value),ddl2.SelectedItem.Value);
			}
			Bind();     
		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
			foreach (ListItem item in lb2.Items)
			{
				if (item.Selected)
				{
					memberDB.UpdateMemberGroupID(int.Parse(item.Value),ddl1.SelectedItem.Value);
				}
			}
			Bind();
		}

		private void ddl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Bind();
		}

		private void ddl2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Bind();
		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The member update runs with the row's group key before DeleteMemberGroup, so it
			// happens while the group row still exists.
			memberDB.UpdateMemberGroupID(this.dgList.DataKeys[e.Item.ItemIndex].ToString());
			groupDB.DeleteMemberGroup(int.Parse(this.dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind(); 
		}
	}
}
