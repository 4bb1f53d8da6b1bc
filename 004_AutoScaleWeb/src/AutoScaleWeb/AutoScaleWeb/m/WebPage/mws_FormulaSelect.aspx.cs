/*
 * Lets the user pick a formula for a new work order and view its entry parameters. The formula
 * list comes from one of two service calls, chosen by Mtd.FormulaNeedVerify, and is narrowed by a
 * LIKE filter on code or name after escaping the user's text. A row button either navigates at
 * once, or opens the wucMWOFormulaEntry panel, which keeps the chosen GUID and code in ViewState
 * until its Select event copies them to Session. Session["GUID"] and Session["WFCode"] carry the
 * formula to the next page, and navigation happens through a client-side startup script rather
 * than a server redirect.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
using System.Linq;
using Newtonsoft.Json;
using System.Web.UI.DataVisualization.Charting;


namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaSelect : page_template.mBasePage
    {
        #region==============Page_Event==========
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Placeholder and first binding run only on the first request; postbacks rebind
                // through btnGo_Click instead.
                if (!IsPostBack)
                {
                    string txtFormulaFilter_PlaceHolder = "Please enter FormulaCode";
                    // The language table can override the English placeholder text; its stored
                    // text has literal backslash-r-backslash-n pairs, which are turned into real
                    // line breaks.
                    DataRow[] drstxtFormulaFilter = dtLang.Select("ControlName='txtFormulaFilter'");
                    if (drstxtFormulaFilter.Length > 0)
                    {
                        StringBuilder sbPlaintext = new StringBuilder(drstxtFormulaFilter[0]["ControlText"].ToString());
                        sbPlaintext.Replace("\\r\\n", "\r\n");
                        txtFormulaFilter_PlaceHolder = sbPlaintext.ToString();
                        txtFormulaFilter.Attributes.Add("PlaceHolder", txtFormulaFilter_PlaceHolder); ;
                    }
                    BindFormula();
                }

            } catch (Exception ex)
            { ShowMsgbox(ex.Message, UpdatePanel1, ""); }
        }
        protected void btnGotoURL(object sender, EventArgs e)
        {
            try
            {
                // CommandArgument is expected as "url|guid|code"; with fewer than three parts the
                // click does nothing.
                string[] _CommandArgument = ((Button)sender).CommandArgument.Split('|');
                if (_CommandArgument.Length >= 3)
                {
                    Session["GUID"] = _CommandArgument[1];
                    Session["WFCode"] = _CommandArgument[2];
                    // The ticks value gives each registration a fresh key, so a repeated click is
                    // not dropped as a duplicate script.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "window.location.href='" + _CommandArgument[0] + "'", true);
                }
            } catch (Exception ex)
            { ShowMsgbox(ex.Message, UpdatePanel1,"");  }
        }
        #endregion

        public void BindFormula()
        {
            try
            {
                // Both lists are fetched on every bind, and the flag only decides which one is
                // shown.
                string strDt = webManageService.mwsGetFormula2(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]));
                string strDt_All = webManageService.mwsGetFormula(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]),"");
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(Mtd.FormulaNeedVerify? strDt:strDt_All);
                string filter = txtFormulaFilter.Text.Trim().ToString();

                if (!string.IsNullOrEmpty(filter))
                {
                    DataView dv = new DataView(dt);

                    // The filter text is escaped before going into the RowFilter expression, so
                    // quotes and wildcards the user types are matched literally.
                    dv.RowFilter = string.Format("FormulaCode like '%{0}%' or FormulaName like '%{0}%'", EscapeLikeValue(filter));
                    RptWorkOrder.DataSource = dv;
                    RptWorkOrder.DataBind();
                }
                else
                {
                    RptWorkOrder.DataSource = dt;
                    RptWorkOrder.DataBind();
                }
                // Language texts are applied after binding, because the repeater's items exist
                // only once DataBind has run.
                SetRepeaterLang(RptWorkOrder);
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetDeleteLink('" + SysMsg.A0053 + "');", true);
            }
            catch { throw; }
        }
        /// <summary>
        /// Escapes text for a DataView LIKE pattern: '*', '%', '[' and ']' are wrapped in brackets
        /// and a single quote is doubled. For example, 50%'a becomes 50[%]''a.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
        protected void btnGo_Click(object sender, EventArgs e)
        {
            try
            {
                BindFormula();
            }
            catch (Exception ex)
            { ShowMsgbox(ex.Message, UpdatePanel1, ""); }
        }       
        protected void btnDetails_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                // CommandArgument is expected as "guid|code"; with fewer parts, the GUID and code
                // kept in ViewState from an earlier click are used.
                string[] _CommandArgument = btn.CommandArgument.Split('|');
                if (_CommandArgument.Length >= 2)
                {
                    ViewState["FormulaGUID"] = _CommandArgument[0];
                    ViewState["FormulaCode"] = _CommandArgument[1];
                }
             
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetFormula3(ViewState["FormulaGUID"].ToString()));
                if (dt.Rows.Count > 0)
                {
                    // The panel title has the form Code(Name), taken from the first returned row.
                    wucMWOFormulaEntry.Title = dt.Rows[0]["FormulaCode"].ToString() + "(" + dt.Rows[0]["FormulaName"].ToString() + ")";
                }
                string _FormulaGUID = ViewState["FormulaGUID"] != null ? ViewState["FormulaGUID"].ToString() : "";
                string _FormulaCode = ViewState["FormulaCode"] != null ? ViewState["FormulaCode"].ToString() : "";
              

                DataTable dtWOFormulaEntry = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetFormulaEntryParam(_FormulaGUID));
                // Handing the table to the user control lets it bind its own repeater, which
                // raises RptBindCompleted.
                wucMWOFormulaEntry.dtWOFormulaEntry = dtWOFormulaEntry;
                // The script restores delete links lost in the partial update and expands the
                // panel under the clicked button.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetDeleteLink('" + SysMsg.A0053 + "');ExpandSelectedItem('" + btn.ClientID + "','divMEntry','divMaskMEntry');", true);

            }
            catch (Exception ex) { ShowMsgbox(ex.Message, UpdatePanel1, ""); }
        }
        protected void wucMWOFormulaEntry_RptBindCompleted(Repeater rpt)
        {
            try
            {
                // Applies this page's language texts to the user control's repeater once it is
                // bound.
                SetRepeaterLang(rpt);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        protected void wucMWOFormulaEntry_Select()
        {
            try
            {
                // Copies the selection into the same Session keys btnGotoURL sets, then moves to
                // the work-order add page.
                Session["GUID"] = ViewState["FormulaGUID"] != null ? ViewState["FormulaGUID"].ToString() : "";
                Session["WFCode"] = ViewState["FormulaCode"] != null ? ViewState["FormulaCode"].ToString() : "";
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "window.location.href='mws_WorkOrderAdd.aspx'", true);



            }
            catch (Exception ex)
            { ShowMsgbox(ex.Message, UpdatePanel1, ""); }
        }
    }
}
