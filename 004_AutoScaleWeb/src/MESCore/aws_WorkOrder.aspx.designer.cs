namespace AutoScaleWeb.WebPage
{
    public partial class aws_WorkOrder
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.LinkButton lnkSearch_S;
        protected global::System.Web.UI.WebControls.LinkButton EmptyBtn;
        protected global::System.Web.UI.WebControls.LinkButton btnWOModBatch;
        protected global::System.Web.UI.WebControls.HiddenField hideValue;
        protected global::System.Web.UI.WebControls.LinkButton btnMessage;
        protected global::System.Web.UI.WebControls.Label lblProductNo;
        protected global::System.Web.UI.WebControls.TextBox txtProductNo;
        protected global::System.Web.UI.WebControls.Label lblOrderDateFrom;
        protected global::System.Web.UI.WebControls.TextBox txtOrderDateFrom;
        protected global::System.Web.UI.WebControls.Label lblOrderDateTo;
        protected global::System.Web.UI.WebControls.TextBox txtOrderDateTo;
        protected global::System.Web.UI.WebControls.Label lblOrderState;
        protected global::System.Web.UI.WebControls.CheckBox chkUnProd;
        protected global::System.Web.UI.WebControls.CheckBox chkProding;
        protected global::System.Web.UI.WebControls.CheckBox chkProdEnd;
        protected global::System.Web.UI.WebControls.Button btnSearch_S;
        protected global::System.Web.UI.WebControls.GridView gvWorkOrder;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnWOEnd;
        protected global::System.Web.UI.WebControls.Button btnWOselect;
        protected global::System.Web.UI.WebControls.Label lblWoAdd;
        protected global::System.Web.UI.WebControls.Label lblWODelete;
        protected global::System.Web.UI.WebControls.Label lblModBatch;
        protected global::System.Web.UI.WebControls.Label lblModSort;
        protected global::System.Web.UI.WebControls.Label lblFormula;
        protected global::System.Web.UI.WebControls.Label lblWoEnd;
        protected global::AutoScaleWeb.ucControls.ucAwsWorkOrderAdd ucAwsWorkOrderAdd;
        protected global::AutoScaleWeb.ucControls.ucAwsWorkOrderEdit ucAwsWorkOrderEdit;
        protected global::AutoScaleWeb.ucControls.ucAwsWorkOrderModSort ucAwsWorkOrderModSort;
        protected global::AutoScaleWeb.ucControls.ucAwsWorkOrderFormula ucAwsWorkOrderFormula;
        protected global::AutoScaleWeb.ucControls.ucDeleteConfirm ucDeleteConfirm;
        protected global::AutoScaleWeb.ucControls.ucWorkOrderEnd ucWorkOrderEnd;
        protected global::AutoScaleWeb.ucControls.ucMessageInfo ucMessageInfo;
    }
}
