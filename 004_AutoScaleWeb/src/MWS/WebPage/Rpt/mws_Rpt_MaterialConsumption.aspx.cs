/*
 * Shows material consumption for the machine stored in session, summed per time period over a date
 * range and optionally filtered by material number. On first load, Page_Load sets both dates to
 * today and fills the period dropdown. The query button then calls the service and groups
 * consecutive rows that share a ConsumptionTime under one heading for the repeater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Model;
using Newtonsoft.Json;
using System.Data;
using AutoScaleWeb.BLL;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_Rpt_MaterialConsumption : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Both boxes hold only a date, so the first query covers today alone.
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    BindType();
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();", true);
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        public void BindType()
        {
            try
            {
                // Each period label is looked up in the language table, with a Chinese fallback
                // (year, month, day) when no entry exists.
                DataRow[] drs = dtLang.Select("ControlName='year'");
                string year = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "年";
                drs = dtLang.Select("ControlName='month'");
                string month = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "月";
                drs = dtLang.Select("ControlName='day'");
                string day = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "天";
                // The items carry no separate values, and the query sends ddlType.SelectedIndex.
                // This order defines the codes: 0 for year, 1 for month and 2 for day. Index 2
                // makes day the default.
                ddlType.Items.Add(year);
                ddlType.Items.Add(month);
                ddlType.Items.Add(day);
                ddlType.SelectedIndex = 2;
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                BindMaterialConsumption();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 查询原材料消耗
        /// </summary>
        public void BindMaterialConsumption()
        {
            try
            {
                DateTime WeighTimeFrom = Convert.ToDateTime(txtWeighTimeFrom.Text),
                         WeighTimeTo = Convert.ToDateTime(txtWeighTimeTo.Text);
                // The selected period is passed as its list index, and the material number is
                // trimmed.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetMainMaterialRecord(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WeighTimeFrom,
                                                                                                          WeighTimeTo, ddlType.SelectedIndex, txtMaterialNo.Text.Trim()));
                IList<MaterialConsumptionListModel> ConsumptionList = new List<MaterialConsumptionListModel>();
                MaterialConsumptionListModel ConsumptionModel = null;
                string Time = "";
                // Rows are grouped by comparing each ConsumptionTime with the previous row, so
                // rows are expected in time order. For example, times T1, T1, T2, T1 give three
                // groups, with T1 appearing twice.
                foreach (DataRow dr in dt.Rows)
                {
                    string newTime = dr["ConsumptionTime"].ToString();
                    if (Time != newTime)
                    {
                        // The time string fills both of the first two constructor arguments.
                        ConsumptionModel = new MaterialConsumptionListModel(newTime, dr["ConsumptionTime"].ToString(), new List<MaterialConsumptionModel>());
                        ConsumptionList.Add(ConsumptionModel);
                        Time = newTime;
                    }
                    MaterialConsumptionModel model = new MaterialConsumptionModel();
                    model.MaterialNo = dr["MaterialNo"].ToString();
                    // Weights that are not numeric make decimal.Parse throw, and the catch shows
                    // the message.
                    model.ConsumptionWeight = decimal.Parse(dr["ConsumptionWeight"].ToString());
                    ConsumptionModel.MaterialConsumption.Add(model);
                }
                RptMaterialConsumption.DataSource = ConsumptionList;
                RptMaterialConsumption.DataBind();
                // The count shown is the number of time groups. With no rows, the repeater is
                // bound to an empty list and the "no records" message appears.
                if (ConsumptionList.Count > 0)
                {
                    lbRecord.ForeColor = System.Drawing.Color.Blue;
                    lbRecord.Text = Convert.ToString(ConsumptionList.Count);
                    lblRecord.Visible = true;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();HideFilterContent();", true);
                }
                else
                {
                    lbRecord.ForeColor = System.Drawing.Color.Black;
                    lbRecord.Text = SysMsg.A0056;
                    lblRecord.Visible = false;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();", true);
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }
    }
}
