namespace AutoScaleWeb.ucControls
{
    public partial class ucAWorkOrderReport
    {
        protected global::System.Web.UI.WebControls.Label lblRepotTitle;
        protected global::System.Web.UI.UpdatePanel UpdatePanel;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
