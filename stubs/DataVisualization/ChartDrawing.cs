// Stand-in for the ASP.NET Chart control of .NET Framework: the plain renderer. It lays the first chart area
// out once as a list of shapes (grid, strip lines, one polyline per series, point markers and labels, axis
// numbers and titles, legend title and entries) and writes that list either as SVG markup or onto a
// System.Drawing Graphics, so the page and the saved image show the same drawing.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text;

namespace System.Web.UI.DataVisualization.Charting
{
    internal sealed class ChartDrawing
    {
        private const float FontSize = 11f;
        /// <summary>
        /// Only five colours cycle here, so a sixth series takes the first colour again; the real
        /// control's default palette starts with these same five but has more colours before it
        /// repeats.
        /// </summary>
        private static readonly Color[] Palette = { Color.FromArgb(65, 140, 240), Color.FromArgb(252, 180, 65), Color.FromArgb(224, 64, 10), Color.FromArgb(5, 100, 146), Color.FromArgb(191, 191, 191) };

        private enum Kind { Line, Rect, Polyline, Circle, Text }

        private sealed class Shape
        {
            public Kind Kind;
            public float X1, Y1, X2, Y2;       // line ends; rect x, y, width, height; circle centre and radius (X2)
            public PointF[] Points;
            public Color Stroke = Color.Empty, Fill = Color.Empty;
            public float Width = 1;
            public bool Dashed;
            public string Text;
            public int Anchor;                 // text: 0 start, 1 middle, 2 end (x is that point, y the baseline)
        }

        private readonly List<Shape> shapes = new List<Shape>();
        private readonly int width, height;

