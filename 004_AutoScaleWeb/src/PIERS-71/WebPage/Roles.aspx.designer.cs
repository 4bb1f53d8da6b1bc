namespace AutoScaleWeb.WebPage
{
    public partial class Roles
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdateRole;

        protected global::System.Web.UI.WebControls.LinkButton lbtnMenuNodeSelect;

        protected global::System.Web.UI.WebControls.Label lblddlRoles;

        protected global::System.Web.UI.WebControls.DropDownList ddlRoles;

        protected global::System.Web.UI.WebControls.TreeView treeT;

        protected global::System.Web.UI.WebControls.TreeView treeTAuth;
    }
}
