/*
 * Manages the news category tree from one page whose mode comes from the Action query value.
 * Manage shows the editable grid; add and modify hide it and show a form with a parent dropdown.
 * In manage mode, rows can be deleted one at a time or in bulk. Two button pairs share DeleteList
 * and ModifyList, and ModifyList saves each row's name, sort order and active flag. btnSave_Click
 * adds or updates a category from the form, calls ResetAllNewsCategories and sends the browser
 * back to manage mode.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    public class NewsCategory : System.Web.UI.Page
    {
        protected Button btnDeleteUp;
        protected Button btnModifyUp;
        protected DataGrid dgCategoryList;
        protected Button btnDeleteDn;
        protected Button btnModifyDn;
        protected TextBox txtCategoryName;
        protected TextBox txtCategoryDesc;
        protected CheckBox cbxActive;
        protected Button btnSave;
        protected DropDownList ddlNewsCategories;
        protected Button btnBack;
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;

        private NewsCategoryDB ncDB = new NewsCategoryDB();
        private NewsCategoryDetails newsCategory = new NewsCategoryDetails();
        public ConfigDetails config = new ConfigDetails();

        public NewsCategory()
        {
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB cfgdb = new ConfigDB();
            config = cfgdb.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            if (!IsPostBack)
            {
                // An absent or unmatched Action binds nothing, so both the grid and the dropdown
                // stay empty.
                if (Request.QueryString["Action"] != null)
                {
                    // Action is trimmed and lowercased, so Manage and MANAGE select the same case.
                    switch (Request.QueryString["Action"].Trim().ToLower())
                    {
                        case "manage":
                            BindNewsCategoryList();
                            break;
                        case "add":
                            dgCategoryList.Visible = false;
                            BindCategoryList();
                            break;
                        case "modify":
                            dgCategoryList.Visible = false;
                            BindCategoryList();
                            // Modify needs CategoryID; a missing or non-numeric value makes
                            // int.Parse throw.
                            newsCategory = ncDB.GetNewsCategoryDetails(int.Parse(Request.QueryString["CategoryID"]));
                            txtCategoryName.Text = newsCategory.CategoryName;
                            txtCategoryDesc.Text = newsCategory.Readme;
                            cbxActive.Checked = newsCategory.IsActive;
                            break;
                    }
                }
            }
        }

        private void BindNewsCategoryList()
        {
            DataTable dt = ncDB.GetSortCategories(true);
            // Rows keep the order GetSortCategories returns, and the delete and modify handlers
            // read each row's id back through DataKeys.
            dgCategoryList.DataSource = dt.DefaultView;
            dgCategoryList.DataBind();
            for (int i = 0; i < dgCategoryList.Items.Count; i++)
            {
                dgCategoryList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgCategoryList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }
            dt.Clear();
        }

        private void BindCategoryList()
        {
            ddlNewsCategories.Items.Clear();
            DataTable dt = ncDB.GetSortCategories(true);
            // Root entry whose value 0 is passed as the parent id to AddNewsCategory or
            // UpdateNewsCategoryInfo when chosen.
            ListItem rootItem = new ListItem("作为一级分类", "0");
            ddlNewsCategories.Items.Add(rootItem);

            // Decides which entry is preselected. Adding with a CategoryID preselects that
            // category as the parent, while modifying preselects the category's current parent
            // from GetParentID. Only an Action value of exactly Modify takes that lookup.
            string selectedID = "0";
            if (Request.QueryString["CategoryID"] != null)
            {
                selectedID = Request.QueryString["CategoryID"];
                if (Request.QueryString["Action"] == "Modify")
                {
                    selectedID = ncDB.GetParentID(int.Parse(Request.QueryString["CategoryID"])).ToString();
                }
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string indent = "";
                // One full-width space per Depth level, so a Depth 1 row gets one space before the
                // tree marker.
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    indent += "　";
                }
                ListItem li = new ListItem(indent + "├" + dt.Rows[i]["CategoryName"].ToString(), dt.Rows[i]["CategoryID"].ToString());
                ddlNewsCategories.Items.Add(li);

                // Without CategoryID nothing is marked, so the root entry is the one shown.
                if (Request.QueryString["CategoryID"] != null && dt.Rows[i]["CategoryID"].ToString() == selectedID)
                {
                    li.Selected = true;
                }
            }
            dt.Clear();
        }

        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnDeleteUp.Click += new System.EventHandler(this.btnDeleteUp_Click);
            this.btnModifyUp.Click += new System.EventHandler(this.btnModifyUp_Click);
            this.dgCategoryList.PreRender += new System.EventHandler(this.dgCategoryList_PreRender);
            this.dgCategoryList.DeleteCommand += new DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
            this.btnDeleteDn.Click += new System.EventHandler(this.btnDeleteDn_Click);
            this.btnModifyDn.Click += new System.EventHandler(this.btnModifyDn_Click);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // Deletes the clicked row's category, using its ItemIndex into DataKeys, then rebinds
            // the grid.
            int categoryID = int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString());
            ncDB.DeleteNewsCategory(categoryID);
            BindNewsCategoryList();
        }

        private void btnDeleteUp_Click(object sender, System.EventArgs e)
        {
            DeleteList();
        }

        private void btnDeleteDn_Click(object sender, System.EventArgs e)
        {
            DeleteList();
        }

        private void DeleteList()
        {
            // The checkbox in row i and DataKeys[i] refer to the same category. The grid is
            // rebound once, after all deletions.
            for (int i = 0; i < dgCategoryList.Items.Count; i++)
            {
                CheckBox chkDel = (CheckBox)dgCategoryList.Items[i].FindControl("chkItem");
                if (chkDel.Checked)
                {
                    int categoryID = int.Parse(dgCategoryList.DataKeys[i].ToString());
                    ncDB.DeleteNewsCategory(categoryID);
                }
            }
            BindNewsCategoryList();
        }

        private void btnModifyUp_Click(object sender, System.EventArgs e)
        {
            ModifyList();
        }

        private void btnModifyDn_Click(object sender, System.EventArgs e)
        {
            ModifyList();
        }

        private void ModifyList()
        {
            // Every row is saved, checked or not. Non-numeric sort text makes int.Parse throw, and
            // the rows before it have already been updated.
            for (int i = 0; i < dgCategoryList.Items.Count; i++)
            {
                TextBox txtSort = (TextBox)dgCategoryList.Items[i].FindControl("txtSort");
                TextBox txtName = (TextBox)dgCategoryList.Items[i].FindControl("categoryName");
                CheckBox chkActive = (CheckBox)dgCategoryList.Items[i].FindControl("isActive");
                ncDB.UpdateNewsCategory(int.Parse(dgCategoryList.DataKeys[i].ToString()), txtName.Text, int.Parse(txtSort.Text.Trim()), chkActive.Checked);
            }
            BindCategoryList();
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            if (Request.QueryString["Action"] != null)
            {
                // Stays 0 when modify lacks CategoryID or Action matches neither case, and that 0
                // is what ResetAllNewsCategories then receives.
                int categoryID = 0;
                switch (Request.QueryString["Action"].Trim().ToLower())
                {
                    case "add":
                        // AddNewsCategory returns the new id, which is passed to
                        // ResetAllNewsCategories below.
                        categoryID = ncDB.AddNewsCategory(txtCategoryName.Text, int.Parse(ddlNewsCategories.SelectedValue.Trim()), cbxActive.Checked, txtCategoryDesc.Text);
                        Response.Write(WebUtils.ShowMsg("操作已成功"));
                        break;
                    case "modify":
                        if (Request.QueryString["CategoryID"] != null)
                        {
                            categoryID = int.Parse(Request.QueryString["CategoryID"]);
                            ncDB.UpdateNewsCategoryInfo(categoryID, txtCategoryName.Text, int.Parse(ddlNewsCategories.SelectedValue), cbxActive.Checked, txtCategoryDesc.Text);
                            Response.Write(WebUtils.ShowMsg("操作已成功"));
                        }
                        else
                        {
                            Response.Write(WebUtils.ShowMsg("请重新操作"));
                        }
                        break;
                }
                // Runs after either branch and before the redirect back to manage mode.
                ncDB.ResetAllNewsCategories(categoryID);
                Response.Write(WebUtils.Redirect("NewsCategory.aspx?Action=Manage"));
            }
        }

        private void btnBack_Click(object sender, System.EventArgs e)
        {
            // Returns to the category grid.
            Response.Redirect("NewsCategory.aspx?Action=Manage");
        }

        /// <summary>
        /// Same as the news list handler: it finds the header row in the grid's inner table and
        /// registers a checkStatus script that copies chkAll's state onto every row's chkItem. It
        /// then hooks that script to chkAll's click. Any failure writes an alert and sends the
        /// browser back one page.
        /// </summary>
        private void dgCategoryList_PreRender(object sender, System.EventArgs e)
        {
            try
            {
                foreach (DataGridItem item in dgCategoryList.Controls[0].Controls)
                {
                    if (item.ItemType == ListItemType.Header)
                    {
                        CheckBox chkAll = (CheckBox)item.FindControl("chkAll");
                        StringBuilder script = new StringBuilder("<script language='javascript'> \n");
                        script.Append("    function checkStatus() { \n");
                        script.Append("        var bAll = true; \n");
                        script.Append("        bAll = document.all('" + chkAll.ClientID + "').checked; \n");
                        for (int i = 0; i < dgCategoryList.Items.Count; i++)
                        {
                            script.Append("        document.all('" + dgCategoryList.Items[i].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
                        }
                        script.Append("    } \n");
                        script.Append("</script> \n");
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
                Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
                Response.Write("<script language=javascript>history.back(1)</script>");
            }
        }
    }
}
