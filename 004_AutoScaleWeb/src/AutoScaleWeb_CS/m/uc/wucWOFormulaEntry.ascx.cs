/*
 * Formula-entry list control: setting dtWOFormulaEntry binds RptWorkOrderEntry and raises
 * RptBindCompleted with it, and the select button raises the argument-less Select event. Title
 * reads and writes the heading label and trims the text on read.
 */
namespace AutoScaleWeb.m.uc
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucWOFormulaEntry : UserControl
    {
        protected Button btnSelect;
        protected Label lbTitle;
        protected Repeater RptWorkOrderEntry;
        protected UpdatePanel ucUpdatePanel;

        public event ParamEventArgs RptBindCompleted;

        public event ParamEventArgs2 Select;

        protected void btnSelect_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.Select != null)
                {
                    this.Select();
                }
            }
            catch (Exception exception)
            {
                // On an exception from the host's Select handler, this reopens the divEntry dialog
                // with the divMaskEntry mask (not the divMEntry pair) and alerts the encoded
                // message under a ticks-based key.
                ScriptManager.RegisterStartupScript(this.ucUpdatePanel, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "ShowDivAfterResponse('divEntry', 'divMaskEntry');alert('" + HttpUtility.JavaScriptStringEncode(exception.Message) + "');", true);
            }
        }

        public DataTable dtWOFormulaEntry
        {
            set
            {
                this.RptWorkOrderEntry.DataSource = value;
                this.RptWorkOrderEntry.DataBind();
                if (this.RptBindCompleted != null)
                {
                    this.RptBindCompleted(this.RptWorkOrderEntry);
                }
            }
        }

        public string Title
        {
            get
            {
                return this.lbTitle.Text.Trim();
            }
            set
            {
                this.lbTitle.Text = value;
            }
        }

        public delegate void ParamEventArgs(Repeater rpt);

        public delegate void ParamEventArgs2();
    }
}
