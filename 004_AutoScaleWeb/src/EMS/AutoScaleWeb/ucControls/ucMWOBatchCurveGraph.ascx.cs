/*
 * Draws the recorded curves of one work-order batch as a line chart and lets the user move a
 * cursor along the time axis to read the values of each curve. Every postback handler first calls
 * ChartGetDataAdLoad, because the tables and chart series live in instance fields that are rebuilt
 * on each request. That call reads the work order and batch from hidden fields and fetches five
 * curves from the web service. It then removes repeated x values, works out the axis limits and
 * builds the chart. The cursor position is the one value kept between requests, in
 * ViewState["CurrentCursorX"], and each handler reapplies it through
 * chartCurveGraph_CursorPositionChanging after the reload.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.DataVisualization.Charting;
using System.Drawing;
using AutoScaleWeb.Common;
using System.IO;

namespace AutoScaleWeb.ucControls
{
    public partial class ucMWOBatchCurveGraph : page_template.ucControlBasePage
    {
        /// <summary>
        /// Copied from the hidden field on each load; it is the key for every web service call, and
        /// the legend title shows it after the sWorkOrderNo caption.
        /// </summary>
        private string WorkOrderNo = string.Empty;
        public string sWorkOrderNo = "W/O No:";
        /// <summary>
        /// Parsed from hidBatch; GetChartDataSource refuses to load when it is below 1.
        /// </summary>
        private int Batch = 0;
        public string sBatchNo = "Batch:";
        private string FormulaNo = string.Empty;
        public string sFormulaNo = "Formula No:";
        private string FormulaName = string.Empty;
        public string sFormulaName = "Formula Name:";
        public string sConstantTemperatureMixing = "Constant temperature mixing:";
        public string sBeginTime = "Begin time:";
        public string sEndTime = "Finish time:";
        public string sLowestTemperature = "Lowest temperature:";
        public string sHighestTemperature = "Highest temperature:";
        /// <summary>
        /// Largest YValues across all five tables (0 when every table is empty), used only to size
        /// the Y major grid interval.
        /// </summary>
        private decimal MaxYValue = 1;
        /// <summary>
        /// Caption of the series whose table became dtMaxData; it is set but not read elsewhere in
        /// this class.
        /// </summary>
        private string MaxDataSeriesName = "";
        public string sPressure = "Pressure";
        public string sSpeed = "Speed";
        public string sTemperature = "Temperature";
        public string sPower = "Power";
        public string sCurrent = "Current";

        /// <summary>
        /// Legend title text before the constant-temperature lines are appended by
        /// SetTemperatureLable.
        /// </summary>
        private string sMainInfo = "";
        /// <summary>
        /// Maps an x value to the process name that ends there; filled from the pressure rows in
        /// BatchCurveGraphLoad and drawn as red strip lines.
        /// </summary>
        private Dictionary<int, string> DicStripLine = new Dictionary<int, string>();

        /// <summary>
        /// The five curve tables are filled from JSON; the code reads the columns XValues, YValues,
        /// ValueIndex, ProcessName, ProcessType and XTimes from them.
        /// </summary>
        private DataTable dtPressure;
        private DataTable dtSpeed;
        private DataTable dtTemperature;
        private DataTable dtPower;
        private DataTable dtCurrent;
        //with max xvalues
        private DataTable dtMaxData;

        /// <summary>
        /// Set only when SetTemperatureLable finds constant-temperature rows; it turns on the
        /// yellow begin and end strips and the low and high temperature markers.
        /// </summary>
        private bool bConstantTemperature = false;
        /// <summary>
        /// Begin and end x of the constant-temperature stretch; the begin may be moved later so the
        /// stretch is no longer than the configured setting time.
        /// </summary>
        private decimal ConstantBeginTime = 0m;
        private decimal ConstantEndTime = 0m;
        private decimal ConstantLowestTemperature = 0m;
        private decimal ConstantHighestTemperature = 0m;
        /// <summary>
        /// The x positions at which the lowest and highest constant-temperature readings occur; the
        /// cursor code uses them to mark those two points.
        /// </summary>
        private decimal ConstantLowestTemperatureTime = 0m;
        private decimal ConstantHighestTemperatureTime = 0m;

        //MarkerStyle
        private int MarkerSize = 5;
        /// <summary>
        /// Marker shape placed on the point under the cursor in each visible series.
        /// </summary>
        private System.Web.UI.DataVisualization.Charting.MarkerStyle MarkerStyle = System.Web.UI.DataVisualization.Charting.MarkerStyle.Circle;
        /// <summary>
        /// These are created only for checked boxes in InitChartCurveGraph, so a series whose box
        /// is unchecked stays null for that request; the cursor code checks for null before using
        /// them.
        /// </summary>
        private System.Web.UI.DataVisualization.Charting.Series PressureSeries;
        private System.Web.UI.DataVisualization.Charting.Series SpeedSeries;
        private System.Web.UI.DataVisualization.Charting.Series TemperatureSeries;
        private System.Web.UI.DataVisualization.Charting.Series PowerSeries;
        private System.Web.UI.DataVisualization.Charting.Series CurrentSeries;

        /// <summary>
        /// Row count of the longest curve table after de-duplication; it bounds btnAdd and scales
        /// the width of the strip lines.
        /// </summary>
        private int iCount = 0;
        /// <summary>
        /// Largest XValues across the tables; the cursor is clamped to it and lblTotal shows it.
        /// </summary>
        private int MaxXValue = 0;
        /// <summary>
        /// Raised before the curve data is fetched; nothing is called when no handler is attached.
        /// </summary>
        public event ParamEventArgs ParamLange;
        /// <summary>
        /// Raised after an export, once FilePath and _CurrentCursorX hold the saved image path and
        /// the cursor x.
        /// </summary>
        public event ParamEventArgs SelectBatchCurve;
        /// <summary>
        /// Full path of the last exported JPEG, set by btnExport_Click just before SelectBatchCurve
        /// is raised.
        /// </summary>
        public string FilePath = "";

        /// <summary>
        /// The four values below are stored in hidden fields so that they survive postbacks; the
        /// getters trim the stored text.
        /// </summary>
        public string _WorkOrderNo
        {
            get
            {
                return this.hidWorkOrderNo.Value.Trim();
            }
            set
            {
                this.hidWorkOrderNo.Value = value;
            }
        }
        public string _FName
        {
            get
            {
                return this.hidFName.Value.Trim();
            }
            set
            {
                this.hidFName.Value = value;
            }
        }
        public string _Batch
        {
            get
            {
                return this.hidBatch.Value.Trim();
            }
            set
            {
                this.hidBatch.Value = value;
            }
        }
        public string _FCode
        {
            get
            {
                return this.hidFCode.Value.Trim();
            }
            set
            {
                this.hidFCode.Value = value;
            }
        }
        /// <summary>
        /// Cursor x copied here on export so that SelectBatchCurve subscribers can read it; no
        /// other code here changes it.
        /// </summary>
        public int _CurrentCursorX = 0;
        /// <summary>
        /// Sets the cursor to x = 0 on the first request only, so that postbacks keep the position
        /// held in ViewState.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    this.ViewState["CurrentCursorX"] = 0;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user as a popup message instead of being thrown to the
                // page.
                pb.ShowPOPMsg(ex.Message);
            }
        }

        /// <summary>
        /// Moves the cursor one sample to the left. It looks up the row of dtMaxData at the current
        /// x, then moves to the row whose ValueIndex is one lower.
        /// </summary>
        protected void btnSubtract_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ChartGetDataAdLoad())
                {
                    return;
                }

                // The stored cursor is always an x that exists in dtMaxData, because
                // chartCurveGraph_CursorPositionChanging snaps to a real sample before it saves
                // the value.
                int iXValues = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());
                int maxXValues = 0;

                string sFilter = "XValues=" + iXValues.ToString();
                DataRow[] dr = dtMaxData.Select(sFilter);

                if (dr != null && dr.Length > 0)
                {
                    int pValueIndex = int.Parse(dr[0]["ValueIndex"].ToString());

                    // ValueIndex 0 is the first sample, so the cursor is already at the left edge
                    // and nothing changes.
                    if (pValueIndex <= 0)
                    {
                        return;
                    }

                    sFilter = "ValueIndex=" + (pValueIndex - 1).ToString();
                    DataRow[] drX = dtMaxData.Select(sFilter);
                    if (drX != null && drX.Length > 0)
                    {
                        maxXValues = int.Parse(drX[0]["XValues"].ToString());

                        // Passes the x of the previous sample, not its index, because the cursor
                        // method works in x units and maps the value back to an index itself.
                        chartCurveGraph_CursorPositionChanging(maxXValues);
                    }
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message);
            }
        }

        /// <summary>
        /// Moves the cursor one sample to the right, the mirror of btnSubtract_Click.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ChartGetDataAdLoad())
                {
                    return;
                }

                int iXValues = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());
                int maxXValues = 0;

                string sFilter = "XValues=" + iXValues.ToString();
                DataRow[] dr = dtMaxData.Select(sFilter);

                if (dr != null && dr.Length > 0)
                {
                    int pValueIndex = int.Parse(dr[0]["ValueIndex"].ToString());

                    // Stops at index iCount - 1. iCount is the longest table's row count, so when
                    // dtMaxData is shorter the next lookup finds no row and the cursor stays where
                    // it is.
                    if (pValueIndex >= (iCount - 1))
                    {
                        return;
                    }

                    sFilter = "ValueIndex=" + (pValueIndex + 1).ToString();
                    DataRow[] drX = dtMaxData.Select(sFilter);
                    if (drX != null && drX.Length > 0)
                    {
                        maxXValues = int.Parse(drX[0]["XValues"].ToString());

                        chartCurveGraph_CursorPositionChanging(maxXValues);
                    }
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message);
            }
        }

        /// <summary>
        /// Reloads the data and rebuilds the chart for the current request. It returns false, and
        /// the callers skip their cursor work, when the work order or batch is empty or when
        /// GetChartDataSource finds nothing to draw.
        /// </summary>
        public bool ChartGetDataAdLoad()
        {
            try
            {
                WorkOrderNo = this._WorkOrderNo;
                string sBatch = this._Batch;

                if (!string.IsNullOrWhiteSpace(sBatch))
                {
                    // Convert.ToInt32 throws on text that is not a number; the exception reaches
                    // the calling handler, which shows its message.
                    Batch = Convert.ToInt32(sBatch);
                }

                // Reads the hidden fields directly, so unlike the _FCode and _FName getters these
                // values are not trimmed.
                FormulaNo = hidFCode.Value;
                FormulaName = hidFName.Value;

                if (string.IsNullOrWhiteSpace(WorkOrderNo) ||
                    string.IsNullOrWhiteSpace(sBatch))
                {
                    return false;
                }

                // Runs the ParamLange event before the fetch. The work order and batch have
                // already been read at this point, so they are not read again after the event.
                Initialize_Param();
                if (GetChartDataSource())
                {
                    BatchCurveGraphLoad();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// Invokes ParamLange when a subscriber is attached; exceptions from the handler pass
        /// straight to the caller.
        /// </summary>
        private void Initialize_Param()
        {
            try
            {
                if (ParamLange != null)
                {
                    ParamLange();
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// get ChartGraph DataSource
        /// </summary>
        public bool GetChartDataSource()
        {
            // Fetches the five curves and computes iCount, MaxXValue, dtMaxData and MaxYValue. It
            // returns false when the key values are missing or when every curve is empty.
            try
            {
                if (string.IsNullOrEmpty(WorkOrderNo)
                    || Batch < 1)
                {
                    return false;
                }

                string jsonData = string.Empty;
                //Pressure
                jsonData = pb.webManageService.mwsGetCurveValues("Pressure",
                             Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                // Json.NET builds the DataTable and its column types from the JSON. The
                // Field<Int64> and Field<double> reads below need XValues to be typed long and
                // YValues double.
                dtPressure = JsonConvert.DeserializeObject<DataTable>(jsonData);

                //Speed
                jsonData = pb.webManageService.mwsGetCurveValues("Speed",
                             Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                dtSpeed = JsonConvert.DeserializeObject<DataTable>(jsonData);

                //Temperature
                jsonData = pb.webManageService.mwsGetCurveValues("Temperature",
                             Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                dtTemperature = JsonConvert.DeserializeObject<DataTable>(jsonData);

                //Power
                jsonData = pb.webManageService.mwsGetCurveValues("Power",
                             Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                dtPower = JsonConvert.DeserializeObject<DataTable>(jsonData);

                //Current
                jsonData = pb.webManageService.mwsGetCurveValues("Current",
                             Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                dtCurrent = JsonConvert.DeserializeObject<DataTable>(jsonData);

                // Duplicates are removed and ValueIndex renumbered before any count or maximum is
                // taken, so every value below refers to the cleaned tables.
                DeletebyXRepeat();

                // iCount ends up as the largest row count of the five tables. For example, with
                // 600 pressure rows, 610 speed rows and 590 of each of the others, iCount is 610.
                iCount = dtPressure.Rows.Count;

                if (iCount < dtSpeed.Rows.Count)
                {
                    iCount = dtSpeed.Rows.Count;
                }

                if (iCount < dtTemperature.Rows.Count)
                {
                    iCount = dtTemperature.Rows.Count;
                }

                if (iCount < dtPower.Rows.Count)
                {
                    iCount = dtPower.Rows.Count;
                }

                if (iCount < dtCurrent.Rows.Count)
                {
                    iCount = dtCurrent.Rows.Count;
                }

                // Every table is empty, so there is nothing to plot and the caller skips drawing.
                if (iCount < 1)
                {
                    string Msg = SysMsg.A0055;
                    return false;
                }
                //MaxXValue
                MaxXValue = Convert.ToInt32(dtPressure.AsEnumerable().Select(r => r.Field<Int64>("XValues")).DefaultIfEmpty(0).Max());
                // Holds a reference to the same table, so the renumbered ValueIndex values of that
                // curve are the ones the cursor lookups use.
                dtMaxData = dtPressure;
                MaxDataSeriesName = sPressure;

                int tempMaxXValue = Convert.ToInt32(dtSpeed.AsEnumerable().Select(r => r.Field<Int64>("XValues")).DefaultIfEmpty(0).Max());
                if (MaxXValue < tempMaxXValue)
                {
                    MaxXValue = tempMaxXValue;
                    dtMaxData = dtSpeed;
                    MaxDataSeriesName = sSpeed;
                }

                tempMaxXValue = Convert.ToInt32(dtTemperature.AsEnumerable().Select(r => r.Field<Int64>("XValues")).DefaultIfEmpty(0).Max());
                if (MaxXValue < tempMaxXValue)
                {
                    MaxXValue = tempMaxXValue;
                    dtMaxData = dtTemperature;
                    MaxDataSeriesName = sTemperature;
                }

                tempMaxXValue = Convert.ToInt32(dtPower.AsEnumerable().Select(r => r.Field<Int64>("XValues")).DefaultIfEmpty(0).Max());
                if (MaxXValue < tempMaxXValue)
                {
                    MaxXValue = tempMaxXValue;
                    dtMaxData = dtPower;
                    MaxDataSeriesName = sPower;
                }

                tempMaxXValue = Convert.ToInt32(dtCurrent.AsEnumerable().Select(r => r.Field<Int64>("XValues")).DefaultIfEmpty(0).Max());
                if (MaxXValue < tempMaxXValue)
                {
                    MaxXValue = tempMaxXValue;
                    dtMaxData = dtCurrent;
                    MaxDataSeriesName = sCurrent;
                }

                // DefaultIfEmpty(0d) makes an empty table count as 0 rather than throw from Max.
                MaxYValue = Convert.ToDecimal(dtPressure.AsEnumerable().Select(r => r.Field<double>("YValues")).DefaultIfEmpty(0d).Max());

                decimal tempMaxYValue = Convert.ToDecimal(dtSpeed.AsEnumerable().Select(r => r.Field<double>("YValues")).DefaultIfEmpty(0d).Max());
                if (MaxYValue < tempMaxYValue)
                {
                    MaxYValue = tempMaxYValue;
                }

                tempMaxYValue = Convert.ToDecimal(dtTemperature.AsEnumerable().Select(r => r.Field<double>("YValues")).DefaultIfEmpty(0d).Max());
                if (MaxYValue < tempMaxYValue)
                {
                    MaxYValue = tempMaxYValue;
                }

                tempMaxYValue = Convert.ToDecimal(dtPower.AsEnumerable().Select(r => r.Field<double>("YValues")).DefaultIfEmpty(0d).Max());
                if (MaxYValue < tempMaxYValue)
                {
                    MaxYValue = tempMaxYValue;
                }

                tempMaxYValue = Convert.ToDecimal(dtCurrent.AsEnumerable().Select(r => r.Field<double>("YValues")).DefaultIfEmpty(0d).Max());
                if (MaxYValue < tempMaxYValue)
                {
                    MaxYValue = tempMaxYValue;
                }

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// For each curve, drops a row when its XValues equals the XValues of the row just before
        /// it, then renumbers ValueIndex from 0. For example, x values 0,1,1,2 become 0,1,2 with
        /// ValueIndex 0,1,2.
        /// </summary>
        private void DeletebyXRepeat()
        {
            try
            {
                //Pressure
                for (int i = dtPressure.Rows.Count - 1; i > 0; i--)
                {
                    // Walking backwards keeps the lower indices valid after RemoveAt. Only
                    // neighbouring rows are compared, so equal x values that are not next to each
                    // other are both kept.
                    if (dtPressure.Rows[i]["XValues"].ToString() == dtPressure.Rows[i - 1]["XValues"].ToString())
                    {
                        dtPressure.Rows.RemoveAt(i);
                    }
                }

                //The valueindex number is not continuous，correct it
                for (int i = 0; i < dtPressure.Rows.Count; i++)
                {
                    // After renumbering, ValueIndex equals the row position. The cursor code
                    // depends on this because it uses ValueIndex directly as the index into
                    // Series.Points.
                    dtPressure.Rows[i]["ValueIndex"] = i;
                }

                //Speed
                for (int i = dtSpeed.Rows.Count - 1; i > 0; i--)
                {
                    if (dtSpeed.Rows[i]["XValues"].ToString() == dtSpeed.Rows[i - 1]["XValues"].ToString())
                    {
                        dtSpeed.Rows.RemoveAt(i);
                    }
                }

                for (int i = 0; i < dtSpeed.Rows.Count; i++)
                {
                    dtSpeed.Rows[i]["ValueIndex"] = i;
                }

                //Temperature
                for (int i = dtTemperature.Rows.Count - 1; i > 0; i--)
                {
                    if (dtTemperature.Rows[i]["XValues"].ToString() == dtTemperature.Rows[i - 1]["XValues"].ToString())
                    {
                        dtTemperature.Rows.RemoveAt(i);
                    }
                }

                for (int i = 0; i < dtTemperature.Rows.Count; i++)
                {
                    dtTemperature.Rows[i]["ValueIndex"] = i;
                }

                //Power
                for (int i = dtPower.Rows.Count - 1; i > 0; i--)
                {
                    if (dtPower.Rows[i]["XValues"].ToString() == dtPower.Rows[i - 1]["XValues"].ToString())
                    {
                        dtPower.Rows.RemoveAt(i);
                    }
                }

                for (int i = 0; i < dtPower.Rows.Count; i++)
                {
                    dtPower.Rows[i]["ValueIndex"] = i;
                }

                //Current
                for (int i = dtCurrent.Rows.Count - 1; i > 0; i--)
                {
                    if (dtCurrent.Rows[i]["XValues"].ToString() == dtCurrent.Rows[i - 1]["XValues"].ToString())
                    {
                        dtCurrent.Rows.RemoveAt(i);
                    }
                }

                for (int i = 0; i < dtCurrent.Rows.Count; i++)
                {
                    dtCurrent.Rows[i]["ValueIndex"] = i;
                }

            }
            catch { throw; }
        }

        /// <summary>
        /// load ChartGraph DataSource
        /// </summary>
        private void BatchCurveGraphLoad()
        {
            // Builds the series and legend title first, because the data binding below fills those
            // series objects and the strip lines need bConstantTemperature, which
            // SetTemperatureLable sets.
            try
            {
                InitChartCurveGraph();

                // Shown next to the cursor text box as the end of the x range.
                this.lblTotal.Text = "/" + MaxXValue.ToString();

                // Records where the process name changes. Row i is added when the next row has
                // another name, and the second-to-last row is always added. For names A,A,B,B at x
                // 0..3, the result is {1:"A", 2:"B"}.
                for (int i = 0; i < dtPressure.Rows.Count - 1; i++)
                {
                    if (dtPressure.Rows[i]["ProcessName"].ToString() != dtPressure.Rows[i + 1]["ProcessName"].ToString()
                        || i == dtPressure.Rows.Count - 2)
                    {
                        // Dictionary.Add throws on a key that is already present, which can happen
                        // only if the same x appears twice in this pass.
                        DicStripLine.Add(int.Parse(dtPressure.Rows[i]["XValues"].ToString()), dtPressure.Rows[i]["ProcessName"].ToString());
                    }
                }

                // Rounds MaxYValue up to the next hundred and uses 5 per hundred. For example, 230
                // gives Ceiling(2.3) = 3, so the interval is 15.
                int MajorGridYInterval = 5 * int.Parse(Math.Ceiling(MaxYValue / 100).ToString());

                //bind Chart Axis

                chartCurveGraph.ChartAreas[0].AxisX.Minimum = 0;
                chartCurveGraph.ChartAreas[0].AxisY.Minimum = 0;

                chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.Enabled = true;
                // MaxXValue / 100 is integer division. For example, 350 gives 3, so the grid line
                // is every 20 * 4 = 80 seconds.
                chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.Interval = 20 * (1 + MaxXValue / 100);
                chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dash;

                chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.Enabled = true;
                chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.Interval = MajorGridYInterval;
                chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dash;

                if (chkPressure.Checked)
                {
                    // Binds in row order, so point k of the series is the row with ValueIndex k.
                    // Only checked series exist at this point, so unchecked ones are not bound.
                    PressureSeries.Points.DataBind(dtPressure.AsEnumerable(), "XValues", "YValues", "");
                }

                if (chkSpeed.Checked)
                {
                    SpeedSeries.Points.DataBind(dtSpeed.AsEnumerable(), "XValues", "YValues", "");
                }

                if (chkTemperature.Checked)
                {
                    TemperatureSeries.Points.DataBind(dtTemperature.AsEnumerable(), "XValues", "YValues", "");

                }

                if (chkPower.Checked)
                {
                    PowerSeries.Points.DataBind(dtPower.AsEnumerable(), "XValues", "YValues", "");
                }
                if (chkCurrent.Checked)
                {
                    CurrentSeries.Points.DataBind(dtCurrent.AsEnumerable(), "XValues", "YValues", "");
                }
                //StripLines

                chartCurveGraph.ChartAreas[0].AxisX.StripLines.Clear();

                for (int i = 0; i < DicStripLine.Count; i++)
                {
                    StripLine stripLine = new StripLine();
                    stripLine.BackColor = Color.Red;
                    // The width grows with the sample count so that the markers stay visible. For
                    // example, iCount 500 gives a width of 1.0.
                    stripLine.StripWidth = 0.002 * iCount;
                    stripLine.Text = DicStripLine.ElementAt(i).Value;
                    // The offset is moved back by half the width so that the strip is centred on
                    // the x value. With no Interval set, each strip line is drawn once at its
                    // offset.
                    stripLine.IntervalOffset = DicStripLine.ElementAt(i).Key - stripLine.StripWidth / 2;
                    stripLine.ForeColor = Color.Green;
                    stripLine.TextOrientation = TextOrientation.Horizontal;
                    stripLine.TextAlignment = StringAlignment.Far;
                    chartCurveGraph.ChartAreas[0].AxisX.StripLines.Add(stripLine);
                }

                // Two narrow yellow strips mark the begin and end of the constant-temperature
                // stretch that SetTemperatureLable found.
                if (bConstantTemperature)
                {
                    StringAlignment stringAlignment = StringAlignment.Center;
                    Color color = Color.Yellow;

                    StripLine stripLine1 = new StripLine();
                    stripLine1.BackColor = color;
                    stripLine1.StripWidth = 1;
                    stripLine1.IntervalOffset = double.Parse(ConstantBeginTime.ToString()) - stripLine1.StripWidth / 2;
                    stripLine1.ForeColor = Color.Green;
                    stripLine1.TextOrientation = TextOrientation.Horizontal;
                    stripLine1.TextAlignment = stringAlignment;
                    chartCurveGraph.ChartAreas[0].AxisX.StripLines.Add(stripLine1);

                    StripLine stripLine2 = new StripLine();
                    stripLine2.BackColor = color;
                    stripLine2.StripWidth = 1;
                    stripLine2.IntervalOffset = double.Parse(ConstantEndTime.ToString()) - stripLine2.StripWidth / 2;
                    stripLine2.ForeColor = Color.Green;
                    stripLine2.TextOrientation = TextOrientation.Horizontal;
                    stripLine2.TextAlignment = stringAlignment;
                    chartCurveGraph.ChartAreas[0].AxisX.StripLines.Add(stripLine2);
                }
            }
            catch
            {
                throw;
            }
        }

        private void InitChartCurveGraph()
        {
            try
            {
                // The begin time is the XTimes text of the first row of dtMaxData, or blank when
                // that table is missing or empty.
                sMainInfo = sBeginTime + (dtMaxData != null && dtMaxData.Rows.Count > 0 ? dtMaxData.Rows[0]["XTimes"].ToString() : "") + Environment.NewLine
                      + sWorkOrderNo + WorkOrderNo + Environment.NewLine
                      + sBatchNo + Batch + Environment.NewLine
                      + sFormulaNo + FormulaNo + Environment.NewLine
                      + sFormulaName + FormulaName + Environment.NewLine;

                // Also sets the constant-temperature fields and bConstantTemperature as a side
                // effect, so it must run before those fields are read.
                string Titile = SetTemperatureLable(sMainInfo);

                this.chartCurveGraph.Legends[0].Title = Titile;
                this.chartCurveGraph.Legends[0].TitleAlignment = System.Drawing.StringAlignment.Near;

                // Removes the series of any previous build, so only the boxes checked now get a
                // series.
                chartCurveGraph.Series.Clear();

                int iBorderWidth = 1;

                if (chkPressure.Checked)
                {
                    PressureSeries = new System.Web.UI.DataVisualization.Charting.Series(sPressure);
                    PressureSeries.BorderWidth = iBorderWidth;
                    PressureSeries.Color = System.Drawing.Color.FromArgb(0, 51, 255);
                    PressureSeries.ChartType = SeriesChartType.Line;
                    chartCurveGraph.Series.Add(PressureSeries);
                }

                if (chkSpeed.Checked)
                {
                    SpeedSeries = new System.Web.UI.DataVisualization.Charting.Series(sSpeed);
                    SpeedSeries.BorderWidth = iBorderWidth;
                    SpeedSeries.Color = System.Drawing.Color.FromArgb(51, 255, 51);
                    SpeedSeries.ChartType = SeriesChartType.Line;
                    chartCurveGraph.Series.Add(SpeedSeries);
                }

                if (chkTemperature.Checked)
                {
                    TemperatureSeries = new System.Web.UI.DataVisualization.Charting.Series(sTemperature);
                    TemperatureSeries.BorderWidth = iBorderWidth;
                    TemperatureSeries.Color = System.Drawing.Color.FromArgb(255, 0, 0);
                    TemperatureSeries.ChartType = SeriesChartType.Line;
                    chartCurveGraph.Series.Add(TemperatureSeries);
                }
                if (chkPower.Checked)
                {
                    PowerSeries = new System.Web.UI.DataVisualization.Charting.Series(sPower);
                    PowerSeries.BorderWidth = iBorderWidth;
                    PowerSeries.Color = System.Drawing.Color.FromArgb(102, 255, 255);
                    PowerSeries.ChartType = SeriesChartType.Line;
                    chartCurveGraph.Series.Add(PowerSeries);
                }
                if (chkCurrent.Checked)
                {
                    CurrentSeries = new System.Web.UI.DataVisualization.Charting.Series(sCurrent);
                    CurrentSeries.BorderWidth = iBorderWidth;
                    CurrentSeries.Color = System.Drawing.Color.FromArgb(255, 60, 157);
                    CurrentSeries.ChartType = SeriesChartType.Line;
                    chartCurveGraph.Series.Add(CurrentSeries);
                }
                // X values are shown in seconds, matching the "s" suffix in the legend text.
                chartCurveGraph.ChartAreas[0].AxisX.Title = "(s)";
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adds the constant-temperature section to the legend text and fills the Constant* fields.
        /// It returns the input unchanged when no matching rows are found.
        /// </summary>
        private string SetTemperatureLable(string MainInfo)
        {
            try
            {
                if (dtTemperature == null || dtTemperature.Rows.Count < 0)
                {
                    return MainInfo;
                }

                // This extended text is returned only when the second query below finds rows;
                // otherwise it is discarded and the caption line is not shown.
                string sMInfo = MainInfo
                      + Environment.NewLine + sConstantTemperatureMixing
                      + Environment.NewLine;

                string sFilter = "ProcessType=12";
                string orderStr = "XValues";
                // Temperature rows with ProcessType 12, sorted by x; the first and last rows give
                // the begin and end of the stretch.
                DataRow[] drArray = dtTemperature.Select(sFilter, orderStr);

                if (drArray != null && drArray.Length > 0)
                {
                    ConstantBeginTime = decimal.Parse(drArray[0]["XValues"].ToString());
                    ConstantEndTime = decimal.Parse(drArray[drArray.Length - 1]["XValues"].ToString());

                    string jsonData = string.Empty;

                    // The first cell of the returned table is the setting time in seconds; when it
                    // is missing or cannot be parsed, the begin time is not changed.
                    jsonData = pb.webManageService.mwsGetConstantTemperatureSettingTime(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                    DataTable dtParam = JsonConvert.DeserializeObject<DataTable>(jsonData);

                    decimal ConstantTimeSetting = 0;
                    if (dtParam != null && dtParam.Rows.Count > 0)
                    {
                        if (decimal.TryParse(dtParam.Rows[0][0].ToString(), out ConstantTimeSetting))
                        {
                            // Limits the stretch to the last ConstantTimeSetting seconds. For
                            // example, a begin of 100, an end of 400 and a setting of 120 give 100
                            // < 280, so the begin becomes 280.
                            if (ConstantBeginTime < (ConstantEndTime - ConstantTimeSetting))
                            {
                                ConstantBeginTime = ConstantEndTime - ConstantTimeSetting;
                            }
                        }
                    }

                    sMInfo += string.Format("{0}{1}s", sBeginTime, ConstantBeginTime) + Environment.NewLine
                      + string.Format("{0}{1}s", sEndTime, ConstantEndTime) + Environment.NewLine;

                    // Only rows from the possibly moved begin onward count. Sorting by YValues
                    // puts the lowest reading first and the highest last.
                    sFilter = "ProcessType=12 and XValues>=" + ConstantBeginTime;
                    orderStr = "YValues";
                    drArray = dtTemperature.Select(sFilter, orderStr);

                    if (drArray != null && drArray.Length > 0)
                    {
                        ConstantLowestTemperature = decimal.Parse(drArray[0]["YValues"].ToString());
                        ConstantHighestTemperature = decimal.Parse(drArray[drArray.Length - 1]["YValues"].ToString());

                        ConstantLowestTemperatureTime = decimal.Parse(drArray[0]["XValues"].ToString());
                        ConstantHighestTemperatureTime = decimal.Parse(drArray[drArray.Length - 1]["XValues"].ToString());

                        sMInfo += string.Format("{0}{1}℃ ({2}s)", sLowestTemperature, ConstantLowestTemperature, ConstantLowestTemperatureTime) + Environment.NewLine
                                + string.Format("{0}{1}℃ ({2}s)", sHighestTemperature, ConstantHighestTemperature, ConstantHighestTemperatureTime) + Environment.NewLine;

                        MainInfo = sMInfo;
                        // Turns on the yellow strips and the low and high markers for the rest of
                        // this request.
                        bConstantTemperature = true;
                    }
                }
            }
            catch
            {

                throw;
            }
            return MainInfo;
        }

        /// <summary>
        /// Moves the cursor to the sample nearest newPosition. It clears the old markers, marks and
        /// labels the sample at the same ValueIndex in each visible series, and saves the real x of
        /// the snapped sample.
        /// </summary>
        public void chartCurveGraph_CursorPositionChanging(double newPosition)
        {
            try
            {
                int iValueIndex = 0;

                int iNewPosition = int.Parse(newPosition.ToString());

                // Positions past the end are clamped by calling again with MaxXValue, which then
                // snaps to the last sample of dtMaxData.
                if (iNewPosition > MaxXValue)
                {
                    chartCurveGraph_CursorPositionChanging(MaxXValue);
                    return;
                }

                // Snaps the requested x to the nearest x in dtMaxData and returns that row's
                // ValueIndex.
                int ThisPositionIndex = GetPositionIndex(iNewPosition);

                if (ThisPositionIndex >= 0)
                {
                    if (chkPressure.Checked && PressureSeries != null)
                    {
                        // Every point of each visible series is reset first, so only the current
                        // cursor points and the constant-temperature points keep markers and
                        // labels.
                        PressureSeries.Points.ToList().ForEach(P => P.MarkerStyle = MarkerStyle.None);
                        PressureSeries.Points.ToList().ForEach(P => P.Label = "");
                        PressureSeries.Points.ToList().ForEach(P => P.LabelBackColor = Color.Transparent);
                    }

                    if (chkSpeed.Checked && SpeedSeries != null)
                    {
                        SpeedSeries.Points.ToList().ForEach(P => P.MarkerStyle = MarkerStyle.None);
                        SpeedSeries.Points.ToList().ForEach(P => P.Label = "");
                        SpeedSeries.Points.ToList().ForEach(P => P.LabelBackColor = Color.Transparent);
                    }

                    if (chkTemperature.Checked && TemperatureSeries != null)
                    {
                        TemperatureSeries.Points.ToList().ForEach(P => P.MarkerStyle = MarkerStyle.None);
                        TemperatureSeries.Points.ToList().ForEach(P => P.Label = "");
                        TemperatureSeries.Points.ToList().ForEach(P => P.LabelBackColor = Color.Transparent);
                    }

                    if (chkPower.Checked && PowerSeries != null)
                    {
                        PowerSeries.Points.ToList().ForEach(P => P.MarkerStyle = MarkerStyle.None);
                        PowerSeries.Points.ToList().ForEach(P => P.Label = "");
                        PowerSeries.Points.ToList().ForEach(P => P.LabelBackColor = Color.Transparent);
                    }

                    if (chkCurrent.Checked && CurrentSeries != null)
                    {
                        CurrentSeries.Points.ToList().ForEach(P => P.MarkerStyle = MarkerStyle.None);
                        CurrentSeries.Points.ToList().ForEach(P => P.Label = "");
                        CurrentSeries.Points.ToList().ForEach(P => P.LabelBackColor = Color.Transparent);
                    }
                    DataRow[] drArray = null;
                    string sFilter = "ValueIndex=" + ThisPositionIndex.ToString();

                    // Replaces the requested x with the x of the snapped sample, so that ViewState
                    // and the text box always hold a value that exists in dtMaxData.
                    drArray = dtMaxData.Select(sFilter);
                    iNewPosition = int.Parse(drArray[0]["XValues"].ToString());
                    //Pressure
                    drArray = dtPressure.Select(sFilter);
                    if (chkPressure.Checked && PressureSeries != null
                        && dtPressure != null && drArray != null && drArray.Length > 0)
                    {
                        PressureSeries.LegendText = sPressure + ":" + drArray[0]["YValues"].ToString();

                        iValueIndex = int.Parse(drArray[0]["ValueIndex"].ToString());
                        // This indexing depends on ValueIndex matching the point order set up by
                        // DeletebyXRepeat and DataBind.
                        PressureSeries.Points[iValueIndex].MarkerSize = MarkerSize;
                        PressureSeries.Points[iValueIndex].MarkerStyle = MarkerStyle;

                        PressureSeries.Points[iValueIndex].Label = drArray[0]["YValues"].ToString();
                        PressureSeries.Points[iValueIndex].LabelBackColor = Color.AliceBlue;
                    }

                    //Speed
                    drArray = dtSpeed.Select(sFilter);
                    if (chkSpeed.Checked && SpeedSeries != null
                        && dtSpeed != null && drArray != null && drArray.Length > 0)
                    {
                        SpeedSeries.LegendText = sSpeed + ":" + drArray[0]["YValues"].ToString();

                        iValueIndex = int.Parse(drArray[0]["ValueIndex"].ToString());
                        SpeedSeries.Points[iValueIndex].MarkerSize = MarkerSize;
                        SpeedSeries.Points[iValueIndex].MarkerStyle = MarkerStyle;

                        SpeedSeries.Points[iValueIndex].Label = drArray[0]["YValues"].ToString();
                        SpeedSeries.Points[iValueIndex].LabelBackColor = Color.AliceBlue;
                    }

                    //Temperature
                    drArray = dtTemperature.Select(sFilter);
                    if (chkTemperature.Checked && TemperatureSeries != null
                        && dtTemperature != null && drArray != null && drArray.Length > 0)
                    {
                        TemperatureSeries.LegendText = sTemperature + ":" + drArray[0]["YValues"].ToString();
                        iValueIndex = int.Parse(drArray[0]["ValueIndex"].ToString());
                        TemperatureSeries.Points[iValueIndex].MarkerSize = MarkerSize;
                        TemperatureSeries.Points[iValueIndex].MarkerStyle = MarkerStyle;

                        TemperatureSeries.Points[iValueIndex].Label = drArray[0]["YValues"].ToString();
                        TemperatureSeries.Points[iValueIndex].LabelBackColor = Color.AliceBlue;
                    }

                    //LP & HP
                    if (bConstantTemperature)
                    {
                        DataRow[] drConstantTemperature = null;
                        string drsFilter = "";
                        int ConstantTemperature_iNewPosition = 0;
                        ConstantTemperature_iNewPosition = GetPositionIndex((int.Parse(ConstantLowestTemperatureTime.ToString())));

                        drsFilter = "ValueIndex=" + ConstantTemperature_iNewPosition.ToString();
                        drConstantTemperature = dtTemperature.Select(drsFilter);
                        if (TemperatureSeries != null && drConstantTemperature != null && drConstantTemperature.Length > 0)
                        {
                            iValueIndex = int.Parse(drConstantTemperature[0]["ValueIndex"].ToString());

                            TemperatureSeries.Points[iValueIndex].MarkerSize = MarkerSize;
                            TemperatureSeries.Points[iValueIndex].MarkerStyle = MarkerStyle;
                            TemperatureSeries.Points[iValueIndex].LabelBackColor = Color.AliceBlue;
                            TemperatureSeries.Points[iValueIndex].LabelForeColor = Color.DarkBlue;
                            TemperatureSeries.Points[iValueIndex].Label = drConstantTemperature[0]["XValues"].ToString() + "," + drConstantTemperature[0]["YValues"].ToString();
                        }

                        ConstantTemperature_iNewPosition = GetPositionIndex((int.Parse(ConstantHighestTemperatureTime.ToString())));

                        drsFilter = "ValueIndex=" + ConstantTemperature_iNewPosition.ToString();
                        drConstantTemperature = dtTemperature.Select(drsFilter);
                        if (TemperatureSeries != null && drConstantTemperature != null && drConstantTemperature.Length > 0)
                        {
                            iValueIndex = int.Parse(drConstantTemperature[0]["ValueIndex"].ToString());

                            TemperatureSeries.Points[iValueIndex].MarkerSize = MarkerSize;
                            TemperatureSeries.Points[iValueIndex].MarkerStyle = MarkerStyle;
                            TemperatureSeries.Points[iValueIndex].LabelBackColor = Color.AliceBlue;
                            TemperatureSeries.Points[iValueIndex].LabelForeColor = Color.DarkBlue;
                            TemperatureSeries.Points[iValueIndex].Label = drConstantTemperature[0]["XValues"].ToString() + "," + drConstantTemperature[0]["YValues"].ToString();
                        }
                    }

                    //Power
                    drArray = dtPower.Select(sFilter);
                    if (chkPower.Checked && PowerSeries != null
                        && dtPower != null && drArray != null && drArray.Length > 0)
                    {
                        PowerSeries.LegendText = sPower + ":" + drArray[0]["YValues"].ToString();

                        iValueIndex = int.Parse(drArray[0]["ValueIndex"].ToString());
                        PowerSeries.Points[iValueIndex].MarkerSize = MarkerSize;
                        PowerSeries.Points[iValueIndex].MarkerStyle = MarkerStyle;

                        PowerSeries.Points[iValueIndex].Label = drArray[0]["YValues"].ToString();
                        PowerSeries.Points[iValueIndex].LabelBackColor = Color.AliceBlue;
                    }

                    //Current
                    drArray = dtCurrent.Select(sFilter);
                    if (chkCurrent.Checked && CurrentSeries != null
                        && dtCurrent != null && drArray != null && drArray.Length > 0)
                    {
                        CurrentSeries.LegendText = sCurrent + ":" + drArray[0]["YValues"].ToString();

                        iValueIndex = int.Parse(drArray[0]["ValueIndex"].ToString());
                        CurrentSeries.Points[iValueIndex].MarkerSize = MarkerSize;
                        CurrentSeries.Points[iValueIndex].MarkerStyle = MarkerStyle;

                        CurrentSeries.Points[iValueIndex].Label = drArray[0]["YValues"].ToString();
                        CurrentSeries.Points[iValueIndex].LabelBackColor = Color.AliceBlue;
                    }

                    // Saved in ViewState for the next postback and shown in the text box. The
                    // value is then read back from ViewState to place the cursor strip line.
                    this.ViewState["CurrentCursorX"] = iNewPosition;
                    this.txtCurrentCursorX.Text = iNewPosition.ToString();

                    int iXValues = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());
                    SetChartStripLine(iXValues);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adds a black strip at the cursor x, with the same width rule as the process markers. It
        /// is not centred, so it starts at the position and extends to the right.
        /// </summary>
        private void SetChartStripLine(double position)
        {
            try
            {
                StripLine stripLine = new StripLine();
                stripLine.BackColor = Color.Black;
                stripLine.StripWidth = 0.002 * iCount;
                stripLine.Text = "";
                stripLine.IntervalOffset = position;
                stripLine.ForeColor = Color.Green;
                stripLine.TextOrientation = TextOrientation.Horizontal;
                stripLine.TextAlignment = StringAlignment.Far;
                chartCurveGraph.ChartAreas[0].AxisX.StripLines.Add(stripLine);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the ValueIndex in dtMaxData of the row whose x is nearest to position. When both
        /// neighbours are the same distance away, the later one is chosen; for example, 17 between
        /// 15 and 20 gives 15, and 17.5 cannot occur because positions are integers.
        /// </summary>
        private int GetPositionIndex(int position)
        {
            try
            {
                string sFilter = "XValues=" + position.ToString();
                DataRow[] drArray = dtMaxData.Select(sFilter);

                if (drArray == null || drArray.Length < 1)
                {
                    string drbsFilter = "XValues<" + position.ToString();
                    string draeFilter = "XValues>" + position.ToString();
                    DataRow[] drbArray = dtMaxData.Select(drbsFilter, "XValues desc");
                    DataRow[] draArray = dtMaxData.Select(draeFilter, "XValues");

                    // When there is no smaller x, the nearest larger x is used for both
                    // candidates; when there is no larger x, the smaller one is used for both.
                    int intXValueA = drbArray.Length > 0 ? int.Parse(drbArray[0]["XValues"].ToString()) : int.Parse(draArray[0]["XValues"].ToString());
                    int intXValueB = draArray.Length > 0 ? int.Parse(draArray[0]["XValues"].ToString()) : intXValueA;

                    if (Math.Abs(position - intXValueA) < Math.Abs(position - intXValueB))
                    {
                        position = intXValueA;
                    }
                    else
                    {
                        position = intXValueB;
                    }
                }

                sFilter = "XValues=" + position.ToString();
                drArray = dtMaxData.Select(sFilter);

                return int.Parse(drArray[0]["ValueIndex"].ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// At least one curve must stay visible, so unchecking the last box checks it again. The
        /// chart is then rebuilt with the new selection and the saved cursor is placed again.
        /// </summary>
        protected void chkPressure_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!chkPressure.Checked
                    && !chkTemperature.Checked
                    && !chkPower.Checked
                    && !chkSpeed.Checked
                    && !chkCurrent.Checked)
                {
                    chkPressure.Checked = true;
                }

                if (!ChartGetDataAdLoad())
                {
                    return;
                }

                int iXValues = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());

                chartCurveGraph_CursorPositionChanging(iXValues);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message);
            }
        }

        /// <summary>
        /// Same rule as the pressure box: the box just cleared is checked again when no other box
        /// is checked.
        /// </summary>
        protected void chkSpeed_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!chkPressure.Checked
                    && !chkTemperature.Checked
                    && !chkPower.Checked
                    && !chkSpeed.Checked
                    && !chkCurrent.Checked)
                {
                    chkSpeed.Checked = true;
                }

                if (!ChartGetDataAdLoad())
                {
                    return;
                }

                int iXValues = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());

                chartCurveGraph_CursorPositionChanging(iXValues);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message);
            }
        }

        /// <summary>
        /// Same rule as the pressure box, applied to the temperature curve.
        /// </summary>
        protected void chkTemperature_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!chkPressure.Checked
                    && !chkTemperature.Checked
                    && !chkPower.Checked
                    && !chkSpeed.Checked
                    && !chkCurrent.Checked)
                {
                    chkTemperature.Checked = true;
                }

                if (!ChartGetDataAdLoad())
                {
                    return;
                }

                int iXValues = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());

                chartCurveGraph_CursorPositionChanging(iXValues);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message);
            }
        }

        /// <summary>
        /// Same rule as the pressure box, applied to the power curve.
        /// </summary>
        protected void chkPower_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!chkPressure.Checked
                    && !chkTemperature.Checked
                    && !chkPower.Checked
                    && !chkSpeed.Checked
                    && !chkCurrent.Checked)
                {
                    chkPower.Checked = true;
                }

                if (!ChartGetDataAdLoad())
                {
                    return;
                }

                int iXValues = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());

                chartCurveGraph_CursorPositionChanging(iXValues);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message);
            }
        }

        /// <summary>
        /// Same rule as the pressure box, applied to the current curve.
        /// </summary>
        protected void chkCurrent_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!chkPressure.Checked
                    && !chkTemperature.Checked
                    && !chkPower.Checked
                    && !chkSpeed.Checked
                    && !chkCurrent.Checked)
                {
                    chkCurrent.Checked = true;
                }

                if (!ChartGetDataAdLoad())
                {
                    return;
                }

                int iXValues = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());

                chartCurveGraph_CursorPositionChanging(iXValues);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the chart with the cursor markers and saves it as a JPEG in a BatchCurve folder
        /// under Mtd.filePath. It then raises SelectBatchCurve so that the host can pick up
        /// FilePath and _CurrentCursorX.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ChartGetDataAdLoad())
                {
                    return;
                }

                int iXValues = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());

                // The cursor is placed again before saving so that the image includes the markers,
                // labels and cursor line.
                chartCurveGraph_CursorPositionChanging(iXValues);

                string savePath = Mtd.filePath + "BatchCurve" + Path.DirectorySeparatorChar;
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }

                // The name has a timestamp to the second, for example
                // BatchCurveGraph_yyyyMMdd_HHmmss.Jpeg with the current date and time filled in.
                string fileName = "BatchCurveGraph_" + DateTime.Now.ToString("yyyyMMdd") + "_"
                    + DateTime.Now.ToString("HHmmss") + ".Jpeg";

                savePath = savePath + fileName;

                this.chartCurveGraph.SaveImage(savePath, ChartImageFormat.Jpeg);

                FilePath = savePath;
                this._CurrentCursorX = iXValues;

                if (SelectBatchCurve != null)
                {
                    SelectBatchCurve();
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one passes the UpdatePanel along with the error
                // message.
                pb.ShowPOPMsg(ex.Message, this.UpdatePanel);
            }
        }
    }
}
