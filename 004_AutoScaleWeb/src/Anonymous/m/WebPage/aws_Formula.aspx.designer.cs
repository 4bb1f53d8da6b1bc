namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Formula
    {
        protected global::System.Web.UI.WebControls.Label lblHome;
        protected global::System.Web.UI.WebControls.Label lblFormulaManagement;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.LinkButton lbAddNew;
        protected global::System.Web.UI.WebControls.Label lblFormulaGroup;
        protected global::System.Web.UI.WebControls.LinkButton lbFormulaGroupItem;
        protected global::System.Web.UI.WebControls.Repeater RptFormulaGroup;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaFilter;
        protected global::System.Web.UI.WebControls.Button btnGo;
        protected global::System.Web.UI.WebControls.Repeater RptFormula;
        protected global::AutoScaleWeb.m.uc.wucDeleteConfirm wucDeleteConfirm;
        protected global::AutoScaleWeb.m.uc.wucMessageInfo wucMessageInfo;
    }
}
