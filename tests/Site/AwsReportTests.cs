/*
 * Drives the AWS report pages of the site end to end. Each test writes production-like rows
 * straight into the AWS_V5 database, logs in through the shared SiteFixture, posts the page's
 * search form and checks the returned HTML or named controls. Order builds a complete two-batch
 * work order that most report tests read back. Open logs in and lands on a page, and Search posts
 * a one-day time window plus extra field pairs. Inserted weights are fractions such as 0.2034, and
 * the assertions expect them times 1000 (203.4) under a "(g)" unit, except in the last test, which
 * switches the machine type.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace AutoScaleWeb.Tests.Site
{
    /// <summary>
    /// AWS reports on the desktop (report viewer) and mobile (repeaters) pages, read from production rows
    /// the tests insert as the machine would. Each test uses its own work-order codes (AR-...) and its own
    /// day in 2021, so that other rows in the shared database stay out of its time window.
    /// </summary>
    [Collection("Site")]
    public class AwsReportTests
    {
        /// <summary>
        /// Prefix of the server-side names of controls in the page's content placeholder. Every
        /// form key and button name posted below is P plus the control id, e.g. P + "btnSearch_S".
        /// </summary>
        private const string P = "ctl00$cphPageBody$";
        /// <summary>
        /// Fixture shared by the tests of the "Site" collection. It runs SQL (Execute, Scalar)
        /// against a named database and opens logged-in browsers.
        /// </summary>
        private readonly SiteFixture site;

        /// <summary>
        /// Receives the fixture from xUnit through the "Site" collection.
        /// </summary>
        public AwsReportTests(SiteFixture site)
        {
            this.site = site;
        }

        #region helpers

        /// <summary>
        /// Runs each statement separately against the AWS_V5 database, in the order given. With no
        /// statements, nothing runs.
        /// </summary>
        private void Sql(params string[] statements)
        {
            foreach (string s in statements) site.Execute("AWS_V5", s);
        }

        /// <summary>A finished work order of formula AR-F-{wo}: two batches with weighing records, barcodes and an alarm in batch 1.</summary>
        private void Order(string wo, string day)
        {
            // Derives a 32-character formula GUID from the work-order number. "AR-WR-1" loses its
            // dashes to "ARWR1", then is padded with 27 '0' characters, and Substring cuts
            // anything past 32. Two numbers that differ only in dashes give the same GUID.
            string guid = wo.Replace("-", "").PadRight(32, '0').Substring(0, 32);
            // Each order has one formula line (ZNO on CH-01, 0.2 with tolerance 0.005) and two
            // completion barcodes, -B1 and -B2, of 0.25 each. It also has one weighing per batch
            // (batch 1 at 0.2034 with IsError set, batch 2 at 0.2), one material barcode -M1 for
            // batch 1, and one batch 1 alarm noted "note " plus the number. All times fall between
            // 06:00 and 09:00 of day, inside the window Search posts.
            Sql("INSERT INTO t_MFG_Formula ([GUID], FormulaCode, FormulaName, Corp, MachineID, CreateTime) VALUES ('" + guid + "', 'F-" + wo + "', N'Blend " + wo + "', '1', 1, '" + day + " 06:00')",
                "INSERT INTO t_MFG_WorkOrder (WorkOrderNo, BU_Code, FormDate, FormulaGUID, OrderBatchNum, OrderWeight, MachineID, TargetBatchNum, FinishBatchNum, OrderState, StartTime, FinishTime, SortID)"
                    + " VALUES ('" + wo + "', '1', '" + day + "', '" + guid + "', 2, 0.5, 1, 2, 2, 3, '" + day + " 08:00', '" + day + " 09:00', 1)",
                "INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo, ChannelNo, MaterialNo, MaterialWeight, Tolerance, Corp, MachineID) VALUES ('" + wo + "', 'CH-01', 'ZNO', 0.2, 0.005, '1', 1)",
                "INSERT INTO t_MFG_WorkOrderCompletionBarcode (WorkOrderNo, Batch, BatchWeight, Barcode, CreateTime, op1, Corp, MachineID) VALUES ('" + wo + "', 1, 0.25, '" + wo + "-B1', '" + day + " 08:30', 'op-ar', '1', 1)",
                "INSERT INTO t_MFG_WorkOrderCompletionBarcode (WorkOrderNo, Batch, BatchWeight, Barcode, CreateTime, op1, Corp, MachineID) VALUES ('" + wo + "', 2, 0.25, '" + wo + "-B2', '" + day + " 08:50', 'op-ar', '1', 1)",
                "INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, ChannelNo, MaterialNo, WeighingValue, WeighTime, IsError, IsValid, Corp, MachineID) VALUES ('" + wo + "', 1, 'CH-01', 'ZNO', 0.2034, '" + day + " 08:20', 1, 1, '1', 1)",
                "INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, ChannelNo, MaterialNo, WeighingValue, WeighTime, IsError, IsValid, Corp, MachineID) VALUES ('" + wo + "', 2, 'CH-01', 'ZNO', 0.2, '" + day + " 08:40', 0, 1, '1', 1)",
                "INSERT INTO t_MFG_WeighingRecordBarcode (WorkOrderNo, Batch, ChannelNo, Barcode, WeighingValue, IsValid, Corp, MachineID) VALUES ('" + wo + "', 1, 'CH-01', '" + wo + "-M1', 0.2034, 1, '1', 1)",
                "INSERT INTO t_SYS_AlarmLog (AlarmTime, AlarmCode, AlarmMsg, AlarmGroup, Notes, WorkOrderNo, Batch) VALUES ('" + day + " 08:21', 'E01', 'W2101', '2', 'note " + wo + "', '" + wo + "', 1)");
        }

        /// <summary>Logs in on the desktop or the mobile pages, chooses the AWS machine and opens a page.</summary>
        private Browser Open(string page, bool mobile = false)
        {
            // Mobile pages live under /m/WebPage/ and desktop pages under /WebPage/, and the
            // mobile flag is also passed to the fixture. "AWS01" is the equipment code whose type
            // the last test changes.
            Browser browser = site.Open("AWS01", (mobile ? "/m/WebPage/" : "/WebPage/") + page, mobile);
            // Fails the test at once if the page came back with a server error, before anything is
            // posted to it.
            browser.NoError();
            return browser;
        }

        /// <summary>Posts the search of a page with the time window of one day (and other fields).</summary>
        private static void Search(Browser browser, string button, string day, params string[] fields)
        {
            // The window runs from 00:00 to 23:59 of day, so it covers every row a test inserts
            // for that day.
            var form = new Dictionary<string, string> { { P + "txtWeighTimeFrom", day + " 00:00" }, { P + "txtWeighTimeTo", day + " 23:59" } };
            // Extra fields are name/value pairs without the prefix: "txtWorkOrderNo", "AR-WR"
            // becomes P + "txtWorkOrderNo" = "AR-WR". An odd count makes fields[i + 1] throw. A
            // pair naming a time field replaces the default window, because the indexer overwrites
            // the value.
            for (int i = 0; i < fields.Length; i += 2) form[P + fields[i]] = fields[i + 1];
            // The button's prefixed name tells the page which button was clicked.
            browser.Post(form, P + button);
            browser.NoError();
        }

        #endregion

        [Fact]
        public void WeighingRecordsBySearchedWorkOrderFormulaAndTimeShowInTheReport()
        {
            // Both orders share the day and both match the work-order text "AR-WR", so only the
            // formula code filter keeps AR-WR-2 out of the result.
            Order("AR-WR-1", "2021-03-01");
            Order("AR-WR-2", "2021-03-01");
            Browser browser = Open("aws_Rpt_WeighingRecord.aspx?ID=13");

            Search(browser, "btnSearch_S", "2021-03-01", "txtWorkOrderNo", "AR-WR", "txtFormulaCode", "F-AR-WR-1");
            Assert.Contains(">AR-WR-1<", browser.Html);
            // The 0.2034 weighing of batch 1 from Order, shown as 203.4 under the gram unit
            // asserted next.
            Assert.Contains(">203.4<", browser.Html);
            Assert.Contains("unit: (g)", browser.Html);
            Assert.DoesNotContain(">AR-WR-2<", browser.Html);
        }

        [Fact]
        public void BarcodeTraceBackFindsTheBatchAndItsMaterialsOnDesktopAndMobile()
        {
            Order("AR-BC-1", "2021-03-09");
            Browser browser = Open("aws_Rpt_WeighingBarcode.aspx?ID=21");
            // Barcode search needs no time window, so the post carries only the barcode of batch
            // 1.
            browser.Post(new Dictionary<string, string> { { P + "txtBarcode", "AR-BC-1-B1" } }, P + "btnSearch_S");
            browser.NoError();
            Assert.Contains(">F-AR-BC-1<", browser.Html);
            Assert.Contains(">AR-BC-1-M1<", browser.Html);

            // The mobile trace-back page is opened in a fresh login and is searched with btnSearch
            // rather than btnSearch_S.
            browser = Open("aws_Rpt_BarcodeTraceBack.aspx", true);
            browser.Post(new Dictionary<string, string> { { P + "txtBarcode", "AR-BC-1-B1" } }, P + "btnSearch");
            browser.NoError();
            Assert.Equal("AR-BC-1", browser.Text("lblWorkOrderNo"));
            // Batch weight 0.25 is expected as 250. Only the part before the decimal point is
            // compared, so any number of decimals passes.
            Assert.Equal("250", browser.Text("lblBatchWeight").Split('.')[0]);
            Assert.Contains("AR-BC-1-M1", browser.Html);
        }

        [Fact]
        public void DesktopBatchReportListsOrdersShowsABatchAndPrintsOrderAndBatchReports()
        {
            Order("AR-WB-1", "2021-03-02");
            Browser browser = Open("aws_Rpt_WorkOrderBatch.aspx?ID=14");
            Search(browser, "btnSearch_S", "2021-03-02", "txtWorkOrderNo", "AR-WB-1");
            Assert.Contains(">AR-WB-1<", browser.Html);

            // Selects the first row of the work-order grid. The detail fields below are expected
            // to come from batch 1 of AR-WB-1, the batch holding the alarm, the flagged weighing
            // and the -M1 barcode.
            browser.SelectRow("gvWorkOrder", 0);
            browser.NoError();
            Assert.Equal("op-ar", browser.Fields()[P + "txtBatchOp1"]);
            Assert.Equal("AR-WB-1-B1", browser.Fields()[P + "txtBarcode"]);
            Assert.Contains("Weight out of tolerance", browser.Html);   // the batch's alarm, translated
            Assert.Contains(">note AR-WB-1<", browser.Html);
            Assert.Contains(">AR-WB-1-M1<", browser.Html);              // trace barcode
            Assert.Contains(">203.4<", browser.Html);                   // weighing record of batch 1
            // The first error checkbox is ticked because the batch 1 weighing was inserted with
            // IsError = 1.
            Assert.True(browser.Checked("chkMeasuringError_0"));
            // This material name is not among the rows Order inserts, so it has to come from
            // material data already present for ZNO.
            Assert.Contains(">Zinc oxide<", browser.Html);

            // The print buttons are posted after the row selection, so both reports are expected
            // to cover AR-WB-1. The order report lists batch 2's barcode, and the batch report
            // shows op-ar and the -M1 trace barcode.
            browser.Post(null, P + "btnPrintWorkOrder");
            browser.NoError();
            Assert.Contains("WorkOrderNo: AR-WB-1", browser.Html);
            Assert.Contains(">AR-WB-1-B2<", browser.Html);
            browser.Post(null, P + "btnPrintBatch");
            browser.NoError();
            Assert.Contains("Operator: op-ar", browser.Html);
            Assert.Contains(">AR-WB-1-M1<", browser.Html);

            // These report pages are opened directly by query string, without a search. Each is
            // expected to show the formula code and the material code of the order.
            foreach (string page in new[] { "aws_Rpt_WorkOrderReport.aspx", "aws_Rpt_WorkOrderReportIntelligentMode.aspx", "aws_Rpt_WorkOrderBatchReport.aspx" })
            {
                browser.Get("/WebPage/" + page + "?WorkOrderNo=AR-WB-1&Batch=1");
                browser.NoError();
                Assert.Contains("FormulaCode: F-AR-WB-1", browser.Html);
                Assert.Contains(">ZNO<", browser.Html);
            }
        }

        [Fact]
        public void MobileBatchReportReadsMoreAndDrillsDownIntoABatch()
        {
            // Six orders on one day, so that the first page of the mobile list leaves one row for
            // read more.
            for (int i = 1; i <= 6; i++) Order("AR-WM-" + i, "2021-03-10");
            Browser browser = Open("aws_Rpt_WorkOrderBatch.aspx", true);
            Search(browser, "btnQuery", "2021-03-10", "txtWorkOrderNo", "AR-WM-");
            // lbRecord holds the number of rows shown: 5 after the search, 6 after lbReadMore
            // posts back.
            Assert.Equal("5", browser.Text("lbRecord"));
            // Read more is a link button, so it is triggered through the event target with its
            // generated name instead of as a submit button.
            browser.Post(null, eventTarget: browser.Name("lbReadMore"));
            browser.NoError();
            Assert.Equal("6", browser.Text("lbRecord"));

            // Drill-down page for one order. The buttons of its first repeater item (ctl00) switch
            // between the formula, weighing, alarm and batch views.
            browser.Get("/m/WebPage/aws_Rpt_WorkOrderParams.aspx?wo=AR-WM-1");
            browser.NoError();
            Assert.Contains("AR-WM-1-B2", browser.Html);
            browser.Post(null, P + "RptWorkOrderParams$ctl00$btnFormula");
            Assert.Contains("ZNO", browser.Html);
            browser.Post(null, P + "RptWorkOrderParams$ctl00$btnWeighing");
            Assert.Contains("203.4", browser.Html);
            // cbError_0 reflects IsError = 1 on the batch 1 weighing.
            Assert.True(browser.Checked("cbError_0"));
            browser.Post(null, P + "RptWorkOrderParams$ctl00$btnAlarm");
            Assert.Contains("Weight out of tolerance", browser.Html);
            browser.Post(null, P + "RptWorkOrderParams$ctl00$btnBatch");
            Assert.Contains("AR-WM-1-M1", browser.Html);
            browser.NoError();

            // Back returns to the batch list. AR-WM-5 still showing means the earlier list is
            // restored rather than rebuilt empty.
            browser.Post(null, eventTarget: browser.Name("lbBack"));
            browser.NoError();
            Assert.EndsWith("aws_Rpt_WorkOrderBatch.aspx", browser.Url);
            Assert.Contains("AR-WM-5", browser.Html);

            browser = Open("aws_Rpt_WorkOrderBatch.aspx", true);     // a new session whose search fills no page
            Search(browser, "btnQuery", "2021-03-10", "txtWorkOrderNo", "AR-WM-2");
            browser.Get("/m/WebPage/aws_Rpt_WorkOrderParams.aspx?wo=AR-WM-2");
            browser.Post(null, eventTarget: browser.Name("lbBack"));
            browser.NoError();
            // After this back the count is 1, the row of the narrowed search, not the six rows of
            // the other session.
            Assert.Equal("1", browser.Text("lbRecord"));
        }

        [Fact]
        public void AlarmLogByGroupAndTimeOnDesktopAndMobile()
        {
            // Two alarms on one day in groups 2 and 4, without a work order. The group filter must
            // keep only the first.
            Sql("INSERT INTO t_SYS_AlarmLog (AlarmTime, AlarmCode, AlarmMsg, AlarmGroup, Notes) VALUES ('2021-03-03 10:00', 'E02', 'W2102', '2', 'AR-EL-weighing')",
                "INSERT INTO t_SYS_AlarmLog (AlarmTime, AlarmCode, AlarmMsg, AlarmGroup, Notes) VALUES ('2021-03-03 11:00', 'E06', 'W2106', '4', 'AR-EL-comm')");
            Browser browser = Open("aws_Rpt_ErrorLog.aspx?ID=16");
            Search(browser, "btnSearch_S", "2021-03-03", "ddlErrorGroup", "2");
            Assert.Contains(">AR-EL-weighing<", browser.Html);
            // The test expects this row's message through the word bank and the group shown by its
            // name.
            Assert.Contains(">Scale not stable<", browser.Html);
            Assert.Contains(">Weighing<", browser.Html);
            Assert.DoesNotContain("AR-EL-comm", browser.Html);

            // an alarm the word bank does not know is listed with its own message
            Sql("INSERT INTO t_SYS_AlarmLog (AlarmTime, AlarmCode, AlarmMsg, AlarmGroup, Notes) VALUES ('2021-03-05 10:00', 'E99', 'AR-EL-raw', '2', 'AR-EL-unknown')");
            // A different day keeps the alarms of 2021-03-03 out of this search.
            Search(browser, "btnSearch_S", "2021-03-05", "ddlErrorGroup", "2");
            Assert.Contains(">AR-EL-raw<", browser.Html);

            browser = Open("aws_Rpt_ErrorLog.aspx", true);
            // An empty group value posts no group filter, so both alarms of 2021-03-03 count,
            // while the 2021-03-05 alarm is outside the window.
            Search(browser, "btnQuery", "2021-03-03", "ddlErrorGroup", "");
            Assert.Equal("2", browser.Text("lbRecord"));
            Assert.Contains("Communication lost", browser.Html);
            Assert.Contains("AR-EL-weighing", browser.Html);
        }

        [Fact]
        public void MaterialConsumptionByDayMonthAndYearOnDesktopAndMobile()
        {
            // Two weighings of SA on one day, without any order rows. The daily total is 0.1 + 0.2
            // = 0.3, expected as 300 g.
            Sql("INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, ChannelNo, MaterialNo, WeighingValue, WeighTime) VALUES ('AR-MC-1', 1, 'CH-02', 'SA', 0.1, '2021-03-04 10:00')",
                "INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, ChannelNo, MaterialNo, WeighingValue, WeighTime) VALUES ('AR-MC-1', 2, 'CH-02', 'SA', 0.2, '2021-03-04 11:00')");
            Browser browser = Open("aws_Rpt_MaterialConsumption.aspx?ID=15");
            // This page takes dates without times, so the form is built here instead of through
            // Search. ddlType is copied from the page's current value so its default is posted
            // unchanged.
            var day = new Dictionary<string, string> { { P + "txtWeighTimeFrom", "2021-03-04" }, { P + "txtWeighTimeTo", "2021-03-04" }, { P + "txtMaterialNo", "SA" }, { P + "ddlType", browser.Fields()[P + "ddlType"] } };
            browser.Post(day, P + "btnSearch_S");
            browser.NoError();
            // The day is expected without leading zeros in month and day.
            Assert.Contains(">2021-3-4<", browser.Html);
            Assert.Contains(">SA-Stearic acid<", browser.Html);
            // Accepts 300, 300.0, 300.00 and so on.
            Assert.Matches(">300(\\.0+)?<", browser.Html);
            Assert.Contains("colUnit: (g)", browser.Html);

            browser = Open("aws_Rpt_MaterialConsumption.aspx", true);
            browser.Post(new Dictionary<string, string> { { P + "txtWeighTimeFrom", "2021-03-04" }, { P + "txtWeighTimeTo", "2021-03-04" }, { P + "txtMaterialNo", "SA" } }, P + "btnQuery");
            browser.NoError();
            Assert.Contains("2021-3-4", browser.Html);
            Assert.Contains("SA-Stearic acid", browser.Html);
        }

        [Fact]
        public void ManualWeighingRecordsOnDesktopAndMobile()
        {
            // A manual weighing is stored with work-order number ManualWeighed, batch 0 and an
            // empty channel. 0.0456 is expected as 45.6.
            Sql("INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, ChannelNo, MaterialNo, WeighingValue, WeighTime) VALUES ('ManualWeighed', 0, '', 'AR-MW-MAT', 0.0456, '2021-03-05 10:00')");
            Browser browser = Open("aws_Rpt_ManualWeighingRecord.aspx?ID=17");
            Search(browser, "btnSearch_S", "2021-03-05");
            Assert.Contains(">AR-MW-MAT<", browser.Html);
            // Matches only the start of the number, so more decimals may follow.
            Assert.Matches(">45\\.6", browser.Html);

            browser = Open("aws_Rpt_ManualWeighingRecord.aspx", true);
            Search(browser, "btnQuery", "2021-03-05");
            Assert.Contains("AR-MW-MAT", browser.Html);
            Assert.Contains("2021-03-05 10:00:00", browser.Html);
        }

        [Fact]
        public void BucketStockAdjustmentsOnDesktopAndMobile()
        {
            // Qty 0.5 with AdjustFlag -1 is expected as -500, the quantity in grams carrying the
            // flag's sign.
            Sql("INSERT INTO t_BAS_BucketStockAdjustment (MaterialNo, BucketNo, Qty, AdjustFlag, AdjustTime, AreaNo, Corp, MachineID) VALUES ('AR-BA-MAT', 'CH-01', 0.5, -1, '2021-03-06 10:00', 1, '1', 1)");
            Browser browser = Open("aws_Rpt_BucketStockAdjust.aspx?ID=19");
            Search(browser, "btnSearch_S", "2021-03-06");
            Assert.Contains(">AR-BA-MAT<", browser.Html);
            Assert.Matches(">-500(\\.0+)?<", browser.Html);

            browser = Open("aws_Rpt_BucketStockAdjust.aspx", true);
            Search(browser, "btnQuery", "2021-03-06");
            Assert.Equal("1", browser.Text("lbRecord"));
            Assert.Contains("AR-BA-MAT", browser.Html);
            Assert.Contains("2021-03-06 10:00:00", browser.Html);
        }

        [Fact]
        public void BucketStockInRecordsByMaterialOnDesktopAndMobileWithReadMore()
        {
            // Six stock-in rows at 10:01 to 10:06. The desktop report lists them all, while the
            // mobile list shows five until read more.
            for (int i = 1; i <= 6; i++)
                Sql("INSERT INTO t_BAS_BucketStock (Barcode, MaterialNo, BucketNo, Qty, CreateTime, Corp, MachineID) VALUES ('AR-SI-" + i + "', 'AR-SI-MAT', 'CH-01', 25, '2021-03-07 10:0" + i + "', '1', 1)");
            // Only AR-SI-1 gets a material barcode row, which supplies the expiration date shown
            // as 2021/09/30.
            Sql("INSERT INTO t_BAS_MaterialBarcode (Barcode, MaterialNo, UnitBarcodeWeight, ExpirationDate) VALUES ('AR-SI-1', 'AR-SI-MAT', 20, '2021-09-30')");
            Browser browser = Open("aws_Rpt_BucketStockInRecord.aspx?ID=18");
            Search(browser, "btnSearch_S", "2021-03-07", "txtMaterialNo", "AR-SI-MAT");
            Assert.Contains(">AR-SI-6<", browser.Html);
            Assert.Contains(">2021/09/30<", browser.Html);

            browser = Open("aws_Rpt_BucketStockInRecord.aspx", true);
            Search(browser, "btnQuery", "2021-03-07", "txtMaterialNo", "AR-SI-MAT");
            Assert.Equal("5", browser.Text("lbRecord"));
            browser.Post(null, eventTarget: browser.Name("lbReadMore"));
            browser.NoError();
            Assert.Equal("6", browser.Text("lbRecord"));
        }

        [Fact]
        public void EmptyBucketCheckScaleRecordsOnDesktopAndMobile()
        {
            // Scale 7 reads 11 against a standard of 10, which is 1 off with tolerance 0.5. Scale
            // 8 reads 10.2, only 0.2 off. The desktop rows are expected to end in Y and N
            // respectively.
            Sql("INSERT INTO t_MFG_EmptyBucketCheckScale (ScaleNo, Tolerance, StandardValue, RealValue, StartTime, EndTime, Corp, MachineID) VALUES (7, 0.5, 10, 11, '2021-03-08 09:59', '2021-03-08 10:00', '1', 1)",
                "INSERT INTO t_MFG_EmptyBucketCheckScale (ScaleNo, Tolerance, StandardValue, RealValue, StartTime, EndTime, Corp, MachineID) VALUES (8, 0.5, 10, 10.2, '2021-03-08 09:59', '2021-03-08 10:00', '1', 1)");
            Browser browser = Open("aws_Rpt_EmptyBucketCheckScaleRecord.aspx?ID=20");
            Search(browser, "btnSearch_S", "2021-03-08");
            Assert.Matches("<tr><td>1</td><td>7</td>.*<td>Y</td></tr>", browser.Html);
            Assert.Matches("<tr><td>1</td><td>8</td>.*<td>N</td></tr>", browser.Html);

            browser = Open("aws_Rpt_EmptyBucketCheckScaleRecord.aspx", true);
            Search(browser, "btnQuery", "2021-03-08");
            // The mobile list is expected to count one row and to show 10.2, the reading of scale
            // 8.
            Assert.Equal("1", browser.Text("lbRecord"));
            Assert.Contains("10.2", browser.Html);
        }

        [Fact]
        public void ASearchWithoutRowsShowsTheNoDataReport()
        {
            Browser browser = Open("aws_Rpt_WeighingRecord.aspx?ID=13");
            // A day no test writes to and a work-order number no test uses, so the search matches
            // nothing.
            Search(browser, "btnSearch_S", "2021-02-01", "txtWorkOrderNo", "AR-NONE");
            Assert.Contains("No data", browser.Html);
            // The no-data page must not carry the rv-table markup of a rendered report.
            Assert.DoesNotContain("rv-table", browser.Html);
        }

        [Fact]
        public void DateRangeAndShiftChoicesSetTheTimeWindow()
        {
            Browser browser = Open("aws_Rpt_WeighingRecord.aspx?ID=13");
            // Choosing a range posts back through the drop-down itself, and the page rewrites both
            // time fields.
            browser.Post(new Dictionary<string, string> { { P + "ddlDateRange", "7" } }, eventTarget: P + "ddlDateRange");
            browser.NoError();
            // Range 7 spans today and the six days before it. On the 10th, the window would run
            // from the 4th at 00:00 to the 10th at 23:59.
            string from = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
            Assert.Equal(from + " 00:00", browser.Fields()[P + "txtWeighTimeFrom"]);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd") + " 23:59", browser.Fields()[P + "txtWeighTimeTo"]);

            // the night shift (20:00 to 08:00) counts from the first day of the range
            object night = site.Scalar("AWS_V5", "SELECT id FROM t_BAS_ShiftsEntry WHERE ShiftGuid = 'AWS-SHIFT-1' AND ShiftName = 'Night'");
            browser.Post(new Dictionary<string, string> { { P + "ddlShiftEntry", night.ToString() } }, eventTarget: P + "ddlShiftEntry");
            browser.NoError();
            // The night shift starts at 20:00 on the range's first day and ends at 08:00 the next
            // day, which is today minus five.
            Assert.Equal(from + " 20:00", browser.Fields()[P + "txtWeighTimeFrom"]);
            Assert.Equal(DateTime.Now.AddDays(-5).ToString("yyyy-MM-dd") + " 08:00", browser.Fields()[P + "txtWeighTimeTo"]);
        }

        [Fact]
        public void WeightsShowInKgOnAWeCsIIIMachineAndInGOtherwise()
        {
            // the machine type is read when the machine is chosen; tests of the "Site" collection run one at a time
            Order("AR-KG-1", "2021-03-11");
            Browser browser;
            // The equipment list lives in the AutoScaleWeb database. MachineType 0 is held only
            // while Open chooses the machine.
            site.Execute("AutoScaleWeb", "UPDATE t_BAS_Equips_Web SET MachineType = 0 WHERE EquipCode = 'AWS01'");
            try
            {
                browser = Open("aws_Rpt_WeighingRecord.aspx?ID=13");
            }
            finally
            {
                // The finally restores type 6 even if Open fails, so later tests in the collection
                // see the machine as before.
                site.Execute("AutoScaleWeb", "UPDATE t_BAS_Equips_Web SET MachineType = 6 WHERE EquipCode = 'AWS01'");
            }

            Search(browser, "btnSearch_S", "2021-03-11", "txtWorkOrderNo", "AR-KG-1");
            Assert.Contains("unit: (kg)", browser.Html);
            // 0.2034 is expected unconverted. The optional 4 accepts 0.203 as well as 0.2034.
            Assert.Matches(">0\\.2034?<", browser.Html);

            // This is still the same logged-in session, so the page keeps the kg unit read when
            // the machine was chosen.
            browser.Get("/WebPage/aws_Rpt_MaterialConsumption.aspx?ID=15");
            browser.Post(new Dictionary<string, string> { { P + "txtWeighTimeFrom", "2021-03-11" }, { P + "txtWeighTimeTo", "2021-03-11" }, { P + "txtMaterialNo", "ZNO" } }, P + "btnSearch_S");
            browser.NoError();
            Assert.Contains("colUnit: (kg)", browser.Html);
            // Both ZNO weighings of 2021-03-11 add up to 0.2034 + 0.2 = 0.4034, and trailing zeros
            // are allowed.
            Assert.Matches(">0\\.40340*<", browser.Html);
        }
    }
}
