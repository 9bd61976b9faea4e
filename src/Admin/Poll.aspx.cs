/*
 * Lists polls in a grid for admins whose Power contains Poll and deletes them from it. Page_Load
 * loads the system config and the challenge and key fields, then checks permission. It binds the
 * grid only on the first request; delete postbacks rebind themselves after removing a row.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace MeltaRo.WebUI.Admin
{
    public class Poll : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DataGrid dgList;

        /// <summary>
        /// One PollDB instance per page request, shared by Bind and the delete handler.
        /// </summary>
        private MeltaRo.Utility.PollDB pollDB = new MeltaRo.Utility.PollDB();
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();

        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;

        private void Page_Load(object sender, System.EventArgs e)
        {
            MeltaRo.Utility.ConfigDB conf = new MeltaRo.Utility.ConfigDB();
            config = conf.GetSystemConfig();
            this.strChallenge = WebUtils.GetUKeyChallengeString();
            this.uKeyEnabled = config.uKeyEnabled; //开户了UKey 就是支持。
            this.strUKeyCode = config.UKeyCode;
            MeltaRo.Utility.AdminDB admindb = new MeltaRo.Utility.AdminDB();
            // A plain substring test: it passes when Power contains "Poll" anywhere, as in
            // "News,Poll". Otherwise Response.End stops the request.
            if (admindb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Poll") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
            if (!IsPostBack)
                this.Bind();
        }

        /// <summary>
        /// Binds the grid from an OleDb reader and closes the reader once DataBind has consumed it.
        /// It then adds hover colors to the rows, which exist only after binding.
        /// </summary>
        private void Bind()
        {
            System.Data.OleDb.OleDbDataReader dr = this.pollDB.GetPolls();
            this.dgList.DataSource = dr;
            this.dgList.DataBind();
            dr.Close();
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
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
            this.dgList.DeleteCommand += new DataGridCommandEventHandler(this.dgList_DeleteCommand);
            this.Load += new System.EventHandler(this.Page_Load);

        }

        #endregion

        /// <summary>
        /// Deletes the poll whose key sits in DataKeys at the clicked row's index, then rebinds so
        /// the grid shows the remaining polls.
        /// </summary>
        private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            this.pollDB.DeletePoll(int.Parse(this.dgList.DataKeys[e.Item.ItemIndex].ToString()));
            Bind();
        }


    }
}
