namespace AutoScaleWeb.m
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.TextBox txtUserID;
        protected global::System.Web.UI.WebControls.TextBox txtPwd;
        protected global::System.Web.UI.WebControls.LinkButton lbCN;
        protected global::System.Web.UI.WebControls.LinkButton lbTW;
        protected global::System.Web.UI.WebControls.LinkButton lbUS;
        protected global::System.Web.UI.WebControls.LinkButton lbID;
        protected global::System.Web.UI.WebControls.LinkButton lbVN;
        protected global::System.Web.UI.WebControls.LinkButton lbTH;
        protected global::System.Web.UI.WebControls.Button btnLogin;
    }
}
