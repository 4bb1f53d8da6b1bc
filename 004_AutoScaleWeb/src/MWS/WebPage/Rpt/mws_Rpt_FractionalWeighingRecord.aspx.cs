/*
 * Shows weighing records for the machine stored in session, grouped into work orders, then
 * batches, then steps, then weighed materials. On first load, Page_Load fills a one-day time
 * window and the date-range and shift dropdowns. The dropdown handlers rewrite the window text
 * boxes, and shift times are taken as minutes past the start day kept in
 * ViewState["WeighFromDate"]. The query button and the read-more link both run BindWeighingRecord,
 * which reads the row limit from ViewState["RowNum"]. The read-more link raises that limit by 20
 * and queries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Model;
using Newtonsoft.Json;
using System.Data;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_Rpt_FractionalWeighingRecord : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // The first load shows today only, from the start of the day to 23:59, so a
                    // query works before any dropdown is touched.
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    // The start is kept as text because the shift handler adds shift minutes to
                    // it. Shift times therefore always fall on the current start day of the
                    // window.
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    BindDateRange();
                    BindShiftEntry();
                    // This is the starting row limit sent to the service. lbReadMore_Click raises
                    // it in steps of 20 (30, 50, 70 …), and nothing else resets it on a postback.
                    ViewState["RowNum"] = 30;
                    // The tick count makes the script key unique, so the registration is not
                    // dropped as a duplicate of an earlier one with the same type and key.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly()", true);
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 绑定时间种类
        /// </summary>
        public void BindDateRange()
        {
            try
            {
                // Each WordCode is later read with int.Parse as a number of days, so these values
                // must be integers.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetWords("DateRange", 3));
                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = dt;
                ddlDateRange.DataBind();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 绑定班次运行情况
        /// </summary>
        public void BindShiftEntry()
        {
            try
            {
                // If the session has no MachineID, Convert.ToInt32 turns the null into 0, and the
                // shift list is requested for machine 0.
                DataTable dtDataSouse = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetShiftEntryByDate(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));
                // The shift table is kept in ViewState so that ddlShiftEntry_SelectedIndexChanged
                // can look up a shift's minute offsets on a later postback without calling the
                // service again.
                ViewState["ShiftEntryInfo"] = dtDataSouse;
                ddlShiftEntry.DataTextField = "ShiftName";
                ddlShiftEntry.DataValueField = "id";
                ddlShiftEntry.DataSource = dtDataSouse;
                ddlShiftEntry.DataBind();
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
                // For a selected value N, the window starts N-1 days before today at 00:00. For
                // example, N=1 gives today only, and N=7 gives the six previous days plus today.
                int DateRange = int.Parse(ddlDateRange.SelectedValue.ToString());
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(DateRange - 1)).Date.ToString("yyyy-MM-dd 00:00");
                // One day ahead, truncated to midnight, minus one second is the end of today. The
                // format then writes the time as 23:59.
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");
                // The shift base moves to the new start day, and the shift choice goes back to the
                // first item, so a shift chosen earlier does not stay tied to the old window.
                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                ddlShiftEntry.SelectedIndex = 0;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTxtReadOnly()", true);
            }
            catch
            {
                // Unlike the other handlers, this one passes exceptions on instead of showing them
                // in a message box.
                throw;
            }
        }

        protected void ddlShiftEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Without the cached table no window can be worked out, so the boxes are left as
                // they are and no read-only script is registered.
                if (ViewState["ShiftEntryInfo"] == null)
                {
                    return;
                }

                DataTable dt = (DataTable)ViewState["ShiftEntryInfo"];
                // A selected value of "0" is treated as no shift chosen, and the window stays as
                // it is.
                if (dt.Rows.Count > 0 && ddlShiftEntry.SelectedValue.ToString() != "0")
                {
                    // The id column is read as Int64, so the match needs that column type. A
                    // different type makes Field throw, and the catch below reports the error.
                    int cmbShiftEntryValue = Convert.ToInt32(ddlShiftEntry.SelectedValue.ToString());
                    var result = from q in dt.AsEnumerable()
                                 where q.Field<Int64>("id") == cmbShiftEntryValue
                                 select q;

                    if (result != null && result.ToList().Count > 0)
                    {
                        Int64 StartTimeMinutes = 0;
                        StartTimeMinutes = result.FirstOrDefault().Field<Int64>("StartTimeMinutes");

                        Int64 EndTimeMinutes = 0;
                        EndTimeMinutes = result.FirstOrDefault().Field<Int64>("EndTimeMinutes");
                        // Both ends are offsets in minutes from the stored start day. For example,
                        // a start of 480 and an end of 1200 give 08:00 to 20:00 on that day, while
                        // an end of 1560 rolls over to 02:00 on the next day.
                        txtWeighTimeFrom.Text = Convert.ToDateTime(this.ViewState["WeighFromDate"].ToString()).AddMinutes(StartTimeMinutes).ToString("yyyy-MM-dd HH:mm");
                        txtWeighTimeTo.Text = Convert.ToDateTime(this.ViewState["WeighFromDate"].ToString()).AddMinutes(EndTimeMinutes).ToString("yyyy-MM-dd HH:mm");
                    }
                }

                // A new Guid key lets this script run again on every change of the selection.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "SetTxtReadOnly()", true);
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
                BindWeighingRecord();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 查询分称记录
        /// </summary>
        public void BindWeighingRecord()
        {
            try
            {
                // Work order and formula code are trimmed before they are sent as filters. Text in
                // the time boxes that cannot be parsed makes Convert.ToDateTime throw, and the
                // catch shows the error.
                string WorkOrderNo = txtWorkOrderNo.Text.Trim(),
                       FormulaCode = txtFormulaCode.Text.Trim();
                DateTime WeighTimeFrom = Convert.ToDateTime(txtWeighTimeFrom.Text),
                         WeighTimeTo = Convert.ToDateTime(txtWeighTimeTo.Text);
                int RowNum = Convert.ToInt32(ViewState["RowNum"]);
                // RowNum limits the rows the service is asked for. The checkbox value is passed
                // through as a filter flag.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetFractionalWeighingRecord2(Common.Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), WorkOrderNo, WeighTimeFrom,
                    WeighTimeTo, FormulaCode, chkNotShowRubber.Checked, RowNum));
                IList<FarctionalWeighingListModel> farctionalList = new List<FarctionalWeighingListModel>();
                FarctionalWeighingListModel FarctionalModel = null;
                FarctionalWeighingBatchModel FarctionalBatchModel=null;
                FarctionalWeighingStepModel FarctionalStepModel = null;
                FarctionalWeighingModel WeighingModel = null;
                string strWorkOrderNo = string.Empty,
                       strBatch = string.Empty,
                       strStepNo = string.Empty;
                if (dt.Rows.Count > 0)
                {
                    // Sorting makes rows with the same work order, batch and step sit next to each
                    // other. The loop below depends on that, because it opens a new group only
                    // when a key differs from the previous row.
                    dt.DefaultView.Sort = "WorkOrderNo ASC,Batch ASC,StepNo ASC,MaterialNo ASC";
                    foreach (DataRow dr in dt.DefaultView.ToTable().Rows)
                    {
                        string newWorkOrderNo = dr["WorkOrderNo"].ToString(),
                               newBatch = dr["Batch"].ToString(),
                               newStepNo = dr["StepNo"].ToString();
                        // For example, sorted rows (W1,1,A), (W1,1,B), (W1,2,A) and (W2,1,A) give
                        // W1 with batch 1 holding steps A and B and batch 2 holding step A, then
                        // W2 with batch 1 holding step A.
                        if (strWorkOrderNo != newWorkOrderNo)
                        {
                            // A new work order always opens a new batch and step, even if their
                            // values match the previous row. They belong to a different parent
                            // node. FormulaCode comes from the first row of the work order.
                            FarctionalModel = new FarctionalWeighingListModel(newWorkOrderNo, dr["FormulaCode"].ToString(), new List<FarctionalWeighingBatchModel>());
                            farctionalList.Add(FarctionalModel);
                            FarctionalBatchModel = new FarctionalWeighingBatchModel(int.Parse(dr["Batch"].ToString()), new List<FarctionalWeighingStepModel>());
                            FarctionalModel.FarctionalBatch.Add(FarctionalBatchModel);
                            FarctionalStepModel = new FarctionalWeighingStepModel(dr["StepNo"].ToString(), DateTime.Parse(dr["WeighTime"].ToString()), new List<FarctionalWeighingModel>());
                            FarctionalBatchModel.FarctionalStep.Add(FarctionalStepModel);
                            strWorkOrderNo = newWorkOrderNo;
                            strBatch = newBatch;
                            strStepNo = newStepNo;
                        }
                        else if (strBatch != newBatch)
                        {
                            // A new batch likewise always opens a new step. The Batch text must
                            // parse as an integer, or int.Parse throws.
                            FarctionalBatchModel = new FarctionalWeighingBatchModel(int.Parse(dr["Batch"].ToString()), new List<FarctionalWeighingStepModel>());
                            FarctionalModel.FarctionalBatch.Add(FarctionalBatchModel);
                            FarctionalStepModel = new FarctionalWeighingStepModel(dr["StepNo"].ToString(), DateTime.Parse(dr["WeighTime"].ToString()), new List<FarctionalWeighingModel>());
                            FarctionalBatchModel.FarctionalStep.Add(FarctionalStepModel);
                            strBatch = newBatch;
                            strStepNo = newStepNo;
                        }
                        else if (strStepNo != newStepNo)
                        {
                            // A step's WeighTime is taken from its first row after sorting, and
                            // later rows in the same step do not change it.
                            FarctionalStepModel = new FarctionalWeighingStepModel(dr["StepNo"].ToString(), DateTime.Parse(dr["WeighTime"].ToString()), new List<FarctionalWeighingModel>());
                            FarctionalBatchModel.FarctionalStep.Add(FarctionalStepModel);
                            strStepNo = newStepNo;
                        }
                        // Every row, the first of each group included, adds one weighed material
                        // to the current step.
                        WeighingModel = new FarctionalWeighingModel();
                        WeighingModel.MaterialNo = dr["MaterialNo"].ToString();
                        WeighingModel.MaterialName = dr["MaterialName"].ToString();
                        WeighingModel.WeighingValue = decimal.Parse(dr["WeighingValue"].ToString());
                        FarctionalStepModel.FarctionalWeighing.Add(WeighingModel);
                    }
                    RptFractionalWeighing.DataSource = farctionalList;
                    RptFractionalWeighing.DataBind();
                    lbRecord.ForeColor = System.Drawing.Color.Blue;
                    lblRecord.Visible = true;
                    // If the service returned as many rows as the limit, more rows may exist, so
                    // the read-more link is shown.
                    if (dt.Rows.Count >= RowNum)
                    {
                        lbReadMore.Visible = true;
                        // The number displayed counts work-order groups, not rows. For example, 30
                        // rows spread over 4 work orders display 4.
                        lbRecord.Text = Convert.ToString(farctionalList.Count);
                    }
                    else
                    {
                        lbReadMore.Visible = false;
                        lbRecord.Text = Convert.ToString(farctionalList.Count);
                    }
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "SetTitleClick();SetTxtReadOnly();HideFilterContent();", true);
                }
                else
                {
                    // When there are no rows, the repeater is cleared, the "no records" message
                    // from SysMsg is shown in black, and the filter panel stays open because
                    // HideFilterContent is not called.
                    RptFractionalWeighing.DataSource = null;
                    RptFractionalWeighing.DataBind();
                    lbRecord.ForeColor = System.Drawing.Color.Black;
                    lbRecord.Text = SysMsg.A0056;
                    lblRecord.Visible = false;
                    lbReadMore.Visible = false;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "SetTitleClick();SetTxtReadOnly();", true);
                }
                SetRepeaterLang(RptFractionalWeighing);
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
                // The query starts again from scratch with the larger limit, so the repeater is
                // rebuilt with all the rows up to the new limit.
                ViewState["RowNum"] = (int)ViewState["RowNum"] + 20;
                BindWeighingRecord();
                // BindWeighingRecord catches its own exceptions, so this scroll-to-footer script
                // is registered even if that query fails.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "GotoFooter();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        protected void RptFractionalWeighing1_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            try
            {
                // For each repeater item, language text is applied to the named template controls.
                RptTemplateControlLang(e, new List<string>() { "lbBatch", "lbStepNo", "lbWeightValue" });
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }
    }
}
