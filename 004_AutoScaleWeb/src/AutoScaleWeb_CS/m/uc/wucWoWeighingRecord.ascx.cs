/*
 * Weighing record list: setting dtWoWeighing binds RptWoWeighing, ticks each row's error checkbox
 * from a hidden flag, and only then raises RptBindCompleted.
 */
namespace AutoScaleWeb.m.uc
{
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucWoWeighingRecord : UserControl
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
                // Items holds only the data rows, not the header or footer. A row is ticked only
                // when hidError holds exactly "1"; "0", empty or any other value leaves it
                // unticked, and rows that lack either control are skipped. This runs before the
                // event, so subscribers see the final state.
                foreach (RepeaterItem item in this.RptWoWeighing.Items)
                {
                    CheckBox box = (CheckBox) item.FindControl("cbError");
                    if (box != null)
                    {
                        HiddenField field = (HiddenField) item.FindControl("hidError");
                        if (field != null)
                        {
                            bool isError = field.Value == "1";
                            box.Checked = isError;
                        }
                    }
                }
                if (this.RptBindCompleted != null)
                {
                    this.RptBindCompleted(this.RptWoWeighing);
                }
            }
        }

        public delegate void ParamEventArgs(Repeater rpt);
    }
}
