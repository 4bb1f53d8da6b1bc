namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaAdd
    {
        protected global::System.Web.UI.WebControls.Label lblAddTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanelMAdd;

        protected global::System.Web.UI.WebControls.Label lblFormulaGroup;

        protected global::System.Web.UI.WebControls.DropDownList ddlFormulaGroup;

        protected global::System.Web.UI.WebControls.Label lblFormulaCode0;

        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode;

        protected global::System.Web.UI.WebControls.Label lblFormulaName0;

        protected global::System.Web.UI.WebControls.TextBox txtFormulaName;

        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
