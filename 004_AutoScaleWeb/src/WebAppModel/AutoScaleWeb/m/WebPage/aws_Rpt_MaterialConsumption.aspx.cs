/*
 * Reports material consumption for the session's machine over a date range, at a year, month or
 * day granularity, optionally narrowed to one material number. Page_Load sets both dates to today
 * and fills the granularity list. The query button sends the dates, the selected list index and
 * the trimmed material number to the service, then groups the returned rows by their
 * ConsumptionTime value for the repeater. Each step catches its own errors and shows them in a
 * message box inside UpdatePanel1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Common;
using Newtonsoft.Json;
using AutoScaleWeb.Model;
using System.Collections.Generic;
using System.Linq;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_MaterialConsumption : AutoScaleWeb.page_template.mBasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Both boxes get a date with no time, so Convert.ToDateTime later reads each
                    // one as midnight of that day.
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
                // Each label is looked up by ControlName in the page's language table, with a
                // fixed Chinese word as the fallback when no row matches.
                DataRow[] matches = dtLang.Select("ControlName='year'");
                string year = matches.Length > 0 ? matches[0]["ControlText"].ToString() : "年";

                matches = dtLang.Select("ControlName='month'");
                string month = matches.Length > 0 ? matches[0]["ControlText"].ToString() : "月";

                matches = dtLang.Select("ControlName='day'");
                string day = matches.Length > 0 ? matches[0]["ControlText"].ToString() : "天";

                // The order of these adds fixes what each index means to the service: 0 is year, 1
                // month and 2 day, so index 2 makes day the default.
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

        public void BindMaterialConsumption()
        {
            try
            {
                DateTime dtFrom = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime dtTo = Convert.ToDateTime(txtWeighTimeTo.Text);

                // The service gets ddlType.SelectedIndex, not the item text, so translated labels
                // do not change the query.
                string json = webManageService.awsGetMicroMaterialRecord(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), dtFrom, dtTo, ddlType.SelectedIndex,txtMaterialNo.Text.Trim());
                DataTable dtData = JsonConvert.DeserializeObject<DataTable>(json);

                IList<MaterialConsumptionListModel> listPanel = new List<MaterialConsumptionListModel>();
                MaterialConsumptionListModel listModel = null;

                string tmpTime = "";
                // A new group opens whenever ConsumptionTime differs from the previous row's, so
                // only adjacent rows share a group: times T1, T1, T2 give two groups, with two
                // lines and one line.
                foreach (DataRow drInfo in dtData.Rows)
                {
                    string strTime = drInfo["ConsumptionTime"].ToString();
                    if (tmpTime != strTime)
                    {
                        listModel = new MaterialConsumptionListModel(strTime, drInfo["ConsumptionTime"].ToString(), new List<MaterialConsumptionModel>());
                        listPanel.Add(listModel);
                        tmpTime = strTime;
                    }

                    MaterialConsumptionModel listLine = new MaterialConsumptionModel()
                    {
                        MaterialNo = drInfo["MaterialNo"].ToString(),
                        ConsumptionWeight = Decimal.Parse(drInfo["ConsumptionWeight"].ToString())
                    };
                    listModel.MaterialConsumption.Add(listLine);
                }
                RptMaterialConsumption.DataSource = listPanel;
                RptMaterialConsumption.DataBind();

                // The count shown is the number of time groups, and only a non-empty result also
                // collapses the filter with HideFilterContent.
                if (listPanel.Count > 0)
                {
                    lbRecord.ForeColor = System.Drawing.Color.Blue;
                    lbRecord.Text = Convert.ToString(listPanel.Count);
                    lblRecord.Visible = true;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();HideFilterContent();", true);

                }
                else
                {
                    lbRecord.ForeColor = System.Drawing.Color.Black;
                    // When nothing is found, lbRecord shows the system message A0056 in black and
                    // the record label is hidden.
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
