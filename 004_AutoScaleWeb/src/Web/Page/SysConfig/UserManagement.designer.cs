namespace AutoScaleWeb.WebPage
{
    public partial class UserManagement
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblUserID;
        protected global::System.Web.UI.WebControls.TextBox txtUserID;
        protected global::System.Web.UI.WebControls.LinkButton lbtnUserID;
        protected global::System.Web.UI.WebControls.Label lblAdd;
        protected global::System.Web.UI.WebControls.Button btnEdit;
        protected global::System.Web.UI.WebControls.Button btnResetPwd;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.GridView gvUserManage;
        protected global::AutoScaleWeb.ucControls.ucUserManagementAdd ucUserManagementAdd;
        protected global::AutoScaleWeb.ucControls.ucUserEdit ucUserEdit;
        protected global::AutoScaleWeb.ucControls.ucResetPwd ucResetPwd;
        protected global::AutoScaleWeb.ucControls.ucDeleteConfirm ucDeleteConfirm;
        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;
    }
}
