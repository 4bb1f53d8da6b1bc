namespace AutoScaleWeb.WebPage
{
    public partial class aws_Rpt_WorkOrderBatch
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.LinkButton btnMessage;
        protected global::System.Web.UI.WebControls.Label lblWorkOrderNo;
        protected global::System.Web.UI.WebControls.TextBox txtWorkOrderNo;
        protected global::System.Web.UI.WebControls.Label lblFormulaCode;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode;
        protected global::System.Web.UI.WebControls.Label lblWeighTime;
        protected global::System.Web.UI.WebControls.DropDownList ddlDateRange;
        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeFrom;
        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeTo;
        protected global::System.Web.UI.WebControls.Label lblShiftEntry;
        protected global::System.Web.UI.WebControls.DropDownList ddlShiftEntry;
        protected global::System.Web.UI.WebControls.Button btnSearch_S;
        protected global::System.Web.UI.WebControls.Button btnPrintWorkOrder;
        protected global::System.Web.UI.WebControls.Button btnPrintBatch;
        protected global::System.Web.UI.WebControls.GridView gvWorkOrder;
        protected global::System.Web.UI.WebControls.Label lblBatch;
        protected global::System.Web.UI.WebControls.DropDownList ddlBatch;
        protected global::System.Web.UI.WebControls.Label lblBatchWeight;
        protected global::System.Web.UI.WebControls.TextBox txtBatchWeight;
        protected global::System.Web.UI.WebControls.Label Barcode;
        protected global::System.Web.UI.WebControls.TextBox txtBarcode;
        protected global::System.Web.UI.WebControls.Label lblStartTime;
        protected global::System.Web.UI.WebControls.TextBox txtBatchStartTime;
        protected global::System.Web.UI.WebControls.Label lblOp1;
        protected global::System.Web.UI.WebControls.TextBox txtBatchOp1;
        protected global::System.Web.UI.WebControls.Label lblWeighingRecord;
        protected global::System.Web.UI.WebControls.Label lblWeighingError;
        protected global::System.Web.UI.WebControls.Label lblTrace;
        protected global::System.Web.UI.WebControls.Label lblFormula;
        protected global::System.Web.UI.WebControls.GridView gvWeighingRecord;
        protected global::System.Web.UI.WebControls.GridView gvWeighingError;
        protected global::System.Web.UI.WebControls.GridView gvTrace;
        protected global::System.Web.UI.WebControls.GridView gvFormula;
        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;
        protected global::AutoScaleWeb.ucControls.ucAWorkOrderReport ucAWorkOrderReport;
        protected global::AutoScaleWeb.ucControls.ucAWorkOrderBatchReport ucAWorkOrderBatchReport;
    }
}