        private ChartDrawing(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static ChartDrawing Layout(Chart chart, int width, int height)
        {
            var d = new ChartDrawing(width, height);
            ChartArea area = chart.ChartAreas.Count > 0 ? chart.ChartAreas[0] : new ChartArea();
            Legend legend = chart.Legends.Count > 0 ? chart.Legends[0] : null;
            List<Series> series = chart.Series.ToList();

            // Legend on the right: title lines, then one entry per series.
            float legendWidth = legend == null ? 0 : Math.Min(width / 3f, 220f);
            if (legend != null)
            {
                float lx = width - legendWidth + 5, ly = 20;
                foreach (string line in (legend.Title ?? "").Replace("\r\n", "\n").Split('\n').Where(l => l.Length > 0))
                {
                    float tx = legend.TitleAlignment == StringAlignment.Near ? lx : legend.TitleAlignment == StringAlignment.Far ? width - 5 : lx + (legendWidth - 10) / 2;
                    d.AddText(tx, ly, line, Color.Black, legend.TitleAlignment == StringAlignment.Near ? 0 : legend.TitleAlignment == StringAlignment.Far ? 2 : 1);
                    ly += FontSize + 4;
                }
                ly += 6;
                for (int i = 0; i < series.Count; i++)
                {
                    d.AddLine(lx, ly - 4, lx + 20, ly - 4, SeriesColor(series[i], i), Math.Max(2, series[i].BorderWidth), false);
                    d.AddText(lx + 25, ly, string.IsNullOrEmpty(series[i].LegendText) ? series[i].Name : series[i].LegendText, Color.Black, 0);
                    ly += FontSize + 6;
                }
            }

            // Plot rectangle and value ranges.
            float left = 55, top = string.IsNullOrEmpty(area.AxisY.Title) ? 15 : 30, right = width - legendWidth - 15, bottom = height - (string.IsNullOrEmpty(area.AxisX.Title) ? 25 : 42);
            if (right < left + 10) right = left + 10;
            if (bottom < top + 10) bottom = top + 10;
            var points = series.SelectMany(s => s.Points).Where(p => !double.IsNaN(p.XValue) && !double.IsNaN(p.YValue)).ToList();
            var strips = area.AxisX.StripLines.ToList();
            double xMin = !double.IsNaN(area.AxisX.Minimum) ? area.AxisX.Minimum : points.Count > 0 ? points.Min(p => p.XValue) : 0;
            double xMax = Math.Max(points.Count > 0 ? points.Max(p => p.XValue) : xMin + 1, strips.Count > 0 ? strips.Max(s => s.IntervalOffset + s.StripWidth) : xMin);
            double yMin = !double.IsNaN(area.AxisY.Minimum) ? area.AxisY.Minimum : points.Count > 0 ? Math.Min(0, points.Min(p => p.YValue)) : 0;
            double yMax = points.Count > 0 ? points.Max(p => p.YValue) : yMin + 1;
            double xStep = Step(area.AxisX.MajorGrid.Interval, xMax - xMin), yStep = Step(area.AxisY.MajorGrid.Interval, yMax - yMin);
            xMax = Math.Max(xMin + xStep, xMin + Math.Ceiling((xMax - xMin) / xStep) * xStep);
            yMax = Math.Max(yMin + yStep, yMin + Math.Ceiling((yMax - yMin) / yStep) * yStep);
            Func<double, float> X = v => (float)(left + (v - xMin) / (xMax - xMin) * (right - left));
            Func<double, float> Y = v => (float)(bottom - (v - yMin) / (yMax - yMin) * (bottom - top));

            // Grid lines and axis numbers.
            for (double v = xMin; v <= xMax + xStep / 1000; v += xStep)
            {
                if (area.AxisX.MajorGrid.Enabled) d.AddLine(X(v), top, X(v), bottom, Color.LightGray, 1, area.AxisX.MajorGrid.LineDashStyle == ChartDashStyle.Dash);
                d.AddText(X(v), bottom + FontSize + 3, Number(v), Color.Black, 1);
            }
            for (double v = yMin; v <= yMax + yStep / 1000; v += yStep)
            {
                if (area.AxisY.MajorGrid.Enabled) d.AddLine(left, Y(v), right, Y(v), Color.LightGray, 1, area.AxisY.MajorGrid.LineDashStyle == ChartDashStyle.Dash);
                d.AddText(left - 4, Y(v) + FontSize / 3, Number(v), Color.Black, 2);
            }
            if (!string.IsNullOrEmpty(area.AxisX.Title)) d.AddText((left + right) / 2, height - 6, area.AxisX.Title, Color.Black, 1);
            if (!string.IsNullOrEmpty(area.AxisY.Title)) d.AddText(left, top - 8, area.AxisY.Title, Color.Black, 1);

            // Strip lines: a band over the plot height, its text at the top (Far), middle (Center) or bottom (Near).
            foreach (StripLine s in strips)
            {
                float x1 = X(s.IntervalOffset), x2 = Math.Max(X(s.IntervalOffset + s.StripWidth), x1 + 1);
                if (x2 < left || x1 > right) continue;
                d.AddRect(x1, top, x2 - x1, bottom - top, s.BackColor, Color.Empty);
                if (string.IsNullOrEmpty(s.Text)) continue;
                float ty = s.TextAlignment == StringAlignment.Far ? top + FontSize + 2 : s.TextAlignment == StringAlignment.Center ? (top + bottom) / 2 : bottom - 4;
                d.AddText(x2 + 2, ty, s.Text, s.ForeColor, 0);
            }

            // Axes, then the series: one polyline each, then markers and labels of the points that have them.
            d.AddLine(left, bottom, right, bottom, Color.Black, 1, false);
            d.AddLine(left, top, left, bottom, Color.Black, 1, false);
            for (int i = 0; i < series.Count; i++)
            {
                Color color = SeriesColor(series[i], i);
                var pts = series[i].Points.Where(p => !double.IsNaN(p.XValue) && !double.IsNaN(p.YValue)).ToList();
                // Every series is drawn as a polyline here whatever chart type it has, whereas a
                // real series left at its default chart type is drawn as columns.
                if (pts.Count > 1) d.shapes.Add(new Shape { Kind = Kind.Polyline, Points = pts.Select(p => new PointF(X(p.XValue), Y(p.YValue))).ToArray(), Stroke = color, Width = Math.Max(1, series[i].BorderWidth) });
                foreach (DataPoint p in pts)
                {
                    if (p.MarkerStyle == MarkerStyle.Circle || pts.Count == 1)
                        d.shapes.Add(new Shape { Kind = Kind.Circle, X1 = X(p.XValue), Y1 = Y(p.YValue), X2 = Math.Max(2, p.MarkerSize) / 2f, Fill = color });
                    if (string.IsNullOrEmpty(p.Label)) continue;
                    float lx = X(p.XValue) + 4, ly = Y(p.YValue) - 6;
                    d.AddRect(lx - 2, ly - FontSize, TextWidth(p.Label) + 4, FontSize + 4, p.LabelBackColor, Color.Empty);
                    d.AddText(lx, ly, p.Label, p.LabelForeColor.IsEmpty ? Color.Black : p.LabelForeColor, 0);
                }
            }
            return d;
        }

        /// <summary>
        /// The page gets inline SVG from this stub, while the real control writes an img element
        /// whose image is generated on the server.
        /// </summary>
        public string ToSvg()
        {
            var svg = new StringBuilder();
            svg.AppendFormat(CultureInfo.InvariantCulture, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0}\" height=\"{1}\" viewBox=\"0 0 {0} {1}\" font-family=\"sans-serif\" font-size=\"{2}\">", width, height, FontSize);
            svg.AppendFormat("<rect x=\"0\" y=\"0\" width=\"{0}\" height=\"{1}\" fill=\"white\"/>", width, height);
            foreach (Shape s in shapes)
            {
                switch (s.Kind)
                {
                    case Kind.Line:
                        svg.AppendFormat(CultureInfo.InvariantCulture, "<line x1=\"{0:0.#}\" y1=\"{1:0.#}\" x2=\"{2:0.#}\" y2=\"{3:0.#}\"{4}{5}/>", s.X1, s.Y1, s.X2, s.Y2, Paint("stroke", s.Stroke), Stroke(s));
                        break;
                    case Kind.Rect:
                        svg.AppendFormat(CultureInfo.InvariantCulture, "<rect x=\"{0:0.#}\" y=\"{1:0.#}\" width=\"{2:0.#}\" height=\"{3:0.#}\"{4}{5}/>", s.X1, s.Y1, s.X2, s.Y2, Paint("fill", s.Fill), Paint("stroke", s.Stroke));
                        break;
                    case Kind.Polyline:
                        svg.Append("<polyline fill=\"none\" points=\"")
                           .Append(string.Join(" ", s.Points.Select(p => p.X.ToString("0.#", CultureInfo.InvariantCulture) + "," + p.Y.ToString("0.#", CultureInfo.InvariantCulture))))
                           .Append('"').Append(Paint("stroke", s.Stroke)).Append(Stroke(s)).Append("/>");
                        break;
                    case Kind.Circle:
                        svg.AppendFormat(CultureInfo.InvariantCulture, "<circle cx=\"{0:0.#}\" cy=\"{1:0.#}\" r=\"{2:0.#}\"{3}/>", s.X1, s.Y1, s.X2, Paint("fill", s.Fill));
                        break;
                    case Kind.Text:
                        svg.AppendFormat(CultureInfo.InvariantCulture, "<text x=\"{0:0.#}\" y=\"{1:0.#}\" text-anchor=\"{2}\"{3}>{4}</text>", s.X1, s.Y1, s.Anchor == 0 ? "start" : s.Anchor == 1 ? "middle" : "end", Paint("fill", s.Fill), HttpUtility.HtmlEncode(s.Text));
                        break;
                }
            }
            return svg.Append("</svg>").ToString();
        }

