/*
 * Shows the products of one category in a grid, with a category dropdown for switching. Page_Load
 * loads the shop configuration, takes CatID from the query string with 0 as default, optionally
 * turns on public output caching, and fills the dropdown and the grid on the first request only.
 * The Go button redirects to the page for the chosen category, and the grid's header cells get
 * their text from resource strings as rows are bound.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.OleDb;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;

    public class Price : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected System.Web.UI.WebControls.Button btnGo;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        /// <summary>
        /// Replaced by the stored system configuration on every Page_Load, before any handler reads
        /// it.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB conf = new ConfigDB();
            config = conf.GetSystemConfig();
            string catid = "0";
            if(Request.QueryString["CatID"]!=null)
                catid = Request.QueryString["CatID"];
        
            if(this.config.UseCache)
            {
                // The cached page lives for CacheTime seconds and is kept separately per CatID
                // value and per server name.
                Response.Cache.SetExpires(DateTime.Now.AddSeconds(this.config.CacheTime));
                Response.Cache.VaryByParams["CatID"]=true;
                Response.Cache.SetVaryByCustom(Request.ServerVariables["SERVER_NAME"]+"Resource");
                Response.Cache.SetCacheability(System.Web.HttpCacheability.Public);
            }
            if(!IsPostBack)
            {
                BindCategories();
                // int.Parse throws a FormatException when CatID is not a whole number.
                BindSubCatList(int.Parse(catid));
            }
        }
    
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        

        private void BindCategories()
        {
            this.ddlCategory.Items.Clear();
            ListItem controlItem1 = new ListItem(GetResourceString("Search_AllCategory"),"0");
            this.ddlCategory.Items.Add(controlItem1);
            CategoryDB catDB = new CategoryDB();
            System.Data.DataTable dt = catDB.GetSortCategories(true,false,false,false,false);
            
            for(int i=0;i<dt.Rows.Count;i++)
            {
                string str="";
                // Each Depth level adds one full-width space, so a row at Depth 2 shows as two
                // spaces, then ├ and the name.
                for(int j=0;j<(int)dt.Rows[i]["Depth"];j++)
                    str += "　";
                
                ListItem controlItem = new ListItem(str+"├"+dt.Rows[i]["Name"].ToString(),dt.Rows[i]["CategoryID"].ToString());
                this.ddlCategory.Items.Add(controlItem);
                // Marks the entry whose CategoryID equals the trimmed CatID from the query string,
                // so the dropdown shows the category being listed.
                if (Request.QueryString["CatID"]!=null)
                if (dt.Rows[i]["CategoryID"].ToString()==Request.QueryString["CatID"].Trim())
                    controlItem.Selected = true;
            }
            
            dt.Clear();
        }


        public void BindSubCatList(int catID)
        {
            ProductDB product = new ProductDB();
            System.Data.DataTable dt = product.GetCategoryProductsTable(catID); 
            this.dgList.DataSource = dt;
            this.dgList.DataBind();
        }


        #region Method
        /// <summary>
        /// 获取CSS样式
        /// </summary>
        public string GetFrameCss(string cssMember,string defaultCss)
        {
            return (cssMember.Trim()=="")? defaultCss:cssMember;
        }

        public string GetTitlePic(string picMember,string title)
        {
            string titlePic="";
            // A non-blank picture path yields an img tag with the title as its alt text; otherwise
            // the title is shown as text in a span.
            if(picMember.Trim()!="")
                titlePic = "<img src=" + picMember + " border=0 alt="+title+">";
            else
                titlePic = "<span class=tt>" + title + "</span>";
            return titlePic;
        }

        public string GetPrice(string price,string id)
        {
            string strprice=string.Format("{0:c}",price);
            ProductDB product = new ProductDB();
            // Each call makes one product lookup by the parsed id.
            ProductDetails prod = product.GetProductDetails(int.Parse(id));
            // The out-of-stock label replaces the price when the product is not for sale, or when
            // StorageAlert is 2 and stock is zero or below.
            if (prod.IsForSale==false)
                strprice="缺货";
            if (this.config.StorageAlert==2 && prod.Storage<=0)
                strprice="缺货";
            return strprice;
        }
        /// <summary>
        /// 获取当前币种符号
        /// </summary>
        /// <returns>返回当前币种符号</returns>
        public string GetCurrency()
        {
            CurrencyDB currency = new CurrencyDB();
            return currency.GetDefaultCurrencySign();
        }
        #endregion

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
            this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
            this.dgList.ItemDataBound += new DataGridItemEventHandler(dgList_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void btnGo_Click(object sender, System.EventArgs e)
        {
            // With selected value 5 this gives Price.aspx?CatID=5, or Price-5.htm when config.html
            // is htm; either is then prefixed with a slash and the ShopFolder setting.
            string goto_url = "Price.aspx?CatID=" + this.ddlCategory.SelectedItem.Value;
            if(this.config.html!="")
                goto_url = "Price-"+ this.ddlCategory.SelectedItem.Value + "." + this.config.html;
            Response.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"]+goto_url);
        }

        private void dgList_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            ListItemType lit = e.Item.ItemType;
            // Only the header row is changed; the grid must have at least five cells in it.
            if (lit == ListItemType.Header)
            {
                e.Item.Cells[0].Text=GetResourceString("ProductName");
                e.Item.Cells[1].Text=GetResourceString("ProductNo");
                e.Item.Cells[2].Text=GetResourceString("ShortDesc");
                e.Item.Cells[3].Text=GetResourceString("Search_Price");
                e.Item.Cells[4].Text=GetResourceString("Remark");
            }
        }
    }
}
