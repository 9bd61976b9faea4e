namespace MeltaRo.WebUI
{
    using MeltaRo.Utility;

    /// <summary>
    /// Tenpay's return page: shows the order of sp_billno, or of the order number in attach ("订单：{OrderNo}的费用"),
    /// since sp_billno is the order number read as a number and loses its leading zeros
    /// </summary>
    public class PayResult : OrderComplete
    {
        protected override int GetReturnedOrderID()
        {
            OrderDB orderDB = new OrderDB();
            int orderID = orderDB.GetOrderID(Request["sp_billno"]);
            string attach = Request["attach"] ?? "";
            if (orderID == 0 && attach.StartsWith("订单：") && attach.EndsWith("的费用"))
                orderID = orderDB.GetOrderID(attach.Substring(3, attach.Length - 6));
            return orderID;
        }
    }
}
