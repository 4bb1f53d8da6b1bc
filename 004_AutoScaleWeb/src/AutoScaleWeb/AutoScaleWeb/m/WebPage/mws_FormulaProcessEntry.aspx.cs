/*
 * Shows the process entries of one formula, whose GUID and code an earlier page leaves in Session.
 * Every load, including postbacks, copies both values into ViewState, shows the code and rebinds
 * the repeater through BindProcessEntry. Any error is shown in a message box inside UpdatePanel1.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
using Newtonsoft.Json;
using System.Web.UI.DataVisualization.Charting;


namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaProcessEntry : page_template.mBasePage
    {
        #region==============Page_Event==========
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Session values are required: a missing key makes ToString throw, and the catch
                // turns that into a message box instead of a rendered list.
                ViewState["FormulaGUID"] = Session["FormulaGUID"].ToString();
                ViewState["FormulaCode"] = Session["FormulaCode"].ToString();
                
                lblFormulaCode.Text = ViewState["FormulaCode"].ToString();
                BindProcessEntry();
            } catch (Exception ex)
            { ShowMsgbox(ex.Message, UpdatePanel1, ""); }
        }

        public void BindProcessEntry()
        {
            try
            {
               
                // With no GUID in ViewState an empty string is passed to the service, which
                // decides what an empty GUID returns.
                string _FormulaGUID = ViewState["FormulaGUID"] != null ? ViewState["FormulaGUID"].ToString() : "";
                DataTable dtProcessEntry = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetProcessEntry(_FormulaGUID));
                RptProcessEntry.DataSource = dtProcessEntry;
                RptProcessEntry.DataBind();
            }
            catch (Exception ex) { ShowMsgbox(ex.Message, UpdatePanel1, ""); }
        }
        #endregion

       
        protected void Test_Click(object sender, EventArgs e)
        {
            
            ShowMsgbox("fdf", UpdatePanel1, "");
        }
    }
}
