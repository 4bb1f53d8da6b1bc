/*
 * Shows the batches of one work order and, per batch, its weighing records, alarms, barcodes and
 * the work order's formula. The work order number arrives in the "wo" query string on first load
 * and is kept in ViewState, where every later handler reads it. BindWOInfo fetches the batch list
 * as JSON from webManageService, turns it into a DataTable and binds RptWorkOrderParams. Each
 * batch button puts its CommandArgument in ViewState["Batch"], fetches one kind of record, hands
 * the table to a user control and registers script that opens that control's panel. The matching
 * RptBindCompleted handlers apply SetRepeaterLang to each control's repeater.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_WorkOrderParams : page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Only on first load; postbacks keep the value through ViewState.
                    ViewState["WorkOrderNo"] = Request.QueryString["wo"];
                    // The number comes from the request, so it is HTML-encoded before it becomes
                    // label text; without the parameter the label stays empty.
                    lblWorkOrderEntry.Text = ViewState["WorkOrderNo"] != null ? HttpUtility.HtmlEncode(ViewState["WorkOrderNo"].ToString()) : "";
                    BindWOInfo();
                }
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void lbBack_Click(object sender, EventArgs e)
        {
            try
            {
                Session["IsBack"] = "T";
                Response.Redirect("aws_Rpt_WorkOrderBatch.aspx");
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        public void BindWOInfo()
        {
            try
            {
                string strwo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";

                // Convert.ToInt32 turns a missing Session value into 0, so the service then gets
                // machine 0 instead of an exception.
                var jsonBatch = webManageService.awsGetCompletedBatch(Common.Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]),
                    Convert.ToInt32(Session["MachineType"]), strwo);
                var dtBatch = JsonConvert.DeserializeObject<DataTable>(jsonBatch);
                RptWorkOrderParams.DataSource = dtBatch;
                RptWorkOrderParams.DataBind();
                // Runs after DataBind because the repeater items it translates only exist once
                // binding has built them.
                SetRepeaterLang(RptWorkOrderParams);

                // Ticks give each registration its own key, so a script registered on an earlier
                // async postback does not stop this one being sent.
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();", true);
            }
            catch
            {
                // Rethrown so the caller's catch, as in Page_Load, shows the message.
                throw;
            }
        }

        protected void btnWeighing_Click(object sender, EventArgs e)
        {
            try
            {
                var btnSender = (Button)sender;
                // The button's CommandArgument holds the batch number of its repeater row.
                ViewState["Batch"] = btnSender.CommandArgument;

                string wo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                // A CommandArgument that is not an integer makes int.Parse throw; the catch below
                // then shows the parse message.
                int batch = int.Parse(ViewState["Batch"] != null ? ViewState["Batch"].ToString() : "");

                var jsonWeg = webManageService.awsGetBatchWeighingRecord(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]),
                    Convert.ToInt32(Session["MachineType"]), wo, batch);
                var dtWeg = JsonConvert.DeserializeObject<DataTable>(jsonWeg);

                // Setting the property passes the rows to the user control; the matching
                // RptBindCompleted handler below then translates its repeater.
                wucWoWeighingRecord.dtWoWeighing = dtWeg;

                // ExpandSelectedItem gets the clicked button's client id plus the panel and mask
                // div ids of the weighing popup.
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "ExpandSelectedItem('" + btnSender.ClientID + "','divWeighing','divMaskWeighing');SetTitleClick();", true);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void wucWoWeighingRecord_RptBindCompleted(Repeater rpt)
        {
            try
            {
                // Called back with the user control's repeater once it has bound the weighing
                // rows.
                SetRepeaterLang(rpt);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }


        protected void btnAlarm_Click(object sender, EventArgs e)
        {
            try
            {
                var btnSender = (Button)sender;
                ViewState["Batch"] = btnSender.CommandArgument;

                string wo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                int batch = int.Parse(ViewState["Batch"] != null ? ViewState["Batch"].ToString() : "");

                // Unlike the other lookups, the alarm call takes no MachineType.
                var jsonWeg = webManageService.awsGetBatchAlarm(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), wo, batch);
                var dtAlarm = JsonConvert.DeserializeObject<DataTable>(jsonWeg);

                wucWoAlarmRecord.dtAlarm = dtAlarm;

                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();ExpandSelectedItem('" + btnSender.ClientID + "','divAlarm','divMaskAlarm');", true);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void wucWoAlarmRecord_RptBindCompleted(Repeater rpt)
        {
            try
            {
                SetRepeaterLang(rpt);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void btnBatch_Click(object sender, EventArgs e)
        {
            try
            {
                var btnSender = (Button)sender;
                ViewState["Batch"] = btnSender.CommandArgument;

                string wo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                int batch = int.Parse(ViewState["Batch"] != null ? ViewState["Batch"].ToString() : "");

                var jsonTrace = webManageService.awsGetBatchBarcode(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]),
                    Convert.ToInt32(Session["MachineType"]), wo, batch);
                var dtTrace = JsonConvert.DeserializeObject<DataTable>(jsonTrace);

                // The barcode table goes to the trace control, whose panel is divTrace.
                wucWoBatchBarcode.dtWoTrace = dtTrace;
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();ExpandSelectedItem('" + btnSender.ClientID + "','divTrace','divMaskTrace');", true);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void wucWoBatchBarcode_RptBindCompleted(Repeater rpt)
        {
            try
            {
                SetRepeaterLang(rpt);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void btnFormula_Click(object sender, EventArgs e)
        {
            try
            {
                var btnSender = (Button)sender;
                ViewState["Batch"] = btnSender.CommandArgument;

                string wo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                int batch = int.Parse(ViewState["Batch"] != null ? ViewState["Batch"].ToString() : "");

                // Formula data is looked up per work order only; the batch number is not passed.
                var jsonWoFormula = webManageService.awsGetWorkOrderFormula(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), wo);
                var dtWoFormula = JsonConvert.DeserializeObject<DataTable>(jsonWoFormula);

                wucWoFormulaRecord.dtWoFormula = dtWoFormula;

                // Opens the formula panel next to the clicked batch button.
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "ExpandSelectedItem('" + btnSender.ClientID + "','divFormula','divMaskFormula');SetTitleClick();", true);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void wucWoFormulaRecord_RptBindCompleted(Repeater rpt)
        {
            try
            {
                // Same translation step for the formula control's repeater.
                SetRepeaterLang(rpt);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }
    }
}
