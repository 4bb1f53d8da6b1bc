/*
 * Lists empty-bucket scale check results for the session's machine over a time span as a two-level
 * tree. First load sets today's bounds and binds the date-range list, and the date-range handler
 * rewrites the boxes. The query button calls BindEmptyBucketCheckScaleRecord, which fetches the
 * rows and folds them into AlarmListModel groups per EndTime. Each of those holds
 * AlarmScaleNoModel groups per ScaleNo, and each scale group holds StandardValue/RealValue
 * entries. The tree binds to RptEmptyBucket, and Rptsub_ItemDataBound passes label ids for each
 * bound nested item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using Newtonsoft.Json;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_EmptyBucketCheckScaleRecord : AutoScaleWeb.page_template.mBasePage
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
                    this.BindDateRange();
                    
                    //加入GetTitleClick!!
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();", true);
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
                // The value is the WordCode of the chosen item and must parse as a whole number of
                // days, or the catch shows the error.
                int days = int.Parse(ddlDateRange.SelectedValue.ToString());
                // For 3 days, AddDays(-2) puts the start two days back at 00:00, so the span
                // covers today and the two days before it.
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(days-1)).Date.ToString("yyyy-MM-dd 00:00");
                // Tomorrow's midnight less one second is still today, and the literal "23:59" in
                // the format sets the shown time.
                txtWeighTimeTo.Text = DateTime.Now.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd 23:59");
                ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
                 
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
                this.BindEmptyBucketCheckScaleRecord();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            } 
        }
        #endregion

        #region trigger function

        public void BindDateRange()
        {
            try
            {
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetWords("DateRange", 3));

                this.ddlDateRange.DataTextField = "WordName";
                this.ddlDateRange.DataValueField = "WordCode";
                this.ddlDateRange.DataSource = dt;
                this.ddlDateRange.DataBind();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 空桶檢秤紀錄
        /// </summary>
        public void BindEmptyBucketCheckScaleRecord()
        {
            try
            {
                DateTime date1 = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime date2 = Convert.ToDateTime(txtWeighTimeTo.Text);
                // Convert.ToInt32 gives 0 when the session holds no MachineID. The rows must
                // arrive ordered by EndTime and then by ScaleNo for the grouping below to merge
                // them.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetScaleCheckRecord(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), date1, date2));
                IList<AlarmListModel> rptSource = new List<AlarmListModel>();
                AlarmListModel emptyAlarm = null;
                AlarmScaleNoModel emptyAlarmScale = null;
                // These track the EndTime and ScaleNo of the open groups. Only a change from the
                // previous row opens a new group, so non-adjacent repeats form separate groups.
                string endTime="";
                var tempScale = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    string datestr = dr["EndTime"].ToString();
                    int scaleNo = int.Parse(dr["ScaleNo"].ToString());
                    // EndTime is compared as text, so the same time written two different ways
                    // would open two groups.
                    if (endTime != datestr)
                    {
                        // Tolerance comes from the first row of each EndTime group, and later rows
                        // with the same EndTime don't change it.
                        emptyAlarm = new AlarmListModel(dr["Tolerance"].ToString(), datestr, new List<AlarmScaleNoModel>());
                        rptSource.Add(emptyAlarm);

                        // A new EndTime group always starts a new scale group too, and tempScale
                        // is reset so the next row is compared with this scale.
                        emptyAlarmScale = new AlarmScaleNoModel(scaleNo, new List<AlarmModel>());
                        emptyAlarm.BucketScaleNo.Add(emptyAlarmScale);

                        endTime = datestr;
                        tempScale = scaleNo;
                    }
                    else
                    {
                        // Within one EndTime, rows (T1,1), (T1,1), (T1,2) give scale 1 with two
                        // entries and scale 2 with one.
                        if (tempScale != scaleNo)
                        {
                            emptyAlarmScale = new AlarmScaleNoModel(scaleNo, new List<AlarmModel>());
                            emptyAlarm.BucketScaleNo.Add(emptyAlarmScale);

                            tempScale = scaleNo;
                        }
                    }

                    // Each row becomes exactly one entry under the open scale group. A blank or
                    // unparsable value makes decimal.Parse throw, and the whole bind stops in the
                    // catch.
                    AlarmModel emptyBucket = new AlarmModel();
                    emptyBucket.StandardValue = decimal.Parse(dr["StandardValue"].ToString());
                    emptyBucket.RealValue = decimal.Parse(dr["RealValue"].ToString());

                    emptyAlarmScale.EntryBucket.Add(emptyBucket);
                }


                RptEmptyBucket.DataSource = rptSource;
                RptEmptyBucket.DataBind();

                // The count shown is the number of EndTime groups, not of rows or scales.
                if (rptSource.Count > 0)
                {
                    lbRecord.ForeColor = System.Drawing.Color.Blue;
                    lbRecord.Text = Convert.ToString(rptSource.Count);
                    lblRecord.Visible = true;

                    // The tick-based key keeps each registration distinct. When there are results,
                    // the filter content is hidden too.
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();HideFilterContent();", true);
                }
                else
                {
                    lbRecord.ForeColor = System.Drawing.Color.Black;
                    // With no groups, the count label shows SysMsg.A0056 in black and the record
                    // label is hidden.
                    lbRecord.Text = SysMsg.A0056;
                    lblRecord.Visible = false;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();", true);
                }
            }
            catch (Exception ex)
            {

                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        #endregion

        /// <summary>
        /// For each bound item, passes the scale number, standard value and real value label ids to
        /// RptTemplateControlLang. Its own try shows any error as a message.
        /// </summary>
        protected void Rptsub_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            try
            {
                List<string> additionList = new List<string> { "lbScaleNo", "lbStandardValue", "lbRealValue" };
                RptTemplateControlLang(e, additionList);
            }
            catch (Exception ex)
            {
         
                ShowMsgbox(ex.Message, UpdatePanel1);
            }

        }


    }
}
