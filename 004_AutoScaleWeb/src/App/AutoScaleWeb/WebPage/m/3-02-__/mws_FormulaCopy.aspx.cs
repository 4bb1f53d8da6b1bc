/*
 * Saves a copy of an existing formula under a new code and name. On the first load, the source
 * GUID and code are taken from session (btnGotoURL on the list page stores them). The GUID moves
 * to ViewState so it survives postbacks, and BindFormula fills in the source name from the
 * service. btnSave_Click reads the new values from txtFormulaCode0 and txtFormulaName0, runs the
 * same ordered checks as adding a formula, and then asks the service to copy the formula
 * identified by the source GUID. Every outcome records which textbox the popup close handler
 * should select.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;
using AutoScaleWeb.page_template;
using Newtonsoft.Json;
using System.Data;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaCopy : mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Both session entries must exist; if one is missing, ToString throws and the
                    // catch shows the message instead of the filled form.
                    this.ViewState["FormulaGUID"] = Session["FormulaGUID"].ToString();
                    this.txtFormulaCode.Text = Session["FormulaCode"].ToString();
                    // Only the GUID is removed; FormulaCode stays in session.
                    Session.Remove("FormulaGUID");
                    BindFormula();
                }
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message);
            }
        }
        /// <summary>
        /// 綁定Formula資料
        /// </summary>
        private void BindFormula()
        {
            try
            {
                // The formula is looked up by GUID alone. With no rows the name box stays empty,
                // and with several rows only the first is used.
                string reStr = webManageService.mwsGetFormula3(this.ViewState["FormulaGUID"].ToString());
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(reStr);
                if (dt.Rows.Count > 0)
                {
                    this.txtFormulaName.Text = dt.Rows[0]["FormulaName"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 按"另存配方文件"按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                FormulaModel form = new FormulaModel();

                // The GUID identifies the source formula, while the code and name come from the
                // second pair of boxes, not from the boxes showing the source.
                form.GUID = this.ViewState["FormulaGUID"].ToString();//配方GUID
                form.FormulaCode = this.txtFormulaCode0.Text.Trim();//配方代號
                form.FormulaName = this.txtFormulaName0.Text.Trim();//配方名稱
                // MachineCode is the Int32 value turned back into text, so a missing MachineID
                // becomes "0" rather than throwing.
                form.MachineCode = Convert.ToInt32(Session["MachineID"]).ToString();
                form.Corp = Mtd.BU_Code;
                form.MachineID = Convert.ToInt32(Session["MachineID"]);

                if (String.IsNullOrEmpty(form.FormulaCode))
                {
                    String MsgStr = String.Format(SysMsg.A0001, this.lbFormulaCode0.Text);
                    wucMessageInfo.lblMessageInfo = MsgStr;
                    wucMessageInfo.lblClientIDTxt = this.txtFormulaCode0.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (!new Mtd().isRegularWords(form.FormulaCode))
                {
                    String MsgStr = String.Format(SysMsg.A0005, this.lbFormulaCode0.Text);
                    wucMessageInfo.lblMessageInfo = MsgStr;
                    wucMessageInfo.lblClientIDTxt = this.txtFormulaCode0.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The duplicate check runs on the new code, using a model that also carries the
                // source GUID.
                if (webManageService.mwsIsFormulaExisting(JsonConvert.SerializeObject(form)))
                {
                    String MsgStr = String.Format(SysMsg.A0029, this.lbFormulaCode.Text);
                    wucMessageInfo.lblMessageInfo = MsgStr;
                    wucMessageInfo.lblClientIDTxt = this.txtFormulaCode0.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (!new Mtd().isSafeSqlStr(form.FormulaName))
                {
                    String MsgStr = String.Format(SysMsg.A0028, this.lbFormulaName0.Text, Mtd.UnSafeStr);
                    wucMessageInfo.lblMessageInfo = MsgStr;
                    wucMessageInfo.lblClientIDTxt = this.txtFormulaName0.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                // A single JSON model carries the source GUID together with the new code and name.
                webManageService.mwsCopyFormula(JsonConvert.SerializeObject(form));

                // Pointing lblClientIDTxt at the new code box makes closing the success popup
                // select it for the next copy.
                this.wucMessageInfo.lblClientIDTxt = this.txtFormulaCode0.ClientID;
                this.wucMessageInfo.lblMessageInfo = SysMsg.A0054;
                this.txtFormulaName0.Text = String.Empty;
                this.txtFormulaCode0.Text = String.Empty;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
        /// <summary>
        /// 按"取消"按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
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
        /// <summary>
        /// 僅提示訊息的取消
        /// </summary>
        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                // Selects the box whose client id was stored last: the rejected field after a
                // failure, or the new code box after a success.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');$$('#" + wucMessageInfo.lblClientIDTxt + "').select();", true);
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
    }
}
