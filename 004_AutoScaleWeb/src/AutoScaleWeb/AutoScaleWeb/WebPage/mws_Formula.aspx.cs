/*
 * Drives a page for managing formulas: a formula grid, a grid of the selected formula's material
 * entries, and a grid of its process steps, each with add, copy, edit, delete and verify dialogs
 * that talk to webManageService through JSON strings. The page keeps its state between postbacks
 * in ViewState, mainly the selected formula GUID and code and the keys of the selected entry and
 * process rows. Selecting a formula row fills these keys and rebinds the two detail grids. Every
 * delete goes through the shared ucDeleteConfirm dialog, whose lblFrmNameText later picks which
 * delete runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using Newtonsoft.Json;

namespace AutoScaleWeb.WebPage
{
    /// <summary>
    /// 配方管理
    /// </summary>
    public partial class mws_Formula : AutoScaleWeb.page_template.BasePage
    {
        /// <summary>
        /// 加载事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // All setup runs only on the first GET. Postbacks rebuild the grids from the
                // handlers below and reuse the ViewState values seeded here.
                if (!IsPostBack)
                {
                    //混炼化工艺控制时隐藏设备IO列
                    if (!Mtd.UseAutomaticControl)
                    {
                        gvFormula.Columns[2].Visible = false;
                    }
                    // These keys must exist before any Bind call. BindFormula calls ToString on
                    // OperateFlag and casts FormulaSelectedIndex to int, so a null or non-int
                    // value there would throw.
                    ViewState["FGUID"] = "";
                    ViewState["FormulaCode"] = "";
                    ViewState["FormulaSelectedIndex"] = -1;
                    ViewState["ProcessInfo"] = new DataTable();
                    ViewState["OperateFlag"] = "";

                    // When IsMachineStart reports false, the search box is made read-only and a
                    // message is shown. No grid or dialog is bound, so the page stays empty for
                    // this request.
                    if (IsMachineStart() == false)
                    {
                        this.txtFormulaCodes.ReadOnly = true;
                        string iniMsg = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = iniMsg;
                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                    }
                    else
                    {
                      

                        // BindFormula runs before BindFormulaGroup fills ddlFromulaGroup, so this
                        // first query uses whatever the dropdown selects before it is bound. It
                        // also clears both detail grids.
                        this.BindFormula();
                        this.BindFormulaName();
                        this.BindStepNo();
                        this.BindProcessAction();
                        this.BindFormulaGroup();
                        this.BindFormulaPopInfo();
                        // The process configuration table is cached in ViewState.
                        // GetProcessConfigName and the process row selection read it on later
                        // requests instead of calling the service again.
                        ViewState["ProcessConfig"] = this.GetProcessConfig();
                        // Session["UserID"] must be present; if it is missing, ToString throws and
                        // the catch below shows the error message. ShowAuth is registered for
                        // every user except "serviceuser".
                        if (Session["UserID"].ToString() != "serviceuser")
                        {
                            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowAuth();", true);
                        }
                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "delCookie();", true);
                    }
                }
            }
            catch (Exception ex)
            {
                // A null panel is passed here, unlike the handlers below, which pass UpdatePanel1
                // because they run inside partial postbacks.
                this.ShowSysMsg(ex.Message, null);
            }
        }
        private void Page_LoadComplete(object sender, EventArgs e)
        {
            ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), "", "setFormulaCodesTextFocus();", true);
        }
        protected void lbtnFormulaCode_Click(object sender, EventArgs e)
        {
            try
            {
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), "", "setFormulaCodesTextFocus();", true);
                // Rebinds the formula grid with the current search text and then replays the
                // selection handler. That refreshes the detail grids and dialogs for whichever row
                // is still selected, and the handler returns early when none is.
                this.BindFormula();
                gvFormula_SelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 尾行添加
        /// </summary>
        protected void gvFormula_PreRender(object sender, EventArgs e)
        {
            try
            {
                this.CreateHeaderRow(gvFormula);
            }
            catch(Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 页码改变
        /// </summary>
        protected void gvFormula_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                GridView gridView = sender as GridView;
                int newPageIndex = 0;
                // A NewPageIndex of -3 means the page number is read from the txtNewPageIndex box
                // inside the bottom pager's ucGridViewPage control. That box holds a 1-based
                // number, so typing "5" gives index 4.
                if (e.NewPageIndex == -3)
                {
                    TextBox txtNewPageIndex = null;
                    GridViewRow pagerRow = gridView.BottomPagerRow;
                    if (pagerRow != null)
                    {
                        txtNewPageIndex = pagerRow.FindControl("ucGridViewPage").FindControl("txtNewPageIndex") as TextBox;
                    }
                    if (txtNewPageIndex != null)
                    {
                        // If the text is not an integer, int.Parse throws and the catch shows the
                        // message, leaving the page unchanged.
                        newPageIndex = int.Parse(txtNewPageIndex.Text) - 1;
                    }
                }
                else
                {
                    newPageIndex = e.NewPageIndex;
                }
                //返回有效的页码
                newPageIndex = newPageIndex < 0 ? 0 : newPageIndex;
                // Clamps the index into 0..PageCount-1. With 3 pages, a typed "5" gives 4, which
                // becomes 2; a typed "0" gives -1, which becomes 0.
                newPageIndex = newPageIndex >= gridView.PageCount ? gridView.PageCount - 1 : newPageIndex;
                //替换页码
                gridView.PageIndex = newPageIndex; this.ViewState["FormulaSelectedIndex"] = 0;
                this.BindFormula();
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 多语言切换时处理行数据
        /// </summary>
        protected void gvFormula_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                // Header, footer and pager rows are skipped; only data rows get the check box sync
                // and the click-to-select behavior.
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    CheckBox cbReviewState = (CheckBox)e.Row.FindControl("chkReviewState");
                    if (cbReviewState != null)
                    {
                        HiddenField hidReviewState = (HiddenField)e.Row.FindControl("hidReviewState");
                        if (hidReviewState != null)
                        {
                            // The review state reaches the row as text in a hidden field. The
                            // comparison ignores case, so "True" and "TRUE" both check the box,
                            // and any other text leaves it unchecked.
                            cbReviewState.Checked = hidReviewState.Value.ToUpper() == "TRUE";
                        }
                    }
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    PostBackOptions pbo = new PostBackOptions(this);
                    pbo.AutoPostBack = false;
                    pbo.PerformValidation = false;
                    pbo.RequiresJavaScriptProtocol = true;
                    // Builds a postback link carrying "Select$" plus the row index. Clicking
                    // anywhere on the row then selects it through the grid's own select command,
                    // which raises gvFormula_SelectedIndexChanged.
                    string jsClick = this.Page.ClientScript.GetPostBackClientHyperlink((sender as GridView), "Select$" + e.Row.RowIndex);
                    // Rows in edit or insert state do not match any of these four states, so they
                    // get no click handlers.
                    if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate ||
                        e.Row.RowState == DataControlRowState.Selected || e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("onclick", jsClick);
                        // rowMouseDown runs first and then the same select postback as onclick.
                        e.Row.Attributes.Add("onmousedown", "rowMouseDown(event,this);" + jsClick);
                    }
                }
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 选中改变事件
        /// </summary>
        protected void gvFormula_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                // Callers such as lbtnFormulaCode_Click and btnVerify_Click invoke this with null
                // arguments. This guard makes it a no-op when the rebind left no row selected.
                if (gvFormula.SelectedRow == null)
                {
                    return;
                }
                GridViewRow gvr = gvFormula.SelectedRow;
                int selectedIndex = gvFormula.SelectedIndex;
                gvFormulaEntry.SelectedIndex = -1;
                gvProcessEntry.SelectedIndex = -1;
                ViewState["FormulaSelectedIndex"] = selectedIndex;
                // The GUID data key set in BindFormula identifies the formula. BindFormulaName,
                // BindFormulaEntry and BindProcessEntry read it from ViewState, so it is stored
                // before they run.
                string formulaID = gvFormula.SelectedDataKey.Values["GUID"].ToString();
                ViewState["FGUID"] = formulaID;

                // Code, name and group are read from the rendered cells 0, 1 and 2 of the selected
                // row, so they depend on the column order in the markup. Name and group pass
                // through Mtd.ChangeTxT first.
                string formulaCode = gvFormula.Rows[selectedIndex].Cells[0].Text;
                ViewState["FormulaCode"] = formulaCode;
                string formulaName = Mtd.ChangeTxT(gvFormula.Rows[selectedIndex].Cells[1].Text);
                ViewState["FormulaName"] = formulaName;
                string formulaGroup = Mtd.ChangeTxT(gvFormula.Rows[selectedIndex].Cells[2].Text);
                ViewState["FormulaGroup"] = formulaGroup;
                // Order matters here: the dialogs and both detail grids are refilled only after
                // all the ViewState keys for the new selection have been written.
                this.BindFormulaName();
                this.BindFormulaEntry();
                this.BindProcessEntry();
                this.BindFormulaPopInfo();
                // VerifyFeedinTypeMatchScaleOrNot may switch IN2 rows back to IN1 on the service
                // side. When it found any IN2 row, the process grid is bound again so it shows the
                // current feed types.
                if (VerifyFeedinTypeMatchScaleOrNot())
                {
                    BindProcessEntry();
                }
                // Prepares the delete confirmation text with the formula code now. btnDelete_Click
                // sets the same text again before it opens the dialog.
                string delConfirmMsg = SysMsg.A0008;
                ucDeleteConfirm.lblDelConfirmMsgText = string.Format(delConfirmMsg, formulaCode);
                ucDeleteConfirm.lblFrmNameText = "FormulaDel";
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "delCookies();", true);
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollbacks('divProcessEntry');", true);
            }
            catch(Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 添加保存事件
        /// </summary>
        public void ucMwsFormulaAdd_FoAddSave()
        {
            try
            {
                // The trimmed code is used only for the empty check and the isRegularWords check
                // below.
                string formulaCode = ucMwsFormulaAdd.FormulaCode.Trim();
                if (string.IsNullOrEmpty(formulaCode))
                {
                    string message = string.Format(SysMsg.A0001, ucMwsFormulaAdd.lblFormualCode);
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // Checks run in this order and each one stops at its first failure with a message:
                // empty code (A0001), isRegularWords on the code (A0005), and isSafeSqlStr on the
                // name (A0028, listing Mtd.UnSafeStr).
                if (!new AutoScaleWeb.Common.Mtd().isRegularWords(formulaCode))
                {
                    string message = string.Format(SysMsg.A0005, ucMwsFormulaAdd.lblFormualCode);
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                //正则表达式验证名称
                if (!new Mtd().isSafeSqlStr(ucMwsFormulaAdd.FormulaName))
                {
                    string message = string.Format(SysMsg.A0028, ucMwsFormulaAdd.lblFormualName, AutoScaleWeb.Common.Mtd.UnSafeStr);
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // ProcCode is sent as an empty string, and no GUID is set. The service receives
                // corp, code, name, group and the machine code.
                FormulaModel formulaModel = new FormulaModel();
                formulaModel.Corp = AutoScaleWeb.Common.Mtd.BU_Code;
                formulaModel.FormulaCode = ucMwsFormulaAdd.FormulaCode;
                formulaModel.FormulaName = ucMwsFormulaAdd.FormulaName;
                formulaModel.FormulaGroupNo = ucMwsFormulaAdd.FormulaGroup;
                // Convert.ToInt32 on a null session value yields 0, so a missing MachineID is sent
                // as "0" rather than throwing.
                formulaModel.MachineCode =Convert.ToInt32(Session["MachineID"]).ToString();
                formulaModel.ProcCode = "";
               
                // A duplicate check on the service blocks the add with A0026 before mwsAddFormula
                // is called.
                if (this.webManageService.mwsIsFormulaExisting(JsonConvert.SerializeObject(formulaModel)))
                {
                    string message = string.Format(SysMsg.A0026, ucMwsFormulaAdd.lblFormualCode);
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // After a successful add, the success message is shown and the formula grid is
                // rebound. The new row is not selected automatically by this method.
                this.webManageService.mwsAddFormula(JsonConvert.SerializeObject(formulaModel));
                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                this.BindFormula();
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
            }
            catch(Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 绑定复制配方标签
        /// </summary>
        private void BindFormulaName()
        {
            try
            {
                // The copy dialog's source code comes from the current selection, with "" when no
                // formula was ever selected.
                ucMwsFormulaCopy.FormulaCode0 = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                // Fetches the selected formula by GUID to get its stored name. When no row comes
                // back, the copy and edit dialogs keep their previous names.
                DataTable dtFormulaInfo = JsonConvert.DeserializeObject<DataTable>(this.webManageService.mwsGetFormula3(this.ViewState["FGUID"].ToString()));
                if (dtFormulaInfo.Rows.Count > 0)
                {
                    ucMwsFormulaCopy.FormulaName0 = dtFormulaInfo.Rows[0]["FormulaName"].ToString();
                    ucMwsFormulaEdit.FormulaName = dtFormulaInfo.Rows[0]["FormulaName"].ToString();
                }
                ucMwsFormulaEntryAdd.FormulaCode = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                ucMwsFormulaEdit.FormulaCode = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 复制保存
        /// </summary>
        protected void ucMwsFormulaCopy_FoAddSave()
        {
            try
            {
                // Copy uses the same three validations as add, but the duplicate check reports
                // A0029. The model's GUID is the source formula, while code, name and group come
                // from the copy dialog.
                string formulaCode = ucMwsFormulaCopy.FormulaCode.Trim();
                if (string.IsNullOrEmpty(formulaCode))
                {
                    string message = string.Format(SysMsg.A0001, ucMwsFormulaCopy.lblFormualCode);
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (!new AutoScaleWeb.Common.Mtd().isRegularWords(formulaCode))
                {
                    string message = string.Format(SysMsg.A0005, ucMwsFormulaCopy.lblFormualCode);
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                //正则表达式验证名称
                if (!new Mtd().isSafeSqlStr(ucMwsFormulaCopy.FormulaName))
                {
                    string message = string.Format(SysMsg.A0028, ucMwsFormulaCopy.lblFormulaName, AutoScaleWeb.Common.Mtd.UnSafeStr);
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                FormulaModel formulaModel = new FormulaModel()
                {
                    GUID = this.ViewState["FGUID"].ToString(),
                    FormulaCode = ucMwsFormulaCopy.FormulaCode,
                    FormulaName = ucMwsFormulaCopy.FormulaName,
                    FormulaGroupNo = ucMwsFormulaCopy.FormulaGroup,
                    MachineCode = Convert.ToInt32(Session["MachineID"]).ToString(),
                    Corp = AutoScaleWeb.Common.Mtd.BU_Code,
                    MachineID = Convert.ToInt32(Session["MachineID"])

                };
                // mwsIsFormulaExisting gets the whole model, including the source GUID and
                // MachineID, which the add path does not send.
                if (this.webManageService.mwsIsFormulaExisting(JsonConvert.SerializeObject(formulaModel)))
                {
                    string message = string.Format(SysMsg.A0029, ucMwsFormulaCopy.lblFormualCode);
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                this.webManageService.mwsCopyFormula(JsonConvert.SerializeObject(formulaModel));
                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                this.BindFormula();
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
            }
            catch (Exception)
            {
                // Unlike most handlers on this page, exceptions here are rethrown rather than
                // shown through ShowSysMsg.
                throw;
            }
        }
        /// <summary>
        /// 保存配方修改
        /// </summary>
        protected void ucMwsFormulaEdit_FoEditSave()
        {
            try
            {
                // The edit sends only GUID, name and group to mwsSaveFormula. The formula code
                // cannot change through this dialog.
                FormulaModel formulaModel = new FormulaModel()
                {
                    GUID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "",
                    FormulaName = ucMwsFormulaEdit.FormulaName,
                    FormulaGroupNo = ucMwsFormulaEdit.FormulaGroup,
                };
                //正则表达式验证名称
                if (!new Mtd().isSafeSqlStr(ucMwsFormulaEdit.FormulaName))
                {
                    string message = string.Format(SysMsg.A0028, ucMwsFormulaAdd.lblFormualName, AutoScaleWeb.Common.Mtd.UnSafeStr);
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The grid is rebound after saving so the new name and group show up, and the
                // success message follows.
                this.webManageService.mwsSaveFormula(JsonConvert.SerializeObject(formulaModel));
                this.BindFormula();
                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 配方删除
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                string formulaCode = (this.ViewState["FormulaCode"] != null) ? this.ViewState["FormulaCode"].ToString() : "";
                if (gvFormula.SelectedRow == null)
                {
                    return;
                }
                FormulaModel formulaModel = new FormulaModel()
                {
                    GUID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "",
                };
                // The service check mwsCanBeDeleteFormula is always called first;
                // Mtd.AllowDeleteFormula is evaluated only when it returns false. If either is
                // true, the confirm dialog opens; otherwise A0025 is shown and nothing is deleted.
                if (true == this.webManageService.mwsCanBeDeleteFormula(JsonConvert.SerializeObject(formulaModel))||Mtd.AllowDeleteFormula)
                {
                    string delConfirmMsg = SysMsg.A0008;
                    ucDeleteConfirm.lblDelConfirmMsgText = string.Format(delConfirmMsg, formulaCode);
                    // Tags the dialog with "FormulaDel" so that ucDeleteConfirm_OKCompleted routes
                    // the confirmation to btnDelete.
                    ucDeleteConfirm.lblFrmNameText = "FormulaDel";
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowFormulaDele();", true);
                }
                else
                {
                    string msg = SysMsg.A0025;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                }
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 确认删除子配方
        /// </summary>
        protected void btnDelete()
        {
            try
            {
                // Runs only after confirmation. Corp, MachineID, GUID and code of the current
                // selection go to mwsDeleteFormula.
                FormulaModel formulaModel = new FormulaModel();
                formulaModel.Corp = AutoScaleWeb.Common.Mtd.BU_Code;
                formulaModel.MachineID =Convert.ToInt32(Session["MachineID"]);
                formulaModel.GUID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "";
                formulaModel.FormulaCode = (this.ViewState["FormulaCode"] != null) ? this.ViewState["FormulaCode"].ToString() : "";
                this.webManageService.mwsDeleteFormula(JsonConvert.SerializeObject(formulaModel));
                // Selecting index 0 before rebinding and replaying the selection handler moves the
                // detail grids and dialogs to the first row of the current page, since the deleted
                // formula no longer exists.
                gvFormula.SelectedIndex = 0;
                this.BindFormula();
                gvFormula_SelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 校验事件
        /// </summary>
        protected void btnVerify_Click(object sender, EventArgs e)
        {
            try
            {
                string formulaCode = (this.ViewState["FormulaCode"] != null) ? this.ViewState["FormulaCode"].ToString() : "";
                if (gvFormula.SelectedRow == null)
                {
                    return;
                }
                FormulaModel formulaModel = new FormulaModel();
                formulaModel.GUID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "";
                // mwsCheckFormulaProcess returns a status code. 1 and 2 each show their own
                // message and stop; any other value lets verification go ahead.
                int result = this.webManageService.mwsCheckFormulaProcess(JsonConvert.SerializeObject(formulaModel));
                switch (result)
                {
                    case 1:
                        string message = SysMsg.A0070;
                        ucMessageInfo.lblMessageInfo = message;
                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                        return;
                    case 2:
                        string message2 = SysMsg.A0071;
                        ucMessageInfo.lblMessageInfo = message2;
                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                        return;
                    default:
                        // After mwsVerifyFormula, the grid is rebound and the selection replayed
                        // so that the row's review check box and the detail grids show the new
                        // state.
                        this.webManageService.mwsVerifyFormula(JsonConvert.SerializeObject(formulaModel));
                        this.BindFormula();
                        gvFormula_SelectedIndexChanged(null, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
           
        }
        /// <summary>
        /// 尾行添加
        /// </summary>
        protected void gvFormulaEntry_PreRender(object sender, EventArgs e)
        {
            try
            {
                this.CreateHeaderRow(gvFormulaEntry);
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 多语言处理行数据
        /// </summary>
        protected void gvFormulaEntry_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    PostBackOptions pbo = new PostBackOptions(this);
                    pbo.AutoPostBack = false;
                    pbo.PerformValidation = false;
                    pbo.RequiresJavaScriptProtocol = true;
                    string jsClick = this.Page.ClientScript.GetPostBackClientHyperlink((sender as GridView), "Select$" + e.Row.RowIndex);
                    if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate ||
                        e.Row.RowState == DataControlRowState.Selected || e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("onclick", jsClick);
                        e.Row.Attributes.Add("onmousedown", "rowMouseDown(event,this);" + jsClick);
                    }
                }
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 配方材料删除
        /// </summary>
        protected void btnDeleteEntry_Click(object sender, EventArgs e)
        {
            try
            {
                string materialNo = (this.ViewState["MaterialNo"] != null) ? this.ViewState["MaterialNo"].ToString() : "";
                // MaterialNo comes from gvFormulaEntry_SelectedIndexChanged. The dialog is tagged
                // "FormulaEntryDel", so OK routes to btnDeleteEntry.
                if (gvFormulaEntry.SelectedRow != null)
                {
                    string delConfirmMsg = SysMsg.A0008;
                    ucDeleteConfirm.lblDelConfirmMsgText = string.Format(delConfirmMsg, materialNo);
                    ucDeleteConfirm.lblFrmNameText = "FormulaEntryDel";
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowFormulaDele();", true);
                }
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 确认删除材料
        /// </summary>
        protected void btnDeleteEntry()
        {
            try
            {
                string formulaID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "";
                // EntryID and Weight must have been stored by an entry selection. If either is
                // missing or Weight is not a number, the parse throws and the catch shows the
                // error.
                int id = int.Parse(ViewState["EntryID"].ToString());
                FormulaEntryModel formulaEntryModel = new FormulaEntryModel()
                {
                    id = id,
                    MFormulaGUID = formulaID,
                    MaterialWeight = decimal.Parse(ViewState["Weight"].ToString())
                };
                // The entry's weight is sent along with its id and formula GUID, so the service
                // receives the amount being removed.
                this.webManageService.mwsDelFormulaEntry(JsonConvert.SerializeObject(formulaEntryModel));
                // BindFormula clears both detail grids, so after a delete the entry grid stays
                // empty until a formula row is selected again.
                this.BindFormula();
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 配方选中事件
        /// </summary>
        protected void gvFormulaEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Reading by cell index ties this method to the column order: 0 material number, 2
                // scale, 3 weight, 4 step, 5 speed, 6 drop difference, 7 tolerance, 8 inch, 9
                // weighing sequence.
                if (gvFormulaEntry.SelectedRow == null) { return; }
                GridViewRow gvr = gvFormulaEntry.SelectedRow;
                int selectedIndex = gvFormulaEntry.SelectedIndex;
                string materialNo = gvFormulaEntry.Rows[selectedIndex].Cells[0].Text;
                ViewState["MaterialNo"] = materialNo;
                // DataKeys Values[0] is EntryID, the only key name set in BindFormulaEntry. It is
                // what btnDeleteEntry and the entry edit save send as id.
                string EntryID = gvFormulaEntry.DataKeys[selectedIndex].Values[0].ToString();
                ViewState["EntryID"] = EntryID;
                ucMwsFormulaEntryEdit.ScaleNo = gvFormulaEntry.Rows[selectedIndex].Cells[2].Text;
                ucMwsFormulaEntryEdit.StepNo = gvFormulaEntry.Rows[selectedIndex].Cells[4].Text;
                // The weight goes only to ViewState, not into the edit dialog. EmptyBtn_Click with
                // "tsmiEditEntry" copies it into the dialog, and btnDeleteEntry sends it with the
                // delete.
                ViewState["Weight"] = gvFormulaEntry.Rows[selectedIndex].Cells[3].Text;
                ucMwsFormulaEntryEdit.Speed1 = gvFormulaEntry.Rows[selectedIndex].Cells[5].Text;
                ucMwsFormulaEntryEdit.DropDiff = gvFormulaEntry.Rows[selectedIndex].Cells[6].Text;
                ucMwsFormulaEntryEdit.Tolerance = gvFormulaEntry.Rows[selectedIndex].Cells[7].Text;
                ucMwsFormulaEntryEdit.Inch = gvFormulaEntry.Rows[selectedIndex].Cells[8].Text;
                ucMwsFormulaEntryEdit.WeighingSequenceNo = gvFormulaEntry.Rows[selectedIndex].Cells[9].Text;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormulaEntry');", true);
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 点击查询按钮
        /// </summary>
        protected void gvFormulaEntry_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                // Commands raised by the grid's own Select$ postback links carry the grid itself
                // as CommandSource. They are skipped, so the cast below only meets LinkButton
                // commands.
                if (e.CommandSource.GetType().Name == "GridView")
                {
                    return;
                }
                // The LinkButton is expected two levels below the row (button, cell, row). A
                // different nesting would make this cast throw.
                LinkButton lbtn = (LinkButton)e.CommandSource;
                GridViewRow gvr = (GridViewRow)lbtn.Parent.Parent;
                int rowIndex = gvr.RowIndex;
                string userID = gvFormulaEntry.DataKeys[rowIndex].Value.ToString();
            }
            catch (Exception ex)
            {

                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 选择材料
        /// </summary>
        protected void ucMwsFormulaEntryAdd_MaterialSelect()
        {
            try
            {
                // Loads the materials for this corp, machine and the entry dialog's partclass.
                DataTable dtMaterial = JsonConvert.DeserializeObject<DataTable>(this.webManageService.mwsGetMaterials(AutoScaleWeb.Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), ucMwsFormulaEntryAdd.partclass));
                DataTable dtNewMaterial = dtMaterial;
                // listchanneltype is a JSON array of strings. When it is given and not empty, only
                // materials with a matching ChannelType are kept.
                if (!string.IsNullOrWhiteSpace(ucMwsFormulaEntryAdd.listchanneltype))
                {
                    List<string> channeltypes = JsonConvert.DeserializeObject<List<string>>(ucMwsFormulaEntryAdd.listchanneltype);
                    if (channeltypes != null && channeltypes.Count > 0)
                    {
                        // Joins the types into an IN list; ["A","B"] becomes "ChannelType in
                        // ('A','B')" once wrapped in the outer quotes below.
                        string strType = string.Join("','", channeltypes);
                        DataView dvMaterial= dtMaterial.AsDataView();
                        dvMaterial.RowFilter = "ChannelType in ('" + strType + "')";
                        dtNewMaterial = dvMaterial.ToTable();
                    }
                }
                // The filtered table is kept in ViewState so that ucMwsPartsSearch_SelectParts can
                // filter it again on later postbacks without another service call.
                ViewState["Materials"] = dtNewMaterial;
                ucMwsPartsSearch.dtMaterial = dtNewMaterial;  
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 选择材料号
        /// </summary>
        protected void ucMwsPartsSearch_SelectParts()
        {
            try
            {
                // The chosen material number is copied first, because
                // ucMwsFormulaEntryAdd_SelectScaleNo, called at the end, reads it to load the
                // allowed scales.
                ucMwsFormulaEntryAdd.MaterialNo = ucMwsPartsSearch.MaterialNo;
                DataTable dtMaterial =new DataTable();
                //部件名称过滤
                if ((ViewState["Materials"]) != null)
                {
                    dtMaterial = (DataTable)ViewState["Materials"];
                    string sPart = ucMwsPartsSearch.Material;
                    if (!string.IsNullOrEmpty(sPart))
                    {
                        // Single quotes are doubled for the DataView filter syntax, so "O'Ring"
                        // becomes "O''Ring" inside the like pattern.
                        string sPartFilter = sPart.Replace("'", "''");
                        DataView dvMaterial = new DataView(dtMaterial);
                        // Matches the search text anywhere in PartNo or PartName; "12" keeps
                        // "A120" and a name "Part 12".
                        dvMaterial.RowFilter = "PartNo like '%" + sPartFilter + "%' or PartName like '%" + sPartFilter + "%'";
                        ucMwsPartsSearch.dvMaterial = dvMaterial;
                    }
                    else
                    {

                        // With no search text, the whole cached material list is given back to the
                        // search control.
                        ucMwsPartsSearch.dtMaterial = dtMaterial;
                    }
                }
                ucMwsFormulaEntryAdd_SelectScaleNo();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 绑定密炼步骤
        /// </summary>
        public void BindStepNo()
        {
            try
            {
                // Loads the step choices for the entry add dialog from mwsGetWords with the key
                // "BlowdownStep".
                DataTable dtStepNo = JsonConvert.DeserializeObject<DataTable>(this.webManageService.mwsGetWords("BlowdownStep", 1));
                ucMwsFormulaEntryAdd.dtStepNo = dtStepNo;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取配方材料许可称量桶类型
        /// </summary>
        protected void ucMwsFormulaEntryAdd_SelectScaleNo()
        {
            try
            {
                // Asks the service which scale types the selected material may use and gives that
                // table to the entry add dialog.
                DataTable dtScaleNo = JsonConvert.DeserializeObject<DataTable>(this.webManageService.mwsGetScaleType(AutoScaleWeb.Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), ucMwsFormulaEntryAdd.MaterialNo));
                ucMwsFormulaEntryAdd.dtScaleNo = dtScaleNo;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 添加材料保存
        /// </summary>
        public void ucMwsFormulaEntryAdd_FoAddSave()
        {
            try
            {
                // Checks run in order: material chosen (A0006), weight present and isFloat
                // (A0012), and weight above zero (A0031). A weight of "0" passes isFloat but stops
                // at A0031.
                if (string.IsNullOrWhiteSpace(ucMwsFormulaEntryAdd.MaterialNo))
                {
                    string message = string.Format(SysMsg.A0006, ucMwsFormulaEntryAdd.lblMaterialNo1);
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                string weight = ucMwsFormulaEntryAdd.Weight.Trim();
                if (string.IsNullOrEmpty(weight) || !new Mtd().isFloat(weight))
                {
                    string message = SysMsg.A0012;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if(Convert.ToDecimal(weight)<=0)
                {
                    string message = SysMsg.A0031;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                FormulaEntryModel formulaEntryModel = new FormulaEntryModel();
                formulaEntryModel.MFormulaGUID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "";
                formulaEntryModel.MaterialNo = ucMwsFormulaEntryAdd.MaterialNo;
                // ScaleNo and StepNo are parsed with int.Parse. Non-numeric dialog values throw,
                // and the catch rethrows them.
                formulaEntryModel.ScaleNo = int.Parse(ucMwsFormulaEntryAdd.ScaleNo);
                formulaEntryModel.MaterialWeight = Convert.ToDecimal(ucMwsFormulaEntryAdd.Weight);
                formulaEntryModel.StepNo = int.Parse(ucMwsFormulaEntryAdd.StepNo);
                // When Mtd.RubberScaleExist is false, scale number 0 is not accepted and A0032 is
                // shown.
                if (!Mtd.RubberScaleExist)
                {
                    if (formulaEntryModel.ScaleNo == 0)
                    {
                        string message = SysMsg.A0032;
                        ucMessageInfo.lblMessageInfo = message;
                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                        return;
                    }
                }
                // The service rejects an entry that already exists for this formula with A0033
                // before any step check.
                if (this.webManageService.mwsIsExistFormulaEntry(JsonConvert.SerializeObject(formulaEntryModel)))
                {
                    string messeage = SysMsg.A0033;
                    ucMessageInfo.lblMessageInfo = messeage;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // Step 1 is always accepted. For a higher step, mwsIsSerialStepNo must confirm it,
                // otherwise A0034 is shown.
                if (formulaEntryModel.StepNo > 1 && !this.webManageService.mwsIsSerialStepNo(JsonConvert.SerializeObject(formulaEntryModel)))
                {
                    string message = SysMsg.A0034;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The add call takes corp and machine separately from the serialized entry, unlike
                // the other entry calls here.
                this.webManageService.mwsAddFormulaEntry(AutoScaleWeb.Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), JsonConvert.SerializeObject(formulaEntryModel));
                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                this.BindFormula();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 配方材料编辑
        /// </summary>
        protected void btnEntryEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // The edit dialog opens only when an entry row is selected, because its fields
                // were filled by gvFormulaEntry_SelectedIndexChanged.
                if (gvFormulaEntry.SelectedRow!=null)
                {
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowEntryEdit();", true);
                }
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 保存材料编辑
        /// </summary>
        protected void ucMwsFormulaEntryEdit_FoEditSave()
        {
            try
            {
                // Weight, Speed1, DropDiff, Tolerance and Inch must each be non-blank and pass
                // isFloat. Each has its own message, and the first failure stops the save.
                Mtd mtd = new Mtd();
                if (string.IsNullOrWhiteSpace(ucMwsFormulaEntryEdit.Weight.Trim()) || !mtd.isFloat(ucMwsFormulaEntryEdit.Weight.Trim()))
                {
                    string message = SysMsg.A0012;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (string.IsNullOrWhiteSpace(ucMwsFormulaEntryEdit.Speed1.Trim()) || !mtd.isFloat(ucMwsFormulaEntryEdit.Speed1.Trim()))
                {
                    string message = SysMsg.A0043;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (string.IsNullOrWhiteSpace(ucMwsFormulaEntryEdit.DropDiff.Trim()) || !mtd.isFloat(ucMwsFormulaEntryEdit.DropDiff.Trim()))
                {
                    string message = SysMsg.A0016;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (string.IsNullOrWhiteSpace(ucMwsFormulaEntryEdit.Tolerance.Trim()) || !mtd.isFloat(ucMwsFormulaEntryEdit.Tolerance.Trim()))
                {
                    string message = SysMsg.A0015;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (string.IsNullOrWhiteSpace(ucMwsFormulaEntryEdit.Inch.Trim()) || !mtd.isFloat(ucMwsFormulaEntryEdit.Inch.Trim()))
                {
                    string message = SysMsg.A0017;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The weighing sequence is free text, so it is checked with isSafeSqlStr instead
                // of a number test.
                if (!new Mtd().isSafeSqlStr(ucMwsFormulaEntryEdit.WeighingSequenceNo))
                {
                    string message = string.Format(SysMsg.A0028, ucMwsFormulaEntryEdit._lblWeighingSequenceNo, AutoScaleWeb.Common.Mtd.UnSafeStr);
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // A missing EntryID becomes "" and int.Parse throws, which the catch reports. An
                // entry row must have been selected first.
                int id = int.Parse((this.ViewState["EntryID"] != null) ? this.ViewState["EntryID"].ToString() : "");
                string formulaID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "";
                List<FormulaEntryModel> lstModel = new List<FormulaEntryModel>();
                FormulaEntryModel formulaEntryModel = new FormulaEntryModel()
                {
                    id = id,
                    MaterialNo = (this.ViewState["MaterialNo"] != null) ? this.ViewState["MaterialNo"].ToString() : "",
                    MaterialWeight = Convert.ToDecimal(ucMwsFormulaEntryEdit.Weight),//称量
                    Speed1 = Convert.ToDecimal(ucMwsFormulaEntryEdit.Speed1),
                    DropDiff = Convert.ToDecimal(ucMwsFormulaEntryEdit.DropDiff),
                    Tolerance = Convert.ToDecimal(ucMwsFormulaEntryEdit.Tolerance),
                    Inch = Convert.ToDecimal(ucMwsFormulaEntryEdit.Inch),
                    WeighingSequenceNo = ucMwsFormulaEntryEdit.WeighingSequenceNo,

                };
                lstModel.Add(formulaEntryModel);
                FormulaModel formulaModel = new FormulaModel();
                formulaModel.GUID = formulaID;
                // The formula's new total weight is summed over the rows now in the entry grid,
                // using the new weight for rows whose material number matches the edited one. With
                // rows A 10 and B 5, editing B to 7 gives 17.
                decimal MaterialTotalWeight = 0;
                foreach (GridViewRow gvr in gvFormulaEntry.Rows)
                {
                    if (gvr.Cells[0].Text != formulaEntryModel .MaterialNo)
                    {
                        MaterialTotalWeight += Convert.ToDecimal(gvr.Cells[3].Text);
                    }
                    else
                    {
                        MaterialTotalWeight +=  formulaEntryModel.MaterialWeight ;
                    }
                }
                formulaModel .MaterialTotalWeight = MaterialTotalWeight;
                // Sends a one-item entry list together with a formula model that carries only the
                // GUID and the new total.
                this.webManageService.mwsSaveFormulaEntry(JsonConvert.SerializeObject(lstModel), JsonConvert.SerializeObject(formulaModel));
                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                // BindFormula then clears both detail grids, so the edited entry is not shown
                // again until a formula is selected.
                gvFormulaEntry.EditIndex = -1;
                this.BindFormula();
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 尾行添加
        /// </summary>
        protected void gvProcessEntry_PreRender(object sender, EventArgs e)
        {
            try
            {
                this.CreateHeaderRow(gvProcessEntry);
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 绑定密炼工艺操作
        /// </summary>
        public void BindProcessAction()
        {
            try
            {
                // The action list for the process add dialog is taken from the process
                // configuration rows of group A. The IN1, IN0, IN2 and "-" codes are removed
                // because those rows are not offered as actions.
                DataView dvAction = new DataView(JsonConvert.DeserializeObject<DataTable>(this.webManageService.mwsGetProcessConfig()));
                // With Mtd.UseConstantTempMixing, ConfigSN 12 and 13 stay in the list; without it,
                // the else branch filters them out.
                if (AutoScaleWeb.Common.Mtd.UseConstantTempMixing)
                {
                    dvAction.RowFilter = "ConfigGroup='A' and ConfigCode not in ('IN1','IN0','IN2','-')";
                }
                else
                {
                    dvAction.RowFilter = "ConfigGroup='A' and ConfigCode not in ('IN1','IN0','IN2','-') and ConfigSN<>'12' and ConfigSN<>'13'";
                }
                // This clause is appended to a filter that is never empty at this point, so the
                // leading " and " always yields a valid expression.
                if (AutoScaleWeb.Common.Mtd.RubberScaleExist)
                {
                    dvAction.RowFilter += " and ConfigSN<>'11'";
                }
                ucMwsFormulaProcessAdd.dtAction = dvAction;
            }
            catch (Exception ex)
            {
                // Errors here go through ShowPOPMsg instead of ShowSysMsg.
                this.ShowPOPMsg(ex.Message);
            }
        }
        protected void gvProcessEntry_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    // Rows get the same click-to-select postback as the formula grid, which raises
                    // gvProcessEntry_SelectedIndexChanged.
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    PostBackOptions pbo = new PostBackOptions(this);
                    pbo.AutoPostBack = false;
                    pbo.PerformValidation = false;
                    pbo.RequiresJavaScriptProtocol = true;
                    string jsClick = this.Page.ClientScript.GetPostBackClientHyperlink((sender as GridView), "Select$" + e.Row.RowIndex);
                    if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate ||
                        e.Row.RowState == DataControlRowState.Selected || e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("onclick", jsClick);
                        e.Row.Attributes.Add("onmousedown", "rowMouseDown(event,this);" + jsClick);
                    }
                    // The action, platform and closing condition arrive as config ids in hidden
                    // fields. GetProcessConfigName turns each into its ConfigName for the matching
                    // label, or "" when the id is not in the cached table.
                    HiddenField hidActionID = (HiddenField)e.Row.FindControl("hidActionID");
                    if (hidActionID != null)
                    {
                        ((Label)e.Row.FindControl("lblActionID")).Text = GetProcessConfigName(hidActionID.Value);
                    }
                    HiddenField hidPlatformID = (HiddenField)e.Row.FindControl("hidPlatformID");
                    if (hidPlatformID != null)
                    {
                        ((Label)e.Row.FindControl("lblPlatform")).Text = GetProcessConfigName(hidPlatformID.Value);
                    }
                    HiddenField hidClosingConditionID = (HiddenField)e.Row.FindControl("hidClosingConditionID");
                    if (hidClosingConditionID != null)
                    {
                        ((Label)e.Row.FindControl("lblClosingCondition")).Text = GetProcessConfigName(hidClosingConditionID.Value);
                        // Written for every bound row, so after DataBind this key holds the
                        // closing condition id of the last data row bound.
                        ViewState["hidClosingConditionID"] = hidClosingConditionID.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 工艺配方选中
        /// </summary>
        protected void gvProcessEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                if (gvProcessEntry.SelectedRow == null)
                {
                    return;
                }
                Mtd mtd = new Mtd();

                // The selected index is stored so that btnUp_Click, btnDown_Click and
                // btnSwitchFeedType_Click can find the row after later postbacks.
                int selectedIndex = gvProcessEntry.SelectedIndex;
                ViewState["ProcessSelectedIndex"] = selectedIndex;
  
                // DataKeys values follow the DataKeyNames order set in BindProcessEntry: 0 id, 1
                // SN, 2 StepNo, 3 ConfigCode, 4 PlatformID, 5 ActionID. Changing that array shifts
                // every index used here and in the move and switch handlers.
                string id = gvProcessEntry.DataKeys[selectedIndex].Values[0].ToString();
                ViewState["id"] = id;
                string SN = gvProcessEntry.DataKeys[selectedIndex].Values[1].ToString();
                ViewState["SN"] = SN;
                string StepNo = gvProcessEntry.DataKeys[selectedIndex].Values[2].ToString();
                ViewState["StepNo"] = StepNo;
                string configCode = gvProcessEntry.DataKeys[selectedIndex].Values[3].ToString();
                ViewState["ConfigCode"] = configCode;
                string ActionID = gvProcessEntry.DataKeys[selectedIndex].Values[5].ToString();
                ViewState["ActionID"] = ActionID;

                // GridView renders empty cells as "&nbsp;", which is stripped so that blank values
                // reach the dialog as "". Mixing time goes only to ViewState and is put into the
                // dialog by EmptyBtn_Click with "tsmiEditProcess".
                ViewState["MixingTime"] = gvProcessEntry.Rows[selectedIndex].Cells[2].Text.Replace("&nbsp;", "");
                ucMwsFormulaProcessEdit.MixingTemp = gvProcessEntry.Rows[selectedIndex].Cells[3].Text.Replace("&nbsp;", "");
                ucMwsFormulaProcessEdit.RotateSpeed = gvProcessEntry.Rows[selectedIndex].Cells[4].Text.Replace("&nbsp;", "");
                ucMwsFormulaProcessEdit.Pressure = gvProcessEntry.Rows[selectedIndex].Cells[5].Text.Replace("&nbsp;", "");
                ucMwsFormulaProcessEdit.TurningTimes = gvProcessEntry.Rows[selectedIndex].Cells[8].Text.Replace("&nbsp;", "");
                ucMwsFormulaProcessEdit.RisingTime = gvProcessEntry.Rows[selectedIndex].Cells[9].Text.Replace("&nbsp;", "");
                ucMwsFormulaProcessEdit.FallingTime = gvProcessEntry.Rows[selectedIndex].Cells[10].Text.Replace("&nbsp;", "");
                if (gvProcessEntry.Rows[selectedIndex].Cells[7].Text != null)
                {
                    // The closing condition choices are the cached config rows in groups B or R.
                    DataView dvClosingCondition = new DataView((DataTable)ViewState["ProcessConfig"]);
                    dvClosingCondition.RowFilter = "ConfigGroup in ('B','R')";
                    DataTable dtCC = dvClosingCondition.ToTable();
                    ucMwsFormulaProcessEdit.dtClosingCondition = dtCC;
                    // The hidden closing condition id is parsed with int.Parse. An empty value, or
                    // an id with no matching row (an empty Select result), throws and is reported
                    // by the catch.
                    HiddenField hidCCID = (HiddenField)gvProcessEntry.Rows[selectedIndex].FindControl("hidClosingConditionID");
                    string filter = string.Format("id ='{0}'", int.Parse(hidCCID.Value));
                    // The selected closing condition is given to the dialog as the matching row's
                    // ConfigSN, not its id. For a hidden id 15, the filter is "id ='15'" and the
                    // first match's ConfigSN is used.
                    int closingConditions = int.Parse(dtCC.Select(filter)[0]["ConfigSN"].ToString());
                    ucMwsFormulaProcessEdit.ClosingConditions = closingConditions;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollbacks('divProcessEntry');", true);
                }
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message,this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 工艺添加
        /// </summary>
        public void ucMwsFormulaProcessAdd_FoAddSave()
        {
            try
            {
                // The new step is added next to the last selected process row by passing its SN;
                // when no row was ever selected, "" is sent. FGUID must be set, otherwise ToString
                // on null throws and is rethrown.
                webManageService.mwsAddFormulaProcess(ViewState["FGUID"].ToString(), ucMwsFormulaProcessAdd.Action, (ViewState["SN"] != null) ? ViewState["SN"].ToString() : "");
                string message = SysMsg.A0054;
                ucMessageInfo.lblMessageInfo = message;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                this.BindFormula();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 配方工艺操作编辑
        /// </summary>
        protected void btnEditProcess_Click(object sender, EventArgs e)
        {
            try
            {
                // The process edit dialog opens only for a selected row, since its fields were
                // filled at selection time.
                if (gvProcessEntry.SelectedRow!=null)
                {
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowEditProcess();", true);
                }
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 保存工艺编辑
        /// </summary>
        protected void ucMwsFormulaProcessEdit_FoEditSave()
        {
            try
            {
                Mtd mtd = new Mtd();
                if (string.IsNullOrWhiteSpace(ucMwsFormulaProcessEdit.MixingTime) && !mtd.isFloat(ucMwsFormulaProcessEdit.MixingTime))
                {
                    string message = SysMsg.A0018;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (string.IsNullOrEmpty(ucMwsFormulaProcessEdit.MixingTemp) && !mtd.isFloat(ucMwsFormulaProcessEdit.MixingTemp))
                {
                    string message = SysMsg.A0019;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (string.IsNullOrWhiteSpace(ucMwsFormulaProcessEdit.RotateSpeed) && !mtd.isFloat(ucMwsFormulaProcessEdit.RotateSpeed))
                {
                    string message = SysMsg.A0020;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (string.IsNullOrWhiteSpace(ucMwsFormulaProcessEdit.TurningTimes) && !mtd.isPosNum(ucMwsFormulaProcessEdit.TurningTimes))
                {
                    string message = SysMsg.A0022;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (string.IsNullOrWhiteSpace(ucMwsFormulaProcessEdit.RisingTime) && !mtd.isFloat(ucMwsFormulaProcessEdit.RisingTime))
                {
                    string message = SysMsg.A0023;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (string.IsNullOrWhiteSpace(ucMwsFormulaProcessEdit.FallingTime) && !mtd.isFloat(ucMwsFormulaProcessEdit.FallingTime))
                {
                    string message = SysMsg.A0024;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (string.IsNullOrWhiteSpace(ucMwsFormulaProcessEdit.Pressure) && !mtd.isFloat(ucMwsFormulaProcessEdit.Pressure))
                {
                    string message = SysMsg.A0021;
                    ucMessageInfo.lblMessageInfo = message;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                string configCode = string.Empty;
                string configID = string.Empty;
                string closingConditionID = string.Empty;
                string sn = string.Empty;
                string mixingTime = string.Empty;
                string mixingTemp = string.Empty;
                string rotateSpeed = string.Empty;
                string pressure = string.Empty;
                string turningTimes = string.Empty;
                string risingTime = string.Empty;
                string fallingTime = string.Empty;
                // ConfigCode, ActionID and SN come from the last process row selection. If none
                // was made, ToString on null throws and the catch reports it.
                configCode = this.ViewState["ConfigCode"].ToString();
                configID = this.ViewState["ActionID"].ToString();
                closingConditionID = ucMwsFormulaProcessEdit.ClosingCondition;
                sn = this.ViewState["SN"].ToString();
                mixingTime = ucMwsFormulaProcessEdit.MixingTime;
                mixingTemp = ucMwsFormulaProcessEdit.MixingTemp;
                rotateSpeed = ucMwsFormulaProcessEdit.RotateSpeed;
                pressure = ucMwsFormulaProcessEdit.Pressure;
                turningTimes = ucMwsFormulaProcessEdit.TurningTimes;
                risingTime = ucMwsFormulaProcessEdit.RisingTime;
                fallingTime = ucMwsFormulaProcessEdit.FallingTime;
                int stepNo = 0;
                int processConfigSn = 0;
                bool isCheckLink = false;
                string stepNoFaildMsg = string.Empty;
                // The link checks below apply only to rows whose ConfigCode is empty; feed rows
                // with a code skip straight to saving.
                if (string.IsNullOrEmpty(configCode))
                {
                    // A closing condition of "0" is rejected at once with this row's SN. stepNo
                    // and processConfigSn then stay 0, so neither the switch nor the step checks
                    // match.
                    if (closingConditionID == "0")
                    {
                        isCheckLink = true;
                        stepNoFaildMsg = this.ViewState["SN"].ToString();
                    }
                    else
                    {
                        // Both the action and the closing condition are turned into their ConfigSN
                        // numbers by the service. The action's number is what the checks below
                        // call stepNo.
                        stepNo = this.webManageService.mwsGetProcessConfigSnByID(configID);
                        processConfigSn = this.webManageService.mwsGetProcessConfigSnByID(closingConditionID);
                    }
                    // The closing condition's ConfigSN sets which values must be greater than
                    // zero: 1 needs mixing time, 2 needs mixing temperature, 3 needs at least one
                    // of them, and 4 needs both.
                    switch (processConfigSn)
                    {
                        case 1:
                            if (!mtd.isFloatGreaterThanZero(mixingTime))
                            {
                                isCheckLink = true;
                                stepNoFaildMsg = sn;
                            }
                            break;
                        case 2:
                            if (!mtd.isFloatGreaterThanZero(mixingTemp))
                            {
                                isCheckLink = true;
                                stepNoFaildMsg = sn;
                            }
                            break;
                        case 3:
                            // Case 3 flags only when both values fail. For example, time "30" with
                            // temperature "" passes.
                            if (!mtd.isFloatGreaterThanZero(mixingTime) && !mtd.isFloatGreaterThanZero(mixingTemp))
                            {
                                isCheckLink = true;
                                stepNoFaildMsg = sn;
                            }
                            break;
                        // Case 4 flags if either value fails. For example, time "30" with
                        // temperature "" is rejected.
                        case 4:
                            if (!mtd.isFloatGreaterThanZero(mixingTime) || !mtd.isFloatGreaterThanZero(mixingTemp))
                            {
                                isCheckLink = true;
                                stepNoFaildMsg = sn;
                            }
                            break;
                    }
                    // For an action with ConfigSN 6, rising and falling time must be greater than
                    // zero and turning times must pass isPosNum.
                    if (stepNo == 6)
                    {
                        if (!mtd.isFloatGreaterThanZero(risingTime) || !mtd.isFloatGreaterThanZero(fallingTime) || !mtd.isPosNum(turningTimes))
                        {
                            isCheckLink = true;
                            stepNoFaildMsg = sn;
                        }

                    }
                    // For actions with ConfigSN 7 to 10, the closing condition must be 1 or 4.
                    // Action 8 with closing condition 2 is flagged.
                    if (stepNo > 6 && stepNo <= 10 && processConfigSn != 1 && processConfigSn != 4)
                    {
                        isCheckLink = true;
                        stepNoFaildMsg = sn;
                    }
                }
                // Any failed check shows A0042 filled with the SN of the offending row and stops
                // before anything is saved.
                if (isCheckLink)
                {
                    string message = SysMsg.A0042;
                    ucMessageInfo.lblMessageInfo = string.Format(message, stepNoFaildMsg);
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                string formulaID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "";
                FormulaProcessModel formulaProcessModel = new FormulaProcessModel();
                formulaProcessModel.ID = int.Parse(ViewState["id"].ToString());
                formulaProcessModel.MFormulaGUID = formulaID;
                formulaProcessModel.SN = Convert.ToInt32(sn);
                // Optional fields are set only when non-blank, so blank inputs leave the model's
                // defaults. A non-blank value that does not parse throws and is reported by the
                // catch.
                if (!string.IsNullOrWhiteSpace(mixingTime))
                {
                    formulaProcessModel.MixingTime = Convert.ToDecimal(mixingTime);
                }
                if (!string.IsNullOrWhiteSpace(mixingTemp))
                {
                    formulaProcessModel.MixingTemp = Convert.ToDecimal(mixingTemp);
                }
                if (!string.IsNullOrWhiteSpace(rotateSpeed))
                {
                    formulaProcessModel.RotateSpeed = Convert.ToDecimal(rotateSpeed);
                }
                if (!string.IsNullOrWhiteSpace(pressure))
                {
                    formulaProcessModel.Pressure = Convert.ToDecimal(pressure);
                }
                if (!string.IsNullOrWhiteSpace(closingConditionID))
                {
                    formulaProcessModel.ClosingConditionID = Convert.ToInt32(closingConditionID);
                }
                if (!string.IsNullOrWhiteSpace(turningTimes))
                {
                    formulaProcessModel.TurningTimes = Convert.ToInt32(turningTimes);
                }
                if (!string.IsNullOrWhiteSpace(risingTime))
                {
                    formulaProcessModel.RisingTime = Convert.ToDecimal(risingTime);
                }
                if (!string.IsNullOrWhiteSpace(fallingTime))
                {
                    formulaProcessModel.FallingTime = Convert.ToDecimal(fallingTime);
                }
                // Only the process grid is rebound after saving, so the formula selection and the
                // entry grid stay as they are.
                this.webManageService.mwsSaveFormulaProcess(JsonConvert.SerializeObject(formulaProcessModel));
                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                gvProcessEntry.EditIndex = -1;
                this.BindProcessEntry();
            }
            catch(Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 配方工艺删除
        /// </summary>
        protected void btnDeleteProcess_Click(object sender, EventArgs e)
        {
            try
            {
                if (gvProcessEntry.SelectedRow == null)
                {
                    return;
                }
                string configCode = this.ViewState["ConfigCode"].ToString();
                // Feed rows with codes IN1, IN0 or IN2 cannot be deleted; A0041 is shown instead
                // of the confirm dialog.
                if (configCode == "IN1" || configCode == "IN0" || configCode == "IN2")
                {
                    string messgaee = SysMsg.A0041;
                    ucMessageInfo.lblMessageInfo = messgaee;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The confirm text names the translated action label that RowDataBound wrote,
                // rather than the raw id.
                string ActionID = ((Label)gvProcessEntry.SelectedRow.FindControl("lblActionID")).Text;
                string delConfirmMsg = SysMsg.A0008;
                ucDeleteConfirm.lblDelConfirmMsgText = string.Format(delConfirmMsg, ActionID);
                // "FormulaProcessDel" routes the confirmation to btnDeleteProcess.
                ucDeleteConfirm.lblFrmNameText = "FormulaProcessDel";
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowFormulaDele();", true);
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 确认删除工艺
        /// </summary>
        protected void btnDeleteProcess()
        {
            try
            {
                string configCode = this.ViewState["ConfigCode"].ToString();
                string id = this.ViewState["id"].ToString();
                string formulaID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "";
                string sn = this.ViewState["SN"].ToString();
                // id, SN and FGUID come from ViewState written when the row was selected. After
                // the delete, only the process grid is rebound.
                this.webManageService.mwsDeleteFormulaProcess(id, sn,formulaID);
                this.BindProcessEntry();
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 工艺上移
        /// </summary>
        protected void btnUp_Click(object sender, EventArgs e)
        {
            try
            {
                if (gvProcessEntry.SelectedRow == null)
                {
                    return;
                }
                ViewState["OperateFlag"] = "fpUp";
              
                int selectedIndex = 0;
                // The row position comes from ViewState rather than SelectedIndex, because
                // BindProcessEntry resets SelectedIndex to -1 on each rebind.
                if (ViewState["ProcessSelectedIndex"] != null && (int)ViewState["ProcessSelectedIndex"] >= 0)
                {
                    selectedIndex = (int)ViewState["ProcessSelectedIndex"];
                }
                // A single-row grid, or a row already at the top, has nothing above it, so the
                // method returns without a change.
                if (gvProcessEntry.Rows.Count==1)
                {
                    selectedIndex = 0;
                }
                if (selectedIndex == 0)
                {
                    return;
                }
                // An empty PlatformID key is read as 0, and an empty ConfigCode as "".
                int currentID = int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[0].ToString());
                int currentSN = int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[1].ToString());
                int currentPlatformID = string.IsNullOrEmpty(gvProcessEntry.DataKeys[selectedIndex].Values[4].ToString()) ? 0 : int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[4].ToString());
                string currentConfigCode = string.IsNullOrEmpty(gvProcessEntry.DataKeys[selectedIndex].Values[3].ToString()) ? "" : gvProcessEntry.DataKeys[selectedIndex].Values[3].ToString();
                selectedIndex--;
                int neighborID = int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[0].ToString());
                int neighborSN = int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[1].ToString());
                int neighborPlatformID = string.IsNullOrEmpty(gvProcessEntry.DataKeys[selectedIndex].Values[4].ToString()) ? 0 : int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[4].ToString());
                string neighborConfigCode = string.IsNullOrEmpty(gvProcessEntry.DataKeys[selectedIndex].Values[3].ToString()) ? "" : gvProcessEntry.DataKeys[selectedIndex].Values[3].ToString();
                // Treats IN2 as IN1 and refuses the move when both rows share that normalized code
                // and the current row's platform id is higher. For example, an IN2 row on platform
                // 3 cannot move above an IN1 row on platform 2.
                if ((currentConfigCode == "IN2" ? "IN1" : currentConfigCode) == (neighborConfigCode == "IN2" ? "IN1" : neighborConfigCode) && currentPlatformID > neighborPlatformID)
                {
                    return;
                }
                // The service receives the ids and SNs of both rows. The stored index then moves
                // to the neighbor's position so a later move continues from there.
                webManageService.mwsSortingFormulaProcess(currentID, currentSN, neighborID, neighborSN);
                ViewState["ProcessSelectedIndex"] = selectedIndex;
                this.BindProcessEntry();
                // After the rebind clears the selection, the moved row is found again by its id
                // and selected.
                for (int i = 0; i < gvProcessEntry.Rows.Count; i++)
                {
                    if (gvProcessEntry.DataKeys[i].Values[0].ToString() == currentID.ToString())
                    {
                        gvProcessEntry.SelectedIndex = gvProcessEntry.Rows[i].RowIndex;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 工艺下移
        /// </summary>
        protected void btnDown_Click(object sender, EventArgs e)
        {
            try
            {
                if (gvProcessEntry.SelectedRow == null)
                {
                    return;
                }
                ViewState["OperateFlag"] = "fpDown";
                int selectedIndex = 0;
                if (ViewState["ProcessSelectedIndex"] != null && (int)ViewState["ProcessSelectedIndex"] >= 0)
                {
                    selectedIndex = (int)ViewState["ProcessSelectedIndex"];
                }
                // The last row cannot move down, so the method returns without a change.
                if (selectedIndex == gvProcessEntry.Rows.Count - 1)
                {
                    return;
                }
                int currentID = int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[0].ToString());
                int currentSN = int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[1].ToString());
                int currentPlatformID = string.IsNullOrEmpty(gvProcessEntry.DataKeys[selectedIndex].Values[4].ToString()) ? 0 : int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[4].ToString());
                string currentConfigCode = string.IsNullOrEmpty(gvProcessEntry.DataKeys[selectedIndex].Values[3].ToString()) ? "" : gvProcessEntry.DataKeys[selectedIndex].Values[3].ToString();
                selectedIndex++;
                int neighborID = int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[0].ToString());
                int neighborSN = int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[1].ToString());
                int neighborPlatformID = string.IsNullOrEmpty(gvProcessEntry.DataKeys[selectedIndex].Values[4].ToString()) ? 0 : int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[4].ToString());
                string neighborConfigCode = string.IsNullOrEmpty(gvProcessEntry.DataKeys[selectedIndex].Values[3].ToString()) ? "" : gvProcessEntry.DataKeys[selectedIndex].Values[3].ToString();
                // Mirrors the move-up rule: when both rows normalize to the same code, a row with
                // a lower platform id cannot pass one with a higher id. IN1 on platform 1 stays
                // above IN2 on platform 2.
                if ((currentConfigCode == "IN2" ? "IN1" : currentConfigCode) == (neighborConfigCode == "IN2" ? "IN1" : neighborConfigCode) && currentPlatformID < neighborPlatformID)
                {
                    return;
                }
                // Same swap call and reselection as btnUp_Click, with the stored index moving one
                // row down.
                webManageService.mwsSortingFormulaProcess(currentID, currentSN, neighborID, neighborSN);
                ViewState["ProcessSelectedIndex"] = selectedIndex;
                this.BindProcessEntry();
                for (int i = 0; i < gvProcessEntry.Rows.Count; i++)
                {
                    if (gvProcessEntry.DataKeys[i].Values[0].ToString() == currentID.ToString())
                    {
                        gvProcessEntry.SelectedIndex = gvProcessEntry.Rows[i].RowIndex;
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 切换进料仓
        /// </summary>
        protected void btnSwitchFeedType_Click(object sender, EventArgs e)
        {
            try
            {
                if (gvProcessEntry.SelectedRow == null)
                {
                    return;
                }
                ViewState["OperateFlag"] = "fpSwitch";
                int selectedIndex = 0;
                if (ViewState["ProcessSelectedIndex"] != null && (int)ViewState["ProcessSelectedIndex"] >= 0)
                {
                    selectedIndex = (int)ViewState["ProcessSelectedIndex"];
                }
                // The row comes from the stored index. When no index was stored, row 0 is used,
                // even though SelectedRow is non-null.
                string configCode = gvProcessEntry.DataKeys[selectedIndex].Values[3].ToString();
                // Only IN1 and IN2 rows can switch; rows with any other code return silently.
                if (configCode != "IN1" && configCode != "IN2")
                {
                    return;
                }
                string processEntryID = gvProcessEntry.DataKeys[selectedIndex].Values[0].ToString();
                // PlatformID must be numeric. An empty key throws here and the catch reports it.
                int platformID = int.Parse(gvProcessEntry.DataKeys[selectedIndex].Values[4].ToString());
                // VerifySwitchFeedType can itself switch an IN2 row to IN1 on the service when it
                // returns false. In that case A0040 is shown and the toggle below does not run.
                if (!VerifySwitchFeedType(configCode, platformID, processEntryID))
                {
                    ucMessageInfo.lblMessageInfo = SysMsg.A0040;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // Toggles IN1 to IN2 and IN2 to IN1, and sends the new code.
                configCode = configCode == "IN1" ? "IN2" : "IN1";
                this.webManageService.mwsSwitchFeedType(processEntryID, configCode);
                this.BindProcessEntry();
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 弹出窗体绑定数据
        /// </summary>
        private void BindFormulaPopInfo()
        {
            try
            {
                // Copies the selection stored in ViewState into the copy, edit and entry add
                // dialogs, using "" for keys never set.
                string formulaGUID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "";
                ucMwsFormulaCopy.FormulaCode0 = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                ucMwsFormulaCopy.FormulaName0 = (ViewState["FormulaName"] != null) ? ViewState["FormulaName"].ToString() : "";

                ucMwsFormulaEdit.FormulaCode = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                ucMwsFormulaEdit.FormulaName = (ViewState["FormulaName"] != null) ? ViewState["FormulaName"].ToString() : "";
                // Only the edit dialog gets the group; the copy dialog's group is left for the
                // user to choose.
                ucMwsFormulaEdit.FormulaGroup = (ViewState["FormulaGroup"] != null) ? ViewState["FormulaGroup"].ToString() : string.Empty;

                ucMwsFormulaEntryAdd.FormulaCode = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 绑定配方基础信息
        /// </summary>
        public void BindFormula()
        {
            try
            {
                //新增配方完成后搜索框置空
                if (this.ViewState["OperateFlag"].ToString() == "fAdd" || this.ViewState["OperateFlag"].ToString() == "fCopy")
                {
                    this.txtFormulaCodes.Text = "";
                }
               
                // Both detail grids are emptied first. They fill again only through a formula
                // selection, so every caller of BindFormula leaves them blank.
                gvFormulaEntry.DataSource = null;
                gvFormulaEntry.DataBind();
                gvProcessEntry.DataSource = null;
                gvProcessEntry.DataBind();
                // Formulas are loaded for this corp, machine and the group chosen in
                // ddlFromulaGroup.
                DataTable dtFormulaInfo = JsonConvert.DeserializeObject<DataTable>(this.webManageService.mwsGetFormula(AutoScaleWeb.Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), ddlFromulaGroup.SelectedValue.ToString()));

                // The highlighted row defaults to 0 and otherwise reuses the index stored from the
                // last selection or page change.
                int selectedIndex = 0;
                if (ViewState["FormulaSelectedIndex"] != null && (int)ViewState["FormulaSelectedIndex"] >= 0)
                {
                    selectedIndex = (int)ViewState["FormulaSelectedIndex"];
                }
               
                string txtFormualCode = this.txtFormulaCodes.Text.Trim().ToString();
                if (!string.IsNullOrEmpty(txtFormualCode))
                {
                    DataView dtFormulaCode = new DataView(dtFormulaInfo);

                    // Matches the search text anywhere in code or name, with quotes doubled for
                    // filter syntax. A single match is always highlighted at index 0.
                    dtFormulaCode.RowFilter = string.Format("FormulaCode like '%{0}%' or FormulaName like '%{0}%'", txtFormualCode.Replace("'", "''"));
                    gvFormula.DataSource = dtFormulaCode;
                    gvFormula.DataKeyNames = new string[] { "GUID" };
                    gvFormula.DataBind();
                    if (dtFormulaCode.Count == 1)
                    {
                        selectedIndex = 0;
                    }
                    // The row is highlighted on the client by gvRowSelect with the grid's client
                    // id and index. Server-side SelectedIndex is not changed here.
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), "", string.Format("gvRowSelect('{0}',{1});", gvFormula.ClientID, selectedIndex), true);
                }
                else
                {
                    // With OperateFlag "fAdd" or "fCopy", the flag is cleared and the page and row
                    // of the newest formula are computed.
                    if (this.ViewState["OperateFlag"].ToString() == "fAdd" || this.ViewState["OperateFlag"].ToString() == "fCopy")
                    {
                        this.ViewState["OperateFlag"] = "";
                        //计算添加后应该所在的页数
                        int newPageIndex = Convert.ToInt32(Math.Ceiling(((double)dtFormulaInfo.Rows.Count / (double)gvFormula.PageSize)));
                        // For 25 formulas and a page size of 10, the page index is Ceiling(2.5) =
                        // 3; the remainder 5 gives row 4. For exactly 20 formulas, the page index
                        // is 2 and the zero remainder gives row 9.
                        gvFormula.PageIndex = newPageIndex;
                        //页面上共显示的配方个数
                        int newFormualCount = dtFormulaInfo.Rows.Count % gvFormula.PageSize;
                        if (newFormualCount == 0)
                        {
                            selectedIndex = gvFormula.PageSize - 1;//在最后添加的
                        }
                        else
                        {
                            selectedIndex = newFormualCount - 1;
                        }
                    }
                    gvFormula.DataSource = dtFormulaInfo;
                    gvFormula.DataKeyNames = new string[] { "GUID" };
                    gvFormula.DataBind();
                    if (dtFormulaInfo.Rows.Count == 1)
                    {
                        selectedIndex = 0;
                    }
                    // An index past the row count is pulled back to the last row: stored index 7
                    // with 5 formulas becomes 4.
                    if (selectedIndex > 0)
                    {
                        if (selectedIndex > dtFormulaInfo.Rows.Count)
                        {
                            selectedIndex = dtFormulaInfo.Rows.Count - 1;
                        }
                    }
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), "", string.Format("gvRowSelect('{0}',{1});", gvFormula.ClientID, selectedIndex), true);
                }
                this.gv = gvFormula;
                // Hooks gvPageControlLang to the grid's DataBound event after the DataBind above
                // has already run.
                gvFormula.DataBound += (s, a) => gvPageControlLang(s, a);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 绑定配方分组
        /// </summary>
        public DataTable GetFormulaGroupData()
        {
            try
            {
                // Groups are read for the current corp and machine; a missing MachineID is sent as
                // 0.
                return JsonConvert.DeserializeObject<DataTable>(this.webManageService.mwsGetFormulaGroup(AutoScaleWeb.Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 绑定配方分组
        /// </summary>
        public void BindFormulaGroup()
        {
            try
            {
                // One group table is shared by the add, copy and edit dialogs and the filter
                // dropdown.
                var tb = GetFormulaGroupData();
                ucMwsFormulaAdd.dtGroup = tb;
                ucMwsFormulaCopy.dtGroup = tb;
                ucMwsFormulaEdit.dtGroup = tb;

                // The dropdown shows and submits GroupNo, which BindFormula passes to
                // mwsGetFormula as the filter.
                ddlFromulaGroup.DataValueField = "GroupNo";
                ddlFromulaGroup.DataTextField = "GroupNo";
                ddlFromulaGroup.DataSource = tb;
                ddlFromulaGroup.DataBind();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 绑定配方材料信息
        /// </summary>
        public void BindFormulaEntry()
        {
            try
            {
                // Clearing the selection ensures no stale entry row stays selected after switching
                // formulas.
                gvFormulaEntry.SelectedIndex = -1;
                string GUID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "";
                string formulaCode = (this.ViewState["FormulaCode"] != null) ? this.ViewState["FormulaCode"].ToString() : "";
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(this.webManageService.mwsGetFormulaEntryParam(GUID));
                gvFormulaEntry.DataSource = dt;
                // EntryID is the only data key, read as Values[0] in
                // gvFormulaEntry_SelectedIndexChanged.
                gvFormulaEntry.DataKeyNames = new string[] { "EntryID" };
                gvFormulaEntry.DataBind();

            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 绑定工艺信息
        /// </summary>
        public void BindProcessEntry()
        {
            try
            {
                // The selection is cleared on each bind. The move handlers track position through
                // ProcessSelectedIndex for this reason.
                gvProcessEntry.SelectedIndex = -1;
                string GUID = (this.ViewState["FGUID"] != null) ? this.ViewState["FGUID"].ToString() : "";
                DataTable dtProcessEntry = JsonConvert.DeserializeObject<DataTable>(this.webManageService.mwsGetProcessEntry(GUID));
                // The bound table is also kept in ViewState under ProcessInfo.
                this.ViewState["ProcessInfo"] = dtProcessEntry;
                gvProcessEntry.DataSource = dtProcessEntry;
                // The order of these names fixes the DataKeys indices used across the page: 0 id,
                // 1 SN, 2 StepNo, 3 ConfigCode, 4 PlatformID, 5 ActionID.
                gvProcessEntry.DataKeyNames = new string[] { "id", "SN", "StepNo", "ConfigCode", "PlatformID", "ActionID" };
                gvProcessEntry.DataBind();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取工艺配置信息
        /// </summary>
        public DataTable GetProcessConfig()
        {
            try
            {
                // The table returned here is what Page_Load caches as ProcessConfig.
                return JsonConvert.DeserializeObject<DataTable>(this.webManageService.mwsGetProcessConfig());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 根据configID获取名称
        /// </summary>
        public string GetProcessConfigName(string configID)
        {
            try
            {
                string configName = string.Empty;
                // Returns "" when the cache is missing or empty, or when no row has the id, so a
                // label shows blank instead of failing.
                if (this.ViewState["ProcessConfig"] != null)
                {
                    DataTable dtProcessConfig = (DataTable)this.ViewState["ProcessConfig"];
                    if (dtProcessConfig.Rows.Count > 0)
                    {
                        // The id is inserted unquoted, so "15" becomes "id=15". An empty or
                        // non-numeric id makes Select throw, and the catch rethrows to the caller.
                        DataRow[] adrArray = dtProcessConfig.Select(string.Format("id={0}", configID));
                        if (adrArray.Length > 0)
                        {
                            configName = adrArray[0]["ConfigName"].ToString();
                        }
                    }
                }
                return configName;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 验证是否和桶可以对应
        /// </summary>
        private bool VerifyFeedinTypeMatchScaleOrNot()
        {
            bool isMatchScale = false;
            try
            {
                string configCode = string.Empty;
                // Checks every IN2 row in the bound process grid through VerifySwitchFeedType.
                // That method may switch a row back to IN1 on the service side.
                foreach(GridViewRow gvr in gvProcessEntry.Rows)
                {
                    configCode =gvProcessEntry.DataKeys[gvr.RowIndex].Values[3].ToString();
                    if (configCode == "IN2" )
                    {
                        string processEntryID = gvProcessEntry.DataKeys[gvr.RowIndex].Values[0].ToString();
                        int platformID = int.Parse(gvProcessEntry.DataKeys[gvr.RowIndex].Values[4].ToString());
                        // The return value is ignored; the call is made for its service-side
                        // effect on rows that cannot stay IN2.
                        VerifySwitchFeedType(configCode, platformID, processEntryID);
                        isMatchScale = true;
                    }
                }
            }
            catch
            {
                throw;
            }
             // Returns true when at least one IN2 row was found, whatever the checks decided, so
             // the caller rebinds the grid after any possible change.
             return isMatchScale;
        }
        /// <summary>
        /// 验证进料方式是否可用
        /// </summary>
        /// <param name="ConfigCode">工艺配置子表</param>
        /// <param name="PlatformID">进料仓</param>
        /// <param name="ProcessEntryID">工艺配方</param>
        private bool VerifySwitchFeedType(string ConfigCode, int PlatformID, string ProcessEntryID)
        {
            bool canSwitch = false;
            try
            {
                // The platform's ConfigSN is first folded so that 5, 6 and 7 share the rules of 1,
                // 2 and 3. For example, 6 becomes 2.
                int platformConfigSn = webManageService.mwsGetPlatformConfigSN(PlatformID);
                switch (platformConfigSn)
                {
                    case 5:
                        platformConfigSn = 1;
                        break;
                    case 6:
                        platformConfigSn = 2;
                        break;
                    case 7:
                        platformConfigSn = 3;
                        break;
                }
                // Rule 1 needs Mtd.MasterScaleType "L", rule 2 needs Mtd.AssistantScaleType "L",
                // rule 3 needs both, and rule 4 always allows the switch. Any other ConfigSN
                // leaves canSwitch false.
                switch (platformConfigSn)
                {
                    case 1:
                        if (Mtd.MasterScaleType == "L")
                        {
                            canSwitch = true;
                        }
                        else
                        {
                            canSwitch = false;
                            // On a failed rule, an IN2 row is switched to IN1 on the service right
                            // away; an IN1 row is left as it is. The same step repeats in rules 2
                            // and 3.
                            if (ConfigCode == "IN2")
                            {
                                webManageService.mwsSwitchFeedType(ProcessEntryID, "IN1");
                            }
                        }
                        break;
                    case 2:
                        if (Mtd.AssistantScaleType == "L")
                        {
                            canSwitch = true;
                        }
                        else
                        {
                            canSwitch = false;
                            if (ConfigCode == "IN2")
                            {
                                webManageService.mwsSwitchFeedType(ProcessEntryID, "IN1");
                            }
                        }
                        break;
                    case 3:
                        if ((Mtd.MasterScaleType == "L" && Mtd.AssistantScaleType == "L"))
                        {
                            canSwitch = true;
                        }
                        else
                        {
                            canSwitch = false;
                            if (ConfigCode == "IN2")
                            {
                                webManageService.mwsSwitchFeedType(ProcessEntryID, "IN1");
                            }
                        }
                        break;
                    case 4:
                        canSwitch = true;
                        break;
                }
            }
            catch
            {
                throw;
            }
            // The value is true only when a rule allowed the switch.
            return canSwitch;
        }
        /// <summary>
        /// c#点击删除时客户端弹出确认框事件
        /// </summary>
        protected void ucDeleteConfirm_OKCompleted()
        {
            try
            {
                // Dispatches on the tag that the delete button handler wrote before opening the
                // dialog. An unknown tag deletes nothing, but the dialog still closes.
                switch (ucDeleteConfirm.lblFrmNameText)
                {
                    case "FormulaDel":
                        this.btnDelete();
                        break;
                    case "FormulaEntryDel":
                        this.btnDeleteEntry();
                        break;
                    case "FormulaProcessDel":
                        this.btnDeleteProcess();
                        break;
                }
                // The popup is closed after the delete has run.
                this.RunJSContent(this.UpdatePanel1, "CloseEditDiv('DelConfirmPopX');");
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        protected void ucDeleteConfirm_CancelCompleted()
        {
            try
            {
                // Cancel only closes the confirmation popup; nothing is deleted.
                RunJSContent(this.UpdatePanel1, "CloseEditDiv('DelConfirmPopX');");
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 配方分组选中事件
        /// </summary>
        protected void ddlFromulaGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Rebinds the formula grid for the new group. The stored FormulaSelectedIndex is
                // reused, so the same row number is highlighted in the new list.
                this.BindFormula();
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 客户端信息弹出确定后关闭确认框窗体
        /// </summary>
        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                // Closes the message popup and then the add dialog by its client id, so an add
                // dialog left open behind a message is closed too.
                RunJSContent(this.UpdatePanel1, "CloseEditDiv('MessagePopX');");
                RunJSContent(this.UpdatePanel1, "CloseEditDiv('cphPageBody_ucMwsFormulaAdd_EditPopX');");
            }
            catch (Exception ex)
            {
                this.ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 触发运行脚本
        /// </summary>
        protected void btnMessage_Click(object sender, EventArgs e)
        {
            try
            {
                // Shows the message popup again and scrolls the formula list back.
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 清除搜索框数据
        /// </summary>
        protected void EmptyBtn_Click(object sender, EventArgs e)
        {
            // hideValue names the dialog being opened. Its fields are reset before display, and an
            // unknown name changes nothing.
            string EmptyName = hideValue.Value;
            switch (EmptyName)
            {
                case "tsmiAdd":
                    ucMwsFormulaAdd.FormulaName = "";
                    ucMwsFormulaAdd.FormulaGroup = "";
                    ucMwsFormulaAdd.FormulaCode = "";
                    break;
                case "tsmiCopy":
                    ucMwsFormulaCopy.FormulaName = "";
                    ucMwsFormulaCopy.FormulaCode = "";
                    ucMwsFormulaCopy.FormulaGroup = "";
                    break;
                case "tsmiEdit":
                    ucMwsFormulaEdit.FormulaName = (ViewState["FormulaName"] != null) ? ViewState["FormulaName"].ToString() : "";
                    break;
                case "tsmiAddEntry":
                    ucMwsFormulaEntryAdd.Weight = "";
                    ucMwsFormulaEntryAdd.MaterialNo = "";
                    // The entry add dialog returns to step "1", the one step that
                    // ucMwsFormulaEntryAdd_FoAddSave accepts without the serial check.
                    ucMwsFormulaEntryAdd.StepNo = "1";
                    break;
                case "tsmiEditEntry":
                    // The edit dialogs are refilled from the values stored at row selection, not
                    // cleared, so they open with the current data.
                    ucMwsFormulaEntryEdit.Weight = (ViewState["Weight"] != null) ? ViewState["Weight"].ToString() : "";
                    break;
                case "tsmiEditProcess":
                    ucMwsFormulaProcessEdit.MixingTime = (ViewState["MixingTime"] != null) ? ViewState["MixingTime"].ToString() : "";
                    break;
                case "openMaterialSearch":
                    ucMwsPartsSearch.Material = "";
                    break;
            }
        }
    }
}
