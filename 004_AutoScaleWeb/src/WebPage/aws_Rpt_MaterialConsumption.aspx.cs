/*
 * Reports raw material consumption in ReportViewer1 for the session's machine id over a date
 * range, optionally narrowed by material number. On the first request Page_Load sets both dates to
 * today. If the machine is started, it fills the grouping dropdown from the language table and
 * binds the report. BindMaterialConsumption queries the service with the dates, the grouping index
 * and the trimmed material text. For one machine type it converts weights from grams to kilograms
 * and passes the matching unit label to the report. The search button reruns it, and errors end in
 * ShowSysMsg.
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
    /// 原物料消耗表
    /// </summary>
    public partial class aws_Rpt_MaterialConsumption : AutoScaleWeb.page_template.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    //WeighTime
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    // Both boxes hold only a date, so Convert.ToDateTime later reads each as
                    // midnight of that day.
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd");

                    //机台未启动
                    if (!IsMachineStart())
                    {
                        // If the machine is not started, the search is hidden, SysMsg.A0011 is
                        // shown via ShowMessageBtn, and neither the dropdown nor the report is
                        // bound.
                        btnSearch_S.Visible = false;
                        string Msg = SysMsg.A0011;

                        ucMessageInfo.lblMessageInfo = Msg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                        return;
                    }
                    //绑定下拉选择类型
                    BindType();
                    //绑定原物料消耗
                    BindMaterialConsumption();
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
                //绑定 原物料消耗
                BindMaterialConsumption();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        //绑定下拉选择类型
        public void BindType()
        {
            try
            {
                // Each label is looked up by ControlName in dtLang. The built-in text is used when
                // no row matches.
                DataRow[] drsel = dtLang.Select("ControlName='year'");

                string year = drsel.Length > 0 ? drsel[0]["ControlText"].ToString() : "年";
                drsel = dtLang.Select("ControlName='month'");

                string month = drsel.Length > 0 ? drsel[0]["ControlText"].ToString() : "月";
                drsel = dtLang.Select("ControlName='day'");

                string day = drsel.Length > 0 ? drsel[0]["ControlText"].ToString() : "天";

                // The order year, month, day sets the indexes 0, 1 and 2 that
                // BindMaterialConsumption sends to the service as its grouping value.
                ddlType.Items.Add(year);
                ddlType.Items.Add(month);
                ddlType.Items.Add(day);
                // Index 2 selects the day entry as the default.
                ddlType.SelectedIndex = 2;

            }
            catch
            {
                throw;
            }
        }

        //绑定 原物料消耗
        public void BindMaterialConsumption()
        {
            try
            {
                DateTime WeighFromDate = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime WeighToDate = Convert.ToDateTime(txtWeighTimeTo.Text);
                // ddlType.SelectedIndex goes to the service as an integer, not the item text, so
                // reordering the items changes the query.
                string json = webManageService.awsGetMicroMaterialRecord(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]),
                     WeighFromDate, WeighToDate, ddlType.SelectedIndex, txtMaterialNo.Text.Trim());

                //转换成datatable 此类型可绑定数据源
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(json);

                string colUnit = "(g)";
                // The conversion applies only when the table exists and the session's MachineType
                // equals WeCS_III; other machines keep the (g) label and unscaled values.
                if(dt != null && Convert.ToInt32(Session["MachineType"]) == (int)Common.EnumSet.MachineType.WeCS_III)
                {
                    colUnit = "(kg)";
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Example: a ConsumptionWeight of 2500 becomes 2.5. Cell text that
                        // decimal.Parse cannot read throws, and the caller's catch reports it.
                        dr["ConsumptionWeight"] = decimal.Parse(dr["ConsumptionWeight"].ToString()) / 1000;
                    }
                }

                // The unit conversion above has already run; a null or empty table still falls to
                // the no-data report.
                if (dt == null || dt.Rows.Count < 1)
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.NoData.rdlc";
                    SetReportLang(ReportViewer1, "rdlc_NoData");
                }
                else
                {
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.awsMaterialConsumption.rdlc";
                    ReportViewer1.LocalReport.DataSources.Clear();
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("RptDataSet", dt));

                    // The colUnit parameter is set only for the consumption report, since the
                    // no-data report receives no parameters here.
                    ReportParameter rp = new ReportParameter("colUnit", colUnit);
                    ReportViewer1.LocalReport.SetParameters(rp);
                    SetReportLang(ReportViewer1, "rdlc_awsMaterialConsumption");
                }

                // Re-renders with the definition, data and parameter set above.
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
                // A new Guid key makes ScriptManager emit ShowMessageInfo on every click.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
