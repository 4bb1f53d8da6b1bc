namespace AutoScaleWeb.ucControls
{
    public partial class WebUserControl1
    {
        protected global::System.Web.UI.WebControls.Label lblEntryEditTitle;
        protected global::System.Web.UI.UpdatePanel UpdatePanelAdd;
        protected global::System.Web.UI.WebControls.HiddenField hidEntryID;
        protected global::System.Web.UI.WebControls.HiddenField hidParamID;
        protected global::System.Web.UI.WebControls.Label lblWeight;
        protected global::System.Web.UI.WebControls.TextBox txtWeight;
        protected global::System.Web.UI.WebControls.Label lblTolerance;
        protected global::System.Web.UI.WebControls.TextBox txtTolerance;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
