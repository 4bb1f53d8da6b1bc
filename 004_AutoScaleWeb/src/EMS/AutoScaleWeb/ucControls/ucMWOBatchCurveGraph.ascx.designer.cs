namespace AutoScaleWeb.ucControls
{
    public partial class ucMWOBatchCurveGraph
    {
        protected global::System.Web.UI.WebControls.Label lblRepotTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanel;

        protected global::System.Web.UI.WebControls.HiddenField hidWorkOrderNo;

        protected global::System.Web.UI.WebControls.HiddenField hidBatch;

        protected global::System.Web.UI.WebControls.HiddenField hidFCode;

        protected global::System.Web.UI.WebControls.HiddenField hidFName;

        protected global::System.Web.UI.WebControls.LinkButton btnMessage;

        protected global::System.Web.UI.WebControls.Button btnExport;

        protected global::System.Web.UI.WebControls.CheckBox chkPressure;

        protected global::System.Web.UI.WebControls.CheckBox chkSpeed;

        protected global::System.Web.UI.WebControls.CheckBox chkTemperature;

        protected global::System.Web.UI.WebControls.CheckBox chkPower;

        protected global::System.Web.UI.WebControls.CheckBox chkCurrent;

        protected global::System.Web.UI.WebControls.Label lblMomentSelect;

        protected global::System.Web.UI.WebControls.Button btnSubtract;

        protected global::System.Web.UI.WebControls.TextBox txtCurrentCursorX;

        protected global::System.Web.UI.WebControls.Label lblTotal;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.DataVisualization.Charting.Chart chartCurveGraph;
    }
}
