/*
 * Admin product list with search, paging, bulk price and sort edits, and deletion. Search criteria
 * live in the query string (Keyword, CatID): btnSearch_Click redirects with them and
 * SearchProducts reads them back on every rebind. Price and sort edits are read from posted form
 * fields numbered by grid row and matched to product IDs through DataKeys. Deletion, per row or
 * for checked rows, removes the product's image files, sets its status to -1 and clears it from
 * carts and favorites. Access needs "ProductManage" in the admin's Power string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Product 的摘要说明。
	/// </summary>
	public class Product : System.Web.UI.Page
	{
		protected TextBox txtKeyword;
		protected DropDownList ddlCategory;
		protected DataGrid dgProductList;
		protected Button btnSearch;
		protected Button btnDelete;
    protected Button btnSavePrice;
    protected Button btnSaveSort;
    /// <summary>
    /// Read by the delete handlers for the upload folder path; it is loaded in Page_Load, which
    /// runs before any postback event handler.
    /// </summary>
    public ConfigDetails config = new ConfigDetails();
    protected Label lblPager;
    protected TextBox txtPage;
    protected Button btnJump;
		/// <summary>
		/// Holds the grid ID set by SetPagerInfo, which btnJump_Click looks up to change page.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
    protected System.Web.UI.HtmlControls.HtmlInputHidden funcID;
		protected System.Web.UI.HtmlControls.HtmlInputHidden funcType;
    protected LinkButton ChangeSort;
    public string strChallenge;
    public bool uKeyEnabled;
    public string strUKeyCode;

    private void Page_Load(object sender, System.EventArgs e)
    {
      ConfigDB configDB = new ConfigDB();
      config = configDB.GetSystemConfig();
      strChallenge = WebUtils.GetUKeyChallengeString();
      uKeyEnabled = config.uKeyEnabled;
      strUKeyCode = config.UKeyCode;

      AdminDB adminDB = new AdminDB();
      if (adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductManage") < 0)
      {
        Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
        Response.Write(WebUtils.Redirect("Main.aspx"));
        Response.End();
      }

      if (!IsPostBack)
      {
        btnDelete.Attributes.Add("onclick", "javascript:return confirm('确认要删除选中的商品吗？')");
        BindCategories();
        SearchProducts();
      }
    }

    private void BindCategories()
    {
      ddlCategory.Items.Clear();
      // Value "0" matches the default category ID that SearchProducts uses when CatID is missing
      // or empty.
      ListItem allCategories = new ListItem("全部类别", "0");
      ddlCategory.Items.Add(allCategories);
      CategoryDB categoryDB = new CategoryDB();
      DataTable dt = categoryDB.GetSortCategories(true, false, false, false, false);
      for (int i = 0; i < dt.Rows.Count; i++)
      {
        string str = "";
        // Indents by one full-width space per Depth level, e.g. Depth 2 gives two spaces before
        // "├Name", showing the category tree in a flat list.
        for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
          str += "　";
        ListItem item = new ListItem(str + "├" + dt.Rows[i]["Name"], dt.Rows[i]["CategoryID"].ToString());
        ddlCategory.Items.Add(item);
        // Reselects the category named in the query string so the filter survives the search
        // redirect.
        if (Request.QueryString["CatID"] != null && dt.Rows[i]["CategoryID"].ToString() == Request.QueryString["CatID"].Trim())
          item.Selected = true;
      }
      dt.Clear();
    }

    private void SearchProducts()
    {
      string keyword = Request.QueryString["keyword"];
      int categoryID = 0;
      if (Request.QueryString["CatID"] != "" && Request.QueryString["CatID"] != null)
        categoryID = int.Parse(Request.QueryString["CatID"].Trim());
      ProductDB productDB = new ProductDB();
      // The whole result is bound and the grid shows only its current page, so the row count
      // passed on is the total across all pages.
      DataTable dt = productDB.SearchProducts(keyword,categoryID).Tables[0];
      dgProductList.DataSource = dt;
      dgProductList.DataBind();
      SetPagerInfo("dgProductList", dt.Rows.Count, dgProductList.CurrentPageIndex + 1, dgProductList.PageSize);
      for (int i = 0; i < dgProductList.Items.Count; i++)
      {
        dgProductList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
        dgProductList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
      }
      // The keyword box is refilled only when empty, so text typed before a postback is kept.
      if (txtKeyword.Text.Trim() == "")
        txtKeyword.Text = Request.QueryString["keyword"];
    }

    private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
    {
      this.controlID.Value = controlID;
      // Rounds up: 45 products at a page size of 20 give 45/20 = 2, plus one for the remainder, so
      // 3 pages; 0 products give 0 pages.
      int pages = total / pagesize;
      if (total % pagesize != 0)
        pages++;

      lblPager.Text =
        "商品总数：<font color=blue>" + total + "</font>个，一共<font color=blue>" + pages + "</font>页，当前页：<font color=red>" +
        currentPage + "</font>";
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
      this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      this.btnSavePrice.Click += new System.EventHandler(this.btnSavePrice_Click);
      this.btnSaveSort.Click += new System.EventHandler(this.btnSaveSort_Click);
      this.dgProductList.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgProductList_ItemCommand);
      this.dgProductList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgProductList_PageIndexChanged);
      this.dgProductList.PreRender += new System.EventHandler(this.dgProductList_PreRender);
      this.dgProductList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgProductList_DeleteCommand);
      this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
      this.Load += new System.EventHandler(this.Page_Load);

    }
    #endregion

    private void btnSearch_Click(object sender, System.EventArgs e)
    {
      // Redirecting puts the criteria in the URL for SearchProducts to read; the query string
      // lookup ignores case, so "Keyword" here matches "keyword" there.
      Response.Redirect("Product.aspx?Keyword="+Server.UrlEncode(txtKeyword.Text.Trim())+"&CatID="+ddlCategory.SelectedValue);
    }

    private void btnSavePrice_Click(object sender, System.EventArgs e)
    {
      ProductDB productDB = new ProductDB();
      // Row i posts fields named marketPrice(i+1) and memberPrice(i+1), numbered from 1; the try
      // skips any row whose values fail to parse or save, and the success message shows either
      // way.
      for(int i=0;i<dgProductList.Items.Count;i++)
      {
        try
        {
          int productID = int.Parse(dgProductList.DataKeys[i].ToString());
          productDB.UpdatePrice(productID,decimal.Parse(Request.Form["marketPrice"+(i+1).ToString()]),decimal.Parse(Request.Form["memberPrice"+(i+1).ToString()]));
        }
        catch{}
      }
      Response.Write(WebUtils.ShowMsg("操作成功"));
      SearchProducts();
    }

    private void btnSaveSort_Click(object sender, System.EventArgs e)
    {
      ProductDB productDB = new ProductDB();
      for(int i=0;i<dgProductList.Items.Count;i++)
      {
        try
        {
          int productID = int.Parse(dgProductList.DataKeys[i].ToString());
          // Same 1-based numbering: row 0 reads the field sort1.
          int sort = int.Parse(Request.Form["sort"+(i+1).ToString()]);
          productDB.UpdateSort(productID,sort);
        }
        catch{}
      }
      Response.Write(WebUtils.ShowMsg("操作成功"));
      SearchProducts();
    }
    
    private void btnDelete_Click(object sender, System.EventArgs e)
    {
      ProductDB productDB = new ProductDB();
      ShoppingCartDB cartDB = new ShoppingCartDB();
      FavoriteDB favDB = new FavoriteDB();
      for (int i = 0; i < dgProductList.Items.Count; i++)
      {
        CheckBox chk = (CheckBox)dgProductList.Items[i].FindControl("chkItem");
        if (chk.Checked)
        {
          try
          {
            ProductDetails pro =productDB.GetProductDetails(int.Parse(dgProductList.DataKeys[i].ToString()));
            // nopic.gif is the shared placeholder and is not deleted here; related images are a
            // comma-separated list kept in the relatedImgs subfolder.
            if (pro.ProductImg != "nopic.gif") File.Delete(Server.MapPath("../" + config.Path + "Upload/" + pro.ProductImg));
            if (pro.ThumbnailImg != "nopic.gif") File.Delete(Server.MapPath("../" + config.Path + "Upload/" + pro.ThumbnailImg));
            if (pro.RelatedImgs!="")
            {
              string[] relatedImg = pro.RelatedImgs.Split(',');
              for(int j=0;j<relatedImg.Length;j++)
                File.Delete(Server.MapPath("../" + config.Path + "Upload/relatedImgs/" + relatedImg[j].ToString()));
            }
          }
          catch{}
          // File errors are caught above, so the status change and the cart and favorite cleanup
          // still run; the product row is kept with its status set to -1.
          productDB.ChangeProductStatus(int.Parse(dgProductList.DataKeys[i].ToString()), -1);
          cartDB.RemoveItem(int.Parse(dgProductList.DataKeys[i].ToString()));
          favDB.DeleteFavoriteByProductID(int.Parse(dgProductList.DataKeys[i].ToString()));
        }
      }
      CategoryDB categoryDB = new CategoryDB();
      SearchProducts();
    }

    private void dgProductList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
    {
      // The grid keeps no data source between requests, so it has to be rebound after the page
      // index changes.
      dgProductList.CurrentPageIndex = e.NewPageIndex;
      SearchProducts();
    }

    private void dgProductList_DeleteCommand(object source, DataGridCommandEventArgs e)
    {
      ProductDB productDB = new ProductDB();
      // Handles one row's delete button: e.Item.ItemIndex is the row's place on the current page
      // and picks its key in DataKeys, then the same steps as btnDelete_Click follow.
      ProductDetails pro = productDB.GetProductDetails(int.Parse(dgProductList.DataKeys[e.Item.ItemIndex].ToString()));
      try
      {
        if (pro.ProductImg != "nopic.gif") File.Delete(Server.MapPath("../" + config.Path + "Upload/" + pro.ProductImg));
        if (pro.ThumbnailImg != "nopic.gif") File.Delete(Server.MapPath("../" + config.Path + "Upload/" + pro.ThumbnailImg));
        if (pro.RelatedImgs != "")
        {
          string[] relatedImg = pro.RelatedImgs.Split(',');
          for (int j = 0; j < relatedImg.Length; j++)
            File.Delete(Server.MapPath("../" + config.Path + "Upload/relatedImgs/" + relatedImg[j].ToString()));
        }
      }
      catch { }
      productDB.ChangeProductStatus(int.Parse(dgProductList.DataKeys[e.Item.ItemIndex].ToString()), -1);
      ShoppingCartDB cartDB = new ShoppingCartDB();
      cartDB.RemoveItem(int.Parse(dgProductList.DataKeys[e.Item.ItemIndex].ToString()));
      FavoriteDB favDB = new FavoriteDB();
      favDB.DeleteFavoriteByProductID(int.Parse(dgProductList.DataKeys[e.Item.ItemIndex].ToString()));
      CategoryDB categoryDB = new CategoryDB();
      SearchProducts();
    }

    private void btnJump_Click(object sender, System.EventArgs e)
    {
      try
      {
        DataGrid controlDataGrid = (DataGrid) this.FindControl(controlID.Value.Trim());
        // The page box is 1-based: typing 3 sets CurrentPageIndex to 2. A missing grid or a
        // non-numeric entry lands in the catch, which shows a message and steps the browser back.
        controlDataGrid.CurrentPageIndex = int.Parse(txtPage.Text.Trim())-1;
        SearchProducts();
      }
      catch
      {
        Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
        Response.Write("<script language=javascript>history.back(1)</script>");
      }
    }

    private void dgProductList_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {

    }

    private void dgProductList_PreRender(object sender, System.EventArgs e)
    {
      try
      {
        // Controls[0] is the grid's inner table, whose children are its rows with the header
        // included; only the header row is used, and the loop returns after it.
        foreach (DataGridItem objItem in this.dgProductList.Controls[0].Controls)
        {
          if (objItem.ItemType == ListItemType.Header) //是否是标题行
          {
            CheckBox chk = (CheckBox) objItem.FindControl("chkAll"); //获取列表头模板中的列表头复选框
            // The script copies the header checkbox's state to every row's chkItem, addressed by
            // ClientID because the grid prefixes control IDs; registering under one key adds it
            // once per page.
            string ss = "<script language=\'javascript\'> \n" +
                        "    function checkStatus() { \n" +
                        "        var bAll = true; \n" +
                        "        bAll = document.all(\'" + chk.ClientID + "\').checked; \n";
            for (int i = 0; i < dgProductList.Items.Count; i++)
            {
              ss += "        document.all(\'" + dgProductList.Items[i].Cells[0].FindControl("chkItem").ClientID + "\').checked = bAll; \n";
            }
            ss += "    } \n</script> \n";
            if (!this.Page.IsClientScriptBlockRegistered("checkStatus"))
            {
              this.Page.RegisterClientScriptBlock("checkStatus", ss);
            }

            chk.Attributes.Add("onclick", "checkStatus()");
            return;
          }
        }
      }
      catch
      {
        Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
        Response.Write("<script language=javascript>history.back(1)</script>");
      }
    }

  }
}
