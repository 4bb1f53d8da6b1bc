namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_BarcodeTraceBack
    {
        protected global::System.Web.UI.WebControls.Label lblHome;

        protected global::System.Web.UI.WebControls.Label lblBarcodeTraceBack;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.TextBox txtBarcode;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Label lbRecord;

        protected global::System.Web.UI.WebControls.Label lbWorkOrderNo;

        protected global::System.Web.UI.WebControls.Label lblWorkOrderNo;

        protected global::System.Web.UI.WebControls.Label lbFormulaCode;

        protected global::System.Web.UI.WebControls.Label lblFormulaCode;

        protected global::System.Web.UI.WebControls.Label lbFormulaName;

        protected global::System.Web.UI.WebControls.Label lblFormulaName;

        protected global::System.Web.UI.WebControls.Label lbBatch;

        protected global::System.Web.UI.WebControls.Label lblBatch;

        protected global::System.Web.UI.WebControls.Label lbBatchWeight;

        protected global::System.Web.UI.WebControls.Label lblBatchWeight;

        protected global::System.Web.UI.WebControls.Label lbMaterialEntry;

        protected global::System.Web.UI.WebControls.Repeater RptBarcodeTrace;
    }
}
