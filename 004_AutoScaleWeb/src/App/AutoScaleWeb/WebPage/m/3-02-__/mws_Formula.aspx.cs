/*
 * Lists the formulas of the machine in Session["MachineID"] in a repeater, optionally filtered by
 * a substring of the code or the name, and handles the actions on each row. A row's go button
 * stores the formula's GUID and code in session, together with the current filter text, and then
 * sends the browser to the URL in its CommandArgument. When Session["ISBACK"] is "T", bindFormula
 * puts that saved filter back. Deleting takes two steps: btnDelete_Click records the GUID, the
 * code and the button's client id in ViewState, and the popup callbacks read those values, so it
 * must run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.page_template;
using Newtonsoft.Json;
using System.Data;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;
using System.Text;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_Formula : mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Binds only on the first request; after that the list is rebound only by
                // btnGo_Click or by a confirmed delete.
                if (!IsPostBack)
                {
                    this.bindFormula();
                }
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
        private void bindFormula()
        {
            try
            {
                String fc = txtFormulaFilter.Text.Trim().ToString();

                // When the flag is "T", the filter that btnGotoURL saved in Session["fc"] replaces
                // the textbox contents. The flag is then removed so the filter is restored only
                // once.
                if (Session["ISBACK"] != null && Session["ISBACK"].ToString() == "T")
                {
                    fc = Session["fc"].ToString();
                    txtFormulaFilter.Text = fc;
                    Session.Remove("ISBACK");
                }

                // The full list for the machine is fetched with an empty last argument and
                // filtered locally below. Convert.ToInt32 turns a missing MachineID into 0.
                String reStr = webManageService.mwsGetFormula(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), "");
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(reStr);

                if (!String.IsNullOrEmpty(fc))
                {
                    StringBuilder filterValue = new StringBuilder();
                    // Escapes the text for a DataView LIKE pattern: *, %, [ and ] are each wrapped
                    // in brackets so they match literally, and a single quote is doubled so it
                    // cannot end the string literal. For example, 50%'A becomes 50[%]''A.
                    foreach (char c in fc)
                    {
                        if (c == '*' || c == '%' || c == '[' || c == ']')
                            filterValue.Append('[').Append(c).Append(']');
                        else if (c == '\'')
                            filterValue.Append("''");
                        else
                            filterValue.Append(c);
                    }
                    DataView dv = new DataView(dt);
                    // With the example above, the filter becomes FormulaCode like '%50[%]''A%' or
                    // FormulaName like '%50[%]''A%', which matches the text anywhere in either
                    // column.
                    dv.RowFilter = String.Format("FormulaCode like '%{0}%' or FormulaName like '%{0}%'", filterValue.ToString());
                    RptFormula.DataSource = dv;
                    RptFormula.DataBind();
                }
                else
                {
                    RptFormula.DataSource = dt;
                    RptFormula.DataBind();
                }
                SetRepeaterLang(RptFormula);
                // The tick-based key gives each call its own registration, so SetTitleClick runs
                // again after every rebind instead of being dropped as a duplicate key.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();", true);
            }
            catch
            {
                throw;
            }
        }
        protected void btnGotoURL(object sender, EventArgs e)
        {
            try
            {
                Button bt = (Button)sender;

                // CommandArgument is laid out as url|GUID|code. With fewer than three parts,
                // nothing is stored and no navigation happens.
                String[] dateArgs = bt.CommandArgument.Split('|');
                if (dateArgs.Length >= 3)
                {
                    Session["FormulaGUID"] = dateArgs[1];
                    Session["FormulaCode"] = dateArgs[2];
                    Session["fc"] = txtFormulaFilter.Text.Trim();
                    // Navigation is done by client script after the partial response, so the
                    // target page reads FormulaGUID, FormulaCode and fc from session.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "window.location.href='" + dateArgs[0] + "'", true);
                }
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                Button bt = (Button)sender;
                // The button's client id is kept so that each popup close handler can call
                // ExpandTitleBySaveBtn for the same row.
                ViewState["sender"] = bt.ClientID;
                // Here the layout is GUID|code. With fewer than two parts, the ViewState values
                // from an earlier click remain; if there are none, the ToString calls below throw
                // into the catch.
                String[] situationArgs = bt.CommandArgument.Split('|');
                if (situationArgs.Length >= 2)
                {
                    ViewState["FormulaGUID"] = situationArgs[0];
                    ViewState["FormulaCode"] = situationArgs[1];
                }
                FormulaModel form = new FormulaModel();
                form.Corp = Mtd.BU_Code;
                form.MachineID = Convert.ToInt32(Session["MachineID"]);
                form.GUID = ViewState["FormulaGUID"].ToString();
                form.FormulaCode = ViewState["FormulaCode"].ToString();
                // The service check runs first, and the AllowDeleteFormula setting is consulted
                // only when that check returns false. Either one opens the confirm popup;
                // otherwise an info message is shown and nothing is deleted.
                if (webManageService.mwsCanBeDeleteFormula(JsonConvert.SerializeObject(form)) || Mtd.AllowDeleteFormula)
                {
                    this.wucDeleteConfirm.lblDelConfirmMsgText = SysMsg.A0053;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowFormulaDele();ExpandTitleBySaveBtn('" + ViewState["sender"].ToString() + "','');", true);
                }
                else
                {
                    String strMsg = SysMsg.A0025;
                    this.wucMessageInfo.lblMessageInfo = strMsg;

                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();ExpandTitleBySaveBtn('" + ViewState["sender"].ToString() + "','');", true);
                }
                
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
        protected void btnGo_Click(object sender, EventArgs e)
        {
            try
            {
                this.bindFormula();
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
        protected void lbAddNew_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("mws_FormulaAddNew.aspx");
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
                // Closes the info popup, re-registers the title click handlers and re-expands the
                // row whose delete button was clicked, using ViewState["sender"].
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');SetTitleClick();ExpandTitleBySaveBtn('" + ViewState["sender"].ToString() + "','');", true);
            }
            catch (Exception ex)
            {
                this.ShowMsgbox(ex.Message, this.UpdatePanel1);
            }
        }
        protected void wucDeleteConfirm_OKCompleted()
        {
            // Runs after the user confirms. It rebuilds the model from the ViewState values saved
            // by btnDelete_Click, deletes the formula, closes the popup and rebinds so the row
            // disappears. It has no try block, so an exception from the service call leaves this
            // handler.
            FormulaModel form = new FormulaModel();
            form.Corp = Mtd.BU_Code;
            form.MachineID = Convert.ToInt32(Session["MachineID"]);
            form.GUID = ViewState["FormulaGUID"].ToString();
            form.FormulaCode = ViewState["FormulaCode"].ToString();
            webManageService.mwsDeleteFormula(JsonConvert.SerializeObject(form));
            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');", true);
            this.bindFormula();
        }
        protected void wucDeleteConfirm_CancelCompleted()
        {
            // Cancelling leaves the formula in place and restores the row's title state the same
            // way the info popup close does.
            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');SetTitleClick();ExpandTitleBySaveBtn('" + ViewState["sender"].ToString() + "','');", true);
        }
    }
}
