/*
 * Shows one row per batch of the work order named by the query string, with each batch's start and
 * finish times, use time, mixed time and actual weight fetched from the service. Buttons in each
 * row pass the batch number through CommandArgument to handlers that load that batch's weighing,
 * alarm or process records into user controls and expand the matching panel. Those controls call
 * back when they bind, so language settings can be applied to their repeaters. The back link sets
 * Session["IsBack"] so the batch list page restores its earlier query.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Common;
using Newtonsoft.Json;
using AutoScaleWeb.page_template;


namespace AutoScaleWeb.m.WebPage
{
    public class mws_Rpt_WorkOrderBatchEntry : mBasePage 
    {
        protected Label lblHome;
        protected Label lblBatchReport;
        protected Label lblWorkOrderEntry;
        protected Label Label1;
        protected LinkButton lbBack;
        protected UpdatePanel UpdatePanel1;
        protected Repeater RptWorkOrderEntry;
        protected AutoScaleWeb.m.uc.wucMWoWeighingRecord wucMWoWeighingRecord;
        protected AutoScaleWeb.m.uc.wucWoAlarmRecord wucWoAlarmRecord;
        protected AutoScaleWeb.m.uc.wucWoProcessRecord wucWoProcessRecord;

        /// <summary>
        /// 頁面載入事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // The query-string values are kept in ViewState, so the button postbacks still
                    // have the work order after the first load.
                    ViewState["WorkOrderNo"] = Request.QueryString["wo"];
                    ViewState["Batch"] = Request.QueryString["batch"];
                    // A missing or non-numeric batch parameter makes int.Parse throw, and the
                    // message is shown instead of the list.
                    int iBatch = int.Parse(ViewState["Batch"].ToString());
                    BindBatchComboBox(iBatch);

                    // The work order comes from the query string and is HTML-encoded before it is
                    // shown.
                    lblWorkOrderEntry.Text = ViewState["WorkOrderNo"] != null ? HttpUtility.HtmlEncode(ViewState["WorkOrderNo"].ToString()) : "";
                }
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }
        protected void lbBack_Click(object sender, EventArgs e)
        {
            try
            {
                // "T" is the value that BindBatchWorkOrder on the list page checks before it
                // restores the saved filters.
                Session["IsBack"] = "T";
                Response.Redirect("mws_Rpt_WorkOrderBatch.aspx");
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        //绑定Batch组合框
        public void BindBatchComboBox(int complatedbatch)
        {
            try
            {
                // The table gets rows 1 to complatedbatch, with Name and Value both set to the
                // index. A value of 0 or less gives an empty list.
                DataTable dtWorkOrder = new DataTable();
                dtWorkOrder.Columns.Add("Name");
                dtWorkOrder.Columns.Add("Value");
                for (int index = 1; index <= complatedbatch; index++)
                {
                    dtWorkOrder.Rows.Add(new object[] { index, index });
                }
                RptWorkOrderEntry.DataSource = dtWorkOrder;
                RptWorkOrderEntry.DataBind();
                SetRepeaterLang(RptWorkOrderEntry);

                // Details are filled after DataBind, with one service call per item: 12 batches
                // means 12 calls. Each item template must contain hidBatch and the five labels, or
                // the casts fail.
                foreach (RepeaterItem item in RptWorkOrderEntry.Items)
                {
                    string sWorkOrderNo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                    int iBatch = int.Parse(((HiddenField)item.FindControl("hidBatch")).Value);

                    string sStartTime = "";
                    string sFinishTime = "";
                    int iBatchUseTime = 0;
                    int iBatchMixedTime = 0;
                    string sActualWeight = "";

                    // The service fills the ref arguments. Any it leaves unset keep the empty or
                    // zero defaults above.
                    webManageService.mwsGetBatchInfo(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), sWorkOrderNo, iBatch, ref sStartTime, ref sFinishTime, ref iBatchUseTime, ref iBatchMixedTime, ref sActualWeight);

                    ((Label)item.FindControl("lbStartTime")).Text = sStartTime;
                    ((Label)item.FindControl("lbFinishTime")).Text = sFinishTime;
                    ((Label)item.FindControl("lbBatchUseTime")).Text = iBatchUseTime.ToString();
                    ((Label)item.FindControl("lbBatchMixedTime")).Text = iBatchMixedTime.ToString();
                    ((Label)item.FindControl("lbActualWeight")).Text = sActualWeight;
                }
                // SetTitleClick is registered once after all items are filled.
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();", true);

            }
            catch { throw; }
        }

        protected void btnWeighing_Click(object sender, EventArgs e)
        {
            try
            {
                Button btnWeighing = (Button)sender;
                // CommandArgument holds the batch number and must parse as an integer.
                int iBatch = int.Parse(btnWeighing.CommandArgument);
                string sWorkOrderNo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";

                DataTable weightInfo = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetBatchWeighingRecord2(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), sWorkOrderNo, iBatch));
                foreach (DataRow drWeighing in weightInfo.Rows)
                {
                    // MaterialNo and then PartName are each looked up as a ControlName in the base
                    // page's dtLang. Single quotes are doubled to keep the Select filter valid. A
                    // matched ControlText replaces the value, with literal backslash-r-backslash-n
                    // text turned into real line breaks.
                    DataRow[] drs = dtLang.Select("ControlName='" + drWeighing["MaterialNo"].ToString().Replace("'", "''") + "'");
                    if (drs.Length > 0)
                    {
                        System.Text.StringBuilder sbText = new System.Text.StringBuilder(drs[0]["ControlText"].ToString());
                        sbText.Replace(@"\r\n", "\r\n");

                        drWeighing["MaterialNo"] = sbText.ToString();
                        wucMWoWeighingRecord.dtWoWeighing = weightInfo;
                    }
                    else
                    {
                        wucMWoWeighingRecord.dtWoWeighing = weightInfo;
                    }

                    DataRow[] drs1 = dtLang.Select("ControlName='" + drWeighing["PartName"].ToString().Replace("'", "''") + "'");
                    if (drs1.Length > 0)
                    {
                        System.Text.StringBuilder sbText = new System.Text.StringBuilder(drs1[0]["ControlText"].ToString());
                        sbText.Replace(@"\r\n", "\r\n");

                        drWeighing["PartName"] = sbText.ToString();
                        wucMWoWeighingRecord.dtWoWeighing = weightInfo;
                    }
                    else
                    {
                        wucMWoWeighingRecord.dtWoWeighing = weightInfo;
                    }
                }


                // This assignment comes after the loop, so the control receives the translated
                // table even when there are no rows.
                wucMWoWeighingRecord.dtWoWeighing = weightInfo;
                // The button's client ID and the panel IDs tell ExpandSelectedItem which row's
                // weighing panel to open.
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "ExpandSelectedItem('" + btnWeighing.ClientID + "','divWeighing','divMaskWeighing');SetTitleClick();", true);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        /// <summary>
        /// This runs when the weighing control's repeater has bound, so language settings are
        /// applied to that control's own items.
        /// </summary>
        protected void wucMWoWeighingRecord_RptBindCompleted(Repeater rpt)
        {
            try
            {
                SetRepeaterLang(rpt);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        protected void btnAlarm_Click(object sender, EventArgs e)
        {
            try
            {
                Button btnAlarm = (Button)sender;
                int iBatch = int.Parse(btnAlarm.CommandArgument);
                string sWorkOrderNo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                // Alarms are fetched for the same BU code, machine, work order and batch, and
                // passed straight to the control with no translation step.
                DataTable Alarm = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetBatchAlarm(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), sWorkOrderNo, iBatch));
                wucWoAlarmRecord.dtAlarm = Alarm;

                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();ExpandSelectedItem('" + btnAlarm.ClientID + "','divAlarm','divMaskAlarm');", true);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        protected void wucWoAlarmRecord_RptBindCompleted(Repeater rpt)
        {
            try
            {
                SetRepeaterLang(rpt);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        protected void btnProcess_Click(object sender, EventArgs e)
        {
            try
            {
                Button btnProcess = (Button)sender;
                int iBatch = int.Parse(btnProcess.CommandArgument);
                string sWorkOrderNo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";

                // Process records are fetched the same way and passed straight to the process
                // control.
                DataTable process = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetBatchProcess(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), sWorkOrderNo, iBatch));
                wucWoProcessRecord.dtProcess = process;

                // This expands the parameter panel for the row whose button was clicked.
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();ExpandSelectedItem('" + btnProcess.ClientID + "','divViewParams','divMaskViewParams');", true);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        protected void wucWoProcessRecord_RptBindCompleted(Repeater rpt)
        {
            try
            {
                SetRepeaterLang(rpt);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }
    }
}
