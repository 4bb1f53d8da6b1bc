/*
 * Manages the work-order list: filters it, deletes or ends an order, changes its target batch
 * count and shows its formula. BindWorkOrder is the one path that loads the list; it reads the
 * filter control, asks webManageService for JSON, binds RptWorkOrder and, through
 * ViewState["EventControlID"], re-expands the row touched last. Delete and end share one
 * confirmation control whose lblFrmNameText records the action, and the chosen work order and
 * button id wait in ViewState until that control's OK or Cancel event. Message and confirm popups
 * re-open the row by the client id in ViewState["sender"]. Every client step is a startup script
 * registered with a fresh key.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_WorkOrder : page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // The first load asks for the default list; only a filter query turns this
                    // off.
                    ViewState["isDefault"] = true;
                    // Set before the first bind because BindWorkOrder calls ToString on this
                    // entry.
                    ViewState["EventControlID"] = string.Empty;
                    BindWorkOrder();
                }
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        public void BindWorkOrder()
        {
            try
            {
               

                // Defaults to the default list if ViewState has no flag.
                var isDefault = true;
                if (ViewState["isDefault"] != null)
                {
                    isDefault = (bool)ViewState["isDefault"];
                }

                string productNo = wucWorkOrderFilter.ProductNo;
                var beginDate = wucWorkOrderFilter.BeginDate;
                var endDate = wucWorkOrderFilter.EndDate;
                var state = wucWorkOrderFilter.ListState;

                // The state selection is sent as a JSON string; a missing MachineID or MachineType
                // in Session becomes 0.
                var json = webManageService.awsGetWorkOrder(Common.Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]),
                    Convert.ToInt32(Session["MachineType"]), productNo, beginDate, endDate, JsonConvert.SerializeObject(state), isDefault);
                var dt= JsonConvert.DeserializeObject<DataTable>(json);
                RptWorkOrder.DataSource = dt;
                RptWorkOrder.DataBind();
                SetRepeaterLang(RptWorkOrder);

                // Read and cleared at once, so a row is re-expanded only on the bind right after
                // the event that set it. With an empty id nothing is expanded.
                var controlId = ViewState["EventControlID"].ToString();
                ViewState["EventControlID"] = string.Empty;
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "SetDeleteLink();ExpandSelectedItem('" + controlId + "','','');", true);
            }
            catch
            {
                throw;
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
               

                ViewState["EventControlID"] = string.Empty;
                // CommandArgument carries the work order number of the clicked row.
                var id = ((Button)sender).CommandArgument;
                var deleteBtn = (Button)sender;
                // Kept for wucDeleteConfirm_OKCompleted, which deletes the order only after the
                // user confirms.
                ViewState["workorderno"] = id;
                // Kept so closing a popup can re-expand this row.
                ViewState["sender"] = deleteBtn.ClientID;
                var canDelete = webManageService.awsCanBeDeleteWorkOrder(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), id);
                // When the service refuses, only a message is shown and the confirm popup never
                // opens.
                if (!canDelete)
                {
                    string msg = SysMsg.A0027;
                    wucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                       "ShowMessageInfo();SetDeleteLink();ExpandSelectedItem('" + deleteBtn.ClientID + "','','');", true);
                    return;
                }

                wucDeleteConfirm.lblDelConfirmMsgText = SysMsg.A0053;
                // The "delete" marker tells wucDeleteConfirm_OKCompleted which action to run.
                wucDeleteConfirm.lblFrmNameText = "delete";
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                    "ShowWODeleandEnd();SetDeleteLink();ExpandSelectedItem('" + deleteBtn.ClientID + "','','');", true);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void btnAddNew_ServerClick(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("aws_WorkOrderAddNew.aspx");
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void btnSort_ServerClick(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("aws_WorkOrderSort.aspx");
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void wucWorkOrderFilter_Query()
        {
            try
            {
                // After any filter query the list follows the filter values instead of the default
                // set.
                ViewState["isDefault"] = false;
                BindWorkOrder();
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void btnModify_Click(object sender, EventArgs e)
        {
            try
            {

                //设置按钮的哪个工单
                var btnWoBatch = (Button)sender;
                // Stored so wucMessageInfo_CancelCompleted can re-expand this row after a refusal
                // message.
                ViewState["sender"] = btnWoBatch.ClientID;

                string woNo = btnWoBatch.CommandArgument;

                // Scans the bound rows for the one whose btnModify has the same work order number,
                // to read its target batch and hidden id.
                foreach (RepeaterItem ri in RptWorkOrder.Items)
                {
                    if (((Button)ri.FindControl("btnModify")).CommandArgument == woNo)
                    {
                        int batch = 0;
                        // TryParse leaves batch at 0 when the label text is not an integer.
                        int.TryParse(((Label)ri.FindControl("lblTargetBatch")).Text, out batch);
                        wucWorkOrderModBatch.WorkOrderNo = woNo;
                        wucWorkOrderModBatch.WorkOrderBatch = batch;
                        //获取 WO ID 往wucWorkOrderModBatch.ascx传WO ID,用于提交修改目标工单数量的检测
                        wucWorkOrderModBatch.WorkOrderID = ((HiddenField)ri.FindControl("hfWorkOrderID")).Value;

                        // Set so the BindWorkOrder that follows a saved change re-expands this
                        // row.
                        ViewState["EventControlID"] = btnWoBatch.ClientID;


                        //Batch changed or not, IsEid
                        var canBeModifyTargetBatchNum = webManageService.awsCanBeModifyTargetBatchNum(wucWorkOrderModBatch.WorkOrderID);
                        // Result 3 always blocks the change. Result 2 blocks it unless
                        // isWorkOrderEid is true, and any other value goes straight to the edit
                        // panel.
                        if(canBeModifyTargetBatchNum == 3){
                            string msg = SysMsg.A0036;
                            wucMessageInfo.lblMessageInfo = msg;
                            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                "ShowMessageInfo();SetDeleteLink();ExpandSelectedItem('" + btnWoBatch.ClientID + "','','');", true);
                            return;
                        }else if(canBeModifyTargetBatchNum == 2){
                            if(!webManageService.isWorkOrderEid(wucWorkOrderModBatch.WorkOrderID)){
                                string msg = SysMsg.A0068;
                                wucMessageInfo.lblMessageInfo = msg;
                                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                    "ShowMessageInfo();SetDeleteLink();ExpandSelectedItem('" + btnWoBatch.ClientID + "','','');", true);
                                return;
                            }
                        }

                        // Opens the modify-batch panel next to the clicked button.
                        ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "ExpandSelectedItem('" + btnWoBatch.ClientID + "','divModifyBatch','divMaskModifyBatch');SetDeleteLink();", true);

                        // Stops after the first matching row.
                        break;
                    }
                }
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void wucWorkOrderModBatch_BatchModificationSave()
        {
            try
            {
                

                // Reads the work order id and batch count from the modify control, which
                // btnModify_Click filled.
                var woId = wucWorkOrderModBatch.WorkOrderID;
                int batch = wucWorkOrderModBatch.WorkOrderBatch;
                // Validated by the service before any update; on refusal no data changes and the
                // list is not rebound.
                if (!webManageService.awsIsTargetBatchNumOK(woId, batch))
                {
                    string msg = SysMsg.A0037;
                    wucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                       "ShowMessageInfo();SetDeleteLink()", true);
                    return;
                }

                webManageService.awsUpdateWorkOrder(woId, batch);
                // Rebinding consumes the EventControlID stored by btnModify_Click, so the edited
                // row opens again.
                BindWorkOrder();
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void btnViewParams_Click(object sender, EventArgs e)
        {
            try
            {
                
                var btnSender = (Button)sender;
                string wo = btnSender.CommandArgument;

                // Gets the formula of the clicked work order as JSON and turns it into a table for
                // the params control.
                var jsonWoParams = webManageService.awsGetWorkOrderFormula(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), wo);
                var dtWoParams = JsonConvert.DeserializeObject<DataTable>(jsonWoParams);

                wucWorkOrderParams.dtWorkOrderParams = dtWoParams;

                // Unlike the other calls, SetDeleteLink gets a message argument here.
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "SetDeleteLink('" + SysMsg.A0053 + "');ExpandSelectedItem('" + btnSender.ClientID + "','divViewParams','divMaskViewParams');", true);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void wucWorkOrderParams_RptBindCompleted(Repeater rpt)
        {
            try
            {
                // Translates the params control's repeater once it has bound.
                SetRepeaterLang(rpt);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void btnlWoEnd_Click(object sender, EventArgs e)
        {
            try
            {
                

                var btnSender = (Button)sender;
                string wo = ((Button)sender).CommandArgument;
                // Kept for the confirmed end in wucDeleteConfirm_OKCompleted.
                ViewState["WorkOrderNo"] = wo;
                ViewState["sender"] = btnSender.ClientID;
                // A refusal shows a message and stops before the confirm popup opens.
                var canBeEnd = webManageService.awsCanBeEndWorkOrder(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), wo);
                if (!canBeEnd)
                {
                    string msg = SysMsg.A0044;
                    wucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                       "ShowMessageInfo();SetDeleteLink();ExpandSelectedItem('" + btnSender.ClientID + "','','');", true);
                    return;
                }

                wucDeleteConfirm.lblDelConfirmMsgText = SysMsg.A0065;
                // The "END" marker sends wucDeleteConfirm_OKCompleted down its end branch.
                wucDeleteConfirm.lblFrmNameText = "END";
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                    "ShowWODeleandEnd();SetDeleteLink();ExpandSelectedItem('" + btnSender.ClientID + "','','');", true);
            }
            catch
            {
                // Rethrown, so errors here are not shown in a message box by this method.
                throw;
            }
        }

        protected void lbtnWoEnd_Click(object sender, EventArgs e)
        {
            try
            {
                
                // Uses the work order stored by btnlWoEnd_Click; an empty string is sent if none
                // was stored.
                var wo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                webManageService.awsEndWorkOrder(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), wo);

                string msg = SysMsg.A0054;
                // The success message is shown before the list is rebound.
                ShowMsgbox(msg, UpdatePanel1, "");

                BindWorkOrder();

            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                // Closes the message popup and re-expands the row whose button set
                // ViewState["sender"].
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                    "CloseEditDiv('MessagePopX');SetDeleteLink();ExpandSelectedItem('" + ViewState["sender"].ToString() + "','','');", true);
            }
            catch (Exception msg)
            {
                ShowMsgbox(msg.Message, UpdatePanel1, "");
            }
        }

        protected void wucDeleteConfirm_OKCompleted()
        {
            try
            {
                // A case-sensitive comparison on the marker set by btnDelete_Click or
                // btnlWoEnd_Click; any other value does nothing.
                if (wucDeleteConfirm.lblFrmNameText == "delete")
                {
                    // Cleared so the rebind after deletion does not try to expand the removed row.
                    ViewState["EventControlID"] = string.Empty;
                    string wono = ViewState["workorderno"].ToString();
                    webManageService.awsDeleteWorkOrder(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), wono);
                    // The popup is closed before rebinding.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');", true);

                    BindWorkOrder();
                }
                else if (wucDeleteConfirm.lblFrmNameText == "END")
                {
                    var wo = ViewState["WorkOrderNo"] != null ? ViewState["WorkOrderNo"].ToString() : "";
                    // Ends the order stored by btnlWoEnd_Click, then closes the popup and reloads
                    // the list.
                    webManageService.awsEndWorkOrder(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), wo);
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');", true);
                    BindWorkOrder();

                }
            }
            catch
            {
                // Rethrown to the caller without a message box.
                throw;
            }
        }

        protected void wucDeleteConfirm_CancelCompleted()
        {
            // Cancel changes no data; it only closes the popup and re-expands the row from
            // ViewState["sender"].
            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                "CloseEditDiv('DelConfirmPopX');SetDeleteLink();ExpandSelectedItem('" + ViewState["sender"].ToString() + "','','');", true);
        }
    }
}