        public void Paint(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (var font = new Font(FontFamily.GenericSansSerif, FontSize, GraphicsUnit.Pixel))
            {
                foreach (Shape s in shapes)
                {
                    switch (s.Kind)
                    {
                        case Kind.Line:
                            if (Visible(s.Stroke)) using (Pen pen = MakePen(s)) g.DrawLine(pen, s.X1, s.Y1, s.X2, s.Y2);
                            break;
                        case Kind.Rect:
                            if (Visible(s.Fill)) using (var brush = new SolidBrush(s.Fill)) g.FillRectangle(brush, s.X1, s.Y1, s.X2, s.Y2);
                            if (Visible(s.Stroke)) using (Pen pen = MakePen(s)) g.DrawRectangle(pen, s.X1, s.Y1, s.X2, s.Y2);
                            break;
                        case Kind.Polyline:
                            using (Pen pen = MakePen(s)) g.DrawLines(pen, s.Points);
                            break;
                        case Kind.Circle:
                            using (var brush = new SolidBrush(s.Fill)) g.FillEllipse(brush, s.X1 - s.X2, s.Y1 - s.X2, 2 * s.X2, 2 * s.X2);
                            break;
                        case Kind.Text:
                            using (var brush = new SolidBrush(s.Fill))
                            using (var format = new StringFormat { Alignment = s.Anchor == 0 ? StringAlignment.Near : s.Anchor == 1 ? StringAlignment.Center : StringAlignment.Far })
                                g.DrawString(s.Text, font, brush, s.X1, s.Y1 - FontSize, format);
                            break;
                    }
                }
            }
        }

