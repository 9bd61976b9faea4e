/*
 * Lists a fixed group of products chosen by the Type query parameter: commend, hot, new or
 * special, matched without regard to case. Page_Load loads the system config and, when caching is
 * on, sets public cache headers that vary by Type and by a string built from the server name.
 * GetCurrentPosition writes the matching breadcrumb text, and BindProductList maps the same Type
 * value to a tag passed to ProductDB.GetTopList.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;
using MeltaRo.WebUI;
using System.Web.Caching;


namespace MeltaRo.WebUI
{
	/// <summary>
	/// ListOther 的摘要说明。
	/// </summary>
	public class ListOther : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.DataList dlProducts;


        /// <summary>
        /// Replaced in Page_Load by the stored system configuration.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();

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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            ConfigDB conDB = new ConfigDB();
            config = conDB.GetSystemConfig();

            //是否缓存处理
            if (config.UseCache)
            {  
                // Public responses expire after config.CacheTime seconds.
                Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
                // Each Type value gets its own cached copy of the page.
                Response.Cache.VaryByParams["Type"] = true;
                // The custom vary string is the host's SERVER_NAME followed by "Resource".
                Response.Cache.SetVaryByCustom(Request.ServerVariables["SERVER_NAME"] + "Resource");
                Response.Cache.SetCacheability(HttpCacheability.Public);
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
            if (picMember.Trim() != "")
                return "<img src="+picMember+" border=0 alt="+title+">";
            else
                return "<span class=tt>" + title + "</span>";

        }


		/// <summary>
		/// 获取当前位置
		/// </summary>
		/// <returns></returns>
        public string GetCurrentPosition()
        {

            string nav = "<a href=Default.aspx>首页</a>";

            // A missing or unrecognised Type leaves only the home link.
            if (Request.QueryString["Type"] != null)
                switch (Request.QueryString["Type"].ToLower())
                {
                    case "commend":
                        nav += " → 推荐商品";
                        break;
                    case "hot":
                        nav += " → 热卖商品";
                        break;
                    case "new":
                        nav += " → 最新商品";
                        break;
                    case "special":
                        nav += " → 特价商品";
                        break;

                }
            
            return nav;
        }

        public void BindProductList()
        {
            // Stays empty for a missing or unrecognised Type and is still passed to GetTopList.
            string topTag = "";
            
            if (Request.QueryString["Type"] != null)
                switch (Request.QueryString["Type"].ToLower())
                {
                    case "commend":
                        topTag = "Commend";
                        break;
                    case "hot":
                        topTag = "Hot";
                        break;
                    case "new":
                        topTag = "New";
                        break;
                    case "special":
                        topTag = "SpecialOffer";
                        break;

                }
            ProductDB topProductCatalog = new ProductDB();
            // Each Type maps to its own tag, and "0" and 100 are passed as the first and third
            // arguments.
            OleDbDataReader topProducts = topProductCatalog.GetTopList("0", topTag, 100);

            this.dlProducts.DataSource = topProducts;
            this.dlProducts.DataBind();
            // Closed after DataBind, because binding reads the reader to the end.
            topProducts.Close();

        }





	}
}
