/*
 * Adds or edits a product category, and is in edit mode when the CategoryID query value is
 * present. Page_Load checks the ProductCategory right and sets up three rich-text editors. On
 * first load it fills the form from the stored category or from system defaults, then binds the
 * parent lists and the product field checklist. Saving joins the checked field IDs with '|', adds
 * or updates the category, and calls ResetAllCategory when the tree changes. It then clears cache
 * entries and rewrites a timestamp file.
 */
using System;
using System.Data;
using System.Drawing.Imaging;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

namespace MeltaRo.WebUI.Admin
{
	using MeltaRo.Utility;
	
	/// <summary>
	/// CategoryAdd 的摘要说明。
	/// </summary>
	public class CategoryAdd : System.Web.UI.Page
	{        
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtImgMouseout;
		protected System.Web.UI.WebControls.TextBox txtImgMouseover;
		protected System.Web.UI.WebControls.DropDownList ynInBar;
		protected System.Web.UI.WebControls.DropDownList ynInNav;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected FreeTextBoxControls.FreeTextBox ftbAD;
		protected System.Web.UI.WebControls.Button btnSave;
		protected FreeTextBoxControls.FreeTextBox ftbLogo;
		protected FreeTextBoxControls.FreeTextBox ftbTopAD;
		protected System.Web.UI.WebControls.TextBox txtProductPageSize;
		protected System.Web.UI.WebControls.DropDownList ddlCategories;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.CheckBoxList cblProductFields;
		protected System.Web.UI.WebControls.Label lblAction;

		/// <summary>
		/// Loaded in Page_Load when editing and read by BindParentCategory to preselect the parent,
		/// so it must be filled before that call.
		/// </summary>
		private CategoryDetails category=new CategoryDetails();
		public ConfigDetails config = new ConfigDetails();
		/// <summary>
		/// Count is stored as a string and has no setter; the two-argument constructor sets it to
		/// "0".
		/// </summary>
		public class CachedItem
		{
			private string _cacheKey = null;
			private string _cacheType = null;
			private string _count = null;
    
			public CachedItem(){}
    
			public CachedItem(String key, String type, int count)
			{
				this.CacheKey = key;
				this.CacheType = type;
				this._count = count.ToString();
			}
    
			public CachedItem(String key, String type)
				: this(key, type, 0){}
    
			public String CacheKey 
			{ 
				get { return _cacheKey; } 
				set { _cacheKey = value; }
			}
    
			public String CacheType 
			{ 
				get { return _cacheType; } 
				set { _cacheType = value; }
			}
    
			public String Count 
			{
				get { return _count; }
			}
		}
    
		public string strChallenge;
		public bool uKeyEnabled = false;
		public string strUKeyCode = "";
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
            ConfigDB _configDB = new ConfigDB();
            config = _configDB.GetSystemConfig();
			
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;
			
			AdminDB aDB=new AdminDB();
			//获取当前登录账户权限，与目标权限对比
			if (aDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductCategory")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			
			//===========初始化FTB===============
			ftbAD.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			// The gallery path is the VirtualDir setting, then config.Path, then the upload
			// folder; it is set on every request, postbacks included.
			ftbAD.ImageGalleryPath=ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";
			ftbLogo.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbLogo.ImageGalleryPath=ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";
			ftbTopAD.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbTopAD.ImageGalleryPath=ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";

			if (!IsPostBack)
			{
				if (Request.QueryString["CategoryID"]!=null)
				{
					lblAction.Text="修改";						
					CategoryDB _categoryDB=new CategoryDB();
					category=_categoryDB.GetCategoryDetails(int.Parse(Request.QueryString["CategoryID"].Trim()));
					txtName.Text=category.Name;
					txtProductPageSize.Text = category.ProductPageSize.ToString();
					// Index 0 is selected for true and 1 for false, while saving treats a
					// SelectedValue of "1" as true, so the item order and values in the markup
					// must agree.
					ynInBar.SelectedIndex=category.InBar?0:1;
					ynInNav.SelectedIndex = category.InNav?0:1;
					ftbLogo.Text=category.Logo;
					ftbAD.Text=category.ProductAd;
					ftbTopAD.Text=category.HeadAd;
				}
				else
				{
					// New categories default to index 1 for the bar and index 0 for navigation,
					// with logo, head ad and page size taken from system configuration.
					ynInBar.SelectedIndex=1;
					ynInNav.SelectedIndex=0;
					ftbLogo.Text=config.SiteLogo;
					ftbTopAD.Text=config.DefaultHeadAD;
					txtProductPageSize.Text=config.ProductPageSize.ToString();
				}
				
				BindParentCategory();
				BindProductFields();
			}
		}
		
