namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaProcessAdd
    {
        protected global::System.Web.UI.WebControls.Label lblHome;

        protected global::System.Web.UI.WebControls.Label lblFormulaManagement;

        protected global::System.Web.UI.WebControls.Label lblProcess;

        protected global::System.Web.UI.WebControls.Label lblAdd;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Label lblAction;

        protected global::System.Web.UI.WebControls.DropDownList ddlAction;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::AutoScaleWeb.m.uc.wucMessageInfo wucMessageInfo;
    }
}
