namespace AutoScaleWeb.ucControls
{
    public partial class ucDeleteConfirm
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanelAdd;

        protected global::System.Web.UI.WebControls.Label lblDelConfirmMsg;

        protected global::System.Web.UI.WebControls.Label lblFrmName;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
