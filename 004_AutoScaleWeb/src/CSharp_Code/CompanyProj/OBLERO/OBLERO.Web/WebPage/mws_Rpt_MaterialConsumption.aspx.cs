/*
 * Shows a material consumption report for the machine in Session["MachineID"], filtered by a date
 * range, a grouping type and a material number. On first load the dates default to today and the
 * type list is filled before the first query. The query sends the type list's position, not its
 * text, so the list's item order is part of the contract with the service.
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
    public partial class mws_Rpt_MaterialConsumption : AutoScaleWeb.page_template.BasePage
    {        
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Dates only, without a time part; Convert.ToDateTime reads them as midnight.
                    txtWeighTimeFrom.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                    txtWeighTimeTo.Text = System.DateTime.Now.ToString("yyyy-MM-dd");

                    //机台启用状态判断
                    if (!IsMachineStart())
                    {
                        // With the machine check failing, the type list and report stay unbound.
                        btnSearch_S.Visible = false;
                        string message = SysMsg.A0011;
                        this.ucMessageInfo.lblMessageInfo = message;
                        System.Web.UI.ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(System.Web.UI.UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
                    }
                    else
                    {
                        // BindType must run first, since BindMaterialConsumption sends
                        // ddlType.SelectedIndex.
                        BindType();
                        BindMaterialConsumption();
                    }
                }
            }
            catch (Exception ex)
            { ShowSysMsg(ex.Message); }
        }

        protected void btnSearch_S_Click(object sender, EventArgs e)
        {
            try
            {
                BindMaterialConsumption();
            }
            catch (Exception ex)
            { ShowSysMsg(ex.Message, UpdatePanel1); }
        }

        /// <summary>
        /// 绑定类型下拉列表
        /// </summary>
        public void BindType()
        {
            try
            {
                // Each label is looked up by ControlName in dtLang, and the built-in text after ?:
                // is used when no row matches.
                DataRow[] dr = dtLang.Select("ControlName='year'");//年
                string year = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "年";
                dr = dtLang.Select("ControlName='month'");//月
                string month = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "月";
                dr = dtLang.Select("ControlName='day'");//天
                string day = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "天";

                // Items are added as plain text, so each value equals its text; their positions 0,
                // 1 and 2 are the numbers the query sends.
                ddlType.Items.Add(year);
                ddlType.Items.Add(month);
                ddlType.Items.Add(day);
                // Index 2 is the third item added, the day label.
                ddlType.SelectedIndex = 2;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 绑定结果列表
        /// </summary>
        public void BindMaterialConsumption()
        {
            try
            {
                DateTime weighTimeFrom = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime weighTimeTo = Convert.ToDateTime(txtWeighTimeTo.Text);
                // The material number is trimmed, and the range and type index are passed on
                // unchanged.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetMainMaterialRecord(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), weighTimeFrom, weighTimeTo, ddlType.SelectedIndex, txtMaterialNo.Text.Trim()));
                if (dt == null || dt.Rows.Count < 1)
                {
                    // A null or empty table loads the NoData report.
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.NoData.rdlc";
                    SetReportLang(ReportViewer1, "rdlc_NoData");
                }
                else
                {
                    //load reportViewer data
                    ReportViewer1.LocalReport.ReportEmbeddedResource = "AutoScaleWeb.Report.mwsMaterialConsumption.rdlc";
                    // Clearing stops sources from piling up over repeat searches; "RptDataSet"
                    // must match the dataset name in the .rdlc.
                    ReportViewer1.LocalReport.DataSources.Clear();
                    ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("RptDataSet", dt));
                    SetReportLang(ReportViewer1, "rdlc_mwsMaterialConsumption");
                }
                // Re-renders the viewer with the new definition and data.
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
            { ShowSysMsg(ex.Message, UpdatePanel1); }
        }
        protected void btnMessage_Click(object sender, EventArgs e)
        {
            try
            {
                // The Guid key makes each popup registration unique.
                System.Web.UI.ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(System.Web.UI.UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
