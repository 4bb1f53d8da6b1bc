/*
 * Shows a weighing-record report for the current machine, filtered by work order, formula code, a
 * weigh-time window and a checkbox passed straight to the service. Loading works as on the recheck
 * page but also fills a shift dropdown and keeps the same shift table in ViewState. The date-range
 * handler sets the window, stores its start day in ViewState and resets the shift choice. The
 * shift handler then narrows the window to that shift's minute offsets from the stored start day.
 * Searching, directly or from a later date-range change, rebuilds the report through
 * BindWeighingRecord, and binding errors are rethrown to the handler's ShowSysMsg.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;

using Newtonsoft.Json;
using AutoScaleWeb.Common;
using Microsoft.Reporting.WebForms;
using AutoScaleWeb.page_template;

namespace AutoScaleWeb.WebPage
{
    public partial class mws_Rpt_WeighingRecord : BasePage
    {
        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only on the first request, so posted text box values survive postbacks.
                if (!IsPostBack)
                {
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    // WeighFromDate is the base day that the shift handler adds shift minutes to.
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    ViewState["IsFirstQueryFlag"] = true;

                    // Returning early also skips BindShiftEntry, so ShiftEntryInfo stays null and
                    // the shift handler does nothing.
                    if (!IsMachineStart())
                    {
                        btnSearch_S.Visible = false;
                        string msgText = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = msgText;
                        // A new Guid key keeps ScriptManager from skipping this registration as a
                        // duplicate.
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }
                     
                    // BindShiftEntry must run before any shift change, since the shift handler
                    // reads the table it stores in ViewState.
                    BindDateRange();
                    BindShiftEntry();
                    BindWeighingRecord();
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }
        #endregion

        #region 控件事件
        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The selected value must parse as an integer, or int.Parse throws and the catch
                // shows the message.
                int DaysBeforeToday = int.Parse(ddlDateRange.SelectedValue.ToString());
                // Start is midnight N-1 days back, so N = 3 gives two days ago 00:00 and N = 1
                // gives today 00:00.
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(DaysBeforeToday - 1)).Date.ToString("yyyy-MM-dd 00:00");
                // Tomorrow's midnight minus one second is still today, so the format prints
                // today's date with 23:59.
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");
                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;

                // Returns the shift list to its first item, since the window now comes from the
                // date range rather than a shift.
                ddlShiftEntry.SelectedIndex = 0;
                // The first change only sets the window and clears the flag; every later change
                // runs the search at once.
                if ((bool)ViewState["IsFirstQueryFlag"])
                {
                    ViewState["IsFirstQueryFlag"] = false;
                }
                else
                {
                    btnSearch_S_Click(null,null);
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }
        protected void ddlShiftEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Without the table from BindShiftEntry the window is left as it is.
                if (ViewState["ShiftEntryInfo"] == null) return;
                DataTable shiftEntryTable = (DataTable)ViewState["ShiftEntryInfo"];
                // A value of "0" or an empty table goes to the else branch, which resets the
                // window to today's full day.
                if (shiftEntryTable.Rows.Count > 0 && ddlShiftEntry.SelectedValue.ToString() != "0")
                {
                    int cmbShiftEntryValue = Convert.ToInt32(ddlShiftEntry.SelectedValue.ToString());
                 
                    // Field<Int64> needs the id column to hold Int64 values or it throws into the
                    // catch; with no matching row the window is left unchanged.
                    var filteredShiftEntry = shiftEntryTable.AsEnumerable().Where(q => q.Field<Int64>("id") == cmbShiftEntryValue);
                    if (filteredShiftEntry != null && filteredShiftEntry.ToList().Count > 0)
                    {
                        Int64 startTimeMinutes = 0;
                        startTimeMinutes = (Int64)filteredShiftEntry.FirstOrDefault().Field<Int64>("StartTimeMinutes");
                        Int64 endTimeMinutes = 0;
                        endTimeMinutes = (Int64)filteredShiftEntry.FirstOrDefault().Field<Int64>("EndTimeMinutes");
                         
                        // With WeighFromDate at day D 00:00, StartTimeMinutes 480 and
                        // EndTimeMinutes 1200 give D 08:00 to D 20:00, and EndTimeMinutes 1920
                        // gives D+1 08:00; for a multi-day range the shift falls on its first day.
                        txtWeighTimeFrom.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString())
                                                .AddMinutes(startTimeMinutes).ToString("yyyy-MM-dd HH:mm");
                        txtWeighTimeTo.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString())  
                                                .AddMinutes(endTimeMinutes).ToString("yyyy-MM-dd HH:mm");
                    }
                }
                else
                {
                    // This uses today, not the start day of the chosen date range.
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59"); 
                }

            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }
        protected void btnSearch_S_Click(object sender, EventArgs e)
        {
            try
            {
                BindWeighingRecord();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        #endregion

        #region 数据绑定
        public void BindDateRange()
        {
            try
            {
                string jsonWords = webManageService.mwsGetWords("DateRange",3);
                DataTable words = JsonConvert.DeserializeObject<DataTable>(jsonWords);
                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = words;
                ddlDateRange.DataBind();
            }
            catch
            {
                throw;
            }
        }
        public void BindShiftEntry()
        {
            try
            {
                // A missing MachineID in the session converts to 0.
                string json = webManageService.mwsGetShiftEntryByDate(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]));
                DataTable shiftEntryInfo = JsonConvert.DeserializeObject<DataTable>(json);
                // Kept in ViewState so the shift handler can look up start and end minutes on
                // later postbacks without calling the service again.
                ViewState["ShiftEntryInfo"] = shiftEntryInfo;

                ddlShiftEntry.DataTextField = "ShiftName";
                // The id column becomes the item value that the shift handler matches against the
                // id field.
                ddlShiftEntry.DataValueField = "id";
                ddlShiftEntry.DataSource = shiftEntryInfo;
                ddlShiftEntry.DataBind();
            }
            catch
            {
                throw;
            }
        }
        public void BindWeighingRecord()
        {
            try
            {
                string WorkOrderNo = txtWorkOrderNo.Text.Trim();
                // Convert.ToDateTime throws on text that is not a date, and the rethrow carries it
                // to the handler's ShowSysMsg.
                DateTime FromDate = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime ToDate = Convert.ToDateTime(txtWeighTimeTo.Text);
                string FormulaCode = txtFormulaCode.Text.Trim();

                string json = webManageService.mwsGetWeighingRecord(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo, 
                                                                   FromDate, ToDate, FormulaCode, chkNotShowRubber.Checked);
                DataTable sourceTable = JsonConvert.DeserializeObject<DataTable>(json);

                // A null result or zero rows switches to the NoData report instead of binding an
                // empty dataset.
                if (sourceTable == null || sourceTable.Rows.Count < 1)
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.NoData.rdlc";
                    SetReportLang(ReportViewer1, "rdlc_NoData");
                }
                else
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.mwsWeighingRecord.rdlc";
                    // Clearing first stops data sources from earlier searches piling up;
                    // RptDataSet must match the dataset name in the report definition.
                    ReportViewer1.LocalReport.DataSources.Clear();
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("RptDataSet", sourceTable));
                    SetReportLang(ReportViewer1, "rdlc_mwsWeighingRecord");
                }
                // Makes the viewer render again with the report and data just set.
                ReportViewer1.LocalReport.Refresh();
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region 弹窗消息菜单
        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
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
                // Opens the message popup on the client; the Guid key makes each registration
                // unique.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion 
    }
}
