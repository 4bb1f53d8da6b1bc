/*
 * Creates a work order from a formula picked on the formula selection page. The pick arrives in
 * Session["GUID"] and Session["WFCode"]; first load copies them into ViewState and clears the
 * session. The GUID then drives both the entry list and the formula lookup on save. Saving checks
 * the formula code, that the formula has entries, and that the batch count is a positive number.
 * It then builds a WorkOrderModel, asks the service to check bucket material, and only then adds
 * the order. Validation messages remember which text box to select when the message is closed.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Model;
using Newtonsoft.Json;
using System.Data;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_WorkOrderAdd : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The session values are copied and then cleared, so reloading the page without a
                // new selection starts with no formula.
                this.ViewState["FormulaGUID"] = Session["GUID"] != null ? Session["GUID"].ToString() : "";
                this.ViewState["FormulaCode"] = Session["WFCode"] != null ? Session["WFCode"].ToString() : "";

                txtFormualCode0.Text = Session["WFCode"] != null ? this.ViewState["FormulaCode"].ToString() : "";

                Session["GUID"] = "";
                Session["WFCode"] = "";

                BindFormulaEntry();

                // The line selector is hidden unless MachineType is 1, but BindLine runs in every
                // case so ddlLine always has items when saving.
                lblLine.Visible = false;
                ddlLine.Visible = false;
                BindLine();
                if (Convert.ToInt32(Session["MachineType"]) == 1)
                {
                    lblLine.Visible = true;
                    ddlLine.Visible = true;
                }
                
                // The order date defaults to today as yyyy-MM-dd, which Convert.ToDateTime reads
                // back on save.
                txtOrderDate.Text = DateTime.Now.ToString("yyyy-MM-dd");

                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(),
                    "SetTxtReadOnly()", true);
            }

        }
        /// <summary>
        /// Fetches the entry parameters for the stored GUID and binds them. The DataTable is kept
        /// in ViewState so btnSave_Click can reject a formula with no entries.
        /// </summary>
        public void BindFormulaEntry()
        {
            try
            {
                string strGuid = this.ViewState["FormulaGUID"] != null ? this.ViewState["FormulaGUID"].ToString() : "";
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetFormulaEntryParam(strGuid));
                RptWorkOrderEntry.DataSource = dt;
                RptWorkOrderEntry.DataBind();
                SetRepeaterLang(RptWorkOrderEntry);
                this.ViewState["FormulaEntryInfo"] = dt;
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(),
                             "SetTitleClick();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Binds two fixed line codes, A and B, using the same text for display and value.
        /// </summary>
        public void BindLine()
        {
            try
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("LineCode", typeof(string));

                DataRow dr = dt.NewRow();
                dr["LineCode"] = "A";
                dt.Rows.Add(dr);
                dr = dt.NewRow();
                dr["LineCode"] = "B";
                dt.Rows.Add(dr);

                ddlLine.DataTextField = "LineCode";
                ddlLine.DataValueField = "LineCode";
                ddlLine.DataSource = dt;
                ddlLine.DataBind();
            }
            catch (Exception)
            {
                
                throw;
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                Mtd express = new Mtd();

                // ProductNo and MaterialTotalWeight are stored only when the lookup returns a row;
                // the model below reads both from ViewState.
                DataTable dtProductFormula = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetFormula3(this.ViewState["FormulaGUID"].ToString()));
                
                if (dtProductFormula.Rows.Count > 0)
                {
                    this.ViewState["ProductNo"] = dtProductFormula.Rows[0]["ProductNo"].ToString();
                    this.ViewState["MaterialTotalWeight"] = dtProductFormula.Rows[0]["MaterialTotalWeight"].ToString();
                }

                // The checks run in this order and stop at the first failure. Each sets
                // lblClientIDTxt so that closing the message selects the offending text box.
                if (string.IsNullOrEmpty(txtFormualCode0.Text))
                {
                    string outMsg = string.Format(SysMsg.A0006, lblFormulaCode.Text);
                    wucMessageInfo.lblMessageInfo = outMsg;
                    wucMessageInfo.lblClientIDTxt = txtFormualCode0.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (((DataTable)this.ViewState["FormulaEntryInfo"]).Rows.Count == 0)
                {
                    string outMsg = SysMsg.A0066;
                    wucMessageInfo.lblMessageInfo = outMsg;
                    wucMessageInfo.lblClientIDTxt = txtFormualCode0.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (!express.isPosNum(txtBatch.Text.Trim().ToString()))
                {
                    string outMsg = string.Format(SysMsg.A0039, lblBatch.Text);
                    wucMessageInfo.lblMessageInfo = outMsg;
                    wucMessageInfo.lblClientIDTxt = txtBatch.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                WorkOrderModel workorderModel = new WorkOrderModel();
                workorderModel = new WorkOrderModel();
                workorderModel.BU_Code = AutoScaleWeb.Common.Mtd.BU_Code;
                workorderModel.MachineID = Convert.ToInt32(Session["MachineID"]);
                workorderModel.FormDate2 = Convert.ToDateTime(txtOrderDate.Text);
                workorderModel.ProductNo = this.ViewState["ProductNo"].ToString();
                workorderModel.FormulaGUID = this.ViewState["FormulaGUID"].ToString();
                workorderModel.OrderBatchNum = int.Parse(txtBatch.Text.Trim());
                // Order weight is the batch count times the formula's total material weight, for
                // example 4 × 125.5 = 502.0.
                workorderModel.OrderWeight = workorderModel.OrderBatchNum * decimal.Parse(this.ViewState["MaterialTotalWeight"].ToString());
                // The selected text equals the value here. When the selector is hidden and nothing
                // was chosen, DropDownList returns its first item, "A".
                workorderModel.LineID = ddlLine.SelectedItem.Text;
                // A true result shows message A0038 and the order is not added.
                if (webManageService.mwsCheckBucketMaterial(JsonConvert.SerializeObject(workorderModel)))
                {
                    string outMsg = SysMsg.A0038;
                    wucMessageInfo.lblClientIDTxt = string.Empty;
                    wucMessageInfo.lblMessageInfo = outMsg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // After adding, message A0054 is shown with no box to select, and the batch and
                // formula code boxes are cleared. The formula GUID stays in ViewState.
                webManageService.mwsAddWorkOrder(JsonConvert.SerializeObject(workorderModel));
                wucMessageInfo.lblMessageInfo = SysMsg.A0054;
                wucMessageInfo.lblClientIDTxt = string.Empty;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                txtBatch.Text = "";
                txtFormualCode0.Text = "";
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(),
                    "SetTxtReadOnly()", true);
            }
            catch (Exception ex)
            {                
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        /// <summary>
        /// Goes to the formula selection page.
        /// </summary>
        protected void btnSelect_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("mws_FormulaSelect.aspx");
            }
            catch (Exception ex)
            {           
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        /// <summary>
        /// Closes the message popup and selects the text box whose client ID was stored with the
        /// message; nothing is selected when that ID is empty.
        /// </summary>
        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {               
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');$$('#" + wucMessageInfo.lblClientIDTxt + "').select();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
    }
}
