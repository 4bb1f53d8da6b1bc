namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FormulaEntryAdd
    {
        protected global::System.Web.UI.WebControls.Label lblHome;

        protected global::System.Web.UI.WebControls.Label lblFormulaManagement;

        protected global::System.Web.UI.WebControls.Label lblFormulaEntry;

        protected global::System.Web.UI.WebControls.Label lblAdd;

        protected global::System.Web.UI.WebControls.Label lblFormulaAdd;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Label lbFormulaCode;

        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode;

        protected global::System.Web.UI.WebControls.Label lbMaterialNo;

        protected global::System.Web.UI.WebControls.LinkButton lbtnMaterialNo;

        protected global::System.Web.UI.WebControls.TextBox txtMaterialNo;

        protected global::System.Web.UI.WebControls.Button btnMaterialSelect;

        protected global::System.Web.UI.WebControls.Label lblScaleNo;

        protected global::System.Web.UI.WebControls.DropDownList ddlScaleNo;

        protected global::System.Web.UI.WebControls.Label lblWt;

        protected global::System.Web.UI.WebControls.TextBox txtWt;

        protected global::System.Web.UI.WebControls.Label lbStepNo;

        protected global::System.Web.UI.WebControls.DropDownList ddlStepNo;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::AutoScaleWeb.m.uc.wucMessageInfo wucMessageInfo;
    }
}
