/*
 * Entry form for a new user's ID, key, name and department code. The host reads the trimmed input
 * through the properties and can read the field captions through the _lbl* and lblPwdtxt getters.
 * Save raises UserAddMessag and then empties all four boxes, leaving the form blank for the next
 * entry.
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
    public partial class ucUserManagementAdd : ucControlBasePage
    {

        #region 属性
        public string Title
        {
            set
            {
                this.lbladdTitle.Text = value;
            }
        }

        /// <summary>
        /// Setting the value also focuses the ID box.
        /// </summary>
        public string UserID
        {
            get { return this.txtUserID.Text.Trim(); }
            set
            {
                this.txtUserID.Text = value;
                this.txtUserID.Focus();

            }
        }


        public string EncryptionKey
        {
            get { return this.txtpwd.Text.Trim(); }
            set
            {
                this.txtpwd.Text = value;
            }
        }

        public string UserName
        {
            get { return this.txtUsername.Text.Trim(); }
            set 
            {
                this.txtUsername.Text = value;
            }
        }
        public string DeptCode
        {
            get { return txtDeptcode.Text.Trim(); }
            set
            {
                this.txtDeptcode.Text = value;

            }
        }

        /// <summary>
        /// This getter and the caption getters below return label text, trimmed, not user input.
        /// </summary>
        public string _lblUserID
        {
            get { return this.lblUserID.Text.Trim(); }
        
        }
        /// <summary>
        /// Returns the client-side element id of the ID box, not its contents.
        /// </summary>
        public string _txtUserID
        {
            get { return txtUserID.ClientID; }

        }

        public string lblPwdtxt 
        {
            get { return this.lblPwd.Text.Trim(); }
        
        }

        public string _lblUserName
        {

            get { return this.lblUserName.Text.Trim(); }
        }


        public string _lblDeptCode
        {

            get { return this.lblDeptCode.Text.Trim(); }
        }

        #endregion

        #region 回发事件

        public event ParamEventArgs UserAddMessag;

        /// <summary>
        /// Clearing sits inside the try after the event. If a handler throws, the boxes are not
        /// cleared, so the user keeps the typed values, and the message goes to pb.ShowPOPMsg.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (UserAddMessag != null)
                {
                    UserAddMessag();

                }

                // Must run after the handlers have read the properties. If it ran before the
                // event, the host would read empty strings.
                this.txtUserID.Text = "";
                this.txtUsername.Text = "";
                this.txtpwd.Text = "";
                this.txtDeptcode.Text = "";
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, this.UpdatePanel, "");

            }

        }

        #endregion
    }
}
