/*
 * User control that binds a process DataTable to its repeater when dtProcess is set, then raises
 * RptBindCompleted with that repeater so the host can work on the freshly bound items.
 */
namespace AutoScaleWeb.m.uc
{
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucFormulaProcess : UserControl
    {
        protected Label lblProdParams;
        protected Repeater RptProcessEntry;
        protected UpdatePanel ucUpdatePanel;

        public event ParamEventArgs RptBindCompleted;

        public DataTable dtProcess
        {
            set
            {
                this.RptProcessEntry.DataSource = value;
                this.RptProcessEntry.DataBind();
                if (this.RptBindCompleted != null)
                {
                    this.RptBindCompleted(this.RptProcessEntry);
                }
            }
        }

        public delegate void ParamEventArgs(Repeater rpt);
    }
}
