/*
 * Manages the extension attributes of one product and the priced items under each attribute. Every
 * handler resolves the same key: the ProductID query value, or the
 * ShoppingCartDB.GetShoppingCartId value when ProductID is "0". The first load fills a grid of
 * existing fields, a dropdown of those fields headed by a "0" new-field entry, and a checklist of
 * known items with prices. Submit either creates a field or adds items to the chosen one, taking
 * one typed item (type "1") or every checked list item, then clears the inputs and rebinds. The
 * grid's update and delete commands edit or remove a field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using MeltaRo.Utility;


namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ProductCustomField 的摘要说明。
	/// </summary>
	public class ProductCustomField : System.Web.UI.Page
	{		
		protected System.Web.UI.WebControls.DataGrid dgCustomField;
		protected System.Web.UI.WebControls.TextBox txtNewFieldName;
		protected System.Web.UI.WebControls.TextBox txtNewFieldValue;
		protected System.Web.UI.WebControls.CheckBox cbxMultiple;		
		protected System.Web.UI.WebControls.CheckBox cbxCountable;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.CheckBox cbxSelected;
		/// <summary>
		/// Value "0" means create a new field; any other value is an existing field's ID taken from
		/// column 0 of the reader.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList ddlCustomFieldNames;
		protected System.Web.UI.WebControls.TextBox txtPrice;
		protected System.Web.UI.WebControls.TextBox txtShopProductID;
		/// <summary>
		/// Value "1" means one typed item (pnlType1); anything else means the checked entries of
		/// cblItems (pnlType2).
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList ddlTypes;
		protected System.Web.UI.WebControls.Panel pnlType1;
		protected System.Web.UI.WebControls.Panel pnlType2;
		/// <summary>
		/// Each entry's value is "name,price", which btnSubmit_Click splits on the comma.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBoxList cblItems;
		protected System.Web.UI.WebControls.Repeater rptCustomField;

        

        public ConfigDetails config = new ConfigDetails();
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;


        #region protected override void OnInit(EventArgs e)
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
            this.dgCustomField.ItemCommand += new DataGridCommandEventHandler(this.dgCustomField_ItemCommand);
            this.ddlTypes.SelectedIndexChanged += new System.EventHandler(this.ddlTypes_SelectedIndexChanged);
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
		#endregion
        #region private void Page_Load(object sender, System.EventArgs e)
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();

            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            // The client-side handler is attached on every request, because attributes added in
            // code are not restored from view state.
            ddlCustomFieldNames.Attributes.Add("onchange", "newCustomField()");
            // Binding only on the first load keeps the user's dropdown choice and checked items
            // across postbacks; rebinding here would reset them before the click handlers read
            // them.
            if (!Page.IsPostBack)
            {
                BindCustomField();
                BindCustomFieldNames();
                BindExistFieldItems();
            }

        }
        #endregion
        #region private void BindExistFieldItems()
        private void BindExistFieldItems()
        {
            cblItems.Items.Clear();
            ProductDB productField = new ProductDB();
            DataTable dt = productField.GetExistFieldItems();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The text shows the price with a 元 suffix, while the value keeps the raw
                // "ItemName,Price". Item names must contain no comma, since piece 0 is read as the
                // name and piece 1 as the price.
                ListItem li = new ListItem(dt.Rows[i]["ItemName"].ToString() + "," + dt.Rows[i]["Price"].ToString() + "元", dt.Rows[i]["ItemName"].ToString() + "," + dt.Rows[i]["Price"].ToString());
                cblItems.Items.Add(li);
            }

        }
        #endregion
        #region public void BindCustomField()
        public void BindCustomField()
        {
            string shoppingCartId = "";
            // ProductID must be in the query string; if it is missing, Trim throws. The same rule
            // holds in BindCustomFieldNames and btnSubmit_Click.
            if (Request.QueryString["ProductID"].Trim() == "0")
            {
                MeltaRo.Utility.ShoppingCartDB shoppingCartDB = new MeltaRo.Utility.ShoppingCartDB();
                shoppingCartId = shoppingCartDB.GetShoppingCartId();
            }
            else
                shoppingCartId = Request.QueryString["ProductID"];

            ProductDB productField = new ProductDB();
            // The reader is consumed by DataBind and closed right after, so the grid must be bound
            // before Close.
            OleDbDataReader dr = productField.GetProductCustomFields(shoppingCartId.Trim());
            dgCustomField.DataSource = dr;
            dgCustomField.DataBind();
            dr.Close();
        }
        #endregion
        #region private void BindCustomFieldNames()
        private void BindCustomFieldNames()
        {
            string shoppingCartId = "";
            if (Request.QueryString["ProductID"].Trim() == "0")
            {
                MeltaRo.Utility.ShoppingCartDB shoppingCartDB = new MeltaRo.Utility.ShoppingCartDB();
                shoppingCartId = shoppingCartDB.GetShoppingCartId();
            }
            else
                shoppingCartId = Request.QueryString["ProductID"];

            ProductDB productField = new ProductDB();
            ddlCustomFieldNames.Items.Clear();
            // The "0" placeholder is always first, so the dropdown offers new-field creation even
            // when no fields exist.
            ListItem li = new ListItem("新建扩展属性名==>", "0");
            ddlCustomFieldNames.Items.Add(li);
            OleDbDataReader dr = productField.GetProductCustomFields(shoppingCartId.Trim());
            while (dr.Read())
            {
                // Uses column 2 as the field name string and column 0 as the integer ID, so it
                // relies on the column order of GetProductCustomFields.
                li = new ListItem(dr.GetString(2), dr.GetInt32(0).ToString());
                ddlCustomFieldNames.Items.Add(li);
            }
            dr.Close();
        }
        #endregion
        #region public DataTable GetFieldItems(string fieldID)
        public DataTable GetFieldItems(string fieldID)
        {
            ProductDB productField = new ProductDB();

            // No method in this class calls this; fieldID must be numeric text, or int.Parse
            // throws.
            return productField.GetFieldItems(int.Parse(fieldID));
        }
        #endregion
        #region private void btnSubmit_Click(object sender, System.EventArgs e)
        private void btnSubmit_Click(object sender, System.EventArgs e)
        {
            string shoppingCartId = "";
            if (Request.QueryString["ProductID"].Trim() == "0")
            {
                MeltaRo.Utility.ShoppingCartDB shoppingCartDB = new MeltaRo.Utility.ShoppingCartDB();
                shoppingCartId = shoppingCartDB.GetShoppingCartId();
            }
            else
                shoppingCartId = Request.QueryString["ProductID"];

            ProductDB productField = new ProductDB();
            if (ddlCustomFieldNames.SelectedValue.Trim() == "0")
            {
                // This overload creates the field together with its first item, and its return
                // value is not used. txtShopProductID and txtPrice must parse; a blank box throws,
                // and nothing catches it.
                if (ddlTypes.SelectedValue == "1")
                    productField.AddProductCustomField(
                        shoppingCartId, txtNewFieldName.Text.Trim()
                    ,
                                                  cbxMultiple.Checked, cbxCountable.Checked, 1, int.Parse(txtShopProductID.Text.Trim()), txtNewFieldValue.Text.Trim(), Decimal.Parse(txtPrice.Text.Trim()),
                                                  cbxSelected.Checked);
                else
                {
                    // This overload creates only the field and returns its new ID, which every
                    // checked item below is attached to.
                    int fieldID = productField.AddProductCustomField(
                        shoppingCartId, txtNewFieldName.Text.Trim()
                    ,
                                                  cbxMultiple.Checked, cbxCountable.Checked, 1, int.Parse(txtShopProductID.Text.Trim()));
                    // If nothing is checked, the field is created with no items.
                    // cbxSelected.Checked is applied to every item added.
                    foreach (ListItem li in cblItems.Items)
                    {
                        if (li.Selected)
                        {
                            string[] itemList = li.Value.Split(',');
                            productField.AddCustomFieldItem(int.Parse(txtShopProductID.Text.Trim()), shoppingCartId, fieldID, itemList[0], Decimal.Parse(itemList[1].Trim()), cbxSelected.Checked);

                        }
                    }
                }
            }
            else
            {
                // For an existing field, the dropdown value is used directly as the field ID.
                if (ddlTypes.SelectedValue == "1")
                    productField.AddCustomFieldItem(int.Parse(txtShopProductID.Text.Trim()), shoppingCartId, int.Parse(ddlCustomFieldNames.SelectedValue.Trim()), txtNewFieldValue.Text.Trim(), Decimal.Parse(txtPrice.Text.Trim()), cbxSelected.Checked);
                else
                {
                    foreach (ListItem li in cblItems.Items)
                    {
                        if (li.Selected)
                        {
                            string[] itemList = li.Value.Split(',');
                            productField.AddCustomFieldItem(int.Parse(txtShopProductID.Text.Trim()), shoppingCartId, int.Parse(ddlCustomFieldNames.SelectedValue.Trim()), itemList[0], Decimal.Parse(itemList[1].Trim()), cbxSelected.Checked);

                        }
                    }
                }
            }

            txtNewFieldName.Text = "";
            txtNewFieldValue.Text = "";
            // Price and shop product ID go back to "0" rather than blank, so the next submit
            // parses unless the user clears them.
            txtPrice.Text = "0";
            txtShopProductID.Text = "0";
            // Both the grid and the dropdown are rebuilt so the new field appears in each; the
            // item checklist is not rebuilt.
            BindCustomField();

            BindCustomFieldNames();
        }
        #endregion
        #region private void dgCustomField_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        private void dgCustomField_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            ProductDB productField = new ProductDB();

            // All grid commands arrive here; lowercasing means "Update" and "update" both match.
            // Any other command name only rebinds.
            switch (e.CommandName.ToLower())
            {
                case "update":
                    // The row template must contain controls with the IDs CustomField, isMultiple
                    // and isCountable; the field ID comes from DataKeys at the same row index.
                    TextBox txt = (TextBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("CustomField");
                    CheckBox isMultiple = (CheckBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("isMultiple");
                    CheckBox isCountable = (CheckBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("isCountable");
                    productField.UpdateProductCustomField(int.Parse(dgCustomField.DataKeys[e.Item.ItemIndex].ToString()), txt.Text.Trim(), isMultiple.Checked,
                                                          isCountable.Checked);
                    break;

                case "delete":

                    productField.DeleteProductCustomField(int.Parse(dgCustomField.DataKeys[e.Item.ItemIndex].ToString()));
                    break;
            }

            BindCustomField();
            BindCustomFieldNames();

            // This message is written after every command, including ones neither case handled.
            Response.Write(WebUtils.ShowMsg("您的操作已成功"));
        }
        #endregion

        private void ddlTypes_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Only "1" shows the single-item panel; any other type shows the checklist panel.
            if (ddlTypes.SelectedValue == "1")
            {
                pnlType1.Visible = true;
                pnlType2.Visible = false;
            }
            else
            {
                pnlType1.Visible = false;
                pnlType2.Visible = true;
            }
        }
	}
}
