/*
 * Lists news articles in an admin grid filtered by keyword and category, with paging, page jumping
 * and single or bulk deletion. The filter lives in the query string: btnSearch_Click redirects
 * back to this page with keyword, CatID and PageSize, and SearchNews reads those values from the
 * URL on every call rather than from the form fields. The first request binds the category
 * dropdown and the grid. On postbacks, each handler sets CurrentPageIndex or deletes rows, then
 * calls SearchNews to rebind. dgNewsList_PreRender then adds a client script that sets every row
 * checkbox from the header checkbox.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    public class News : System.Web.UI.Page
    {
        protected Button btnDelete;
        protected TextBox txtKeyword;
        protected DropDownList ddlCategory;
        protected TextBox txtPageSize;
        protected Button btnSearch;
        protected Label lblPager;
        protected TextBox txtPage;
        protected Button btnJump;
        protected DataGrid dgNewsList;
        /// <summary>
        /// Holds the grid id that SetPagerInfo writes on each bind.
        /// </summary>
        protected HtmlInputHidden controlID;
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;
        public ConfigDetails config = new ConfigDetails();

        public News()
        {
        }

        /// <summary>
        /// Runs on every request and refills config and the key fields each time. Binding happens
        /// only on the first request, because every postback handler calls SearchNews itself.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB cfgdb = new ConfigDB();
            config = cfgdb.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            if (!IsPostBack)
            {
                BindCategories();
                SearchNews();
            }
        }

        private void BindCategories()
        {
            NewsCategoryDB ncDB = new NewsCategoryDB();
            ddlCategory.Items.Clear();
            // Leading entry with value 0, the same value SearchNews uses when no CatID is given.
            ListItem allItem = new ListItem("所有类别", "0");
            ddlCategory.Items.Add(allItem);

            DataTable dt = ncDB.GetSortCategories(true);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string indent = "";
                // Depth sets the indent. A row at Depth 2 gets two full-width spaces before the
                // tree marker, so children sit under their parent in the order GetSortCategories
                // returns.
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    indent += "　";
                }
                ListItem li = new ListItem(indent + "├" + dt.Rows[i]["CategoryName"].ToString(), dt.Rows[i]["CategoryID"].ToString());
                ddlCategory.Items.Add(li);

                // After a search redirect, reselects the category carried in the URL by comparing
                // the ids as strings.
                if (Request.QueryString["CatID"] != null && dt.Rows[i]["CategoryID"].ToString() == Request.QueryString["CatID"])
                {
                    li.Selected = true;
                }
            }
            dt.Clear();
        }

        private void SearchNews()
        {
            string keyword = Request.QueryString["keyword"];
            int CatID = 0;
            // An empty or missing CatID leaves 0. A non-numeric value makes int.Parse throw.
            if (Request.QueryString["CatID"] != "" && Request.QueryString["CatID"] != null)
            {
                CatID = int.Parse(Request.QueryString["CatID"].Trim());
            }

            NewsDB nb = new NewsDB();
            // Rows come back with IsTop descending first and ArticleID descending second, so
            // pinned articles lead and higher ids follow.
            DataTable dt = nb.SearchNews(keyword, CatID, 0,"Order By IsTop DESC,ArticleID DESC").Tables[0];

            // A PageSize that does not parse falls back to 20, but the textbox still shows the raw
            // query value. Without the parameter, the grid keeps its existing PageSize.
            if (Request.QueryString["PageSize"] != null)
            {
                try
                {
                    dgNewsList.PageSize = int.Parse(Request.QueryString["PageSize"]);
                }
                catch
                {
                    dgNewsList.PageSize = 20;
                }
                txtPageSize.Text = Request.QueryString["PageSize"];
            }

            // The whole result table is bound, and the DataGrid shows the slice at
            // CurrentPageIndex, which callers set before calling here.
            dgNewsList.DataSource= dt;
            dgNewsList.DataBind();

            // The total counts all matched rows, not just the visible page.
            SetPagerInfo("dgNewsList", dt.Rows.Count, dgNewsList.CurrentPageIndex + 1, dgNewsList.PageSize);

            for (int i = 0; i < dgNewsList.Items.Count; i++)
            {
                dgNewsList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgNewsList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }
            // Refills the keyword box from the URL only when it is empty, so text typed before a
            // postback is kept.
            if (txtKeyword.Text.Trim() == "")
            {
                txtKeyword.Text = Request.QueryString["keyword"];
            }
        }

        private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
        {
            this.controlID.Value = controlID;
            // Rounds up. For 45 rows at 20 per page, 45/20 is 2 and the remainder 5 adds one,
            // giving 3 pages; 40 rows gives exactly 2.
            int pageCount = total / pagesize;
            if (total % pagesize != 0)
            {
                pageCount++;
            }
            lblPager.Text = "新闻总数：<font color=blue>" + total + "</font>个，一共<font color=blue>" + pageCount + "</font>页，当前页：<font color=red>" + currentPage + "</font>";
        }

        protected override void OnInit(System.EventArgs e)
        {
            // Wires all handlers, including Page_Load, which is attached in InitializeComponent
            // rather than by name.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.dgNewsList.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgNewsList_PageIndexChanged);
            this.dgNewsList.PreRender += new System.EventHandler(this.dgNewsList_PreRender);
            this.dgNewsList.DeleteCommand += new DataGridCommandEventHandler(this.dgNewsList_DeleteCommand);
            this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void dgNewsList_PreRender(object sender, System.EventArgs e)
        {
            try
            {
                // Controls[0] is the grid's inner table, whose children are the header, item and
                // footer rows. The loop ends at the header.
                foreach (DataGridItem item in dgNewsList.Controls[0].Controls)
                {
                    if (item.ItemType == ListItemType.Header)
                    {
                        CheckBox chkAll = (CheckBox)item.FindControl("chkAll");
                        StringBuilder script = new StringBuilder("<script language='javascript'> \n");
                        script.Append("    function checkStatus() { \n");
                        script.Append("        var bAll = true; \n");
                        // The script looks up controls by this render's ClientIDs, so it is built
                        // after the rows exist and lists one line per row on the current page.
                        script.Append("        bAll = document.all('" + chkAll.ClientID + "').checked; \n");
                        for (int i = 0; i < dgNewsList.Items.Count; i++)
                        {
                            script.Append("        document.all('" + dgNewsList.Items[i].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
                        }
                        script.Append("    } \n");
                        script.Append("</script> \n");
                        // The key checkStatus is registered only once per request; a second
                        // registration under the same key is skipped.
                        if (!this.Page.IsClientScriptBlockRegistered("checkStatus"))
                        {
                            this.Page.RegisterClientScriptBlock("checkStatus", script.ToString());
                        }
                        chkAll.Attributes.Add("onclick", "checkStatus()");
                        return;
                    }
                }
            }
            catch
            {
                // Any failure, such as a missing chkAll or chkItem control, writes an alert and a
                // script that sends the browser back one page.
                Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
                Response.Write("<script language=javascript>history.back(1)</script>");
            }
        }

        private void dgNewsList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // Takes the page index the grid asks for and rebinds using the query-string filter.
            dgNewsList.CurrentPageIndex = e.NewPageIndex;
            SearchNews();
        }

        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Turns the form into query parameters. Only the keyword is URL-encoded; CatID and
            // PageSize go in as they stand.
            Response.Redirect("News.aspx?keyword=" + HttpUtility.UrlEncode(txtKeyword.Text.Trim()) + "&CatID=" + ddlCategory.SelectedValue + "&PageSize=" + txtPageSize.Text);
        }

        private void btnJump_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Users type 1-based page numbers, so typing 3 sets CurrentPageIndex 2. A parse
                // failure, or any exception while rebinding, lands in the catch.
                dgNewsList.CurrentPageIndex = int.Parse(txtPage.Text) - 1;
                SearchNews();
            }
            catch
            {
                Response.Write(WebUtils.ShowMsg("请输入正确数值"));
            }
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            NewsDB nb = new NewsDB();
            // Items and DataKeys share indexes on the current page, so the checkbox in row i
            // deletes the article keyed at DataKeys[i]. The grid is rebound once, after all
            // deletions.
            for (int i = 0; i < dgNewsList.Items.Count; i++)
            {
                CheckBox chkDel = (CheckBox)dgNewsList.Items[i].FindControl("chkItem");
                if (chkDel.Checked)
                {
                    nb.DeleteNews(int.Parse(dgNewsList.DataKeys[i].ToString()));
                }
            }
            SearchNews();
        }

        private void dgNewsList_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            NewsDB nb = new NewsDB();
            // Deletes the clicked row's article, using its ItemIndex into DataKeys, then rebinds.
            nb.DeleteNews(int.Parse(dgNewsList.DataKeys[e.Item.ItemIndex].ToString()));
            SearchNews();
        }
    }
}
