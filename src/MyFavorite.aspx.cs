/*
 * Lists the signed-in member's favorite products in a grid and lets the member delete an entry or
 * act on it through the grid's update command. Page_Load loads the configuration, sends a visitor
 * with no current user to the login page, and writes a sign-in message and redirect for a user
 * named "anonymous". On first display it binds the grid. The delete handler removes the favorite
 * identified by the row's data key. The update handler either opens the shopping cart for the
 * row's product or shows the configured shop-stop text, and both then send the browser back to
 * this page.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace MeltaRo.WebUI
{
    public class MyFavorite : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DataGrid dgList;

        private void Page_Load(object sender, System.EventArgs e)
        {
            MeltaRo.Utility.ConfigDB cd = new MeltaRo.Utility.ConfigDB();
            config = cd.GetSystemConfig();
            if (WebUtils.CurrentUser == null)
            {
                string gotourl = "Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MyFavorite.aspx";
                if (config.html != "")
                    gotourl = "Login." + config.html + "?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MyFavorite." + config.html;
                // Response.Redirect ends the response, so Bind is not reached when no user is
                // signed in.
                Response.Redirect(gotourl);
            }
            else
            {
                if (WebUtils.CurrentUser != null)
                {
                    user = WebUtils.CurrentUser;
                    if (WebUtils.CurrentUser.Name == "anonymous")
                    {
                        string gotoUrl = "default.aspx";
                        if (config.html != "")
                            gotoUrl = "index." + config.html;
                        Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                        Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + gotoUrl));
                    }
                }

                if (!IsPostBack)
                    Bind();
            }
        }

        private void Bind()
        {
            MeltaRo.Utility.FavoriteDB wd = new MeltaRo.Utility.FavoriteDB();
            // The grid shows the favorites table for the current member's MemberID.
            dgList.DataSource = wd.GetFavoritesTable(WebUtils.CurrentUser.MemberID);
            dgList.DataBind();
            // Hover colors are added after DataBind, because the grid rows exist only once binding
            // has run.
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
        }
        
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        public string GetFrameCss(string cssMember, string defaultCss)
        {
            if (cssMember.Trim() == "")
                return defaultCss;
            else
                return cssMember;
        }

        public string GetTitlePic(string picMember, string title)
        {
            if (picMember.Trim() != "")
                return "<img src=" + picMember + " border=0 alt=" + title + ">";
            else
                return "<span class=tt>" + title + "</span>";
        }

        /// <summary>
        /// A blank picture path falls back to the generic images/items.gif picture instead of the
        /// title text.
        /// </summary>
        public string GetItemPic(string picMember, string title)
        {
            if (picMember.Trim() != "")
                return "<img src=" + picMember + " border=0 alt=" + title + ">";
            else
                return "<img src=images/items.gif border=0>";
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
            this.dgList.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_UpdateCommand);
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// DataKeys at the clicked row's ItemIndex gives the favorite id, which must parse as an
        /// int. The redirect afterwards loads the page again as a first display, so Bind shows the
        /// list without the deleted row.
        /// </summary>
        private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string gotoUrl = "MyFavorite.aspx";
            if (config.html != "")
                gotoUrl = "MyFavorite." + config.html;
            MeltaRo.Utility.FavoriteDB wd = new MeltaRo.Utility.FavoriteDB();
            wd.DeleteFavorite(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            Response.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + gotoUrl);
        }

        private void dgList_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string gotoUrl = "MyFavorite.aspx";
            if (config.html != "")
                gotoUrl = "MyFavorite." + config.html;
            // When config.ShopStop is true, the row's product opens in the cart; otherwise
            // config.ShopStopWords is shown in an alert.
            if (config.ShopStop)
            {
                MeltaRo.Utility.FavoriteDB wd = new MeltaRo.Utility.FavoriteDB();
                // The favorite is read again by its data key to get its ProductID for the cart
                // link.
                MeltaRo.Utility.FavoriteDetails info = wd.GetFavoriteDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
                // Opens ShoppingCart.aspx with the product id in a window named shopcat, 700 by
                // 650 pixels with scrollbars.
                Response.Write("<script language=javascript>window.open('../../ShoppingCart.aspx?pid=" + info.ProductID.ToString()
                    + "','shopcat','width=700,height=650,scrollbars=yes');</script>");
                // Both branches write a script redirect back to this page, with the configured
                // extension when config.html is set.
                Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + gotoUrl));
            }
            else
            {
                Response.Write("<script language=javascript>alert('" + config.ShopStopWords + "');</script>");
                Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + gotoUrl));
            }
        }
        /// <summary>
        /// Starts with default values and is replaced by the stored configuration in each
        /// Page_Load.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        public MeltaRo.Utility.MemberDetails user = new MeltaRo.Utility.MemberDetails();
    }
}
