namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaProcessEdit
    {
        protected global::System.Web.UI.WebControls.Label lblProcessEditTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanelPEdit;

        protected global::System.Web.UI.WebControls.Label lblMixingTime;

        protected global::System.Web.UI.WebControls.TextBox txtMixingTime;

        protected global::System.Web.UI.WebControls.Label lblMixingTemp;

        protected global::System.Web.UI.WebControls.TextBox txtMixingTemp;

        protected global::System.Web.UI.WebControls.Label lblRotateSpeed;

        protected global::System.Web.UI.WebControls.TextBox txtRotateSpeed;

        protected global::System.Web.UI.WebControls.Label lblPressure;

        protected global::System.Web.UI.WebControls.TextBox txtPressure;

        protected global::System.Web.UI.WebControls.Label lblTurningTimes;

        protected global::System.Web.UI.WebControls.TextBox txtTurningTimes;

        protected global::System.Web.UI.WebControls.Label lblClosingConditions;

        protected global::System.Web.UI.WebControls.DropDownList ddlClosingCondition;

        protected global::System.Web.UI.WebControls.Label lblRisingTime;

        protected global::System.Web.UI.WebControls.TextBox txtRisingTime;

        protected global::System.Web.UI.WebControls.Label lblFallingTime;

        protected global::System.Web.UI.WebControls.TextBox txtFallingTime;

        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
