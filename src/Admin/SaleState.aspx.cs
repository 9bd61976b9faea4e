/*
 * Builds an admin statistics page that shows order and sales figures as a chart. On the first
 * request it fills two labels from OrderDB with offset 0 and fills the year and month dropdowns.
 * The create button reads rblMode: index 0 plots order counts, index 1 plots sales totals, and
 * index 2 plots sales per hour of the day. For indexes 0 and 1, rb1 picks one point per year;
 * otherwise there is one point per month. Each builder fills a series that must already exist on
 * Chart1 under a fixed name, copies the same points into a new spline series, and then adds that
 * spline.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// SaleState 的摘要说明。
	/// </summary>
	public class SaleState : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblOrderCount;
		protected System.Web.UI.WebControls.Label lblSellTotal;
		/// <summary>
		/// Replaced in Page_Load on every request, including postbacks, so the initializer value is
		/// only seen before Load runs.
		/// </summary>
		public MeltaRo.Utility.ConfigDetails config=new ConfigDetails();
		protected System.Web.UI.WebControls.RadioButtonList rblMode;
		protected Dundas.Charting.WebControl.Chart Chart1;
		/// <summary>
		/// Set together with EndTime on every load; InitOrderAnalysis and InitSellAnalysis move
		/// this field forward as they loop, so each of them can draw the 30-day range only once per
		/// request.
		/// </summary>
		private DateTime StartTime;
		protected System.Web.UI.WebControls.DropDownList ddlStartTimeYear;
		protected System.Web.UI.WebControls.DropDownList ddlStartTimeMonth;
		protected System.Web.UI.WebControls.DropDownList ddlEndTimeYear;
		protected System.Web.UI.WebControls.DropDownList ddlEndTimeMonth;
		protected System.Web.UI.WebControls.Button btnCreat;
		protected System.Web.UI.WebControls.RadioButton rb1;
		protected System.Web.UI.WebControls.RadioButton rb2;
		protected System.Web.UI.WebControls.Panel pnlSearch;
		private DateTime EndTime;

		/// <summary>
		/// Public so the page markup can read them; refreshed on every load from WebUtils and the
		/// system config.
		/// </summary>
		public string strChallenge;
		public bool uKeyEnabled;
		public string strUKeyCode;
		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB cdb=new ConfigDB();
			config=cdb.GetSystemConfig();
			strChallenge=WebUtils.GetUKeyChallengeString();
			uKeyEnabled=config.uKeyEnabled;
			strUKeyCode=config.UKeyCode;
			// Covers a window of 30 days ending now, which only the daily builders use.
			StartTime=System.DateTime.Now.AddDays(-30);
			EndTime=System.DateTime.Now;
			// Filling only on the first request lets postbacks keep the user's dropdown choices
			// from view state; refilling would reset them to the defaults.
			if(!Page.IsPostBack)
				SetTodayStat();
			Chart1.Legend.Enabled=false;
		}

		private void SetTodayStat()
		{
			OrderDB Order = new OrderDB();
			// The 0 passed here is the same day-offset argument the daily builders pass once they
			// reach EndTime.
			lblOrderCount.Text="<b>"+Order.GetOrderCount(0)+"</b>";
			lblSellTotal.Text="<b>"+string.Format("{0:c}",Order.GetSellTotal(0))+"</b>";
			ddlStartTimeYear.Items.Clear();	
			// Each list starts with a placeholder whose value is "0"; the click handler turns the
			// selected values straight into a date string.
			ListItem li=new ListItem("开始年份","0");
			ddlStartTimeYear.Items.Add(li);
			// Lists the current year and the 19 years before it, newest first, so with current
			// year Y the items run Y, Y-1 … Y-19.
			for(int i=0;i<20;i++)
			{
				ListItem li1=new ListItem(Convert.ToString(System.DateTime.Now.Year-i),Convert.ToString(System.DateTime.Now.Year-i));
				ddlStartTimeYear.Items.Add(li1);
			}

			ddlEndTimeYear.Items.Clear();	
			ListItem li2=new ListItem("结束年份","0");
			ddlEndTimeYear.Items.Add(li2);
			for(int i=0;i<20;i++)
			{
				ListItem li1=new ListItem(Convert.ToString(System.DateTime.Now.Year-i),Convert.ToString(System.DateTime.Now.Year-i));
				ddlEndTimeYear.Items.Add(li1);
			}

			ddlStartTimeMonth.Items.Clear();	
			ListItem li3=new ListItem("开始月份","0");
			ddlStartTimeMonth.Items.Add(li3);
			for(int i=1;i<=12;i++)
			{
				ListItem li1=new ListItem(Convert.ToString(i),Convert.ToString(i));
				ddlStartTimeMonth.Items.Add(li1);
			}

			ddlEndTimeMonth.Items.Clear();	
			ListItem li4=new ListItem("结束月份","0");
			ddlEndTimeMonth.Items.Add(li4);
			for(int i=1;i<=12;i++)
			{
				ListItem li1=new ListItem(Convert.ToString(i),Convert.ToString(i));
				ddlEndTimeMonth.Items.Add(li1);
			}

			// Only the end year and month get a default (the current month); the start dropdowns
			// stay on their placeholders until the user picks.
			ddlEndTimeYear.SelectedValue=Convert.ToString(System.DateTime.Now.Year);
			ddlEndTimeMonth.SelectedValue=Convert.ToString(System.DateTime.Now.Month);
		}
		/// <summary>
		/// Plots sales for each hour of the day, taking one GetTimeSellTotal call per hour index.
		/// </summary>
		private void InitTimeAnalysis()
		{
			OrderDB Order = new OrderDB();
			
			Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format="HH";
			Chart1.Series["OrderAnalysis"].Color=System.Drawing.Color.DarkCyan;
			// The hour interval is applied to the secondary X axis through the Hours-offset
			// overload.
			SetAxisInterval2(Chart1.ChartAreas["Default"].AxisX2,1,Dundas.Charting.WebControl.DateTimeIntervalType.Hours);
			Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle=24;
			Chart1.Series["TimeAnalysis"].ShowLabelAsValue=true;
            
			Dundas.Charting.WebControl.Series Series1=new Dundas.Charting.WebControl.Series("Spline");
			Series1.ChartType="Spline";
			Series1.BorderWidth=2;
			Series1.ShadowOffset=2;
			Series1.Color=System.Drawing.Color.FromArgb(150,72,255,163);		

			for(int i=0;i<24;i++)
			{
				decimal sellTotal=Order.GetTimeSellTotal(i);
				// Labels are text such as "13:00" for i = 13, so this chart uses category labels
				// rather than date values.
				Chart1.Series["TimeAnalysis"].Points.AddXY(i+":00",sellTotal);	
				Series1.Points.AddXY(i+":00",sellTotal);
			}

			Chart1.Series.Add(Series1);
			
		}
		/// <summary>
		/// Plots one daily order count from StartTime up to EndTime; ret is the day offset back
		/// from EndTime handed to GetOrderCount.
		/// </summary>
		private void InitOrderAnalysis()
		{
			OrderDB Order = new OrderDB();
			
			Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format="M";
			Chart1.Series["OrderAnalysis"].Color=System.Drawing.Color.DarkCyan;
			SetAxisInterval(Chart1.ChartAreas["Default"].AxisX,1,Dundas.Charting.WebControl.DateTimeIntervalType.Days);
			Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle=30;
			Chart1.Series["OrderAnalysis"].ShowLabelAsValue=true;
            
			Dundas.Charting.WebControl.Series Series1=new Dundas.Charting.WebControl.Series("Spline");
			Series1.ChartType="Spline";
			Series1.BorderWidth=3;
			Series1.ShadowOffset=2;
			Series1.Color=System.Drawing.Color.FromArgb(150,72,255,163);	

			// StartTime moves one day forward per pass, so the whole-day gap to EndTime shrinks
			// from 30 toward 0, and the loop stops once the gap turns negative.
			while((EndTime-StartTime).Days>=0)
			{
				int ret=(EndTime-StartTime).Days;
				int orderCount=Order.GetOrderCount(ret);
				DateTime t=StartTime.AddDays(-1);
				Chart1.Series["OrderAnalysis"].Points.AddXY(t,orderCount);	
				Series1.Points.AddXY(t,orderCount);
				StartTime=StartTime.AddDays(1);
			}

			Chart1.Series.Add(Series1);
	
		}
		/// <summary>
		/// Same day-by-day walk as InitOrderAnalysis, but each point comes from GetSellTotal for
		/// that day offset.
		/// </summary>
		private void InitSellAnalysis()
		{
			OrderDB Order = new OrderDB();
			
			Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format="M";
			Chart1.Series["SellAnalysis"].Color=System.Drawing.Color.DarkCyan;
			SetAxisInterval(Chart1.ChartAreas["Default"].AxisX,1,Dundas.Charting.WebControl.DateTimeIntervalType.Days);
			Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle=30;
			Chart1.Series["SellAnalysis"].ShowLabelAsValue=true;
            
			Dundas.Charting.WebControl.Series Series1=new Dundas.Charting.WebControl.Series("Spline");
			Series1.ChartType="Spline";
			Series1.BorderWidth=3;
			Series1.ShadowOffset=2;
			Series1.Color=System.Drawing.Color.FromArgb(150,72,255,163);		

			while((EndTime-StartTime).Days>=0)
			{
				int ret=(EndTime-StartTime).Days;
				decimal sellTotal=Order.GetSellTotal(ret);
				DateTime t=StartTime.AddDays(-1);
				Chart1.Series["SellAnalysis"].Points.AddXY(t,sellTotal);
				Series1.Points.AddXY(t,sellTotal);
				StartTime=StartTime.AddDays(1);
			}

			Chart1.Series.Add(Series1);
			
		}
		/// <summary>
		/// Convenience overloads that fix the offset at 0 and differ only in the offset type they
		/// pass: Auto, Hours, Years or Months.
		/// </summary>
		public void SetAxisInterval(Dundas.Charting.WebControl.Axis axis,double interval,Dundas.Charting.WebControl.DateTimeIntervalType intervalType)
		{
			SetAxisInterval(axis,interval,intervalType,0,Dundas.Charting.WebControl.DateTimeIntervalType.Auto);
		}
		public void SetAxisInterval2(Dundas.Charting.WebControl.Axis axis,double interval,Dundas.Charting.WebControl.DateTimeIntervalType intervalType)
		{
			SetAxisInterval(axis,interval,intervalType,0,Dundas.Charting.WebControl.DateTimeIntervalType.Hours);
		}
		public void SetAxisInterval3(Dundas.Charting.WebControl.Axis axis,double interval,Dundas.Charting.WebControl.DateTimeIntervalType intervalType)
		{
			SetAxisInterval(axis,interval,intervalType,0,Dundas.Charting.WebControl.DateTimeIntervalType.Years);
		}
		public void SetAxisInterval4(Dundas.Charting.WebControl.Axis axis,double interval,Dundas.Charting.WebControl.DateTimeIntervalType intervalType)
		{
			SetAxisInterval(axis,interval,intervalType,0,Dundas.Charting.WebControl.DateTimeIntervalType.Months);
		}

		/// <summary>
		/// Gives labels, major tick marks and major grid lines one interval and offset, so grid
		/// lines fall on the labelled positions.
		/// </summary>
		public void SetAxisInterval(Dundas.Charting.WebControl.Axis axis,
			double interval,
			Dundas.Charting.WebControl.DateTimeIntervalType intervalType,
			double intervalOffset,
			Dundas.Charting.WebControl.DateTimeIntervalType intervalOffsetType)
		{
			axis.LabelStyle.Interval = interval;
			axis.LabelStyle.IntervalType = intervalType;
			axis.LabelStyle.IntervalOffset = intervalOffset;
			axis.LabelStyle.IntervalOffsetType = intervalOffsetType;
			axis.MajorTickMark.Interval = interval;
			axis.MajorTickMark.IntervalType = intervalType;
			axis.MajorTickMark.IntervalOffset = intervalOffset;
			axis.MajorTickMark.IntervalOffsetType = intervalOffsetType;
			axis.MajorGrid.Interval = interval;
			axis.MajorGrid.IntervalType = intervalType;
			axis.MajorGrid.IntervalOffset = intervalOffset;
			axis.MajorGrid.IntervalOffsetType = intervalOffsetType;
		}
		/// <summary>
		/// Plots order counts from startTime to endTime, yearly when rb1 is checked and monthly
		/// otherwise; the caller must already have added the "OrderAnalysis" series.
		/// </summary>
		private void BindOrders(DateTime startTime,DateTime endTime)
		{
			OrderDB Order = new OrderDB();
			
			Chart1.Series["OrderAnalysis"].Color=System.Drawing.Color.DarkCyan;
			if(rb1.Checked)
				SetAxisInterval3(Chart1.ChartAreas["Default"].AxisX,1,Dundas.Charting.WebControl.DateTimeIntervalType.Years);
			else
				SetAxisInterval4(Chart1.ChartAreas["Default"].AxisX,1,Dundas.Charting.WebControl.DateTimeIntervalType.Months);
			Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle=30;
			Chart1.Series["OrderAnalysis"].ShowLabelAsValue=true;
            
			Dundas.Charting.WebControl.Series Series1=new Dundas.Charting.WebControl.Series("Spline2");
			Series1.ChartType="Spline";
			Series1.BorderWidth=3;
			Series1.ShadowOffset=2;
			Series1.Color=System.Drawing.Color.FromArgb(150,72,255,163);	
			if(rb1.Checked)
			{
				Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format="yyyy";
				// Compares only the years, so the end year is included; startTime advances one
				// year per pass.
				while(endTime.Year-startTime.Year>=0)
				{
					// Offset in years back from the current year; with current year Y and start
					// year Y-2 the passes ask for 2, 1 and then 0.
					int ret=System.DateTime.Now.Year-startTime.Year;
					int orderCount=Order.GetYearOrderCount(ret);
					Chart1.Series["OrderAnalysis"].Points.AddXY(startTime,orderCount);		
					Series1.Points.AddXY(startTime,orderCount);
					startTime=startTime.AddYears(1);
				}
			}
			else
			{
				Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format="Y";
				// Both dates are on day 1, so the end month is included and startTime advances one
				// month per pass.
				while(endTime>=startTime)
				{
					// Months back from the current month: if it is month 3 of year Y and startTime
					// is month 11 of Y-1, ret = 1*12 + 3 - 11 = 4.
					int ret=(System.DateTime.Now.Year-startTime.Year)*12+System.DateTime.Now.Month-startTime.Month;
					int orderCount=Order.GetMonthOrderCount(ret);
					Chart1.Series["OrderAnalysis"].Points.AddXY(startTime,orderCount);	
					Series1.Points.AddXY(startTime,orderCount);
					startTime=startTime.AddMonths(1);
				}
			}

			Chart1.Series.Add(Series1);
		}

		/// <summary>
		/// Same walk as BindOrders, but it reads yearly or monthly sales totals and fills the
		/// "SellAnalysis" series.
		/// </summary>
		private void BindSells(DateTime startTime,DateTime endTime)
		{
			OrderDB Order = new OrderDB();
			
			Chart1.Series["SellAnalysis"].Color=System.Drawing.Color.DarkCyan;
			if(rb1.Checked)
				SetAxisInterval3(Chart1.ChartAreas["Default"].AxisX,1,Dundas.Charting.WebControl.DateTimeIntervalType.Years);
			else
				SetAxisInterval4(Chart1.ChartAreas["Default"].AxisX,1,Dundas.Charting.WebControl.DateTimeIntervalType.Months);
			Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle=30;
			Chart1.Series["SellAnalysis"].ShowLabelAsValue=true;
            
			Dundas.Charting.WebControl.Series Series1=new Dundas.Charting.WebControl.Series("Spline3");
			Series1.ChartType="Spline";
			Series1.BorderWidth=3;
			Series1.ShadowOffset=2;
			Series1.Color=System.Drawing.Color.FromArgb(150,72,255,163);	

			if(rb1.Checked)
			{
				Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format="yyyy";
				while(endTime.Year-startTime.Year>=0)
				{
					// Counts years back from the current year, as in BindOrders.
					int ret=System.DateTime.Now.Year-startTime.Year;
					decimal sellTotal=Order.GetYearSellTotal(ret);
					Chart1.Series["SellAnalysis"].Points.AddXY(startTime,sellTotal);
					Series1.Points.AddXY(startTime,sellTotal);
					startTime=startTime.AddYears(1);
				}
			}
			else
			{
				Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format="Y";
				while(endTime>=startTime)
				{
					// Counts months back from the current month, as in BindOrders.
					int ret=(System.DateTime.Now.Year-startTime.Year)*12+System.DateTime.Now.Month-startTime.Month;
					decimal sellTotal=Order.GetMonthSellTotal(ret);
					Chart1.Series["SellAnalysis"].Points.AddXY(startTime,sellTotal);
					Series1.Points.AddXY(startTime,sellTotal);
					startTime=startTime.AddMonths(1);
				}
			}

			Chart1.Series.Add(Series1);
			
	
		}
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load and click handlers are attached
		/// before those events fire.
		/// </summary>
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
			this.rblMode.SelectedIndexChanged += new System.EventHandler(this.rblMode_SelectedIndexChanged);
			this.btnCreat.Click += new System.EventHandler(this.btnCreat_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Validates the chosen range and rebuilds the chart; a parse error anywhere in the try,
		/// including from a placeholder value, ends in the generic time message.
		/// </summary>
		private void btnCreat_Click(object sender, System.EventArgs e)
		{
			
			try
			{
				if(rblMode.SelectedIndex!=2)
				{
					// Builds dates such as "Y-5-1" from the dropdown values, so both ends fall on
					// the first day of a month.
					DateTime startTime = DateTime.Parse(ddlStartTimeYear.SelectedItem.Value+"-"+ddlStartTimeMonth.SelectedItem.Value+"-1");
					DateTime endTime = DateTime.Parse(ddlEndTimeYear.SelectedItem.Value+"-"+ddlEndTimeMonth.SelectedItem.Value+"-1");
					if(endTime<startTime)
					{
						Response.Write(WebUtils.ShowMsg("请选择正确时间"));
						// Puts back empty series under all three names the builders look up, so
						// the chart still has those series after the rejected range.
						Chart1.Series.Clear();
						Dundas.Charting.WebControl.Series Series1=new Dundas.Charting.WebControl.Series("OrderAnalysis");
						Chart1.Series.Add(Series1);
						Dundas.Charting.WebControl.Series Series2=new Dundas.Charting.WebControl.Series("SellAnalysis");
						Chart1.Series.Add(Series2);
						Dundas.Charting.WebControl.Series Series3=new Dundas.Charting.WebControl.Series("TimeAnalysis");
						Chart1.Series.Add(Series3);
						return;
					}
					switch(rblMode.SelectedIndex)
					{
						case 0:
							// In monthly mode, rejects spans of more than 30 months: month 1 of
							// Y-2 to month 12 of Y gives 2*12 + 11 = 35 and is refused, while
							// yearly mode has no limit.
							if(rb2.Checked && (int.Parse(ddlEndTimeYear.SelectedItem.Value)- 
								int.Parse(ddlStartTimeYear.SelectedItem.Value))*12+ 
								(int.Parse(ddlEndTimeMonth.SelectedItem.Value)-int.Parse(ddlStartTimeMonth.SelectedItem.Value))> 30)
							{
								Response.Write(WebUtils.ShowMsg("开始和结束所选月份不能超过30个月"));
								return;
							}
							// The fresh named series must be added before BindOrders, because that
							// method looks it up by name.
							Chart1.Series.Clear();
							Dundas.Charting.WebControl.Series Series=new Dundas.Charting.WebControl.Series("OrderAnalysis");
							Chart1.Series.Add(Series);
							BindOrders(startTime,endTime);
							break;
						case 1:
							if(rb2.Checked && (int.Parse(ddlEndTimeYear.SelectedItem.Value)- 
								int.Parse(ddlStartTimeYear.SelectedItem.Value))*12+ 
								(int.Parse(ddlEndTimeMonth.SelectedItem.Value)-int.Parse(ddlStartTimeMonth.SelectedItem.Value))> 30)
							{
								Response.Write(WebUtils.ShowMsg("开始和结束所选月份不能超过30个月"));
								return;
							}
							// Same order as case 0: clear, add "SellAnalysis", then bind.
							Chart1.Series.Clear();
							Dundas.Charting.WebControl.Series Series1=new Dundas.Charting.WebControl.Series("SellAnalysis");
							Chart1.Series.Add(Series1);
							BindSells(startTime,endTime);
							break;
						default:
							break;
					}
				}
				else
					InitTimeAnalysis();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请选择正确时间"));
			}
		}

		/// <summary>
		/// Hides the date controls for the hourly mode (index 2), which does not use them.
		/// </summary>
		private void rblMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(rblMode.SelectedIndex==2)
				pnlSearch.Visible=false;
			else
				pnlSearch.Visible=true;
		}
		
	}
}
