/*
 * Builds the work order summary report in a ReportViewer. The Mtd.IntelligentMode flag picks one
 * of two embedded RDLC files. Completed batches and formula rows are the two data sources. Header
 * fields come from the session and from row 0 of dtWorkOrder, go into an AWSWORptParamModel, and
 * are pushed by reflection into same-named report parameters. There is no try/catch here, so
 * errors reach the caller.
 */
using System;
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
    public partial class ucAWorkOrderReport : ucControlBasePage
    {
        public string Title
        {
            set
            {
                lblRepotTitle.Text = value;
            }
        }

        public void BindReport(DataTable dtCompletedBatch, DataTable dtFormula, DataTable dtWorkOrder, string workorderno)
        {
            // The mode flag chooses between awsWorkOrders.rdlc and awsWorkOrder.rdlc. Both are fed
            // the same data source names and parameters.
            if (AutoScaleWeb.Common.Mtd.IntelligentMode)
            {
                ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.awsWorkOrders.rdlc";
            }
            else
            {
                ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.awsWorkOrder.rdlc";
            }
            
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BatchWorkOrderDataSet", dtCompletedBatch));
            ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BatchWOFormulaDataSet", dtFormula));

            AWSWORptParamModel WOParams = new AWSWORptParamModel();

            // Unlike the batch report, MachineID is passed through as raw session text, without an
            // int conversion.
            WOParams.MachineID = Session["MachineID"].ToString(); 
            WOParams.PrintTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            WOParams.LoginUser = Session["UserName"].ToString();
            WOParams.WorkOrderNo = workorderno;
            WOParams.FormulaCode = dtWorkOrder.Rows[0]["FormulaCode"].ToString();
            WOParams.FormulaName = dtWorkOrder.Rows[0]["FormulaName"].ToString();
            // The form date is shown as yyyy-MM-dd. For example, "2/3/2021 10:00" becomes
            // "2021-02-03". A value that cannot be converted leaves the date empty instead of
            // failing the report.
            if (dtWorkOrder.Rows[0]["FormDate"] != null) {
                try
                {
                    DateTime dtDisplay;
                    dtDisplay = Convert.ToDateTime(dtWorkOrder.Rows[0]["FormDate"].ToString().Trim());
                    WOParams.WorkOrderDate = dtDisplay.ToString("yyyy-MM-dd");
                }
                catch
                {
                    WOParams.WorkOrderDate = "";
                }

            }
            else
            {
                WOParams.WorkOrderDate = "";
            }
             
            WOParams.WOBeginTime = dtWorkOrder.Rows[0]["StartTime"].ToString();
            WOParams.WOFinishTime = dtWorkOrder.Rows[0]["FinishTime"].ToString();
            WOParams.FormulaCreateTime = dtWorkOrder.Rows[0]["FormulaCreateTime"].ToString();
            WOParams.BatchSetValue = dtWorkOrder.Rows[0]["OrderBatchNum"].ToString().Trim();
            WOParams.BatchCompleted = dtWorkOrder.Rows[0]["FinishBatchNum"].ToString().Trim();
            WOParams.FormulaWeight = dtWorkOrder.Rows[0]["MaterialTotalWeight"].ToString().Trim();
            WOParams.WOWeightSetValue = dtWorkOrder.Rows[0]["OrderWeight"].ToString().Trim();
            WOParams.WOWeightCompleted = dtWorkOrder.Rows[0]["BatchWeight"].ToString().Trim();

            // Every public property of WOParams becomes a string parameter with the same name,
            // with null sent as "". Adding a property to the model means adding a matching
            // parameter to both RDLC files.
            Type ObjType = WOParams.GetType();
            object oValue = null;
            string sValue = "";
            ReportParameter param = null;
            foreach (PropertyInfo sp in ObjType.GetProperties())
            {
                oValue = sp.GetValue(WOParams, null);

                string name = sp.Name;
                sValue = oValue == null ? "" : oValue.ToString();
                param = new ReportParameter(name, sValue);
                ReportViewer1.LocalReport.SetParameters(param);
            }
            pb.SetReportLang(ReportViewer1, "rdlc_awsWorkOrder");
            ReportViewer1.LocalReport.Refresh();

        }
    }
}
