using System;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// Records the vote that Modules/Poll posts (the chosen option numbers in "item") and shows the counts:
	/// pollView.aspx?pollID= (0 = every poll)
	/// </summary>
	public class pollView : System.Web.UI.Page
	{
		public ConfigDetails config = new ConfigDetails();
		private int pollID;

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB = new ConfigDB();
			config = configDB.GetSystemConfig();
			pollID = int.Parse(Request.QueryString["pollID"]);

			if (Request.HttpMethod == "POST")
			{
				if (Request.Form["item"] == null)
					Response.Write(WebUtils.ShowMsg("请选择投票项"));
				else
					Vote(Request.Form["item"].Split(','));
			}
		}

		/// <summary>
		/// Adds one vote to each chosen option (only to the first for a single-choice poll)
		/// </summary>
		private void Vote(string[] chosen)
		{
			PollDB pollDB = new PollDB();
			System.Data.OleDb.OleDbDataReader dr = pollDB.GetPolls();
			string title = null, items = "", votes = "";
			bool multiple = false, inIndex = false;
			while (dr.Read())
			{
				if (dr[0].ToString() == pollID.ToString())
				{
					title = dr[1].ToString();
					items = dr[2].ToString();
					votes = dr[3].ToString();
					multiple = dr[4].ToString() == "1";
					inIndex = dr[5].ToString() == "1";
				}
			}
			dr.Close();
			if (title == null)
				return;

			int[] counts = GetCounts(items, votes);
			for (int i = 0; i < chosen.Length && (multiple || i == 0); i++)
			{
				int item;
				if (int.TryParse(chosen[i], out item) && item >= 0 && item < counts.Length)
					counts[item]++;
			}
			pollDB.UpdatePoll(pollID, title, items, string.Join(",", Array.ConvertAll(counts, c => c.ToString())), multiple, inIndex);
		}

		/// <summary>
		/// One count per option, from the comma-separated votes
		/// </summary>
		private int[] GetCounts(string items, string votes)
		{
			int[] counts = new int[items.Split((char)13).Length];
			string[] voteSplit = votes.Split(',');
			for (int i = 0; i < counts.Length && i < voteSplit.Length; i++)
				int.TryParse(voteSplit[i], out counts[i]);
			return counts;
		}

		/// <summary>
		/// The poll (or every poll) with the count of each option
		/// </summary>
		public string GetPollResult()
		{
			string result = "";
			PollDB pollDB = new PollDB();
			System.Data.OleDb.OleDbDataReader dr = pollDB.GetPolls();
			while (dr.Read())
			{
				if (pollID != 0 && dr[0].ToString() != pollID.ToString())
					continue;
				string[] items = dr[2].ToString().Split((char)13);
				int[] counts = GetCounts(dr[2].ToString(), dr[3].ToString());
				result += "<h3>" + dr[1].ToString() + "</h3><table>";
				for (int i = 0; i < items.Length; i++)
					result += "<tr><td>" + items[i] + "</td><td>" + counts[i] + "</td></tr>";
				result += "</table>";
			}
			dr.Close();
			return result;
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
