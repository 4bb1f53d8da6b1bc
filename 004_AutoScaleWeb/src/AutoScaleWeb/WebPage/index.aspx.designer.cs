namespace AutoScaleWeb.WebPage
{
    public partial class index
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Label lblMachineID;

        protected global::System.Web.UI.WebControls.DropDownList ddlMachine;

        protected global::System.Web.UI.WebControls.GridView gvWorkOrder;

        protected global::System.Web.UI.WebControls.Button btnMess;

        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;

        public new global::AutoScaleWeb.WebPage.MasterPage Master
        {
            get
            {
                return ((global::AutoScaleWeb.WebPage.MasterPage)(base.Master));
            }
        }
    }
}
