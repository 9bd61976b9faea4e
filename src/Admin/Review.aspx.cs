/*
 * Runs an admin page that lists either product reviews or guest messages in a paged DataGrid,
 * chosen by the "type" query value, and lets staff edit, reply to, activate or delete them.
 * Page_Load loads the system configuration into public fields on every request but binds the grid
 * only on the first request. Each grid command and the bulk delete button first changes grid state
 * (EditItemIndex, CurrentPageIndex) and then calls BindReviews, so the rebind always reflects the
 * new state. GetScore, GetProductName and GetMemberName turn raw column values into display text.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// Review 的摘要说明
    /// </summary>
    public class Review :System.Web.UI.Page
    {
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.DataGrid dgReviews;
        public ConfigDetails config = new ConfigDetails();
        public string strChallenge;       //U盾挑战字符串
        public bool uKeyEnabled;          //U盾功能开启 
        public string strUKeyCode;        //U盾编号

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();

            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;             //U盾功能是否开启         
            strUKeyCode = config.UKeyCode;                //U盾编号

            // Binding only on first load keeps posted checkbox and textbox values in the rows
            // until a handler rebinds.
            if(!IsPostBack)
                BindReviews();
        }
        
        private void BindReviews()
        {
            ReviewDB reviewdb = new ReviewDB();
            // Any type other than exactly "product", including a missing one, shows guest
            // messages, hides the second column and changes the title.
            if ((Request.QueryString["type"] == "product"))
            {
                dgReviews.DataSource=reviewdb.GetProductReviewsTable();
                dgReviews.DataBind();
            }
            else
            {
                dgReviews.DataSource = reviewdb.GetGuest();
                dgReviews.DataBind();
                dgReviews.Columns[1].Visible = false;
                lbTitle.Text = "留言管理";
            }
            // Hover attributes are added after DataBind, because binding recreates the rows and
            // would drop attributes set earlier.
            for (int i = 0; i < dgReviews.Items.Count; i++)
            {
                dgReviews.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgReviews.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }
        }
        public string GetScore(string score)
        {
            // Only an explicit "guest" type hides the score, so a missing type still gets a score
            // line. Score "4" gives a line break, the label and 4, while "0" gives the label with
            // a no-score text.
            if (Request.QueryString["type"] == "guest")
                return "";
            else if (score == "0") return "<br>评分：无"; else  return "<br>评分："+score;
        }
        public string GetProductName(string pId)
        {
            // A non-numeric id or any failure in the product lookup yields an empty name.
            try
            {
                int id = int.Parse(pId);
                ProductDB prddb = new ProductDB();
                return prddb.GetProductName(id);
            }
            catch { return ""; }

        }
        public string GetMemberName(string memberId)
        {
            MemberDB memberdb = new MemberDB();
            // The id "0" gets the anonymous label; other ids are parsed without a try, so
            // non-numeric text throws a FormatException.
            if (memberId != "0")
                return memberdb.GetMemberNameByMemberID(int.Parse(memberId));
            else
                return "匿名";
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // Handlers are wired in InitializeComponent before the base OnInit, so they are
            // attached before Load and postback events fire.
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            this.dgReviews.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgReviews_PageIndexChanged);
            this.dgReviews.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_CancelCommand);
            this.dgReviews.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_EditCommand);
            this.dgReviews.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_UpdateCommand);
            this.dgReviews.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_DeleteCommand);
            this.Load += new System.EventHandler(this.Page_Load);

        }
		#endregion

        private void dgReviews_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            dgReviews.EditItemIndex = e.Item.ItemIndex;
            // The grid is rebound so the chosen row renders with its edit controls, and only then
            // can cbxActive be found in it.
            BindReviews();

            CheckBox cbxActive = (CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxActive");

            ReviewDB reviewdb = new ReviewDB();
            int reviewId = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());
            ReviewDetails rewdtls = reviewdb.GetReviewDetails(reviewId);
            // A status other than 1 leaves the checkbox in whatever state the edit template gives
            // it.
            if (rewdtls.Status == 1)
                cbxActive.Checked = true;
        }

        private void dgReviews_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            dgReviews.EditItemIndex = -1;

            BindReviews();
        }

        private void dgReviews_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            int reviewId = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());
            TextBox txtBody = (TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtBody");
            TextBox txtReply = (TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtReply");
            CheckBox cbxSendEmail = (CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxSendEmail");
            CheckBox cbxActive = (CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxActive");
            ConfigDB configDB = new ConfigDB();
            ConfigDetails config = configDB.GetSystemConfig();

            int status = 0;
            if (cbxActive.Checked)
                status = 1;

            ReviewDB reviewdb = new ReviewDB();

            // Details are read before the update so the reply mail goes to the stored address of
            // the review.
            ReviewDetails rewdtls = reviewdb.GetReviewDetails(reviewId);
            reviewdb.UpdateReview(reviewId, txtBody.Text.Trim(), txtReply.Text.Trim(), status);

            if (cbxSendEmail.Checked)
            {
                try
                {
                    EmailDB emailDB = new EmailDB();
                    // Mail template 5 gets its [Review] and [Reply] placeholders replaced with the
                    // trimmed new texts, and any mail error is ignored so the saved update still
                    // finishes.
                    EmailDetails emailDetails = emailDB.GetEmailDetails(5);
                    WebUtils.SendEMail(rewdtls.Email, "来自" + config.SiteName + "的留言反馈", emailDetails.Centent.Replace("[Review]", txtBody.Text.Trim()).Replace("[Reply]", txtReply.Text.Trim()));
                }
                catch { }
            }

            dgReviews.EditItemIndex = -1;

            BindReviews();

        }

        private void dgReviews_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {

            int reviewId = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());
            ReviewDB reviewdb = new ReviewDB();

            reviewdb.DeleteReview(reviewId);
            // If the deleted row was the only one on a later page, the grid steps back one page;
            // for example page index 2 becomes 1.
            if (dgReviews.Items.Count == 1 && dgReviews.CurrentPageIndex > 0)
                dgReviews.CurrentPageIndex = dgReviews.CurrentPageIndex - 1;
            BindReviews();
            ConfigDB configDB = new ConfigDB();
        }

        private void dgReviews_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            dgReviews.CurrentPageIndex = e.NewPageIndex;
            BindReviews();
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            ReviewDB reviewdb = new ReviewDB();
            int i = 0;
            // Items and DataKeys still describe the rows as posted, since nothing rebinds until
            // the loop ends.
            for (int k = 0; k < dgReviews.Items.Count; k++)
            {
                CheckBox chkDelete = (CheckBox)dgReviews.Items[k].FindControl("deleteCheckbox");
                if (chkDelete.Checked)
                {
                    i++;
                    reviewdb.DeleteReview(int.Parse(dgReviews.DataKeys[k].ToString()));
                }
            }

            if (i == 0)
                Response.Write(WebUtils.ShowMsg("请选择留言再进行删除操作"));
            else
            {
                // The page steps back only when every row on the last page was deleted and it is
                // not the first page; for example all four rows on page index 2 of 3 moves to
                // index 1.
                if (i == dgReviews.Items.Count && dgReviews.CurrentPageIndex > 0 && dgReviews.CurrentPageIndex == dgReviews.PageCount - 1)
                    dgReviews.CurrentPageIndex = dgReviews.CurrentPageIndex - 1;
                BindReviews();
            }
        }
    }
}
