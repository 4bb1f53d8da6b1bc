/*
 * Lists batch work orders for the session's machine, filtered by work order number, formula code
 * and a time window, with a row limit that grows by five each time "read more" is clicked. The
 * window comes from a preset day range and can be narrowed to one shift, whose start and end
 * minutes are added to the range's first day. After a query the filters are saved in Session, so a
 * later load with Session["IsBack"] set can rebuild the same query, including the number of rows
 * shown. ViewState carries the row limit, the range start date and the shift table between
 * postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Common;
using Newtonsoft.Json;
using System.Linq;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_WorkOrderBatch : AutoScaleWeb.page_template.mBasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    // ddlShiftEntry_SelectedIndexChanged adds shift minutes to this stored start,
                    // so it has to be set before any shift is chosen.
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    BindDateRange();
                    BindShiftEntry();

                    ViewState["RowNum"] = 5;  //显示5条记录

                    // When IsBack is set, the query runs at once so that BindWorkOrder can restore
                    // the saved filters; otherwise only the client setup script is registered.
                    if (Session["IsBack"] != null)
                    {
                        BindWorkOrder();
                    }
                    else
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly()", true);
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int iValue = int.Parse(ddlDateRange.SelectedValue.ToString());
                // This uses the same day-count rule as the manual weighing report: a value of 3
                // starts two days back at 00:00, and the end is the last minute of today.
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(iValue - 1)).Date.ToString("yyyy-MM-dd 00:00");
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");
                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;

                // The shift goes back to the first item because the new range replaces any
                // shift-narrowed times; unlike the other handlers, this one rethrows exceptions
                // instead of showing them in the message box.
                ddlShiftEntry.SelectedIndex = 0;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTxtReadOnly()", true);
            }
            catch
            {
                throw;
            }
        }

        protected void ddlShiftEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Without the shift table saved by BindShiftEntry there is nothing to look up, so
                // the boxes stay as they are.
                if (ViewState["ShiftEntryInfo"] == null)
                    return;

                DataTable dtTmp = (DataTable)ViewState["ShiftEntryInfo"];
                // A selected value of "0" leaves the times unchanged.
                if (dtTmp.Rows.Count > 0 && ddlShiftEntry.SelectedValue.ToString() != "0")
                {
                    int cmbShiftEntryValue = Convert.ToInt32(ddlShiftEntry.SelectedValue.ToString());
                    // Field<long> needs the id and minute columns to hold Int64 values; any other
                    // type throws InvalidCastException, which the catch shows.
                    var result =
                        from d in dtTmp.AsEnumerable()
                        where d.Field<long>("id") == cmbShiftEntryValue
                        select d;

                    if (result != null && result.ToList().Count > 0)
                    {
                        long startTimeMinutes = 0;
                        startTimeMinutes = result.FirstOrDefault().Field<long>("StartTimeMinutes");

                        long endTimeMinutes = 0;
                        endTimeMinutes = result.FirstOrDefault().Field<long>("EndTimeMinutes");
                        // The minutes count from 00:00 of the stored range start, so a shift from
                        // 480 to 1200 gives 08:00 to 20:00 of that day, and an end above 1440
                        // falls on the next day.
                        txtWeighTimeFrom.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes((double)(startTimeMinutes)).ToString("yyyy-MM-dd HH:mm");
                        txtWeighTimeTo.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes((double)(endTimeMinutes)).ToString("yyyy-MM-dd HH:mm");
                    }
                }

                // A new Guid keeps this script key unique, so the read-only setup runs again after
                // the partial postback.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "SetTxtReadOnly()", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        public void BindDateRange()
        {
            try
            {
                string strJson = webManageService.awsGetWords(EnumRptPara.DateRange.ToString(), 3);
                DataTable dtData = JsonConvert.DeserializeObject<DataTable>(strJson);
                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = dtData;
                ddlDateRange.DataBind();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        public void BindShiftEntry()
        {
            try
            {
                string strJson = webManageService.awsGetShiftEntryByDate(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]));
                DataTable dtData = JsonConvert.DeserializeObject<DataTable>(strJson);
                // The table is kept in ViewState so that later shift choices can find the start
                // and end minutes without calling the service again.
                ViewState["ShiftEntryInfo"] = dtData;

                ddlShiftEntry.DataTextField = "ShiftName";
                ddlShiftEntry.DataValueField = "id";
                ddlShiftEntry.DataSource = dtData;
                ddlShiftEntry.DataBind();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {

            try
            {
                // The query runs first with the current boxes, and the same values are then saved
                // to Session for restoring the page on return.
                BindWorkOrder();                
                Session["WorkOrderNo"] = txtWorkOrderNo.Text.Trim();
                Session["FormulaCode"] = txtFormulaCode.Text.Trim();
                Session["datetFrom"] = Convert.ToDateTime(txtWeighTimeFrom.Text);
                Session["dateTo"] = Convert.ToDateTime(txtWeighTimeTo.Text);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        public void BindWorkOrder()
        {
            try
            {
                string workOrderNo = txtWorkOrderNo.Text.Trim();
                DateTime dtFrom = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime dtTo = Convert.ToDateTime(txtWeighTimeTo.Text);
                string formulaCode = txtFormulaCode.Text.Trim();
                // The row limit starts at 5 from Page_Load and grows by 5 with each lbReadMore
                // click.
                int recordNum = (int)ViewState["RowNum"];

                // On a return with IsBack set to "T", the saved filters replace the box contents
                // and any saved row count replaces the limit; removing the flag makes this restore
                // happen once.
                if (Session["IsBack"] != null && Session["IsBack"] == "T")
                {
                    workOrderNo = Session["WorkOrderNo"].ToString();
                    dtFrom = Convert.ToDateTime(Session["datetFrom"].ToString());
                    dtTo = Convert.ToDateTime(Session["dateTo"].ToString());
                    formulaCode = Session["FormulaCode"].ToString();
                    if (Session["RowNum"] != null)
                    {
                        recordNum = (int)Session["RowNum"];
                        ViewState["RowNum"] = recordNum;
                    }

                    txtWorkOrderNo.Text = workOrderNo;
                    txtFormulaCode.Text = formulaCode;
                    txtWeighTimeFrom.Text = dtFrom.ToString("yyyy-MM-dd HH:mm");
                    txtWeighTimeTo.Text = dtTo.ToString("yyyy-MM-dd HH:mm");
                    Session.Remove("IsBack");
                }
                
                // recordNum is passed as the row limit, and the check below treats a result of
                // exactly that size as a full page.
                string json = webManageService.awsGetBatchWorkOrder2(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), workOrderNo, formulaCode, dtFrom, dtTo, recordNum);
                DataTable dtData = JsonConvert.DeserializeObject<DataTable>(json);

                RptWorkOrderBatch.DataSource = dtData;
                RptWorkOrderBatch.DataBind();
                // Language labels are applied after DataBind, once the repeater items exist.
                SetRepeaterLang(RptWorkOrderBatch);

                if (dtData.Rows.Count > 0)
                {
                    lbRecord.ForeColor = System.Drawing.Color.Blue;
                    lblRecord.Visible = true;

                    // A full page, for example 5 rows at a limit of 5, means more rows may exist,
                    // so read more is shown and the count is saved for the restore path; 3 rows at
                    // a limit of 5 hide it.
                    if (dtData.Rows.Count == recordNum)
                    {
                        lbReadMore.Visible = true;  //多出数据，显示“阅读更多”
                        lbRecord.Text = Convert.ToString(dtData.Rows.Count);
                        Session["RowNum"] = dtData.Rows.Count;
                    }
                    else
                    {
                        lbReadMore.Visible = false;  //没有多出数据，隐藏“阅读更多”
                        lbRecord.Text = Convert.ToString(dtData.Rows.Count);
                    }

                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "SetTitleClick();SetTxtReadOnly();HideFilterContent();", true);
                }
                else
                {
                    lbRecord.ForeColor = System.Drawing.Color.Black;
                    lbRecord.Text = SysMsg.A0056;
                    lblRecord.Visible = false;
                    lbReadMore.Visible = false;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "SetTitleClick();SetTxtReadOnly();", true);
                }

            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        protected void lbReadMore_Click(object sender, EventArgs e)
        {
            try
            {
                // The limit grows, for example from 5 to 10, and the whole list is bound again
                // with the new limit.
                ViewState["RowNum"] = (int)ViewState["RowNum"] + 5;
                BindWorkOrder();
                // GotoFooter runs after the rebind so the view moves to the end of the longer
                // list.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "GotoFooter();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
            
        }
    }
}
