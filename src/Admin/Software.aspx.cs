/*
 * Admin page that lists software entries in a paged grid with row checkboxes, filtered by keyword,
 * category and page size taken from the query string. Searching redirects with those filters, so
 * the first load and every paging or delete postback rerun SearchSoftware against the same query
 * string values. Entries can be deleted one row at a time or as all checked rows. Both paths move
 * back one page when the last page would otherwise be left empty. A script registered in PreRender
 * lets the header checkbox set every row checkbox on the current page.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// 软件管理
    /// </summary>
    public class Software : System.Web.UI.Page
    {
        protected Button btnDelete;
        protected TextBox txtKeyword;
        protected DropDownList ddlCategory;
        protected Button btnSearch;
        protected DataGrid dgSoftwareList;
        protected Label lblPager;
        protected TextBox txtPage;
        protected Button btnJump;
        protected TextBox txtPageSize;
        /// <summary>
        /// This hidden field holds the ID of the grid that the pager text describes, and
        /// SetPagerInfo writes it.
        /// </summary>
        protected HtmlInputHidden controlID;

        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;
        public ConfigDetails config = new ConfigDetails();

        public Software()
        {
        }

        private void Page_Load(object sender, EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            // The category list and the search run only on the first request. Postback handlers
            // call SearchSoftware themselves after changing the page index.
            if (!IsPostBack)
            {
                BindCategories();
                SearchSoftware();
            }
        }

        /// <summary>
        /// 绑定软件类别
        /// </summary>
        private void BindCategories()
        {
            SoftCategoryDB categoryDB = new SoftCategoryDB();
            ddlCategory.Items.Clear();
            ddlCategory.Items.Add(new ListItem("所有类别", "0"));
            // Each row carries Depth, CategoryName and CategoryID. Every depth level adds one
            // ideographic space before the branch glyph, so depth 2 gives two spaces then ├.
            DataTable dtCategories = categoryDB.GetSortCategories(true);
            for (int i = 0; i < dtCategories.Rows.Count; i++)
            {
                string indent = "";
                for (int j = 0; j < (int)dtCategories.Rows[i]["Depth"]; j++)
                    indent += "\u3000";
                ListItem item = new ListItem(indent + "├" + dtCategories.Rows[i]["CategoryName"].ToString(), dtCategories.Rows[i]["CategoryID"].ToString());
                ddlCategory.Items.Add(item);
                // The category whose ID string exactly equals the CatID query value is
                // preselected.
                if (Request.QueryString["CatID"] != null && dtCategories.Rows[i]["CategoryID"].ToString() == Request.QueryString["CatID"])
                    item.Selected = true;
            }
            dtCategories.Clear();
        }

        /// <summary>
        /// 查询并绑定软件列表
        /// </summary>
        private void SearchSoftware()
        {
            // The filters come from the query string, not from the form controls, which is why
            // btnSearch_Click redirects instead of searching in place.
            string keyword = Request.QueryString["keyword"];
            int catID = 0;
            // A missing or empty CatID means all categories, passed as 0. A non-numeric CatID
            // throws.
            if (Request.QueryString["CatID"] != "" && Request.QueryString["CatID"] != null)
                catID = int.Parse(Request.QueryString["CatID"].Trim());
            SoftInfoDB softDB = new SoftInfoDB();
            // Recommended entries come first, then the highest IDs. The whole result table is
            // bound, and its row count is used as the total in the pager text.
            DataTable dtSoftwares = softDB.SearchSoftwares(keyword, catID, 0, "Order By IsCommend DESC,SoftID DESC").Tables[0];
            if (Request.QueryString["PageSize"] != null)
            {
                try
                {
                    // A PageSize that fails to parse, or that the grid's PageSize setter rejects,
                    // falls back to 20. The raw query text is still shown in the box.
                    dgSoftwareList.PageSize = int.Parse(Request.QueryString["PageSize"]);
                }
                catch
                {
                    dgSoftwareList.PageSize = 20;
                }
                txtPageSize.Text = Request.QueryString["PageSize"];
            }
            dgSoftwareList.DataSource = dtSoftwares;
            dgSoftwareList.DataBind();
            // CurrentPageIndex is zero-based, so adding 1 gives the page number shown to the user.
            SetPagerInfo("dgSoftwareList", dtSoftwares.Rows.Count, dgSoftwareList.CurrentPageIndex + 1, dgSoftwareList.PageSize);
            for (int i = 0; i < dgSoftwareList.Items.Count; i++)
            {
                dgSoftwareList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgSoftwareList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }
            // The keyword box is refilled from the query string only when it is empty.
            if (txtKeyword.Text.Trim() == "")
                txtKeyword.Text = Request.QueryString["keyword"];
        }

        /// <summary>
        /// 显示分页信息
        /// </summary>
        private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
        {
            this.controlID.Value = controlID;
            // This is ceiling division. 45 entries at 20 per page give 2 full pages and a
            // remainder of 5, so 3 pages; a total of 0 gives 0 pages.
            int pageCount = total / pagesize;
            if (total % pagesize != 0)
                pageCount++;
            lblPager.Text = "软件总数：<font color=blue>" + total + "</font>个，一共<font color=blue>" + pageCount + "</font>页，当前页：<font color=red>" + currentPage + "</font>";
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            this.dgSoftwareList.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgSoftwareList_PageIndexChanged);
            this.dgSoftwareList.PreRender += new EventHandler(this.dgSoftwareList_PreRender);
            this.dgSoftwareList.DeleteCommand += new DataGridCommandEventHandler(this.dgSoftwareList_DeleteCommand);
            this.btnJump.Click += new EventHandler(this.btnJump_Click);
            this.Load += new EventHandler(this.Page_Load);
        }

        /// <summary>
        /// 注册全选脚本
        /// </summary>
        private void dgSoftwareList_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Controls[0] holds the grid's rendered rows. The loop stops at the header row,
                // which holds chkAll.
                foreach (DataGridItem item in dgSoftwareList.Controls[0].Controls)
                {
                    if (item.ItemType == ListItemType.Header)
                    {
                        CheckBox chkAll = (CheckBox)item.FindControl("chkAll");
                        StringBuilder script = new StringBuilder("<script language='javascript'> \n");
                        script.Append("    function checkStatus() { \n");
                        script.Append("        var bAll = true; \n");
                        script.Append("        bAll = document.all('" + chkAll.ClientID + "').checked; \n");
                        for (int i = 0; i < dgSoftwareList.Items.Count; i++)
                            script.Append("        document.all('" + dgSoftwareList.Items[i].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
                        script.Append("    } \n");
                        script.Append("</script> \n");
                        // The block is registered once under the key checkStatus.
                        if (!this.Page.IsClientScriptBlockRegistered("checkStatus"))
                            this.Page.RegisterClientScriptBlock("checkStatus", script.ToString());
                        chkAll.Attributes.Add("onclick", "checkStatus()");
                        return;
                    }
                }
            }
            catch
            {
                // Any exception in building the script, such as a missing chkAll, shows a message
                // and sends the browser back one page.
                Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
                Response.Write("<script language=javascript>history.back(1)</script>");
            }
        }

        private void dgSoftwareList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // The grid pages by rebinding the full search at the new index.
            dgSoftwareList.CurrentPageIndex = e.NewPageIndex;
            SearchSoftware();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // The filters travel in the URL, so later paging and deletes keep them.
            Response.Redirect("Software.aspx?keyword=" + txtKeyword.Text.Trim() + "&CatID=" + ddlCategory.SelectedValue + "&PageSize=" + txtPageSize.Text);
        }

        private void dgSoftwareList_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            int softID = int.Parse(dgSoftwareList.DataKeys[e.Item.ItemIndex].ToString());
            SoftInfoDB softDB = new SoftInfoDB();
            softDB.DeleteSoftInfo(softID);
            // If the deleted row was the only one on a last page other than the first, the grid
            // steps back a page. For example, with 41 entries at 20 per page, deleting entry 41 on
            // page 3 returns to page 2.
            if (dgSoftwareList.Items.Count == 1 && dgSoftwareList.CurrentPageIndex > 0 && dgSoftwareList.CurrentPageIndex == dgSoftwareList.PageCount - 1)
                dgSoftwareList.CurrentPageIndex--;
            SearchSoftware();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            SoftInfoDB softDB = new SoftInfoDB();
            int deleted = 0;
            // DataKeys and Items share row order, so DataKeys[i] is the ID of the checked row i.
            for (int i = 0; i < dgSoftwareList.Items.Count; i++)
            {
                CheckBox chkItem = (CheckBox)dgSoftwareList.Items[i].FindControl("chkItem");
                if (chkItem.Checked)
                {
                    softDB.DeleteSoftInfo(int.Parse(dgSoftwareList.DataKeys[i].ToString()));
                    deleted++;
                }
            }
            // When every row on a last page other than the first was deleted, the index steps back
            // one page, as in the single-row delete.
            if (deleted == dgSoftwareList.Items.Count && dgSoftwareList.CurrentPageIndex > 0 && dgSoftwareList.CurrentPageIndex == dgSoftwareList.PageCount - 1)
                dgSoftwareList.CurrentPageIndex--;
            SearchSoftware();
        }

        private void btnJump_Click(object sender, EventArgs e)
        {
            try
            {
                // The user types a 1-based page number. Text that is not a number, or a page index
                // that the setter or the rebind rejects, throws and is reported.
                dgSoftwareList.CurrentPageIndex = int.Parse(txtPage.Text) - 1;
                SearchSoftware();
            }
            catch
            {
                Response.Write(WebUtils.ShowMsg("请输入正确数值"));
            }
        }
    }
}
