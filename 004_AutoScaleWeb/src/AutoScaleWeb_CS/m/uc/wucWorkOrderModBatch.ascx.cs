/*
 * Dialog for changing a work order's batch value. The host fills WorkOrderNo, WorkOrderID and
 * WorkOrderBatch before showing it. On save, the batch text is checked with Mtd.isPosNum, and only
 * a passing value raises BatchModificationSave, whose handler reads the properties back. A failed
 * check or a handler exception reopens the divModifyBatch dialog and shows an alert.
 */
namespace AutoScaleWeb.m.uc
{
    using AutoScaleWeb.Common;
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucWorkOrderModBatch : UserControl
    {
        protected Button btnSave;
        protected HiddenField hfWoID;
        protected Label lblModBatchTitle;
        protected Label lblWorkOrder;
        protected Label lblWorkOrderBatch;
        protected TextBox txtWorkOrder;
        protected TextBox txtWorkOrderBatch;
        protected UpdatePanel ucUpdatePanel;

        public event ParamEventArgs BatchModificationSave;

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                string strin = this.txtWorkOrderBatch.Text.Trim();
                // On rejection, the dialog is reopened with the SysMsg.A0035 text and no event is
                // raised.
                if (!new Mtd().isPosNum(strin))
                {
                    string message = SysMsg.A0035;
                    ScriptManager.RegisterStartupScript(this.ucUpdatePanel, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "ShowDivAfterResponse('divModifyBatch','divMaskModifyBatch');alert('" + message + "');", true);
                }
                else if (this.BatchModificationSave != null)
                {
                    this.BatchModificationSave();
                }
            }
            catch (Exception exception)
            {
                ScriptManager.RegisterStartupScript(this.ucUpdatePanel, typeof(UpdatePanel), DateTime.Now.Ticks.ToString(), "ShowDivAfterResponse('divModifyBatch','divMaskModifyBatch');alert('" + HttpUtility.JavaScriptStringEncode(exception.Message) + "');", true);
            }
        }

        public int WorkOrderBatch
        {
            get
            {
                // int.Parse throws on text that is not a whole number or that lies outside the int
                // range, so the host reads this from its save handler, after the check has passed.
                return int.Parse(this.txtWorkOrderBatch.Text.Trim());
            }
            set
            {
                this.txtWorkOrderBatch.Text = value.ToString();
            }
        }

        public string WorkOrderID
        {
            get
            {
                // The id travels in a hidden field, so it comes back with the postback when Save
                // is clicked.
                return this.hfWoID.Value;
            }
            set
            {
                this.hfWoID.Value = value;
            }
        }

        public string WorkOrderNo
        {
            get
            {
                return this.txtWorkOrder.Text.Trim();
            }
            set
            {
                this.txtWorkOrder.Text = value;
            }
        }

        public delegate void ParamEventArgs();
    }
}
