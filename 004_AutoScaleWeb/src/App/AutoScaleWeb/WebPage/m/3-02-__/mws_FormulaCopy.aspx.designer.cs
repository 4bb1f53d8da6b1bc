namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaCopy
    {
        protected global::System.Web.UI.WebControls.Label lblHome;
        protected global::System.Web.UI.WebControls.Label lbFormulaManagement;
        protected global::System.Web.UI.WebControls.Label lblCopy;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lbFormulaCode;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode;
        protected global::System.Web.UI.WebControls.Label lbFormulaName;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaName;
        protected global::System.Web.UI.WebControls.Label lbFormulaCode0;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode0;
        protected global::System.Web.UI.WebControls.Label lbFormulaName0;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaName0;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::AutoScaleWeb.m.uc.wucMessageInfo wucMessageInfo;
    }
}
