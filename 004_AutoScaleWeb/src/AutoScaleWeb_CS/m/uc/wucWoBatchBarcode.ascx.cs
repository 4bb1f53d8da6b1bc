/*
 * Shows batch trace rows: setting dtWoTrace binds RptWoTrace at once, then passes the bound
 * repeater to any RptBindCompleted subscriber. The property is write-only.
 */
namespace AutoScaleWeb.m.uc
{
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucWoBatchBarcode : UserControl
    {
        protected Label lblWoBatchTrace;
        protected Repeater RptWoTrace;
        protected UpdatePanel ucUpdatePanel;

        public event ParamEventArgs RptBindCompleted;

        public DataTable dtWoTrace
        {
            set
            {
                this.RptWoTrace.DataSource = value;
                this.RptWoTrace.DataBind();
                if (this.RptBindCompleted != null)
                {
                    this.RptBindCompleted(this.RptWoTrace);
                }
            }
        }

        public delegate void ParamEventArgs(Repeater rpt);
    }
}
