namespace AutoScaleWeb.WebPage
{
    public partial class aws_Rpt_WorkOrderReportIntelligentMode
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.LinkButton btnMessage;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;
    }
}
