/*
 * Shopping cart page. On a first request with a nonzero pid, it checks that the product exists, is
 * for sale and, under the stock setting, is in stock. It then adds the product with its posted
 * custom field choices and shows the cart; without such a pid it only shows the cart. Page_Load
 * loads the system config first, because the stock check and GetScore read it. Both buttons post
 * back and save edited quantities through UpdateCart, then either rebind the list or move on to
 * Checkout.aspx. The total, weight, quantity and score helpers each look up the cart id through
 * ShoppingCartDB and return formatted results.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using MeltaRo.Utility;
	
	/// <summary>
	/// ShoppingCart 的摘要说明。
	/// </summary>
	public class ShoppingCart : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataList dlShoppingCart;
		protected System.Web.UI.WebControls.ImageButton ibtUpdate;
		protected System.Web.UI.WebControls.ImageButton ibtNextStep;
		/// <summary>
		/// Set only by AddToCart, from the cart's total price; on every other request it stays
		/// zero.
		/// </summary>
		public decimal Total = decimal.Zero;
        /// <summary>
        /// Replaced by Page_Load on each request; GetScore reads MarkUnit from it, so it holds
        /// defaults until Page_Load has run.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
            ConfigDB cfConfig = new ConfigDB();

            config = cfConfig.GetSystemConfig();

			// Query-string changes to the cart happen only on a first request; postbacks reach the
			// cart through the button handlers.
			if(!IsPostBack)
			{
				// 处理购物车
				if( (Request.QueryString["pid"] != null) && (Request.QueryString["pid"] != "0") )
				{
					ProductDB pdb = new ProductDB();
					ProductDetails ppd = pdb.GetProductDetails(int.Parse(Request.QueryString["pid"]));
					// Each rejection writes an alert and a window-close script and returns at
					// once, so the cart is not bound and the button images below are not set.
					if(ppd.Status == -1)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotExist")));
						Response.Write(WebUtils.CloseWindow());
						return;
					}
					if(!ppd.IsForSale)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotForSale")));
						Response.Write(WebUtils.CloseWindow());
						return;
					}
					// StorageAlert values 2 and 3 both refuse a product with Storage of zero or
					// less; with any other value, for example 1 with Storage 0, the product is
					// still added.
					if(config.StorageAlert == 2 && ppd.Storage <=0)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotStorage")));
						Response.Write(WebUtils.CloseWindow());
						return;
					}
					if(config.StorageAlert == 3 && ppd.Storage <=0)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotStorage")));
						Response.Write(WebUtils.CloseWindow());
						return;
					}
					AddToCart();
				}
				else BindShoppingCart();
			}
			this.ibtNextStep.ImageUrl = "Images/" + GetResourceString("ButtonCartNext");
			this.ibtUpdate.ImageUrl = "Images/" + GetResourceString("ButtonCartChange");
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		/// <summary>
		/// Collects the values posted for each of the product's custom fields, passes them with the
		/// product's Min value to AddCartProduct, stores the new total in Total and rebinds the
		/// list.
		/// </summary>
		private void AddToCart()
		{
			if(Request.QueryString["pid"] != null)
			{
				ShoppingCartDB sc = new ShoppingCartDB();
				string productFields = "";

				string shoppingCartId = sc.GetShoppingCartId();
			
				//处理自定义字段
				ProductDB pd = new ProductDB();
				OleDbDataReader rs = pd.GetProductCustomFields(Request.QueryString["pid"].Trim());
				int id;
				while(rs.Read())
				{
					id = rs.GetInt32(0);
					// Each field is looked up as the form key "Field" plus its id; fields with
					// nothing posted are left out.
					if(Request.Form["Field" + id] != null)
					{
						// For example, fields 3 and 7 posted as "12" and "15" build "12,15," here,
						// which the next step trims to "12,15".
						productFields += Request.Form["Field" + id] + ",";
					}
				}
				rs.Close();
			
				// Drops the trailing comma; when no field was posted the string stays empty.
				productFields = (productFields.Length>0)?productFields.Remove(productFields.Length-1,1):"";

				int min = pd.GetProductDetails(int.Parse(Request.QueryString["pid"].ToString())).Min;

				sc.AddCartProduct(shoppingCartId
					, min
					, int.Parse(Request.QueryString["pid"])
					, productFields
					, DateTime.Now);

				Total=sc.GetTotalPrice(shoppingCartId);

				BindShoppingCart();
			}
		}

	
		#region Databind methods

		/// <summary>
		/// The list reads the open reader during DataBind, so Close must come after it.
		/// </summary>
		private void BindShoppingCart()
		{
			ShoppingCartDB sc = new ShoppingCartDB();
			string shoppingCartId = sc.GetShoppingCartId();
			OleDbDataReader rd = sc.GetItems(shoppingCartId);

			dlShoppingCart.DataSource = rd ;
			dlShoppingCart.DataBind();

			rd.Close();
		}

        /// <summary>
        /// For each row from GetProductFieldItems, takes the item name from column 4 and, when
        /// column 5 is nonzero, appends the MoreAdd text and that amount. An empty items string, or
        /// a query with no rows, returns an empty string.
        /// </summary>
        public string GetItemNames(string items)
        {
            string result = "";
            if (items.Length > 0)
            {
                ProductDB pdb = new ProductDB();
                OleDbDataReader rd = pdb.GetProductFieldItems(items);

                if (rd.HasRows)
                {
                    result = "<font color=blue>";
                    while (rd.Read())
                    {
                        // For example, a row named Red with 5.00 in column 5 adds "Red(" + MoreAdd
                        // text + " 5.00 )<br>".
                        result += rd.GetString(4) + ((rd.GetDecimal(5) == decimal.Zero) ? "" : "(" + GetResourceString("MoreAdd") + " " + rd.GetDecimal(5).ToString() + " )") + "<br>";
                    }
                }
                rd.Close();
            }
            return result;
        }

        public decimal GetFieldItemPrice(string items)
        {
            ShoppingCartDB pdb = new ShoppingCartDB();
            return pdb.GetRecordItemPrice(items);
        }

        /// <returns>
        /// 计算购物车中所有产品总价
        /// </returns>
        public string GetTotal()
        {
            ShoppingCartDB sc = new ShoppingCartDB();

            string shoppingCartId = sc.GetShoppingCartId();

            // The f2 format gives two decimals, so 12.5 becomes 12.50.
            return string.Format("{0:f2}", sc.GetTotalPrice(shoppingCartId));
        }

        /// <summary>
        /// For a signed-in user, the group's discount figure goes to one GetDiscountTotalPrice
        /// overload, and the other overload's result is added; group "0" uses 100. Anonymous
        /// visitors get the plain total.
        /// </summary>
        public string GetDiscountTotal()
        {
            ShoppingCartDB sc = new ShoppingCartDB();

            string shoppingCartId = sc.GetShoppingCartId();

            if (WebUtils.CurrentUser != null)
            {
                float thebl = 100;
                if (WebUtils.CurrentUser.GroupId != "0")
                {
                    MemberGroupDB member = new MemberGroupDB();
                    MemberGroupDetails mdtls = member.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                    // Discount is a string parsed as a float, for example "90" gives 90; a value
                    // that does not parse throws.
                    thebl = float.Parse(mdtls.Discount);
                }
                return string.Format("{0:f2}", (sc.GetDiscountTotalPrice(shoppingCartId, thebl) + sc.GetDiscountTotalPrice(shoppingCartId)));
            }
            else
            {
                return string.Format("{0:f2}", sc.GetTotalPrice(shoppingCartId));

            }
        }

		/// <returns>
		/// 计算购物车中所有产品总重量
		/// </returns>
		public string GetTotalWeight()
		{
			ShoppingCartDB sc = new ShoppingCartDB();

			string shoppingCartId = sc.GetShoppingCartId();

			return sc.GetTotalWeight(shoppingCartId).ToString();
		}

		/// <returns>
		/// 计算购物车中所有产品总数
		/// </returns>
		public string GetTotalQuantity()
		{
			ShoppingCartDB sc = new ShoppingCartDB();

			string shoppingCartId = sc.GetShoppingCartId();

			return sc.GetTotalQuantity(shoppingCartId).ToString();
		}

        /// <returns>
        /// 计算购物车中所有可用的积分
        /// </returns>
        public string GetScore()
        {
            int markUnit = config.MarkUnit; //积分单位，即每使用多少元购物车相应扣除1积分
            ShoppingCartDB sc = new ShoppingCartDB();

            string shoppingCartId = sc.GetShoppingCartId();

            return (sc.GetCartScore(shoppingCartId, markUnit)).ToString();
        }

		#endregion
	
		#region Update the shopping cart items list

		/// <summary>
		/// Works in two passes. The first pass reads each posted quantity, named "quantity" plus
		/// the one-based row number, and counts values that fail to parse or are zero or less; a
		/// single bad value stops every update. The second pass saves each row unless its quantity
		/// is below the product's Min, which writes a message and skips only that row. For example,
		/// with three rows and quantity2 posted as "0", nothing is saved.
		/// </summary>
		private void UpdateCart()
		{
			ShoppingCartDB sc = new ShoppingCartDB();

			string shoppingCartId = sc.GetShoppingCartId();

			int errorCount = 0;
			for(int i=0;i<dlShoppingCart.Items.Count;i++)
			{
				try
				{
					int quantity = int.Parse(Request.Form["quantity" + (i+1).ToString()]);
					if(quantity <= 0) errorCount += 1;					
				}
				catch{errorCount += 1;}
			}
			if(errorCount != 0)
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("Error")));
			}
			else
			{
				for(int i=0;i<dlShoppingCart.Items.Count;i++)
				{
					int quantity = int.Parse(Request.Form["quantity" + (i+1).ToString()]);					
					ProductDB pdb = new ProductDB();
					// DataKeys[i] is the cart record id; GetProductID maps it to the product whose
					// Min is read.
					if(quantity < pdb.GetProductDetails(sc.GetProductID(int.Parse(dlShoppingCart.DataKeys[i].ToString()))).Min)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("BuyMiniLevel")));
					}
					else
						sc.UpdateItem(int.Parse(dlShoppingCart.DataKeys[i].ToString()), quantity);																					
				}
			}
		}

		#endregion

		/// <summary>
		/// Applies the group discount percentage only when the product allows member pricing and a
		/// user is signed in; group "0" keeps 100. For example, price "200" with discount "85"
		/// gives 200 * 85 / 100 = 170.
		/// </summary>
		public decimal getMemberPrice(string memberPrice,string productID)
		{
			ProductDB product = new ProductDB();
			ProductDetails pdt = product.GetProductDetails(int.Parse(productID));
			if(pdt.IsDiscount)                 //判断产品是否允许会员价格
			{
				if(WebUtils.CurrentUser != null)                // 会员
				{
					int theBl = 100;
					if(WebUtils.CurrentUser.GroupId == "0")      //会员组编号为0返回原价
					{
						theBl = 100;
					}
					else
					{                                             //其他会员组返回折扣价
						MemberGroupDB member = new MemberGroupDB();
						MemberGroupDetails mdtls = member.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
						theBl = int.Parse(mdtls.Discount);
					}
					return (decimal.Parse(memberPrice) * theBl) /100;
				}
				else
					return decimal.Parse(memberPrice);             //不是会员返回原价
			}
			else
				return decimal.Parse(memberPrice);                  //不允许返回原价
		}

		#region Web Form 设计器生成的代码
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
			this.ibtUpdate.Click += new System.Web.UI.ImageClickEventHandler(this.ibtUpdate_Click);
			this.ibtNextStep.Click += new System.Web.UI.ImageClickEventHandler(this.ibtNextStep_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Saves the posted quantities first, then rebinds so the list shows the stored values.
		/// </summary>
		private void ibtUpdate_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			UpdateCart();
			BindShoppingCart();
		}

		/// <summary>
		/// UpdateCart returns no result, so the redirect depends only on the cart still holding
		/// items, whether or not UpdateCart saved anything.
		/// </summary>
		private void ibtNextStep_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			UpdateCart();
			ShoppingCartDB sc = new ShoppingCartDB();
			string shoppingCartId = sc.GetShoppingCartId();
			if(sc.GetItemCount(shoppingCartId)!=0)
				Response.Redirect("Checkout.aspx");
			else
				Response.Write(WebUtils.ShowMsg(GetResourceString("NoProductCanNoCheckOut")));
		}
	}
}
