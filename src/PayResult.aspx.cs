using System;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// Tenpay's return page: shows the order of sp_billno, or of the order number in attach ("订单：{OrderNo}的费用"),
    /// since sp_billno is the order number read as a number and loses its leading zeros
    /// </summary>
    public class PayResult : System.Web.UI.Page
    {
        public OrderDetails order = new OrderDetails();

        private void Page_Load(object sender, System.EventArgs e)
        {
            OrderDB orderDB = new OrderDB();
            int orderID = orderDB.GetOrderID(Request["sp_billno"]);
            string attach = Request["attach"] ?? "";
            if (orderID == 0 && attach.StartsWith("订单：") && attach.EndsWith("的费用"))
                orderID = orderDB.GetOrderID(attach.Substring(3, attach.Length - 6));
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
