/*
 * Drives the AWS formula pages through the shared site, mostly by plain form posts with Browser
 * and once through Selenium with Chrome for script-driven behaviour. Each test seeds its own
 * formula in AWS_V5 through Formula, using codes that start with "AF-", performs a page action,
 * and checks both the returned HTML and the database rows. Pages show and take weights in grams
 * while the database keeps kilograms, so 250 entered reads back as 0.25. Tests that change machine
 * settings in AutoScaleWeb restore them in finally, because the "Site" collection shares one site
 * and its databases across classes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using OpenQA.Selenium;
using Xunit;

namespace AutoScaleWeb.Tests.Site
{
    /// <summary>
    /// AWS formulas (recipes) on the AWS machine AWS01 (catalog AWS_V5, weights shown in g): the desktop page
    /// /WebPage/aws_Formula.aspx with its dialogs, and the mobile pages under /m/WebPage/.
    /// </summary>
    [Collection("Site")]
    public class AwsFormulaTests
    {
        /// <summary>
        /// Form-field and event-target names on these pages start with this naming-container
        /// prefix; element ids passed to Text use '_' instead and leave it out.
        /// </summary>
        private const string P = "ctl00$cphPageBody$";
        private readonly SiteFixture site;

        public AwsFormulaTests(SiteFixture site)
        {
            this.site = site;
        }

        #region helpers

        /// <summary>Inserts a formula (weights in kg as the machine keeps them) with entries "part:kg" and their parameters.</summary>
        private string Formula(string code, string group, params string[] entries)
        {
            string guid = Guid.NewGuid().ToString("N");
            decimal total = 0;
            // Each "part:kg" adds one entry row and one parameter row with the same fixed values
            // (Speed2 0.05, Speed3 0.01, Tolerance 0.005, DropDiff 0.002, Inching 0.001); a
            // repeated part gives duplicate rows.
            foreach (string entry in entries)
            {
                string[] e = entry.Split(':');
                // The total is the sum of the entries: "ZNO:0.005" and "S:0.002" give 0.007; with
                // no entries it stays 0.
                total += decimal.Parse(e[1]);
                site.Execute("AWS_V5", string.Format("INSERT INTO t_MFG_FormulaEntry (MFormulaGUID, FormulaType, MaterialNo, MaterialWeight) VALUES ('{0}', 'formula_D', '{1}', {2})", guid, e[0], e[1]));
                site.Execute("AWS_V5", string.Format("INSERT INTO t_MFG_FormulaParameter (FormulaCode, FormulaVersion, MachineID, MachineCode, MaterialNo, Speed2, Speed3, Tolerance, DropDiff, Inching)"
                    + " VALUES ('{0}', '', 1, 1, '{1}', 0.05, 0.01, 0.005, 0.002, 0.001)", code, e[0]));
            }
            // The name is "Blend " plus the code, which the list, rename and mobile tests look
            // for; version is empty and machine code 1.
            site.Execute("AWS_V5", string.Format("INSERT INTO t_MFG_Formula ([GUID], ProductNo, FormulaCode, FormulaName, FormulaVersion, MachineCode, FormulaGroupNo, MaterialTotalWeight)"
                + " VALUES ('{0}', '{1}', '{1}', 'Blend {1}', '', 1, '{2}', {3})", guid, code, group, total));
            // The GUID links the entries through MFormulaGUID, so tests use it to query them.
            return guid;
        }

        private object Value(string sql)
        {
            return site.Scalar("AWS_V5", sql);
        }

        private decimal Number(string sql)
        {
            // Converting to decimal lets COUNT results and weight columns be compared the same
            // way.
            return Convert.ToDecimal(Value(sql));
        }

        private Browser OpenDesktop()
        {
            return site.Open("AWS01", "/WebPage/aws_Formula.aspx?ID=11");
        }

        /// <summary>Filters the list down to one formula code and clicks its row, as the row's onclick does.</summary>
        private Browser OpenDesktop(string code)
        {
            Browser browser = OpenDesktop();
            // The filter is posted with the link button as event target, as the page's own
            // postback link does.
            browser.Post(new Dictionary<string, string> { { P + "txtFormulaCode", code } }, eventTarget: P + "lbtnFormulaCode");
            // Row 0 is taken as the wanted formula, so the filter has to leave it first in the
            // grid.
            browser.SelectRow("gvFormula", 0);
            return browser;
        }

        private Browser OpenMobile()
        {
            return site.Open("AWS01", "/m/WebPage/aws_Formula.aspx", mobile: true);
        }

        #endregion

        #region desktop: formulas

        [Fact]
        public void DesktopListsFormulasByGroupAndByCodeOrNameText()
        {
            Formula("AF-L1", "G01");
            Formula("AF-L2", "G02");
            Browser browser = OpenDesktop();

            // Group and text filters apply together: G02 with "AF-L" keeps AF-L2 and drops AF-L1.
            browser.Post(new Dictionary<string, string> { { P + "ddlFromulaGroup", "G02" }, { P + "txtFormulaCode", "AF-L" } }, eventTarget: P + "ddlFromulaGroup");
            browser.NoError();
            Assert.Contains("<th scope=\"col\">Formula code</th>", browser.Html);
            Assert.Contains(">AF-L2<", browser.Html);
            Assert.DoesNotContain(">AF-L1<", browser.Html);

            // With the group cleared, the text also matches formula names: "Blend AF-L1" is
            // AF-L1's name.
            browser.Post(new Dictionary<string, string> { { P + "ddlFromulaGroup", "" }, { P + "txtFormulaCode", "Blend AF-L1" } }, eventTarget: P + "lbtnFormulaCode");
            Assert.Contains(">AF-L1<", browser.Html);
            Assert.DoesNotContain(">AF-L2<", browser.Html);
        }

        [Fact]
        public void DesktopAddsAFormula()
        {
            Browser browser = OpenDesktop();
            browser.Post(new Dictionary<string, string> {
                { P + "ucAwsFormulaAdd$ddlFormulaGroup", "G01" }, { P + "ucAwsFormulaAdd$txtFormulaCode", "AF-ADD" }, { P + "ucAwsFormulaAdd$txtFormulaName", "Blend new" } },
                P + "ucAwsFormulaAdd$btnSave");

            browser.NoError();
            Assert.Contains("Save succeeded.", browser.Text("ucMessageInfo_lblMessage"));
            // MachineCode comes out 1 for machine AWS01, the one the session was opened on.
            Assert.Equal("Blend new|G01|1", Value("SELECT FormulaName + '|' + FormulaGroupNo + '|' + CAST(MachineCode AS varchar(10)) FROM t_MFG_Formula WHERE FormulaCode = 'AF-ADD'"));
        }

        [Fact]
        public void DesktopRefusesAFormulaWhoseCodeExistsOrIsEmpty()
        {
            Formula("AF-DUP", "G01");
            Browser browser = OpenDesktop();
            // The add dialog refuses an existing code, and the count below shows no second row was
            // written.
            browser.Post(new Dictionary<string, string> { { P + "ucAwsFormulaAdd$txtFormulaCode", "AF-DUP" }, { P + "ucAwsFormulaAdd$txtFormulaName", "Blend again" } },
                P + "ucAwsFormulaAdd$btnSave");
            Assert.Equal("Formula code already exists.", browser.Text("ucMessageInfo_lblMessage"));
            Assert.Equal(1, Number("SELECT COUNT(*) FROM t_MFG_Formula WHERE FormulaCode = 'AF-DUP'"));

            // An empty code is refused before any row is written.
            browser.Post(new Dictionary<string, string> { { P + "ucAwsFormulaAdd$txtFormulaCode", "" }, { P + "ucAwsFormulaAdd$txtFormulaName", "Blend nameless" } },
                P + "ucAwsFormulaAdd$btnSave");
            Assert.Equal("Formula code cannot be empty.", browser.Text("ucMessageInfo_lblMessage"));
            Assert.Equal(0, Number("SELECT COUNT(*) FROM t_MFG_Formula WHERE FormulaName = 'Blend nameless'"));
        }

        [Fact]
        public void DesktopCopiesAFormulaWithItsEntriesToANewCode()
        {
            Formula("AF-CP1", "G01", "ZNO:0.005", "S:0.002");
            Browser browser = OpenDesktop("AF-CP1");
            // The copy dialog works on the formula selected by OpenDesktop(code).
            browser.Post(new Dictionary<string, string> {
                { P + "ucAwsFormulaCopy$ddlFormulaGroup", "G02" }, { P + "ucAwsFormulaCopy$txtFormulaCode", "AF-CP2" }, { P + "ucAwsFormulaCopy$txtFormulaName", "Blend copy" } },
                P + "ucAwsFormulaCopy$Button1");

            browser.NoError();
            Assert.Equal("Blend copy|G02", Value("SELECT FormulaName + '|' + FormulaGroupNo FROM t_MFG_Formula WHERE FormulaCode = 'AF-CP2'"));
            // The copied total is 0.005 + 0.002 = 0.007 kg, and both entries and their parameter
            // rows come along under the new code.
            Assert.Equal(0.007m, Number("SELECT MaterialTotalWeight FROM t_MFG_Formula WHERE FormulaCode = 'AF-CP2'"));
            Assert.Equal(2, Number("SELECT COUNT(*) FROM t_MFG_FormulaEntry e, t_MFG_Formula f WHERE e.MFormulaGUID = f.[GUID] AND f.FormulaCode = 'AF-CP2'"));
            Assert.Equal(2, Number("SELECT COUNT(*) FROM t_MFG_FormulaParameter WHERE FormulaCode = 'AF-CP2' AND Speed2 = 0.05"));
        }

        [Fact]
        public void DesktopRenamesAFormulaAndChangesItsGroup()
        {
            string guid = Formula("AF-REN", "G01");
            Browser browser = OpenDesktop("AF-REN");
            // The selected formula's name appears on the page once its row is selected.
            Assert.Contains("Blend AF-REN", browser.Html);
            browser.Post(new Dictionary<string, string> { { P + "ucAwsFormulaEdit$ddlFormulaGroup", "G02" }, { P + "ucAwsFormulaEdit$txtFormulaName", "Blend renamed" } },
                P + "ucAwsFormulaEdit$btnSave");
            browser.NoError();
            Assert.Equal("Blend renamed|G02", Value("SELECT FormulaName + '|' + FormulaGroupNo FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void DesktopDeletesAFormulaAfterConfirmation()
        {
            string guid = Formula("AF-DEL", "G01", "ZNO:0.005");
            Browser browser = OpenDesktop("AF-DEL");
            // The first post only shows the confirmation; the row stays until btnOK is pressed.
            browser.Post(null, eventTarget: P + "LbtnDelete");
            Assert.Equal("Delete AF-DEL?", browser.Text("ucDeleteConfirm_lblDelConfirmMsg"));
            Assert.Equal(1, Number("SELECT COUNT(*) FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));

            browser.Post(null, P + "ucDeleteConfirm$btnOK");
            browser.NoError();
            Assert.Equal(0, Number("SELECT COUNT(*) FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
            Assert.Equal(0, Number("SELECT COUNT(*) FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "'"));
            // Deleting the formula also removes its entries by GUID and its parameters by code.
            Assert.Equal(0, Number("SELECT COUNT(*) FROM t_MFG_FormulaParameter WHERE FormulaCode = 'AF-DEL'"));
        }

        [Fact]
        public void DesktopRefusesToDeleteAFormulaInUseUnlessTheMachineAllowsIt()
        {
            string guid = Formula("AF-USED", "G01");
            // A work order in state 1 that refers to the GUID makes the formula count as in use.
            site.Execute("AWS_V5", "INSERT INTO t_MFG_WorkOrder (WorkOrderNo, BU_Code, FormulaGUID, MachineID, OrderState) VALUES ('AF-WO-1', '1', '" + guid + "', 1, 1)");
            Browser browser = OpenDesktop("AF-USED");
            browser.Post(null, eventTarget: P + "LbtnDelete");
            Assert.Equal("This formula is in use and cannot be deleted.", browser.Text("ucMessageInfo_lblMessage"));
            // When refused, no confirmation is offered.
            Assert.True(string.IsNullOrEmpty(browser.Text("ucDeleteConfirm_lblDelConfirmMsg")));

            // With AllowDeleteFormula set for EquipID 1, the in-use formula is deleted and its
            // work order with it.
            site.Execute("AutoScaleWeb", "UPDATE t_BAS_EquipsConfig_Web SET AllowDeleteFormula = 1 WHERE EquipID = 1");
            try
            {
                // The page is opened again after the flag changes, and the delete goes through.
                browser = OpenDesktop("AF-USED");
                browser.Post(null, eventTarget: P + "LbtnDelete");
                browser.Post(null, P + "ucDeleteConfirm$btnOK");
                browser.NoError();
                Assert.Equal(0, Number("SELECT COUNT(*) FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
                Assert.Equal(0, Number("SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE WorkOrderNo = 'AF-WO-1'"));
            }
            finally
            {
                // Restored in finally so later tests sharing the site find in-use formulas refused
                // again.
                site.Execute("AutoScaleWeb", "UPDATE t_BAS_EquipsConfig_Web SET AllowDeleteFormula = 0 WHERE EquipID = 1");
                OpenDesktop();
            }
        }

        #endregion

        #region desktop: entries

        [Fact]
        public void DesktopShowsAFormulasEntriesInGrams()
        {
            // 0.005 kg and 0.0025 kg show as 5 g and 2.5 g, each with its material name and
            // bucket.
            Formula("AF-SHOW", "G01", "ZNO:0.005", "S:0.0025");
            Browser browser = OpenDesktop("AF-SHOW");
            browser.NoError();
            // material, bucket, weight in g
            Assert.Contains("<td>ZNO-Zinc oxide</td><td>CH-01</td><td>5</td>", browser.Html);
            Assert.Contains("<td>S-Sulfur</td><td>CH-03</td><td>2.5</td>", browser.Html);
        }

        [Fact]
        public void DesktopAddsAnEntryByMaterialOrByBucket()
        {
            string guid = Formula("AF-EADD", "G01", "ZNO:0.005");
            Browser browser = OpenDesktop("AF-EADD");
            // Choosing material CZ selects its bucket CH-04 in the post back; choosing bucket
            // CH-02 then selects material SA.
            browser.Post(new Dictionary<string, string> { { P + "ucAwsFormulaEntryAdd$ddlMaterialNo", "CZ" } }, eventTarget: P + "ucAwsFormulaEntryAdd$ddlMaterialNo");
            Assert.Contains("<option selected=\"selected\" value=\"CH-04\">", browser.Html);
            browser.Post(new Dictionary<string, string> { { P + "ucAwsFormulaEntryAdd$ddlBucket", "CH-02" } }, eventTarget: P + "ucAwsFormulaEntryAdd$ddlBucket");
            Assert.Contains("<option selected=\"selected\" value=\"SA\">", browser.Html);

            // 250 g is stored as 0.25 kg with a parameter row whose Speed2 is 0.05, and the total
            // becomes 0.005 + 0.25 = 0.255.
            browser.Post(new Dictionary<string, string> { { P + "ucAwsFormulaEntryAdd$txtWeight", "250" } }, P + "ucAwsFormulaEntryAdd$Button1");
            browser.NoError();
            Assert.Equal(0.25m, Number("SELECT MaterialWeight FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "' AND MaterialNo = 'SA'"));
            Assert.Equal(0.05m, Number("SELECT Speed2 FROM t_MFG_FormulaParameter WHERE FormulaCode = 'AF-EADD' AND MaterialNo = 'SA'"));
            Assert.Equal(0.255m, Number("SELECT MaterialTotalWeight FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        /// <summary>The page selects the formula row again after each post back (gvRowSelect), so its entries stay listed.</summary>
        [Fact]
        public void DesktopListsTheEntriesAfterAnEntryIsAddedAndKeepsManualScaleButtonsHidden()
        {
            Formula("AF-JS", "G01", "ZNO:0.005");
            // With IsOnLineManualScale 0 for machine 1 the manual-scale buttons render hidden; the
            // finally block sets it back to 1.
            site.Execute("AutoScaleWeb", "UPDATE t_BAS_EquipsConfig_Web SET IsOnLineManualScale = 0 WHERE EquipID = 1");
            try
            {
                using (var chrome = new Chrome(site))
                {
                    // The machine is chosen from the ddlMachine list before opening the formula
                    // page.
                    chrome.Click(chrome.Driver.FindElement(By.CssSelector("[id$='ddlMachine'] option[value='AWS01']")));
                    chrome.Go("/WebPage/aws_Formula.aspx?ID=11");
                    chrome.El("txtFormulaCode").SendKeys("AF-JS");
                    chrome.Click(chrome.El("lbtnFormulaCode"));
                    Assert.Equal("ZNO-Zinc oxide", chrome.Cell("gvFormulaEntry", 0, 0));

                    // The element with data-pop='EntryAddPopX' opens the entry-add dialog in the
                    // page.
                    chrome.Click(chrome.Driver.FindElement(By.CssSelector("[data-pop='EntryAddPopX']")));
                    chrome.Click(chrome.Driver.FindElement(By.CssSelector("[id$='ucAwsFormulaEntryAdd_ddlMaterialNo'] option[value='CZ']")));
                    chrome.El("ucAwsFormulaEntryAdd_txtWeight").SendKeys("250");
                    chrome.Click(chrome.El("ucAwsFormulaEntryAdd_Button1"));
                    // The new entry is listed as the second row without the test selecting the
                    // formula again.
                    Assert.Equal("CZ-Accelerator CZ", chrome.Cell("gvFormulaEntry", 1, 0));
                    Assert.False(chrome.Driver.FindElement(By.CssSelector(".manual-scale")).Displayed);
                }
            }
            finally
            {
                site.Execute("AutoScaleWeb", "UPDATE t_BAS_EquipsConfig_Web SET IsOnLineManualScale = 1 WHERE EquipID = 1");
            }
        }

        [Fact]
        public void DesktopRefusesAnEntryWhoseMaterialIsInTheFormulaOrWhoseWeightIsNoNumber()
        {
            string guid = Formula("AF-EDUP", "G01", "ZNO:0.005");
            Browser browser = OpenDesktop("AF-EDUP");
            // ZNO is already in the formula, so it is refused; then "7g" is refused as a weight,
            // and the count shows only the seeded entry remains.
            browser.Post(new Dictionary<string, string> { { P + "ucAwsFormulaEntryAdd$ddlMaterialNo", "ZNO" }, { P + "ucAwsFormulaEntryAdd$txtWeight", "7" } }, P + "ucAwsFormulaEntryAdd$Button1");
            Assert.Equal("Material already exists.", browser.Text("ucMessageInfo_lblMessage"));

            browser.Post(new Dictionary<string, string> { { P + "ucAwsFormulaEntryAdd$ddlMaterialNo", "S" }, { P + "ucAwsFormulaEntryAdd$txtWeight", "7g" } }, P + "ucAwsFormulaEntryAdd$Button1");
            Assert.Equal("The weight is not a valid number.", browser.Text("ucMessageInfo_lblMessage"));
            Assert.Equal(1, Number("SELECT COUNT(*) FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "'"));
        }

        [Fact]
        public void DesktopAddsAManualScaleEntry()
        {
            string guid = Formula("AF-MAN", "G01");
            Browser browser = OpenDesktop("AF-MAN");
            // A manual-scale entry of 30 g becomes 0.03 kg, with parameters Speed2 0 and Tolerance
            // 0.001, unlike the fixed values of a normal entry.
            browser.Post(new Dictionary<string, string> { { P + "ucAwsFormulaEntryAddManual$ddlMaterial", "TMTD" }, { P + "ucAwsFormulaEntryAddManual$txtWt", "30" } },
                P + "ucAwsFormulaEntryAddManual$btnSave");

            browser.NoError();
            Assert.Equal(0.03m, Number("SELECT MaterialWeight FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "' AND MaterialNo = 'TMTD'"));
            Assert.Equal("0|0.001", Value("SELECT CAST(CAST(Speed2 AS int) AS varchar(10)) + '|' + CAST(CAST(Tolerance AS decimal(18,3)) AS varchar(10)) FROM t_MFG_FormulaParameter WHERE FormulaCode = 'AF-MAN' AND MaterialNo = 'TMTD'"));
        }

        [Fact]
        public void DesktopEditsAnEntryAndTheTotalWeightFollows()
        {
            string guid = Formula("AF-EEDIT", "G01", "ZNO:0.005", "S:0.002");
            Browser browser = OpenDesktop("AF-EEDIT");
            // Selecting entry row 0 (ZNO) before btnEntryEdit fills the edit dialog for it.
            browser.SelectRow("gvFormulaEntry", 0);
            browser.Post(null, eventTarget: P + "btnEntryEdit");
            // All values in grams: weight 8, Speed2 40, Speed3 9, inching 3, drop (txtFall) 1,
            // tolerance 4.
            browser.Post(new Dictionary<string, string> {
                { P + "ucAwsFormulaEntryEdit$txtWeight", "8" }, { P + "ucAwsFormulaEntryEdit$txtSpeed2", "40" }, { P + "ucAwsFormulaEntryEdit$txtSpeed3", "9" },
                { P + "ucAwsFormulaEntryEdit$txtInch", "3" }, { P + "ucAwsFormulaEntryEdit$txtFall", "1" }, { P + "ucAwsFormulaEntryEdit$txtTolerance", "4" } },
                P + "ucAwsFormulaEntryEdit$btnSave");

            browser.NoError();
            Assert.Equal(0.008m, Number("SELECT MaterialWeight FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "' AND MaterialNo = 'ZNO'"));
            // Each value divided by 1000 in Params order Speed2|Speed3|Inching|DropDiff|Tolerance;
            // the total becomes 0.008 + 0.002 = 0.010.
            Assert.Equal("0.040|0.009|0.003|0.001|0.004", Params("AF-EEDIT", "ZNO"));
            Assert.Equal(0.010m, Number("SELECT MaterialTotalWeight FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void DesktopEntryEditClampsSpeedsInchingAndDropAndRefusesANonNumber()
        {
            Formula("AF-CL", "G01", "ZNO:0.005");
            Browser browser = OpenDesktop("AF-CL");
            browser.SelectRow("gvFormulaEntry", 0);
            // Speeds, inching and drop of 20 to 50 g, tolerance 2 g.
            var fields = new Dictionary<string, string> {
                { P + "ucAwsFormulaEntryEdit$txtWeight", "5" }, { P + "ucAwsFormulaEntryEdit$txtSpeed2", "20" }, { P + "ucAwsFormulaEntryEdit$txtSpeed3", "30" },
                { P + "ucAwsFormulaEntryEdit$txtInch", "40" }, { P + "ucAwsFormulaEntryEdit$txtFall", "50" }, { P + "ucAwsFormulaEntryEdit$txtTolerance", "2" } };
            browser.Post(fields, P + "ucAwsFormulaEntryEdit$btnSave");
            browser.NoError();
            // Speed2, Speed3, inching and drop all come out 0.020, so 30, 40 and 50 g are held at
            // 20 g; tolerance 2 g stays 0.002.
            Assert.Equal("0.020|0.020|0.020|0.020|0.002", Params("AF-CL", "ZNO"));

            browser.SelectRow("gvFormula", 0);   // as gvRowSelect does after the save
            browser.SelectRow("gvFormulaEntry", 0);
            // Only Speed2 changes to a non-number; the save is refused with a message and the
            // stored values stay as before.
            fields[P + "ucAwsFormulaEntryEdit$txtSpeed2"] = "fast";
            browser.Post(fields, P + "ucAwsFormulaEntryEdit$btnSave");
            Assert.False(string.IsNullOrEmpty(browser.Text("ucMessageInfo_lblMessage")));
            Assert.Equal("0.020|0.020|0.020|0.020|0.002", Params("AF-CL", "ZNO"));
        }

        private string Params(string code, string part)
        {
            // Each column is cast to decimal(18,3) and then text, so values compare as
            // three-decimal strings joined by '|'.
            return (string)Value("SELECT CAST(CAST(Speed2 AS decimal(18,3)) AS varchar(20)) + '|' + CAST(CAST(Speed3 AS decimal(18,3)) AS varchar(20)) + '|' + CAST(CAST(Inching AS decimal(18,3)) AS varchar(20))"
                + " + '|' + CAST(CAST(DropDiff AS decimal(18,3)) AS varchar(20)) + '|' + CAST(CAST(Tolerance AS decimal(18,3)) AS varchar(20))"
                + " FROM t_MFG_FormulaParameter WHERE FormulaCode = '" + code + "' AND MaterialNo = '" + part + "'");
        }

        [Fact]
        public void DesktopDeletesAnEntryAfterConfirmation()
        {
            string guid = Formula("AF-EDEL", "G01", "ZNO:0.005", "S:0.002");
            Browser browser = OpenDesktop("AF-EDEL");
            // Row 1 is S here; the confirmation text below checks that the right entry was picked.
            browser.SelectRow("gvFormulaEntry", 1);
            browser.Post(null, eventTarget: P + "LbtnDeleteEntry");
            Assert.Contains("S-Sulfur", browser.Text("ucDeleteConfirm_lblDelConfirmMsg"));
            browser.Post(null, P + "ucDeleteConfirm$btnOK");

            browser.NoError();
            Assert.Equal("ZNO", Value("SELECT MaterialNo FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "'"));
            Assert.Equal(0, Number("SELECT COUNT(*) FROM t_MFG_FormulaParameter WHERE FormulaCode = 'AF-EDEL' AND MaterialNo = 'S'"));
            // The total is recomputed from the remaining entry, 0.005.
            Assert.Equal(0.005m, Number("SELECT MaterialTotalWeight FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        #endregion
    
        #region mobile

        /// <summary>The name of a button on the card whose title starts with the given text.</summary>
        private static string CardButton(Browser browser, string title, string button)
        {
            // Singleline lets .*? cross lines; the lazy match takes the first control named
            // "...$button" after the title, which is that card's own control when it has one. The
            // title goes into the pattern unescaped.
            var m = Regex.Match(browser.Html, "class=\"item-title\">" + title + ".*?name=\"([^\"]*\\$" + button + ")\"",
                RegexOptions.Singleline);
            Assert.True(m.Success, "no " + button + " on the card " + title);
            return m.Groups[1].Value;
        }

        /// <summary>Filters the mobile list to a code and presses a card's button that opens another page (window.location in the answer).</summary>
        private Browser OpenMobile(string code, string button, string page)
        {
            Browser browser = OpenMobile();
            browser.Post(new Dictionary<string, string> { { P + "txtFormulaFilter", code } }, P + "btnGo");
            // The space after the code keeps a card whose code only begins with the same text from
            // matching.
            browser.Post(null, CardButton(browser, code + " ", button));
            // The button answers with a script that sets window.location instead of a redirect, so
            // the test follows it with Get.
            Assert.Contains("window.location.href='" + page + "'", browser.Html);
            browser.Get("/m/WebPage/" + page);
            browser.NoError();
            return browser;
        }

        [Fact]
        public void MobileListsFormulasByGroupAndByText()
        {
            Formula("AF-ML1", "G01");
            Formula("AF-ML2", "G02");
            Browser browser = OpenMobile();
            // Group links are postback anchors with quotes encoded as &#39;; the one whose text is
            // G02 gives the control name to post.
            var group = Regex.Match(browser.Html, "__doPostBack\\(&#39;([^&]*lbGroupItem)&#39;,&#39;&#39;\\)\">G02<");
            browser.Post(new Dictionary<string, string> { { P + "txtFormulaFilter", "AF-ML" } }, eventTarget: group.Groups[1].Value);
            Assert.Equal("G02", browser.Text("lblFormulaGroup"));
            Assert.Contains("AF-ML2 Blend", browser.Html);
            Assert.DoesNotContain("AF-ML1 Blend", browser.Html);

            // Posting to lbFormulaGroupItem with the filter AF-ML1 lists AF-ML1 only.
            browser.Post(new Dictionary<string, string> { { P + "txtFormulaFilter", "AF-ML1" } }, eventTarget: P + "lbFormulaGroupItem");
            Assert.Contains("AF-ML1 Blend", browser.Html);
            Assert.DoesNotContain("AF-ML2 Blend", browser.Html);
        }

        [Fact]
        public void MobileAddsAFormula()
        {
            Browser browser = OpenMobile();
            // lbAddNew leads to the add page, which the URL check confirms.
            browser.Post(null, eventTarget: P + "lbAddNew");
            Assert.EndsWith("/m/WebPage/aws_FormulaAddNew.aspx", browser.Url);
            browser.Post(new Dictionary<string, string> { { P + "ddlFormulaGroup", "G02" }, { P + "txtFormulaCode", "AF-MADD" }, { P + "txtFormulaName", "Blend mobile" } }, P + "btnSave");

            browser.NoError();
            Assert.Equal("Save succeeded.", browser.Text("wucMessageInfo_lblMessage"));
            Assert.Equal("Blend mobile|G02", Value("SELECT FormulaName + '|' + FormulaGroupNo FROM t_MFG_Formula WHERE FormulaCode = 'AF-MADD'"));
        }

        [Fact]
        public void MobileCopiesAFormulaToANewCode()
        {
            Formula("AF-MCP1", "G01", "ZNO:0.005");
            Browser browser = OpenMobile("AF-MCP1", "btnCopy", "aws_FormulaCopy.aspx");
            Assert.Contains("value=\"Blend AF-MCP1\"", browser.Html);
            // The copy page names its code and name fields with a trailing 0.
            browser.Post(new Dictionary<string, string> { { P + "ddlFormulaGroup", "G02" }, { P + "txtFormulaCode0", "AF-MCP2" }, { P + "txtFormulaName0", "Blend mobile copy" } }, P + "btnSave");

            browser.NoError();
            Assert.Equal("Save succeeded.", browser.Text("wucMessageInfo_lblMessage"));
            // The copy keeps the total of 0.005 kg and its single parameter row.
            Assert.Equal("Blend mobile copy|G02|0.005", Value("SELECT FormulaName + '|' + FormulaGroupNo + '|' + CAST(CAST(MaterialTotalWeight AS decimal(18,3)) AS varchar(20)) FROM t_MFG_Formula WHERE FormulaCode = 'AF-MCP2'"));
            Assert.Equal(1, Number("SELECT COUNT(*) FROM t_MFG_FormulaParameter WHERE FormulaCode = 'AF-MCP2'"));
        }

        [Fact]
        public void MobileRenamesAFormulaAndChangesItsGroup()
        {
            string guid = Formula("AF-MREN", "G01");
            Browser browser = OpenMobile("AF-MREN", "btnEdit", "aws_FormulaEdit.aspx");
            Assert.Contains("value=\"Blend AF-MREN\"", browser.Html);
            browser.Post(new Dictionary<string, string> { { P + "ddlFormulaGroup", "G02" }, { P + "txtFormulaName", "Blend mobile renamed" } }, P + "btnSave");

            browser.NoError();
            Assert.Equal("Save succeeded.", browser.Text("wucMessageInfo_lblMessage"));
            Assert.Equal("Blend mobile renamed|G02", Value("SELECT FormulaName + '|' + FormulaGroupNo FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void MobileDeletesAFormulaUnlessAWorkOrderUsesIt()
        {
            string guid = Formula("AF-MDEL", "G01", "ZNO:0.005");
            string used = Formula("AF-MUSED", "G01");
            // A work order on AF-MUSED makes the mobile delete refuse it as well.
            site.Execute("AWS_V5", "INSERT INTO t_MFG_WorkOrder (WorkOrderNo, BU_Code, FormulaGUID, MachineID, OrderState) VALUES ('AF-WO-2', '1', '" + used + "', 1, 1)");
            Browser browser = OpenMobile();
            browser.Post(new Dictionary<string, string> { { P + "txtFormulaFilter", "AF-MUSED" } }, P + "btnGo");
            browser.Post(null, CardButton(browser, "AF-MUSED ", "btnDelete"));
            Assert.Equal("This formula is in use and cannot be deleted.", browser.Text("wucMessageInfo_lblMessage"));

            browser.Post(new Dictionary<string, string> { { P + "txtFormulaFilter", "AF-MDEL" } }, P + "btnGo");
            browser.Post(null, CardButton(browser, "AF-MDEL ", "btnDelete"));
            // The mobile confirmation uses a generic text instead of the formula code.
            Assert.Equal("Delete this item?", browser.Text("wucDeleteConfirm_lblDelConfirmMsg"));
            browser.Post(null, P + "wucDeleteConfirm$btnOK");
            Assert.DoesNotContain("AF-MDEL Blend", browser.Html);
            Assert.Equal(0, Number("SELECT COUNT(*) FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
            Assert.Equal(0, Number("SELECT COUNT(*) FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "'"));
            // The used formula is still there after the other delete.
            Assert.Equal(1, Number("SELECT COUNT(*) FROM t_MFG_Formula WHERE [GUID] = '" + used + "'"));
        }

        [Fact]
        public void MobileShowsAndEditsEntriesWithClampingAndTheTotalWeightFollows()
        {
            string guid = Formula("AF-MEE", "G01", "ZNO:0.005", "S:0.002");
            Browser browser = OpenMobile("AF-MEE", "btnEntry", "aws_FormulaEntry.aspx");
            Assert.Contains("ZNO-Zinc oxide (CH-01)", browser.Html);
            Assert.Contains("S-Sulfur (CH-03)", browser.Html);
            // CardButton also finds the text inputs on the ZNO card, since it matches any control
            // name ending in the given suffix.
            var fields = new Dictionary<string, string> {
                { CardButton(browser, "ZNO", "txtWeight"), "8" }, { CardButton(browser, "ZNO", "txtSpeed2"), "20" }, { CardButton(browser, "ZNO", "txtSpeed3"), "30" },
                { CardButton(browser, "ZNO", "txtInching"), "40" }, { CardButton(browser, "ZNO", "txtDropDiff"), "50" }, { CardButton(browser, "ZNO", "txtTolerance"), "4" } };
            browser.Post(fields, CardButton(browser, "ZNO", "btnSave"));

            browser.NoError();
            Assert.Equal("Save succeeded.", browser.Text("wucMessageInfo_lblMessage"));
            Assert.Equal(0.008m, Number("SELECT MaterialWeight FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "' AND MaterialNo = 'ZNO'"));
            // Mobile clamps like desktop: 20 to 50 g all give 0.020 and tolerance 4 gives 0.004;
            // the total becomes 0.008 + 0.002 = 0.010.
            Assert.Equal("0.020|0.020|0.020|0.020|0.004", Params("AF-MEE", "ZNO"));
            Assert.Equal(0.010m, Number("SELECT MaterialTotalWeight FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void MobileAddsAnEntryByBucketAndAManualScaleEntry()
        {
            string guid = Formula("AF-MEA", "G01");
            Browser browser = OpenMobile("AF-MEA", "btnEntry", "aws_FormulaEntry.aspx");
            browser.Post(null, eventTarget: P + "lbAddNew");
            Assert.EndsWith("/m/WebPage/aws_FormulaEntryAddNew.aspx", browser.Url);
            // Choosing bucket CH-03 selects material S.
            browser.Post(new Dictionary<string, string> { { P + "ddlTank", "CH-03" } }, eventTarget: P + "ddlTank");
            Assert.Contains("<option selected=\"selected\" value=\"S\">", browser.Html);
            browser.Post(new Dictionary<string, string> { { P + "txtWt", "120" } }, P + "btnSave");
            browser.NoError();
            Assert.Equal("Save succeeded.", browser.Text("wucMessageInfo_lblMessage"));

            // btnBack returns to the entry list, where lbAddNewMS opens the manual-scale add page.
            browser.Post(null, P + "btnBack");
            browser.Post(null, eventTarget: P + "lbAddNewMS");
            Assert.EndsWith("/m/WebPage/aws_FormulaEntryAddNewMS.aspx", browser.Url);
            browser.Post(new Dictionary<string, string> { { P + "ddlMaterial", "WAX" }, { P + "txtWt", "15" } }, P + "btnSave");

            // 120 g becomes 0.12 kg with Speed2 0.03, and the manual-scale WAX entry of 15 g
            // becomes 0.015 kg with Speed2 0; the total is 0.12 + 0.015 = 0.135.
            Assert.Equal(0.12m, Number("SELECT MaterialWeight FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "' AND MaterialNo = 'S'"));
            Assert.Equal(0.03m, Number("SELECT Speed2 FROM t_MFG_FormulaParameter WHERE FormulaCode = 'AF-MEA' AND MaterialNo = 'S'"));
            Assert.Equal(0.015m, Number("SELECT MaterialWeight FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "' AND MaterialNo = 'WAX'"));
            Assert.Equal(0, Number("SELECT Speed2 FROM t_MFG_FormulaParameter WHERE FormulaCode = 'AF-MEA' AND MaterialNo = 'WAX'"));
            Assert.Equal(0.135m, Number("SELECT MaterialTotalWeight FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void MobileDeletesAnEntryAfterConfirmation()
        {
            string guid = Formula("AF-MED", "G01", "ZNO:0.005", "S:0.002");
            Browser browser = OpenMobile("AF-MED", "btnEntry", "aws_FormulaEntry.aspx");
            // The delete button on the "S-Sulfur" card asks first; after btnOK only ZNO remains
            // and the total falls back to 0.005.
            browser.Post(null, CardButton(browser, "S-Sulfur", "btnDelete"));
            browser.Post(null, P + "wucDeleteConfirm$btnOK");

            Assert.DoesNotContain("S-Sulfur", browser.Html);
            Assert.Equal("ZNO", Value("SELECT MaterialNo FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "'"));
            Assert.Equal(0.005m, Number("SELECT MaterialTotalWeight FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        #endregion
    }
}
