using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_ManualWeighingRecord
    {
        protected Label lblHome;
        protected Label lblManualWeighing;
        protected UpdatePanel UpdatePanel1;
        protected Label lblFilter;
        protected Label lblWeighTime;
        protected DropDownList ddlDateRange;
        protected TextBox txtWeighTimeFrom;
        protected TextBox txtWeighTimeTo;
        protected Button btnQuery;
        protected Label lbRecord;
        protected Label lblRecord;
        protected Repeater RptManualWeighing;
    }
}
