/*
 * Renders a block of new products: a host calls BindNewProductList to fill dlNewProducts from
 * ProductDB, and the list's item templates call the helpers for each row to build a title image or
 * text, pick a CSS class, add an AliPay link, show the currency sign and compute the member price.
 * Page_Load loads the system configuration into config, and GetAliPayButton reads that field, so
 * the button depends on Load having run before the list is bound.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
	public class NewProduct : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataList dlNewProducts;
		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();

		#region ---Web 窗体设计---
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB = new ConfigDB();
			config = configDB.GetSystemConfig();
		}
		
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		public void BindNewProductList(int topNum)
		{
			ProductDB db = new ProductDB();
			// Fetches up to topNum rows of the "New" list. The reader is bound directly and closed
			// only after DataBind has read it through.
			System.Data.OleDb.OleDbDataReader dr = db.GetTopList("0", "New", topNum);
			dlNewProducts.DataSource = dr;
			dlNewProducts.DataBind();
			dr.Close();
			dlNewProducts.Visible = true;
		}

		public string GetTitlePic(string picMember, string title)
		{
			string nav;
			// A path that is empty or only whitespace falls back to the title as styled text.
			// Otherwise the title becomes the image's alt text.
			if (picMember.Trim() != "")
			{
				nav = "<img src=" + picMember + " border=0 alt=" + title + ">";
			}
			else
			{
				nav = "<span class=tt>" + title + "</span>";
			}
			return nav;
		}

		public string GetFrameCss(string cssMember, string defaultCss)
		{
			if (cssMember.Trim()=="")
			{
				return defaultCss;
			}
			else
			{
				return cssMember;
			}
		}

		public string GetAliPayButton(string pid)
		{
			if (config.AliPayOpen == true)
			{
				return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
			}
			else
				return "";
		}


		public string GetCurrency()
		{
			CurrencyDB cdb = new CurrencyDB();
			return cdb.GetDefaultCurrencySign();	
		}


		public decimal getMemberPrice(string productID)
		{
			ProductDB db = new ProductDB();
			ProductDetails pd = db.GetProductDetails(int.Parse(productID));
			// Discount is a percentage, and group "0" keeps it at 100, leaving the price
			// unchanged. For example, a group discount of 85 turns a member price of 200 into
			// 200*85/100 = 170. Anonymous visitors and products without IsDiscount get the plain
			// member price.
			if (pd.IsDiscount == true)
			{
				if (WebUtils.CurrentUser!=null)
				{
					int discount = 100;
					if (WebUtils.CurrentUser.GroupId == "0")				
						discount = 100;
					else
					{
						MemberGroupDB  memberGroupDB = new MemberGroupDB();
						MemberGroupDetails memberGroupDetails = memberGroupDB.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
						discount = int.Parse(memberGroupDetails.Discount);
					}
					return (pd.MemberPrice*discount)/100;
				}
				else
					return pd.MemberPrice;
			}
			else
				return pd.MemberPrice;
		}
	}
}
