/*
 * Confirmation dialog control that passes its OK and Cancel clicks to the host page as
 * argument-less events and exposes its message and form-name labels as text properties. The host
 * sets the label text before showing the dialog and handles OKCompleted or CancelCompleted.
 */
namespace AutoScaleWeb.m.uc
{
    using AutoScaleWeb.Common;
    using AutoScaleWeb.page_template;
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucDeleteConfirm : ucControlBasePage
    {
        protected Button btnCanceled;
        protected Button btnOK;
        protected Label lblDelConfirmMsg;
        protected Label lblFrmName;
        protected Label lblTitle;
        protected UpdatePanel UpdatePanelAdd;

        public event ParamEventArgs CancelCompleted;

        public event ParamEventArgs OKCompleted;

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // With no subscriber, the click does nothing.
            if (this.CancelCompleted != null)
            {
                this.CancelCompleted();
            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (this.OKCompleted != null)
            {
                this.OKCompleted();
            }
        }

        public string lblDelConfirmMsgText
        {
            get
            {
                // Reads return the trimmed text, while writes store the value unchanged;
                // lblFrmNameText behaves the same way.
                return this.lblDelConfirmMsg.Text.Trim();
            }
            set
            {
                this.lblDelConfirmMsg.Text = value;
            }
        }

        public string lblFrmNameText
        {
            get
            {
                return this.lblFrmName.Text.Trim();
            }
            set
            {
                this.lblFrmName.Text = value;
            }
        }
    }
}
