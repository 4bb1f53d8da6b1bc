/*
 * Work order filter panel with a date range, a product number box and three state checkboxes;
 * clicking the query button raises the argument-less Query event. The host handler then reads
 * BeginDate, EndDate, ProductNo and ListState to build its search. On first load the range
 * defaults to the last seven days, and SetTxtReadOnly runs on the client both then and after each
 * query. Errors reopen the divFilter dialog over divMask and alert the encoded message.
 */
namespace AutoScaleWeb.m.uc
{
    using AutoScaleWeb.Common;
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucWorkOrderFilter : UserControl
    {
        private List<string> ltState = new List<string>();
        private DateTime? _BeginDate = null;
        private DateTime? _EndDate = null;
        protected Button btnQuery;
        protected CheckBox cbWoState1;
        protected CheckBox cbWoState2;
        protected CheckBox cbWoState3;
        protected Label lblBeginDate;
        protected Label lblEndDate;
        protected Label lblFilterTitle;
        protected Label lblProductNo;
        protected Label lblState;
        protected TextBox txtBeginDate;
        protected TextBox txtEndDate;
        protected TextBox txtProductNo;
        protected UpdatePanel ucUpdatePanel;

        public event ParamEventArgs Query;

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.Query != null)
                {
                    this.Query();
                }
                ScriptManager.RegisterStartupScript(this.ucUpdatePanel, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTxtReadOnly()", true);
            }
            catch (Exception exception)
            {
                ScriptManager.RegisterStartupScript(this.ucUpdatePanel, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "ShowDivAfterResponse('divFilter', 'divMask');alert('" + HttpUtility.JavaScriptStringEncode(exception.Message) + "');", true);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!base.IsPostBack)
                {
                    // Example: loaded on the 10th of a month, the boxes show the 3rd and the 10th,
                    // both in yyyy-MM-dd form.
                    this.txtBeginDate.Text = DateTime.Now.AddDays(-7.0).ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    ScriptManager.RegisterStartupScript(this.ucUpdatePanel, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "SetTxtReadOnly()", true);
                }
            }
            catch (Exception exception)
            {
                ScriptManager.RegisterStartupScript(this.ucUpdatePanel, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "ShowDivAfterResponse('divFilter', 'divMask');alert('" + HttpUtility.JavaScriptStringEncode(exception.Message) + "');", true);
            }
        }

        public DateTime? BeginDate
        {
            get
            {
                // The date text is joined with a midnight time and parsed, so the range starts at
                // the first second of the begin day. An empty box returns the field, which is null
                // unless an earlier read in this request set it. DateTime.Parse throws on text it
                // cannot read, and the exception goes to the caller.
                if (!string.IsNullOrEmpty(this.txtBeginDate.Text))
                {
                    this._BeginDate = new DateTime?(DateTime.Parse(string.Format("{0} 00:00:00", this.txtBeginDate.Text)));
                }
                return this._BeginDate;
            }
        }

        public DateTime? EndDate
        {
            get
            {
                if (!string.IsNullOrEmpty(this.txtEndDate.Text))
                {
                    // Appending 23:59:59 makes the end day inclusive, so anything on that day up
                    // to its last whole second falls inside the range.
                    this._EndDate = new DateTime?(DateTime.Parse(string.Format("{0} 23:59:59", this.txtEndDate.Text)));
                }
                return this._EndDate;
            }
        }

        public List<string> ListState
        {
            get
            {
                // Adds the WorkOrderState value for each ticked box in box order 1, 2, 3; with no
                // box ticked, the list is empty.
                if (this.cbWoState1.Checked)
                {
                    this.ltState.Add(WorkOrderState.UnProd);
                }
                if (this.cbWoState2.Checked)
                {
                    this.ltState.Add(WorkOrderState.Proding);
                }
                if (this.cbWoState3.Checked)
                {
                    this.ltState.Add(WorkOrderState.ProdEnd);
                }
                return this.ltState;
            }
        }

        public string ProductNo
        {
            get
            {
                return this.txtProductNo.Text.Trim();
            }
        }

        public delegate void ParamEventArgs();
    }
}
