/*
 * Queries alarm records for the current machine by group and time window, showing them a few rows
 * at a time. The window starts as today from 00:00 to 23:59. A date-range choice can widen it back
 * by several days, and a shift choice can narrow it to minute offsets from the stored range start.
 * ViewState keeps the range start, the shift table and the row count asked for, which starts at 5
 * and grows by 5 with each Read More. The row count returned, compared with the count asked for,
 * decides whether Read More stays visible.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
using System.Linq;
using System.Drawing;
using Newtonsoft.Json;
using System.Web.UI.DataVisualization.Charting;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_Rpt_ErrorLog : page_template.mBasePage
    {
        #region==============Page_Event==========

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    // The range start is kept apart from the textbox, so shift offsets are always
                    // added to midnight of the range start and not to a time a shift choice has
                    // already set.
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    BindErrorGroup();
                    BindDateRange();
                    BindShiftEntry();
                    // Initial page size; lbReadMore_Click increases it and BindAlarmRecord casts
                    // it back to int.
                    ViewState["RowNum"] = 5;
                    // The client scripts rewire title clicks and make the date boxes read-only
                    // after the page renders.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly()", true);
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The selected value is a count of days that includes today. For example, 3 sets
                // From to two days ago at 00:00 and To to today at 23:59.
                int dateNum = int.Parse(ddlDateRange.SelectedValue.ToString());
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(dateNum - 1)).Date.ToString("yyyy-MM-dd 00:00");
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");
                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        protected void ddlShiftEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The shift table exists only after BindShiftEntry has run on the first request.
                if (ViewState["ShiftEntryInfo"] == null)
                { return; }

                DataTable dt = (DataTable)ViewState["ShiftEntryInfo"];
                // The value "0" is treated as no shift and leaves the times unchanged.
                if (dt.Rows.Count > 0 && ddlShiftEntry.SelectedValue.ToString() != "0")
                {
                    int cmbShiftEntryValue = Convert.ToInt32(ddlShiftEntry.SelectedValue.ToString());
                    // Field<Int64> needs the id column to be Int64, which is how Json.NET types
                    // whole-number columns when it builds a DataTable.
                    var ResultS = dt.AsEnumerable().Where(r => r.Field<Int64>("id") == cmbShiftEntryValue);
                    if (ResultS != null && ResultS.ToList().Count > 0)
                    {
                        Int64 StartTime = 0;
                        StartTime = ResultS.FirstOrDefault().Field<Int64>("StartTimeMinutes");

                        Int64 EndTime = 0;
                        EndTime = ResultS.FirstOrDefault().Field<Int64>("EndTimeMinutes");

                        // Both ends are offsets in minutes from the stored range start. For
                        // example, 480 and 1200 give 08:00 to 20:00 on that day.
                        txtWeighTimeTo.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes(EndTime).ToString("yyyy-MM-dd HH:mm"); 

                        txtWeighTimeFrom.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes(StartTime).ToString("yyyy-MM-dd HH:mm");

                    }


                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        public void BindErrorGroup()
        {
            try
            {
                DataTable dtGroupCode = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWords("AlarmGroup", 4));

                // A blank row is inserted first, so the list opens with an entry that has no group
                // text.
                DataRow dr = dtGroupCode.NewRow();
                dtGroupCode.Rows.InsertAt(dr, 0);

                ddlErrorGroup.DataTextField = "WordName";
                ddlErrorGroup.DataValueField = "WordCode";
                ddlErrorGroup.DataSource = dtGroupCode;
                ddlErrorGroup.DataBind();
            }
            catch
            {
                throw;
            }
        }
        public void BindDateRange()
        {
            try
            {
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetWords("DateRange", 3));
                ddlDateRange.DataTextField = "WordName";
                ddlDateRange.DataValueField = "WordCode";
                ddlDateRange.DataSource = dt;
                ddlDateRange.DataBind();
            }
            catch
            {
                throw;
            }
        }
        public void BindShiftEntry()
        {
            try
            {
                // The table is kept in ViewState, so the shift change handler can look up minute
                // offsets without calling the service again.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetShiftEntryByDate(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));

                ViewState["ShiftEntryInfo"] = dt;
                ddlShiftEntry.DataTextField = "ShiftName";
                ddlShiftEntry.DataValueField = "id";
                ddlShiftEntry.DataSource = dt;
                ddlShiftEntry.DataBind();
            }
            catch
            {
                throw;
            }
        }
      
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                BindAlarmRecord();
            }
            catch (Exception ex)
            { ShowMsgbox(ex.Message, UpdatePanel1, ""); }
        }
        public void BindAlarmRecord()
        {
            try
            {
                DateTime from_time = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime to_time = Convert.ToDateTime(txtWeighTimeTo.Text);
                string alarmgroup = ddlErrorGroup.SelectedValue == null ? "" : ddlErrorGroup.SelectedValue.ToString();
                // The row count asked for is passed to the service as the most rows to return.
                int rownum = (int)ViewState["RowNum"];
                DataTable dtAlarmRecord = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetAlarmLog2(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), from_time, to_time, alarmgroup, rownum));
                RptAlarm.DataSource = dtAlarmRecord;
                RptAlarm.DataBind();
                SetRepeaterLang(RptAlarm);
                if (dtAlarmRecord.Rows.Count > 0)
                {
                    // A full page (as many rows as asked for) means more rows may exist, so Read
                    // More is shown. For example, asking for 10 and getting 10 shows it, while
                    // getting 7 hides it.
                    if (dtAlarmRecord.Rows.Count == rownum)
                    {
                        lbRecord.ForeColor = Color.Blue;
                        lbReadMore.Visible = true;
                        lblRecord.Visible = true;
                        lbRecord.Text = Convert.ToString(dtAlarmRecord.Rows.Count);
                    }
                    else
                    {
                        lbReadMore.Visible = false;
                        lbRecord.Text = Convert.ToString(dtAlarmRecord.Rows.Count);
                    }
                    // A new GUID key keeps each registration unique, and with results the filter
                    // area is collapsed.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "SetTitleClick();SetTxtReadOnly();HideFilterContent();", true);
                }
                else
                {
                    lbRecord.ForeColor = Color.Black;
                    // With no rows, the label shows the system's no-record message in black, and
                    // both the count caption and Read More are hidden.
                    lbRecord.Text = SysMsg.A0056;
                    lblRecord.Visible = false;
                    lbReadMore.Visible = false;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "SetTitleClick();SetTxtReadOnly();", true);
                }
            }

            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        protected void lbReadMore_Click(object sender, EventArgs e)
        {
            try
            {
                // Each click asks for 5 more rows and requeries from the start, then scrolls the
                // client to the footer.
                ViewState["RowNum"] = (int)ViewState["RowNum"] + 5;
                BindAlarmRecord();
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "GotoFooter();", true);
            }
            catch (Exception ex)
            { ShowMsgbox(ex.Message, UpdatePanel1, ""); }
        }


    }
}
