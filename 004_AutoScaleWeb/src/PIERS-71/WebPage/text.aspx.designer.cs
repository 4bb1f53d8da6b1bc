namespace AutoScaleWeb.WebPage
{
    public partial class text
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblFilter;
    }
}
