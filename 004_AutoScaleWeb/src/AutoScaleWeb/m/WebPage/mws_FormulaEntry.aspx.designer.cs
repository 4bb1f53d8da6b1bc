namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaEntry
    {
        protected global::System.Web.UI.WebControls.Label lblHome;

        protected global::System.Web.UI.WebControls.Label lblFormulaManagement;

        protected global::System.Web.UI.WebControls.Label lblFormulaEntry;

        protected global::System.Web.UI.WebControls.LinkButton lbAddNew;

        protected global::System.Web.UI.WebControls.Label lblFormula;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Repeater RptFormulaEntry;

        protected global::AutoScaleWeb.m.uc.wucDeleteConfirm wucDeleteConfirm;

        protected global::AutoScaleWeb.m.uc.wucMessageInfo wucMessageInfo;
    }
}
