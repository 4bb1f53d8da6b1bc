namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaProcessAdd
    {
        protected global::System.Web.UI.WebControls.Label lblProcessAddTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanelProcess;

        protected global::System.Web.UI.WebControls.Label lblAction;

        protected global::System.Web.UI.WebControls.DropDownList ddlAction;

        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
