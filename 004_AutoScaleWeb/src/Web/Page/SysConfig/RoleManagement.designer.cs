namespace AutoScaleWeb.WebPage
{
    public partial class RoleManagement
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.LinkButton lbtnRolesNO;
        protected global::System.Web.UI.WebControls.LinkButton EmptyBtn;
        protected global::System.Web.UI.WebControls.HiddenField hideValue;
        protected global::System.Web.UI.WebControls.Label lblRolesNo;
        protected global::System.Web.UI.WebControls.TextBox txtRolesNo;
        protected global::System.Web.UI.WebControls.GridView gvRoleManage;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnEdit;
        protected global::System.Web.UI.WebControls.Label lblAdd;
        protected global::System.Web.UI.WebControls.Label lblDelete;
        protected global::System.Web.UI.WebControls.Label lblEdit;
        protected global::AutoScaleWeb.ucControls.UcRoleAdd UcRoleAdd;
        protected global::AutoScaleWeb.ucControls.ucRoleEdit ucRoleEdit;
        protected global::AutoScaleWeb.ucControls.ucDeleteConfirm ucDeleteConfirm;
        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;
    }
}
