/*
 * Adds one process action to a formula. The formula GUID and step SN come from the query string on
 * the first request and stay in ViewState. The dropdown lists actions from the process
 * configuration, and save sends the GUID, the chosen action id and the SN to the service.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Newtonsoft.Json;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Model;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaProcessAdd : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    this.ViewState["MFormulaGUID"] = Request.QueryString["MFormulaGUID"];
                    this.ViewState["SN"] = Request.QueryString["SN"];
                    // Bound only on the first request, so rebinding does not reset the user's
                    // selection on postbacks.
                    BindProcessAction();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        public void BindProcessAction()
        {
            try
            {
                // Only rows of group A are offered, without the codes IN1, IN0, IN2 and '-'. When
                // UseConstantTempMixing is false, ConfigSN 12 and 13 are also dropped. When
                // RubberScaleExist is true, ConfigSN 11 is dropped as well, appended to whichever
                // filter was set.
                System.Data.DataView dv = new System.Data.DataView(JsonConvert.DeserializeObject<System.Data.DataTable>(webManageService.mwsGetProcessConfig()));
                if (AutoScaleWeb.Common.Mtd.UseConstantTempMixing)
                {
                    dv.RowFilter = "ConfigGroup='A' and ConfigCode not in ('IN1','IN0','IN2','-')";
                }
                else
                {
                    dv.RowFilter = "ConfigGroup='A' and ConfigCode not in ('IN1','IN0','IN2','-') and ConfigSN<>'12' and ConfigSN<>'13'";
                }
                if (AutoScaleWeb.Common.Mtd.RubberScaleExist) {
                    dv.RowFilter = dv.RowFilter + " and ConfigSN<>'11'";
                }

                ddlAction.DataTextField = "ConfigName";
                // The row id, not the code, is the value sent on save.
                ddlAction.DataValueField = "id";
                ddlAction.DataSource = dv;
                ddlAction.DataBind();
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
                // If the page was opened without MFormulaGUID or SN, the ViewState value is null
                // and ToString throws, so the catch shows the message.
                webManageService.mwsAddFormulaProcess(this.ViewState["MFormulaGUID"].ToString(), ddlAction.SelectedValue.ToString(),this.ViewState["SN"].ToString());

                wucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                // Returns to the process page with no query string.
                Response.Redirect("mws_FoProcessEntry.aspx");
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
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
    }
}
