/*
 * Lists best-selling products. BindTopSaleProductList takes product IDs from OrderDB's sales
 * ranking, loads each product's details from ProductDB, and binds an in-memory table with a rank
 * column to dlTopSaleProductts. The frame helpers, AliPay button, currency sign and Page_Load's
 * configuration load serve the list's item templates.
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
	public class TopSaleProduct : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataList dlTopSaleProductts;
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


		public void BindTopSaleProductList(int topNum)
		{
			OrderDB orderDB = new OrderDB();
			DataSet ds = orderDB.GetMaxSaleProduct(topNum);
			String IDs = "";
			for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
			{
				// Column 1 of each ranking row holds the product ID. The IDs are joined into a
				// comma list; for example, rows for products 7 and 3 give "7,3," before the
				// trailing comma is removed.
				IDs = IDs + ds.Tables[0].Rows[i][1].ToString() + ",";  
			}

			// With no sales rows, nothing is bound and the DataList stays as it was.
			if (IDs.Length > 0) 
			{
				IDs = IDs.Remove(IDs.Length-1,1);

				DataTable dt = new DataTable();
				dt.Columns.Add( new DataColumn("ProductID",typeof(int)));
				dt.Columns.Add( new DataColumn("ThumbnailImg",typeof(string)));
				dt.Columns.Add( new DataColumn("Name",typeof(string)));
				dt.Columns.Add( new DataColumn("MarketPrice",typeof(decimal)));
				dt.Columns.Add( new DataColumn("MemberPrice",typeof(decimal)));
				dt.Columns.Add( new DataColumn("TopIndex",typeof(int)));				
							

				int countNum = IDs.Split(',').Length;
				// The count is capped at topNum in case the ranking returns more rows than asked
				// for.
				if (countNum > topNum) countNum = topNum; 
				
				for (int i = 0;i < countNum; i++) 
				{
					// Each product needs its own details lookup, and the ID string is split again
					// on every access.
					ProductDB productDB = new ProductDB();
					ProductDetails productDetails = productDB.GetProductDetails(int.Parse(IDs.Split(',')[i].ToString()));
					DataRow rw = dt.NewRow();
					rw[0] = int.Parse(IDs.Split(',')[i].ToString());					
					rw[1] = productDetails.ThumbnailImg;
					rw[2] = productDetails.Name;
					rw[3] = productDetails.MarketPrice;
					rw[4] = productDetails.MemberPrice;
					// TopIndex is the 1-based rank in OrderDB's order, so in the example above
					// product 7 gets 1 and product 3 gets 2.
					rw[5] = i+1;
					dt.Rows.Add(rw);
				}

				this.dlTopSaleProductts.DataSource = dt;			
				this.dlTopSaleProductts.DataBind();
			}
		}


		public string GetTitlePic(string picMember, string title)
		{
			string nav;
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


	}
}
