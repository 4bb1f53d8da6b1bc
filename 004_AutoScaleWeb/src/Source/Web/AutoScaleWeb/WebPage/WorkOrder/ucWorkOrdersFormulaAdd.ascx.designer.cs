namespace AutoScaleWeb.ucControls
{
    public partial class ucAwsFormulaAdd
    {
        protected global::System.Web.UI.WebControls.Label lbladdTitle;
        protected global::System.Web.UI.UpdatePanel UpdatePanelAdd;
        protected global::System.Web.UI.WebControls.Label lblFormulaGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlFormulaGroup;
        protected global::System.Web.UI.WebControls.Label lblFormulaCode0;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode;
        protected global::System.Web.UI.WebControls.Label lblFormulaName;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaName;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