		private void BindProductFields()
		{
			ProductFieldDB pfDB=new ProductFieldDB();
			System.Data.OleDb.OleDbDataReader odr=pfDB.GetProductFields();
			cblProductFields.DataSource=odr;
			cblProductFields.DataTextField="FieldName";
			cblProductFields.DataValueField="ProductFieldID";
			cblProductFields.DataBind();
			odr.Close();
			
			//检查是否编辑
			if (Request.QueryString["CategoryID"]!=null)
				SelectProductFields(int.Parse(Request.QueryString["CategoryID"]));
		}
		
		private void SelectProductFields(int catID)
		{
			// Every box is cleared first, so a catID of 0 leaves nothing checked.
			foreach (ListItem li in cblProductFields.Items)
				li.Selected=false;
			
			if (catID!=0)
			{
				CategoryDB cDB=new CategoryDB();
				string pfids=cDB.GetCategoryDetails(catID).CustomField;
				// CustomField is a '|'-separated list of ProductFieldID values; "3|7" checks the
				// items with values 3 and 7, and IDs with no matching item are skipped.
				string[] strfids=pfids.Split('|');
				foreach (string s in strfids)
				{
					foreach (ListItem li in cblProductFields.Items)
					{
						if (li.Value==s)
							li.Selected=true;
					}
				}
			}
		}
		
