namespace AutoScaleWeb.WebPage
{
    public partial class PwdModify
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblUserID;
        protected global::System.Web.UI.WebControls.TextBox txtUserID;
        protected global::System.Web.UI.WebControls.Label lblPwdOld;
        protected global::System.Web.UI.WebControls.TextBox txtPwdOld;
        protected global::System.Web.UI.WebControls.Label lblPwdMsgOld;
        protected global::System.Web.UI.WebControls.Label lblPwd1;
        protected global::System.Web.UI.WebControls.TextBox txtPwd1;
        protected global::System.Web.UI.WebControls.Label lblPwd2;
        protected global::System.Web.UI.WebControls.TextBox txtPwd2;
        protected global::System.Web.UI.WebControls.Label lblPwdMsg2;
        protected global::System.Web.UI.WebControls.Button btnPwdModify;
        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;
    }
}
