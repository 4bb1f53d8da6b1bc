namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaCopy
    {
        protected global::System.Web.UI.WebControls.Label lblCopyTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanelCopy;

        protected global::System.Web.UI.WebControls.Label lbFormulaGroup;

        protected global::System.Web.UI.WebControls.DropDownList ddlFormulaGroup;

        protected global::System.Web.UI.WebControls.Label lblFormulaCode0;

        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode0;

        protected global::System.Web.UI.WebControls.Label lblFormulaName0;

        protected global::System.Web.UI.WebControls.TextBox txtFormulaName0;

        protected global::System.Web.UI.WebControls.Label lblFormulaCode1;

        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode;

        protected global::System.Web.UI.WebControls.Label lblFormulaName1;

        protected global::System.Web.UI.WebControls.TextBox txtFormulaName;

        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
