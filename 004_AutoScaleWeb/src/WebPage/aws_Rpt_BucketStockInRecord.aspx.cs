/*
 * Shows bucket stock-in records in ReportViewer1 for the machine id held in session, filtered by a
 * weighing-time window and an optional material number. Page_Load sets today's window on the first
 * request. If the machine counts as started, it binds the date-range dropdown and then the report.
 * Dropdown changes and the search button both lead to BindStockInRecord, which sends the parsed
 * dates and the trimmed material text to the web service and picks the stock-in report or the
 * no-data report from the returned table. Errors raised in the bind helpers reach ShowSysMsg
 * through the event handlers' catch blocks.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;

using Microsoft.Reporting.WebForms;

using Newtonsoft.Json;

namespace AutoScaleWeb.WebPage
{
    /// <summary>
    /// 批盘入库记录表
    /// </summary>
    public partial class aws_Rpt_BucketStockInRecord : AutoScaleWeb.page_template.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    //WeighTime
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    // The time parts are fixed text in the format, so the starting window is
                    // always today 00:00 to 23:59.
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");

                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;

                    // Set here and read by the dropdown handler to decide whether its first run
                    // should query.
                    ViewState["IsFirstQueryFlag"] = true;

                    //机台未启动
                    if (!IsMachineStart())
                    {
                        // A machine that is not started gets a hidden search button and the
                        // SysMsg.A0011 message. Returning here leaves both dropdown and report
                        // unbound.
                        btnSearch_S.Visible = false;
                        string Msg = SysMsg.A0011;

                        ucMessageInfo.lblMessageInfo = Msg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }
                    //绑定 日期范围
                    BindDateRange();
                    //绑定 批盘入库记录表
                    BindStockInRecord();
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }
        /// <summary>
        /// 日期范围选择事件
        /// </summary>
        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                // The value is a WordCode from BindDateRange. A code that is not an integer makes
                // int.Parse throw, and the catch reports it.
                int Num = int.Parse(ddlDateRange.SelectedValue.ToString());
                // Example: Num = 3 sets the start to two days before today at 00:00; Num = 1 keeps
                // it at today.
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(Num - 1)).Date.ToString("yyyy-MM-dd 00:00");
                // The computed instant is today 23:59:59, but the format writes only its date plus
                // literal 23:59.
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");

                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;

                //页面加载 
                if ((bool)ViewState["IsFirstQueryFlag"] == true)
                {
                    //非手动执行
                    ViewState["IsFirstQueryFlag"] = false;
                }
                else
                {
                    //查询
                    btnSearch_S_Click(null, null);
                }

            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        protected void btnSearch_S_Click(object sender, EventArgs e)
        {
            try
            {
                //绑定 批盘入库记录表
                BindStockInRecord();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        //绑定 日期范围
        public void BindDateRange()
        {
            try
            {
                // The "DateRange" word list arrives as JSON and is deserialized into a DataTable,
                // so it can bind directly to the dropdown.
                string json = webManageService.awsGetWords("DateRange", 3);
                //转换成datatable 此类型可绑定数据源

                DataTable dt = JsonConvert.DeserializeObject<DataTable>(json);

                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                //设置数据源                             
                ddlDateRange.DataSource = dt;
                ddlDateRange.DataBind();
            }
            catch
            {
                throw;
            }
        }

        //绑定 批盘入库记录表
        public void BindStockInRecord()
        {
            try
            {
                DateTime WeighFromDate = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime WeighToDate = Convert.ToDateTime(txtWeighTimeTo.Text);
                // The material number is trimmed before being sent, so surrounding spaces typed by
                // the user do not reach the query.
                string json = webManageService.awsGetStockInRecord(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]),
                    txtMaterialNo.Text.Trim(), WeighFromDate, WeighToDate);

                //转换成datatable 此类型可绑定数据源
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(json);

                // A null table from JSON null and a table with zero rows both fall to the no-data
                // report.
                if (dt == null || dt.Rows.Count < 1)
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.NoData.rdlc";
                    SetReportLang(ReportViewer1, "rdlc_NoData");
                }
                else
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.awsBucketStockInRecord.rdlc";
                    ReportViewer1.LocalReport.DataSources.Clear();
                    // The source name RptDataSet has to match the dataset name in the report
                    // definition.
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("RptDataSet", dt));

                    SetReportLang(ReportViewer1, "rdlc_awsBucketStockInRecord");
                }

                // Re-renders with whichever definition and data the branch above set.
                ReportViewer1.LocalReport.Refresh();
            }
            catch
            {
                // Rethrown so the calling handler's catch shows the message.
                throw;
            }
        }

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
                // A fresh Guid key makes ScriptManager emit ShowMessageInfo on every click.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
