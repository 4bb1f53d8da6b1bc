/*
 * A role edit form: the host fills number, name and notes, and reads back the trimmed values when
 * EditRoleInfo is raised by Save. Handler errors are caught, and their message is passed to
 * pb.ShowSysMsg.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.ucControls
{
    public class ucRoleEdit : AutoScaleWeb.page_template.ucControlBasePage
    {
        protected Label lblRoleEditTitle;
        protected System.Web.UI.UpdatePanel UpdatePanel;
        protected Label lblRoleNo;
        protected TextBox txtRoleNo;
        protected Label lblRoleName;
        protected TextBox txtRolename;
        protected Label lblNotes;
        protected TextBox txtNotes;
        protected Button btnSave;

        #region 对外属性

        public event ParamEventArgs EditRoleInfo;
        #endregion
        //角色编号
        public string RoleNo
        {
            set { txtRoleNo.Text = value; }
            get { return txtRoleNo.Text.Trim(); }
        }
        //角色名
        public string RoleName
        {
            set
            {
                txtRolename.Text = value;
                // Focus goes to the name box rather than the number, which suggests the name is
                // the field meant to be changed here.
                txtRolename.Focus();
            }
            get { return txtRolename.Text.Trim(); }
        }
        //备注
        public string Notes
        {
            set { txtNotes.Text = value; }
            get { return txtNotes.Text.Trim(); }
        }
        //抬头
        public string Title
        {
            set { lblRoleEditTitle.Text = value; }
        }

        //保存
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Unlike the add form, the fields are left filled after saving.
                if (EditRoleInfo != null) EditRoleInfo();
            }
            catch (Exception ex)
            {
                pb.ShowSysMsg(ex.Message, UpdatePanel);
            }
        }


    }
}
