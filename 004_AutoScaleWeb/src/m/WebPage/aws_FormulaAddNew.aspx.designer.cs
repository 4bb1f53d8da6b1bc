namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_FormulaAddNew
    {
        protected global::System.Web.UI.WebControls.Label lblHome;
        protected global::System.Web.UI.WebControls.Label lbFormulaManagemen;
        protected global::System.Web.UI.WebControls.Label lbFormulaAdd;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lbFormulaGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlFormulaGroup;
        protected global::System.Web.UI.WebControls.Label lbFormulaCode;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode;
        protected global::System.Web.UI.WebControls.Label lblFormulaName;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaName;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::AutoScaleWeb.m.uc.wucMessageInfo wucMessageInfo;
    }
}
