using System;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// PayPal's return page (return=OrderComplete.aspx?orderID=): shows the order paid for
    /// </summary>
    public class OrderComplete : System.Web.UI.Page
    {
        public OrderDetails order = new OrderDetails();

        private void Page_Load(object sender, System.EventArgs e)
        {
            OrderDB orderDB = new OrderDB();
            int orderID;
            if (int.TryParse(Request.QueryString["orderID"], out orderID))
                order = orderDB.GetOrderDetails(orderID);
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
