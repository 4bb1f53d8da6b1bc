/*
 * Shows two recorded batch curves of the same type on one chart, lets the user step a cursor
 * through their points while reading both curves' values there, and exports the chart as a JPEG.
 * Query-string values from the first load are kept in hidden fields, and the cursor's X is kept in
 * ViewState, because every postback rebuilds everything. On each request ChartGetDataAdLoad reads
 * the hidden fields, Initialize_Param loads captions, GetChartDataSource fetches and cleans both
 * point tables and finds the maxima, and BatchCurveGraphLoad creates and binds the series. Only
 * after that can chartCurveGraph_CursorPositionChanging snap a requested X to a point of
 * dtMaxData, highlight the point at the same index in each curve and draw a strip line there. The
 * step buttons move one point index through dtMaxData, and export redraws at the saved X before
 * saving the image.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Windows.Forms;

using System.Threading;
using AutoScaleWeb.Common;
using Newtonsoft.Json;

namespace AutoScaleWeb.WebPage
{
    public partial class mws_Rpt_WOBatchCurveComparison : page_template.BasePage
    {
        /// <summary>
        /// Caption prefixes for the legend title; Initialize_Param replaces them with
        /// language-table text plus a colon, and these English values remain only when no matching
        /// row exists.
        /// </summary>
        string sWorkOrderNo = "W/O No:";
        string sBatchNo = "Batch:";
        string sFormulaNo = "Formula No:";
        string sFormulaName = "Formula Name:";
        /// <summary>
        /// Names of the two chart series and the prefix of their legend text; the fallback has no
        /// trailing colon, whereas text found in the language table gets one.
        /// </summary>
        string Curve1 = "Curve1";
        string Curve2 = "Curve2";

        /// <summary>
        /// Identity of the first compared batch, copied from the hidden fields on every request by
        /// ChartGetDataAdLoad, since page fields do not survive a postback.
        /// </summary>
        string WorkOrderNo1 = string.Empty;
        /// <summary>
        /// Stays 0 when hidBatch1 is blank, but ChartGetDataAdLoad then returns false before the
        /// value is used.
        /// </summary>
        int Batch1;
        string FormulaNo1 = string.Empty;
        string FormulaName1 = string.Empty;

        string WorkOrderNo2 = string.Empty;
        int Batch2;
        string FormulaNo2 = string.Empty;
        string FormulaName2 = string.Empty;

        /// <summary>
        /// CurveType selects the data query in GetChartDataSource and must be one of five names
        /// there; CurveTypeText is only shown as the first line of the legend title.
        /// </summary>
        string CurveType = string.Empty;
        string CurveTypeText = string.Empty;

        /// <summary>
        /// Largest Y of both curves, set by GetChartDataSource and used to size the Y grid
        /// interval.
        /// </summary>
        decimal MaxYValue = 1;
        string sMainInfo = "";
        Dictionary<int, string> DicStripLine = new Dictionary<int, string>();

        /// <summary>
        /// Marker size and shape given only to the currently selected point of each curve; every
        /// other point has its marker reset to None.
        /// </summary>
        int MarkerSize = 5;
        System.Web.UI.DataVisualization.Charting.MarkerStyle MarkerStyle = System.Web.UI.DataVisualization.Charting.MarkerStyle.Circle;


        /// <summary>
        /// Recreated by InitChartCurveGraph on each load, so within a request they are null until
        /// BatchCurveGraphLoad has run.
        /// </summary>
        System.Web.UI.DataVisualization.Charting.Series CurveSeries1;
        System.Web.UI.DataVisualization.Charting.Series CurveSeries2;


        /// <summary>
        /// Point tables of the two curves after DeletebyXRepeat, each row carrying XValues, YValues
        /// and a ValueIndex equal to its position in the table and in the bound series.
        /// </summary>
        System.Data.DataTable dtCurveSeries1;
        System.Data.DataTable dtCurveSeries2;

        /// <summary>
        /// Whichever of the two tables reaches the larger maximum X (the first on a tie); cursor
        /// stepping and snapping are done against its rows only.
        /// </summary>
        System.Data.DataTable dtMaxData;

        /// <summary>
        /// The larger of the two tables' row counts; btnAdd_Click uses iCount - 1 as its last step
        /// index and SetChartStripLine scales the cursor width by it.
        /// </summary>
        int iCount = 0;//曲线点个数

        /// <summary>
        /// Largest X across both curves; the cursor is clamped to it and lblTotal shows it as the
        /// total.
        /// </summary>
        int MaxXValue = 0;

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any exception, including a missing query parameter whose null ToString() throws,
            // ends in a popup message instead of an error page.
            try
            {
                if (!Page.IsPostBack)
                {
                    // When IsMachineStart reports false, message A0011 is shown and nothing is
                    // loaded, leaving the hidden fields empty so later postbacks also fail the
                    // required-field check and draw nothing.
                    if (!IsMachineStart())
                    {
                        string sMsg = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = sMsg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }                    
                    //后台判断机台号WOBID
                    hidWorkOrderNo1.Value = Server.UrlDecode(Request.QueryString["WorkOrderNo1"].ToString());
                    hidBatch1.Value = Server.UrlDecode(Request.QueryString["Batch1"].ToString());
                    hidFCode1.Value = Server.UrlDecode(Request.QueryString["FCode1"].ToString());
                    hidFName1.Value = Server.UrlDecode(Request.QueryString["FName1"].ToString());

                    // These values live in hidden fields so every postback can query both curves
                    // again without the query string.
                    hidWorkOrderNo2.Value = Server.UrlDecode(Request.QueryString["WorkOrderNo2"].ToString());
                    hidBatch2.Value = Server.UrlDecode(Request.QueryString["Batch2"].ToString());
                    hidFCode2.Value = Server.UrlDecode(Request.QueryString["FCode2"].ToString());
                    hidFName2.Value = Server.UrlDecode(Request.QueryString["FName2"].ToString());

                    hidCurveType.Value = Server.UrlDecode(Request.QueryString["CurveType"].ToString());
                    hidCurveTypeText.Value = Server.UrlDecode(Request.QueryString["CurveTypeText"].ToString());
                    this.ViewState["CurrentCursorX"] = 0;
                    if (ChartGetDataAdLoad())//给曲线赋值
                    {
                        // The cursor starts at X = 0; the call snaps it to the nearest existing X
                        // of dtMaxData and stores that value back into ViewState.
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
        /// 向前移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSubtract_Click(object sender, EventArgs e)
        {
            try
            {
                // The chart and its tables are rebuilt from scratch on each postback, because the
                // fields and series of the previous request are gone.
                if (ChartGetDataAdLoad())//给曲线赋值
                {
                    // Steps by point ordinal, not by X distance: the saved X is found in dtMaxData
                    // and the row with ValueIndex one lower supplies the new X. Example: X values
                    // 0, 5, 12 with the cursor at 12 (index 2) move it to 5.
                    int X_Value = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());
                    int newX_Value = 0;
                    string filterexpress = "XValues=" + X_Value.ToString();
                    DataRow[] drs = dtMaxData.Select(filterexpress);
                    if (drs != null && drs.Length > 0)
                    {
                        int Index = int.Parse(drs[0]["ValueIndex"].ToString());
                        // At the first point (index 0) the click does nothing.
                        if (Index <= 0)
                        {
                            return;
                        }
                        else
                        {
                            filterexpress = "ValueIndex=" + (Index - 1).ToString();
                            DataRow[] drs1 = dtMaxData.Select(filterexpress);
                            if (drs1 != null && drs1.Length > 0)
                            {
                                newX_Value = int.Parse(drs1[0]["XValues"].ToString());
                                // 根据选择XValues绘图
                                chartCurveGraph_CursorPositionChanging(newX_Value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }

        /// <summary>
        /// 向后移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (ChartGetDataAdLoad())//给曲线赋值
                {
                    // Same lookup as btnSubtract_Click, moving to the row with ValueIndex one
                    // higher.
                    int X_Value = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());
                    int newX_Value = 0;
                    string filterexpress = "XValues=" + X_Value.ToString();
                    DataRow[] drs = dtMaxData.Select(filterexpress);
                    if (drs != null && drs.Length > 0)
                    {
                        int Index = int.Parse(drs[0]["ValueIndex"].ToString());
                        // Stops at iCount - 1, the larger row count of the two tables; if
                        // dtMaxData is the table with fewer rows, the lookup of Index + 1 at its
                        // last row finds nothing and the cursor stays put.
                        if (Index >= iCount-1)
                        {
                            return;
                        }
                        else
                        {
                            filterexpress = "ValueIndex=" + (Index + 1).ToString();
                            DataRow[] drs1 = dtMaxData.Select(filterexpress);
                            if (drs1 != null && drs1.Length > 0)
                            {
                                newX_Value = int.Parse(drs1[0]["XValues"].ToString());
                                // 根据选择XValues绘图
                                chartCurveGraph_CursorPositionChanging(newX_Value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }
        /// <summary>
        /// Refills every field from the hidden controls, then runs Initialize_Param,
        /// GetChartDataSource and BatchCurveGraphLoad in that order, so captions exist before the
        /// series are named and the maxima exist before the axes are sized. Returns true only when
        /// both curves were loaded and bound.
        /// </summary>
        private bool ChartGetDataAdLoad()
        {
            try
            {
                WorkOrderNo1 = hidWorkOrderNo1.Value;
                string sBatch = hidBatch1.Value;
                // Batch is parsed only when present; a non-numeric value makes Convert.ToInt32
                // throw, and the calling handler shows it as a popup.
                if (!string.IsNullOrWhiteSpace(sBatch))
                {
                    Batch1 = Convert.ToInt32(sBatch);
                }
                FormulaNo1 = hidFCode1.Value;
                FormulaName1 = hidFName1.Value;

                WorkOrderNo2 = hidWorkOrderNo2.Value;
                string sBatch2 = hidBatch2.Value;
                if (!string.IsNullOrWhiteSpace(sBatch2))
                {
                    Batch2 = Convert.ToInt32(sBatch2);
                }
                FormulaNo2 = hidFCode2.Value;
                FormulaName2 = hidFName2.Value;

                CurveType = hidCurveType.Value;
                CurveTypeText = hidCurveTypeText.Value;
                // A blank value in any of the six required fields returns false without touching
                // the chart, as happens after a first load where IsMachineStart failed.
                if (string.IsNullOrWhiteSpace(WorkOrderNo1) || string.IsNullOrWhiteSpace(sBatch)
                    || string.IsNullOrWhiteSpace(WorkOrderNo2) || string.IsNullOrWhiteSpace(sBatch2)
                    || string.IsNullOrWhiteSpace(CurveType) || string.IsNullOrWhiteSpace(CurveTypeText))
                {
                    return false;
                }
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
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up each caption in dtLang by its ControlName code and takes ControlText with a
        /// colon appended, keeping the field's English default when the code has no row.
        /// </summary>
        private void Initialize_Param()
        {
            try
            {
                DataRow[] drTemp = null;
                //语言包加载
                drTemp = dtLang.Select("ControlName='W0010'");
                sWorkOrderNo = drTemp.Length > 0 ? drTemp[0]["ControlText"].ToString() + ":" : "W/O No:";
                drTemp = dtLang.Select("ControlName='W0082'");
                sBatchNo = drTemp.Length > 0 ? drTemp[0]["ControlText"].ToString() + ":" : "Batch:";
                drTemp = dtLang.Select("ControlName='W0028'");
                sFormulaNo = drTemp.Length > 0 ? drTemp[0]["ControlText"].ToString() + ":" : "Formula No:";
                drTemp = dtLang.Select("ControlName='W0034'");
                sFormulaName = drTemp.Length > 0 ? drTemp[0]["ControlText"].ToString() + ":" : "Formula Name:";

                drTemp = dtLang.Select("ControlName='W0206'");
                Curve1 = drTemp.Length > 0 ? drTemp[0]["ControlText"].ToString() + ":" : "Curve1";
                drTemp = dtLang.Select("ControlName='W0207'");
                Curve2 = drTemp.Length > 0 ? drTemp[0]["ControlText"].ToString() + ":" : "Curve2";

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fetches both curves as JSON through webManageService.mwsGetCurveValues and deserializes
        /// each into a DataTable; both calls use the same curve type, BU code and session MachineID
        /// and differ only in work order and batch.
        /// </summary>
        public bool GetChartDataSource()
        {
            try
            {
                DataTable dt = null;
                DataTable dt1 = null; 
                // An unknown CurveType returns false with no message and leaves the chart as it
                // is.
                switch (CurveType)
                {
                    case "Pressure":
                        dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetCurveValues("Pressure", Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo1, Batch1.ToString()));
                        dt1 = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetCurveValues("Pressure", Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo2, Batch2.ToString()));
                        
                        break;
                    case "Speed":
                        dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetCurveValues("Speed", Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo1, Batch1.ToString()));
                        dt1 = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetCurveValues("Speed", Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo2, Batch2.ToString()));
                      
                        break;
                    case "Temperature":
                        dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetCurveValues("Temperature", Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo1, Batch1.ToString()));
                        dt1 = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetCurveValues("Temperature", Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo2, Batch2.ToString()));
                        
                        break;
                    case "Power":
                        dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetCurveValues("Power", Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo1, Batch1.ToString()));
                        dt1 = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetCurveValues("Power", Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo2, Batch2.ToString()));
                       
                        break;
                    case "Current":
                        dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetCurveValues("Current", Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo1, Batch1.ToString()));
                        dt1 = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetCurveValues("Current", Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo2, Batch2.ToString()));
                        break;
                    default:
                        return false;
                }

                // An empty first curve shows message A0050 and an empty second one A0051; either
                // case resets the total to "/0", clears any existing points and returns false
                // before anything is bound.
                if (dt == null || dt.Rows.Count < 1)
                {
                    lblTotal.Text = "/0";
                    if (CurveSeries1 != null && CurveSeries1.Points.Count > 0)
                    {
                        CurveSeries1.Points.Clear();
                    }
                    if (CurveSeries2 != null && CurveSeries2.Points.Count > 0)
                    {
                        CurveSeries2.Points.Clear();
                    }

                    string sMsg = SysMsg.A0050;
                    ucMessageInfo.lblMessageInfo = sMsg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                    return false;
                }
                if (dt1 == null || dt1.Rows.Count < 1)
                {
                    lblTotal.Text = "/0";
                    if (CurveSeries1 != null && CurveSeries1.Points.Count > 0)
                    {
                        CurveSeries1.Points.Clear();
                    }
                    if (CurveSeries2 != null && CurveSeries2.Points.Count > 0)
                    {
                        CurveSeries2.Points.Clear();
                    }

                    string sMsg = SysMsg.A0051;
                    ucMessageInfo.lblMessageInfo = sMsg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                    return false;
                }

                dtCurveSeries1 = dt;
                dtCurveSeries2 = dt1;
                // Duplicates are removed and ValueIndex renumbered before counting, so the counts
                // and maxima below describe the cleaned tables.
                DeletebyXRepeat();
                int iCount_TempSeries1 = dtCurveSeries1.Rows.Count;
                int iCount_TempSeries2 = dtCurveSeries2.Rows.Count;
                // iCount takes the larger row count, e.g. 300 and 280 rows give 300.
                iCount = iCount_TempSeries1 < iCount_TempSeries2 ? iCount_TempSeries2 : iCount_TempSeries1;
                if (iCount < 1)
                {
                    return false;
                }
                // Field<long> and Field<double> expect XValues to arrive as an integer column and
                // YValues as a floating-point column; a different column type makes the cast
                // throw.
                MaxXValue = Convert.ToInt32(dtCurveSeries1.AsEnumerable().Max(r => r.Field<long>("XValues")));
                dtMaxData = dtCurveSeries1;
                int iMaxX2 = Convert.ToInt32(dtCurveSeries2.AsEnumerable().Max(r => r.Field<long>("XValues")));
                // dtMaxData becomes the table with the larger maximum X, keeping series 1 on a
                // tie; e.g. maxima 600 and 650 select series 2 with MaxXValue = 650.
                if (MaxXValue < iMaxX2)
                {
                    MaxXValue = iMaxX2;
                    dtMaxData = dtCurveSeries2;
                }

                // The Y maximum is taken across both curves so the grid fits the taller one.
                MaxYValue = Convert.ToDecimal(dtCurveSeries1.AsEnumerable().Max(r => r.Field<double>("YValues")));
                decimal TempYValue2 = Convert.ToDecimal(dtCurveSeries2.AsEnumerable().Max(r => r.Field<double>("YValues")));
                if (MaxYValue < TempYValue2)
                {
                    MaxYValue = TempYValue2;
                }
                return true;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 删除曲线X相同的点
        /// </summary>
        private void DeletebyXRepeat()
        {
            try
            {
                // Walks backwards so a removal never shifts rows not yet compared, and compares
                // each row only with the one before it, so only adjacent duplicates go and the
                // first row of a run is kept. Example: X = 0, 1, 1, 2 loses the second 1.
                for (int i = dtCurveSeries1.Rows.Count - 1; i > 0; i--)
                {
                    if (dtCurveSeries1.Rows[i]["XValues"].ToString() == dtCurveSeries1.Rows[i - 1]["XValues"].ToString())
                    {
                        dtCurveSeries1.Rows.RemoveAt(i);
                    }
                }
                // Renumbers ValueIndex as 0..n-1 to match the row's position, which is also the
                // point's index once bound; stepping and highlighting rely on this.
                for (int i = 0; i < dtCurveSeries1.Rows.Count; i++)
                {
                    dtCurveSeries1.Rows[i]["ValueIndex"] = i;
                }
                for (int i = dtCurveSeries2.Rows.Count - 1; i > 0; i--)
                {
                    if (dtCurveSeries2.Rows[i]["XValues"].ToString() == dtCurveSeries2.Rows[i - 1]["XValues"].ToString())
                    {
                        dtCurveSeries2.Rows.RemoveAt(i);
                    }
                }
                for (int i = 0; i < dtCurveSeries2.Rows.Count; i++)
                {
                    dtCurveSeries2.Rows[i]["ValueIndex"] = i;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other helpers, errors here are shown through ShowSysMsg and not
                // rethrown, so loading continues with whatever rows remain.
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        private void BatchCurveGraphLoad()
        {
            try
            {
                InitChartCurveGraph();
                // The total shows the largest X, not the number of points.
                lblTotal.Text = "/" + MaxXValue.ToString();
                int iConst = 5;
                // The Y grid interval is 5 per started 100 of the Y maximum: MaxYValue 250 gives a
                // ceiling of 3, so 15.
                int iLineInterval = iConst * int.Parse(Math.Ceiling(MaxYValue / 100).ToString());
                chartCurveGraph.ChartAreas[0].AxisX.Minimum = 0;
                chartCurveGraph.ChartAreas[0].AxisY.Minimum = 0;
                chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.Enabled = true;
                // The X grid interval uses integer division: 20 for MaxXValue below 100, and 250
                // gives 20 * (1 + 2) = 60.
                chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.Interval = 20 * (1 + MaxXValue / 100);
                chartCurveGraph.ChartAreas[0].AxisX.MajorGrid.LineDashStyle = System.Web.UI.DataVisualization.Charting.ChartDashStyle.Dash;
                chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.Enabled = true;
                chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.Interval = iLineInterval;
                chartCurveGraph.ChartAreas[0].AxisY.MajorGrid.LineDashStyle = System.Web.UI.DataVisualization.Charting.ChartDashStyle.Dash;

                CurveSeries1.Points.Clear();
                // Binding in table order makes point i of each series the row whose ValueIndex is
                // i.
                CurveSeries1.Points.DataBind(dtCurveSeries1.AsEnumerable(), "XValues", "YValues", "");
                CurveSeries2.Points.Clear();
                CurveSeries2.Points.DataBind(dtCurveSeries2.AsEnumerable(), "XValues", "YValues", "");
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 初始化曲线
        /// </summary>
        private void InitChartCurveGraph()
        {
            try
            {
                // The legend title lists the curve type, then for each curve its label, work
                // order, batch, formula number and name, one per line, with blank lines between
                // the blocks.
                sMainInfo = CurveTypeText + Environment.NewLine + Environment.NewLine;
                sMainInfo += Curve1 + Environment.NewLine;
                sMainInfo += sWorkOrderNo + WorkOrderNo1 + Environment.NewLine;
                sMainInfo += sBatchNo + Batch1.ToString() + Environment.NewLine;
                sMainInfo += sFormulaNo + FormulaNo1 + Environment.NewLine;
                sMainInfo += sFormulaName + FormulaName1 + Environment.NewLine + Environment.NewLine;

                sMainInfo += Curve2 + Environment.NewLine;
                sMainInfo += sWorkOrderNo + WorkOrderNo2 + Environment.NewLine;
                sMainInfo += sBatchNo + Batch2.ToString() + Environment.NewLine;
                sMainInfo += sFormulaNo + FormulaNo2 + Environment.NewLine;
                sMainInfo += sFormulaName + FormulaName2 + Environment.NewLine;

                chartCurveGraph.Legends[0].Title = sMainInfo;
                chartCurveGraph.Legends[0].TitleAlignment = System.Drawing.StringAlignment.Near;

                // All series are removed and both are recreated, so the CurveSeries fields always
                // refer to the series now in the chart.
                chartCurveGraph.Series.Clear();
                int BorderWidth = 1;
                CurveSeries1 = new System.Web.UI.DataVisualization.Charting.Series(Curve1);
                CurveSeries1.BorderWidth = BorderWidth;
                CurveSeries1.Color = System.Drawing.Color.FromArgb(0, 51, 255);
                CurveSeries1.ChartType = System.Web.UI.DataVisualization.Charting.SeriesChartType.Line;
                chartCurveGraph.Series.Add(CurveSeries1);

                CurveSeries2 = new System.Web.UI.DataVisualization.Charting.Series(Curve2);
                CurveSeries2.BorderWidth = BorderWidth;
                CurveSeries2.Color = System.Drawing.Color.FromArgb(51, 255, 51);
                CurveSeries2.ChartType = System.Web.UI.DataVisualization.Charting.SeriesChartType.Line;
                chartCurveGraph.Series.Add(CurveSeries2);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 绘图到position位置
        /// </summary>
        /// <param name="newPosition"></param>
        private void chartCurveGraph_CursorPositionChanging(double newPosition)
        {
            try
            {
                int iTempSeriesIndex = 0;
                // Parsing the double's text only succeeds for whole numbers, which is what every
                // caller passes.
                int TempnewPosition = int.Parse(newPosition.ToString());
                // A position past MaxXValue is clamped by calling again with MaxXValue, which
                // always has an exact row in dtMaxData.
                if (TempnewPosition > MaxXValue)
                {
                    chartCurveGraph_CursorPositionChanging(MaxXValue);
                    return;
                }
                // GetPositionIndex snaps to the nearest X in dtMaxData; its ValueIndex is never
                // negative, so this branch runs whenever no exception was thrown.
                int Index = GetPositionIndex(TempnewPosition);
                if (Index >= 0)
                {
                    #region 去掉上次曲线的选择效果
                    // Every point of both series loses its marker, label and label background
                    // first, so only the new selection stays highlighted.
                    CurveSeries1.Points.ToList().ForEach(P =>
                    {
                        P.MarkerStyle = System.Web.UI.DataVisualization.Charting.MarkerStyle.None;
                    });
                    CurveSeries1.Points.ToList().ForEach(P =>
                    {
                        P.Label = "";
                    });
                    CurveSeries1.Points.ToList().ForEach(P =>
                    {
                        P.LabelBackColor = System.Drawing.Color.Transparent;
                    });
                    CurveSeries2.Points.ToList().ForEach(P =>
                    {
                        P.MarkerStyle = System.Web.UI.DataVisualization.Charting.MarkerStyle.None;
                    });
                    CurveSeries2.Points.ToList().ForEach(P =>
                    {
                        P.Label = "";
                    });
                    CurveSeries2.Points.ToList().ForEach(P =>
                    {
                        P.LabelBackColor = System.Drawing.Color.Transparent;
                    });
                    #endregion
                    DataRow[] foundrows = null;
                    string filterexpress = "ValueIndex=" + Index.ToString();
                    foundrows = dtMaxData.Select(filterexpress);
                    // The snapped X from dtMaxData replaces the requested position and is what
                    // gets saved and displayed.
                    TempnewPosition = int.Parse(foundrows[0]["XValues"].ToString());

                    #region 显示当前选择曲线点对值
                    // Each series is matched by the same ValueIndex, not by X, so the highlighted
                    // point of the other curve is the one at the same ordinal position and may lie
                    // at a different X; a curve with fewer points gets no highlight and keeps its
                    // previous legend text.
                    foundrows = dtCurveSeries1.Select(filterexpress);
                    if (CurveSeries1 != null && dtCurveSeries1 != null && foundrows != null && foundrows.Length > 0)
                    {
                        CurveSeries1.LegendText = Curve1 + foundrows[0]["YValues"].ToString();
                        // Because ValueIndex equals the point's position in the bound series, it
                        // indexes Points directly.
                        iTempSeriesIndex = int.Parse(foundrows[0]["ValueIndex"].ToString());
                        CurveSeries1.Points[iTempSeriesIndex].MarkerSize = MarkerSize;
                        CurveSeries1.Points[iTempSeriesIndex].MarkerStyle = MarkerStyle;
                        CurveSeries1.Points[iTempSeriesIndex].Label = foundrows[0]["YValues"].ToString();
                        CurveSeries1.Points[iTempSeriesIndex].LabelBackColor = System.Drawing.Color.AliceBlue;
                    }
                    foundrows = dtCurveSeries2.Select(filterexpress);
                    if (CurveSeries2 != null && dtCurveSeries2 != null && foundrows != null && foundrows.Length > 0)
                    {
                        CurveSeries2.LegendText = Curve2 + foundrows[0]["YValues"].ToString();
                        iTempSeriesIndex = int.Parse(foundrows[0]["ValueIndex"].ToString());
                        CurveSeries2.Points[iTempSeriesIndex].MarkerSize = MarkerSize;
                        CurveSeries2.Points[iTempSeriesIndex].MarkerStyle = MarkerStyle;
                        CurveSeries2.Points[iTempSeriesIndex].Label = foundrows[0]["YValues"].ToString();
                        CurveSeries2.Points[iTempSeriesIndex].LabelBackColor = System.Drawing.Color.AliceBlue;
                    }
                    #endregion
                    //位置显示
                    this.ViewState["CurrentCursorX"] = TempnewPosition;
                    // The ViewState value set just above is what the step and export handlers read
                    // back on the next postback; the textbox only displays it.
                    txtCurrentCursorX.Text = TempnewPosition.ToString();

                    //设置最顶层光标位置
                    int iSelectIndex = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());
                    // The cursor is drawn as a strip line at the snapped X.
                    SetChartStripLine(iSelectIndex);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 设置Chart光标
        /// </summary>
        /// <param name="position">光标位置</param>
        private void SetChartStripLine(double position)
        {
            try
            {
                // A black strip placed at IntervalOffset = position marks the cursor; its width
                // grows with the point count, e.g. iCount 500 gives 0.002 * 500 = 1 X unit.
                System.Web.UI.DataVisualization.Charting.StripLine VertStripLine = new System.Web.UI.DataVisualization.Charting.StripLine();
                VertStripLine.BackColor = System.Drawing.Color.Black;
                VertStripLine.StripWidth = 0.002 * iCount;
                VertStripLine.Text = "";
                VertStripLine.IntervalOffset = position;
                VertStripLine.ForeColor = System.Drawing.Color.Green;
                VertStripLine.TextOrientation = System.Web.UI.DataVisualization.Charting.TextOrientation.Horizontal;
                VertStripLine.TextAlignment = System.Drawing.StringAlignment.Far;
                chartCurveGraph.ChartAreas[0].AxisX.StripLines.Add(VertStripLine);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取当前时间的点在曲线中位置索引
        /// </summary>
        /// <param name="position">位置</param>
        /// <returns></returns>
        private int GetPositionIndex(int position)
        {
            try
            {
                // An exact X match in dtMaxData is used as is.
                string UnInputDurtion = "XValues=" + position.ToString();
                DataRow[] foundrows = dtMaxData.Select(UnInputDurtion);
                if (foundrows == null || foundrows.Length < 1)//如果没有找到匹配的时间
                {
                    // Without an exact match, the nearest lower X (sorted descending) and the
                    // nearest higher X (sorted ascending) are compared.
                    string filterexpress1 = "XValues<" + position.ToString();
                    string filterexpress2 = "XValues>" + position.ToString();
                    DataRow[] foundrows1 = dtMaxData.Select(filterexpress1, "XValues desc");//leftrows 这个集合里的，应该就是最接近中间一条某个时段的记录
                    DataRow[] foundrows2 = dtMaxData.Select(filterexpress2, "XValues");//Rightrows 这个集合里的，应该就是最接近中间一条某个时段的记录 
                    // A higher X exists here because callers clamp to MaxXValue, which has an
                    // exact row; with no lower X, p1 falls back to p2.
                    int p2 = int.Parse(foundrows2[0]["XValues"].ToString());
                    int p1 = foundrows1.Length > 0 ? int.Parse(foundrows1[0]["XValues"].ToString()) : p2;
                    // Ties go to the higher X: with neighbours 10 and 20, position 15 picks 20 and
                    // 12 picks 10.
                    if (Math.Abs(position - p1) < Math.Abs(position - p2))
                        position = p1;
                    else
                        position = p2;
                }

                //根据过滤条件获取
                UnInputDurtion = "XValues=" + position.ToString();
                // The second lookup reads the snapped X again to return its ValueIndex.
                foundrows = dtMaxData.Select(UnInputDurtion);
                return int.Parse(foundrows[0]["ValueIndex"].ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }
        protected void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (ChartGetDataAdLoad())//给曲线赋值 ，成功时候导出，否则不导出
                {
                    // Redraws the cursor at the saved X so the exported image includes its
                    // markers, labels and strip line.
                    int iSelectIndex = Convert.ToInt32(this.ViewState["CurrentCursorX"].ToString());
                    chartCurveGraph_CursorPositionChanging(iSelectIndex);

                    // A fresh GUID folder under the application's base directory keeps concurrent
                    // exports apart; the else branch runs only if that folder already exists.
                    string filePath = System.AppDomain.CurrentDomain.BaseDirectory + "BatchCurve" + "\\" + Guid.NewGuid().ToString("N") + "\\";
                    if (!System.IO.Directory.Exists(filePath))//不存在则自动创建一个
                    {
                        System.IO.Directory.CreateDirectory(filePath);
                    }
                    else
                    {
                        System.IO.Directory.Delete(filePath, true);
                        System.IO.Directory.CreateDirectory(filePath);
                    }
                    string sTime = System.DateTime.Now.ToString("yyyyMMdd") + "_" + System.DateTime.Now.ToString("HHmmss");
                    // The download name carries the date and time of the export, as
                    // BatchCurveComparison_yyyyMMdd_HHmmss.Jpeg.
                    string filename = "BatchCurveComparison_" + sTime + ".Jpeg";
                    filePath = filePath + filename;
                    chartCurveGraph.SaveImage(filePath, System.Web.UI.DataVisualization.Charting.ChartImageFormat.Jpeg);

                    Response.Clear();
                    Response.ContentType = "image/jpeg";
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + filename);
                    // The file's bytes are read into the response before the folder is deleted,
                    // and the deletion comes before Response.End, which stops the rest of the
                    // request.
                    Response.BinaryWrite(System.IO.File.ReadAllBytes(filePath));
                    System.IO.Directory.Delete(filePath.Substring(0, filePath.Length - filename.Length), true);
                    Response.End();
                }
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }
        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                // Closes the MessagePopX popup through client script when the message control
                // reports a cancel.
                RunJSContent(UpdatePanel1, "CloseEditDiv('MessagePopX');");
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        protected void btnMessage_Click(object sender, EventArgs e)
        {
            try
            {
                // Registers ShowMessageInfo() to run on the client when the partial postback
                // returns.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), System.Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
