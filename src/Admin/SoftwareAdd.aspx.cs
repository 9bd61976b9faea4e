/*
 * Admin form that creates a software record, or edits the record whose ID is in the SoftID query
 * value; whether that value is present switches most steps between add and edit mode. On the first
 * request Page_Load fills the text fields from the stored record and calls the Bind methods. Most
 * of these build their option lists from comma-separated lists in the download configuration, then
 * preselect either the record's own values or the add-mode defaults. btnSave_Click reads the
 * controls back and joins multi-select choices into comma-separated strings. It then either
 * updates the record, or adds a new one and passes it the links saved under the GetTempID value.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Xsl;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    public class SoftwareAdd : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtSoftwareName;
        protected System.Web.UI.WebControls.TextBox txtSoftwareVersion;
        protected System.Web.UI.WebControls.DropDownList ddlSoftCategories;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.TextBox txtSoftSize;
        protected System.Web.UI.WebControls.CheckBoxList cblSystems;
        protected System.Web.UI.WebControls.TextBox Textbox4;
        protected System.Web.UI.WebControls.RadioButton rbtKB;
        protected System.Web.UI.WebControls.RadioButton rbtMB;
        protected System.Web.UI.WebControls.CheckBox cbxCommend;
        protected System.Web.UI.WebControls.CheckBox cbxTop;
        protected System.Web.UI.WebControls.TextBox txtAuthorWebsite;
        protected System.Web.UI.WebControls.TextBox txtAuthorEmail;
        protected System.Web.UI.WebControls.TextBox txtRegisterUrl;
        protected System.Web.UI.WebControls.TextBox txtLogo;
        protected System.Web.UI.WebControls.TextBox txtSoftwareDesc;
        protected System.Web.UI.WebControls.RadioButtonList rblSoftwareLevel;
        protected System.Web.UI.WebControls.RadioButtonList rblLicenceType;
        protected System.Web.UI.WebControls.RadioButtonList rblSoftwareType;
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.Button btnBack;
        protected System.Web.UI.WebControls.CheckBoxList cbxSoftwareLanguages;
        protected System.Web.UI.WebControls.TextBox txtLinkNum;
        protected System.Web.UI.WebControls.TextBox txtImages;
        private SoftDownConfigDB softConfigDB = new SoftDownConfigDB();
        private SoftInfoDB siDB = new SoftInfoDB();
        /// <summary>
        /// Holds the record named by SoftID when that value is present; otherwise it stays a blank
        /// instance, and the Bind methods read it only in edit mode.
        /// </summary>
        private SoftInfoDetails softInfo = new SoftInfoDetails();
        public ConfigDetails config = new ConfigDetails();

        /// <summary>
        /// These three values are refreshed from the system configuration and WebUtils on every
        /// request, postbacks included.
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

            // The record is loaded on every request that carries a SoftID, postbacks too, before
            // the first-load branch; a non-numeric SoftID makes Int32.Parse throw here.
            if (Request.QueryString["SoftID"] != null)
                softInfo = siDB.GetSoftInfoDetails(Int32.Parse(Request.QueryString["SoftID"]));

            // Controls are filled only on the first request, so on postback the values the user
            // typed and selected, as restored by ASP.NET, reach btnSave_Click instead of being
            // overwritten.
            if (!IsPostBack)
            {
                if (Request.QueryString["SoftID"] != null)
                {
                    txtSoftwareName.Text = softInfo.SoftName;
                    txtSoftwareDesc.Text = softInfo.Content;
                    txtSoftwareVersion.Text = softInfo.SoftVer;
                    txtSoftSize.Text = softInfo.SoftSize.ToString();
                    txtAuthorWebsite.Text = softInfo.SoftFrom;
                    txtAuthorEmail.Text = softInfo.AuthorEmail;
                    txtRegisterUrl.Text = softInfo.RegURL;
                    txtLogo.Text = softInfo.Logo;
                    txtImages.Text = softInfo.Images;
                    cbxCommend.Checked = softInfo.IsCommend;
                    cbxTop.Checked = softInfo.IsTop;

                    SoftLinkDB _slDB = new SoftLinkDB();
                    // In edit mode the link count field shows how many links the record already
                    // has; a new record starts at 1.
                    txtLinkNum.Text = _slDB.GetSoftLinkCount(softInfo.SoftID).ToString();
                }
                else
                    txtLinkNum.Text = "1";

                // The Bind methods run after softInfo is loaded, because in edit mode each of them
                // that preselects reads from it.
                BindSoftwareCategoryList();
                BindSoftwareSystem();
                BindSoftwareLevel();
                BindLicenceType();
                BindSoftwareType();
                BindSoftwareLanguage();
            }
        }

        /// <summary>
        /// 绑定软件类目
        /// </summary>
        private void BindSoftwareCategoryList()
        {
            this.ddlSoftCategories.Items.Clear();

            SoftCategoryDB scDB = new SoftCategoryDB();
            DataTable dt = scDB.GetSortCategories(true);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string strPrefix = "";
                // Depth sets the indent: a category at Depth 2 is shown as two full-width spaces,
                // then "├", then its name, so the flat sorted list reads as a tree.
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                    strPrefix += "　";
                ListItem item = new ListItem(strPrefix + "├" + dt.Rows[i]["CategoryName"].ToString(), dt.Rows[i]["CategoryID"].ToString());
                this.ddlSoftCategories.Items.Add(item);
                // Only in edit mode is the record's category preselected, matched by comparing IDs
                // as strings; in add mode the dropdown's first item stays selected by default.
                if (Request.QueryString["SoftID"] != null && dt.Rows[i]["CategoryID"].ToString() == softInfo.CategoryID.ToString())
                    item.Selected = true;
            }
            // The rows are already copied into list items, so emptying the table does not affect
            // the dropdown.
            dt.Clear();
        }

        /// <summary>
        /// 绑定操作系统
        /// </summary>
        private void BindSoftwareSystem()
        {
            this.cblSystems.Items.Clear();

            SoftDownConfigDetails sdcDetails = softConfigDB.GetSoftDownConfig();

            string strSys = sdcDetails.System;
            // Each comma-separated entry of the configured System list becomes one checkbox whose
            // text and value are the entry exactly as written, surrounding spaces included.
            string[] strSysArr = strSys.Split(',');

            string[] strSoftSysArr;
            // A new record preselects the configured DefaultSystem entries; an existing one
            // preselects the systems stored on it.
            if (Request.QueryString["SoftID"] == null)
            {
                string strSoftSys = sdcDetails.DefaultSystem;
                strSoftSysArr = strSoftSys.Split(',');
            }
            else
            {
                string strSoftSys = softInfo.System;
                strSoftSysArr = strSoftSys.Split(',');
            }

            foreach (string str in strSysArr)
            {
                ListItem item = new ListItem(str, str);
                bool bSelected = false;
                foreach (string strSys1 in strSoftSysArr)
                    if (str.Trim().ToLower() == strSys1.Trim().ToLower())
                        bSelected = true;
                item.Selected = bSelected;

                this.cblSystems.Items.Add(item);
            }
        }

        /// <summary>
        /// 绑定软件级别
        /// </summary>
        private void BindSoftwareLevel()
        {
            this.rblSoftwareLevel.Items.Clear();
            // A new record defaults to level 3; an edited one preselects its stored Rank, and a
            // Rank outside 1 to 5 leaves no option selected.
            int rank = Request.QueryString["SoftID"] != null ? softInfo.Rank : 3;
            for (int i = 1; i < 6; i++)
            {
                // The plain number is the item value, which btnSave_Click parses back into the
                // level.
                ListItem item = new ListItem(i.ToString() + "星", i.ToString());
                if (i == rank)
                    item.Selected = true;
                this.rblSoftwareLevel.Items.Add(item);
            }
        }

        /// <summary>
        /// 绑定授权类型
        /// </summary>
        private void BindLicenceType()
        {
            this.rblLicenceType.Items.Clear();

            SoftDownConfigDetails sdcDetails = softConfigDB.GetSoftDownConfig();

            string strSysLicenceType = sdcDetails.LicenceType;
            string[] arrSysLicenceType = strSysLicenceType.Split(',');

            string[] arrSoftLicenceType;
            if (Request.QueryString["SoftID"] == null)
            {
                // Splitting an empty string yields one empty entry, so in add mode nothing is
                // preselected unless the configured list itself has an empty entry, as "a,b,"
                // does.
                string strSoftLicenceType = "";
                arrSoftLicenceType = strSoftLicenceType.Split(',');
            }
            else
            {
                string strSoftLicenceType = softInfo.LicenceType;
                arrSoftLicenceType = strSoftLicenceType.Split(',');
            }

            foreach (string str in arrSysLicenceType)
            {
                ListItem item = new ListItem(str, str);
                foreach (string str1 in arrSoftLicenceType)
                    if (str1.ToLower() == str.ToLower())
                        item.Selected = true;
                this.rblLicenceType.Items.Add(item);
            }
        }

        /// <summary>
        /// 绑定软件类型
        /// </summary>
        private void BindSoftwareType()
        {
            this.rblSoftwareType.Items.Clear();

            SoftDownConfigDetails sdcDetails = softConfigDB.GetSoftDownConfig();

            string strSysSoftwareType = sdcDetails.SoftwareType;
            string[] arrSysSoftwareType = strSysSoftwareType.Split(',');

            string[] arrSoftSoftwareType;
            // Same add-mode handling as BindLicenceType: the single empty entry matches only an
            // empty configured entry.
            if (Request.QueryString["SoftID"] == null)
            {
                string strSoftSoftwareType = "";
                arrSoftSoftwareType = strSoftSoftwareType.Split(',');
            }
            else
            {
                string strSoftSoftwareType = softInfo.SoftType;
                arrSoftSoftwareType = strSoftSoftwareType.Split(',');
            }

            foreach (string str in arrSysSoftwareType)
            {
                ListItem item = new ListItem(str, str);
                foreach (string str1 in arrSoftSoftwareType)
                    if (str1.ToLower() == str.ToLower())
                        item.Selected = true;
                this.rblSoftwareType.Items.Add(item);
            }
        }

        /// <summary>
        /// 绑定软件语言
        /// </summary>
        private void BindSoftwareLanguage()
        {
            this.cbxSoftwareLanguages.Items.Clear();

            SoftDownConfigDetails sdcDetails = softConfigDB.GetSoftDownConfig();

            string strSysSoftwareLanguage = sdcDetails.SoftwareLanguage;
            string[] arrSysSoftwareLanguage = strSysSoftwareLanguage.Split(',');

            string[] arrSoftSoftwareLanguage;
            // Follows BindLicenceType: no preselection in add mode and case-insensitive, untrimmed
            // matching against the record's Lang list; since this is a checkbox list, every
            // matched language stays checked.
            if (Request.QueryString["SoftID"] == null)
            {
                string strSoftSoftwareLanguage = "";
                arrSoftSoftwareLanguage = strSoftSoftwareLanguage.Split(',');
            }
            else
            {
                string strSoftSoftwareLanguage = softInfo.Lang;
                arrSoftSoftwareLanguage = strSoftSoftwareLanguage.Split(',');
            }

            foreach (string str in arrSysSoftwareLanguage)
            {
                ListItem item = new ListItem(str, str);
                foreach (string str1 in arrSoftSoftwareLanguage)
                    if (str1.ToLower() == str.ToLower())
                        item.Selected = true;
                this.cbxSoftwareLanguages.Items.Add(item);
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
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            SoftCategoryDB scDB = new SoftCategoryDB();
            string strSoftwareName = txtSoftwareName.Text.Trim();
            string strSoftwareVersion = txtSoftwareVersion.Text.Trim();
            // The dropdown value is the category ID; an empty or non-numeric selection makes
            // int.Parse throw.
            int intCategoryID = int.Parse(ddlSoftCategories.SelectedValue);
            // The category's name is looked up here and stored alongside its ID.
            string strSoftwareCategory = scDB.GetSoftCategoryDetails(intCategoryID).CategoryName;
            // With MB chosen the typed number is multiplied by 1024, so "5" becomes 5120;
            // otherwise it is stored as typed. A value such as "2.5" makes int.Parse throw.
            int iSoftSize = rbtMB.Checked ? int.Parse(txtSoftSize.Text.Trim()) * 1024 : int.Parse(txtSoftSize.Text.Trim());
            string strSystems = "";
            foreach (ListItem li in cblSystems.Items)
                if (li.Selected)
                    strSystems += li.Text + ",";
            // Selected texts are joined with a trailing comma, which is then removed: choosing
            // "Win7" and "Linux" gives "Win7,Linux", and choosing none gives an empty string.
            strSystems = strSystems.Length > 0 ? strSystems.Remove(strSystems.Length - 1, 1) : "";
            int iSoftwareLevel = int.Parse(rblSoftwareLevel.SelectedValue);
            // SelectedValue is an empty string when no radio option is chosen, and that empty
            // string is what gets stored.
            string strLicenceType = rblLicenceType.SelectedValue.Trim();
            string strSoftwareType = rblSoftwareType.SelectedValue.Trim();
            string strSoftwareLanguages = "";
            foreach (ListItem li in cbxSoftwareLanguages.Items)
                if (li.Selected)
                    strSoftwareLanguages += li.Text + ",";
            // Same joining as the system list: the trailing comma is removed, and no selected
            // language gives an empty string.
            strSoftwareLanguages = strSoftwareLanguages.Length > 0 ? strSoftwareLanguages.Remove(strSoftwareLanguages.Length - 1, 1) : "";
            bool bIsCommend = cbxCommend.Checked;
            bool bIsTop = cbxTop.Checked;
            string strAuthorWebsite = txtAuthorWebsite.Text;
            string strAuthorEmail = txtAuthorEmail.Text;
            string strRegisterUrl = txtRegisterUrl.Text;
            string strImages = txtImages.Text;
            string strLogo = txtLogo.Text;
            string strSoftwareDesc = txtSoftwareDesc.Text;

            SoftInfoDB sDB = new SoftInfoDB();

            // Edit mode updates the record named by SoftID and stores the current user's name with
            // it.
            if (Request.QueryString["SoftID"] != null)
                sDB.UpdateSoftInfo(Int32.Parse(Request.QueryString["SoftID"]), strSoftwareName, strSoftwareVersion, strSoftwareDesc,
                    strImages, strLogo, strAuthorWebsite, strLicenceType, strSoftwareLanguages, strSoftwareType, iSoftSize, strSystems,
                    iSoftwareLevel, WebUtils.CurrentUser.Name, bIsCommend, bIsTop, intCategoryID, strSoftwareCategory, strRegisterUrl, strAuthorEmail);
            else
            {
                // Add mode gets back the new record's ID, which the link step below needs.
                int iSoftID = sDB.AddSoftInfo(strSoftwareName, strSoftwareVersion, strSoftwareDesc, strImages, strLogo,
                    strAuthorWebsite, strLicenceType, strSoftwareLanguages, strSoftwareType, iSoftSize, strSystems,
                    iSoftwareLevel, DateTime.Now, 0, DateTime.Now, 0, DateTime.Now, 0, DateTime.Now, 0,
                    WebUtils.CurrentUser.Name, true, bIsCommend, 50, 0, bIsTop, 0, intCategoryID,
                    strSoftwareCategory, strRegisterUrl, strAuthorEmail, StatusFlag.Valid);

                SoftLinkDB _slDB = new SoftLinkDB();
                ShoppingCartDB _scDB = new ShoppingCartDB();
                // SoftwareLinks.aspx stores links for sid 0 under the GetTempID value; that value
                // is passed here to UpdateSoftLinks together with the new record's ID.
                _slDB.UpdateSoftLinks(iSoftID, _scDB.GetTempID());
            }

            // The message and the redirect are written into the response as text returned by
            // WebUtils, rather than sent through Response.Redirect as btnBack_Click does.
            Response.Write(WebUtils.ShowMsg("操作成功"));
            Response.Write(WebUtils.Redirect("Software.aspx"));
        }

        private void btnBack_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("Software.aspx");
        }
    }
}
