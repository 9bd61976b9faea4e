using System;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// IPS's return page (BackUrl): shows the order of the bill number IPS sends back (billno)
    /// </summary>
    public class OrderReturnBy : System.Web.UI.Page
    {
        public OrderDetails order = new OrderDetails();

        private void Page_Load(object sender, System.EventArgs e)
        {
            OrderDB orderDB = new OrderDB();
            order = orderDB.GetOrderDetails(orderDB.GetOrderID(Request["billno"]));
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
