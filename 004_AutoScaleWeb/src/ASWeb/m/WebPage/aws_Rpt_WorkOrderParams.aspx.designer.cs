namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_WorkOrderParams
    {
        protected global::System.Web.UI.WebControls.Label lblHome;

        protected global::System.Web.UI.WebControls.Label lblBatchReport;

        protected global::System.Web.UI.WebControls.Label lblWorkOrderEntry;

        protected global::System.Web.UI.WebControls.Label lbBatch;

        protected global::System.Web.UI.WebControls.LinkButton lbBack;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Repeater RptWorkOrderParams;

        protected global::AutoScaleWeb.m.uc.wucWoWeighingRecord wucWoWeighingRecord;

        protected global::AutoScaleWeb.m.uc.wucWoAlarmRecord wucWoAlarmRecord;

        protected global::AutoScaleWeb.m.uc.wucWoBatchBarcode wucWoBatchBarcode;

        protected global::AutoScaleWeb.m.uc.wucWoFormulaRecord wucWoFormulaRecord;
    }
}
