/*
 * Renders one article page. On the first load it fetches the site configuration and the article
 * whose id is in the query string, and keeps both in public fields for the markup. The other
 * public methods are helpers called from the markup. BindTopNav fills dlTopNav with the bar
 * categories, and GetNavList builds a two-level category link list. GetNavLink, GetFrameCss and
 * GetTitlePic choose a link, style or title, with a fallback when the stored value is blank.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// Bulletin 的摘要说明。
	/// </summary>
	public class Bulletin : System.Web.UI.Page
	{
	
        public ConfigDetails config = new ConfigDetails();
        public ArticleDetails article = new ArticleDetails();
		protected System.Web.UI.WebControls.DataList dlTopNav;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
                ConfigDB configDB = new ConfigDB();
                config = configDB.GetSystemConfig();

                ArticleDB articleDB = new ArticleDB();
                // A missing or non-numeric id makes int.Parse throw.
                article = articleDB.GetArticleDetails(int.Parse(Request.QueryString["id"]));
			}
		}

        /// <summary>
        /// 获取资源字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        public void BindTopNav()
        {
            MeltaRo.Utility.CategoryDB categoryDB = new MeltaRo.Utility.CategoryDB();
            OleDbDataReader dr = categoryDB.GetCategoriesInBar();
            dlTopNav.DataSource = dr;
            dlTopNav.DataBind();
            // The reader is closed only after DataBind has consumed all of its rows.
            dr.Close();
        }



        /// <summary>
        /// 获取导航链接
        /// </summary>
        /// <param name="categoryID"></param>
        /// <param name="categoryName"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public string GetNavLink(string categoryID,string categoryName,string url)
        {
            // A blank stored URL falls back to the category list page, for example ID 5 gives
            // List.aspx?CatID=5.
            if(url.Trim() == "")
                url = "List.aspx?CatID=" + categoryID;
            return "<a href='" + url + "'>" + categoryName + "</a>";
        }

        public string GetFrameCss(string cssMember,string defaultCss)
        {
            // Empty or whitespace-only cssMember yields defaultCss.
            if(cssMember.Trim() == "")
                return defaultCss;
            else
                return cssMember;
        }

        public string GetTitlePic(string picMember,string title)
        {
            // Without a picture the title appears as styled text; otherwise it becomes the image's
            // alt text.
            if(picMember.Trim() == "")
                return "<span class=tt>" + title + "</span>";
            else
                return "<img src=" + picMember + " border=0 alt=" + title + ">";
        }

        /// <summary>
        /// 获取商品分类
        /// </summary>
        /// <returns></returns>
        public string GetNavList()
        {
            string result = "";
            MeltaRo.Utility.CategoryDB categoryDB = new MeltaRo.Utility.CategoryDB();
            // Top-level categories are those under parent 0; for each one a second reader lists
            // its children while the outer reader is still open, so one extra query runs per
            // top-level category.
            OleDbDataReader dr = categoryDB.GetSubCategories(0);
            while(dr.Read())
            {
                // Each top-level entry yields a bold link, " --- ", its child links separated by
                // spaces, and then a <br>.
                result = result + "<a href='List.aspx?CatID=" + dr["CategoryID"].ToString() + "'><b>" + dr["Name"].ToString() + "</b></a> --- ";
                OleDbDataReader subdr = categoryDB.GetSubCategories(int.Parse(dr["CategoryID"].ToString()));
                while(subdr.Read())
                {
                    result = result + "<a href='List.aspx?CatID=" + subdr["CategoryID"].ToString() + "'>" + subdr["Name"].ToString() + "</a> ";
                }
                subdr.Close();
                result = result + "<br>";
            }
            dr.Close();
            return result;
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
