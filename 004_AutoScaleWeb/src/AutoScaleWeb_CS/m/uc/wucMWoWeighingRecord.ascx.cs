/*
 * Shows weighing records: assigning dtWoWeighing binds RptWoWeighing straight away and then passes
 * the bound repeater to RptBindCompleted subscribers. There is no getter.
 */
namespace AutoScaleWeb.m.uc
{
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucMWoWeighingRecord : UserControl
    {
        protected Label lblWoWeighing;
        protected Repeater RptWoWeighing;
        protected UpdatePanel ucUpdatePanel;

        public event ParamEventArgs RptBindCompleted;

        public DataTable dtWoWeighing
        {
            set
            {
                this.RptWoWeighing.DataSource = value;
                this.RptWoWeighing.DataBind();
                if (this.RptBindCompleted != null)
                {
                    this.RptBindCompleted(this.RptWoWeighing);
                }
            }
        }

        public delegate void ParamEventArgs(Repeater rpt);
    }
}
