namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_Rpt_MaterialStoring
    {
        protected global::System.Web.UI.WebControls.Label lblHome;
        protected global::System.Web.UI.WebControls.Label lblMaterialStoring;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lbRecord;
        protected global::System.Web.UI.WebControls.Label lblRecord;
        protected global::System.Web.UI.WebControls.Repeater RptMaterialStoring;
    }
}
