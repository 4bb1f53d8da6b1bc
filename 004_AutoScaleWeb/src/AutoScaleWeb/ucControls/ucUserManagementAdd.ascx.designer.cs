namespace AutoScaleWeb.ucControls
{
    public partial class ucUserManagementAdd
    {
        protected global::System.Web.UI.WebControls.Label lbladdTitle;
        protected global::System.Web.UI.UpdatePanel UpdatePanel;
        protected global::System.Web.UI.WebControls.Label lblUserID;
        protected global::System.Web.UI.WebControls.TextBox txtUserID;
        protected global::System.Web.UI.WebControls.Label lblUserName;
        protected global::System.Web.UI.WebControls.TextBox txtUsername;
        protected global::System.Web.UI.WebControls.Label lblPwd;
        protected global::System.Web.UI.WebControls.TextBox txtpwd;
        protected global::System.Web.UI.WebControls.Label lblDeptCode;
        protected global::System.Web.UI.WebControls.TextBox txtDeptcode;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
