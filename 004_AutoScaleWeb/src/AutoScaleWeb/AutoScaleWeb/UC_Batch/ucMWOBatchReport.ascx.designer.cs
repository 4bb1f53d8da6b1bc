namespace AutoScaleWeb.ucControls
{
    public partial class ucMWOBatchReport
    {
        protected global::System.Web.UI.WebControls.Label lblRepotTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanel;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
