namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_Rpt_FractionalWeighingRecord
    {
        protected global::System.Web.UI.WebControls.Label lblHome;
        protected global::System.Web.UI.WebControls.Label lbFractionWeighing;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblFilter;
        protected global::System.Web.UI.WebControls.Label lbWorkOrderNo;
        protected global::System.Web.UI.WebControls.TextBox txtWorkOrderNo;
        protected global::System.Web.UI.WebControls.Label lbFormulaCode;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode;
        protected global::System.Web.UI.WebControls.Label lblTime;
        protected global::System.Web.UI.WebControls.DropDownList ddlDateRange;
        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeFrom;
        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeTo;
        protected global::System.Web.UI.WebControls.Label lblShiftEntry;
        protected global::System.Web.UI.WebControls.DropDownList ddlShiftEntry;
        protected global::System.Web.UI.WebControls.CheckBox chkNotShowRubber;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::System.Web.UI.WebControls.Label lbRecord;
        protected global::System.Web.UI.WebControls.Label lblRecord;
        protected global::System.Web.UI.WebControls.Repeater RptFractionalWeighing;
        protected global::System.Web.UI.WebControls.LinkButton lbReadMore;
    }
}
