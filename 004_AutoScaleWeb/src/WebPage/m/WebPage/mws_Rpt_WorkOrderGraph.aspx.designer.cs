namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_Rpt_WorkOrderGraph
    {
        protected global::System.Web.UI.WebControls.Label lblHome;
        protected global::System.Web.UI.WebControls.Label lbbatch;
        protected global::System.Web.UI.WebControls.Label lblBatchGraph;
        protected global::System.Web.UI.WebControls.LinkButton lbBack;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblBatchCurveComparison;
        protected global::System.Web.UI.WebControls.Label lblCurveType;
        protected global::System.Web.UI.WebControls.DropDownList ddlCurveType;
        protected global::System.Web.UI.WebControls.Button btnQueryCurveComparison;
        protected global::System.Web.UI.WebControls.Label lb1Batch;
        protected global::System.Web.UI.WebControls.DropDownList ddlBatch;
        protected global::System.Web.UI.WebControls.Button btnCurve1Assignment;
        protected global::System.Web.UI.WebControls.Panel pnlCurve1;
        protected global::System.Web.UI.WebControls.Label lblWorkOrder1;
        protected global::System.Web.UI.WebControls.TextBox txtWorkOrderNo1;
        protected global::System.Web.UI.WebControls.HiddenField hidFormulaCode1;
        protected global::System.Web.UI.WebControls.HiddenField hidFormulaName1;
        protected global::System.Web.UI.WebControls.Label lblBatchNo1;
        protected global::System.Web.UI.WebControls.TextBox txtBatch1;
        protected global::System.Web.UI.WebControls.Button btnCurve2Assignment;
        protected global::System.Web.UI.WebControls.Panel pnlCurve2;
        protected global::System.Web.UI.WebControls.Label lblWorkOrder2;
        protected global::System.Web.UI.WebControls.TextBox txtWorkOrderNo2;
        protected global::System.Web.UI.WebControls.HiddenField hidFormulaCode2;
        protected global::System.Web.UI.WebControls.HiddenField hidFormulaName2;
        protected global::System.Web.UI.WebControls.Label lblBatchNo2;
        protected global::System.Web.UI.WebControls.TextBox txtBatch2;
    }
}
