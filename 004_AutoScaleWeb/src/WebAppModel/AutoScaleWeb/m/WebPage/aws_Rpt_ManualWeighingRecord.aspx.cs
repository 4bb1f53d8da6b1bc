/*
 * Lets a user pick a weighing time window, fetches the manual weighing records for the session's
 * machine in that window as JSON, and shows them in a repeater grouped by material number.
 * Page_Load fills the window with today's full day and loads the preset ranges. Choosing a preset
 * rewrites the two time boxes, and the query button reads those boxes back, so the text boxes
 * carry the filter between the handlers. Each handler catches its own exceptions and shows the
 * message in a box inside UpdatePanel1.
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
    public partial class aws_Rpt_ManualWeighingRecord : AutoScaleWeb.page_template.mBasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // These defaults are set only on the first request, so later postbacks keep
                    // whatever the user or the range list put into the boxes.
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    BindDateRange();
                    // The ticks value gives each registration its own script key, so these client
                    // setup calls are not dropped as duplicates.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly()", true);
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int iValue = int.Parse(ddlDateRange.SelectedValue.ToString());
                // The selected value is a day count that includes today, so a value of 7 starts
                // six days back at 00:00; a non-numeric value makes int.Parse throw, and the
                // message box reports it.
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(iValue - 1)).Date.ToString("yyyy-MM-dd 00:00");
                // Midnight of tomorrow minus one second is the last second of today, and the
                // format string prints it as 23:59.
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");
                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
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
                BindManualWeighingRecord();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        public void BindDateRange()
        {
            try
            {
                // Each row's WordCode becomes the item value that
                // ddlDateRange_SelectedIndexChanged parses as a day count.
                string strJson = webManageService.awsGetWords(EnumRptPara.DateRange.ToString(), 3);
                DataTable dtData = JsonConvert.DeserializeObject<DataTable>(strJson);
                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = dtData;
                ddlDateRange.DataBind();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        public void BindManualWeighingRecord()
        {
            try
            {
                // Text that does not parse as a date throws here and is reported below, leaving
                // the repeater as it was.
                DateTime weighTimeFrom = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime weighTimeTo = Convert.ToDateTime(txtWeighTimeTo.Text);

                string json = webManageService.awsGetManualWeighingRecord(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), weighTimeFrom, weighTimeTo);
                DataTable dtData = JsonConvert.DeserializeObject<DataTable>(json);

                IList<ManualWeighingListModel> listPanel = new List<ManualWeighingListModel>();
                ManualWeighingListModel listModel = null;

                string tmpOrderNo = "";
                // Only consecutive rows with the same MaterialNo share a group, so the service's
                // row order decides the grouping: rows A, A, B, A give three groups of sizes 2, 1
                // and 1.
                foreach (DataRow drInfo in dtData.Rows)
                {
                    string orderno = drInfo["MaterialNo"].ToString();
                    if (tmpOrderNo != orderno)
                    {
                        listModel = new ManualWeighingListModel(orderno, drInfo["MaterialNo"].ToString(), new List<ManualWeighingModel>());
                        listPanel.Add(listModel);
                        tmpOrderNo = orderno;
                    }

                    ManualWeighingModel listLine = new ManualWeighingModel()
                    {
                        WeighingValue = Decimal.Parse(drInfo["WeighingValue"].ToString()),
                        WeighTime = Convert.ToDateTime(drInfo["WeighTime"].ToString())
                    };
                    listModel.ManualWeighing.Add(listLine);
                }
                RptManualWeighing.DataSource = listPanel;
                RptManualWeighing.DataBind();

                // The count shown is the number of material groups, not rows; only a non-empty
                // result adds HideFilterContent, so an empty one keeps the filter visible.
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

        protected void RptManualWeighing2_ItemDataBound(Object sender, RepeaterItemEventArgs e)
        {
            try
            {
                // For each bound item, the ids of its two labels are passed to the base page's
                // RptTemplateControlLang.
                RptTemplateControlLang(e, new List<string>() { "lbWeighingValue", "lbWeighTime" } );
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }
    }
}
