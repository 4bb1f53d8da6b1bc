/*
 * A delete confirmation dialog that shows a message and a form name, then reports the user's
 * choice by raising OKCompleted or CancelCompleted; any action after that is up to the subscriber.
 */
using System;

namespace AutoScaleWeb.ucControls
{
    public partial class ucDeleteConfirm : AutoScaleWeb.page_template.ucControlBasePage
    {
        public event ParamEventArgs OKCompleted;
        public event ParamEventArgs CancelCompleted;
        public string lblDelConfirmMsgText
        {
            // Getters trim the label text, while setters store it unchanged.
            get { return lblDelConfirmMsg.Text.Trim(); }
            set { lblDelConfirmMsg.Text = value; }
        }

        public string lblFrmNameText
        {
            get { return lblFrmName.Text.Trim(); }
            set { lblFrmName.Text = value; }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            string sFrmName = lblFrmName.Text;
            if (OKCompleted != null)
            {
                OKCompleted();
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (CancelCompleted != null)
            {
                CancelCompleted();
            }

        }

    }
}
