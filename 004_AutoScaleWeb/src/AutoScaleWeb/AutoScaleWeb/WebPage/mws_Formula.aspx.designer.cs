namespace AutoScaleWeb.WebPage
{
    public partial class mws_Formula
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
        protected global::System.Web.UI.WebControls.TextBox txtFormulaCodes;
        protected global::System.Web.UI.WebControls.GridView gvFormula;
        protected global::System.Web.UI.WebControls.GridView gvFormulaEntry;
        protected global::System.Web.UI.WebControls.GridView gvProcessEntry;
        protected global::System.Web.UI.WebControls.Button btnUp;
        protected global::System.Web.UI.WebControls.Button btnDown;
        protected global::System.Web.UI.WebControls.Button btnSwitchFeedType;
        protected global::System.Web.UI.WebControls.LinkButton lbtnDelete;
        protected global::System.Web.UI.WebControls.LinkButton lbtnVerify;
        protected global::System.Web.UI.WebControls.LinkButton lbtnDeleteEntry;
        protected global::System.Web.UI.WebControls.LinkButton lbtnDeleteProcess;
        protected global::System.Web.UI.WebControls.Button btnEntryEdit;
        protected global::System.Web.UI.WebControls.Button btnEditProcess;
        protected global::System.Web.UI.WebControls.Label lblAdd;
        protected global::System.Web.UI.WebControls.Label lblDelete;
        protected global::System.Web.UI.WebControls.Label lblCopy;
        protected global::System.Web.UI.WebControls.Label lblEdit;
        protected global::System.Web.UI.WebControls.Label lblVerify;
        protected global::System.Web.UI.WebControls.Label lblAddEntry;
        protected global::System.Web.UI.WebControls.Label lblDeleteEntry;
        protected global::System.Web.UI.WebControls.Label lblEntryEdit;
        protected global::System.Web.UI.WebControls.Label lblAddProcess;
        protected global::System.Web.UI.WebControls.Label lblDeleteProcess;
        protected global::System.Web.UI.WebControls.Label lblEditProcess;
        protected global::System.Web.UI.WebControls.Label lblUp;
        protected global::System.Web.UI.WebControls.Label lblDown;
        protected global::System.Web.UI.WebControls.Label lblSwitchFeedType;
        protected global::AutoScaleWeb.ucControls.ucMwsFormulaProcessAdd ucMwsFormulaProcessAdd;
        protected global::AutoScaleWeb.ucControls.ucMwsFormulaAdd ucMwsFormulaAdd;
        protected global::AutoScaleWeb.ucControls.ucMwsFormulaCopy ucMwsFormulaCopy;
        protected global::AutoScaleWeb.ucControls.ucMwsFormulaEntryAdd ucMwsFormulaEntryAdd;
        protected global::AutoScaleWeb.ucControls.ucMwsPartsSearch ucMwsPartsSearch;
        protected global::AutoScaleWeb.ucControls.ucMwsFormulaEdit ucMwsFormulaEdit;
        protected global::AutoScaleWeb.ucControls.ucMwsFormulaEntryEdit ucMwsFormulaEntryEdit;
        protected global::AutoScaleWeb.ucControls.ucMwsFormulaProcessEdit ucMwsFormulaProcessEdit;
        protected global::AutoScaleWeb.ucControls.ucDeleteConfirm ucDeleteConfirm;
        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;
    }
}
