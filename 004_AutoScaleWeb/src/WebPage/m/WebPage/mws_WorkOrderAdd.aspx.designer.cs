namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_WorkOrderAdd
    {
        protected global::System.Web.UI.WebControls.Label lblHome;
        protected global::System.Web.UI.WebControls.Label lblWorkOrderManagement;
        protected global::System.Web.UI.WebControls.Label lblWorkOrderAdd;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblOrderDate;
        protected global::System.Web.UI.WebControls.TextBox txtOrderDate;
        protected global::System.Web.UI.WebControls.Label lblFormulaCode;
        protected global::System.Web.UI.WebControls.TextBox txtFormualCode0;
        protected global::System.Web.UI.WebControls.Label lblBatch;
        protected global::System.Web.UI.WebControls.TextBox txtBatch;
        protected global::System.Web.UI.WebControls.Label lblLine;
        protected global::System.Web.UI.WebControls.DropDownList ddlLine;
        protected global::System.Web.UI.WebControls.Button btnSelect;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Label lblFormulaEntry;
        protected global::System.Web.UI.WebControls.Repeater RptWorkOrderEntry;
        protected global::AutoScaleWeb.m.uc.wucMessageInfo wucMessageInfo;
    }
}
