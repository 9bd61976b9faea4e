using System;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.OleDb;

using MeltaRo.Utility;
using FreeTextBoxControls;
using LorriRen.Message;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// SystemConfig 的摘要说明。
	/// </summary>
    public class SystemConfig : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.TextBox txtSiteName;
        protected System.Web.UI.WebControls.TextBox txtSiteUrl;
        protected System.Web.UI.WebControls.TextBox txtLinkman;
        protected System.Web.UI.WebControls.TextBox txtMobile;
        protected System.Web.UI.WebControls.TextBox txtPhone;
        protected System.Web.UI.WebControls.TextBox txtCompanyName;
        protected System.Web.UI.WebControls.TextBox txtEmail;
        protected System.Web.UI.WebControls.TextBox txtAddress;
        protected System.Web.UI.WebControls.TextBox txtPostalcode;
        protected System.Web.UI.WebControls.DropDownList ddlLanguages;
        protected System.Web.UI.WebControls.DropDownList ddlScores;
        protected System.Web.UI.WebControls.DropDownList ddlUseCache;
        protected System.Web.UI.WebControls.DropDownList ddlTemplates;
        protected System.Web.UI.WebControls.TextBox txtCacheTime;
        protected System.Web.UI.WebControls.TextBox txtSmtpServer;
        protected System.Web.UI.WebControls.TextBox txtSmtpAccount;
        protected System.Web.UI.WebControls.TextBox txtSmtpMailbox;
        protected System.Web.UI.WebControls.TextBox txtSmtpPassword;
        protected System.Web.UI.WebControls.TextBox txtSmtpPort;
        protected System.Web.UI.WebControls.DropDownList ddlSmtpValidation;
        protected System.Web.UI.WebControls.TextBox txtLogo;
        protected System.Web.UI.WebControls.DropDownList ddlShopStop;
        protected System.Web.UI.WebControls.TextBox txtShopStopWords;
        protected System.Web.UI.WebControls.TextBox txtProductPageSize;
        protected System.Web.UI.WebControls.DropDownList ddlLinkAllowApply;
        protected System.Web.UI.WebControls.TextBox txtLinkLogoHeight;
        protected System.Web.UI.WebControls.TextBox txtLinkLogoWidth;
        protected System.Web.UI.WebControls.TextBox txtCommendProductSizeInIndex;
        protected System.Web.UI.WebControls.TextBox txtHotProductSizeInIndex;
        protected System.Web.UI.WebControls.TextBox txtNewProductSizeInIndex;
        protected System.Web.UI.WebControls.TextBox txtDiscountProductSizeInIndex;
        protected System.Web.UI.WebControls.TextBox txtDateFormat;
        protected System.Web.UI.WebControls.TextBox txtSiteTitle;
        protected System.Web.UI.WebControls.TextBox txtHeadAd;
        protected System.Web.UI.WebControls.TextBox txtMetaDesc;
        protected System.Web.UI.WebControls.TextBox txtMetaKeywords;
        protected System.Web.UI.WebControls.TextBox txtMarkUnit;
        protected System.Web.UI.WebControls.TextBox txtBulletinSizeInIndex;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected FreeTextBoxControls.FreeTextBox ftbLogo;
        protected FreeTextBoxControls.FreeTextBox ftbAD;
        protected System.Web.UI.WebControls.RadioButton rb1;
        protected System.Web.UI.WebControls.RadioButton rb2;
        protected System.Web.UI.WebControls.RadioButton rb3;
        protected System.Web.UI.WebControls.CheckBox cbxSendBugs;
        protected System.Web.UI.WebControls.DropDownList ddlReviewPass;
        protected FreeTextBoxControls.FreeTextBox ftbCopyright;
        protected System.Web.UI.WebControls.DropDownList ddlCode;
        protected System.Web.UI.WebControls.DropDownList Dropdownlist1;
        protected System.Web.UI.WebControls.RadioButton RadioButton1;
        protected System.Web.UI.WebControls.RadioButton RadioButton2;
        protected System.Web.UI.WebControls.DropDownList ddlhtml;
        protected System.Web.UI.WebControls.TextBox txtsafecode;
        protected System.Web.UI.WebControls.LinkButton lkb_code;
        protected System.Web.UI.WebControls.TextBox txtMessageUser;
        protected System.Web.UI.WebControls.TextBox txtMessagePW;
        protected System.Web.UI.WebControls.TextBox txtMobileNum;
        protected System.Web.UI.WebControls.CheckBox cbxUKeyEnabled;
        protected System.Web.UI.HtmlControls.HtmlInputFile File1;
        protected System.Web.UI.WebControls.TextBox txtWatermarkWord;
        protected System.Web.UI.HtmlControls.HtmlInputFile File2;
        protected System.Web.UI.WebControls.DropDownList ddlMemberShowPrice;
        
        /// <summary>
        /// Set only inside the first-load branch; on postbacks these keep their defaults of null
        /// and false.
        /// </summary>
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;
        private LorriRen.Message.Message messageServer=new LorriRen.Message.Message();
        private ConfigDB configDB=new ConfigDB();
        public ConfigDetails config=new ConfigDetails();
        /// <summary>
        /// Stays "0" unless the message-count lookup on first load succeeds.
        /// </summary>
        public string messageNum="0";
        private void Page_Load(object sender, System.EventArgs e)
        {
            //检查权限
            AdminDB a = new AdminDB();
            // Access is granted when "SystemConfig" appears anywhere in the power string.
            // Otherwise the page writes a message and a redirect script to Main.aspx, and
            // Response.End stops all further processing.
            if(a.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("SystemConfig")<0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
            // Wires the dropdowns to client-side script functions named ShopStop and CacheTime.
            ddlShopStop.Attributes.Add("onchange", "ShopStop()");
            ddlUseCache.Attributes.Add("onchange", "CacheTime()");
            // Loaded on every request because btnSave_Click later builds the upload folder from
            // config.Path.
            config=configDB.GetSystemConfig();

            ftbCopyright.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";   
            // Each editor's image gallery is VirtualDir + config.Path + "upload/uploadfiles". The
            // toolbar and gallery are reapplied on postbacks too.
            ftbCopyright.ImageGalleryPath =ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";

            ftbAD.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";   
            ftbAD.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";

            ftbLogo.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";   
            ftbLogo.ImageGalleryPath =ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";

            if (!IsPostBack)
            {
                TemplateDB td=new TemplateDB();
                ddlTemplates.Items.Clear();
                // The reader is bound directly and closed right after DataBind, so the connection
                // it holds is released before the rest of the form is filled.
                OleDbDataReader dr=td.GetTemplates();
                ddlTemplates.DataSource = dr;
                ddlTemplates.DataTextField = "Name";
                ddlTemplates.DataValueField = "Folder";
                ddlTemplates.DataBind();
                dr.Close();
                strChallenge = WebUtils.GetUKeyChallengeString();
                uKeyEnabled = config.uKeyEnabled;
                strUKeyCode = config.UKeyCode;

                txtSiteName.Text = config.SiteName;
                txtSiteUrl.Text = config.SiteUrl;
                txtCompanyName.Text = config.CompanyName;
                txtLinkman.Text = config.Linkman;
                txtPhone.Text = config.Phone;
                txtMobile.Text = config.Mobile;
                txtEmail.Text = config.Email;
                txtPostalcode.Text = config.Postalcode;
                txtAddress.Text = config.Address;
                ftbCopyright.Text = config.Copyright;
                ddlShopStop.SelectedValue = config.ShopStop ? "1" : "0";
                txtShopStopWords.Text = config.ShopStopWords;
                ddlScores.SelectedValue = config.MarkUnit.ToString();
                ddlLanguages.SelectedValue = config.Language.Trim();
                try
                {
                    // After binding, setting a SelectedValue that is not in the list throws. A
                    // stored folder with no matching template therefore leaves the first template
                    // selected.
                    ddlTemplates.SelectedValue = config.TemplateFolder.ToString();
                }
                catch{};
                ddlUseCache.SelectedValue = config.UseCache ? "1" : "0";
                txtCacheTime.Text = config.CacheTime.ToString();
                txtProductPageSize.Text = config.ProductPageSize.ToString();
                ddlLinkAllowApply.SelectedValue = config.LinkAllowApply ? "1" : "0";
                txtLinkLogoHeight.Text = config.LinkLogoHeight.ToString();
                txtLinkLogoWidth.Text = config.LinkLogoWidth.ToString();
                txtSmtpServer.Text = config.SmtpServer;
                txtSmtpAccount.Text = config.SmtpAccount;
                txtSmtpMailbox.Text = config.SmtpMailbox;
                txtSmtpPassword.Text = config.SmtpPassword;
                txtSmtpPort.Text = config.SmtpPort;
                ddlSmtpValidation.SelectedValue = config.SmtpValidate ? "1" : "0";

                txtSiteTitle.Text = config.SiteTitle;
                ftbLogo.Text = config.SiteLogo;
                ftbAD.Text = config.DefaultHeadAD;
                txtMetaDesc.Text = config.MetaDescription;
                txtMetaKeywords.Text = config.MetaKeywords;
                txtBulletinSizeInIndex.Text = config.BulletinSizeInIndex.ToString();

                txtCommendProductSizeInIndex.Text = config.CommendProductSizeInIndex.ToString();
                txtHotProductSizeInIndex.Text = config.HotProductSizeInIndex.ToString();
                txtNewProductSizeInIndex.Text = config.NewProductSizeInIndex.ToString();
                txtDiscountProductSizeInIndex.Text = config.DiscountProductSizeInIndex.ToString();
                // StorageAlert is expected to be 1, 2 or 3. Any other value leaves all three radio
                // buttons unchecked.
                rb1.Checked=(config.StorageAlert==1)?true:false;
                rb2.Checked=(config.StorageAlert==2)?true:false;
                rb3.Checked=(config.StorageAlert==3)?true:false;
                ddlhtml.SelectedValue=config.html;
                txtsafecode.Text=config.SCode;
                cbxUKeyEnabled.Checked = config.uKeyEnabled;

                txtWatermarkWord.Text = config.WatermarkText;
                ddlMemberShowPrice.SelectedValue = config.MemberShowPrice ? "1" : "0";
                try
                {
                    #region 添加短信支持
                    // PhoneMessage is split as user|password|mobile. Fields are assigned in order
                    // until an index is missing. For example, "u|p" fills user and password, then
                    // throws at index 2. The catch swallows it, so the mobile box and the message
                    // count are never set and messageNum stays "0".
                    txtMessageUser.Text = config.PhoneMessage.Split('|')[0].ToString();
                    txtMessagePW.Text = config.PhoneMessage.Split('|')[1].ToString();
                    txtMobileNum.Text = config.PhoneMessage.Split('|')[2].ToString();

                    // The message count is fetched only when all three parts exist, since it runs
                    // after the index-2 read.
                    this.messageNum=this.messageServer.GetMessageCount(config.PhoneMessage.Split('|')[0].ToString(),config.PhoneMessage.Split('|')[1].ToString()).ToString();

                    #endregion
                }
                catch
                {
                }
               
                try
                {
                    // Settings field 0 drives the review-pass dropdown. A missing or unlisted
                    // value falls back to the first item.
                    ddlReviewPass.SelectedValue =config.Settings.Split('|')[0].ToString();

                }
                catch
                {
                    ddlReviewPass.SelectedIndex = 0;

                }
               
                try
                {
                    // Settings field 3 selects ddlCode; if it is missing or unlisted, the dropdown
                    // is left as is.
                    ddlCode.SelectedValue = config.Settings.Split('|')[3].ToString();
                }
                catch{}
                try
                {
                    // Settings field 4 is empty when the option is off. When it is "0" or "1", the
                    // option is on and the value picks RadioButton1 or RadioButton2. If the field
                    // is absent, the catch leaves Dropdownlist1 unchanged.
                    if (config.Settings.Split('|')[4].ToString() != "")
                    {
                        Dropdownlist1.SelectedValue = "1";
                        RadioButton1.Visible = true;
                        RadioButton2.Visible = true;
                        if (config.Settings.Split('|')[4].ToString() == "0") RadioButton1.Checked = true;
                        if (config.Settings.Split('|')[4].ToString() == "1") RadioButton2.Checked = true;
                    }
                    else
                    {
                        Dropdownlist1.SelectedValue = "0";
                    }
                }
                catch { }
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // InitializeComponent must run before base.OnInit so the Load and click handlers are
            // attached in time.
            base.OnInit(e);
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.Dropdownlist1.SelectedIndexChanged += new System.EventHandler(this.Dropdownlist1_SelectedIndexChanged);
            this.lkb_code.Click+=new System.EventHandler(this.lkb_code_Click);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("main.aspx");
        }


        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // Only these boxes are required. txtCacheTime is not in this list, but the parse step
            // below still rejects it when it is empty.
            if (txtSiteName.Text=="" ||
                 txtProductPageSize.Text=="" ||
                 txtLinkLogoHeight.Text=="" ||
                 txtLinkLogoWidth.Text=="" ||
                 txtBulletinSizeInIndex.Text=="" ||
                 txtCommendProductSizeInIndex.Text=="" ||
                 txtHotProductSizeInIndex.Text=="" ||
                 txtNewProductSizeInIndex.Text=="" ||
                 txtDiscountProductSizeInIndex.Text=="")
            {
                Response.Write(WebUtils.ShowMsg("带*项必须填写"));
            }
            else
            {
                try
                {
                    // These parses only validate the input; their results are discarded. Each
                    // value is parsed again when passed to UpdateConfig. A single bad number
                    // returns before anything is saved.
                    int.Parse(txtCacheTime.Text.Trim()); int.Parse(txtLinkLogoWidth.Text.Trim()); int.Parse(txtLinkLogoHeight.Text.Trim()); int.Parse(txtProductPageSize.Text.Trim()); int.Parse(txtBulletinSizeInIndex.Text.Trim());
                    int.Parse(txtNewProductSizeInIndex.Text.Trim()); int.Parse(txtHotProductSizeInIndex.Text.Trim()); int.Parse(txtCommendProductSizeInIndex.Text.Trim()); int.Parse(txtDiscountProductSizeInIndex.Text.Trim());
                }
                catch
                {
                    Response.Write(WebUtils.ShowMsg("数字项填写不正确"));
                    return;
                }
                configDB.UpdateSettings();
                // The stored Settings of record 1 is split so that fields this form does not edit
                // can be refreshed or kept. Fields 1 and 2 are reloaded from GetCopyRight and
                // GetLicense, and keep their old values if those calls throw.
                string appSettings =configDB.GetConfigDetails(1).Settings;
                string[] appSettingItem = appSettings.Split('|');
                string temp = "";
                // Field 0 and field 4 are written without a try, unlike fields 1 to 3.
                appSettingItem[0] = ddlReviewPass.SelectedItem.Value;
                try
                {
                    appSettingItem[1] = configDB.GetCopyRight();
                }
                catch { }
                try
                {
                    appSettingItem[2] = configDB.GetLicense();
                }
                catch { }
                try
                {
                    appSettingItem[3] = ddlCode.SelectedItem.Value;
                }
                catch { }
                // Mode flag: "0" for RadioButton1, "1" for anything else, and empty when
                // Dropdownlist1 is "0". A value other than "0" or "1" leaves the stored field
                // unchanged.
                if (Dropdownlist1.SelectedValue == "1")
                {
                    if (RadioButton1.Checked) appSettingItem[4] = "0";
                    else appSettingItem[4] = "1";
                }
                if (Dropdownlist1.SelectedValue == "0")
                {
                    appSettingItem[4] = "";
                }

                // Only the first five fields are rebuilt, so any sixth or later stored field is
                // dropped from the saved string.
                temp = appSettingItem[0] + "|" + appSettingItem[1] + "|" + appSettingItem[2] + "|" + appSettingItem[3] + "|" + appSettingItem[4];
                string messageSettings = txtMessageUser.Text.Trim() + "|" + txtMessagePW.Text.Trim() + "|" + txtMobileNum.Text.Trim();
                bool uKeyEnabled=cbxUKeyEnabled.Checked;
                // Record 1 is saved in a single call. The empty strings and the 0 are passed as
                // fixed values for parameters this form does not edit. The storage alert maps rb1
                // to 1, rb2 to 2 and anything else to 3.
                int ret=configDB.UpdateConfig(1,txtSiteName.Text.Trim(),txtSiteUrl.Text.Trim(),txtCompanyName.Text.Trim(),txtLinkman.Text.Trim(),txtPhone.Text.Trim(),txtMobile.Text.Trim(),txtEmail.Text.Trim(),txtPostalcode.Text.Trim(),txtAddress.Text.Trim(),ftbLogo.Text.Trim(),txtSiteTitle.Text.Trim(),txtMetaDesc.Text.Trim(),txtMetaKeywords.Text.Trim(),ftbCopyright.Text.Trim(),txtSmtpServer.Text.Trim(),txtSmtpAccount.Text.Trim(),txtSmtpPassword.Text.Trim(),txtSmtpMailbox.Text.Trim(),txtSmtpPort.Text.Trim(),(ddlSmtpValidation.SelectedValue=="1")?true:false,"","",int.Parse(ddlScores.SelectedValue),(ddlShopStop.SelectedValue=="1")?true:false,txtShopStopWords.Text.Trim(),(ddlUseCache.SelectedValue=="1")?true:false,int.Parse(txtCacheTime.Text.Trim()),(ddlLinkAllowApply.SelectedValue=="1")?true:false,int.Parse(txtLinkLogoWidth.Text.Trim()),int.Parse(txtLinkLogoHeight.Text.Trim()),"",0,int.Parse(txtProductPageSize.Text.Trim()),int.Parse(txtBulletinSizeInIndex.Text.Trim()),int.Parse(txtNewProductSizeInIndex.Text.Trim()),int.Parse(txtHotProductSizeInIndex.Text.Trim()),int.Parse(txtCommendProductSizeInIndex.Text.Trim()),int.Parse(txtDiscountProductSizeInIndex.Text.Trim()),ddlLanguages.SelectedValue,ddlTemplates.SelectedValue,ftbAD.Text,(rb1.Checked)?1:(rb2.Checked)?2:3,temp,ddlhtml.SelectedValue,txtsafecode.Text.Trim(), messageSettings, uKeyEnabled,txtWatermarkWord.Text.Trim(),(ddlMemberShowPrice.SelectedItem.Value=="1")?true:false);

                 
                HttpPostedFile postedFile=File1.PostedFile; 
                HttpPostedFile postedFile2 = File2.PostedFile; 
              
                // Uploads are handled after UpdateConfig. A non-GIF file returns early with the
                // settings already saved, which skips cart clearing, cache flushing and the
                // success redirect.
                if (postedFile.ContentLength > 0)
                { 
                    string extension=System.IO.Path.GetExtension(postedFile.FileName);
                    if(extension.ToLower()==".gif")
                    {
                        string FileName = "waterImage_b.gif"; 
                        // The large watermark always goes to the fixed name waterImage_b.gif,
                        // replacing any earlier file. The folder is built from the config.Path
                        // loaded at the start of this request.
                        File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+FileName); 
                    }
                    else
                    {
                        Response.Write(WebUtils.ShowMsg("请上传.gif图片"));
                        return ;  
                    }
                }
                if (postedFile2.ContentLength > 0)
                {
                    string extension2 = System.IO.Path.GetExtension(postedFile2.FileName);
                    if(extension2.ToLower()==".gif")
                    {
                        string FileName2 = "waterImage_s.gif";
                        // The small watermark goes to waterImage_s.gif in the same folder, with
                        // the same replace and early-return rules.
                        File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/") + FileName2); 
                    }
                    else
                    {
                        Response.Write(WebUtils.ShowMsg("请上传.gif图片"));
                        return;    
                    }

                }

                // Storage alert 2 clears the shopping cart items. Alert 3 clears them and also
                // deletes favorites. Alert 1 clears nothing.
                if (rb2.Checked)
                {
                    MeltaRo.Utility.ShoppingCartDB shoppingCartDB = new MeltaRo.Utility.ShoppingCartDB();
                    shoppingCartDB.RemoveItem();
                }
                if (rb3.Checked)
                {
                    MeltaRo.Utility.ShoppingCartDB shoppingCartDB = new MeltaRo.Utility.ShoppingCartDB();
                    shoppingCartDB.RemoveItem();
                    MeltaRo.Utility.FavoriteDB favoriteDB = new MeltaRo.Utility.FavoriteDB();
                    favoriteDB.DeleteFavorite();
                }
              
                // The cache is flushed after all saves so that pages rebuild from the new
                // configuration.
                RemoveAllCaches();


                Response.Write(WebUtils.ShowMsg("修改成功"));
                Response.Write(WebUtils.Redirect("SystemConfig.aspx"));
            }
        }
        private void RemoveAllCaches()
        {
            // Entries are removed while the cache is being enumerated. Each removal is wrapped so
            // that a failure for one key does not stop the loop.
            System.Collections.IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
            while (CacheEnum.MoveNext())
            {
                try
                {
                    if (IncludeInList(CacheEnum.Key.ToString()))
                        Cache.Remove(CacheEnum.Key.ToString());
                }
                catch { }
            }
            try
            {
                // Writes the current time into allpages.txt under the CachePath app setting.
                // BinaryWriter.Write(string) stores a length prefix before the text. Any failure
                // here is ignored.
                string filePath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                System.IO.FileStream objFile = new System.IO.FileStream(filePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                System.IO.BinaryWriter objWriter = new System.IO.BinaryWriter(objFile);
                objWriter.Write(DateTime.Now.ToString());
                objWriter.Close();
                objFile.Close();
            }
            catch { }
        }
        private bool IncludeInList(string text)
        {
            // Compares only the first 7 or 6 characters, ignoring case. "System.Web.Foo" and
            // "isapiworkerX" are kept, while "ProductList" returns true and is removed. A key
            // shorter than the prefix, such as "Sys", does not match and is removed.
            if (string.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0)
                return false;
            if (string.Compare(text, 0, "System", 0, 6, true) == 0)
                return false;
            return true;
        }

        private void Dropdownlist1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Shows the two radio buttons only when the option is set to "1", matching how field 4
            // of Settings is written on save.
            if (Dropdownlist1.SelectedValue == "0")
            {
                RadioButton1.Visible = false;
                RadioButton2.Visible = false;
            }
            if (Dropdownlist1.SelectedValue == "1")
            {
                RadioButton1.Visible = true;
                RadioButton2.Visible = true;
            }
        }

        /// <summary>
        /// 生成12为随机数，并加密保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lkb_code_Click(object sender, System.EventArgs e)
        {
            // Only the encrypted form of the random 12-character code is stored and shown in
            // txtsafecode; the plain value is not kept. The code is saved immediately, independent
            // of btnSave.
            string plain_code = WebUtils.Rndnum(12);
            string the_code = WebUtils.EncryptionString(plain_code, 32);
            configDB.UpdateSafeCode(the_code);
            txtsafecode.Text = the_code;
        }
	}
}
