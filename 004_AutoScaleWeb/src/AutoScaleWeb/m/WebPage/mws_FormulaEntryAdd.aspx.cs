/*
 * Adds one material row to the formula whose GUID, code and name arrive through Session from the
 * entry list page. The material number is either typed and looked up with lbtnMaterialNo_Click, or
 * picked on the part search page. In the second case the page comes back with a PartNo query
 * string, which Page_Load feeds into the same lookup to fill the scale list. btnSave_Click checks
 * the inputs in a fixed order, asks the service whether the entry already exists and whether the
 * step continues the sequence, and then adds it. btnBack_Click writes the formula back to Session
 * before returning to the list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using AutoScaleWeb.Model;
using AutoScaleWeb.BLL;

using AutoScaleWeb.Common;
using Newtonsoft.Json;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaEntryAdd : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Without a GUID the page sends the user back to the formula list; passing
                    // true ends the response, so the lines below do not run.
                    if (Session["FormulaGUID"] == null)
                    {
                        Response.Redirect("mws_Formula.aspx",true);
                    }
                    ViewState["FormulaGUID"] = Session["FormulaGUID"].ToString();
                    // FormulaCode and FormulaName are read with no null check; if either is
                    // missing, ToString throws and the catch shows the message.
                    ViewState["FormulaCode"] = Session["FormulaCode"].ToString();
                    ViewState["FormulaName"] = Session["FormulaName"].ToString();

                    //物料查询返回
                    if (Request.QueryString["PartNo"] != null)
                    {
                        // Set before the lookup call because lbtnMaterialNo_Click reads
                        // txtMaterialNo.Text; it is called with null arguments because it uses
                        // neither.
                        txtMaterialNo.Text = Request.QueryString["PartNo"];

                        lbtnMaterialNo_Click(null, null);
                    }

                    txtFormulaCode.Text = ViewState["FormulaCode"].ToString();
                    lblFormulaAdd.Text = ViewState["FormulaCode"].ToString() + "(" + ViewState["FormulaName"].ToString()+")";
                    // Step numbers come from the service's "BlowdownStep" word list, with WordCode
                    // as both text and value; btnSave_Click parses the selected value as an int.
                    BindStepNo();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        public void BindStepNo()
        {
            try
            {
                System.Data.DataTable WordTab = JsonConvert.DeserializeObject<System.Data.DataTable>(webManageService.mwsGetWords("BlowdownStep", 1));
                ddlStepNo.DataTextField = "WordCode";
                ddlStepNo.DataValueField = "WordCode";
                ddlStepNo.DataSource = WordTab;
                ddlStepNo.DataBind();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Prepares the part search page. It stores part class "5" and a JSON list of channel types
        /// in Session, plus the formula code and name so they survive the round trip, and then
        /// redirects.
        /// </summary>
        protected void btnMaterialSelect_Click(object sender, EventArgs e)
        {
            try
            {
                string sPartClass = "5";
                List<string> listchanneltypes = new List<string>();
                // When RubberScaleExist is true the list stays empty; otherwise it holds channel
                // types 1, 2 and 3, serialized as ["1","2","3"].
                if (Mtd.RubberScaleExist)
                {
                    listchanneltypes = new List<string>();
                }
                else
                {
                    listchanneltypes = new List<string>();
                    listchanneltypes.Add("1");
                    listchanneltypes.Add("2");
                    listchanneltypes.Add("3");
                }
                string jsonstr = JsonConvert.SerializeObject(listchanneltypes);
                Session["listchanneltype"] = jsonstr;
                Session["partclass"] = sPartClass;
                Session["FormulaCode"] = ViewState["FormulaCode"] == null ? string.Empty : ViewState["FormulaCode"].ToString();
                Session["FormulaName"] = ViewState["FormulaName"] == null ? string.Empty : ViewState["FormulaName"].ToString();
                Response.Redirect("mws_FoPartSearch.aspx");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Fills the scale dropdown with the channel types the service returns for the business
        /// unit, the machine id from Session and the typed material number, using ChannelType as
        /// both text and value. Convert.ToInt32 gives 0 when Session has no MachineID.
        /// </summary>
        protected void lbtnMaterialNo_Click(object sender, EventArgs e)
        {
            try
            {
                System.Data.DataTable TypeTab = JsonConvert.DeserializeObject<System.Data.DataTable>(webManageService.mwsGetScaleType(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), txtMaterialNo.Text));
                ddlScaleNo.DataTextField = "ChannelType";
                ddlScaleNo.DataValueField = "ChannelType";
                ddlScaleNo.DataSource = TypeTab;
                ddlScaleNo.DataBind();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Checks run in this order, and each failure shows one message and stops. They are:
        /// material number present, weight accepted by isFloat, weight above zero, a scale chosen
        /// when RubberScaleExist is false, entry not already present, and step order. Only when all
        /// pass is the entry added.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txtMaterialNo.Text))
                {
                    string strreq = string.Format(SysMsg.A0006, lbMaterialNo.Text);
                    wucMessageInfo.lblMessageInfo = strreq;  //请先选择物料信息！
                    wucMessageInfo.lblClientIDTxt = btnMaterialSelect.ClientID;

                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                String weight = txtWt.Text.Trim();
                if (string.IsNullOrEmpty(weight) || !new Mtd().isFloat(weight))
                {
                    string strres = string.Format(SysMsg.A0012, lblWt.Text);
                    wucMessageInfo.lblMessageInfo = strres;//【物料重量】输入的格式不正确！
                    wucMessageInfo.lblClientIDTxt = txtWt.ClientID;

                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                // A weight such as "0" or "-1.5" that passes the format check is refused here.
                if (Convert.ToDecimal(weight) <= 0)
                {
                    string strformat = SysMsg.A0031;
                    wucMessageInfo.lblMessageInfo = strformat;
                    wucMessageInfo.lblClientIDTxt = txtWt.ClientID;

                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                FormulaEntryModel FormulaEntryM = new FormulaEntryModel();
                FormulaEntryM.MFormulaGUID = ViewState["FormulaGUID"].ToString();
                FormulaEntryM.MaterialNo = txtMaterialNo.Text.Trim();
                // int.Parse throws when the dropdown is empty, since SelectedValue is then an
                // empty string, and the catch shows that message.
                FormulaEntryM.ScaleNo = int.Parse(ddlScaleNo.SelectedValue.ToString());
                FormulaEntryM.MaterialWeight = Convert.ToDecimal(weight);
                FormulaEntryM.StepNo = int.Parse(ddlStepNo.SelectedValue.ToString());

                // Scale 0 is refused only when RubberScaleExist is false; when it is true, scale 0
                // is accepted.
                if (!Mtd.RubberScaleExist)
                {
                    if (FormulaEntryM.ScaleNo == 0)
                    {
                        string strres = SysMsg.A0032;
                        wucMessageInfo.lblMessageInfo = strres;
                        wucMessageInfo.lblClientIDTxt = string.Empty;

                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                        return;
                    }
                }
                if (webManageService.mwsIsExistFormulaEntry(JsonConvert.SerializeObject(FormulaEntryM)))
                {
                    string strres = SysMsg.A0033;
                    wucMessageInfo.lblMessageInfo = strres; //该物料已经存在！
                    wucMessageInfo.lblClientIDTxt = ddlStepNo.ClientID;

                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // Step 1 skips the sequence check, and for higher steps the service decides
                // whether the step continues the existing ones. For example, step 3 is checked and
                // step 1 is not.
                if (FormulaEntryM.StepNo > 1 && !webManageService.mwsIsSerialStepNo(JsonConvert.SerializeObject(FormulaEntryM)))
                {
                    string strres = SysMsg.A0034;
                    wucMessageInfo.lblMessageInfo = strres; //混炼步骤SN必须连续递增！
                    wucMessageInfo.lblClientIDTxt = ddlStepNo.ClientID;

                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                webManageService.mwsAddFormulaEntry(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), JsonConvert.SerializeObject(FormulaEntryM));

                // Only the weight is cleared, so material, scale and step stay selected for the
                // next entry.
                txtWt.Text = string.Empty;
                wucMessageInfo.lblMessageInfo = SysMsg.A0054; //保存成功！
                wucMessageInfo.lblClientIDTxt = string.Empty;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// Puts GUID and code back in Session because the first request of mws_FormulaEntry's
        /// Page_Load reads them from there.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                Session["FormulaGUID"] = ViewState["FormulaGUID"].ToString();
                Session["FormulaCode"] = ViewState["FormulaCode"].ToString();
                Response.Redirect("mws_FormulaEntry.aspx");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        /// <summary>
        /// Closes the message popup and selects the control whose ClientID was stored with the
        /// message, putting the cursor back on the field that failed.
        /// </summary>
        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');$$('#" + wucMessageInfo.lblClientIDTxt + "').select();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
    }
}
