/*
 * Handles the payment gateway's return request for an order. The returned order number is mapped
 * to the internal order, whose payment type supplies the merchant key. The MAC string is rebuilt
 * from the returned fields plus that key and hashed with MD5 in uppercase. The result shows
 * success only when this digest equals the posted mac, the amount equals the order's outstanding
 * balance and succeed is "Y". An order still at PayStatus 0 is then set to status 2 with a remark,
 * and the order number, amount and result fill the three labels.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Security.Cryptography;
using System.Web.Security;

using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// BillReceive 的摘要说明。
	/// </summary>
	public class BillReceive : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Lab_orderid;
		protected System.Web.UI.WebControls.Label Lab_amount;
		protected System.Web.UI.WebControls.Label Lab_result;
        public OrderDetails order = new OrderDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
                OrderDB orderSystem = new OrderDB();
                // The gateway's order number is turned into the internal integer ID; a missing
                // orderid parameter makes ToString throw.
                int orderID = orderSystem.GetOrderID(Request["orderid"].ToString());
                order = orderSystem.GetOrderDetails(orderID);

                PaymentDB paySystem = new PaymentDB();
                PaymentDetails payInfo = paySystem.GetPaymentDetails(order.PaymentType);
                string Key = payInfo.PrivateKey; //密钥;

				string	merchant_id = Request["merchant_id"].ToString();// 人民币网关账号，该账号为11位人民币网关商户编号+01,该值与提交时相同。 
				string	orderid = Request["orderid"].ToString();//获取订单号
				string	amount = Request["amount"].ToString(); //获取总金额
				string	date = Request["date"].ToString(); //商户提交订单时间
				string	succeed = Request["succeed"].ToString(); //返回处理结果 Y:成功，N:失败
				string	mac = Request["mac"].ToString(); //获取smac
				string	merchant_param = Request["merchant_param"].ToString(); //取出商户私有参数

				//得到由Mac算法生成的摘要smac
				string signkey = "merchant_id=" + merchant_id + "&orderid=" + orderid + "&amount=" + amount +  "&date=" + date + "&succeed=" + succeed + "&merchant_key=" + Key;
				// The digest covers, in this fixed order, merchant_id, orderid, amount, date,
				// succeed and then merchant_key, joined as name=value pairs with &; merchant_param
				// is read but not included.
				string verifyMac = FormsAuthentication.HashPasswordForStoringInConfigFile(signkey, "MD5").ToUpper();

				//进行Mac效验
				string rstr="失败";
				// The amount must equal the fixed-point text of TotalPrice minus AdvancePayment,
				// for example 120.50 − 20.00 giving "100.50" under a two-digit culture, so a
				// posted "100.5" does not match.
				if(mac.Equals(verifyMac) && amount.Equals(string.Format("{0:f}",order.TotalPrice - order.AdvancePayment)))
				{
					if(succeed.Equals("Y"))
					{
						rstr="成功";
						//说明支付成功
                        if (order.PayStatus == 0)
                        {
                            // Only an order still at status 0 gets this remark, so a repeated
                            // return request leaves an already updated order unchanged.
                            string remark = "<font color=red>Modified By 快钱在线支付,本次在线交易号:" + orderid + ",完成时间:" + DateTime.Now.ToString() + "</font><br>";
                            orderSystem.UpdateOrderPayStatus(orderID,2,remark);
                        }
					}
				}

				// Gateway values are HTML-encoded before display, while rstr is always one of two
				// fixed texts.
				Lab_orderid.Text = Server.HtmlEncode(orderid);
				Lab_amount.Text = Server.HtmlEncode(amount);
                Lab_result.Text = rstr;
			}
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
