namespace AutoScaleWeb.WebPage
{
    public partial class PopMasterPage
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphPageHead;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphPageBody;
    }
}
