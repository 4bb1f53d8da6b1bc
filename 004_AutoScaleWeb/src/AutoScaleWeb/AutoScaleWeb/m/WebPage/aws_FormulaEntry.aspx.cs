/*
 * Shows and edits the entries of one formula. The first load takes the formula GUID and code from
 * Session into ViewState, shows the formula name, and binds one repeater row per entry from the
 * web service. Each row's buttons carry an "EntryID|ParamID" CommandArgument, and the handlers
 * match it against every row's btnSave to find the row acted on. Weights, tolerance and speeds are
 * divided by 1000 before sending unless the session machine type is 0. Deleting takes two
 * requests: btnDelete_Click stores the row's arguments and weight in ViewState and opens a confirm
 * popup, and that popup's OK handler reads them and calls the service.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using Newtonsoft.Json;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_FormulaEntry : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // On a first load ViewState starts empty, so if Session lacks FormulaCode the
                    // ToString below throws and the catch shows the message.
                    if (Session["FormulaGUID"] != null)
                    {
                        this.ViewState["FormulaGUID"] = Session["FormulaGUID"].ToString();
                    }
                    if (Session["FormulaCode"] != null)
                    {
                        this.ViewState["FormulaCode"] = Session["FormulaCode"].ToString();
                    }

                    lblFormulaCode.Text = this.ViewState["FormulaCode"].ToString();
                    DataTable dt = JsonConvert.DeserializeObject<DataTable>
                        (webManageService.awsGetFormula3(this.ViewState["FormulaGUID"].ToString(), Convert.ToInt32(Session["MachineType"])));

                    if (dt.Rows.Count > 0)
                    {
                        //处方名称
                        lblFormula.Text = dt.Rows[0]["FormulaName"].ToString();
                    }
                    BindFormulaEntry();
                    // The link for adding a manual-scale entry is shown only when the session flag
                    // IsOnLineManualScale is true.
                    lbAddNewMS.Visible = Convert.ToBoolean(Session["IsOnLineManualScale"]);
                }

            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, null, "");
            }
        }

        protected void RptFormulaEntry_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            try
            {
                // In intelligent mode each bound row hides its second speed, third speed, drop
                // difference and inching sections. The text boxes still exist, so btnSave_Click
                // still finds and checks them.
                if (Mtd.IntelligentMode)
                {
                    Control divSpeed2 = e.Item.FindControl("divSpeed2");
                    Control divSpeed3 = e.Item.FindControl("divSpeed3");
                    Control divDropDiff = e.Item.FindControl("divDropDiff");
                    Control divInching = e.Item.FindControl("divInching");
                    divSpeed2.Visible = false;
                    divSpeed3.Visible = false;
                    divDropDiff.Visible = false;
                    divInching.Visible = false;
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, null, "");
            }
        }

        private void BindFormulaEntry()
        {
            try
            {
                // A missing GUID or code is sent as an empty string instead of throwing.
                string formulaguid = this.ViewState["FormulaGUID"] != null ? this.ViewState["FormulaGUID"].ToString() : "";
                string fCode = this.ViewState["FormulaCode"] != null ? this.ViewState["FormulaCode"].ToString() : "";

                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormulaEntryParam
                    (Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), formulaguid, fCode));

                RptFormulaEntry.DataSource = dt;
                RptFormulaEntry.DataBind();
                // Language text is applied to the repeater first, then to the four named
                // speed-related sections in each row.
                SetRepeaterLang(RptFormulaEntry);
                List<string> controls = new List<string>() { "divSpeed2", "divSpeed3", "divInching", "divDropDiff" };
                SetRepeaterLangs(RptFormulaEntry, controls);
                // The script is registered on every bind, so it runs after each refresh of the
                // update panel.
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), 
                    "SetTitleClick();", true);

            }
            catch
            {
                // Errors go to the caller's handler, and Page_Load and btnSave_Click show them in
                // a message box.
                throw;
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                Mtd mtd = new Mtd();
                // MaterialTotalWeight starts at 0 and collects the weight of every row, not only
                // the row being saved.
                FormulaModel formulaModel = new FormulaModel() { MaterialTotalWeight=0 };
                FormulaEntryParamModel FEntry = new FormulaEntryParamModel();
                FEntry.FormulaCode = this.ViewState["FormulaCode"] != null ? this.ViewState["FormulaCode"].ToString() : "";

                int mType = Convert.ToInt32(Session["MachineType"]);
                // With a machine type other than 0, a typed weight of 2500 is sent as 2.5. Machine
                // type 0 keeps values as typed.
                decimal denominator = 1000;
                if (mType == 0)
                {
                    denominator = 1;
                }
                // Every row's weight is checked and summed before its button is compared. A
                // non-numeric weight in any row stops the save and focuses that box, even when
                // another row's button was clicked.
                foreach (RepeaterItem asd in RptFormulaEntry.Items)
                {
                    // The clicked button's client id is stored so later popup handlers can pass it
                    // to ExpandTitleBySaveBtn.
                    this.ViewState["sender"] = ((Button)sender).ClientID;
                    string weight = ((TextBox)asd.FindControl("txtWeight")).Text;

                    if (mtd.isFloat(weight))
                    {
                        formulaModel.MaterialTotalWeight = formulaModel.MaterialTotalWeight + decimal.Parse(weight);
                    }
                    else
                    {
                        ((TextBox)asd.FindControl("txtWeight")).Focus();
                        wucMessageInfo.lblMessageInfo = SysMsg.A0012;
                        wucMessageInfo.lblClientIDTxt = ((TextBox)asd.FindControl("txtWeight")).ClientID;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                            "ShowMessageInfo();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','" + ((TextBox)asd.FindControl("txtWeight")).ClientID + "');SetTitleClick();", true);
                        return;
                    }

                    string cmAgv = ((Button)sender).CommandArgument;

                    // Only the row whose own btnSave argument equals the clicked button's argument
                    // is written into FEntry. Every other row only adds its weight to the total.
                    if (((Button)asd.FindControl("btnSave")).CommandArgument == cmAgv)
                    {
                        /**************************/
                        /*保存Entry下的行配方名称和重量*/
                        /**************************/
                        string[] bArgv = cmAgv.Split('|');
                        // The argument is split on '|', so "12|3" gives EntryID 12 and ParamID 3.
                        FEntry.EntryID = int.Parse(bArgv[0]);
                        FEntry.ParamID = int.Parse(bArgv[1]);
                        FEntry.MaterialWeight = decimal.Parse(weight);

                        //判断速度的类型
                        string speed_2 = ((TextBox)asd.FindControl("txtSpeed2")).Text;
                        string speed_3 = ((TextBox)asd.FindControl("txtSpeed3")).Text;
                        string inching = ((TextBox)asd.FindControl("txtInching")).Text;
                        string dropDiff = ((TextBox)asd.FindControl("txtDropDiff")).Text;
                        string Tolerance = ((TextBox)asd.FindControl("txtTolerance")).Text;

                        // The speed, inching, drop difference and tolerance fields are checked
                        // even for machine type 0, where the speeds are later replaced with 1.
                        if (!mtd.isFloat(speed_2))
                        {
                            ((TextBox)asd.FindControl("txtSpeed2")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0013 ;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)asd.FindControl("txtSpeed2")).ClientID;
                            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                "ShowMessageInfo();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','" + ((TextBox)asd.FindControl("txtSpeed2")).ClientID + "');SetTitleClick();", true);
                            return;
                        }
                        if (!mtd.isFloat(speed_3))
                        {
                            ((TextBox)asd.FindControl("txtSpeed3")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0014;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)asd.FindControl("txtSpeed3")).ClientID;
                            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                "ShowMessageInfo();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','" + ((TextBox)asd.FindControl("txtSpeed3")).ClientID + "');SetTitleClick()", true);
                            return;
                        }
                        if (!mtd.isFloat(inching))
                        {
                            ((TextBox)asd.FindControl("txtInching")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0017;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)asd.FindControl("txtInching")).ClientID;
                            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                "ShowMessageInfo();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','" + ((TextBox)asd.FindControl("txtInching")).ClientID + "');SetTitleClick()", true);
                            return;
                        }
                        if (!mtd.isFloat(dropDiff))
                        {
                            ((TextBox)asd.FindControl("txtDropDiff")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0016;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)asd.FindControl("txtDropDiff")).ClientID;
                            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                "ShowMessageInfo();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','" + ((TextBox)asd.FindControl("txtDropDiff")).ClientID + "');SetTitleClick();", true);
                            return;
                        }

                        if (!mtd.isFloat(Tolerance))
                        {
                            ((TextBox)asd.FindControl("txtTolerance")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0015;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)asd.FindControl("txtTolerance")).ClientID;
                            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                "ShowMessageInfo();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','" + ((TextBox)asd.FindControl("txtTolerance")).ClientID + "');", true);
                            return;
                        }
                        // Tolerance is scaled by the same denominator as the weight.
                        FEntry.MaterialWeight = FEntry.MaterialWeight / denominator;
                        FEntry.Tolerance = decimal.Parse(Tolerance) / denominator;
                        if (mType != 0)
                        {
                            FEntry.Speed2 = Convert.ToDecimal(speed_2) / denominator;
                            FEntry.Speed3 = Convert.ToDecimal(speed_3) / denominator;
                            FEntry.DropDiff = Convert.ToDecimal(dropDiff) / denominator;
                            FEntry.Inching = Convert.ToDecimal(inching) / denominator;

                            // These clamps keep Speed2 at least Speed3, Speed3 at least Inching,
                            // and Inching at least DropDiff by lowering each value to the one
                            // before it. For example, Speed2 0.5 and Speed3 0.8 make Speed3 0.5,
                            // and an Inching of 0.6 then also becomes 0.5.
                            if (FEntry.Speed3 > FEntry.Speed2) FEntry.Speed3 = FEntry.Speed2;
                            if (FEntry.Inching > FEntry.Speed3) FEntry.Inching = FEntry.Speed3;
                            if (FEntry.DropDiff > FEntry.Inching) FEntry.DropDiff = FEntry.Inching;
                        }
                        else
                        {
                            //逻辑秤， 如果是 0 的话，后续步骤会报：逻辑错误
                            FEntry.Speed2 = 1;
                            FEntry.Speed3 = 1;
                            FEntry.DropDiff = 1;
                            FEntry.Inching = 1;
                        }
                    }
                }
                // EntryID is set only in the matching row's branch, so a value of 0 here is taken
                // as no row selected and the save is refused.
                if (FEntry.EntryID == 0)
                {
                    ShowMsgbox(SysMsg.A0040, UpdatePanel1, "SetTitleClick();");
                    return;
                }
                List<FormulaEntryParamModel> list = new List<FormulaEntryParamModel>() { FEntry };

                //保存formula中的MaterialTotalWeight
                formulaModel.GUID = this.ViewState["FormulaGUID"] != null ? this.ViewState["FormulaGUID"].ToString() : "";
                // The total is scaled once after summing. For example, rows of 2500 and 1500 with
                // a machine type other than 0 give 4.0.
                formulaModel.MaterialTotalWeight = formulaModel.MaterialTotalWeight / denominator;
                {
                    // The one saved entry is sent as a single-item JSON list, together with the
                    // formula's GUID and its new total weight.
                    webManageService.awsSaveFormulaEntryParam(JsonConvert.SerializeObject(list),
                        JsonConvert.SerializeObject(formulaModel));
                }

                wucMessageInfo.lblMessageInfo = SysMsg.A0054;
                wucMessageInfo.lblClientIDTxt = "";
                // An empty lblClientIDTxt means no text box is tied to this message, while the
                // clicked button's id is still passed on.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                    "ShowMessageInfo();ExpandTitleBySaveBtn('" + ((Button)sender).ClientID + "','');", true);
                // Rebinding shows the entries as the service now holds them.
                BindFormulaEntry();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }



        /// <summary>
        /// 单行配方的删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                int mType = Convert.ToInt32(Session["MachineType"]);
                Mtd mtd = new Mtd();
                decimal denominator = 1000;
                if (mType == 0)
                {
                    denominator = 1;
                }
                FormulaEntryParamModel FEntry = new FormulaEntryParamModel();
                // Unlike save, only the matched row's weight is checked here, and other rows are
                // ignored.
                foreach (RepeaterItem asd in RptFormulaEntry.Items)
                {
                    string cmAgv = ((Button)sender).CommandArgument;
                    // sArgs, sender and MaterialWeight are kept in ViewState because the actual
                    // delete runs in a later request from the confirm popup.
                    this.ViewState["sArgs"] = cmAgv;
                    this.ViewState["sender"] = ((Button)sender).ClientID;

                    if (((Button)asd.FindControl("btnSave")).CommandArgument == cmAgv)
                    {
                        string[] bArgv = cmAgv.Split('|');
                        FEntry.EntryID = int.Parse(bArgv[0]);
                        FEntry.ParamID = int.Parse(bArgv[1]);
                        string weight = ((TextBox)asd.FindControl("txtWeight")).Text;
                        if (mtd.isFloat(weight))
                        {
                            // The weight is scaled here, so wucDeleteConfirm_OKCompleted sends the
                            // stored value without dividing again.
                            FEntry.MaterialWeight = decimal.Parse(weight) / denominator; ;
                            //存储变量
                            this.ViewState["MaterialWeight"] = FEntry.MaterialWeight;
                        }
                        else
                        {
                            ((TextBox)asd.FindControl("txtWeight")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0012;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)asd.FindControl("txtWeight")).ClientID;
                            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                "ShowMessageInfo();ExpandTitleBySaveBtn('" + this.ViewState["sender"].ToString() + "','" + wucMessageInfo.lblClientIDTxt +
                                "');SetTitleClick()", true);
                            return;
                        }
                    }
                }

                // Opening the confirm popup ends this request, and nothing is deleted until its OK
                // handler runs.
                wucDeleteConfirm.lblDelConfirmMsgText = SysMsg.A0053;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                "ShowFormulaDele();ExpandTitleBySaveBtn('" + this.ViewState["sender"].ToString() + "','" + wucMessageInfo.lblClientIDTxt + 
                                "');SetTitleClick()", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void lbAddNew_Click(object sender, EventArgs e)
        {
            try
            {
                // The add page reads these Session values, so the ViewState copies are written
                // back, with empty strings for missing ones.
                Session["FormulaGUID"] = this.ViewState["FormulaGUID"] == null ? string.Empty : this.ViewState["FormulaGUID"].ToString();
                Session["FormulaCode"] = this.ViewState["FormulaCode"] == null ? string.Empty : this.ViewState["FormulaCode"].ToString();
                Session["FormulaName"] = lblFormula.Text;
                Response.Redirect("aws_FormulaEntryAddNew.aspx");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void lbAddNewMS_Click(object sender, EventArgs e)
        {
            try
            {
                // This is the same hand-off as lbAddNew_Click, but it goes to the manual-scale add
                // page.
                Session["FormulaGUID"] = this.ViewState["FormulaGUID"] == null ? string.Empty : this.ViewState["FormulaGUID"].ToString();
                Session["FormulaCode"] = this.ViewState["FormulaCode"] == null ? string.Empty : this.ViewState["FormulaCode"].ToString();
                Session["FormulaName"] = lblFormula.Text;
                Response.Redirect("aws_FormulaEntryAddNewMS.aspx");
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
                // Closes the message popup and passes the stored button id and the text box id
                // from lblClientIDTxt to ExpandTitleBySaveBtn.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                    "CloseEditDiv('MessagePopX');ExpandTitleBySaveBtn('" + this.ViewState["sender"].ToString() + "','" + wucMessageInfo.lblClientIDTxt + 
                    "');SetTitleClick();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void wucDeleteConfirm_OKCompleted()
        {
            try
            {
                FormulaEntryParamModel FEntry = new FormulaEntryParamModel();
                // This relies on btnDelete_Click having stored sArgs in an earlier request on this
                // page. Without it, ToString throws and the error is rethrown.
                string[] bArgv = this.ViewState["sArgs"].ToString().Split('|');
                FEntry.EntryID = int.Parse(bArgv[0]);
                FEntry.ParamID = int.Parse(bArgv[1]);
                FEntry.MFormulaGUID = this.ViewState["FormulaGUID"] != null ? this.ViewState["FormulaGUID"].ToString() : "";
                // A missing stored weight is sent as 0.
                FEntry.MaterialWeight = this.ViewState["MaterialWeight"] != null ? Convert.ToDecimal(this.ViewState["MaterialWeight"]) : 0;
                webManageService.awsDelFormulaEntry(JsonConvert.SerializeObject(FEntry));
                // After the service call the popup is closed and the repeater is rebound to show
                // the remaining entries.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                    "CloseEditDiv('DelConfirmPopX');", true);
                //刷新
                BindFormulaEntry();
            }
            catch(Exception)
            {
                // Unlike the other handlers, this one rethrows instead of showing a message box.
                throw;
            }
        }

        protected void wucDeleteConfirm_CancelCompleted()
        {
            // Cancel only closes the confirm popup and restores the clicked button's section. The
            // ViewState values from btnDelete_Click stay until the next delete overwrites them.
            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                "CloseEditDiv('DelConfirmPopX');ExpandTitleBySaveBtn('" + this.ViewState["sender"].ToString() + "','" + wucMessageInfo.lblClientIDTxt + 
                "');SetTitleClick();", true);
        }
    }
}
