/*
 * Lists newsletter articles from ArticleDB.GetArticles, filtered by the keyword box, and lets an
 * admin delete one or mail one to members. Page_Load ends the request unless the admin's Power
 * string contains "Publication", and binds the grid only on the first load. The grid's Update
 * command is used for sending: it reads every member and emails the article title and content to
 * each address.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// Publication 的摘要说明。
    /// </summary>
    public class Publication : System.Web.UI.Page
    {
        /// <summary>
        /// Shared by Bind and both grid handlers, and created anew on each request.
        /// </summary>
        ArticleDB articleDB = new ArticleDB();
        protected System.Web.UI.WebControls.TextBox txtKeyword;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.DataGrid dgList;

        public ConfigDetails config = new ConfigDetails();
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;


        #region private void Page_Load(object sender, System.EventArgs e)
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();

            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            MeltaRo.Utility.AdminDB adminDB = new MeltaRo.Utility.AdminDB();
            if (adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Publication") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
            if (!Page.IsPostBack)
                Bind();
        }
        #endregion
        #region private void Bind()
        private void Bind()
        {
            //执行查询
            OleDbDataReader dr = articleDB.GetArticles(txtKeyword.Text.Trim(),2,2, "desc");
            dgList.DataSource = dr;
            dgList.DataBind();
            dr.Close();

            //鼠标浮动表格背景色变更
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }
        }
        #endregion
        #region override void OnInit(EventArgs e)
        /// <summary>
        /// OnInit
        /// </summary>
        /// <param name="e">EventArgs</param>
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
            this.dgList.UpdateCommand += new DataGridCommandEventHandler(this.dgList_UpdateCommand);
            this.dgList.DeleteCommand += new DataGridCommandEventHandler(this.dgList_DeleteCommand);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        #region private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // Deletes by the row's DataKeys value, then rebinds so the row disappears.
            articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            Bind();
        }
        #endregion
        #region private void dgList_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        private void dgList_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            MemberDB memberDB = new MemberDB();
            OleDbDataReader dr = memberDB.GetMember();
            ArticleDetails art = articleDB.GetArticleDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            while (dr.Read())
            {
                // A failure for one address is swallowed, so the rest still get the mail, and the
                // success message is written regardless.
                try
                {
                    WebUtils.SendEMail(dr["Email"].ToString(), art.Title, art.Content);
                }
                catch
                {
                }
            }
            // The member reader stays open for the whole send loop and is closed only afterwards.
            dr.Close();
            Response.Write(WebUtils.ShowMsg("会刊发送成功"));
        }
        #endregion
    }
}
