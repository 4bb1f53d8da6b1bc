/*
 * Draws two recorded batch curves of one curve type on a single chart so they can be compared, and
 * lets the user move a shared cursor along them and export the chart as an image. The host fills
 * the hidden fields through the underscore properties, then calls BindBatchCurveComparison.
 * ChartGetDataAdLoad reads those fields, raises ParamLange, fetches both curves as JSON tables
 * from the web service, drops rows with repeated X and renumbers ValueIndex, then rebuilds the
 * chart. Plain fields are lost between requests, so every button handler reloads everything first;
 * only the cursor X carries over, in ViewState["CurrentCursorX"]. Cursor moves snap to an X in
 * dtMaxData, highlight the point with the same ValueIndex in each series and add a strip line.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.DataVisualization.Charting;
using System.Collections.Generic;
using AutoScaleWeb.Common;
using Newtonsoft.Json; 

namespace AutoScaleWeb.ucControls
{
    public partial class ucMWOBatchCurveComparison : page_template.ucControlBasePage
    {
        #region 类变量
        /// <summary>
        /// Text prefixes that InitChartCurveGraph joins into the legend title; Curve1 and Curve2
        /// also name the two series and start their legend text.
        /// </summary>
        public string sWorkOrderNo="W/O No:";
        public string sBatchNo="Batch:";
        public string sFormulaNo="Formula No:";
        public string sFormulaName="Formula Name:";
        public string Curve1="Curve1";
        public string Curve2="Curve2";
        /// <summary>
        /// Working copies filled from the hidden fields on each load; being plain fields, they
        /// start empty again on every request.
        /// </summary>
        private string WorkOrderNo1 = string.Empty;
        private string FormulaNo1 = string.Empty;
        private string FormulaName1 = string.Empty;
        private string WorkOrderNo2 = string.Empty;
        private string FormulaNo2 = string.Empty;
        private string FormulaName2 = string.Empty;
        private string CurveType = string.Empty;
        private string CurveTypeText = string.Empty;
        private int Batch1;
        private int Batch2;
        /// <summary>
        /// Replaced by the larger of the two curves' maximum Y on each successful load and used
        /// only to derive the Y grid interval.
        /// </summary>
        private decimal MaxYValue = 1;
        private Series CurveSeries1;
        private Series CurveSeries2;
        /// <summary>
        /// After a load these hold the rows left by DeletebyXRepeat, with ValueIndex equal to each
        /// row's position, which also equals its point index in the bound series.
        /// </summary>
        public DataTable dtCurveSeries1;
        public DataTable dtCurveSeries2;
        /// <summary>
        /// Points at whichever of the two tables reaches the larger maximum X (series 1 on a tie);
        /// every lookup from an X to a ValueIndex goes through it.
        /// </summary>
        private DataTable dtMaxData;
        private string sMainInfo = string.Empty;
        /// <summary>
        /// The larger of the two row counts after duplicate removal; it caps forward stepping in
        /// btnAdd_Click and scales the strip line width.
        /// </summary>
        private int iCount;
        /// <summary>
        /// The larger of the two curves' maximum X; requested cursor positions above it are clamped
        /// to it.
        /// </summary>
        private int MaxXValue;

        /// <summary>
        ///key:Position X
        ///value:Position Y
        /// </summary>
        private System.Collections.Generic.Dictionary<int, string> DicStripLine = new System.Collections.Generic.Dictionary<int, string>();
        /// <summary>
        /// Applied only to the single point per series that the cursor highlights.
        /// </summary>
        private int MarkerSize = 5;
        private MarkerStyle MarkerStyle = MarkerStyle.Circle;
        #endregion

        #region 属性方法

        /// <summary>
        /// The host sets these before binding; the values live in hidden fields, which post back
        /// with the form. Getters trim, but ChartGetDataAdLoad reads the raw Value of each field,
        /// untrimmed.
        /// </summary>
        public string _WorkOrderNo1
        {
            get
            {
                return this.hidWorkOrderNo1.Value.Trim();
            }
            set
            {
                this.hidWorkOrderNo1.Value = value;
            }
        }
        public string _WorkOrderNo2
        {
            get
            {
                return this.hidWorkOrderNo2.Value.Trim();
            }
            set
            {
                this.hidWorkOrderNo2.Value = value;
            }
        }
        public string _Batch1
        {
            get
            {
                return this.hidBatch1.Value.Trim();
            }
            set
            {
                this.hidBatch1.Value = value;
            }
        }
        public string _Batch2
        {
            get
            {
                return this.hidBatch2.Value.Trim();
            }
            set
            {
                this.hidBatch2.Value = value;
            }
        }
        public string _FCode1
        {
            get
            {
                return this.hidFCode1.Value.Trim();
            }
            set
            {
                this.hidFCode1.Value = value;
            }
        }
        public string _FCode2
        {
            get
            {
                return this.hidFCode2.Value.Trim();
            }
            set
            {
                this.hidFCode2.Value = value;
            }
        }
        public string _FName1
        {
            get
            {
                return this.hidFName1.Value.Trim();
            }
            set
            {
                this.hidFName1.Value = value;
            }
        }
        public string _FName2
        {
            get
            {
                return this.hidFName2.Value.Trim();
            }
            set
            {
                this.hidFName2.Value = value;
            }
        }
        public string _CurveType
        {
            get
            {
                return this.hidCurveType.Value.Trim();
            }
            set
            {
                this.hidCurveType.Value = value;
            }
        }
        public string _CurveTypeText
        {
            get
            {
                return this.hidCurveTypeText.Value.Trim();
            }
            set
            {
                this.hidCurveTypeText.Value = value;
            }
        }

        /// <summary>
        /// Set by btnExport_Click just before it raises SelectBatchCurve, so a handler can read the
        /// saved image path and the cursor X.
        /// </summary>
        public string FilePath;
        public int _CurrentCursorX=0;
        #endregion

        #region 自定义事件
        /// <summary>
        /// Hides the base class event of the same name; raised by Initialize_Param after the hidden
        /// fields are checked and before any data is fetched.
        /// </summary>
        new public event page_template.ucControlBasePage.ParamEventArgs ParamLange;
        /// <summary>
        /// Raised only after a successful export, once FilePath and _CurrentCursorX hold the new
        /// values.
        /// </summary>
        public event page_template.ucControlBasePage.ParamEventArgs SelectBatchCurve;
        #endregion

        #region PAGE公用事件
        /// <summary>
        /// 初始化图例控件
        /// </summary>
        public void BindBatchCurveComparison()
        {
            try
            {
                // Starting from 0 means the cursor lands on the X in dtMaxData nearest to 0,
                // normally the first sample.
                this.ViewState["CurrentCursorX"] = 0;

                if (ChartGetDataAdLoad())
                {
                    // Runs only if both curves returned data; otherwise the chart is left without
                    // new series data and no error is shown.
                    this.chartCurveGraph_CursorPositionChanging(0);
                }

            }
            catch (Exception ex)
            {
                // Exceptions rethrown by the load and cursor methods end here and are shown as a
                // system message in the update panel.
                pb.ShowSysMsg(ex.Message, this.UpdatePanel);
            }
        }  


        #endregion

        #region btnSubtract_Click
        /// <summary>
        /// Moves the cursor one sample left in dtMaxData. Example: dtMaxData X values 0, 10, 20
        /// carry ValueIndex 0, 1, 2; a cursor at 20 has index 2, so it moves to the X of index 1,
        /// which is 10.
        /// </summary>
        protected void btnSubtract_Click(object sender, EventArgs e)
        {
            try
            {
                // The tables and series are rebuilt first because the plain fields holding them
                // are empty at the start of each postback.
                if (!this.ChartGetDataAdLoad())
                {
                    return;
                }

                // The stored value is an X read from dtMaxData by the last cursor move; if nothing
                // was ever bound, this throws and the catch shows the message.
                int position = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());
                int newPositionX = 0;

                string filter = "XValues=" + position.ToString();
                DataRow[] drs = this.dtMaxData.Select(filter);
                if (drs != null && drs.Length > 0)
                {
                    int xvalue = int.Parse(drs[0]["ValueIndex"].ToString());
                    // At the first sample there is nothing to the left, so the cursor stays put.
                    if (xvalue <= 0)
                    {
                        return;
                    }

                    filter = "ValueIndex=" + (xvalue - 1).ToString();
                    DataRow[] drssource1 = this.dtMaxData.Select(filter);
                    if (drssource1 != null && drssource1.Length > 0)
                    {
                        newPositionX = int.Parse(drssource1[0]["XValues"].ToString());
                        this.chartCurveGraph_CursorPositionChanging(newPositionX);
                    }
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, null, "");
            }
        }
        #endregion

        #region btnAdd_Click
        /// <summary>
        /// Moves the cursor one sample right in dtMaxData, the mirror of btnSubtract_Click.
        /// Example: with X values 0, 10, 20 and the cursor at 10 (index 1), it moves to 20.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (!this.ChartGetDataAdLoad())
                {
                    return;
                }

                int position = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());
                int newPositionX = 0;

                string filter = "XValues=" + position.ToString();
                DataRow[] drs = this.dtMaxData.Select(filter);
                if (drs != null && drs.Length > 0)
                {
                    int xvalue = int.Parse(drs[0]["ValueIndex"].ToString());
                    // iCount comes from the longer table, which need not be dtMaxData; if
                    // dtMaxData is the shorter one, the lookup of index + 1 below finds no row at
                    // its end and the cursor does not move.
                    if (xvalue >= iCount - 1)
                    {
                        return;
                    }

                    filter = "ValueIndex=" + (xvalue + 1).ToString();
                    DataRow[] drssource1 = this.dtMaxData.Select(filter);
                    if (drssource1 != null && drssource1.Length > 0)
                    {
                        newPositionX = int.Parse(drssource1[0]["XValues"].ToString());
                        this.chartCurveGraph_CursorPositionChanging(newPositionX);
                    }
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, null, "");
            }
        }
        #endregion
        #region 绑定载入     
        /// <summary>
        /// 获取should获取的所有Chart图的数据源与相关数据
        /// </summary>
        public bool ChartGetDataAdLoad()
        {
            // Returns false, changing nothing on the chart, when a work order, batch, curve type
            // or curve type text is blank; formula code and name may be blank. A non-numeric batch
            // throws FormatException, which goes to the caller. Returns true only when both curves
            // have data and the chart was rebuilt.
            try
            {
                WorkOrderNo1 = this.hidWorkOrderNo1.Value;
                string sBatchNo1 = this.hidBatch1.Value;
                if (!string.IsNullOrWhiteSpace(sBatchNo1)) { Batch1 = Convert.ToInt32(sBatchNo1); }

                FormulaNo1 = this.hidFCode1.Value;
                FormulaName1 = this.hidFName1.Value;

                WorkOrderNo2 = this.hidWorkOrderNo2.Value;
                string sBatchNo2 = this.hidBatch2.Value;
                if (!string.IsNullOrWhiteSpace(sBatchNo2)) { Batch2 = Convert.ToInt32(sBatchNo2); }

                FormulaNo2 = this.hidFCode2.Value;

                FormulaName2 = this.hidFName2.Value;

                CurveType = this.hidCurveType.Value;
                CurveTypeText = this.hidCurveTypeText.Value;

                // The batch text is tested here rather than Batch1 or Batch2, because those keep
                // their old values when the field is blank.
                if (string.IsNullOrWhiteSpace(WorkOrderNo1) || string.IsNullOrWhiteSpace(sBatchNo1) || string.IsNullOrWhiteSpace(WorkOrderNo2) || string.IsNullOrWhiteSpace(sBatchNo2) || string.IsNullOrWhiteSpace(CurveType) || string.IsNullOrWhiteSpace(CurveTypeText))
                {
                    return false;
                }
                //初始化参数
                this.Initialize_Param();

                // GetChartDataSource reads CurveType, both work orders and both batches from the
                // hidden fields again, so ParamLange handlers that change those fields still take
                // effect; formula code, formula name and curve type text were already copied
                // above.
                if (this.GetChartDataSource())
                {
                    BatchCurveGraphLoad();
                    return true;
                }
                return false;

            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Calls every ParamLange subscriber if any exist; exceptions from them pass to the caller.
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
            catch
            {
                throw;
            }
        }

        #region 获取should获取的所有Chart图的数据源与相关数据
        /// <summary>
        /// 获取should获取的所有Chart图的数据源与相关数据
        /// </summary>
        public bool GetChartDataSource()
        {
            // Fetches both curves for the current curve type, removes repeated X rows and computes
            // iCount, MaxXValue, MaxYValue and dtMaxData. Returns false for an unknown curve type
            // or when either curve has no rows; in those cases the derived fields keep their
            // previous values.
            try
            {

                // These locals hide the public fields of the same names until they are copied into
                // them below.
                DataTable dtCurveSeries1 = null;
                DataTable dtCurveSeries2 = null;

                CurveType = this.hidCurveType.Value;
                WorkOrderNo1 = this.hidWorkOrderNo1.Value;
                WorkOrderNo2 = this.hidWorkOrderNo2.Value;

                // Blank batches were rejected earlier, so these conversions only fail on
                // non-numeric text.
                Batch1 = Convert.ToInt32(this.hidBatch1.Value);
                Batch2 = Convert.ToInt32(this.hidBatch2.Value);

                // Five curve type names are accepted, each passed to the service unchanged; a
                // missing MachineID session entry converts to 0.
                switch (CurveType)
                {

                    case "Pressure":
                        dtCurveSeries1 = JsonConvert.DeserializeObject<DataTable>(pb.webManageService.mwsGetCurveValues("Pressure", Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo1, Batch1.ToString()));
                        dtCurveSeries2 = JsonConvert.DeserializeObject<DataTable>(pb.webManageService.mwsGetCurveValues("Pressure", Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo2, Batch2.ToString()));
                        break;
                    case "Speed":
                        dtCurveSeries1 = JsonConvert.DeserializeObject<DataTable>(pb.webManageService.mwsGetCurveValues("Speed", Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo1, Batch1.ToString()));
                        dtCurveSeries2 = JsonConvert.DeserializeObject<DataTable>(pb.webManageService.mwsGetCurveValues("Speed", Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo2, Batch2.ToString()));
                        break;
                    case "Temperature":
                        dtCurveSeries1 = JsonConvert.DeserializeObject<DataTable>(pb.webManageService.mwsGetCurveValues("Temperature", Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo1, Batch1.ToString()));
                        dtCurveSeries2 = JsonConvert.DeserializeObject<DataTable>(pb.webManageService.mwsGetCurveValues("Temperature", Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo2, Batch2.ToString()));
                        break;
                    case "Power":
                        dtCurveSeries1 = JsonConvert.DeserializeObject<DataTable>(pb.webManageService.mwsGetCurveValues("Power", Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo1, Batch1.ToString()));
                        dtCurveSeries2 = JsonConvert.DeserializeObject<DataTable>(pb.webManageService.mwsGetCurveValues("Power", Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo2, Batch2.ToString()));
                        break;
                    case "Current":
                        dtCurveSeries1 = JsonConvert.DeserializeObject<DataTable>(pb.webManageService.mwsGetCurveValues("Current", Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo1, Batch1.ToString()));
                        dtCurveSeries2 = JsonConvert.DeserializeObject<DataTable>(pb.webManageService.mwsGetCurveValues("Current", Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo2, Batch2.ToString()));
                        break;
                    default:
                        return false;
                }
                this.dtCurveSeries1 = dtCurveSeries1;
                this.dtCurveSeries2 = dtCurveSeries2;

                if (this.dtCurveSeries1 == null || this.dtCurveSeries1.Rows.Count < 1)
                {
                    return false;
                }

                if (this.dtCurveSeries2 == null || this.dtCurveSeries2.Rows.Count < 1)
                {
                    return false;
                }

                // Done before counting so that iCount, the maximums and the point indexes all
                // describe the deduplicated rows.
                this.DeletebyXRepeat();

                int currowsource1Count = this.dtCurveSeries1.Rows.Count;
                int currowsource2Count = this.dtCurveSeries2.Rows.Count;
                // Example: 120 rows against 95 rows gives iCount = 120.
                iCount = currowsource1Count < currowsource2Count ? currowsource2Count : currowsource1Count;
                if (iCount < 1)
                {
                    return false;
                }

                // Field<long> expects XValues to have been deserialized as Int64 and Field<double>
                // below expects YValues as Double; any other column type makes Field throw
                // InvalidCastException.
                MaxXValue = Convert.ToInt32(this.dtCurveSeries1.AsEnumerable().Max(r => r.Field<long>("XValues")));
                this.dtMaxData = this.dtCurveSeries1;

                int maxCurve2Xvalue = Convert.ToInt32(this.dtCurveSeries2.AsEnumerable().Max(r => r.Field<long>("XValues")));
                // On equal maximum X, series 1 stays as dtMaxData. Example: maximums 300 and 280
                // keep series 1; 280 and 300 switch to series 2.
                if (MaxXValue < maxCurve2Xvalue)
                {
                    MaxXValue = maxCurve2Xvalue;
                    this.dtMaxData = this.dtCurveSeries2;
                }


                MaxYValue = Convert.ToDecimal(this.dtCurveSeries1.AsEnumerable().Max(r => r.Field<double>("YValues")));
                decimal maxY2 = Convert.ToDecimal(this.dtCurveSeries2.AsEnumerable().Max(r => r.Field<double>("YValues")));
                if (MaxYValue < maxY2)
                {
                    MaxYValue = maxY2;
                }


                return true;
            }
            catch
            {
                throw;
            }
        }
        #endregion
        /// <summary>
        /// Drops each row whose XValues text equals that of the row just before it, then numbers
        /// ValueIndex 0, 1, 2 and so on. Only neighbours are compared, so rows are assumed sorted
        /// by X; the first row of each run stays. Example: X 0, 0, 5, 5, 5, 10 becomes 0, 5, 10
        /// with ValueIndex 0, 1, 2. Exceptions are shown and not rethrown, so GetChartDataSource
        /// carries on.
        /// </summary>
        private void DeletebyXRepeat()
        {
            try
            {
                // Walking backward keeps RemoveAt from shifting rows not yet checked; the loop
                // stops at 1 because row 0 has no row before it.
                for (int i = this.dtCurveSeries1.Rows.Count - 1; i > 0; i--)
                {
                    if (this.dtCurveSeries1.Rows[i]["XValues"].ToString() == this.dtCurveSeries1.Rows[i - 1]["XValues"].ToString())
                    {
                        this.dtCurveSeries1.Rows.RemoveAt(i);
                    }
                }

                // ValueIndex must be rewritten after removal so it equals row position; the cursor
                // code uses it directly as a point index.
                for (int i = 0; i < this.dtCurveSeries1.Rows.Count; i++)
                {
                    this.dtCurveSeries1.Rows[i]["ValueIndex"] = i;
                }

                for (int i = dtCurveSeries2.Rows.Count - 1; i > 0; i--)
                {
                    if (dtCurveSeries2.Rows[i]["XValues"].ToString() == dtCurveSeries2.Rows[i - 1]["XValues"].ToString())
                    {
                        dtCurveSeries2.Rows.RemoveAt(i);
                    }
                }

                for (int i = 0; i < this.dtCurveSeries2.Rows.Count; i++)
                {
                    this.dtCurveSeries2.Rows[i]["ValueIndex"] = i;
                }
            }
            catch (Exception ex)
            {
                pb.ShowSysMsg(ex.Message, this.UpdatePanel);
            }
        }
        #region Chart绑定数据源
        /// <summary>
        /// Chart绑定数据源
        /// </summary>
        private void BatchCurveGraphLoad()
        {
            try
            {
                // Must come first: it replaces both series objects that the DataBind calls below
                // fill.
                this.InitChartCurveGraph();
                // Shown beside txtCurrentCursorX as the largest X the cursor can reach.
                this.lblTotal.Text = "/" + MaxXValue.ToString();
                // Y grid step is 5 for every 100, rounded up, of the larger curve maximum.
                // Example: MaxYValue 250 gives Ceiling(2.5) = 3, so the step is 15; MaxYValue 100
                // gives 5.
                int newinterval = 5 * int.Parse(Math.Ceiling(MaxYValue / 100).ToString());
                this.chartCurveGraph.ChartAreas[0].AxisX.Minimum = 0;
                this.chartCurveGraph.ChartAreas[0].AxisY.Minimum = 0;
                this.chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.Enabled = true;
                // Integer division keeps the X grid step a multiple of 20. Example: MaxXValue 250
                // gives 20 * (1 + 2) = 60; anything below 100 gives 20.
                this.chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.Interval = 20 * (1 + MaxXValue / 100);
                this.chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dash;

                this.chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.Enabled = true;
                this.chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.Interval = newinterval;
                this.chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dash;

                this.CurveSeries1.Points.Clear();
                // Points are added in row order, so point i is the row with ValueIndex i, which
                // the cursor highlighting depends on.
                this.CurveSeries1.Points.DataBind(this.dtCurveSeries1.AsEnumerable(), "XValues", "YValues", "");

                this.CurveSeries2.Points.Clear();
                this.CurveSeries2.Points.DataBind(this.dtCurveSeries2.AsEnumerable(), "XValues", "YValues", "");
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Sets the legend title to the curve type followed by each curve's work order, batch,
        /// formula code and formula name, then replaces all series with two new line series, blue
        /// for curve 1 and green for curve 2. Clearing the series also drops any markers and labels
        /// from an earlier cursor position.
        /// </summary>
        private void InitChartCurveGraph()
        {
            try
            {
                sMainInfo = this.CurveTypeText +System.Environment.NewLine +System.Environment.NewLine;
                    sMainInfo += Curve1 +System.Environment.NewLine;
                    sMainInfo += sWorkOrderNo + this.WorkOrderNo1 +System.Environment.NewLine;
                    sMainInfo += sBatchNo + this.Batch1 +Environment.NewLine;
                    sMainInfo += sFormulaNo + this.FormulaNo1 +Environment.NewLine;
                    sMainInfo += sFormulaName + this.FormulaName1 +Environment.NewLine + Environment.NewLine;

                  sMainInfo += Curve2 +Environment.NewLine;
                    sMainInfo += sWorkOrderNo + this.WorkOrderNo2 +Environment.NewLine;
                    sMainInfo += sBatchNo + this.Batch2 +Environment.NewLine;
                    sMainInfo += sFormulaNo + this.FormulaNo2 + Environment.NewLine;
                    sMainInfo += sFormulaName + this.FormulaName2 + Environment.NewLine;
                this.chartCurveGraph.Legends[0].Title = sMainInfo;

                this.chartCurveGraph.Legends[0].TitleAlignment =System.Drawing.StringAlignment.Near;

                this.chartCurveGraph.Series.Clear();

                int borderWidth = 1;
                this.CurveSeries1 = new System.Web.UI.DataVisualization.Charting.Series(this.Curve1);
                this.CurveSeries1.BorderWidth = borderWidth;
                this.CurveSeries1.Color =System.Drawing.Color.FromArgb(0, 51, 255);
                this.CurveSeries1.ChartType = System.Web.UI.DataVisualization.Charting.SeriesChartType.Line;
                this.chartCurveGraph.Series.Add(this.CurveSeries1);

                this.CurveSeries2 = new System.Web.UI.DataVisualization.Charting.Series(this.Curve2);
                this.CurveSeries2.BorderWidth = borderWidth;
                this.CurveSeries2.Color =System.Drawing.Color.FromArgb(51, 255, 51);
                this.CurveSeries2.ChartType = System.Web.UI.DataVisualization.Charting.SeriesChartType.Line;
                this.chartCurveGraph.Series.Add(this.CurveSeries2);
            }
            catch
            {
                throw;
            }
        }


        #endregion
        #region Chart_CursorPositionChanging
        /// <summary>
        /// Chart_CursorPositionChanging
        /// </summary>
        public void chartCurveGraph_CursorPositionChanging(double newPosition)
        {
            // Moves the cursor to the sample nearest the requested X: clears all markers and
            // labels, marks the point with the snapped ValueIndex in each series, writes its Y
            // into the legend text, stores the snapped X and draws a strip line there. The value
            // goes through int.Parse of its text, so only whole numbers work; 12.5 throws
            // FormatException.
            try
            {
                int index = 0;
               
               
                int position = int.Parse(newPosition.ToString());

                // Requests above the last X are retried once at MaxXValue, which snaps to the last
                // sample of dtMaxData.
                if (position > MaxXValue)
                {
                    this.chartCurveGraph_CursorPositionChanging(MaxXValue);
                    return;
                }

                // Returns the ValueIndex of the dtMaxData row nearest to the position; it is never
                // negative, since DeletebyXRepeat numbers from 0.
                int pointIndex = this.GetPositionIndex(position);
                if (pointIndex >= 0)
                {

                    // Resets every point in both series so that only the newly selected point
                    // keeps a marker and label.
                    this.CurveSeries1.Points.ToList().ForEach(P => P.MarkerStyle = MarkerStyle.None);
                    this.CurveSeries1.Points.ToList().ForEach(P => P.Label = "");
                    this.CurveSeries1.Points.ToList().ForEach(P => P.LabelBackColor = System.Drawing.Color.Transparent);



                    this.CurveSeries2.Points.ToList().ForEach(P => P.MarkerStyle = MarkerStyle.None);
                    this.CurveSeries2.Points.ToList().ForEach(P => P.Label = "");
                    this.CurveSeries2.Points.ToList().ForEach(P => P.LabelBackColor = System.Drawing.Color.Transparent);




                    DataRow[] drs = null;
                    string filter = "ValueIndex=" + pointIndex.ToString();
                    // Turns the index back into the real X from dtMaxData, so the stored position
                    // is always an existing sample. Example: X values 0, 10, 20 and a request of
                    // 14 snap to index 1, stored as 10.
                    drs = this.dtMaxData.Select(filter);

                    position = int.Parse(drs[0]["XValues"].ToString());

                    // Each series is matched by ValueIndex, not by X, so when the curves are
                    // sampled differently the two marked points can sit at different X; when the
                    // other table is shorter and lacks the index, that series stays unmarked and
                    // keeps its previous legend text.
                    drs = this.dtCurveSeries1.Select(filter);
                    if (this.CurveSeries1 != null && this.dtCurveSeries1 != null && drs != null && drs.Length > 0)
                    {
                        // No separator is added: a Curve1 prefix of "Curve1" and a Y of 12.3 give
                        // "Curve112.3".
                        this.CurveSeries1.LegendText = Curve1 + drs[0]["YValues"].ToString();
                        index = int.Parse(drs[0]["ValueIndex"].ToString());
                        // Safe to use as a point index only because ValueIndex was renumbered to
                        // row position and the points were bound in row order.
                        this.CurveSeries1.Points[index].MarkerSize = this.MarkerSize;
                        this.CurveSeries1.Points[index].MarkerStyle = this.MarkerStyle;
                        this.CurveSeries1.Points[index].Label = drs[0]["YValues"].ToString();
                        this.CurveSeries1.Points[index].LabelBackColor = System.Drawing.Color.AliceBlue;
                    }

                    drs = this.dtCurveSeries2.Select(filter);
                    if (this.CurveSeries2 != null && this.dtCurveSeries2 != null && drs != null && drs.Length > 0)
                    {
                        this.CurveSeries2.LegendText = Curve2 + drs[0]["YValues"].ToString();
                        index = int.Parse(drs[0]["ValueIndex"].ToString());
                        this.CurveSeries2.Points[index].MarkerSize = this.MarkerSize;
                        this.CurveSeries2.Points[index].MarkerStyle = this.MarkerStyle;
                        this.CurveSeries2.Points[index].Label = drs[0]["YValues"].ToString();
                        this.CurveSeries2.Points[index].LabelBackColor = System.Drawing.Color.AliceBlue;
                    }


                    // Saved in ViewState so the next button postback, after a full reload, can
                    // resume from this X.
                    this.ViewState["CurrentCursorX"] = position;
                    this.txtCurrentCursorX.Text = position.ToString();



                    int CurrentCursorX = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());
                    // The strip line is placed at the stored X, so it matches the text box and the
                    // position the step buttons start from.
                    this.SetChartStripLine(CurrentCursorX);
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// 设置指定线条的位置
        /// </summary>
        /// <param name="position"></param>
        private void SetChartStripLine(double position)
        {
            try
            {
                // A black vertical band at the cursor: IntervalOffset places it at the X value and
                // no Interval is set. Its width grows with the sample count; for example iCount
                // 500 gives 0.002 * 500 = 1 X unit.
                StripLine newLine = new StripLine();

                newLine.BackColor = System.Drawing.Color.Black;
                newLine.StripWidth = 0.002 * iCount;
                newLine.Text = "";
                newLine.IntervalOffset = position;
                newLine.ForeColor = System.Drawing.Color.Green;
                newLine.TextOrientation = TextOrientation.Horizontal;
                newLine.TextAlignment = System.Drawing.StringAlignment.Far;




                this.chartCurveGraph.ChartAreas[0].AxisX.StripLines.Add(newLine);

            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// 与界面相关居中控制
        /// </summary>
        /// <param name="position"></param>
        private int GetPositionIndex(int position)
        {
            // Looks for an exact XValues match in dtMaxData and otherwise picks the nearest X
            // below or above; on equal distance the one above wins. Example: X values 0, 10, 20
            // and position 15 are 5 from both, so 20 is chosen; 14 picks 10. It then reads that
            // row's ValueIndex.
            try
            {
                DataRow[] drs = null;
                string filter = "XValues=" + position.ToString();

                drs = this.dtMaxData.Select(filter);
                if (drs == null || drs.Length < 1)
                {
                    string lessthan = "XValues<" + position.ToString();
                    string greatthan = "XValues>" + position.ToString();

                    DataRow[] drsless = this.dtMaxData.Select(lessthan, "XValues desc");
                    DataRow[] drsgreat = this.dtMaxData.Select(greatthan, "XValues");

                    // With nothing below, both sides use the first X above; with nothing above,
                    // both use the X below. dtMaxData always has rows after a successful load, so
                    // at least one side exists.
                    int lessXvalue = drsless.Length > 0 ? int.Parse(drsless[0]["XValues"].ToString()) : int.Parse(drsgreat[0]["XValues"].ToString());
                    int greatXvalue = drsgreat.Length > 0 ? int.Parse(drsgreat[0]["XValues"].ToString()) : lessXvalue;
                    if (Math.Abs(position - lessXvalue) < Math.Abs(position - greatXvalue))
                    {
                        position = lessXvalue;
                    }
                    else
                    {
                        position = greatXvalue;
                    }
                }

                filter = "XValues=" + position.ToString();
                drs = this.dtMaxData.Select(filter);
                return int.Parse(drs[0]["ValueIndex"].ToString());

            }
            catch (Exception)
            {
                throw;
            }
        }
      
        /// <summary>
        /// Reloads the data, puts the cursor back at the stored X so the image shows its marker and
        /// strip line, saves the chart as a JPEG and raises SelectBatchCurve with the path. Errors
        /// are shown in a popup and nothing is raised.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (!this.ChartGetDataAdLoad())
                {
                    return;
                }

                int position = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());
                chartCurveGraph_CursorPositionChanging(position);

                string path = Mtd.filePath + "BatchCurveGraph" + Path.DirectorySeparatorChar;
                // Creates the BatchCurveGraph folder under Mtd.filePath on first use so that
                // SaveImage has a directory to write to.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // The name holds the current date and time to the second, so exports made in
                // different seconds get different files.
                string fileName = "BatchCurveComparison_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss") + ".Jpeg";
                path = path + fileName;
                this.chartCurveGraph.SaveImage(path, System.Web.UI.DataVisualization.Charting.ChartImageFormat.Jpeg);
                this.FilePath = path;
                this._CurrentCursorX = position;
                if (this.SelectBatchCurve != null)
                {
                    this.SelectBatchCurve();
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, null, "");
            }
        }
        #endregion
    }
}
