/*
 * Answers an asynchronous product-name lookup. The whole request body is read as UTF-8 text and
 * used as the search fragment. The matching names from ProductDB.GetProductNameByAjax are written
 * straight into the response. Page_Load runs on Load because InitializeComponent, called from
 * OnInit, attaches it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using MeltaRo.Utility;

using System.Data.SqlClient;


namespace MeltaRo.WebUI
{
	/// <summary>
	/// AutoComplete 的摘要说明。
	/// </summary>
	public class AutoComplete : System.Web.UI.Page
	{
	

		private void Page_Load(object sender, System.EventArgs e)
		{
            string ProductName = GetInput();
            // An empty body, such as a plain browser request, gets only the message, and
            // Response.End is not called on this path.
            if (ProductName=="")
                Response.Write(WebUtils.ShowMsg("非法调用！"));
            else
            {
                Response.Write(GetProductName(ProductName));
                // Ends the response so no page markup follows the returned lookup text.
                Response.End();
            }
		}
        
        /// <summary>
        /// 获取httprequest的值入data中。
        /// </summary>
        private string GetInput()
        {
            System.IO.Stream s = Request.InputStream;
            int count = 0;
            byte[] buffer = new byte[1024];
            StringBuilder builder = new StringBuilder();
            // Reads the body in chunks of up to 1024 bytes until Read returns 0, so an empty body
            // yields "".
            while ((count = s.Read(buffer, 0, 1024)) > 0)
            {
                // Each chunk is decoded on its own and appended in arrival order.
                builder.Append(Encoding.UTF8.GetString(buffer, 0, count));
            }
            return builder.ToString();
        }

        /// <summary>
        /// 获取符合条件的记录集返回。
        /// </summary>
        /// <param name="pname"></param>
        /// <returns></returns>
        private string GetProductName(string pname)
        {

            ProductDB ProductSystem = new ProductDB();
            return ProductSystem.GetProductNameByAjax(pname);
            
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
