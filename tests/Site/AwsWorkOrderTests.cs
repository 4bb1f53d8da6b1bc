/*
 * Exercises the AWS work-order pages end to end. Each test seeds rows straight into the AWS_V5
 * database through the shared SiteFixture, drives the desktop or mobile page with a Browser, and
 * then checks both the rendered HTML and the stored columns. The helpers build the seed rows
 * (InsertFormula, InsertOrder), read them back (Column) and find post-back targets in the HTML
 * (OrderGrid, PressCardButton). The tests read order state 1 as not started, 2 as running and 3 as
 * ended, as their names and the state they expect after ending an order show. Order numbers differ
 * per test so that each test's assertions pick out its own rows.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace AutoScaleWeb.Tests.Site
{
    /// <summary>
    /// AWS work orders on the desktop page (aws_WorkOrder and its dialogs) and the mobile pages
    /// (aws_WorkOrder, aws_FormulaSelect, aws_WorkOrderAddNew, aws_WorkOrderSort), on machine AWS01.
    /// </summary>
    [Collection("Site")]
    public class AwsWorkOrderTests
    {
        /// <summary>
        /// Fixture of the Site collection, through which the tests both open logged-in pages and
        /// read and write the database.
        /// </summary>
        private readonly SiteFixture site;

        public AwsWorkOrderTests(SiteFixture site)
        {
            this.site = site;
        }

        #region helpers

        /// <summary>Logs in, chooses AWS01 on the index page and opens the desktop or mobile work-order page.</summary>
        private Browser Open(bool mobile = false, string page = "aws_WorkOrder.aspx")
        {
            // Desktop pages get the /WebPage/ folder and the query ?ID=12, mobile ones /m/WebPage/
            // and no query: Open() requests /WebPage/aws_WorkOrder.aspx?ID=12, while Open(true,
            // "aws_FormulaSelect.aspx") requests /m/WebPage/aws_FormulaSelect.aspx.
            return site.Open("AWS01", (mobile ? "/m/WebPage/" : "/WebPage/") + page + (mobile ? "" : "?ID=12"), mobile);
        }

        /// <summary>A formula of AWS01 with entries; ZNO sits in a bucket (a micro material), WAX does not.</summary>
        private string InsertFormula(string code, params string[] materials)
        {
            // The GUID in N format (32 hex digits, no dashes) links the header row to its entry
            // rows, and it is returned so tests can find the order later made from it.
            string guid = Guid.NewGuid().ToString("N");
            // ProductNo and FormulaCode both take the code and FormulaName is AW- plus the code,
            // which the mobile title check relies on; MaterialTotalWeight is 1.5 per material, so
            // two materials give 3.0, which is where the expected order weights come from.
            site.Execute("AWS_V5", string.Format("INSERT INTO t_MFG_Formula ([GUID], ProductNo, FormulaCode, FormulaName, FormulaGroupNo, MaterialTotalWeight, ValidFlag, ReviewState, Corp, MachineID)"
                + " VALUES ('{0}', '{1}', '{1}', 'AW-{1}', 'G01', {2}, 1, 1, '1', 1)", guid, code, 1.5m * materials.Length));
            // One entry of weight 1.5 per material, so the entries add up to the total written in
            // the header.
            foreach (string m in materials)
                site.Execute("AWS_V5", string.Format("INSERT INTO t_MFG_FormulaEntry (MFormulaGUID, MaterialNo, MaterialWeight, ValidFlag) VALUES ('{0}', '{1}', 1.5, 1)", guid, m));
            return guid;
        }

        /// <summary>A work order of AWS01 dated today (product AW-P-no), as the machine keeps it.</summary>
        private void InsertOrder(string no, int state, int target, int finished = 0, int sortId = 0, string formDate = "CONVERT(varchar(10), GETDATE(), 120)")
        {
            // formDate is spliced in as SQL, not as a quoted value: the default is a T-SQL
            // expression for today's date, so a caller wanting a fixed date passes it with its own
            // quotes, as '2001-01-01'. OrderBatchNum and TargetBatchNum both get target, and the
            // product number is AW-P- plus the order number, which the product filters in the list
            // tests match on.
            site.Execute("AWS_V5", string.Format("INSERT INTO t_MFG_WorkOrder (WorkOrderNo, BU_Code, FormDate, ProductNo, MachineID, OrderBatchNum, TargetBatchNum, FinishBatchNum, OrderState, SortID)"
                + " VALUES ('{0}', '1', {5}, 'AW-P-{0}', 1, {2}, {2}, {3}, {1}, {4})", no, state, target, finished, sortId, formDate));
        }

        private object Column(string no, string column)
        {
            // Returns the raw scalar, so callers convert it; the column name and the order number
            // go into the query text as given.
            return site.Scalar("AWS_V5", "SELECT " + column + " FROM t_MFG_WorkOrder WHERE WorkOrderNo = '" + no + "'");
        }

        /// <summary>The desktop page up to its dialogs (the queue dialog lists orders too).</summary>
        private static string OrderGrid(Browser browser)
        {
            // Cuts the HTML at the add dialog's id so that orders listed in the dialogs further
            // down cannot satisfy the grid assertions; if that id is missing, IndexOf gives -1 and
            // Substring throws.
            return browser.Html.Substring(0, browser.Html.IndexOf("id=\"WOAddPopX\""));
        }

        /// <summary>Presses a button of the mobile card whose buttons carry the order number.</summary>
        private static void PressCardButton(Browser browser, string button, string no)
        {
            // Matches from the order number, lazily across text holding no data-state= attribute,
            // up to the first input whose name ends in $ plus the button id, and captures that
            // name; the lookahead keeps the match from running on into another card's buttons.
            Match card = Regex.Match(browser.Html, Regex.Escape(no) + "(?:(?!data-state=).)*?<input[^>]*name=\"([^\"]*\\$" + button + ")\"", RegexOptions.Singleline);
            Assert.True(card.Success, "no " + button + " for " + no);
            // A null field set posts the page's form unchanged, with the captured name as the
            // pressed button.
            browser.Post(null, card.Groups[1].Value);
        }

        #endregion

        #region desktop

        [Fact]
        public void DesktopListsTheOrdersFilteredByProductDatesAndState()
        {
            // L1 (not started) and L2 (ended) are dated today and L3 (ended) is dated 2001, so the
            // default view is expected to show only the first two.
            InsertOrder("AW-L1", 1, 5);
            InsertOrder("AW-L2", 3, 5);
            InsertOrder("AW-L3", 3, 5, formDate: "'2001-01-01'");
            Browser browser = Open();
            Assert.Contains("AW-L1", OrderGrid(browser));
            Assert.Contains("AW-L2", OrderGrid(browser));
            Assert.DoesNotContain("AW-L3", OrderGrid(browser));

            // The search widens the dates to cover L3 and ticks chkProdEnd; the assertions expect
            // that box to limit the list to ended orders, dropping L1, and the text AW-P-AW-L to
            // match all three product numbers.
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            browser.Post(new Dictionary<string, string> { { browser.Name("txtProductNo"), "AW-P-AW-L" }, { browser.Name("txtOrderDateFrom"), "2000-01-01" },
                { browser.Name("txtOrderDateTo"), today }, { browser.Name("chkProdEnd"), "on" } }, browser.Name("btnSearch_S"));
            Assert.Contains("AW-L2", OrderGrid(browser));
            Assert.Contains("AW-L3", OrderGrid(browser));
            Assert.DoesNotContain("AW-L1", OrderGrid(browser));
        }

        [Fact]
        public void DesktopAddsAnOrderFromTheChosenFormulaWithDateAndBatches()
        {
            // Two entries give a total weight of 2 × 1.5 = 3.0 per batch.
            string guid = InsertFormula("AW-F-ADD", "ZNO", "SA");
            Browser browser = Open();
            // Naming the drop-down as event target stands in for the automatic post back it would
            // make when the group changes.
            browser.Post(new Dictionary<string, string> { { browser.Name("ddlFromulaGroup"), "G01" } }, eventTarget: browser.Name("ddlFromulaGroup"));
            // The link button's post back runs the formula-code search that fills gvFormula.
            browser.Post(new Dictionary<string, string> { { browser.Name("txtFormulaCode"), "AW-F-ADD" } }, eventTarget: browser.Name("lbtnFormulaCode"));
            browser.SelectRow("gvFormula", "AW-F-ADD");
            // Choosing the row is expected to list the formula's materials with their
            // descriptions.
            Assert.Contains("ZNO-Zinc oxide", browser.Html);

            browser.Post(new Dictionary<string, string> { { browser.Name("txtOrderDate"), DateTime.Now.ToString("yyyy-MM-dd") }, { browser.Name("txtBatch"), "4" } }, browser.Name("btnSave"));
            Assert.Equal("Save succeeded.", browser.Text("lblMessage"));
            // The order is found through the formula GUID because the page generates its number.
            string no = (string)site.Scalar("AWS_V5", "SELECT WorkOrderNo FROM t_MFG_WorkOrder WHERE FormulaGUID = '" + guid + "'");
            // The generated number is expected to start with AW and today's date as yyyyMMdd.
            Assert.StartsWith("AW" + DateTime.Now.ToString("yyyyMMdd"), no);
            Assert.Contains(no, browser.Html);
            Assert.Equal(4, Convert.ToInt32(Column(no, "TargetBatchNum")));
            // OrderWeight is expected to be the batch count times the formula's total weight: 4 ×
            // 3.0 = 12.
            Assert.Equal(12m, Convert.ToDecimal(Column(no, "OrderWeight")));
            // Each of the two formula entries is expected to be copied into
            // t_MFG_WorkOrderFormula.
            Assert.Equal(2, Convert.ToInt32(site.Scalar("AWS_V5", "SELECT COUNT(*) FROM t_MFG_WorkOrderFormula WHERE WorkOrderNo = '" + no + "'")));
        }

        [Fact]
        public void DesktopAddRefusesABatchCountThatIsNoPositiveInteger()
        {
            InsertFormula("AW-F-BAD", "ZNO");
            Browser browser = Open();
            browser.Post(new Dictionary<string, string> { { browser.Name("txtFormulaCode"), "AW-F-BAD" } }, eventTarget: browser.Name("lbtnFormulaCode"));
            browser.SelectRow("gvFormula", "AW-F-BAD");
            browser.Post(new Dictionary<string, string> { { browser.Name("txtBatch"), "-2" } }, browser.Name("btnSave"));

            Assert.Equal("The batch count must be a positive integer.", browser.Text("lblMessage"));
            // InsertFormula set the product number to the formula code, so counting by that code
            // shows that no order was written.
            Assert.Equal(0, Convert.ToInt32(site.Scalar("AWS_V5", "SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE ProductNo = 'AW-F-BAD'")));
        }

        [Fact]
        public void DesktopChangesTheTargetBatchCount()
        {
            InsertOrder("AW-B1", 1, 5);
            Browser browser = Open();
            browser.SelectRow("gvWorkOrder", "AW-B1");
            browser.Post(null, eventTarget: browser.Name("btnWOModBatch"));
            // Opening the edit dialog only emits the script call ShoWOEntry(); since Browser runs
            // no script, the test looks for that call in the page instead.
            Assert.Contains("ShoWOEntry();", browser.Html);

            // The full name aims at the edit dialog's box; Name("txtBatch") would return the first
            // control whose id ends in txtBatch, which need not be this one.
            browser.Post(new Dictionary<string, string> { { "ctl00$cphPageBody$ucAwsWorkOrderEdit$txtBatch", "8" } }, "ctl00$cphPageBody$ucAwsWorkOrderEdit$btnSave");
            Assert.Equal(8, Convert.ToInt32(Column("AW-B1", "TargetBatchNum")));
        }

        [Fact]
        public void DesktopRefusesToChangeTheBatchesOfAFinishedOrderARunningOrderNotLastOrBelowTheBatchesDone()
        {
            // R1 is ended; R2 and R3 are both running with one batch done, R3 after R2 by SortID;
            // R4 is not started but already has 6 of its 9 batches done.
            InsertOrder("AW-R1", 3, 5);
            InsertOrder("AW-R2", 2, 5, 1, 800001);
            InsertOrder("AW-R3", 2, 5, 1, 800002);
            InsertOrder("AW-R4", 1, 9, 6);
            Browser browser = Open();

            browser.SelectRow("gvWorkOrder", "AW-R1");
            browser.Post(null, eventTarget: browser.Name("btnWOModBatch"));
            Assert.Equal("This work order has ended. Its batch count cannot be changed.", browser.Text("lblMessage"));

            // R2 is running, but R3 comes after it, so R2 is not the last running order.
            browser.SelectRow("gvWorkOrder", "AW-R2");
            browser.Post(null, eventTarget: browser.Name("btnWOModBatch"));
            Assert.Equal("Only the last running work order can be changed.", browser.Text("lblMessage"));

            browser.SelectRow("gvWorkOrder", "AW-R4");
            browser.Post(null, eventTarget: browser.Name("btnWOModBatch"));
            // 5 is below the 6 batches already done, so the save is refused and the target stays
            // 9.
            browser.Post(new Dictionary<string, string> { { "ctl00$cphPageBody$ucAwsWorkOrderEdit$txtBatch", "5" } }, "ctl00$cphPageBody$ucAwsWorkOrderEdit$btnSave");
            Assert.Equal("The target batch count must not be less than the batches already produced.", browser.Text("lblMessage"));
            Assert.Equal(9, Convert.ToInt32(Column("AW-R4", "TargetBatchNum")));
        }

        [Fact]
        public void DesktopMovesANotStartedOrderUpTheQueue()
        {
            // S1 comes before S2 by SortID, 700001 against 700002.
            InsertOrder("AW-S1", 1, 5, sortId: 700001);
            InsertOrder("AW-S2", 1, 5, sortId: 700002);
            Browser browser = Open();
            // gvModSort is the queue dialog's grid; moving S2 up is expected to swap the two
            // SortIDs.
            browser.SelectRow("gvModSort", "AW-S2");
            browser.Post(null, "ctl00$cphPageBody$ucAwsWorkOrderModSort$btnUp");

            Assert.Equal(700001, Convert.ToInt32(Column("AW-S2", "SortID")));
            Assert.Equal(700002, Convert.ToInt32(Column("AW-S1", "SortID")));
        }

        [Fact]
        public void DesktopDeletesANotStartedOrderAndRefusesARunningOne()
        {
            InsertOrder("AW-D1", 1, 5);
            // D2 is running with one batch done; D1 is not started.
            InsertOrder("AW-D2", 2, 5, 1);
            Browser browser = Open();
            browser.SelectRow("gvWorkOrder", "AW-D2");
            browser.Post(null, browser.Name("btnDelete"));
            Assert.Equal("This work order cannot be deleted.", browser.Text("lblMessage"));

            browser.SelectRow("gvWorkOrder", "AW-D1");
            browser.Post(null, browser.Name("btnDelete"));
            // Delete first asks for confirmation; the row is removed only once the confirm
            // dialog's OK is posted.
            Assert.Equal("Delete AW-D1?", browser.Text("lblDelConfirmMsg"));
            browser.Post(null, "ctl00$cphPageBody$ucDeleteConfirm$btnOK");

            Assert.Equal(0, Convert.ToInt32(site.Scalar("AWS_V5", "SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE WorkOrderNo = 'AW-D1'")));
            // The refused running order must still be there.
            Assert.Equal(1, Convert.ToInt32(site.Scalar("AWS_V5", "SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE WorkOrderNo = 'AW-D2'")));
        }

        [Fact]
        public void DesktopEndsARunningOrderAndRefusesOneNotStarted()
        {
            // E1 is running with 2 of 5 batches done; E2 is not started.
            InsertOrder("AW-E1", 2, 5, 2);
            InsertOrder("AW-E2", 1, 5);
            Browser browser = Open();
            browser.SelectRow("gvWorkOrder", "AW-E2");
            browser.Post(null, browser.Name("btnWOEnd"));
            Assert.Equal("This work order cannot be ended.", browser.Text("lblMessage"));

            browser.SelectRow("gvWorkOrder", "AW-E1");
            browser.Post(null, browser.Name("btnWOEnd"));
            browser.Post(null, "ctl00$cphPageBody$ucWorkOrderEnd$btnOK");

            // Ending is expected to set state 3, while the refused E2 keeps state 1.
            Assert.Equal(3, Convert.ToInt32(Column("AW-E1", "OrderState")));
            Assert.Equal(1, Convert.ToInt32(Column("AW-E2", "OrderState")));
        }

        [Fact]
        public void DesktopShowsTheFormulaParametersOfAnOrder()
        {
            InsertOrder("AW-V1", 1, 5);
            // Only this row's display is checked: its weight 0.25 is expected to appear as 250,
            // scaled by 1000, after the channel and the material's number and description.
            site.Execute("AWS_V5", "INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo, ChannelNo, MaterialNo, MaterialWeight, Speed2, Speed3, Inching, DropDiff, Tolerance)"
                + " VALUES ('AW-V1', 'CH-03', 'S', 0.25, 0.03, 0.008, 0.0005, 0.001, 0.003)");
            Browser browser = Open();
            browser.SelectRow("gvWorkOrder", "AW-V1");
            browser.Post(null, browser.Name("btnWOselect"));

            // Like the edit dialog, the parameter dialog opens through a script call that the test
            // can only find in the HTML.
            Assert.Contains("ShowDivGarameter();", browser.Html);
            Assert.Matches("CH-03</td><td>\\s*S Sulfur\\s*</td><td>250", browser.Html);
        }

        #endregion

        #region mobile

        [Fact]
        public void MobileListsTheOrdersFilteredByProductDatesAndState()
        {
            // ML1 is not started and ML2 ended, both dated today.
            InsertOrder("AW-ML1", 1, 5);
            InsertOrder("AW-ML2", 3, 5);
            Browser browser = Open(true);
            Assert.Contains("AW-ML1", browser.Html);

            // cbWoState3 is expected to limit the list to ended orders.
            browser.Post(new Dictionary<string, string> { { browser.Name("txtProductNo"), "AW-P-AW-ML" }, { browser.Name("cbWoState3"), "on" } }, browser.Name("btnQuery"));
            Assert.Contains("AW-ML2", browser.Html);
            Assert.DoesNotContain("AW-ML1", browser.Html);
        }

        [Fact]
        public void MobileAddsAnOrderFromTheFormulaChosenOnTheFormulaSelectPage()
        {
            // ZNO is a micro material and WAX is not, so the save is allowed; two entries give 3.0
            // per batch.
            string guid = InsertFormula("AW-F-MADD", "ZNO", "WAX");
            Browser browser = Open(true, "aws_FormulaSelect.aspx");
            browser.Post(new Dictionary<string, string> { { browser.Name("txtFormulaFilter"), "AW-F-MADD" } }, browser.Name("btnGo"));
            // Presses the first details button of the filtered list, which the filter is expected
            // to narrow to this formula.
            browser.Post(null, Regex.Match(browser.Html, "name=\"([^\"]*\\$btnDetails)\"").Groups[1].Value);
            // The title is the formula code followed by its name in brackets, and InsertFormula
            // named it AW- plus the code.
            Assert.Equal("AW-F-MADD(AW-AW-F-MADD)", browser.Text("lbTitle"));
            Assert.Contains("Microcrystalline wax", browser.Html);
            browser.Post(null, "ctl00$cphPageBody$wucWOFormulaEntry$btnSelect");
            // Selecting answers with a script redirect; Browser runs no script, so the test
            // follows it with a Get, relying on the session cookie to carry the chosen formula.
            Assert.Contains("window.location.href='aws_WorkOrderAddNew.aspx'", browser.Html);
            browser.Get("/m/WebPage/aws_WorkOrderAddNew.aspx");
            Assert.Contains("value=\"AW-F-MADD\"", browser.Html);
            Assert.Contains("Zinc oxide", browser.Html);

            browser.Post(new Dictionary<string, string> { { browser.Name("txtBatch"), "3" } }, browser.Name("btnSave"));
            Assert.Equal("Save succeeded.", browser.Text("lblMessage"));
            string no = (string)site.Scalar("AWS_V5", "SELECT WorkOrderNo FROM t_MFG_WorkOrder WHERE FormulaGUID = '" + guid + "'");
            Assert.StartsWith("AW", no);
            Assert.Equal(3, Convert.ToInt32(Column(no, "TargetBatchNum")));
            // 3 batches × 3.0 per batch = 9.
            Assert.Equal(9m, Convert.ToDecimal(Column(no, "OrderWeight")));
        }

        [Fact]
        public void MobileAddRefusesAFormulaWithoutAMicroMaterial()
        {
            string guid = InsertFormula("AW-F-NOMICRO", "WAX");
            Browser browser = Open(true, "aws_FormulaSelect.aspx");
            browser.Post(new Dictionary<string, string> { { browser.Name("txtFormulaFilter"), "AW-F-NOMICRO" } }, browser.Name("btnGo"));
            // Here the list's own select button is pressed, skipping the details view.
            browser.Post(null, Regex.Match(browser.Html, "name=\"([^\"]*\\$btnSelectFormula)\"").Groups[1].Value);
            browser.Get("/m/WebPage/aws_WorkOrderAddNew.aspx");
            browser.Post(new Dictionary<string, string> { { browser.Name("txtBatch"), "3" } }, browser.Name("btnSave"));

            // WAX alone is no micro material, so the save is refused and no order exists for the
            // GUID.
            Assert.Equal("The formula needs at least one micro material.", browser.Text("lblMessage"));
            Assert.Equal(0, Convert.ToInt32(site.Scalar("AWS_V5", "SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE FormulaGUID = '" + guid + "'")));
        }

        [Fact]
        public void MobileChangesTheTargetBatchCountAndRefusesOneBelowTheBatchesDone()
        {
            // MB1 has no batches done, so 7 is accepted; MB2 has 6 of 9 done, so 4 is refused and
            // its target stays 9.
            InsertOrder("AW-MB1", 1, 5);
            InsertOrder("AW-MB2", 1, 9, 6);
            Browser browser = Open(true);
            PressCardButton(browser, "btnModify", "AW-MB1");
            browser.Post(new Dictionary<string, string> { { browser.Name("txtWorkOrderBatch"), "7" } }, "ctl00$cphPageBody$wucWorkOrderModBatch$btnSave");
            Assert.Equal(7, Convert.ToInt32(Column("AW-MB1", "TargetBatchNum")));

            PressCardButton(browser, "btnModify", "AW-MB2");
            browser.Post(new Dictionary<string, string> { { browser.Name("txtWorkOrderBatch"), "4" } }, "ctl00$cphPageBody$wucWorkOrderModBatch$btnSave");
            Assert.Equal("The target batch count must not be less than the batches already produced.", browser.Text("lblMessage"));
            Assert.Equal(9, Convert.ToInt32(Column("AW-MB2", "TargetBatchNum")));
        }

        [Fact]
        public void MobileMovesANotStartedOrderUpTheQueue()
        {
            InsertOrder("AW-MS1", 1, 5, sortId: 500001);
            InsertOrder("AW-MS2", 1, 5, sortId: 500002);
            Browser browser = Open(true, "aws_WorkOrderSort.aspx");
            // Captures the lbUP post-back target inside AW-MS2's item: the lookahead stops the
            // match at the next <div class="item">, and the quote may be literal or encoded as
            // &#39;.
            Match up = Regex.Match(browser.Html, "AW-MS2(?:(?!<div class=\"item\">).)*?__doPostBack\\((?:'|&#39;)([^'&]*lbUP)", RegexOptions.Singleline);
            Assert.True(up.Success);
            browser.Post(null, eventTarget: up.Groups[1].Value);

            Assert.Equal(500001, Convert.ToInt32(Column("AW-MS2", "SortID")));
            Assert.Equal(500002, Convert.ToInt32(Column("AW-MS1", "SortID")));

            // the first waiting order stays first: it is not swapped with the running order before it
            InsertOrder("AW-MSR", 2, 5, 1, sortId: -500001);
            // MS0's SortID comes right after MSR's and both are below MS1 and MS2, so MS0 is the
            // first waiting order and the running MSR sits before it.
            InsertOrder("AW-MS0", 1, 5, sortId: -500000);
            browser = Open(true, "aws_WorkOrderSort.aspx");
            up = Regex.Match(browser.Html, "AW-MS0(?:(?!<div class=\"item\">).)*?__doPostBack\\((?:'|&#39;)([^'&]*lbUP)", RegexOptions.Singleline);
            browser.Post(null, eventTarget: up.Groups[1].Value);
            // Pressing up leaves both SortIDs unchanged.
            Assert.Equal(-500000, Convert.ToInt32(Column("AW-MS0", "SortID")));
            Assert.Equal(-500001, Convert.ToInt32(Column("AW-MSR", "SortID")));
            // Reached only when every assertion above has passed, since a failing Assert throws
            // first.
            site.Execute("AWS_V5", "DELETE FROM t_MFG_WorkOrder WHERE WorkOrderNo IN ('AW-MSR', 'AW-MS0')");
        }

        [Fact]
        public void MobileDeletesANotStartedOrderAndEndsARunningOne()
        {
            InsertOrder("AW-MD1", 1, 5);
            InsertOrder("AW-MD2", 2, 5, 1);
            Browser browser = Open(true);
            // The running order's delete is refused, while the not-started one goes on to the
            // confirm dialog.
            PressCardButton(browser, "btnDelete", "AW-MD2");
            Assert.Equal("This work order cannot be deleted.", browser.Text("lblMessage"));

            PressCardButton(browser, "btnDelete", "AW-MD1");
            browser.Post(null, "ctl00$cphPageBody$wucDeleteConfirm$btnOK");
            Assert.Equal(0, Convert.ToInt32(site.Scalar("AWS_V5", "SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE WorkOrderNo = 'AW-MD1'")));

            // Ending reuses the same confirm dialog, wucDeleteConfirm, and is expected to set
            // state 3.
            PressCardButton(browser, "btnlWoEnd", "AW-MD2");
            browser.Post(null, "ctl00$cphPageBody$wucDeleteConfirm$btnOK");
            Assert.Equal(3, Convert.ToInt32(Column("AW-MD2", "OrderState")));
        }

        [Fact]
        public void MobileShowsTheFormulaParametersOfAnOrder()
        {
            InsertOrder("AW-MV1", 1, 5);
            // The weight 0.125 is expected to show as 125, next to the material's description.
            site.Execute("AWS_V5", "INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo, ChannelNo, MaterialNo, MaterialWeight) VALUES ('AW-MV1', 'CH-04', 'CZ', 0.125)");
            Browser browser = Open(true);
            PressCardButton(browser, "btnViewParams", "AW-MV1");

            Assert.Contains("Accelerator CZ", browser.Html);
            Assert.Contains("125", browser.Html);
        }

        #endregion
    }
}
