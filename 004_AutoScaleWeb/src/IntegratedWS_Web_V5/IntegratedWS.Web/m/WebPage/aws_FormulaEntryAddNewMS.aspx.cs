/*
 * Adds one manual-scale material entry to a formula picked on an earlier page. It follows the same
 * Page_Load, save and back flow as aws_FormulaEntryAddNew, with these differences: it has a single
 * material list and no tank list, it reports messages through ShowMsgbox with a focus script, and
 * it always divides the weight by 1000.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Model;
using Newtonsoft.Json;
using System.Data;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_FormulaEntryAddNewMS : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    if (Session["FormulaGUID"] == null)
                        Response.Redirect("aws_Formula.aspx",true);

                    ViewState["FormulaGUID"] = Session["FormulaGUID"].ToString();
                    ViewState["FormulaCode"] = Session["FormulaCode"].ToString();
                    ViewState["FormulaName"] = Session["FormulaName"].ToString();

                    lblFormulaCode.Text = ViewState["FormulaCode"].ToString();
                    lblFormula.Text = ViewState["FormulaName"].ToString();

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
                // Materials come from awsGetManualMaterials by BU code and machine ID, and there
                // is no tank list to keep in step.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetManualMaterials(
                    Mtd.BU_Code, Convert.ToInt32(Context.Session["MachineID"])));
                    
                ddlMaterial.DataValueField = "PartNo";
                ddlMaterial.DataTextField = "PartName";              

                ddlMaterial.DataSource = dt;
                ddlMaterial.DataBind();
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

                // The duplicate check again comes first and leaves out the weight. A match shows
                // the message and runs a script that focuses ddlMaterial.
                if (webManageService.awsIsExistFormulaEntry(
                    JsonConvert.SerializeObject(feParam)))
                {
                    string sMsg = string.Format(SysMsg.A0026, lblMaterial.Text);

                    ShowMsgbox(sMsg, UpdatePanel1, "$$('#" + ddlMaterial.ClientID + "').focus();");

                    return;
                }


                string sWeight = txtWt.Text.Trim();
                // A rejected weight shows SysMsg.A0012 and selects the text in txtWt so it can be
                // corrected.
                if (string.IsNullOrEmpty(sWeight) || !new Mtd().isFloat(sWeight))
                {
                    string sMsg = SysMsg.A0012;

                    ShowMsgbox(sMsg, UpdatePanel1, "$$('#" + txtWt.ClientID + "').select();");

                    return;
                }

                // The weight is divided by 1000 whatever the machine type, so "750" becomes 0.75.
                feParam.MaterialWeight = decimal.Parse(sWeight) / 1000;

                // Machine type and IsOnLineManualScale are still passed, and the last argument is
                // true.
                webManageService.awsAddFormulaEntry(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]),
                    Convert.ToInt32(Session["MachineType"]), Convert.ToBoolean(Session["IsOnLineManualScale"]),
                    JsonConvert.SerializeObject(feParam), true);

                txtWt.Text = string.Empty;
                
                ShowMsgbox(SysMsg.A0054, UpdatePanel1, "");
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
                // Puts GUID and code back in Session before returning to aws_FormulaEntry.aspx.
                Session["FormulaGUID"] = ViewState["FormulaGUID"].ToString();
                Session["FormulaCode"] =  ViewState["FormulaCode"].ToString();
                Response.Redirect(@"aws_FormulaEntry.aspx");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

    }
}
