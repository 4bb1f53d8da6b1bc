namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_EmptyBucketCheckScaleRecord
    {
        protected global::System.Web.UI.WebControls.Label lblHome;
        protected global::System.Web.UI.WebControls.Label lblEmptyBucket;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblFilter;
        protected global::System.Web.UI.WebControls.Label lblWeighTime;
        protected global::System.Web.UI.WebControls.DropDownList ddlDateRange;
        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeFrom;
        protected global::System.Web.UI.WebControls.TextBox txtWeighTimeTo;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::System.Web.UI.WebControls.Label lbRecord;
        protected global::System.Web.UI.WebControls.Label lblRecord;
        protected global::System.Web.UI.WebControls.Repeater RptEmptyBucket;
    }
}
