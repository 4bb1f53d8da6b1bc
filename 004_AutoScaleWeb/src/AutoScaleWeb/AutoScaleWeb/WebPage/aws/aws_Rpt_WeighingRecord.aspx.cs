/*
 * Serves a weighing record report for the machine held in session. It is filtered by work order,
 * formula code and a time range. On first load the range is today 00:00 to 23:59. If the machine
 * is started, it binds the date-range and shift lists and runs the first query. The date-range
 * list resets the range and the shift choice, while a shift choice narrows the range to that
 * shift's minutes on the stored start date. BindWeighingRecord gets JSON rows, converts values to
 * kilograms for machine type 0, and passes the unit to the report as a parameter.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using AutoScaleWeb.Common;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;

namespace AutoScaleWeb.WebPage
{
    public partial class aws_Rpt_WeighingRecord : page_template.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Filling the boxes before the machine check keeps them valid even when the
                    // page stops early.
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");

                    // The shift handler adds minutes to this stored date, not to the text box,
                    // which may have been edited.
                    this.ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    this.ViewState["IsFirstQueryFlag"] = true;

                    // When the machine is not started, search is hidden, a popup shows the
                    // message, and nothing is bound or queried.
                    if (!IsMachineStart())
                    {
                        btnSearch_S.Visible = false;
                        string msgText = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = msgText;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }

                    // BindShiftEntry must run before any shift change, because it stores the table
                    // that ddlShiftEntry_SelectedIndexChanged reads.
                    BindDateRange();
                    BindShiftEntry();
                    BindWeighingRecord();                    
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
            }
        }

        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The value is a day count: 3 gives a start two days back at 00:00 and an end of
                // today at 23:59; a value that is not a number throws into the catch.
                int selectDay = int.Parse(ddlDateRange.SelectedValue.ToString());
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(selectDay - 1)).Date.ToString("yyyy-MM-dd 00:00");
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");
                this.ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                // Resetting the shift keeps a shift's narrowed times from being implied after the
                // range has changed.
                ddlShiftEntry.SelectedIndex = 0;
                //預設第一次不查詢
                if (Convert.ToBoolean(this.ViewState["IsFirstQueryFlag"]))
                {
                    this.ViewState["IsFirstQueryFlag"] = false;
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

        protected void ddlShiftEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.ViewState["ShiftEntryInfo"] == null)
                {
                    return;
                }
                DataTable shiftEntryInfo = (DataTable)this.ViewState["ShiftEntryInfo"];

                // A selected value of "0" or an empty table leaves the boxes as they are.
                if (shiftEntryInfo.Rows.Count > 0 && ddlShiftEntry.SelectedValue.ToString() != "0")
                {
                    int cmbShiftEntryValue = Convert.ToInt32(ddlShiftEntry.SelectedValue.ToString());
                    // Field<long> needs the id column to hold Int64 values; the first matching row
                    // gives the shift's start and end minutes.
                    EnumerableRowCollection<DataRow> query = shiftEntryInfo.AsEnumerable().Where(x => x.Field<long>("id") == cmbShiftEntryValue);
                    if (query != null && query.ToList().Count > 0)
                    {
                        // 時間
                        long startTimeMinutes = 0;
                        startTimeMinutes = query.FirstOrDefault().Field<long>("StartTimeMinutes");
                        long endTimeMinutes = 0;
                        endTimeMinutes = query.FirstOrDefault().Field<long>("EndTimeMinutes");


                        // Minutes are offsets from midnight of the start date: 480 and 1200 give
                        // 08:00 and 20:00, while an end past 1440 falls on the next day.
                        txtWeighTimeFrom.Text = Convert.ToDateTime(this.ViewState["WeighFromDate"].ToString()).AddMinutes((double)startTimeMinutes).ToString("yyyy-MM-dd HH:mm");
                        txtWeighTimeTo.Text = Convert.ToDateTime(this.ViewState["WeighFromDate"].ToString()).AddMinutes((double)endTimeMinutes).ToString("yyyy-MM-dd HH:mm");
                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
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

        public void BindDateRange()
        {
            try
            {
                string strResult = webManageService.awsGetWords("DateRange", 3);
                var resultListTRecord = JsonConvert.DeserializeObject<DataTable>(strResult);

                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = resultListTRecord;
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
                string strResult = webManageService.awsGetShiftEntryByDate(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]));
                var resultListTRecord = JsonConvert.DeserializeObject<DataTable>(strResult);

                // The table is stored in ViewState for later shift lookups.
                this.ViewState["ShiftEntryInfo"] = resultListTRecord;

                ddlShiftEntry.DataTextField = "ShiftName";
                ddlShiftEntry.DataValueField = "id";
                ddlShiftEntry.DataSource = resultListTRecord;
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
                // Work order and formula code are trimmed and passed as typed, so empty strings
                // are sent when the boxes are blank.
                string workOrderNo = txtWorkOrderNo.Text.Trim();
                // Convert.ToDateTime parses the boxes, so text that is not a date throws to the
                // calling handler.
                DateTime weighFromDateTime = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime weighToDateTime = Convert.ToDateTime(txtWeighTimeTo.Text);
                string formulaCode = txtFormulaCode.Text.Trim();

                var strResult = webManageService.awsGetWeighingRecord(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), workOrderNo, weighFromDateTime, weighToDateTime, formulaCode);
                DataTable resultListTRecord = JsonConvert.DeserializeObject<DataTable>(strResult);
                string paraUnit = "(g)";
                // Machine type 0 reports in kilograms; every other type keeps grams, and
                // Convert.ToInt32 gives 0 when the session entry is missing.
                if (Convert.ToInt32(Session["MachineType"]) == 0)
                {
                    paraUnit = "(kg)";
                    if (resultListTRecord != null)
                    {
                        foreach (DataRow item in resultListTRecord.Rows)
                        {
                            // Each row must hold a numeric WeighingValue or the parse throws; for
                            // example, 2500 becomes 2.5.
                            item["WeighingValue"] = decimal.Parse(item["WeighingValue"].ToString()) / 1000;
                        }
                    }
                }


                // A null or empty result loads the no-data report, and no unit parameter is set
                // for it.
                if (resultListTRecord == null || resultListTRecord.Rows.Count < 1)
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.NoData.rdlc";
                    SetReportLang(ReportViewer1, "rdlc_NoData");
                }
                else
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.awsWeighingRecord.rdlc";
                    // Clearing removes a dataset left from an earlier query before RptDataSet, the
                    // name the report definition must use, is added.
                    ReportViewer1.LocalReport.DataSources.Clear();
                    ReportViewer1.LocalReport.DataSources.Add(
                    new ReportDataSource("RptDataSet", resultListTRecord)
                     );
                    // The unit text "(g)" or "(kg)" goes to the report's unit parameter and
                    // matches the scaling done above.
                    ReportParameter SU = new ReportParameter("unit", paraUnit);
                    ReportViewer1.LocalReport.SetParameters(SU);
                    SetReportLang(ReportViewer1, "rdlc_awsWeighingRecord");
                }
                // Refresh renders whichever report was chosen above.
                ReportViewer1.LocalReport.Refresh();           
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
                // Closes the message popup on the client through the update panel.
                string strJS = "CloseEditDiv('MessagePopX');" + "";
                RunJSContent(UpdatePanel1, strJS);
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
                // A fresh GUID key on each call means the script is never treated as already
                // registered.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
