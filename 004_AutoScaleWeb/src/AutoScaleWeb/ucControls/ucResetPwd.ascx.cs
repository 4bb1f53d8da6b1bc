/*
 * A confirmation panel for a password reset: the host sets the message text, and the OK and Cancel
 * buttons each raise their own parameterless event for the host to handle.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.ucControls
{
    public class ucResetPwd : AutoScaleWeb.page_template.ucControlBasePage
    {
        protected Label lblRPwdTitle;
        protected UpdatePanel UpdatePanelAdd;
        protected Label lblResetPwdMsg;
        protected Button btnOK;
        protected Button btnCancel;

        #region 对外属性

        public event ParamEventArgs OKResretPwd;
        public event ParamEventArgs CancelResetPwd;

        public string lblResetPwdMsgText //密码已生效信息
        {
            get { return lblResetPwdMsg.Text.Trim(); }
            set { lblResetPwdMsg.Text = value; }
        }

        #endregion
        protected void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Exceptions from the host handler pass through unchanged; the catch only
                // rethrows.
                if (OKResretPwd != null) OKResretPwd();
            }
            catch (Exception)
            {
                throw;
            }
        }
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                if (CancelResetPwd != null) CancelResetPwd();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
