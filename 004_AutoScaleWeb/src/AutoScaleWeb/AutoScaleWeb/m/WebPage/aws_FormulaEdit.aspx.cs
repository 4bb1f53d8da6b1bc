/*
 * Edits a formula's name and group on a page reached through session values. The first load moves
 * the formula GUID from Session into ViewState, fills the group list, and then loads the formula's
 * current name and group into the controls. Saving builds a FormulaModel from the controls, stops
 * on names that fail the Mtd SQL-string check, and sends the model as JSON to the web service.
 * Cancel returns to the formula list. Each handler catches its own errors and shows them through
 * ShowMsgbox.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using Newtonsoft.Json;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_FormulaEdit : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                // The GUID is kept in ViewState because the Session entry is removed right after,
                // so later postbacks such as save read it from here. A missing Session entry makes
                // ToString throw, which lands in the catch below.
                this.ViewState["FormulaGUID"] = Session["FormulaGUID"].ToString();
                txtFormulaCode.Text = Session["FormulaCode"].ToString();
                Session.Remove("FormulaGUID");

                // The group list must be bound before BindFormula, because BindFormula selects an
                // item in it by value.
                BinddtFormulaGroup();
                BindFormula();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, null, "");
            }
        }
        public void BinddtFormulaGroup()
        {
            try
            {
                // Groups for the current business unit and session machine are bound with GroupNo
                // as both the shown text and the value.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormulaGroup(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"])));
                ddlFormulaGroup.DataValueField = "GroupNo";
                ddlFormulaGroup.DataTextField = "GroupNo";
                ddlFormulaGroup.DataSource = dt;
                ddlFormulaGroup.DataBind();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {

            try
            {
                string msg = "";
                FormulaModel formula = new FormulaModel();
                formula.GUID = this.ViewState["FormulaGUID"].ToString();
                formula.FormulaCode = txtFormulaCode.Text;

                // Index 0 is treated as no group chosen, so FormulaGroupNo keeps whatever value
                // the model starts with.
                if (ddlFormulaGroup.SelectedIndex > 0)
                {
                    formula.FormulaGroupNo = ddlFormulaGroup.SelectedValue.ToString();
                }
                formula.FormulaName = txtFormulaName.Text.Trim();

                //验证
                if (!new Mtd().isSafeSqlStr(formula.FormulaName))
                {
                    // The message names the field by its label text and lists Mtd.UnSafeStr.
                    // lblClientIDTxt tells the popup which text box the message belongs to.
                    msg = string.Format(SysMsg.A0028, lblFormulaName.Text, Mtd.UnSafeStr);
                    wucMessageInfo.lblMessageInfo = msg;
                    wucMessageInfo.lblClientIDTxt = txtFormulaName.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                      "ShowMessageInfo();", true);
                    return;
                }
                // Success shows message A0054 in the info popup instead of leaving the page.
                webManageService.awsSaveFormula(JsonConvert.SerializeObject(formula));
                wucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                    "ShowMessageInfo();", true);

            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("aws_Formula.aspx");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }



        private void BindFormula()
        {
            try
            {
                // Only the first returned row is used, and an empty result leaves the name and
                // group controls unchanged.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormula3(this.ViewState["FormulaGUID"].ToString(), Convert.ToInt32(Session["MachineType"])));
                if (dt.Rows.Count > 0)
                {
                    //处方名称
                    txtFormulaName.Text = dt.Rows[0]["FormulaName"].ToString();

                    // Setting Text selects the list item whose value equals the stored group
                    // number.
                    ddlFormulaGroup.Text = dt.Rows[0]["FormulaGroupNo"].ToString();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                // Runs when the message popup is dismissed and only closes it on the client.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                    "CloseEditDiv('MessagePopX');", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
    }
}