        private void AddLine(float x1, float y1, float x2, float y2, Color color, float w, bool dashed)
        {
            shapes.Add(new Shape { Kind = Kind.Line, X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = color, Width = w, Dashed = dashed });
        }

        private void AddRect(float x, float y, float w, float h, Color fill, Color stroke)
        {
            if (Visible(fill) || Visible(stroke)) shapes.Add(new Shape { Kind = Kind.Rect, X1 = x, Y1 = y, X2 = w, Y2 = h, Fill = fill, Stroke = stroke });
        }

        private void AddText(float x, float y, string text, Color color, int anchor)
        {
            if (!string.IsNullOrEmpty(text)) shapes.Add(new Shape { Kind = Kind.Text, X1 = x, Y1 = y, Text = text, Fill = color, Anchor = anchor });
        }

        private static Color SeriesColor(Series s, int index)
        {
            return s.Color.IsEmpty ? Palette[index % Palette.Length] : s.Color;
        }

        // The grid interval when given, else a round step giving about five intervals.
        private static double Step(double interval, double range)
        {
            if (!double.IsNaN(interval) && interval > 0 && range / interval <= 200) return interval;
            if (!(range > 0)) return 1;
            double raw = range / 5, magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double n = raw / magnitude;
            return (n <= 1 ? 1 : n <= 2 ? 2 : n <= 5 ? 5 : 10) * magnitude;
        }

        private static string Number(double v)
        {
            return Math.Round(v, 6).ToString("0.######", CultureInfo.InvariantCulture);
        }

        private static float TextWidth(string text)
        {
            return text.Length * FontSize * 0.6f;
        }

        private static bool Visible(Color c)
        {
            return !c.IsEmpty && c.A > 0;
        }

        private static Pen MakePen(Shape s)
        {
            return new Pen(s.Stroke, s.Width) { DashStyle = s.Dashed ? DashStyle.Dash : DashStyle.Solid };
        }

        private static string Paint(string attribute, Color c)
        {
            if (!Visible(c)) return " " + attribute + "=\"none\"";
            string result = " " + attribute + "=\"rgb(" + c.R + "," + c.G + "," + c.B + ")\"";
            return c.A < 255 ? result + " " + attribute + "-opacity=\"" + (c.A / 255.0).ToString("0.##", CultureInfo.InvariantCulture) + "\"" : result;
        }

        private static string Stroke(Shape s)
        {
            return " stroke-width=\"" + s.Width.ToString("0.#", CultureInfo.InvariantCulture) + "\"" + (s.Dashed ? " stroke-dasharray=\"5,3\"" : "");
        }
    }
}
