namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsPartsSearch
    {
        protected global::System.Web.UI.WebControls.Label lblPartsSearchTitle;

        protected global::System.Web.UI.UpdatePanel UpdatePanelAdd;

        protected global::System.Web.UI.WebControls.HiddenField hidMaterial;

        protected global::System.Web.UI.WebControls.LinkButton lbtnMaterialNo;

        protected global::System.Web.UI.WebControls.TextBox txtMaterialNo;

        protected global::System.Web.UI.WebControls.GridView gvMaterial;
    }
}
