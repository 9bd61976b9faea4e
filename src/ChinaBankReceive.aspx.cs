/*
 * Handles the payment gateway's return request for one order. It loads the order named by the
 * OrderID query value and takes the merchant key from that order's payment type. It then checks
 * the MD5 signature that the gateway sent over v_oid, v_pstatus, v_amount, v_moneytype and that
 * key. Only when the signature matches and the reported amount equals the order's outstanding
 * balance does the v_pstatus code choose status_msg. Status 20 also marks an unpaid order as paid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using cn.com.chinabank.CBSecurity;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// ChinaBankReceive 的摘要说明。
	/// </summary>
	public class ChinaBankReceive : System.Web.UI.Page
	{
		protected string v_oid;
		protected string v_pstatus;
		protected string v_pstring;
		protected string v_pmode;
		protected string v_md5str;
		protected string v_amount;
		protected string v_moneytype;
		protected string remark1;
		protected string remark2;
		protected string status_msg;
		public OrderDetails order=new OrderDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{			
			OrderDB od=new OrderDB();
			// Int32.Parse throws when OrderID is missing or not a number, and nothing here catches
			// it, so the page fails before any status is set.
			int id=Int32.Parse(Request.QueryString["OrderID"]);
			order=od.GetOrderDetails(id); 

			PaymentDB pdb=new PaymentDB();
			PaymentDetails pd=pdb.GetPaymentDetails(order.PaymentType);
			string key=pd.PrivateKey; //商家密钥
			v_oid=Request["v_oid"];		
			v_pstatus=Request["v_pstatus"];
			v_pstring=Request["v_pstring"];
			v_pmode=Request["v_pmode"];
			v_md5str=Request["v_md5str"];
			v_amount=Request["v_amount"];
			v_moneytype=Request["v_moneytype"];
			remark1=Request["remark1"];
			remark2=Request["remark2"];

			// The gateway signs these fields in this order, and the key goes last, so changing the
			// order makes every check fail.
			String text=v_oid+v_pstatus+v_amount+v_moneytype+key;
			// 校验MD5
			bool md5Result = MD5Util.verifyMD5(text,v_md5str);
			// 获取支付状态
			int StatusResult=-1;
			// A v_pstatus that is not a number makes Parse throw; the empty catch then leaves
			// StatusResult at -1, which is reported like a bad signature.
			try
			{
				StatusResult = System.Int32.Parse(v_pstatus);
				// The amount is compared as text with "{0:f}" in the current culture, usually two
				// decimals: TotalPrice 100 minus AdvancePayment 30 gives "70.00", so a reported
				// "70.0" would count as a mismatch.
				if(!md5Result || v_amount!=string.Format("{0:f}",order.TotalPrice-order.AdvancePayment))
				{		
					StatusResult =-1;		  
				}
			}
			catch
			{}
			// Any status other than -1, 20 or 30 matches no case and leaves status_msg null.
			switch(StatusResult)
			{
				case -1:
					status_msg = "MD5校验码错误！";
					break;
				case 20:					
					status_msg = "支付成功!";
					// Only an order still at PayStatus 0 is updated, so repeated success
					// notifications do not overwrite the order again; the order becomes status 2
					// with a remark holding the trade number and the time.
					if(order.PayStatus==0)
					{
						string PaymentRemark="<font color=red>Modified By 网银在线支付,本次在线交易号:" + v_oid +",完成时间:" + DateTime.Now.ToString() + "</font><br>";
						od.UpdateOrderPayStatus(Int32.Parse(Request.QueryString["OrderID"]),2,PaymentRemark);						
					}
					break;
				case 30:
					status_msg = "支付失败!";
					break;
			}
		}
		#region 公共函数
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		#endregion


		#region Web Form 设计器生成的代码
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
