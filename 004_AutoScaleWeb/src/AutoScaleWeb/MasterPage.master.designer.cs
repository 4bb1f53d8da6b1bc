namespace AutoScaleWeb.WebPage
{
    public partial class MasterPage
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphPageHead;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.LinkButton lblSysTitle;

        protected global::System.Web.UI.WebControls.Label lblSysVer;

        protected global::System.Web.UI.WebControls.Label lblWebPageName;

        protected global::System.Web.UI.WebControls.LinkButton btnLoginOut;

        protected global::System.Web.UI.WebControls.Label lblWelcomeMsg;

        protected global::System.Web.UI.WebControls.Label lblCurrUser;

        protected global::System.Web.UI.WebControls.Label lblCurMachine;

        protected global::System.Web.UI.WebControls.LinkButton lbtnCurMachineName;

        protected global::System.Web.UI.WebControls.Menu Menu1;

        protected global::System.Web.UI.WebControls.TextBox txtbox;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphPageBody;

        protected global::System.Web.UI.WebControls.Label lblAlmeLin;
    }
}
