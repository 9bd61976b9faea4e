/*
 * Builds the admin page that creates a new product or edits an existing one, chosen by whether the
 * query string carries ProductID. Page_Load loads the site configuration and, in edit mode, the
 * product record into the shared product field, which the save and delete handlers later read. On
 * the first request it also fills the form, the category list and the custom-field rows. The
 * custom-field rows are rebuilt from the selected categories whenever the selection changes.
 * btnSave_Click validates the inputs, writes the uploaded main, thumbnail and extra images under
 * the site's Upload folder (optionally watermarked or resized), and passes everything to ProductDB
 * as a new or updated record. It then clears page caches so the storefront shows the change.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Text;
using FreeTextBoxControls;
using MeltaRo.Utility;
using Microsoft.VisualBasic;
using System.IO;
using System.Configuration;
using MarkSpace;
using System.Web;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.ComponentModel;


namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Code-behind for the product editor page; edit mode is on whenever
	/// Request.QueryString["ProductID"] is present, and most methods branch on that same test.
	/// </summary>
	public class ProductAdd : System.Web.UI.Page
	{
		/// <summary>
		/// Holds the product being edited; Page_Load reloads it on every request, postbacks
		/// included, so btnSave_Click and the custom-field binding can read its old image names and
		/// field values. In add mode it keeps its default-constructed state.
		/// </summary>
		MeltaRo.Utility.ProductDetails product = new MeltaRo.Utility.ProductDetails();
		/// <summary>
		/// Replaced in Page_Load with the stored system configuration; config.Path is prefixed to
		/// every Upload path on this page, so it must be loaded before any file work.
		/// </summary>
		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();//当前配置
		protected System.Web.UI.WebControls.Repeater rptCustomField;
		protected System.Web.UI.WebControls.TextBox Textbox6;
		protected System.Web.UI.WebControls.Label lblTitleInfo;
		protected System.Web.UI.WebControls.Button Button1;
		public string strChallenge;
		/// <summary>
		/// Copied from config on each load; strChallenge and strUKeyCode are filled alongside it
		/// and are public, so the page markup can read them.
		/// </summary>
		public bool uKeyEnabled;			//判断是否动用云锁功能
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.ListBox lbxCategories;
		protected System.Web.UI.WebControls.TextBox txtProductNo;
		protected System.Web.UI.WebControls.TextBox txtBrand;
		protected System.Web.UI.WebControls.TextBox txtShortDesc;
		protected System.Web.UI.WebControls.TextBox txtUnit;
		protected System.Web.UI.WebControls.TextBox txtWeight;
		protected System.Web.UI.WebControls.TextBox txtScore;
		protected System.Web.UI.WebControls.TextBox txtMarketPrice;
		protected System.Web.UI.WebControls.TextBox txtMemberPrice;
		protected System.Web.UI.WebControls.TextBox txtMin;
		protected System.Web.UI.WebControls.DataList dlProductFields;
		protected System.Web.UI.WebControls.Label lblCustomField;
		protected System.Web.UI.WebControls.CheckBox cbxFromBigPic;
		protected System.Web.UI.WebControls.TextBox txtPicWidth;
		protected System.Web.UI.WebControls.DataGrid dgRelatedImgs;
		protected System.Web.UI.WebControls.CheckBox cbxNeedAlert;
		protected System.Web.UI.WebControls.TextBox txtStorage;
		protected System.Web.UI.WebControls.TextBox txtMininum;
		protected System.Web.UI.WebControls.CheckBox cbxForSale;
		protected System.Web.UI.WebControls.CheckBox cbxIsCard;
		protected System.Web.UI.WebControls.CheckBox cbxCommend;
		protected System.Web.UI.WebControls.CheckBox cbxSpecialOffer;
		protected System.Web.UI.WebControls.CheckBox cbxHot;
		protected System.Web.UI.WebControls.CheckBox cbxCanReview;
		protected System.Web.UI.WebControls.CheckBox cbxDiscount;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.DataGrid dgAbout;
		protected System.Web.UI.WebControls.TextBox txtAboutKey;
		protected System.Web.UI.WebControls.Button btnAbout;
		protected System.Web.UI.WebControls.DataGrid dgProductList;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.HtmlControls.HtmlInputFile File2;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected System.Web.UI.WebControls.RadioButton rbFontWatermark;
		protected System.Web.UI.WebControls.RadioButton rbPicWatermark;
		protected System.Web.UI.WebControls.RadioButton rbNoWatermark;
		public string strUKeyCode;
		/// <summary>
		/// Runs on every request. The configuration and product record are refreshed before the
		/// IsPostBack test so that postback handlers see current values. Form filling, category
		/// binding and temp-file cleanup happen only on the first GET.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// A new ConfigDB is asked for the configuration on each request; nothing is cached
			// between requests.
			config = new MeltaRo.Utility.ConfigDB().GetSystemConfig();
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;
			//编辑器图片目录
			ftbContent.ImageGalleryPath=ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";

			lblCustomField.Text = "<a href='#' onclick='ManageCustomFields(\"0\");'>附件管理</a>";

			// Edit mode: the attachment link gets the real product ID, and the product is fetched.
			// A non-numeric ProductID makes int.Parse throw here, before anything else runs.
			if(Request.QueryString["ProductID"] != null)
			{
				lblCustomField.Text = "<a href='#' onclick='ManageCustomFields(\""+Request.QueryString["ProductID"]+"\");'>附件管理</a>";

				ProductDB productDB = new ProductDB();
				// int.Parse trims first, so "12 " works, but an empty value throws a
				// FormatException.
				product = productDB.GetProductDetails(int.Parse(Request.QueryString["ProductID"].Trim()));
			}

			// When a category ID arrives in the query string, the custom-field rows for that
			// single category are bound on every request. On a first GET, BindFieldValues()
			// further down rebinds the list from the list-box selection and replaces these rows.
			if(Request.QueryString["product_category_id"] != null)
				BindFieldValues(int.Parse(Request.QueryString["product_category_id"]));

			// The controls keep their posted values through view state, so the form is filled only
			// on the first request; refilling on postback would overwrite what the user typed.
			if(!IsPostBack)
			{
				int count;
				if(Request.QueryString["ProductID"] != null)
				{
					lblTitleInfo.Text = "商品修改";
					txtName.Text = product.Name;
					txtProductNo.Text = product.ProductNo;
					txtBrand.Text = product.Brand;
					txtShortDesc.Text = product.ShortDesc;
					txtUnit.Text = product.Unit;
					txtWeight.Text = product.Weight.ToString();
					txtMarketPrice.Text = product.MarketPrice.ToString();
					txtMemberPrice.Text = product.MemberPrice.ToString();
					txtScore.Text = product.Score.ToString();
					// MiniNum == -1 marks a product without a stock alert. The checkbox is cleared
					// and the threshold box shows "0" instead of -1; btnSave_Click writes -1 back
					// when the box is unchecked.
					cbxNeedAlert.Checked = product.MiniNum == -1 ? false : true;
					txtStorage.Text = product.Storage.ToString();
					txtMininum.Text = product.MiniNum == -1 ? "0" : product.MiniNum.ToString();
					cbxIsCard.Checked = product.IsVirtual;
					cbxForSale.Checked = product.IsForSale;
					cbxCommend.Checked = product.IsCommend;
					cbxSpecialOffer.Checked =product.IsSpecialOffer;
					cbxHot.Checked = product.IsHot;
					cbxCanReview.Checked =product.CanReview;
					ftbContent.Text = product.Description;
					
					cbxDiscount.Checked = product.IsDiscount;
					txtMin.Text = product.Min.ToString();
					// Shows the extra images stored as a comma-separated list; see
					// BindRelatedImgs.
					BindRelatedImgs(product.RelatedImgs);
					ProductDB productDB = new ProductDB();
					try
					{
						// Every product already linked is listed with its row checkbox ticked.
						// Unticking a row before saving drops that link, because btnSave_Click
						// keeps only ticked rows. Any failure here, such as an empty ID list, is
						// swallowed and leaves the grid empty.
						dgAbout.DataSource = productDB.GetRelatedProducts(product.RelatedProductIDs);
						dgAbout.DataBind();
						for(count=0;count < dgAbout.Items.Count;count ++)
						{
							CheckBox cbxItem = (CheckBox)dgAbout.Items[count].FindControl("chkItem1");
							cbxItem.Checked = true;
						}
					}
					catch
					{}
				}
				else
				{
					//清空商品自定义信息表和东时购物车表中残留的信息
					ProductDB productDB = new ProductDB();
					// Add mode: temporary custom-field rows stored under the current shopping-cart
					// ID are cleared, so the new product starts with none.
					ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
					productDB.ClearTempCustomField(shoppingCartDB.GetShoppingCartId());
				}
				
				BindParentCategory();
				BindFieldValues();//绑定自定义字段
				// The client-side functions SetThumbnail and CheckAlert are expected in the page
				// markup; they run when these checkboxes are clicked.
				cbxFromBigPic.Attributes.Add("onClick", "SetThumbnail()");
				cbxNeedAlert.Attributes.Add("onClick", "CheckAlert()");

				//清除缩略图缓存
				string[] names = Directory.GetFiles(Server.MapPath("../"+config.Path+"Upload/"),"*_tb.gif");
				// Removes leftover *_tb.gif and *_tb.jpg files from Upload. Those are the
				// temporary main-image copies that btnSave_Click writes before watermarking.
				int appNameLength = names.Length;
				for(int   x=0;x <appNameLength;x ++)
				{
					try
					{
						File.Delete(names[x].ToString());
					}
					catch
					{
						// The first delete that fails, for example on a locked file, ends the
						// sweep for this extension; the remaining files stay until a later visit.
						break;
					}
				}

				// The same sweep as above, repeated for the .jpg temporaries.
				string[] namesJpg = Directory.GetFiles(Server.MapPath("../"+config.Path+"Upload/"),"*_tb.jpg");
				int appNameLengthJpg = namesJpg.Length;
				for(int   x=0;x <appNameLengthJpg ;x ++)
				{
					try
					{
						File.Delete(namesJpg[x].ToString());
					}
					catch
					{
						break;
					}
				}
			}
			
		}

		#region BindFieldValues 绑定自定义字段
		/// <summary>
		/// BindFieldValues 绑定自定义字段
		/// </summary>
		private void BindFieldValues()
		{
			// Builds the custom-field rows for every category selected in lbxCategories. It merges
			// their field-ID lists without duplicates, binds them to dlProductFields, and fills
			// each row's drop-down. It is called on the first load and again from
			// lbxCategories_SelectedIndexChanged.
			CategoryDB categoryDB = new CategoryDB();
			DataTable dtResult = new DataTable();//最终显示的表
			ProductFieldDB productFieldDB = new ProductFieldDB();//商品字段表

			// The three columns mirror what the DataList template binds; the row's data key is
			// read back later as the field ID.
			dtResult.Columns.Add(new DataColumn("FieldID", typeof(int)));
			dtResult.Columns.Add(new DataColumn("FieldName", typeof(string)));
			dtResult.Columns.Add(new DataColumn("FieldValues", typeof(string)));

			// Each selected category contributes the IDs in its CustomField string, joined by '|'.
			// Example: selecting categories with "3|5" and "5|7" yields rows for fields 3, 5 and
			// 7, with 5 added only once.
			foreach(ListItem li in lbxCategories.Items)
				if(li.Selected)
				{
					// An exception while reading one category skips the rest of that category's
					// IDs but keeps the others. An empty CustomField splits to a single "" that
					// int.Parse rejects, so such a category adds nothing.
					try
					{
						string[] customFieldArr = categoryDB.GetCategoryDetails(int.Parse(li.Value)).CustomField.Split('|');
						foreach(string customField in customFieldArr)
						{
							// Duplicates are found by comparing the stored FieldID with the raw
							// split text. "05" would not match an existing 5 and would be looked
							// up again.
							bool isExist = false;
							foreach(DataRow drr in dtResult.Rows)
								if(drr["FieldID"].ToString() == customField)
									isExist = true;
						
							// IDs that no longer exist in the product-field table are skipped
							// instead of producing an empty row.
							if(!isExist)
							{
								//不存在则添加该字段
								if(productFieldDB.IsProductFieldExist(int.Parse(customField)))
								{
									ProductFieldDetails productFieldDetails = productFieldDB.GetProductFieldDetails(int.Parse(customField));

									DataRow dr = dtResult.NewRow();
									dr[0] = productFieldDetails.ProductFieldID;
									dr[1] = productFieldDetails.FieldName;
									dr[2] = productFieldDetails.FieldValues;

									dtResult.Rows.Add(dr);
								}
							}
						}
					}
					catch{}
				}
					
			// Binding before the loop below is required, because the loop reaches each row's
			// drop-down and text box through dlProductFields.Items.
			dlProductFields.DataSource = dtResult.DefaultView;
			dlProductFields.DataBind();

			for(int j = 0;j < dlProductFields.Items.Count ;j ++)
			{
				//***绑定单选框
				int fieldID = int.Parse(dlProductFields.DataKeys[j].ToString());
				// The onchange handler gets the row index j, so the client-side SelectFieldValue
				// can find the matching text box for that row.
				DropDownList ddlFieldValues = (DropDownList)dlProductFields.Items[j].FindControl("ddlFieldValues");
				ddlFieldValues.Attributes.Add("onchange", "SelectFieldValue(" + j.ToString() + ")");
				TextBox txtFieldValue = (TextBox)dlProductFields.Items[j].FindControl("txtFieldValue");

				string fieldValue = "";
				if(Request.QueryString["ProductID"] != null)
				{
					fieldValue = GetFieldValue(product.CustomFieldValues, fieldID);
					txtFieldValue.Text = fieldValue;
				}
				//附加一个【本身值】
				ListItem li = new ListItem("使用其它值==>", "0");
				// Value "0" is the sentinel for "use the text box". btnSave_Click reads
				// txtFieldValue instead of the selection whenever "0" is selected. Because it is
				// added first, it is selected by default when no stored value matches.
				ddlFieldValues.Items.Add(li);

				// The allowed values are split on ','. In edit mode, the entry equal to the
				// product's stored value is preselected. Example: values "S,M,L" with stored "M"
				// selects M; a stored "XL" leaves the sentinel selected and shows XL only in the
				// text box.
				string[] fieldValues = productFieldDB.GetProductFieldValues(fieldID).Split(',');
				foreach(string s in fieldValues)
				{
					ListItem li2 = new ListItem(s);
					ddlFieldValues.Items.Add(li2);
					if(fieldValue == s)
						li2.Selected = true;
				}
			}				
		}
		#endregion

		#region 得到某商品某字段的值
		/// <summary>
		/// 得到某商品某字段的值
		/// </summary>
		/// <param name="dtFieldValues"></param>
		/// <param name="fieldID"></param>
		/// <returns></returns>
		private string GetFieldValue(DataTable dtFieldValues, int fieldID)
		{
			// Scans the product's custom-field table row by row for the given field ID and returns
			// its FieldValue as text. A missing row gives "", and so does any exception, such as a
			// null table or a missing column.
			try
			{
				foreach(DataRow dr in dtFieldValues.Rows)
					if(dr["FieldID"].ToString() == fieldID.ToString())
						return dr["FieldValue"].ToString();

				return "";
			}
			catch
			{
				return "";
			}
		}
		#endregion

		/// <summary>
		/// Fills lbxCategories with every category returned by GetSortCategories, indented by
		/// depth. In edit mode it also preselects the categories the product belongs to.
		/// </summary>
		private void BindParentCategory()
		{		
			lbxCategories.Items.Clear();
			CategoryDB categoryDB = new CategoryDB();
			DataTable dtCategory = categoryDB.GetSortCategories(true, false, false, false, false);
			
			for(int i=0;i<dtCategory.Rows.Count;i++)
			{
				string categoryBlank = "";
				// One ideographic space is added per Depth level, so a category at depth 2 is
				// shown as two such spaces, "├", then its name. The item value is the CategoryID.
				for(int j=0;j<(int)dtCategory.Rows[i]["Depth"];j++)
					categoryBlank += "　";

				ListItem listItem = new ListItem(categoryBlank + "├" + dtCategory.Rows[i]["Name"].ToString(),dtCategory.Rows[i]["CategoryID"].ToString());
				lbxCategories.Items.Add(listItem);
				
				//如果是修改，需要查找该商品属于哪些类下，否则不用查找
				if(Request.QueryString["ProductID"] != null)
				{
					CatProductDB catProductDB = new CatProductDB();
					// Membership is checked with one IsCatProductExist call per listed category,
					// so the number of lookups grows with the size of the category tree.
					if(catProductDB.IsCatProductExist(int.Parse(dtCategory.Rows[i]["CategoryID"].ToString()), product.ProductID))
						listItem.Selected = true;
				}
			}
			
			dtCategory.Clear();
		}

		/// <summary>
		/// Binds dgRelatedImgs to one "img" row per non-blank name in a comma-separated list.
		/// Example: "a.jpg, ,b.jpg" yields the rows a.jpg and b.jpg.
		/// </summary>
		public void BindRelatedImgs(string relatedImgs)
		{
			try
			{
				// A null list throws here, and the catch below leaves the grid unchanged.
				string[] imgs = relatedImgs.Split(',');

				DataTable dt = new DataTable();
				dt.Columns.Add(new DataColumn("img",typeof(string)));
				for(int i=0;i < imgs.Length;i++)
				{
					// Names are trimmed before they are stored, so stray spaces around the commas
					// do not reach the grid's data keys.
					if(imgs[i].Trim() != "")
					{
						DataRow dr = dt.NewRow();
						dr[0] = imgs[i].Trim();
						dt.Rows.Add( dr);
					}
				}
				// String.Split always returns at least one element, so this test always passes and
				// the grid is rebound even when every entry was blank.
				if(imgs.Length != 0)
				{
					dgRelatedImgs.DataSource = dt;
					dgRelatedImgs.DataBind();				
				}
			}
			catch
			{
				return;
			}
		}

		#region 自动绑定相应栏目的自定义字段
		/// <summary>
		/// 自动绑定相应栏目的自定义字段
		/// </summary>
		/// <param name="categoryID"></param>
		private void BindFieldValues(int categoryID)
		{
			// Single-category version of BindFieldValues(), used from Page_Load when
			// product_category_id is in the query string. Only the source of the ID list differs;
			// the row binding and drop-down filling are the same.
			CategoryDB categoryDB = new CategoryDB();
			DataTable dtResult = new DataTable();//最终显示的表
			ProductFieldDB productFieldDB = new ProductFieldDB();//商品字段表

			dtResult.Columns.Add(new DataColumn("FieldID", typeof(int)));
			dtResult.Columns.Add(new DataColumn("FieldName", typeof(string)));
			dtResult.Columns.Add(new DataColumn("FieldValues", typeof(string)));

			try
			{
				// A missing category or a bad ID ends the whole try block, so the rows collected
				// so far are still bound.
				string[] customFieldArr = categoryDB.GetCategoryDetails(categoryID).CustomField.Split('|');
				foreach(string customField in customFieldArr)
				{
					bool isExist = false;
					foreach(DataRow drr in dtResult.Rows)
						if(drr["FieldID"].ToString() == customField)
							isExist = true;
						
					if(!isExist)
					{
						//不存在则添加该字段
						if(productFieldDB.IsProductFieldExist(int.Parse(customField)))
						{
							ProductFieldDetails productFieldDetails = productFieldDB.GetProductFieldDetails(int.Parse(customField));

							DataRow dr = dtResult.NewRow();
							dr[0] = productFieldDetails.ProductFieldID;
							dr[1] = productFieldDetails.FieldName;
							dr[2] = productFieldDetails.FieldValues;

							dtResult.Rows.Add(dr);
						}
					}
				}
			}
			catch{}
			
					
			dlProductFields.DataSource = dtResult.DefaultView;
			dlProductFields.DataBind();

			for(int j = 0;j < dlProductFields.Items.Count ;j ++)
			{
				//***绑定单选框
				int fieldID = int.Parse(dlProductFields.DataKeys[j].ToString());
				DropDownList ddlFieldValues = (DropDownList)dlProductFields.Items[j].FindControl("ddlFieldValues");
				ddlFieldValues.Attributes.Add("onchange", "SelectFieldValue(" + j.ToString() + ")");
				TextBox txtFieldValue = (TextBox)dlProductFields.Items[j].FindControl("txtFieldValue");

				string fieldValue = "";
				if(Request.QueryString["ProductID"] != null)
				{
					fieldValue = GetFieldValue(product.CustomFieldValues, fieldID);
					txtFieldValue.Text = fieldValue;
				}
				//附加一个【本身值】
				ListItem li = new ListItem("使用其它值==>", "0");
				ddlFieldValues.Items.Add(li);

				string[] fieldValues = productFieldDB.GetProductFieldValues(fieldID).Split(',');
				foreach(string s in fieldValues)
				{
					ListItem li2 = new ListItem(s);
					ddlFieldValues.Items.Add(li2);
					if(fieldValue == s)
						li2.Selected = true;
				}
			}					
		}
		#endregion
		
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches the Load, Click, SelectedIndexChanged and DeleteCommand
		/// handlers before base.OnInit runs. They must be in place before the page lifecycle raises
		/// those events.
		/// </summary>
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
			this.lbxCategories.SelectedIndexChanged += new System.EventHandler(this.lbxCategories_SelectedIndexChanged);
			this.dgRelatedImgs.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgRelatedImgs_DeleteCommand);
			this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	

		#region 保存
		/// <summary>
		/// Saves the form. It checks required text, then numeric formats, then category selection,
		/// then thumbnail width, writing a message and stopping at the first failure. After that it
		/// processes the image uploads, collects related products and extra images, and calls
		/// AddProduct or UpdateProduct before clearing caches.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{		
 			// Only empty strings are rejected here; a name of spaces passes this test but is
 			// trimmed to "" when it is saved.
 			if(txtName.Text == "")
				Response.Write(WebUtils.ShowMsg("商品名称必须填写"));
			else if(txtUnit.Text == "")
				Response.Write(WebUtils.ShowMsg("商品单位必须填写"));
			else if(txtMarketPrice.Text == "")
				Response.Write(WebUtils.ShowMsg("市场价格必须填写"));
			else if(txtMemberPrice.Text =="")
				Response.Write(WebUtils.ShowMsg("会员价格必须填写"));
			else
			{

				// Each number is parsed once here only to check its format. The values are parsed
				// again when AddProduct or UpdateProduct is called, so both parses must accept the
				// same text.
				try
				{
					float f = float.Parse(txtMarketPrice.Text.Trim());
					f = float.Parse(txtMemberPrice.Text.Trim());
				}
				catch
				{
					Response.Write(WebUtils.ShowMsg("价格填写不正确"));
					return;
				}
				
				// Weight, score, storage, alert threshold and minimum purchase are checked even
				// when the alert checkbox is off, so each box needs a valid number before saving.
				try
				{
					decimal d = decimal.Parse(txtWeight.Text.Trim());
				}
				catch
				{
					Response.Write(WebUtils.ShowMsg("单位重量填写不正确"));
					return;
				}

				try
				{
					int i =int.Parse(txtScore.Text.Trim());
				}
				catch
				{
					Response.Write(WebUtils.ShowMsg("积分填写不正确"));
					return;
				}
				
				try
				{
					int i = int.Parse(txtStorage.Text.Trim());
				}
				catch
				{
					Response.Write(WebUtils.ShowMsg("库存数量填写不正确"));
					return;
				}

				try
				{
					int i = int.Parse(txtMininum.Text.Trim());
				}
				catch
				{
					Response.Write(WebUtils.ShowMsg("库存警告数量填写不正确"));
					return;
				}

				try
				{
					int i = int.Parse(txtMin.Text.Trim());
				}
				catch
				{
					Response.Write(WebUtils.ShowMsg("最低购买量填写不正确"));
					return;
				}
				
				
				//*****************自定义字段部分****************
				//自定义字段部分
				string customFields = "";//序列化后的自定义字段，example: "1|12|12,2|34.5|23.4,5|65|98"
				// Custom fields are flattened into one string of "|id|value" pieces. Example:
				// field 1 = "12" and field 2 = "a|b" give "|1|12|2|a.b". Any '|' inside a value
				// becomes '.', because '|' is the separator.
				for(int j = 0;j < dlProductFields.Items.Count ;j ++)
				{
					int fieldID = int.Parse(dlProductFields.DataKeys[j].ToString());//字段ID
					DropDownList ddlFieldValues = (DropDownList)dlProductFields.Items[j].FindControl("ddlFieldValues");
					TextBox txtFieldValue = (TextBox)dlProductFields.Items[j].FindControl("txtFieldValue");
					// Sentinel "0" means the user chose the free-text option, so the row's text
					// box supplies the value instead of the drop-down.
					string fieldValue = ddlFieldValues.SelectedValue == "0" ? txtFieldValue.Text : ddlFieldValues.SelectedValue;

					customFields += "|" + fieldID.ToString() + "|" + fieldValue.Replace("|", ".");
				}
				customFields = customFields + "";
				//*************自定义字段部分 结束***************		

				string aboutProductCategoryIDs = "";
				bool isSelected = false;
				// Selected category IDs are joined with commas. Example: 3 and 8 give "3,8," and
				// the trailing comma is removed below.
				foreach(ListItem li in lbxCategories.Items)
					if(li.Selected)
					{
						aboutProductCategoryIDs += li.Value + ",";
						isSelected = true;
					}

				if(!isSelected)
					Response.Write(WebUtils.ShowMsg("请至少选择一个分类"));
				else
				{					
					// This is reached only when at least one category is selected, so the string
					// is never empty when its last character is removed.
					aboutProductCategoryIDs = aboutProductCategoryIDs.Remove(aboutProductCategoryIDs.Length-1,1);

					#region 处理图片
					// The base name for every image of this save is built from the current time,
					// down to the second. The suffixes _b (main), _s (thumbnail), _tb and _ts
					// (temporary copies before watermarking) are added to it.
					string fileName = "product_" + System.DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");

					// "nopic.gif" is the stored placeholder when no image is uploaded. Edit mode
					// tests for this name before deleting an old file.
					string productImg="nopic.gif";				//产品图片文件名(保存到数据库，与之对应的有路径)
					string thumbnailImg="nopic.gif";			//产品缩略图文件名

					string tempBImg = "nopic.gif";				//产品图片暂存图片,用于添加水印
					string tempSImg = "nopic.gif";				//缩略话暂存图片,用于添加水印

					// The width must be a positive integer without leading zeros: "220" passes,
					// while "0", "022" and "" fail. The check applies only when the thumbnail is
					// generated from the main image.
					if(cbxFromBigPic.Checked && !SimplexRegex.IsMatch(txtPicWidth.Text.Trim(), "^[1-9]*[1-9][0-9]*$"))
						Response.Write(WebUtils.ShowMsg("缩略图宽度不正确"));
					else
					{
						// File1 carries the uploaded thumbnail and File2 the main image; an empty
						// file input has ContentLength 0.
						System.Web.HttpPostedFile file1 = File1.PostedFile;			//缩略图
						System.Web.HttpPostedFile file2 = File2.PostedFile;			//原图
					
						//如果是添加
						if(Request.QueryString["ProductID"] == null)
						{									
							// Add mode with a main image. Only .gif or .jpg (any letter case) is
							// accepted. The file is then saved directly, or saved as a _tb copy
							// and watermarked into the _b name.
							if(file2.ContentLength>0)
							{	
								if((Path.GetExtension(file2.FileName).ToLower() != ".gif")&&(Path.GetExtension(file2.FileName).ToLower() != ".jpg"))
								{
									Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
									return;
								}
								productImg = fileName + "_b" + Path.GetExtension(file2.FileName).ToLower();
								tempBImg = fileName + "_tb" + Path.GetExtension(file2.FileName).ToLower();
								if(rbNoWatermark.Checked)
									File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+productImg);
								else
								{
									// The watermark methods read the temporary copy and write the
									// final file, so the temporary copy must exist first. These
									// _tb files are what Page_Load later sweeps away.
									File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempBImg);
									if(rbPicWatermark.Checked)
										AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempBImg,Server.MapPath("../"+config.Path+"Upload/")+productImg, 1);
									else
										AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempBImg,Server.MapPath("../"+config.Path+"Upload/")+productImg);

								}
									
								// A generated thumbnail replaces any uploaded one; File1 is
								// ignored in this case. GetThumbnailImage reads the
								// already-watermarked _b file, so the thumbnail carries the
								// watermark too.
								if(cbxFromBigPic.Checked)
								{
									int width = int.Parse(txtPicWidth.Text.Trim());
									
									thumbnailImg = fileName + "_s"+Path.GetExtension(file2.FileName).ToLower();
								
									GetThumbnailImage(width, Server.MapPath("../"+config.Path+"Upload/")+productImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
								}
								else
								{
									//若缩略图上传图片不为空，则还要添加一张
									if(file1.ContentLength>0)
									{
										//判断文件是否为图片
										if((Path.GetExtension(file1.FileName).ToLower() != ".gif")&&(Path.GetExtension(file1.FileName).ToLower() != ".jpg"))
										{
											Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
											return;
										}
										// Uploaded thumbnails follow the same pattern: saved
										// directly as _s, or saved as _ts and watermarked into _s.
										// Picture watermarks for thumbnails use picType 2, the
										// smaller mark image.
										thumbnailImg = fileName + "_s"+Path.GetExtension(file1.FileName).ToLower();
										tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
										if(rbNoWatermark.Checked)
											File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
										else
										{
											File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempSImg);
											if(rbPicWatermark.Checked)
												AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg,2);
											else
												AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);

										}

									}
								}
								
							}
							else
							{
								//若缩略图上传图片不为空
								if(file1.ContentLength>0)
								{
									//判断文件是否为图片
									if((Path.GetExtension(file1.FileName).ToLower() != ".gif")&&(Path.GetExtension(file1.FileName).ToLower() != ".jpg"))
									{
										Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
										return;
									}
									// Add mode without a main image: the main image stays
									// "nopic.gif", and only an uploaded thumbnail is stored.
									thumbnailImg = fileName + "_s"+Path.GetExtension(file1.FileName).ToLower();
									tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
									if(rbNoWatermark.Checked)
										File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
									else
									{
										File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempSImg);
										if(rbPicWatermark.Checked)
											AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg,1);
										else
											AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);

									}

								}
							}
						}	
						else
						{								
							// Edit mode with a new main image. The previous main file is deleted
							// first, unless it is the placeholder. A delete failure is ignored so
							// that saving continues.
							if(file2.ContentLength>0)
							{
								//判断文件是否为图片
								if((Path.GetExtension(file2.FileName).ToLower() != ".gif")&&(Path.GetExtension(file2.FileName).ToLower() != ".jpg"))
								{
									Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
									return;
								}
								//删除原来的图片
								if(product.ProductImg != "nopic.gif")
								{
									try
									{
										File.Delete(Server.MapPath("../"+config.Path+"Upload/"+product.ProductImg));
									}
									catch{}
								}

								productImg = fileName + "_b" + Path.GetExtension(file2.FileName).ToLower();
								tempBImg = fileName + "_tb" + Path.GetExtension(file2.FileName).ToLower();
								if(rbNoWatermark.Checked)
									File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+productImg);
								else
								{
									File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempBImg);
									if(rbPicWatermark.Checked)
										AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempBImg,Server.MapPath("../"+config.Path+"Upload/")+productImg,1);
									else
										AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempBImg,Server.MapPath("../"+config.Path+"Upload/")+productImg);

								}

                                
								// When the thumbnail is generated from the new main image, it
								// takes the new _s name.
								if(cbxFromBigPic.Checked)
								{
									int width = int.Parse(txtPicWidth.Text.Trim());
									
									thumbnailImg = fileName + "_s"+Path.GetExtension(file2.FileName).ToLower();
								
									GetThumbnailImage(width, Server.MapPath("../"+config.Path+"Upload/")+productImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
								}
								else if(file1.ContentLength>0)
								{
									//判断文件是否为图片
									if((Path.GetExtension(file1.FileName).ToLower() != ".gif")&&(Path.GetExtension(file1.FileName).ToLower() != ".jpg"))
									{
										Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
										return;
									}
									//删除原来的图片
									if(product.ThumbnailImg != "nopic.gif")
									{
										try
										{
											File.Delete(Server.MapPath("../"+config.Path+"Upload/"+product.ThumbnailImg));
										}
										catch{}
									}
									thumbnailImg = fileName + "_s"+Path.GetExtension(file1.FileName).ToLower();
									tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
									if(rbNoWatermark.Checked)
										File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
									else
									{
										File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempSImg);
										if(rbPicWatermark.Checked)
											AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg,2);
										else
											AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
									}
								}
								else
									thumbnailImg = product.ThumbnailImg;
							}
							else
							{
								// Edit mode without a new main image: the old main image name is
								// kept, and the thumbnail is replaced only if File1 has content.
								// Otherwise the old thumbnail name is kept as well.
								productImg = product.ProductImg;
								if(file1.ContentLength>0)
								{
									//判断文件是否为图片
									if((Path.GetExtension(file1.FileName).ToLower() != ".gif")&&(Path.GetExtension(file1.FileName).ToLower() != ".jpg"))
									{
										Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
										return;
									}
									//删除原来的图片
									if(product.ThumbnailImg != "nopic.gif")
									{
										try
										{
											File.Delete(Server.MapPath("../"+config.Path+"Upload/"+product.ThumbnailImg));
										}
										catch{}
									}
									thumbnailImg = fileName + "_s"+Path.GetExtension(file1.FileName).ToLower();
									tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
									if(rbNoWatermark.Checked)
										File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
									else
									{
										File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempSImg);
										if(rbPicWatermark.Checked)
											AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg,2);
										else
											AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);

									}
								}
								else
									thumbnailImg = product.ThumbnailImg;

							}
						}
					#endregion

					#region 上传产品图片相关信息
					MeltaRo.Utility.ConfigDB configDB = new ConfigDB();
					MeltaRo.Utility.ProductDB productDB = new ProductDB();
					//处理关联商品
					string relatedProductIDs = "";
					// Related products are gathered from two grids: ticked rows of the search
					// results (dgProductList) and ticked rows of the current links (dgAbout). Both
					// use their DataKeys as product IDs.
					for(int count=0;count < dgProductList.Items.Count;count ++)
					{
						CheckBox cbxItem = (CheckBox)(dgProductList.Items[count].FindControl("chkItem"));
						if(cbxItem.Checked)
						{
							relatedProductIDs += dgProductList.DataKeys[count].ToString() + ",";
						}
					}

					for(int count=0;count < dgAbout.Items.Count;count ++)
					{
						CheckBox cbxItem = (CheckBox)(dgAbout.Items[count].FindControl("chkItem1"));
						if(cbxItem.Checked)
						{
							relatedProductIDs += dgAbout.DataKeys[count].ToString() + ",";
						}
					}
					// Removes the single trailing comma, so "4,9," becomes "4,9". An empty list
					// stays "".
					if(relatedProductIDs != "" && relatedProductIDs.Remove(0,relatedProductIDs.Length -1) == ",")
						relatedProductIDs = relatedProductIDs.Remove(relatedProductIDs.Length -1,1);

					//上传相关产品图片
					string relatedImgString = "";
					// Every file input in the request is considered here. Indexes 0 and 1 are
					// skipped, and each later non-empty .gif or .jpg is saved under
					// Upload/relatedImgs; other types are silently ignored.
					HttpFileCollection files = HttpContext.Current.Request.Files;
					int flength =files.Count;
					for(int i=2;i < files.Count;i++)
					{	
						System.Web.HttpPostedFile relatedImg = files[i];
						if(files[i].ContentLength>0)
						{
                            if((Path.GetExtension(relatedImg.FileName).ToLower() == ".gif")||(Path.GetExtension(relatedImg.FileName).ToLower() == ".jpg"))
							{
								// The name's counter is i-1, so the first extra file (index 2) is
								// saved with "_1" before its extension. This keeps files from the
								// same second apart.
								string relatedImgName = "relatedImgs_" + System.DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss")+"_"+(i-1).ToString()+Path.GetExtension(relatedImg.FileName).ToLower();
								relatedImgString = relatedImgString + relatedImgName+",";
								relatedImg.SaveAs(Server.MapPath("../"+config.Path+"Upload/relatedImgs/")+relatedImgName);
							}
						}
					}

					// The trailing comma is dropped, so two saved files give "name1,name2" and
					// none gives "".
					if(relatedImgString.Length !=0)
						relatedImgString = relatedImgString.Remove(relatedImgString.Length -1,1);

					// Add mode: an unlicensed installation is refused once the product count
					// reaches licxDetails.ProductNum. Example: with a limit of 20, a site that
					// already has 20 products cannot add one more.
					if(Request.QueryString["ProductID"] == null)
					{			
						//判断能否添加
						LicxDetails licxDetails = configDB.ValidateLicense( Request.Url.ToString());
						if(!licxDetails.Licensed)
						{
							// The new product's ID from AddProduct is needed by AddProductFields,
							// which must be called after it. A threshold of -1 is stored when no
							// stock alert is wanted, the same value Page_Load reads back.
							int currentNum = productDB.GetProductNum();
							if(currentNum >= licxDetails.ProductNum)
							{
								Response.Write(WebUtils.ShowMsg("您使用的是免费版本，最多只能添加"+licxDetails.ProductNum.ToString()+"个产品！如需添加更多的产品,请与我们联系！"));
								return;
							}
						}
				
						//添加
						int productID = productDB.AddProduct(txtName.Text.Trim(),aboutProductCategoryIDs,txtProductNo.Text.Trim(),txtBrand.Text.Trim(), 
						customFields, txtShortDesc.Text.Trim(),txtUnit.Text.Trim(),decimal.Parse(txtWeight.Text.Trim()),decimal.Parse(txtMarketPrice.Text.Trim()), 
						decimal.Parse(txtMemberPrice.Text.Trim()),int.Parse(txtScore.Text.Trim()),thumbnailImg,productImg,ftbContent.Text.Trim(),int.Parse(txtStorage.Text.Trim()), 
						cbxNeedAlert.Checked ? int.Parse(txtMininum.Text.Trim()) : -1, cbxForSale.Checked, cbxCommend.Checked, cbxHot.Checked, cbxSpecialOffer.Checked,
						System.DateTime.Now, 1, cbxIsCard.Checked,cbxCanReview.Checked,cbxDiscount.Checked,relatedProductIDs,
						relatedImgString,int.Parse(txtMin.Text.Trim()));
				
						//添加商品自定义字段
						productDB.AddProductFields(productID);
				
						// The confirmation is written straight into the response; the form keeps
						// its posted values.
						Response.Write("<div align=center><font color=red>成功添加商品</font></div>");

					}
					else
					{
						// New extra images are appended to the stored list instead of replacing
						// it. Example: "a.jpg" plus "b.jpg" gives "a.jpg,b.jpg". If nothing new
						// was uploaded, the result ends with a comma, which BindRelatedImgs skips
						// as a blank.
						string newRelatedImgString = relatedImgString;
						if(product.RelatedImgs.Length > 0)
							newRelatedImgString = product.RelatedImgs + "," + relatedImgString;
						//修改
						productDB.UpdateProduct(int.Parse(Request.QueryString["ProductID"].Trim()),aboutProductCategoryIDs, txtName.Text.Trim(),txtProductNo.Text.Trim(),txtBrand.Text.Trim(),customFields,txtShortDesc.Text.Trim(),txtUnit.Text.Trim(), 
							decimal.Parse(txtWeight.Text.Trim()),decimal.Parse(txtMarketPrice.Text.Trim()),decimal.Parse(txtMemberPrice.Text.Trim()),int.Parse(txtScore.Text.Trim()),
							thumbnailImg,productImg, ftbContent.Text.Trim(),int.Parse(txtStorage.Text.Trim()),cbxNeedAlert.Checked ? int.Parse(txtMininum.Text.Trim()) : -1, 
							cbxForSale.Checked, cbxCommend.Checked, cbxHot.Checked, cbxSpecialOffer.Checked, System.DateTime.Now, 1, cbxIsCard.Checked,cbxCanReview.Checked,
							cbxDiscount.Checked,relatedProductIDs,newRelatedImgString,int.Parse(txtMin.Text.Trim()));
        
						Response.Write("<div align=center><font color=red>成功修改商品</font></div>");

						// The grid is rebound so the newly appended images appear without
						// reloading the page.
						BindRelatedImgs(newRelatedImgString);
					}
		
					#endregion

					//清除缓存
					RemoveAllCaches();
					}
				}
		
			}
		}
		#endregion

		//清除首页及类别商品显示分页的缓存记录
		private void RemoveAllCaches()
		{
			//清除页面缓存
			IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
			// Removes every entry from the application cache except those whose keys start with
			// "ISAPIWo" or "System". Errors on single entries are ignored so the sweep continues.
			while(CacheEnum.MoveNext()) 
			{
				try
				{
					if(IncludeInList(CacheEnum.Key.ToString())) 
						Cache.Remove(CacheEnum.Key.ToString());
				}
				catch{}
			}

			try
			{
				// Writes the current time to allpages.txt in the folder named by the CachePath app
				// setting. BinaryWriter stores the string with a length prefix, and any I/O
				// failure is swallowed.
				string path = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
				FileStream fs = new FileStream(path,FileMode.OpenOrCreate,FileAccess.Write);   //创建写入文件 
				BinaryWriter w = new BinaryWriter(fs);
				w.Write(System.DateTime.Now.ToString());
				w.Close();
				fs.Close();
			}
			catch{}
		}

		private bool IncludeInList(string text) 
		{
			// Case-insensitive prefix tests: "ISAPIWorkerRequest" and "system.web.x" return false,
			// "Category_3" returns true.
			if (String.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0)
				return false;

			return (String.Compare(text, 0, "System", 0, 6, true) != 0);
		}

		#region 创建缩略图
		/// <summary>
		/// 创建缩略图
		/// </summary>
		/// <param name="width">图片需要缩放的宽度</param> 
		/// <param name="originalFilename">图片原存放位置</param> 
		/// <param name="strGoodFile">缩放后图片存放位置</param> 
		private void GetThumbnailImage(int width,string originalFilename,string strGoodFile)
		{
			// Scales an image to the given width, keeps its aspect ratio, paints it on a white
			// background and saves the result as JPEG.
			System.Drawing.Image image = System.Drawing.Image.FromFile(originalFilename);
			int imgHeight = image.Height;
			int imgWidth = image.Width;

			int h = 0;
			int w = 0;
			// Height = original height × width ÷ original width, using integer division. Example:
			// 800×600 at width 200 gives 600×200/800 = 150.
			h = imgHeight*width / imgWidth;
			w = width;
			
			System.Drawing.Size imgSize = new System.Drawing.Size(w, h);
			System.Drawing.Image bitmap = new System.Drawing.Bitmap(imgSize.Width, imgSize.Height);
			Graphics g = Graphics.FromImage(bitmap);
			g.InterpolationMode = InterpolationMode.High;
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.Clear(Color.White);
			g.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height),new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel); 
			// The output is always JPEG-encoded, even when the target name ends in .gif.
			bitmap.Save(strGoodFile, System.Drawing.Imaging.ImageFormat.Jpeg);
			g.Dispose(); 
		}
		#endregion

		/// <summary>
		/// Returns to the product list page without saving.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Product.aspx");
		}

		private void Button1_Click(object sender, System.EventArgs e)
		{
			GetThumbnailImage(220, "D:\\Inetpub\\wwwroot\\MeltaRo1x\\MeltaRo_WebUI\\Upload\\product_2005-07-12-12-03-52_b.jpg", "D:\\Inetpub\\wwwroot\\MeltaRo1x\\MeltaRo_WebUI\\Upload\\product_2005-07-12-12-03-52_bb.jpg");
		}

		#region 关联商品
		/// <summary>
		/// 关联商品
		/// </summary>
		private void btnAbout_Click(object sender, System.EventArgs e)
		{
			// Searches products by the keyword and shows the first result page (page 0) in
			// dgProductList. The rows ticked there are linked when the product is saved.
			string searchKey = txtAboutKey.Text.Trim();
			int currentPage = 0;
			
			ProductDB productDB = new ProductDB();
			DataTable dtProducts = productDB.SearchProducts(searchKey, currentPage).Tables[0];
			dgProductList.DataSource = dtProducts;
			dgProductList.DataBind();
		}
		#endregion

		/// <summary>
		/// Stores a cache key, a type label and a count; the count is kept as text and can be read
		/// but not set after construction.
		/// </summary>
		public class CachedItem//此类用于缓存页面
		{
			public CachedItem()
			{}

			public CachedItem(string key,string type,int count)
			{
				this.CacheKey = key;
				this.CacheType =type;
				this._count = count.ToString();
			}

			/// <summary>
			/// The two-argument form starts the count at 0, so Count returns "0".
			/// </summary>
			public CachedItem(string key,string type)
				:this(key,type,0)
			{}

		private string _cacheKey;
		public string CacheKey
		{
			get{return _cacheKey;}
			set{_cacheKey = value;}
		}

		private string _cacheType;
		public string CacheType
		{
			get{return _cacheType;}
			set{_cacheType = value;}
		}

		private string _count;
		public string Count
		{
			get{return _count;}
		}
		}

		/// <summary>
		/// Adds the "select all" script for the search-result grid. It finds the header row,
		/// generates checkStatus(), which copies the header checkbox state to every row's chkItem,
		/// and attaches it to the header's onclick.
		/// </summary>
		private void dgProductList_PreRender(object sender, System.EventArgs e)
		{
			try
			{
				// The first child control of a DataGrid holds its rows, including the header; the
				// loop stops after the header is handled.
				foreach(DataGridItem ItemX in dgProductList.Controls[0].Controls) //行循环
				{
					if(ItemX.ItemType == ListItemType.Header)//判断类型
					{
						//获取当前项的 用于全选的 CheckBox
						CheckBox cbx = ((CheckBox) ItemX.FindControl("chkAll"));
						//构造 javascript脚本
						StringBuilder tstr = new StringBuilder("<script language='javascript'> \n");
						tstr.Append("    function checkStatus() { \n");
						tstr.Append("        var bAll = true; \n");
						tstr.Append("        bAll = document.all('"+cbx.ClientID+"').checked; \n");
						// Each row's client ID is written into the script, so the script matches
						// only the rows bound at PreRender time.
						for(int i=0;i < dgProductList.Items.Count;i++)
						{
							tstr.Append("        document.all('"+dgProductList.Items[i].Cells[0].FindControl("chkItem").ClientID+"').checked = bAll; \n");
						}
						tstr.Append("    } \n");
						tstr.Append("</script> \n");
						
						//注册javascript
						if(!this.Page.IsClientScriptBlockRegistered("checkStatus"))
							this.Page.RegisterClientScriptBlock("checkStatus" , tstr.ToString());
						//给表头 用于全选的 CheckBox 控件添加相关属性用于客户端使用
						cbx.Attributes.Add("onclick", "checkStatus()");

					
						// IsClientScriptBlockRegistered keeps the block from being emitted twice
						// under the same key.
						break;
					}
				}
			}
			catch
			{}
		}

		/// <summary>
		/// The same select-all wiring for the related-products grid, under the key checkStatus1 and
		/// the control IDs chkAll1 and chkItem1. The two scripts can coexist on one page.
		/// </summary>
		private void dgAbout_PreRender(object sender, System.EventArgs e)
		{
			try
			{
				foreach(DataGridItem ItemX in dgAbout.Controls[0].Controls) //行循环
				{
					if(ItemX.ItemType == ListItemType.Header)//判断类型
					{
						//获取当前项的 用于全选的 CheckBox
						CheckBox cbx = ((CheckBox) ItemX.FindControl("chkAll1"));
						//构造 javascript脚本
						StringBuilder tstr = new StringBuilder("<script language='javascript'> \n");
						tstr.Append("    function checkStatus1() { \n");
						tstr.Append("        var bAll = true; \n");
						tstr.Append("        bAll = document.all('"+cbx.ClientID+"').checked; \n");
						for(int i=0;i < dgAbout.Items.Count;i++)
						{
							tstr.Append("        document.all('"+dgAbout.Items[i].Cells[0].FindControl("chkItem1").ClientID+"').checked = bAll; \n");
						}
						tstr.Append("    } \n");
						tstr.Append("</script> \n");
						
						//注册javascript
						if(!this.Page.IsClientScriptBlockRegistered("checkStatus1"))
							this.Page.RegisterClientScriptBlock("checkStatus1" , tstr.ToString());
						//给表头 用于全选的 CheckBox 控件添加相关属性用于客户端使用
						cbx.Attributes.Add("onclick", "checkStatus1()");
						break;
					}
				}
			}
			catch
			{}
		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
			
			Response.Write(dlProductFields.Items.Count.ToString() + "<br>");
			string customFields = " ";//序列化后的自定义字段，example: "1|12|12,2|34.5|23.4,5|65|98"
			for(int j = 0;j < dlProductFields.Items.Count ;j ++)
			{
				int fieldID = int.Parse(dlProductFields.DataKeys[j].ToString());//字段ID
				DropDownList ddlFieldValues = (DropDownList)dlProductFields.Items[j].FindControl("ddlFieldValues");
				TextBox txtFieldValue = (TextBox)dlProductFields.Items[j].FindControl("txtFieldValue");
				string fieldValue = ddlFieldValues.SelectedValue == "0" ? txtFieldValue.Text : ddlFieldValues.SelectedValue;

				customFields += "|" + fieldID.ToString() + "|" + fieldValue + ",";
			}
			Response.Write(customFields.Remove(customFields.Length-1,1));
		}

		/// <summary>
		/// Rebuilds the custom-field rows when the category selection changes, so the form shows
		/// the union of the selected categories' fields.
		/// </summary>
		private void lbxCategories_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindFieldValues();
		}

		/// <summary>
		/// Deletes one extra image in edit mode. It rereads the stored list, rebuilds it without
		/// the clicked row's position, deletes that row's file, saves the shorter list and rebinds
		/// the grid.
		/// </summary>
		private void dgRelatedImgs_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			ProductDB productDB = new ProductDB();
			string relatedImgs = productDB.GetProductDetails(int.Parse(Request.QueryString["ProductID"])).RelatedImgs;

			//查出总共有多少相关图片
			int picNum = relatedImgs.Split(',').Length;
			string[] relatedImgArr = relatedImgs.Split(',');
			string subString = "";

			// Example: stored "a.jpg,b.jpg,c.jpg" with row 1 clicked gives "a.jpg,c.jpg". Blank
			// entries are dropped along the way.
			for(int i=0;i < picNum;i ++)
			{
				if(i != e.Item.ItemIndex)
					if(relatedImgArr[i].ToString().Trim() != "")
						subString += relatedImgArr[i].ToString() + ",";
			}
			if(subString.Length != 0)
				subString = subString.Remove(subString.Length-1, 1);

			// The file name comes from the grid's data key for the clicked row, not from the
			// stored list.
			File.Delete(Server.MapPath("../"+config.Path+"Upload/relatedImgs/" + dgRelatedImgs.DataKeys[e.Item.ItemIndex].ToString()));

			// A missing or non-numeric ProductID makes int.Parse throw here, after the file has
			// already been deleted.
			productDB.UpdateRelatedImgs(int.Parse(Request.QueryString["ProductID"]),subString);

			BindRelatedImgs(subString);
		}

		#region 上传产品图片相关信息
		/// <summary>
		/// 上传产品图片相关信息
		/// </summary>
		public void UploadProductPic(string fileName,string productImg, string thumbnailImg,string tempBImg,string tempSImg)
		{
			#region 处理图片
			// Runs the same upload branches as btnSave_Click (add or edit, main image, generated
			// or uploaded thumbnail) without the extension checks. The names it computes are
			// assigned to its own parameters.
			if(cbxFromBigPic.Checked && !SimplexRegex.IsMatch(txtPicWidth.Text.Trim(), "^[1-9]*[1-9][0-9]*$"))
				Response.Write(WebUtils.ShowMsg("缩略图宽度不正确"));
			else
			{
				System.Web.HttpPostedFile file1 = File1.PostedFile;			//缩略图
				System.Web.HttpPostedFile file2 = File2.PostedFile;			//原图
					
				//如果是添加
				if(Request.QueryString["ProductID"] == null)
				{									
					if(file2.ContentLength>0)
					{
						productImg = fileName + "_b" + Path.GetExtension(file2.FileName).ToLower();
						tempBImg = fileName + "_tb" + Path.GetExtension(file2.FileName).ToLower();
						if(rbNoWatermark.Checked)
							File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+productImg);
						else
						{
							File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempBImg);
							if(rbPicWatermark.Checked)
								AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempBImg,Server.MapPath("../"+config.Path+"Upload/")+productImg, 1);
							else
								AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempBImg,Server.MapPath("../"+config.Path+"Upload/")+productImg);

						}
									
						if(cbxFromBigPic.Checked)
						{
							int width = int.Parse(txtPicWidth.Text.Trim());
									
							thumbnailImg = fileName + "_s"+Path.GetExtension(file2.FileName).ToLower();
								
							GetThumbnailImage(width, Server.MapPath("../"+config.Path+"Upload/")+productImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
						}
						else
						{
							//若缩略图上传图片不为空，则还要添加一张
							if(file1.ContentLength>0)
							{

								thumbnailImg = fileName + "_s"+Path.GetExtension(file1.FileName).ToLower();
								tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
								if(rbNoWatermark.Checked)
									File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
								else
								{
									File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempSImg);
									if(rbPicWatermark.Checked)
										AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg,2);
									else
										AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);

								}

							}
						}
								
					}
					else
					{
						//若缩略图上传图片不为空
						if(file1.ContentLength>0)
						{
							thumbnailImg = fileName + "_s"+Path.GetExtension(file1.FileName).ToLower();
							tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
							if(rbNoWatermark.Checked)
								File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
							else
							{
								File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempSImg);
								if(rbPicWatermark.Checked)
									AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg,2);
								else
									AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);

							}

						}
					}
				}	
				else
				{								
					if(file2.ContentLength>0)
					{
						//删除原来的图片
						if(product.ProductImg != "nopic.gif")
						{
							try
							{
								File.Delete(Server.MapPath("../"+config.Path+"Upload/"+product.ProductImg));
							}
							catch{}
						}

						productImg = fileName + "_b" + Path.GetExtension(file2.FileName).ToLower();
						tempBImg = fileName + "_tb" + Path.GetExtension(file2.FileName).ToLower();
						if(rbNoWatermark.Checked)
							File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+productImg);
						else
						{
							File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempBImg);
							if(rbPicWatermark.Checked)
								AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempBImg,Server.MapPath("../"+config.Path+"Upload/")+productImg,1);
							else
								AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempBImg,Server.MapPath("../"+config.Path+"Upload/")+productImg);

						}

                                
						if(cbxFromBigPic.Checked)
						{
							int width = int.Parse(txtPicWidth.Text.Trim());
									
							thumbnailImg = fileName + "_s"+Path.GetExtension(file2.FileName).ToLower();
								
							GetThumbnailImage(width, Server.MapPath("../"+config.Path+"Upload/")+productImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
						}
						else if(file1.ContentLength>0)
						{
							//删除原来的图片
							if(product.ThumbnailImg != "nopic.gif")
							{
								try
								{
									File.Delete(Server.MapPath("../"+config.Path+"Upload/"+product.ThumbnailImg));
								}
								catch{}
							}
							thumbnailImg = fileName + "_s"+Path.GetExtension(file1.FileName).ToLower();
							tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
							if(rbNoWatermark.Checked)
								File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
							else
							{
								File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempSImg);
								if(rbPicWatermark.Checked)
									AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg,2);
								else
									AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
							}
						}
						else
							thumbnailImg = product.ThumbnailImg;
					}
					else
					{
						productImg = product.ProductImg;
						//上传图片
						if(file1.ContentLength>0)
						{
							//删除原来的图片
							if(product.ThumbnailImg != "nopic.gif")
							{
								try
								{
									File.Delete(Server.MapPath("../"+config.Path+"Upload/"+product.ThumbnailImg));
								}
								catch{}
							}
							thumbnailImg = fileName + "_s"+Path.GetExtension(file1.FileName).ToLower();
							tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
							if(rbNoWatermark.Checked)
								File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
							else
							{
								File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempSImg);
								if(rbPicWatermark.Checked)
									AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg,2);
								else
									AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);

							}

						}
						else
							thumbnailImg = product.ThumbnailImg;
					}
				}
			}
			#endregion
		}
		#endregion

		/// <summary>
		/// Saves File2 under fileName + "_b" + extension, or saves a _tb copy and watermarks it
		/// into that name; picType 1 is used for picture watermarks.
		/// </summary>
		public void UploadProductImg(string fileName,string productImg, string tempBImg, System.Web.HttpPostedFile file2)
		{
			productImg = fileName + "_b" + Path.GetExtension(file2.FileName).ToLower();
			tempBImg = fileName + "_tb" + Path.GetExtension(file2.FileName).ToLower();
			if(rbNoWatermark.Checked)
				File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+productImg);
			else
			{
				File2.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempBImg);
				if(rbPicWatermark.Checked)
					AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempBImg,Server.MapPath("../"+config.Path+"Upload/")+productImg, 1);
				else
					AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempBImg,Server.MapPath("../"+config.Path+"Upload/")+productImg);

			}
		}

		/// <summary>
		/// Saves File1 under fileName + "_s" + extension, or saves a _ts copy and watermarks it
		/// into that name using the thumbnail mark (picType 2).
		/// </summary>
		public void UploadThumbnailImg(string fileName, string thumbnailImg, string tempSImg, System.Web.HttpPostedFile file1)
		{

			thumbnailImg = fileName + "_s"+Path.GetExtension(file1.FileName).ToLower();
			tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
			if(rbNoWatermark.Checked)
				File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
			else
			{
				File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/")+tempSImg);
				if(rbPicWatermark.Checked)
					AddPicWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg,2);
				else
					AddFontWatermark(Server.MapPath("../"+config.Path+"Upload/")+tempSImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);
			}
		}

		/// <summary>
		/// Generates a thumbnail named fileName + "_s" + the main image's extension, from
		/// productImg, at the width in txtPicWidth.
		/// </summary>
		public void CreatThumbnailImg(string fileName, string thumbnailImg, string productImg, System.Web.HttpPostedFile file2)
		{
			int width = int.Parse(txtPicWidth.Text.Trim());
									
			thumbnailImg = fileName + "_s"+Path.GetExtension(file2.FileName).ToLower();
								
			GetThumbnailImage(width, Server.MapPath("../"+config.Path+"Upload/")+productImg,Server.MapPath("../"+config.Path+"Upload/")+thumbnailImg);

		}

		#region 添加照片水印
		/// <summary>
		/// 添加照片水印
		/// </summary>
		/// <param name="sourcePicPath">源照片</param>
		/// <param name="targetPath">目的照片</param>
		/// <param name="picType">照片类型，1为原图，2为缩略图</param>
		public void AddPicWatermark(string sourcePicPath, string targetPath, int picType)
		{
			// picType 1 selects Upload/waterImage_b.gif; any other value selects waterImage_s.gif.
			// Both files must exist under the site's Upload folder.
			string picPath = picType == 1 ? Server.MapPath("../"+config.Path+"Upload/waterImage_b.gif") : Server.MapPath("../"+config.Path+"Upload/waterImage_s.gif");
			WaterMark watermark = new WaterMark(picPath, 0.2F, 100, 100);
			// The mark is applied by the MarkSpace WaterMark class with the constants shown; the
			// result is saved as JPEG, whatever the target's extension.
			System.Drawing.Image newImg = watermark.Mark(System.Drawing.Image.FromFile(sourcePicPath),watermark.WaterImage,0,0,0.5F);
			newImg.Save(targetPath, System.Drawing.Imaging.ImageFormat.Jpeg);
			newImg.Dispose();
		}
		#endregion

		#region 添加文字水印
		/// <summary>
		/// 添加文字水印
		/// </summary>
		public void AddFontWatermark(string sourcePicPath, string targetPath)
		{
			// The extension test is exact and case-sensitive. Callers build the names with
			// lowercased extensions, so GIF uploads arrive as ".gif" and are copied unchanged
			// without a text mark.
			string ext = sourcePicPath.Substring(sourcePicPath.LastIndexOf('.'));
			if(ext.Equals(".gif"))
			{
				File.Copy(sourcePicPath, targetPath, true);
				return;
			}
			Bitmap bmp = new Bitmap(sourcePicPath);
			Graphics g = Graphics.FromImage(bmp);

			// The configured text is drawn in red, 15-point sans-serif, at the top-left of a
			// 1000×500 scratch bitmap. The text is read from configuration record 1 on every call.
			Bitmap bb2 = new Bitmap(1000,500);
			Graphics g2 = Graphics.FromImage(bb2);
			System.Drawing.Brush Brush = new System.Drawing.SolidBrush(System.Drawing.Color.Red);

			System.Drawing.Font font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif.Name, 15);
			ConfigDB cdb = new ConfigDB();
			string wordWater = cdb.GetConfigDetails(1).WatermarkText;

			g2.DrawString(wordWater, font, Brush, new PointF(0, 0));

			//透明水印
			ColorMatrix cm = new ColorMatrix();
			cm.Matrix33 = 0.3f;//该属性为透明度
			ImageAttributes ia = new ImageAttributes();
			ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			// The scratch bitmap is drawn at its full size from the photo's top-left corner; on
			// smaller photos the part outside the edges is clipped.
			g.DrawImage(bb2,
				new Rectangle(new Point(0,0), new Size(bb2.Width, bb2.Height)), //水印图片源
				0, 0, bb2.Width, bb2.Height, //作用区域大小
				GraphicsUnit.Pixel,   //图像大小单位
				ia);  //ImageAttribute对象，一个控制绘图属性(包括重映射)的对象

			// The watermarked bitmap is written to the target name, which completes the
			// temporary-to-final step started in btnSave_Click.
			bmp.Save(targetPath);
			Brush.Dispose();
			g.Dispose();
		}
		#endregion
	}
}
