namespace AutoScaleWeb.ucControls
{
    public partial class ucAwsWorkOrderModSort
    {
        protected global::System.Web.UI.WebControls.Label lblModSortTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanelModSort;

        protected global::System.Web.UI.WebControls.GridView gvModSort;

        protected global::System.Web.UI.WebControls.HiddenField hidID;

        protected global::System.Web.UI.WebControls.HiddenField hidSort;

        protected global::System.Web.UI.WebControls.Button btnUp;

        protected global::System.Web.UI.WebControls.HiddenField hidID2;

        protected global::System.Web.UI.WebControls.HiddenField hidSort2;

        protected global::System.Web.UI.WebControls.Button btnDown;
    }
}
