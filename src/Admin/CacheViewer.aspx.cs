/*
 * Shows the entries in the ASP.NET application cache and lets users with the Cache power remove a
 * single entry or all of them. BindGrid walks the cache, skips keys that start with ISAPIWo or
 * System as well as the key Licenses, and wraps each remaining entry in a CachedItem. Removing
 * everything also rewrites allpages.txt under CachePath with the current time. Each remove binds
 * the grid again, so the shown count stays current.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Configuration;
	using System.Web.UI.WebControls;
	using System.Web.UI;
	using MeltaRo.Utility;

	public class CacheViewer : Page
	{
		protected Literal litCount;
		protected LinkButton lbRemoveAll;
		protected DataGrid dgCachedItems;
		protected LinkButton lbtUpdate;
		protected LinkButton lbtUpdateList;
		protected LinkButton lbtUpdateNews;
		protected LinkButton lbtUpdatePrice;
		protected LinkButton lbtUpdateSearch;
		protected HyperLink hlRefresh;

		public ConfigDetails config = new ConfigDetails();
		public string strChallenge, strUKeyCode;
		public bool uKeyEnabled;

		private void Page_Load(object sender, EventArgs e)
		{
			//meltaro v5.0 UKEY系统授权验证
			ConfigDB configDB=new ConfigDB();
			config = configDB.GetSystemConfig();
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

			//meltaro v5.0 后台权限检查程序
			AdminDB admin = new AdminDB();
			AdminDetails ad = admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// This is a substring test, so any Power text that contains "Cache" passes.
			if(ad.Power.IndexOf("Cache") < 0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!IsPostBack)
			{
				// The refresh link reuses the exact requested URL, query string included.
				hlRefresh.NavigateUrl = Request.RawUrl;
				BindGrid();
			}
		}

		private void BindGrid()
		{
			ArrayList arr = new ArrayList();
			IDictionaryEnumerator myEnum = Cache.GetEnumerator();
			while(myEnum.MoveNext())
			{
				// An exception while handling one entry is swallowed, so that entry is left out of
				// the list and the walk carries on.
				try
				{
					if(IncludeInList(myEnum.Key.ToString()))
					{
						// For a value that is not a list, "as" yields null, and the two-argument
						// constructor below then records a count of 0.
						IList ilist = (myEnum.Value as IList);

						// Licenses passes IncludeInList but is hidden here only; RemoveAllCaches
						// has no such test, so remove-all does remove it.
						if(myEnum.Key.ToString() != "Licenses")
							if (ilist != null)
								arr.Add(new CachedItem(myEnum.Key.ToString(), myEnum.Value.GetType().ToString(), ilist.Count));
							else
								arr.Add(new CachedItem(myEnum.Key.ToString(), myEnum.Value.GetType().ToString()));
					}
				}
				catch{}
			}
			litCount.Text = arr.Count.ToString();
			dgCachedItems.DataSource = arr;
			dgCachedItems.DataBind();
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
			this.lbRemoveAll.Click += new System.EventHandler(this.lbRemoveAll_Click);
			this.dgCachedItems.ItemCreated += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgCachedItems_ItemCreated);
			this.dgCachedItems.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCachedItems_ItemCommand);
			this.lbtUpdate.Click += new System.EventHandler(this.lbtUpdate_Click);
			this.lbtUpdateList.Click += new System.EventHandler(this.lbtUpdateList_Click);
			this.lbtUpdateNews.Click += new System.EventHandler(this.lbtUpdateNews_Click);
			this.lbtUpdatePrice.Click += new System.EventHandler(this.lbtUpdatePrice_Click);
			this.lbtUpdateSearch.Click += new System.EventHandler(this.lbtUpdateSearch_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		void dgCachedItems_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			// The cache key is read from the row's CacheItemName literal; if that literal is not
			// found, nothing is removed, but the grid is still bound again.
			Literal litCachekey = (Literal)e.Item.FindControl("CacheItemName");
			if(litCachekey != null)
				Cache.Remove(litCachekey.Text);
			BindGrid();
		}

		void dgCachedItems_ItemCreated(object sender, DataGridItemEventArgs e)
		{
			// The single | evaluates both comparisons, which gives the same result as || here.
			// Only item and alternating rows get a number, and ItemIndex is zero-based, so the
			// first row shows 1.
			if(e.Item.ItemType == ListItemType.Item |
				e.Item.ItemType == ListItemType.AlternatingItem)
			{
				((Literal)e.Item.FindControl("Counter")).Text =
					(e.Item.ItemIndex + 1).ToString();
			}
		}

		bool IncludeInList(string text)
		{
			// Compares the first 7 or 6 characters without regard to case: "ISAPIWorkerRequest"
			// and "system.web.x" are excluded, while "MyList" is kept. Text shorter than a prefix,
			// such as "Sys", counts as different and is kept.
			return(!((string.Compare(text, 0, "ISAPIWo", 0, 7,
				true)==0)|(string.Compare(text,0,"System", 0, 6,
				true)==0)));
		}

		public void lbRemoveAll_Click(Object sender, EventArgs e)
		{
			RemoveAllCaches();
		}

		void RemoveAllCaches()
		{
			IDictionaryEnumerator myEnum = Cache.GetEnumerator();
			while(myEnum.MoveNext())
			{
				try
				{
					// The same filter as the grid is used, so the keys beginning with ISAPIWo or
					// System are left in the cache.
					if(IncludeInList(myEnum.Key.ToString()))
					{
						Cache.Remove(myEnum.Key.ToString());
					}
				}
				catch{}
			}

			try
			{
				// The path is plain concatenation, so CachePath must end with a separator; for
				// example, "cache\" gives the base directory plus cache\allpages.txt.
				string filepath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
				// FileMode.Create makes the file if it is missing and truncates it if it exists,
				// so only the newest timestamp remains.
				FileStream myFileStream = new FileStream(
					filepath, 
					FileMode.Create, 
					FileAccess.Write
					);
				BinaryWriter myBinaryWriter = 
					new BinaryWriter(myFileStream);
				
				// BinaryWriter writes the string with a length prefix, in the current culture's
				// date format.
				myBinaryWriter.Write(System.DateTime.Now.ToString());
				myBinaryWriter.Close();
				myFileStream.Close();
			}
			catch
			{}

			// The grid is rebound even when writing the file failed, since that failure is
			// swallowed.
			BindGrid();
		}

		private void lbtUpdate_Click(object sender, System.EventArgs e)
		{
			// All five update handlers clear the whole cache the same way through RemoveAllCaches;
			// only the message that names a page differs.
			ConfigDB _configDB=new ConfigDB();
			//清空缓存
			#region update cache
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新Default.aspx</div>");
			#endregion
		}

		private void lbtUpdateList_Click(object sender, System.EventArgs e)
		{
			ConfigDB _configDB = new ConfigDB();
			//清空缓存
			#region update cache
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新List.aspx</div>");
			#endregion
		}

		private void lbtUpdateNews_Click(object sender, System.EventArgs e)
		{
			ConfigDB _configDB = new ConfigDB();
			//清空缓存
			#region update cache
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新NewsIndex.aspx</div>");
			#endregion
		}

		private void lbtUpdatePrice_Click(object sender, System.EventArgs e)
		{
			ConfigDB _configDB = new ConfigDB();
			//清空缓存
			#region update cache
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新Price.aspx</div>");
			#endregion
		}

		private void lbtUpdateSearch_Click(object sender, System.EventArgs e)
		{
			ConfigDB _configDB = new ConfigDB();
			//清空缓存
			#region update cache
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新Search.aspx</div>");
			#endregion
		}

		/// <summary>
		/// Holds one cache entry's key, its runtime type name and its item count as text; Count has
		/// no setter, so only a constructor fixes it.
		/// </summary>
		public class CachedItem
		{
			/// <summary>
			/// With the parameterless constructor, all three values stay null.
			/// </summary>
			public CachedItem()
			{}
			public CachedItem(string key, string type, int count)
			{
				CacheKey = key;
				CacheType = type;
				_count = count.ToString();
			}

			/// <summary>
			/// Delegates with a count of 0, so entries that are not lists show "0".
			/// </summary>
			public CachedItem(string key, string type)
				: this(key, type, 0)
			{}
			string _cacheKey;
			public string CacheKey
			{
				get
				{
					return _cacheKey;
				}
				set
				{
					_cacheKey = value;
				}
			}

			string _cacheType;
			public string CacheType
			{
				get
				{
					return _cacheType;
				}
				set
				{
					_cacheType = value;
				}
			}

			string _count;
			public string Count
			{
				get
				{
					return _count;
				}
			}
		}
	}
}
