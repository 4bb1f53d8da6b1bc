namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_WorkOrder
    {
        protected global::System.Web.UI.WebControls.Label lblHome;

        protected global::System.Web.UI.WebControls.Label lblWorkOrderManagement;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.HtmlControls.HtmlButton btnAddNew;

        protected global::System.Web.UI.WebControls.Label lblAddNew;

        protected global::System.Web.UI.HtmlControls.HtmlButton btnSort;

        protected global::System.Web.UI.WebControls.Label lblSort;

        protected global::System.Web.UI.WebControls.Label lblFilter;

        protected global::System.Web.UI.WebControls.Repeater RptWorkOrder;

        protected global::System.Web.UI.WebControls.LinkButton lbtnWoEnd;

        protected global::AutoScaleWeb.m.uc.wucWorkOrderFilter wucWorkOrderFilter;

        protected global::AutoScaleWeb.m.uc.wucWorkOrderModBatch wucWorkOrderModBatch;

        protected global::AutoScaleWeb.m.uc.wucWorkOrderParams wucWorkOrderParams;

        protected global::AutoScaleWeb.m.uc.wucDeleteConfirm wucDeleteConfirm;

        protected global::AutoScaleWeb.m.uc.wucMessageInfo wucMessageInfo;
    }
}
