/*
 * Code-behind for a page that lists, filters and manages work orders for the machine held in
 * Session["MachineID"], talking to webManageService through JSON strings that are turned into
 * DataTables. Page_Load binds the work-order grid, the formula lists for the add dialog and the
 * sort list, unless IsMachineStart reports false. Selecting a grid row stores its index, id,
 * number, state and batch in ViewState, and the later edit, delete, end, formula and process
 * handlers read those keys, so a row must be selected first. Most actions ask the service whether
 * the change is allowed, open a user-control dialog through a registered client script, and make
 * the change in that dialog's callback before rebinding the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using Newtonsoft.Json;
using System.Data;

namespace AutoScaleWeb.WebPage
{
    public partial class mws_WorkOrder : AutoScaleWeb.page_template.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Sets the default search window to the last seven days. The yyyy-MM-dd text
                    // is parsed later in BindWorkOrder, which appends a time of day to each end.
                    txtOrderDateFrom.Text = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd");
                    txtOrderDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    // On first load isDefault is true, so the grid query passes the default flag.
                    // Only btnSearch_S_Click turns it off.
                    ViewState["isDefault"] = true;

                    // When IsMachineStart returns false, search is hidden, message A0011 is shown,
                    // and the method returns before any grid or dialog is bound.
                    if (!IsMachineStart())
                    {
                        btnSearch_S.Visible = false;
                        string msg = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = msg;
                        ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }

                    BindWorkOrder();
                    BindWorkOrder2();
                    BindFormula();
                    BindFormulaGroup();
                    BindFormulaProcess();

                    // Only the "demo_admin" user skips the ShowAuth client script. A missing
                    // Session["UserID"] throws here, and the outer catch shows the message.
                    if (Session["UserID"].ToString() != "demo_admin")
                    {
                        ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowAuth();", true);
                    }

                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "delCookie();", true);
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }

        protected void lnkSearch_S_Click(object sender, EventArgs e)
        {
            try
            {
                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        protected void gvWorkOrder_PreRender(object sender, EventArgs e)
        {
            try
            {                
                CreateHeaderRow(gvWorkOrder);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        protected void gvWorkOrder_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                GridView gv = sender as GridView;
                int newPageIndex = 0;
                // A page index of -3 makes the handler read the target page from the
                // txtNewPageIndex box in the pager template. That text is one-based, so typing 5
                // gives index 4. Text that is not a number makes int.Parse throw, and the catch
                // shows the error.
                if (e.NewPageIndex == -3)
                {
                    TextBox txtNewPageIndex = null;
                    GridViewRow gvr = gv.BottomPagerRow;
                    if (gvr != null)
                    {
                        txtNewPageIndex = gvr.FindControl("ucGridViewPage").FindControl("txtNewPageIndex") as TextBox;
                    }
                    if (txtNewPageIndex != null)
                    {
                        newPageIndex = int.Parse(txtNewPageIndex.Text) - 1;
                    }

                }
                else
                {
                    newPageIndex = e.NewPageIndex;
                }
                // Clamps the index into the page range. With 10 pages, typing 0 gives -1, which
                // becomes 0, and typing 99 gives 98, which becomes 9.
                newPageIndex = newPageIndex < 0 ? 0 : newPageIndex;
                newPageIndex = newPageIndex >= gv.PageCount ? gv.PageCount - 1 : newPageIndex;
                gv.PageIndex = newPageIndex;
                // The grid is bound from code rather than a data source control, so it must be
                // rebound after PageIndex changes or the new page would not render.
                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        protected void gvWorkOrder_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";

                    PostBackOptions options = new PostBackOptions(this);
                    options.AutoPostBack = false;
                    options.PerformValidation = false;
                    options.RequiresJavaScriptProtocol = true;
                    // Builds a "Select$<row index>" postback aimed at the grid itself, so clicking
                    // anywhere on a row selects it and raises SelectedIndexChanged.
                    string eventTarget = this.Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex);
                    // Only rows in normal, alternate or selected state, including alternate and
                    // selected together, get the click handlers. Rows in edit or insert state keep
                    // their default behaviour.
                    if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate || e.Row.RowState == DataControlRowState.Selected || e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("onclick", eventTarget);
                        e.Row.Attributes.Add("onmousedown", eventTarget);
                    }

                    // DataKeys values follow the DataKeyNames order set in BindWorkOrder: 0 is id,
                    // 1 is WorkOrderNo and 2 is OrderState.
                    string orderState = gvWorkOrder.DataKeys[e.Row.RowIndex].Values[2].ToString();
                    // Not-yet-produced orders are drawn in orange and in-production orders in
                    // green. Any other state keeps the grid's default colour.
                    if (orderState == WorkOrderState.UnProd)
                    {
                        e.Row.ForeColor = System.Drawing.Color.FromArgb(230, 146, 4);
                    }
                    else if (orderState == WorkOrderState.Proding)
                    {
                        e.Row.ForeColor = System.Drawing.Color.FromArgb(18, 250, 177);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        protected void gvWorkOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (gvWorkOrder.SelectedRow == null) { return; }

                int gridview_index = gvWorkOrder.SelectedIndex;
                // These ViewState entries carry the selection across postbacks. The edit, delete,
                // end, formula and process handlers read them back later.
                ViewState["SelectedIndex"] = gridview_index;

                string workorderid = gvWorkOrder.DataKeys[gridview_index].Values[0].ToString();
                ViewState["WorkOrderID"] = workorderid;

                string orderState = gvWorkOrder.DataKeys[gridview_index].Values[2].ToString();
                ViewState["OrderState"] = orderState;

                // Reads the order number, product number and batch from fixed cell positions 0, 2
                // and 3. Reordering the grid's columns in the markup would change what these lines
                // pick up.
                var workorderno = gvWorkOrder.Rows[gridview_index].Cells[0].Text;
                ucMwsWorkOrderEdit.WorkOrderNo = workorderno;
                ViewState["WorkOrderNo"] = workorderno;
                ucMwsWorkOrderEdit.TargetBatchNum = ((Label)gvWorkOrder.Rows[gridview_index].FindControl("OrderBatchNum")).Text;
                // The cell-3 batch text is kept so EmptyBtn_Click can restore the edit dialog's
                // batch box to the saved value.
                ViewState["Batch"] = gvWorkOrder.Rows[gridview_index].Cells[3].Text;
                ucMwsWorkOrderEdit.ProductNo = gvWorkOrder.Rows[gridview_index].Cells[2].Text;

                // Runs after ViewState["SelectedIndex"] is updated, so the process table is
                // reloaded for the newly selected order.
                BindFormulaProcess();

                string msg = SysMsg.A0008;
                // The delete confirmation text is prepared as soon as a row is selected, formatted
                // with the selected order number.
                ucDeleteConfirm.lblDelConfirmMsgText = string.Format(msg, workorderno);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        protected void gvWorkOrder_RowCommand(Object sender, GridViewCommandEventArgs e)
        {
            try
            {
                // Row clicks post "Select$n" against the grid, so those commands arrive with the
                // GridView as their source. They, and paging commands, are left to the selection
                // and paging handlers.
                if (e.CommandSource.GetType().Name == "GridView" || e.CommandName == "Page") { return; }
                if (gvWorkOrder.SelectedRow == null) { return; }

                // Depends on SelectedIndexChanged having stored WorkOrderNo in ViewState earlier.
                string workOrderNo = this.ViewState["WorkOrderNo"].ToString();

                if (e.CommandName.Equals("ProductView"))
                {
                    DataTable _dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWorkOrderFormula(workOrderNo));
                    ucMwsFormulaGarameter.dtEntry = _dt;
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowDivGarameter();", true);
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        protected void btnSearch_S_Click(object sender, EventArgs e)
        {
            try
            {
                ViewState["isDefault"] = false;
                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        #region Add
        public void ucMwsWorkOrderAdd_WoAddSave()
        {
            try
            {
                Mtd mtd = new Mtd();
                string batchNum = ucMwsWorkOrderAdd.Batch.Trim().ToString();
                // The batch text must pass Mtd.isPosNum. Otherwise message A0039, formatted with
                // the batch field's name, is shown and nothing is saved.
                if (!mtd.isPosNum(batchNum))
                {
                    string msg = string.Format(SysMsg.A0039, (ucMwsWorkOrderAdd.batchName));
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                // The formula entry table is stored by ucMwsWorkOrderAdd_FormulaEntry when a
                // formula is picked. If no formula was picked, the entry is null and the access
                // throws to the caller. An empty table shows message A0066 instead.
                DataTable dtFormulaEntryInfo = (DataTable)ViewState["FormulaEntryInfo"];
                if (dtFormulaEntryInfo.Rows.Count ==0)
                {
                    string msg = SysMsg.A0066;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                WorkOrderModel workOrderModel = new WorkOrderModel();
                workOrderModel = new WorkOrderModel();
                workOrderModel.BU_Code = Mtd.BU_Code;
                workOrderModel.MachineID = Convert.ToInt32(Session["MachineID"]);
                workOrderModel.FormDate2 = Convert.ToDateTime(ucMwsWorkOrderAdd.BeginDate);
                workOrderModel.ProductNo = ucMwsWorkOrderAdd.FCode;
                workOrderModel.FormulaGUID = ucMwsWorkOrderAdd.GUID;
                workOrderModel.OrderBatchNum = int.Parse(ucMwsWorkOrderAdd.Batch);
                // The order weight is the batch count times the formula's total weight per batch.
                // For example, 4 batches of 12.5 give 50.
                workOrderModel.OrderWeight = workOrderModel.OrderBatchNum * decimal.Parse(ucMwsWorkOrderAdd.WeightTotal);
                workOrderModel.LineID = ucMwsWorkOrderAdd.Line;

                // A true result from the bucket-material check blocks the add with message A0038.
                // The same serialized model is sent to the add call only when this returns false.
                if (webManageService.mwsCheckBucketMaterial(JsonConvert.SerializeObject(workOrderModel)))
                {
                    string msg = SysMsg.A0038;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                webManageService.mwsAddWorkOrder(JsonConvert.SerializeObject(workOrderModel));

                // Both lists are rebound: the main grid and the order list used by the sort
                // dialog.
                BindWorkOrder();
                BindWorkOrder2();

                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Sort
        protected void ucMwsWorkOrderModSort_WoFormulaSort()
        {
            try
            {
                // Reads the two order ids and their old and new sort positions from the sort
                // dialog. Non-numeric text makes int.Parse throw, which is shown through
                // ShowSysMsg before any service call.
                int pNo = int.Parse(ucMwsWorkOrderModSort.ID);
                int pNo2 = int.Parse(ucMwsWorkOrderModSort.ID2);
                int pOldSort = int.Parse(ucMwsWorkOrderModSort.Sort);
                int pNewSort = int.Parse(ucMwsWorkOrderModSort.Sort2);

                webManageService.mwsUpdateWorkOrderSort(pNo, pNo2, pOldSort, pNewSort);
                BindWorkOrder();
                BindWorkOrder2();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }
        #endregion

        #region Modify Sort
        protected void ucAwsWorkOrderModSort_MoFormulaModSort()
        {
            try
            {
                // Same sequence as ucMwsWorkOrderModSort_WoFormulaSort: it reads the same dialog
                // fields and makes the same service call and rebinds.
                int pNo = int.Parse(ucMwsWorkOrderModSort.ID);
                int pNo2 = int.Parse(ucMwsWorkOrderModSort.ID2);
                int pOldSort = int.Parse(ucMwsWorkOrderModSort.Sort);
                int pNewSort = int.Parse(ucMwsWorkOrderModSort.Sort2);
                webManageService.mwsUpdateWorkOrderSort(pNo, pNo2, pOldSort, pNewSort);
                BindWorkOrder();
                BindWorkOrder2();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }

        }
        #endregion

        #region ModBatch
        protected void btnWOModBatch_Click(object sender, EventArgs e)
        {
            try
            {
                string workOrderId = this.ViewState["WorkOrderID"].ToString();

                // The service returns a state code. A value of 3 refuses the change with A0036. A
                // value of 2 refuses with A0068 unless isMWorkOrderEid also agrees. Any other
                // value goes on to open the batch dialog.
                int batchOkState = webManageService.mwsCanBeModifyTargetBatchNum(workOrderId);
                if (batchOkState == 3)
                {
                    string msg = SysMsg.A0036;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                if (batchOkState == 2 && !webManageService.isMWorkOrderEid(workOrderId))
                {
                    string msg = SysMsg.A0068;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                // The edit dialog opens only while a grid row is still selected. Passing the
                // service checks alone does not open it.
                if (gvWorkOrder.SelectedRow != null)
                {
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShoWOEntry();", true);
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        #endregion

        #region Edit
        protected void ucMwsWorkOrderEdit_WoEditSave()
        {
            try
            {
                string btchNum = ucMwsWorkOrderEdit.Batch.Trim();
                Mtd mtd = new Mtd();
                if (!mtd.isPosNum(btchNum))
                {
                    string msg = SysMsg.A0035;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                // An order in the ended state returns silently, without any message.
                if (this.ViewState["OrderState"].ToString() == WorkOrderState.ProdEnd) // 工单已结束
                {
                    return;
                }

                string strWorkOrderId = this.ViewState["WorkOrderID"].ToString();
                int targetBatch = int.Parse(ucMwsWorkOrderEdit.Batch);
                // The service decides whether the new target batch count is acceptable for this
                // order. A rejection shows A0037 and makes no update.
                if (!webManageService.mwsIsTargetBatchNumOK(strWorkOrderId, targetBatch))
                {
                    string msg = SysMsg.A0037;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                webManageService.mwsUpdateWorkOrder(strWorkOrderId, targetBatch);
                ucMessageInfo.lblMessageInfo = SysMsg.A0054; 
                ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                // Only the main grid is rebound here. The sort dialog's list is left as it was.
                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }
        #endregion

        #region Delete
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selection stored, an empty order number is passed to the delete check.
                string strWorkOrderNo = this.ViewState["WorkOrderNo"] != null ? this.ViewState["WorkOrderNo"].ToString() : "";

                if (!webManageService.mwsCanBeDeleteWorkOrder(strWorkOrderNo))
                {
                    string msg = SysMsg.A0027;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (gvWorkOrder.SelectedRow != null)
                {
                    string msg = SysMsg.A0008;
                    ucDeleteConfirm.lblDelConfirmMsgText = string.Format(msg, strWorkOrderNo);
                    // Sets the confirmation dialog's form name before showing it. The actual
                    // delete happens in ucDeleteConfirm_OKCompleted.
                    ucDeleteConfirm.lblFrmNameText = "FormulaEntryDel";
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowWODele();", true);
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        protected void ucDeleteConfirm_OKCompleted()
        {
            try
            {
                if (gvWorkOrder.SelectedRow != null)
                {
                    // Re-checks the stored state when OK is pressed, so orders that are in
                    // production or ended are never passed to mwsDeleteWorkOrder.
                    if (this.ViewState["OrderState"].ToString() == WorkOrderState.Proding || this.ViewState["OrderState"].ToString() == WorkOrderState.ProdEnd) { return; } //工单进行中或工单已结束
                    string workOrderNo= this.ViewState["WorkOrderNo"].ToString();

                    webManageService.mwsDeleteWorkOrder(workOrderNo);

                    // The popup is closed before the grid is rebound. Both are registered on the
                    // same partial update.
                    RunJSContent(UpdatePanelWork, "CloseEditDiv('DelConfirmPopX');");

                    BindWorkOrder();
                }
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, UpdatePanelWork, "");
            }
        }

        protected void ucDeleteConfirm_CancelCompleted()
        {
            try
            {
                RunJSContent(UpdatePanelWork, "CloseEditDiv('DelConfirmPopX')");
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, UpdatePanelWork, "");
            }
        }
        #endregion

        #region WOEnd
        protected void btnWOEnd_Click(object sender, EventArgs e)
        {
            try
            {
                string strWorkOrderNo = this.ViewState["WorkOrderNo"] != null ? this.ViewState["WorkOrderNo"].ToString() : "";
                
                // When ending is not allowed, message A0044 is shown and any open end dialog is
                // also closed.
                if (!webManageService.mwsCanBeEndWorkOrder(strWorkOrderNo))
                {
                    string msg = SysMsg.A0044;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    RunJSContent(UpdatePanelWork, "CloseEditDiv('OrderEndPopX')");
                    return;
                }

                if (gvWorkOrder.SelectedRow != null)
                {
                    string msg = SysMsg.A0065;
                    // The end confirmation text is built from the stored order number. The end
                    // itself runs in ucWorkOrderEnd_OKCompleted.
                    ucWorkOrderEnd.lblOrderEndMsgtxt = string.Format(msg, strWorkOrderNo);
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowDivWOEnd();", true);
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        protected void ucWorkOrderEnd_OKCompleted()
        {
            try
            {
                // Uses the saved row index rather than ViewState["WorkOrderNo"]. The order number
                // is read from DataKeys value 1 of that row on the current grid page.
                if (this.ViewState["SelectedIndex"] == null) { return; }

                int iSelectedIndex = (int)this.ViewState["SelectedIndex"];
                string WorkOrderNo = gvWorkOrder.DataKeys[iSelectedIndex].Values[1].ToString();

                webManageService.mwsEndWorkOrder(WorkOrderNo);

                RunJSContent(UpdatePanelWork, "CloseEditDiv('OrderEndPopX')");

                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        /// <summary>
        /// Cancel callback of the end dialog. It only closes the OrderEndPopX popup.
        /// </summary>
        protected void Unnamed_CancelCompleted()
        {
            try
            {
                RunJSContent(UpdatePanelWork, "CloseEditDiv('OrderEndPopX')");
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, UpdatePanelWork, "");
            }
        }
        #endregion

        #region ProcessEntry
        protected void btnSearchProcess_Click(object sender, EventArgs e)
        {
            try
            {
                // Without a saved selection, nothing is queried and no dialog opens.
                if (this.ViewState["SelectedIndex"] == null) { return; }

                int iSelectedIndex = (int)this.ViewState["SelectedIndex"];
                string workOrderNo = gvWorkOrder.DataKeys[iSelectedIndex].Values[1].ToString();

                // Loads the process entries for the selected order into the process dialog, then
                // shows it. BindFormulaProcess does the same load without opening the dialog.
                DataTable _dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetProcessEntryByFormula(workOrderNo));
                ucMwsWorkOrderProcess.dtProcess = _dt;
                ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowDivProcess();", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }
        #endregion

        #region 配方参数
        protected void btnWOselect_Click(object sender, EventArgs e)
        {
            try
            {
                if (gvWorkOrder.SelectedRow == null) { return; }

                string workOrderNo = this.ViewState["WorkOrderNo"].ToString();

                // Same formula-parameter load as the ProductView row command, started from a
                // button instead of a grid command.
                DataTable _dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWorkOrderFormula(workOrderNo));
                ucMwsFormulaGarameter.dtEntry = _dt;
                ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowDivGarameter();", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }
        #endregion

        protected void ucMwsWorkOrderAdd_FormulaEntry()
        {
            try
            {
                string strFormulaGuid = ucMwsWorkOrderAdd.GUID;
                DataTable _dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetFormulaEntryParam(strFormulaGuid));
                ucMwsWorkOrderAdd.dtFormulaEntry = _dt;

                // Keeps the entry table in ViewState so the later add-save can refuse a formula
                // with no entries.
                ViewState["FormulaEntryInfo"] = _dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 查询组别
        /// </summary>
        protected void ucMwsWorkOrderAdd_WoFormulaGroup()
        {
            try
            {
                // Changing the group in the add dialog only rebinds the formula list. BindFormula
                // reads the dialog's current FormulaGroup.
                BindFormula();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 查询码号
        /// </summary>
        public void ucMwsWorkOrderAdd_FormulaCodeSelect()
        {
            try
            {
                // This search calls mwsGetFormula with an empty group, whatever the value of
                // Mtd.FormulaNeedVerify, and then filters the result locally.
                DataTable dtFormula = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetFormula(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), ""));
                
                int iSelectedIndex = 0;
                // The previous formula row index is reused only when stored and non-negative.
                // Otherwise the first row is used.
                if (ViewState["FormulaSelectedIndex"] != null && (int)ViewState["FormulaSelectedIndex"] >= 0)
                {
                    iSelectedIndex = (int)ViewState["FormulaSelectedIndex"];
                }

                string strFormulaCode = ucMwsWorkOrderAdd.FormulaCode;

                if (!string.IsNullOrEmpty(strFormulaCode))
                {
                    DataView dvFormula = new DataView(dtFormula);
                    // Doubling single quotes keeps the typed text inside the RowFilter string
                    // literal. For example, A'B becomes A''B.
                    string filterValue = strFormulaCode.Replace("'", "''");
                    // Matches the text as a substring of either the code or the name. Typing 12
                    // keeps both a code 0123 and a name containing 12.
                    dvFormula.RowFilter = string.Format("FormulaCode like '%{0}%' or FormulaName like '%{0}%'", filterValue);

                    ucMwsWorkOrderAdd.dvFormula = dvFormula;

                    // When nothing matches, the entry table and FCode are cleared so no formula
                    // stays selected. A single match forces row 0.
                    if (dvFormula.Count == 0)
                    {
                        ucMwsWorkOrderAdd.dtFormulaEntry = null; ;
                        ucMwsWorkOrderAdd.FCode = string.Empty;
                    }
                    if (dvFormula.Count == 1)
                    {
                        iSelectedIndex = 0;
                    }
                    // Both branches register a script under the empty key and pass the dialog's
                    // formula grid client id and the chosen row index to gvRowSelect.
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, this.Page.GetType(), "", String.Format("gvRowSelect('{0}',{1});", ucMwsWorkOrderAdd.formula, iSelectedIndex), true);
                }
                else
                {
                    ucMwsWorkOrderAdd.dtFormula = dtFormula;
                    if (dtFormula.Rows.Count == 1)
                    {
                        iSelectedIndex = 0;
                    }
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, this.Page.GetType(), "", String.Format("gvRowSelect('{0}',{1});", ucMwsWorkOrderAdd.formula, iSelectedIndex), true);
                }
            }
            catch
            {
                throw;
            }
        }

        #region 绑定

        private void BindFormulaProcess()
        {
            try
            {
                // Returns quietly until a row has been selected. On first load this means no
                // process data is loaded.
                if (this.ViewState["SelectedIndex"] == null) { return; }

                int iSelectedIndex = (int)this.ViewState["SelectedIndex"];
                string workOrderNo = gvWorkOrder.DataKeys[iSelectedIndex].Values[1].ToString();

                DataTable _dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetProcessEntryByFormula(workOrderNo));
                ucMwsWorkOrderProcess.dtProcess = _dt;
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }

        /// <summary>
        /// 配方组别查询
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormulaGroupData()
        {
            return JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetFormulaGroup(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));
        }

        /// <summary>
        /// 绑定配方组别
        /// </summary>
        public void BindFormulaGroup()
        {
            try
            {
                DataTable dtGroup = GetFormulaGroupData();
                ucMwsWorkOrderAdd.dtGroup = dtGroup;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 绑定配方
        /// </summary>
        public void BindFormula()
        {
            try
            {
                string output = string.Empty;
                // Mtd.FormulaNeedVerify chooses between mwsGetFormula2 and mwsGetFormula. Both are
                // filtered by machine and by the add dialog's current group.
                if (Mtd.FormulaNeedVerify)
                {        //用审核的
                    output = webManageService.mwsGetFormula2(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), ucMwsWorkOrderAdd.FormulaGroup);
                }
                else
                {        //不用审核
                    output = webManageService.mwsGetFormula(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), ucMwsWorkOrderAdd.FormulaGroup);
                }
                DataTable dtFormula = JsonConvert.DeserializeObject<DataTable>(output);

                ucMwsWorkOrderAdd.dtFormula = dtFormula;
                if (dtFormula.Rows.Count > 0)
                {
                    int iSelectedIndex = 0;
                    if (ViewState["FormulaSelectedIndex"] != null && (int)ViewState["FormulaSelectedIndex"] >= 0)
                    {
                        iSelectedIndex = (int)ViewState["FormulaSelectedIndex"];
                    }
                    // A saved index past the end of a shorter list is reset to 0. For example,
                    // index 5 with 3 formulas selects row 0.
                    if (iSelectedIndex >= dtFormula.Rows.Count)
                    {
                        ViewState["FormulaSelectedIndex"] = 0;
                        iSelectedIndex = 0;
                    }
                    ScriptManager.RegisterStartupScript(UpdatePanelWork, this.Page.GetType(), Guid.NewGuid().ToString(), String.Format("gvRowSelect('{0}',{1});", ucMwsWorkOrderAdd.formula, iSelectedIndex), true);
                }
                // The entry table is cleared after every rebind, so entries from a formula in the
                // old list are not shown against the new one.
                ucMwsWorkOrderAdd.dtFormulaEntry = null;

                ViewState["FormulaInfo"] = dtFormula;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 绑定主栏位
        /// </summary>
        public void BindWorkOrder()
        {
            try
            {
                bool isDefault = true;
                if (ViewState["isDefault"] != null)
                {
                    isDefault = (bool)ViewState["isDefault"];
                }

                string productNo = txtProductNo.Text.Trim();
                // Appending times makes the range cover both whole days, from midnight of the
                // start date to 23:59:59 of the end date. Unparsable date text throws to the
                // caller.
                DateTime? orderDateFrom = Convert.ToDateTime(txtOrderDateFrom.Text + " 00:00:00");
                DateTime? orderDateTo = Convert.ToDateTime(txtOrderDateTo.Text + " 23:59:59");
                // Each ticked state box adds its state code. The list is sent to the service as a
                // JSON array, and an empty list is sent when none is ticked.
                List<string> orderState = new List<string>();
                if (chkUnProd.Checked)
                {
                    orderState.Add(WorkOrderState.UnProd);
                }
                if (chkProding.Checked)
                {
                    orderState.Add(WorkOrderState.Proding);
                }
                if (chkProdEnd.Checked)
                {
                    orderState.Add(WorkOrderState.ProdEnd);
                }

                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWorkOrder(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), productNo, orderDateFrom, orderDateTo, JsonConvert.SerializeObject(orderState), isDefault));

                gvWorkOrder.DataSource = dt;
                // These key names fix the DataKeys value positions used throughout the page.
                gvWorkOrder.DataKeyNames = new string[] { "id", "WorkOrderNo", "OrderState" };
                gvWorkOrder.DataBind();

                // A missing saved index is treated as 0. An index beyond the rows is reset to 0
                // and written back, so a grid with 3 rows and a saved index of 5 highlights row 0.
                int iSelectedIndex = 0;
                if (ViewState["SelectedIndex"] != null && (int)ViewState["SelectedIndex"] >= 0)
                {
                    iSelectedIndex = (int)ViewState["SelectedIndex"];
                }
                if (iSelectedIndex >= gvWorkOrder.Rows.Count)
                {
                    ViewState["SelectedIndex"] = 0;
                    iSelectedIndex = 0;
                }
                ScriptManager.RegisterStartupScript(UpdatePanelWork, this.Page.GetType(), "", String.Format("gvRowSelect('{0}',{1});", gvWorkOrder.ClientID, iSelectedIndex), true);


                gv = gvWorkOrder;
                // A DataBound handler forwarding to gvPageControlLang is attached to the grid on
                // each bind.
                gvWorkOrder.DataBound += (s, a) => gvPageControlLang(s, a);
            }
            catch
            {
                throw;
            }
        }

        public void BindWorkOrder2()
        {
            try
            {
                // Queries with no product, no dates, an empty state string and the default flag,
                // then keeps only rows whose OrderState is 1 for the sort dialog.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWorkOrder(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), "", null, null, "", true));

                // With no rows returned, the sort dialog keeps whatever table it had before.
                if (dt.Rows.Count <= 0) { return; }

                DataView dv2 = new DataView(dt);
                dv2.RowFilter = "OrderState=1";

                DataTable dt2 = dv2.ToTable();
                ucMwsWorkOrderModSort.dtWorkOrder = dt2;
            }
            catch
            {
                throw;
            }
        }

        #endregion


        #region MessageControl
        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                RunJSContent(UpdatePanelWork, "CloseEditDiv('MessagePopX');");

                // After the message popup closes, the scrollbacks script is called with
                // "divFormula" to restore that area's scroll position.
                ScriptManager.RegisterStartupScript(UpdatePanelWork, this.Page.GetType(), System.Guid.NewGuid().ToString(), String.Format("scrollbacks('{0}');", "divFormula"), true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanelWork);
            }
        }
        #endregion

        protected void btnMessage_Click(object sender, EventArgs e)
        {
            try
            {
                ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected void EmptyBtn_Click(object sender, EventArgs e)
        {
            // hideValue tells which dialog is being reset. "WorkOrderModBatch" restores the edit
            // batch from the value saved at selection. Any other value clears the add dialog's
            // batch and code.
            if (hideValue.Value == "WorkOrderModBatch")
            {
                ucMwsWorkOrderEdit.Batch = ViewState["Batch"] != null ? ViewState["Batch"].ToString() : "";
            }
            else
            {
                ucMwsWorkOrderAdd.Batch = "";
                ucMwsWorkOrderAdd.FormulaCode = "";

                // With the code cleared, the formula search takes its no-filter branch and reloads
                // the full formula list.
                ucMwsWorkOrderAdd_FormulaCodeSelect();
            }
            ScriptManager.RegisterStartupScript(UpdatePanelWork, typeof(UpdatePanel), Guid.NewGuid().ToString(), "delCookies();", true);
        }

    }
}
