namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaGarameter
    {
        protected global::System.Web.UI.WebControls.Label lblWOEntryTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanel111;

        protected global::System.Web.UI.WebControls.HiddenField hidWorkOrderNo;

        protected global::System.Web.UI.WebControls.GridView gvFormulaEntry;
    }
}
