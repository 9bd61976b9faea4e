/*
 * Shows a signed-in member's order feedback: a paged list of their reviews, a form to post a new
 * one, and a short list of replies. Page_Load sends visitors without a current user to the login
 * page, and otherwise loads the system config and that user into public fields. BindReviews and
 * GetFeedback take the member ID from WebUtils.CurrentUser, and the OrderID, type and Page query
 * values shape the query, the paging links and the new review. btnSent_Click stores a review for
 * the order in the query string and then sends the browser to MyOrders.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Text;

namespace MeltaRo.WebUI
{
	public class OrderFeedback : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button btnSent;
		protected System.Web.UI.WebControls.TextBox txtContent;
		protected System.Web.UI.WebControls.DataList dlGuest;
		protected System.Web.UI.WebControls.HyperLink hplPrev;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.HyperLink hplNext;
		protected System.Web.UI.WebControls.Label lblPagerInfo;

		/// <summary>
		/// Replaced on every request that gets past the login check, postbacks included; user keeps
		/// its empty default until a current user is found.
		/// </summary>
		public Utility.ConfigDetails config = new Utility.ConfigDetails();
		public Utility.MemberDetails user = new Utility.MemberDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
            // Response.Redirect with only a URL ends the response, so the else branch runs only
            // for a signed-in member.
            if (WebUtils.CurrentUser == null)
                Response.Redirect("Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "OrderFeedback.aspx");
            else
            {
                Utility.ConfigDB cf = new Utility.ConfigDB();
                config = cf.GetSystemConfig();

                if (WebUtils.CurrentUser != null)
                    user = WebUtils.CurrentUser;

                if (!IsPostBack)
                {
                }
            }
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		/// <summary>
		/// A blank or whitespace-only cssMember falls back to defaultCss.
		/// </summary>
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			if (cssMember.Trim()=="")
				return defaultCss;
			else
				return cssMember;
		}
		public string GetTitlePic(string picMember,string title)
		{
			if (picMember.Trim()!="")
				return "<img src="+picMember+" border=0 alt="+title+">";
			else
				return "<span class=tt>"+title+"</span>";
		}
		/// <summary>
		/// A type of "1" gives the Time label, any other present value gives Remark, and no type
		/// gives an empty string.
		/// </summary>
		public string GetFBType()
		{
			if (Request.QueryString["type"]!=null)
				if (Request.QueryString["type"]=="1")
					return GetResourceString("Time");
				else
					return GetResourceString("Remark");
			else
				return "";
		}
		/// <summary>
		/// Mirrors GetFBType: type "1" gives the current time as text, any other value gives the
		/// CancelReason text.
		/// </summary>
		public string GetContent()
		{
			if (Request.QueryString["type"]!=null)
				if (Request.QueryString["type"]=="1")
					return System.DateTime.Now.ToString();
				else
					return GetResourceString("CancelReason");
			else
				return "";
		}
		/// <summary>
		/// Fills dlGuest with one page of the member's reviews and builds the numeric links, the
		/// prev/next links and the "x - y" range text from the Page, OrderID and type query values;
		/// a non-numeric value in any of them makes int.Parse throw.
		/// </summary>
		public void BindReviews(int pageSize)
		{
			int type = 0;
			if (Request.QueryString["type"]!=null)
				type = int.Parse(Request.QueryString["Type"]);
            int orderid = 0;
            if (Request.QueryString["OrderID"] != null)
                orderid = int.Parse(Request.QueryString["OrderID"]);
			Utility.OrderReviewDB or = new Utility.OrderReviewDB();
			DataTable dt = or.GetOrderReviews(WebUtils.CurrentUser.MemberID, type,orderid);
			/////分页代码
			string resultcount = "0 - 0";
			int CurrentPage = 1;
			// With no rows, the else branch binds the empty table, shows page 1, and the pager
			// text shows page 1 of 0 pages and range "0 - 0".
			if (dt.Rows.Count != 0)
			{
				/////分页代码
				PagedDataSource pds = new PagedDataSource();   
				pds.DataSource = dt.DefaultView;   //DataView
				pds.AllowPaging=true;
				pds.PageSize = pageSize;
				if (Request.QueryString["Page"]!=null) 
					CurrentPage = int.Parse(Request.QueryString["Page"].Trim());
				else 
					CurrentPage=1;
 				pds.CurrentPageIndex = CurrentPage - 1; 
		
				if (dt.Rows.Count!=0)
				{
					// With pageSize 10, 23 rows and Page=3: 30 is not less than 23, so the range
					// is "21 - 23"; on Page=2 it is "11 - 20".
					if (CurrentPage*pageSize<dt.Rows.Count)
						resultcount = ((CurrentPage-1)*pageSize+1).ToString()+" - "+(CurrentPage*pageSize).ToString();
					else
						resultcount = ((CurrentPage-1)*pageSize+1).ToString()+" - "+dt.Rows.Count;
				}

				string pageLinks ="";
				////数字分页
				for( int i=0;i<this.GetTotalPage(dt.Rows.Count,pageSize);i++)
				{
					// Below page 5 the first ten pages get links. From page 5 on, only indexes
					// strictly between CurrentPage-6 and CurrentPage+5 get links, so on page 7 the
					// pages shown are 3 to 12, with 7 in bold.
					if (i+1 == CurrentPage)
						pageLinks = pageLinks + "<b>"+(i+1).ToString()+"</b>  ";
					else if( CurrentPage >=5)
					{
						if ( i>(CurrentPage-6) && i<(CurrentPage+5))
						{
							pageLinks = pageLinks + "<a href='OrderFeedback.aspx?Page="+(i+1).ToString();
                            if (Request.QueryString["OrderID"] != null)
                                pageLinks = pageLinks + "&OrderID=" + Request.QueryString["OrderID"];
							if (Request.QueryString["type"]!=null)
								pageLinks = pageLinks + "&type="+Request.QueryString["type"];
							pageLinks = pageLinks +"'>"+(i+1).ToString()+"</a>  ";
						}
					}
					else if( i<10)
					{
 						pageLinks = pageLinks + "<a href='OrderFeedback.aspx?Page="+(i+1).ToString();
                        if (Request.QueryString["OrderID"] != null)
                            pageLinks = pageLinks + "&OrderID=" + Request.QueryString["OrderID"];
						if (Request.QueryString["type"]!=null)
							pageLinks = pageLinks + "&type="+Request.QueryString["type"];
						pageLinks = pageLinks +"'>"+(i+1).ToString()+"</a>  ";  
					}
				}
				lbPage.Text = pageLinks ;
				// With a single page, both IsFirstPage and IsLastPage hold, so neither prev nor
				// next link is set.
				if (pds.IsFirstPage) 
				{        //如果是第一页
					if(!pds.IsLastPage)
					{     //不是最后一页
						// Every prev/next URL carries OrderID and type on, so paging stays inside
						// the same filtered list.
						string a="";
						a="/"+ConfigurationSettings.AppSettings["ShopFolder"]+"OrderFeedback.aspx?Page="+Convert.ToString(CurrentPage+1);
						if (Request.QueryString["OrderID"]!=null)
							a = a + "&OrderID="+Request.QueryString["OrderID"];
						if (Request.QueryString["type"]!=null)
							a = a + "&type="+Request.QueryString["type"];
						hplNext.NavigateUrl = a;
                    }
				} 
				else if(!pds.IsFirstPage && !pds.IsLastPage) 
				{   
					//即不是最后一页也不是第一页
					string c="";
					string d="";
					c="/"+ConfigurationSettings.AppSettings["ShopFolder"]+"OrderFeedback.aspx?Page="+Convert.ToString(CurrentPage-1);
					d="/"+ConfigurationSettings.AppSettings["ShopFolder"]+"OrderFeedback.aspx?Page="+Convert.ToString(CurrentPage+1);
					if (Request.QueryString["OrderID"]!=null)
					{
						c=c+"&OrderID="+Request.QueryString["OrderID"];
						d=d+"&OrderID="+Request.QueryString["OrderID"];
					}
					if (Request.QueryString["type"]!=null)
					{
						c=c+"&type="+Request.QueryString["type"];
						d=d+"&type="+Request.QueryString["type"];
					}
					hplPrev.NavigateUrl = c;
					hplNext.NavigateUrl = d;
				} 
				else
				{  
					//剩下的由于时间不足而不得已做的最后一页
					string b="";
					b="/"+ConfigurationSettings.AppSettings["ShopFolder"]+"OrderFeedback.aspx?Page="+Convert.ToString(CurrentPage-1);
					if (Request.QueryString["OrderID"]!=null)
						b = b + "&OrderID="+Request.QueryString["OrderID"];
					if (Request.QueryString["type"]!=null)
						b = b + "&type="+Request.QueryString["type"];
					hplPrev.NavigateUrl = b;
				}
				dlGuest.DataSource = pds;
			}
			else
			{
				dlGuest.DataSource = dt;
				lbPage.Text="<b>1</b> ";
			}
				// Runs for both branches, so the empty table is bound as well.
				dlGuest.DataBind();
			//{0}-{1} page {0}/{1} rows {2}/{3}
			lblPagerInfo.Text = string.Format(GetResourceString("BulletinPagerFormat"),CurrentPage,
				this.GetTotalPage(dt.Rows.Count,pageSize),resultcount,dt.Rows.Count.ToString());
		}
		/// <summary>
		/// Rounds up: 23 rows at 10 per page give 3 pages, 20 rows give 2, 0 rows give 0.
		/// </summary>
		private int GetTotalPage(int count,int pageSize)
		{
			int TotalPage;
			if (count%pageSize == 0)
				TotalPage = count/pageSize;
			else
				TotalPage = (count/pageSize)+1;
			return TotalPage;
		}
		/// <summary>
		/// Builds an HTML table with one link per reply row, using column 1 as the order ID and
		/// column 3 as the link text, then adds a closing "More" link to the unfiltered page.
		/// </summary>
		public string GetFeedback()
		{
			string str ="<table>";
			Utility.OrderReviewDB or = new Utility.OrderReviewDB();
			System.Data.OleDb.OleDbDataReader dr = or.GetOrderReviewsReply(WebUtils.CurrentUser.MemberID);
			while(dr.Read())
			{
				// GetOrderNo opens a new OrderDB lookup for each row while the reader is still
				// open.
				str = str +"<tr><td>○<a href='OrderFeedback.aspx?OrderID="+dr[1].ToString()+"'>"+
					dr[3].ToString()+" ("+GetResourceString("OrderNo")+":"+GetOrderNo(dr[1].ToString())+")</a></td></tr>";
			}
			// The reader is closed only after all rows are read.
			dr.Close();
			str = str +"<tr><td align=right><a href='OrderFeedback.aspx'>"+GetResourceString("More")+"...</a></td></tr></table>";
			return str;
		}
		/// <summary>
		/// With no picture, a fixed items.gif image is used, with no alt text.
		/// </summary>
		public string GetItemPic(string picMember,string title)
		{
			if (picMember.Trim()!="")
				return "<img src="+picMember+" border=0 alt="+title+">";
			else
				return "<img src=images/items.gif border=0>";
		}
		public string GetOrderNo(string orderID)
		{
			Utility.OrderDB or= new Utility.OrderDB();
			return or.GetOrderNo(int.Parse(orderID));
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSent.Click += new System.EventHandler(this.btnSent_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		/// <summary>
		/// When the OrderByMember setting is "1", the order named in the query must belong to the
		/// current member, or only a sign-in message is written and nothing is saved.
		/// </summary>
		private void btnSent_Click(object sender, System.EventArgs e)
		{
			if (ConfigurationSettings.AppSettings["OrderByMember"] == "1" && new Utility.OrderDB().GetOrderDetails(int.Parse(Request.QueryString["OrderID"])).MemberID != WebUtils.CurrentUser.MemberID)
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPleaseSignInFirst")));
				return;
			}
			Utility.OrderReviewDB or = new Utility.OrderReviewDB();
			// Saves the text box content with an empty third argument, the type from the query,
			// the server's current time and the client address from REMOTE_ADDR.
			or.AddOrderReview(int.Parse(Request.QueryString["OrderID"]),txtContent.Text,"",
				int.Parse(Request.QueryString["type"]),System.DateTime.Now,Request.ServerVariables["REMOTE_ADDR"]);
			Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
			// The message and the redirect are both written into the response body, so the message
			// comes first and the redirect second.
			Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"]+"MyOrders.aspx"));
		}
	}
}
