namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_FormulaEntryAddNewMS
    {
        protected global::System.Web.UI.WebControls.Label lblHome;

        protected global::System.Web.UI.WebControls.Label lblFormulaManagement;

        protected global::System.Web.UI.WebControls.Label lblFormulaCode;

        protected global::System.Web.UI.WebControls.Label lblAddNew;

        protected global::System.Web.UI.WebControls.Label lblFormula;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Label lblMaterial;

        protected global::System.Web.UI.WebControls.DropDownList ddlMaterial;

        protected global::System.Web.UI.WebControls.Label lblWt;

        protected global::System.Web.UI.WebControls.TextBox txtWt;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnBack;
    }
}
