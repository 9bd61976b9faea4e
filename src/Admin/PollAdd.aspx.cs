/*
 * Admin page that creates a poll, or edits one when a PollID query value is given. Page_Load loads
 * system settings, turns away admins whose Power string lacks "Poll", and in edit mode fills the
 * form through BindDetail. btnSave_Click checks the inputs, builds a zero count for each option
 * line and calls AddPoll or UpdatePoll, so saving an edit also resets the vote counts.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// PollAdd 的摘要说明。
	/// </summary>
	public class PollAdd : System.Web.UI.Page
	{
   
    protected Label lbTitle;	
    protected Button btnSave;
    protected DropDownList ddlinIndex;
    protected DropDownList ddlMultiple;
    protected Button btnCancel;
    protected TextBox txtItem;
    protected TextBox txtTitle;
    private PollDB pollDB = new PollDB();
    public ConfigDetails config = new ConfigDetails();
    /// <summary>
    /// Filled on every request, postbacks included, in Page_Load from the system config and a new
    /// challenge string.
    /// </summary>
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
      // Power is matched as a substring: any admin whose Power text contains "Poll" passes, and
      // others get a message, a redirect script and an ended response.
      if (adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Poll")<0)
      {
        Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
        Response.Write(WebUtils.Redirect("Main.aspx"));
        Response.End();
      }
      // The form is filled only on the first request, so values typed before a postback are not
      // overwritten by the stored poll.
      if (!IsPostBack)
      {
        if (Request.QueryString["PollID"]!=null)
        {
          BindDetail();
          btnSave.Attributes.Add("onclick","javascript:return confirm('本次操作将初始化投票数据,确认修改吗？');");
        }
      }
		}

    private void BindDetail()
    {
      PollDetails pollDetails = pollDB.GetPollDetails(int.Parse(Request.QueryString["PollID"]));
      lbTitle.Text = "投票编辑";
      txtTitle.Text = pollDetails.Title;
      // Options are stored separated by a bare "\r"; widening each to "\r\n" puts every option on
      // its own line in the textbox, e.g. "Yes\rNo" shows as two lines.
      txtItem.Text = pollDetails.Items.Replace("\r","\r\n");
      ddlMultiple.SelectedValue = pollDetails.Multiple?"True":"False";
      ddlinIndex.SelectedValue = pollDetails.inIndex?"True":"False";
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
      this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

    private void btnSave_Click(object sender, System.EventArgs e)
    {
      if (txtTitle.Text == "")
      {
        Response.Write(WebUtils.ShowMsg("内容必须填写"));
        return;
      }
      if (txtItem.Text == "")
      {
        Response.Write(WebUtils.ShowMsg("投票项必须填写"));
        return;
      }
      // Each line is one option: "A\r\nB\r\nC" splits on '\r' into three parts, giving itemVotes
      // "0,0,0" once the trailing comma is dropped.
      string[] items = txtItem.Text.Trim().Split('\r');
      string itemVotes = "";
      for(int i=0;i<items.Length;i++)
        itemVotes+="0,";
      if (items.Length>0)
        itemVotes = itemVotes.Remove(itemVotes.Length-1,1);

      if (Request.QueryString["PollID"] == null)
      {
        // The stored item text turns "\r\n" back into "\r", the form BindDetail expects when it
        // reads the poll back.
        pollDB.AddPoll(txtTitle.Text.Trim(), txtItem.Text.Trim().Replace("\r\n", "\r"),
          itemVotes,
          Boolean.Parse(ddlMultiple.SelectedItem.Value),Boolean.Parse(ddlinIndex.SelectedItem.Value));
      }
      else
      {
        pollDB.UpdatePoll(int.Parse(Request.QueryString["PollID"]), txtTitle.Text.Trim(), txtItem.Text.Trim().Replace("\r\n", "\r"),
          itemVotes,
          Boolean.Parse(ddlMultiple.SelectedItem.Value),Boolean.Parse(ddlinIndex.SelectedItem.Value));
      }

      Response.Write(WebUtils.ShowMsg("操作成功!"));
    }

    /// <summary>
    /// In add mode Cancel reloads a blank form; in edit mode it returns to Poll.aspx.
    /// </summary>
    private void btnCancel_Click(object sender, System.EventArgs e)
    {
      if (Request.QueryString["PollID"] == null)
        Response.Redirect("PollAdd.aspx");
      else
        Response.Redirect("Poll.aspx");
    }
	}
}
