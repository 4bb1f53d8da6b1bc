/*
 * Builds a batch curve report. For the work order and batch given in the query string, it fetches
 * five curves (pressure, speed, temperature, power, current) from webManageService as JSON tables
 * and plots the ticked ones as line series on one chart. It then marks a cursor position with
 * point markers, labels and a black strip line. Page_Load copies the query values into hidden
 * fields, and every later postback rebuilds the whole chart through ChartGetDataAdLoad before
 * calling chartCurveGraph_CursorPositionChanging, which reads the tables, series and maxima that
 * load fills. Between requests only the hidden fields and ViewState["CurrentCursorX"] carry state.
 * The table reaching the largest X, dtMaxData, drives cursor navigation, and rows are matched
 * across curves by ValueIndex.
 */
using AutoScaleWeb.page_template;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Web.UI;
using System.Web.UI.DataVisualization.Charting;
using System.Windows.Forms;

namespace AutoScaleWeb.WebPage
{
    public partial class mws_Rpt_WOBatchCurveGraph : BasePage
    {
        /// <summary>
        /// Label prefixes for the legend title and series names. These English values are only
        /// fallbacks; Initialize_Param replaces each with dtLang text whenever a matching
        /// ControlName row exists.
        /// </summary>
        string sWorkOrderNo = "W/O No:",
             sBatchNo = "Batch:",
             sFormulaNo = "Formula No:",
             sFormulaName = "Formula Name:",
             sConstantTemperatureMixing = "Constant temperature mixing:",
             sBeginTime = "Begin time:",
             sEndTime = "Finish time:",
             sLowestTemperature = "Lowest temperature:",
             sHighestTemperature = "Highest temperature:",
             sPressure = "Pressure",
             sSpeed = "Speed",
             sTemperature = "Temperature",
             sPower = "Power",
             sCurrent = "Current";

        /// <summary>
        /// Batch stays 0 until ChartGetDataAdLoad parses hidBatch, and GetChartDataSource refuses
        /// any value below 1, so a missing batch never reaches the service.
        /// </summary>
        int Batch;
        /// <summary>
        /// Refilled from the hidden fields on every load; FormulaNo and FormulaName only appear in
        /// the legend title text.
        /// </summary>
        string WorkOrderNo = string.Empty, FormulaNo = string.Empty, FormulaName = string.Empty;

        /// <summary>
        /// One table per curve, deserialized from the service JSON. After DeletebyXRepeat, each
        /// row's ValueIndex equals its row position and therefore its point index in the bound
        /// series.
        /// </summary>
        DataTable dtPressure;
        DataTable dtSpeed;
        DataTable dtTemperature;
        DataTable dtPower;
        DataTable dtCurrent;
        /// <summary>
        /// Refers to whichever curve table reaches the largest XValues. GetPositionIndex and the
        /// step buttons search only this table, so every stored cursor position is an X value that
        /// exists in it.
        /// </summary>
        DataTable dtMaxData;

        /// <summary>
        /// Set by SetTemperatureLable only when both the constant temperature window and its lowest
        /// and highest rows were found. It then enables the yellow strips and the two extra
        /// temperature markers.
        /// </summary>
        bool bConstantTemperature = false;
        /// <summary>
        /// Window bounds and extreme readings taken from the temperature rows whose ProcessType is
        /// 12, in the chart's X units (the axis title says seconds).
        /// </summary>
        decimal ConstantBeginTime, ConstantEndTime, ConstantLowestTemperature, ConstantHighestTemperature,
            ConstantLowestTemperatureTime, ConstantHighestTemperatureTime;
        /// <summary>
        /// Largest YValues across all five tables, or 0 when every table is empty;
        /// BatchCurveGraphLoad uses it to scale the Y grid interval.
        /// </summary>
        decimal MaxYValue = Convert.ToDecimal(1);
        string MaxDataSeriesName = "";
        string sMainInfo = "";

        /// <summary>
        /// Maps the X value that closes each process run to that run's name; BatchCurveGraphLoad
        /// turns each entry into a red strip. Dictionary.Add throws on a repeated key, so each X
        /// may close only one run.
        /// </summary>
        Dictionary<int, string> DicStripLine = new Dictionary<int, string>();//Process name

        //Pressure,Speed, Temperature, Power, Current
        Series PressureSeries, SpeedSeries, TemperatureSeries, PowerSeries, CurrentSeries;

        //Style of Marker : None, Circle, Cross, Diamond,Square StarTriangle
        int MarkerSize = 5;
        /// <summary>
        /// Shape and size given to the highlighted cursor points; every other point is first reset
        /// to MarkerStyle.None.
        /// </summary>
        MarkerStyle MarkerStyle = MarkerStyle.Circle;

        /// <summary>
        /// iCount is the largest row count among the five tables after deduplication and scales
        /// strip widths and the forward stop. MaxXValue is dtMaxData's largest X and caps the
        /// cursor.
        /// </summary>
        int iCount, MaxXValue;

        /// <summary>
        /// Does its setup only on the first request. Postbacks go to the event handlers, which read
        /// back the hidden fields written here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // When the machine check fails, the SysMsg.A0011 text is shown in the popup
                    // and nothing is loaded. The hidden fields then stay empty, so later handlers
                    // return early from ChartGetDataAdLoad.
                    if (!IsMachineStart())
                    {
                        string sMsg = SysMsg.A0011;
                        this.ucMessageInfo.lblMessageInfo = sMsg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }

                    // The query values are kept in hidden fields so postbacks can rebuild the
                    // chart without the query string. A missing parameter makes ToString throw,
                    // and the catch shows that message in a popup.
                    hidWorkOrderNo.Value = Server.UrlDecode(Request.QueryString["WorkOrderNo"].ToString());
                    hidBatch.Value = Server.UrlDecode(Request.QueryString["Batch"].ToString());
                    hidFCode.Value = Server.UrlDecode(Request.QueryString["FCode"].ToString());
                    hidFName.Value = Server.UrlDecode(Request.QueryString["FName"].ToString());

                    // The cursor starts at X 0. chartCurveGraph_CursorPositionChanging snaps it to
                    // the nearest X in dtMaxData and stores that X instead.
                    ViewState["CurrentCursorX"] = 0;
                    // The cursor is drawn only when data loaded, because drawing it needs
                    // dtMaxData and the series created during the load.
                    if (ChartGetDataAdLoad())
                    {
                        chartCurveGraph_CursorPositionChanging(0);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }

