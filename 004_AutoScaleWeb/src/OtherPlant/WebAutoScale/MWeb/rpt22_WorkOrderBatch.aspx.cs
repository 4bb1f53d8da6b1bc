/*
 * Lists work-order batches for a machine, filtered by work order, formula code and time window,
 * and restores its last query when returning from the batch entry page. The first load fills the
 * date-range and shift dropdowns and sets a row cap of 5. If Session["IsBack"] is present, it
 * binds at once with the filters saved in session. The shift dropdown narrows the window to a
 * shift's minute offsets from the start date kept in ViewState["WeighFromDate"]. btnQuery_Click
 * binds and then saves the filters in session. Read More raises the cap by 5 and rebinds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using System.Drawing;
using Newtonsoft.Json;
using AutoScaleWeb.page_template;

namespace AutoScaleWeb.m.WebPage
{
    public class mws_Rpt_WorkOrderBatch : mBasePage
    {
        protected Label lblHome;
        protected Label lblBatchReport;
        protected UpdatePanel UpdatePanel1;
        protected Label lblFilter;
        protected Label lblWorkOrderNo;
        protected TextBox txtWorkOrderNo;
        protected Label lblFormulaCode;
        protected TextBox txtFormulaCode;
        protected Label lblWeighTime;
        protected DropDownList ddlDateRange;
        protected TextBox txtWeighTimeFrom;
        protected TextBox txtWeighTimeTo;
        protected Label lblShiftEntry;
        protected DropDownList ddlShiftEntry;
        protected Button btnQuery;
        protected Label lbRecord;
        protected Label lblRecord;
        protected Repeater RptWorkOrderBatch;
        protected LinkButton lbReadMore;

        /// <summary>
        /// 頁面載入事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                //If page first load
                if (!IsPostBack)
                {
                    txtWeighTimeFrom.Text = System.DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = System.DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    // WeighFromDate is the base date that ddlShiftEntry_SelectedIndexChanged adds
                    // shift offsets to, so it must change whenever the start date is reset.
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    //Bind Data range
                    BindDateRange();
                    //Bind Shift entry
                    BindShiftEntry();

                    // BindBatchWorkOrder may replace this cap with Session["RowNum"] when the page
                    // is reached through the back link.
                    ViewState["RowNum"] = 5;

                    // The entry page's back link sets IsBack to "T" before redirecting here. This
                    // check only tests that the entry exists, while BindBatchWorkOrder restores
                    // the filters only when the value is "T".
                    if (Session["IsBack"] != null)
                    {
                        BindBatchWorkOrder();
                    }
                    else
                    {
                        // The tick count is used as the script key, so each registration gets a
                        // new key.
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly()", true);
                    }
                }
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        /// <summary>
        /// 选择Date Range事件
        /// </summary>
        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int iDay = int.Parse(ddlDateRange.SelectedValue.ToString());
                // The start is iDay-1 days back at midnight: iDay 3 on the 10th gives the 8th at
                // 00:00.
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(iDay - 1)).Date.ToString("yyyy-MM-dd 00:00");
                // Tomorrow midnight minus one second is formatted with a fixed 23:59, so the end
                // is always today 23:59.
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");

                // The new start date becomes the base for shift offsets.
                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                // The shift selection goes back to the first item, so no shift appears applied to
                // a window it was not computed for.
                ddlShiftEntry.SelectedIndex = 0;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTxtReadOnly()", true);
            }
            catch { throw; }

        }

        protected void ddlShiftEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // ShiftEntryInfo is filled by BindShiftEntry. If it is missing, the window is left
                // as it is.
                if (ViewState["ShiftEntryInfo"] == null)
                {
                    return;
                }

                DataTable dtShift = (DataTable)ViewState["ShiftEntryInfo"];

                // The value "0" is treated as no shift chosen, which leaves the window unchanged.
                if (dtShift.Rows.Count > 0 && ddlShiftEntry.SelectedValue.ToString() != "0")
                {
                    int cmbShiftEntryValue = Convert.ToInt32(ddlShiftEntry.SelectedValue.ToString());
                    // Field<long> needs the id column to be Int64. Any other column type throws
                    // InvalidCastException, and the message is shown.
                    EnumerableRowCollection<DataRow> drs1 = from q in dtShift.AsEnumerable()
                                                            where q.Field<long>("id") == cmbShiftEntryValue
                                                            select q;
                    // A LINQ query result is never null, so the row count is the real test.
                    if (drs1 != null && drs1.ToList().Count > 0)
                    {
                        long lStartTimeMinutes = 0;
                        // Both offsets are minutes added to midnight of WeighFromDate.
                        lStartTimeMinutes = drs1.FirstOrDefault<DataRow>().Field<long>("StartTimeMinutes");

                        long lEndTimeMinutes = 0;
                        lEndTimeMinutes = drs1.FirstOrDefault<DataRow>().Field<long>("EndTimeMinutes");

                        // The base is WeighFromDate, not the current text, so picking shifts one
                        // after another does not add offsets on top of each other. Offsets 480 and
                        // 1200 give 08:00 and 20:00 of the start date, and an end offset above
                        // 1440 falls on the next day.
                        DateTime dtFrom = Convert.ToDateTime(ViewState["WeighFromDate"].ToString());
                        txtWeighTimeFrom.Text = dtFrom.AddMinutes(lStartTimeMinutes).ToString("yyyy-MM-dd HH:mm");

                        DateTime dtTo = Convert.ToDateTime(ViewState["WeighFromDate"].ToString());
                        txtWeighTimeTo.Text = dtTo.AddMinutes(lEndTimeMinutes).ToString("yyyy-MM-dd HH:mm");
                    }
                }
                // This runs even when no shift matched, so the read-only script runs again after
                // every partial postback.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTxtReadOnly()", true);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }

        }

        public void BindDateRange()
        {
            try
            {
                // WordCode values must parse as integers for ddlDateRange_SelectedIndexChanged.
                DataTable dtDateRange = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWords("DateRange", 3));
                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = dtDateRange;
                ddlDateRange.DataBind();
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }

        }

        public void BindShiftEntry()
        {
            try
            {
                // The shift table goes into ViewState so the selection handler can find the
                // offsets without another service call.
                DataTable dtShift = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetShiftEntryByDate(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));
                ViewState["ShiftEntryInfo"] = dtShift;
                ddlShiftEntry.DataTextField = "ShiftName";
                // The id value shown here is what the selection handler matches against the id
                // column.
                ddlShiftEntry.DataValueField = "id";
                ddlShiftEntry.DataSource = dtShift;
                ddlShiftEntry.DataBind();

            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        /// <summary>
        /// 查询按钮事件
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                // The bind runs first and catches its own errors. The filters are then saved from
                // the text boxes under the keys BindBatchWorkOrder reads on return, so "datetFrom"
                // and "dateTo" must match those reads.
                BindBatchWorkOrder();

                Session["WorkOrderNo"] = txtWorkOrderNo.Text.Trim();
                Session["FormulaCode"] = txtFormulaCode.Text.Trim();
                Session["datetFrom"] = Convert.ToDateTime(txtWeighTimeFrom.Text);
                Session["dateTo"] = Convert.ToDateTime(txtWeighTimeTo.Text);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        /// <summary>
        /// 绑定Batch工令
        /// </summary>
        public void BindBatchWorkOrder()
        {
            try
            {
                string sWorkOrder = txtWorkOrderNo.Text.Trim();
                // The text boxes are parsed first. On a return they are replaced by the session
                // values below.
                DateTime dtFrom = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime dtTo = Convert.ToDateTime(txtWeighTimeTo.Text);
                string sFormulaCode = txtFormulaCode.Text.Trim();
                int iRowNum = (int)ViewState["RowNum"];
                // On a return the text boxes still hold first-load defaults. The session filters
                // replace them and are written back, so the form shows the restored query.
                if (Session["IsBack"] != null && Session["IsBack"].ToString() == "T")
                {
                    sWorkOrder = Session["WorkOrderNo"].ToString();
                    dtFrom = Convert.ToDateTime(Session["datetFrom"].ToString());
                    dtTo = Convert.ToDateTime(Session["dateTo"].ToString());
                    sFormulaCode = Session["FormulaCode"].ToString();
                    // Session RowNum restores the cap the user had reached through Read More.
                    if (Session["RowNum"] != null)
                    {
                        iRowNum = (int)Session["RowNum"];
                        ViewState["RowNum"] = iRowNum;
                    }

                    txtWorkOrderNo.Text = sWorkOrder;
                    txtFormulaCode.Text = sFormulaCode;
                    txtWeighTimeFrom.Text = dtFrom.ToString("yyyy-MM-dd HH:mm");
                    txtWeighTimeTo.Text = dtTo.ToString("yyyy-MM-dd HH:mm");

                    // IsBack is removed here, so later postbacks use what is in the text boxes
                    // again.
                    Session.Remove("IsBack");
                }

                // The service returns at most iRowNum rows as JSON, filtered by BU code and the
                // session MachineID.
                DataTable dtBatch = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetBatchWorkOrder2(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), sWorkOrder, sFormulaCode, dtFrom, dtTo, iRowNum));
                if (dtBatch.Rows.Count > 0)
                {
                    lbRecord.ForeColor = Color.Blue;
                    lblRecord.Visible = true;
                    // Read More shows only when the cap was filled exactly, and only then is the
                    // cap saved to session. With cap 5 and 5 rows, session becomes 5. After Read
                    // More with cap 10 and 7 rows, session stays 5, so a return restores cap 5.
                    if (dtBatch.Rows.Count == iRowNum)
                    {
                        lbReadMore.Visible = true;
                        lbRecord.Text = Convert.ToString(dtBatch.Rows.Count);
                        Session["RowNum"] = dtBatch.Rows.Count;
                    }
                    else
                    {
                        lbReadMore.Visible = false;
                        lbRecord.Text = Convert.ToString(dtBatch.Rows.Count);
                    }
                    ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();HideFilterContent();", true);
                }
                else
                {
                    lbRecord.ForeColor = Color.Black;
                    lbRecord.Text = SysMsg.A0056;
                    lblRecord.Visible = false;
                    lbReadMore.Visible = false;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();", true);
                }


                // The table is bound in both branches, so an empty result clears earlier rows.
                RptWorkOrderBatch.DataSource = dtBatch;
                RptWorkOrderBatch.DataBind();

                SetRepeaterLang(RptWorkOrderBatch);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }

        /// <summary>
        /// Read More按钮事件
        /// </summary>
        protected void lbReadMore_Click(object sender, EventArgs e)
        {
            try
            {
                // Each click adds 5 rows (5, 10, 15) and re-queries the whole set.
                ViewState["RowNum"] = (int)ViewState["RowNum"] + 5;
                BindBatchWorkOrder();

                // GotoFooter is registered after the scripts that BindBatchWorkOrder added.
                ScriptManager.RegisterStartupScript(UpdatePanel1, Page.GetType(), DateTime.Now.Ticks.ToString(), "GotoFooter();", true);
            }
            catch (Exception exp) { ShowMsgbox(exp.Message, UpdatePanel1, ""); }
        }


    }
}
