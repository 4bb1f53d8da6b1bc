namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaSelect
    {
        protected global::System.Web.UI.WebControls.Label lblHome;

        protected global::System.Web.UI.WebControls.Label lblWorkOrderManagement;

        protected global::System.Web.UI.WebControls.Label lblWorkOrderAdd;

        protected global::System.Web.UI.WebControls.Label lblFormulaSelect;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.TextBox txtFormulaFilter;

        protected global::System.Web.UI.WebControls.Button btnGo;

        protected global::System.Web.UI.WebControls.Repeater RptWorkOrder;

        protected global::AutoScaleWeb.m.uc.wucMWoFormulaEntry wucMWOFormulaEntry;
    }
}
