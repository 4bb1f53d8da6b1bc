/*
 * Code-behind for a work order page: it lists work orders from webManageService in gvWorkOrder,
 * filtered by product number, date range and state check boxes, and lets the user add orders,
 * change an order's batch count, delete, end, reorder and view an order's formula through popup
 * user controls. A row click posts back as a grid select, and gvWorkOrder_SelectedIndexChanged
 * copies that row's id, number, state, batch and product into ViewState; the batch, delete, end
 * and formula handlers later read those keys, so a row has to be selected first. The list queries
 * pass Mtd.BU_Code and the session's MachineID, and most also pass MachineType, and their JSON
 * replies are turned into DataTables. After a change, BindWorkOrder rebinds the grid and
 * BindWorkOrder2 refreshes the sort list, while popups are opened and closed by registering client
 * script on UpdatePanel1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using AutoScaleWeb.Common;
using Newtonsoft.Json;
using AutoScaleWeb.Model;
using System.Drawing;
using AutoScaleWeb.page_template;

namespace AutoScaleWeb.WebPage
{
    public partial class aws_WorkOrder : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // All setup runs only on the first GET; on postbacks the filters, grid and
                // ViewState keep their round-tripped values.
                if (!IsPostBack)
                {
                    //获取WebPageTitle名称
                    ((Label)Master.FindControl("lblWebPageName")).Text = string.Format(" - [{0}]", Title);

                    // Default filter covers the last seven days up to today in yyyy-MM-dd form,
                    // the same shape BindWorkOrder appends a time to before parsing.
                    txtOrderDateFrom.Text = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd");
                    txtOrderDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");


                    // First load queries with isDefault true; only btnSearch_S_Click switches it
                    // to false, so the link-button search and the paging keep whatever mode was
                    // last set.
                    ViewState["isDefault"] = true;


                    //生产未开始，控件设为不可用
                    if (!IsMachineStart())
                    {
                        //按钮不可见
                        btnSearch_S.Visible = false;

                        // When the machine has not started, the page stops here: no grid, formula
                        // or group binding happens, the search button is hidden and only the
                        // message popup is shown.
                        string str = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = str;

                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }


                    //绑定生产指令			
                    BindWorkOrder();
                    ////绑定生产指令下拉
                    BindWorkOrder2();

                    //绑定配方
                    BindFormula();
                    // Groups are bound after BindFormula, which reads ucAwsWorkOrderAdd.group at
                    // that point.
                    BindFormulaGroup();


                    // Any user other than this account gets the ShowAuth client call; a missing
                    // UserID session value throws and ends up in the catch below.
                    if (Session["UserID"].ToString() != "sample_admin")
                    {
                        //非指定账号时显示权限提示
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowAuth();", true);
                    }

                    // Runs for every first load that gets past the machine check.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "delCookie();", true);
                }
            }
            catch (Exception ex)
            {
                // Exceptions on first load are reported through ShowSysMsg with no update panel,
                // unlike the other handlers, which pass UpdatePanel1.
                ShowSysMsg(ex.Message, null);
            }
        }

        //GridView生成表头
        protected void gvWorkOrder_PreRender(object sender, EventArgs e)
        {
            try
            {
                // PreRender comes after the postback handlers, so the header row is built on
                // whatever data the last BindWorkOrder call bound.
                CreateHeaderRow(gvWorkOrder);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        //gvWorkOrder 翻页
        protected void gvWorkOrder_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                GridView gRowTopData = (sender as GridView);
                int iPageIndex = 0;
                // A NewPageIndex of -3 is treated as a jump request whose target page is typed
                // into the txtNewPageIndex box of the pager control in the bottom pager row; the
                // text is one-based, hence the minus one.
                if (e.NewPageIndex == -3)
                {
                    TextBox txtPageNextIndex = null;

                    GridViewRow gvrPage = gRowTopData.BottomPagerRow;
                    if (gvrPage != null)
                    {
                        txtPageNextIndex = gvrPage.FindControl("ucGridViewPage").FindControl("txtNewPageIndex") as TextBox;
                    }

                    if (txtPageNextIndex != null)
                    {
                        // int.Parse throws on empty or non-numeric text, which is caught below and
                        // shown as a message.
                        iPageIndex = int.Parse(txtPageNextIndex.Text) - 1;
                    }
                }
                else
                {
                    iPageIndex = e.NewPageIndex;
                }
                // Clamp to the valid range: with 4 pages, typing 9 gives 8 and becomes 3, typing 0
                // gives -1 and becomes 0.
                iPageIndex = iPageIndex < 0 ? 0 : iPageIndex;
                iPageIndex = iPageIndex >= gRowTopData.PageCount ? (gRowTopData.PageCount - 1) : iPageIndex;

                gRowTopData.PageIndex = iPageIndex;
                // Rebinding is needed because the grid is bound by hand, not through a data source
                // control.
                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void gvWorkOrder_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    // Only data rows get the click behaviour; header, footer and pager rows are
                    // left alone.
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    //查找控件
                    LinkButton lnkEdit = (LinkButton)e.Row.FindControl("lnkEdit");
                    LinkButton lnkDelete = (LinkButton)e.Row.FindControl("lnkDelete");
                    PostBackOptions options = new PostBackOptions(this);
                    options.AutoPostBack = false;
                    options.PerformValidation = false;
                    options.RequiresJavaScriptProtocol = true;
                    // Builds a javascript: link that posts back "Select$rowIndex" to the grid,
                    // which raises gvWorkOrder_SelectedIndexChanged for this row.
                    string strPostBackEventReference = Page.ClientScript.GetPostBackClientHyperlink(((GridView)sender), "Select$" + e.Row.RowIndex);
                    // The postback is wired for normal, alternate and selected rows, including
                    // alternate-and-selected; rows in edit or other states get no click handler.
                    if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate ||
                        e.Row.RowState == DataControlRowState.Selected || e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("onclick", strPostBackEventReference);
                        // Both onclick and onmousedown carry the same postback reference, so one
                        // press can trigger it from either event.
                        e.Row.Attributes.Add("onmousedown", strPostBackEventReference);
                    }

                    // The delete confirmation text takes the order number from the second cell.
                    string strWorkOrderNo = e.Row.Cells[1].Text;
                    // DataKeys values follow the DataKeyNames order set in BindWorkOrder: 0 is id,
                    // 1 is WorkOrderNo, 2 is OrderState.
                    string strState = gvWorkOrder.DataKeys[e.Row.RowIndex].Values[2].ToString();

                    // Rows are coloured by state; finished orders keep the default colour but lose
                    // their edit and delete links.
                    if (strState == WorkOrderState.UnProd)
                    {
                        e.Row.ForeColor = Color.FromArgb(230, 146, 4);
                    }
                    else if (strState == WorkOrderState.Proding)
                    {
                        e.Row.ForeColor = Color.FromArgb(18, 250, 177);
                    }
                    else if (strState == WorkOrderState.ProdEnd)
                    {
                        //屏蔽已生产完成的行的编辑删除按钮
                        if (lnkEdit != null)
                        {
                            lnkEdit.Visible = false;
                        }
                        if (lnkDelete != null)
                        {
                            lnkDelete.Visible = false;
                        }
                    }
                    // The delete link first marks its row through rowSelect and then asks for
                    // confirmation; returning false from confirm cancels the click.
                    if (lnkDelete != null)
                    {
                        string strDelConfirmMsgText = string.Format(SysMsg.A0045, strWorkOrderNo);
                        lnkDelete.Attributes.Add("onclick", "rowSelect(this.parentNode.parentNode);"
                           + string.Format(";javascript:return confirm('{0}');", strDelConfirmMsgText));
                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        //gvWorkOrder 更改选中项
        protected void gvWorkOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string strMsg = string.Empty;
                // Returns early when nothing is selected, which also covers the call from
                // ucDeleteConfirm_OKCompleted after a delete leaves no selected row.
                if (gvWorkOrder.SelectedRow == null)
                    return;
                GridViewRow gr = gvWorkOrder.SelectedRow;
                int selectedIndex = gvWorkOrder.SelectedIndex;
                // The index is kept so BindWorkOrder can reselect the same row on the client and
                // ucWorkOrderEnd_OKCompleted can read its data keys.
                ViewState["SelectedIndex"] = selectedIndex;

                //配方编号
                ViewState["Produce"] = gvWorkOrder.Rows[selectedIndex].Cells[2].Text;
                //生产指令ID
                string strWorkOrderID = gvWorkOrder.DataKeys[selectedIndex].Values[0].ToString();
                ViewState["WorkOrderID"] = strWorkOrderID;

                //订单状态
                string strState = gvWorkOrder.DataKeys[selectedIndex].Values[2].ToString();
                ViewState["OrderState"] = strState;

                // The edit popup is pre-filled from the row's OrderBatchNum label, while
                // ViewState["Batch"] holds the fourth cell text that EmptyBtn_Click later
                // restores.
                ucAwsWorkOrderEdit.TargetBatchNum = ((Label)gvWorkOrder.Rows[selectedIndex].FindControl("OrderBatchNum")).Text;
                string batch = gvWorkOrder.Rows[selectedIndex].Cells[3].Text;
                ViewState["Batch"] = batch;

                //订单编号
                ucAwsWorkOrderEdit.ProductNo = gvWorkOrder.Rows[selectedIndex].Cells[2].Text;
                // The first cell is taken as the order number here and is what the delete, end and
                // formula handlers read from ViewState.
                string strWorkOrderNo = gvWorkOrder.Rows[selectedIndex].Cells[0].Text;
                ucAwsWorkOrderEdit.WorkOrderNo = strWorkOrderNo;
                ViewState["WorkOrderNo"] = strWorkOrderNo;
                strMsg = SysMsg.A0008;
                ucDeleteConfirm.lblDelConfirmMsgText = string.Format(strMsg, strWorkOrderNo);


                // Scrolls the work order list back on the client after the postback.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divWorkOrder');", true);
            }
            catch
            {
                // Errors are rethrown to the caller instead of shown here.
                throw;
            }

        }
        //查询按钮
        protected void lnkSearch_S_Click(object sender, EventArgs e)
        {
            try
            {
                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void btnSearch_S_Click(object sender, EventArgs e)
        {
            try
            {
                // Explicit searches run with isDefault false, and this flag stays in ViewState for
                // later rebinds.
                ViewState["isDefault"] = false;
                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        //生产指令 添加
        protected void ucAwsWorkOrderAdd_WoAddSave()
        {
            try
            {
                Mtd objMtd = new Mtd();
                string msg;
                // The batch text is checked with Mtd.isPosNum first, so int.Parse below only sees
                // text that passed that check.
                if (!objMtd.isPosNum(ucAwsWorkOrderAdd.Batch.Trim().ToString()))
                {
                    msg = string.Format(SysMsg.A0039, ucAwsWorkOrderAdd.lblBatch1);
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                // FormulaEntryInfo is set by ucAwsWorkOrderAdd_FormulaEntry, so a formula's entry
                // parameters must have been loaded before saving; an empty table stops the save
                // with a message.
                DataTable dataTable = (DataTable)ViewState["FormulaEntryInfo"];
                if (dataTable.Rows.Count == 0)
                {
                    msg = SysMsg.A0066;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                var order = new WorkOrderModel();
                order.BU_Code = Mtd.BU_Code;
                order.MachineID = Convert.ToInt32(Session["MachineID"]);
                order.MachineCode = Convert.ToInt32(Session["MachineID"]);
                // The begin date is cut to its date part by formatting with the invariant culture
                // and parsing back, so the time of day is dropped.
                order.FormDate2 = Convert.ToDateTime(ucAwsWorkOrderAdd.BeginDate.Value.ToString("yyyy-MM-dd", System.Globalization.DateTimeFormatInfo.InvariantInfo));
                order.ProductNo = ucAwsWorkOrderAdd.FCode;
                order.FormulaGUID = ucAwsWorkOrderAdd.GUID;
                order.OrderBatchNum = int.Parse(ucAwsWorkOrderAdd.Batch);
                // Weight is batches times the formula's total weight divided by 1000: 5 batches
                // with WeightTotal 2500 give 5 * 2.5 = 12.5.
                order.OrderWeight = order.OrderBatchNum * (Convert.ToDecimal(ucAwsWorkOrderAdd.WeightTotal) / 1000);

                // The whole model is sent as one JSON string.
                webManageService.awsAddWorkOrder(JsonConvert.SerializeObject(order));

                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);

                // Both the grid and the sort list are rebound so the new order shows in each.
                BindWorkOrder();
                BindWorkOrder2();
            }
            catch (Exception ex)
            {
                // Failures show in the message popup instead of ShowSysMsg, which keeps the add
                // dialog's flow the same for errors and success.
                ucMessageInfo.lblMessageInfo = ex.Message;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
        }


        //生产指令 批次编辑
        protected void btnWOModBatch_Click(object sender, EventArgs e)
        {
            try
            {
                // Needs a row selected earlier; a missing WorkOrderID throws and is shown by the
                // catch.
                string workOrderId = this.ViewState["WorkOrderID"].ToString();
                int ret = webManageService.awsCanBeModifyTargetBatchNum(workOrderId);

                // Return code 3 from the service blocks the change outright; code 2 blocks it only
                // when isWorkOrderEid also returns false; any other code goes on.
                if (ret == 3)
                {
                    string msg = SysMsg.A0036;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (ret == 2)
                {
                    if (!webManageService.isWorkOrderEid(workOrderId))
                    {
                        string msg2 = SysMsg.A0068;
                        ucMessageInfo.lblMessageInfo = msg2;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                        return;
                    }
                }

                //有选中行时弹出修改窗口
                if (gvWorkOrder.SelectedRow != null)
                {
                    // The edit popup opens only when a row is still selected on the server side.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShoWOEntry();", true);
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        //生产指令修改
        protected void ucAwsWorkOrderEdit_WoBatchEditSave()
        {
            try
            {
                if (gvWorkOrder.SelectedRow != null)
                {
                    var s = ucAwsWorkOrderEdit.Batch.Trim();
                    Mtd objMtd = new Mtd();
                    // Invalid batch text stops here with a message, before any ViewState is read.
                    if (!objMtd.isPosNum(s))
                    {
                        string msg = SysMsg.A0035;
                        ucMessageInfo.lblMessageInfo = msg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                        return;
                    }

                    if (ViewState["WorkOrderID"] == null)
                    {
                        return;
                    }

                    string state = ViewState["OrderState"].ToString();
                    // Finished orders are skipped without a message, matching the hidden edit link
                    // for such rows.
                    if (state == WorkOrderState.ProdEnd)
                    {
                        return;
                    }

                    string workOrderID = this.ViewState["WorkOrderID"].ToString();

                    int targetBatchNum = Int32.Parse(ucAwsWorkOrderEdit.Batch);

                    // The service checks the new target count against the order before any update
                    // is made.
                    if (!webManageService.awsIsTargetBatchNumOK(workOrderID, targetBatchNum))
                    {
                        string msg = SysMsg.A0037;
                        ucMessageInfo.lblMessageInfo = msg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                        return;
                    }

                    webManageService.awsUpdateWorkOrder(workOrderID, targetBatchNum);

                    ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);

                    // After the update the grid and sort list are rebound so the new count shows.
                    BindWorkOrder();
                    BindWorkOrder2();
                }
            }
            catch
            {
                throw;
            }
        }

        //生产指令 删除
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // With no row selected yet the empty string is sent to the service check.
                string strWorkOrderNo = this.ViewState["WorkOrderNo"] != null ? this.ViewState["WorkOrderNo"].ToString() : "";
                string bu_code = Mtd.BU_Code;
                int machineId = Convert.ToInt32(Session["MachineID"]);
                // The service decides whether deletion is allowed; on refusal the message is shown
                // and the confirm popup is closed.
                if (!webManageService.awsCanBeDeleteWorkOrder(bu_code, machineId, strWorkOrderNo))
                {
                    string str = SysMsg.A0027;
                    ucMessageInfo.lblMessageInfo = str;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    RunJSContent(UpdatePanel1, "CloseEditDiv('DelConfirmPopX');");

                    return;
                }

                if (gvWorkOrder.SelectedRow != null)
                {
                    string str = SysMsg.A0008;
                    ucDeleteConfirm.lblDelConfirmMsgText = string.Format(str, strWorkOrderNo);
                    // The confirm control is told which form raised it through this name.
                    ucDeleteConfirm.lblFrmNameText = "FormulaEntryDel";
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowDivWODele();", true);
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        /// <summary>
        /// Runs when the confirm dialog is accepted; it deletes the order whose number is in the
        /// first cell of the grid's current selected row.
        /// </summary>
        protected void ucDeleteConfirm_OKCompleted()
        {
            try
            {
                if (gvWorkOrder.SelectedRow != null)
                {
                    string strWorkOrderNo = this.ViewState["WorkOrderNo"].ToString();
                    if (gvWorkOrder.SelectedRow == null)
                        return;

                    int selectedIndex = gvWorkOrder.SelectedIndex;
                    string strWorkOrderNo2 = gvWorkOrder.Rows[selectedIndex].Cells[0].Text;
                    // The delete is keyed by business unit, machine and order number.
                    webManageService.awsDeleteWorkOrder(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), strWorkOrderNo2);
                    RunJSContent(UpdatePanel1, "CloseEditDiv('DelConfirmPopX');");

                    BindWorkOrder();
                    // Called directly with null arguments to copy the row now at the selected
                    // index into ViewState, so the stored id, number and state do not point at the
                    // deleted order.
                    gvWorkOrder_SelectedIndexChanged(null, null);
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        /// <summary>
        /// Cancel only closes the confirm popup; nothing is changed.
        /// </summary>
        protected void ucDeleteConfirm_CancelCompleted()
        {
            try
            {
                RunJSContent(UpdatePanel1, "CloseEditDiv('DelConfirmPopX');");
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        //生产指令 结束
        protected void btnWOEnd_Click(object sender, EventArgs e)
        {
            try
            {
                string strWorkOrderNo = this.ViewState["WorkOrderNo"] != null ? this.ViewState["WorkOrderNo"].ToString() : "";
                string bu_code = Mtd.BU_Code;
                int machineId = Convert.ToInt32(Session["MachineID"]);
                // The service decides whether the order can be ended; on refusal the message is
                // shown and the end popup is closed.
                if (!webManageService.awsCanBeEndWorkOrder(bu_code, machineId, strWorkOrderNo))
                {
                    string msg = SysMsg.A0044;
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    RunJSContent(UpdatePanel1, "CloseEditDiv('OrderEndPopX');");

                    return;
                }

                if (gvWorkOrder.SelectedRow != null)
                {
                    string msg = SysMsg.A0065;
                    ucWorkOrderEnd.lblOrderEndMsgtxt = string.Format(msg, strWorkOrderNo);
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowDivWOEnd();", true);
                }

            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        /// <summary>
        /// Ends the order using the stored selected index rather than SelectedRow, reading
        /// WorkOrderNo from data key 1.
        /// </summary>
        protected void ucWorkOrderEnd_OKCompleted()
        {
            try
            {
                if (this.ViewState["SelectedIndex"] == null)
                {
                    return;
                }
                int selectedIndex = (int)this.ViewState["SelectedIndex"];
                string strWorkOrderNo = gvWorkOrder.DataKeys[selectedIndex].Values[1].ToString();
                // Sends business unit, machine and order number to the service, then the popup is
                // closed and the grid rebound.
                webManageService.awsEndWorkOrder(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), strWorkOrderNo);
                RunJSContent(UpdatePanel1, "CloseEditDiv('OrderEndPopX');");

                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        /// <summary>
        /// Cancel only closes the end popup.
        /// </summary>
        protected void ucWorkOrderEnd_CancelCompleted()
        {
            try
            {
                RunJSContent(UpdatePanel1, "CloseEditDiv('OrderEndPopX');");
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }


        //生产指令
        protected void btnWOselect_Click(object sender, EventArgs e)
        {
            try
            {
                // Requires a selected row; ViewState Produce and WorkOrderNo are set by
                // gvWorkOrder_SelectedIndexChanged.
                if (gvWorkOrder.SelectedRow == null)
                    return;
                string strFormulaGUID = this.ViewState["Produce"].ToString();
                string strWorkOrderNo = this.ViewState["WorkOrderNo"].ToString();

                // Fetches the formula attached to the selected order for this machine and type,
                // and hands it to the formula view control before the popup opens.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(
                    webManageService.awsGetWorkOrderFormula(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strWorkOrderNo));
                ucAwsWorkOrderFormula.dtFormulaEntry = dt;


                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowDivGarameter();", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        //生产指令加载后台数据
        protected void ucAwsWorkOrderModSort_WoFormulaSort()
        {
            try
            {
                // The two orders' ids and sort values come from the sort control as text;
                // int.Parse throws on bad text and the catch shows it.
                int id = int.Parse(ucAwsWorkOrderModSort.ID);
                int id2 = int.Parse(ucAwsWorkOrderModSort.ID2);
                int sort = int.Parse(ucAwsWorkOrderModSort.Sort);
                int sort2 = int.Parse(ucAwsWorkOrderModSort.Sort2);

                // Both ids and both sort values go to the service in one call.
                webManageService.awsUpdateWorkOrderSort(id, id2, sort, sort2);

                BindWorkOrder();
                BindWorkOrder2();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        /// <summary>
        /// Same steps as ucAwsWorkOrderModSort_WoFormulaSort: parse the four values, update the
        /// sort through the service, then rebind both lists.
        /// </summary>
        protected void ucAwsWorkOrderModSort_WoFormulaModSort()
        {
            try
            {
                int id = int.Parse(ucAwsWorkOrderModSort.ID);
                int id2 = int.Parse(ucAwsWorkOrderModSort.ID2);
                int sort = int.Parse(ucAwsWorkOrderModSort.Sort);
                int sort2 = int.Parse(ucAwsWorkOrderModSort.Sort2);

                webManageService.awsUpdateWorkOrderSort(id, id2, sort, sort2);

                BindWorkOrder();
                BindWorkOrder2();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        //加载配方代码
        public void ucAwsWorkOrderAdd_FormulaCodeSelect()
        {
            try
            {
                // Loads the formula list for the add control's current group.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(
                    webManageService.awsGetFormula(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), ucAwsWorkOrderAdd.group));

                // Starts from the saved formula row index when it is non-negative, otherwise 0.
                int selectedIndex = 0;
                if (ViewState["FormulaSelectedIndex"] != null)
                {
                    if ((int)ViewState["FormulaSelectedIndex"] >= 0)
                    {
                        selectedIndex = (int)ViewState["FormulaSelectedIndex"];
                    }
                }


                string strWoEntryFormulaCode = ucAwsWorkOrderAdd.FormulaCode;
                if (!string.IsNullOrEmpty(strWoEntryFormulaCode))
                {
                    DataView dv = new DataView(dt);
                    // Escapes the search text for a DataView LIKE filter: quotes are doubled, and
                    // [, * and % are wrapped in brackets so they match literally; [ is replaced
                    // first so the brackets added after it are not escaped again. "A%1" becomes
                    // "A[%]1".
                    string strFilterValue = strWoEntryFormulaCode.Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
                    // Matches the text anywhere in either the code or the name column.
                    dv.RowFilter = string.Format("FormulaCode like '%{0}%' or FormulaName like '%{0}%'", strFilterValue);
                    ucAwsWorkOrderAdd.dvFormula = dv;

                    // No match clears the entry parameters and the chosen code so a stale formula
                    // is not left in the add form.
                    if (dv.Count == 0)
                    {
                        ucAwsWorkOrderAdd.dtFormulaEntry = null;
                        ucAwsWorkOrderAdd.FCode = string.Empty;
                    }

                    if (dv.Count == 1)
                    {
                        selectedIndex = 0;
                    }

                    // This registration uses the page type and an empty key, the same pair
                    // BindWorkOrder uses, so only the first of them added in one request is
                    // rendered; other scripts here use a new Guid key each time.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", string.Format("gvRowSelect('{0}',{1});", ucAwsWorkOrderAdd.formula, selectedIndex), true);
                }
                else
                {
                    // With no search text the whole list is bound unfiltered.
                    ucAwsWorkOrderAdd.dtFormula = dt;

                    if (dt.Rows.Count == 1)
                    {
                        selectedIndex = 0;
                    }

                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", string.Format("gvRowSelect('{0}',{1});", ucAwsWorkOrderAdd.formula, selectedIndex), true);
                }
            }
            catch
            {
                throw;
            }
        }

        //配方分组
        protected void ucAwsWorkOrderAdd_WoFormulaGroup()
        {
            try
            {
                // A group change reloads the formula list, which BindFormula filters by
                // ucAwsWorkOrderAdd.group.
                BindFormula();
            }
            catch
            {
                throw;
            }

        }
        //加载工艺参数
        protected void ucAwsWorkOrderAdd_FormulaEntry()
        {
            try
            {
                // Uses the GUID and code chosen in the add control to fetch that formula's entry
                // parameters.
                string strFormulaGUID = ucAwsWorkOrderAdd.GUID;
                string strFormulaCode = ucAwsWorkOrderAdd.HFCode;

                DataTable dt = JsonConvert.DeserializeObject<DataTable>(
                    webManageService.awsGetFormulaEntryParam(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strFormulaGUID, strFormulaCode));
                ucAwsWorkOrderAdd.dtFormulaEntry = dt;

                // The table is kept in ViewState so ucAwsWorkOrderAdd_WoAddSave can check it has
                // rows on a later postback.
                ViewState["FormulaEntryInfo"] = dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the formula groups for the current business unit and session machine as a
        /// DataTable.
        /// </summary>
        public DataTable GetFormulaGroupData()
        {
            return JsonConvert.DeserializeObject<DataTable>(
                webManageService.awsGetFormulaGroup(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));
        }

        //加载配方组
        public void BindFormulaGroup()
        {
            try
            {
                DataTable dtGroup = GetFormulaGroupData();

                ucAwsWorkOrderAdd.dtGroup = dtGroup;


            }
            catch
            {
                throw;
            }
        }

        //加载生产指令
        public void BindWorkOrder()
        {
            try
            {
                // A missing flag is treated as the default query.
                bool isDefault = true;
                if (ViewState["isDefault"] != null)
                {
                    isDefault = (bool)ViewState["isDefault"];
                }

                string strPNo = txtProductNo.Text.Trim();
                // Whole days are covered by adding the start and end of day: "2024-01-08" becomes
                // 00:00:00 through 23:59:59; text that does not parse throws to the caller.
                DateTime? orderDateFrom = Convert.ToDateTime(txtOrderDateFrom.Text + " 00:00:00");
                DateTime? orderDateTo = Convert.ToDateTime(txtOrderDateTo.Text + " 23:59:59");
                //订单状态
                List<string> lstState = new List<string>();
                // Only checked states are sent; with none checked the list is empty and is still
                // sent as a JSON array.
                if (chkUnProd.Checked) lstState.Add(WorkOrderState.UnProd);
                if (chkProding.Checked) lstState.Add(WorkOrderState.Proding);
                if (chkProdEnd.Checked) lstState.Add(WorkOrderState.ProdEnd);
                DataTable dtWorkOrder = JsonConvert.DeserializeObject<DataTable>(
                    webManageService.awsGetWorkOrder(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strPNo, orderDateFrom, orderDateTo, JsonConvert.SerializeObject(lstState), isDefault));

                //生产指令绑定
                gvWorkOrder.DataSource = dtWorkOrder;
                // Key order must stay id, WorkOrderNo, OrderState, since other handlers read
                // DataKeys by position.
                gvWorkOrder.DataKeyNames = new string[] { "id", "WorkOrderNo", "OrderState" };
                gvWorkOrder.DataBind();

                int selectedIndex = 0;
                if (ViewState["SelectedIndex"] != null)
                {
                    if ((int)ViewState["SelectedIndex"] >= 0)
                    {
                        selectedIndex = (int)ViewState["SelectedIndex"];
                    }
                }

                // A saved index past the end falls back to 0: saved index 5 with 3 rows gives 0,
                // and 0 is saved back.
                if (selectedIndex >= gvWorkOrder.Rows.Count)
                {
                    ViewState["SelectedIndex"] = 0;
                    selectedIndex = 0;
                }



                // The row is reselected on the client by index after every rebind.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", string.Format("gvRowSelect('{0}',{1});", gvWorkOrder.ClientID, selectedIndex), true);
                gv = gvWorkOrder;

            }
            catch
            {
                throw;
            }
        }
        //加载配方
        public void BindFormula()
        {
            try
            {
                string strFormulaData = "";
                // Mtd.FormulaNeedVerify picks between awsGetFormula2 and awsGetFormula; both take
                // the same arguments including the add control's group.
                if (Mtd.FormulaNeedVerify)
                {
                    strFormulaData = webManageService.awsGetFormula2(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), ucAwsWorkOrderAdd.group);

                }
                else
                {
                    strFormulaData = webManageService.awsGetFormula(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), ucAwsWorkOrderAdd.group);
                }

                DataTable dt = JsonConvert.DeserializeObject<DataTable>(strFormulaData);

                ucAwsWorkOrderAdd.dtFormula = dt;

                // Row selection script is only sent when there is at least one formula.
                if (dt.Rows.Count > 0)
                {
                    int selectedIndex = 0;
                    if (ViewState["FormulaSelectedIndex"] != null)
                    {
                        if ((int)ViewState["FormulaSelectedIndex"] >= 0)
                        {
                            selectedIndex = (int)ViewState["FormulaSelectedIndex"];
                        }
                    }

                    // Same fallback as in BindWorkOrder: a saved index past the end becomes 0.
                    if (selectedIndex >= dt.Rows.Count)
                    {
                        ViewState["FormulaSelectedIndex"] = 0;
                        selectedIndex = 0;
                    }
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), string.Format("gvRowSelect('{0}',{1});", ucAwsWorkOrderAdd.formula, selectedIndex), true);
                }
                // Clears the entry parameter grid on every rebind, so a formula must be picked
                // again to load its parameters.
                ucAwsWorkOrderAdd.dtFormulaEntry = null;

                // The bound formula table is kept in ViewState.
                ViewState["FormulaInfo"] = dt;
            }
            catch
            {
                throw;
            }
        }

        //生产指令
        public void BindWorkOrder2()
        {
            try
            {
                //顺序调整
                DataTable dtWorkOrder = JsonConvert.DeserializeObject<DataTable>(
                    webManageService.awsGetWorkOrder(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), "", null, null, "", true));
                // With no orders at all the sort control keeps whatever table it had before.
                if (dtWorkOrder.Rows.Count <= 0)
                {
                    return;
                }
                DataView dv2 = new DataView(dtWorkOrder);
                // Only rows whose OrderState equals 1 go to the sort control.
                dv2.RowFilter = "OrderState=1";
                DataTable dtWo = dv2.ToTable();
                ucAwsWorkOrderModSort.dtWorkOrder = dtWo;
            }
            catch
            {
                throw;
            }
        }

        //模态窗口关闭事件
        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                // Closes the message popup and scrolls the formula list back on the client.
                RunJSContent(UpdatePanel1, "CloseEditDiv('MessagePopX');");
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollbacks('divFormula');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        //显示提示信息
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

        /// <summary>
        /// 批次修改隐藏的选项卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void EmptyBtn_Click(object sender, EventArgs e)
        {   //判断是批次更改还是添加状态

            // The hidden field tells which popup is being reset: "WorkOrderModBatch" restores the
            // edit box to the selected row's batch text, any other value clears the add form.
            if (hideValue.Value == "WorkOrderModBatch")
            {
                ucAwsWorkOrderEdit.Batch = this.ViewState["Batch"] != null ? this.ViewState["Batch"].ToString() : "";
            }
            else
            {
                // Clearing the code makes ucAwsWorkOrderAdd_FormulaCodeSelect take its unfiltered
                // branch and rebind the full formula list.
                ucAwsWorkOrderAdd.Batch = "";
                ucAwsWorkOrderAdd.FormulaCode = "";
                ucAwsWorkOrderAdd_FormulaCodeSelect();
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "delCookies();", true);

            }
        }

    }
}
