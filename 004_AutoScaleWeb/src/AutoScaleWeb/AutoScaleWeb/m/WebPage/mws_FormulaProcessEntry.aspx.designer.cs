namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaProcessEntry
    {
        protected global::System.Web.UI.WebControls.Label lblHome;

        protected global::System.Web.UI.WebControls.Label lblFormulaManagement;

        protected global::System.Web.UI.WebControls.Label lblFormulaCode;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Button Test3;

        protected global::System.Web.UI.WebControls.Repeater RptProcessEntry;
    }
}
