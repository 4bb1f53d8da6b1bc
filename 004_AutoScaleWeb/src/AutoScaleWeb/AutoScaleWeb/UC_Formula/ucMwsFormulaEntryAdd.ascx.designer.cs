namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaEntryAdd
    {
        protected global::System.Web.UI.WebControls.Label lblEntryAddTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanelAdd;

        protected global::System.Web.UI.WebControls.Label lblFormulaCode0;

        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode;

        protected global::System.Web.UI.WebControls.Label lblMaterialNo;

        protected global::System.Web.UI.WebControls.HiddenField hidlistchanneltype;

        protected global::System.Web.UI.WebControls.HiddenField hidpartclass;

        protected global::System.Web.UI.WebControls.LinkButton lbtnMaterialNo;

        protected global::System.Web.UI.WebControls.TextBox txtMaterialNo;

        protected global::System.Web.UI.WebControls.Button btnMaterialSelect;

        protected global::System.Web.UI.WebControls.Label lblScaleNo;

        protected global::System.Web.UI.WebControls.DropDownList ddlScaleNo;

        protected global::System.Web.UI.WebControls.Label lblWt;

        protected global::System.Web.UI.WebControls.TextBox txtWt;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlStepNo;

        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
