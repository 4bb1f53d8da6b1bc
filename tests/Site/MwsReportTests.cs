/*
 * Checks the MWS report pages end to end against the running site from SiteFixture, on both the
 * desktop and the mobile pages. Each test calls NewBatches first, which writes a fresh work order
 * with its batch data straight into the AMMWS catalog. The test then opens a page through Desktop
 * or Mobile, each of which logs in anew as machine MWS01. It then posts searches, row selections
 * and button presses through Browser and asserts on the returned HTML. Because every order number
 * is random, rows left behind by other tests do not affect the assertions, which are keyed on that
 * number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace AutoScaleWeb.Tests.Site
{
    /// <summary>
    /// The MWS reports and batch curves: weighing, fractional weighing and re-check records, alarm log, material
    /// consumption and stock, the batch report with its curves, on the desktop and mobile pages.
    /// </summary>
    [Collection("Site")]
    public class MwsReportTests
    {
        /// <summary>
        /// The one running site, shared by every test in the "Site" collection and handed in by
        /// xUnit.
        /// </summary>
        private readonly SiteFixture site;

        public MwsReportTests(SiteFixture site)
        {
            this.site = site;
        }

        #region desktop reports

        [Fact]
        public void WeighingRecordReportListsTheWeighingsOfTheOrderAndHidesRubberWhenAsked()
        {
            string wo = NewBatches();
            Browser b = Desktop("/WebPage/mws_Rpt_WeighingRecord.aspx");
            // The order number is typed into the search box and btnSearch_S is pressed; every
            // desktop report search follows this pattern.
            b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderNo"), wo } }, b.Name("btnSearch_S"));
            Assert.Contains("MR-F-" + wo, b.Html);
            // Assert.Matches takes a regular expression, so the "." in 12.5 matches any character.
            Assert.Matches("<td>N330</td><td>Carbon black N330</td><td>12.5</td>", b.Html);
            Assert.Contains("Natural rubber", b.Html);

            // Ticking chkNotShowRubber hides the NR row (Natural rubber) while the N330 row stays.
            b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderNo"), wo }, { b.Name("chkNotShowRubber"), "on" } }, b.Name("btnSearch_S"));
            Assert.Contains("Carbon black N330", b.Html);
            Assert.DoesNotContain("Natural rubber", b.Html);
        }

        [Fact]
        public void FractionalWeighingAndRecheckReportsShowTheStepsAndRechecksOfTheOrder()
        {
            string wo = NewBatches();
            Browser b = Desktop("/WebPage/mws_Rpt_FractionalWeighingRecord.aspx");
            b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderNo"), wo } }, b.Name("btnSearch_S"));
            // The cells after the formula code are batch 1 and step 2 of the N330 weighing.
            Assert.Matches("<td>" + wo + "</td><td>MR-F-" + wo + "</td><td>1</td><td>2</td><td>N330</td>", b.Html);

            b.Get("/WebPage/mws_Rpt_WeighingRecheckRecord.aspx");
            b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderNo"), wo } }, b.Name("btnSearch_S"));
            // formula, order, batch, scale, step, setting, tolerance of the order's formula line, weighing, re-check
            Assert.Contains("<td>MR-F-" + wo + "</td><td>" + wo + "</td><td>1</td><td>1</td><td>2</td><td>12</td><td>0.5</td><td>12.5</td><td>12.4</td>", b.Html);
        }

        [Fact]
        public void ErrorLogShowsTheAlarmsTextsAndFiltersByGroup()
        {
            string wo = NewBatches();
            Browser b = Desktop("/WebPage/mws_Rpt_ErrorLog.aspx");
            // Group "2" is the group of the seeded alarm W2101; group "4" must not show it.
            b.Post(new Dictionary<string, string> { { b.Name("ddlErrorGroup"), "2" } }, b.Name("btnSearch_S"));
            Assert.Contains("<td>Weighing</td><td>W2101</td><td>Weight out of tolerance</td><td>note " + wo + "</td>", b.Html);

            b.Post(new Dictionary<string, string> { { b.Name("ddlErrorGroup"), "4" } }, b.Name("btnSearch_S"));
            Assert.DoesNotContain("note " + wo, b.Html);
        }

        [Fact]
        public void MaterialConsumptionSumsTheMaterialByDayMonthOrYear()
        {
            string wo = NewBatches();
            Browser b = Desktop("/WebPage/mws_Rpt_MaterialConsumption.aspx");
            // M and d carry no leading zero, so month 3 is written "3", matching how the report
            // prints its period column.
            string day = DateTime.Now.ToString("yyyy-M-d"), month = DateTime.Now.ToString("yyyy-M");
            // The 7 kg weighing of MC... was seeded under order "X" plus wo, so it is found only
            // by material number.
            b.Post(new Dictionary<string, string> { { b.Name("txtMaterialNo"), "MC" + wo } }, b.Name("btnSearch_S"));
            // The material cell carries a trailing "-", and the quantity may print as 7, 7.0, 7.00
            // and so on.
            Assert.Matches("<td>" + day + "</td><td>MC" + wo + "-</td><td>7(\\.0+)?</td>", b.Html);

            // The month option is posted with whichever of its two values the page offers.
            b.Post(new Dictionary<string, string> { { b.Name("txtMaterialNo"), "MC" + wo }, { b.Name("ddlType"), b.Html.Contains("value=\"月\"") ? "月" : "month" } }, b.Name("btnSearch_S"));
            Assert.Matches("<td>" + month + "</td><td>MC" + wo + "-</td>", b.Html);
        }

        [Fact]
        public void MaterialStoringShowsTheStockInBucketsOnOpening()
        {
            string wo = NewBatches();
            Browser b = Desktop("/WebPage/mws_Rpt_MaterialStoring.aspx");
            // No search is posted: the stock row, with an empty second cell and quantity 42, must
            // already be there when the page opens.
            Assert.Matches("<td>MS" + wo + "</td><td></td><td>B" + wo + "</td><td>42(\\.0+)?</td>", b.Html);

            b = Mobile("/m/WebPage/mws_Rpt_MaterialStoring.aspx");
            Assert.Contains("B" + wo, b.Html);
        }

        #endregion

        #region batch report and curves

        [Fact]
        public void BatchReportShowsTheOrdersBatchWithWeighingsAlarmsProcessAndPrintsIt()
        {
            string wo = NewBatches();
            Browser b = Desktop("/WebPage/mws_Rpt_WorkOrderBatch.aspx");
            b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderNo"), wo } }, b.Name("btnSearch_S"));
            // Row 0 is the only row for this order, and selecting it fills the batch fields below.
            b.SelectRow("gvWorkOrder", 0);
            // Batch 1 has two weighings, N330 at 12.5 and NR at 32, and 12.5 + 32 = 44.50.
            Assert.Equal("44.50", Value(b, "txtBatchActualWeight"));
            // The process step of batch 1 starts 60 seconds before it ends.
            Assert.Equal("60", Value(b, "txtBatchUseTime"));
            Assert.Contains("Natural rubber", b.Text("gvWeighingRecord"));
            Assert.Contains("Weight out of tolerance", b.Text("gvWeighingError"));
            Assert.Contains("Mixing", b.Text("gvProcess"));
            Assert.Contains("By time", b.Text("gvProcess"));

            b.Post(null, b.Name("btnPrint_P"));
            Assert.Contains("WorkOrderNo: " + wo, b.Html);
            Assert.Contains("ShowWOBatchReport", b.Html);
            Assert.Contains("Natural rubber", Pop(b, "WOBatchReportPopX"));

            // The print page can also be opened straight from its query string, here for batch 1.
            b.Get("/WebPage/mws_Rpt_WOBatchReport.aspx?WorkOrderNo=" + wo + "&Batch=1&LineID=L1&FCode=F&FName=N&TargetBatch=2");
            Assert.Contains("WorkOrderNo: " + wo, b.Html);
            Assert.Contains("ActualWeight: 44.5", b.Html);
        }

        [Fact]
        public void BatchCurveShowsTheFiveSeriesStepsTheCursorAndExportsTheImage()
        {
            string wo = NewBatches();
            Browser b = Desktop("/WebPage/mws_Rpt_WorkOrderBatch.aspx");
            b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderNo"), wo } }, b.Name("btnSearch_S"));
            b.SelectRow("gvWorkOrder", 0);
            b.Post(null, b.Name("btnBatchCurve"));
            string chart = Pop(b, "CurveGraphPopX");
            foreach (string series in new[] { "Pressure", "Speed", "Temperature", "Power", "Current" }) Assert.Contains(series, chart);
            Assert.Contains(wo, chart);
            // The curve points were seeded 10 seconds apart, so btnAdd moves the cursor from 0 to
            // 10 and btnSubtract moves it back.
            Assert.Equal("0", Value(b, "txtCurrentCursorX"));

            b.Post(null, b.Name("btnAdd"));
            Assert.Equal("10", Value(b, "txtCurrentCursorX"));
            b.Post(null, b.Name("btnSubtract"));
            Assert.Equal("0", Value(b, "txtCurrentCursorX"));
            // There is one polyline per series, five in all.
            Assert.Equal(5, Regex.Matches(chart, "<polyline").Count);

            // The desktop curve export writes a file on the server, so the file count must grow.
            int before = ExportedImages();
            b.Post(null, b.Name("btnExport"));
            Assert.True(ExportedImages() > before);

            // Changing the batch drop-down posts back with its own name as the event target, as
            // ChooseMachine does.
            b.Post(new Dictionary<string, string> { { b.Name("ddlBatch"), "2" } }, eventTarget: b.Name("ddlBatch"));
            b.Post(null, b.Name("btnBatchCurve"));
            Assert.Contains("Batch:2", b.Text("chartCurveGraph"));
            Assert.Contains("Pressure:28", b.Text("chartCurveGraph"));   // batch 2's first point
        }

        [Fact]
        public void BatchCurveOfABatchWithoutDataIsRefused()
        {
            string wo = NewBatches();
            // With the process data of the order removed, the curve button must show a message
            // instead of opening the graph.
            site.Execute("AMMWS", "DELETE FROM t_MFG_ProcessDataCollection WHERE WorkOrderNo = '" + wo + "'");
            Browser b = Desktop("/WebPage/mws_Rpt_WorkOrderBatch.aspx");
            b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderNo"), wo } }, b.Name("btnSearch_S"));
            b.SelectRow("gvWorkOrder", 0);
            b.Post(null, b.Name("btnBatchCurve"));
            Assert.DoesNotContain("ShowWOBatchCurveGraph", b.Html);
            Assert.False(string.IsNullOrEmpty(b.Text("lblMessage")));
        }

        [Fact]
        public void CurveComparisonOfTwoBatchesAndItsChecks()
        {
            string wo = NewBatches();
            // The comparison steps run with UseAutomaticControl switched on for equipment 2, and
            // the finally block switches it back even when an assertion fails, so later tests see
            // the setting at 0.
            site.Execute("AutoScaleWeb", "UPDATE t_BAS_EquipsConfig_Web SET UseAutomaticControl = 1 WHERE EquipID = 2");
            try
            {
                Browser b = Desktop("/WebPage/mws_Rpt_WorkOrderBatch.aspx");
                b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderNo"), wo } }, b.Name("btnSearch_S"));
                b.SelectRow("gvWorkOrder", 0);
                // Both assignment buttons take the batch selected in the grid, so both curves name
                // the same batch.
                b.Post(null, b.Name("btnCurve1Assignment"));
                b.Post(null, b.Name("btnCurve2Assignment"));
                b.Post(new Dictionary<string, string> { { b.Name("ddlCurveType"), "Temperature" } }, b.Name("btnQueryCurveComparison"));
                Assert.False(string.IsNullOrEmpty(b.Text("lblMessage")));   // the same batch twice
                Assert.DoesNotContain("ShowWOBatchCurveComparison", b.Html);

                // A batch that is not a number must not open the comparison.
                b.Post(new Dictionary<string, string> { { b.Name("txtBatch2"), "x" } }, b.Name("btnQueryCurveComparison"));
                Assert.DoesNotContain("ShowWOBatchCurveComparison", b.Html);

                // Batch 1 against batch 2 gives two polylines, one for each batch.
                b.Post(new Dictionary<string, string> { { b.Name("txtBatch2"), "2" }, { b.Name("ddlCurveType"), "Temperature" } }, b.Name("btnQueryCurveComparison"));
                Assert.Contains("ShowWOBatchCurveComparison", b.Html);
                Assert.Equal(2, Regex.Matches(Pop(b, "CurveComparisonPopX"), "<polyline").Count);
            }
            finally
            {
                site.Execute("AutoScaleWeb", "UPDATE t_BAS_EquipsConfig_Web SET UseAutomaticControl = 0 WHERE EquipID = 2");
                Desktop("/WebPage/index.aspx");
            }
        }

        [Fact]
        public void StandAloneCurvePagesDrawTheBatchesAndStepTheCursor()
        {
            string wo = NewBatches();
            Browser b = Desktop("/WebPage/mws_Rpt_WOBatchCurveGraph.aspx?WorkOrderNo=" + wo + "&Batch=1&FCode=F1&FName=N1");
            Assert.Contains(wo, b.Text("chartCurveGraph"));
            Assert.Equal("/20", b.Text("lblTotal"));
            b.Post(null, b.Name("btnAdd"));
            Assert.Equal("10", Value(b, "txtCurrentCursorX"));
            // the export comes to the browser as a download, not to a dialog on the server
            b.Post(null, b.Name("btnExport"));
            // The filename carries eight digits and then six digits before ".Jpeg".
            Assert.Matches("^attachment; filename=BatchCurveGraph_\\d{8}_\\d{6}\\.Jpeg$", b.Headers["Content-Disposition"]);
            // The body is read as UTF-8 text, but the ASCII marker "JFIF" near the start of a
            // JPEG/JFIF header survives, which proves an image came back.
            Assert.Contains("JFIF", b.Html.Substring(0, 12));

            b.Get("/WebPage/mws_Rpt_WOBatchCurveComparison.aspx?WorkOrderNo1=" + wo + "&Batch1=1&FCode1=F1&FName1=N1&WorkOrderNo2="
                + wo + "&Batch2=2&FCode2=F1&FName2=N1&CurveType=Pressure&CurveTypeText=Pressure");
            // The comparison page draws one Pressure polyline for each of the two batches.
            Assert.Equal(2, Regex.Matches(b.Html, "<polyline").Count);
            b.Post(null, b.Name("btnExport"));
            Assert.Matches("^attachment; filename=BatchCurveComparison_\\d{8}_\\d{6}\\.Jpeg$", b.Headers["Content-Disposition"]);
            Assert.Contains("JFIF", b.Html.Substring(0, 12));
        }

        #endregion

        #region mobile

        [Fact]
        public void MobileListsShowAlarmsFractionalWeighingsRechecksAndConsumption()
        {
            string wo = NewBatches();
            Browser b = Mobile("/m/WebPage/mws_Rpt_ErrorLog.aspx");
            // The mobile pages use btnQuery where the desktop pages use btnSearch_S.
            b.Post(new Dictionary<string, string> { { b.Name("ddlErrorGroup"), "2" } }, b.Name("btnQuery"));
            Assert.Contains("Weight out of tolerance", b.Html);

            b.Get("/m/WebPage/mws_Rpt_FractionalWeighingRecord.aspx");
            b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderNo"), wo } }, b.Name("btnQuery"));
            Assert.Contains("Carbon black N330", b.Html);

            b.Get("/m/WebPage/mws_Rpt_WeighingRecheckRecord.aspx");
            b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderNo"), wo } }, b.Name("btnQuery"));
            // The mobile cells may be separated by whitespace; the setting is 12, the tolerance
            // 0.5 and the weighing 12.5, each with optional trailing zeros.
            Assert.Matches("<td>12(\\.0+)?</td>\\s*<td>0\\.5(0+)?</td>\\s*<td>12\\.5(0+)?</td>", b.Html);

            b.Get("/m/WebPage/mws_Rpt_MaterialConsumption.aspx");
            b.Post(new Dictionary<string, string> { { b.Name("txtMaterialNo"), "MC" + wo } }, b.Name("btnQuery"));
            Assert.Contains("MC" + wo + "-", b.Html);
        }

        [Fact]
        public void MobileAlarmLogReadsMoreFiveAtATime()
        {
            string wo = NewBatches();
            // Six extra alarms of group 3 are added, one more than the five the mobile page shows
            // at first.
            for (int i = 0; i < 6; i++)
                site.Execute("AMMWS", "INSERT INTO t_SYS_AlarmLog (AlarmTime, AlarmCode, AlarmMsg, AlarmGroup, Notes, WorkOrderNo, Batch) VALUES (GETDATE(), 'W2103', 'W2103', '3', 'more " + wo + "', '" + wo + "', 2)");
            Browser b = Mobile("/m/WebPage/mws_Rpt_ErrorLog.aspx");
            b.Post(new Dictionary<string, string> { { b.Name("ddlErrorGroup"), "3" } }, b.Name("btnQuery"));
            Assert.Equal("5", b.Text("lbRecord"));
            // The read-more link is a postback link, so it is raised through its event target and
            // no button is posted.
            b.Post(null, eventTarget: b.Name("lbReadMore"));
            Assert.Equal("6", b.Text("lbRecord"));
            // Once all six records are shown, the read-more link is no longer rendered.
            Assert.DoesNotContain("lbReadMore", b.Html);
        }

        [Fact]
        public void MobileBatchReportDrillsDownToTheBatchesWeighingsAlarmsProcessAndCurves()
        {
            string wo = NewBatches();
            Browser b = Mobile("/m/WebPage/mws_Rpt_WorkOrderBatch.aspx");
            b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderNo"), wo } }, b.Name("btnQuery"));
            // The entry link is written in single quotes; its query string is HTML-decoded before
            // the page is fetched.
            Match link = Regex.Match(b.Html, "href='(mws_Rpt_WorkOrderBatchEntry.aspx\\?[^']*)'");
            Assert.True(link.Success);

            b.Get("/m/WebPage/" + System.Web.HttpUtility.HtmlDecode(link.Groups[1].Value));
            Assert.Contains("44.5", b.Html);
            // Each mobile button is found by a name ending in its id and then posted as the
            // clicked button.
            b.Post(null, Regex.Match(b.Html, "name=\"([^\"]*btnWeighing)\"").Groups[1].Value);
            Assert.Contains("Natural rubber", Pop(b, "divWeighing"));
            b.Post(null, Regex.Match(b.Html, "name=\"([^\"]*btnAlarm)\"").Groups[1].Value);
            Assert.Contains("Weight out of tolerance", Pop(b, "divAlarm"));
            b.Post(null, Regex.Match(b.Html, "name=\"([^\"]*btnProcess)\"").Groups[1].Value);
            Assert.Contains("Mixing", Pop(b, "divViewParams"));

            b.Get("/m/WebPage/mws_Rpt_WorkOrderGraph.aspx?wo=" + wo + "&batch=2");
            // Choosing batch 2 and pressing the second-curve button must copy the batch and order
            // number into the second curve's fields.
            b.Post(new Dictionary<string, string> { { b.Name("ddlBatch"), "2" } }, b.Name("btnCurve2Assignment"));
            Assert.Equal("2", Value(b, "txtBatch2"));
            Assert.Equal(wo, Value(b, "txtWorkOrderNo2"));
        }

        #endregion

        #region helpers

        /// <summary>
        /// An MWS order MR-... with two finished batches as the machine writes them: weighings (main scale N330
        /// 12.5 kg, rubber scale NR 30 kg, batch 1), completion barcodes, a re-check, an alarm, the process steps of
        /// batch 1 (mixing, 60 s, closing condition "by time") and 3 points of each curve for both batches, bucket
        /// stock of material MS..., and 7 kg of material MC... weighed today.
        /// </summary>
        private string NewBatches()
        {
            // The order number is "MR-" plus the first eight hex digits of a new GUID in upper
            // case, so each call gets its own order.
            string wo = "MR-" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            // The formula row gets a new GUID, and the work order points at it through
            // FormulaGUID.
            string guid = Guid.NewGuid().ToString("N");
            var sql = new List<string>
            {
                "INSERT INTO t_MFG_Formula ([GUID], ProductNo, FormulaCode, FormulaName, MachineCode, FormulaGroupNo) VALUES ('" + guid + "', 'MR-P', 'MR-F-" + wo + "', 'MR name', 2, 'G01')",
                "INSERT INTO t_MFG_WorkOrder (WorkOrderNo, BU_Code, FormDate, LineID, FormulaGUID, MachineID, TargetBatchNum, FinishBatchNum, OrderState, SortID) VALUES ('" + wo + "', '1', GETDATE(), 'L1', '" + guid + "', 2, 2, 2, 3, 1)",
                "INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo, ScaleNo, StepNo, MaterialNo, MaterialWeight, Tolerance) VALUES ('" + wo + "', 1, 2, 'N330', 12, 0.5)",
                "INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo, ScaleNo, StepNo, MaterialNo, MaterialWeight, Tolerance) VALUES ('" + wo + "', 0, 1, 'NR', 30, 1)",
                "INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, StepNo, ScaleNo, MaterialNo, WeighingValue, WeighTime, StartTime, HighSpeedTime, LowSpeedTime) VALUES ('" + wo + "', 1, 2, 1, 'N330', 12.5, GETDATE(), GETDATE(), 3, 2)",
                "INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, StepNo, ScaleNo, MaterialNo, WeighingValue, WeighTime, StartTime, HighSpeedTime, LowSpeedTime) VALUES ('" + wo + "', 1, 1, 0, 'NR', 32, GETDATE(), GETDATE(), 0, 0)",
                "INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, StepNo, ScaleNo, MaterialNo, WeighingValue, WeighTime) VALUES ('" + wo + "', 2, 1, 0, 'NR', 30, GETDATE())",
                "INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, StepNo, ScaleNo, MaterialNo, WeighingValue, WeighTime) VALUES ('X" + wo + "', 1, 1, 1, 'MC" + wo + "', 7, GETDATE())",
                "INSERT INTO t_MFG_WorkOrderCompletionBarcode (WorkOrderNo, Batch, Barcode, CreateTime) VALUES ('" + wo + "', 1, 'B1" + wo + "', GETDATE())",
                "INSERT INTO t_MFG_WorkOrderCompletionBarcode (WorkOrderNo, Batch, Barcode, CreateTime) VALUES ('" + wo + "', 2, 'B2" + wo + "', GETDATE())",
                "INSERT INTO t_MFG_WeighingRecheckRecord (WorkOrderNo, Batch, ScaleNo, StepNo, SettingValue, WeighingValue, RecheckingValue, RecheckingTime) VALUES ('" + wo + "', 1, 1, 2, 12, 12.5, 12.4, GETDATE())",
                "INSERT INTO t_SYS_AlarmLog (AlarmTime, AlarmCode, AlarmMsg, AlarmGroup, Notes, WorkOrderNo, Batch) VALUES (GETDATE(), 'W2101', 'W2101', '2', 'note " + wo + "', '" + wo + "', 1)",
                "INSERT INTO t_MFG_ProcessTypeRecord (WorkOrderNo, Batch, ProcessType, ProcessSN, AttributeGroup, AttributeID, AttributeValue, AttributeTime) VALUES ('" + wo + "', 1, 4, 1, 'ProcessTime', 'Start', '', DATEADD(ss, -60, GETDATE()))",
                "INSERT INTO t_MFG_ProcessTypeRecord (WorkOrderNo, Batch, ProcessType, ProcessSN, AttributeGroup, AttributeID, AttributeValue, AttributeTime) VALUES ('" + wo + "', 1, 4, 1, 'ProcessTime', 'End', '', GETDATE())",
                "INSERT INTO t_MFG_ProcessTypeRecord (WorkOrderNo, Batch, ProcessType, ProcessSN, AttributeGroup, AttributeID, AttributeValue, AttributeTime) VALUES ('" + wo + "', 1, 4, 1, 'Temperature', 'Actual', '118', DATEADD(ss, -1, GETDATE()))",
                "INSERT INTO t_MFG_ProcessTypeRecord (WorkOrderNo, Batch, ProcessType, ProcessSN, AttributeGroup, AttributeID, AttributeValue, AttributeTime) VALUES ('" + wo + "', 1, 4, 1, 'Condition', 'Setting', '1', DATEADD(ss, -2, GETDATE()))",
                "INSERT INTO LineInventory.dbo.t_BAS_BucketStock (MaterialNo, BucketNo, Qty, SignedQty, ValidFlag, Corp, MachineID) VALUES ('MS" + wo + "', 'B" + wo + "', 42, 42, 1, '1', 2)",
            };
            // Two batches, three points and five attributes give 30 rows. Each value is 10*batch +
            // 5*i + the length of the attribute name: for batch 2, i 0 and "Pressure" (8 letters),
            // that is 20 + 0 + 8 = 28. The points lie 100, 90 and 80 seconds before now, 10
            // seconds apart.
            string[] attributes = { "Pressure", "Speed", "Temperature", "Power", "Current" };
            for (int batch = 1; batch <= 2; batch++)
                for (int i = 0; i < 3; i++)
                    foreach (string a in attributes)
                        sql.Add("INSERT INTO t_MFG_ProcessDataCollection (WorkOrderNo, Batch, AttributeID, AttributeValue, ProcessType, CreateTime) VALUES ('"
                            + wo + "', " + batch + ", '" + a + "', '" + (10 * batch + 5 * i + a.Length) + "', 4, DATEADD(ss, " + (10 * i - 100) + ", GETDATE()))");
            // Each statement runs on its own against AMMWS; the stock insert names LineInventory
            // in full to reach that database.
            foreach (string s in sql) site.Execute("AMMWS", s);
            return wo;
        }

        /// <summary>
        /// Every call logs in again in a new Browser, so each page starts from a fresh session with
        /// MWS01 chosen.
        /// </summary>
        private Browser Desktop(string page)
        {
            return site.Open("MWS01", page);
        }

        private Browser Mobile(string page)
        {
            return site.Open("MWS01", page, mobile: true);
        }

        /// <summary>JPEGs that the curve export wrote under Mtd.filePath ("Export/" in the web root).</summary>
        private int ExportedImages()
        {
            string folder = Path.Combine(site.WebRoot, "Export");
            // The search is recursive and the count is 0 when the folder does not exist yet.
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "BatchCurveGraph_*.Jpeg", SearchOption.AllDirectories).Length : 0;
        }

        /// <summary>The value of the input whose id ends with the control id.</summary>
        private static string Value(Browser b, string id)
        {
            // Name throws when no control matches; the indexer throws when the input is not among
            // the posted fields.
            return b.Fields()[b.Name(id)];
        }

        /// <summary>The markup of a dialog (class "pop") whose id ends with the given id, up to the next dialog.</summary>
        private static string Pop(Browser b, string id)
        {
            Match m = Regex.Match(b.Html, "id=\"([^\"]*_)?" + id + "\"");
            Assert.True(m.Success, "no " + id);
            // The search starts 15 characters past the id, so a class="pop" written just after the
            // id inside the same tag is not taken for the end. Without a later dialog, the slice
            // runs to the end of the page.
            int end = b.Html.IndexOf("class=\"pop\"", m.Index + m.Length + 15);
            return b.Html.Substring(m.Index, (end < 0 ? b.Html.Length : end) - m.Index);
        }

        #endregion
    }
}
