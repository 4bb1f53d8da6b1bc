/*
 * A work-order edit form: the host loads the order number, product, target batch count and batch
 * through the properties, and reads the trimmed values back when WoEditSave is raised by the Save
 * button.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.ucControls
{
    public class ucMwsWorkOrderEdit : AutoScaleWeb.page_template.ucControlBasePage
    {
        protected Label lblWOEditTitle;
        protected UpdatePanel UpdatePanelAdd;
        protected Label lblWorkOrderNo;
        protected TextBox txtWorkOrderNo;
        protected Label lblProductNo;
        protected TextBox txtProductNo;
        protected Label lblOrderBatchNum;
        protected TextBox txtOrderBatchNum;
        protected Label lblBatch;
        protected TextBox txtBatch;
        protected Button btnSave;

        public string Title
        {
            set { lblWOEditTitle.Text = value; }
        }
        public string WorkOrderNo
        {
            set { txtWorkOrderNo.Text = value; }
            get { return txtWorkOrderNo.Text.Trim(); }
        }
        public string Batch
        {
            // Setting the batch also puts the input focus on the batch box, because it is the
            // field the user is expected to change.
            set { txtBatch.Text = value; txtBatch.Focus(); }
            get { return txtBatch.Text.Trim(); }
        }
        public string TargetBatchNum
        {
            set { txtOrderBatchNum.Text = value; }
            get { return txtOrderBatchNum.Text.Trim(); }
        }
        public string ProductNo
        {
            set { txtProductNo.Text = value; }
            get { return txtProductNo.Text.Trim(); }
        }

        public event ParamEventArgs WoEditSave;



        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // A handler exception is caught, and its message is handed to pb.ShowPOPMsg with
                // the panel.
                if (WoEditSave != null) WoEditSave();

            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }
    }
}
