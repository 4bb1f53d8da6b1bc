/*
 * Message dialog control whose cancel click is passed to the host as the argument-less
 * CancelCompleted event. The host fills the message, title and client-id labels through
 * properties; lblClientIDTxt and lblMessageInfo return trimmed text, while Title can only be
 * written.
 */
namespace AutoScaleWeb.m.uc
{
    using AutoScaleWeb.page_template;
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class wucMessageInfo : ucControlBasePage
    {
        protected Button btnOK;
        protected Label lblClientID;
        protected Label lblMessage;
        protected Label lblMessageTit;
        protected HtmlImage imgsrc;
        protected UpdatePanel UpdatePanelEnd;

        public event ParamEventArgs CancelCompleted;

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing happens when no handler is attached.
            if (this.CancelCompleted != null)
            {
                this.CancelCompleted();
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public string lblClientIDTxt
        {
            get
            {
                return this.lblClientID.Text.Trim();
            }
            set
            {
                this.lblClientID.Text = value;
            }
        }

        public string lblMessageInfo
        {
            get
            {
                return this.lblMessage.Text.Trim();
            }
            set
            {
                this.lblMessage.Text = value;
            }
        }

        /// <summary>
        /// Write-only, so the title cannot be read back through this control.
        /// </summary>
        public string Title
        {
            set
            {
                this.lblMessageTit.Text = value;
            }
        }
    }
}
