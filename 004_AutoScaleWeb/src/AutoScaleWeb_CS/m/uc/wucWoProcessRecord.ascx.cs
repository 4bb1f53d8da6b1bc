/*
 * Shows process records: setting dtProcess binds RptProcess at once, then passes the bound
 * repeater to any RptBindCompleted subscriber. The property is write-only.
 */
namespace AutoScaleWeb.m.uc
{
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucWoProcessRecord : UserControl
    {
        protected Label lblProdParams;
        protected Repeater RptProcess;
        protected UpdatePanel ucUpdatePanel;

        public event ParamEventArgs RptBindCompleted;

        public DataTable dtProcess
        {
            set
            {
                this.RptProcess.DataSource = value;
                this.RptProcess.DataBind();
                if (this.RptBindCompleted != null)
                {
                    this.RptBindCompleted(this.RptProcess);
                }
            }
        }

        public delegate void ParamEventArgs(Repeater rpt);
    }
}
