namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_FormulaEntryEdit
    {
        protected global::System.Web.UI.WebControls.Label lblHome;

        protected global::System.Web.UI.WebControls.Label lblFormulaManagement;

        protected global::System.Web.UI.WebControls.Label lblFormulaEntry;

        protected global::System.Web.UI.WebControls.Label lblFormulaEntryEdit;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Label lblFormula;

        protected global::System.Web.UI.WebControls.Label lblMaterialTitle;

        protected global::System.Web.UI.WebControls.Label lblMaterial;

        protected global::System.Web.UI.WebControls.Label lblTankNoTitle;

        protected global::System.Web.UI.WebControls.Label lblTankNo;

        protected global::System.Web.UI.WebControls.Label lblWeight;

        protected global::System.Web.UI.WebControls.TextBox txtWeight;

        protected global::System.Web.UI.WebControls.Label lblSpeed2;

        protected global::System.Web.UI.WebControls.TextBox txtSpeed2;

        protected global::System.Web.UI.WebControls.Label lblSpeed3;

        protected global::System.Web.UI.WebControls.TextBox txtSpeed3;

        protected global::System.Web.UI.WebControls.Label lblInch;

        protected global::System.Web.UI.WebControls.TextBox txtInch;

        protected global::System.Web.UI.WebControls.Label lblFall;

        protected global::System.Web.UI.WebControls.TextBox txtFall;

        protected global::System.Web.UI.WebControls.Label lblTolerance;

        protected global::System.Web.UI.WebControls.TextBox txttolerance;
    }
}
