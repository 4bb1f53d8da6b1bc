/*
 * Renders the batch report for one work order batch in a ReportViewer. BindBatchReport is the only
 * method that does this. It loads an embedded rdlc and attaches the three caller tables as named
 * datasets. It then fetches batch times, use time and weight through mwsGetBatchInfo. Finally it
 * turns every public property of an MWSProcessRptParamModel into a report parameter and refreshes
 * the viewer.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mtd = AutoScaleWeb.Common.Mtd;
using AutoScaleWeb.Model;
using System.Data;

namespace AutoScaleWeb.ucControls
{
    public partial class ucMWOBatchReport : AutoScaleWeb.page_template.ucControlBasePage
    {

        #region label赋值
        public string Title
        {
            set
            {
                lblRepotTitle.Text = value;
            }
        }
        #endregion

        /// <summary>
        /// 绑定报表
        /// </summary>
        /// <param name="dtWeighingRecord"></param>
        /// <param name="dtProcess"></param>
        /// <param name="dtAlarm"></param>
        public void BindBatchReport(DataTable dtWeighingRecord, DataTable dtProcess, DataTable dtAlarm ,WorkOrderModel mom)
        {
            // The name must match the rdlc's compiled resource path (default namespace plus
            // folder). If it does not match, the report definition cannot load.
            this.ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.mwsWorkOrderBatch.rdlc";

            //数据源
            this.ReportViewer1.LocalReport.DataSources.Clear();
            // Each name must equal a dataset declared in the rdlc. The Clear above keeps repeated
            // calls from stacking duplicate sources.
            this.ReportViewer1.LocalReport.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("WeighingRecordDataSet", dtWeighingRecord));
            this.ReportViewer1.LocalReport.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("ProcessDataSet", dtProcess));
            this.ReportViewer1.LocalReport.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("AlarmDataSet", dtAlarm));


          //控件传参数

          string startTime = "";
          string endTime = "";
          int interval = 0;
          int machineid=   0;
          string weight="";

          // C# requires ref arguments to be assigned, so the locals start as empty strings and
          // zeros. If the call leaves them unchanged, the report shows blank times, a use time of
          // "0" and a blank weight.
          pb.webManageService.mwsGetBatchInfo(Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]), mom.WorkOrderNo, Convert.ToInt32(mom.Batch),
            ref startTime, ref endTime, ref interval,ref machineid, ref weight);

          

            MWSProcessRptParamModel MWSProcessRptParamModel = new MWSProcessRptParamModel();

            // Convert.ToInt32 turns a missing session entry into 0, so this becomes "0". A stored
            // string such as "03" comes out as "3".
            MWSProcessRptParamModel.MachineID = Convert.ToInt32(Session["MachineID"]).ToString();
            MWSProcessRptParamModel.PrintTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // UserName must be present in session, because ToString on a missing entry throws.
            MWSProcessRptParamModel.LoginUser = Session["UserName"].ToString();
            MWSProcessRptParamModel.WorkOrderNo = mom.WorkOrderNo;
         
            MWSProcessRptParamModel.LineID = mom.LineID;
            MWSProcessRptParamModel.Batch = mom.Batch;
           
            MWSProcessRptParamModel.FormulaNo = mom.FormulaCode;
            MWSProcessRptParamModel.FormulaName = mom.FormulaName; 

            MWSProcessRptParamModel.BatchStartTime = startTime;
            MWSProcessRptParamModel.BatchFinishTime = endTime;
            MWSProcessRptParamModel.BatchUseTime = interval.ToString();
            MWSProcessRptParamModel.ActualWeight = weight;
            MWSProcessRptParamModel.BatchSetValue = mom.TargetBatchNum.ToString(); 

            Type type1 = MWSProcessRptParamModel.GetType();
            object obj = null;
            string strVal = "";
            Microsoft.Reporting.WebForms.ReportParameter rp = null;
            // Each public property becomes one parameter named exactly like the property, and null
            // values are sent as empty strings. A new property on the model therefore needs a
            // matching parameter in the rdlc, because LocalReport rejects parameters the report
            // does not declare.
            foreach (System.Reflection.PropertyInfo item in type1.GetProperties())
            {
                obj = item.GetValue(MWSProcessRptParamModel, null);
                string key = item.Name;
                strVal = obj == null ? "" : obj.ToString();
                rp = new Microsoft.Reporting.WebForms.ReportParameter(key, strVal);
                this.ReportViewer1.LocalReport.SetParameters(rp);
            }

             // This call comes after all sources and parameters are set and before Refresh. The
             // refreshed render then reflects everything assigned above.
             pb.SetReportLang(ReportViewer1, "rdlc_mwsWOBatchReport");

             this.ReportViewer1.LocalReport.Refresh();


        }

    }
}
