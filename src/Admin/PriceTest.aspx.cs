/*
 * Admin page for trying shipping price rules: the admin picks a top shipping area and, where it
 * has any, a sub area, then enters price, weight and quantity. Both dropdowns are filled from
 * readers whose column 0 is the area ID and column 1 its name, and changing the top area refills
 * the sub list. GetShippingPrice evaluates the stored price expression for the chosen area and a
 * given shipping ID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.OleDb;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// PriceTest 的摘要说明。
	/// </summary>
	public class PriceTest : System.Web.UI.Page
	{
		protected Label lbTitle;
    protected DropDownList ddlTopAreas;
    protected DropDownList ddlSubAreas;
		protected TextBox txtPrice;
		protected TextBox txtWeight;
		protected TextBox txtQuantity;
		protected Button btnTest;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
        ShippingAreaDB areasDB = new ShippingAreaDB();
        OleDbDataReader reader = areasDB.GetTopShippingAreas();
        ddlTopAreas.Items.Clear();
        while(reader.Read())
        {
          ListItem item = new ListItem(reader.GetString(1),reader.GetInt32(0).ToString());
          ddlTopAreas.Items.Add(item);
        }
        reader.Close();
        // Sub areas depend on the selected top area, so the top list has to be filled before this
        // call.
        BindShippingArea();
			}
		}
    private void BindShippingArea()
    {
      ShippingAreaDB areasDB = new ShippingAreaDB();
      int topAreaID = int.Parse(ddlTopAreas.SelectedItem.Value);
      OleDbDataReader reader = areasDB.GetSubAreas(topAreaID);
      ddlSubAreas.Items.Clear();
      while(reader.Read())
      {
        ListItem item = new ListItem(reader.GetString(1),reader.GetInt32(0).ToString());
        ddlSubAreas.Items.Add(item);
      }
      reader.Close();
    }

    public string GetShippingPrice(int shippingID)
    {
      ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
      // A top area with no sub areas is priced by its own ID; otherwise the selected sub area's ID
      // is used.
      int areaID = ddlSubAreas.Items.Count>0?int.Parse(ddlSubAreas.SelectedValue):int.Parse(ddlTopAreas.SelectedValue);
      ShippingPriceDB shippingDB = new ShippingPriceDB();
      string expression = shippingDB.GetShippingPriceExpression(areaID,shippingID);
      // All three textboxes are parsed as numbers, so non-numeric input throws a FormatException
      // instead of returning a price.
      return shippingDB.CountExpression(decimal.Parse(txtWeight.Text.Trim()),decimal.Parse(txtPrice.Text.Trim()),int.Parse(txtQuantity.Text.Trim()),expression);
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
      this.ddlTopAreas.SelectedIndexChanged += new System.EventHandler(this.ddlTopAreas_SelectedIndexChanged);
      this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

    private void ddlTopAreas_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      BindShippingArea();
    }

	}
}
