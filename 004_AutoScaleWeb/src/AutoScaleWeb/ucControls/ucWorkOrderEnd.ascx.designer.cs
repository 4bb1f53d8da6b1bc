namespace AutoScaleWeb.ucControls
{
    public partial class ucWorkOrderEnd
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelEnd;
        protected global::System.Web.UI.WebControls.Label lblOrderEndMsg;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
