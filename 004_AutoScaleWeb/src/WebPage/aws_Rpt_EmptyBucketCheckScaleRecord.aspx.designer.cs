namespace AutoScaleWeb.WebPage
{
    public partial class aws_Rpt_EmptyBucketCheckScaleRecord
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.LinkButton btnMessage;

        protected global::System.Web.UI.WebControls.Label lblWeighTime;

        protected global::System.Web.UI.WebControls.DropDownList ddlDateRange;

        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeFrom;

        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeTo;

        protected global::System.Web.UI.WebControls.Button btnSearch_S;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;
    }
}