        /// <summary>
        /// Moves the cursor one sample back along dtMaxData. The chart is rebuilt first because
        /// none of the tables or series survive between requests.
        /// </summary>
        protected void btnSubtract_Click(object sender, EventArgs e)
        {
            try
            {
                // On a false return, nothing is drawn and the stored cursor is left as it was.
                if (!ChartGetDataAdLoad()) return;

                // The stored X is always an XValues entry of dtMaxData, so the exact-match Select
                // below normally finds one row.
                int CurrentCursorX = Convert.ToInt32(ViewState["CurrentCursorX"].ToString());
                int LastCursorX = 0;

                var sWhere = "XValues=" + CurrentCursorX.ToString();
                var rows = dtMaxData.Select(sWhere);
                if (rows != null && rows.Length > 0)
                {
                    // Example: a cursor at X 30 with ValueIndex 5 looks up the row with ValueIndex
                    // 4 and moves to its X, say 28. At ValueIndex 0 the handler returns, and this
                    // response shows the rebuilt chart without markers or a cursor strip.
                    int ValueIndex = int.Parse(rows[0]["ValueIndex"].ToString());

                    if (ValueIndex <= 0) return;

                    sWhere = "ValueIndex=" + (ValueIndex - 1).ToString();
                    var rub = dtMaxData.Select(sWhere);
                    if (rub != null && rub.Length > 0)
                    {
                        LastCursorX = int.Parse(rub[0]["XValues"].ToString());
                        chartCurveGraph_CursorPositionChanging(LastCursorX);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }

        /// <summary>
        /// Moves the cursor one sample forward along dtMaxData, mirroring btnSubtract_Click.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ChartGetDataAdLoad()) return;

                int CurrentCursorX = Convert.ToInt32(ViewState["CurrentCursorX"].ToString());
                int NextCursorX = 0;

                var sWhere = "XValues=" + CurrentCursorX.ToString();
                var rows = dtMaxData.Select(sWhere);
                if (rows != null && rows.Length > 0)
                {
                    int ValueIndex = int.Parse(rows[0]["ValueIndex"].ToString());

                    // The upper stop is iCount - 1, where iCount is the largest row count over all
                    // five tables. If the next ValueIndex is absent from dtMaxData, the Select
                    // returns no row and the cursor is not redrawn.
                    if (ValueIndex >= iCount - 1) return;

                    sWhere = "ValueIndex=" + (ValueIndex + 1).ToString();
                    var rub = dtMaxData.Select(sWhere);
                    if (rub != null && rub.Length > 0)
                    {
                        NextCursorX = int.Parse(rub[0]["XValues"].ToString());
                        chartCurveGraph_CursorPositionChanging(NextCursorX);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }

        #region Common Function

        /// <summary>
        /// Get and fill data to chart
        /// </summary>
        /// <returns></returns>
        private bool ChartGetDataAdLoad()
        {
            // Refills every field from the hidden fields and the service, then redraws the chart.
            // It returns false without drawing when the work order or batch is blank or when
            // GetChartDataSource finds nothing. Every postback handler calls it first.
            try
            {
                WorkOrderNo = hidWorkOrderNo.Value;
                string sBatch = hidBatch.Value;
                if (!string.IsNullOrWhiteSpace(sBatch))
                {
                    // A non-numeric batch value throws here, and the rethrow leaves the calling
                    // handler's catch to show it.
                    Batch = Convert.ToInt32(sBatch);
                }

                FormulaNo = hidFCode.Value;
                FormulaName = hidFName.Value;

                // The blank check runs after the fields are assigned, so Batch keeps its previous
                // value when hidBatch is blank; returning false stops the load anyway.
                if (string.IsNullOrWhiteSpace(WorkOrderNo) || string.IsNullOrWhiteSpace(sBatch))
                {
                    return false;
                }

                // Labels must be loaded before GetChartDataSource and BatchCurveGraphLoad, because
                // the localized series names become series names and legend text.
                Initialize_Param();

                if (GetChartDataSource())
                {
                    BatchCurveGraphLoad();
                    return true;
                }

                return false;
            }
            catch { throw; }
        }

        /// <summary>
        /// Each label looks up dtLang by ControlName and takes the ControlText of the first match,
        /// adding a colon for the header labels. With no match, the English default is used. The
        /// series names get no colon because the legend text adds ":" before the value.
        /// </summary>
        private void Initialize_Param()
        {
            try
            {
                DataRow[] arrRow = dtLang.Select("ControlName='W0010'");
                sWorkOrderNo = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() + ":" : "W/O No:";

                arrRow = dtLang.Select("ControlName='W0082'");
                sBatchNo = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() + ":" : "Batch:";

                arrRow = dtLang.Select("ControlName='W0028'");
                sFormulaNo = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() + ":" : "Formula No:";

                arrRow = dtLang.Select("ControlName='W0034'");
                sFormulaName = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() + ":" : "Formula Name:";

                #region Series Name

                arrRow = dtLang.Select("ControlName='chkPressure'");
                sPressure = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() : "Pressure";
                arrRow = dtLang.Select("ControlName='chkSpeed'");
                sSpeed = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() : "Speed";
                arrRow = dtLang.Select("ControlName='chkTemperature'");
                sTemperature = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() : "Temperature";
                arrRow = dtLang.Select("ControlName='chkPower'");
                sPower = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() : "Power";
                arrRow = dtLang.Select("ControlName='chkCurrent'");
                sCurrent = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() : "Current";

                #endregion

                arrRow = dtLang.Select("ControlName='W0172'");
                sConstantTemperatureMixing = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() + ":" : "Constant temperature mixing:";

                arrRow = dtLang.Select("ControlName='W0100'");
                sBeginTime = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() + ":" : "Begin time:";

                arrRow = dtLang.Select("ControlName='W0101'");
                sEndTime = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() + ":" : "Finish time:";

                arrRow = dtLang.Select("ControlName='W0173'");
                sLowestTemperature = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() + ":" : "Lowest temperature:";

                arrRow = dtLang.Select("ControlName='W0174'");
                sHighestTemperature = arrRow.Length > 0 ? arrRow[0]["ControlText"].ToString() + ":" : "Highest temperature:";

            }
            catch { throw; }
        }

        /// <summary>
        /// Calls mwsGetCurveValues once per curve kind with the BU code, session machine id, work
        /// order and batch, and deserializes each JSON reply into a DataTable. It then removes
        /// repeated X rows and derives iCount, MaxXValue, dtMaxData and MaxYValue. It returns false
        /// when Batch is below 1 or all tables are empty.
        /// </summary>
        public bool GetChartDataSource()
        {
            try
            {
                if (string.IsNullOrEmpty(WorkOrderNo) || Batch < 1)
                {
                    return false;
                }
                string sResult = string.Empty;
                sResult = webManageService.mwsGetCurveValues("Pressure", AutoScaleWeb.Common.Mtd.BU_Code,
                    Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                // Later code reads the columns XValues, YValues, ValueIndex, ProcessName,
                // ProcessType and XTimes from these tables, so the JSON replies have to supply
                // them.
                dtPressure = JsonConvert.DeserializeObject<DataTable>(sResult);

                sResult = webManageService.mwsGetCurveValues("Speed", AutoScaleWeb.Common.Mtd.BU_Code,
                   Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                dtSpeed = JsonConvert.DeserializeObject<DataTable>(sResult);

                sResult = webManageService.mwsGetCurveValues("Temperature", AutoScaleWeb.Common.Mtd.BU_Code,
                    Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                dtTemperature = JsonConvert.DeserializeObject<DataTable>(sResult);

                sResult = webManageService.mwsGetCurveValues("Power", AutoScaleWeb.Common.Mtd.BU_Code,
                    Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                dtPower = JsonConvert.DeserializeObject<DataTable>(sResult);

                sResult = webManageService.mwsGetCurveValues("Current", AutoScaleWeb.Common.Mtd.BU_Code,
                    Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                dtCurrent = JsonConvert.DeserializeObject<DataTable>(sResult);

                //删除重复的值
                DeletebyXRepeat();

                // iCount becomes the largest row count. Example: tables of 300, 280, 310, 0 and
                // 305 rows give an iCount of 310.
                iCount = dtPressure.Rows.Count;
                if (iCount < dtSpeed.Rows.Count) iCount = dtSpeed.Rows.Count;
                if (iCount < dtTemperature.Rows.Count) iCount = dtTemperature.Rows.Count;
                if (iCount < dtPower.Rows.Count) iCount = dtPower.Rows.Count;
                if (iCount < dtCurrent.Rows.Count) iCount = dtCurrent.Rows.Count;
                // With no rows in any table, the SysMsg.A0055 text is shown and the false return
                // stops the chart build.
                if (iCount < 1)
                {
                    string sMsg = SysMsg.A0055;
                    this.ucMessageInfo.lblMessageInfo = sMsg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                    return false;
                }

                // Field<long> requires XValues to be an Int64 column, and an empty table yields
                // -1, so it never wins. The strict < means a tie keeps the earlier table in the
                // order pressure, speed, temperature, power, current. Example: maxima 600, 620 and
                // 620 pick speed.
                MaxXValue = Convert.ToInt32(dtPressure.AsEnumerable().Select(r => r.Field<long>("XValues")).DefaultIfEmpty(-1).Max());
                dtMaxData = dtPressure;
                MaxDataSeriesName = sPressure;
                var iMax = Convert.ToInt32(dtSpeed.AsEnumerable().Select(r => r.Field<long>("XValues")).DefaultIfEmpty(-1).Max());
                if (MaxXValue < iMax)
                {
                    MaxXValue = iMax;
                    dtMaxData = dtSpeed;
                    MaxDataSeriesName = sSpeed;
                }

                iMax = Convert.ToInt32(dtTemperature.AsEnumerable().Select(r => r.Field<long>("XValues")).DefaultIfEmpty(-1).Max());
                if (MaxXValue < iMax)
                {
                    MaxXValue = iMax;
                    dtMaxData = dtTemperature;
                    MaxDataSeriesName = sTemperature;
                }

                iMax = Convert.ToInt32(dtPower.AsEnumerable().Select(r => r.Field<long>("XValues")).DefaultIfEmpty(-1).Max());
                if (MaxXValue < iMax)
                {
                    MaxXValue = iMax;
                    dtMaxData = dtPower;
                    MaxDataSeriesName = sPower;
                }

                iMax = Convert.ToInt32(dtCurrent.AsEnumerable().Select(r => r.Field<long>("XValues")).DefaultIfEmpty(-1).Max());
                if (MaxXValue < iMax)
                {
                    MaxXValue = iMax;
                    dtMaxData = dtCurrent;
                    MaxDataSeriesName = sCurrent;
                }

                // Field<double> requires YValues to be a Double column. Empty tables count as 0,
                // so MaxYValue is never negative.
                MaxYValue = Convert.ToDecimal(dtPressure.AsEnumerable().Select(r => r.Field<double>("YValues")).DefaultIfEmpty(0).Max());
                decimal iMax1 = Convert.ToDecimal(dtSpeed.AsEnumerable().Select(r => r.Field<double>("YValues")).DefaultIfEmpty(0).Max());
                if (MaxYValue < iMax1) MaxYValue = iMax1;
                iMax1 = Convert.ToDecimal(dtTemperature.AsEnumerable().Select(r => r.Field<double>("YValues")).DefaultIfEmpty(0).Max());
                if (MaxYValue < iMax1) MaxYValue = iMax1;
                iMax1 = Convert.ToDecimal(dtPower.AsEnumerable().Select(r => r.Field<double>("YValues")).DefaultIfEmpty(0).Max());
                if (MaxYValue < iMax1) MaxYValue = iMax1;
                iMax1 = Convert.ToDecimal(dtCurrent.AsEnumerable().Select(r => r.Field<double>("YValues")).DefaultIfEmpty(0).Max());
                if (MaxYValue < iMax1) MaxYValue = iMax1;

                return true;

            }
            catch { throw; }
        }

        /// <summary>
        /// Removes each row whose XValues equals that of the row before it, comparing text forms
        /// and keeping the first row of each run. It then renumbers ValueIndex to 0..n-1 in every
        /// table. Only adjacent repeats are removed.
        /// </summary>
        private void DeletebyXRepeat()
        {
            try
            {
                #region Delete repeat X
                // Walking backwards keeps the indices of unvisited rows valid after RemoveAt.
                // Example: X values 0,1,1,2 lose the second 1 at i 2, leaving 0,1,2.
                for (int i = dtPressure.Rows.Count - 1; i > 0; i--)
                {
                    if (dtPressure.Rows[i]["XValues"].ToString() == dtPressure.Rows[i - 1]["XValues"].ToString())
                    {
                        dtPressure.Rows.RemoveAt(i);
                    }
                }
                // Renumbering makes ValueIndex equal the row position, which becomes the point
                // index once DataBind adds the rows in order; the cursor code indexes Points with
                // it.
                for (int i = 0; i < dtPressure.Rows.Count; i++)
                {
                    dtPressure.Rows[i]["ValueIndex"] = i;
                }
                for (int j = dtSpeed.Rows.Count - 1; j > 0; j--)
                {
                    if (dtSpeed.Rows[j]["XValues"].ToString() == dtSpeed.Rows[j - 1]["XValues"].ToString())
                    {
                        dtSpeed.Rows.RemoveAt(j);
                    }
                }
                for (int j = 0; j < dtSpeed.Rows.Count; j++)
                {
                    dtSpeed.Rows[j]["ValueIndex"] = j;
                }
                for (int j = dtTemperature.Rows.Count - 1; j > 0; j--)
                {
                    if (dtTemperature.Rows[j]["XValues"].ToString() == dtTemperature.Rows[j - 1]["XValues"].ToString())
                    {
                        dtTemperature.Rows.RemoveAt(j);
                    }
                }
                for (int j = 0; j < dtTemperature.Rows.Count; j++)
                {
                    dtTemperature.Rows[j]["ValueIndex"] = j;
                }
                for (int j = dtPower.Rows.Count - 1; j > 0; j--)
                {
                    if (dtPower.Rows[j]["XValues"].ToString() == dtPower.Rows[j - 1]["XValues"].ToString())
                    {
                        dtPower.Rows.RemoveAt(j);
                    }
                }
                for (int j = 0; j < dtPower.Rows.Count; j++)
                {
                    dtPower.Rows[j]["ValueIndex"] = j;
                }
                for (int j = dtCurrent.Rows.Count - 1; j > 0; j--)
                {
                    if (dtCurrent.Rows[j]["XValues"].ToString() == dtCurrent.Rows[j - 1]["XValues"].ToString())
                    {
                        dtCurrent.Rows.RemoveAt(j);
                    }
                }
                for (int j = 0; j < dtCurrent.Rows.Count; j++)
                {
                    dtCurrent.Rows[j]["ValueIndex"] = j;
                }
                #endregion
            }
            catch { throw; }
        }

        /// <summary>
        /// Creates the series, collects process boundaries, sets the axes and grids, binds the
        /// ticked tables, then draws the process and constant temperature strips.
        /// InitChartCurveGraph must run first, because it creates the series and, through
        /// SetTemperatureLable, sets bConstantTemperature.
        /// </summary>
        private void BatchCurveGraphLoad()
        {
            try
            {
                InitChartCurveGraph();

                // Shown after the current cursor X as the total X range.
                this.lblTotal.Text = "/" + MaxXValue.ToString();

                #region Create  StripLines
                // Boundaries come from the pressure table only, adding the last row of each
                // ProcessName run and the second-to-last row. Example: names A,A,B,B,C add the X
                // of row 1 (A) and row 3 (B); the final run gets no entry.
                for (int i = 0; i < dtPressure.Rows.Count - 1; i++)
                {
                    if (dtPressure.Rows[i]["ProcessName"].ToString() != dtPressure.Rows[i + 1]["ProcessName"].ToString()
                        || i == dtPressure.Rows.Count - 2)
                    {
                        DicStripLine.Add(int.Parse(dtPressure.Rows[i]["XValues"].ToString()), dtPressure.Rows[i]["ProcessName"].ToString());
                    }
                }
                #endregion
                // The Y grid step is 5 per started hundred of MaxYValue. For example, 230 gives
                // ceiling 3 and a step of 15, 100 gives 5, and 0 gives 0.
                int YGridInterval = 5 * int.Parse(Math.Ceiling(MaxYValue / 100).ToString());

                chartCurveGraph.ChartAreas[0].AxisX.Minimum = 0;
                chartCurveGraph.ChartAreas[0].AxisY.Minimum = 0;
                chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.Enabled = true;
                // Integer division makes the X step grow by 20 per full hundred. MaxXValue 250
                // gives 20 * (1 + 2) = 60, and anything below 100 gives 20.
                chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.Interval = 20 * (1 + (MaxXValue / 100));
                chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
                chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.Enabled = true;
                chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.Interval = YGridInterval;
                chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dash;

                #region Fill Serise Data

                // Only ticked curves are bound, matching InitChartCurveGraph, which creates only
                // ticked series; an unticked series field stays null.
                if (chkPressure.Checked)
                {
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
                #endregion

                #region Dispaly Strip Line

                //重置
                chartCurveGraph.ChartAreas[0].AxisX.StripLines.Clear();
                // The clear above ensures the process, constant and cursor strips added in this
                // request are the only ones on the axis.
                for (int i = 0; i < DicStripLine.Count; i++)
                {
                    StripLine _Axism = new StripLine();
                    _Axism.BackColor = System.Drawing.Color.Red;
                    // The width grows with iCount, so 500 rows give 1.0 axis unit. Subtracting
                    // half the width centres the strip on the boundary; for example, X 120 with
                    // width 1.0 gives an offset of 119.5.
                    _Axism.StripWidth = 0.002 * iCount;//panel width   
                    _Axism.Text = DicStripLine.ElementAt(i).Value;
                    _Axism.IntervalOffset = DicStripLine.ElementAt(i).Key - _Axism.StripWidth / 2;
                    _Axism.ForeColor = Color.Green;
                    _Axism.TextOrientation = TextOrientation.Horizontal;
                    _Axism.TextAlignment = StringAlignment.Far;
                    chartCurveGraph.ChartAreas[0].AxisX.StripLines.Add(_Axism);
                }
                #endregion

                // bConstantTemperature was already set inside InitChartCurveGraph, so the window
                // found there is marked by two yellow strips, one unit wide, centred on
                // ConstantBeginTime and ConstantEndTime.
                if (bConstantTemperature)
                {
                    StringAlignment sTextAlignment = StringAlignment.Center;
                    System.Drawing.Color sColor = System.Drawing.Color.Yellow;
                    StripLine _Axism1 = new StripLine();
                    _Axism1.BackColor = sColor;
                    _Axism1.StripWidth = 1;
                    _Axism1.IntervalOffset = double.Parse(ConstantBeginTime.ToString()) - _Axism1.StripWidth / 2;
                    _Axism1.ForeColor = System.Drawing.Color.Green;
                    _Axism1.TextOrientation = TextOrientation.Horizontal;
                    _Axism1.TextAlignment = sTextAlignment;
                    chartCurveGraph.ChartAreas[0].AxisX.StripLines.Add(_Axism1);

                    StripLine _Axism2 = new StripLine();
                    _Axism2.BackColor = sColor;
                    _Axism2.StripWidth = 1;
                    _Axism2.IntervalOffset = double.Parse(ConstantEndTime.ToString()) - _Axism2.StripWidth / 2;
                    _Axism2.ForeColor = System.Drawing.Color.Green;
                    _Axism2.TextOrientation = TextOrientation.Horizontal;
                    _Axism2.TextAlignment = sTextAlignment;
                    chartCurveGraph.ChartAreas[0].AxisX.StripLines.Add(_Axism2);
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// Builds the legend title from the batch header and temperature summary. It then recreates
        /// one line series per ticked checkbox, named by its localized label so legend entries read
        /// in the page language.
        /// </summary>
        private void InitChartCurveGraph()
        {
            try
            {
                // The begin time is the XTimes text of dtMaxData's first row, or empty when that
                // table has no rows.
                sMainInfo = sBeginTime + (dtMaxData != null && dtMaxData.Rows.Count > 0 ? dtMaxData.Rows[0]["XTimes"].ToString() : "") + Environment.NewLine
                    + sWorkOrderNo + WorkOrderNo + Environment.NewLine
                    + sBatchNo + Batch + Environment.NewLine
                    + sFormulaNo + FormulaNo + Environment.NewLine
                    + sFormulaName + FormulaName + Environment.NewLine;
                // SetTemperatureLable appends the constant temperature section, or returns the
                // header unchanged when no complete window is found.
                string sMsg = SetTemperatureLable(sMainInfo);

                chartCurveGraph.Legends[0].Title = sMsg;
                chartCurveGraph.Legends[0].TitleAlignment = StringAlignment.Near;

                // Series are cleared so each rebuild reflects only the current checkbox state.
                chartCurveGraph.Series.Clear();

                // One line width is shared by all five series.
                int iWidth = 1;//curve width

                #region pressure
                //pressure
                if (chkPressure.Checked)
                {
                    PressureSeries = new Series(sPressure);
                    PressureSeries.BorderWidth = iWidth;
                    PressureSeries.Color = Color.FromArgb(0, 0x33, 0xff);
                    PressureSeries.ChartType = SeriesChartType.Line;
                    chartCurveGraph.Series.Add(PressureSeries);
                }
                #endregion

                #region speed
                //speed
                if (chkSpeed.Checked)
                {
                    SpeedSeries = new Series(sSpeed);
                    SpeedSeries.BorderWidth = iWidth;
                    SpeedSeries.Color = Color.FromArgb(0x33, 0xff, 0x33);
                    SpeedSeries.ChartType = SeriesChartType.Line;
                    chartCurveGraph.Series.Add(SpeedSeries);
                }
                #endregion

                #region temperature
                if (chkTemperature.Checked)
                {
                    TemperatureSeries = new Series(sTemperature);
                    TemperatureSeries.BorderWidth = iWidth;
                    TemperatureSeries.Color = Color.FromArgb(0xff, 0, 0);
                    TemperatureSeries.ChartType = SeriesChartType.Line;
                    chartCurveGraph.Series.Add(TemperatureSeries);
                }
                #endregion

                #region power
                //power
                if (chkPower.Checked)
                {
                    PowerSeries = new Series(sPower);
                    PowerSeries.BorderWidth = iWidth;
                    PowerSeries.Color = Color.FromArgb(0x66, 0xff, 0xff);
                    PowerSeries.ChartType = SeriesChartType.Line;
                    chartCurveGraph.Series.Add(PowerSeries);
                }
                #endregion

                #region current
                //current
                if (chkCurrent.Checked)
                {
                    CurrentSeries = new Series(sCurrent);
                    CurrentSeries.BorderWidth = iWidth;
                    CurrentSeries.Color = Color.FromArgb(0xff, 0x3c, 0x9d);
                    CurrentSeries.ChartType = SeriesChartType.Line;
                    chartCurveGraph.Series.Add(CurrentSeries);
                }
                #endregion

                // The X axis is titled in seconds, matching the "s" suffix used in the temperature
                // summary.
                chartCurveGraph.ChartAreas[0].AxisX.Title = "(s)";
            }
            catch { throw; }
        }


        /// <summary>
        /// Temperature information
        /// </summary>
        private string SetTemperatureLable(string MainInfo)
        {
            // Finds the constant temperature window among temperature rows with ProcessType 12,
            // clamps its start with the setting time from mwsGetConstantTemperatureSettingTime,
            // and appends begin, end, lowest and highest lines. The section is returned only when
            // the lowest/highest lookup succeeds; otherwise MainInfo comes back as passed in.
            try
            {
                if (dtTemperature != null && dtTemperature.Rows.Count >= 0)
                {
                    string sMsg = MainInfo + Environment.NewLine
                               + sConstantTemperatureMixing + Environment.NewLine;

                    // Sorting by XValues makes the first row the window start and the last row the
                    // window end.
                    DataRow[] arr = dtTemperature.Select("ProcessType=12", "XValues");
                    if (arr != null && arr.Length > 0)
                    {
                        ConstantBeginTime = decimal.Parse(arr[0]["XValues"].ToString());
                        ConstantEndTime = decimal.Parse(arr[arr.Length - 1]["XValues"].ToString());

                        // The service is called only when such rows exist, so batches without them
                        // make a single service call per curve and none here.
                        string sResult = webManageService.mwsGetConstantTemperatureSettingTime(AutoScaleWeb.Common.Mtd.BU_Code,
                            Convert.ToInt32(Session["MachineID"]), WorkOrderNo, Batch.ToString());
                        var dt = JsonConvert.DeserializeObject<DataTable>(sResult);

                        // reDecimal is the first cell of the reply. Example: a window from 100 to
                        // 400 with setting 180 gives 400 - 180 = 220 > 100, so the start moves to
                        // 220. With setting 400 the limit is 0 and the start stays 100. An empty
                        // or unparseable reply leaves the start unchanged.
                        decimal reDecimal = decimal.MinValue;
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            if (decimal.TryParse(dt.Rows[0][0].ToString(), out reDecimal))
                            {
                                if (ConstantBeginTime < ConstantEndTime - reDecimal)
                                {
                                    ConstantBeginTime = ConstantEndTime - reDecimal;
                                }
                            }
                        }
                        sMsg += string.Format("{0}{1}s", sBeginTime, ConstantBeginTime) + Environment.NewLine
                             + string.Format("{0}{1}s", sEndTime, ConstantEndTime) + Environment.NewLine;

                        // Rows from the clamped start onward are sorted by YValues ascending, so
                        // the first is the lowest and the last is the highest reading; their X
                        // values become the times shown in brackets.
                        DataRow[] arr1 = dtTemperature.Select("ProcessType=12 and XValues>=" + ConstantBeginTime, "YValues");
                        if (arr1 != null && arr1.Length > 0)
                        {
                            ConstantLowestTemperature = decimal.Parse(arr1[0]["YValues"].ToString());
                            ConstantHighestTemperature = decimal.Parse(arr1[arr1.Length - 1]["YValues"].ToString());

                            ConstantLowestTemperatureTime = decimal.Parse(arr1[0]["XValues"].ToString());
                            ConstantHighestTemperatureTime = decimal.Parse(arr1[arr1.Length - 1]["XValues"].ToString());

                            sMsg += string.Format("{0}{1}℃ ({2}s)", sLowestTemperature, ConstantLowestTemperature, ConstantLowestTemperatureTime) + Environment.NewLine
                                + string.Format("{0}{1}℃ ({2}s)", sHighestTemperature, ConstantHighestTemperature, ConstantHighestTemperatureTime) + Environment.NewLine;

                            MainInfo = sMsg;

                            // This flag drives the yellow strips in BatchCurveGraphLoad and the
                            // extra temperature markers in chartCurveGraph_CursorPositionChanging.
                            bConstantTemperature = true;
                        }
                    }
                }

            }
            catch { throw; }

            return MainInfo;
        }


        /// <summary>
        /// Snaps an X position to the nearest dtMaxData sample and clears every point's marker and
        /// label. It then highlights the rows with that sample's ValueIndex in each ticked series
        /// and adds the cursor strip. ChartGetDataAdLoad must have run in the same request.
        /// </summary>
        private void chartCurveGraph_CursorPositionChanging(double newPosition)
        {
            try
            {
                int ValueIndex = 0;
                // int.Parse of the double's text succeeds only for whole values; all shown callers
                // pass ints.
                int X = int.Parse(newPosition.ToString());
                // A position past the end is replaced by MaxXValue through one recursive call,
                // which then passes this check.
                if (X > MaxXValue)
                {
                    chartCurveGraph_CursorPositionChanging(MaxXValue);
                    return;
                }

                // GetPositionIndex returns dtMaxData's ValueIndex for the exact or nearest X, so
                // this branch is taken whenever dtMaxData has rows.
                int iPositionIndex = GetPositionIndex(X);

                if (iPositionIndex >= 0)
                {
                    //调整折线图
                    #region 清除之前的点样式
                    //　折线の点の大きさとか
                    if (chkPressure.Checked && PressureSeries != null)
                    {
                        // Resetting every point first leaves only the current cursor point marked
                        // and labelled.
                        PressureSeries.Points.ToList().ForEach(P => { P.MarkerStyle = MarkerStyle.None; });
                        PressureSeries.Points.ToList().ForEach(P => { P.Label = ""; });
                        PressureSeries.Points.ToList().ForEach(P => { P.LabelBackColor = Color.Transparent; });
                    }

                    if (chkSpeed.Checked && SpeedSeries != null)
                    {
                        SpeedSeries.Points.ToList().ForEach(P => { P.MarkerStyle = MarkerStyle.None; });
                        SpeedSeries.Points.ToList().ForEach(P => { P.Label = ""; });
                        SpeedSeries.Points.ToList().ForEach(P => { P.LabelBackColor = Color.Transparent; });
                    }

                    if (chkTemperature.Checked && TemperatureSeries != null)
                    {
                        TemperatureSeries.Points.ToList().ForEach(P => { P.MarkerStyle = MarkerStyle.None; });
                        TemperatureSeries.Points.ToList().ForEach(P => { P.Label = ""; });
                        TemperatureSeries.Points.ToList().ForEach(P => { P.LabelBackColor = Color.Transparent; });
                    }

                    if (chkPower.Checked && PowerSeries != null)
                    {
                        PowerSeries.Points.ToList().ForEach(P => { P.MarkerStyle = MarkerStyle.None; });
                        PowerSeries.Points.ToList().ForEach(P => { P.Label = ""; });
                        PowerSeries.Points.ToList().ForEach(P => { P.LabelBackColor = Color.Transparent; });
                    }

                    if (chkCurrent.Checked && CurrentSeries != null)
                    {
                        CurrentSeries.Points.ToList().ForEach(P => { P.MarkerStyle = MarkerStyle.None; });
                        CurrentSeries.Points.ToList().ForEach(P => { P.Label = ""; });
                        CurrentSeries.Points.ToList().ForEach(P => { P.LabelBackColor = Color.Transparent; });
                    }
                    #endregion

                    DataRow[] arr = null;
                    string sWhere = "ValueIndex=" + iPositionIndex.ToString();
                    arr = dtMaxData.Select(sWhere);
                    // X is replaced with the sample's own X, so ViewState always stores an X
                    // present in dtMaxData.
                    X = int.Parse(arr[0]["XValues"].ToString());
                    // The other curves are matched by the same ValueIndex, meaning the same row
                    // position rather than the same X. A curve with fewer rows has no match and
                    // gets no highlight or legend value.
                    arr = dtPressure.Select(sWhere);
                    #region
                    if (chkPressure.Checked && PressureSeries != null && dtPressure != null && arr != null && arr.Length > 0)
                    {
                        PressureSeries.LegendText = sPressure + ":" + arr[0]["YValues"].ToString();

                        // ValueIndex equals the point index because DeletebyXRepeat renumbered the
                        // rows and DataBind added them in order.
                        ValueIndex = int.Parse(arr[0]["ValueIndex"].ToString());
                        //调整折线图
                        PressureSeries.Points[ValueIndex].MarkerSize = MarkerSize;
                        PressureSeries.Points[ValueIndex].MarkerStyle = MarkerStyle;
                        //恢复原本的颜色、显示数据
                        PressureSeries.Points[ValueIndex].Label = arr[0]["YValues"].ToString();
                        PressureSeries.Points[ValueIndex].LabelBackColor = Color.AliceBlue;
                    }
                    #endregion
                    //speed
                    arr = dtSpeed.Select(sWhere);
                    // The legend text carries the current reading, for example "Speed:1200" when
                    // the matched row's YValues is 1200.
                    if (chkSpeed.Checked && SpeedSeries != null && dtSpeed != null && arr != null && arr.Length > 0)
                    {
                        SpeedSeries.LegendText = sSpeed + ":" + arr[0]["YValues"].ToString();

                        ValueIndex = int.Parse(arr[0]["ValueIndex"].ToString());
                        //调整折线图
                        SpeedSeries.Points[ValueIndex].MarkerSize = MarkerSize;
                        SpeedSeries.Points[ValueIndex].MarkerStyle = MarkerStyle;
                        //恢复原本的颜色、显示数据
                        SpeedSeries.Points[ValueIndex].Label = arr[0]["YValues"].ToString();
                        SpeedSeries.Points[ValueIndex].LabelBackColor = Color.AliceBlue;
                    }
                    //temperature
                    arr = dtTemperature.Select(sWhere);
                    if (chkTemperature.Checked && TemperatureSeries != null && dtTemperature != null && arr != null && arr.Length > 0)
                    {
                        TemperatureSeries.LegendText = sTemperature + ":" + arr[0]["YValues"].ToString();

                        ValueIndex = int.Parse(arr[0]["ValueIndex"].ToString());
                        //调整折线图
                        TemperatureSeries.Points[ValueIndex].MarkerSize = MarkerSize;
                        TemperatureSeries.Points[ValueIndex].MarkerStyle = MarkerStyle;
                        //恢复原本的颜色、显示数据
                        TemperatureSeries.Points[ValueIndex].Label = arr[0]["YValues"].ToString();
                        TemperatureSeries.Points[ValueIndex].LabelBackColor = Color.AliceBlue;
                    }

                    // The window's lowest and highest temperature points are marked on every
                    // cursor move with an "X,Y" label, wherever the cursor is. Each time is mapped
                    // through GetPositionIndex on dtMaxData, and the resulting ValueIndex is
                    // looked up in dtTemperature.
                    if (bConstantTemperature)
                    {
                        DataRow[] arrConstant = null;
                        string sWhereConstant = string.Empty;

                        int iPositionIndexConstant;
                        //最低恒温
                        iPositionIndexConstant = GetPositionIndex(int.Parse(ConstantLowestTemperatureTime.ToString()));
                        sWhereConstant = "ValueIndex=" + iPositionIndexConstant.ToString();
                        arrConstant = dtTemperature.Select(sWhereConstant);
                        if (TemperatureSeries != null && arrConstant != null && arrConstant.Length > 0)
                        {
                            ValueIndex = int.Parse(arrConstant[0]["ValueIndex"].ToString());
                            //调整折线图
                            TemperatureSeries.Points[ValueIndex].MarkerSize = MarkerSize;
                            TemperatureSeries.Points[ValueIndex].MarkerStyle = MarkerStyle;
                            //恢复原本的颜色、显示数据
                            TemperatureSeries.Points[ValueIndex].LabelBackColor = Color.AliceBlue;
                            TemperatureSeries.Points[ValueIndex].LabelForeColor = Color.DarkBlue;
                            // Unlike the cursor labels, these show both X and Y in dark blue text.
                            TemperatureSeries.Points[ValueIndex].Label = arrConstant[0]["XValues"].ToString() + "," + arrConstant[0]["YValues"].ToString();
                        }

                        //最高恒温
                        iPositionIndexConstant = GetPositionIndex(int.Parse(ConstantHighestTemperatureTime.ToString()));
                        sWhereConstant = "ValueIndex=" + iPositionIndexConstant.ToString();
                        arrConstant = dtTemperature.Select(sWhereConstant);
                        if (TemperatureSeries != null && arrConstant != null && arrConstant.Length > 0)
                        {
                            ValueIndex = int.Parse(arrConstant[0]["ValueIndex"].ToString());
                            //调整折线图
                            TemperatureSeries.Points[ValueIndex].MarkerSize = MarkerSize;
                            TemperatureSeries.Points[ValueIndex].MarkerStyle = MarkerStyle;
                            //恢复原本的颜色、显示数据
                            TemperatureSeries.Points[ValueIndex].LabelBackColor = Color.AliceBlue;
                            TemperatureSeries.Points[ValueIndex].LabelForeColor = Color.DarkBlue;
                            TemperatureSeries.Points[ValueIndex].Label = arrConstant[0]["XValues"].ToString() + "," + arrConstant[0]["YValues"].ToString();
                        }
                    }

                    //power
                    arr = dtPower.Select(sWhere);
                    if (chkPower.Checked && PowerSeries != null && dtPower != null && arr != null && arr.Length > 0)
                    {
                        PowerSeries.LegendText = sPower + ":" + arr[0]["YValues"].ToString();

                        ValueIndex = int.Parse(arr[0]["ValueIndex"].ToString());
                        //调整折线图
                        PowerSeries.Points[ValueIndex].MarkerSize = MarkerSize;
                        PowerSeries.Points[ValueIndex].MarkerStyle = MarkerStyle;
                        //恢复原本的颜色、显示数据
                        PowerSeries.Points[ValueIndex].Label = arr[0]["YValues"].ToString();
                        PowerSeries.Points[ValueIndex].LabelBackColor = Color.AliceBlue;
                    }
                    //Current
                    arr = dtCurrent.Select(sWhere);
                    if (chkCurrent.Checked && CurrentSeries != null && dtCurrent != null && arr != null && arr.Length > 0)
                    {
                        CurrentSeries.LegendText = sCurrent + ":" + arr[0]["YValues"].ToString();

                        ValueIndex = int.Parse(arr[0]["ValueIndex"].ToString());
                        //调整折线图
                        CurrentSeries.Points[ValueIndex].MarkerSize = MarkerSize;
                        CurrentSeries.Points[ValueIndex].MarkerStyle = MarkerStyle;
                        //恢复原本的颜色、显示数据
                        CurrentSeries.Points[ValueIndex].Label = arr[0]["YValues"].ToString();
                        CurrentSeries.Points[ValueIndex].LabelBackColor = Color.AliceBlue;
                    }

                    //记录当前的X位置
                    ViewState["CurrentCursorX"] = X;
                    // The text box shows the snapped X; the value is then read back from ViewState
                    // and drawn as the black cursor strip after the strips from
                    // BatchCurveGraphLoad.
                    this.txtCurrentCursorX.Text = X.ToString();


                    int CurrentCursorX = Convert.ToInt32(ViewState["CurrentCursorX"].ToString());
                    SetChartStripLine(CurrentCursorX);
                }
            }
            catch { throw; }
        }


        /// <summary>
        /// Adds a black strip of width 0.002 * iCount that starts at position. Unlike the process
        /// strips, the offset is not shifted by half the width, so the strip extends to the right
        /// of the X.
        /// </summary>
        private void SetChartStripLine(double position)
        {
            try
            {
                StripLine _Axism = new StripLine();
                _Axism.BackColor = System.Drawing.Color.Black;
                _Axism.StripWidth = 0.002 * iCount;
                _Axism.Text = "";
                _Axism.IntervalOffset = position;
                _Axism.ForeColor = Color.Green;
                _Axism.TextOrientation = TextOrientation.Horizontal;
                _Axism.TextAlignment = StringAlignment.Far;
                chartCurveGraph.ChartAreas[0].AxisX.StripLines.Add(_Axism);
            }
            catch { throw; }
        }


        /// <summary>
        /// Get Position row index with max data
        /// </summary>
        /// <param name="position"></param>
        private int GetPositionIndex(int position)
        {
            try
            {
                // Returns dtMaxData's ValueIndex for position, or for the nearest X when none
                // matches. Example: with samples at 10 and 14, position 11 picks 10, and position
                // 12 is a tie that picks 14, since only a strictly smaller distance chooses the
                // lower one.
                var sWhere = "XValues=" + position.ToString();
                DataRow[] arr = dtMaxData.Select(sWhere);
                if (arr == null || arr.Length < 1)
                {
                    // Below the first sample only arrGreater has rows, and above the last only
                    // arrLess does, so the end sample is used. An empty dtMaxData leaves both
                    // arrays empty and the index access throws.
                    string sWhereLess = "XValues<" + position.ToString();
                    string sWhereGreater = "XValues>" + position.ToString();
                    DataRow[] arrLess = dtMaxData.Select(sWhereLess, "XValues desc");
                    DataRow[] arrGreater = dtMaxData.Select(sWhereGreater, "XValues");
                    if (arrLess.Length < 1)
                    {
                        position = int.Parse(arrGreater[0]["XValues"].ToString());
                    }
                    else if (arrGreater.Length < 1)
                    {
                        position = int.Parse(arrLess[0]["XValues"].ToString());
                    }
                    else
                    {
                        int minV1 = int.Parse(arrLess[0]["XValues"].ToString());
                        int maxV1 = int.Parse(arrGreater[0]["XValues"].ToString());
                        if (Math.Abs(position - minV1) < Math.Abs(position - maxV1))
                        {
                            position = minV1;
                        }
                        else
                        {
                            position = maxV1;
                        }
                    }
                }
                // The second lookup converts the chosen X into its ValueIndex.
                sWhere = "XValues=" + position.ToString();
                arr = dtMaxData.Select(sWhere);
                return int.Parse(arr[0]["ValueIndex"].ToString());
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Unticking the last checkbox ticks it again so at least one series is always drawn. The
        /// chart is then rebuilt and the stored cursor restored.
        /// </summary>
        protected void chkPressure_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!chkPressure.Checked && !chkTemperature.Checked && !chkPower.Checked && !chkSpeed.Checked && !chkCurrent.Checked)
                {
                    chkPressure.Checked = true;
                }
                if (!ChartGetDataAdLoad()) return;

                int CurrentCursorX = Convert.ToInt32(ViewState["CurrentCursorX"].ToString());
                chartCurveGraph_CursorPositionChanging(CurrentCursorX);
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }

        /// <summary>
        /// Same rule as chkPressure_CheckedChanged, re-ticking speed when every box is clear.
        /// </summary>
        protected void chkSpeed_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!chkPressure.Checked && !chkTemperature.Checked && !chkPower.Checked && !chkSpeed.Checked && !chkCurrent.Checked)
                {
                    chkSpeed.Checked = true;
                }
                if (!ChartGetDataAdLoad()) return;

                int CurrentCursorX = Convert.ToInt32(ViewState["CurrentCursorX"].ToString());
                chartCurveGraph_CursorPositionChanging(CurrentCursorX);
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }

        /// <summary>
        /// Same rule, re-ticking temperature when every box is clear.
        /// </summary>
        protected void chkTemperature_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!chkPressure.Checked && !chkTemperature.Checked && !chkPower.Checked && !chkSpeed.Checked && !chkCurrent.Checked)
                {
                    chkTemperature.Checked = true;
                }
                if (!ChartGetDataAdLoad()) return;

                int CurrentCursorX = Convert.ToInt32(ViewState["CurrentCursorX"].ToString());
                chartCurveGraph_CursorPositionChanging(CurrentCursorX);
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }

        /// <summary>
        /// Same rule, re-ticking power when every box is clear.
        /// </summary>
        protected void chkPower_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!chkPressure.Checked && !chkTemperature.Checked && !chkPower.Checked && !chkSpeed.Checked && !chkCurrent.Checked)
                {
                    chkPower.Checked = true;
                }
                if (!ChartGetDataAdLoad()) return;

                int CurrentCursorX = Convert.ToInt32(ViewState["CurrentCursorX"].ToString());
                chartCurveGraph_CursorPositionChanging(CurrentCursorX);
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }

        /// <summary>
        /// Same rule, re-ticking current when every box is clear.
        /// </summary>
        protected void chkCurrent_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!chkPressure.Checked && !chkTemperature.Checked && !chkPower.Checked && !chkSpeed.Checked && !chkCurrent.Checked)
                {
                    chkCurrent.Checked = true;
                }
                if (!ChartGetDataAdLoad()) return;

                int CurrentCursorX = Convert.ToInt32(ViewState["CurrentCursorX"].ToString());
                chartCurveGraph_CursorPositionChanging(CurrentCursorX);
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }

        /// <summary>
        /// Rebuilds the chart with the current cursor and saves it as a JPEG under BatchCurve in
        /// the application folder. It then sends the bytes as a download and deletes the folder
        /// before ending the response.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ChartGetDataAdLoad()) return;

                int CurrentCursorX = Convert.ToInt32(ViewState["CurrentCursorX"].ToString());
                chartCurveGraph_CursorPositionChanging(CurrentCursorX);

                // Each export uses a fresh GUID folder, so concurrent exports write to separate
                // folders.
                string sFilePath = AppDomain.CurrentDomain.BaseDirectory + "BatchCurve\\" + Guid.NewGuid().ToString("N") + "\\";
                if (!System.IO.Directory.Exists(sFilePath))
                {
                    System.IO.Directory.CreateDirectory(sFilePath);
                }
                else
                {
                    System.IO.Directory.Delete(sFilePath, true);
                    System.IO.Directory.CreateDirectory(sFilePath);
                }
                // The file name uses the server's local date and time in the yyyyMMdd and HHmmss
                // formats.
                string sFileName = "BatchCurveGraph_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss") + ".Jpeg";
                sFilePath += sFileName;
                chartCurveGraph.SaveImage(sFilePath, ChartImageFormat.Jpeg);

                Response.Clear();
                Response.ContentType = "image/jpeg";
                Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName);
                // The bytes are read into memory before the folder is deleted, so deleting it does
                // not affect what is written.
                Response.BinaryWrite(System.IO.File.ReadAllBytes(sFilePath));
                // Cutting the file name off the end of the path leaves the GUID folder, which is
                // removed with its contents.
                System.IO.Directory.Delete(sFilePath.Substring(0, sFilePath.Length - sFileName.Length), true);
                // Ending the response stops page processing so no markup is appended to the image
                // bytes.
                Response.End();
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }

        #endregion


        /// <summary>
        /// Closes the message popup through client script registered on UpdatePanel1; errors are
        /// shown with ShowSysMsg.
        /// </summary>
        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');", true);

            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }

        /// <summary>
        /// Opens the message info popup through client script registered on UpdatePanel1.
        /// </summary>
        protected void btnMessage_Click(object sender, EventArgs e)
        {
            try
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }


}
