/*
 * Copies an existing formula under a new code and name. The source formula arrives through Session
 * FormulaGUID and FormulaCode, which the list page's btnGotoURL sets. On first load the GUID moves
 * into ViewState, the group drop-down is filled, and awsGetFormula3 supplies the source's name and
 * group; that group is kept in ViewState so it can be restored after each copy. btnSave_Click
 * validates the new code and name typed in txtFormulaCode0 and txtFormulaName0, checks for an
 * existing formula, and calls awsCopyFormula2 with the source GUID and the new values. It then
 * clears the new fields and restores the source group.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;
using System.Data;
using Newtonsoft.Json;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_FormulaCopy : AutoScaleWeb.page_template.mBasePage
    {
        #region -Event-
        /// <summary>
        /// 畫面讀取事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // If the page is opened without these session entries, ToString throws and the
                    // catch shows the error.
                    this.ViewState["FormulaGUID"] = Session["FormulaGUID"].ToString();
                    txtFormulaCode.Text = Session["FormulaCode"].ToString();
                    // After this line, postbacks read the GUID from ViewState only; FormulaCode
                    // stays in Session.
                    Session.Remove("FormulaGUID");
                    // The drop-down must be bound before BindFormula, because BindFormula selects
                    // the source group by setting Text, which needs the items to exist.
                    BinddtFormulaGroup();
                    BindFormula();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, null, "");
            }
        }
        /// <summary>
        /// BindFormulaCopy
        /// </summary>
        private void BindFormula()
        {
            try
            {
                // The source is looked up by GUID and the session MachineType. Only the first row
                // is used, and an empty result leaves the name and group unfilled.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormula3(this.ViewState["FormulaGUID"].ToString(), Convert.ToInt32(Session["MachineType"])));
                if (dt.Rows.Count > 0)
                {
                    txtFormulaName.Text = dt.Rows[0]["FormulaName"].ToString();
                    ddlFormulaGroup.Text = dt.Rows[0]["FormulaGroupNo"].ToString();
                    // Saved so btnSave_Click can put the drop-down back on the source group after
                    // each copy.
                    this.ViewState["FormulaGroupNo"] = ddlFormulaGroup.Text;
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// 選取群組
        /// </summary>
        public void BinddtFormulaGroup()
        {
            try
            {
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormulaGroup(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));
                ddlFormulaGroup.DataValueField = "GroupNo"; ddlFormulaGroup.DataTextField = "GroupNo"; ddlFormulaGroup.DataSource = dt;
                ddlFormulaGroup.DataBind();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// btnSave_Click
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {

                FormulaModel model = new FormulaModel();
                // GUID identifies the source formula; code and name are the new values.
                model.GUID = this.ViewState["FormulaGUID"].ToString();
                model.FormulaCode = txtFormulaCode0.Text.Trim();
                model.FormulaName = txtFormulaName0.Text.Trim();
                // Index 0 leaves FormulaGroupNo unset on the model.
                if (ddlFormulaGroup.SelectedIndex > 0) { model.FormulaGroupNo = ddlFormulaGroup.SelectedValue.ToString(); }
                model.MachineCode = Session["MachineID"].ToString();
                model.Corp = Mtd.BU_Code;
                model.MachineID = Convert.ToInt32(Session["MachineID"]);
                //防呆
                if (string.IsNullOrEmpty(model.FormulaCode))
                {
                    string sMsg = string.Format(SysMsg.A0001, lbFormulaCode0.Text);
                    wucMessageInfo.lblMessageInfo = sMsg;
                    wucMessageInfo.lblClientIDTxt = txtFormulaCode0.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The code must pass isRegularWords; message A0005 otherwise.
                if (!new Mtd().isRegularWords(model.FormulaCode))
                {
                    string sMsg = string.Format(SysMsg.A0005, lbFormulaCode0.Text);
                    wucMessageInfo.lblMessageInfo = sMsg;
                    wucMessageInfo.lblClientIDTxt = txtFormulaCode0.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // Here the duplicate check runs before the name check, so a duplicate code is
                // reported even if the name would also be refused.
                if (webManageService.awsIsFormulaExisting(JsonConvert.SerializeObject(model)))
                {
                    string sMsg = string.Format(SysMsg.A0026, lbFormulaCode.Text);
                    wucMessageInfo.lblMessageInfo = sMsg;
                    wucMessageInfo.lblClientIDTxt = txtFormulaCode0.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The name must pass isSafeSqlStr; the message lists Mtd.UnSafeStr.
                if (!new Mtd().isSafeSqlStr(model.FormulaName))
                {
                    string sMsg = string.Format(SysMsg.A0028, lbFormulaName0.Text, Mtd.UnSafeStr);
                    wucMessageInfo.lblMessageInfo = sMsg;
                    wucMessageInfo.lblClientIDTxt = txtFormulaName0.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // Reached only when every check passed; an exception skips the reset below and
                // goes to the catch.
                webManageService.awsCopyFormula2(JsonConvert.SerializeObject(model));
                // Pointing lblClientIDTxt at the new-code box means closing the success popup
                // selects it, ready for the next copy.
                wucMessageInfo.lblClientIDTxt = txtFormulaCode0.ClientID; wucMessageInfo.lblMessageInfo = SysMsg.A0054;
                txtFormulaName0.Text = string.Empty; txtFormulaCode0.Text = string.Empty;
                // The drop-down returns to the source formula's group that BindFormula stored, not
                // to the first item.
                ddlFormulaGroup.Text = this.ViewState["FormulaGroupNo"].ToString();
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// btnCancel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancel returns to the formula list.
                Response.Redirect("aws_Formula.aspx");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        #region EDIT Common Event
        /// <summary>
        /// EDIT更改確認alert的Can事件
        /// </summary>
        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                // Closes the popup and selects the box recorded in lblClientIDTxt, either by a
                // failed check or by a successful save.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');$$('#" + wucMessageInfo.lblClientIDTxt + "').select();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion
    }
}
