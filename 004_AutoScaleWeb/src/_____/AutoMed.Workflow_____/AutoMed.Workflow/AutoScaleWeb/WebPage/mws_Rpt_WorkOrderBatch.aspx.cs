/*
 * Builds a report page that lists the work orders weighed on the current machine within a time
 * window. The user picks a work order and one of its completed batches, and the page then shows
 * that batch's timings, weighing records, alarms and process data, a printable report, and curve
 * charts. Page_Load fills the filter lists and runs the first query. A grid row selection flows to
 * BindBatchComboBox, BindWOInfo and BindBatchs. The report, graph and comparison handlers share
 * the selection through ViewState keys and hidden fields. Service results arrive as JSON, are
 * deserialized into DataTables, and are shown through startup scripts registered against
 * UpdatePanel1.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using System.Data;
using System.IO;
using AutoScaleWeb.Model;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Common;


namespace AutoScaleWeb.WebPage
{
    /// <summary>
    /// 重量管理 -- 单工单批次报表
    /// </summary>
    public partial class mws_Rpt_WorkOrderBatch : page_template.BasePage
    {
        #region 页面初始化 局部刷新事件

        /// <summary>
        /// Does its work only on the first request. It sets the default window to today
        /// 00:00–23:59, seeds the ViewState keys that later handlers read (some with a direct cast
        /// or ToString), and binds the filter lists and the work-order grid. Postbacks pass through
        /// untouched and leave the work to the control event handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {                
                if (!IsPostBack)
                {
                    // 默认查询日期当天
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    // WeighFromDate keeps the start of the window so a shift choice can add its
                    // minute offsets to it. ddlDateRange_SelectedIndexChanged rewrites it whenever
                    // the range changes.
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    // Lets the first date-range change after load skip the automatic search;
                    // ddlDateRange_SelectedIndexChanged flips it to false.
                    ViewState["IsFirstQueryFlag"] = true;
                    // -1 means no row has been chosen yet. BindBatchWorkOrder treats any negative
                    // value as row 0 when it tells the browser which row to highlight.
                    ViewState["WOSelectedIndex"] = -1;
                    ViewState["WorkOrderNo"] = "";
                    ViewState["LineID"] = "";
                    // Msg must exist as a string because lnkMsg_Click calls ToString on it without
                    // a null check.
                    ViewState["Msg"] = "";

                    // When the machine is not started, the search, print and comparison buttons
                    // are hidden and a message popup opens. The return then skips every list
                    // binding and the first work-order query.
                    if (!IsMachineStart())
                    {
                        btnSearch_S.Visible = false;
                        btnPrint_P.Visible = false;
                        btnQueryCurveComparison.Visible = false;
                        string Msg = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = Msg;
                        // A fresh Guid key keeps this registration from colliding with any other
                        // script registered under the same type in the same request, so it is
                        // never dropped as a duplicate.
                        ScriptManager.RegisterStartupScript(
                                      UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                      "ShowMessageBtn();",
                                      true);
                        return;
                    }

                    // 绑定时间段
                    BindDateRange();
                    // 绑定班次
                    BindShiftEntry();
                    // The curve-type list, which feeds the curve comparison query, is only filled
                    // when automatic control is on.
                    if (Mtd.UseAutomaticControl)
                    {
                        // 曲线工艺参数
                        BindCurveType();
                    }
                    // 查询单工单批次
                    BindBatchWorkOrder();
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in the first load is passed as text to ShowSysMsg, so the
                // exception does not escape the page.
                ShowSysMsg(ex.Message);
            }
        }

        /// <summary>
        /// Runs after every load, both the first request and postbacks, and re-issues divBatchShow
        /// when automatic control is on. A full first render can use ClientScript, but a partial
        /// postback needs ScriptManager with UpdatePanel1 for the script to reach the browser.
        /// </summary>
        protected void Page_LoadComplete(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    if(Mtd.UseAutomaticControl)
                    {
                        ClientScript.RegisterStartupScript(ClientScript.GetType(), "", "divBatchShow();", true);
                    }
                }
                else
                {
                    if (Mtd.UseAutomaticControl)
                    {
                        ScriptManager.RegisterStartupScript(
                                      UpdatePanel1, this.Page.GetType(), "",                                      
                                      "divBatchShow();",
                                      true);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
            }
        }

        /// <summary>
        /// 时间段选项更改
        /// </summary>
        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Resets both time boxes to whole days from the chosen range, stores the new start
            // day, and sets the shift list back to its first entry, because times taken from an
            // earlier shift no longer apply.
            try
            {
                // 选择“日期段” 更改查询日期，否则为默认查询当天
                int drValue = int.Parse(ddlDateRange.SelectedValue.ToString());
                // Choosing N covers N calendar days ending today. For example, 7 gives midnight
                // six days ago through today 23:59, and 1 gives today only. The value is parsed
                // with int.Parse, so the list's codes must be integers.
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(drValue - 1)).Date.ToString("yyyy-MM-dd 00:00");
                // The date math lands on 23:59:59 today, and the format string then writes the
                // time as the literal 23:59.
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");

                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                ddlShiftEntry.SelectedIndex = 0;

                // The first change after the page loads only flips the flag. Every later change
                // runs the search at once by calling btnSearch_S_Click with null arguments.
                if ((bool)ViewState["IsFirstQueryFlag"])
                {
                    ViewState["IsFirstQueryFlag"] = false;
                }
                else
                {
                    btnSearch_S_Click(null, null);
                }

            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
            }
        }

        /// <summary>
        /// 班次选项更改
        /// </summary>
        protected void ddlShiftEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // ShiftEntryInfo is set only by BindShiftEntry on the first load, so without it
                // there are no shift times to look up and the boxes stay as they are.
                if (ViewState["ShiftEntryInfo"] == null)
                    return;
                DataTable dtShiftEntry = (DataTable)ViewState["ShiftEntryInfo"];
                if (dtShiftEntry.Rows.Count > 0)
                {
                    // A selected value of "0" is treated as no particular shift and leaves the
                    // window unchanged.
                    if (ddlShiftEntry.SelectedValue.ToString() != "0")
                    {
                        int cmbShiftEntryValue = Convert.ToInt32(ddlShiftEntry.SelectedValue.ToString());
                        // Finds the shift row whose id equals the chosen value. The id and minute
                        // columns are read with Field<long>, so the deserialized table must store
                        // them as Int64 or the cast throws into the catch.
                        var result = (from p in dtShiftEntry.AsEnumerable()
                                      where p.Field<long>("id") == cmbShiftEntryValue
                                      select p);
                        if (result != null && result.ToList().Count > 0)
                        {
                            long StartTimeMinutes = 0;
                            StartTimeMinutes = result.FirstOrDefault().Field<long>("StartTimeMinutes");
                            long EndTimeMinutes = 0;
                            EndTimeMinutes = result.FirstOrDefault().Field<long>("EndTimeMinutes");
                            // Both times are minute offsets from the stored start day. With a
                            // start day at 00:00, offsets 480 and 1200 give 08:00 and 20:00 that
                            // day. An end offset of 1800 moves the end to 06:00 on the next day.
                            // Both offsets apply to the start of the range, not to today.
                            txtWeighTimeFrom.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes(StartTimeMinutes).ToString("yyyy-MM-dd HH:mm");
                            txtWeighTimeTo.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes(EndTimeMinutes).ToString("yyyy-MM-dd HH:mm");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        protected void btnSearch_S_Click(object sender, EventArgs e)
        {
            try
            {
                // Reruns the work-order query with the current filter boxes. The date-range
                // handler also calls this handler directly with null arguments.
                BindBatchWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 预览
        /// </summary>
        protected void btnPrint_P_Click(object sender, EventArgs e)
        {
            try
            {
                // The report control is filled first. The preview popup opens only when both a
                // work order and a batch are selected, which are the same conditions under which
                // BindBatchReport fetches data.
                BindBatchReport();
                string workorderno = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                string batchstring = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";
                if (string.IsNullOrWhiteSpace(workorderno) || string.IsNullOrWhiteSpace(batchstring))
                {
                    return;
                }
                ScriptManager.RegisterStartupScript(
                       UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                       "ShowWOBatchReport();",
                       true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Copies the current work order, batch and formula into the first comparison slot. The
        /// boxes stay editable, and btnQueryCurveComparison_Click later reads the slot from them.
        /// </summary>
        protected void btnCurve1Assignment_Click(object sender, EventArgs e)
        {
            try
            {
                string workorderno = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                string batchstring = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";
                txtWorkOrderNo1.Text = workorderno;
                txtBatch1.Text = batchstring;
                hidFormulaCode1.Value = hidFormulaCode.Value;
                hidFormulaName1.Value = hidFormulaName.Value;
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Fills the second comparison slot from the current selection in the same way, which
        /// allows two batches of one work order or batches from two work orders to be set side by
        /// side.
        /// </summary>
        protected void btnCurve2Assignment_Click(object sender, EventArgs e)
        {
            try
            {
                string workorderno = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                string batchstring = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";
                txtWorkOrderNo2.Text = workorderno;
                txtBatch2.Text = batchstring;
                hidFormulaCode2.Value = hidFormulaCode.Value;
                hidFormulaName2.Value = hidFormulaName.Value;
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 查询批次曲线对比
        /// </summary>
        protected void btnQueryCurveComparison_Click(object sender, EventArgs e)
        {
            // Checks the two slots in a fixed order: work order 1, work order 2, batch 1, batch 2,
            // then that the pair differs. It stops at the first failure by storing the message in
            // ViewState, focusing the offending box and showing the message through lnkMsg_Click.
            // Only a fully valid pair reaches the comparison control.
            try
            {
                string Msg = "";
                var workorderno1 = txtWorkOrderNo1.Text.Trim();
                var workorderno2 = txtWorkOrderNo2.Text.Trim();
                var fcode1 = hidFormulaCode1.Value;
                var fname1 = hidFormulaName1.Value;
                var fcode2 = hidFormulaCode2.Value;
                var fname2 = hidFormulaName2.Value;
                int b1 = 0;
                int b2 = 0;
                // 空校验
                if (string.IsNullOrEmpty(workorderno1))
                {
                    // A0048 is formatted with the label text, so the message names whichever work
                    // order field is empty.
                    Msg = string.Format(SysMsg.A0048, lblWorkOrder1.Text);
                    ViewState["Msg"] = Msg;
                    txtWorkOrderNo1.Focus();
                    // The onfocus handler selects the box's content so the user can type over the
                    // bad value directly.
                    txtWorkOrderNo1.Attributes.Add("onfocus", "this.select();");
                    lnkMsg_Click(null, null);
                    return;
                }
                if (string.IsNullOrEmpty(workorderno2))
                {
                    Msg = string.Format(SysMsg.A0048, lblWorkOrder2.Text);
                    ViewState["Msg"] = Msg;
                    txtWorkOrderNo2.Focus();
                    txtWorkOrderNo2.Attributes.Add("onfocus", "this.select();");
                    lnkMsg_Click(null, null);
                    return;
                }
                // Each batch box must hold an integer. An empty box or text such as "3a" fails
                // here, while " 4 " passes because it is trimmed first.
                if ((!int.TryParse(txtBatch1.Text.Trim(), out b1)))
                {
                    Msg = SysMsg.A0039;
                    ViewState["Msg"] = Msg;
                    txtBatch1.Focus();
                    txtBatch1.Attributes.Add("onfocus", "this.select();");
                    lnkMsg_Click(null, null);
                    return;
                }
                if ((!int.TryParse(txtBatch2.Text.Trim(), out b2)))
                {
                    Msg = SysMsg.A0039;
                    ViewState["Msg"] = Msg;
                    txtBatch2.Focus();
                    txtBatch2.Attributes.Add("onfocus", "this.select();");
                    lnkMsg_Click(null, null);
                    return;
                }
                // Comparing a batch with itself is refused. Work order W1 batch 3 against W1 batch
                // 3 stops here, while W1 batch 3 against W1 batch 4, or against W2 batch 3,
                // passes.
                if (workorderno1 == workorderno2 && b1 == b2)
                {
                    Msg = SysMsg.A0049;
                    ViewState["Msg"] = Msg;
                    txtBatch2.Focus();
                    txtBatch2.Attributes.Add("onfocus", "this.select();");
                    lnkMsg_Click(null, null);
                    return;
                }
                // The comparison control receives both slots, the chosen curve type code and its
                // display text before any curve data is fetched.
                ucMWOBatchCurveComparison._WorkOrderNo1 = workorderno1;
                ucMWOBatchCurveComparison._WorkOrderNo2 = workorderno2;
                ucMWOBatchCurveComparison._FCode1 = fcode1;
                ucMWOBatchCurveComparison._FCode2 = fcode2;
                ucMWOBatchCurveComparison._FName1 = fname1;
                ucMWOBatchCurveComparison._FName2 = fname2;
                ucMWOBatchCurveComparison._Batch1 = b1.ToString();
                ucMWOBatchCurveComparison._Batch2 = b2.ToString();
                ucMWOBatchCurveComparison._CurveType = ddlCurveType.SelectedValue;
                ucMWOBatchCurveComparison._CurveTypeText = ddlCurveType.SelectedItem.Text;

                // CurveISNull loads both series and has already shown its own message when it
                // returns false, so this branch only stops.
                if (!CurveISNull())
                {
                    return;
                }
                ucMWOBatchCurveComparison.BindBatchCurveComparison();
                string str = string.Empty;
                // Without automatic control str stays empty, and the registered script is just
                // ShowWOBatchCurveComparison().
                if (Mtd.UseAutomaticControl)
                {
                    str = "divBatchShow();";
                }
                ScriptManager.RegisterStartupScript(
                         UpdatePanel1, this.Page.GetType(), "",
                         string.Format(str+"ShowWOBatchCurveComparison()"
                                      ),
                         true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 显示提示信息
        /// </summary>
        protected void lnkMsg_Click(object sender, EventArgs e)
        {
            // Shows whatever message the caller last put in ViewState["Msg"]. The validation steps
            // call this handler directly with null arguments after setting that key.
            ucMessageInfo.lblMessageInfo = ViewState["Msg"].ToString();
            ScriptManager.RegisterStartupScript(
                         UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                         "ShowMessageInfo();",
                         true);
        }

        /// <summary>
        /// 加载批次曲线
        /// </summary>
        protected void btnBatchCurve_Click(object sender, EventArgs e)
        {
            try
            {
                // The graph control is loaded before any checks. The pressure curve for the
                // selected work order and batch is then fetched only to test whether any values
                // exist, and an empty result shows a message instead of opening the graph popup.
                BindBatchCurveGraph();

                var workorderno = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                var batchstring = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";
                if (string.IsNullOrWhiteSpace(workorderno) || string.IsNullOrWhiteSpace(batchstring))
                {
                    return;
                }
                else
                {
                    // Only the row count of this result is used; the curve type is fixed to
                    // Pressure here whatever ddlCurveType shows.
                    object objresult = webManageService.mwsGetCurveValues("Pressure", Mtd.BU_Code,Convert.ToInt32(Session["MachineID"]), workorderno, batchstring);
                    DataTable dtResult = JsonConvert.DeserializeObject<DataTable>(objresult.ToString());

                    if (dtResult.Rows.Count < 1)
                    {
                        string _Msg = SysMsg.A0055;
                        ucMessageInfo.lblMessageInfo = _Msg;
                        ScriptManager.RegisterStartupScript(
                                      UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                      "ShowMessageBtn();",
                                      true);
                        return;
                    }
                }
                ScriptManager.RegisterStartupScript(
                       UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                       "ShowWOBatchCurveGraph();",
                       true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }


        /// <summary>
        /// 目标工单 gridview预渲染事件
        /// </summary>
        protected void gvWorkOrder_PreRender(object sender, EventArgs e)
        {
            try
            {
                // The work-order grid's extra header row is built before rendering on every
                // request, because rebinding recreates the grid's rows.
                CreateHeaderRow(gvWorkOrder);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 目标工单 gridview点页码
        /// </summary>    
        protected void gvWorkOrder_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                // A page index of -3 means jump to the page typed in the pager box, whose text is
                // 1-based. Any other value is used as the target page. The result is clamped, so 0
                // or a negative number gives the first page and a number past the end gives the
                // last; typing 9 with 5 pages gives index 4.
                GridView gv = (sender as GridView);
                int pageIndex = 0;
                if (e.NewPageIndex == -3)
                {
                    TextBox txtPageIndex = null;
                    GridViewRow gvr = gv.BottomPagerRow;
                    if (gvr != null)
                    {
                        txtPageIndex = (gvr.FindControl("ucGridViewPage").FindControl("txtNewPageIndex") as TextBox);
                    }
                    if (txtPageIndex != null)
                    {
                        pageIndex = int.Parse(txtPageIndex.Text) - 1;
                    }
                }
                else
                {
                    pageIndex = e.NewPageIndex;
                }
                pageIndex = pageIndex < 0 ? 0 : pageIndex;
                pageIndex = pageIndex >= gv.PageCount ? gv.PageCount - 1 : pageIndex;
                gv.PageIndex = pageIndex;

                // The highlighted row is reset to the first row of the new page before the grid is
                // rebound from the service.
                ViewState["WOSelectedIndex"] = 0;
                BindBatchWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 目标工单 gridview数据绑定
        /// </summary>        
        protected void gvWorkOrder_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    // Makes each data row clickable. The onclick posts back the grid's Select$
                    // command with the row index, which raises gvWorkOrder_SelectedIndexChanged.
                    e.Row.Attributes["style"] = "Cursor:pointer";

                    string refStr = Page.ClientScript.GetPostBackClientHyperlink
                        ((sender as GridView), "Select$" + e.Row.RowIndex);
                    // Only plain, alternate and selected rows get the click handler; rows in any
                    // other state, such as edit, are left without it.
                    if (e.Row.RowState == DataControlRowState.Normal ||
                        e.Row.RowState == DataControlRowState.Alternate ||
                        e.Row.RowState == DataControlRowState.Selected ||
                        e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected)
                        )
                    {
                        e.Row.Attributes.Add("onclick", refStr);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 目标工单 gridview行选中
        /// </summary>        
        protected void gvWorkOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Records the chosen work order in ViewState and the hidden fields, rebuilds the
                // batch list from the row's completed count, and then refreshes the batch details
                // and the graph parameters in that order.
                if (gvWorkOrder.SelectedRow == null)
                {
                    return;
                }
                GridViewRow gvr = gvWorkOrder.SelectedRow;
                int SelectedIndex = gvWorkOrder.SelectedIndex;
                // The index is kept so that a later rebind, such as a new search, can highlight
                // the same row again.
                ViewState["WOSelectedIndex"] = SelectedIndex;
                // WorkOrderNo comes from the DataKeys set in BindBatchWorkOrder. LineID comes from
                // a hidden field in the row template, and ViewState keeps its old value if that
                // field is not found.
                string strWorkorderNo = gvWorkOrder.SelectedDataKey.Values["WorkOrderNo"].ToString();
                ViewState["WorkOrderNo"] = strWorkorderNo;
                HiddenField hidLineID = (HiddenField)gvr.FindControl("hidLineID");
                string lineid = string.Empty;
                if (hidLineID != null)
                {
                    lineid = hidLineID.Value;
                    ViewState["LineID"] = lineid;
                }
                // Formula code, formula name and target batch count are read from cells 1, 2 and
                // 5, with the &nbsp; that an empty bound cell renders removed. These positions
                // must match the grid's column layout.
                hidFormulaCode.Value = gvr.Cells[1].Text.Replace("&nbsp;", "");
                hidFormulaName.Value = gvr.Cells[2].Text.Replace("&nbsp;", "");
                hidTargetBatchNum.Value = gvr.Cells[5].Text.Replace("&nbsp;", "");
                // Cell 6 holds the completed batch count, which sets the size of the batch list. A
                // value of 4 gives choices 1 to 4, and blank text gives 0 and an empty list.
                var cmpBatch = gvWorkOrder.Rows[SelectedIndex].Cells[6].Text;
                int complatedbatch = 0; 
                if (!string.IsNullOrWhiteSpace(cmpBatch))
                {
                    complatedbatch = Convert.ToInt32(cmpBatch);
                }

                if (!string.IsNullOrWhiteSpace(strWorkorderNo))
                {
                    // The batch list is rebuilt only when the row carries a work order number.
                    // BindWOInfo and BindBatchs then read whatever the list has selected.
                    BindBatchComboBox(complatedbatch);
                }

                BindWOInfo();
                BindBatchs();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Changing the batch refreshes the batch details and the graph parameters for the same
        /// work order, with no new work-order query.
        /// </summary>
        protected void ddlBatch_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindWOInfo();
                BindBatchs();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void gvWeighingRecord_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Builds the weighing-record grid's extra header row before it renders.
                CreateHeaderRow(gvWeighingRecord);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void gvWeighingError_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Builds the alarm grid's extra header row before it renders.
                CreateHeaderRow(gvWeighingError);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void gvProcess_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Calls CreateHeaderRow on the process grid before it renders; its two-row column
                // headings come from gvProcess_RowCreated.
                CreateHeaderRow(gvProcess);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void gvProcess_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // Replaces the process grid's header with a two-row header. Cells 0–4 and 14 span both
            // rows, and cells 5–13 each span two columns. CreateGvColTitle then appends 9 pairs of
            // sub-headings that sit under those nine grouped cells.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                // 清除所有的单元格，包括默认的列              
                TableCellCollection tcHeader = e.Row.Cells;
                // Clearing removes the cells the grid generated, so the indices used below start
                // at 0 and must follow the order of the Add calls.
                tcHeader.Clear();
                tcHeader.Add(new TableHeaderCell());
                tcHeader[0].RowSpan = 2;
                tcHeader[0].Text = B_MultiLanguage.GetLanguageWordBankText("W0212");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[1].RowSpan = 2;
                tcHeader[1].Text = B_MultiLanguage.GetLanguageWordBankText("W0107");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[2].RowSpan = 2;
                tcHeader[2].Text = B_MultiLanguage.GetLanguageWordBankText("W0100");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[3].RowSpan = 2;
                tcHeader[3].Text = B_MultiLanguage.GetLanguageWordBankText("W0101");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[4].RowSpan = 2;
                tcHeader[4].Text = B_MultiLanguage.GetLanguageWordBankText("W0184");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[5].ColumnSpan = 2;
                tcHeader[5].Text = B_MultiLanguage.GetLanguageWordBankText("W0185");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[6].ColumnSpan = 2;
                tcHeader[6].Text = B_MultiLanguage.GetLanguageWordBankText("W0169");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[7].ColumnSpan = 2;
                tcHeader[7].Text = B_MultiLanguage.GetLanguageWordBankText("W0171");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[8].ColumnSpan = 2;
                tcHeader[8].Text = B_MultiLanguage.GetLanguageWordBankText("W0170");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[9].ColumnSpan = 2;
                tcHeader[9].Text = B_MultiLanguage.GetLanguageWordBankText("W0167");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[10].ColumnSpan = 2;
                tcHeader[10].Text = B_MultiLanguage.GetLanguageWordBankText("W0168");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[11].ColumnSpan = 2;
                tcHeader[11].Text = B_MultiLanguage.GetLanguageWordBankText("W0061");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[12].ColumnSpan = 2;
                tcHeader[12].Text = B_MultiLanguage.GetLanguageWordBankText("W0062");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[13].ColumnSpan = 2;
                tcHeader[13].Text = B_MultiLanguage.GetLanguageWordBankText("W0063");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[14].RowSpan = 2;
                // The last cell's text closes the cell and the row and opens a new row, so the
                // cells added after it render as the second header row. This depends on
                // TableCell.Text being written without HTML encoding.
                tcHeader[14].Text = B_MultiLanguage.GetLanguageWordBankText("W0060") + "</th></tr><tr>";

                // Adds 9 pairs starting at index 15, one pair under each of the nine two-column
                // groups at indices 5 to 13.
                CreateGvColTitle(tcHeader, 15, 9);
            }
        }
        #endregion

        #region 页面功能

        /// <summary>
        /// 绑定参数
        /// </summary>
        public void BindBatchs()
        {
            // Both selection handlers call this after BindWOInfo, so the graph control holds the
            // current work order, batch and formula when btnBatchCurve_Click asks it to load. An
            // empty batch list yields an empty batch string.
            ucMWOBatchCurveGraph._WorkOrderNo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
            ucMWOBatchCurveGraph._Batch = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";
            ucMWOBatchCurveGraph._FCode = hidFormulaCode.Value.ToString();
            ucMWOBatchCurveGraph._FName = hidFormulaName.Value.ToString();
        }

        /// <summary>
        /// 绑定本工单批次 批次曲线
        /// </summary>
        public void BindBatchCurveGraph()
        {
            // Moves the cursor back to position 0 only when ChartGetDataAdLoad reports true.
            if (ucMWOBatchCurveGraph.ChartGetDataAdLoad())
            {
                ucMWOBatchCurveGraph.chartCurveGraph_CursorPositionChanging(0);
            }
        }

        /// <summary>
        /// 绑定时间段
        /// </summary>
        public void BindDateRange()
        {
            try
            {
                // The date-range choices come from a word list, with WordCode as the value.
                // ddlDateRange_SelectedIndexChanged parses that code as a day count.
                object objResult = webManageService.mwsGetWords("DateRange", 3);
                DataTable dtWords = JsonConvert.DeserializeObject<DataTable>(objResult.ToString());
                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = dtWords;
                ddlDateRange.DataBind();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 绑定班次
        /// </summary>
        public void BindShiftEntry()
        {
            try
            {
                // The shift table is kept in ViewState so ddlShiftEntry_SelectedIndexChanged can
                // read each shift's minute offsets on later postbacks without calling the service
                // again. This works because DataTable is serializable.
                object objResult = webManageService.mwsGetShiftEntryByDate(Mtd.BU_Code,Convert.ToInt32(Session["MachineID"]));
                DataTable dtShiftEntry = JsonConvert.DeserializeObject<DataTable>(objResult.ToString());

                ViewState["ShiftEntryInfo"] = dtShiftEntry;
                ddlShiftEntry.DataTextField = "ShiftName";
                ddlShiftEntry.DataValueField = "id";
                ddlShiftEntry.DataSource = dtShiftEntry;
                ddlShiftEntry.DataBind();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 绑定曲线类型
        /// </summary>
        public void BindCurveType()
        {
            try
            {
                // The five curve type codes are fixed. Only their display names come from the word
                // bank, in the language held in Session["language"], which must be set or the
                // ToString call throws.
                DataTable redt = new DataTable();
                redt.Columns.Add("CurveTypeCode", typeof(string));
                redt.Columns.Add("CurveTypeName", typeof(string));

                DataRow dr;
                dr = redt.NewRow();
                dr["CurveTypeCode"] = "Pressure";
                dr["CurveTypeName"] = B_MultiLanguage.GetLanguageWordBankText("W0577", Session["language"].ToString());
                redt.Rows.Add(dr);
                dr = redt.NewRow();
                dr["CurveTypeCode"] = "Speed";
                dr["CurveTypeName"] = B_MultiLanguage.GetLanguageWordBankText("W0578", Session["language"].ToString());
                redt.Rows.Add(dr);
                dr = redt.NewRow();
                dr["CurveTypeCode"] = "Temperature";
                dr["CurveTypeName"] = B_MultiLanguage.GetLanguageWordBankText("W0579", Session["language"].ToString());
                redt.Rows.Add(dr);
                dr = redt.NewRow();
                dr["CurveTypeCode"] = "Power";
                dr["CurveTypeName"] = B_MultiLanguage.GetLanguageWordBankText("W0580", Session["language"].ToString());
                redt.Rows.Add(dr);
                dr = redt.NewRow();
                dr["CurveTypeCode"] = "Current";
                dr["CurveTypeName"] = B_MultiLanguage.GetLanguageWordBankText("W0581", Session["language"].ToString());
                redt.Rows.Add(dr);

                ddlCurveType.DataValueField = "CurveTypeCode";
                ddlCurveType.DataTextField = "CurveTypeName";
                ddlCurveType.DataSource = redt;
                ddlCurveType.DataBind();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 查询单工单批次
        /// </summary>
        public void BindBatchWorkOrder()
        {
            try
            {
                // Reads the filter boxes, queries the work orders, rebinds the grid and registers
                // a script that highlights a row in the browser. The time boxes are parsed with
                // Convert.ToDateTime, so text that is not a date throws and reaches the caller's
                // catch.
                var workorderno=txtWorkOrderNo.Text.Trim();
                DateTime dtWeighFrom = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime dtWeighTo = Convert.ToDateTime(txtWeighTimeTo.Text);
                var formulacode=txtFormulaCode.Text.Trim();
                Object objResult = webManageService.mwsGetBatchWorkOrder(Mtd.BU_Code,Convert.ToInt32(Session["MachineID"]), workorderno, formulacode, dtWeighFrom, dtWeighTo);
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(objResult.ToString());
                DataTable dtResult = dt;
                // Sets the row to highlight. A missing or negative value gives 0, a single result
                // row forces 0, and a value past the end is pulled back to the last row; 7 with 5
                // rows gives 4.
                int WOSelectedIndex = 0;
                if (this.ViewState["WOSelectedIndex"] != null)
                {
                    if ((int)this.ViewState["WOSelectedIndex"] >= 0)
                    {
                        WOSelectedIndex = (int)this.ViewState["WOSelectedIndex"];
                    }
                }
                gvWorkOrder.AutoGenerateColumns = false;
                gvWorkOrder.DataSource = dtResult;
                // Both WorkOrderNo and LineID are data keys. gvWorkOrder_SelectedIndexChanged
                // reads WorkOrderNo from them.
                gvWorkOrder.DataKeyNames = new string[] { "WorkOrderNo", "LineID" };
                gvWorkOrder.DataBind();

                if (dtResult.Rows.Count == 1)
                {
                    WOSelectedIndex = 0;
                }

                if (WOSelectedIndex > 0)
                {
                    if (WOSelectedIndex >= dtResult.Rows.Count)
                    {
                        WOSelectedIndex = dtResult.Rows.Count - 1;
                    }
                }
                string strShowScript = string.Empty;
                if (Mtd.UseAutomaticControl)
                {
                    strShowScript = "divBatchShow();";
                }
                
                // This uses the same empty key and page type as Page_LoadComplete and
                // btnQueryCurveComparison_Click. ASP.NET keeps only the first script registered
                // for a given type and key in a request, so this script carries divBatchShow
                // itself.
                ScriptManager.RegisterStartupScript(
                                     UpdatePanel1, this.Page.GetType(), "",
                                     string.Format(strShowScript + "gvRowSelect('{0}',{1});", gvWorkOrder.ClientID, WOSelectedIndex),
                                     true);
                gv = gvWorkOrder;
                gvWorkOrder.DataBound += gvPageControlLang(null, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 绑定批次号下拉框
        /// </summary>
        public void BindBatchComboBox(int complatedbatch)
        {
            try
            {
                // Builds the batch choices 1 to complatedbatch, with the number as both text and
                // value. A count of 3 gives 1, 2, 3, and 0 or a negative count gives an empty
                // list, which the later handlers read as no batch selected.
                DataTable dt = new DataTable();
                dt.Columns.Add("Name");
                dt.Columns.Add("Value");

                for (int i = 1; i <= complatedbatch; i++)
                {
                    dt.Rows.Add(i, i);
                }
                ddlBatch.DataTextField = "Name";
                ddlBatch.DataValueField = "Value";
                ddlBatch.DataSource = dt;
                ddlBatch.DataBind();

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 查询单工单批次明细 -- 批次称量记录、批次报警信息、批次过程数据
        /// </summary>
        public void BindWOInfo()
        {
            try
            {
                // With no batch selected the batch number passed on is 0. The five ref values
                // start empty or zero, so the boxes show those values whenever the service leaves
                // them unchanged.
                var workorderno = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                int batchint = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? Convert.ToInt32(ddlBatch.SelectedValue) : 0;
            
                string BatchStart = "";
                string BatchFinish = "";
                int BatchUseTime = 0;
                int BatchMixedTime = 0;
                string ActualWeight = "";

                webManageService.mwsGetBatchInfo(Mtd.BU_Code,Convert.ToInt32(Session["MachineID"]), workorderno, batchint,
                      ref BatchStart, ref BatchFinish, ref BatchUseTime, ref BatchMixedTime, ref ActualWeight);

                txtBatchStartTime.Text = BatchStart;
                txtBatchFinishTime.Text = BatchFinish;
                txtBatchUseTime.Text = BatchUseTime.ToString();
                txtBatchMixedTime.Text = BatchMixedTime.ToString();
                txtBatchActualWeight.Text = ActualWeight;

                // Each of the three detail grids is filled by its own service call for the same
                // work order and batch.
                BindWOWeighingRecord(workorderno, batchint);


                BindWOAlarmRecord(workorderno, batchint);

                BindWOProcessRecord(workorderno, batchint);

            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// 绑定本工单明细批次 批次称量记录
        /// </summary>
        public void BindWOWeighingRecord(string workorderno, int batch)
        {
            try
            {
                // Rebinds the weighing-record grid with the service's rows; it takes its columns
                // from the page markup, because AutoGenerateColumns is turned off.
                object objresult = webManageService.mwsGetBatchWeighingRecord(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), workorderno, batch);
                DataTable dtResult = JsonConvert.DeserializeObject<DataTable>(objresult.ToString());
                gvWeighingRecord.AutoGenerateColumns = false;
                gvWeighingRecord.DataSource = dtResult;
                gvWeighingRecord.DataBind();
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// 绑定本工单明细批次 批次报警信息
        /// </summary>
        public void BindWOAlarmRecord(string workorderno, int batch)
        {
            try
            {
                // Rebinds the alarm grid for the given batch. Batch 0 is passed unchanged when no
                // batch is selected.
                object objresult = webManageService.mwsGetBatchAlarm(Mtd.BU_Code,Convert.ToInt32(Session["MachineID"]), workorderno, batch);
                DataTable dtResult = JsonConvert.DeserializeObject<DataTable>(objresult.ToString());
                gvWeighingError.AutoGenerateColumns = false;
                gvWeighingError.DataSource = dtResult;
                gvWeighingError.DataBind();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 创建小标题行
        /// </summary>
        private void CreateGvColTitle(TableCellCollection tcHeader, int ColIndex, int ColIndexDouble)
        {
            // Appends ColIndexDouble pairs of sub-heading cells, so pair i takes indices
            // ColIndex+2i and ColIndex+2i+1. With 15 and 9 it fills indices 15 to 32. The
            // collection must already hold exactly ColIndex cells, or the indexer writes into the
            // wrong cells.
            for (int i = 0; i < ColIndexDouble; i++)
            {
                tcHeader.Add(new TableHeaderCell());
                tcHeader[ColIndex + i * 2].CssClass = "gvHeader";
                tcHeader[ColIndex + i * 2].Text = B_MultiLanguage.GetLanguageWordBankText("W0212");
                tcHeader.Add(new TableHeaderCell());
                tcHeader[ColIndex + i * 2 + 1].CssClass = "gvHeader";
                tcHeader[ColIndex + i * 2 + 1].Text = B_MultiLanguage.GetLanguageWordBankText("W0213");
            }
        }

        /// <summary>
        /// 绑定本工单明细批次 批次过程数据
        /// </summary>
        public void BindWOProcessRecord(string workorderno, int batch)
        {
            try
            {
                // Rebinds the process grid. Its header layout comes from gvProcess_RowCreated, so
                // the markup's columns must line up with the 33 header cells built there.
                object objresult = webManageService.mwsGetBatchProcess(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), workorderno, batch);
                DataTable dtResult = JsonConvert.DeserializeObject<DataTable>(objresult.ToString());
                gvProcess.AutoGenerateColumns = false;
                gvProcess.DataSource = dtResult;
                gvProcess.DataBind();
            }
            catch
            {
                throw;
            }
        }

        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                // Closes the message popup and then redraws the saved cursor position on the curve
                // graph. The comparison chart is redrawn only inside the graph's branch, so it is
                // touched only when the graph also loaded.
                ScriptManager.RegisterStartupScript(
                              UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                              "CloseEditDiv('MessagePopX');",
                              true);
                if (ucMWOBatchCurveGraph.ChartGetDataAdLoad())
                {
                    ucMWOBatchCurveGraph.chartCurveGraph_CursorPositionChanging(ucMWOBatchCurveGraph._CurrentCursorX);
                    if (ucMWOBatchCurveComparison.ChartGetDataAdLoad())
                    {
                        ucMWOBatchCurveComparison.chartCurveGraph_CursorPositionChanging(ucMWOBatchCurveComparison._CurrentCursorX);
                    }
                }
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
                // Reopens the message popup and restores both chart cursors in the same nested
                // order as ucMessageInfo_CancelCompleted.
                ScriptManager.RegisterStartupScript(
                              UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                              "ShowMessageInfo();",
                              true);
                if (ucMWOBatchCurveGraph.ChartGetDataAdLoad())
                {
                    ucMWOBatchCurveGraph.chartCurveGraph_CursorPositionChanging(ucMWOBatchCurveGraph._CurrentCursorX);
                    if (ucMWOBatchCurveComparison.ChartGetDataAdLoad())
                    {
                        ucMWOBatchCurveComparison.chartCurveGraph_CursorPositionChanging(ucMWOBatchCurveComparison._CurrentCursorX);
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public void BindBatchReport()
        {
            try
            {
                // Builds the report header model from ViewState and the hidden fields before
                // checking the selection. int.Parse of the target batch count throws on an empty
                // hidden field, and this method's own catch turns that into a message.
                WorkOrderModel _WorkOrderModel = new WorkOrderModel();

                var workorderno = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                var batchstring = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";
                var linestring = ViewState["LineID"] != null ? ViewState["LineID"].ToString() : "";
                var formulacode = hidFormulaCode.Value.ToString();
                var formulaname = hidFormulaName.Value.ToString();
                var targetbatch = hidTargetBatchNum.Value.ToString();

                _WorkOrderModel.WorkOrderNo = workorderno;
                _WorkOrderModel.LineID = linestring;
                _WorkOrderModel.FormulaCode = formulacode;
                _WorkOrderModel.TargetBatchNum = int.Parse(targetbatch);
                _WorkOrderModel.FormulaName = formulaname;
                _WorkOrderModel.Batch = batchstring;

                if (string.IsNullOrWhiteSpace(workorderno) || string.IsNullOrWhiteSpace(batchstring))
                {
                    return;
                }
                // Calls the same three services used by the detail grids again, so the report
                // control receives its own weighing, alarm and process tables for the selected
                // batch.
                object objresult = webManageService.mwsGetBatchWeighingRecord(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), workorderno, Convert.ToInt32(batchstring));

                DataTable dtBatchWeighingRecord = JsonConvert.DeserializeObject<DataTable>(objresult.ToString());
                object objresult1 = webManageService.mwsGetBatchAlarm(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), workorderno, Convert.ToInt32(batchstring));
                DataTable dtBatchAlarm = JsonConvert.DeserializeObject<DataTable>(objresult1.ToString());
                object objresult2 = webManageService.mwsGetBatchProcess(Mtd.BU_Code,Convert.ToInt32(Session["MachineID"]), workorderno, Convert.ToInt32(batchstring));
                DataTable dtBatchProcess = JsonConvert.DeserializeObject<DataTable>(objresult2.ToString());

                ucMWOBatchReport.BindBatchReport(dtBatchWeighingRecord, dtBatchProcess, dtBatchAlarm, _WorkOrderModel);

            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        #endregion

        #region 曲线图事件
        /// <summary>
        /// 加载曲线多语言
        /// </summary>
        protected void ucMWOBatchCurveGraph_ParamLange()
        {
            try
            {
                // Sets the graph control's captions from dtLang rows matched by ControlName, and
                // uses an English text when no row is found. Labels get a trailing colon, but the
                // five curve names do not.
                DataRow[] drs = dtLang.Select("ControlName='W0010'");
                ucMWOBatchCurveGraph.sWorkOrderNo = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "W/O No:";

                drs = dtLang.Select("ControlName='W0082'");
                ucMWOBatchCurveGraph.sBatchNo = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Batch:";

                // formula code
                drs = dtLang.Select("ControlName='W0028'");
                ucMWOBatchCurveGraph.sFormulaNo = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Formula No:";

                // formula name
                drs = dtLang.Select("ControlName='W0034'");
                ucMWOBatchCurveGraph.sFormulaName = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Formula Name:";

                drs = dtLang.Select("ControlName='chkPressure'");
                ucMWOBatchCurveGraph.sPressure = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "Pressure";

                drs = dtLang.Select("ControlName='chkSpeed'");
                ucMWOBatchCurveGraph.sSpeed = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "Speed";

                drs = dtLang.Select("ControlName='chkTemperature'");
                ucMWOBatchCurveGraph.sTemperature = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "Temperature";

                drs = dtLang.Select("ControlName='chkPower'");
                ucMWOBatchCurveGraph.sPower = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "Power";

                drs = dtLang.Select("ControlName='chkCurrent'");
                ucMWOBatchCurveGraph.sCurrent = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "Current";

                drs = dtLang.Select("ControlName='W0172'");
                ucMWOBatchCurveGraph.sConstantTemperatureMixing = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Constant temperature mixing:";

                drs = dtLang.Select("ControlName='W0100'");
                ucMWOBatchCurveGraph.sBeginTime = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Begin time:";

                drs = dtLang.Select("ControlName='W0101'");
                ucMWOBatchCurveGraph.sEndTime = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Finish time:";

                drs = dtLang.Select("ControlName='W0173'");
                ucMWOBatchCurveGraph.sLowestTemperature = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Lowest temperature:";

                drs = dtLang.Select("ControlName='W0174'");
                ucMWOBatchCurveGraph.sHighestTemperature = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Highest temperature:";
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void ucMWOBatchCurveComparison_ParamLange()
        {
            try
            {
                // Sets the comparison chart's captions the same way from dtLang. The found texts
                // for Curve1 and Curve2 get a colon, and their English fallbacks do not.
                DataRow[] drs = dtLang.Select("ControlName='W0010'");
                ucMWOBatchCurveComparison.sWorkOrderNo = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "W/O No:";

                drs = dtLang.Select("ControlName='W0082'");
                ucMWOBatchCurveComparison.sBatchNo = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Batch:";

                // formula code
                drs = dtLang.Select("ControlName='W0028'");
                ucMWOBatchCurveComparison.sFormulaNo = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Formula No:";

                // formula name
                drs = dtLang.Select("ControlName='W0034'");
                ucMWOBatchCurveComparison.sFormulaName = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Formula Name:";

                drs = dtLang.Select("ControlName='W0206'");
                ucMWOBatchCurveComparison.Curve1 = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Curve1";

                drs = dtLang.Select("ControlName='W0207'");
                ucMWOBatchCurveComparison.Curve2 = drs.Length > 0 ? drs[0]["ControlText"].ToString() + ":" : "Curve2";
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 曲线非空元素判断
        /// </summary>
        public bool CurveISNull()
        {
            try
            {
                // Returns true only when both comparison series hold rows. GetChartDataSource
                // fills them, and the first series that is null or empty shows its own message
                // (A0050 or A0051) and returns false.
                ucMWOBatchCurveComparison.GetChartDataSource();
                if (ucMWOBatchCurveComparison.dtCurveSeries1 == null||ucMWOBatchCurveComparison.dtCurveSeries1.Rows.Count<1)
                {
                    string Msg = SysMsg.A0050;
                    ucMessageInfo.lblMessageInfo = Msg;
                    ScriptManager.RegisterStartupScript(
                                      UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                      "ShowMessageBtn();",
                                      true);
                    return false;
                }
                if (ucMWOBatchCurveComparison.dtCurveSeries2 == null || ucMWOBatchCurveComparison.dtCurveSeries2.Rows.Count<1)
                {
                    string Msg = SysMsg.A0051;
                    ucMessageInfo.lblMessageInfo = Msg;
                    ScriptManager.RegisterStartupScript(
                                      UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                      "ShowMessageBtn();",
                                      true);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        protected void ucMWOBatchCurveComparison_SelectBatchCurve()
        {
            try
            {
                // Reports on the comparison control's FilePath. A missing file shows A0040, and an
                // existing one shows A0069 formatted with Mtd.filePath, both through
                // ShowMessageBtn.
                if (!File.Exists(ucMWOBatchCurveComparison.FilePath))
                {
                    string Msg = SysMsg.A0040;
                    ucMessageInfo.lblMessageInfo = Msg;
                    ScriptManager.RegisterStartupScript(
                                      UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                        "ShowMessageBtn();",
                                      true);
                }
                else
                {
                    string Msg = string.Format(SysMsg.A0069, Mtd.filePath);
                    ucMessageInfo.lblMessageInfo = Msg;
                    ScriptManager.RegisterStartupScript(
                                      UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                        "ShowMessageBtn();", 
                                      true);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 选中趋势曲线
        /// </summary>
        protected void ucMWOBatchCurveGraph_SelectBatchCurve()
        {
            try
            {
                // Same file check for the curve graph's FilePath, except that the message opens
                // through ShowMessageInfo.
                if (!File.Exists(ucMWOBatchCurveGraph.FilePath))
                {
                    string Msg = SysMsg.A0040;
                    ucMessageInfo.lblMessageInfo = Msg;
                    ScriptManager.RegisterStartupScript(
                                      UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                        "ShowMessageInfo();",
                                      true);
                }
                else
                {
                    string Msg = string.Format(SysMsg.A0069, Mtd.filePath);
                    ucMessageInfo.lblMessageInfo = Msg;
                    ScriptManager.RegisterStartupScript(
                                      UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                     "ShowMessageInfo();",
                                      true);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion
    }
}
