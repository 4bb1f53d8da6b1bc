/*
 * A role creation form: the host reads the trimmed number, name and notes when RoleAddMessage is
 * raised by Save. The control then empties all three boxes. The label getters expose the captions,
 * and _txtRoleNo exposes the number box's client id.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.ucControls
{
    public class UcRoleAdd : AutoScaleWeb.page_template.ucControlBasePage
    {
        protected Label lblRoleaddTitle;
        protected System.Web.UI.UpdatePanel UpdatePanel;
        protected Label lblRoleNo;
        protected TextBox txtRoleNo;
        protected Label lblRoleName;
        protected TextBox txtRolename;
        protected Label lblNotes;
        protected TextBox txtNotes;
        protected Button btnSave;

        #region 对外属性


        public event ParamEventArgs RoleAddMessage;


        #endregion
        public string RoleNo
        {
            set
            {
                txtRoleNo.Text = value;
                // Setting the role number also focuses that box, so typing can start there.
                txtRoleNo.Focus();
            }
            get { return txtRoleNo.Text.Trim(); }
        }
        public string RoleName
        {
            //角色名称
            set { txtRolename.Text = value; }
            get { return txtRolename.Text.Trim(); }
        }
        public string Notes
        {
            //备注
            set
            {
                txtNotes.Text = value;
                
            }
            get { return txtNotes.Text.Trim(); }
        }

        //角色编号翻译
        public string _lblRoleNo
        {
            get
            {
                return lblRoleNo.Text.Trim();
            }
        }
        public string _lblRoleName
        {
            get
            {
                return lblRoleName.Text.Trim();
            }
        }
        public string _lblNotes
        {
            get
            {
                return lblNotes.Text.Trim();
            }
        }
        public string _txtRoleNo
        {
            // Returns the rendered client id of the number box, for use in client script.
            get { return txtRoleNo.ClientID; }
        }
        public string Title
        {
            set { lblRoleaddTitle.Text = value; }
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // There is no try/catch here. If the handler throws, the fields are not cleared and
            // the exception reaches the page.
            if (RoleAddMessage != null) RoleAddMessage();
            txtRoleNo.Text = "";
            txtRolename.Text = "";
            txtNotes.Text = "";
        }
    }
}
