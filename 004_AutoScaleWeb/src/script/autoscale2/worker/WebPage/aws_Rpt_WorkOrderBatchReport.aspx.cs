/*
 * Builds the single-batch report for one work order on the first request. It checks that the
 * machine is started and that the WorkOrderNo and Batch query values are present. It then fetches
 * five JSON results from webManageService: the work order header, the completed batches, the
 * weighing records, the alarms and the barcode trace records for that batch. The last three are
 * bound to the embedded awsWorkOrderBatch report. The header row and the matching completed-batch
 * row fill an AWSWOBatchRptParamModel, and the batch start, finish and duration are derived from
 * the weighing times before every model property becomes a report parameter.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.page_template;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using Newtonsoft.Json;
using System.Data;
using Microsoft.Reporting.WebForms;
using System.Reflection;

namespace AutoScaleWeb.WebPage
{
    public partial class aws_Rpt_WorkOrderBatchReport : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The report is built only on the first request; postbacks do not rebuild it.
                if (!IsPostBack)
                {
                    // When the machine is not started, the popup text is set and ShowMessageBtn()
                    // is queued, and the return skips all service calls.
                    if (!IsMachineStart())
                    {
                        //机台无法启动
                        string _strMsg = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = _strMsg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }

                    // A missing key makes ToString throw into the outer catch, while blank values
                    // stop the load with an empty viewer; Batch must also convert to an integer
                    // for the three per-batch queries.
                    string wo = Server.UrlDecode(Request.QueryString["WorkOrderNo"].ToString());
                    string batch = Server.UrlDecode(Request.QueryString["Batch"].ToString());
                    if (string.IsNullOrWhiteSpace(wo) || string.IsNullOrWhiteSpace(batch))
                    {
                        return;
                    }

                    //工单抬头
                    DataTable dtWorkOrder = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchWorkOrder(
                        Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), wo, "", null, null));

                    //配方已结批次和配方重量
                    DataTable dtFinishBatch = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetCompletedBatch(
                         Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), wo));

                    //2.称量记录
                    DataTable dtWeighingRecord = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchWeighingRecord(
                        Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), wo, Convert.ToInt32(batch)));

                    //3.PRU报警记录
                    DataTable dtAlarmList = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchAlarm(
                        Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]), wo, Convert.ToInt32(batch)));

                    //4 极片追溯记录
                    DataTable dtTraceBack = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetBatchBarcode(
                        Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), wo, Convert.ToInt32(batch)));

                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.awsWorkOrderBatch.rdlc";
                    // Clearing leaves only the three per-batch tables bound, each under the
                    // dataset name the .rdlc declares; the header and completed-batch tables feed
                    // parameters only.
                    ReportViewer1.LocalReport.DataSources.Clear();

                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BatchWeighingRecordDataSet", dtWeighingRecord));
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BatchAlarmDataSet", dtAlarmList));
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BatchTraceBackDataSet", dtTraceBack));

                    //报表参数
                    AWSWOBatchRptParamModel rptParam = new AWSWOBatchRptParamModel();
                    // Round-tripping through Convert.ToInt32 turns the session value into a plain
                    // integer string, and a non-numeric value throws.
                    rptParam.MachineID = Convert.ToInt32(Session["MachineID"]).ToString();
                    rptParam.PrintTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    rptParam.LoginUser = Session["UserName"].ToString();
                    rptParam.WorkOrderNo = wo;
                    // The header table must have at least one row, because Rows[0] on an empty
                    // table throws into the outer catch.
                    rptParam.FormulaCode = dtWorkOrder.Rows[0]["FormulaCode"].ToString();
                    rptParam.FormulaName = dtWorkOrder.Rows[0]["FormulaName"].ToString();
                    rptParam.Batch = batch;
                    rptParam.FormulaWeight = dtWorkOrder.Rows[0]["MaterialTotalWeight"].ToString().Trim();

                    // The batch number goes into the filter as-is, so for Batch=3 the filter is
                    // Batch=3; if no completed row matches, ActualWeight, Barcode and Operator
                    // stay unset and later go out as empty strings.
                    DataRow[] rows = dtFinishBatch.Select(string.Format("Batch={0}", batch));
                    if (rows.Count() > 0)
                    {
                        rptParam.ActualWeight = rows[0]["BatchWeight"].ToString().Trim();
                        rptParam.Barcode = rows[0]["Barcode"].ToString().Trim();
                        rptParam.Operator = rows[0]["op1"].ToString().Trim();
                    }

                    // These start empty so the report still gets values when there are no weighing
                    // records or their times cannot be parsed.
                    rptParam.BatchStartTime = "";
                    rptParam.BatchFinishTime = "";
                    rptParam.BatchUseTime = "";
                    bool isok = true;
                    if (dtWeighingRecord != null && dtWeighingRecord.Rows.Count > 0)
                    {
                        DataView dv = new DataView(dtWeighingRecord);
                        // Sorting ascending puts the earliest weighing first and the latest last,
                        // so the first and last rows give the batch start and finish.
                        dv.Sort = "WeighTime";//升序
                        DataTable dt = dv.ToTable();

                        rptParam.BatchStartTime = dt.Rows[0]["WeighTime"].ToString().Trim();
                        rptParam.BatchFinishTime = dt.Rows[dt.Rows.Count - 1]["WeighTime"].ToString().Trim();

                        DateTime? dts1 = null;
                        DateTime? dts2 = null;
                        // If either time fails to parse, isok turns false and BatchUseTime stays
                        // empty, while the start and finish texts are still passed on.
                        try
                        {
                            dts1 = DateTime.Parse(rptParam.BatchStartTime);
                            dts2 = DateTime.Parse(rptParam.BatchFinishTime);
                        }
                        catch
                        {
                            isok = false;
                        }
                        if (isok)
                        {
                            //批次用时
                            TimeSpan ts = (Convert.ToDateTime(dts2.Value) - Convert.ToDateTime(dts1.Value)).Duration();
                            // The duration is the absolute gap in seconds, so 08:00:00 to 08:02:30
                            // gives 150.
                            rptParam.BatchUseTime = (ts.TotalSeconds).ToString();
                        }
                    }

                    Type rptParamType = rptParam.GetType();
                    object obj = null;
                    string str = "";
                    ReportParameter rptp = null;
                    // Each public property of the model becomes a report parameter with the same
                    // name, and null values are sent as empty strings.
                    foreach (PropertyInfo pi in rptParamType.GetProperties())
                    {
                        obj = pi.GetValue(rptParam, null);
                        string paraName = pi.Name;
                        str = obj == null ? "" : obj.ToString();
                        rptp = new ReportParameter(paraName, str);
                        this.ReportViewer1.LocalReport.SetParameters(rptp);
                    }

                    // Language setup follows the parameters, and Refresh renders the report with
                    // all of them in place.
                    SetReportLang(ReportViewer1, "rdlc_awsWorkOrderBatch");
                    ReportViewer1.LocalReport.Refresh();
                }
            }
            catch (Exception ex)
            {
                // Any exception during the build is shown as a popup, and the viewer is left
                // without a report.
                ShowPOPMsg(ex.Message);
            }
        }

        /// <summary>
        /// Closes the MessagePopX popup on the client, and any error goes to the system message in
        /// the update panel.
        /// </summary>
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
                // The Guid key makes each registration unique, so repeated clicks each queue
                // ShowMessageInfo().
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
