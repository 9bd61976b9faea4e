// Stand-in for Dundas.Charting.WebControl, the Dundas Chart renderer for ASP.NET (outside code no package
// registry serves). It draws no picture: Chart renders the points the page added as a plain HTML table
// (series, X, Y) so the numbers can be read; the axis and style settings are kept, unused.
namespace Dundas.Charting.WebControl
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public enum DateTimeIntervalType { Auto, Years, Months, Days, Hours }

    /// <summary>How an axis's labels are drawn</summary>
    public class LabelStyle
    {
        public string Format { get; set; }
        public int FontAngle { get; set; }
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
    }

    /// <summary>How an axis's tick marks or grid lines are spaced</summary>
    public class Grid
    {
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
    }

    /// <summary>An axis of a chart area</summary>
    public class Axis
    {
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public Grid MajorTickMark { get; } = new Grid();
        public Grid MajorGrid { get; } = new Grid();
    }

    /// <summary>An area of the chart with its axes</summary>
    public class ChartArea
    {
        public Axis AxisX { get; } = new Axis();
        public Axis AxisX2 { get; } = new Axis();
    }

    /// <summary>The chart areas by name; an area named for the first time is added</summary>
    public class ChartAreaCollection
    {
        private readonly Dictionary<string, ChartArea> areas = new Dictionary<string, ChartArea>();

        public ChartArea this[string name]
        {
            get
            {
                ChartArea area;
                if (!areas.TryGetValue(name, out area))
                    areas[name] = area = new ChartArea();
                return area;
            }
        }
    }

    /// <summary>The legend of the chart</summary>
    public class Legend
    {
        public bool Enabled { get; set; } = true;
    }

    /// <summary>The points of a series, in the order added</summary>
    public class DataPointCollection
    {
        internal readonly List<KeyValuePair<object, decimal>> Items = new List<KeyValuePair<object, decimal>>();

        public void AddXY(string x, decimal y)
        {
            Items.Add(new KeyValuePair<object, decimal>(x, y));
        }

        public void AddXY(DateTime x, decimal y)
        {
            Items.Add(new KeyValuePair<object, decimal>(x, y));
        }
    }

    /// <summary>A named series of points</summary>
    public class Series
    {
        internal readonly string Name;

        public Series(string name)
        {
            Name = name;
        }

        public string ChartType { get; set; }
        public int BorderWidth { get; set; }
        public int ShadowOffset { get; set; }
        public Color Color { get; set; }
        public bool ShowLabelAsValue { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    /// <summary>The series of the chart, in the order added; a series named for the first time is added,
    /// as the chart's markup would have declared it</summary>
    public class SeriesCollection
    {
        internal readonly List<Series> Items = new List<Series>();

        public Series this[string name]
        {
            get
            {
                Series series = Items.Find(s => s.Name == name);
                if (series == null)
                    Add(series = new Series(name));
                return series;
            }
        }

        public void Add(Series series)
        {
            Items.Add(series);
        }

        public void Clear()
        {
            Items.Clear();
        }
    }

    /// <summary>The chart control, rendered as a table of its points</summary>
    public class Chart : WebControl
    {
        public Chart() : base(HtmlTextWriterTag.Table) { }

        public Legend Legend { get; } = new Legend();
        public ChartAreaCollection ChartAreas { get; } = new ChartAreaCollection();
        public SeriesCollection Series { get; } = new SeriesCollection();

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<tr><th>Series</th><th>X</th><th>Y</th></tr>");
            foreach (Series series in Series.Items)
                foreach (KeyValuePair<object, decimal> point in series.Points.Items)
                {
                    string x = point.Key is DateTime ? ((DateTime)point.Key).ToString("yyyy-MM-dd") : point.Key.ToString();
                    writer.Write("<tr><td>" + HttpUtility.HtmlEncode(series.Name) + "</td><td>" + HttpUtility.HtmlEncode(x)
                        + "</td><td>" + point.Value + "</td></tr>");
                }
        }
    }
}
