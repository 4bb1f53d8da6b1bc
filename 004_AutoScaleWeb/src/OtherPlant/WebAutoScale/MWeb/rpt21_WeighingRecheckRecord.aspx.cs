/*
 * Shows weighing recheck records for a machine, filtered by work order, formula code and time
 * window, as a nested list: work order, then batch, then step, then each weighing. The first load
 * sets the window to today and stores a row cap of 30 in ViewState. The date-range dropdown
 * rewrites the window. The query button calls BindWeighing, which fetches at most that many flat
 * rows from webManageService and groups them into the model tree bound to the repeater. Read More
 * raises the cap by 20 and rebuilds the whole list from the first row. Handler errors go to
 * ShowMsgbox instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using System.Data;
using System.Drawing;
using Newtonsoft.Json;
using AutoScaleWeb.page_template;

namespace AutoScaleWeb.m.WebPage
{
    public class mws_Rpt_WeighingRecheckRecord : mBasePage 
    {
        protected Label lblHome;
        protected Label lblWeighingReCheck;
        protected UpdatePanel UpdatePanel1;
        protected Label lblFilter;
        protected Label lbWorkOrderNo;
        protected TextBox txtWorkOrderNo;
        protected Label lbFormulaCode;
        protected TextBox txtFormulaCode;
        protected Label lblTime;
        protected DropDownList ddlDateRange;
        protected TextBox txtWeighTimeFrom;
        protected TextBox txtWeighTimeTo;
        protected Button btnQuery;
        protected Label lbRecord;
        protected Label lblRecord;
        protected Repeater RptWeighingRecheck;
        protected LinkButton lbReadMore;

        /// <summary>
        /// 頁面載入事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                //If page first load
                if (!IsPostBack)
                {
                    // The format string fixes the time part, so only the date is taken from Now:
                    // the window runs from 00:00 to 23:59 of today.
                    txtWeighTimeFrom.Text = System.DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = System.DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    //Bind Data range
                    BindDateRange();

                    // BindWeighing and lbReadMore_Click cast this entry straight to int, so it has
                    // to be set here before any query or Read More postback.
                    ViewState["RowNum"] = 30;

                    // A fresh Guid is used as the script key, so this registration is never
                    // treated as a duplicate of an earlier one.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), Guid.NewGuid().ToString(), "SetTitleClick();SetTxtReadOnly();", true);
                }
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        public void BindDateRange()
        {
            try
            {
                // WordCode of each DateRange entry is later parsed as a number of days by
                // ddlDateRange_SelectedIndexChanged, so these codes must be integers.
                DataTable dtDateRange = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWords("DateRange", 3));
                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = dtDateRange;
                ddlDateRange.DataBind();
            }
            catch { throw; }

        }

        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A non-numeric selected value makes int.Parse throw, and the message is shown
                // without changing the window.
                int iDay = int.Parse(ddlDateRange.SelectedValue.ToString());

                // The start is iDay-1 days back at midnight, so today is always included: iDay 1
                // gives today 00:00, and iDay 7 on the 10th gives the 4th at 00:00.
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(iDay - 1)).Date.ToString("yyyy-MM-dd 00:00");
                // Tomorrow at midnight minus one second is today 23:59:59, and the format then
                // forces 23:59, so the end is always today 23:59.
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");

                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        /// <summary>
        /// 查询按钮事件
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                BindWeighing();
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        /// <summary>
        /// 绑定称重记录
        /// </summary>
        public void BindWeighing()
        {
            try
            {
                string sWorkOrder = txtWorkOrderNo.Text.Trim();
                // Convert.ToDateTime throws on text it cannot parse, which aborts the bind and
                // shows the message.
                DateTime dtFrom = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime dtTo = Convert.ToDateTime(txtWeighTimeTo.Text);
                string sFormulaCode = txtFormulaCode.Text.Trim();

                // The cap limits raw rows from the service, not work orders, so one work order can
                // use up many of them.
                int iRowNum = (int)ViewState["RowNum"];
                // The service returns JSON that is turned into a flat table. Convert.ToInt32 turns
                // a missing MachineID session entry into 0.
                DataTable dtWeighingRecheck = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWeighingRecheckRecord2(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), sWorkOrder, dtFrom, dtTo, sFormulaCode, iRowNum));
                IList<WeighingRecheckListModel> weighingRecheckLi = new List<WeighingRecheckListModel>();

                // These hold the node currently being filled at each level, and they carry over
                // from one row to the next.
                WeighingRecheckListModel weighingRecheckList = null;
                WeighingRecheckModel3 weighingRecheck = null;
                WeighingRecheckStepModel weighingStep = null;
                WeighingRecheckModel weighingmodel = null;

                // The previous keys remember the last row's work order, batch and step, so each
                // row can be compared with them to see which levels have changed.
                string sWorkOrderNoPrevious = string.Empty;
                string sBatchPrevious = string.Empty;
                string sStepNoPrevious = string.Empty;
                if (dtWeighingRecheck.Rows.Count > 0)
                {
                    // Grouping only compares each row with the one before it. Without this sort,
                    // rows of the same work order that are not next to each other would create
                    // duplicate groups.
                    dtWeighingRecheck.DefaultView.Sort = "WorkOrderNo ASC,Batch ASC,StepNo ASC";
                    foreach (DataRow dr in dtWeighingRecheck.DefaultView.ToTable().Rows)
                    {
                        string sWorkOrderNo = dr["WorkOrderNo"].ToString();
                        string sBatch = dr["Batch"].ToString();
                        string sStepNo = dr["StepNo"].ToString();

                        // A trace with rows (W1,1,1), (W1,1,2), (W1,2,1), (W2,1,1) gives W1 with
                        // batch 1 (steps 1 and 2) and batch 2 (step 1), then W2 with batch 1 (step
                        // 1).
                        if (sWorkOrderNoPrevious != sWorkOrderNo)
                        {
                            // A new work order also opens a new batch and step, so the weighing
                            // below never lands under a node from the previous order.
                            weighingRecheckList = new WeighingRecheckListModel(sWorkOrderNo, dr["FormulaCode"].ToString(), new List<WeighingRecheckModel3>());
                            weighingRecheckLi.Add(weighingRecheckList);
                            weighingRecheck = new WeighingRecheckModel3(int.Parse(dr["Batch"].ToString()), new List<WeighingRecheckStepModel>());
                            weighingRecheckList.WeighingRecheck.Add(weighingRecheck);
                            weighingStep = new WeighingRecheckStepModel(dr["StepNo"].ToString(), new List<WeighingRecheckModel>());
                            weighingRecheck.WeighingBatch.Add(weighingStep);
                            sWorkOrderNoPrevious = sWorkOrderNo;
                            sBatchPrevious = sBatch;
                            sStepNoPrevious = sStepNo;
                        }
                        else if (sBatchPrevious != sBatch)
                        {
                            weighingRecheck = new WeighingRecheckModel3(int.Parse(dr["Batch"].ToString()), new List<WeighingRecheckStepModel>());
                            weighingRecheckList.WeighingRecheck.Add(weighingRecheck);
                            weighingStep = new WeighingRecheckStepModel(dr["StepNo"].ToString(), new List<WeighingRecheckModel>());
                            weighingRecheck.WeighingBatch.Add(weighingStep);
                            sBatchPrevious = sBatch;
                            sStepNoPrevious = sStepNo;
                        }
                        else if (sStepNoPrevious != sStepNo)
                        {
                            weighingStep = new WeighingRecheckStepModel(dr["StepNo"].ToString(), new List<WeighingRecheckModel>());
                            weighingRecheck.WeighingBatch.Add(weighingStep);
                            sStepNoPrevious = sStepNo;
                        }
                        // Every row becomes one leaf under the current step. decimal.Parse throws
                        // on empty or non-numeric text, which aborts the whole bind.
                        weighingmodel = new WeighingRecheckModel();
                        weighingmodel.SettingValue = decimal.Parse(dr["SettingValue"].ToString());
                        weighingmodel.Tolerance = dr["Tolerance"].ToString();
                        weighingmodel.WeighingValue = decimal.Parse(dr["WeighingValue"].ToString());
                        weighingStep.WeighingStep.Add(weighingmodel);
                    }
                }
                
                // The count shown below is the number of work-order groups, not the number of
                // rows.
                if (weighingRecheckLi.Count > 0)
                {
                    RptWeighingRecheck.DataSource = weighingRecheckLi;
                    RptWeighingRecheck.DataBind();
                    lbRecord.ForeColor = Color.Blue;
                    lbRecord.Text = Convert.ToString(weighingRecheckLi.Count);
                    lblRecord.Visible = true;
                    // Read More appears when the service filled the cap, because more rows may
                    // exist. With a cap of 30 and 30 rows it shows, and with 29 it hides. The
                    // count can stay the same after Read More if the extra rows belong to orders
                    // already listed.
                    if (dtWeighingRecheck.Rows.Count >= iRowNum)
                    {
                        lbReadMore.Visible = true;
                        lbRecord.Text = Convert.ToString(weighingRecheckLi.Count);
                    }
                    else
                    {
                        lbReadMore.Visible = false;
                        lbRecord.Text = Convert.ToString(weighingRecheckLi.Count);
                    }
                    // HideFilterContent is added only when results exist.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), Guid.NewGuid().ToString(), "SetTitleClick();SetTxtReadOnly();HideFilterContent();", true);
                }
                else
                {
                    // Binding null clears any earlier results from the repeater before the no-data
                    // message SysMsg.A0056 is shown.
                    RptWeighingRecheck.DataSource = null;
                    RptWeighingRecheck.DataBind();
                    lbRecord.ForeColor = Color.Black;
                    lbRecord.Text = SysMsg.A0056;
                    lblRecord.Visible = false;
                    lbReadMore.Visible = false;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), Guid.NewGuid().ToString(), "SetTitleClick();SetTxtReadOnly();", true);
                }

                // This runs after both branches, so language settings are applied whether or not
                // the repeater has items.
                SetRepeaterLang(RptWeighingRecheck);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        /// <summary>
        /// Read More按钮事件
        /// </summary>
        protected void lbReadMore_Click(object sender, EventArgs e)
        {
            try
            {
                // The cap grows 30, 50, 70 and so on. Each click fetches and regroups the whole
                // larger set.
                ViewState["RowNum"] = (int)ViewState["RowNum"] + 20;
                BindWeighing();

                // GotoFooter is registered after the rebind, next to the scripts that BindWeighing
                // registered.
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), Guid.NewGuid().ToString(), "GotoFooter();", true);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        /// <summary>
        /// The IDs of the label controls are passed to the base page's RptTemplateControlLang for
        /// each item bound in this repeater.
        /// </summary>
        protected void RptWeighingRecheck2_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            try
            {
                List<string> lstLabel = new List<string>();
                lstLabel.Add("lbBatch");
                lstLabel.Add("lbStepNo");
                lstLabel.Add("lbSettingValue");
                lstLabel.Add("lbTolerance");
                lstLabel.Add("lbWeighingValue");

                RptTemplateControlLang(e, lstLabel);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }
    }
}
