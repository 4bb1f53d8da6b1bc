using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Rpt_MaterialConsumption
    {
        protected Label lblHome;
        protected Label lblMaterialConsumption;
        protected UpdatePanel UpdatePanel1;
        protected Label lblFilter;
        protected Label lblDate;
        protected TextBox txtWeighTimeFrom;
        protected TextBox txtWeighTimeTo;
        protected Label lblType;
        protected DropDownList ddlType;
        protected Label lblMaterialNo;
        protected TextBox txtMaterialNo;
        protected Button btnQuery;
        protected Label lbRecord;
        protected Label lblRecord;
        protected Repeater RptMaterialConsumption;
    }
}
