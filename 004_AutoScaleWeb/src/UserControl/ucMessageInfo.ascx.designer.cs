namespace AutoScaleWeb.ucControls
{
    public partial class ucMessageInfo
    {
        protected global::System.Web.UI.WebControls.Label lblMessageTit;

        protected global::System.Web.UI.UpdatePanel UpdatePanelEnd;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.Button btnOK;
    }
}
