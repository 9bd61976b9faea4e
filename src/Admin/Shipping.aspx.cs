/*
 * Admin page for shipping methods whose mode comes from the Action query value: Manage lists them
 * in a grid, Add shows an empty form, and Modify loads the record named by ShippingID. The price
 * field holds a formula text. Save and the test calculation both check the formula against the
 * same character pattern. When the DbType setting is not "SqlServer", they also reject any formula
 * that contains "c". Save adds or updates a record depending on Action, and delete removes the
 * grid row's key and returns to the list.
 */
using System;
using System.Data;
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
	/// <summary>
	/// Shipping 的摘要说明。
	/// </summary>
	public class Shipping : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.DataGrid dgShipping;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtPrice;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtWeight;
		protected System.Web.UI.WebControls.TextBox txtTotalPrice;
		protected System.Web.UI.WebControls.TextBox txtQuantity;
		protected System.Web.UI.WebControls.Button btnCount;
		protected System.Web.UI.WebControls.Button btnCancel;
		public MeltaRo.Utility.ConfigDetails config=new ConfigDetails();

		public string strChallenge;
		public bool uKeyEnabled;
		public string strUKeyCode;
		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB cdb=new ConfigDB();
			config=cdb.GetSystemConfig();
			strChallenge=WebUtils.GetUKeyChallengeString();
			uKeyEnabled=config.uKeyEnabled;
			strUKeyCode=config.UKeyCode;
			// Only the first request loads data, so postbacks keep what the user typed into the
			// form.
			if (!Page.IsPostBack && Request.QueryString["Action"]!=null)
			{
				ShippingDB sdb=new ShippingDB();
				switch (Request.QueryString["Action"].Trim())
				{
					case "Manage":
						lblAction.Text="配送方式管理";
						OleDbDataReader odr=sdb.GetShippings();
						dgShipping.DataSource=odr;
						dgShipping.DataBind();
						// The reader is closed as soon as the grid is bound, because DataBind has
						// already copied the rows into grid items.
						odr.Close();
						// Rows exist only after DataBind, so the hover colours are attached per
						// row here.
						for(int i=0;i<dgShipping.Items.Count;i++)
						{
							dgShipping.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");					
							dgShipping.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");	
						}
						break;
					case "Add":
						lblAction.Text="配送方式添加";
						break;
					case "Modify":
						// ShippingID must be a whole number; a missing or non-numeric value throws
						// here.
						ShippingDetails sd=sdb.GetShippingDetails(int.Parse(Request.QueryString["ShippingID"]));
						txtName.Text=sd.Name;
						txtPrice.Text=sd.Price;
						txtDescription.Text=sd.Description;
						lblAction.Text="配送方式修改";
						break;
					default:
						lblAction.Text="<font color=red>非法操作</font>";
						break;
				}
			}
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
			this.dgShipping.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgShipping_DeleteCommand);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.btnCount.Click += new System.EventHandler(this.btnCount_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Shipping.aspx?Action=Manage");
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			ShippingDB sdb=new ShippingDB();
			// With Action=Manage, or any value other than Add and Modify, the switch below leaves
			// ret at 0, so the else branch runs.
			if(Request.QueryString["Action"]!=null)
			{
				if(txtName.Text=="")
					Response.Write(WebUtils.ShowMsg("支付名称必须提供"));
				else if(txtPrice.Text=="")
					Response.Write(WebUtils.ShowMsg("默认价格必须提供"));
				else
				{
					// Accepts only digits, bracket characters, operator-type characters and the
					// letters W, P, Q and C in either case; any other character fails the match.
					System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^(^[\]\[\}\{\)\(0-9WwPpQqCc\+-\/\*]*)+$");
					System.Text.RegularExpressions.Match mc = reg.Match(txtPrice.Text.Trim());
					if(!mc.Success)
						Response.Write(WebUtils.ShowMsg("输入的公式有误，请重新输入"));
					else if(System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim()!="SqlServer" && txtPrice.Text.ToLower().IndexOf("c")>=0)
						Response.Write(WebUtils.ShowMsg("使用Access版本不能使用ceil函数"));
					else
					{					
						int ret=0;
						switch(Request.QueryString["Action"].Trim())
						{
							case "Add":
								ret=sdb.AddShipping(txtName.Text.Trim(),txtPrice.Text.Trim(),txtDescription.Text.Trim());
								break;
							case "Modify":
								ret=sdb.UpdateShipping((int.Parse(Request.QueryString["ShippingID"].Trim())),txtName.Text.Trim(),txtPrice.Text.Trim(),txtDescription.Text.Trim());
								break;
						}				
						// A positive result shows a message and sends a client redirect to the
						// list; otherwise the raw return value is written to the page.
						if(ret>0)
						{
							Response.Write(WebUtils.ShowMsg("成功保存配送方式"));		
							Response.Write(WebUtils.Redirect("Shipping.aspx?Action=Manage"));
						}
						else
							Response.Write(ret.ToString());
					}
				}
			}	
		}

		/// <summary>
		/// Evaluates the typed formula with test values; the three number fields are parsed without
		/// checks, so empty or non-numeric input throws here.
		/// </summary>
		private void btnCount_Click(object sender, System.EventArgs e)
		{
			decimal weight=decimal.Parse(txtWeight.Text.Trim());//重量
            decimal totalPrice=decimal.Parse(txtTotalPrice.Text.Trim());
            int quantity=int.Parse(txtQuantity.Text.Trim());
            string expression=txtPrice.Text.Trim();
			
			// Same pattern and "c" rule as btnSave_Click, so a formula that passes this test can
			// also be saved.
			System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^(^[\]\[\}\{\)\(0-9WwPpQqCc\+-\/\*]*)+$");
			System.Text.RegularExpressions.Match mc = reg.Match(txtPrice.Text.Trim());
			if(!mc.Success)
				Response.Write(WebUtils.ShowMsg("输入的公式有误，请重新输入"));
			else if(System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim()!="SqlServer" && txtPrice.Text.ToLower().IndexOf("c")>=0)
				Response.Write(WebUtils.ShowMsg("使用Access版本不能使用ceil偏大取整函数"));
			else
			{
				ShippingPriceDB spdb=new ShippingPriceDB();
				Response.Write(WebUtils.ShowMsg("计算结果为："+spdb.CountExpression(weight,totalPrice,quantity,expression)));
			}
		}

		private void dgShipping_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{	
			ShippingDB sdb=new ShippingDB();
			// The row's key comes from the grid's DataKeys at the clicked item index, and the
			// redirect reloads the list.
			sdb.DeleteShipping(int.Parse(this.dgShipping.DataKeys[e.Item.ItemIndex].ToString()));
			Response.Redirect("Shipping.aspx?Action=Manage");
		}
	}
}
