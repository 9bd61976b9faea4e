/*
 * Admin page for listing, adding and editing software categories, chosen by the Action query
 * value. The manage view shows the sorted category grid; add and modify hide the grid and show a
 * form whose dropdown picks the parent category. btnSave_Click writes the form back according to
 * the same Action value, then sends the browser to the manage view. In the manage view a header
 * checkbox toggles every row's checkbox through a script built at PreRender. The modify buttons
 * save each row's edited name, sort value and active flag.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    public class SoftwareCategory : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtCategoryName;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnBack;
        protected System.Web.UI.WebControls.DropDownList ddlSoftCategories;
        protected System.Web.UI.WebControls.DataGrid dgCategoryList;
        protected System.Web.UI.WebControls.TextBox txtCategoryDesc;
        protected System.Web.UI.WebControls.CheckBox cbxActive;
        protected System.Web.UI.WebControls.Button btnDeleteUp;
        protected System.Web.UI.WebControls.Button btnModifyUp;
        protected System.Web.UI.WebControls.Button btnDeleteDn;
        protected System.Web.UI.WebControls.Button btnModifyDn;
        private SoftCategoryDB scDB = new SoftCategoryDB();
        /// <summary>
        /// Filled only in modify mode, from the CategoryID query value; it supplies the form's
        /// initial text and active flag.
        /// </summary>
        private SoftCategoryDetails softCategory = new SoftCategoryDetails();
        public ConfigDetails config = new ConfigDetails();

        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;

        #region event handlers
        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB cdb = new ConfigDB();
            config = cdb.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            // Binding happens only on the first request and only when Action is given; an
            // unrecognized Action value binds nothing.
            if (!IsPostBack && Request.QueryString["Action"] != null)
            {
                // The value is trimmed and lowercased, so "Modify" and " manage " also match.
                switch (Request.QueryString["Action"].Trim().ToLower())
                {
                    case "manage":
                        BindSoftCategoryList();
                        break;
                    case "add":
                        dgCategoryList.Visible = false;
                        BindCategoryList();
                        break;
                    case "modify":
                        dgCategoryList.Visible = false;
                        BindCategoryList();
                        // A missing or non-numeric CategoryID makes int.Parse throw here.
                        softCategory = scDB.GetSoftCategoryDetails(int.Parse(Request.QueryString["CategoryID"]));
                        txtCategoryName.Text = softCategory.CategoryName;
                        txtCategoryDesc.Text = softCategory.Readme;
                        cbxActive.Checked = softCategory.IsActive;
                        break;
                }
            }
        }

        private void BindCategoryList()
        {
            this.ddlSoftCategories.Items.Clear();

            DataTable dt = scDB.GetSortCategories(true);

            // Value "0" stands for having no parent; this first item stays selected when no row
            // matches, because nothing else is selected.
            ListItem newItem = new ListItem("作为一级分类", "0");
            this.ddlSoftCategories.Items.Add(newItem);

            // In add mode CategoryID names the category to preselect as the parent; in modify mode
            // it names the category being edited, so its parent's ID is looked up instead.
            string strCategoryID = "0";
            if (Request.QueryString["CategoryID"] != null)
            {
                strCategoryID = Request.QueryString["CategoryID"];
                if (String.Compare(Request.QueryString["Action"], "Modify", true) == 0)
                    strCategoryID = scDB.GetParentID(int.Parse(Request.QueryString["CategoryID"])).ToString();
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string strPrefix = "";
                // One full-width space per Depth level goes before "├" and the name, the same
                // indent as the software form.
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                    strPrefix += "　";

                ListItem item = new ListItem(strPrefix + "├" + dt.Rows[i]["CategoryName"].ToString(), dt.Rows[i]["CategoryID"].ToString());

                this.ddlSoftCategories.Items.Add(item);
                // Row IDs are compared as strings with the chosen parent ID; a parent ID of 0
                // matches no row and leaves the top-level item selected.
                if (Request.QueryString["CategoryID"] != null && dt.Rows[i]["CategoryID"].ToString() == strCategoryID)
                    item.Selected = true;
            }

            dt.Clear();
        }

        /// <summary>
        /// 绑定分类列表
        /// </summary>
        private void BindSoftCategoryList()
        {
            // The grid uses the same sorted table as the dropdown, so it lists categories in that
            // order.
            DataTable dtSort = scDB.GetSortCategories(true);
            dgCategoryList.DataSource = dtSort.DefaultView;
            dgCategoryList.DataBind();

            //每行添加鼠标移动的效果
            for (int i = 0; i < dgCategoryList.Items.Count; i++)
            {
                // Each row highlights on hover and returns to one fixed background color on
                // mouse-out, whatever color it had before.
                dgCategoryList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgCategoryList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }

            dtSort.Clear();
        }

        public string GetVisibility(String sort, String parentID, String type)
        {
            // Returns the string "true" whatever arguments are passed.
            return ("true");
        }

        #endregion

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDeleteUp.Click += new System.EventHandler(this.btnDeleteUp_Click);
            this.btnModifyUp.Click += new System.EventHandler(this.btnModifyUp_Click);
            this.dgCategoryList.PreRender += new System.EventHandler(this.dgCategoryList_PreRender);
            this.btnDeleteDn.Click += new System.EventHandler(this.btnDeleteDn_Click);
            this.btnModifyDn.Click += new System.EventHandler(this.btnModifyDn_Click);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void btnBack_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("SoftwareCategory.aspx?Action=Manage");
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // Without an Action value the click saves nothing and no redirect is written.
            if (Request.QueryString["Action"] != null)
            {

                switch (Request.QueryString["Action"].Trim().ToLower())
                {
                    case "add":
                        // The dropdown value is the parent ID, with "0" meaning top level.
                        scDB.AddSoftCategory(this.txtCategoryName.Text, int.Parse(this.ddlSoftCategories.SelectedValue.Trim()), cbxActive.Checked, txtCategoryDesc.Text);
                        Response.Write(WebUtils.ShowMsg("操作已成功"));
                        break;
                    case "modify":
                        if (Request.QueryString["CategoryID"] != null)
                        {
                            int iCategoryID = int.Parse(Request.QueryString["CategoryID"]);
                            scDB.UpdateSoftCategory(iCategoryID, this.txtCategoryName.Text, int.Parse(this.ddlSoftCategories.SelectedValue), cbxActive.Checked, txtCategoryDesc.Text);
                            Response.Write(WebUtils.ShowMsg("操作已成功"));
                        }
                        else
                            Response.Write(WebUtils.ShowMsg("请重新操作"));
                        break;
                }
                Response.Write(WebUtils.Redirect("SoftwareCategory.aspx?Action=Manage"));
            }
        }

        private void dgCategoryList_PreRender(object sender, System.EventArgs e)
        {
            try
            {
                // The first child control of a rendered DataGrid is its table, whose children are
                // the rows including the header; only the header is handled, then the loop stops.
                foreach (DataGridItem di in dgCategoryList.Controls[0].Controls)
                {
                    if (di.ItemType == ListItemType.Header)
                    {
                        CheckBox chkAll = (CheckBox)di.FindControl("chkAll");
                        StringBuilder sb = new StringBuilder("<script language='javascript'> \n");
                        sb.Append("    function checkStatus() { \n");
                        sb.Append("        var bAll = true; \n");
                        // The generated function reads the header checkbox and copies its state
                        // onto each row's chkItem checkbox by client ID, one statement per data
                        // row.
                        sb.Append("        bAll = document.all('" + chkAll.ClientID + "').checked; \n");
                        for (int i = 0; i < dgCategoryList.Items.Count; i++)
                            sb.Append("        document.all('" + dgCategoryList.Items[i].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
                        sb.Append("    } \n");
                        sb.Append("</script> \n");
                        // Registering under the fixed key checkStatus adds the script block only
                        // once per page.
                        if (!Page.IsClientScriptBlockRegistered("checkStatus"))
                            Page.RegisterClientScriptBlock("checkStatus", sb.ToString());
                        chkAll.Attributes.Add("onclick", "checkStatus()");
                        break;
                    }
                }
            }
            catch
            {
                // Any exception while building the script, such as a missing chkAll or chkItem
                // control, becomes an error message and a step back in browser history.
                Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
                Response.Write("<script language=javascript>history.back(1)</script>");
            }
        }

        /// <summary>
        /// Both modify buttons run the same row-by-row save.
        /// </summary>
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
            for (int i = 0; i < dgCategoryList.Items.Count; i++)
            {
                // Each row's controls are found by ID in its template, and the DataKeys entry at
                // the same index gives that row's category ID.
                TextBox txtSort = (TextBox)dgCategoryList.Items[i].FindControl("txtSort");
                TextBox txtName = (TextBox)dgCategoryList.Items[i].FindControl("categoryName");
                CheckBox chkActive = (CheckBox)dgCategoryList.Items[i].FindControl("isActive");
                // Rows are saved one at a time, so a sort box without an integer makes int.Parse
                // throw after the earlier rows have already been written.
                scDB.UpdateSoftCategory(int.Parse(dgCategoryList.DataKeys[i].ToString()), txtName.Text, int.Parse(txtSort.Text.Trim()), chkActive.Checked);
            }
            // Afterwards the parent dropdown is rebuilt from the updated categories.
            BindCategoryList();
        }

        /// <summary>
        /// Both delete buttons call DeleteList.
        /// </summary>
        private void btnDeleteUp_Click(object sender, System.EventArgs e)
        {
            DeleteList();
        }
        private void btnDeleteDn_Click(object sender, System.EventArgs e)
        {
            DeleteList();
        }

        ///<summary>
        ///删除
        ///</summary>
        private void DeleteList()
        {
            // Only writes a message; no category is deleted.
            Response.Write(WebUtils.ShowMsg("暂不提供删除类别功能"));
        }
    }
}
