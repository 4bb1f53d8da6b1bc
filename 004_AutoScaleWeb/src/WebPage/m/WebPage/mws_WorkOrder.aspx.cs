/*
 * Lists work orders for the current machine and handles the per-row actions: view process, view
 * parameters, change target batch, delete and end. BindWorkOrder queries the web service with the
 * filter control's values and a ViewState flag that stays true until the user runs a query. It
 * then rebinds the repeater and runs client script that re-expands the row named in
 * ViewState["EventControlID"]. Row buttons carry the work order number in CommandArgument and
 * store their ClientID in ViewState["sender"], so the cancel handlers can re-expand the same row.
 * Delete and end share one confirmation control, whose lblFrmNameText tells the OK handler which
 * action to run.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using System.Data;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_WorkOrder : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // isDefault starts true so the first listing uses the default query.
                    // EventControlID starts empty so no row is expanded after the first bind.
                    this.ViewState["isDefault"] = true;
                    this.ViewState["EventControlID"] = string.Empty;
                    BindWorkOrder();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        /// <summary>
        /// Reads isDefault, treating a missing value as true, and passes it to the service as
        /// isNotQuery together with the filter's product number, dates and state list. The state
        /// list is sent as JSON, and the JSON reply is turned back into a DataTable for the
        /// repeater.
        /// </summary>
        public void BindWorkOrder()
        {
            try
            {
                bool isNotQuery = true;
                if (this.ViewState["isDefault"] != null)
                {
                    isNotQuery = (bool)this.ViewState["isDefault"];
                }
                string strMaterialNo = wucWorkOrderFilter.ProductNo;
                System.Nullable<System.DateTime> dtProBegin = wucWorkOrderFilter.BeginDate;
                System.Nullable<System.DateTime> dtProEnding = wucWorkOrderFilter.EndDate;
                
                List<string> strStateList = wucWorkOrderFilter.ListState;

                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWorkOrder(
                    AutoScaleWeb.Common.Mtd.BU_Code, 
                    Convert.ToInt32(Session["MachineID"]), 
                    strMaterialNo, 
                    dtProBegin, 
                    dtProEnding, 
                    JsonConvert.SerializeObject(strStateList),
                    isNotQuery));

                RptWorkOrder.DataSource = dt;
                RptWorkOrder.DataBind();

                SetRepeaterLang(RptWorkOrder);
                // The value is read and then cleared, so a row is re-expanded only on the bind
                // that directly follows the action that set it. Page_Load guarantees the key is
                // non-null.
                string d = this.ViewState["EventControlID"].ToString();
                this.ViewState["EventControlID"] = string.Empty;
                // A tick-based key makes each registration distinct, so the script is added on
                // every async postback.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(),
                           "SetDeleteLink();ExpandSelectedItem('" + d + "','','');", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void wucWorkOrderFilter_Query()
        {
            try
            {
                // Once a query is run, isDefault stays false in ViewState, so later rebinds after
                // modify, delete or end also use the filter values.
                this.ViewState["isDefault"] = false;

                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        protected void btnAddNew_ServerClick(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("mws_WorkOrderAdd.aspx");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        protected void btnSort_ServerClick(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("mws_WorkOrderSort.aspx");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Loads the process entries for the work order into the process control and opens
        /// divProcess with its mask around the clicked row.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                string strWorkOrderNo = btn.CommandArgument;
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetProcessEntryByFormula(strWorkOrderNo));
                wucFormulaProcess.dtProcess = dt;
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(),
                           "SetDeleteLink('" + SysMsg.A0053 + "');ExpandSelectedItem('" + btn.ClientID + "','divProcess','divMaskProcess');", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Applies the page language to the process control's repeater after it binds.
        /// </summary>
        protected void wucFormulaProcess_RptBindCompleted(Repeater rpt)
        {
            try
            {
                SetRepeaterLang(rpt);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Finds the repeater row whose modify button has the same work order number. It reads that
        /// row's target batch, where unparseable text gives 0 via TryParse, and loads the number,
        /// batch and ID into the modification control. It then asks the service whether the target
        /// batch can be changed.
        /// </summary>
        protected void btnModify_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                this.ViewState["sender"] = btn.ClientID;
                string strWorkOrderNo = btn.CommandArgument;
                foreach (RepeaterItem i in RptWorkOrder.Items)
                {
                    if (((Button)i.FindControl("btnModify")).CommandArgument == strWorkOrderNo)
                    {
                        int iTargetBatch = 0;
                        int.TryParse(((Label)i.FindControl("lblTargetBatch")).Text, out iTargetBatch);
                        wucWorkOrderModBatch.WorkOrderNo = strWorkOrderNo;
                        wucWorkOrderModBatch.WorkOrderBatch = iTargetBatch;
                        wucWorkOrderModBatch.WorkOrderID = ((HiddenField)i.FindControl("hfWorkOrderID")).Value;
                        // Set before the checks so that the BindWorkOrder after a successful save
                        // re-expands this row.
                        this.ViewState["EventControlID"] = btn.ClientID;
                        int isOk = webManageService.mwsCanBeModifyTargetBatchNum(wucWorkOrderModBatch.WorkOrderID);
                        // A result of 3 shows message A0036 and leaves the modification dialog
                        // closed.
                        if (isOk == 3)
                        {
                            string outMsg = SysMsg.A0036;
                            wucMessageInfo.lblMessageInfo = outMsg;
                            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();SetDeleteLink();ExpandSelectedItem('" + btn.ClientID + "','','');", true);
                            return;
                        }
                        else if (isOk == 2 && !webManageService.isMWorkOrderEid(wucWorkOrderModBatch.WorkOrderID))
                        {
                            string outMsg = SysMsg.A0068;
                            wucMessageInfo.lblMessageInfo = outMsg;
                            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();SetDeleteLink();ExpandSelectedItem('" + btn.ClientID + "','','');", true);
                            return;
                        }
                            ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(),
                        "ExpandSelectedItem('" + btn.ClientID + "','divModifyBatch','divMaskModifyBatch');SetDeleteLink();", true);
                        // Only the first matching row is handled; if no row matches, nothing is
                        // shown.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Runs when the modification control saves. The service first validates the new target
        /// batch; on rejection message A0037 is shown and nothing is written. Otherwise the order
        /// is updated and the list rebound, re-expanding the row stored in EventControlID.
        /// </summary>
        protected void wucWorkOrderModBatch_BatchModificationSave()
        {
            try
            {
                string strWorkOrderID = wucWorkOrderModBatch.WorkOrderID;
                int iTargetBatch = wucWorkOrderModBatch.WorkOrderBatch;
                if (!webManageService.mwsIsTargetBatchNumOK(strWorkOrderID, iTargetBatch))
                {
                    string outMsg = SysMsg.A0037;
                    wucMessageInfo.lblMessageInfo = outMsg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();SetDeleteLink()", true);
                    return;
                }
                webManageService.mwsUpdateWorkOrder(strWorkOrderID, iTargetBatch);
                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        /// <summary>
        /// Stores the work order number under the lowercase key "workorderno" and the button under
        /// "sender". If the service says the order cannot be deleted, message A0027 is shown.
        /// Otherwise the shared confirmation control is set up for deletion and opened.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                string strWorkOrderNo = ((Button)sender).CommandArgument;
                Button btnDelete = (Button)sender;
                this.ViewState["workorderno"] = strWorkOrderNo;
                this.ViewState["sender"] = btnDelete.ClientID;
                if (!webManageService.mwsCanBeDeleteWorkOrder(strWorkOrderNo))
                {
                    string outMsg = SysMsg.A0027;
                    wucMessageInfo.lblMessageInfo = outMsg;

                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();SetDeleteLink();ExpandSelectedItem('" + btnDelete.ClientID + "','','');", true);
                    return;
                }
                wucDeleteConfirm.lblDelConfirmMsgText = SysMsg.A0053;
                // wucDeleteConfirm_OKCompleted compares this text exactly with "delete".
                wucDeleteConfirm.lblFrmNameText = "delete";
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowWODeleandEnd();SetDeleteLink();ExpandSelectedItem('" + btnDelete.ClientID + "','','');", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        /// <summary>
        /// Loads the formula parameters for the work order into the parameter control and opens
        /// divViewParams around the clicked row.
        /// </summary>
        protected void btnEnty_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                string strWorkOrderNo = btn.CommandArgument;
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWorkOrderFormula(strWorkOrderNo));
                wucMWorkOrderParams.dtMWorkOrderParams = dt;
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(),
                           "SetDeleteLink('" + SysMsg.A0053 + "');ExpandSelectedItem('" + btn.ClientID + "','divViewParams','divMaskViewParams');", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Applies the page language to the parameter control's repeater after it binds.
        /// </summary>
        protected void wucMWorkOrderParams_MRptBindCompleted(Repeater rpt)
        {
            try
            {
                SetRepeaterLang(rpt);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Unlike delete, the number is kept under "WorkOrderNo". A failed end check shows message
        /// A0044; otherwise the same confirmation control opens in "END" mode.
        /// </summary>
        protected void btnlWoEnd_Click(object sender, EventArgs e)
        {
            try
            {
                Button btnEnd = (Button)sender;
                string strWorkOrderNo = ((Button)sender).CommandArgument;
                this.ViewState["WorkOrderNo"] = strWorkOrderNo;
                this.ViewState["sender"] = btnEnd.ClientID;

                if (!webManageService.mwsCanBeEndWorkOrder(strWorkOrderNo))
                {
                    string outMsg = SysMsg.A0044;
                    wucMessageInfo.lblMessageInfo = outMsg;

                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();SetDeleteLink();ExpandSelectedItem('" + btnEnd.ClientID + "','','');", true);
                    return;
                }
                wucDeleteConfirm.lblDelConfirmMsgText = SysMsg.A0065;
                wucDeleteConfirm.lblFrmNameText = "END";
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowWODeleandEnd();SetDeleteLink();ExpandSelectedItem('" + btnEnd.ClientID + "','','');", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        
        /// <summary>
        /// Closes the message popup and re-expands the row from ViewState["sender"]. Every message
        /// on this page comes from the modify, save, delete or end flows, and each of them runs
        /// after btnModify, btnDelete or btnlWoEnd has set that key.
        /// </summary>
        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');SetDeleteLink();ExpandSelectedItem('" + this.ViewState["sender"].ToString() + "','','');", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        /// <summary>
        /// Branches on the mode text set when the dialog was opened. Delete reads "workorderno" and
        /// end reads "WorkOrderNo" with an empty fallback. Both close the popup and rebind the
        /// list. Unlike the other handlers, failures here are rethrown instead of shown through
        /// ShowMsgbox.
        /// </summary>
        protected void wucDeleteConfirm_OKCompleted()
        {
            try
            {
                if (wucDeleteConfirm.lblFrmNameText == "delete")
                {
                    string strWorkOrderNo = this.ViewState["workorderno"].ToString();
                    webManageService.mwsDeleteWorkOrder(strWorkOrderNo);
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');", true);
                    BindWorkOrder();
                }
                else if (wucDeleteConfirm.lblFrmNameText == "END")
                {
                    string strWorkOrderNo = this.ViewState["WorkOrderNo"] != null ? this.ViewState["WorkOrderNo"].ToString() : "";
                    webManageService.mwsEndWorkOrder(strWorkOrderNo);
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');", true);
                    BindWorkOrder();
                }
            }
            catch (Exception)
            {
                
                throw;
            }
        }

        /// <summary>
        /// Closes the confirmation popup without acting and re-expands the row whose button opened
        /// it.
        /// </summary>
        protected void wucDeleteConfirm_CancelCompleted()
        {
            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');SetDeleteLink();ExpandSelectedItem('" + this.ViewState["sender"].ToString() + "','','');", true);
        }
    }
}
