/*
 * Adds one material entry to a formula picked on an earlier page. Page_Load requires the formula's
 * GUID, code and name in Session and copies them into ViewState. BindTankMaterial loads a tank and
 * material table and binds both drop-down lists from it, and the two SelectedIndexChanged handlers
 * keep the lists on the same row. btnSave_Click rejects a material already in the formula or a bad
 * weight, scales the weight by machine type, and calls awsAddFormulaEntry. Messages go through
 * wucMessageInfo. btnBack_Click returns to aws_FormulaEntry.aspx.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Model;
using Newtonsoft.Json;
using System.Data;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_FormulaEntryAddNew : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Without Session["FormulaGUID"] the request is redirected to
                    // aws_Formula.aspx. FormulaCode and FormulaName are expected in Session
                    // alongside it.
                    if (Session["FormulaGUID"] == null)
                        Response.Redirect("aws_Formula.aspx",true);

                    // The values are copied into ViewState so that later postbacks do not depend
                    // on Session.
                    ViewState["FormulaGUID"] = Session["FormulaGUID"].ToString();
                    ViewState["FormulaCode"] = Session["FormulaCode"].ToString();
                    ViewState["FormulaName"] = Session["FormulaName"].ToString();

                    lblFormulaCode.Text = ViewState["FormulaCode"].ToString();
                    lblFormula.Text = ViewState["FormulaName"].ToString();
                    ViewState["TankAndMaterials"] = new DataTable();

                    BindTankMaterial();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        public void BindTankMaterial()
        {
            try
            {
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetTankAndMaterials(
                    Mtd.BU_Code, Convert.ToInt32(Context.Session["MachineID"]), Convert.ToInt32(Session["MachineType"])));
                // The table is kept in ViewState so the SelectedIndexChanged handlers can find the
                // matching row on postback without calling the service again.
                ViewState["TankAndMaterials"] = dt;
                ddlMaterial.DataValueField = "PartNo";
                ddlMaterial.DataTextField = "PartName";

                ddlTank.DataValueField = "BucketNo";
                ddlTank.DataTextField = "BucketNo";

                // Both lists bind to the same rows in the same order, so item n of ddlMaterial and
                // item n of ddlTank come from one row.
                ddlMaterial.DataSource = dt;
                ddlMaterial.DataBind();

                ddlTank.DataSource = dt;
                ddlTank.DataBind();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void ddlMaterial_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Finds the first row with the chosen PartNo and selects its BucketNo in ddlTank.
                // If FindByValue finds nothing, IndexOf(null) gives -1.
                DataRow[] ddrs = ((DataTable)ViewState["TankAndMaterials"]).Select(string.Format("PartNo='{0}'",
                    ddlMaterial.SelectedValue.ToString().Replace("'", "''")));

                if (ddrs.Count() > 0)
                {
                    ddlTank.SelectedIndex = ddlTank.Items.IndexOf(ddlTank.Items.FindByValue(ddrs[0]["BucketNo"].ToString()));
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void ddlTank_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // This works the other way round from the material handler: the chosen BucketNo
                // picks the first matching row's PartNo in ddlMaterial.
                DataRow[] ddrs = ((DataTable)ViewState["TankAndMaterials"]).Select(string.Format("BucketNo='{0}'",
                    ddlTank.SelectedValue.ToString().Replace("'", "''")));

                if (ddrs.Count() > 0)
                {
                    ddlMaterial.SelectedIndex = ddlMaterial.Items.IndexOf(ddlMaterial.Items.FindByValue(ddrs[0]["PartNo"].ToString()));
                }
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
                FormulaEntryParamModel feParam = new FormulaEntryParamModel();
                feParam.FormulaCode = ViewState["FormulaCode"].ToString();

                feParam.FormulaVersion = "";
                feParam.MaterialNo = ddlMaterial.SelectedValue.ToString();
                feParam.MFormulaGUID = ViewState["FormulaGUID"].ToString();

                // The duplicate check runs before the weight is read and uses only code, GUID and
                // material. A match shows SysMsg.A0026 with the material caption and stops the
                // save.
                if (webManageService.awsIsExistFormulaEntry(
                    JsonConvert.SerializeObject(feParam)))
                {
                    string sMsg = string.Format(SysMsg.A0026, lblMaterial.Text);
                    wucMessageInfo.lblMessageInfo = sMsg;
                    // The client ID is stored so that wucMessageInfo_CancelCompleted can select
                    // this control once the message is closed.
                    wucMessageInfo.lblClientIDTxt = ddlMaterial.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                        "ShowMessageInfo();", true);

                    return;
                }


                string sWeight = txtWt.Text.Trim();
                // An empty weight, or one that Mtd.isFloat rejects, stops the save with
                // SysMsg.A0012 and points the message at txtWt.
                if (string.IsNullOrEmpty(sWeight) || !new Mtd().isFloat(sWeight))
                {
                    string sMsg = SysMsg.A0012;
                    wucMessageInfo.lblMessageInfo = sMsg;
                    wucMessageInfo.lblClientIDTxt = txtWt.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                        "ShowMessageInfo();", true);

                    return;
                }

                // Machine type 0 keeps the weight as entered. Any other type divides it by 1000,
                // so "2500" is stored as 2.5.
                decimal deciWs = 1000;
                if (Convert.ToInt32(Session["MachineType"]) == 0)
                    deciWs = 1;

                feParam.MaterialWeight = decimal.Parse(sWeight) / deciWs;

                // The final argument here is false, whereas aws_FormulaEntryAddNewMS passes true.
                webManageService.awsAddFormulaEntry(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]),
                    Convert.ToInt32(Session["MachineType"]), Convert.ToBoolean(Session["IsOnLineManualScale"]),
                    JsonConvert.SerializeObject(feParam), false);


                // Only the weight box is cleared, so the next entry starts from the same material
                // and tank.
                txtWt.Text = string.Empty;

                wucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                    "ShowMessageInfo();", true);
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
                // Only GUID and code are put back in Session for aws_FormulaEntry.aspx;
                // FormulaName is not.
                Session["FormulaGUID"] = ViewState["FormulaGUID"].ToString();
                Session["FormulaCode"] =  ViewState["FormulaCode"].ToString();
                Response.Redirect(@"aws_FormulaEntry.aspx");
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
                // Closes the MessagePopX popup and selects the control whose client ID was stored
                // before the message was shown.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                    "CloseEditDiv('MessagePopX');$$('#" + wucMessageInfo.lblClientIDTxt + "').select();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

    }
}
