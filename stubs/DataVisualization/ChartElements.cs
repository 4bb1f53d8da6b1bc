// Stand-in for the ASP.NET Chart control of .NET Framework: the chart elements (areas, axes, grids, legends,
// series, data points, strip lines) and enums, with only the members this project's four curve-graph files
// call, plus Name and parameterless constructors so that ChartArea/Legend/Series can be declared in markup.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;

namespace System.Web.UI.DataVisualization.Charting
{
    public class ChartArea
    {
        private readonly Axis axisX = new Axis();
        private readonly Axis axisY = new Axis();

        public ChartArea() { }

        public string Name { get; set; }

        public Axis AxisX { get { return axisX; } }

        public Axis AxisY { get { return axisY; } }
    }

    public class Axis
    {
        private readonly Grid majorGrid = new Grid();
        private readonly StripLinesCollection stripLines = new StripLinesCollection();

        /// <summary>Lowest value shown; NaN (the default) means from the data.</summary>
        public double Minimum { get; set; } = double.NaN;

        public string Title { get; set; } = "";

        public Grid MajorGrid { get { return majorGrid; } }

        public StripLinesCollection StripLines { get { return stripLines; } }
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;

        /// <summary>Distance between grid lines; 0 or NaN (the default) means chosen from the data.</summary>
        public double Interval { get; set; } = double.NaN;

        public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.NotSet;
    }

    public class Legend
    {
        public Legend() { }

        public string Name { get; set; }

        public string Title { get; set; } = "";

        public StringAlignment TitleAlignment { get; set; } = StringAlignment.Center;
    }

    public class Series
    {
        private readonly DataPointCollection points = new DataPointCollection();

        public Series() { }

        public Series(string name) { Name = name; }

        public string Name { get; set; }

        public int BorderWidth { get; set; } = 1;

        public Color Color { get; set; } = Color.Empty;

        public string LegendText { get; set; } = "";

        public SeriesChartType ChartType { get; set; } = SeriesChartType.Line;

        public DataPointCollection Points { get { return points; } }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        /// <summary>Replaces the points with one per item of the source: X from xField, Y from the first of
        /// yFields (comma separated). Items may be DataRows (as the project passes), DataRowViews, records or
        /// objects with properties of those names. otherFields is not used by the project and is ignored.</summary>
        public void DataBind(IEnumerable dataSource, string xField, string yFields, string otherFields)
        {
            if (dataSource == null) throw new ArgumentNullException("dataSource");
            if (yFields == null) throw new ArgumentNullException("yFields");
            string yField = yFields.Split(',')[0].Trim();
            Clear();
            int index = 0;
            foreach (object item in dataSource)
            {
                index++;
                double x = string.IsNullOrEmpty(xField) ? index : ToDouble(Read(item, xField));
                Add(new DataPoint(x, ToDouble(Read(item, yField))));
            }
        }

        private static object Read(object item, string field)
        {
            var row = item as DataRow;
            if (row != null) return row[field];
            var view = item as DataRowView;
            if (view != null) return view[field];
            var record = item as IDataRecord;
            if (record != null) return record[field];
            PropertyDescriptor property = TypeDescriptor.GetProperties(item)[field];
            if (property == null) throw new ArgumentException("The data source has no field named '" + field + "'.");
            return property.GetValue(item);
        }

        private static double ToDouble(object value)
        {
            if (value == null || value is DBNull) return double.NaN;
            if (value is DateTime) return ((DateTime)value).ToOADate();
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }

    public class DataPoint
    {
        internal DataPoint(double x, double y)
        {
            XValue = x;
            YValue = y;
        }

        internal double XValue { get; private set; }
        internal double YValue { get; private set; }

        public MarkerStyle MarkerStyle { get; set; } = MarkerStyle.None;

        public int MarkerSize { get; set; } = 5;

        public string Label { get; set; } = "";

        public Color LabelBackColor { get; set; } = Color.Empty;

        public Color LabelForeColor { get; set; } = Color.Black;
    }

    /// <summary>A band across the chart area, from IntervalOffset to IntervalOffset + StripWidth on its axis.</summary>
    public class StripLine
    {
        public StripLine() { }

        public Color BackColor { get; set; } = Color.Empty;

        public Color ForeColor { get; set; } = Color.Black;

        public double StripWidth { get; set; }

        public double IntervalOffset { get; set; }

        public string Text { get; set; } = "";

        public TextOrientation TextOrientation { get; set; } = TextOrientation.Auto;

        public StringAlignment TextAlignment { get; set; } = StringAlignment.Far;
    }

    // Enums: the members the project uses (values as in the real library), plus the zero member that the
    // real library uses as the default of the property.
    public enum SeriesChartType
    {
        Line = 3,
    }

    public enum MarkerStyle
    {
        None = 0,
        Circle = 2,
    }

    public enum ChartDashStyle
    {
        NotSet = 0,
        Dash = 1,
    }

    public enum TextOrientation
    {
        Auto = 0,
        Horizontal = 1,
    }
}
