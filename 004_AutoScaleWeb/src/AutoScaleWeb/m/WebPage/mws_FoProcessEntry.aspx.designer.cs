namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FoProcessEntry
    {
        protected global::System.Web.UI.WebControls.Label lblHome;

        protected global::System.Web.UI.WebControls.Label lblFormulaManagement;

        protected global::System.Web.UI.WebControls.Label lblFormulaProcess;

        protected global::System.Web.UI.WebControls.Label lbFormulaProcess;

        protected global::System.Web.UI.WebControls.LinkButton lblBack;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Repeater RptProcessEntry;

        protected global::AutoScaleWeb.m.uc.wucDeleteConfirm wucDeleteConfirm;

        protected global::AutoScaleWeb.m.uc.wucMessageInfo wucMessageInfo;
    }
}
