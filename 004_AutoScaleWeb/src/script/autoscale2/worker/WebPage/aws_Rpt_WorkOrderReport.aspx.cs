/*
 * Builds the work order summary report on the first request, once the machine is started and the
 * query string holds WorkOrderNo and Batch. It fetches three JSON results from webManageService:
 * the header, the completed batches and the formula lines. The completed batches and formula lines
 * are bound to the embedded awsWorkOrder report. The first header row fills an AWSWORptParamModel,
 * whose public properties are copied into the report as parameters of the same names. The
 * remaining handlers show and close the ucMessageInfo popup with client script.
 */
using System;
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
    public partial class aws_Rpt_WorkOrderReport : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Everything below runs only on the initial GET, so postbacks never re-query the
                // service.
                if (!IsPostBack)
                {
                    // An unstarted machine sets the popup message and queues ShowMessageBtn(), and
                    // the return skips building the report.
                    if (!IsMachineStart())
                    {
                        //机台无法启动
                        string _strMsg = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = _strMsg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }

                    // A missing query key makes ToString throw into the outer catch; a blank
                    // WorkOrderNo or Batch ends the load quietly.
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

                    //2.获取配方信息
                    DataTable dtFormulaCount = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetWorkOrderFormula(
                        Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), wo));

                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.awsWorkOrder.rdlc";
                    // Clearing before adding ensures the viewer holds just these two datasets,
                    // whose names must match those declared in the .rdlc.
                    ReportViewer1.LocalReport.DataSources.Clear();

                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BatchWorkOrderDataSet", dtFinishBatch));
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BatchWOFormulaDataSet", dtFormulaCount));

                    //报表参数
                    AWSWORptParamModel rptParam = new AWSWORptParamModel();

                    // A missing MachineID or UserName in Session throws at ToString and ends in
                    // the outer catch.
                    rptParam.MachineID = Session["MachineID"].ToString();
                    rptParam.PrintTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    rptParam.LoginUser = Session["UserName"].ToString();
                    rptParam.WorkOrderNo = wo;
                    // The header table is not bound to the report; only its first row feeds
                    // parameters, and an empty table throws here.
                    rptParam.FormulaCode = dtWorkOrder.Rows[0]["FormulaCode"].ToString();
                    rptParam.FormulaName = dtWorkOrder.Rows[0]["FormulaName"].ToString();
                    rptParam.WorkOrderDate = "";
                    // Blank or unparsable FormDate text throws inside the inner try, so
                    // WorkOrderDate stays empty; otherwise only the date part is kept.
                    if (dtWorkOrder.Rows[0]["FormDate"] != null)
                    {
                        try
                        {
                            DateTime fmDate = DateTime.Parse(dtWorkOrder.Rows[0]["FormDate"].ToString().Trim());
                            rptParam.WorkOrderDate = fmDate.ToString("yyyy-MM-dd");
                        }
                        catch
                        {
                        }
                    }
                    rptParam.WOBeginTime = dtWorkOrder.Rows[0]["StartTime"].ToString();
                    rptParam.WOFinishTime = dtWorkOrder.Rows[0]["FinishTime"].ToString();
                    rptParam.FormulaCreateTime = dtWorkOrder.Rows[0]["FormulaCreateTime"].ToString();
                    // Counts and weights are passed as trimmed text.
                    rptParam.BatchSetValue = dtWorkOrder.Rows[0]["OrderBatchNum"].ToString().Trim();
                    rptParam.BatchCompleted = dtWorkOrder.Rows[0]["FinishBatchNum"].ToString().Trim();
                    rptParam.FormulaWeight = dtWorkOrder.Rows[0]["MaterialTotalWeight"].ToString().Trim();
                    rptParam.WOWeightSetValue = dtWorkOrder.Rows[0]["OrderWeight"].ToString().Trim();
                    rptParam.WOWeightCompleted = dtWorkOrder.Rows[0]["BatchWeight"].ToString().Trim();

                    Type rptParamType = rptParam.GetType();
                    object obj = null;
                    string str = "";
                    ReportParameter rptp = null;
                    // Reflection maps each public property to a report parameter of the same name,
                    // so the model and the .rdlc must agree on names.
                    foreach (PropertyInfo pi in rptParamType.GetProperties())
                    {
                        obj = pi.GetValue(rptParam, null);
                        string paraName = pi.Name;
                        // A null property value is sent as an empty string.
                        str = obj == null ? "" : obj.ToString();
                        rptp = new ReportParameter(paraName, str);
                        this.ReportViewer1.LocalReport.SetParameters(rptp);
                    }

                    // Language setup follows the parameters, and Refresh then renders the report.
                    SetReportLang(ReportViewer1, "rdlc_awsWorkOrder");
                    ReportViewer1.LocalReport.Refresh();
                }
            }
            catch (Exception ex)
            {
                // Any failure while building is shown as a popup message, and no report is
                // rendered.
                ShowPOPMsg(ex.Message);
            }
        }

        /// <summary>
        /// Closes the MessagePopX popup on the client; errors are shown through the update panel.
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
                // A new Guid key each time stops ScriptManager from treating this script as an
                // already registered duplicate.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
