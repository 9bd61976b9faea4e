/*
 * Admin page that edits the shipping price formula for one shipping method across a chosen
 * top-level area and its sub-areas. The user picks an area and a method, and btnSet_Click
 * redirects with both IDs in the query string. On that next first load, Page_Load rebuilds both
 * dropdowns with the IDs preselected and fills the grid with one row per area. Each row key packs
 * "areaID,shippingID". btnSave_Click and the edit command split that key to write the formula text
 * back, and btnSave_Click saves only formulas that pass the character check in CheckExpression.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// 配送价格设定
    /// </summary>
    public class ShippingPrice : System.Web.UI.Page
    {
        protected DropDownList ddlArea;
        protected DropDownList ddlShipping;
        protected Button btnSet;
        protected DataGrid dgShippingPrice;
        protected Button btnSave;
        protected Label lblInfo;
        protected Label lblAction;

        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;
        public ConfigDetails config = new ConfigDetails();

        public ShippingPrice()
        {
        }

        private void Page_Load(object sender, EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            // Binding only on the first load keeps the grid's text boxes intact on postback, so
            // btnSave_Click reads what the user typed.
            if (!IsPostBack)
            {
                BindShippingInfos();
                // The grid is filled only when both IDs are in the query string, which is the
                // state btnSet_Click redirects to.
                if (Request.QueryString["ShippingID"] != null && Request.QueryString["ShippingAreaID"] != null)
                    BindShippingPrice();
            }
        }

        /// <summary>
        /// This returns the label of the chosen shipping method, or the placeholder text when none
        /// is chosen.
        /// </summary>
        public string GetShippingName()
        {
            return ddlShipping.SelectedItem.Text;
        }

        /// <summary>
        /// 绑定地区及其子地区的配送公式
        /// </summary>
        private void BindShippingPrice()
        {
            // int.Parse throws if either query value is not numeric.
            int shippingID = int.Parse(Request.QueryString["ShippingID"].Trim());
            int shippingAreaID = int.Parse(Request.QueryString["ShippingAreaID"].Trim());
            ShippingPriceDB priceDB = new ShippingPriceDB();
            ShippingAreaDB areaDB = new ShippingAreaDB();

            DataTable dtPrices = new DataTable();
            dtPrices.Columns.Add(new DataColumn("PriceID", typeof(string)));
            dtPrices.Columns.Add(new DataColumn("AreaName", typeof(string)));
            dtPrices.Columns.Add(new DataColumn("Expression", typeof(string)));

            DataRow row = dtPrices.NewRow();
            // The key packs both IDs; area 5 with method 2 gives "5,2". Both save paths split it
            // on the comma to recover them.
            row[0] = shippingAreaID.ToString() + "," + shippingID.ToString();
            row[1] = areaDB.GetShippingAreaName(shippingAreaID);
            // The first row is always the chosen area itself, followed by the rows from
            // GetSubAreasForPrice.
            row[2] = priceDB.GetShippingPriceExpression(shippingAreaID, shippingID);
            dtPrices.Rows.Add(row);

            // In this reader, column 0 is the sub-area ID and column 1 its name. Column 2 holds
            // the ID of the area whose name is put in front, so a row reads like "A->B".
            OleDbDataReader reader = areaDB.GetSubAreasForPrice(shippingAreaID);
            while (reader.Read())
            {
                DataRow subRow = dtPrices.NewRow();
                subRow[0] = reader.GetInt32(0).ToString() + "," + shippingID.ToString();
                subRow[1] = areaDB.GetShippingAreaName(reader.GetInt32(2)) + "->" + reader.GetString(1);
                subRow[2] = priceDB.GetShippingPriceExpression(reader.GetInt32(0), shippingID);
                dtPrices.Rows.Add(subRow);
            }
            reader.Close();

            if (dtPrices.Rows.Count > 0)
            {
                btnSave.Visible = true;
                // Column 1's header names the selected shipping method, so the user can see which
                // method the formulas belong to.
                dgShippingPrice.Columns[1].HeaderText = "“" + ddlShipping.SelectedItem.Text + "”的对应配送公式";
                dgShippingPrice.DataSource = dtPrices.DefaultView;
                dgShippingPrice.DataBind();
                lblInfo.Text = "您正在设定<b>" + ddlArea.SelectedItem.Text + "</b>与<b>" + ddlShipping.SelectedItem.Text + "</b>的配送公式";
            }
            else
            {
                btnSave.Visible = false;
                lblInfo.Text = "您选择的地区没有数据";
            }
            // The grid has already built its items from the table, so clearing the table does not
            // change the display.
            dtPrices.Clear();
        }

        /// <summary>
        /// 绑定配送区域和配送方式
        /// </summary>
        private void BindShippingInfos()
        {
            ShippingAreaDB areaDB = new ShippingAreaDB();
            // Only top-level areas are offered here. Their sub-areas appear as extra grid rows
            // once a top-level area is set.
            OleDbDataReader areaReader = areaDB.GetTopShippingAreas();
            ddlArea.Items.Clear();
            ddlArea.Items.Add(new ListItem("==请选择配送区域==", "0"));
            // No real area has ID 0, so without a ShippingAreaID in the query string the
            // placeholder stays selected. The same holds for the shipping list below.
            int selectedAreaID = 0;
            if (Request.QueryString["ShippingAreaID"] != null)
                selectedAreaID = int.Parse(Request.QueryString["ShippingAreaID"].Trim());
            while (areaReader.Read())
            {
                ListItem item = new ListItem(areaReader.GetString(1), areaReader.GetInt32(0).ToString());
                ddlArea.Items.Add(item);
                if (areaReader.GetInt32(0) == selectedAreaID)
                    item.Selected = true;
            }
            areaReader.Close();

            ShippingDB shippingDB = new ShippingDB();
            OleDbDataReader shippingReader = shippingDB.GetShippings();
            ddlShipping.Items.Clear();
            ddlShipping.Items.Add(new ListItem("==请选择配送方式==", "0"));
            int selectedShippingID = 0;
            if (Request.QueryString["ShippingID"] != null)
                selectedShippingID = int.Parse(Request.QueryString["ShippingID"].Trim());
            while (shippingReader.Read())
            {
                ListItem item = new ListItem(shippingReader.GetString(1), shippingReader.GetInt32(0).ToString());
                ddlShipping.Items.Add(item);
                if (shippingReader.GetInt32(0) == selectedShippingID)
                    item.Selected = true;
            }
            shippingReader.Close();
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnSet.Click += new EventHandler(this.btnSet_Click);
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.dgShippingPrice.EditCommand += new DataGridCommandEventHandler(this.dgShippingPrice_EditCommand);
            this.Load += new EventHandler(this.Page_Load);
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            // The non-short-circuit | evaluates both sides. If either dropdown is still on its
            // placeholder "0", the redirect is blocked.
            if (ddlArea.SelectedValue.Trim() == "0" | ddlShipping.SelectedValue.Trim() == "0")
                Response.Write(WebUtils.ShowMsg("需要选择配送区域和配送方式！"));
            else
                Response.Redirect("ShippingPrice.aspx?ShippingAreaID=" + ddlArea.SelectedValue + "&ShippingID=" + ddlShipping.SelectedValue);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // DataKeys and Items share the same row order, so index i pairs each packed key with
            // that row's formula box.
            for (int i = 0; i < dgShippingPrice.Items.Count; i++)
            {
                string priceID = dgShippingPrice.DataKeys[i].ToString();
                string[] ids = priceID.Split(new char[] { ',' });
                int shippingAreaID = int.Parse(ids[0]);
                int shippingID = int.Parse(ids[1]);
                ShippingPriceDB priceDB = new ShippingPriceDB();
                TextBox txtExpression = (TextBox)dgShippingPrice.Items[i].FindControl("txtExpression");
                if (CheckExpression(txtExpression.Text))
                {
                    // Unless the DbType setting is SqlServer, a letter c in either case stops the
                    // whole loop at this row. Rows saved before it stay saved, and later rows are
                    // not processed.
                    if (ConfigurationSettings.AppSettings["DbType"].Trim() != "SqlServer" && txtExpression.Text.ToLower().IndexOf("c") >= 0)
                    {
                        Response.Write("使用Access版本不能使用ceil偏大取整函数");
                        break;
                    }
                    priceDB.UpdateShippingPrice(shippingAreaID, shippingID, txtExpression.Text);
                }
                else
                {
                    // An invalid formula skips only its own row. The rejected text is HTML-encoded
                    // before it is echoed back.
                    Response.Write("公式<font color=red>" + Server.HtmlEncode(txtExpression.Text) + "</font>不符合要求，此记录没有更新<br>");
                }
            }
            // This message is written after the loop in every case, including when rows were
            // rejected or the loop stopped early.
            Response.Write("成功修改配送公式");
        }

        /// <summary>
        /// 检查配送公式是否合法
        /// </summary>
        private bool CheckExpression(string express)
        {
            // The pattern accepts only digits, square brackets, braces, parentheses, the letters
            // W, P, Q and C in either case, and *. The class also contains the range from + to /,
            // which covers + , - . and /. For example "10+W*2" passes and "10%2" fails. An empty
            // string also matches.
            Regex regex = new Regex("^(^[\\]\\[\\}\\{\\)\\(0-9WwPpQqCc\\+-\\/\\*]*)+$");
            Match match = regex.Match(express);
            return match.Success;
        }

        /// <summary>
        /// This saves a single row's formula straight from its text box, using the same packed key
        /// as btnSave_Click.
        /// </summary>
        private void dgShippingPrice_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string priceID = dgShippingPrice.DataKeys[e.Item.ItemIndex].ToString();
            string[] ids = priceID.Split(new char[] { ',' });
            int shippingAreaID = int.Parse(ids[0]);
            int shippingID = int.Parse(ids[1]);
            ShippingPriceDB priceDB = new ShippingPriceDB();
            TextBox txtExpression = (TextBox)dgShippingPrice.Items[e.Item.ItemIndex].FindControl("txtExpression");
            priceDB.UpdateShippingPrice(shippingAreaID, shippingID, txtExpression.Text);
        }
    }
}
