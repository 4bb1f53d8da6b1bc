/*
 * Sets up the batch curve comparison page for one work order. On first load it reads the work
 * order number and batch count from the query string into ViewState. It then fills the batch
 * drop-down with 1 through that count and, when automatic control is on, fills the curve type
 * list. The two assignment buttons later copy the stored work order number and the chosen batch
 * into the fields of curve slot 1 or 2, so they depend on the ViewState written at first load
 * surviving postbacks. Errors are reported through ShowMsgbox on UpdatePanel1.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Newtonsoft.Json;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_Rpt_WorkOrderGraph : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {        
                // Binding runs only on the first request; on postbacks the drop-downs keep their
                // items and the user's selection, and the ViewState values persist.
                if (!IsPostBack)
                {
                    this.ViewState["WorkOrderNo"] = Request.QueryString["wo"];
                    this.ViewState["Batch"] = Request.QueryString["batch"];

                    // If the query string has no "batch", ViewState holds null and ToString
                    // throws; a non-integer makes int.Parse throw. Either way the catch below
                    // shows the message and both drop-downs stay unbound.
                    int intComBatch = int.Parse(this.ViewState["Batch"].ToString());

                    BindBatchComboBox(intComBatch);

                    // When Mtd.UseAutomaticControl is false, ddlCurveType is left with no items.
                    if (Mtd.UseAutomaticControl)
                    {
                        BindCurveType();
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #region --- Functions ---
        
        #region --- Values for ComboBox ---
        /// <summary>
        /// Builds a table whose Name and Value are both the batch number, so complatedbatch 3 gives
        /// items 1, 2, 3. Zero or a negative count gives an empty list. Exceptions go back to the
        /// caller, which is Page_Load here.
        /// </summary>
        public void BindBatchComboBox(int complatedbatch)
        {
            try
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("Name");
                dt.Columns.Add("Value");

                for (int i = 1; i <= complatedbatch; i++)
                {
                    dt.Rows.Add(i, i);
                }

                ddlBatch.DataTextField = "Name";
                ddlBatch.DataValueField = "Value";
                ddlBatch.DataSource = dt;
                ddlBatch.DataBind();
            }
            catch (Exception)
            {                
                throw;
            }
        }

        /// <summary>
        /// Fills the curve type list with five fixed codes as item values and word-bank texts as
        /// display names, in the order the rows are added. Failures are shown in a message box
        /// instead of being thrown.
        /// </summary>
        public void BindCurveType()
        {
            try
            {
                DataTable CurveTypeDt = new DataTable();
                CurveTypeDt.Columns.Add("CurveTypeCode", typeof(string));
                CurveTypeDt.Columns.Add("CurveTypeName", typeof(string));

                DataRow row = CurveTypeDt.NewRow();

                row["CurveTypeCode"] =  "Pressure";
                row["CurveTypeName"] = B_MultiLanguage.GetLanguageWordBankText_MWS("W0577", "");
                CurveTypeDt.Rows.Add(row);

                row = CurveTypeDt.NewRow();
                row["CurveTypeCode"] = "Speed";
                row["CurveTypeName"] = B_MultiLanguage.GetLanguageWordBankText_MWS("W0578", "");
                CurveTypeDt.Rows.Add(row);

                row = CurveTypeDt.NewRow();
                row["CurveTypeCode"] = "Temperature";
                row["CurveTypeName"] = B_MultiLanguage.GetLanguageWordBankText_MWS("W0579", "");
                CurveTypeDt.Rows.Add(row);

                row = CurveTypeDt.NewRow();
                row["CurveTypeCode"] = "Power";
                row["CurveTypeName"] = B_MultiLanguage.GetLanguageWordBankText_MWS("W0580", "");
                CurveTypeDt.Rows.Add(row);

                row = CurveTypeDt.NewRow();
                row["CurveTypeCode"] = "Current";
                row["CurveTypeName"] = B_MultiLanguage.GetLanguageWordBankText_MWS("W0581", "");
                CurveTypeDt.Rows.Add(row);

                ddlCurveType.DataValueField = "CurveTypeCode";
                ddlCurveType.DataTextField = "CurveTypeName";
                ddlCurveType.DataSource = CurveTypeDt;
                ddlCurveType.DataBind();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        #endregion
        #endregion
        protected void btnQueryCurveComparison_Click(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// Copies the ViewState work order number and the selected batch into curve 1's text boxes.
        /// A missing work order or an empty selection becomes an empty string.
        /// </summary>
        protected void btnCurve1Assignment_Click(object sender, EventArgs e)
        {
            try
            {
                string strWorkOrderNo = this.ViewState["WorkOrderNo"] != null ? this.ViewState["WorkOrderNo"].ToString() : "";
                string strBatch = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";

                txtWorkOrderNo1.Text = strWorkOrderNo;
                txtBatch1.Text = strBatch;
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        /// <summary>
        /// Stores "T" under the session key IsBack before redirecting to the batch list page.
        /// </summary>
        protected void lbBack_Click(object sender, EventArgs e)
        {
            Session["IsBack"] = "T";

            Response.Redirect("mws_Rpt_WorkOrderBatch.aspx");
        }
        /// <summary>
        /// Same as the curve 1 assignment, but fills curve 2's text boxes.
        /// </summary>
        protected void btnCurve2Assignment_Click(object sender, EventArgs e)
        {
            try
            {
                string strWorkOrderNo = this.ViewState["WorkOrderNo"] != null ? this.ViewState["WorkOrderNo"].ToString() : "";
                string strBatch = !string.IsNullOrWhiteSpace(ddlBatch.SelectedValue) ? ddlBatch.SelectedValue.ToString() : "";

                txtWorkOrderNo2.Text = strWorkOrderNo;
                txtBatch2.Text = strBatch;
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
    }
}
