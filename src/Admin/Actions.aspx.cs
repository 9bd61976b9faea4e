/*
 * Command endpoint with no controls. When an Action query value is present, a switch picks one
 * admin operation. Each case except ClearCache first calls CheckPower with a permission name, then
 * writes the change and redirects to the page that manages that data. Most cases read an id and
 * the current flag from the query string and store the opposite value, so the link carries the
 * state shown to the admin and the request flips it. Action names not listed fall through the
 * switch and do nothing. A missing or malformed parameter throws from Trim or int.Parse.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;


namespace MeltaRo.WebUI.Admin
{
    public class Actions : System.Web.UI.Page
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        public string strChallenge = "";
        public bool uKeyEnabled = false;
        public string strUKeyCode = "";

        private void Page_Load(object sender, System.EventArgs e)
        {
            MeltaRo.Utility.ConfigDB configura = new MeltaRo.Utility.ConfigDB();
            config = configura.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;
            // Without an Action value, nothing but the configuration load happens.
            if (Request.QueryString["Action"] != null)
            {
                //实例化类
                ProductDB pdb = new ProductDB();
                ArticleCategoryDB acdb = new ArticleCategoryDB();
                LinkDB ldb = new LinkDB();
                ADDB ad = new ADDB();
                PollDB pollDB = new PollDB();
                CategoryDB cat = new CategoryDB();

                string act = Request.QueryString["Action"].Trim();
                switch (act)
                {
                    case "DeleteFieldItem":
                        // CheckPower must come before the write: it ends the request when the
                        // permission is missing, so the operation below is never reached.
                        CheckPower("ProductManage");
                        int ItemID = int.Parse(Request.QueryString["ItemID"].Trim());
                        pdb.DeleteCustomFieldItem(ItemID);
                        Response.Redirect("ProductCustomField.aspx?productID=" + Request.QueryString["pid"]);
                        break;
                    // This case sets the currency given by CID as the default; it deletes nothing
                    // here.
                    case "DeleteCurrency":
                        CheckPower("Currency");
                        //设置默认货币
                        MeltaRo.Utility.CurrencyDB currencyDb = new CurrencyDB();
                        currencyDb.SetDefaultCurrency(int.Parse(Request.QueryString["CID"].Trim()));
                        Response.Redirect("Currency.aspx?Action=Manage");
                        break;
                    case "ChangeInNav":
                        CheckPower("ProductCategory");
                        // 改变导航分类属性 
                        cat.ChangeInNavStatus(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Status"].Trim() == "True" ? false : true);
                        Response.Redirect("Category.aspx");
                        break;
                    case "ChangeInBar":
                        CheckPower("ProductCategory");
                        // 改变导航栏引用
                        cat.ChangeInBarStatus(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Status"].Trim() == "True" ? false : true);
                        Response.Redirect("Category.aspx");
                        break;
                    case "ChangeIsShow":
                        CheckPower("ProductCategory");
                        //改变显示状态
                        cat.ChangeIsShowStatus(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Status"].Trim() == "True" ? false : true);
                        Response.Redirect("Category.aspx");
                        break;
                    case "ChangeCatActive":
                        CheckPower("ProductCategory");
                        // 改变启用状态
                        cat.ChangeActiveStatus(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Status"].Trim() == "True" ? false : true);
                        Response.Redirect("Category.aspx");
                        break;
                    case "ChangeCatSort":
                        CheckPower("ProductCategory");
                        //改变分类排序
                        cat.ChangeCatSort(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Type"].Trim());
                        Response.Redirect("Category.aspx");
                        break;
                    case "ChangeProductStatus":
                        CheckPower("ProductManage");
                        //改变商品状态
                        int status = int.Parse(Request.QueryString["Status"].Trim()) == 0 ? 1 : 0;

                        pdb.ChangeProductStatus(int.Parse(Request.QueryString["pid"].Trim()), status);
                        // Keyword and CatID are appended as received, so the product list reopens
                        // with the same filter.
                        Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
                        break;
                    case "ChangeProductIsForSale":
                        CheckPower("ProductManage");
                        //改变商品是否出售状态
                        int isForSale = int.Parse(Request.QueryString["IsForSale"].Trim()) == 0 ? 1 : 0;
                        pdb.ChangeProductIsForSale(int.Parse(Request.QueryString["pid"].Trim()), isForSale);
                        Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
                        break;
                    case "ChangePCommend":
                        CheckPower("ProductManage");
                        //设置为推荐商品/取消推荐商品
                        int isCommend = (Request.QueryString["IsCommend"].Trim().ToLower() == "true" ? 1 : 0);
                        pdb.ChangeProductCommend(int.Parse(Request.QueryString["PID"].Trim()), isCommend);
                        Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
                        break;
                    case "ChangePSpecial":
                        CheckPower("ProductManage");
                        //设置为特价商品/取消特价商品
                        int isSpecial = (Request.QueryString["IsSpecial"].Trim().ToLower() == "true" ? 1 : 0);
                        pdb.ChangeProductSpecial(int.Parse(Request.QueryString["PID"].Trim()), isSpecial);
                        Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
                        break;
                    case "ChangePHot":
                        CheckPower("ProductManage");
                        //设置为热门商品/取消热门商品
                        int isHot = (Request.QueryString["IsHot"].Trim().ToLower() == "true" ? 1 : 0);
                        pdb.ChangeProductHot(int.Parse(Request.QueryString["PID"].Trim()), isHot);
                        Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
                        break;
                    case "ChangePVirtual":
                        CheckPower("ProductManage");
                        //设置为虚拟商品/取消虚拟商品
                        int isVirtual = (Request.QueryString["IsVirtual"].Trim().ToLower() == "true" ? 1 : 0);
                        pdb.ChangeProductVirtual(int.Parse(Request.QueryString["PID"].Trim()), isVirtual);
                        Response.Redirect("Product.aspx?keyword=" + Request.QueryString["Keyword"] + "&CatID=" + Request.QueryString["CatID"]);
                        break;
                    case "ChangePaymentStatus":
                        CheckPower("Payment");
                        //修改支付方式状态
                        PaymentDB paymentDb = new PaymentDB();
                        int paymentID = int.Parse(Request.QueryString["PaymentID"].Trim());
                        // This is a string compare: "1" gives 0, and any other text, such as "0"
                        // or "2", gives 1.
                        int paymentStatus = Request.QueryString["Status"].Trim() == "1" ? 0 : 1;
                        paymentDb.ChangePaymentStatus(paymentID, paymentStatus);
                        Response.Redirect("Payment.aspx?Action=Manage");
                        break;
                    case "ChangeHelpSort":
                        CheckPower("HelpCategory");
                        //提升降低帮助信息分类排序
                        acdb.ChangeSort(int.Parse(Request.QueryString["CategoryID"].Trim()), Request.QueryString["Type"].Trim());
                        Response.Redirect("HelpCategory.aspx");
                        break;
                    case "ChangeHelpInNav":
                        CheckPower("HelpCategory");
                        //改变帮助信息在导航条中的显示
                        acdb.ChangeInNavStatus(int.Parse(Request.QueryString["CatID"].Trim()), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("HelpCategory.aspx");
                        break;
                    case "ChangeLinkSort":
                        CheckPower("Link");
                        //提升降低导航分类排序
                        ldb.ChangeSort(int.Parse(Request.QueryString["LinkID"].Trim()), Request.QueryString["Type"].Trim());
                        // passType is forwarded as the Link page's type parameter, so the same
                        // link list is shown again.
                        Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
                        break;
                    case "ChangeLinkInNav":
                        CheckPower("Link");
                        //改变导航分类在导航条中的显示
                        ldb.ChangeInNavStatus(int.Parse(Request.QueryString["LinkID"].Trim()), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
                        break;
                    case "ChangeLinkHome":
                        CheckPower("Link");
                        //改变导航分类在首页的显示
                        ldb.ChangeInNavHome(int.Parse(Request.QueryString["LinkID"].Trim()), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("Link.aspx?type=" + Request.QueryString["passType"]);
                        break;
                    case "ChangeADInNav":
                        CheckPower("AD");
                        //改变广告在导航条中的显示
                        ad.ChangeInNavStatus(int.Parse(Request.QueryString["ADID"].Trim()), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("AD.aspx");
                        break;
                    case "ChangePollMultiple":
                        CheckPower("Poll");
                        //改变问卷是否多选
                        pollDB.UpdatePollMultiple(int.Parse(Request.QueryString["PollID"]), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("Poll.aspx");
                        break;
                    case "ChangePollinIndex":
                        CheckPower("Poll");
                        //改变问卷是否显示在首页
                        pollDB.UpdatePollinIndex(int.Parse(Request.QueryString["PollID"]), Request.QueryString["Status"].Trim() == "1" ? 0 : 1);
                        Response.Redirect("Poll.aspx");
                        break;
                    // No permission is checked, and this case only writes the message and the
                    // redirect script; no cache is touched in this code.
                    case "ClearCache":
                        Response.Write(WebUtils.ShowMsg("缓存已清除"));
                        Response.Write(WebUtils.Redirect("Main.aspx"));
                        break;
                }
            }
        }

        /// <summary>
        /// 当前管理员没有该权限时提示并结束请求
        /// </summary>
        private void CheckPower(string power)
        {
            AdminDB adminDB = new AdminDB();
            // Power and the name are both wrapped in commas, so only whole entries match. Power
            // "Poll,Link" becomes ",Poll,Link,", which contains ",Link," but not ",Lin,". A space
            // after a comma stops a match: "Poll, Link" does not contain ",Link,".
            if (("," + adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power + ",").IndexOf("," + power + ",") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                // Response.End ends the request here, so the calling switch case never performs
                // its operation.
                Response.End();
            }
        }

        #region Web Form Designer generated code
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
