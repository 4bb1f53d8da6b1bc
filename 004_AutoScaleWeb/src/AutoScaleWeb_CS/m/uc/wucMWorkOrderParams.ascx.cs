/*
 * Binds work order parameters to RptMWoParams when dtMWorkOrderParams is set, then raises
 * MRptBindCompleted (note the M prefix) with the bound repeater.
 */
namespace AutoScaleWeb.m.uc
{
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucMWorkOrderParams : UserControl
    {
        protected Label lblProdParams;
        protected Repeater RptMWoParams;
        protected UpdatePanel ucUpdatePanel;

        public event ParamEventArgs MRptBindCompleted;

        public DataTable dtMWorkOrderParams
        {
            set
            {
                this.RptMWoParams.DataSource = value;
                this.RptMWoParams.DataBind();
                if (this.MRptBindCompleted != null)
                {
                    this.MRptBindCompleted(this.RptMWoParams);
                }
            }
        }

        public delegate void ParamEventArgs(Repeater rpt);
    }
}
