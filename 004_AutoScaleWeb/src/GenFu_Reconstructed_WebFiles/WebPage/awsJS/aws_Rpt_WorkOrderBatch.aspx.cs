/*
 * Serves a report page where a user filters work orders by number, formula code and a weighing
 * time window, picks one from a paged grid, and then picks one completed batch to see its weight,
 * barcode, start time, weighing records, alarms, traced barcodes and formula. Each data read calls
 * webManageService, deserializes the returned JSON into a DataTable and binds it to a control.
 * State between postbacks lives in ViewState: the selected work order number, the selected row
 * index, the day the time window starts on, and the cached shift table. Selecting a grid row
 * stores WorkOrderNo, rebuilds the batch list and then calls BindWOInfo to load every detail grid,
 * while the two print buttons feed the same selection into report user controls and then run
 * client script to show them. Most handlers catch exceptions and pass the message to ShowSysMsg.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;
using System.Data;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using Newtonsoft.Json;

namespace AutoScaleWeb.WebPage
{
    public partial class aws_Rpt_WorkOrderBatch : AutoScaleWeb.page_template.BasePage
    {
        #region 页面事件

        /// <summary>
        /// On first load only, sets the window to today 00:00 through 23:59 and seeds the ViewState
        /// keys that later handlers read; IsFirstQueryFlag, for example, is cast straight to bool
        /// with no null check in ddlDateRange_SelectedIndexChanged.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    // WeighFromDate is the base day that shift start and end minutes are added to
                    // when a shift is chosen.
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    ViewState["IsFirstQueryFlag"] = true;
                    // -1 marks no selection; BindWorkOrder treats any negative value as row 0.
                    ViewState["WOSelectedIndex"] = -1;
                    ViewState["WorkOrderNo"] = "";

                    // When IsMachineStart returns false, the search and both print buttons are
                    // hidden, a message popup is shown, and no list or grid is bound.
                    if (!IsMachineStart())
                    {
                        btnSearch_S.Visible = false;
                        btnPrintWorkOrder.Visible = false;
                        btnPrintBatch.Visible = false;
                        string strMessage = AutoScaleWeb.SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = strMessage;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }

                    // In intelligent mode or when the machine type is 99, formula grid columns 4
                    // to 7 are hidden; these indexes follow the column order in the page markup,
                    // so reordering columns there changes what is hidden.
                    if (Mtd.IntelligentMode || Convert.ToInt32(Session["MachineType"]) == 99)
                    {
                        gvFormula.Columns[7].Visible = false;
                        gvFormula.Columns[4].Visible = false;
                        gvFormula.Columns[5].Visible = false;
                        gvFormula.Columns[6].Visible = false;
                    }
                    
                    // BindWorkOrder must run after the time text boxes are filled above, because
                    // it parses them as its date filter.
                    BindDateRange();
                    BindShiftEntry();
                    BindWorkOrder();
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }

        /// <summary>
        /// Rebuilds the window from the chosen day count N: it starts N-1 days before today at
        /// 00:00 and ends today. For example, N = 7 gives a start six days back and an end of
        /// today, and N = 1 gives today only.
        /// </summary>
        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int DateRange = int.Parse(ddlDateRange.SelectedValue.ToString());
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(DateRange - 1)).Date.ToString("yyyy-MM-dd 00:00");
                // AddDays(1).Date.AddSeconds(-1) is the last second of today, and the format then
                // prints that date followed by the fixed text 23:59.
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59"); ;
                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                // Puts the shift list back on its first item, so no earlier shift applies to the
                // new window.
                ddlShiftEntry.SelectedIndex = 0;
                // The first change after the page loads only clears the flag and does not search;
                // every later change reruns the search at once through btnSearch_S_Click.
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
                ShowSysMsg(ex.Message, null);
            }
        }

        /// <summary>
        /// Narrows the window to one shift. It finds the shift row whose id matches the selection
        /// in the table cached by BindShiftEntry and adds that row's StartTimeMinutes and
        /// EndTimeMinutes to WeighFromDate. For example, start 480 and end 1200 give 08:00 to 20:00
        /// on the base day. The value "0", an empty table or a missing cache leaves both boxes
        /// unchanged.
        /// </summary>
        protected void ddlShiftEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ViewState["ShiftEntryInfo"] == null)
                { return; }
                var ShiftEntryInfoTable = (DataTable)ViewState["ShiftEntryInfo"];
                if (ShiftEntryInfoTable.Rows.Count > 0 && ddlShiftEntry.SelectedValue.ToString() != "0")
                {
                    int cmbShiftEntryValue = Convert.ToInt32(ddlShiftEntry.SelectedValue.ToString());
                    // The id and minute columns are read as long, so the shift table must hold
                    // integer values in those columns.
                    var drs = (from dr in ShiftEntryInfoTable.AsEnumerable()
                               where dr.Field<long>("id") == cmbShiftEntryValue
                               select dr);
                    if (drs != null && drs.ToList().Count > 0)
                    {
                        long iStartTime = 0;
                        iStartTime = drs.FirstOrDefault().Field<long>("StartTimeMinutes");

                        long iEndTime = 0;
                        iEndTime = drs.FirstOrDefault().Field<long>("EndTimeMinutes");

                        txtWeighTimeFrom.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes(iStartTime).ToString("yyyy-MM-dd HH:mm");
                        txtWeighTimeTo.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes(iEndTime).ToString("yyyy-MM-dd HH:mm");

                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }

        /// <summary>
        /// Reruns the query with the current filter boxes; WOSelectedIndex is left as it is, so
        /// BindWorkOrder tries to keep the same row position.
        /// </summary>
        protected void btnSearch_S_Click(object sender, EventArgs e)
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

        /// <summary>
        /// BindReport fills the work order report control first. The show script is registered only
        /// when both a work order and a batch are selected; in that case BindReport has already
        /// returned without binding anything.
        /// </summary>
        protected void btnPrintWorkOrder_Click(object sender, EventArgs e)
        {
            try
            {
                BindReport();
                string strWorkOrderNo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                string strBatch = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";
                if (string.IsNullOrWhiteSpace(strWorkOrderNo) || string.IsNullOrWhiteSpace(strBatch))
                { return; }
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowReport();", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Same guard as the work order print, but it fills the batch report control and shows it
        /// with ShowBatchReport.
        /// </summary>
        protected void btnPrintBatch_Click(object sender, EventArgs e)
        {
            try
            {
                BindBatchReport();
                string strWorkOrderNo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                string strBatch = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";

                if (string.IsNullOrWhiteSpace(strWorkOrderNo) || string.IsNullOrWhiteSpace(strBatch))
                { return; }

                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowBatchReport();", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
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
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// When NewPageIndex is -3, the target page is taken from the 1-based txtNewPageIndex box
        /// inside the ucGridViewPage pager; otherwise the grid's own index is used. The result is
        /// clamped to the valid pages. For example, typing 12 with 5 pages gives 11, clamped to 4,
        /// and typing 0 gives -1, clamped to 0. Text that is not a number makes int.Parse throw,
        /// and the message is shown.
        /// </summary>
        protected void gvWorkOrder_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                GridView thisGV = sender as GridView;
                Int32 newPageIndex = 0;
                if (e.NewPageIndex == -3)
                {
                    TextBox pageNum = null;
                    GridViewRow pagerRow = thisGV.BottomPagerRow;
                    if (pagerRow != null)
                    {
                        pageNum = pagerRow.FindControl("ucGridViewPage").FindControl("txtNewPageIndex") as TextBox;
                    }
                    if (pageNum != null)
                    {
                        newPageIndex = int.Parse(pageNum.Text) - 1;
                    }
                }
                else
                {
                    newPageIndex = e.NewPageIndex;
                }
                newPageIndex = newPageIndex < 0 ? 0 : newPageIndex;
                newPageIndex = newPageIndex >= thisGV.PageCount ? thisGV.PageCount - 1 : newPageIndex;
                thisGV.PageIndex = newPageIndex;

                // A page change moves the client-side selection to the first row of the new page.
                ViewState["WOSelectedIndex"] = 0;

                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Makes each data row clickable: its onclick posts back the "Select$" command with the row
        /// index, which raises gvWorkOrder_SelectedIndexChanged.
        /// </summary>
        protected void gvWorkOrder_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    PostBackOptions Postback = new PostBackOptions(this);
                    Postback.AutoPostBack = false;
                    Postback.PerformValidation = false;
                    Postback.RequiresJavaScriptProtocol = true;
                    string js = this.Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex);
                    // Only rows in the normal, alternate or selected states get the click handler;
                    // rows in any other state, such as edit, get none.
                    if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate || e.Row.RowState == DataControlRowState.Selected || e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("onclick", js);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Reads the work order number from the data key and the completed batch count from the
        /// text of cell 8. For example, "3" gives batch choices 1, 2 and 3. The selected index is
        /// stored so that BindWorkOrder reselects this row after later rebinds. With an empty work
        /// order number the batch list keeps its previous items, but the details are still
        /// reloaded.
        /// </summary>
        protected void gvWorkOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (gvWorkOrder.SelectedRow == null)
                { return; }
                GridViewRow row = gvWorkOrder.SelectedRow;
                int iRowIndex = gvWorkOrder.SelectedIndex;
                ViewState["WOSelectedIndex"] = iRowIndex;
                string strWorkOrderNo = gvWorkOrder.SelectedDataKey.Values["WorkOrderNo"].ToString();
                ViewState["WorkOrderNo"] = strWorkOrderNo;
                string strComplatedBatch = gvWorkOrder.Rows[iRowIndex].Cells[8].Text;//当前工单完成批数
                int complatedbatch = 0;
                if (!string.IsNullOrWhiteSpace(strComplatedBatch))
                    complatedbatch = Convert.ToInt32(strComplatedBatch);
                if (!string.IsNullOrWhiteSpace(strWorkOrderNo))
                {
                    BindBatchComboBox(complatedbatch);
                }
                BindWOInfo();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Reloads the header fields and all detail grids for the stored work order and the newly
        /// chosen batch.
        /// </summary>
        protected void ddlBatch_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                BindWOInfo();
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
                CreateHeaderRow(gvWeighingRecord);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Each error checkbox mirrors the row's hidden field and is checked only when that field's
        /// value is exactly "1".
        /// </summary>
        protected void gvWeighingRecord_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    CheckBox chkMeasuringError = (CheckBox)e.Row.FindControl("chkMeasuringError");
                    if (chkMeasuringError != null)//误差复选框
                    {
                        HiddenField hfMeasuringError = (HiddenField)e.Row.FindControl("hidMeasuringError");
                        if (hfMeasuringError != null)
                        {
                            chkMeasuringError.Checked = hfMeasuringError.Value == "1" ? true : false;
                        }
                    }
                }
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
                CreateHeaderRow(gvWeighingError);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void gvTrace_PreRender(object sender, EventArgs e)
        {
            try
            {
                CreateHeaderRow(gvTrace);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void gvFormula_PreRender(object sender, EventArgs e)
        {
            try
            {
                CreateHeaderRow(gvFormula);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        #endregion

        #region 方法

        //绑定时间范围下拉列表和条件
        public void BindDateRange()
        {
            try
            {
                // Options come from awsGetWords under the key "DateRange". WordCode becomes the
                // item value that ddlDateRange_SelectedIndexChanged parses as a day count, so
                // every code must be an integer.
                var ds_DateRange = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetWords("DateRange", 3));
                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = ds_DateRange;
                ddlDateRange.DataBind();
            }
            catch
            {
                throw;
            }
        }

        //批次查询条件所需下拉列表
        public void BindShiftEntry()
        {
            try
            {
                // The shift table is kept in ViewState so that later postbacks can look up shift
                // minutes without another service call. It must carry id, ShiftName,
                // StartTimeMinutes and EndTimeMinutes.
                var ds = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetShiftEntryByDate(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));
                ViewState["ShiftEntryInfo"] = ds;
                ddlShiftEntry.DataTextField = "ShiftName";
                ddlShiftEntry.DataValueField = "id";
                ddlShiftEntry.DataSource = ds;
                ddlShiftEntry.DataBind();
            }
            catch
            {
                throw;
            }
        }

        public void BindWorkOrder()
        {
            try
            {
                string strWorkOrderNo = txtWorkOrderNo.Text.Trim();
                // Convert.ToDateTime throws on text it can't parse, and the rethrow below sends
                // that to the caller's catch.
                var strDateTimeFrom = Convert.ToDateTime(txtWeighTimeFrom.Text);
                var strDateTimeTo = Convert.ToDateTime(txtWeighTimeTo.Text);
                string strFormulaCode = txtFormulaCode.Text.Trim();
                var ds = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchWorkOrder(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strWorkOrderNo, strFormulaCode, strDateTimeFrom, strDateTimeTo));

                // Restores the stored row position. A single row forces index 0, and an index past
                // the end is clamped to the last row. For example, a stored index of 5 with 3 rows
                // gives 2. Index 0 is kept even when there are no rows.
                int selectedIndex = 0;
                if (ViewState["WOSelectedIndex"] != null && (int)ViewState["WOSelectedIndex"] >= 0)
                    selectedIndex = (int)ViewState["WOSelectedIndex"];

                gvWorkOrder.AutoGenerateColumns = false;
                gvWorkOrder.DataSource = ds;
                // WorkOrderNo as the data key is what gvWorkOrder_SelectedIndexChanged reads
                // through SelectedDataKey.
                gvWorkOrder.DataKeyNames = new string[] { "WorkOrderNo" };
                gvWorkOrder.DataBind();
                if (ds.Rows.Count == 1)
                { selectedIndex = 0; }
                if (selectedIndex > 0 && selectedIndex >= ds.Rows.Count)
                    selectedIndex = ds.Rows.Count - 1;
                // The row is highlighted on the client by gvRowSelect, which receives the grid's
                // client id and the index computed above.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", string.Format("gvRowSelect('{0}',{1});", gvWorkOrder.ClientID, selectedIndex), true);
                gv = gvWorkOrder;
                gvWorkOrder.DataBound += gvPageControlLang(null, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a Name/Value table with one row per completed batch, numbered 1 through
        /// complatedbatch. A count of 0 or less gives an empty list, and BindWOInfo then queries
        /// batch 0.
        /// </summary>
        public void BindBatchComboBox(int complatedbatch)
        {
            try
            {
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

        public void BindWOInfo()
        {
            try
            {
                //获取工单的某一批信息
                string strWorkOrderNo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                // With no batch selected, batch is 0 and that value is passed to all four detail
                // queries.
                int batch = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? Convert.ToInt32(ddlBatch.SelectedValue) : 0;

                var dsCompletedBatch = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetCompletedBatch(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strWorkOrderNo));
                // The header fields are set only when a completed batch row matches; otherwise
                // they keep whatever the last matching batch wrote.
                if (dsCompletedBatch.Rows.Count > 0)
                {
                    // DataTable.Select filters with an expression such as "Batch=2", so the
                    // completed batch table must have a Batch column.
                    DataRow[] dra = dsCompletedBatch.Select(string.Format("Batch={0}", batch));
                    if (dra.Count() > 0)
                    {                       
                        
                        txtBatchWeight.Text = dra[0]["BatchWeight"].ToString();
                        txtBarcode.Text = dra[0]["Barcode"].ToString();
                        txtBatchStartTime.Text = dra[0]["CreateTime"].ToString();
                        txtBatchOp1.Text = dra[0]["op1"].ToString();

                    }
                }

                // These four grids are rebound every time, even when no batch row matched above.
                BindWOWeighingRecord(strWorkOrderNo, batch);
                BindWOAlarmRecord(strWorkOrderNo, batch);
                BindBatchBarcode(strWorkOrderNo, batch);
                BindFormula(strWorkOrderNo, batch);
            }
            catch
            {
                throw;
            }
        }

        public void BindWOWeighingRecord(string workorderno, int batch)
        {
            try
            {
                // The weighing records are filtered by work order and batch;
                // gvWeighingRecord_RowDataBound then sets each row's error checkbox.
                var ds = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchWeighingRecord(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), workorderno, batch));

                gvWeighingRecord.AutoGenerateColumns = false;
                gvWeighingRecord.DataSource = ds;
                gvWeighingRecord.DataBind();
            }
            catch
            {
                throw;
            }
        }

        public void BindWOAlarmRecord(string workorderno, int batch)
        {
            try
            {
                // Unlike the other detail queries, the alarm query is not given the machine type.
                var ds = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchAlarm(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), workorderno, batch));

                gvWeighingError.AutoGenerateColumns = false;
                gvWeighingError.DataSource = ds;
                gvWeighingError.DataBind();
            }
            catch
            {
                throw;
            }
        }

        public void BindBatchBarcode(string workorderno, int batch)
        {
            try
            {
                var ds = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchBarcode(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), workorderno, batch));
                gvTrace.AutoGenerateColumns = false;
                gvTrace.DataSource = ds;
                gvTrace.DataBind();
            }
            catch
            {
                throw;
            }
        }

        public void BindFormula(string workorderno, int batch)
        {
            try
            {
                // The formula query takes only the work order, so the formula grid shows the same
                // rows for every batch of that work order.
                var ds = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetWorkOrderFormula(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), workorderno));

                gvFormula.AutoGenerateColumns = false;
                gvFormula.DataSource = ds;
                gvFormula.DataBind();
            }
            catch
            {
                throw;
            }
        }        

        #endregion
               

        #region 弹层处理

        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                // Closes the message popup on the client through the update panel.
                RunJSContent(UpdatePanel1, "CloseEditDiv('MessagePopX');");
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
                // The message popup is opened only by client script, registered under a new GUID
                // key each time so that repeated clicks don't collide.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region 打印
        public void BindReport()
        {
            try
            {
                // Uses the same guard as the print handler, so the report is bound only when both
                // a work order and a batch are selected.
                string strWorkOrderNo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                string strBatch = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";                
                if (string.IsNullOrWhiteSpace(strWorkOrderNo) || string.IsNullOrWhiteSpace(strBatch))
                { return; }
                // The work order is queried by number only, with an empty formula code and null
                // time bounds, so the report does not depend on the search filters on screen.
                var dsWO = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchWorkOrder(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strWorkOrderNo, "", null, null));
                var dsCompletedBath = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetCompletedBatch(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strWorkOrderNo));
                var dsFormula = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetWorkOrderFormula(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strWorkOrderNo));
                // The report covers the whole work order: every completed batch, the formula and
                // the work order row are passed together.
                ucAWorkOrderReport.BindReport(dsCompletedBath, dsFormula, dsWO, strWorkOrderNo);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        public void BindBatchReport()
        {
            try
            {
                // strBatch must be a valid integer past the guard, because it is converted for the
                // per-batch queries below.
                string strWorkOrderNo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                string strBatch = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";
                
                if (string.IsNullOrWhiteSpace(strWorkOrderNo) || string.IsNullOrWhiteSpace(strBatch))
                { return; }
                
                var dsWO_Batch = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchWorkOrder(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strWorkOrderNo, "", null, null));
                // Completed batches are fetched for the whole work order; only the weighing, alarm
                // and barcode queries are limited to the chosen batch.
                var dsCompletedBath_WO_Batch = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetCompletedBatch(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strWorkOrderNo));

                var dsWeighRecord_WO_Batch = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchWeighingRecord(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strWorkOrderNo, Convert.ToInt32(strBatch)));

                var dsAlarmRecord_WO_Batch = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchAlarm(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), strWorkOrderNo, Convert.ToInt32(strBatch)));
                var dsBarcode_WO_Batch = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchBarcode(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strWorkOrderNo, Convert.ToInt32(strBatch)));

                // The batch number is passed as a string alongside the tables, while the queries
                // above used its integer form.
                ucAWorkOrderBatchReport.BindBatchReport(dsWO_Batch, dsWeighRecord_WO_Batch, dsAlarmRecord_WO_Batch, dsBarcode_WO_Batch, dsCompletedBath_WO_Batch, strWorkOrderNo, strBatch);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        #endregion
    }
}
