/*
 * Serves a barcode lookup report for the machine held in session. First load only checks that the
 * machine is started; if it is not, the search button is hidden and a popup shows the message. No
 * query runs until the button is pressed. The search handler calls BindWeighingBarcode, which
 * sends the trimmed barcode to the web service, turns the JSON into a table and loads either the
 * barcode report or a no-data report. Errors are shown as a system message.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using AutoScaleWeb.Common;


namespace AutoScaleWeb.WebPage
{
    public partial class aws_Rpt_WeighingBarcode : page_template.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // When the machine is not started, search is hidden and the popup is
                    // registered; later postbacks skip this check.
                    if (!IsMachineStart())
                    {
                        btnSearch_S.Visible = false;
                        string msgText = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = msgText;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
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
                BindWeighingBarcode();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        public void BindWeighingBarcode()
        {
            try
            {
                // Blank or whitespace-only input returns without a query, leaving the viewer
                // showing whatever it had.
                if (txtBarcode.Text.Trim().Length == 0)
                {
                    return;
                }
                // Convert.ToInt32 turns a missing MachineID session entry into 0 rather than
                // throwing.
                var strResult = webManageService.awsGetWeighingBarcode(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), txtBarcode.Text.Trim());
                System.Data.DataTable resultListTRecord = JsonConvert.DeserializeObject<System.Data.DataTable>(strResult);

                // A null or empty result loads the no-data report instead of binding an empty set.
                if (resultListTRecord == null || resultListTRecord.Rows.Count < 1)
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.NoData.rdlc";
                    SetReportLang(ReportViewer1, "rdlc_NoData");
                }
                else
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.awsWeighingBarcode.rdlc";
                    // Clearing drops a dataset left from an earlier search; RptDataSet must match
                    // the dataset name in the report definition.
                    ReportViewer1.LocalReport.DataSources.Clear();
                    ReportViewer1.LocalReport.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("RptDataSet", resultListTRecord));
                    SetReportLang(ReportViewer1, "rdlc_awsWeighingBarcode");
                }
                ReportViewer1.LocalReport.Refresh();
            }
            catch
            {
                // Rethrowing passes the error to btnSearch_S_Click, which shows it in the update
                // panel.
                throw;
            }
        }


        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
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
                // The GUID key makes each registration unique, so the script runs on every click.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
