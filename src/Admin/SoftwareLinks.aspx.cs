/*
 * Popup page for editing a software record's download links. The record is named by the sid query
 * value, and num sets the least number of rows the grid shows. BindLinkList fills the grid with
 * the stored links and pads it with blank rows. btnFinish_Click then adds, updates or deletes one
 * link per row and closes the window. A sid of 0 stores links under the GetTempID value, which
 * SoftwareAdd.aspx passes to UpdateSoftLinks together with a new record's ID.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    public class SoftwareLinks : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DataGrid dgLinkList;
        protected System.Web.UI.WebControls.Button btnFinish;
        private SoftLinkDB slDB = new SoftLinkDB();
        public ConfigDetails config = new ConfigDetails();

        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB cdb = new ConfigDB();
            config = cdb.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)
            {
                // Both sid and num are required; without either, an error message is shown and the
                // window is closed.
                if (Request.QueryString["sid"] != null && Request.QueryString["num"] != null)
                    BindLinkList();
                else
                {
                    Response.Write(WebUtils.ShowMsg("非法操作"));
                    Response.Write(WebUtils.CloseWindow());
                }
            }
        }

        private void BindLinkList()
        {
            int LinkNum = int.Parse(Request.QueryString["num"]);
            int SoftID = int.Parse(Request.QueryString["sid"]);
            // A sid of 0 is replaced by the GetTempID value, so links for a record not yet saved
            // are grouped under it.
            if (SoftID == 0)
            {
                ShoppingCartDB scDB = new ShoppingCartDB();
                SoftID = scDB.GetTempID();
            }

            // Columns 0, 1, 2 and 5 of each reader row are read as link ID, name, URL and software
            // ID.
            OleDbDataReader reader = slDB.GetSoftLinks(SoftID);
            int i = 0;

            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("LinkID", typeof(int)));
            dt.Columns.Add(new DataColumn("LinkName", typeof(string)));
            dt.Columns.Add(new DataColumn("LinkUrl", typeof(string)));
            dt.Columns.Add(new DataColumn("SoftID", typeof(int)));

            DataRow dr;
            while (reader.Read())
            {
                dr = dt.NewRow();
                dr[0] = reader.GetInt32(0);
                dr[1] = reader.GetString(1);
                dr[2] = reader.GetString(2);
                dr[3] = reader.GetInt32(5);
                dt.Rows.Add(dr);
                i++;
            }
            reader.Close();
            // Blank rows with link ID 0 pad the grid up to num: with num 3 and one stored link,
            // two blank rows are added; if num is at or below the stored count, none are added and
            // every stored link is still shown.
            for (int c = 0; c < LinkNum - i; c++)
            {
                DataRow Newdr = dt.NewRow();
                Newdr[0] = 0;
                Newdr[1] = "";
                Newdr[2] = "";
                Newdr[3] = SoftID;
                dt.Rows.Add(Newdr);
            }
            this.dgLinkList.DataSource = dt.DefaultView;
            this.dgLinkList.DataBind();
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
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void btnFinish_Click(object sender, System.EventArgs e)
        {
            //保存链接
            int SoftID = int.Parse(Request.QueryString["sid"]);
            // Same sid 0 substitution as BindLinkList, so rows are saved under the same ID they
            // were loaded for.
            if (SoftID == 0)
            {
                ShoppingCartDB scDB = new ShoppingCartDB();
                SoftID = scDB.GetTempID();
            }

            for (int i = 0; i < dgLinkList.Items.Count; i++)
            {
                TextBox txtLinkName = (TextBox)dgLinkList.Items[i].FindControl("txtLinkName");
                TextBox txtLinkUrl = (TextBox)dgLinkList.Items[i].FindControl("txtLinkUrl");

                // A key of 0 marks a padded row with no stored link behind it.
                int LinkID = int.Parse(dgLinkList.DataKeys[i].ToString());
                string linkName = txtLinkName.Text.Trim();
                string linkUrl = txtLinkUrl.Text.Trim();
                if (LinkID != 0)
                {
                    // A stored link is updated only while both name and URL are filled; clearing
                    // either one deletes it.
                    if (linkName != "" && linkUrl != "")
                        slDB.UpdateSoftLink(LinkID, linkName, linkUrl, DateTime.Now, SoftID,StatusFlag.Valid,0);
                    else
                        slDB.DeleteSoftLink(LinkID);
                    continue;
                }
                else
                {
                    // A blank row becomes a new link only when both name and URL are filled;
                    // otherwise it is skipped.
                    if (linkName != "" && linkUrl != "")
                        slDB.AddSoftLink(linkName, linkUrl, 0, DateTime.Now, SoftID,StatusFlag.Valid,0);
                    continue;
                }
            }
            // Closes the popup and returns focus to the window that opened it.
            Response.Write("<script language=javascript>window.close();opener.focus();</script>");
        }
    }
}
