/*
 * Changes a formula's name. The first load reads the GUID and code from session, keeps the GUID in
 * ViewState and fills in the name from the service. btnSave_Click validates only the name with
 * isSafeSqlStr, sends the GUID, code and name to be saved, and then returns to the list page. On a
 * validation failure, a popup names the field and its close handler selects the name box.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.page_template;
using Newtonsoft.Json;
using System.Data;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaEdit : mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // If either session entry is missing, ToString throws and the catch shows the
                    // message instead of the form. Afterwards only FormulaGUID is removed.
                    this.ViewState["FormulaGUID"] = Session["FormulaGUID"].ToString();
                    this.txtFormulaCode.Text = Session["FormulaCode"].ToString();
                    Session.Remove("FormulaGUID");
                    BindFormula();
                }
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message);
            }
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                FormulaModel form = new FormulaModel();
                form.GUID = this.ViewState["FormulaGUID"].ToString();
                // The code is sent as displayed, without trimming, and this model carries no Corp
                // or MachineID.
                form.FormulaCode = txtFormulaCode.Text;
                form.FormulaName = txtFormulaName.Text.Trim();
                if (!new Mtd().isSafeSqlStr(form.FormulaName))
                {
                    String MsgStr = String.Format(SysMsg.A0028, this.lblFormulaName.Text, Mtd.UnSafeStr);
                    this.wucMessageInfo.lblMessageInfo = MsgStr;
                    this.wucMessageInfo.lblClientIDTxt = this.txtFormulaName.ClientID ;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                
                // The redirect happens only after the save call returns; if the call throws, the
                // catch shows the message and the page stays open.
                webManageService.mwsSaveFormula(JsonConvert.SerializeObject(form));
                Response.Redirect("mws_Formula.aspx");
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

        /// <summary>
        /// 綁定Formula資料
        /// </summary>
        private void BindFormula()
        {
            try
            {
                // Zero rows leave the name box empty, and any rows after the first are ignored.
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
        /// 僅提示訊息的取消
        /// </summary>
        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');$$('#" + wucMessageInfo.lblClientIDTxt  + "').select();", true);
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
    }
}
