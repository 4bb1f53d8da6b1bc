/*
 * A role picker: the host fills gvRoleManage and can react to the role link through selectRoles. A
 * single click on a row only highlights it on the client. A double click posts back and selects
 * the row. Selection stores the row's first cell as the role number and raises UserRolesAdd. It
 * then clears the search box and the selection.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.ucControls
{
    public class ucRoleAd : AutoScaleWeb.page_template.ucControlBasePage
    {
        protected Label lblseleRoleTitle;
        protected LinkButton lbtnRoles;
        protected Label lblRolesNo;
        protected TextBox txtRolessNo;
        protected System.Web.UI.UpdatePanel UpdatePanel;
        protected GridView gvRoleManage;

        #region 对外属性

        public event ParamEventArgs UserRolesAdd;

        #endregion
        public string Title
        {
            set { lblseleRoleTitle.Text = value; }
        }

        public event ParamEventArgs selectRoles;

        //角色编号
        public string _RoleNo
        {
            // ViewState["RoleNo"] must be set, by a row selection or the setter, before this is
            // read; otherwise ToString is called on null and throws.
            get { return ViewState["RoleNo"].ToString(); }
            set { ViewState["RoleNo"] = value; }
        }
        //角色编号
        public string RoleNoTxt
        {
            get { return txtRolessNo.Text.Trim(); }
            set { txtRolessNo.Text = value; }
        }

        //角色
        public DataTable dtRoleManage
        {
            set
            {
                this.gvRoleManage.DataSource = value;
                this.gvRoleManage.DataBind();
            }
        }

        protected void gvRoleManage_PreRender(object sender, EventArgs e)
        {
            try
            {
                // 创建标题
                pb.CreateHeaderRow(gvRoleManage);
            }
            catch (Exception ex)
            {
                // 输出异常
                pb.ShowSysMsg(ex.Message, UpdatePanel);
            }
        }

        //选择角色
        protected void gvRoleManage_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    // A single click only runs the client highlight.
                    e.Row.Attributes.Add("onclick", "rowSelect(this);");
                    PostBackOptions options = new PostBackOptions(this);
                    options.AutoPostBack = false; options.PerformValidation = false; options.RequiresJavaScriptProtocol = true;
                    string eventTarget = this.Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex);
                    if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate || e.Row.RowState == DataControlRowState.Selected || e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        // A double click sends the "Select$n" command, which leads to
                        // gvRoleManage_SelectedIndexChanged.
                        e.Row.Attributes.Add("ondblclick", eventTarget);
                    }
                }
            }
            catch (Exception ex)
            {
                // 输出异常
                pb.ShowSysMsg(ex.Message, UpdatePanel);
            }
        }
        //赋值角色编号
        protected void gvRoleManage_SelectedIndexChanged(object sender, EventArgs e)
        {

            // This handler has no try/catch, so exceptions from UserRolesAdd reach the page.
            if (gvRoleManage.SelectedRow == null)
            {
                return;
            }
            GridViewRow row = this.gvRoleManage.SelectedRow;
            int index = this.gvRoleManage.SelectedIndex;
            ViewState["RoleSelectedIndex"] = index;
            // The role number comes from the first rendered column of the selected row.
            string temp = gvRoleManage.Rows[index].Cells[0].Text;
            ViewState["RoleNo"] = temp;

            // Raised after ViewState["RoleNo"] is stored, so the handler can read it through
            // _RoleNo.
            if (UserRolesAdd != null) UserRolesAdd();
            this.txtRolessNo.Text = "";
            // The selection is reset to -1 after the hand-off, so no row stays marked as selected.
            gvRoleManage.SelectedIndex = -1;
            // Each scroll script gets its own Guid key, so both scripts are registered instead of
            // the second replacing or duplicating the first.
            ScriptManager.RegisterStartupScript(this.UpdatePanel, this.Page.GetType(), System.Guid.NewGuid().ToString(), "scrollback('divRoleManage');", true);
            ScriptManager.RegisterStartupScript(this.UpdatePanel, this.Page.GetType(), System.Guid.NewGuid().ToString(), "scrollback('divUserInfo');", true);
        }

        //角色链接按扭
        protected void lbtnUserID2_Click(object sender, EventArgs e)
        {
            try
            {
                if (selectRoles != null) selectRoles();
            }
            catch (Exception ex) { 
                // 输出异常
                pb.ShowSysMsg(ex.Message, UpdatePanel);
            }
        }

        protected void UpdatePanel_PreRender(object sender, EventArgs e)
        {
            try
            {
                ScriptManager.RegisterStartupScript(this.UpdatePanel, this.Page.GetType(), System.Guid.NewGuid().ToString(), "setFormulaCodeTextFocus();", true);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanel, "");
            }
        }
    }
}
