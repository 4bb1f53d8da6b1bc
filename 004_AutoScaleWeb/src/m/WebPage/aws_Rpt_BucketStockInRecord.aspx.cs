/*
 * Lists stock-in records for the session's machine, filtered by material number and time span, a
 * few rows at a time. First load sets today's bounds, binds the date-range list and sets the page
 * size in ViewState["RowNum"] to 5. The query button and the read-more link both go through
 * BindStockInRecord, which asks the service for at most RowNum rows and binds them straight to
 * RptBucketStockIn. Read more grows RowNum by 5 and fetches the whole longer list again rather
 * than appending to it. Each handler shows its exceptions through ShowMsgbox on UpdatePanel1.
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
    public partial class aws_Rpt_BucketStockInRecord : AutoScaleWeb.page_template.mBasePage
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
                    // BindStockInRecord and lbReadMore_Click both cast this with (int), so it has
                    // to be set here on first load before any query runs.
                    ViewState["RowNum"] = 5; //每次讀取數量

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
                // For 7 days, AddDays(-6) moves the start six days back at 00:00, so the span
                // covers today and the six days before it.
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
                this.BindStockInRecord();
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
        /// 進斗明細查詢
        /// </summary>
        public void BindStockInRecord()
        {
            try
            {
                DateTime date1 = Convert.ToDateTime(txtWeighTimeFrom.Text);
                DateTime date2 = Convert.ToDateTime(txtWeighTimeTo.Text);
                // This is the current row limit: 5 at first, plus 5 for every read-more click.
                int rowNum = (int)ViewState["RowNum"];
                // The material filter is trimmed before it is sent. RowNum is not reset by a new
                // query, so a later query keeps the limit reached by earlier read-more clicks.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetStockInRecord2(Mtd.BU_Code, Convert.ToInt32(Convert.ToInt32(Convert.ToInt32(Session["MachineID"]))), txtMaterialNo.Text.Trim(), date1, date2, rowNum ));

                RptBucketStockIn.DataSource = dt;
                RptBucketStockIn.DataBind();

                SetRepeaterLang(RptBucketStockIn);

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
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "SetTitleClick();SetTxtReadOnly();", true);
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
                BindStockInRecord();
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
