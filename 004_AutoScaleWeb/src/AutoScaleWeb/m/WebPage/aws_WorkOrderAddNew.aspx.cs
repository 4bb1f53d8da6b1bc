/*
 * Creates AWS work orders from the formula chosen on the selection page. Page_Load reads the
 * formula GUID and code once from Session and then clears them. It loads the formula's product
 * number and total weight, and its entry rows, into ViewState. btnSave_Click checks the inputs in
 * a fixed order and stops at the first failure, showing a message through wucMessageInfo. When the
 * checks pass, it submits one work order for each entry when MachineType is 1, and otherwise a
 * single work order for the whole formula.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.m.WebPage
{
    public class aws_WorkOrderAddNew : page_template.mBasePage
    {
        protected Label lblHome;
        protected Label lblWorkOrderManagement;
        protected Label lblWorkOrderAdd;
        protected UpdatePanel UpdatePanel1;
        protected Label lblOrderDate;
        protected TextBox txtOrderDate;
        protected Label lblFormulaCode;
        protected TextBox txtFormualCode;
        protected Label lblBatch;
        protected TextBox txtBatch;
        protected Button btnSelect;
        protected Button btnSave;
        protected Label lblFormulaEntry;
        protected Repeater RptWorkOrderEntry;
        protected uc.wucMessageInfo wucMessageInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {

                    // The Session values are read once and cleared at 330, so coming back without
                    // choosing a formula again gives an empty form. The text box test at 328
                    // checks Session only for null, so a cleared "" still passes it.
                    ViewState["FormulaGUID"] = Session["GUID"] != null ? Session["GUID"].ToString() : "";
                    ViewState["FormulaCode"] = Session["FCode"] != null ? Session["FCode"].ToString() : "";
                    txtFormualCode.Text = Session["FCode"] != null ? ViewState["FormulaCode"].ToString() : "";

                    Session["FCode"] = "";
                    Session["GUID"] = "";

                    // The first row supplies ProductNo and MaterialTotalWeight for btnSave_Click.
                    // With no rows these ViewState keys stay unset.
                    DataTable dtFinish = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormula3(ViewState["FormulaGUID"].ToString(),Convert.ToInt32(Session["MachineType"])));
                    if (dtFinish.Rows.Count > 0)
                    {
                        ViewState["ProductNo"] = dtFinish.Rows[0]["ProductNo"].ToString();
                        ViewState["MaterialTotalWeight"] = dtFinish.Rows[0]["MaterialTotalWeight"].ToString();
                    }

                    // Gives the save checks a table to look at even if BindFormulaEntry fails
                    // before it replaces this one.
                    ViewState["FormulaEntryInfo"] = new DataTable();

                    BindFormulaEntry();
                    txtOrderDate.Text = DateTime.Now.ToString("yyyy-MM-dd");

                    // Runs the client function SetTxtReadOnly once the page has loaded.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTxtReadOnly()", true);
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Errors are caught here rather than rethrown, so Page_Load still goes on to set the date
        /// and register its script.
        /// </summary>
        public void BindFormulaEntry()
        {
            try
            {
                string guid = ViewState["FormulaGUID"] != null ? ViewState["FormulaGUID"].ToString() : "";
                if (ViewState["FormulaCode"] != null)
                    ViewState["FormulaCode"].ToString();

                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormulaEntry(Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]),Convert.ToInt32(Session["MachineType"]), guid));
                RptWorkOrderEntry.DataSource = dt;
                RptWorkOrderEntry.DataBind();
                SetRepeaterLang(RptWorkOrderEntry);

                // Stored so that btnSave_Click can reject an empty formula and, when MachineType
                // is 1, loop over these entries.
                ViewState["FormulaEntryInfo"] = dt;

                // Passes the message text into the client function SetDeleteLink.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetDeleteLink('" + SysMsg.A0053 + "');", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// The checks run in this order: formula code present, at least one entry, batch count
        /// accepted by isPosNum, then the micro-material check (skipped when MachineType is 0).
        /// Each failure sets the message text and the control to focus, opens the popup and returns
        /// before anything is saved.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {

            try
            {
                Mtd mtd = new Mtd();

                if (String.IsNullOrEmpty(txtFormualCode.Text))
                {
                    string msg = string.Format(SysMsg.A0006, lblFormulaCode.Text);
                    wucMessageInfo.lblMessageInfo = msg;
                    wucMessageInfo.lblClientIDTxt = txtFormualCode.ClientID;
                    // Guid.NewGuid gives each registration a unique key, so the popup opens again
                    // on every failed save.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                if (ViewState["FormulaEntryInfo"] == null || ((DataTable)ViewState["FormulaEntryInfo"]).Rows.Count == 0)
                {
                    string msg = SysMsg.A0066;
                    wucMessageInfo.lblMessageInfo = msg;
                    wucMessageInfo.lblClientIDTxt = txtFormualCode.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                if (!mtd.isPosNum(txtBatch.Text.Trim().ToString()))
                {
                    string msg = string.Format(SysMsg.A0039, lblBatch.Text);
                    wucMessageInfo.lblMessageInfo = msg;
                    wucMessageInfo.lblClientIDTxt = txtBatch.ClientID;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                //判断是否有微量物料
                if (!webManageService.awsOneMicroMaterialatLeast(Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]), txtFormualCode.Text.Trim()) && Convert.ToInt32(Session["MachineType"]) != 0)
                {
                    string msg = SysMsg.A0047;
                    wucMessageInfo.lblMessageInfo = msg;
                    wucMessageInfo.lblClientIDTxt = string.Empty;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                // m divides the weight: it is 1000, or 1 when MachineType is 0. For example, 3
                // batches of a 250 entry weight give 3 × 250 / 1000 = 0.75, while 3 batches of a
                // 250 total weight with MachineType 0 give 750.
                decimal m = 1000;
                if (Convert.ToInt32(Session["MachineType"]) == 0)
                {
                    m = 1;
                }

                Model.WorkOrderModel model = new Model.WorkOrderModel();

                // For MachineType 1, one work order is sent for each entry row. Each order has
                // that entry's MachineCode, the ProductNo from the formula and the entry's weight.
                // The calls are separate, so if one fails, the orders already sent stay and the
                // error is shown.
                if (Convert.ToInt32(Session["MachineType"]) == 1)
                {
                    DataTable localDataTable = new DataTable();
                    if (ViewState["FormulaEntryInfo"] != null)
                    {
                        localDataTable = (DataTable)ViewState["FormulaEntryInfo"];
                    }
                    if (localDataTable.Rows.Count > 0)
                    {
                        foreach (DataRow dr in localDataTable.Rows)
                        {
                            model = new Model.WorkOrderModel();
                            model.BU_Code = Mtd.BU_Code;
                            model.FormDate2 = Convert.ToDateTime(txtOrderDate.Text);
                            model.ProductNo = ViewState["ProductNo"].ToString();
                            model.FormulaGUID = ViewState["FormulaGUID"].ToString();
                            model.OrderBatchNum = int.Parse(txtBatch.Text.Trim());
                            model.OrderWeight = model.OrderBatchNum * decimal.Parse(dr["MaterialWeight"].ToString()) / m;
                            model.MachineID = Convert.ToInt32(Session["MachineID"]);
                            model.MachineCode = int.Parse(dr["MachineCode"].ToString());

                            webManageService.awsAddWorkOrder(JsonConvert.SerializeObject(model));
                        }
                    }
                }
                else
                {
                    // For any other MachineType, a single order is built. It takes its product
                    // number from the text box, uses the formula total weight, and reuses
                    // MachineID as MachineCode.
                    model = new Model.WorkOrderModel();
                    model.BU_Code = Mtd.BU_Code;
                    model.FormDate2 = Convert.ToDateTime(txtOrderDate.Text);
                    model.ProductNo = txtFormualCode.Text.Trim();
                    model.FormulaGUID = ViewState["FormulaGUID"].ToString();
                    model.OrderBatchNum = int.Parse(txtBatch.Text.Trim());
                    model.OrderWeight = model.OrderBatchNum * decimal.Parse(ViewState["MaterialTotalWeight"].ToString()) / m;
                    model.MachineID = Convert.ToInt32(HttpContext.Current.Session["MachineID"]);
                    model.MachineCode = Convert.ToInt32(HttpContext.Current.Session["MachineID"]);

                    webManageService.awsAddWorkOrder(JsonConvert.SerializeObject(model));
                }

                // Shows the success message with no control to focus, and clears the batch count
                // ready for the next order.
                wucMessageInfo.lblMessageInfo = SysMsg.A0054;
                wucMessageInfo.lblClientIDTxt = string.Empty;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);

                txtBatch.Text = "";
                // The partial postback renders the form again, so the read-only script is
                // registered again.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTxtReadOnly()", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);

            }

        }

        /// <summary>
        /// Opens the formula selection page.
        /// </summary>
        protected void btnSelect_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("aws_FormulaSelect.aspx");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Closes the message popup and selects the text of the control saved in lblClientIDTxt, so
        /// the user lands on the field that failed.
        /// </summary>
        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');$$('#" + wucMessageInfo.lblClientIDTxt + "').select();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }
    }
}
