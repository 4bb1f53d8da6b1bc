/*
 * Lists alarm log entries for the session's machine, filtered by alarm group and time span, a few
 * rows at a time. First load sets today's bounds, binds the alarm-group, date-range and shift
 * lists, and sets RowNum to 5. The shift list can then narrow the boxes to one shift of the span's
 * first day. The query button and the read-more link both go through BindAlarmLog, which asks the
 * service for at most RowNum rows and rebinds RptAlarm; read more grows RowNum by 5 and fetches
 * again. The three bind helpers rethrow, so their errors surface through the Page_Load catch.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AutoScaleWeb.Common;
using Newtonsoft.Json;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_ErrorLog : AutoScaleWeb.page_template.mBasePage
    {
        #region 事件
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                    ViewState["IsFirstQueryFlag"] = true;

                    // These binds run in order. An exception in any of them skips the rest,
                    // including setting RowNum, which BindAlarmLog later casts with (int).
                    this.BindErrorGroup();
                    this.BindDateRange();
                    this.BindShiftEntry();
                    // This is the page size for BindAlarmLog, and lbReadMore_Click adds 5 to it on
                    // each click.
                    ViewState["RowNum"] = 5; //每次讀取數量
 
                    //加入GetTitleClick!!
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel ), DateTime.Now.Ticks.ToString (), "SetTitleClick();SetTxtReadOnly()", true);
                    
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            } 
        }
        #endregion

        #region 組合選項/物件 控制過濾條件
        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int days = int.Parse(ddlDateRange.SelectedValue.ToString());
                // For 7 days, AddDays(-6) puts the start six days back at 00:00, so the span
                // covers today and the six days before it.
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(days-1)).Date.ToString("yyyy-MM-dd 00:00");
                // Tomorrow's midnight less one second is still today, and the literal "23:59" in
                // the format sets the shown time.
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");
                // WeighFromDate is the base that ddlShiftEntry_SelectedIndexChanged adds shift
                // minutes to, so changing the range also moves the day a shift applies to.
                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                 
            }
            catch (Exception ex)
            {

                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 換班記錄時段改變
        /// </summary>
        protected void ddlShiftEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // If no shift table is stored, because BindShiftEntry never ran or threw, the
                // handler does nothing.
                if (ViewState["ShiftEntryInfo"] == null) return;

               DataTable dt = (DataTable)ViewState["ShiftEntryInfo"];

               // An empty table or the value "0" leaves the boxes as they are.
               if (dt.Rows.Count > 0 && ddlShiftEntry.SelectedValue.ToString() != "0")
                   {
                       int cmbShiftEntryValue = Convert.ToInt32(ddlShiftEntry.SelectedValue.ToString());
                       // Field<long> expects Int64 columns, which is how Json.NET types whole
                       // numbers when it builds the DataTable.
                       var m = from q in dt.AsEnumerable()
                               where q.Field<long>("id") == cmbShiftEntryValue
                               select q;

                       if (m != null && m.ToList().Count > 0)
                       {
                           // 防呆 
                           long ljIDex = 0;
                           // Shift bounds are minutes counted from midnight of the stored start
                           // day.
                           ljIDex = m.FirstOrDefault().Field<long>("StartTimeMinutes");
                           long ljID = 0;
                           ljID = m.FirstOrDefault().Field<long>("EndTimeMinutes");

                             // With WeighFromDate at midnight, StartTimeMinutes 480 and
                             // EndTimeMinutes 1200 give 08:00 to 20:00 of that day. An end past
                             // 1440 minutes lands on the next day. Unlike the literal formats
                             // above, "HH:mm" here prints the real time.
                             txtWeighTimeFrom.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes(ljIDex).ToString("yyyy-MM-dd HH:mm");
                             txtWeighTimeTo.Text = Convert.ToDateTime(ViewState["WeighFromDate"].ToString()).AddMinutes(ljID).ToString("yyyy-MM-dd HH:mm");
                       }
                   }
             }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            } 
        }
        #endregion

        #region 按鈕控制項

        protected void btnQuery_Click(object sender, EventArgs e)
        {
         try
            {
                this.BindAlarmLog();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            } 
        }

        #endregion 


        #region trigger function
        public void BindErrorGroup()
        {
             try {
                
                // The group list shows WordName and carries WordCode as its value. The catch only
                // rethrows, leaving handling to the caller.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetWords("AlarmGroup",4));

                // The new row holds no values, so it binds as a blank first item, and selecting it
                // sends an empty group to the service.
                DataRow dr = dt.NewRow();//此時created的datarow會有Table.columns.count....等的屬性
                dt.Rows.InsertAt(dr, 0);//插入到第一筆的位置

                this.ddlErrorGroup.DataTextField = "WordName";
                this.ddlErrorGroup.DataValueField = "WordCode";
                this.ddlErrorGroup.DataSource = dt;
                this.ddlErrorGroup.DataBind();
                
              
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
                // The list shows WordName and carries WordCode, which
                // ddlDateRange_SelectedIndexChanged parses as a day count.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetWords("DateRange", 3));

                this.ddlDateRange.DataTextField = "WordName";
                this.ddlDateRange.DataValueField = "WordCode";
                this.ddlDateRange.DataSource = dt;
                this.ddlDateRange.DataBind();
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
                // The shift table is kept in ViewState so the shift handler can look up minute
                // bounds by id on later postbacks without calling the service again.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetShiftEntryByDate(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));
                ViewState["ShiftEntryInfo"] = dt;
                this.ddlShiftEntry.DataTextField = "ShiftName";
                this.ddlShiftEntry.DataValueField = "id";
                this.ddlShiftEntry.DataSource = dt;
                this.ddlShiftEntry.DataBind();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 查詢報警紀錄
        /// </summary>
        public void BindAlarmLog()
        {
            try
            {
                DateTime date1 = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime date2 = Convert.ToDateTime(txtWeighTimeTo.Text);
                // An empty value, from the blank first item, is passed on as an empty string.
                string alarmgrp = ddlErrorGroup.SelectedValue == null ? "" : ddlErrorGroup.SelectedValue.ToString();
                int rowNum = (int)ViewState["RowNum"];
                // rowNum caps the rows returned. It is not reset by a new query, so a later query
                // keeps the limit reached by earlier read-more clicks.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetAlarmLog2(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), date1, date2, alarmgrp, rowNum ));

                RptAlarm.DataSource = dt;
                RptAlarm.DataBind();
                SetRepeaterLang(RptAlarm);

                if (dt.Rows.Count > 0)
                {
                    // A full page means more rows may exist. With RowNum at 5, five rows show the
                    // link and three hide it. If exactly five exist, the next click asks for 10,
                    // gets 5 and hides the link.
                    if (dt.Rows.Count == rowNum) //for displying the "read more" link. if record count == row number of each reading.
                    {
                        lbRecord.ForeColor = System.Drawing.Color.Blue;
                        lbReadMore.Visible = true;
                        lblRecord.Visible = true;
                        lbRecord.Text = Convert.ToString(dt.Rows.Count);
                    }
                    else
                    { lbReadMore.Visible = false; lbRecord.Text = Convert.ToString(dt.Rows.Count); }
                      
                    //count rows and display in cmd btn below title bar:
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "SetTitleClick();SetTxtReadOnly();HideFilterContent();", true);

                }
                else
                {
                    // With no rows, the count label shows SysMsg.A0056 in black and both the
                    // record label and the read-more link are hidden.
                    lbRecord.ForeColor = System.Drawing.Color.Black;
                    lbRecord.Text = SysMsg.A0056;
                    lblRecord.Visible = false;
                    lbReadMore.Visible = false;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();", true);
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
                // Grows the limit before rebinding, so successive clicks ask for 10, 15, 20 rows
                // and so on.
                ViewState["RowNum"] = (int)ViewState["RowNum"] + 5;
                BindAlarmLog();
                // Registered after the rebind, so GotoFooter runs on the client once the longer
                // list has been sent.
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "GotoFooter();", true);


            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        #endregion




    }
}
