namespace AutoScaleWeb.ucControls
{
    public partial class ucAwsFormulaEntryAddManual
    {
        protected global::System.Web.UI.WebControls.Label lblAddManualTitle;
        protected global::System.Web.UI.UpdatePanel UpdatePanelAdd;
        protected global::System.Web.UI.WebControls.Label lblFormulaCode0;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode0;
        protected global::System.Web.UI.WebControls.Label lblMaterial;
        protected global::System.Web.UI.WebControls.DropDownList ddlMaterial;
        protected global::System.Web.UI.WebControls.Label lblWt;
        protected global::System.Web.UI.WebControls.TextBox txtWt;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
