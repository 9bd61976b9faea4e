/*
 * Administers the stored payment methods from one page, which acts by its Action query value:
 * Manage shows a grid of records, Add shows an empty form, and Modify fills the form from one
 * record. Page_Load loads config record 1 and checks the admin's Power list before doing anything
 * else, then sets up the form. Choosing an interface reruns InitSupportCoins, which rebuilds the
 * currency checkboxes and toggles the panels. btnSave_Click validates the fields for the chosen
 * interface, packs the account fields and ticked currencies into strings, and writes them through
 * PaymentDB. For interfaces 2 and 11 it also writes a config entry. The grid's delete command
 * removes a row and rebinds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// Code-behind for the payment admin page. Its protected control fields are matched by ID to
    /// the server controls in the markup, and InitializeComponent wires their events.
    /// </summary>
    public class Payment : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.DataGrid dgPayment;
        protected System.Web.UI.WebControls.TextBox txtUserID;
        protected System.Web.UI.WebControls.TextBox txtPrivateKey;
        protected System.Web.UI.WebControls.DropDownList ddlInterface;
        protected System.Web.UI.WebControls.CheckBoxList cblSupportCoins;
        protected System.Web.UI.WebControls.TextBox txtDescription;
        protected System.Web.UI.WebControls.Literal ltrPaymentInfo;
        protected System.Web.UI.WebControls.Panel pnlKeys;
        protected System.Web.UI.WebControls.DropDownList ddlAliPaySetting;
        protected System.Web.UI.WebControls.Panel pnlAliPaySettings;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.TextBox txtEmail;
        protected System.Web.UI.WebControls.Panel pnlPaypal;
        protected System.Web.UI.WebControls.TextBox txtParentID;
        protected System.Web.UI.WebControls.Panel pnlParent;
        protected System.Web.UI.WebControls.HyperLink HyperLink1;

        /// <summary>
        /// Replaced in Page_Load by config record 1. InitAliPaySetting reads AliPayOpen and
        /// AliPayButtonImage from it, so it must be loaded before Add or Modify set up the form.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        /// <summary>
        /// Filled on every request, postbacks included, from WebUtils and the loaded config.
        /// </summary>
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;

        /// <summary>
        /// Runs on every request, in a fixed order. Config is loaded first. The permission check
        /// can then end the response before any form or grid work. Only a first GET that carries an
        /// Action value fills the page; on postbacks the form keeps its view state and the event
        /// handlers take over.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            MeltaRo.Utility.ConfigDB conf = new MeltaRo.Utility.ConfigDB();
            this.config = conf.GetConfigDetails(1);
            this.strChallenge = WebUtils.GetUKeyChallengeString();
            this.uKeyEnabled = config.uKeyEnabled; //开户了UKey 就是支持。
            this.strUKeyCode = config.UKeyCode;

            MeltaRo.Utility.AdminDB admindb = new MeltaRo.Utility.AdminDB();
            // Wrapping both the Power list and the search text in commas matches only a whole
            // entry. Power "Poll,Payment" becomes ",Poll,Payment,", which contains ",Payment,",
            // while an entry such as "PaymentView" would not match.
            if (("," + admindb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power + ",").IndexOf(",Payment,") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                // Response.End stops the request here, so nothing below runs for an admin without
                // the Payment right.
                Response.End();
            }
            // Action comes from the query string. btnSave_Click reads it again on postback,
            // because the posted-back URL keeps the query string.
            if (!IsPostBack && Request.QueryString["Action"] != null)
            {
                switch (Request.QueryString["Action"].Trim())
                {
                    case ("Manage"):
                        lblAction.Text = "支付方法管理";
                        this.BindPayments();
                        break;

                    // Add leaves the currency list empty until InitSupportCoins runs for a chosen
                    // interface.
                    case ("Add"):
                        this.InitAliPaySetting();
                        lblAction.Text = "支付方法添加";
                        break;

                    case ("Modify"):
                        this.InitAliPaySetting();
                        MeltaRo.Utility.PaymentDB paymentdb = new MeltaRo.Utility.PaymentDB();
                        // PaymentID must be present and must parse as an integer, or int.Parse
                        // throws.
                        MeltaRo.Utility.PaymentDetails paymentdetails = paymentdb.GetPaymentDetails(int.Parse(Request.QueryString["PaymentID"].Trim()));
                        lblAction.Text = "支付方法修改";
                        this.txtName.Text = paymentdetails.Name;
                        this.ddlInterface.SelectedValue = paymentdetails.InterfaceID.ToString();
                        // btnSave_Click stores UserID as "first|parent". The first part fills both
                        // txtUserID and txtEmail because interfaces 4 and 5 store the email in
                        // that slot. Index [1] needs the separator to be present: "123|456" gives
                        // 123 and 456.
                        this.txtUserID.Text = paymentdetails.UserID.Split('|')[0].ToString();
                        this.txtPrivateKey.Text = paymentdetails.PrivateKey;
                        this.txtDescription.Text = paymentdetails.Description;
                        this.txtEmail.Text = paymentdetails.UserID.Split('|')[0].ToString();
                        this.txtParentID.Text = paymentdetails.UserID.Split('|')[1].ToString();
                        // SupportCoins is a comma list such as "CNY,USD". The checkbox list is
                        // rebuilt for this interface first, so the ticks below land on items that
                        // exist.
                        string[] CoinValues = paymentdetails.SupportCoins.Split(',');
                        this.InitSupportCoins(paymentdetails.InterfaceID.ToString());
                        // Ticks each item whose value equals a stored code. Stored codes this
                        // interface does not offer find no item and are ignored.
                        foreach (string CoinValue in CoinValues)
                        {
                            foreach (ListItem li in this.cblSupportCoins.Items)
                                if (li.Value == CoinValue) li.Selected = true;
                        }
                        break;

                    // An unknown Action value only shows a warning label; nothing is bound.
                    default:
                        lblAction.Text = "<font color=red>非法操作</font>";
                        break;
                }
            }
        }
        /// <summary>
        /// Preselects the button-image dropdown entry whose value matches the stored
        /// AliPayButtonImage, compared case-insensitively. When AliPayOpen is false, the dropdown
        /// keeps its markup default.
        /// </summary>
        private void InitAliPaySetting()
        {
            if (config.AliPayOpen)
            {
                foreach (ListItem li in this.ddlAliPaySetting.Items)
                    if (li.Value.ToLower() == config.AliPayButtonImage.ToLower()) li.Selected = true;
            }
        }
        /// <summary>
        /// Maps an interface ID string to its display name. IDs not listed here, such as "0" or
        /// "6", return an empty string.
        /// </summary>
        public string GetInterfaceName(string interfaceID)
        {
            string interfaceName = "";
            switch (interfaceID)
            {
                case ("1"):
                    interfaceName = "网下支付";
                    break;
                case ("2"):
                    interfaceName = "支付宝支付";
                    break;
                case ("3"):
                    interfaceName = "网银在线支付";
                    break;
                case ("4"):
                    interfaceName = "Paypal支付";
                    break;
                case ("5"):
                    interfaceName = "贝宝支付";
                    break;
                case ("7"):
                    interfaceName = "快钱支付";
                    break;
                case ("8"):
                    interfaceName = "YeePay易宝支付";
                    break;
                case ("9"):
                    interfaceName = "IPS易捷支付";
                    break;
                case ("10"):
                    interfaceName = "腾讯财付通即时到帐支付";
                    break;
                case ("11"):
                    interfaceName = "支付宝鲜花支付";
                    break;
                case ("12"):
                    interfaceName = "腾讯财付通中介担保支付";
                    break;

            }
            return interfaceName;
        }
        /// <summary>
        /// Fills the grid from a live OleDb reader. DataBind reads the reader to the end, so it is
        /// closed right after. The hover colors are added afterwards because the grid's Items exist
        /// only once it is bound.
        /// </summary>
        private void BindPayments()
        {
            MeltaRo.Utility.PaymentDB paymentdb = new MeltaRo.Utility.PaymentDB();
            System.Data.OleDb.OleDbDataReader paymentdr = paymentdb.GetPayments();
            dgPayment.DataSource = paymentdr;
            dgPayment.DataBind();
            paymentdr.Close();
            //为datagrid添加鼠标事件
            for (int i = 0; i < dgPayment.Items.Count; i++)
            {
                // Client-side hover highlight. onMouseOut sets the fixed color #f3f3f3 rather than
                // the row's earlier color.
                dgPayment.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgPayment.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }
        }
        /// <summary>
        /// Rebuilds the currency checkboxes and shows only the panels the chosen interface needs.
        /// pnlKeys holds the ID and key fields. pnlPaypal is shown for 4 and 5, whose save needs
        /// txtEmail. pnlParent and pnlAliPaySettings are shown for 2 and 11. HyperLink1 gives a
        /// hint or a registration link for 2, 9, 10 and 12. The list is cleared first so switching
        /// interfaces never stacks items; an unlisted ID leaves the list empty and the panels
        /// unchanged.
        /// </summary>
        private void InitSupportCoins(string interfaceID)
        {
            cblSupportCoins.Items.Clear();
            switch (interfaceID)
            {
                // "0" is the unselected state: every panel is hidden, including the checkbox list
                // itself.
                case ("0"):
                    this.cblSupportCoins.Visible = false;
                    this.ltrPaymentInfo.Text = "";
                    this.pnlKeys.Visible = false;
                    this.pnlAliPaySettings.Visible = false;
                    this.pnlPaypal.Visible = false;
                    this.pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    return;
                // Offline payment offers the widest currency list, with eleven codes.
                case ("1"):
                    this.ltrPaymentInfo.Text = "线下支付";
                    this.pnlKeys.Visible = false;
                    this.cblSupportCoins.Visible = true;
                    this.pnlAliPaySettings.Visible = false;
                    this.pnlPaypal.Visible = false;
                    this.pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    AddItemToCoins("HKD", "港币", cblSupportCoins);
                    AddItemToCoins("TWD", "新台币", cblSupportCoins);
                    AddItemToCoins("USD", "美元", cblSupportCoins);
                    AddItemToCoins("EUR", "欧元", cblSupportCoins);
                    AddItemToCoins("GBP", "英磅", cblSupportCoins);
                    AddItemToCoins("CAD", "加拿大元", cblSupportCoins);
                    AddItemToCoins("AUD", "澳元", cblSupportCoins);
                    AddItemToCoins("KRW", "韩元", cblSupportCoins);
                    AddItemToCoins("SGD", "新加波元", cblSupportCoins);
                    AddItemToCoins("JPY", "日元", cblSupportCoins);
                    return;
                case ("2"):
                    // Makes a change of the button-image choice call ShowAlipayButton in the
                    // browser.
                    this.ddlAliPaySetting.Attributes.Add("onchange", "ShowAlipayButton()");
                    this.ltrPaymentInfo.Text = "支付宝支付";
                    this.pnlKeys.Visible = true;
                    this.pnlAliPaySettings.Visible = true;
                    this.cblSupportCoins.Visible = true;
                    this.pnlPaypal.Visible = false;
                    this.pnlParent.Visible = true;
                    HyperLink1.Visible = true;
                    HyperLink1.Text = "<font color=red>支付宝的特约商家才可以使用此支付接口，详情请联系客服</font>";
                    HyperLink1.NavigateUrl = "#";
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    return;
                case ("3"):
                    this.ltrPaymentInfo.Text = "网银支付接口(国内)";
                    this.pnlKeys.Visible = true;
                    this.cblSupportCoins.Visible = true;
                    this.pnlAliPaySettings.Visible = false;
                    this.pnlPaypal.Visible = false;
                    this.pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    AddItemToCoins("USD", "美元", cblSupportCoins);
                    return;
                case ("4"):
                    this.ltrPaymentInfo.Text = "Paypal支付接口";
                    this.pnlKeys.Visible = false;
                    this.cblSupportCoins.Visible = true;
                    this.pnlAliPaySettings.Visible = false;
                    this.pnlPaypal.Visible = true;
                    this.pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    AddItemToCoins("USD", "美元", cblSupportCoins);
                    return;
                case ("5"):
                    this.ltrPaymentInfo.Text = "贝宝支付接口";
                    this.pnlKeys.Visible = false;
                    this.cblSupportCoins.Visible = true;
                    this.pnlAliPaySettings.Visible = false;
                    this.pnlPaypal.Visible = true;
                    this.pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    AddItemToCoins("USD", "美元", cblSupportCoins);
                    return;
                case ("6"):
                    this.ltrPaymentInfo.Text = "网银支付接口(国外)";
                    this.pnlKeys.Visible = true;
                    this.cblSupportCoins.Visible = true;
                    this.pnlAliPaySettings.Visible = false;
                    this.pnlPaypal.Visible = false;
                    this.pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    AddItemToCoins("USD", "美元", cblSupportCoins);
                    return;
                case ("7"):
                    this.ltrPaymentInfo.Text = "快钱支付";
                    this.pnlKeys.Visible = true;
                    this.cblSupportCoins.Visible = true;
                    this.pnlAliPaySettings.Visible = false;
                    this.pnlPaypal.Visible = false;
                    this.pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    return;
                case ("8"):
                    this.ltrPaymentInfo.Text = "YeePay易宝支付";
                    this.pnlKeys.Visible = true;
                    this.cblSupportCoins.Visible = true;
                    this.pnlAliPaySettings.Visible = false;
                    this.pnlPaypal.Visible = false;
                    this.pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    return;
                case ("9"):
                    this.ltrPaymentInfo.Text = "IPS易捷支付";
                    this.pnlKeys.Visible = true;
                    this.cblSupportCoins.Visible = true;
                    this.pnlAliPaySettings.Visible = false;
                    this.pnlPaypal.Visible = false;
                    this.pnlParent.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    HyperLink1.Visible = true;
                    HyperLink1.Text = "<font color=red>[点击这里进行IPS商户注册]</font>";
                    HyperLink1.NavigateUrl = "http://express.ips.com.cn/merchant/register_meltaro.asp";
                    break;
                case ("10"):
                    this.ltrPaymentInfo.Text = "腾讯财付通即时到帐支付";
                    this.pnlKeys.Visible = true;
                    this.cblSupportCoins.Visible = true;
                    this.pnlAliPaySettings.Visible = false;
                    this.pnlPaypal.Visible = false;
                    this.pnlParent.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    HyperLink1.Visible = true;
                    HyperLink1.Text = "<font color=red>[点击这里进行财付通商户注册]</font>";
                    HyperLink1.NavigateUrl = "http://union.tenpay.com/mch/mch_index1.shtml?posid=1202677201";
                    return;
                case ("11"):
                    this.ddlAliPaySetting.Attributes.Add("onchange", "ShowAlipayButton()");
                    this.ltrPaymentInfo.Text = "支付宝鲜花支付";
                    this.pnlKeys.Visible = true;
                    this.pnlAliPaySettings.Visible = true;
                    this.cblSupportCoins.Visible = true;
                    this.pnlPaypal.Visible = false;
                    this.pnlParent.Visible = true;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    return;
                case ("12"):
                    this.ltrPaymentInfo.Text = "腾讯财付通中介担保支付";
                    this.pnlKeys.Visible = true;
                    this.cblSupportCoins.Visible = true;
                    this.pnlAliPaySettings.Visible = false;
                    this.pnlPaypal.Visible = false;
                    this.pnlParent.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    HyperLink1.Visible = true;
                    HyperLink1.Text = "<font color=red>[点击这里进行财付通商户注册]</font>";
                    HyperLink1.NavigateUrl = "http://union.tenpay.com/mch/mch_index1.shtml?posid=1202677201";
                    break;
            }
        }
        /// <summary>
        /// Adds one checkbox whose shown text is the currency name and whose value is the code that
        /// btnSave_Click joins into SupportCoins.
        /// </summary>
        private void AddItemToCoins(string liValue, string liText, CheckBoxList cblCoins)
        {
            ListItem li = new ListItem(liText, liValue);
            cblCoins.Items.Add(li);
        }
        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Load and control event handlers are
        /// attached before the page raises those events.
        /// </summary>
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
            this.dgPayment.DeleteCommand += new DataGridCommandEventHandler(this.dgPayment_DeleteCommand);
            this.ddlInterface.SelectedIndexChanged += new System.EventHandler(this.ddlInterface_SelectedIndexChanged);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Returns to the grid view; Response.Redirect ends this request.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("Payment.aspx?Action=Manage");
        }

        /// <summary>
        /// Validates, then saves. The checks run in order, and the first failure writes a message
        /// and stops. An interface must be chosen and a name given. Interface 2 also needs a user
        /// ID, private key and parent ID, and 4 or 5 need an email. Nothing is saved unless the
        /// query string carries Action.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            if (this.ddlInterface.SelectedValue == "0")
                Response.Write(WebUtils.ShowMsg("请选择支付接口"));
            else if (txtName.Text == "")
                Response.Write(WebUtils.ShowMsg("支付名称必须提供"));
            else
            {
                if (this.ddlInterface.SelectedValue == "2")
                {
                    if (this.txtUserID.Text == "")
                    {
                        Response.Write(WebUtils.ShowMsg("用户ID必须提供")); return;
                    }
                    if (this.txtPrivateKey.Text == "")
                    {
                        Response.Write(WebUtils.ShowMsg("私钥必须提供")); return;
                    }
                    if (this.txtParentID.Text == "")
                    {
                        Response.Write(WebUtils.ShowMsg("ParentID必须提供")); return;
                    }
                }
                if (this.ddlInterface.SelectedValue == "4" || this.ddlInterface.SelectedValue == "5")
                    if (this.txtEmail.Text == "")
                    {
                        Response.Write(WebUtils.ShowMsg("Email帐号必须提供")); return;
                    }
                if (Request.QueryString["Action"] != null)
                {
                    MeltaRo.Utility.PaymentDB paymentdb = new MeltaRo.Utility.PaymentDB();
                    int flag = 0;
                    string SupportCoins = "";
                    // Joins the ticked codes with commas, then drops the trailing comma. Ticking
                    // CNY and USD gives "CNY,USD," and then "CNY,USD". With nothing ticked the
                    // string stays empty, and the length check keeps it from reaching Remove(-1,
                    // 1).
                    foreach (ListItem li in cblSupportCoins.Items)
                        if (li.Selected) SupportCoins += li.Value + ",";
                    if (SupportCoins.Length > 0) SupportCoins = SupportCoins.Remove(SupportCoins.Length - 1, 1);
                    switch (Request.QueryString["Action"].Trim())
                    {
                        // The account field is stored as "id|parent", using txtEmail instead of
                        // txtUserID for interfaces 4 and 5. Page_Load splits this format back
                        // apart on Modify. The trailing argument 1 is passed only when adding.
                        case "Add":
                            if (this.ddlInterface.SelectedItem.Value != "4" && this.ddlInterface.SelectedItem.Value != "5")
                                flag = paymentdb.AddPayment(
                                this.txtName.Text.Trim(),
                                int.Parse(ddlInterface.SelectedValue.Trim()),
                                txtUserID.Text.Trim() + "|" + this.txtParentID.Text.Trim(),
                                txtPrivateKey.Text.Trim(),
                                SupportCoins,
                                txtDescription.Text.Trim(),
                                1);
                            else
                                flag = paymentdb.AddPayment(
                                this.txtName.Text.Trim(),
                                int.Parse(ddlInterface.SelectedValue.Trim()),
                                txtEmail.Text.Trim() + "|" + this.txtParentID.Text.Trim(),
                                txtPrivateKey.Text.Trim(),
                                SupportCoins,
                                txtDescription.Text.Trim(),
                                1);
                            break;
                        // Updates the record named by PaymentID in the query string, packing the
                        // fields the same way as Add.
                        case "Modify":
                            if (this.ddlInterface.SelectedItem.Value != "4" && this.ddlInterface.SelectedItem.Value != "5")
                                flag = paymentdb.UpdatePayment(
                                int.Parse(Request.QueryString["PaymentID"].Trim()),
                                this.txtName.Text.Trim(),
                                int.Parse(ddlInterface.SelectedValue.Trim()),
                                txtUserID.Text.Trim() + "|" + this.txtParentID.Text.Trim(),
                                txtPrivateKey.Text.Trim(),
                                SupportCoins,
                                txtDescription.Text.Trim());
                            else
                                flag = paymentdb.UpdatePayment(
                                int.Parse(Request.QueryString["PaymentID"].Trim()),
                                this.txtName.Text.Trim(),
                                int.Parse(ddlInterface.SelectedValue.Trim()),
                                txtEmail.Text.Trim() + "|" + this.txtParentID.Text.Trim(),
                                txtPrivateKey.Text.Trim(),
                                SupportCoins,
                                txtDescription.Text.Trim());
                            break;
                    }
                    // Any dropdown value other than "0" counts as enabled. The stored config
                    // string is "flag|image", with "|Flower" appended for interface 11, for
                    // example "1|img|Flower".
                    string aliPay = this.ddlAliPaySetting.SelectedValue == "0" ? "0" : "1";
                    string aliPayButtonImage = this.ddlAliPaySetting.SelectedValue;
                    MeltaRo.Utility.ConfigDB conf = new MeltaRo.Utility.ConfigDB();
                    // Only interfaces 2 and 11 write this config entry. It is written whether or
                    // not the payment save above returned a positive flag.
                    if (this.ddlInterface.SelectedItem.Value == "11")
                        conf.UpdateAliPayConfig(aliPay + "|" + aliPayButtonImage + "|Flower");
                    else if (this.ddlInterface.SelectedItem.Value == "2")
                        conf.UpdateAliPayConfig(aliPay + "|" + aliPayButtonImage);

                    // A positive flag from PaymentDB means the record was saved. Otherwise the raw
                    // flag is written to the response, for example "0" when Action was neither Add
                    // nor Modify.
                    if (flag > 0)
                    {
                        Response.Write(WebUtils.ShowMsg("成功保存支付方法"));
                        Response.Write(WebUtils.Redirect("Payment.aspx?Action=Manage"));
                    }
                    else
                        Response.Write(flag.ToString());
                }
            }
        }

        /// <summary>
        /// Rebuilds the form for the newly chosen interface. The second switch then reapplies the
        /// info text and pnlKeys, and those later assignments override what InitSupportCoins set;
        /// for "3" the label ends with a different text than InitSupportCoins wrote. Values this
        /// switch does not list, such as "6", keep InitSupportCoins's settings.
        /// </summary>
        private void ddlInterface_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.InitSupportCoins(this.ddlInterface.SelectedValue);
            switch (this.ddlInterface.SelectedValue)
            {
                case ("0"):
                    this.ltrPaymentInfo.Text = "";
                    this.pnlKeys.Visible = false;
                    break;

                case ("1"):
                    this.ltrPaymentInfo.Text = "线下支付";
                    this.pnlKeys.Visible = false;
                    break;

                case ("2"):
                    this.ltrPaymentInfo.Text = "支付宝支付";
                    this.pnlKeys.Visible = true;
                    break;
                case ("3"):
                    this.ltrPaymentInfo.Text = "网银支付接口";
                    this.pnlKeys.Visible = true;
                    break;
                case ("4"):
                    this.ltrPaymentInfo.Text = "Paypal接口";
                    this.pnlKeys.Visible = false;
                    this.pnlPaypal.Visible = true;
                    break;
                case ("5"):
                    this.ltrPaymentInfo.Text = "贝宝接口";
                    this.pnlKeys.Visible = false;
                    this.pnlPaypal.Visible = true;
                    break;
                case ("7"):
                    this.ltrPaymentInfo.Text = "快钱支付";
                    this.pnlKeys.Visible = true;
                    break;
                case ("8"):
                    this.ltrPaymentInfo.Text = "YeePay易宝支付";
                    this.pnlKeys.Visible = true;
                    break;
                case ("9"):
                    this.ltrPaymentInfo.Text = "IPS易捷支付";
                    this.pnlKeys.Visible = true;
                    // Hides the parent panel again, which InitSupportCoins already hid for this
                    // interface.
                    this.pnlParent.Visible = false;
                    break;
                case ("10"):
                    this.ltrPaymentInfo.Text = "腾讯财付通即时到帐支付";
                    this.pnlKeys.Visible = true;
                    break;
                case ("11"):
                    this.ltrPaymentInfo.Text = "支付宝鲜花支付";
                    this.pnlKeys.Visible = true;
                    break;
                case ("12"):
                    this.ltrPaymentInfo.Text = "腾讯财付通中介担保支付";
                    this.pnlKeys.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Looks up the clicked row's key in DataKeys at the row's item index and deletes that
        /// record. It then rebinds so the grid shows the remaining rows.
        /// </summary>
        private void dgPayment_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            MeltaRo.Utility.PaymentDB paymentdb = new MeltaRo.Utility.PaymentDB();
            paymentdb.DeletePayment(int.Parse(dgPayment.DataKeys[e.Item.ItemIndex].ToString()));
            this.BindPayments();
        }


    }

}
