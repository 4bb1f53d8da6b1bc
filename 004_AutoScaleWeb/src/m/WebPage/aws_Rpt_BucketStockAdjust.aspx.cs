/*
 * Lists bucket stock adjustments for the session's machine over a chosen time span, grouped by
 * material. On first load the from/to boxes get today's bounds and the date-range list is bound
 * from the word service. Choosing a range rewrites both boxes. The query button calls
 * BindAdjustmentRecord, which reads those boxes, fetches the rows and binds the grouped result to
 * RptBucketAdjust. Each handler catches its own exceptions and shows the message through
 * ShowMsgbox on UpdatePanel1.
 */
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_BucketStockAdjust : AutoScaleWeb.page_template.mBasePage
    {
        #region 事件
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // The digits in these format strings are literal, so the boxes read 00:00 and
                    // 23:59 of today whatever the current time is.
                    txtWeighTimeFrom.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
                    txtWeighTimeTo.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");
                    // The start text is also kept in ViewState so it survives postbacks, and the
                    // range handler keeps it in step with the box.
                    ViewState["WeighFromDate"] = txtWeighTimeFrom.Text;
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

        public void BindDateRange() 
        {
            try {
                // The list shows WordName and carries WordCode as its value, which
                // ddlDateRange_SelectedIndexChanged parses as a day count.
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
        protected void ddlDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A non-numeric WordCode makes int.Parse throw, and the catch shows a message with
                // both boxes unchanged.
                int days = int.Parse(ddlDateRange.SelectedValue.ToString());
                // The span ends today and covers the chosen number of days: for 7, AddDays(-6)
                // puts the start six days back at 00:00, and for 1 the start is today.
                txtWeighTimeFrom.Text = DateTime.Now.AddDays(-(days-1)).Date.ToString("yyyy-MM-dd 00:00");
                // Tomorrow's midnight less one second is still today, and the literal "23:59" in
                // the format then fixes the shown time.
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
                this.BindAdjustmentRecord();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            } 
        }
        #endregion

        #region trigger function

        public void BindAdjustmentRecord()
        {
            try
            {
                // The boxes are parsed as typed, so text Convert.ToDateTime cannot read throws and
                // ends in the message box below.
                DateTime date1 = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime date2 = Convert.ToDateTime(txtWeighTimeTo.Text);
                // Convert.ToInt32 yields 0 when the session holds no MachineID.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetAdjustmentRecord(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), date1, date2));
                IList<BucketStockAdjustListModel> rptSource = new List<BucketStockAdjustListModel>();
                BucketStockAdjustListModel bucketAdjustmentRecord = null;
                // Holds the MaterialNo of the open group. Only adjacent rows are merged, so rows
                // must arrive sorted by material: A, A, B, A gives three groups.
                string materialno = "";
                foreach (DataRow dr in dt.Rows)
                {
                    string materialNo = dr["MaterialNo"].ToString();
                    if (materialno != materialNo)
                    {
                        // The group takes the BucketNo of its first row only. Later rows of the
                        // same material add entries but never change it.
                        bucketAdjustmentRecord = new BucketStockAdjustListModel(materialNo,dr["MaterialNo"].ToString(), dr["BucketNo"].ToString(), new List<BucketStockAdjustModel>());
                        rptSource.Add(bucketAdjustmentRecord);
                        materialno = materialNo;
                    }

                    // Each row, including the one that opened a group, becomes one Qty/AdjustTime
                    // entry. An empty or unparsable cell makes the parse throw, and the whole bind
                    // stops in the catch.
                    BucketStockAdjustModel emptyBucket = new BucketStockAdjustModel();
                    emptyBucket.Qty = decimal.Parse(dr["Qty"].ToString());
                    emptyBucket.AdjustTime = Convert.ToDateTime(dr["AdjustTime"].ToString());

                    bucketAdjustmentRecord.BucketStockAdjust.Add(emptyBucket);
                }


                RptBucketAdjust.DataSource = rptSource;
                RptBucketAdjust.DataBind();

                // The count shown is the number of material groups, not of rows.
                if (rptSource.Count > 0)
                {
                    lbRecord.ForeColor = System.Drawing.Color.Blue;
                    lbRecord.Text = Convert.ToString(rptSource.Count);
                    lblRecord.Visible = true;

                    // The tick-based key keeps each startup script registration distinct so it is
                    // not dropped as a repeat. When there are results, the filter content is
                    // hidden as well.
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();HideFilterContent();", true);
                }
                else
                {
                    lbRecord.ForeColor = System.Drawing.Color.Black;
                    lbRecord.Text = SysMsg.A0056;
                    lblRecord.Visible = false;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetTxtReadOnly();", true);
                }
                // Called after DataBind, once the repeater holds its new items.
                SetRepeaterLang(RptBucketAdjust);
            }
            catch (Exception ex)
            {

                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        #endregion
        /// <summary>
        /// For each bound item, passes the ids of the Qty and adjust-time labels to
        /// RptTemplateControlLang.
        /// </summary>
        protected void RptBucketAdjust2_ItemDataBound1(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            List<string> additionList = new List<string> { "lblQty", "lbAdjustTime" };
            RptTemplateControlLang(e,additionList);
        }



    }
}
