using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
	public class UserNewlyViewProducts : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataList dlHotProducts;
		protected System.Web.UI.WebControls.DataList dlProducts;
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
			this.dlProducts.SelectedIndexChanged += new System.EventHandler(this.dlProducts_SelectedIndexChanged);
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
		private void dlProducts_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// The cookie holds '|'-separated entries of the form "productID,viewTime", with the newest
		/// last. The last topNum entries are read, newest first.
		/// </summary>
		public void BindNewylyViewProducts(int topNum)
		{
			// Without the cookie nothing is bound.
			if (Request.Cookies["UserNewlyViewProducts"] != null) 
			{
				string NewlyViewProducts = Request.Cookies["UserNewlyViewProducts"].Value;
				string[] UserNPArray = NewlyViewProducts.Split('|');
				string str = "", viewTime = "";
				if (UserNPArray.Length >= topNum) 
				{
					// Takes exactly topNum entries. With 5 entries and topNum 3, i runs 4, 3, 2.
					for(int i = UserNPArray.Length - 1; i > UserNPArray.Length - topNum - 1; i--)
					{
						// An entry without a comma makes [1] throw.
						str = str + UserNPArray[i].Split(',')[0] + ",";
						viewTime = viewTime + UserNPArray[i].Split(',')[1] + ",";
					}
				} 
				else 
				{
					for(int i = UserNPArray.Length - 1; i >= 0; i--)
					{
						str = str + UserNPArray[i].Split(',')[0] + ",";
						viewTime = viewTime + UserNPArray[i].Split(',')[1] + ",";
					}
				}

				// Drops the trailing comma. Index j refers to the same entry in both arrays.
				// topNum must be at least 1, since an empty str makes Remove throw.
				String[] strArray = str.Remove(str.Length-1,1).Split(',');
				String[] viewTimeArray = viewTime.Remove(viewTime.Length-1,1).Split(',');

				#region 数据库绑定
				ProductDB productDB = new ProductDB();
				DataSet ds = productDB.GetProductByProductIDs(str.Remove(str.Length-1,1));
				DataColumn dcViewTime = new DataColumn("ViewTime",typeof(DateTime));
				ds.Tables[0].Columns.Add(dcViewTime);
				// The query result has no view time, so each row is matched back to the cookie by
				// ID. For a repeated ID, the older entry's time is written last and wins.
				for (int i = 0 ; i < ds.Tables[0].Rows.Count; i++) 
				{
					for (int j = 0; j <strArray.Length; j++) 
					{
						if (ds.Tables[0].Rows[i]["ProductID"].ToString() == strArray[j]) 
						{
							// Parsed with the current culture; an unparseable time throws.
							ds.Tables[0].Rows[i]["ViewTime"] = DateTime.Parse(viewTimeArray[j]);
						}
					}
				}
				// Sorting the view restores newest-first order whatever order the query returned.
				ds.Tables[0].DefaultView.Sort = "ViewTime Desc";
				dlProducts.DataSource = ds.Tables[0].DefaultView;
				dlProducts.DataBind();

				#endregion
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
