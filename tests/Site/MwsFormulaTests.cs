/*
 * Integration tests for the desktop and mobile formula pages: each test drives a page through the
 * fixture's scripted Browser, then checks the AMMWS database directly. A test first seeds rows
 * with NewFormula, which returns the new GUID. NewEntry then adds a material and runs the stored
 * procedure that builds its feed step and routing, and NewStep appends further process steps after
 * those. Pages are reached through Desktop or MobileFormula, and the test posts fields, a submit
 * button or a postback event target. Results are read back as text through Scalar, or through
 * Steps for the ActionID order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace AutoScaleWeb.Tests.Site
{
    /// <summary>
    /// MWS formulas, their material entries and mixing process steps, kept from /WebPage/mws_Formula.aspx
    /// and the mobile pages on machine MWS01 (catalog AMMWS).
    /// </summary>
    [Collection("Site")]
    public class MwsFormulaTests
    {
        /// <summary>
        /// Shared by every test in the "Site" collection; all page access and SQL go through it, so
        /// rows written by one test stay in the database that later tests see.
        /// </summary>
        private readonly SiteFixture site;

        /// <summary>
        /// xUnit supplies the collection fixture here, so every test class in the collection gets
        /// the same instance.
        /// </summary>
        public MwsFormulaTests(SiteFixture site)
        {
            this.site = site;
        }

        #region desktop: formulas

        [Fact]
        public void TheListIsFilteredByCodeAndGroup()
        {
            // Both codes match the MF-LIST filter but sit in different groups, so only the group
            // drop-down can separate them.
            NewFormula("MF-LIST-1", "G01");
            NewFormula("MF-LIST-2", "G02");
            Browser b = Desktop("MF-LIST");
            Assert.Contains("MF-LIST-1", b.Html);
            Assert.Contains("MF-LIST-2", b.Html);

            // A drop-down change is sent as a postback with the drop-down as event target; the
            // second call form, with a button name instead, is a submit.
            b.Post(new Dictionary<string, string> { { b.Name("ddlFromulaGroup"), "G02" } }, eventTarget: b.Name("ddlFromulaGroup"));
            Assert.DoesNotContain("MF-LIST-1", b.Html);
            Assert.Contains("MF-LIST-2", b.Html);
        }

        [Fact]
        public void AddingAFormulaSavesItAndRefusesADuplicateCode()
        {
            Browser b = Desktop("MF-ADD");
            var fields = new Dictionary<string, string> {
                { b.Name("ucMwsFormulaAdd_ddlFormulaGroup"), "G01" },
                { b.Name("ucMwsFormulaAdd_txtFormulaCode"), "MF-ADD" },
                { b.Name("ucMwsFormulaAdd_txtFormulaName"), "Added" } };
            // The same field set is posted twice, so the second save must hit the duplicate-code
            // check rather than insert.
            b.Post(fields, b.Name("ucMwsFormulaAdd_btnSave"));
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            Assert.Contains("MF-ADD", b.Html);
            // The page stores machine code 2, the same value NewFormula writes, so rows made by
            // the page and by the helpers match.
            Assert.Equal("Added|G01|2", Scalar("SELECT FormulaName + '|' + FormulaGroupNo + '|' + CAST(MachineCode AS varchar) FROM t_MFG_Formula WHERE FormulaCode = 'MF-ADD'"));

            b.Post(fields, b.Name("ucMwsFormulaAdd_btnSave"));
            Assert.Contains("already exists", b.Text("lblMessage"));
            // The refused second save must leave exactly one row with this code.
            Assert.Equal("1", Scalar("SELECT COUNT(*) FROM t_MFG_Formula WHERE FormulaCode = 'MF-ADD'"));
        }

        [Fact]
        public void CopyingAFormulaCopiesItsEntriesStepsAndRouting()
        {
            // The one entry gives the formula one feed step (IN1) and one routing row on scale 1,
            // which the copy must reproduce.
            string guid = NewFormula("MF-CPY");
            NewEntry(guid, "N330", 1, 1, 5);
            Browser b = Desktop("MF-CPY");
            b.SelectRow("gvFormula", 0);
            // Selecting the grid row fills the copy form's source-code field with the selected
            // formula's code.
            Assert.Equal("MF-CPY", b.Fields()[b.Name("ucMwsFormulaCopy_txtFormulaCode0")]);

            b.Post(new Dictionary<string, string> {
                { b.Name("ucMwsFormulaCopy_ddlFormulaGroup"), "G02" },
                { b.Name("ucMwsFormulaCopy_txtFormulaCode"), "MF-CPY-2" },
                { b.Name("ucMwsFormulaCopy_txtFormulaName"), "Copied" } }, b.Name("ucMwsFormulaCopy_btnSave"));
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            string copy = Scalar("SELECT [GUID] FROM t_MFG_Formula WHERE FormulaCode = 'MF-CPY-2' AND FormulaName = 'Copied' AND FormulaGroupNo = 'G02'");
            // The query joins the copy's entry, process and routing rows without further keys, so
            // a single "N330|IN1|1" row appears only when each table holds one row for the copy.
            Assert.Equal("N330|IN1|1", Scalar("SELECT e.MaterialNo + '|' + p.ConfigCode + '|' + CAST(r.ScaleNo AS varchar) FROM t_MFG_FormulaEntry e, t_MFG_FormulaProcess p, t_MFG_FormulaBlowdownRouting r"
                + " WHERE e.MFormulaGUID = '" + copy + "' AND p.MFormulaGUID = e.MFormulaGUID AND r.MFormulaGUID = e.MFormulaGUID"));

            // Only the code is posted here, and it equals the copy just made, so the save is
            // refused as a duplicate.
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsFormulaCopy_txtFormulaCode"), "MF-CPY-2" } }, b.Name("ucMwsFormulaCopy_btnSave"));
            Assert.Contains("already exists", b.Text("lblMessage"));
        }

        [Fact]
        public void EditingAFormulaRenamesAndRegroupsIt()
        {
            string guid = NewFormula("MF-EDIT", "G01");
            Browser b = Desktop("MF-EDIT");
            b.SelectRow("gvFormula", 0);
            b.Post(new Dictionary<string, string> {
                { b.Name("ucMwsFormulaEdit_ddlFormulaGroup"), "G02" },
                { b.Name("ucMwsFormulaEdit_txtFormulaName"), "Renamed" } }, b.Name("ucMwsFormulaEdit_btnSave"));
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            // The edit is checked by GUID, so the row must be updated in place rather than
            // re-created.
            Assert.Equal("Renamed|G02", Scalar("SELECT FormulaName + '|' + FormulaGroupNo FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void DeletingAFormulaAsksFirstAndIsRefusedWhileAWorkOrderUsesIt()
        {
            string used = NewFormula("MF-DEL-USED");
            // A work order pointing at this formula's GUID is what makes the delete below refuse.
            site.Execute("AMMWS", "INSERT INTO t_MFG_WorkOrder (WorkOrderNo, BU_Code, FormulaGUID, MachineID, TargetBatchNum) VALUES ('MF-WO-1', '1', '" + used + "', 2, 1)");
            string guid = NewFormula("MF-DEL-FREE");
            // The free formula gets an entry so the delete can be shown to remove its entry,
            // process and routing rows too.
            NewEntry(guid, "N330", 1, 1, 5);

            Browser b = Desktop("MF-DEL-USED");
            b.SelectRow("gvFormula", 0);
            // The delete link posts back; for a formula still in use the refusal text appears at
            // once and no confirmation is shown.
            b.Post(null, eventTarget: b.Name("lbtnDelete"));
            Assert.Equal("This formula is in use and cannot be deleted.", b.Text("lblMessage"));

            b = Desktop("MF-DEL-FREE");
            b.SelectRow("gvFormula", 0);
            b.Post(null, eventTarget: b.Name("lbtnDelete"));
            // For a free formula the first post only asks; nothing is removed until the confirm
            // button's OK is posted.
            Assert.Equal("Delete MF-DEL-FREE?", b.Text("lblDelConfirmMsg"));
            b.Post(null, b.Name("ucDeleteConfirm_btnOK"));
            // The refused formula must still exist after the other one is deleted.
            Assert.Equal("1", Scalar("SELECT COUNT(*) FROM t_MFG_Formula WHERE [GUID] = '" + used + "'"));
            Assert.Equal("0", Scalar("SELECT COUNT(*) FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
            // The three counts are summed so that a single "0" proves no entry, process or routing
            // row is left.
            Assert.Equal("0", Scalar("SELECT (SELECT COUNT(*) FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "') + (SELECT COUNT(*) FROM t_MFG_FormulaProcess WHERE MFormulaGUID = '" + guid
                + "') + (SELECT COUNT(*) FROM t_MFG_FormulaBlowdownRouting WHERE MFormulaGUID = '" + guid + "')"));
        }

        [Fact]
        public void ReviewingAFormulaTogglesItsReviewState()
        {
            string guid = NewFormula("MF-REV-OK");
            NewEntry(guid, "N330", 1, 1, 5);
            // An entry's feed step followed by action 10 (listed as Discharge) is the step
            // sequence that passes review.
            NewStep(guid, 10);
            Browser b = Desktop("MF-REV-OK");
            b.SelectRow("gvFormula", 0);

            // Each post of the verify link flips the state: the first sets it to True, the second
            // back to False.
            b.Post(null, eventTarget: b.Name("lbtnVerify"));
            Assert.Equal("True", Scalar("SELECT ReviewState FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
            // Checks that the rendered review checkbox carries the checked attribute after the
            // first toggle.
            Assert.Matches("chkReviewState\"[^>]*checked", b.Html);
            b.Post(null, eventTarget: b.Name("lbtnVerify"));
            Assert.Equal("False", Scalar("SELECT ReviewState FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void ReviewIsRefusedWithoutADischargeAtTheEndOrWithLiquidFeedOnAScaleThatIsNotLiquid()
        {
            string open = NewFormula("MF-REV-OPEN");
            NewEntry(open, "N330", 1, 1, 5);
            Browser b = Desktop("MF-REV-OPEN");
            b.SelectRow("gvFormula", 0);
            // This formula has only its feed step and no discharge after it, so review stops at
            // the last-step check.
            b.Post(null, eventTarget: b.Name("lbtnVerify"));
            Assert.Equal("The last process step is not valid.", b.Text("lblMessage"));

            string liquid = NewFormula("MF-REV-IN2");
            // Scale 3 is used for an oil entry, and the feed step is then forced to IN2 with
            // action 3 so the liquid-scale rule is reached.
            NewEntry(liquid, "OIL", 3, 1, 5);
            NewStep(liquid, 10);
            // Only the feed step has ConfigCode IN1, so this update changes that step alone.
            site.Execute("AMMWS", "UPDATE t_MFG_FormulaProcess SET ConfigCode = 'IN2', ActionID = 3 WHERE MFormulaGUID = '" + liquid + "' AND ConfigCode = 'IN1'");
            b = Desktop("MF-REV-IN2");
            b.SelectRow("gvFormula", 0);
            b.Post(null, eventTarget: b.Name("lbtnVerify"));
            Assert.Equal("Liquid feed (IN2) is set on a scale that is not a liquid scale.", b.Text("lblMessage"));
            // Neither refused formula may have been marked reviewed.
            Assert.Equal("0", Scalar("SELECT COUNT(*) FROM t_MFG_Formula WHERE [GUID] IN ('" + open + "', '" + liquid + "') AND ReviewState = 1"));
        }

        #endregion

        #region desktop: entries

        [Fact]
        public void AddingAnEntryPicksTheMaterialFromTheSearchAndBuildsTheFeedStepAndRouting()
        {
            string guid = NewFormula("MF-ENT-ADD");
            Browser b = Desktop("MF-ENT-ADD");
            b.SelectRow("gvFormula", 0);
            // The material-select button opens the search grid, unfiltered at first, so Silica is
            // listed.
            b.Post(null, b.Name("ucMwsFormulaEntryAdd_btnMaterialSelect"));
            Assert.Contains("Silica", b.Text("gvMaterial"));
            // Filtering by N330 through the search link must drop the other materials from the
            // grid.
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsPartsSearch_txtMaterialNo"), "N330" } }, eventTarget: b.Name("ucMwsPartsSearch_lbtnMaterialNo"));
            Assert.DoesNotContain("Silica", b.Text("gvMaterial"));
            // Picking the first grid row copies its material number into the entry form.
            b.SelectRow("gvMaterial", 0);
            Assert.Equal("N330", b.Fields()[b.Name("ucMwsFormulaEntryAdd_txtMaterialNo")]);

            b.Post(new Dictionary<string, string> {
                { b.Name("ucMwsFormulaEntryAdd_ddlScaleNo"), "1" },
                { b.Name("ucMwsFormulaEntryAdd_txtWt"), "12.5" },
                { b.Name("ucMwsFormulaEntryAdd_ddlStepNo"), "1" } }, b.Name("ucMwsFormulaEntryAdd_Button1"));
            // Speed1 is not posted, yet it is stored as 5. The casts of the raw decimals keep four
            // decimals, so the expected text reads 12.5000 and 5.0000.
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            Assert.Equal("1|1|12.5000|5.0000", Scalar("SELECT CAST(ScaleNo AS varchar) + '|' + CAST(StepNo AS varchar) + '|' + CAST(MaterialWeight AS varchar) + '|' + CAST(Speed1 AS varchar)"
                + " FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "' AND MaterialNo = 'N330'"));
            // Adding on scale 1 at step 1 builds one IN1 process step with PlatformID 18 and one
            // routing row for step 1 on scale 1.
            Assert.Equal("IN1|18|1|1", Scalar("SELECT p.ConfigCode + '|' + CAST(p.PlatformID AS varchar) + '|' + CAST(r.StepNo AS varchar) + '|' + CAST(r.ScaleNo AS varchar)"
                + " FROM t_MFG_FormulaProcess p, t_MFG_FormulaBlowdownRouting r WHERE p.MFormulaGUID = '" + guid + "' AND r.MFormulaGUID = p.MFormulaGUID"));
            // The total starts from this single entry, so it equals its 12.5.
            Assert.Equal("12.5", Scalar("SELECT CAST(MaterialTotalWeight AS float) FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void AnEntryIsRefusedTwiceInAStepAndWhenItsStepDoesNotFollowThePreviousOne()
        {
            string guid = NewFormula("MF-ENT-RULE");
            NewEntry(guid, "N330", 1, 1, 5);
            Browser b = Desktop("MF-ENT-RULE");
            b.SelectRow("gvFormula", 0);

            // Loading N330 again through the material link and saving it in step 1 triggers the
            // duplicate-material check.
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsFormulaEntryAdd_txtMaterialNo"), "N330" } }, eventTarget: b.Name("ucMwsFormulaEntryAdd_lbtnMaterialNo"));
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsFormulaEntryAdd_txtWt"), "3" }, { b.Name("ucMwsFormulaEntryAdd_ddlStepNo"), "1" } }, b.Name("ucMwsFormulaEntryAdd_Button1"));
            Assert.Equal("This material is already in the formula.", b.Text("lblMessage"));

            // the rubber (no bucket: scale 0) starts its own steps at 1
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsFormulaEntryAdd_txtMaterialNo"), "NR" } }, eventTarget: b.Name("ucMwsFormulaEntryAdd_lbtnMaterialNo"));
            // Loading NR sets the scale drop-down to 0 on its own.
            Assert.Equal("0", b.Fields()[b.Name("ucMwsFormulaEntryAdd_ddlScaleNo")]);
            // With no earlier step on scale 0, step 2 skips step 1, so it is refused.
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsFormulaEntryAdd_txtWt"), "3" }, { b.Name("ucMwsFormulaEntryAdd_ddlStepNo"), "2" } }, b.Name("ucMwsFormulaEntryAdd_Button1"));
            Assert.Equal("The step numbers must be consecutive.", b.Text("lblMessage"));
            // Both refusals must leave only the seeded entry.
            Assert.Equal("1", Scalar("SELECT COUNT(*) FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "'"));
        }

        [Fact]
        public void SelectingAFormulaShowsItsEntriesAndStepsAndAnEntryIsEdited()
        {
            string guid = NewFormula("MF-ENT-EDIT");
            NewEntry(guid, "N330", 1, 1, 5);
            NewEntry(guid, "SIO2", 2, 1, 2);
            NewStep(guid, 10);
            Browser b = Desktop("MF-ENT-EDIT");
            b.SelectRow("gvFormula", 0);
            // Selecting the formula fills both the entry grid (by material description) and the
            // process grid.
            Assert.Contains("Carbon black N330", b.Text("gvFormulaEntry"));
            Assert.Contains("Silica", b.Text("gvFormulaEntry"));
            Assert.Contains("Discharge", b.Text("gvProcessEntry"));

            // Row 0 of the entry grid is the N330 entry, which the check below reads back by
            // material number.
            b.SelectRow("gvFormulaEntry", 0);
            b.Post(new Dictionary<string, string> {
                { b.Name("ucMwsFormulaEntryEdit_txtWeight"), "6.5" }, { b.Name("ucMwsFormulaEntryEdit_txtSpeed1"), "4" },
                { b.Name("ucMwsFormulaEntryEdit_txtDropDiff"), "0.3" }, { b.Name("ucMwsFormulaEntryEdit_txtTolerance"), "0.4" },
                { b.Name("ucMwsFormulaEntryEdit_txtInch"), "1" }, { b.Name("ucMwsFormulaEntryEdit_txtWeighingSequenceNo"), "S1" } }, b.Name("ucMwsFormulaEntryEdit_btnSave"));
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            // Each decimal is cast to float before varchar so the text drops trailing zeros,
            // giving 6.5 rather than 6.5000.
            Assert.Equal("6.5|4|0.3|0.4|1|S1", Scalar("SELECT CAST(CAST(MaterialWeight AS float) AS varchar) + '|' + CAST(CAST(Speed1 AS float) AS varchar) + '|' + CAST(CAST(DropDiff AS float) AS varchar)"
                + " + '|' + CAST(CAST(Tolerance AS float) AS varchar) + '|' + CAST(CAST(Inch AS float) AS varchar) + '|' + WeighingSequenceNo FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "' AND MaterialNo = 'N330'"));
            // The total is recomputed from the entries: 6.5 for the edited N330 plus 2 for Silica
            // gives 8.5.
            Assert.Equal("8.5", Scalar("SELECT CAST(MaterialTotalWeight AS float) FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void DeletingAnEntryRemovesItsFeedStepAndRoutingAndMovesTheLaterStepsUp()
        {
            string guid = NewFormula("MF-ENT-DEL");
            NewEntry(guid, "N330", 1, 1, 5);
            // Silica sits on scale 2 in step 2, so removing the step-1 entry must move it up.
            NewEntry(guid, "SIO2", 2, 2, 2);
            Browser b = Desktop("MF-ENT-DEL");
            b.SelectRow("gvFormula", 0);
            b.SelectRow("gvFormulaEntry", 0);
            b.Post(null, eventTarget: b.Name("lbtnDeleteEntry"));
            // The confirmation names the material of the selected entry.
            Assert.Equal("Delete N330?", b.Text("lblDelConfirmMsg"));
            b.Post(null, b.Name("ucDeleteConfirm_btnOK"));

            // SIO2 moves from step 2 to step 1 once step 1 is gone.
            Assert.Equal("SIO2|1", Scalar("SELECT MaterialNo + '|' + CAST(StepNo AS varchar) FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "'"));
            // Only SIO2's feed step remains, with PlatformID 19, the value it has on scale 2 in
            // this setup.
            Assert.Equal("1|19", Scalar("SELECT CAST(COUNT(*) AS varchar) + '|' + CAST(MAX(PlatformID) AS varchar) FROM t_MFG_FormulaProcess WHERE MFormulaGUID = '" + guid + "'"));
            // The remaining routing row follows the renumbering: step 1 on scale 2.
            Assert.Equal("1|2", Scalar("SELECT CAST(StepNo AS varchar) + '|' + CAST(ScaleNo AS varchar) FROM t_MFG_FormulaBlowdownRouting WHERE MFormulaGUID = '" + guid + "'"));
            // The total drops by the deleted 5, leaving Silica's 2.
            Assert.Equal("2", Scalar("SELECT CAST(MaterialTotalWeight AS float) FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        #endregion

        #region desktop: process steps

        [Fact]
        public void AStepIsAddedAfterTheSelectedStep()
        {
            string guid = NewFormula("MF-PRC-ADD");
            NewEntry(guid, "N330", 1, 1, 5);
            NewStep(guid, 10);
            Browser b = Desktop("MF-PRC-ADD");
            b.SelectRow("gvFormula", 0);
            // Row 0 is the feed step (SN 1), so the new step must land between it and the
            // discharge.
            b.SelectRow("gvProcessEntry", 0);
            b.Post(new Dictionary<string, string> { { b.Name("ucMwsFormulaProcessAdd_ddlAction"), "4" } }, b.Name("ucMwsFormulaProcessAdd_btnSave"));
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            // Feed step 2, the new action 4, then the discharge 10 show the insert went after the
            // selected row.
            Assert.Equal("2,4,10", Steps(guid));
        }

        [Fact]
        public void EditingAStepSavesItWhenItsClosingConditionHasItsValue()
        {
            string guid = NewFormula("MF-PRC-EDIT");
            NewEntry(guid, "N330", 1, 1, 5);
            NewStep(guid, 4);
            Browser b = Desktop("MF-PRC-EDIT");
            b.SelectRow("gvFormula", 0);
            // Row 1 is the action-4 step added by NewStep, which has SN 2, the SN read back below.
            b.SelectRow("gvProcessEntry", 1);
            var fields = new Dictionary<string, string> {
                { b.Name("ucMwsFormulaProcessEdit_ddlClosingCondition"), "15" }, { b.Name("ucMwsFormulaProcessEdit_txtMixingTime"), "45" },
                { b.Name("ucMwsFormulaProcessEdit_txtMixingTemp"), "0" }, { b.Name("ucMwsFormulaProcessEdit_txtRotateSpeed"), "40" },
                { b.Name("ucMwsFormulaProcessEdit_txtPressure"), "5" }, { b.Name("ucMwsFormulaProcessEdit_txtTurningTimes"), "0" },
                { b.Name("ucMwsFormulaProcessEdit_txtRisingTime"), "0" }, { b.Name("ucMwsFormulaProcessEdit_txtFallingTime"), "0" } };
            b.Post(fields, b.Name("ucMwsFormulaProcessEdit_btnSave"));
            // With closing condition 15, a mixing temperature of 0 counts as missing, and the
            // message names the step by its position.
            Assert.Equal("Step 2: the process parameters are incomplete.", b.Text("lblMessage"));

            // The same fields with only the temperature set to 110 now pass.
            fields[b.Name("ucMwsFormulaProcessEdit_txtMixingTemp")] = "110";
            b.Post(fields, b.Name("ucMwsFormulaProcessEdit_btnSave"));
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            // Values are cast to int before varchar so the text carries no decimals.
            Assert.Equal("15|45|110|40", Scalar("SELECT CAST(ClosingConditionID AS varchar) + '|' + CAST(CAST(MixingTime AS int) AS varchar) + '|' + CAST(CAST(MixingTemp AS int) AS varchar)"
                + " + '|' + CAST(CAST(RotateSpeed AS int) AS varchar) FROM t_MFG_FormulaProcess WHERE MFormulaGUID = '" + guid + "' AND SN = 2"));
        }

        [Fact]
        public void DeletingAStepRenumbersTheRestButAFeedStepIsNotDeleted()
        {
            string guid = NewFormula("MF-PRC-DEL");
            NewEntry(guid, "N330", 1, 1, 5);
            NewStep(guid, 4);
            NewStep(guid, 10);
            Browser b = Desktop("MF-PRC-DEL");
            b.SelectRow("gvFormula", 0);
            // Row 0 is the feed step, which cannot be deleted.
            b.SelectRow("gvProcessEntry", 0);
            b.Post(null, eventTarget: b.Name("lbtnDeleteProcess"));
            Assert.Equal("Feed steps cannot be deleted.", b.Text("lblMessage"));

            // Row 1 is the action-4 step; its delete goes through the confirm dialog like a
            // formula delete.
            b.SelectRow("gvProcessEntry", 1);
            b.Post(null, eventTarget: b.Name("lbtnDeleteProcess"));
            b.Post(null, b.Name("ucDeleteConfirm_btnOK"));
            Assert.Equal("2,10", Steps(guid));
            // The discharge moves from SN 3 to SN 2, showing the later steps are renumbered and
            // not only removed.
            Assert.Equal("2", Scalar("SELECT SN FROM t_MFG_FormulaProcess WHERE MFormulaGUID = '" + guid + "' AND ActionID = 10"));
        }

        [Fact]
        public void AStepMovesUpAndDown()
        {
            string guid = NewFormula("MF-PRC-MOVE");
            NewEntry(guid, "N330", 1, 1, 5);
            NewStep(guid, 4);
            NewStep(guid, 10);
            Browser b = Desktop("MF-PRC-MOVE");
            b.SelectRow("gvFormula", 0);
            // Row 2 is the discharge. Up swaps it with action 4, and the same step stays selected,
            // so down swaps it back.
            b.SelectRow("gvProcessEntry", 2);
            b.Post(null, b.Name("btnUp"));
            Assert.Equal("2,10,4", Steps(guid));
            b.Post(null, b.Name("btnDown"));
            Assert.Equal("2,4,10", Steps(guid));
        }

        [Fact]
        public void TheFeedTypeOfAFeedStepIsSwitched()
        {
            string guid = NewFormula("MF-PRC-FEED");
            NewEntry(guid, "N330", 1, 1, 5);
            Browser b = Desktop("MF-PRC-FEED");
            b.SelectRow("gvFormula", 0);
            b.SelectRow("gvProcessEntry", 0);
            // The feed step switches from IN1 with action 2 to IN2 with action 3.
            b.Post(null, b.Name("btnSwitchFeedType"));
            Assert.Equal("IN2|3", Scalar("SELECT ConfigCode + '|' + CAST(ActionID AS varchar) FROM t_MFG_FormulaProcess WHERE MFormulaGUID = '" + guid + "'"));
        }

        #endregion

        #region mobile

        [Fact]
        public void MobileAddsAFormulaRefusesADuplicateAndListsItByFilter()
        {
            Browser b = Mobile("/m/WebPage/mws_Formula.aspx");
            // The add link lands the browser on the separate add page, whose URL is checked.
            b.Post(null, eventTarget: b.Name("lbAddNew"));
            Assert.EndsWith("/m/WebPage/mws_FormulaAddNew.aspx", b.Url);
            var fields = new Dictionary<string, string> { { b.Name("txtFormulaCode"), "MF-M-ADD" }, { b.Name("txtFormulaName"), "Mobile added" } };
            b.Post(fields, b.Name("btnSave"));
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            // Reposting the same fields must hit the duplicate check, and the count below proves
            // only one row was written.
            b.Post(fields, b.Name("btnSave"));
            Assert.Contains("already exists", b.Text("lblMessage"));
            Assert.Equal("1", Scalar("SELECT COUNT(*) FROM t_MFG_Formula WHERE FormulaCode = 'MF-M-ADD' AND FormulaName = 'Mobile added'"));

            b.Get("/m/WebPage/mws_Formula.aspx");
            // The list shows each formula as "code (name)".
            b.Post(new Dictionary<string, string> { { b.Name("txtFormulaFilter"), "MF-M-ADD" } }, b.Name("btnGo"));
            Assert.Contains("MF-M-ADD (Mobile added)", b.Html);
        }

        [Fact]
        public void MobileRenamesCopiesAndDeletesAFormula()
        {
            string guid = NewFormula("MF-M-FO");
            NewEntry(guid, "N330", 1, 1, 5);
            Browser b = MobileFormula("MF-M-FO", "btnEdit", "/m/WebPage/mws_FormulaEdit.aspx");
            // NewFormula stores the name as "Name " plus the code, which the edit page shows
            // before renaming.
            Assert.Equal("Name MF-M-FO", b.Fields()[b.Name("txtFormulaName")]);
            b.Post(new Dictionary<string, string> { { b.Name("txtFormulaName"), "Mobile renamed" } }, b.Name("btnSave"));
            // A successful mobile edit sends the browser back to the list.
            Assert.EndsWith("/m/WebPage/mws_Formula.aspx", b.Url);
            Assert.Equal("Mobile renamed", Scalar("SELECT FormulaName FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));

            b = MobileFormula("MF-M-FO", "btnCopy", "/m/WebPage/mws_FormulaCopy.aspx");
            // The copy page takes the new code and name in fields suffixed 0.
            b.Post(new Dictionary<string, string> { { b.Name("txtFormulaCode0"), "MF-M-FO-COPY" }, { b.Name("txtFormulaName0"), "Mobile copy" } }, b.Name("btnSave"));
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            // The copied formula must bring the N330 entry with it.
            Assert.Equal("N330", Scalar("SELECT e.MaterialNo FROM t_MFG_Formula f, t_MFG_FormulaEntry e WHERE f.FormulaCode = 'MF-M-FO-COPY' AND e.MFormulaGUID = f.[GUID]"));

            b.Get("/m/WebPage/mws_Formula.aspx");
            b.Post(new Dictionary<string, string> { { b.Name("txtFormulaFilter"), "MF-M-FO-COPY" } }, b.Name("btnGo"));
            // After filtering by the copy's code, the first card's delete button is the copy's.
            b.Post(null, ItemButton(b, "btnDelete"));
            Assert.Equal("Delete this item?", b.Text("lblDelConfirmMsg"));
            b.Post(null, b.Name("wucDeleteConfirm_btnOK"));
            Assert.Equal("0", Scalar("SELECT COUNT(*) FROM t_MFG_Formula WHERE FormulaCode = 'MF-M-FO-COPY'"));
            // Deleting the copy must leave the source formula.
            Assert.Equal("1", Scalar("SELECT COUNT(*) FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void MobileAddsAnEntryFromTheMaterialSearchThenEditsAndDeletesIt()
        {
            string guid = NewFormula("MF-M-ENT");
            Browser b = MobileFormula("MF-M-ENT", "btnEntry", "/m/WebPage/mws_FormulaEntry.aspx");
            // The list page's add link opens the add form, and its select button moves to the
            // part-search page.
            b.Post(null, eventTarget: b.Name("lbAddNew"));
            b.Post(null, b.Name("btnMaterialSelect"));
            Assert.EndsWith("/m/WebPage/mws_FoPartSearch.aspx", b.Url);
            Assert.Contains("Carbon black N660", b.Html);
            // The search page links each part by URL, so the N660 link's href is cut from the
            // HTML, HTML-decoded and fetched under /m/WebPage/.
            b.Get("/m/WebPage/" + System.Web.HttpUtility.HtmlDecode(Regex.Match(b.Html, "href='(mws_FormulaEntryAdd.aspx\\?PartNo=N660)'").Groups[1].Value));
            Assert.Equal("N660", b.Fields()[b.Name("txtMaterialNo")]);
            // Opening the add page from the part link fills the material and sets the scale to 1.
            Assert.Equal("1", b.Fields()[b.Name("ddlScaleNo")]);
            b.Post(new Dictionary<string, string> { { b.Name("txtWt"), "7" }, { b.Name("ddlStepNo"), "1" } }, b.Name("btnSave"));
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            // Saving must also build the routing row for step 1 on scale 1.
            Assert.Equal("1", Scalar("SELECT COUNT(*) FROM t_MFG_FormulaBlowdownRouting WHERE MFormulaGUID = '" + guid + "' AND StepNo = 1 AND ScaleNo = 1"));

            b.Post(null, b.Name("btnBack"));
            Assert.Contains("Carbon black N660", b.Html);
            // The entry list is a repeater, so all current fields are posted back with the first
            // item's weight and speed replaced.
            var fields = b.Fields();
            fields[ItemField(b, "txtWeight")] = "8";
            fields[ItemField(b, "txtSpeed1")] = "3";
            b.Post(fields, ItemButton(b, "btnSave"));
            Assert.Equal("8|3", Scalar("SELECT CAST(CAST(MaterialWeight AS float) AS varchar) + '|' + CAST(CAST(Speed1 AS float) AS varchar) FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "'"));

            b.Post(null, ItemButton(b, "btnDelete"));
            b.Post(null, b.Name("wucDeleteConfirm_btnOK"));
            // Deleting the entry must also remove its routing, so the summed count is 0.
            Assert.Equal("0", Scalar("SELECT (SELECT COUNT(*) FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "') + (SELECT COUNT(*) FROM t_MFG_FormulaBlowdownRouting WHERE MFormulaGUID = '" + guid + "')"));
        }

        [Fact]
        public void MobileSavingAnEntrySetsTheTotalWeightToTheSumOfTheEntries()
        {
            string guid = NewFormula("MF-M-TOT");
            NewEntry(guid, "N330", 1, 1, 5);
            // N660 sits on scale 1 in step 2, and both entries weigh 5.
            NewEntry(guid, "N660", 1, 2, 5);
            Browser b = MobileFormula("MF-M-TOT", "btnEntry", "/m/WebPage/mws_FormulaEntry.aspx");
            var fields = b.Fields();
            fields[ItemField(b, "txtWeight")] = "8";
            b.Post(fields, ItemButton(b, "btnSave"));
            // Saving N330 as 8 sets the total to the sum, 8 + 5 = 13, not the old total plus a
            // difference.
            Assert.Equal("13", Scalar("SELECT CAST(CAST(MaterialTotalWeight AS float) AS varchar) FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void MobileAddsEditsMovesAndDeletesProcessSteps()
        {
            string guid = NewFormula("MF-M-PRC");
            NewEntry(guid, "N330", 1, 1, 5);
            NewStep(guid, 10);
            // Here the discharge step gets closing condition 17 and a temperature of 100, and
            // every other step has none.
            site.Execute("AMMWS", "UPDATE t_MFG_FormulaProcess SET ClosingConditionID = 17, MixingTemp = 100 WHERE MFormulaGUID = '" + guid + "' AND ActionID = 10");
            site.Execute("AMMWS", "UPDATE t_MFG_FormulaProcess SET ClosingConditionID = NULL WHERE MFormulaGUID = '" + guid + "' AND ActionID <> 10");
            Browser b = MobileFormula("MF-M-PRC", "btnProcess", "/m/WebPage/mws_FoProcessEntry.aspx");
            // Checks that the process list renders without an error page while the feed step's
            // condition is null.
            b.NoError();
            // The add link for SN 1 is taken from the page and fetched, so the new step goes after
            // the feed step.
            b.Get("/m/WebPage/" + System.Web.HttpUtility.HtmlDecode(Regex.Match(b.Html, "href='(mws_FormulaProcessAdd.aspx\\?[^']*SN=1)'").Groups[1].Value));
            b.Post(new Dictionary<string, string> { { b.Name("ddlAction"), "4" } }, b.Name("btnSave"));
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            Assert.Equal("2,4,10", Steps(guid));

            b.Post(null, b.Name("btnBack"));
            var fields = b.Fields();
            // Item 1 is the new action-4 step, and each number box must carry a value for the row
            // to save.
            foreach (string box in new[] { "txtMixingTemp", "txtRotateSpeed", "txtPressure", "txtTurningTimes", "txtRisingTime", "txtFallingTime" })
                fields[ItemField(b, box, 1)] = "0";
            fields[ItemField(b, "txtMixingTime", 1)] = "50";
            b.Post(fields, eventTarget: ItemButton(b, "btnSave", 1));
            Assert.Equal("Save succeeded.", b.Text("lblMessage"));
            // Condition 14 is saved although the form posts no closing condition for this row.
            Assert.Equal("50|14", Scalar("SELECT CAST(CAST(MixingTime AS int) AS varchar) + '|' + CAST(ClosingConditionID AS varchar) FROM t_MFG_FormulaProcess WHERE MFormulaGUID = '" + guid + "' AND ActionID = 4"));

            // Item 2 is the discharge; moving it up swaps it with action 4.
            b.Post(null, eventTarget: ItemButton(b, "lbUP", 2));
            Assert.Equal("2,10,4", Steps(guid));

            // Item 0 is the feed step and its delete is refused; item 2 is action 4 after the
            // move, so that delete is confirmed.
            b.Post(null, eventTarget: ItemButton(b, "btnDelete", 0));
            Assert.Equal("Feed steps cannot be deleted.", b.Text("lblMessage"));
            b.Post(null, eventTarget: ItemButton(b, "btnDelete", 2));
            b.Post(null, b.Name("wucDeleteConfirm_btnOK"));
            Assert.Equal("2,10", Steps(guid));

            // The process-entry page opened without a formula in the URL still shows the formula
            // last worked on, with SN 1 on IN1.
            b.Get("/m/WebPage/mws_FormulaProcessEntry.aspx");
            Assert.Equal("MF-M-PRC", b.Text("lblFormulaCode"));
            Assert.Matches("1\\s+IN1", b.Html);
        }

        #endregion

        #region helpers

        /// <summary>Logs in, chooses MWS01 on the index page and opens the formula page filtered by a code.</summary>
        private Browser Desktop(string filter)
        {
            // ID=23 is part of the page URL as the tests open it.
            Browser b = site.Open("MWS01", "/WebPage/mws_Formula.aspx?ID=23");
            // The code filter is applied by a postback of its link, so each test's list holds only
            // rows whose codes match its own prefix.
            b.Post(new Dictionary<string, string> { { b.Name("txtFormulaCodes"), filter } }, eventTarget: b.Name("lbtnFormulaCode"));
            return b;
        }

        private Browser Mobile(string path)
        {
            // Mobile pages are opened through the same fixture with the mobile flag set.
            return site.Open("MWS01", path, mobile: true);
        }

        /// <summary>The mobile list filtered by a code; a button of its card sends the browser (by script) to a page.</summary>
        private Browser MobileFormula(string code, string button, string path)
        {
            Browser b = Mobile("/m/WebPage/mws_Formula.aspx");
            // Filtering by code leaves the wanted formula as the first card, whose button is then
            // posted.
            b.Post(new Dictionary<string, string> { { b.Name("txtFormulaFilter"), code } }, b.Name("btnGo"));
            b.Post(null, ItemButton(b, button));
            // The button answers with a script redirect that the Browser does not run. The test
            // checks the script names the page's file name, for example mws_FormulaEdit.aspx from
            // /m/WebPage/mws_FormulaEdit.aspx, then opens that path itself.
            Assert.Contains("window.location.href='" + path.Substring(path.LastIndexOf('/') + 1) + "'", b.Html);
            b.Get(path);
            return b;
        }

        /// <summary>The name of a control in item <paramref name="item"/> of a repeater.</summary>
        private static string ItemButton(Browser b, string id, int item = 0)
        {
            // Buttons and fields are found the same way, so this only gives the lookup a second
            // name.
            return ItemField(b, id, item);
        }

        private static string ItemField(Browser b, string id, int item = 0)
        {
            // The first alternative finds an input's name attribute ending in "$" plus the id. The
            // second finds a __doPostBack target ending the same way, with its quotes either plain
            // or encoded as &#39;.
            MatchCollection m = Regex.Matches(b.Html, "name=\"([^\"]*\\$" + id + ")\"|__doPostBack\\((?:'|&#39;)([^'&]*\\$" + id + ")(?:'|&#39;)");
            // Matches come in page order, so item n is the n-th repeater row that has this
            // control.
            Assert.True(m.Count > item, "no " + id + " in item " + item);
            // Only one of the two groups is filled for a match: group 1 for a name attribute,
            // group 2 for a postback target.
            return m[item].Groups[1].Success ? m[item].Groups[1].Value : m[item].Groups[2].Value;
        }

        private string Scalar(string sql)
        {
            object value = site.Scalar("AMMWS", sql);
            // A missing row and a SQL NULL both become null, and everything else is its ToString
            // text, for example "True" for a bit column.
            return value == null || value is DBNull ? null : value.ToString();
        }

        /// <summary>The ActionIDs of a formula's steps in SN order.</summary>
        private string Steps(string guid)
        {
            var ids = new List<string>();
            using (var conn = new System.Data.SqlClient.SqlConnection(site.ConnectionString("AMMWS")))
            {
                conn.Open();
                // ORDER BY SN gives the execution order, so the result shows moves and
                // renumbering, for example "2,4,10".
                var reader = new System.Data.SqlClient.SqlCommand("SELECT ActionID FROM t_MFG_FormulaProcess WHERE MFormulaGUID = '" + guid + "' ORDER BY SN", conn).ExecuteReader();
                while (reader.Read()) ids.Add(reader[0].ToString());
            }
            // A formula with no steps yields an empty string.
            return string.Join(",", ids);
        }

        private string NewFormula(string code, string group = "G01")
        {
            // The "N" format gives 32 hex digits without hyphens, the form used in every GUID
            // lookup here.
            string guid = Guid.NewGuid().ToString("N");
            // The code fills both ProductNo and FormulaCode, and the name is "Name " plus the
            // code; machine code 2 matches what the page saves.
            site.Execute("AMMWS", "INSERT INTO t_MFG_Formula ([GUID], ProductNo, FormulaCode, FormulaName, MachineCode, FormulaGroupNo) VALUES ('"
                + guid + "', '" + code + "', '" + code + "', 'Name " + code + "', 2, '" + group + "')");
            return guid;
        }

        /// <summary>An entry and, as the page's add does, the feed steps and routing that follow it.</summary>
        private void NewEntry(string guid, string material, int scale, int step, decimal weight)
        {
            // Speed1, DropDiff, Tolerance and Inch get fixed values so that page edits show up as
            // changes.
            site.Execute("AMMWS", "INSERT INTO t_MFG_FormulaEntry (MFormulaGUID, ScaleNo, StepNo, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance, Inch) VALUES ('"
                + guid + "', " + scale + ", " + step + ", '" + material + "', " + weight + ", 1, 0.1, 0.2, 0)");
            // The total is raised by the entry's weight, as the page does on add; later page saves
            // recompute it from the entries.
            site.Execute("AMMWS", "UPDATE t_MFG_Formula SET MaterialTotalWeight = MaterialTotalWeight + " + weight + " WHERE [GUID] = '" + guid + "'");
            // Runs after the insert so the procedure sees the new entry. For one N330 entry it
            // builds feed step ActionID 2 on IN1 and the routing row.
            site.Execute("AMMWS", "EXEC p_CreateFormulaBlowdownRouting '" + guid + "'");
        }

        /// <summary>A process step of action <paramref name="actionId"/> at the end, closed by time.</summary>
        private void NewStep(string guid, int actionId)
        {
            // The SELECT has an aggregate and no GROUP BY, so it returns one row even for a
            // formula with no steps, and the first step gets SN 1. Later steps get MAX(SN) + 1 and
            // are closed by condition 14 with a mixing time of 30.
            site.Execute("AMMWS", "INSERT INTO t_MFG_FormulaProcess (MFormulaGUID, SN, ActionID, ClosingConditionID, MixingTime) SELECT '"
                + guid + "', ISNULL(MAX(SN), 0) + 1, " + actionId + ", 14, 30 FROM t_MFG_FormulaProcess WHERE MFormulaGUID = '" + guid + "'");
        }

        #endregion
    }
}
