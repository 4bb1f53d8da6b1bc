namespace AutoScaleWeb.ucControls
{
    public partial class ucMWOBatchCurveComparison
    {
        protected global::System.Web.UI.WebControls.Label lblCurveComparisonTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanel;

        protected global::System.Web.UI.WebControls.HiddenField hidWorkOrderNo1;

        protected global::System.Web.UI.WebControls.HiddenField hidBatch1;

        protected global::System.Web.UI.WebControls.HiddenField hidFCode1;

        protected global::System.Web.UI.WebControls.HiddenField hidFName1;

        protected global::System.Web.UI.WebControls.HiddenField hidWorkOrderNo2;

        protected global::System.Web.UI.WebControls.HiddenField hidBatch2;

        protected global::System.Web.UI.WebControls.HiddenField hidFCode2;

        protected global::System.Web.UI.WebControls.HiddenField hidFName2;

        protected global::System.Web.UI.WebControls.HiddenField hidCurveType;

        protected global::System.Web.UI.WebControls.HiddenField hidCurveTypeText;

        protected global::System.Web.UI.WebControls.Button btnExport;

        protected global::System.Web.UI.WebControls.Label lblMomentSelect;

        protected global::System.Web.UI.WebControls.Button btnSubtract;

        protected global::System.Web.UI.WebControls.TextBox txtCurrentCursorX;

        protected global::System.Web.UI.WebControls.Label lblTotal;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.DataVisualization.Charting.Chart chartCurveGraph;
    }
}
