/*
 * Lists every material storage record from the service without filters when the page first loads,
 * shows the row count, and binds the rows to a repeater. Afterwards it sets each item's feed-in
 * label from a hidden field in that item.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Newtonsoft.Json;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_Rpt_MaterialStoring : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    ViewState["RowNum"] = 5;
                    BindMaterialStoring();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 查询物料储存
        /// </summary>
        public void BindMaterialStoring()
        {
            try
            {
                // The service is called with no arguments, so the list does not depend on the
                // session machine or any user input.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetMaterialStoring());
                if (dt.Rows.Count > 0)
                {
                    lbRecord.ForeColor = System.Drawing.Color.Blue;
                    lbRecord.Text = Convert.ToString(dt.Rows.Count);
                    lblRecord.Visible = true;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();HideFilterContent();", true);
                }
                else
                {
                    lbRecord.ForeColor = System.Drawing.Color.Black;
                    lbRecord.Text = SysMsg.A0056;
                    lblRecord.Visible = false;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();", true);
                }
                // Binding happens after the count labels are set. The loop below needs the bound
                // items, so it must come after DataBind.
                RptMaterialStoring.DataSource = dt;
                RptMaterialStoring.DataBind();
                SetRepeaterLang(RptMaterialStoring);
                foreach (RepeaterItem ri in RptMaterialStoring.Items)
                {
                    // Only the exact text "True" shows yes (是). Any other value, including "true"
                    // in lower case, shows no (否).
                    if (((HiddenField)ri.FindControl("hidFeedin")).Value == "True")
                    {
                        ((Label)ri.FindControl("lblFeedin")).Text = "是";
                    }
                    else
                        ((Label)ri.FindControl("lblFeedin")).Text = "否";
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }
    }
}
