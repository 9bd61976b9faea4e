/*
 * Ad management page with two modes, chosen by whether the ADID query value is present. Without
 * ADID it lists ads of types 1, 2 and 3 in three grids and hides the editor. With ADID it fills
 * the edit form for that ad, or prepares an empty add form when ADID is "0". Every request first
 * needs "AD" in the admin's Power string; otherwise a message and a redirect script are written
 * and the response ends. Save adds or updates the ad and then sends the browser back to list mode.
 * A delete in the side or custom grid removes the ad by its row key and rebinds only that grid.
 */
using System;
using System.Configuration;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;


namespace MeltaRo.WebUI.Admin
{
    public class AD : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected FreeTextBoxControls.FreeTextBox ftbContent;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.CheckBox cbOpen;
        protected System.Web.UI.WebControls.TextBox txtWidth;
        protected System.Web.UI.WebControls.TextBox txtHigth;
        protected System.Web.UI.WebControls.TextBox txtTop;
        protected System.Web.UI.WebControls.TextBox txtLeft;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.DataGrid dgCustomADList;
        protected System.Web.UI.WebControls.DropDownList ddlAdType;
        protected System.Web.UI.WebControls.DataGrid dgLeftAdList;
        protected System.Web.UI.WebControls.Literal ltrAction;

        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        ADDB adDB = new ADDB();
        public string strChallenge = "";
        public bool uKeyEnabled = false;
        public string strUKeyCode = "";

        private void Page_Load(object sender, System.EventArgs e)
        {
            //读系统配置信息刷新缓存文件
            MeltaRo.Utility.ConfigDB configura = new MeltaRo.Utility.ConfigDB();
            config = configura.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;
            // The parts are joined as they are, so VirtualDir and config.Path must carry their own
            // slashes: "/" + "site/" gives "/site/upload/uploadfiles".
            ftbContent.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
            AdminDB checkAdmin = new AdminDB();
            // This is a plain substring test, so it passes whenever "AD" occurs anywhere in the
            // Power string, not only as a whole entry.
            if (checkAdmin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("AD") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                // Response.End stops the request here, so nothing below runs for an admin without
                // the permission.
                Response.End();
            }

            if (!IsPostBack)
            {
                if (Request.QueryString["ADID"] != null)
                {
                    BindAdInfo();
                }
                else
                {
                    BindStaticADs();
                    BindLeftADs();
                    BindCustomADs();
                }
                // The editor is shown only in edit or add mode; list mode hides it.
                if (Request.QueryString["ADID"] == null)
                {
                    this.ftbContent.Visible = false;
                }
            }

        }

        private void BindAdInfo()
        {
            // An ADID of "0" means add mode; any other value is parsed as an ad id, and a
            // non-numeric value throws from int.Parse.
            if (Request.QueryString["ADID"] != "0")
            {
                ADDetails ad = adDB.GetADDetails(int.Parse(Request.QueryString["ADID"]));
                txtHigth.Text = ad.ADHight.ToString();
                txtName.Text = ad.Name;
                txtWidth.Text = ad.ADWidth.ToString();
                txtTop.Text = ad.ADTop.ToString();
                txtLeft.Text = ad.ADLeft.ToString();
                ftbContent.Text = ad.Content;
                cbOpen.Checked = ad.IsOpen;
                ddlAdType.SelectedValue = ad.AdType.ToString();
                // The type is locked while editing because UpdateAD takes no type argument, so a
                // changed selection could not be saved.
                ddlAdType.Enabled = false;
            }
            else
            {
                ltrAction.Text = "添加";
                txtName.Text = "";
                ftbContent.Text = "";
                cbOpen.Checked = false;
                // In add mode the list is rebuilt with only values 2 and 3, so a new ad can only
                // be one of the types listed in BindLeftADs and BindCustomADs.
                ddlAdType.Items.Clear();
                ListItem item = new ListItem("侧边广告", "2");
                ListItem item2 = new ListItem("自定义广告", "3");
                ddlAdType.Items.Add(item);
                ddlAdType.Items.Add(item2);
            }
        }

        private void BindStaticADs()
        {
            OleDbDataReader adReader = adDB.GetADs(1);
            this.dgList.DataSource = adReader;
            this.dgList.DataBind();
            // DataBind has already read the rows into grid items, so the reader is closed right
            // after binding and before the rows are styled.
            adReader.Close();
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                // Each row gets a hover colour and a colour to restore when the pointer leaves.
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }
        }

        private void BindCustomADs()
        {
            OleDbDataReader adReader = adDB.GetADs(3);
            this.dgCustomADList.DataSource = adReader;
            this.dgCustomADList.DataBind();
            adReader.Close();
            try
            {
                for (int i = 0; i < dgCustomADList.Items.Count; i++)
                {
                    dgCustomADList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                    dgCustomADList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
                }
            }
            catch
            {

            }
        }

        private void BindLeftADs()
        {
            OleDbDataReader adReader = adDB.GetADs(2);
            this.dgLeftAdList.DataSource = adReader;
            this.dgLeftAdList.DataBind();
            adReader.Close();
            try
            {
                for (int i = 0; i < dgLeftAdList.Items.Count; i++)
                {
                    dgLeftAdList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                    dgLeftAdList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
                }
            }
            catch
            {
            }
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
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
            this.dgLeftAdList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgLeftAdList_DeleteCommand);
            this.dgCustomADList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCustomADList_DeleteCommand);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void dgLeftAdList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The clicked row's ItemIndex picks its key from DataKeys, and that key is the ad id
            // passed to DeleteAD; only this grid is rebound afterwards.
            adDB.DeleteAD(int.Parse(this.dgLeftAdList.DataKeys[e.Item.ItemIndex].ToString()));
            this.BindLeftADs();
        }

        private void dgCustomADList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            adDB.DeleteAD(int.Parse(this.dgCustomADList.DataKeys[e.Item.ItemIndex].ToString()));
            this.BindCustomADs();
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                // ADID "0" adds a new ad with zero size and position and the chosen type; any
                // other ADID updates that ad.
                if (Request.QueryString["ADID"] == "0")
                    //添加
                    adDB.AddAD(txtName.Text.Trim(), ftbContent.Text, 0, 0, 0, 0, cbOpen.Checked, int.Parse(ddlAdType.SelectedValue));
                else
                {
                    // Only custom ads (value "3") save width, height, top and left, and other
                    // types get zeros. If Width is "300" but Height is empty, int.Parse throws and
                    // the catch writes the input error message instead.
                    if (ddlAdType.SelectedValue == "3")//自定义广告
                    {
                        adDB.UpdateAD(int.Parse(Request.QueryString["ADID"]), txtName.Text.Trim(), ftbContent.Text, int.Parse(txtWidth.Text.Trim()), int.Parse(txtHigth.Text.Trim()), int.Parse(txtTop.Text.Trim()), int.Parse(txtLeft.Text.Trim()), cbOpen.Checked);
                    }
                    else
                    {
                        adDB.UpdateAD(int.Parse(Request.QueryString["ADID"]), txtName.Text.Trim(), ftbContent.Text, 0, 0, 0, 0, cbOpen.Checked);
                    }
                }
                Response.Write(WebUtils.ShowMsg("操作成功"));
                // On success the script sends the browser back to list mode, which has no ADID.
                Response.Write(WebUtils.Redirect("AD.aspx"));
            }
            catch
            {
                Response.Write(WebUtils.ShowMsg("输入不正确"));
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Leaving out ADID returns the page to list mode and drops any unsaved edits.
            Response.Redirect("Ad.aspx");
        }
    }
}
