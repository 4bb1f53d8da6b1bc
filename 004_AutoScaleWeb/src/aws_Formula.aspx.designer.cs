namespace AutoScaleWeb.WebPage
{
    public partial class aws_Formula
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.LinkButton lbtnFormulaCode;

        protected global::System.Web.UI.WebControls.LinkButton EmptyBtn;

        protected global::System.Web.UI.WebControls.LinkButton btnMessage;

        protected global::System.Web.UI.WebControls.HiddenField hideValue;

        protected global::System.Web.UI.WebControls.Label lblFormulaGroup;

        protected global::System.Web.UI.WebControls.DropDownList ddlFromulaGroup;

        protected global::System.Web.UI.WebControls.Label lblFormulaCode;

        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode;

        protected global::System.Web.UI.WebControls.GridView gvFormula;

        protected global::System.Web.UI.WebControls.GridView gvFormulaEntry;

        protected global::System.Web.UI.WebControls.LinkButton LbtnDelete;

        protected global::System.Web.UI.WebControls.LinkButton LbtnDeleteEntry;

        protected global::System.Web.UI.WebControls.LinkButton btnEntryEdit;

        protected global::System.Web.UI.WebControls.Label lblAdd;

        protected global::System.Web.UI.WebControls.Label lblDelete;

        protected global::System.Web.UI.WebControls.Label lblCopy;

        protected global::System.Web.UI.WebControls.Label lblEdit;

        protected global::System.Web.UI.WebControls.Label lblEntryAdd;

        protected global::System.Web.UI.WebControls.Label lblManualMaterialAdd;

        protected global::System.Web.UI.WebControls.Label lblEntryDel;

        protected global::System.Web.UI.WebControls.Label lblEntryEdit;

        protected global::AutoScaleWeb.ucControls.ucAwsFormulaAdd ucAwsFormulaAdd;

        protected global::AutoScaleWeb.ucControls.ucAwsFormulaCopy ucAwsFormulaCopy;

        protected global::AutoScaleWeb.ucControls.ucAwsFormulaEdit ucAwsFormulaEdit;

        protected global::AutoScaleWeb.ucControls.ucAwsFormulaEntryAdd ucAwsFormulaEntryAdd;

        protected global::AutoScaleWeb.ucControls.ucAwsFormulaEntryAddManual ucAwsFormulaEntryAddManual;

        protected global::AutoScaleWeb.ucControls.ucAwsFormulaEntryEdit ucAwsFormulaEntryEdit;

        protected global::AutoScaleWeb.ucControls.WebUserControl1 ucAwsFormulaEntryEditIntelligentMode;

        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;

        protected global::AutoScaleWeb.ucControls.ucDeleteConfirm ucDeleteConfirm;
    }
}
