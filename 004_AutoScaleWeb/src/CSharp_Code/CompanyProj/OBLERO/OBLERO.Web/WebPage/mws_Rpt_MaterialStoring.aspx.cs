/*
 * Shows a material storage report that takes no filter input. The report is bound once on first
 * load, unless the machine check fails, in which case only the message popup is scheduled. No
 * handler here reruns the query, so the report's content after load comes only from that first
 * call.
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
    public partial class mws_Rpt_MaterialStoring : AutoScaleWeb.page_template.BasePage
    {        

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    //机台启用状态判断
                    if (!IsMachineStart())
                    {
                        // This page has no search button to hide, so a failed check only sets the
                        // message text and schedules the popup.
                        string message = SysMsg.A0011;
                        this.ucMessageInfo.lblMessageInfo = message;
                        System.Web.UI.ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(System.Web.UI.UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                    }
                    else
                    {
                        BindMaterialStoring();
                    }
                }
            }
            catch (Exception ex)
            { ShowSysMsg(ex.Message); }
        }

        /// <summary>
        /// 绑定结果列表
        /// </summary>
        public void BindMaterialStoring()
        {
            try
            {
                // The call takes no arguments, so the result is not limited to the session's
                // machine or a time range.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetMaterialStoring());
                if (dt == null || dt.Rows.Count < 1)
                {
                    // A null or empty table loads the NoData report.
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.NoData.rdlc";
                    SetReportLang(ReportViewer1, "rdlc_NoData");
                }
                else
                {
                    //load reportViewer data
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.mwsMaterialStoring.rdlc";
                    // "RptDataSet" must match the dataset name in the .rdlc; clearing first keeps
                    // exactly one source.
                    ReportViewer1.LocalReport.DataSources.Clear();
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("RptDataSet", dt));
                    SetReportLang(ReportViewer1, "rdlc_mwsMaterialStoring");
                }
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
                // Closes the MessagePopX popup on the client.
                RunJSContent(UpdatePanel1, "CloseEditDiv('MessagePopX');");
            }
            catch (Exception ex)
            { ShowSysMsg(ex.Message, UpdatePanel1); }
        }
        protected void btnMessage_Click(object sender, EventArgs e)
        {
            try
            {
                // Shows the message popup again under a fresh Guid key.
                System.Web.UI.ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(System.Web.UI.UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
