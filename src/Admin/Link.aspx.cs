/*
 * Lists links in a DataGrid filtered by the type query value, after loading the UKey settings and
 * checking the admin's "Link" permission. Bind fills the grid on the first request and again after
 * a row is deleted. GetVisibility and GetLogo are called from the grid's templates to hide the end
 * sort arrows and to render logo images.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Link 的摘要说明。
	/// </summary>
    public class Link : System.Web.UI.Page
    {
        #region 控件
        protected System.Web.UI.WebControls.DataGrid dgList;
        #endregion

        #region 变量和常量
        private LinkDB linkDB = new LinkDB();
        public ConfigDetails config = new ConfigDetails();
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
		{
            #region 验证权限

            //工业认证部分
            ConfigDB cdb = new ConfigDB();
            config = cdb.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            AdminDB aDB = new AdminDB();
            // When the permission is missing, the page writes a message and a redirect script, and
            // Response.End halts the rest of the request.
            if (aDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Link") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
            #endregion

            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)
            {
                Bind();
            }
        }
        //数据捆绑
        private void Bind()
        {

            OleDbDataReader dr;
            dr = linkDB.GetLinks(Request.QueryString["type"]);
            dgList.DataSource = dr;
            dgList.DataBind();
            // The reader is closed once DataBind has consumed it. The hover attributes are added
            // afterwards because grid items exist only after binding.
            dr.Close();
            for (int i = 0; i < dgList.Items.Count; i++)
            {

                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }

        }
        //排序按钮是否可见
        public string GetVisibility(string sort, string type)
        {
            string visible = "visible";
            // A row whose sort equals what GetSort returns for "asc" gets a hidden up arrow, and
            // one matching "desc" gets a hidden down arrow. For example, if GetSort gives 1 for
            // "asc", GetVisibility("1", "U") returns "hidden". Each call queries the database
            // again.
            if (type == "U" && int.Parse(sort) == linkDB.GetSort(Request.QueryString["type"], "asc"))
                visible = "hidden";
            if (type == "D" && int.Parse(sort) == linkDB.GetSort(Request.QueryString["type"], "desc"))
                visible = "hidden";
            return visible;
        }

        //获得logo链接
        public string GetLogo(string url,string logo)
        {
            String str="";
            // An empty logo yields an empty cell. Otherwise both values are HTML-encoded into a
            // linked image that opens in a new window.
            if (logo != "")
                str = "<a href='" + HttpUtility.HtmlEncode(url) + "' target=_blank><img src='" + HttpUtility.HtmlEncode(logo) + "' border='0'></a>";
            return str;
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

        #region dgList_DeleteCommand 删除命令
        private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // DataKeys holds the key of each bound row, so the clicked row's index finds its ID.
            // Rebinding is needed because Page_Load binds only on the first request.
            linkDB.DeleteLink(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            Bind();
        }
        #endregion
    }
}
