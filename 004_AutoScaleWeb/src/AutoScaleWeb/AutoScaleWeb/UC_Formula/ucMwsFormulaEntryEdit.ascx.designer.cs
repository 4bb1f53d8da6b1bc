namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaEntryEdit
    {
        protected global::System.Web.UI.WebControls.Label lblEntyEditTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanelEdit;

        protected global::System.Web.UI.WebControls.Label lbScaleNo;

        protected global::System.Web.UI.WebControls.TextBox txtScaleNo;

        protected global::System.Web.UI.WebControls.Label lblStepNo;

        protected global::System.Web.UI.WebControls.TextBox txtStepNo;

        protected global::System.Web.UI.WebControls.Label lblWeight;

        protected global::System.Web.UI.WebControls.TextBox txtWeight;

        protected global::System.Web.UI.WebControls.Label lblSpeed1;

        protected global::System.Web.UI.WebControls.TextBox txtSpeed1;

        protected global::System.Web.UI.WebControls.Label lblDropDiff;

        protected global::System.Web.UI.WebControls.TextBox txtDropDiff;

        protected global::System.Web.UI.WebControls.Label lblTolerance;

        protected global::System.Web.UI.WebControls.TextBox txtTolerance;

        protected global::System.Web.UI.WebControls.Label lblInch;

        protected global::System.Web.UI.WebControls.TextBox txtInch;

        protected global::System.Web.UI.WebControls.Label lblWeighingSequenceNo;

        protected global::System.Web.UI.WebControls.TextBox txtWeighingSequenceNo;

        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
