/*
 * Admin page for the tree of shipping areas, driven by the Action query value. Manage lists every
 * area in a grid. Add and Modify fill a form whose parent dropdown offers only top-level areas.
 * Page_Load loads the system config into the public fields and prepares the view on the first
 * request only. On postback, btnSave_Click reads the same Action to choose between insert and
 * update. BindShippingArea fills the grid through the recursive BindSubAreasToDataTable, so each
 * area is followed directly by its descendants, and deleting a grid row removes that area and
 * rebinds the list.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// 配送地区管理
    /// </summary>
    public class ShippingArea : System.Web.UI.Page
    {
        protected Label lblAction;
        protected TextBox txtName;
        protected TextBox txtDescription;
        protected Button btnSave;
        protected DataGrid dgShippingArea;
        protected DropDownList ddlArea;
        protected Label lblNotify;
        protected TextBox txtCode;
        protected Button btnCancel;

        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;
        public ConfigDetails config = new ConfigDetails();

        public ShippingArea()
        {
        }

        private void Page_Load(object sender, EventArgs e)
        {
            // The config is reloaded on every request, postbacks included, before any branching,
            // so the public U-key fields are set however the page is reached.
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            // The form is set up only on the first request. On postback the controls keep their
            // posted values, and btnSave_Click reads those values after Load has run. With no
            // Action in the query string, nothing is prepared.
            if (!IsPostBack && Request.QueryString["Action"] != null)
            {
                ShippingAreaDB areaDB = new ShippingAreaDB();
                switch (Request.QueryString["Action"].Trim())
                {
                    case "Manage":
                        lblAction.Text = "配送地区管理";
                        BindShippingArea();
                        break;
                    case "Add":
                        {
                            lblAction.Text = "配送地区添加";
                            OleDbDataReader reader = areaDB.GetTopShippingAreas();
                            ddlArea.Items.Clear();
                            // The value "0" marks a top-level area. It is saved as the parent ID,
                            // and it is also the root key that BindSubAreasToDataTable starts
                            // from.
                            ddlArea.Items.Add(new ListItem("作为一级地区", "0"));
                            while (reader.Read())
                            {
                                // In the GetTopShippingAreas reader, column 0 is the area ID and
                                // column 1 is its name.
                                ListItem item = new ListItem(reader.GetString(1), reader.GetInt32(0).ToString());
                                ddlArea.Items.Add(item);
                            }
                            reader.Close();
                        }
                        break;
                    case "Modify":
                        {
                            lblAction.Text = "配送地区修改";
                            // int.Parse throws if ShippingAreaID is missing or not numeric.
                            ShippingAreaDetails area = areaDB.GetShippingAreaDetails(int.Parse(Request.QueryString["ShippingAreaID"]));
                            txtName.Text = area.Name;
                            txtCode.Text = area.Code;
                            OleDbDataReader reader = areaDB.GetTopShippingAreas();
                            ddlArea.Items.Clear();
                            ddlArea.Items.Add(new ListItem("作为一级地区", "0"));
                            while (reader.Read())
                            {
                                ListItem item = new ListItem(reader.GetString(1), reader.GetInt32(0).ToString());
                                ddlArea.Items.Add(item);
                                // This preselects the current parent. When ParentID is 0, no item
                                // matches, so the first item, the top-level choice, stays
                                // selected.
                                if (area.ParentID == reader.GetInt32(0))
                                    item.Selected = true;
                            }
                            reader.Close();
                            // A top-level area that still has sub-areas is locked at the top
                            // level. Its parent dropdown is disabled and a note explains why.
                            if (area.ParentID == 0)
                            {
                                int subCount = areaDB.GetSubAreaCount(area.ShippingAreaID);
                                if (subCount > 0)
                                {
                                    ddlArea.Enabled = false;
                                    lblNotify.Text = " * 此地区有子类地区，只能作为一级地区";
                                }
                            }
                            txtDescription.Text = area.Description;
                        }
                        break;
                    default:
                        // Any other Action value only shows this error label, and the form stays
                        // empty.
                        lblAction.Text = "<font color=red>非法操作</font>";
                        break;
                }
            }
        }

        /// <summary>
        /// 绑定配送地区列表
        /// </summary>
        private void BindShippingArea()
        {
            // The column order matters, because BindSubAreasToDataTable writes each row by index 0
            // to 3.
            DataTable dtAreas = new DataTable();
            dtAreas.Columns.Add(new DataColumn("ShippingAreaID", typeof(int)));
            dtAreas.Columns.Add(new DataColumn("Name", typeof(string)));
            dtAreas.Columns.Add(new DataColumn("Code", typeof(string)));
            dtAreas.Columns.Add(new DataColumn("Description", typeof(string)));
            // Starting from parent 0 pulls in the whole tree, with each top-level area followed by
            // its descendants.
            BindSubAreasToDataTable(0, dtAreas);
            dgShippingArea.DataSource = dtAreas.DefaultView;
            dgShippingArea.DataBind();
            // DataBind has already built the grid items, so clearing the table does not change the
            // rendered rows.
            dtAreas.Clear();
            for (int i = 0; i < dgShippingArea.Items.Count; i++)
            {
                dgShippingArea.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgShippingArea.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }
        }

        /// <summary>
        /// 递归加入子地区
        /// </summary>
        private void BindSubAreasToDataTable(int parentID, DataTable dtAreas)
        {
            // Each recursion level opens its own reader and keeps it open while its children are
            // read. A tree three levels deep therefore holds three readers open at once.
            ShippingAreaDB areaDB = new ShippingAreaDB();
            OleDbDataReader reader = areaDB.GetSubAreas(parentID);
            while (reader.Read())
            {
                DataRow row = dtAreas.NewRow();
                row[0] = reader.GetInt32(0);
                if (reader.GetInt32(3) == 0)
                    row[1] = reader.GetString(1);
                else
                    row[1] = "\u3000├" + reader.GetString(1);
                // The code is read through GetValue().ToString(), so a database null becomes an
                // empty string instead of throwing.
                row[2] = reader.GetValue(2).ToString();
                row[3] = reader.GetString(4);
                dtAreas.Rows.Add(row);
                // Recursing right after adding the row places each area's children directly
                // beneath it in the table.
                BindSubAreasToDataTable(reader.GetInt32(0), dtAreas);
            }
            reader.Close();
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.dgShippingArea.DeleteCommand += new DataGridCommandEventHandler(this.dgShippingArea_DeleteCommand);
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.Load += new EventHandler(this.Page_Load);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel discards the form and returns to the Manage list.
            Response.Redirect("ShippingArea.aspx?Action=Manage");
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Saving only applies under an Action. Without one, the click does nothing.
            if (Request.QueryString["Action"] == null)
                return;

            // A name is required. The message is written into the response and nothing is saved.
            if (txtName.Text == "")
            {
                Response.Write(WebUtils.ShowMsg("地区名称必须填写"));
                return;
            }

            ShippingAreaDB areaDB = new ShippingAreaDB();
            // result stays 0 for any Action other than Add or Modify, which leads to the failure
            // branch below.
            int result = 0;
            switch (Request.QueryString["Action"].Trim())
            {
                case "Add":
                    // The selected dropdown value becomes the parent ID, and 0 creates a top-level
                    // area.
                    result = areaDB.AddShippingArea(txtName.Text.Trim(), txtCode.Text.Trim(), int.Parse(ddlArea.SelectedValue.Trim()), txtDescription.Text.Trim());
                    break;
                case "Modify":
                    // This rejects choosing the area itself as its own parent, for example area 7
                    // with 7 selected in the dropdown.
                    if (int.Parse(Request.QueryString["ShippingAreaID"].Trim()) == int.Parse(ddlArea.SelectedValue.Trim()))
                    {
                        Response.Write(WebUtils.ShowMsg("不能作为自己的子地区，请重新选择！"));
                        return;
                    }
                    result = areaDB.UpdateShippingArea(int.Parse(Request.QueryString["ShippingAreaID"].Trim()), txtName.Text.Trim(), txtCode.Text.Trim(), int.Parse(ddlArea.SelectedValue.Trim()), txtDescription.Text.Trim());
                    break;
            }

            // A positive return from the data layer counts as success. Any other value is written
            // out as plain text.
            if (result > 0)
            {
                Response.Write(WebUtils.ShowMsg("成功保存配送地区"));
                Response.Write(WebUtils.Redirect("ShippingArea.aspx?Action=Manage"));
            }
            else
            {
                Response.Write(result.ToString());
            }
        }

        private void dgShippingArea_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // DataKeys holds the area ID of each row, indexed by the position of the clicked row.
            int shippingAreaID = int.Parse(dgShippingArea.DataKeys[e.Item.ItemIndex].ToString());
            ShippingAreaDB areaDB = new ShippingAreaDB();
            areaDB.DeleteShippingArea(shippingAreaID);
            BindShippingArea();
        }
    }
}
