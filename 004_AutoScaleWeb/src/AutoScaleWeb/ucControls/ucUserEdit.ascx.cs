/*
 * Edit form for an existing user's ID, key, name and department code. The host page loads the
 * fields through the properties, and Save raises UserEdit so the host can read the trimmed values
 * back. Unlike the add form, the fields keep their values after Save.
 */
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.page_template;
namespace AutoScaleWeb.ucControls
{
    public partial class ucUserEdit : ucControlBasePage
    {

        #region 属性
        public string Title
        {
            set
            {
                this.lblEditTitle.Text = value;
            }
        }

        public string UserID
        {
            get { return this.txtUserID.Text.Trim(); }
            set
            {
                this.txtUserID.Text = value;

            }
        }

        /// <summary>
        /// Backed by the txtpwd box and trimmed on read.
        /// </summary>
        public string EncryptionKey
        {
            get { return this.txtpwd.Text.Trim(); }
            set
            {
                this.txtpwd.Text = value;
            }
        }

        /// <summary>
        /// Focus is set before the text. Focus only marks the control to focus when the page
        /// renders, so this order has no effect.
        /// </summary>
        public string UserName
        {
            get { return this.txtUsername.Text.Trim(); }
            set
            {
                this.txtUsername.Focus();
                this.txtUsername.Text = value;
            }
        }
        public string DeptCode
        {
            get { return this.txtDeptcode.Text.Trim(); }
            set
            {
                this.txtDeptcode.Text = value;

            }
        }

        /// <summary>
        /// Returns the ID label's caption, trimmed, not the ID the user typed.
        /// </summary>
        public string _lblUserID
        {
            get { return this.lblUserID.Text.Trim(); }

        }
        /// <summary>
        /// Returns the rendered client-side id of the ID box, not its text, so page script can find
        /// the element.
        /// </summary>
        public string _txtUserID
        {
            get { return this.txtUserID.ClientID; }

        }

        #endregion

        #region 回发事件

        public event ParamEventArgs UserEdit;

        /// <summary>
        /// Exceptions from UserEdit handlers are caught, and their message is passed to
        /// pb.ShowPOPMsg with UpdatePanel.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (UserEdit != null)
                {
                    UserEdit();

                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, this.UpdatePanel, "");

            }

        }

        #endregion
        public bool __Isvalid = true;

       
    }
}
