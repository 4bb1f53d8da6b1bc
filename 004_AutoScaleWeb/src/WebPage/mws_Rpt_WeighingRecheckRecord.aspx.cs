/*
 * Shows a report of weighing recheck records for the current machine, filtered by work order,
 * formula code and a weigh-time window. The first load sets the window to today 00:00–23:59. If
 * IsMachineStart fails it shows a message and stops. Otherwise it fills the date-range list and
 * renders the report. Picking a date range rewrites the window and, after the first pick, reruns
 * the search; the binding methods rethrow, so errors reach ShowSysMsg in the calling handler.
 */
using System;
using System.Data;
using System.Web.UI;

using Newtonsoft.Json;
using AutoScaleWeb.Common;
using Microsoft.Reporting.WebForms;
using AutoScaleWeb.page_template;

namespace AutoScaleWeb.WebPage
{
    public partial class mws_Rpt_WeighingRecheckRecord : BasePage
    {
        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only on the first request, so values posted back in the text boxes are not
                // overwritten on later postbacks.
                if (!IsPostBack)
                {
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    ViewState["IsFirstQueryFlag"] = true;

                    // On failure the search button is hidden and the message popup opened by a
                    // startup script; returning leaves the date-range list and report unbound.
                    if (!IsMachineStart())
                    {
                        btnSearch_S.Visible = false;
                        string msgText = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = msgText;
                        // A new Guid key keeps ScriptManager from skipping this registration as a
                        // duplicate of one with the same type and key.
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }

                    BindDateRange();
                    BindWeighing();
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }
        #endregion

        #region 控件事件
        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The WordCode value must parse as an integer, or int.Parse throws and the catch
                // below shows the message.
                int DaysBeforeToday = int.Parse(ddlDateRange.SelectedValue.ToString());
                // Start is midnight N-1 days back, so the range covers N days including today: N =
                // 3 gives two days ago 00:00, N = 1 gives today 00:00.
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(DaysBeforeToday - 1)).Date.ToString("yyyy-MM-dd 00:00");
                // Tomorrow's midnight minus one second is still today, so the format prints
                // today's date with 23:59.
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");
                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;

                // The first change only sets the window and clears the flag; every later change
                // runs the search at once.
                if ((bool)ViewState["IsFirstQueryFlag"])
                {
                    ViewState["IsFirstQueryFlag"] = false;
                }
                else
                {
                    btnSearch_S_Click(null,null);
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }
        protected void btnSearch_S_Click(object sender, EventArgs e)
        {
            try
            {
                BindWeighing();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        #endregion

        #region 数据绑定
        public void BindDateRange()
        {
            try
            {
                string jsonWords = webManageService.mwsGetWords("DateRange",3);
                DataTable words = JsonConvert.DeserializeObject<DataTable>(jsonWords);
                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = words;
                ddlDateRange.DataBind();
            }
            catch
            {
                throw;
            }
        }
        public void BindWeighing()
        {
            try
            {
                string WorkOrderNo = txtWorkOrderNo.Text.Trim();
                // Convert.ToDateTime throws on text that is not a date, and the rethrow carries it
                // to the handler's ShowSysMsg.
                DateTime FromDate = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime ToDate = Convert.ToDateTime(txtWeighTimeTo.Text);
                string FormulaCode = txtFormulaCode.Text.Trim();
                string json = webManageService.mwsGetWeighingRecheckRecord(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), 
                                                                                WorkOrderNo, FromDate, ToDate, FormulaCode);
                DataTable sourceTable = JsonConvert.DeserializeObject<DataTable>(json);
                // A null result or zero rows switches to the NoData report instead of binding an
                // empty dataset.
                if (sourceTable == null || sourceTable.Rows.Count < 1)
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.NoData.rdlc";
                    SetReportLang(ReportViewer1, "rdlc_NoData");
                }
                else
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.mwsWeighingRecheckRecord.rdlc";
                    // Clearing first stops data sources from earlier searches piling up;
                    // RptDataSet must match the dataset name in the report definition.
                    ReportViewer1.LocalReport.DataSources.Clear();
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("RptDataSet", sourceTable));
                    SetReportLang(ReportViewer1, "rdlc_mwsWeighingRecheckRecord"); 
                }
                ReportViewer1.LocalReport.Refresh();
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region 弹窗消息菜单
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
                // Opens the message popup on the client; the Guid key makes each registration
                // unique.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
