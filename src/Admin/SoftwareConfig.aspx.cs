/*
 * Admin page that edits the download configuration: six text fields loaded from SoftDownConfigDB
 * on the first request and written back together on save. The System, DefaultSystem, LicenceType,
 * SoftwareType and SoftwareLanguage values are comma-separated lists. SoftwareAdd.aspx splits each
 * of these lists, so each entry here becomes one option there.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    public class SoftwareConfig : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.TextBox txtSiteName;
        protected System.Web.UI.WebControls.TextBox txtLicenceType;
        protected System.Web.UI.WebControls.TextBox txtSoftwareLanguage;
        protected System.Web.UI.WebControls.TextBox txtSoftwareType;
        protected System.Web.UI.WebControls.TextBox txtSystem;
        protected System.Web.UI.WebControls.TextBox txtDefaultSystem;
        protected System.Web.UI.WebControls.Button btnCancel;
        public ConfigDetails config = new ConfigDetails();


        /// <summary>
        /// Refreshed on every request from the system configuration and WebUtils.
        /// </summary>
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

            // Filling only on the first request keeps the admin's edits on postback, so
            // btnSave_Click saves what was typed.
            if (!IsPostBack)
            {
                SoftDownConfigDB _sdcDB = new SoftDownConfigDB();
                SoftDownConfigDetails _sdcDetails = _sdcDB.GetSoftDownConfig();

                txtSiteName.Text = _sdcDetails.SiteName;
                txtLicenceType.Text = _sdcDetails.LicenceType;
                txtSoftwareLanguage.Text = _sdcDetails.SoftwareLanguage;
                txtSoftwareType.Text = _sdcDetails.SoftwareType;
                txtSystem.Text = _sdcDetails.System;
                txtDefaultSystem.Text = _sdcDetails.DefaultSystem;
            }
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
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            SoftDownConfigDB _sdcDB = new SoftDownConfigDB();

            // All six fields are saved together exactly as typed, without trimming; a
            // DefaultSystem entry preselects an option only where it matches a System entry,
            // ignoring case and surrounding spaces.
            _sdcDB.UpdateSoftDownConfig(txtSiteName.Text, txtLicenceType.Text, txtSoftwareLanguage.Text, txtSoftwareType.Text, txtSystem.Text, txtDefaultSystem.Text);

            Response.Write(WebUtils.ShowMsg("修改成功"));
        }
    }
}
