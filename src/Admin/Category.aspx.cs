/*
 * Lists product categories in a grid for an administrator and deletes them. Page_Load loads system
 * configuration and exposes the key challenge and key settings in public fields. It then checks
 * the current member's Power string for the ProductCategory right and ends the response with a
 * message and redirect if the right is missing. On first load the grid is bound. A delete removes
 * the category, calls ResetAllCategory on its former parent and rebinds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;


namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Category 的摘要说明。
	/// </summary>
	public class Category : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;
		public ConfigDetails config = new ConfigDetails();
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
				// Response.End ends the request here, so the grid is not bound for a member
				// without the right.
				Response.End();
			}
			if (!IsPostBack)
					BindCategoryList();
		}
		/// <summary>
		/// 绑定分类列表
		/// </summary>
		private void BindCategoryList()
		{
			CategoryDB _categoryDB = new CategoryDB();
			DataTable dt = _categoryDB.GetSortCategories(true, false,false,false,false);
			dgCategoryList.DataSource = dt.DefaultView;
			dgCategoryList.DataBind();
			for (int i = 0; i < dgCategoryList.Items.Count; i++)
			{
				dgCategoryList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
					dgCategoryList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
			dt.Clear();
		}
		/// <summary>
		/// 获取可显示性
		/// </summary>
		/// <param name="sort"></param>
		/// <param name="parentID"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public string GetVisibility(string sort, string parentID,string type)
		{
			CategoryDB _categoryDB=new CategoryDB();
			// Both sort and parentID must parse as whole numbers, or int.Parse throws.
			return _categoryDB.GetCatArrayVisibility(int.Parse(sort),int.Parse(parentID),type);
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
			this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

        private void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int categoryID=int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString());
			CategoryDB _categoryDB=new CategoryDB();
			CategoryDetails theCategory=_categoryDB.GetCategoryDetails(categoryID);
			// The parent ID is read before the delete so that ResetAllCategory can be run on the
			// parent afterwards.
			int parentID=theCategory.ParentID;
			_categoryDB.DeleteCategory(categoryID);
			_categoryDB.ResetAllCategory(parentID);
			BindCategoryList();
			ConfigDB configDB=new ConfigDB();
		}
	}
}
