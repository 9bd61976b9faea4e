/*
 * Provides HTML helpers for a news list control, called from its markup. Both GetNews overloads
 * read up to topNumber articles of a category from ArticleDB and concatenate one link per row to
 * NewsDetail.aspx. The first overload uses a bullet and the full title; the second uses an icon
 * and a shortened title. GetTitlePic and GetFrameCss choose the frame's heading and CSS class, and
 * Page_Load loads the system configuration.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
	public class NewsList : System.Web.UI.UserControl
	{
		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();

		#region ---Web 窗体设计---
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB = new ConfigDB();
			config = configDB.GetSystemConfig();
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		public string GetTitlePic(string picMember, string title)
		{
			string nav;
			if (picMember.Trim() != "")
			{
				nav = "<img src=" + picMember + " border=0 alt=" + title + ">";
			}
			else
			{
				nav = "<span class=tt>" + title + "</span>";
			}
			return nav;
		}

		public string GetFrameCss(string cssMember, string defaultCss)
		{
			if (cssMember.Trim()=="")
			{
				return defaultCss;
			}
			else
			{
				return cssMember;
			}
		}

		public string GetNews(int categoryID, int topNumber)
		{
			string str = "";
			ArticleDB adb = new ArticleDB();
			System.Data.OleDb.OleDbDataReader dr = adb.GetNews(categoryID,topNumber);
			while(dr.Read())
			{
				// Titles are HTML-encoded before output. The reader is read to the end and closed
				// before the string is returned.
				str = str + " ·<a href='NewsDetail.aspx?nid=" + dr["ArticleID"].ToString() + "'>" + HttpUtility.HtmlEncode(dr["Title"].ToString()) + "</a><br>";
			}
			dr.Close();
			return str;
		}

		public string GetNews(int categoryID, int topNumber, string picUrl, int titleNumber)
		{
			string str = "";
			ArticleDB adb = new ArticleDB();
			System.Data.OleDb.OleDbDataReader dr = adb.GetNews(categoryID,topNumber);
			while(dr.Read())
			{
				// A title longer than titleNumber is cut to that many characters plus "...". For
				// example, a 30-character title with titleNumber 20 shows 20 characters and "...".
				// The full encoded title goes into the tooltip.
				str = str + " <img src='" + picUrl + "' border=0><a href='NewsDetail.aspx?nid=" + dr["ArticleID"].ToString() + "' title='" + HttpUtility.HtmlEncode(dr["Title"].ToString()) + "'>" + HttpUtility.HtmlEncode((dr["Title"].ToString().Length>titleNumber)? dr["Title"].ToString().Remove(titleNumber, dr["Title"].ToString().Length - titleNumber) +"..." :dr["Title"].ToString()) + "</a><br>";
			}
			dr.Close();
			return str;
		}
	}
}
