/*
 * Admin page for managing site templates, with the mode chosen by the Action query string. Every
 * load reads the system config and uKey values, then ends the response for members whose Power
 * lacks "Template". On the first load, Manage binds the template grid, and Modify fills the folder
 * and name boxes from the stored record and shows details from the folder's settings.xml. Saving
 * checks that the folder and its settings.xml exist, then adds or updates the record through
 * TemplateDB and returns to Manage. Choosing a grid row writes its folder to the config and clears
 * cached entries.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
    using System.IO;
	using System.Drawing;
	using System.Configuration;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using MeltaRo.Utility;

	// 网站模板
	public class Template : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.DataGrid dgTemplate;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtFolder;
		protected System.Web.UI.WebControls.TextBox txtTName;
		protected System.Web.UI.WebControls.Image imgTemplateImage;
		protected System.Web.UI.WebControls.Button btnGetTemInfo;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.Panel pnlTemplateInfo;
		/// <summary>
		/// These three values are refilled from the config on every request, postbacks included.
		/// </summary>
		public string strChallenge;
		public bool uKeyEnabled;
		public string strUKeyCode;

		/// <summary>
		/// Inline style for the template info block. It starts hidden, and btnGetTemInfo_Click
		/// swaps it once settings.xml has been read.
		/// </summary>
		public string  IsTemplate = "style='display:none'";
		public MeltaRo.Utility.ConfigDetails  config = new MeltaRo.Utility.ConfigDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB  cfg = new ConfigDB();
			config=cfg.GetSystemConfig();
			strChallenge  = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

			AdminDB adminDB = new AdminDB();
			AdminDetails adminUserInfo = adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// This is a substring test. A Power such as "News,Template" passes, and a member with
			// no Admin row gets Power "" from AdminDB, so that member is refused.
			if(adminUserInfo.Power.IndexOf("Template") < 0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				// Ends the request here, so a refused member never reaches the Action handling
				// below.
				Response.End();
			}

			// Fields are filled only on the first load; on postbacks the controls keep their
			// posted values.
			if(!Page.IsPostBack)
			{
				if(Request.QueryString["Action"] != null)
				{
					// Any Action other than these three leaves the label and boxes as declared in
					// the markup.
					switch(Request.QueryString["Action"].Trim())
					{
						case "Manage":
							lblAction.Text = "模板管理";
							BindTemplates();
							break;
						case "Add":
							lblAction.Text = "模板添加";
							break;
						case "Modify":
							lblAction.Text = "修改模板";
							// If TemplateID is absent, Trim throws on null; if it is not a number,
							// int.Parse throws.
							int templateID = int.Parse(Request.QueryString["TemplateID"].Trim());
							TemplateDB templateDB = new TemplateDB();
							TemplateDetails templateDetails = templateDB.GetTemplateDetials(templateID);
							txtFolder.Text = templateDetails.Folder;
							txtTName.Text  = templateDetails.Name;
							SetTemplateInfo(templateDetails.Folder);
							break;
					}
				}
			}
		}

		/// <summary>
		/// DataBind copies the reader's rows into grid items, so the reader can be closed right
		/// after. Each item then gets hover colours.
		/// </summary>
		private void BindTemplates()
		{
			TemplateDB templateDB = new TemplateDB();
			OleDbDataReader templates = templateDB.GetTemplates();
			dgTemplate.DataSource = templates;
			dgTemplate.DataBind();
			templates.Close();

			for(int i = 0; i < dgTemplate.Items.Count; i++)
			{
				dgTemplate.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgTemplate.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		/// <summary>
		/// An empty folder name does nothing. For folder "blue" the file read is BaseDirectory +
		/// VirtualDir + "Template/blue/settings.xml". Each failed existence check writes a notice
		/// and stops.
		/// </summary>
		private void SetTemplateInfo(string folderName)
		{
			if(folderName != "")
			{
				string templateFolder = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName;
				if(!Directory.Exists(templateFolder))
				{
					Response.Write("<div align=center>该文件夹不在模板目录，请检查</div>");
					return;
				}

				string xmlPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName + "/settings.xml";
				if(!File.Exists(xmlPath))
				{
					Response.Write("<div align=center>该模板配置文件不存在，请检查</div>");
					return;
				}
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.Load(xmlPath);
				// Index 1 skips the document's first child node. The file must therefore start
				// with a node, such as the XML declaration, before the element whose children are
				// searched.
				System.Xml.XmlNode root = doc.ChildNodes[1];
				foreach (System.Xml.XmlNode node in root.ChildNodes)
				{
					if (node.Name.ToLower() == "template")
					{
						lblDescription.Text = node.Attributes["description"].Value;
						string imgPath = node.Attributes["image"].Value;
						imgTemplateImage.ImageUrl = imgPath.ToLower().StartsWith("http://") ? imgPath : Request.ApplicationPath.TrimEnd('/') + "/Template/" + folderName + "/" + imgPath;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Compares case-insensitively with the folder TemplateSettingDB reports as current. It
		/// returns the marker image tag on a match and "" otherwise, and queries again on each
		/// call.
		/// </summary>
		public string IsCurrentTemplate(string folder)
		{
			TemplateSettingDB  db = new TemplateSettingDB();
			string currentFolder = db.GetCurrentTemplateFolder ();
			if(currentFolder.ToLower()==folder.ToLower())
			{
				return "<img src='images/publish_True.png' border=0>";
			}	
			return "";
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
			this.dgTemplate.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgTemplate_DeleteCommand);
			this.dgTemplate.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgTemplate_ItemCommand);
			this.btnGetTemInfo.Click += new System.EventHandler(this.btnGetTemInfo_Click);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dgTemplate_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The grid's DataKeys hold the template IDs, indexed by row position. Rebinding makes
			// the removed row disappear.
			int templateID = int.Parse(dgTemplate.DataKeys[e.Item.ItemIndex].ToString());
			TemplateDB templateDB = new TemplateDB();
			templateDB.DeleteTemplate(templateID);
			BindTemplates();
		}

		/// <summary>
		/// Reads settings.xml the same way SetTemplateInfo does, but also copies the name attribute
		/// into txtTName. A whitespace-only folder passes the first check, then skips all work
		/// after Trim.
		/// </summary>
		private void btnGetTemInfo_Click(object sender, System.EventArgs e)
		{
			if(txtFolder.Text=="")
			{ 
				Response.Write(WebUtils.ShowMsg("文件名必须提供"));
			}
			else
			{
				string folderName = txtFolder.Text.Trim();
				if(folderName != "")
				{
					string templateFolder = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName;
					if(!Directory.Exists(templateFolder))
					{
						Response.Write("<div align=center>该文件夹不在模板目录，请检查</div>");
						return;
					}
					string xmlPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName + "/settings.xml";
					if(!File.Exists(xmlPath))
					{
						Response.Write("<div align=center>该模板配置文件不存在，请检查</div>");
						return;
					}
					System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
					doc.Load(xmlPath);
					System.Xml.XmlNode root = doc.ChildNodes[1];
					foreach (System.Xml.XmlNode node in root.ChildNodes)
					{
						if (node.Name.ToLower() == "template")
						{
							txtTName.Text = node.Attributes["name"].Value;
							lblDescription.Text = node.Attributes["description"].Value;
							string imgPath = node.Attributes["image"].Value;
							imgTemplateImage.ImageUrl = imgPath.ToLower().StartsWith("http://") ? imgPath : Request.ApplicationPath.TrimEnd('/') + "/Template/" + folderName + "/" + imgPath;
							break;
						}
					}
					// Replaces the hidden style so the info block renders on this response.
					IsTemplate="style='display:'''";
				}
			}
		}

		/// <summary>
		/// The folder and settings.xml checks run before either mode writes anything. Add also
		/// rejects an empty name or a folder that is already registered, and both modes pass 1 as
		/// the last argument.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if(txtFolder.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("文件名必须提供"));
			}
			else
			{
				string folderName = txtFolder.Text.Trim();
				if(folderName != "")
				{
					string templateFolder = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName;
					if(!Directory.Exists(templateFolder))
					{
						Response.Write("<div align=center>该文件夹不在模板目录，请检查</div>");
						return;
					}
					string xmlPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName + "/settings.xml";
					if(!File.Exists(xmlPath))
					{
						Response.Write("<div align=center>该模板配置文件不存在，请检查</div>");
						return;
					}
				}
				TemplateDB templateDB = new TemplateDB();
				// Action comes from the query string, so a missing Action throws on Trim.
				switch(Request.QueryString["Action"].Trim())
				{
					case "Add":
						if(txtTName.Text == "")
						{
							Response.Write(WebUtils.ShowMsg("模板名称必须提供"));
							return;
						}
						if(templateDB.IsTemplateExist(folderName))
						{
							Response.Write("<div align=center>该模板已经添加，请检查</div>");
							return;
						}
						templateDB.AddTemplate(txtTName.Text.Trim(), folderName, 1);
						Response.Redirect("Template.aspx?Action=Manage");
						break;
					case "Modify":
						if(txtTName.Text == "")
						{
							Response.Write(WebUtils.ShowMsg("模板名称必须提供"));
							// In Modify, an empty name shows the message and leaves the switch
							// without saving or redirecting.
							break;
						}
						int templateID = int.Parse(Request.QueryString["TemplateID"].Trim());
						templateDB.UpdateTemplate(templateID, txtTName.Text.Trim(), folderName, 1);
						Response.Redirect("Template.aspx?Action=Manage");
						break;
				}
			}
		}

		/// <summary>
		/// "Preview" only writes the row index into the response. "Choose" stores that row's folder
		/// as the site template, then refreshes the grid and caches.
		/// </summary>
		private void dgTemplate_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if(e.CommandName == "Preview")
			{
				Response.Write(e.Item.ItemIndex.ToString());
			}
			else if(e.CommandName == "Choose")
			{
				ConfigDB confDB = new ConfigDB();
				int templateID = int.Parse(dgTemplate.DataKeys[e.Item.ItemIndex].ToString());
				TemplateDB templateDB = new TemplateDB();
				TemplateDetails templateDetails = templateDB.GetTemplateDetials(templateID);
				confDB.UpdateConfigTemplate(templateDetails.Folder);
				BindTemplates();
				RemoveAllCaches();
				Response.Write("<font color=red>成功更新系统模板！</font>");
			}
		}

		/// <summary>
		/// Each key for which IncludeInList is true is removed, and a failure on one key is
		/// swallowed so the loop continues. The current time is then written as a length-prefixed
		/// string into allpages.txt under CachePath, and any file error is ignored.
		/// </summary>
		private void RemoveAllCaches()
		{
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
				string allcachefile    =AppDomain.CurrentDomain.BaseDirectory  + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
				FileStream cachefile  = new FileStream(allcachefile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
				BinaryWriter mybw  = new BinaryWriter(cachefile);
				mybw.Write(DateTime.Now.ToString());
				mybw.Close();
				cachefile.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Case-insensitive prefix test. "isapiwork" and "SystemX" give false and are kept in the
		/// cache; "news_1" gives true and is removed.
		/// </summary>
		private bool IncludeInList(string text)
		{
			if (String.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0)
				return false;
			else
				return String.Compare(text, 0, "System", 0, 6, true) != 0;
		}

		/// <summary>
		/// Discards edits by going back to the Manage list.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Template.aspx?Action=Manage");
		}
	}
}
