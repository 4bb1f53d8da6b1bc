/*
 * Looks up weighing records by the barcode typed into txtBarcode. It shows the first record's work
 * order, formula, batch and batch weight in labels and lists all returned rows in RptBarcodeTrace.
 * Page_Load sets the box's placeholder from the language table on the first request.
 * btnSearch_Click calls BindWeighingBarcode, which ends by registering client script that formats
 * the repeater depending on whether any rows came back.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;
using System.Data;
using Newtonsoft.Json;
using System.Text;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_BarcodeTraceBack : AutoScaleWeb.page_template.mBasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    string sPHTxtVal = "Please enter batch barcode";
                    // The placeholder is set only when dtLang has a txtBarcode row. Its text may
                    // hold the two characters \r\n, which are turned into a real line break.
                    DataRow[] drLang = dtLang.Select("ControlName='txtBarcode'");
                    if (drLang.Length > 0)
                    {
                        StringBuilder sbHTxtVal = new StringBuilder(drLang[0]["ControlText"].ToString());
                        sbHTxtVal.Replace(@"\r\n", "\r\n");
                        sPHTxtVal = sbHTxtVal.ToString();

                        txtBarcode.Attributes.Add("PlaceHolder", sPHTxtVal);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1,"");
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                BindWeighingBarcode();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        public void BindWeighingBarcode()
        {
            try
            {
                // A blank or all-space barcode returns at once and leaves the current display
                // unchanged.
                if (txtBarcode.Text.Trim().Length == 0)
                    return;

                // Header
                DataTable dtHeader = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetWeighingBarcode(
                    Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), txtBarcode.Text.Trim()));

                // sFormatTable is written into the script as the JavaScript literal true or false,
                // which tells FormatRpt whether rows were found.
                string sFormatTable = "true";
                if (dtHeader.Rows.Count > 0)
                {
                    lblFormulaName.Text = dtHeader.Rows[0]["FormulaName"].ToString();
                    lblWorkOrderNo.Text = dtHeader.Rows[0]["WorkOrderNo"].ToString();
                    lblFormulaCode.Text = dtHeader.Rows[0]["FormulaCode"].ToString();
                    lblBatch.Text = dtHeader.Rows[0]["Batch"].ToString();
                    lblBatchWeight.Text = dtHeader.Rows[0]["BatchWeight"].ToString();

                    RptBarcodeTrace.DataSource = dtHeader;
                    RptBarcodeTrace.DataBind();
                }
                else
                {
                    // Binding an empty string gives the repeater no items, which clears the rows
                    // from an earlier search.
                    RptBarcodeTrace.DataSource = string.Empty;
                    RptBarcodeTrace.DataBind();

                    lbRecord.Text = SysMsg.A0056;

                    sFormatTable = "false";
                }

                SetRepeaterLang(this.RptBarcodeTrace);
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(),
                       "SetTitleClick();FormatRpt(" + sFormatTable + ")", true);
            }

            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1,"");
            }
        }
    }
}