		private void BindParentCategory() 
		{
			ddlCategory.Items.Clear();
			ddlCategories.Items.Clear();
			CategoryDB _categoryDB = new CategoryDB();
			DataTable dt = _categoryDB.GetSortCategories(true, false,false,false,false);
			int count = dt.Rows.Count;
			// Both lists start with value "0": in ddlCategory it makes the category top-level, and
			// in ddlCategories it clears the field checklist.
			ListItem firstItem = new ListItem("作为一级分类", "0");
			ddlCategory.Items.Add(firstItem);
			ListItem firstItems = new ListItem("-无-", "0");
			ddlCategories.Items.Add(firstItems);

			for (int i = 0; i < count; i++)
			{
				string prefix = "";
				// Adds one full-width space per Depth level; a row at Depth 2 shows as two spaces,
				// then "├" and the name.
				for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
					prefix += "　";
				{
					ListItem li =  new ListItem(prefix + "├" + dt.Rows[i]["Name"].ToString(), dt.Rows[i]["CategoryID"].ToString());
					ddlCategory.Items.Add(li);
					// The same ListItem instance goes into both lists, so setting Selected below
					// marks it in both.
					ddlCategories.Items.Add(li);
					// When editing, the row matching the category's ParentID is preselected; if no
					// row matches, the first entry stays selected.
					if (Request.QueryString["CategoryID"] != null && dt.Rows[i]["CategoryID"].ToString() == category.ParentID.ToString()) 
					li.Selected = true;
				}
			}
			dt.Clear();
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
			this.ddlCategories.SelectedIndexChanged += new System.EventHandler(this.ddlCategories_SelectedIndexChanged);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if (txtName.Text=="")
				Response.Write(WebUtils.ShowMsg("分类名必须填写"));
			else
			{
				// Checked IDs are joined with a trailing '|' that is then cut off: IDs 3 and 7
				// give "3|7", and nothing checked gives an empty string.
				string tempProductFields="";
				foreach (ListItem li in cblProductFields.Items)
					if (li.Selected)
						tempProductFields+=li.Value+"|";
				if (tempProductFields.Length>0) 
					tempProductFields=tempProductFields.Remove(tempProductFields.Length-1,1);

				CategoryDB _categoryDB = new CategoryDB();
				if (Request.QueryString["CategoryID"]==null)
				{
					// int.Parse throws if the page size is not a whole number; a yes/no value of
					// "1" maps to true and anything else to false.
					int newID=_categoryDB.AddCategory(txtName.Text.Trim(), tempProductFields, int.Parse(ddlCategory.SelectedValue.Trim()), true , 0, int.Parse(txtProductPageSize.Text.Trim()), (ynInBar.SelectedValue.Trim()=="1"?true:false), (ynInNav.SelectedValue.Trim() == "1" ? true : false), "", ftbLogo.Text.Trim(), ftbAD.Text.Trim(), ftbTopAD.Text.Trim(), System.DateTime.Now, 0);
					_categoryDB.ResetAllCategory(newID);
					BindParentCategory();
					Response.Write(WebUtils.ShowMsg("添加成功"));
				}
				else
				{
					int catID=int.Parse(Request.QueryString["CategoryID"].Trim());
					string theParentID=ddlCategory.SelectedValue.Trim();
					// ChildIDs is comma-separated, and if any entry equals the chosen parent the
					// save stops; with ChildIDs "5,8,9", choosing parent 8 is refused.
					string childIDs=_categoryDB.GetCategoryDetails(catID).ChildIDs;
					string[] strTemps=childIDs.Split(',');
					foreach (string s in strTemps)
						if (s.Trim()==theParentID)
						{
							Response.Write(WebUtils.ShowMsg("不能选择类别自身以及其子类别作为父级类别，请重新选择"));
							return;
						}
					category = _categoryDB.GetCategoryDetails(int.Parse(Request.QueryString["CategoryID"].Trim()));
					// The old parent is read before the update so the tree is reset just when the
					// parent has changed.
					int oldParentID=category.ParentID;
					_categoryDB.UpdateCategory(catID, txtName.Text.Trim(), tempProductFields, int.Parse(theParentID), true , "", "", int.Parse(txtProductPageSize.Text.Trim()), 0, 0, 0, 0,false, (ynInBar.SelectedValue.Trim()=="1"?true:false), (ynInNav.SelectedValue.Trim() == "1" ? true : false), "", ftbLogo.Text.Trim(), ftbAD.Text.Trim(), ftbTopAD.Text.Trim(), System.DateTime.Now, 0);
					if (oldParentID!=int.Parse(theParentID))
						_categoryDB.ResetAllCategory(catID);
					ConfigDB configDB=new ConfigDB();
					Response.Write(WebUtils.ShowMsg("修改成功"));
					Response.Write(WebUtils.Redirect("Category.aspx"));
				}
				
				//处理缓存
				RemoveAllCaches();
			}
		}
		
		private void RemoveAllCaches()
		{
			//清除缓存
			System.Collections.IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
			while (CacheEnum.MoveNext()) 
			{
				try
				{
					if (IncludeInList(CacheEnum.Key.ToString()))
						Cache.Remove(CacheEnum.Key.ToString());
				}
				catch
				{
				}
			}
			try
			{
				// The path joins the application base directory, the CachePath setting and
				// allpages.txt; the current time is written there and any error is ignored.
				string strFile = AppDomain.CurrentDomain.BaseDirectory +  System.Configuration.ConfigurationSettings.AppSettings["CachePath"]+"allpages.txt";
				FileStream fs = new FileStream(strFile, FileMode.OpenOrCreate, FileAccess.Write);
				BinaryWriter sw = new BinaryWriter(fs);
				sw.Write(System.DateTime.Now.ToString());
				sw.Close();
				fs.Close();
			}
			catch
			{}
		}
		
		private bool IncludeInList(string text)
		{
			// Keys whose first 7 characters are "ISAPIWo" or whose first 6 are "System", ignoring
			// case, return false and stay cached; RemoveAllCaches removes all others.
			if (String.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0
				| (String.Compare(text, 0, "System", 0, 6, true) == 0)
				)
				return false;
			else
				return true;
		}
		
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Category.aspx");
		}
		
		private void ddlCategories_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The value is "0" or a CategoryID, so the checklist is either cleared or copied from
			// that category's CustomField.
			SelectProductFields(int.Parse(ddlCategories.SelectedValue));
		}
	}
}
