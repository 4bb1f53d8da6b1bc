/*
 * Shows alarm records: setting dtAlarm binds RptWoAlarm at once, then passes the bound repeater to
 * any RptBindCompleted subscriber. The property is write-only.
 */
namespace AutoScaleWeb.m.uc
{
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucWoAlarmRecord : UserControl
    {
        protected Label lblWoAlarm;
        protected Repeater RptWoAlarm;
        protected UpdatePanel ucUpdatePanel;

        public event ParamEventArgs RptBindCompleted;

        public DataTable dtAlarm
        {
            set
            {
                this.RptWoAlarm.DataSource = value;
                this.RptWoAlarm.DataBind();
                if (this.RptBindCompleted != null)
                {
                    this.RptBindCompleted(this.RptWoAlarm);
                }
            }
        }

        public delegate void ParamEventArgs(Repeater rpt);
    }
}
