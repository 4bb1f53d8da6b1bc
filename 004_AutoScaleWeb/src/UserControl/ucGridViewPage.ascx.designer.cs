namespace AutoScaleWeb.ucControls
{
    public partial class ucGridViewPage
    {
        protected global::System.Web.UI.WebControls.Label lblCurrentPageText;

        protected global::System.Web.UI.WebControls.Label lblCurrentPage;

        protected global::System.Web.UI.WebControls.Label lblPageText;

        protected global::System.Web.UI.WebControls.Label lblTPageText;

        protected global::System.Web.UI.WebControls.Label lblPageCount;

        protected global::System.Web.UI.WebControls.Label lblPageText2;

        protected global::System.Web.UI.WebControls.LinkButton lnkFirstPage;

        protected global::System.Web.UI.WebControls.LinkButton lnkPrePage;

        protected global::System.Web.UI.WebControls.LinkButton lnkNextPage;

        protected global::System.Web.UI.WebControls.LinkButton lnkLastPage;

        protected global::System.Web.UI.WebControls.Label lblJumpPageText;

        protected global::System.Web.UI.WebControls.TextBox txtNewPageIndex;

        protected global::System.Web.UI.WebControls.Label lblPageText3;

        protected global::System.Web.UI.WebControls.LinkButton btnGo;
    }
}
