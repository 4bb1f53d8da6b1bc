/*
 * Shows an alarm log report in a ReportViewer for the machine in Session["MachineID"], filtered by
 * alarm group and a from/to time range. On first load the time boxes default to today 00:00–23:59,
 * the three dropdowns are filled from the web service, and the report is bound once. Later
 * postbacks either change the range or rerun the query. ViewState carries the base date
 * ("WeighFromDate"), the shift table and a first-query flag between requests. The date-range and
 * shift handlers both rewrite the same two text boxes that BindAlarmLog parses.
 */
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.WebPage
{
    public partial class mws_Rpt_ErrorLog : AutoScaleWeb.page_template.BasePage
    {        
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Runs only on the first request; on postbacks the controls and ViewState restore
                // themselves, so none of this is repeated.
                if (!IsPostBack)
                {
                    txtWeighTimeFrom.Text = System.DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = System.DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    // Shift offsets are later added as minutes to this stored value, so it must
                    // hold midnight of the first day of the range.
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    ViewState["IsFirstQueryFlag"] = true;

                    //机台启用状态判断
                    if (!IsMachineStart())
                    {
                        // When the machine check fails, the search button is hidden and neither
                        // the dropdowns nor the report are bound; only the message popup is
                        // scheduled, under a new Guid key so the registration is never merged with
                        // another.
                        btnSearch_S.Visible = false;
                        string message = SysMsg.A0011;
                        this.ucMessageInfo.lblMessageInfo = message;
                        System.Web.UI.ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(System.Web.UI.UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                    }
                    else
                    {
                        // Order matters: the group and shift lists must exist before BindAlarmLog,
                        // which reads ddlErrorGroup and parses the two text boxes set above.
                        BindErrorGroup();
                        BindDateRange();
                        BindShiftEntry();
                        BindAlarmLog();
                    }
                }
            }
            catch (Exception ex)
            { ShowSysMsg(ex.Message); }
        }

        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The DateRange WordCode values must be integer strings; anything else throws here
                // and is shown through ShowSysMsg.
                int value = int.Parse(ddlDateRange.SelectedValue.ToString());

                // The range ends today and reaches back value−1 days: for value 7, AddDays(-6)
                // gives six days ago at 00:00, and value 1 gives today at 00:00. The end is always
                // today, printed with a literal 23:59.
                txtWeighTimeFrom.Text = System.DateTime.Now.AddDays(-(value - 1)).Date.ToString("yyyy-MM-dd 00:00");
                txtWeighTimeTo.Text = System.DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");
                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;

                // The first selection change after load only clears the flag; every later change
                // reruns the query at once through the search handler, which ignores its null
                // arguments.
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
            { ShowSysMsg(ex.Message); }
        }

        protected void ddlShiftEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The shift table is stored only by BindShiftEntry, which is skipped when the
                // machine check fails.
                if (ViewState["ShiftEntryInfo"] == null)
                {
                    return;
                }
                DataTable ShiftEntryInfo = (DataTable)ViewState["ShiftEntryInfo"];
                // Choosing "0", or having no shift rows, falls back to today's full day instead of
                // a shift window.
                if ((ShiftEntryInfo.Rows.Count > 0) && (ddlShiftEntry.SelectedValue.ToString() != "0"))
                {
                    long StartTimeMinutes = 0;
                    long EndTimeMinutes = 0;
                    //取得开始和结束时间划分值
                    int cmbShiftEntryValue = Convert.ToInt32(ddlShiftEntry.SelectedValue.ToString());
                    // Field<long> needs the id, StartTimeMinutes and EndTimeMinutes columns to
                    // hold Int64 values; any other column type throws an InvalidCastException,
                    // which the catch below reports.
                    EnumerableRowCollection<DataRow> dataRows1 = ShiftEntryInfo.AsEnumerable().Where(q => q.Field<long>("id") == cmbShiftEntryValue);
                    if (dataRows1 != null && dataRows1.ToList().Count > 0)
                    {
                        StartTimeMinutes = dataRows1.FirstOrDefault().Field<long>("StartTimeMinutes");
                        EndTimeMinutes = dataRows1.FirstOrDefault().Field<long>("EndTimeMinutes");
                        // Both ends are minute offsets from the stored base date. With base D
                        // 00:00, StartTimeMinutes 480 and EndTimeMinutes 1200 give D 08:00 to D
                        // 20:00, and an end offset above 1440 runs into the next day.
                        txtWeighTimeFrom.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes(StartTimeMinutes).ToString("yyyy-MM-dd HH:mm");
                        txtWeighTimeTo.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes(EndTimeMinutes).ToString("yyyy-MM-dd HH:mm");
                    }
                }
                else
                {
                    txtWeighTimeFrom.Text = System.DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = System.DateTime.Now.ToString("yyyy-MM-dd 23:59");
                }
            }
            catch (Exception ex)
            { ShowSysMsg(ex.Message); }
        }

        protected void btnSearch_S_Click(object sender, EventArgs e)
        {
            try
            {
                BindAlarmLog();
            }
            catch (Exception ex)
            { ShowSysMsg(ex.Message, UpdatePanel1); }
        }

        /// <summary>
        /// 绑定报警组列表
        /// </summary>
        public void BindErrorGroup()
        {
            try
            {
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWords("AlarmGroup", 4));
                // A blank row at index 0 makes the list open on an empty entry, so the first query
                // runs with no group chosen.
                var TempRow1 = dt.NewRow();
                dt.Rows.InsertAt(TempRow1, 0);
                ddlErrorGroup.DataTextField = "WordName";
                ddlErrorGroup.DataValueField = "WordCode";
                ddlErrorGroup.DataSource = dt;
                ddlErrorGroup.DataBind();
            }
            catch
            {
                // Rethrows with the stack intact, so Page_Load's catch reports the error.
                throw;
            }
        }

        /// <summary>
        /// 绑定查询范围
        /// </summary>
        public void BindDateRange()
        {
            try
            {
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWords("DateRange", 3));
                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = dt;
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
                DataTable dtShiftEntryInfo = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetShiftEntryByDate(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));
                // Kept in ViewState so that ddlShiftEntry_SelectedIndexChanged can look up the
                // minute offsets on later postbacks without calling the service again.
                ViewState["ShiftEntryInfo"] = dtShiftEntryInfo;
                ddlShiftEntry.DataTextField = "ShiftName";
                ddlShiftEntry.DataValueField = "id";
                ddlShiftEntry.DataSource = dtShiftEntryInfo;
                ddlShiftEntry.DataBind();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 绑定报警列表
        /// </summary>
        public void BindAlarmLog()
        {
            try
            {
                // Convert.ToDateTime throws on text that is not a date; the exception reaches
                // btnSearch_S_Click or Page_Load and is shown there.
                DateTime weighTimeFrom = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime weighTimeTo = Convert.ToDateTime(txtWeighTimeTo.Text);
                string ErrorGroupCode = ddlErrorGroup.SelectedValue == null ? "" : ddlErrorGroup.SelectedValue.ToString();
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetAlarmLog(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), weighTimeFrom, weighTimeTo, ErrorGroupCode));
               
                if (dt == null || dt.Rows.Count < 1)
                {
                    // A null or empty result switches to the separate NoData report definition
                    // instead of binding an empty table.
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.NoData.rdlc";
                    SetReportLang(ReportViewer1, "rdlc_NoData");
                }
                else
                {
                    //load reportViewer data
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.mwsErrorLog.rdlc";
                    // Clearing first stops a repeat search from adding a second source; the name
                    // "RptDataSet" must match the dataset name inside the .rdlc.
                    ReportViewer1.LocalReport.DataSources.Clear();
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("RptDataSet", dt));
                    SetReportLang(ReportViewer1, "rdlc_mwsErrorLog");
                }
                // Makes the viewer render again with the definition and data just set.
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
                // Closes the message popup on the client when the message control raises its
                // cancel event.
                RunJSContent(UpdatePanel1, "CloseEditDiv('MessagePopX');");
            }
            catch (Exception ex)
            { ShowSysMsg(ex.Message, UpdatePanel1); }
        }
        protected void btnMessage_Click(object sender, EventArgs e)
        {
            try
            {
                // Shows the message popup again; the fresh Guid key keeps ScriptManager from
                // dropping a repeated registration.
                System.Web.UI.ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(System.Web.UI.UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
