namespace MeltaRo.WebUI
{
    using MeltaRo.Utility;

    /// <summary>
    /// IPS's return page (BackUrl): shows the order of the bill number IPS sends back (billno)
    /// </summary>
    public class OrderReturnBy : OrderComplete
    {
        protected override int GetReturnedOrderID()
        {
            return new OrderDB().GetOrderID(Request["billno"]);
        }
    }
}
