/*
 * Serves small requests driven by the query string and writes plain text back. A parent_id value
 * returns the sub-areas of a shipping area as one delimited string. A q value, together with
 * recordID, updates the quantity of a cart line. A product_category_id value goes to a method with
 * an empty body. BindActive checks each key on its own, so a request carrying several keys runs
 * every matching branch in turn.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;


namespace MeltaRo.WebUI
{
	public class AJAX : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
            BindActive();
		}

        private void BindActive()
        {
            if (Request.QueryString["parent_id"] != null)
                BindChild(int.Parse(Request.QueryString["parent_id"]));
            if (Request.QueryString["product_category_id"] != null)
                BindFieldValues(int.Parse(Request.QueryString["product_category_id"]));
            // This branch is keyed on q but also parses recordID, so both must be present and hold
            // integer text for int.Parse to succeed.
            if (Request.QueryString["q"] != null)
                BindShoppingCart(int.Parse(Request.QueryString["recordID"]),int.Parse(Request.QueryString["q"]));
        }


        private void BindChild(int parentID)
        {
            string result = "";
            ShippingAreaDB area = new ShippingAreaDB();

            OleDbDataReader dr;
            dr = area.GetSubAreas(parentID);
            while(dr.Read())
            {
                // Each row adds a leading comma, so rows (5,North) and (6,South) give
                // ",5|North,6|South". The client has to skip the empty first item, and no rows at
                // all yields an empty response.
                result = result + ","+dr[0] + "|" + dr[1];
            }

            dr.Close();
            Response.Write(result);
        }


        private void BindFieldValues(int categoryID)
        {
        }

        private void BindShoppingCart(int recordID,int q)
        {
            ShoppingCartDB cart = new ShoppingCartDB();
            cart.UpdateItem(recordID,q);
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
