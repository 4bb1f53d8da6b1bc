/*
 * Role maintenance page. It lists roles in a pageable grid and lets the user select a row, add,
 * edit, cancel and search roles. The add, edit, delete-confirm and message dialogs are user
 * controls, opened and closed by client script registered on UpdatePanel1. Selecting a row copies
 * its number, name and notes into ViewState; later postbacks read those keys to fill the edit
 * control, build the delete prompt and choose the role to cancel. After an add, edit or cancel,
 * BindRoleInfo reloads the grid from the web service's JSON, deserialized to a DataTable.
 */
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using AutoScaleWeb.page_template;
using AutoScaleWeb.ucControls;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.WebPage
{
    public partial class RoleManagement : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    BindRoleInfo();
                    BindRolesPopInfo();
                    // If the session has no UserID, ToString throws and the catch reports it. Any
                    // user other than sysowner gets the ShowAuth script.
                    if (Session["UserID"].ToString() != "sysowner")
                    {
                        ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowAuth();", true);
                    }

                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "delCookie();", true);
                }
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, null); };
        }
        private void Page_LoadComplete(object sender, EventArgs e)
        {
            // Uses an empty key under the page type, so a second registration with the same type
            // and key in one request would be ignored.
            ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", "setRolesNoTextFocus();", true);
        }
        /// <summary>
        /// 合并标题栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvRoleManage_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Runs at PreRender, after any rebinding done by the event handlers, so the merged
                // header is built on the grid's final rows.
                CreateHeaderRow(gvRoleManage);
            }
            catch (Exception ex) { ShowSysMsg(ex.Message,UpdatePanel1); };
        }
        /// <summary>
        /// 角色信息查询
        /// </summary>
        public void BindRoleInfo()
        {
            try
            {
                // The full list passes true with no role number, while lbtnRolesNO_Click passes
                // false together with the typed number.
                bool isSearchDeleted = true;
                string strJosnRoleInfo = webManageService.sysGetRoleInfo(isSearchDeleted, null);
                DataTable dtRoleInfo = JsonConvert.DeserializeObject<DataTable>(strJosnRoleInfo);
                gvRoleManage.DataSource = dtRoleInfo;
                gvRoleManage.DataBind();
                // Clears the selection on every rebind, so Edit and Delete, which test
                // SelectedRow, do nothing until a row is clicked again. The ViewState role keys
                // are kept.
                this.gvRoleManage.SelectedIndex = -1;
                gv = gvRoleManage;
                // Attaches the handler returned by gvPageControlLang to DataBound after this bind
                // has already run.
                gvRoleManage.DataBound += gvPageControlLang(null, null);
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        /// <summary>
        /// 分页显示控件事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvRoleManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                GridView gvSender = sender as GridView;
                int pageIndex = 0;
                // For -3, the target page is read as a 1-based number from txtNewPageIndex inside
                // the ucGridViewPage control in the bottom pager row.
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
                        // Typing "3" gives index 2. Non-numeric text makes int.Parse throw, which
                        // the catch reports.
                        pageIndex = int.Parse(txtNewPageIndex.Text) - 1;
                    }
                }
                else
                {
                    pageIndex = e.NewPageIndex;
                }
                // Clamps to the valid range. With 4 pages, typing 9 gives 8, clamped to 3; typing
                // 0 gives -1, raised to 0.
                pageIndex = pageIndex < 0 ? 0 : pageIndex;
                pageIndex = pageIndex >= gvSender.PageCount ? gvSender.PageCount - 1 : pageIndex;
                gvSender.PageIndex = pageIndex;
                ViewState["FormulaSelectedIndex"] = 0;
                // Rebinds so the new PageIndex takes effect on freshly loaded data.
                this.BindRoleInfo();
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        /// <summary>
        /// 角色列表的数据绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvRoleManage_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    PostBackOptions postback = new PostBackOptions(this);
                    postback.AutoPostBack = false;
                    postback.PerformValidation = false;
                    postback.RequiresJavaScriptProtocol = true;
                    // Builds a javascript: link that posts "Select$<row index>" back to the grid,
                    // which the GridView handles as a select and which raises
                    // SelectedIndexChanged.
                    string ShowFormulaEditHtml = Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex);
                    // Only normal, alternate, selected, or selected-plus-alternate rows get the
                    // click handlers; rows in any other state get none.
                    if (e.Row.RowState == DataControlRowState.Normal
                        || e.Row.RowState == DataControlRowState.Alternate
                        || e.Row.RowState == DataControlRowState.Selected
                        || e.Row.RowState == (DataControlRowState.Selected | DataControlRowState.Alternate))
                    {
                        e.Row.Attributes.Add("onclick", ShowFormulaEditHtml);
                        // On mouse down, rowMouseDown runs first and then the same select postback
                        // fires.
                        e.Row.Attributes.Add("onmousedown", "rowMouseDown(event,this);" + ShowFormulaEditHtml);
                    }
                }
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
        /// <summary>
        /// 点击行选中相应的角色信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvRoleManage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvRoleManage.SelectedRow == null)
            {
                return;
            }
            int index = gvRoleManage.SelectedIndex;
            this.ViewState["RoleSelectedIndex"] = index;
            // Cells 0, 1 and 2 are taken as role number, name and notes, so this depends on the
            // grid's column order. Name and notes go through Mtd.ChangeTxT; the number is stored
            // as rendered.
            string strRolesNo = gvRoleManage.Rows[index].Cells[0].Text;
            this.ViewState["RoleNo"] = strRolesNo;

            string strRolesName = Mtd.ChangeTxT(gvRoleManage.Rows[index].Cells[1].Text);
            this.ViewState["RoleName"] = strRolesName;

            string strNotes = Mtd.ChangeTxT(gvRoleManage.Rows[index].Cells[2].Text);
            this.ViewState["Notes"] = strNotes;

            string strTips = SysMsg.A0008;
            // Prepares the delete prompt for the new selection; btnDelete_Click rewrites it when
            // Delete is pressed.
            ucDeleteConfirm.lblDelConfirmMsgText = string.Format(strTips, this.ViewState["RoleNo"]);
            // Pushes the selected values into ucRoleEdit so the edit dialog is already filled when
            // Edit opens it.
            this.BindRolesPopInfo();
            ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divRoleManage');", true);
        }
        public void BindRolesPopInfo()
        {
            // Missing keys become empty strings, which is the case on first load before any row is
            // selected.
            ucRoleEdit.RoleNo = this.ViewState["RoleNo"] != null ? this.ViewState["RoleNo"].ToString() : "";
            ucRoleEdit.RoleName  = this.ViewState["RoleName"] != null ? this.ViewState["RoleName"].ToString() : "";
            ucRoleEdit.Notes = this.ViewState["Notes"] != null ? this.ViewState["Notes"].ToString() : "";   
        }
        /// <summary>
        /// 新增角色操作
        /// </summary>
        protected void UcRoleAdd_RoleAddMessage()
        {
            // Checks run in order: empty number, Mtd.isRegularWords on the number, existence via
            // CheckRoleExist, then isSafeSqlStr on name and notes. The first failure shows its
            // message and returns without saving.
            RoleModel rlModel = new RoleModel();
            rlModel.RoleNo = UcRoleAdd.RoleNo;
            rlModel.RoleName = UcRoleAdd.RoleName;
            rlModel.Notes = UcRoleAdd.Notes;
            if (string.IsNullOrEmpty(rlModel.RoleNo))
            {
                string strTips = string.Format(SysMsg.A0001, UcRoleAdd._lblRoleNo);
                this.ucMessageInfo.lblMessageInfo = strTips;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return;
            }
            if (!new Mtd().isRegularWords(rlModel.RoleNo))
            {
                string strTips = string.Format(SysMsg.A0005, UcRoleAdd._lblRoleNo);
                this.ucMessageInfo.lblMessageInfo = strTips;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return;
            }
            if (webManageService.CheckRoleExist(rlModel.RoleNo))
            {
                string strTips = string.Format(SysMsg.A0026, UcRoleAdd._lblRoleNo);
                this.ucMessageInfo.lblMessageInfo = strTips;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return;
            }
            if (!new Mtd().isSafeSqlStr(UcRoleAdd.RoleName))
            {
                string strTips = string.Format(SysMsg.A0028, UcRoleAdd._lblRoleName, Mtd.UnSafeStr);
                this.ucMessageInfo.lblMessageInfo = strTips;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return;
            }
            if (!new Mtd().isSafeSqlStr(UcRoleAdd.Notes))
            {
                string strTips = string.Format(SysMsg.A0028, UcRoleAdd._lblNotes, Mtd.UnSafeStr);
                this.ucMessageInfo.lblMessageInfo = strTips;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return;
            }
            // After saving, a success message is shown and the grid is reloaded, which also clears
            // the selection.
            webManageService.sysAddRoles(rlModel);
            this.ucMessageInfo.lblMessageInfo = SysMsg.A0054;
            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            BindRoleInfo();
        }
        /// <summary>
        /// 编辑按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            if (gvRoleManage.SelectedRow != null)
            {
                // Opens the edit dialog only when a row is selected. Its fields were already
                // filled by BindRolesPopInfo during selection.
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowEdit();", true);
            }
        }
        /// <summary>
        /// 编辑角色信息
        /// </summary>
        protected void ucRoleEdit_EditRoleInfo()
        {
            // The role number comes from ucRoleEdit, which BindRolesPopInfo filled from ViewState.
            // Only name and notes are checked, and error messages use the label text from
            // UcRoleAdd.
            RoleModel rlModel = new RoleModel();
            rlModel.Notes = ucRoleEdit.Notes;
            rlModel.RoleName = ucRoleEdit.RoleName;
            rlModel.RoleNo = ucRoleEdit.RoleNo;
            if (!new Mtd().isSafeSqlStr(ucRoleEdit.RoleName))
            {
                string strTips = string.Format(SysMsg.A0028, UcRoleAdd._lblRoleName, Mtd.UnSafeStr);
                this.ucMessageInfo.lblMessageInfo = strTips;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return;
            }
            if (!new Mtd().isSafeSqlStr(ucRoleEdit.Notes))
            {
                string strTips = string.Format(SysMsg.A0028, UcRoleAdd._lblNotes, Mtd.UnSafeStr);
                this.ucMessageInfo.lblMessageInfo = strTips;
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return;
            }
            webManageService.sysEditRoles(rlModel);
            this.ucMessageInfo.lblMessageInfo = SysMsg.A0054;
            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
            BindRoleInfo();
        }
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Read before the selection check; an empty string is used when no row has been
            // selected in this page's view state.
            string strRoleID = this.ViewState["RoleNo"] != null ? this.ViewState["RoleNo"].ToString() : "";
            if (gvRoleManage.SelectedRow != null)
            {
                string strTips = SysMsg.A0008;
                // Uses prompt A0064 instead of A0008 when ISAssociated reports the role as
                // associated. Both are formatted with the role number.
                if (webManageService.ISAssociated(strRoleID))
                {
                    strTips = SysMsg.A0064;
                }
                this.ucDeleteConfirm.lblDelConfirmMsgText = string.Format(strTips, strRoleID);
                this.ucDeleteConfirm.lblFrmNameText = "FormulaEntryDel";
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowDivDelete();", true);
            }
        }
        /// <summary>
        /// 删除信息确认操作
        /// </summary>
        protected void ucDeleteConfirm_OKCompleted()
        {
            try
            {
                if (gvRoleManage.SelectedRow != null)
                {
                    // Cancels the role whose number was stored at selection time, not one read
                    // from the current row.
                    string strFormulaNo = ViewState["RoleNo"].ToString();
                    webManageService.CancelRole(strFormulaNo);
                    this.BindRoleInfo();
                }
                // The confirm dialog closes whether or not a role was cancelled.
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
        /// 查询角色信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbtnRolesNO_Click(object sender, EventArgs e)
        {
            try
            {
                // Filters by the typed number with false as the first argument. Paging afterwards
                // goes through BindRoleInfo, which reloads the full list, not this filtered one.
                bool isSearchDeleted = false;
                string strRoleNo = txtRolesNo.Text;
                string strJosnRoleInfo = webManageService.sysGetRoleInfo(isSearchDeleted, strRoleNo);
                DataTable dtRoleInfo = JsonConvert.DeserializeObject<DataTable>(strJosnRoleInfo);
                gvRoleManage.DataSource = dtRoleInfo;
                gvRoleManage.DataBind();
                this.gvRoleManage.SelectedIndex = -1;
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
        
        protected void EmptyBtn_Click(object sender, EventArgs e)
        {
            // hideValue names the dialog to reset. "RoleAdd" clears all three add fields.
            // "RoleEdit" restores only the name from ViewState and leaves number and notes as they
            // are.
            string strFormName = hideValue.Value;
            switch (strFormName)
            {
                case "RoleAdd":
                    {
                        UcRoleAdd.RoleNo= "";
                        UcRoleAdd.RoleName = "";
                        UcRoleAdd.Notes = "";
                        break;
                    }
                case "RoleEdit":
                    {
                        ucRoleEdit.RoleName = this.ViewState["RoleName"] != null ? this.ViewState["RoleName"].ToString() : "";
                        break;
                    }
                default:
                    break;
            }
            
        }
        
    }
}
