/*
 * Shows the material rows of one formula in an editable repeater and lets the user save or delete
 * one row at a time. The formula's GUID and code arrive through Session on the first request and
 * are kept in ViewState. Every later postback reads them from there, as do the save and delete
 * calls and the hand-off to the add page. Deleting takes two steps: btnDelete_Click checks the row
 * and stores its id and weight in ViewState, and wucDeleteConfirm_OKCompleted reads them back
 * after the user confirms. Each action ends by rebinding the repeater or by registering client
 * script that reopens the section of the pressed button.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using AutoScaleWeb.BLL;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;
using Newtonsoft.Json;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaEntry : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only the first request copies Session into ViewState and loads data. Postbacks
                // rely on ViewState and the repeater's own state, because rebinding on every
                // postback would replace the typed values before the click handlers read them.
                if (!IsPostBack)
                {
                    
                    if (Session["FormulaGUID"] != null)
                    {
                        ViewState["FormulaGUID"] =  Session["FormulaGUID"].ToString();
                    }
                    if (Session["FormulaCode"] != null)
                    {
                        ViewState["FormulaCode"] =  Session["FormulaCode"].ToString(); 
                    }
                    // If Session held no GUID, ViewState["FormulaGUID"] is null here and the
                    // ToString call throws, so the catch below shows a message box and the
                    // repeater is not bound. The service returns JSON that becomes a DataTable,
                    // and only its first row's FormulaName is used.
                    System.Data.DataTable tabF = JsonConvert.DeserializeObject<System.Data.DataTable>(webManageService.mwsGetFormula3(ViewState["FormulaGUID"].ToString()));
                    if (tabF.Rows.Count > 0)
                    {
                        // The heading is the code followed by the name in brackets, e.g. code F01
                        // and name Base give "F01(Base)".
                        lblFormula.Text = ViewState["FormulaCode"].ToString()+"(" + tabF.Rows[0]["FormulaName"].ToString()+")";
                        // Kept so lbAddNew_Click can pass the name to the add page through
                        // Session.
                        ViewState["FormulaName"] = tabF.Rows[0]["FormulaName"].ToString();
                    }
                    BindFormulaEntry();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, null, "");
            }
        }
        /// <summary>
        /// Reloads the entry rows for the current formula from the service and binds them. It runs
        /// on the first request and again after a save or a delete, so the repeater shows stored
        /// values. Exceptions pass up to the caller's catch.
        /// </summary>
        private void BindFormulaEntry()
        {
            try
            {
                // A missing GUID becomes an empty string here rather than an exception, so the
                // service is asked for the rows of an empty GUID.
                string strGUID = ViewState["FormulaGUID"] != null ? ViewState["FormulaGUID"].ToString() : "";
                string strFormulaCode = ViewState["FormulaCode"] != null ? ViewState["FormulaCode"].ToString() : "";

                System.Data.DataTable tabentry = JsonConvert.DeserializeObject<System.Data.DataTable>(webManageService.mwsGetFormulaEntryParam(strGUID));
                RptFormulaEntry.DataSource = tabentry;
                RptFormulaEntry.DataBind();

                // Applied after DataBind because the item controls exist only once the repeater
                // has created its items.
                SetRepeaterLang(RptFormulaEntry);

                // The tick-count key makes each registration unique, since ScriptManager emits one
                // script per type and key pair; SetTitleClick is registered again after each
                // partial update.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();", true);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Checks every row in the repeater, not only the clicked one, and adds up all row weights
        /// into the formula total. Only the row whose save button was clicked is saved, together
        /// with that total.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Registered before any check, so the delete-link script is sent even when a check
                // below returns early.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetDeleteLink('"+ SysMsg.A0053 +"');", true);
                    
                Mtd mc = new Mtd();
                FormulaModel FormulaM = new FormulaModel();
                FormulaEntryModel FormulaEntryM = new FormulaEntryModel();
                decimal MaterialTotalWeight = 0;

                // Stored so wucMessageInfo_CancelCompleted can reopen this button's section after
                // the message popup closes.
                ViewState["sender"] = ((Button)sender).ClientID;
                foreach (RepeaterItem item in RptFormulaEntry.Items)
                {

                    // Each failed check focuses the textbox, stores its ClientID in the message
                    // control for the later refocus, shows the message and stops. Only the first
                    // bad field of the first bad row is reported.
                    if (!mc.isFloat(((TextBox)item.FindControl("txtSpeed1")).Text))
                    {
                        ((TextBox)item.FindControl("txtSpeed1")).Focus();

                        wucMessageInfo.lblMessageInfo = SysMsg.A0043; //混炼速度输入的格式不正确！
                        wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtSpeed1")).ClientID;

                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();ExpandTitleBySaveBtn('"+((Button)sender).ClientID+"','" + ((TextBox)item.FindControl("txtSpeed1")).ClientID + "');", true);
                        return;

                    }
                    if (!mc.isFloat(((TextBox)item.FindControl("txtWeight")).Text))
                    {
                        ((TextBox)item.FindControl("txtWeight")).Focus();

                        wucMessageInfo.lblMessageInfo = SysMsg.A0012; //物料重量输入的格式不正确！
                        wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtWeight")).ClientID;

                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','"  + wucMessageInfo.lblClientIDTxt + "');", true);
                        return;
                    }
                    if (!mc.isFloat(((TextBox)item.FindControl("txtDropDiff")).Text))
                    {
                        ((TextBox)item.FindControl("txtDropDiff")).Focus();

                        wucMessageInfo.lblMessageInfo = SysMsg.A0016; //压速差输入的格式不正确！
                        wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtDropDiff")).ClientID;

                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();ExpandTitleBySaveBtn('"+ ((Button)sender).ClientID + "','"  + wucMessageInfo.lblClientIDTxt + "');", true);
                        return;

                    }
                    if (!mc.isFloat(((TextBox)item.FindControl("txtTolerance")).Text))
                    {
                        ((TextBox)item.FindControl("txtTolerance")).Focus();

                        wucMessageInfo.lblMessageInfo = SysMsg.A0015; //预警值输入的格式不正确！
                        wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtTolerance")).ClientID;

                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','" + wucMessageInfo.lblClientIDTxt + "');", true);
                        return;
                    }

                    
                    // The sequence-number text is passed to isSafeSqlStr. When that returns false,
                    // the message is formatted with the row's label text and Mtd.UnSafeStr.
                    if (!new Mtd().isSafeSqlStr(((TextBox)item.FindControl("txtWeighingSequenceNo")).Text))
                    {
                        string strres =string.Format(SysMsg.A0028,((Label)item.FindControl("lblWeighingSequenceNo")).Text,Mtd.UnSafeStr);
                        wucMessageInfo.lblMessageInfo = strres;//配方快捷条码的输入包含非法字符
                        wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtWeighingSequenceNo")).ClientID;

                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','" + wucMessageInfo.lblClientIDTxt + "');", true);
                        return;
                    }
                    
                    // Added for every row after its checks pass, e.g. rows of 10, 2.5 and 7.5 give
                    // a total of 20, which is sent with the formula. Convert.ToDecimal parses with
                    // the current culture.
                    MaterialTotalWeight += Convert.ToDecimal(((TextBox)item.FindControl("txtWeight")).Text);
                    string id = ((Button)sender).CommandArgument;
                    // The row is found by comparing the clicked button's CommandArgument with that
                    // row's btnSave CommandArgument, and the matching id is parsed as the entry
                    // id.
                    if (((Button)item.FindControl("btnSave")).CommandArgument == id)
                    {
                        int EntryID = int.Parse(id);
                        FormulaEntryM.id = EntryID;
                        FormulaEntryM.MaterialWeight = Convert.ToDecimal(((TextBox)item.FindControl("txtWeight")).Text);
                        FormulaEntryM.Speed1 = Convert.ToDecimal(((TextBox)item.FindControl("txtSpeed1")).Text);
                        FormulaEntryM.DropDiff = Convert.ToDecimal(((TextBox)item.FindControl("txtDropDiff")).Text);
                        FormulaEntryM.WeighingSequenceNo = ((TextBox)item.FindControl("txtWeighingSequenceNo")).Text;
                        FormulaEntryM.Tolerance = Convert.ToDecimal(((TextBox)item.FindControl("txtTolerance")).Text);
                    }
                }
                // If no row matched, id was never assigned here; whenever it is 0 at this point,
                // the save is refused.
                if (FormulaEntryM.id == 0)
                {
                    ShowMsgbox(SysMsg.A0040, UpdatePanel1, "SetTitleClick();"); //请先保存配方参数信息！
                    return;
                }
                // The service takes a JSON list of entries plus a JSON formula holding the GUID
                // and total weight, so the single edited row is wrapped in a one-item list.
                List<FormulaEntryModel> FormulaEntryMlist = new List<FormulaEntryModel>();
                FormulaEntryMlist.Add(FormulaEntryM);

                FormulaM.GUID = ViewState["FormulaGUID"] != null ? ViewState["FormulaGUID"].ToString() : "";
                FormulaM.MaterialTotalWeight = MaterialTotalWeight;
                webManageService.mwsSaveFormulaEntry(JsonConvert.SerializeObject(FormulaEntryMlist), JsonConvert.SerializeObject(FormulaM));

                wucMessageInfo.lblMessageInfo = SysMsg.A0054; //保存成功！
                wucMessageInfo.lblClientIDTxt = ""; 

                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','');", true);

                // Rebinding reloads the saved values, and the success script registered above
                // still runs after the partial update.
                BindFormulaEntry();

            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// First step of deletion. It finds the clicked row, checks its weight text, stores the
        /// entry id and weight in ViewState for wucDeleteConfirm_OKCompleted and opens the confirm
        /// popup. Nothing is deleted here.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                Mtd mc = new Mtd();
                FormulaEntryModel FormulaEntryM = new FormulaEntryModel();
                ViewState["sender"] = ((Button)sender).ClientID;
                foreach (RepeaterItem item in RptFormulaEntry.Items)
                {
                    string id = ((Button)sender).CommandArgument;
                    if (((Button)item.FindControl("btnSave")).CommandArgument == id)
                    {
                        int EntryID = int.Parse(id);
                        ViewState["EntryID"] = EntryID;
                        FormulaEntryM.id = EntryID;

                        // A weight that fails isFloat stops the confirm popup from opening,
                        // because the stored weight is later sent with the delete request.
                        if (mc.isFloat(((TextBox)item.FindControl("txtWeight")).Text))
                        {
                            FormulaEntryM.MaterialWeight = Convert.ToDecimal(((TextBox)item.FindControl("txtWeight")).Text);
                            ViewState["MaterialWeight"] = FormulaEntryM.MaterialWeight;
                        }
                        else
                        {
                            ((TextBox)item.FindControl("txtWeight")).Focus();

                            wucMessageInfo.lblMessageInfo = SysMsg.A0012; //物料重量输入的格式不正确！
                            wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtWeight")).ClientID;

                            // Reads ViewState["sender"], set a few lines above, for the same
                            // button ClientID.
                            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();ExpandTitleBySaveBtn('" + ViewState["sender"].ToString() + "','" + wucMessageInfo.lblClientIDTxt + "');", true);
                            return;
                        }
                    }
                }
                FormulaEntryM.MFormulaGUID = ViewState["FormulaGUID"] != null ? ViewState["FormulaGUID"].ToString() : "";

                // Only the popup text and client script are set here; the popup's OK and Cancel
                // handlers below finish the flow.
                wucDeleteConfirm.lblDelConfirmMsgText = SysMsg.A0053; //确定要删除该配方参数吗？
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowFormulaDele();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','');", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Passes GUID, code and name to the add page through Session, which is where
        /// mws_FormulaEntryAdd reads them. A missing ViewState value becomes an empty string.
        /// </summary>
        protected void lbAddNew_Click(object sender, EventArgs e)
        {
            try
            {
                Session["FormulaGUID"] = ViewState["FormulaGUID"] == null ? string.Empty : ViewState["FormulaGUID"].ToString(); 
                Session["FormulaCode"] = ViewState["FormulaCode"] == null ? string.Empty : ViewState["FormulaCode"].ToString(); 
                Session["FormulaName"] = ViewState["FormulaName"] == null ? string.Empty : ViewState["FormulaName"].ToString(); 
                Response.Redirect("mws_FormulaEntryAdd.aspx");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        /// <summary>
        /// Runs when the message popup is dismissed. It closes the popup and calls
        /// ExpandTitleBySaveBtn with the button stored in ViewState["sender"] and the field stored
        /// in the message control. If no save or delete click on this page set ViewState["sender"],
        /// ToString throws and a message box is shown instead.
        /// </summary>
        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');ExpandTitleBySaveBtn('" + ViewState["sender"].ToString() + "','" + wucMessageInfo.lblClientIDTxt + "');SetTitleClick();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Second step of deletion: rebuilds the entry from the ViewState values stored by
        /// btnDelete_Click. Missing values fall back to id 0, an empty GUID and weight 0, and these
        /// are still sent to the service.
        /// </summary>
        protected void wucDeleteConfirm_OKCompleted()
        {
            try
            {
                FormulaEntryModel FormulaEntryM = new FormulaEntryModel();
                FormulaEntryM.id = ViewState["EntryID"] != null ? int.Parse(ViewState["EntryID"].ToString()) : 0;
                FormulaEntryM.MFormulaGUID = ViewState["FormulaGUID"] != null ? ViewState["FormulaGUID"].ToString() : "";
                FormulaEntryM.MaterialWeight = ViewState["MaterialWeight"] != null ? Convert.ToDecimal(ViewState["MaterialWeight"]) : 0;

                webManageService.mwsDelFormulaEntry(JsonConvert.SerializeObject(FormulaEntryM));

                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');", true);

                // Rebound so the deleted row disappears from the repeater.
                BindFormulaEntry();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Closes the confirm popup without deleting and restores the section and field in the same
        /// way as the message popup's cancel.
        /// </summary>
        protected void wucDeleteConfirm_CancelCompleted()
        {
            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');ExpandTitleBySaveBtn('" + ViewState["sender"].ToString() + "','" + wucMessageInfo.lblClientIDTxt + "');SetTitleClick();", true);
        }
    }
}
