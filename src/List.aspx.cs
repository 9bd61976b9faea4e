/*
 * Renders a product listing for one category, or for all products when the query string has no
 * CatID, together with helper values the page markup binds to. Page_Load loads the system
 * configuration into the shared config field. BindProductList, GetCurrentPosition, GetAliPayButton
 * and btnGo_Click read that field, so they depend on Page_Load having run first. Each of these
 * methods builds either query-string links (List.aspx?CatID=..&Page=..) or, when config.html is
 * non-empty, links of the form categorys-{id}-{page}.{html}. BindProductList and btnGo_Click both
 * count pages through GetTotalPage with the same page-size rule, so the numbered links and the Go
 * box agree on the last page.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
using MeltaRo.WebUI;
using System.Data.OleDb;
namespace MeltaRo.WebUI
{
	/// <summary>
	/// List 的摘要说明。
	/// </summary>
	public class List : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.DataList dlNavList;
        protected System.Web.UI.WebControls.DataList dlSubCatList;
        protected DataList dlProducts;
        protected HyperLink hplPrev;
        protected Label lbPage;
        protected HyperLink hplNext;
        protected Label lblTotalPage;
        protected Label lblPagerInfo;
        protected Label lblCurrentPage;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtGOPage;
        protected System.Web.UI.WebControls.Button btnGo;

        /// <summary>
        /// Replaced by WebUtils.CurrentUser in Page_Load on a first request when someone is logged
        /// in; otherwise it stays a new empty MemberDetails.
        /// </summary>
        public MemberDetails user = new MemberDetails();	
		public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// BindSubCatList sets this to "none" when the category has no subcategories; otherwise it
        /// stays empty.
        /// </summary>
        public string HasSubCategory = "";
        /// <summary>
        /// Filled from the database only when CatID is in the query string on a first request;
        /// otherwise it stays an empty CategoryDetails.
        /// </summary>
        public CategoryDetails category = new CategoryDetails();

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load and btnGo Click handlers
			// are attached before those events fire.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
		#endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            ConfigDB conDB = new ConfigDB();
            // Every later method that reads config sees this instance, not the empty one from the
            // field initializer.
            config = conDB.GetSystemConfig();

            //是否缓存处理
            if (config.UseCache)
            {
                try
                {
                    // The cached page depends on an allpages.txt file in the CachePath folder
                    // under the application root. Changing that file invalidates the cached
                    // output, and its timestamp also supplies the ETag and Last-Modified headers.
                    string strFilePath = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                    // Forward slashes are turned into backslashes so the path has Windows
                    // separators.
                    Response.AddFileDependency(strFilePath.Replace("/", "\\"));
                    // The expiry is config.CacheTime seconds from now.
                    Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
                    Response.Cache.SetCacheability(HttpCacheability.Public);
                    Response.Cache.SetETagFromFileDependencies();
                    Response.Cache.SetLastModifiedFromFileDependencies();
                }
                catch { }
            }

            // The lookups run only on the first request; a postback from the Go button skips them.
            if (!IsPostBack)
            {
                if (WebUtils.CurrentUser != null)
                    user = WebUtils.CurrentUser;

                String categoryID = "0";
                if (Request.QueryString["CatID"] != null)
                {
                    categoryID = Request.QueryString["CatID"];
                    CategoryDB cdb = new CategoryDB();
                    // Int32.Parse throws on a non-numeric CatID, and nothing in Page_Load catches
                    // it.
                    category = cdb.GetCategoryDetails(Int32.Parse(categoryID));
                }
            }

        }

        //公用，获取资源字符串
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);

        }
        /// <summary>
        /// 公用，根据主题配置文件获取框架区域的样式
        /// </summary>
        /// <param name="cssMember">分类、品牌等实体类中的css</param>
        /// <param name="defaultCss">系统默认css样式</param>
        /// <returns></returns>
        public string GetFrameCss(string cssMember, string defaultCss)
        {
            // A value of only spaces counts as empty, so the default CSS is returned.
            if (cssMember.Trim() == "")
                return defaultCss;
            else
                return cssMember;

        }

        /// <summary>
        /// 公用，根据主题配置文件获取标题,如果有标题图片，则返回标题图片
        /// </summary>
        /// <param name="picMember">分类、品牌等实体类中的title字符串</param>
        /// <param name="title">如果没有，则返回title显示</param>
        /// <returns></returns>
        public string GetTitlePic(string picMember,string title)
        {
            // Returns an img tag whose alt is the title when a picture is set, otherwise the title
            // inside a span with class tt.
            if (picMember.Trim() != "")
                return "<img src="+picMember+" border=0 alt="+title+">";
            else
                return "<span class=tt>" + title + "</span>";

        }

        //根据文档配置文件获取当前系统配置支付宝支付图片路径
        public string GetAliPayButton(string pid)
        {
            // Returns an empty string when AliPay is off, so nothing is rendered beside the
            // product.
            if (config.AliPayOpen)
                return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
            else
                return "";

        }


        public void BindSubCatList()
        {
            // With no CatID the id stays 0; GetNavList also passes 0 to GetSubCategories to get
            // the top-level categories.
            int catId = 0;
            if(Request.QueryString["CatID"]!=null)
                catId=Int32.Parse(Request.QueryString["CatID"].Trim());

            CategoryDB categoryDB = new CategoryDB();
            OleDbDataReader subCats = categoryDB.GetSubCategories(catId);

            // Binding happens only when rows exist; otherwise HasSubCategory is set instead.
            if (subCats.HasRows)
            {
                this.dlSubCatList.DataSource = subCats;
                this.dlSubCatList.DataBind();
            }
            else
            {
                HasSubCategory = "none";

            }
            // DataBind has already read the reader to the end, so it is closed only afterwards.
            subCats.Close();

        }

		/// <summary>
		/// 获取当前位置
		/// </summary>
		/// <returns></returns>
        public string GetCurrentPosition()
        {

            // Builds the breadcrumb HTML: a Home link, then one link per ancestor and the current
            // category, or the AllProducts text when there is no CatID.
            string nav = "<a href=Default.aspx>" + GetResourceString("Home") + "</a>";
    
            int categoryId = 0;
            if (Request.QueryString["CatID"] != null)
            {
                categoryId = Int32.Parse(Request.QueryString["CatID"].Trim());
                CategoryDB categorydb = new CategoryDB();
                string parentPath = categorydb.GetCategoryDetails(categoryId).ParentPath;
                // Element 0 of the comma-separated ParentPath is skipped. For example, "0,3,7"
                // adds links for categories 3 and 7, and then the current category is appended.
                // Each name costs its own GetCategoryNameFromID call.
                string[] catIds = parentPath.Split(',');
                for (int i = 1; i < catIds.Length; i++)
                {
                    if (config.html == "")
                        nav = nav + " → <a href='List.aspx?CatID=" + catIds[i] + "'>" + categorydb.GetCategoryNameFromID(Int32.Parse(catIds[i])) + "</a>";
                    else {
                        nav = nav + " → <a href='categorys-" + catIds[i] + "." + config.html + "'>" + categorydb.GetCategoryNameFromID(Int32.Parse(catIds[i])) + "</a>";
                    }
                }
                if (config.html == "")
                {
                    nav = nav + " → <a href='List.aspx?CatID=" + categoryId + "'>" + categorydb.GetCategoryNameFromID(categoryId) + "</a>";
                }else
                {
                    nav = nav + " → <a href='categorys-" + categoryId  +"." + config.html  + "'>" + categorydb.GetCategoryNameFromID(categoryId) + "</a>";
                }
            }
            else
                nav = nav + " → " + GetResourceString("AllProducts");
            
            return nav;
        }

        public void BindProductList()
        {
            // The system page size applies to the all-products list; a category's own
            // ProductPageSize replaces it when CatID is present.
            int pagesize = config.ProductPageSize;
            int categoryId = 0;

            // Stays "0 - 0" when the table is empty.
            string rowMsg = "0 - 0"; //总计多少条记录
            int   currentPage=1; //当前页
                 
            if (Request.QueryString["CatID"] != null)
            {
                categoryId = Int32.Parse(Request.QueryString["CatID"].Trim());
                CategoryDB categorydb = new CategoryDB();
                pagesize = categorydb.GetCategoryDetails(categoryId).ProductPageSize;
               
            }
            ProductDB productCatalog = new ProductDB();
            // Category 0 is used when there is no CatID, matching btnGo_Click.
            DataTable products = productCatalog.GetCategoryProductsTable(categoryId);
            
            if (products.Rows.Count != 0)
            {
                PagedDataSource pageDs = new PagedDataSource();
                pageDs.DataSource = products.DefaultView;
                pageDs.AllowPaging = true;
                pageDs.PageSize = pagesize;
                
                if (Request.QueryString["Page"] != null)
                    currentPage = Int32.Parse(Request.QueryString["Page"].Trim());

                // The Page query value is 1-based, while PagedDataSource uses 0-based page
                // indexes.
                pageDs.CurrentPageIndex = currentPage - 1;

                //设置记录范围
                if (products.Rows.Count != 0)
                    if ((currentPage) * pagesize < products.Rows.Count)
                        rowMsg = ((currentPage - 1) * pagesize + 1).ToString() + " - " + ((currentPage) * pagesize).ToString();
                    else
                        rowMsg = ((currentPage - 1) * pagesize + 1).ToString() + " - " + products.Rows.Count;

                //分页
                
                string separator = Request.QueryString["CatID"] == null ? "" : "&";  //主目录中不需要&符号连接


                // str collects the numbered page links; the current page is shown bold without a
                // link.
                string str = ""; //默认字符串
                // The loop index i is zero-based; the page number is i + 1.
                for (int i = 0; i < GetTotalPage(products.Rows.Count, pagesize); i++) //循环输出 比如 共6页
                {               
                    if (i + 1 == currentPage)  //如果当前页，则不输出连接
                        str += "<b>" + (i + 1).ToString() + "</b>  ";
                    else if (currentPage >= 5)  //大于5页，显示当前页的前后5页
                    {

                        // From page 5 onward, links are shown for pages currentPage-4 to
                        // currentPage+5. For currentPage 7, i runs 2..11, so pages 3..12 appear
                        // with 7 in bold.
                        if (i > currentPage - 6 && i < currentPage + 5)
                            if (config.html == "")
                            {
                                // Rebuilds the current query string with the old page removed. For
                                // CatID=5&Page=3 the lowercased text "catid=5&page=3" loses
                                // "&page=3", and "&Page=8" is appended. Without a Page value the
                                // removed text "&page=" is not found, so the query is kept whole.
                                str += "<a href='" + Request.Path + "?" + Request.QueryString.ToString().ToLower().Replace(separator+"page=" + Request.QueryString["Page"],"") + separator + "Page=" + (i + 1).ToString() + "'>" + (i + 1).ToString() + "</a>  ";
                            }
                            else
                                if (Request.QueryString["CatID"] != null)
                                {
                                    str += "<a href='categorys-" + Request.QueryString["CatID"] + "-" + (i +1).ToString()+ "." + config.html + "'>" + (i + 1).ToString() + "</a>";

                                }
                                else
                                {
                                    str += "<a href='categorys-0-" + (i +1).ToString()+ "." + config.html + "'>" + (i + 1).ToString() + "</a>";

                                }

                        
                            
                    }
                    else
                    {

                        // Below page 5, only the first ten pages get links.
                        if (i < 10)
                        {
                            if (config.html == "")
                            {
                                str += "<a href='" + Request.Path + "?" + Request.QueryString.ToString().ToLower().Replace(separator + "page=" + Request.QueryString["Page"], "") + separator + "Page=" + (i + 1).ToString() + "'>" + (i + 1).ToString() + "</a>  ";
                            }
                            else
                                if (Request.QueryString["CatID"] != null)
                                {
                                    str += "<a href='categorys-" + Request.QueryString["CatID"] + "-" + (i+1).ToString() +"." + config.html + "'>" + (i + 1).ToString() + "</a>  ";

                                }
                                else
                                {
                                    str += "<a href='categorys-0-" + (i +1).ToString()  + "." + config.html + "'>" + (i + 1).ToString() + "</a>  ";

                                }
                        }
                    }

                }
                lbPage.Text = str;


                // Prev and next links are set by position. The first page gets only a next link,
                // and only if it is not also the last. A middle page gets both. The last page gets
                // only a prev link. A single page gets neither.
                if (pageDs.IsFirstPage)
                {
                    if (!pageDs.IsLastPage)
                        if (config.html == "")
                        {
                            hplNext.NavigateUrl = Request.Path + "?" + Request.QueryString.ToString().ToLower().Replace(separator + "page=" + Request.QueryString["Page"], "") + separator + "Page=" + Convert.ToString(currentPage + 1);
                        }
                        else if (Request.QueryString["CatID"] != null)
                        {
                            // Unlike the numbered links, the prev/next static-style links are
                            // rooted at "/" plus the ShopFolder app setting.
                            hplNext.NavigateUrl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "categorys-" + Request.QueryString["CatID"] + "-" + Convert.ToString(currentPage + 1) + "." + config.html;
                        }
                        else
                        {
                            hplNext.NavigateUrl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "categorys-0-" + Convert.ToString(currentPage + 1) + "." + config.html;
                        }
                }
                else
                {
                    // Here the page is not the first, so it is either a middle page or the last
                    // page.
                    if (!pageDs.IsFirstPage && !pageDs.IsLastPage)
                        if (config.html == "")
                        {
                            hplPrev.NavigateUrl = Request.Path + "?" + Request.QueryString.ToString().ToLower().Replace(separator + "page=" + Request.QueryString["Page"], "") + separator + "Page=" + Convert.ToString(currentPage - 1);
                            hplNext.NavigateUrl = Request.Path + "?" + Request.QueryString.ToString().ToLower().Replace(separator + "page=" + Request.QueryString["Page"], "") + separator + "Page=" + Convert.ToString(currentPage + 1);
                        }
                        else
                            if (Request.QueryString["CatID"] != null)
                            {
                                hplPrev.NavigateUrl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "categorys-" + Request.QueryString["CatID"] + "-" + Convert.ToString(currentPage - 1) + "." + config.html;
                                hplNext.NavigateUrl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "categorys-" + Request.QueryString["CatID"] + "-" + Convert.ToString(currentPage + 1) + "." + config.html;
                            }
                            else
                            {
                                hplPrev.NavigateUrl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "categorys-0-" + Convert.ToString(currentPage - 1) + "." + config.html;
                                hplNext.NavigateUrl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "categorys-0-" + Convert.ToString(currentPage + 1) + "." + config.html;
                            }
                    else 
                        if (config.html == "")
                        {
                            hplPrev.NavigateUrl = Request.Path + "?" + Request.QueryString.ToString().ToLower().Replace(separator + "page=" + Request.QueryString["Page"], "") + separator + "Page=" + Convert.ToString(currentPage - 1);
                        }
                        else if (Request.QueryString["CatID"] != null)
                        {
                            hplPrev.NavigateUrl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "categorys-" + Request.QueryString["CatID"] + "-" + Convert.ToString(currentPage - 1) + "." + config.html;
                        }
                        else
                        {
                            hplPrev.NavigateUrl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "categorys-0-" + Convert.ToString(currentPage - 1) + "." + config.html;
                        }
                }
                // Binding the PagedDataSource makes the DataList render only the current page's
                // rows.
                this.dlProducts.DataSource = pageDs;
                this.dlProducts.DataBind();

            }
            else
            {
                // An empty table is bound directly, so the list renders no items and the pager
                // shows just a bold 1.
                this.dlProducts.DataSource = products;
                this.dlProducts.DataBind();

                lbPage.Text = "<b>1</b> ";

            }

            // Fills the ProductPagerFormat resource with current page, total pages, row range and
            // row count, in that order. With no rows, GetTotalPage returns 0 and the range stays
            // "0 - 0".
            lblPagerInfo.Text = string.Format(GetResourceString("ProductPagerFormat"),currentPage,GetTotalPage(products.Rows.Count,pagesize),rowMsg,products.Rows.Count.ToString());

        }
        //计算总页数
        private int GetTotalPage(int count, int pageSize)
        {
            int totalpage;
            
            // Ceiling division: 25 rows at 10 per page gives 2 remainder 5, so 3 pages; 20 rows
            // gives exactly 2; 0 rows gives 0.
            if (count % pageSize == 0)
                totalpage = count / pageSize;
            else
                totalpage = (count / pageSize) + 1;
            return totalpage;

        }

        /// <summary>
        /// 获取当前购物车商品总数
        /// </summary>
        /// <returns></returns>
        public string GetTotalQuantity()
        {
            ShoppingCartDB scart = new ShoppingCartDB();
            // The cart id comes from ShoppingCartDB itself; it is not passed in by the page.
            string shoppingcartId = scart.GetShoppingCartId();

            return scart.GetTotalQuantity(shoppingcartId).ToString();

        }

        /// <summary>
        /// 公用，获取当前购物车商品总价，返回带货币符号，由于货币金额小数位数不同，采用格式化方法
        /// </summary>
        /// <returns></returns>
        public string GetTotal()
        {
            ShoppingCartDB scart = new ShoppingCartDB();
            string shoppingcartId = scart.GetShoppingCartId();
            // The result is the price formatted with {0:f2}, so 12.5 becomes "12.50". No currency
            // sign is added here; GetCurrency supplies it separately.
            return string.Format("{0:f2}", scart.GetTotalPrice(shoppingcartId));

        }

        //公用，获取分类导航列表
        public string GetNavList()
        {
            // Builds two levels of links: each top-level category in bold, then " --- ", its
            // direct children, and a line break.
            string navlist ="";
            CategoryDB CategoryCatalog = new CategoryDB();
            OleDbDataReader reader = CategoryCatalog.GetSubCategories(0);
            while (reader.Read())
            {
                navlist = navlist + "<a href='List.aspx?CatID=" + reader["CategoryID"].ToString() + "'><b>" + reader["Name"].ToString() + "</b></a> --- ";

                // Opens one extra reader per top-level category and closes it before the outer
                // reader advances.
                OleDbDataReader subReader = CategoryCatalog.GetSubCategories(int.Parse(reader["CategoryID"].ToString()));
                while (subReader.Read())
                {
                    navlist = navlist + "<a href='List.aspx?CatID=" + subReader["CategoryID"].ToString() + "'>" + subReader["Name"].ToString() + "</a> ";
                }
                subReader.Close();
                navlist = navlist + "<br>";
            }
           
           
            reader.Close();

            return navlist;
            

        }

        ///<summary>
        ///公用，获取新闻列表
        /// </summary>
        /// <returns></returns>
        public string GetNews(int categoryID,int topNumber,string picUrl,int titleNumber)
        {
            string news = "";
            ArticleDB articleCatalog = new ArticleDB();
            OleDbDataReader reader = articleCatalog.GetNews(categoryID,topNumber);
            while (reader.Read())
            {

                // The full title goes into the title attribute. The link text is cut to
                // titleNumber characters plus "..." when longer, so a 14-character title with
                // titleNumber 10 shows its first 10 characters followed by "...".
                news = news + " <img src='" + picUrl + "' border=0><a href='NewsDetail.aspx?nid=" + reader["ArticleID"].ToString() + "' title='" + reader["Title"].ToString() + "'>" + (reader["Title"].ToString().Length > titleNumber ? reader["Title"].ToString().Remove(titleNumber, reader["Title"].ToString().Length - titleNumber) + "..." : reader["Title"].ToString()) + "</a><br>";

            }
            reader.Close();

            return news;
        }


        //公用，根据系统配置获取货币符号
        public string GetCurrency()
        {
            CurrencyDB curCart = new CurrencyDB();
            return curCart.GetDefaultCurrencySign();

        }

        //根据指定尺寸，获取缩放比例  type: 1 width 2 height
        /// <summary>
        /// 根据指定尺寸 获取 缩略图按比例缩放 后 高度或宽度
        /// </summary>
        /// <param name="pic">图片名称</param>
        /// <param name="type">缩放类型 1 width 2 height</param>
        /// <param name="width">最大宽度</param>
        /// <param name="height">最大高度</param>
        /// <returns></returns>
        public string GetStyle(string pic, int type, int width, int height)
        {
            // Returns the thumbnail width (type 1) or height (any other type) that fits the image
            // into width × height while keeping its aspect ratio.
            string sty = "";

            // These start at the maximums, so if the image cannot be read the caller gets the
            // passed width or height back.
            int temp_height = height;  //设置最大值
            int temp_width = width;

            try
            {
                string path = "upload/";  //末尾有斜杠  根目录的为外置，其他为内置

                // The file is resolved under the upload folder of the application. It is disposed
                // right after its size is read so the file is not held open.
                System.Drawing.Image img = System.Drawing.Image.FromFile(Server.MapPath(path) + pic);

                int oldImgHeight = img.Height;
                int oldImgWidth = img.Width;
                img.Dispose();
                
                

                // Fits by width first and never enlarges. An image no wider than the limit keeps
                // its own size.
                if (oldImgWidth > width)
                {
                    temp_height = oldImgHeight * width / oldImgWidth;  //宽度优先
                    temp_width = width;

                }
                else
                {
                    temp_width = oldImgWidth;    //原尺寸最小
                    temp_height = oldImgHeight;

                }

                // Then fits by height if still too tall. For an 800×600 image with limits 200×100,
                // width fitting gives 200×150. Because 150 > 100, the result becomes 133×100 after
                // integer division.
                if (temp_height > height)  //如果计算高度大于传入的高度，则高度优先  如果宽度大于传入的宽度，则以宽度优先（因为第二步结果一定小于等于传入参数）
                {
                    temp_width = oldImgWidth * height / oldImgHeight;
                    temp_height = height;
                }
        


            }
            catch
            {
            }


            if(type==1)
                sty = temp_width.ToString() ;
            else
                sty = temp_height.ToString();    
            
            
            return sty;
        }

        /// <summary>
        /// Applies the logged-in member's group discount percentage to MemberPrice, but only for
        /// products marked IsDiscount.
        /// </summary>
        public decimal getMemberPrice(string productID)
        {
            ProductDB db = new ProductDB();
            ProductDetails p = db.GetProductDetails(int.Parse(productID));
            if (p.IsDiscount)
            {
                if (WebUtils.CurrentUser != null)
                {
                    int discount = 100;

                    // Group "0" means 100 percent, so the price is unchanged; other groups take
                    // their Discount value from MemberGroupDB.
                    if (WebUtils.CurrentUser.GroupId == "0")
                        discount = 100;
                    else
                    {
                        MemberGroupDB mdb = new MemberGroupDB();
                        MemberGroupDetails mde = mdb.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                        discount = int.Parse(mde.Discount);
                    }
                    // A percent of 100 keeps the price. For example, 50 at 80 percent gives 40.
                    return p.MemberPrice * discount / 100;

                }
                else
                    return p.MemberPrice;
            }
            else
                return p.MemberPrice;
        }

        /// <summary>
        /// Handles the Go button, which runs after Page_Load has loaded config. It checks the typed
        /// page number against the page count and then navigates to that page.
        /// </summary>
        private void btnGo_Click(object sender,EventArgs e)
        {
            // These are the four targets: the all-products list, the category's first page, the
            // category at the typed page, and the all-products list at the typed page.
            string notCatIDUrl = "";
            string catIDUrl="";
            string url = "";
            string notCatIDFirUrl = "";

            try
            {
                if (config.html == "")
                {
                    notCatIDUrl = "List.aspx";
                    catIDUrl = "List.aspx?CatID=" + Request.QueryString["CatID"];
                    url = "List.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + txtGOPage.Text.Trim();
                    notCatIDFirUrl = "List.aspx?Page=" + txtGOPage.Text.Trim();
                }
                else
                {
                    // In static-URL mode the all-products target is categorys.aspx.
                    notCatIDUrl = "categorys.aspx";
                    catIDUrl = "categorys-" + Request.QueryString["CatID"] + "." + config.html;
                    url = "categorys-" + Request.QueryString["CatID"] + "-" + txtGOPage.Text.Trim() + "." + config.html;
                    notCatIDFirUrl = "categorys-0-" + txtGOPage.Text.Trim() + "." + config.html;
                }
                // Uses the same page-size rule as BindProductList, so the total page count here
                // matches the pager.
                int pagesize = config.ProductPageSize;

                if (Request.QueryString["CatID"] != null)
                {
                    int categoryId = Int32.Parse(Request.QueryString["CatID"].Trim());
                    CategoryDB categorydb = new CategoryDB();
                    pagesize = categorydb.GetCategoryDetails(categoryId).ProductPageSize;
                    ProductDB productCatalog = new ProductDB();
                    DataTable products = productCatalog.GetCategoryProductsTable(Int32.Parse(Request.QueryString["CatID"]));
                    // A page number above the total shows the 输入有误 message and sends the visitor
                    // back to the category's first page through a script written into the
                    // response.
                    if (Int32.Parse(txtGOPage.Text.Trim()) > GetTotalPage(products.Rows.Count, pagesize))
                    {
                        Response.Write(WebUtils.ShowMsg("输入有误"));
                        Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + catIDUrl));
                    }
                    else
                        this.Context.Response.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + url);
                }
                else
                {
                    ProductDB productCatalog = new ProductDB();
                    DataTable products = productCatalog.GetCategoryProductsTable(0);
                    // With no CatID the check uses category 0 and the system page size.
                    if (Int32.Parse(txtGOPage.Text.Trim()) > GetTotalPage(products.Rows.Count, pagesize))
                    {
                        Response.Write(WebUtils.ShowMsg("输入有误"));
                        Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + notCatIDUrl));
                    }
                    else
                        this.Context.Response.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + notCatIDFirUrl);
                }
            }
            catch
            {
                // A non-numeric page box or CatID makes Int32.Parse throw and lands here. The same
                // message is shown, with a redirect to the category page or the all-products page.
                Response.Write(WebUtils.ShowMsg("输入有误"));
                if (Request.QueryString["CatID"] != null)
                    Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + catIDUrl));
                else
                    Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + notCatIDUrl));
            }

            
           
            

            
        }



	}
}
