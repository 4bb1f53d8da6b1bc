namespace AutoScaleWeb.WebPage
{
    public partial class aws_Rpt_ErrorLog
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.LinkButton btnMessage;

        protected global::System.Web.UI.WebControls.Label lblWorkOrderNo;

        protected global::System.Web.UI.WebControls.DropDownList ddlErrorGroup;

        protected global::System.Web.UI.WebControls.Label lblAlarmTime;

        protected global::System.Web.UI.WebControls.DropDownList ddlDateRange;

        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeFrom;

        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeTo;

        protected global::System.Web.UI.WebControls.Label lblShiftEntry;

        protected global::System.Web.UI.WebControls.DropDownList ddlShiftEntry;

        protected global::System.Web.UI.WebControls.Button btnSearch_S;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;
    }
}
