namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_ErrorLog
    {
        protected global::System.Web.UI.WebControls.Label lblHome;
        protected global::System.Web.UI.WebControls.Label lblAlarmRecord;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblFilter;
        protected global::System.Web.UI.WebControls.Label lbAlarmGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlErrorGroup;
        protected global::System.Web.UI.WebControls.Label lbAlarmTime;
        protected global::System.Web.UI.WebControls.DropDownList ddlDateRange;
        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeFrom;
        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeTo;
        protected global::System.Web.UI.WebControls.Label lblShiftEntry;
        protected global::System.Web.UI.WebControls.DropDownList ddlShiftEntry;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::System.Web.UI.WebControls.Label lbRecord;
        protected global::System.Web.UI.WebControls.Label lblRecord;
        protected global::System.Web.UI.WebControls.Repeater RptAlarm;
        protected global::System.Web.UI.WebControls.LinkButton lbReadMore;
    }
}
