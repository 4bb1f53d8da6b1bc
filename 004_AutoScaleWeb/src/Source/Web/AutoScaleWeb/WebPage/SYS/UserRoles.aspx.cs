/*
 * Lets an operator attach roles to users and detach them. It lists users filtered by the txtUserID
 * box in gvUserManage, and shows the selected user's roles in gvRoleManage. Every list arrives
 * from webManageService as a JSON string and is turned into a DataTable with Json.NET before
 * binding. Selecting a user stores ViewState["UserID"], and selecting a role stores
 * ViewState["RoleNo"]. The add handler (ucUserRoleAdd) and the delete handlers (ucDeleteConfirm)
 * read those two keys, so a user must be picked before either path can work. After each change the
 * page rebinds the role list, the user list and the add control's role table, in that order.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;
using System.Data.SqlClient;
using AutoScaleWeb.page_template;
using Newtonsoft.Json;

namespace AutoScaleWeb.WebPage
{
    public partial class UserRoles : BasePage
    {
        #region 屏幕日志事件
        /// <summary>
        /// Does its setup only on the first GET. Later postbacks keep the grids through view state
        /// and rebind only inside the handlers. Any exception is shown as a popup through
        /// ShowPOPMsg.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if(!IsPostBack)
                {
                    // -1 means no user is chosen yet. BindUserInfo treats any negative or missing
                    // value as 0, so the client highlight starts on the first row.
                    ViewState["UserSelectedIndex"] = -1;
                    BindUserInfo();
                    BindRoleInfo();

                    // Only the login "sysadmin" skips the client-side ShowAuth script. Every other
                    // user gets it on first load.
                    if (Session["UserID"].ToString() != "sysadmin")
                    {
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowAuth();", true);
                    }

                    // A new Guid key is used so this registration is never merged with another
                    // startup script under the same type and key.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "delCookie();", true);//解决为新增角色，再次点开新增角色，cookie中为第一次所填角色
                }
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, null,"");
            }
        }

        /// <summary>
        /// 完成事件后运行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_LoadComplete(object sender, EventArgs e)
        {
            // Puts the cursor back in the user ID search box after each request's load phase
            // completes.
            ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", "setUserIDTextFocus();", true);
        }
        #endregion

        #region UserID GridView 维护
        /// <summary>
        /// Handles paging for the user grid. It accepts either a normal pager index or the value
        /// -3, which means "read the typed page number from the pager control".
        /// </summary>
        protected void gvUserManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {

                GridView gridview = sender as GridView;
                int NewPageIndex = 0;
                // -3 is a special index. It makes the handler look for the txtNewPageIndex box
                // inside ucGridViewPage in the bottom pager row.
                if (e.NewPageIndex == -3) //BottomPagerRow Or TopPagerRow
                {
                    TextBox txtNewPageIndex = null;
                    GridViewRow pagerRow = gridview.BottomPagerRow;
                    if (pagerRow != null)
                    {
                        txtNewPageIndex = (pagerRow.FindControl("ucGridViewPage").FindControl("txtNewPageIndex") as TextBox);
                    }
                    if (txtNewPageIndex != null)
                    {
                        // The typed number is 1-based, so "5" becomes index 4. Text that isn't a
                        // number makes Int32.Parse throw, and the catch below shows that error.
                        NewPageIndex = Int32.Parse(txtNewPageIndex.Text) - 1;
                    }
                }
                else
                {
                    NewPageIndex = e.NewPageIndex;
                }
                // Clamps the index into range. With PageCount 3, a typed "0" gives -1 and becomes
                // 0, and a typed "9" gives 8 and becomes 2.
                NewPageIndex = NewPageIndex < 0 ? 0 : NewPageIndex;
                NewPageIndex = NewPageIndex >= gridview.PageCount ? gridview.PageCount - 1 : NewPageIndex;
                gridview.PageIndex = NewPageIndex;
                ViewState["FormulaSelectedIndex"] = 0;
                // The grid is bound in code rather than by a data source control, so it must be
                // refilled to show the new page.
                BindUserInfo();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        protected void gvUserManage_PreRender(object sender, EventArgs e)
        {
            try
            {
                CreateHeaderRow(gvUserManage);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        protected void gvUserManage_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    // Makes the whole row clickable. A click posts back the GridView command
                    // "Select$<rowIndex>", which the grid turns into a SelectedIndexChanged event.
                    e.Row.Attributes["style"] = "Cursor:pointer";

                    PostBackOptions postback = new PostBackOptions(this);
                    postback.AutoPostBack = false;
                    postback.PerformValidation = false;
                    postback.RequiresJavaScriptProtocol = true;
                    string SelectRow_JS = this.Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex.ToString());

                    // Only rows in the Normal, Alternate, Selected or Alternate+Selected states
                    // get the click script. Rows in other states, such as edit, are left without
                    // it.
                    if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate || e.Row.RowState == DataControlRowState.Selected || e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("onclick", SelectRow_JS);
                    }

                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void gvUserManage_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Nothing is stored when the grid has no selected row. This also covers the direct
                // call from lbtnUserID_Click after a search that returns no rows.
                if (gvUserManage.SelectedRow == null) { return; }

                GridViewRow selectedRow = gvUserManage.SelectedRow;
                int SelectedIndex = gvUserManage.SelectedIndex;
                ViewState["UserSelectedIndex"] = SelectedIndex;

                // The user ID is taken from the first cell of the selected row. It is kept in
                // ViewState so the add and delete handlers can read it on later postbacks.
                string UserID = gvUserManage.Rows[SelectedIndex].Cells[0].Text;
                ViewState["UserID"] = UserID;
                BindUserRoleInfo();
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divUserInfo');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void gvRoleManage_PreRender(object sender, EventArgs e)
        {
            try
            {
                CreateHeaderRow(gvRoleManage);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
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
                    string SelectRow_JS = this.Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex.ToString());

                    if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate || e.Row.RowState == DataControlRowState.Selected || e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        // The mousedown handler makes any mouse button press, not just a left
                        // click, select the role row.
                        e.Row.Attributes.Add("onclick", SelectRow_JS);
                        //鼠标右键
                        e.Row.Attributes.Add("onmousedown", SelectRow_JS);
                    }

                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Records the clicked role and reloads the user's role list. It also pre-fills the delete
        /// confirm text by formatting SysMsg.A0008 with the role number.
        /// </summary>
        protected void gvRoleManage_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (gvUserManage.SelectedRow == null) { return; }

                GridViewRow selectedRow = gvRoleManage.SelectedRow;
                int SelectedIndex = gvRoleManage.SelectedIndex;
                ViewState["RoleSelectedIndex"] = SelectedIndex;

                string RoleNo = gvRoleManage.Rows[SelectedIndex].Cells[0].Text;
                ViewState["RoleNo"] = RoleNo;
                BindUserRoleInfo();
                string msg = SysMsg.A0008;
                ucDeleteConfirm.lblDelConfirmMsgText = string.Format(msg, ViewState["RoleNo"]);
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divUserInfo');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        #endregion

        #region 数据绑定
        /// <summary>
        /// Loads the roles of the user held in ViewState["UserID"] into gvRoleManage. If no user
        /// has been selected yet, reading that key throws, and the catch shows the error instead.
        /// </summary>
        public void BindUserRoleInfo()
        {
            try
            {
                string UserID = ViewState["UserID"].ToString() != null ? ViewState["UserID"].ToString(): "";
                string js = webManageService.GetUserRoleInfo(UserID);
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(js);

                gvRoleManage.DataSource = dt;
                gvRoleManage.DataBind();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Reloads the user grid from the search box. The flag passed to sysGetUser is true exactly
        /// when the box is empty. The method then re-registers the client row highlight.
        /// </summary>
        public void BindUserInfo()
        {
            try
            {
                bool flg = txtUserID.Text == "";
                string Userid = txtUserID.Text;
                string js = webManageService.sysGetUser(Userid,flg);
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(js);

                gvUserManage.DataSource = dt;
                gvUserManage.DataBind();

                int SelectedIndex = 0;
                if(ViewState["UserSelectedIndex"] != null && (int)ViewState["UserSelectedIndex"] >= 0)
                {
                    SelectedIndex = (int)ViewState["UserSelectedIndex"];
                }
                  
                // Example: with UserSelectedIndex 2 the page runs gvRowSelect('<grid client
                // id>',2) in the browser, so the highlight follows the stored index after
                // rebinding.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "",
                        String.Format("gvRowSelect('{0}',{1});", gvUserManage.ClientID, SelectedIndex), true);

                // Hands the grid to the base page's gv field and hooks gvPageControlLang to the
                // grid's DataBound event.
                gv = gvUserManage;
                gvUserManage.DataBound += (s, a) => gvPageControlLang(s, a);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Fills ucUserRoleAdd's role table with every role, using flag true and a null role
        /// number. This resets any filter typed in that control.
        /// </summary>
        public void BindRoleInfo()
        {
            try
            { 
                bool flg = true;//页面初始化加载，查询所有数据
                string Rolesno = null;
                string jss = webManageService.sysGetRoleInfo(flg, Rolesno);
                DataTable dtt = JsonConvert.DeserializeObject<DataTable>(jss);
                ucUserRoleAdd.dtRoleManage = dtt;

            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Runs when ucUserRoleAdd raises its add event. It takes the user from ViewState and the
        /// role from the control. An existing pairing stops the handler with message A0026.
        /// Otherwise it saves the pairing, shows A0054 and rebinds everything.
        /// </summary>
        protected void ucUserRoleAdd_UserRolesAdd()
        {

            try
            {
                string UserID = ViewState["UserID"].ToString();
                string RoleNo = ucUserRoleAdd._RoleNo;

                bool uRolesExist = false;
                uRolesExist = webManageService.CheckUserRolesExist(UserID, RoleNo);
                if (uRolesExist)
                {
                    string msg = string.Format(SysMsg.A0026, RoleNo);
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }

                // Reached only when CheckUserRolesExist returned false for this user and role
                // pair.
                webManageService.sysUpdateUserRoles(UserID, RoleNo);
                BindUserRoleInfo();
                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                BindUserInfo();
                BindRoleInfo();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 删除按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // The scroll script is registered first, so the view returns to divUserInfo even when
            // no role row is selected and no dialog opens.
            ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divUserInfo');", true);
            string RoleNo = ViewState["RoleNo"] != null ? ViewState["RoleNo"].ToString() : "";
            if (gvRoleManage.SelectedRow != null)
            {
                string msg = SysMsg.A0008;
                ucDeleteConfirm.lblDelConfirmMsgText = string.Format(msg, RoleNo);
                // Sets the category tag the confirm control carries for this delete.
                ucDeleteConfirm.lblFrmNameText = "FormulaEntryDel";//删除类别标示
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowDivDelete();", true);
            }
        }

        /// <summary>
        /// 确认删除点击"是"后运行
        /// </summary>
        protected void ucDeleteConfirm_OKCompleted()
        {
            try
            {

                // The delete runs only while a role row is selected. The keys come from ViewState
                // and were set by the user and role selection handlers. The dialog is closed
                // afterwards whether or not anything was deleted.
                if (gvRoleManage.SelectedRow != null)
                {
                    string UserID = ViewState["UserID"].ToString();
                    string RoleNo = ViewState["RoleNo"].ToString();
                    webManageService.deleUserRoles(UserID, RoleNo);
                    BindUserRoleInfo();
                    BindUserInfo();
                    BindRoleInfo();
                }
                RunJSContent(UpdatePanel1, "CloseEditDiv('DelConfirmPopX');");
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divUserInfo');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 取消删除事件，点击"否"后运行
        /// </summary>
        protected void ucDeleteConfirm_CancelCompleted()
        {
            try
            {
                RunJSContent(UpdatePanel1, "CloseEditDiv('DelConfirmPopX');");
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divUserInfo');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Filters the add control's role table by the role number typed in it. It passes flag
        /// false, unlike BindRoleInfo's flag true.
        /// </summary>
        protected void ucUserRoleAdd_selectRoles()
        {
            try
            {
                string rolesno = ucUserRoleAdd.RoleNoTxt;
                bool flg = false;
                string js = webManageService.sysGetRoleInfo(flg, rolesno);
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(js);
                ucUserRoleAdd.dtRoleManage = dt;
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divUserInfo');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbtnUserID_Click(object sender, EventArgs e)
        {
            try
            {   //清空行记录,防止查询不到数据时操作到缓存的行数据

                // Empties the role grid first, so a search that finds no users leaves no earlier
                // user's roles on screen.
                gvRoleManage.DataSource = null;
                gvRoleManage.DataBind();

                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", "setUserIDTextFocus();", true);
                // This always passes false, even for an empty box. BindUserInfo passes true in
                // that case.
                bool flg = false;
                string Userid = txtUserID.Text;
                string js = webManageService.sysGetUser(Userid,flg);
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(js);

                gvUserManage.DataSource = dt;
                gvUserManage.DataBind();

                int SelectedIndex = 0;
                if (ViewState["UserSelectedIndex"] != null && (int)ViewState["UserSelectedIndex"] >= 0)
                {
                    SelectedIndex = (int)ViewState["UserSelectedIndex"];
                }
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "",
                           String.Format("gvRowSelect('{0}',{1});", gvUserManage.ClientID, SelectedIndex), true);

                // Calls the selection handler directly, with null arguments, to reload roles for
                // the still-selected index. This works because the handler uses neither argument
                // and returns early when no row is selected.
                gvUserManage_SelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// 取消权限不足提示
        /// </summary>
        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                // Closes the message popup and scrolls back to divUserInfo.
                RunJSContent(UpdatePanel1, "CloseEditDiv('MessagePopX');");
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divUserInfo');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        #endregion
        //人员角色添加 查询角色 按钮清除
        protected void EmptyBtn_Click(object sender, EventArgs e)
        {
            // Clearing the filter text and re-running the search reloads the role list with an
            // empty filter and flag false.
            ucUserRoleAdd.RoleNoTxt = string.Empty;
            ucUserRoleAdd_selectRoles();
        }
    }   
  }
