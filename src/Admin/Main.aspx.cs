/*
 * Builds the admin home page. On first load it binds the newest members and the links fetched with
 * the "nopass" filter, and it pulls two news texts from remote web-service proxies, falling back
 * to empty strings when a call fails. It also sends a request carrying the current page URL to a
 * remote address and ignores any error. Helpers such as GetCount and GetMemberName are called from
 * the markup, and the RSS button regenerates four product feeds as XML files on disk.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Net;
using System.IO;
using System.Xml;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// Main 的摘要说明。
    /// </summary>
    public class Main : System.Web.UI.Page
    {
        #region 控件
        protected System.Web.UI.WebControls.DataGrid dgOrderList;
        protected System.Web.UI.WebControls.DataGrid dgMember;
        protected System.Web.UI.WebControls.DataGrid dgLink;
        protected System.Web.UI.WebControls.ImageButton imbRss;
        #endregion

        #region 变量
        /// <summary>
        /// config is read on every request and also supplies the site title, URL and link extension
        /// for the RSS feeds.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();
        public string news;
        public string estoreunionnews;
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;
        #endregion
        /// <summary>
        /// Proxies for the remote news services, created by field initializers before Page_Load
        /// runs.
        /// </summary>
        LorriRen.xpshopwebsite.MeltaRoWebSite meltaroWebSite = new LorriRen.xpshopwebsite.MeltaRoWebSite();
        LorriRen.Message.Message messageServer = new LorriRen.Message.Message();

        #region  页面装载
        private void Page_Load(object sender, System.EventArgs e)
        {
            
            //工业认证部分
            ConfigDB cdb = new ConfigDB();
            config = cdb.GetSystemConfig();
            // The challenge string, the UKey flag and the UKey code are exposed as public fields
            // so the page markup can use them.
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;

            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)
            {
                // The grids bind only on the first request; later postbacks, such as the RSS
                // button, rely on view state.
                BindMember();
                BindLink();

                // Each remote call sits in its own try block, so one failing service leaves the
                // other news text and the rest of the page intact. When a call fails, the markup
                // sees an empty string.
                try
                {
                    news = meltaroWebSite.GetNews();
                }
                catch
                {
                    news = "";
                }
                try
                {
                    estoreunionnews = messageServer.GetNews();
                }
                catch
                {
                    estoreunionnews = "";
                }
                // Errors from this outgoing request are swallowed so the page still renders when
                // the remote host cannot be reached.
                try
                {
                    Uri url = new Uri("http://www.shopvendor.example/Receive.aspx?Url=" + Request.Url);
                    WebRequest myRequest = WebRequest.Create(url);
                    Stream st = myRequest.GetResponse().GetResponseStream();
                }
                catch { }
            }
        }
        #endregion

        #region  数据绑定
        /// <summary>
        /// Binds up to topNum newest orders from a data reader and closes the reader after
        /// DataBind. It then adds row hover colours, which needs the items that binding creates.
        /// </summary>
        public void BindOrder(int topNum)
        {

            OrderDB orderDB = new OrderDB();
            OleDbDataReader dr;
            dr = orderDB.GetNewOrders(topNum);
            dgOrderList.DataSource = dr;
            dgOrderList.DataBind();
            dr.Close();
            for (int i = 0; i < dgOrderList.Items.Count; i++)
            {
                dgOrderList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#ffffff'");
                dgOrderList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#EDF6FF'");
            }
        }
        private void BindMember()
        {
            MemberDB memberDB = new MemberDB();
            dgMember.DataSource = memberDB.GetTop10Members();
            dgMember.DataBind();
            for (int i = 0; i < dgMember.Items.Count; i++)
            {
                dgMember.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#ffffff'");
                dgMember.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#EDF6FF'");
            }
        }
        private void BindLink()
        {

            LinkDB linkDB = new LinkDB();
            OleDbDataReader dr;
            // The reader is closed right after DataBind, the same pattern BindOrder uses.
            dr = linkDB.GetLinks("nopass");
            dgLink.DataSource = dr;
            dgLink.DataBind();
            dr.Close();
            for (int i = 0; i < dgLink.Items.Count; i++)
            {
                dgLink.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#ffffff'");
                dgLink.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#EDF6FF'");
            }
        }

        public string GetMemberName(string memberID)
        {
            MemberDB memberDB = new MemberDB();
            // memberID arrives as text from the grid and is parsed, so a non-numeric value throws
            // FormatException.
            return memberDB.GetMemberDetails(int.Parse(memberID)).Name;
        }

        /// <summary>
        /// type 1 reports product reviews, 2 order messages and 3 guest messages without replies;
        /// any other value returns an empty string. The count is queried once for the test and
        /// again for the text. For example, type 2 with 3 unreplied messages yields "(有3条未回复的留言)",
        /// and with none it yields "没有留言".
        /// </summary>
        public string GetCount(int type)
        {
            ReviewDB reviewDB = new ReviewDB();
            string count = "";
            // Without braces, the inner if/else pairs with this if alone, so that else applies
            // only when type is 1.
            if (type == 1)
                if (reviewDB.GetProductReviewsNoReply() != 0)
                    count = "(有" + reviewDB.GetProductReviewsNoReply().ToString() + "条未回复的评论)";
                else
                    count = "没有评论";
            if (type == 2)
            {
                OrderReviewDB orderReviewDB = new OrderReviewDB();
                if (orderReviewDB.GetOrderReviewsNoReply() != 0)
                    count = "(有" + orderReviewDB.GetOrderReviewsNoReply().ToString() + "条未回复的留言)";
                else
                    count = "没有留言";
            }
            if (type == 3)
                if (reviewDB.GetGuestNoReply() != 0)
                    count = "(有" + reviewDB.GetGuestNoReply().ToString() + "条未回复的留言)";
                else
                    count = "没有留言";
            return count;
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
            this.imbRss.Click += new System.Web.UI.ImageClickEventHandler(this.imbRss_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        #region imbRss_Click 生成Rss格式介绍文档
        /// <summary>
        /// Each of the four blocks below repeats one pattern for a different product filter: New,
        /// Commend, SpecialOffer and Hot. A filter that returns no rows writes no file, so the
        /// previous feed file on disk stays as it was.
        /// </summary>
        private void imbRss_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            //新品
            ProductDB productDB = new ProductDB();
            DataTable tbProducts = productDB.GetProducts("", "", "", "0", "New", "").Tables[0];
            if (tbProducts.Rows.Count > 0)
            {
                XmlDocument xmldoc = new XmlDocument();

                // The header declares gb2312 and RSS 2.0. The channel title, description and link
                // come from config and a localized string.
                string xml = "<?xml version='1.0' encoding='gb2312' ?><rss version='2.0'><channel>";
                xml = xml + "<title>" + config.SiteTitle + "</title> ";
                xml = xml + "<description>" + WebUtils.GetString("NewProducts") + " - " + config.SiteTitle + "</description> ";
                xml = xml + "<link>" + config.SiteUrl + "</link> ";
                xml += "<language>zh-cn</language>";
                foreach (DataRow dr in tbProducts.Rows)
                {
                    xml += "<item>";
                    // Item text goes inside CDATA sections so markup characters in names and
                    // descriptions are not parsed as tags.
                    xml = xml + "<title><![CDATA[" + dr["Name"].ToString() + "]]> </title>";
                    if (config.html != "" && config.html != null)
                        xml = xml + "<link><![CDATA[http://" + Request.Url.ToString().ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0].Split(':')[0] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "products-" + dr["ProductID"].ToString() + "." + config.html + "]]> </link>";
                    else
                        xml = xml + "<link><![CDATA[http://" + Request.Url.ToString().ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0].Split(':')[0] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "show.aspx?pid=" + dr["ProductID"].ToString() + "]]> </link>";
                    xml = xml + "<description><![CDATA[ " + dr["ShortDesc"].ToString() + "]]> </description>";
                    // AddTime is parsed back from its string form and rewritten as year-month-day
                    // and hour:minute.
                    xml = xml + "<pubDate><![CDATA[" + String.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Parse(dr["AddTime"].ToString())) + "]]> </pubDate>";
                    xml += "</item>";
                }
                xml += "</channel></rss>";
                // LoadXml parses the assembled text and throws if it is not well-formed, before
                // anything is saved. Save then overwrites ../rss/products.xml relative to this
                // page.
                xmldoc.LoadXml(xml);
                xmldoc.Save(Server.MapPath("../rss/products.xml"));
            }
            //推荐
            DataTable tbCProducts = productDB.GetProducts("", "", "", "0", "Commend", "").Tables[0];
            if (tbCProducts.Rows.Count > 0)
            {
                XmlDocument xmldoc = new XmlDocument();
                string xml = "<?xml version='1.0' encoding='gb2312' ?><rss version='2.0'><channel>";
                xml = xml + "<title>" + config.SiteTitle + "</title> ";
                xml = xml + "<description>" + WebUtils.GetString("CommendProducts") + " - " + config.SiteTitle + "</description> ";//推荐商品
                xml = xml + "<link>" + config.SiteUrl + "</link> ";
                xml += "<language>zh-cn</language>";
                foreach (DataRow dr in tbCProducts.Rows)
                {
                    xml += "<item>";
                    xml = xml + "<title><![CDATA[" + dr["Name"].ToString() + "]]> </title>";
                    if (config.html != "" && config.html != null)
                        xml = xml + "<link><![CDATA[http://" + Request.Url.ToString().ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0].Split(':')[0] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "products-" + dr["ProductID"].ToString() + "." + config.html + "]]> </link>";
                    else
                        xml = xml + "<link><![CDATA[http://" + Request.Url.ToString().ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0].Split(':')[0] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "show.aspx?pid=" + dr["ProductID"].ToString() + "]]> </link>";
                    xml = xml + "<description><![CDATA[ " + dr["ShortDesc"].ToString() + "]]> </description>";
                    xml = xml + "<pubDate><![CDATA[" + String.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Parse(dr["AddTime"].ToString())) + "]]> </pubDate>";
                    xml += "</item>";
                }
                xml += "</channel></rss>";
                xmldoc.LoadXml(xml);
                xmldoc.Save(Server.MapPath("../rss/CProducts.xml"));
            }
            //特价
            DataTable tbSProducts = productDB.GetProducts("", "", "", "0", "SpecialOffer", "").Tables[0];
            if (tbSProducts.Rows.Count > 0)
            {
                XmlDocument xmldoc = new XmlDocument();
                string xml = "<?xml version='1.0' encoding='gb2312' ?><rss version='2.0'><channel>";
                xml = xml + "<title>" + config.SiteTitle + "</title> ";
                xml = xml + "<description>" + WebUtils.GetString("SpecialProducts") + " - " + config.SiteTitle + "</description> ";
                xml = xml + "<link>" + config.SiteUrl + "</link> ";
                xml += "<language>zh-cn</language>";
                foreach (DataRow dr in tbSProducts.Rows)
                {
                    xml += "<item>";
                    xml = xml + "<title><![CDATA[" + dr["Name"].ToString() + "]]> </title>";
                    if (config.html != "" && config.html != null)
                        xml = xml + "<link><![CDATA[http://" + Request.Url.ToString().ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0].Split(':')[0] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "products-" + dr["ProductID"].ToString() + "." + config.html + "]]> </link>";
                    else
                        xml = xml + "<link><![CDATA[http://" + Request.Url.ToString().ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0].Split(':')[0] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "show.aspx?pid=" + dr["ProductID"].ToString() + "]]> </link>";
                    xml = xml + "<description><![CDATA[ " + dr["ShortDesc"].ToString() + "]]> </description>";
                    xml = xml + "<pubDate><![CDATA[" + String.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Parse(dr["AddTime"].ToString())) + "]]> </pubDate>";
                    xml += "</item>";
                }
                xml += "</channel></rss>";
                xmldoc.LoadXml(xml);
                xmldoc.Save(Server.MapPath("../rss/SProducts.xml"));
            }
            //热销产品
            DataTable tbHProducts = productDB.GetProducts("", "", "", "0", "Hot", "").Tables[0];
            if (tbHProducts.Rows.Count > 0)
            {
                XmlDocument xmldoc = new XmlDocument();
                string xml = "<?xml version='1.0' encoding='gb2312' ?><rss version='2.0'><channel>";
                xml = xml + "<title>" + config.SiteTitle + "</title> ";
                xml = xml + "<description>" + WebUtils.GetString("HotProducts") + " - " + config.SiteTitle + "</description> ";
                xml = xml + "<link>" + config.SiteUrl + "</link> ";
                xml += "<language>zh-cn</language>";
                foreach (DataRow dr in tbHProducts.Rows)
                {
                    xml += "<item>";
                    xml = xml + "<title><![CDATA[" + dr["Name"].ToString() + "]]> </title>";
                    if (config.html != "" && config.html != null)
                        xml = xml + "<link><![CDATA[http://" + Request.Url.ToString().ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0].Split(':')[0] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "products-" + dr["ProductID"].ToString() + "." + config.html + "]]> </link>";
                    else
                        xml = xml + "<link><![CDATA[http://" + Request.Url.ToString().ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0].Split(':')[0] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "show.aspx?pid=" + dr["ProductID"].ToString() + "]]> </link>";
                    xml = xml + "<description><![CDATA[ " + dr["ShortDesc"].ToString() + "]]> </description>";
                    xml = xml + "<pubDate><![CDATA[" + String.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Parse(dr["AddTime"].ToString())) + "]]> </pubDate>";
                    xml += "</item>";
                }
                xml += "</channel></rss>";
                xmldoc.LoadXml(xml);
                xmldoc.Save(Server.MapPath("../rss/HProducts.xml"));
            }
            // The message and redirect script are written only after all four feeds. A parse error
            // in any feed stops the handler before them and leaves the earlier feeds already
            // saved.
            Response.Write(WebUtils.ShowMsg("生成成功"));
            Response.Write(WebUtils.Redirect("main.aspx"));
        }

        #endregion
    }
}
