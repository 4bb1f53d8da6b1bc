/*
 * Builds a local RDLC report for one batch of a work order in a ReportViewer. The weighing, alarm
 * and barcode tables become report data sources. Header values go into an AWSWOBatchRptParamModel,
 * and every public property of that model is then pushed into the report as a string parameter of
 * the same name. Work order fields come from row 0 of dtWorkOrder, and actual weight, barcode and
 * operator come from the matching row of dtCompletedBatch. Start time, finish time and duration
 * come from the earliest and latest weigh times. Any failure is shown through the base control's
 * ShowSysMsg.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
using Microsoft.Reporting.WebForms;

using AutoScaleWeb.BLL;
using System.Data;
using AutoScaleWeb.Model;
using System.Reflection;
using AutoScaleWeb.page_template;

namespace AutoScaleWeb.ucControls
{
    public partial class ucAWorkOrderBatchReport : ucControlBasePage
    {
        /// <summary>
        /// Write-only property. It sets the visible report heading.
        /// </summary>
        public string Title
        {
            set
            {
                lblRepotTitle.Text = value;
            }
        }

        /// <summary>
        /// Needs at least one row in dtWorkOrder. The batch argument is placed unquoted into a
        /// DataTable filter.
        /// </summary>
        public void BindBatchReport(DataTable dtWorkOrder,DataTable dtWeighingRecord, DataTable dtAlarm,DataTable dtBarcode, DataTable dtCompletedBatch, string workorderno, string batch)
        {

            try
            {
                ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.awsWorkOrderBatch.rdlc";

                // Old data sources are cleared first, so a repeat call does not pile up sources
                // under the same names.
                ReportViewer1.LocalReport.DataSources.Clear();
                ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BatchWeighingRecordDataSet", dtWeighingRecord));
                ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BatchAlarmDataSet", dtAlarm));
                ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BatchTraceBackDataSet",dtBarcode));
                AWSWOBatchRptParamModel WOBatchParam = new AWSWOBatchRptParamModel();

                // The session value goes through an int before becoming text. For example, "07"
                // becomes "7".
                WOBatchParam.MachineID = Convert.ToInt32(Session["MachineID"]).ToString();
                WOBatchParam.PrintTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                WOBatchParam.LoginUser = Session["UserName"].ToString();
                WOBatchParam.WorkOrderNo = workorderno;
                WOBatchParam.FormulaCode = dtWorkOrder.Rows[0]["FormulaCode"].ToString();
                WOBatchParam.FormulaName = dtWorkOrder.Rows[0]["FormulaName"].ToString();
                WOBatchParam.Batch = batch;
                WOBatchParam.FormulaWeight = dtWorkOrder.Rows[0]["MaterialTotalWeight"].ToString().Trim();

                // The filter is built as the text "Batch=" plus the batch. For batch "3" it is
                // Batch=3. When no row matches, ActualWeight, Barcode and Operator keep their
                // model defaults.
                DataRow[] foundrows = dtCompletedBatch.Select("Batch=" +batch );
               
                if (foundrows.Count()>0 )
                {
                    WOBatchParam.ActualWeight = foundrows[0]["BatchWeight"].ToString().Trim();
                    WOBatchParam.Barcode = foundrows[0]["Barcode"].ToString().Trim();
                    WOBatchParam.Operator = foundrows[0]["op1"].ToString().Trim();
                }
                //拌料开始时间，结束时间及拌料配时
                WOBatchParam.BatchStartTime = "";
                WOBatchParam.BatchFinishTime = "";
                WOBatchParam.BatchUseTime = "";
                bool canncalculatetime = true;

                if (dtWeighingRecord != null && dtWeighingRecord.Rows.Count >0)
                {

                    // The rows are sorted by WeighTime, so row 0 holds the start time and the last
                    // row holds the finish time.
                    DataView dv = new DataView(dtWeighingRecord);
                    dv.Sort = "WeighTime";
                    DataTable dtsort = dv.ToTable();
                    WOBatchParam.BatchStartTime = dtsort.Rows[0]["WeighTime"].ToString().Trim();
                    WOBatchParam.BatchFinishTime = dtsort.Rows[dtsort.Rows.Count - 1]["WeighTime"].ToString().Trim();

                    DateTime? btime = null;
                    DateTime? ftime=    null;
                   
                    try
                    {
                        btime = Convert.ToDateTime(WOBatchParam.BatchStartTime);
                        ftime = Convert.ToDateTime(WOBatchParam.BatchFinishTime);

                    }
                    catch
                    {
                        // If either time text fails to convert, the duration is left empty and the
                        // start and finish texts are still shown.
                        canncalculatetime = false;
                    }
                    if (canncalculatetime)
                    {
                        // Duration() makes the span positive. For example, 08:00:00 to 08:12:30
                        // gives "750" seconds.
                        TimeSpan tsMin = ftime.Value.Subtract(btime.Value).Duration();

                        WOBatchParam.BatchUseTime = tsMin.TotalSeconds.ToString();
                    }

                }

                Type ObjType = WOBatchParam.GetType();
                object oValue = null;
                string sValue = "";
                ReportParameter param = null;
                // Each public property becomes one report parameter, with null values sent as "".
                // The property names therefore have to match parameters declared in
                // awsWorkOrderBatch.rdlc.
                foreach (PropertyInfo sp in ObjType.GetProperties())
                {
                    oValue = sp.GetValue(WOBatchParam, null);

                    string name = sp.Name;
                    sValue = oValue == null ? "" : oValue.ToString();
                    param = new ReportParameter(name, sValue);
                    ReportViewer1.LocalReport.SetParameters(param);
                }

                // Applies language text for the rdlc_awsWorkOrderBatch key before the report is
                // refreshed.
                pb.SetReportLang(ReportViewer1, "rdlc_awsWorkOrderBatch");
                ReportViewer1.LocalReport.Refresh();

            }
            catch (Exception ex)
            {
                pb.ShowSysMsg(ex.Message, UpdatePanel);
            }
        }
    }
}
