/*
 * Admin page for listing, adding and editing currencies, with its mode chosen by the Action query
 * value ("Manage", "Add" or "Modify"; "Modify" also reads CID). Every request first loads the
 * system config and copies the UKey values into public fields for the markup, then stops unless
 * the admin's Power string contains "Currency". On the first request it either binds the grid or
 * fills the form from the stored currency. Save validates the text boxes, calls AddCurrency or
 * UpdateCurrency, and on success marks the saved ID as default if the box is ticked. Grid deletes
 * refuse the default currency or the last remaining one.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using MeltaRo.Utility;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Currency 的摘要说明。
	/// </summary>
	public class Currency : System.Web.UI.Page
	{
		#region 声明成员变量
		/// <summary>
		/// One data-access object is shared by the load, bind, save and delete handlers of a single
		/// request.
		/// </summary>
		CurrencyDB currencyDB=new CurrencyDB();
		/// <summary>
		/// Public so the markup can read it; Page_Load replaces this empty instance with the stored
		/// system config.
		/// </summary>
		public ConfigDetails config=new ConfigDetails();
		#endregion
        #region 声明成员控件
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.TextBox txtCode;
        protected System.Web.UI.WebControls.TextBox txtSign;
        protected System.Web.UI.WebControls.CheckBox cbxDefault;
        protected System.Web.UI.WebControls.DataGrid dgCurrency;
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.TextBox txtRate;
        protected System.Web.UI.WebControls.DropDownList ddlName;
        #endregion

        /// <summary>
        /// Filled on every load from WebUtils.GetUKeyChallengeString and read by the markup.
        /// </summary>
        public string strChallenge = "";

        /// <summary>
        /// Both are copied from config on every load, so they stay at these defaults only until
        /// Page_Load runs.
        /// </summary>
        public bool uKeyEnabled = false;
        public string strUKeyCode = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB=new ConfigDB();
			config=configDB.GetSystemConfig();

            strChallenge = WebUtils.GetUKeyChallengeString();

            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;
		
			//判断他是否有对该页面的权限
			AdminDB adminDB=new AdminDB();
			// A plain substring test: any Power string that contains "Currency" anywhere passes.
			// Response.End ends the request, so neither the rest of Page_Load nor any postback
			// handler runs for a refused admin.
			if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Currency")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			
			// Form and grid are filled only on the first request; postbacks keep what the user
			// typed through view state.
			if(!IsPostBack)
			{
				if(Request.QueryString["Action"]!=null)
				{
					// If Action is missing, lblAction keeps its markup text. If Action has an
					// unknown value, the default case shows an error label and fills nothing.
					switch(Request.QueryString["Action"].Trim())
					{
						case "Manage":
							lblAction.Text="货币管理";
              BindCurrencies();
							break;
						case "Add" :
							lblAction.Text="货币添加";
							break;
            case "Modify" :
              lblAction.Text = "货币修改";
              // CID must be an integer or int.Parse throws. The dropdown is set by the stored
              // code, so it needs an item whose value equals that code.
              CurrencyDetails currency = currencyDB.GetCurrencyDetails(int.Parse(Request.QueryString["CID"].Trim()));
              ddlName.SelectedValue = currency.Code;
              txtCode.Text=currency.Code;
              txtSign.Text=currency.Sign;
              txtRate.Text=currency.Rate.ToString();
              cbxDefault.Checked=currency.IsDefault;
							break;
						default :
              lblAction.Text = "<font color=red>非法操作</font>";
							break;
					}
				}
			}			
		}		
		
		/// <summary>
		/// Binds the grid straight from a data reader, adds row hover colours, and closes the
		/// reader only after DataBind has read every row.
		/// </summary>
		private void BindCurrencies()
		{
			OleDbDataReader odrCurrency=currencyDB.GetCurrencies();
			dgCurrency.DataSource=odrCurrency;
			dgCurrency.DataBind();
			for(int i=0;i<dgCurrency.Items.Count;i++)
			{
				dgCurrency.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCurrency.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
			odrCurrency.Close();
		}

        /// <summary>
        /// Public wrapper around WebUtils.GetString; the delete handler uses it for its messages,
        /// and the markup can call it too.
        /// </summary>
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

		#region Web 窗体设计器生成的代码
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
      this.dgCurrency.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCurrency_DeleteCommand);
      this.ddlName.SelectedIndexChanged += new System.EventHandler(this.ddlName_SelectedIndexChanged);
      this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      this.Load += new System.EventHandler(this.Page_Load);
    }
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Currency.aspx?Action=Manage");
		}

		/// <summary>
		/// Checks run in order (code, then sign, then rate) and only the first failure is shown. If
		/// Action is neither "Add" nor "Modify", result stays 0 and the click does nothing visible.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if(Request.QueryString["Action"]!=null)
			{
				if(txtCode.Text.Trim()=="")
				{
					Response.Write(WebUtils.ShowMsg("货币代码必须提供"));
				}
				else if(txtSign.Text.Trim()=="")
				{
					Response.Write(WebUtils.ShowMsg("货币符号必须填写"));
				}
				
				else if(txtRate.Text.Trim()=="")
				{
					Response.Write(WebUtils.ShowMsg("当前汇率必须填写"));
				}
				else
				{
					// The rate is parsed as a float only to reject non-numeric input; that value
					// is discarded and decimal.Parse is used for storage.
					float inttest;
					try
					{
						inttest=float.Parse(txtRate.Text.Trim());
					}
					catch
					{
						Response.Write(WebUtils.ShowMsg("汇率必须为合法数值"));
						return;
					}

					int result=0;
					int currencyID=0;
					switch(Request.QueryString["Action"].Trim())
					{
						case "Add" :
              // The name stored is the dropdown's display text, not its value. AddCurrency's
              // return value is used both as the success flag and as the new currency's ID.
              result=currencyDB.AddCurrency(ddlName.SelectedItem.Text.Trim() ,txtCode.Text.Trim(),txtSign.Text.Trim(),decimal.Parse(txtRate.Text.Trim()),cbxDefault.Checked);
							currencyID=result;
							break;
						case "Modify" :
              // For an update, the ID comes from CID rather than from the return value, which is
              // used only as the success test.
              result=currencyDB.UpdateCurrency(int.Parse(Request.QueryString["CID"].Trim()),ddlName.SelectedItem.Text.Trim(),txtCode.Text.Trim(),txtSign.Text.Trim(),decimal.Parse(txtRate.Text.Trim()),cbxDefault.Checked);
							currencyID=int.Parse(Request.QueryString["CID"].Trim());
							break;
					}
					// A result of 0 or less gives no message, so a failed save leaves the form as
					// it was.
					if(result>0)
					{
						// The default flag is applied after the row exists, so a newly added
						// currency already has its ID here.
						if(this.cbxDefault.Checked)
                            currencyDB.SetDefaultCurrency(currencyID);
						Response.Write(WebUtils.ShowMsg("成功保存货币信息"));
						Response.Write(WebUtils.Redirect("Currency.aspx?Action=Manage"));
					}
				}
			}
		}

		private void dgCurrency_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys is indexed by the clicked row's position on the current page, which gives
			// the currency ID of that row.
			int CID=int.Parse(dgCurrency.DataKeys[e.Item.ItemIndex].ToString());
			CurrencyDetails CD=currencyDB.GetCurrencyDetails(CID);
			if(CD.IsDefault)
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("AdminCurrency_DeleteDefaultCurrencyNotAllow")));
			}
            else if (currencyDB.GetCurrentyNum() == 1)
            {
                Response.Write(WebUtils.ShowMsg(GetResourceString("AdminCurrency_DeleteNotAllow")));
            }
            else
            {
                currencyDB.DeleteCurrency(CID);
                // The grid is rebound so that the deleted row disappears in the same response.
                BindCurrencies();
                Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
            }
		}

        /// <summary>
        /// Pre-fills the code and sign from the chosen dropdown value. The value "0" clears both
        /// boxes, and any value not listed leaves the boxes unchanged.
        /// </summary>
        private void ddlName_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (ddlName.SelectedValue)
            {
                case "0":
                    txtCode.Text = "";
                    txtSign.Text = "";
                    break;
                case "CNY":
                    txtCode.Text = "CNY";
                    txtSign.Text = "RMB￥";
                    break;
                case "HKD":
                    txtCode.Text = "HKD";
                    txtSign.Text = "HK＄";
                    break;
                case "TWD":
                    txtCode.Text = "TWD";
                    txtSign.Text = "TW＄";
                    break;
                case "USD":
                    txtCode.Text = "USD";
                    txtSign.Text = "U.S.＄";
                    break;
                case "EUR":
                    txtCode.Text = "EUR";
                    txtSign.Text = "EUR";
                    break;
                case "GBP":
                    txtCode.Text = "GBP";
                    txtSign.Text = "￡";
                    break;
                case "CAD":
                    txtCode.Text = "CAD";
                    txtSign.Text = "Can.＄";
                    break;
                case "AUD":
                    txtCode.Text = "AUD";
                    txtSign.Text = "＄A.";
                    break;
                case "KRW":
                    txtCode.Text = "KRW";
                    txtSign.Text = "";
                    break;
                case "SGD":
                    txtCode.Text = "SGD";
                    txtSign.Text = "S.＄";
                    break;
                case "JPY":
                    txtCode.Text = "JPY";
                    txtSign.Text = "J.￥";
                    break;
                default:
                    break;
            }
        }
    }
}
