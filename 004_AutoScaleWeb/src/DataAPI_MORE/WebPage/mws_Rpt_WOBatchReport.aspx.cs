/*
 * Builds a printable report for one work-order batch. On the first request it reads the batch keys
 * from the query string and asks webManageService for the batch summary plus three JSON tables,
 * which are bound to an embedded RDLC report. It then copies each property of a parameter model
 * into report parameters, applies the report language and refreshes the viewer. The remaining
 * handlers open and close the shared message popup.
 */
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using AutoScaleWeb.page_template;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.WebPage
{
    public partial class mws_Rpt_WOBatchReport : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The report is built only on the first request; postbacks from the message button
                // leave the viewer as it is.
                if (!IsPostBack)
                {
                    // When IsMachineStart returns false, message A0011 goes into the message
                    // control and ShowMessageBtn is queued as client script, so no report is
                    // built.
                    if (!IsMachineStart())
                    {
                        string strMsg = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = strMsg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }

                    // Each query-string value is read with ToString, so a missing key throws
                    // NullReferenceException, which the catch below shows through ShowPOPMsg.
                    string WorkOrderNo = Server.UrlDecode(Request.QueryString["WorkOrderNo"].ToString());
                    string Batch = Server.UrlDecode(Request.QueryString["Batch"].ToString());
                    string LineID = Server.UrlDecode(Request.QueryString["LineID"].ToString());
                    string FForumulaNo = Server.UrlDecode(Request.QueryString["FCode"].ToString());
                    string FForumulaName = Server.UrlDecode(Request.QueryString["FName"].ToString());
                    string FTargetBatch = Server.UrlDecode(Request.QueryString["TargetBatch"].ToString());
                    // Only WorkOrderNo and Batch are required; a blank value for either leaves the
                    // viewer empty, while the other values may be empty.
                    if (String.IsNullOrWhiteSpace(WorkOrderNo) || String.IsNullOrWhiteSpace(Batch))
                        return;

                    // These defaults are passed by ref, and mwsGetBatchInfo fills them.
                    string FStartTime = "";
                    string FFinishTime = "";
                    int FBatchTime = 0;
                    int FCycle = 0;
                    string FActualWeight = "";
                    // Batch must parse as an integer: "3" gives 3, while "abc" throws
                    // FormatException and is caught below.
                    webManageService.mwsGetBatchInfo(Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]), WorkOrderNo, Convert.ToInt32(Batch),
                        ref FStartTime, ref FFinishTime, ref FBatchTime, ref FCycle, ref FActualWeight);
                    // Each service call returns JSON text, which Json.NET turns into a DataTable,
                    // and all three calls use the same machine, work order and batch keys.
                    var dtWeighingRecord = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetBatchWeighingRecord(Mtd.BU_Code
                        , Convert.ToInt32(HttpContext.Current.Session["MachineID"]), WorkOrderNo, Convert.ToInt32(Batch)));
                    var dtAlarm = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetBatchAlarm(Mtd.BU_Code
                        , Convert.ToInt32(HttpContext.Current.Session["MachineID"]), WorkOrderNo, Convert.ToInt32(Batch)));
                    var dtProcess = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetBatchProcess(Mtd.BU_Code
                        , Convert.ToInt32(HttpContext.Current.Session["MachineID"]), WorkOrderNo, Convert.ToInt32(Batch)));
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.mwsWorkOrderBatch.rdlc";
                    // The sources are cleared before adding, and each name must match a dataset
                    // name in the report definition, or that table is not bound.
                    ReportViewer1.LocalReport.DataSources.Clear();
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WeighingRecordDataSet", dtWeighingRecord));
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("ProcessDataSet", dtProcess));
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("AlarmDataSet", dtAlarm));

                    MWSProcessRptParamModel m = new MWSProcessRptParamModel();
                    m.MachineID = Convert.ToInt32(Session["MachineID"]).ToString();
                    // The print time comes from the server clock, in 24-hour year-month-day
                    // hour:minute:second form.
                    m.PrintTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m.LoginUser = Session["UserName"].ToString();
                    m.WorkOrderNo = WorkOrderNo;
                    m.LineID = LineID;
                    m.Batch = Batch;
                    m.FormulaNo = FForumulaNo;
                    m.FormulaName = FForumulaName;
                    m.BatchStartTime = FStartTime;
                    m.BatchFinishTime = FFinishTime;
                    m.BatchUseTime = FBatchTime.ToString();
                    m.ActualWeight = FActualWeight;
                    m.BatchSetValue = FTargetBatch;

                    // Reflection turns every public property of the model into a report parameter
                    // of the same name, with null sent as an empty string, so each property needs
                    // a matching parameter in the RDLC.
                    Type Model = m.GetType(); object ddd = null; string value = ""; ReportParameter p = null;
                    foreach (PropertyInfo p1 in Model.GetProperties())
                    {
                        ddd = p1.GetValue(m, null);
                        string aaa = p1.Name;
                        value = ddd == null ? "" : ddd.ToString();
                        p = new ReportParameter(aaa, value);
                        ReportViewer1.LocalReport.SetParameters(p);
                    }
                    // The language is applied after the parameters are set and before the refresh
                    // that renders them.
                    SetReportLang(ReportViewer1, "rdlc_mwsWOBatchReport");
                    ReportViewer1.LocalReport.Refresh();
                }
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null, "");
            }
        }

        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                // Cancelling the message control closes the popup element MessagePopX through
                // client script.
                RunJSContent(UpdatePanel1, "CloseEditDiv('MessagePopX');");
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, this.UpdatePanel1);
            }
        }

        protected void btnMessage_Click(object sender, EventArgs e)
        {
            try
            {
                // A new GUID key on each click keeps the script from matching an earlier
                // registration, so ShowMessageInfo runs every time.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }

        }
    }
}
