/*
 * Adds a formula for the machine in Session["MachineID"] from a code and a name. btnSave_Click
 * checks the input in this order: the code is present, the code passes isRegularWords, the service
 * does not report the code as existing, and the name passes isSafeSqlStr. It stops at the first
 * failure and shows a popup that names the field. Each failure stores the failing textbox's client
 * id in wucMessageInfo.lblClientIDTxt, which wucMessageInfo_CancelCompleted later uses to select
 * that box.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.page_template;
using Newtonsoft.Json;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaAddNew : mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                }
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, null);
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                String strMsg = String.Empty;
                FormulaModel form = new FormulaModel();
                form.Corp = Mtd.BU_Code;
                form.MachineID = Convert.ToInt32(Session["MachineID"]);
                form.FormulaCode = txtFormulaCode.Text.Trim();
                form.FormulaName = txtFormulaName.Text.Trim();
                // MachineCode gets the session value as text, while MachineID gets its Int32 form.
                // A missing session value makes ToString throw here, and the catch shows the
                // message.
                form.MachineCode = Session["MachineID"].ToString();

                if (String.IsNullOrEmpty(form.FormulaCode))
                {
                    strMsg = String.Format(SysMsg.A0001, lbFormulaCode.Text);
                    this.wucMessageInfo.lblMessageInfo = strMsg;
                    this.wucMessageInfo.lblClientIDTxt = txtFormulaCode.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (!new Mtd().isRegularWords(form.FormulaCode))
                {
                    strMsg = String.Format(SysMsg.A0005, lbFormulaCode.Text);
                    this.wucMessageInfo.lblMessageInfo = strMsg;
                    this.wucMessageInfo.lblClientIDTxt = txtFormulaCode.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The whole model, including Corp and MachineID, is sent so the service can decide
                // whether the code already exists.
                if (webManageService.mwsIsFormulaExisting(JsonConvert.SerializeObject(form)))
                {
                    strMsg = String.Format(SysMsg.A0026, lbFormulaCode.Text);
                    this.wucMessageInfo.lblMessageInfo = strMsg;
                    this.wucMessageInfo.lblClientIDTxt = txtFormulaCode.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The name is never checked for emptiness, only for its content. The failure
                // message is formatted with the field label and Mtd.UnSafeStr.
                if (!new Mtd().isSafeSqlStr(form.FormulaName))
                {
                    strMsg = String.Format(SysMsg.A0028, lblFormulaName.Text, Mtd.UnSafeStr);
                    this.wucMessageInfo.lblMessageInfo = strMsg;
                    this.wucMessageInfo.lblClientIDTxt = txtFormulaName.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // After a successful add, the page stays open with a message and both boxes
                // cleared, ready for another entry. lblClientIDTxt keeps whatever an earlier
                // failure set.
                webManageService.mwsAddFormula(JsonConvert.SerializeObject(form));
                strMsg = String.Format(SysMsg.A0054);
                this.wucMessageInfo.lblMessageInfo = strMsg;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                txtFormulaName.Text = String.Empty;
                txtFormulaCode.Text = String.Empty;
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("mws_Formula.aspx");
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                // Closes the message popup and selects the textbox recorded in lblClientIDTxt so
                // the rejected value can be retyped.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');$$('#" + wucMessageInfo.lblClientIDTxt + "').select();", true);
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
    }
}
