using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_WorkOrderBatch
    {
        protected Label lblHome;
        protected Label lblBatchReport;
        protected UpdatePanel UpdatePanel1;
        protected Label lblFilter;
        protected Label lblWorkOrderNo;
        protected TextBox txtWorkOrderNo;
        protected Label lblFormulaCode;
        protected TextBox txtFormulaCode;
        protected Label lblWeighTime;
        protected DropDownList ddlDateRange;
        protected TextBox txtWeighTimeFrom;
        protected TextBox txtWeighTimeTo;
        protected Label lblShiftEntry;
        protected DropDownList ddlShiftEntry;
        protected Button btnQuery;
        protected Label lbRecord;
        protected Label lblRecord;
        protected Repeater RptWorkOrderBatch;
        protected LinkButton lbReadMore;
    }
}
