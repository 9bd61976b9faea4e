/*
 * Product detail page. Page_Load loads the system config, may switch on public output caching tied
 * to a dependency file, and on a first request with PID loads the product and its first category.
 * It then binds custom fields and reviews, counts a hit through a daily cookie, and records the
 * product in a recently-viewed cookie. The public product, category, config and user fields carry
 * this state to the public helpers. BindRelatedProducts, BindRelatedImgs and getMemberPrice read
 * product, so they need Page_Load to have filled it, while GetRating and GetCategoryName read PID
 * from the query string again.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Data;
	using System.Configuration;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using MeltaRo.Utility;
	
	/// <summary>
	/// Summary description for Show.
	/// </summary>
	public class Show : System.Web.UI.Page
	{
		/// <summary>
		/// Filled only on a first request by a signed-in user; otherwise it stays an empty
		/// MemberDetails.
		/// </summary>
		public MemberDetails user = new MemberDetails();

		protected System.Web.UI.WebControls.DataList dlTopNav;
		protected System.Web.UI.WebControls.DataList dlLeftNav;
		protected System.Web.UI.WebControls.DataList dlRelatedImgs;
		protected System.Web.UI.WebControls.Repeater rptReviews;
		protected System.Web.UI.WebControls.Repeater rptCuetomFields;
		protected System.Web.UI.WebControls.Repeater rptProductFields;
		protected System.Web.UI.WebControls.Repeater rptRelatedProducts;
        public ConfigDetails config = new ConfigDetails();
        public ProductDetails product = new ProductDetails();
        public CategoryDetails category = new CategoryDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
            ConfigDB cfConfig = new ConfigDB();

            config = cfConfig.GetSystemConfig();

			//如果设置了缓存参数就存储页面的缓存值
			if (config.UseCache)
			{
				// Any failure here is swallowed, and the cache settings after the failing call are
				// skipped.
				try
				{ 
					string dependencyFile;

					// The path is the application folder plus the CachePath app setting plus
					// allpages.txt, with forward slashes turned into backslashes. A change to that
					// file invalidates the cached page, and the ETag and Last-Modified headers are
					// taken from it.
					dependencyFile = AppDomain.CurrentDomain.BaseDirectory+ConfigurationSettings.AppSettings["CachePath"]+"allpages.txt";
					Response.AddFileDependency(dependencyFile.Replace("/","\\"));

					// CacheTime is read as a number of seconds.
					Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
					Response.Cache.SetCacheability(HttpCacheability.Public);
					Response.Cache.SetETagFromFileDependencies();
					Response.Cache.SetLastModifiedFromFileDependencies();
				}
				catch
				{
				}
			}

			if(!IsPostBack)
			{
				if(Request.QueryString["PID"] != null)
				{
                    ProductDB pdb = new ProductDB();
                    product = pdb.GetProductDetails(int.Parse(Request.QueryString["PID"].Trim()));

                    //获取产品所属栏目编号
                    CategoryDB categoryDB = new CategoryDB();
                    CatProductDB cpd = new CatProductDB();
                    // Only the product's first category is used, both here and in GetCategoryName.
                    int parentCateID = cpd.GetFirstProductCategoryID(int.Parse(Request.QueryString["PID"].Trim()));
                    category = categoryDB.GetCategoryDetails(parentCateID);

                    // The message and redirect script are written but the method goes on, so the
                    // binding and both cookie steps below still run for this request.
                    if (product.Status == -1 || !product.IsForSale)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotExist")));
						Response.Write(WebUtils.Redirect("Default.aspx"));
					}

					BindCustomFields(product.ProductID);
					BindReviews(product.ProductID);

					//计算点击数
					if(Request.Cookies["ViewProduct"+Request.QueryString["PID"]]==null)
					{
                        //存cookie
						HttpCookie hc = new HttpCookie("ViewProduct"+Request.QueryString["PID"]);
						hc.Expires=DateTime.Now.AddDays(1);
						hc.Value=Request.QueryString["PID"];
						Response.Cookies.Add(hc);
						pdb.UpdateProductHits(int.Parse(Request.QueryString["PID"]),1);
					}


					try
					{
						// Any exception from the custom field values is ignored, and the repeater
						// is left unbound.
						rptProductFields.DataSource = product.CustomFieldValues.DefaultView;
						rptProductFields.DataBind();
					}
					catch{}




    
					//浏览的产品放入cookie
					HttpCookie usLast = new HttpCookie("UserNewlyViewProducts");	
					usLast.Expires = System.DateTime.Now.AddYears(1);
					string productID = Request.QueryString["PID"].ToString();	//必须知道浏览产品的id号


					if(Request.Cookies["UserNewlyViewProducts"] != null)	//判断浏览产品是否有cookie.
					{	
						string strOldNewlyViews = Request.Cookies["UserNewlyViewProducts"].Value.ToString();		//首先获取cookie的值.

						string [] viewedProducts = strOldNewlyViews.Split('|');			//获取以前浏览产品的ID集合

						//如所浏览产品id现在存在则对cookie根据id进行修改操作
						for(int i=0;i<viewedProducts.Length;i++)
						{
							// Entries containing the current id followed by a comma are dropped
							// and all others are copied back, so the viewed product moves to the
							// end. For example, "3,t1|12,t2" viewed for 12 becomes "3,t1|" here,
							// then "3,t1|12,t3" after the next two steps.
							int m = viewedProducts[i].IndexOf(productID+",");		//在以前的产品中查下有没有包含现在的产品ID

							if(m == -1)				//如果浏览的产品是新的话,将会写cookie的值
							{
								usLast.Value += viewedProducts[i] + "|";
							}
						}
					}

					// The "g" format with invariant culture writes a short date and short time.
					usLast.Value = usLast.Value + productID + "," + System.DateTime.Now.ToString("g",System.Globalization.DateTimeFormatInfo.InvariantInfo) + "|" ;	//获取浏览产品的ID值

					// Removes the trailing '|'; the value is never empty here, because the line
					// above appends an entry.
					usLast.Value = usLast.Value.Remove(usLast.Value.Length-1,1);	//去掉最后一个分隔符
					Response.Cookies.Add(usLast);
				}
				//*********把当前用户信息取出**************

				if(WebUtils.CurrentUser != null)
					user = WebUtils.CurrentUser;

			}

		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		#region BindXXX methods
		/// <summary>
		/// The repeater reads the open reader during DataBind, so Close comes after it.
		/// </summary>
		private void BindCustomFields(int productID)
		{
			ProductDB pdb = new ProductDB();
			OleDbDataReader rd = pdb.GetProductCustomFields(productID.ToString());
			rptCuetomFields.DataSource = rd ;
			rptCuetomFields.DataBind();
			rd.Close();
		}

		public DataTable GetFieldItems(string fieldID)
		{
			ProductDB pdb = new ProductDB();
			return pdb.GetFieldItems(int.Parse(fieldID));
		}

		/// <summary>
		/// Chooses the input type for a custom field. One item or none gives a hidden radio;
		/// several give checkbox when the field allows multiple choices, and radio otherwise. The
		/// hidden value closes a single-quoted attribute and adds a style, so it is shaped to sit
		/// inside type='...'.
		/// </summary>
		public string GetButtonType(string fieldID)
		{
			ProductDB pdb = new ProductDB();
            string thtmp;
            if (pdb.GetFieldItems(int.Parse(fieldID)).Rows.Count <= 1)
                thtmp = "radio' style='display:none";
            else
            {
                if (pdb.IsFieldMultiple(int.Parse(fieldID)))
                    thtmp = "checkbox";
                else
                    thtmp = "radio"; 
            }
            return thtmp;
		}

		private void BindReviews(int productID)
		{
			ReviewDB rdb = new ReviewDB();
			OleDbDataReader rd = rdb.GetTop10ProductReviews(productID);
			rptReviews.DataSource = rd ;
			rptReviews.DataBind();
			rd.Close();
		}

		public void BindTopNav()
		{
			CategoryDB category = new CategoryDB();
			OleDbDataReader rd = category.GetCategoriesInBar();

			dlTopNav.DataSource = rd ;
			dlTopNav.DataBind();
			rd.Close();
		}

		public string GetNavLink(string categoryID,string categoryName,string url)
		{
            // A blank url falls back to the category list page; the anchor passes the category id
            // to the showmenu script.
            if (url.Trim() == "") url = "List.aspx?CatID=" + categoryID ;
            return "<a href='" + url + "'  onmouseover='showmenu(event," + categoryID + ",1,false)' onmouseout='delayhidemenu()' >" + categoryName + "</a>";
		}

		public string GetFrameCss(string cssMember,string defaultCss)
		{
			return (cssMember.Trim() == "") ? defaultCss : cssMember;
		}

		public string GetTitlePic(string picMember,string title)
		{
			// Shows the picture when one is given, otherwise the title as text.
			return (picMember.Trim() != "") ? "<img src=" + picMember + " border=0 alt=" + title + ">" : "<span class=tt>" + title + "</span>";
		}

		public void BindLeftNav()
		{
			CategoryDB category = new CategoryDB();
			DataTable dts = category.GetSortCategories(false,false,true,true,false);//获取菜单
		
			dlLeftNav.DataSource = dts.DefaultView;
			dlLeftNav.DataBind();
			// Clear runs after DataBind, once the list has built its items from the view.
			dts.Clear();
		}

		public string GetTotalQuantity()
		{
			ShoppingCartDB sc = new ShoppingCartDB();

			string shoppingCartId = sc.GetShoppingCartId();

			return sc.GetTotalQuantity(shoppingCartId).ToString();
		}

		public string GetTotal()
		{
			ShoppingCartDB sc = new ShoppingCartDB();

			string shoppingCartId = sc.GetShoppingCartId();

			return string.Format("{0:f2}", sc.GetTotalPrice(shoppingCartId));
		}


		#endregion

		//产品列表
		public string GetNavList()
		{
			// Writes one line per top-level category (parent id 0): the category in bold, " --- ",
			// then its direct subcategories. A second reader is opened for each category while the
			// outer one is still open, and is closed before the next row.
			string navStr = "";
			CategoryDB cts = new CategoryDB();
			OleDbDataReader rdNav = cts.GetSubCategories(0);
			while(rdNav.Read())
			{
				navStr += "<a href='List.aspx?CatID=" + rdNav["CategoryID"].ToString() + "'><b>" + rdNav["Name"].ToString() + "</b></a>" +  " --- ";

				OleDbDataReader rdNavSub = cts.GetSubCategories(int.Parse(rdNav["CategoryID"].ToString()));
				while(rdNavSub.Read())
				{
					navStr += "<a href='List.aspx?CatID=" + rdNavSub["CategoryID"].ToString() + "'>" + rdNavSub["Name"].ToString() + "</a>"  + " ";
						 						
				}
				rdNavSub.Close();
				navStr += "<br>";
			}
			rdNav.Close();
			return navStr;
		}

		public void BindRelatedProducts()
		{

			try
			{
				ProductDB cdb  = new ProductDB();
				// Relies on product being loaded; any failure leaves the repeater unbound.
				rptRelatedProducts.DataSource = cdb.GetRelatedProducts(product.RelatedProductIDs);
				rptRelatedProducts.DataBind();
			}
			catch{}
		}

		public void BindRelatedImgs()
		{
			try
			{

				// Splits the comma list of image paths into a one-column table and skips blank
				// entries; for example, " a.jpg, ,b.jpg" gives two rows.
				string[] s = product.RelatedImgs.Split(',');
				DataTable dt = new DataTable();
				dt.Columns.Add(new DataColumn("img"));

				for(int i=0;i<s.Length;i++)
				{
					if(s[i].Trim()!="")
					{
						DataRow dr = dt.NewRow();

						dr[0] = s[i].Trim();

						dt.Rows.Add(dr);
					}
				}


				dlRelatedImgs.DataSource=dt;
				dlRelatedImgs.DataBind();
			}
			catch{}
		}

		//把评论转换成星星数
		public string GetRating()
		{
			
			string star = "" ; 				
			// PID is parsed outside the try, so a missing or non-integer PID throws here.
			int pid = int.Parse(Request.QueryString["PID"]);
				
				ReviewDB sdb = new ReviewDB();
				try
				{
					// The average score's text must parse as an int; otherwise the exception is
					// caught and no stars are returned. A score of 3 gives three star images; zero
					// or less gives none.
					string strScore = sdb.GetAVGProductReviewsScore(pid).ToString();
					if(int.Parse(strScore) >0)
					{
						for(int i=0 ; i<int.Parse(strScore) ; i++)
						{
							star += "<IMG src='images/start.gif'>";
						}
					}

				}catch{}
				return star;

		}


		//取得最新信息
		public string GetNews(int categoryID,int topNumber,string picUrl,int titleNumber)
		{
			string strOut = "";
			ArticleDB adb = new ArticleDB();
			OleDbDataReader rd = adb.GetNews(categoryID,topNumber);
			while(rd.Read())
			{
				// Titles longer than titleNumber keep their first titleNumber characters plus
				// "...". For example, with titleNumber 10, a 14-character title is cut to 10
				// characters, while a 10-character title is shown whole.
				strOut += " <img src='"+picUrl+"' border=0>" +
					"<a href='NewsDetail.aspx?nid="+rd["ArticleID"] + "' title='" +
					rd["Title"] + "'>" + 
					(rd["Title"].ToString().Length>titleNumber?rd["Title"].ToString().Remove(titleNumber,rd["Title"].ToString().Length-titleNumber)+"...":rd["Title"].ToString()) +
					"</a><br>";
			}
			rd.Close();			
			return strOut;
		}

        public string GetAliPayButton(string pid)
        {
            // The AliPay button appears only when it is switched on in the config.
            if (config.AliPayOpen)
            {
                return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
            }
            else
                return "";

        }

        //获取产品所在的栏目名称，字体颜色自定义
        public string GetCategoryName(string font1, string font2)
        {
            // Builds a breadcrumb of at most three levels by walking up ParentID twice. For
            // category C under B under A, it gives "A >> " then B in font1, then C in font2, each
            // inside a nested font tag; higher ancestors are left out.
            string result = "";
            CategoryDB ct = new CategoryDB();
            CatProductDB cpdt = new CatProductDB();
            int cateID = cpdt.GetFirstProductCategoryID(int.Parse(Request.QueryString["PID"].Trim()));
            CategoryDetails cdt = ct.GetCategoryDetails(cateID);
            result = "<font color='" + font2 + "'>" + cdt.Name + "</font>";
            if (cdt.ParentID != 0)
            {
                cdt = ct.GetCategoryDetails(cdt.ParentID);
                result = cdt.Name + " >> <font color='" + font1 + "'>" + result + "</font>";
            }
            if (cdt.ParentID != 0)
            {
                cdt = ct.GetCategoryDetails(cdt.ParentID);
                result = cdt.Name + " >> <font color='" + font1 + "'>" + result + "</font>";
            }
            return result;
        }

		public string showtr(string num)
		{
			string strtemp="";
			// Returns a row break for any number divisible by 6, including 0, closing one row and
			// opening the next.
			if(int.Parse(num)%6==0)
				strtemp="</tr><tr>";
			return strtemp;
		}

		public decimal getMemberPrice(string memberPrice)
		{
			// Same rule as the cart page, but based on the loaded product; for example, price "50"
			// with group discount "80" gives 40.
			if(product.IsDiscount)                 //判断产品是否允许会员价格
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
