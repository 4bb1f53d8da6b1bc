/*
 * Exercises creating, listing, changing, reordering, deleting and ending MWS work orders on
 * machine MWS01 through both the desktop and mobile pages. Each test writes its own formulas and
 * orders straight into the AMMWS catalog with Formula and Order, using order and product numbers
 * that no other test in this class uses. It then drives the pages with a Browser and checks the
 * stored rows with Field or direct SQL. After finds a card's button by the text that precedes it
 * on mobile pages, and Message reads the status label against which most refusals are checked.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace AutoScaleWeb.Tests.Site
{
    /// <summary>
    /// MWS work orders on machine MWS01 (catalog AMMWS), from the desktop page /WebPage/mws_WorkOrder.aspx
    /// and the mobile pages mws_WorkOrder, mws_FormulaSelect, mws_WorkOrderAdd and mws_WorkOrderSort.
    /// </summary>
    [Collection("Site")]
    public class MwsWorkOrderTests
    {
        private readonly SiteFixture site;

        public MwsWorkOrderTests(SiteFixture site)
        {
            this.site = site;
        }

        #region helpers

        /// <summary>Logs in, chooses MWS01 on the index page and opens the desktop work-order page, listing the orders of one product.</summary>
        private Browser Desktop(string product = null)
        {
            // Without a product the list is left as the page first renders it; with one, the
            // product search is posted.
            Browser b = site.Open("MWS01", "/WebPage/mws_WorkOrder.aspx?ID=24");
            if (product != null) b.Post(new Dictionary<string, string> { { b.Name("txtProductNo"), product } }, b.Name("btnSearch_S"));
            return b;
        }

        private Browser Mobile(string page)
        {
            return site.Open("MWS01", "/m/WebPage/" + page, mobile: true);
        }

        /// <summary>A formula of the machine with its entries ("scale:step:material:weight"), two process steps and the blowdown routing.</summary>
        private string Formula(string code, string product, params string[] entries)
        {
            string guid = System.Guid.NewGuid().ToString("N");
            // Sums the entry weights so that the formula's MaterialTotalWeight equals them.
            decimal total = 0;
            foreach (string e in entries)
            {
                // Each entry has the form scale:step:material:weight; for example "1:1:N330:10.5"
                // is 10.5 kg of N330 on scale 1, step 1.
                string[] p = e.Split(':');
                // Parsed with the invariant culture, so "10.5" reads as ten and a half whatever
                // the machine's culture.
                total += decimal.Parse(p[3], System.Globalization.CultureInfo.InvariantCulture);
                site.Execute("AMMWS", string.Format("INSERT INTO t_MFG_FormulaEntry (MFormulaGUID, ScaleNo, StepNo, MaterialNo, MaterialWeight, Tolerance, WeighingSequenceNo)"
                    + " VALUES ('{0}', {1}, {2}, '{3}', {4}, 0.5, '1')", guid, p[0], p[1], p[2], p[3]));
                // Writes one blowdown routing row per entry, keyed by that entry's step and scale,
                // so entries sharing a step and scale give duplicate rows.
                site.Execute("AMMWS", string.Format("INSERT INTO t_MFG_FormulaBlowdownRouting (MFormulaGUID, StepNo, ScaleNo, Interval) VALUES ('{0}', {1}, {2}, 0)", guid, p[1], p[0]));
            }
            // The header is written last, reviewed and valid, with the weight total in invariant
            // form.
            site.Execute("AMMWS", string.Format("INSERT INTO t_MFG_Formula ([GUID], ProductNo, FormulaCode, FormulaName, FormulaVersion, MaterialTotalWeight, FormulaGroupNo, ReviewState, ValidFlag, Corp)"
                + " VALUES ('{0}', '{1}', '{2}', '{2} name', '1', {3}, 'G01', 1, 1, '1')", guid, product, code, total.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            // Two process steps: IN1 on step 1, and MIX on step 0 with 45 s of mixing and closing
            // condition 14.
            site.Execute("AMMWS", string.Format("INSERT INTO t_MFG_FormulaProcess (MFormulaGUID, SN, StepNo, ConfigCode, ActionID, MixingTime, ClosingConditionID) VALUES"
                + " ('{0}', 1, 1, 'IN1', 2, 0, 0), ('{0}', 2, 0, 'MIX', 4, 45, 14)", guid));
            return guid;
        }

        /// <summary>A work order of today as the machine holds it: state 1 not started, 2 running, 3 finished.</summary>
        private void Order(string no, string product, int state, int finished = 0, int sortId = 1)
        {
            // Style 120 cut to 10 characters keeps only the yyyy-mm-dd date part for FormDate.
            // OrderBatchNum and TargetBatchNum are both 5.
            site.Execute("AMMWS", string.Format("INSERT INTO t_MFG_WorkOrder (WorkOrderNo, BU_Code, FormDate, ProductNo, MachineID, OrderBatchNum, TargetBatchNum, FinishBatchNum, OrderState, SortID)"
                + " VALUES ('{0}', '1', CONVERT(varchar(10), GETDATE(), 120), '{1}', 2, 5, 5, {2}, {3}, {4})", no, product, finished, state, sortId));
        }

        private int Id(string no)
        {
            return System.Convert.ToInt32(site.Scalar("AMMWS", "SELECT id FROM t_MFG_WorkOrder WHERE WorkOrderNo = '" + no + "'"));
        }

        private object Field(string no, string column)
        {
            // Reads one column of the given order; the column name goes straight into the query.
            return site.Scalar("AMMWS", "SELECT " + column + " FROM t_MFG_WorkOrder WHERE WorkOrderNo = '" + no + "'");
        }

        /// <summary>Name of the first control <paramref name="id"/> after <paramref name="text"/> (a button or link of a mobile card).</summary>
        private static string After(Browser b, string text, string id)
        {
            // Lazily matches from the text to the first control whose name ends with "$" plus the
            // id, either in a name attribute or in a __doPostBack call whose quote may be encoded
            // as &#39;. Singleline lets the gap span lines.
            Match m = Regex.Match(b.Html, Regex.Escape(text) + ".*?(?:name=\"|__doPostBack\\((?:'|&#39;))([^\"'&]*\\$" + id + ")[\"'&]", RegexOptions.Singleline);
            // On failure the message includes the whole page.
            Assert.True(m.Success, "no " + id + " after " + text + "\n" + b.Html);
            return m.Groups[1].Value;
        }

        private static string Message(Browser b)
        {
            return b.Text("lblMessage");
        }

        #endregion

        [Fact]
        public void WorkOrdersAreListedByProductDatesAndState()
        {
            Order("MW-W01", "MW-PL1", 1);
            Order("MW-W02", "MW-PL1", 3);
            // MW-W02 is finished and dated three days back, so the default list shows only MW-W01.
            site.Execute("AMMWS", "UPDATE t_MFG_WorkOrder SET FormDate = DATEADD(DAY, -3, FormDate) WHERE WorkOrderNo = 'MW-W02'");

            Browser b = Desktop();
            Assert.Contains("MW-W01", b.Html);
            Assert.DoesNotContain("MW-W02", b.Html);
            // Searching the product with the ended-state box checked shows MW-W02 and no longer
            // MW-W01.
            b.Post(new Dictionary<string, string> { { b.Name("txtProductNo"), "MW-PL1" }, { b.Name("chkProdEnd"), "on" } }, b.Name("btnSearch_S"));
            string list = b.Html.Substring(0, b.Html.IndexOf("id=\"WOAddPopX\"")); // the queue dialog below lists every order not started
            Assert.Contains("MW-W02", list);
            Assert.DoesNotContain("MW-W01", list);

            b = Mobile("mws_WorkOrder.aspx");
            Assert.Contains("MW-W01", b.Html);
            Assert.DoesNotContain("MW-W02", b.Html);
            // The mobile page does the same with its state-3 checkbox.
            b.Post(new Dictionary<string, string> { { b.Name("txtProductNo"), "MW-PL1" }, { b.Name("cbWoState3"), "on" } }, b.Name("btnQuery"));
            Assert.Contains("MW-W02", b.Html);
            Assert.DoesNotContain("MW-W01", b.Html);
        }

        [Fact]
        public void DesktopAddsAWorkOrderNumberedWithItsFormulaProcessAndRoutingCopied()
        {
            // Three entries weighing 10.5 + 20 + 2 = 32.5 on two steps.
            string guid = Formula("MW-F01", "MW-PA1", "1:1:N330:10.5", "0:1:NR:20", "3:2:OIL:2");

            Browser b = Desktop();
            // Typing the code and posting the link's event fills the add dialog's formula grid,
            // from which the row is then selected.
            b.Post(new Dictionary<string, string> { { b.Name("txtFormulaCode"), "MW-F01" } }, eventTarget: b.Name("lbtnFormulaCode"));
            b.SelectRow("ucMwsWorkOrderAdd$gvFormula", "MW-F01");
            Assert.Contains("N330", b.Html);
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsWorkOrderAdd_txtBatch"), "3" } }, b.Name("ucMwsWorkOrderAdd_btnSave"));

            Assert.Equal("Save succeeded.", Message(b));
            string no = (string)site.Scalar("AMMWS", "SELECT WorkOrderNo FROM t_MFG_WorkOrder WHERE FormulaGUID = '" + guid + "'");
            // Order numbers are MW followed by twelve digits.
            Assert.Matches("^MW\\d{12}$", no);
            // 97.5 is the formula total of 32.5 times 3 batches. The product column is expected to
            // hold the formula code.
            Assert.Equal("1|MW-F01|3|97.5", site.Scalar("AMMWS", "SELECT BU_Code + '|' + ProductNo + '|' + CAST(TargetBatchNum AS varchar) + '|' + CAST(CAST(OrderWeight AS decimal(18,1)) AS varchar) FROM t_MFG_WorkOrder WHERE WorkOrderNo = '" + no + "'"));
            // The three entries, two process steps and three routing rows are copied into the
            // order's own tables.
            Assert.Equal(3, System.Convert.ToInt32(site.Scalar("AMMWS", "SELECT COUNT(*) FROM t_MFG_WorkOrderFormula WHERE WorkOrderNo = '" + no + "'")));
            Assert.Equal(2, System.Convert.ToInt32(site.Scalar("AMMWS", "SELECT COUNT(*) FROM t_MFG_WorkOrderProcess WHERE WorkOrderNo = '" + no + "'")));
            Assert.Equal(3, System.Convert.ToInt32(site.Scalar("AMMWS", "SELECT COUNT(*) FROM t_MFG_WorkOrderBlowdownRouting WHERE WorkOrderNo = '" + no + "'")));
        }

        [Fact]
        public void MobileAddsAWorkOrderFromTheChosenFormulaOnTheChosenLine()
        {
            string guid = Formula("MW-F02", "MW-PA2", "2:1:SIO2:4");
            // The machine type is changed only while the selection page opens, and reset to 3 in
            // finally even if opening fails. The rest of the test works on the page already
            // loaded.
            site.Execute("AutoScaleWeb", "UPDATE t_BAS_Equips_Web SET MachineType = 1 WHERE EquipCode = 'MWS01'"); // a machine with lines A and B
            Browser b;
            try { b = Mobile("mws_FormulaSelect.aspx"); }
            finally { site.Execute("AutoScaleWeb", "UPDATE t_BAS_Equips_Web SET MachineType = 3 WHERE EquipCode = 'MWS01'"); }

            b.Post(new Dictionary<string, string> { { b.Name("txtFormulaFilter"), "MW-F02" } }, b.Name("btnGo"));
            // Opens the formula's details card and selects the formula, after which the add page
            // shows its SIO2 entry.
            b.Post(null, After(b, "MW-F02", "btnDetails"));
            Assert.Contains("SIO2", b.Html);
            b.Post(null, b.Name("wucMWOFormulaEntry_btnSelect"));
            b.Get("/m/WebPage/mws_WorkOrderAdd.aspx");
            Assert.Contains("SIO2", b.Html);
            // Saving two batches on line B stores the product, target batch count and line
            // together.
            b.Post(new Dictionary<string, string> { { b.Name("txtBatch"), "2" }, { b.Name("ddlLine"), "B" } }, b.Name("btnSave"));

            Assert.Equal("Save succeeded.", Message(b));
            Assert.Equal("MW-PA2|2|B", site.Scalar("AMMWS", "SELECT ProductNo + '|' + CAST(TargetBatchNum AS varchar) + '|' + LineID FROM t_MFG_WorkOrder WHERE FormulaGUID = '" + guid + "'"));
        }

        [Fact]
        public void AddingIsRefusedWhenAScaleLacksAMaterialOrTheBatchCountIsNotPositive()
        {
            // MW-F03 is refused as a whole, so no order exists with its GUID afterwards.
            string guid = Formula("MW-F03", "MW-PA3", "1:1:N330:5", "1:2:ZNO:1");
            Formula("MW-F04", "MW-PA4", "1:1:N660:5");

            Browser b = Desktop();
            b.Post(new Dictionary<string, string> { { b.Name("txtFormulaCode"), "MW-F03" } }, eventTarget: b.Name("lbtnFormulaCode"));
            b.SelectRow("ucMwsWorkOrderAdd$gvFormula", "MW-F03");
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsWorkOrderAdd_txtBatch"), "3" } }, b.Name("ucMwsWorkOrderAdd_btnSave"));
            Assert.Equal("Some materials of the formula are not on the scale.", Message(b));
            Assert.Equal(0, System.Convert.ToInt32(site.Scalar("AMMWS", "SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE FormulaGUID = '" + guid + "'")));

            b.Post(new Dictionary<string, string> { { b.Name("txtFormulaCode"), "MW-F04" } }, eventTarget: b.Name("lbtnFormulaCode"));
            b.SelectRow("ucMwsWorkOrderAdd$gvFormula", "MW-F04");
            // Zero batches is refused. MW-F04 orders are counted by product number because a saved
            // order carries the formula code there.
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsWorkOrderAdd_txtBatch"), "0" } }, b.Name("ucMwsWorkOrderAdd_btnSave"));
            Assert.Equal("The batch count must be a positive integer.", Message(b));
            Assert.Equal(0, System.Convert.ToInt32(site.Scalar("AMMWS", "SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE ProductNo = 'MW-F04'")));
        }

        [Fact]
        public void TheTargetBatchCountIsChanged()
        {
            Order("MW-W11", "MW-PB1", 1);

            Browser b = Desktop("MW-PB1");
            // Desktop: select the row, open the batch dialog through its postback, then save 8.
            b.SelectRow("cphPageBody$gvWorkOrder", "MW-W11");
            b.Post(null, eventTarget: b.Name("btnWOModBatch"));
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsWorkOrderEdit_txtBatch"), "8" } }, b.Name("ucMwsWorkOrderEdit_btnSave"));
            Assert.Equal(8, System.Convert.ToInt32(Field("MW-W11", "TargetBatchNum")));

            b = Mobile("mws_WorkOrder.aspx");
            // Mobile: the card's modify button opens the same change, here to 9.
            b.Post(null, After(b, "MW-W11", "btnModify"));
            b.Post(new Dictionary<string, string> { { b.Name("txtWorkOrderBatch"), "9" } }, b.Name("wucWorkOrderModBatch_btnSave"));
            Assert.Equal(9, System.Convert.ToInt32(Field("MW-W11", "TargetBatchNum")));
        }

        [Fact]
        public void TheBatchCountOfAnEndedOrANotLastRunningOrderOrBelowTheFinishedBatchesIsRefused()
        {
            Order("MW-W21", "MW-PB2", 3);
            // Two running orders with adjacent SortIDs; the one with the lower SortID, MW-W22, is
            // refused as not the last.
            Order("MW-W22", "MW-PB2", 2, 1, 93310);
            Order("MW-W23", "MW-PB2", 2, 1, 93311);
            // Not started but with 5 batches finished, so a target of 4 is below the produced
            // count and the target stays 5.
            Order("MW-W24", "MW-PB2", 1, 5);

            Browser b = Desktop("MW-PB2");
            b.SelectRow("cphPageBody$gvWorkOrder", "MW-W21");
            b.Post(null, eventTarget: b.Name("btnWOModBatch"));
            Assert.Equal("This work order has ended. Its batch count cannot be changed.", Message(b));
            b.SelectRow("cphPageBody$gvWorkOrder", "MW-W22");
            b.Post(null, eventTarget: b.Name("btnWOModBatch"));
            Assert.Equal("Only the last running work order can be changed.", Message(b));
            b.SelectRow("cphPageBody$gvWorkOrder", "MW-W24");
            b.Post(null, eventTarget: b.Name("btnWOModBatch"));
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsWorkOrderEdit_txtBatch"), "4" } }, b.Name("ucMwsWorkOrderEdit_btnSave"));
            Assert.Equal("The target batch count must not be less than the batches already produced.", Message(b));
            Assert.Equal(5, System.Convert.ToInt32(Field("MW-W24", "TargetBatchNum")));
        }

        [Fact]
        public void TheQueueOfNotStartedOrdersIsReordered()
        {
            // Two queued orders with adjacent SortIDs. Moving MW-W32 up exchanges the two values,
            // and moving it down on mobile exchanges them back.
            Order("MW-W31", "MW-PC1", 1, 0, 93321);
            Order("MW-W32", "MW-PC1", 1, 0, 93322);

            Browser b = Desktop();
            b.SelectRow("ucMwsWorkOrderModSort$gvWorkOrder", "MW-W32");
            b.Post(null, b.Name("btnUp"));
            Assert.Equal(93321, System.Convert.ToInt32(Field("MW-W32", "SortID")));
            Assert.Equal(93322, System.Convert.ToInt32(Field("MW-W31", "SortID")));

            b = Mobile("mws_WorkOrderSort.aspx");
            b.Post(null, eventTarget: After(b, "MW-W32", "lbDn"));
            Assert.Equal(93322, System.Convert.ToInt32(Field("MW-W32", "SortID")));
            Assert.Equal(93321, System.Convert.ToInt32(Field("MW-W31", "SortID")));
        }

        [Fact]
        public void ANotStartedOrderIsDeletedAndAStartedOneIsNot()
        {
            Order("MW-W41", "MW-PD1", 1);
            Order("MW-W42", "MW-PD1", 1);
            Order("MW-W43", "MW-PD1", 2, 1);
            // A formula line for MW-W41 lets the test check that deleting the order removes its
            // lines as well.
            site.Execute("AMMWS", "INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo, ScaleNo, StepNo, MaterialNo, MaterialWeight) VALUES ('MW-W41', 1, 1, 'N330', 5)");

            Browser b = Desktop("MW-PD1");
            b.SelectRow("cphPageBody$gvWorkOrder", "MW-W43");
            // MW-W43 is running (state 2), so its deletion is refused.
            b.Post(null, b.Name("btnDelete"));
            Assert.Equal("This work order cannot be deleted.", Message(b));
            b.SelectRow("cphPageBody$gvWorkOrder", "MW-W41");
            b.Post(null, b.Name("btnDelete"));
            // Deletion needs the confirm dialog's OK before the row goes.
            b.Post(null, b.Name("ucDeleteConfirm_btnOK"));
            Assert.Equal(0, System.Convert.ToInt32(site.Scalar("AMMWS", "SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE WorkOrderNo IN ('MW-W41')")));
            Assert.Equal(0, System.Convert.ToInt32(site.Scalar("AMMWS", "SELECT COUNT(*) FROM t_MFG_WorkOrderFormula WHERE WorkOrderNo = 'MW-W41'")));

            b = Mobile("mws_WorkOrder.aspx");
            b.Post(null, After(b, "MW-W42", "btnDelete"));
            b.Post(null, b.Name("wucDeleteConfirm_btnOK"));
            Assert.Equal(0, System.Convert.ToInt32(site.Scalar("AMMWS", "SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE WorkOrderNo = 'MW-W42'")));
            // The refused running order is still present at the end.
            Assert.Equal(1, System.Convert.ToInt32(site.Scalar("AMMWS", "SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE WorkOrderNo = 'MW-W43'")));
        }

        [Fact]
        public void ARunningOrderIsEndedAndANotStartedOneWithoutBatchesIsNot()
        {
            Order("MW-W51", "MW-PE1", 2, 1);
            Order("MW-W52", "MW-PE1", 2, 1);
            Order("MW-W53", "MW-PE1", 1);

            Browser b = Desktop("MW-PE1");
            // MW-W53 has not started, so ending it is refused.
            b.SelectRow("cphPageBody$gvWorkOrder", "MW-W53");
            b.Post(null, b.Name("btnWOEnd"));
            Assert.Equal("This work order cannot be ended.", Message(b));
            b.SelectRow("cphPageBody$gvWorkOrder", "MW-W51");
            b.Post(null, b.Name("btnWOEnd"));
            // Ending is confirmed in a dialog and sets OrderState to 3.
            b.Post(null, b.Name("ucWorkOrderEnd_btnOK"));
            Assert.Equal(3, System.Convert.ToInt32(Field("MW-W51", "OrderState")));
            Assert.Equal(1, System.Convert.ToInt32(Field("MW-W53", "OrderState")));

            b = Mobile("mws_WorkOrder.aspx");
            b.Post(null, After(b, "MW-W52", "btnlWoEnd"));
            // The mobile end button reuses the delete confirm dialog.
            b.Post(null, b.Name("wucDeleteConfirm_btnOK"));
            Assert.Equal(3, System.Convert.ToInt32(Field("MW-W52", "OrderState")));
        }

        [Fact]
        public void TheFormulaParametersOfAnOrderAreShown()
        {
            Order("MW-W61", "MW-PF1", 1);
            // A single formula line of 7.25 kg N660, which both pages must show.
            site.Execute("AMMWS", "INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo, ScaleNo, StepNo, MaterialNo, MaterialWeight, WeighingSequenceNo) VALUES ('MW-W61', 1, 1, 'N660', 7.25, '1')");

            Browser b = Desktop("MW-PF1");
            b.SelectRow("cphPageBody$gvWorkOrder", "MW-W61");
            b.Post(null, b.Name("btnWOselect"));
            Assert.Contains(">N660<", b.Html);

            b = Mobile("mws_WorkOrder.aspx");
            b.Post(null, After(b, "MW-W61", "btnEnty"));
            Assert.Contains("N660", b.Html);
            Assert.Contains("7.25", b.Html);
        }

        [Fact]
        public void TheProcessStepsOfAnOrderAreShown()
        {
            Order("MW-W71", "MW-PG1", 1);
            // One mixing step of 33.5 s with closing condition 14, expected on the page as
            // "Mixing" and "By time".
            site.Execute("AMMWS", "INSERT INTO t_MFG_WorkOrderProcess (WorkOrderNo, SN, StepNo, ConfigCode, ActionID, MixingTime, PlatformID, ClosingConditionID) VALUES ('MW-W71', 1, 0, 'MIX', 4, 33.5, 0, 14)");

            Browser b = Desktop("MW-PG1");
            b.SelectRow("cphPageBody$gvWorkOrder", "MW-W71");
            b.Post(null, b.Name("btnSearchProcess"));
            Assert.Contains("33.5", b.Html);
            Assert.Contains(">Mixing<", b.Html);
            Assert.Contains(">By time<", b.Html);

            b = Mobile("mws_WorkOrder.aspx");
            b.Post(null, After(b, "MW-W71", "btnProcess"));
            Assert.Contains("33.5", b.Html);
        }
    }
}
