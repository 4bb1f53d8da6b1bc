namespace AutoScaleWeb.WebPage
{
    public partial class UserRoles
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.LinkButton EmptyBtn;
        protected global::System.Web.UI.WebControls.LinkButton lbtnUserID;
        protected global::System.Web.UI.WebControls.Label lblUserID;
        protected global::System.Web.UI.WebControls.TextBox txtUserID;
        protected global::System.Web.UI.WebControls.GridView gvUserManage;
        protected global::System.Web.UI.WebControls.GridView gvRoleManage;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Label lblAdd;
        protected global::System.Web.UI.WebControls.Label lblDelete;
        protected global::AutoScaleWeb.ucControls.ucRoleAd ucUserRoleAdd;
        protected global::AutoScaleWeb.ucControls.ucDeleteConfirm ucDeleteConfirm;
        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;
    }
}
