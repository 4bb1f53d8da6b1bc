/*
 * Creates a new formula for the machine held in session. The first load fills the group drop-down
 * from the service, with GroupNo as both value and text. btnSave_Click builds a FormulaModel from
 * the form and session, then runs its checks in order: code present, code pattern, name safety,
 * and no existing formula. Each failed check shows a message through wucMessageInfo and records
 * which text box to select when the popup closes. Only when every check passes does it call
 * awsAddFormula, show A0054 and reset the form. wucMessageInfo_CancelCompleted closes the popup
 * and selects the recorded box.
 */
using System;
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
    public partial class aws_FormulaAddNew : AutoScaleWeb.page_template.mBasePage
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
                    BinddtFormulaGroup();
                }
            }
            catch (Exception ex)
            {
                // No panel is passed here, unlike the other handlers, which pass UpdatePanel1.
                ShowMsgbox(ex.Message, null, "");
            }
        }
        /// <summary>
        /// 選取群組
        /// </summary>
        public void BinddtFormulaGroup()
        {
            try
            {
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormulaGroup(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"])));
                // GroupNo is both the stored value and the displayed text, so SelectedValue is the
                // group number itself.
                ddlFormulaGroup.DataValueField = "GroupNo"; ddlFormulaGroup.DataTextField = "GroupNo"; ddlFormulaGroup.DataSource = dt;
                ddlFormulaGroup.DataBind();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// btnSAVE_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                string sErrorMsg = string.Empty;
                FormulaModel model = new FormulaModel();
                model.Corp = Mtd.BU_Code;
                model.MachineID = Convert.ToInt32(Session["MachineID"]);
                // Index 0 leaves FormulaGroupNo unset on the model.
                if (ddlFormulaGroup.SelectedIndex > 0) { model.FormulaGroupNo = ddlFormulaGroup.SelectedValue.ToString(); }
                model.FormulaCode = txtFormulaCode.Text.Trim();
                model.FormulaName = txtFormulaName.Text.Trim();
                // MachineCode receives the same session MachineID as a string. If the session
                // entry is missing, ToString throws and the catch reports it.
                model.MachineCode = Session["MachineID"].ToString();
                //防呆
                if (string.IsNullOrEmpty(model.FormulaCode))
                {
                    sErrorMsg = string.Format(SysMsg.A0001, lbFormulaCode.Text);
                    wucMessageInfo.lblMessageInfo = sErrorMsg;
                    // Records the box that the close handler will select once the user dismisses
                    // the message.
                    wucMessageInfo.lblClientIDTxt = txtFormulaCode.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                else if (!new Mtd().isRegularWords(model.FormulaCode))
                {
                    sErrorMsg = string.Format(SysMsg.A0005, lbFormulaCode.Text);
                    wucMessageInfo.lblMessageInfo = sErrorMsg;
                    wucMessageInfo.lblClientIDTxt = txtFormulaCode.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The name must pass isSafeSqlStr; the message lists Mtd.UnSafeStr so the user
                // sees which characters are refused.
                if (!new Mtd().isSafeSqlStr(model.FormulaName))
                {
                    sErrorMsg = string.Format(SysMsg.A0028, lblFormulaName.Text, Mtd.UnSafeStr);
                    wucMessageInfo.lblMessageInfo = sErrorMsg;
                    wucMessageInfo.lblClientIDTxt = txtFormulaName.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The service is asked about duplicates only after the local checks pass, so
                // rejected input never reaches it.
                if (webManageService.awsIsFormulaExisting(JsonConvert.SerializeObject(model)))
                {
                    sErrorMsg = string.Format(SysMsg.A0026, lbFormulaCode.Text);
                    wucMessageInfo.lblMessageInfo = sErrorMsg;
                    wucMessageInfo.lblClientIDTxt = txtFormulaCode.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                //A0054新增成功。
                webManageService.awsAddFormula(JsonConvert.SerializeObject(model));
                // Reached only after awsAddFormula returns without throwing; an exception jumps to
                // the catch and skips the success message.
                sErrorMsg = string.Format(SysMsg.A0054);
                wucMessageInfo.lblMessageInfo = sErrorMsg;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                // The form is reset so another formula can be entered; the group returns to the
                // first item.
                txtFormulaName.Text = string.Empty;
                txtFormulaCode.Text = string.Empty;
                ddlFormulaGroup.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// btnCancel_Click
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
        /// EDIT更改確認alert的Can事件 uc.wucMessageInfo
        /// </summary>
        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                // Closes the popup, then selects the element whose client ID the last check stored
                // in lblClientIDTxt.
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
