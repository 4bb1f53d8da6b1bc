/*
 * Lists, searches, adds, edits and deletes system users, and resets their passwords, through
 * webManageService. Each list comes back as JSON, is deserialized into a DataTable and bound to
 * gvUserManage. Clicking a row posts back a select command, and the selected user's ID, name,
 * department and barcode are kept in ViewState. BindUserPopInfo copies those values into the edit
 * control. Popups open and close through startup scripts registered on UpdatePanel1, and the
 * popups' confirm callbacks call the service and then rebind the grid, which clears the selection
 * and ViewState["UserID"].
 */
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using AutoScaleWeb.page_template;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.WebPage
{
    /// <summary>
    /// 用户管理页面：查询、新增、编辑、重置密码、删除用户
    /// </summary>
    public partial class UserManagement : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only the first request binds here; on postbacks the handlers below rebind after
                // each change.
                if (!IsPostBack)
                {
                    BindUserInfo();
                    BindUserPopInfo();
                    // A new Guid as the key keeps this registration from being merged with another
                    // script registered under the same key in the same request.
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowAuth();", true);
                }
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, null); };
        }
        private void Page_LoadComplete(object sender, EventArgs e)
        {
            ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", "setUserIDTextFocus();", true);
        }
        /// <summary>
        /// 合并标题栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvUserManage_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Runs at PreRender, after any rebinding in the event handlers, so the header is
                // built on the final rows.
                CreateHeaderRow(gvUserManage);
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        /// <summary>
        /// 用户信息查询
        /// </summary>
        public void BindUserInfo()
        {
            try
            {
                // isDefault true with an empty ID asks for the default list; the search button
                // passes false together with the typed ID.
                bool isDefault = true;
                string strJosnUserInfo = webManageService.sysGetUser("", isDefault);
                DataTable dtUserInfo = JsonConvert.DeserializeObject<DataTable>(strJosnUserInfo);
                gvUserManage.DataSource = dtUserInfo;
                gvUserManage.DataBind();
                // Clearing the selection and ViewState["UserID"] stops reset and delete from
                // acting on a row of the previous list; UserName, DeptCode and Barcode keep their
                // old ViewState values.
                this.gvUserManage.SelectedIndex = -1;
                this.ViewState["UserID"] = null;
                gv = gvUserManage;
                // gvPageControlLang runs right away, and the handler it returns is added to
                // DataBound, so that handler fires on later DataBind calls rather than on the one
                // above.
                gvUserManage.DataBound += gvPageControlLang(null, null);
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        /// <summary>
        /// 分页显示控件事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvUserManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                GridView gvSender = sender as GridView;
                int pageIndex = 0;
                // -3 comes from the pager's page-number box, whose text is a 1-based page, so
                // entering 3 gives index 2.
                if (e.NewPageIndex == -3)
                {
                    TextBox txtNewPageIndex = null;
                    if (gvSender.BottomPagerRow != null)
                    {
                        Control controlPager = gvSender.BottomPagerRow.FindControl("ucGridViewPage");
                        txtNewPageIndex = controlPager.FindControl("txtNewPageIndex") as TextBox;
                    }
                    if (txtNewPageIndex != null)
                    {
                        pageIndex = int.Parse(txtNewPageIndex.Text) - 1;
                    }
                }
                else
                {
                    pageIndex = e.NewPageIndex;
                }
                // Clamps the index to the valid range: with 5 pages, entering 9 gives 8 and then
                // 4, and entering 0 gives -1 and then 0. Text that is not a number makes int.Parse
                // throw, and the catch shows the error as a message.
                pageIndex = pageIndex < 0 ? 0 : pageIndex;
                pageIndex = pageIndex >= gvSender.PageCount ? gvSender.PageCount - 1 : pageIndex;
                gvSender.PageIndex = pageIndex;
                // Rebinding loads the list again, so the grid shows the page set above.
                this.BindUserInfo();
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        /// <summary>
        /// 用户列表的数据绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvUserManage_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    // A click posts back "Select$" plus the row index, which the GridView turns
                    // into a selection change handled by gvUserManage_SelectedIndexChanged.
                    string SelectRow_JS = Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex);
                    // Only normal, alternate and selected rows get the click handlers; rows in any
                    // other state are left without them.
                    if (e.Row.RowState == DataControlRowState.Normal
                        || e.Row.RowState == DataControlRowState.Alternate
                        || e.Row.RowState == DataControlRowState.Selected
                        || e.Row.RowState == (DataControlRowState.Selected | DataControlRowState.Alternate))
                    {
                        e.Row.Attributes.Add("onclick", SelectRow_JS);
                        e.Row.Attributes.Add("onmousedown", "rowMouseDown(event,this);");
                    }
                }
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        /// <summary>
        /// 点击行选中相应的用户信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvUserManage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvUserManage.SelectedRow == null)
            {
                return;
            }
            int index = gvUserManage.SelectedIndex;
            // Columns 0 to 2 must hold the user ID, name and department in that order; each cell's
            // text passes through Mtd.ChangeTxT before it is stored.
            this.ViewState["UserID"] = Mtd.ChangeTxT(gvUserManage.Rows[index].Cells[0].Text);
            this.ViewState["UserName"] = Mtd.ChangeTxT(gvUserManage.Rows[index].Cells[1].Text);
            this.ViewState["DeptCode"] = Mtd.ChangeTxT(gvUserManage.Rows[index].Cells[2].Text);
            // Barcode is read from DataKeys rather than from a cell, so the grid must declare
            // Barcode as a data key.
            this.ViewState["Barcode"] = Convert.ToString(gvUserManage.DataKeys[index]["Barcode"]);
            // Refreshes the edit control, so the edit popup opens with this row's values.
            this.BindUserPopInfo();
            ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divUserManage');", true);
        }
        public void BindUserPopInfo()
        {
            // A missing ViewState entry becomes an empty string, e.g. after a rebind has cleared
            // UserID.
            ucUserEdit.UserID = this.ViewState["UserID"] != null ? this.ViewState["UserID"].ToString() : "";
            ucUserEdit.UserName = this.ViewState["UserName"] != null ? this.ViewState["UserName"].ToString() : "";
            ucUserEdit.DeptCode = this.ViewState["DeptCode"] != null ? this.ViewState["DeptCode"].ToString() : "";
            // The password box always starts empty.
            ucUserEdit.EncryptionKey = "";
        }
        private void ShowMessage(string strTips)
        {
            // The text is set before the script is registered, so the popup shows the new message.
            this.ucMessageInfo.lblMessageInfo = strTips;
            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
        }
        /// <summary>
        /// 新增用户操作
        /// </summary>
        protected void ucUserManagementAdd_UserAddMessag()
        {
            UserModel uModel = new UserModel();
            uModel.UserID = ucUserManagementAdd.UserID;
            uModel.UserName = ucUserManagementAdd.UserName;
            uModel.EncryptionKey = ucUserManagementAdd.EncryptionKey;
            uModel.DeptCode = ucUserManagementAdd.DeptCode;
            uModel.Barcode = "";
            uModel.IsValid = true;
            // Checks run in this order, and the first failure shows its message and stops:
            // required fields, the ID pattern, an existing ID, then unsafe characters in name and
            // department.
            if (string.IsNullOrEmpty(uModel.UserID))
            {
                ShowMessage(string.Format(SysMsg.A0001, ucUserManagementAdd._lblUserID));
                return;
            }
            if (string.IsNullOrEmpty(uModel.UserName))
            {
                ShowMessage(string.Format(SysMsg.A0001, ucUserManagementAdd._lblUserName));
                return;
            }
            if (string.IsNullOrEmpty(uModel.EncryptionKey))
            {
                ShowMessage(string.Format(SysMsg.A0001, ucUserManagementAdd.lblPwdtxt));
                return;
            }
            if (string.IsNullOrEmpty(uModel.DeptCode))
            {
                ShowMessage(string.Format(SysMsg.A0001, ucUserManagementAdd._lblDeptCode));
                return;
            }
            if (!new Mtd().isRegularWords(uModel.UserID))
            {
                ShowMessage(string.Format(SysMsg.A0005, ucUserManagementAdd._lblUserID));
                return;
            }
            if (webManageService.CheckUserExist(uModel.UserID))
            {
                ShowMessage(string.Format(SysMsg.A0026, ucUserManagementAdd._lblUserID));
                return;
            }
            if (!new Mtd().isSafeSqlStr(uModel.UserName))
            {
                ShowMessage(string.Format(SysMsg.A0028, ucUserManagementAdd._lblUserName, Mtd.UnSafeStr));
                return;
            }
            if (!new Mtd().isSafeSqlStr(uModel.DeptCode))
            {
                ShowMessage(string.Format(SysMsg.A0028, ucUserManagementAdd._lblDeptCode, Mtd.UnSafeStr));
                return;
            }
            // The typed password is replaced by the result of Mtd's MD5 method before the model
            // goes to the service.
            uModel.EncryptionKey = new Mtd().MD5(uModel.EncryptionKey);
            webManageService.sysAddUsers(uModel);
            ShowMessage(SysMsg.A0054);
            // Rebinding shows the new user and clears any selection.
            BindUserInfo();
        }
        /// <summary>
        /// 编辑按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // The popup opens only when a row is selected; otherwise the click does nothing.
            if (gvUserManage.SelectedRow != null)
            {
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowUserEdit();", true);
            }
        }
        /// <summary>
        /// 编辑用户信息（密码留空则不修改）
        /// </summary>
        protected void ucUserEdit_UserEdit()
        {
            // Without a user ID the edit is dropped silently, e.g. after a delete has emptied the
            // ID in the edit control.
            if (string.IsNullOrEmpty(ucUserEdit.UserID))
            {
                return;
            }
            UserModel uModel = new UserModel();
            uModel.UserID = ucUserEdit.UserID;
            uModel.UserName = ucUserEdit.UserName;
            uModel.EncryptionKey = ucUserEdit.EncryptionKey;
            uModel.DeptCode = ucUserEdit.DeptCode;
            // The barcode is carried over from the selected row, or is empty when none was stored.
            uModel.Barcode = this.ViewState["Barcode"] != null ? this.ViewState["Barcode"].ToString() : "";
            uModel.IsValid = true;
            // Error labels come from the add control, so both popups report the same field names;
            // DeptCode is only checked for unsafe characters.
            if (string.IsNullOrEmpty(uModel.UserName))
            {
                ShowMessage(string.Format(SysMsg.A0001, ucUserManagementAdd._lblUserName));
                return;
            }
            if (!new Mtd().isSafeSqlStr(uModel.UserName))
            {
                ShowMessage(string.Format(SysMsg.A0028, ucUserManagementAdd._lblUserName, Mtd.UnSafeStr));
                return;
            }
            if (!new Mtd().isSafeSqlStr(uModel.DeptCode))
            {
                ShowMessage(string.Format(SysMsg.A0028, ucUserManagementAdd._lblDeptCode, Mtd.UnSafeStr));
                return;
            }
            webManageService.sysEditUser(uModel);
            ShowMessage(SysMsg.A0054);
            BindUserInfo();
        }
        /// <summary>
        /// 重置密码按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnResetPwd_Click(object sender, EventArgs e)
        {
            if (gvUserManage.SelectedRow != null)
            {
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowResetPwd();", true);
            }
        }
        /// <summary>
        /// 确认重置密码
        /// </summary>
        protected void ucResetPwd_OKResretPwd()
        {
            try
            {
                // A reset needs both a selected row and a stored ID; the popup closes in either
                // case.
                if (gvUserManage.SelectedRow != null && this.ViewState["UserID"] != null)
                {
                    webManageService.sysResetUserPassword(this.ViewState["UserID"].ToString());
                    ShowMessage(SysMsg.A0058);
                }
                RunJSContent(UpdatePanel1, "CloseEditDiv('ResetPwdPopX');");
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        /// <summary>
        /// 取消重置密码
        /// </summary>
        protected void ucResetPwd_CancelResetPwd()
        {
            try
            {
                RunJSContent(UpdatePanel1, "CloseEditDiv('ResetPwdPopX');");
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (gvUserManage.SelectedRow != null && this.ViewState["UserID"] != null)
            {
                // A0008 is formatted with the selected ID, and "UserDel" is handed to the confirm
                // control as its form name.
                this.ucDeleteConfirm.lblDelConfirmMsgText = string.Format(SysMsg.A0008, this.ViewState["UserID"]);
                this.ucDeleteConfirm.lblFrmNameText = "UserDel";
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowDivDelete();", true);
            }
        }
        /// <summary>
        /// 删除信息确认操作：删除用户及其角色关联
        /// </summary>
        protected void ucDeleteConfirm_OKCompleted()
        {
            try
            {
                if (gvUserManage.SelectedRow != null && this.ViewState["UserID"] != null)
                {
                    // Removes the user's role links through sysDeleteUserRoles, which is the only
                    // service call on confirmation.
                    webManageService.sysDeleteUserRoles(this.ViewState["UserID"].ToString());
                    this.BindUserInfo();
                    // BindUserInfo has cleared ViewState["UserID"] but not the name and
                    // department, so the edit control receives an empty ID together with the
                    // previous name and department.
                    this.BindUserPopInfo();
                }
                RunJSContent(UpdatePanel1, "CloseEditDiv('DelConfirmPopX');");
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        /// <summary>
        /// 删除信息取消事件
        /// </summary>
        protected void ucDeleteConfirm_CancelCompleted()
        {
            try
            {
                RunJSContent(UpdatePanel1, "CloseEditDiv('DelConfirmPopX');");
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        /// <summary>
        /// 查询用户信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbtnUserID_Click(object sender, EventArgs e)
        {
            try
            {
                bool isDefault = false;
                // Searches by the trimmed ID with isDefault false; unlike BindUserInfo, it does
                // not hook gvPageControlLang and leaves the page index unchanged.
                string strJosnUserInfo = webManageService.sysGetUser(txtUserID.Text.Trim(), isDefault);
                DataTable dtUserInfo = JsonConvert.DeserializeObject<DataTable>(strJosnUserInfo);
                gvUserManage.DataSource = dtUserInfo;
                gvUserManage.DataBind();
                this.gvUserManage.SelectedIndex = -1;
                this.ViewState["UserID"] = null;
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        /// <summary>
        /// 提示信息的隐藏事件
        /// </summary>
        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                RunJSContent(UpdatePanel1, "CloseEditDiv('MessagePopX');");
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
    }
}
