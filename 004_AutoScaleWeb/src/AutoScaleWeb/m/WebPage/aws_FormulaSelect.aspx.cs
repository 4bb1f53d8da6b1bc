/*
 * Lists formulas for the session's machine and lets the user open one formula's entries or move on
 * to another page. The list can be narrowed by a group picked from RptFormulaGroup and by text
 * typed into txtFormulaFilter. Group clicks and the Go button both re-run BindFormula, which reads
 * the group from ViewState and the filter text from the box. btnDetails_Click keeps the chosen
 * formula's GUID and code in ViewState and loads its title and entries into wucWOFormulaEntry.
 * wucWOFormulaEntry_Select copies those values into Session["GUID"] and Session["FCode"] and sends
 * the browser to aws_WorkOrderAddNew.aspx. btnGotoURL sets the same two keys from a button
 * argument.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
using System.Data;
using Newtonsoft.Json;
using AutoScaleWeb.m.uc;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_FormulaSelect : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // These are set only on the first request; ViewState then carries FormulaGroup
                    // across postbacks, so later BindFormula calls reuse the last group clicked.
                    ViewState["FormulaGroup"] = string.Empty;
                    ViewState["EventControlID"] = string.Empty;

                    BindFormulaGroup();                    
                    BindFormula();

                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }

        }

        protected void btnGotoURL(Object sender, EventArgs e)
        {
            try
            {
                // CommandArgument is read as "url|GUID|code". With fewer than three parts, nothing
                // is stored and no navigation happens. For example, "a.aspx|g1|F01" sets GUID to
                // g1 and FCode to F01, then loads a.aspx.
                string[] sCmd = ((Button)sender).CommandArgument.Split('|');
                if (sCmd.Length >= 3)
                {
                    Session["GUID"] = sCmd[1];
                    Session["FCode"] = sCmd[2];
                    // The tick count gives each registration a distinct key, because ScriptManager
                    // skips a second script registered with the same type and key.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(),
                          "window.location.href='" + sCmd[0] + "'", true);
                }   

            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }

        }

        public void BindFormula()
        {
            try
            {
                // Both service calls take the same BU code, machine ID, machine type and group.
                // Mtd.FormulaNeedVerify decides which of the two JSON results becomes the table.
                string sWOData2 = webManageService.awsGetFormula2(
                Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]),
                ViewState["FormulaGroup"] == null ? string.Empty : ViewState["FormulaGroup"].ToString());

                string sWOData = webManageService.awsGetFormula(
                      Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]),
                      ViewState["FormulaGroup"] == null ? string.Empty : ViewState["FormulaGroup"].ToString());

                DataTable dtFormula = JsonConvert.DeserializeObject<DataTable>(
                    Mtd.FormulaNeedVerify ? sWOData2 : sWOData);

                // filter conditon:
                string sFilterData = txtFormulaFilter.Text.Trim().ToString();
                if (!string.IsNullOrEmpty(sFilterData))
                {
                    DataView dv = new DataView(dtFormula);
                    // Single quotes are doubled for the RowFilter literal, so O'K becomes 'O''K'.
                    // The text may match anywhere inside FormulaCode or FormulaName.
                    dv.RowFilter = string.Format("FormulaCode like '%{0}%' or FormulaName like '%{0}%'", sFilterData.Replace("'", "''"));
                    RptWorkOrder.DataSource = dv;
                    RptWorkOrder.DataBind();
                }
                else
                {

                    RptWorkOrder.DataSource = dtFormula;
                    RptWorkOrder.DataBind();
                }

                
                // Language text is applied after binding, because the repeater items exist only
                // then. The script passes the SysMsg.A0053 text to the client-side SetDeleteLink
                // function.
                SetRepeaterLang(RptWorkOrder);
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(),
                       "SetDeleteLink('" + SysMsg.A0053 + "');", true);

            }
            catch
            {
                throw;
            }
        }

        public DataTable GetFormulaGroupData()
        {
            // Groups are fetched by BU code and machine ID only; machine type is not passed.
            string WGJsonData = webManageService.awsGetFormulaGroup(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]));

            return JsonConvert.DeserializeObject<DataTable>(WGJsonData);
        }

        public void BindFormulaGroup()
        {
            try
            {
                DataTable dt = GetFormulaGroupData();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The id is compared as text, so a numeric 0 from the JSON matches as well.
                    if(dt.Rows[i]["id"].ToString() == "0")
                    {
                        dt.Rows.RemoveAt(i);
                    }
                }
                RptFormulaGroup.DataSource = dt;
                RptFormulaGroup.DataBind();
            }
            catch
            {
                throw;
            }
        }

        protected void lbFormulaGroupItem_Click(object sender, EventArgs e)
        {
            try
            {
                LinkButton lb = (LinkButton)sender;
                // The group's CommandArgument is kept in ViewState for BindFormula, and the link
                // text becomes the caption of lblFormulaGroup.
                ViewState["FormulaGroup"] = lb.CommandArgument;
                lblFormulaGroup.Text = lb.Text;

                BindFormula();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1,"");
            }

        }

        protected void btnGo_Click(object sender, EventArgs e)
        {
            try
            {
                BindFormula();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }


        protected void btnDetails_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;

                string[] sCmd = btn.CommandArgument.Split('|');
                // CommandArgument is read as "GUID|code". With fewer than two parts, the values
                // from an earlier click stay in ViewState and are used below.
                if (sCmd.Length >= 2)
                {
                    ViewState["FormulaGUID"] = sCmd[0];
                    ViewState["FormulaCode"] = sCmd[1];
                }

                // Title
                string sFormulaGUID = ViewState["FormulaGUID"].ToString();
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormula3(sFormulaGUID, Convert.ToInt32(Session["MachineType"])));
                if (dt.Rows.Count > 0)
                {
                    // The title is set only when the GUID lookup returns a row. It is shown as
                    // code(name), for example F01(Base).
                    wucWOFormulaEntry.Title = dt.Rows[0]["FormulaCode"].ToString() + "(" + dt.Rows[0]["FormulaName"].ToString() + ")";
                }

                // dtWOFormulaEntry
                string MWorkOrderGUID = ViewState["FormulaGUID"] == null ? "" : ViewState["FormulaGUID"].ToString();
                string WorkOrderNo = ViewState["FormulaCode"] == null ? "" : ViewState["FormulaCode"].ToString();

                DataTable dtWOFormulaEntry = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormulaEntry(
                    Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), MWorkOrderGUID));

                // The entries for the selected formula GUID are handed to the user control through
                // its dtWOFormulaEntry property.
                wucWOFormulaEntry.dtWOFormulaEntry = dtWOFormulaEntry;

                // Besides SetDeleteLink, the script calls ExpandSelectedItem with the clicked
                // button's client ID and the element IDs divEntry and divMaskEntry.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(),
                    "SetDeleteLink('" + SysMsg.A0053 + "');ExpandSelectedItem('" + btn.ClientID + "','divEntry','divMaskEntry');", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void wucWOFormulaEntry_RptBindCompleted(Repeater rpt)
        {
            try
            {
                SetRepeaterLang(rpt);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        protected void wucWOFormulaEntry_Select()
        {
            try
            {
                // Writes the same Session keys as btnGotoURL, using "" when no formula has been
                // picked, then sends the browser to aws_WorkOrderAddNew.aspx.
                Session["GUID"] = ViewState["FormulaGUID"] == null ? "" : ViewState["FormulaGUID"].ToString();
                Session["FCode"] = ViewState["FormulaCode"] == null ? "" : ViewState["FormulaCode"].ToString();

                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(),
                        "window.location.href='aws_WorkOrderAddNew.aspx'", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
    }
}
