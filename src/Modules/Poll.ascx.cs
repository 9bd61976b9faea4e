/*
 * Renders polls as an HTML string for the control's markup. GetPoll reads polls from PollDB and,
 * for each row, builds a form that posts to pollView.aspx in a popup window, with one radio button
 * or checkbox per option. It then appends a link to more polls, takes its button texts from
 * resource strings, and Page_Load loads the configuration.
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
	public class Poll : System.Web.UI.UserControl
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

		public string GetPoll()
		{
			string strPoll = "";		
			PollDB pollDB = new PollDB();
			// Columns are read by position: 0 is the poll ID, 1 the question, 2 the options, and 4
			// the selection mode.
			System.Data.OleDb.OleDbDataReader dr = pollDB.GetPolls(1);
			while (dr.Read()) 
			{
				strPoll += "<form action='pollView.aspx?pollID=" + dr[0].ToString() + "' method=post target=\"poll\" onsubmit=\"window.open('','poll','resizable=yes,scrollbars=yes,width=500,height=400')\"><table width=100%><tr><td class='pollstyle'>";
				strPoll += "<b>" + dr[1].ToString() + "</b><br><br>";
				string temp = dr[2].ToString();
				string[] strSplit;
				int i;
				// Splitting on carriage return (char 13) gives one option per line, and each
				// option's value is its index, so the first one posts item=0. With CRLF line ends,
				// every option after the first keeps a leading line feed.
				strSplit = temp.Split((char)13);
				// Mode "0" gives radio buttons and one answer. Any other value gives checkboxes
				// that share the name item, allowing several answers.
				if (dr[4].ToString() == "0") 
				{ 
					for (i = 0; i < strSplit.Length; i++)
						strPoll += "<input type=radio value=" + i.ToString() + " name=item>" + strSplit[i].ToString() + "<br>";
				} 
				else 
				{
					for (i = 0; i < strSplit.Length; i++)
						strPoll += "<input type=checkbox value=" + i.ToString() + " name=item>" + strSplit[i].ToString() + "<br>";
				}
				strPoll += "</td></tr><tr><td align=center><input type=submit value=" + GetResourceString("PollSubmit") + " class=submit>&nbsp; &nbsp;<input type=button class=submit value=" + GetResourceString("PollResult") + " onclick=pophtml(" + dr[0].ToString() + ")><br><br></td></tr></table></form>";
			}
			dr.Close();
			strPoll += "<table><tr><td align=right><a onclick=pophtml" + "(0) style='cursor: hand'><span class='pollstyle'>" + GetResourceString("PollMore") + "</span></a></td></tr></table>";				
			return strPoll;
		}
	}
}
