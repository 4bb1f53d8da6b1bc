// Stand-in for the ASP.NET Chart control of .NET Framework (System.Web.UI.DataVisualization.Charting.Chart),
// keeping only what this project's four curve-graph files call. It renders the chart as an inline SVG line
// chart and SaveImage writes the same drawing to a file (JPEG through System.Drawing / libgdiplus).
// Markup: <asp:Chart ID="..." runat="server" Width="..." Height="..."> with inner <ChartAreas><asp:ChartArea
// Name="..." /></ChartAreas> and <Legends><asp:Legend Name="..." /></Legends> (the code indexes [0] of both).
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace System.Web.UI.DataVisualization.Charting
{
    [ParseChildren(true), PersistChildren(false)]
    public class Chart : WebControl
    {
        private readonly SeriesCollection series = new SeriesCollection();
        private readonly ChartAreaCollection chartAreas = new ChartAreaCollection();
        private readonly LegendCollection legends = new LegendCollection();

        public Chart() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SeriesCollection Series { get { return series; } }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartAreaCollection ChartAreas { get { return chartAreas; } }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LegendCollection Legends { get { return legends; } }

        /// <summary>Writes the chart as an image file (only JPEG is used by the project).</summary>
        public void SaveImage(string imageFileName, ChartImageFormat format)
        {
            ChartDrawing drawing = ChartDrawing.Layout(this, PixelWidth, PixelHeight);
            using (var bitmap = new Bitmap(PixelWidth, PixelHeight))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    drawing.Paint(g);
                }
                using (FileStream file = File.Create(imageFileName))
                    bitmap.Save(file, ImageFormat.Jpeg);
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(ChartDrawing.Layout(this, PixelWidth, PixelHeight).ToSvg());
        }

        // Width/Height in pixels; 300 x 300 when not given, as the real control.
        internal int PixelWidth { get { return Width.Type == UnitType.Pixel && Width.Value > 0 ? (int)Width.Value : 300; } }
        internal int PixelHeight { get { return Height.Type == UnitType.Pixel && Height.Value > 0 ? (int)Height.Value : 300; } }
    }

    public class SeriesCollection : Collection<Series> { }

    public class ChartAreaCollection : Collection<ChartArea> { }

    public class LegendCollection : Collection<Legend> { }

    public class StripLinesCollection : Collection<StripLine> { }

    public enum ChartImageFormat
    {
        Jpeg = 0,
    }
}
