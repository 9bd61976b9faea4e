/*
 * Defines product fields, each with a name, a value list, an advanced-search flag and a
 * multiple-choice flag, through ProductFieldDB. Page_Load loads the configuration, then ends the
 * request unless the current admin's Power string contains "ProductField". It binds the grid only
 * on the first load. The grid's edit, update, cancel and delete commands work through
 * EditItemIndex and DataKeys and rebind from GetProductFields each time. Adding a field posts the
 * form and then redirects.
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
    /// ProductField 的摘要说明。
	/// </summary>
	public class ProductField : System.Web.UI.Page
	{		
		protected System.Web.UI.WebControls.DataGrid dgCustomField;
		protected System.Web.UI.WebControls.TextBox txtFieldValues;
		protected System.Web.UI.WebControls.RadioButton rbtNotMultiple;
		protected System.Web.UI.WebControls.RadioButton rbtIsMultiple;
		protected System.Web.UI.WebControls.Button btnCancel;		
		protected System.Web.UI.WebControls.TextBox txtFieldName;
		protected System.Web.UI.WebControls.CheckBox cbAddToAdvSearch;
		protected System.Web.UI.WebControls.RadioButton rbNotMultiple;
		protected System.Web.UI.WebControls.RadioButton rbIsMultiple;
		protected System.Web.UI.WebControls.Button btnSubmit;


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
            // Permission is a substring test on Power, so any Power text containing "ProductField"
            // passes. Response.End stops the request before anything is bound.
            if (adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductField") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
            // Attached on every request because attributes added in code are not kept in view
            // state.
            cbAddToAdvSearch.Attributes.Add("onClick", "advsearch()");
            if (!Page.IsPostBack)
                BindProductFields();
        }
        #endregion
        #region private void BindProductFields()
        private void BindProductFields()
        {
            ProductFieldDB productField = new ProductFieldDB();
            // The reader is closed only after DataBind has read it.
            OleDbDataReader dr = productField.GetProductFields();
            dgCustomField.DataSource = dr;
            dgCustomField.DataBind();
            dr.Close();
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
            this.dgCustomField.CancelCommand += new DataGridCommandEventHandler(this.dgCustomField_CancelCommand);
            this.dgCustomField.EditCommand += new DataGridCommandEventHandler(this.dgCustomField_EditCommand);
            this.dgCustomField.UpdateCommand += new DataGridCommandEventHandler(this.dgCustomField_UpdateCommand);
            this.dgCustomField.DeleteCommand += new DataGridCommandEventHandler(this.dgCustomField_DeleteCommand);
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
		#endregion
		#region private void btnSubmit_Click(object sender, System.EventArgs e)
		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
            ProductFieldDB productField = new ProductFieldDB();
            // Only rbIsMultiple decides the multiple flag. The values text is stored as typed,
            // while the update path below converts full-width commas.
            productField.AddProductField(txtFieldName.Text, txtFieldValues.Text, cbAddToAdvSearch.Checked, rbIsMultiple.Checked);
            
            // Redirecting after the insert makes a browser refresh reload the list instead of
            // posting the form again.
            Response.Redirect("ProductField.aspx?Action=Manage");
		}
		#endregion
		#region private void dgCustomField_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		private void dgCustomField_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Setting the index and rebinding renders that row with its edit template.
			dgCustomField.EditItemIndex = e.Item.ItemIndex;
			BindProductFields();
		}
		#endregion
		#region private void dgCustomField_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		private void dgCustomField_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The row's TextBox, CheckBox and RadioButton are found by the IDs fieldName,
			// fieldValues, cbxAddToAdvSearch and rbtIsMultiple, which the edit template must
			// define.
			int fieldID = int.Parse(dgCustomField.DataKeys[e.Item.ItemIndex].ToString());
			TextBox txtName = (TextBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("fieldName");
			TextBox txtValue = (TextBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("fieldValues");
			CheckBox isAdvSearch = (CheckBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("cbxAddToAdvSearch");
			RadioButton isMultiple = (RadioButton)dgCustomField.Items[e.Item.ItemIndex].FindControl("rbtIsMultiple");

            ProductFieldDB productField = new ProductFieldDB();
            // Full-width commas become ASCII commas, so "a，b" is stored as "a,b".
            productField.UpdateProductField(fieldID, txtName.Text.Trim(), txtValue.Text.Trim().Replace("，", ","), isAdvSearch.Checked, isMultiple.Checked);
                                             			
			// -1 leaves edit mode, so the rebind shows every row read-only.
			dgCustomField.EditItemIndex = -1;
			BindProductFields();
		}
		#endregion
		#region private void dgCustomField_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		private void dgCustomField_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			dgCustomField.EditItemIndex = -1;
			BindProductFields();
		}
		#endregion
		#region private void dgCustomField_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		private void dgCustomField_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The key comes from DataKeys at the clicked row. EditItemIndex is left as it was
			// before the rebind.
			int fieldID = int.Parse(dgCustomField.DataKeys[e.Item.ItemIndex].ToString());
			ProductFieldDB productField = new ProductFieldDB();
            productField.DeleteProductField(fieldID);
			BindProductFields();
        }
        #endregion
    }
}
