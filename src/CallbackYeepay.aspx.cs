/*
 * Handles the payment platform's callback for an order. It loads the order named by the OrderID
 * parameter and takes the merchant account and key from that order's payment type. The r0–r9 and
 * hmac query fields are read and passed to Buy.VerifyCallback. A payment counts only when
 * verification succeeds, the returned product ID equals the order number and the amount equals the
 * outstanding balance. An order at PayStatus 0 is then set to status 2 with a remark, and any
 * other outcome writes a tampered-signature message.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using com.yeepay;
using MeltaRo.Utility;
namespace MeltaRo.WebUI
{
	/// <summary>
	/// CallbackYeepay 的摘要说明。
	/// </summary>
	public class CallbackYeepay : System.Web.UI.Page
	{
		/// <summary>
		/// 以下为yeepay初始化参数
		/// </summary>
        public static string merchantId;    //商家在易宝的账号
        /// <summary>
        /// Like merchantId, this is static, so it is shared by all requests to this page in the
        /// application and set again by each callback before verification reads it.
        /// </summary>
        public static string keyValue;      //密钥;
		/// <summary>
		/// 以下为yeepay返回参数
		/// </summary>
        public string sCmd;                //业务类型
        public string sErrorCode;          //处理结果
        public string sTrxId;              //流水号
        public string amount;              //支付金额
        public string cur;                 //交易币种
        public string productId;           //商品ID
        public string orderId;             //订单号
        public string userId;              //用户ID
        public string mp;                  //商户扩展信息
        public string bType;               //通知类型
        public string svrHmac;             //黑盒校验串
		/// <summary>
		/// 回调检验是否成功
		/// </summary>
        public bool isOk; 
        public OrderDetails order = new OrderDetails();
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 业务处理完成后返回支付平台页面的代码
			// 此页面只是易宝解决方案的应答页面，只需判断签名是否一致即可

            OrderDB orderSystem = new OrderDB();
            // The parameter is the internal numeric order ID; a missing or non-numeric value
            // throws.
            int orderID = int.Parse(Request["OrderID"].ToString());
            order = orderSystem.GetOrderDetails(orderID);

            PaymentDB paySystem = new PaymentDB();
            PaymentDetails payInfo = paySystem.GetPaymentDetails(order.PaymentType);
            // Takes the text before the first '|', for example "10001|abc" gives "10001"; a value
            // without '|' is used whole.
            merchantId = payInfo.UserID.Split('|')[0].ToString(); ;    //商家在易宝的账号
            keyValue = payInfo.PrivateKey; //密钥;

			// 接受传递参数
            sCmd = Request.QueryString["r0_Cmd"];
            sErrorCode = Request.QueryString["r1_Code"];
            sTrxId = Request.QueryString["r2_TrxId"];
            amount = Request.QueryString["r3_Amt"];
            cur = Request.QueryString["r4_Cur"];
            productId = Request.QueryString["r5_Pid"];
            orderId = Request.QueryString["r6_Order"];
            userId = Request.QueryString["r7_Uid"];
            mp = Request.QueryString["r8_MP"];
            bType = Request.QueryString["r9_BType"];
            svrHmac = Request.QueryString["hmac"];
            // The merchant ID, key and every returned field are passed in the platform's field
            // order, and the result is kept in isOk.
            isOk = Buy.VerifyCallback ( merchantId,
                                        keyValue,
                                        sCmd,
                                        sErrorCode,
                                        sTrxId,
                                        amount,
                                        cur,
                                        productId,
                                        orderId,
                                        userId,
                                        mp,
                                        bType,
                                        svrHmac);
            // The returned product ID must equal the order number, and the amount must equal the
            // fixed-point balance text, for example "99.00".
            if (isOk && productId == order.OrderNo && amount == string.Format("{0:f}", order.TotalPrice - order.AdvancePayment))
            {
                Response.Write ("SUCCESS交易成功!<br>商家订单号:"+ orderId+"<br>交易金额:"+ amount+"<br>YeePay易宝交易流水号:" + sTrxId + "<BR>");

                //订单状态变更方式是。在线支付完成后，等待后台确认为完成
                if (order.PayStatus == 0)
                {
                    string remark = "<font color=red>Modified By YeePay易宝支付,本次在线交易号:" + orderId + ",完成时间:" + DateTime.Now.ToString() + "</font><br>";
                    // The status moves from 0 to 2 only, so repeated callbacks for a paid order
                    // write no new remark.
                    orderSystem.UpdateOrderPayStatus(orderID, 2, remark);
                }
            }
            else 
                Response.Write("交易签名被篡改");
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
