/*
 * Lets an administrator pick a role in a dropdown and edit, through two checkbox trees, which
 * menus that role has and which toolbar permissions it has within a menu. Data arrives as JSON
 * from webManageService, is turned into DataTables and is parked in ViewState between the fetch
 * step and the tree-building step. Each check or uncheck writes to the service at once and then
 * rebuilds the affected tree from freshly fetched data. The menu tree is built recursively from
 * FatherID links. The permission tree is flat and belongs to the menu last selected or checked.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
using System.Data;
using AutoScaleWeb.Model;
using Newtonsoft.Json;

namespace AutoScaleWeb.WebPage
{
    public partial class Roles : page_template.BasePage
    {
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // The dropdown must be bound before BindRoleMenu, which reads
                    // ddlRoles.SelectedValue to fetch the role's menus.
                    BindRoles();
                    BindRoleMenu(0, null);
                    // The client function is attached to both trees here and is registered again
                    // after each partial render in UpdatePanel1_PreRender.
                    treeT.Attributes.Add("onclick", "setTreeNodeNewEvent()");
                    treeTAuth.Attributes.Add("onclick", "setTreeNodeNewEvent()");
                }
            }
            catch (Exception ex)
            {
                // Any load error is passed to ShowPOPMsg with the UpdateRole panel rather than
                // left to fail the page.
                ShowPOPMsg(ex.Message, UpdateRole, ""); return;
            }

        }

        /// <summary>
        /// 角色下拉菜单变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlRoles_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Both trees are cleared because BindRoleMenus only appends nodes; the permission
                // tree stays empty until a menu is selected or checked.
                treeT.Nodes.Clear();
                treeTAuth.Nodes.Clear();
                BindRoleMenu(0, null);
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// 绑定角色
        /// </summary>
        public void BindRoles()
        {
            DataTable dt = new DataTable();
            Boolean isFatrue = true;
            //系统权限直接调取方法
           dt = JsonConvert.DeserializeObject<DataTable>(webManageService.sysGetRoleInfo(isFatrue, ""));
            
            // Each option's value is the role number that every later service call receives; the
            // shown text is the role code.
            ddlRoles.DataValueField = "RoleNo";
            ddlRoles.DataTextField = "Rolecode";
            ddlRoles.DataSource = dt;
            ddlRoles.DataBind();
        }

        /// <summary>
        /// 绑定角色对应菜单
        /// </summary>
        public void BindRoleMenu(int pid, TreeNode PNode)
        {
            try
            {
                // Both ViewState tables are refreshed first, so the tree reflects the role
                // selected right now.
                GetMenuRoles();

                //当前角色拥有菜单数据
                DataTable dtUserMenu = null;
                //全部菜单数据
                DataTable dtMenu = null;
                if (ViewState["dtRoleMenu"] != null)
                {
                    dtUserMenu = (DataTable)ViewState["dtRoleMenu"];
                }
                if (ViewState["dtMenu"] != null)
                {
                    dtMenu = (DataTable)ViewState["dtMenu"];
                }

                // Starting with pid 0 and a null parent builds the tree from its root rows.
                BindRoleMenus(pid, PNode, dtUserMenu, dtMenu);
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, UpdateRole, "");
            }
        }

        /// <summary>
        /// 获取角色菜单关联关系
        /// </summary>
        public void GetMenuRoles()
        {

            //所选角色所具有菜单
            DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.sysGetMenuIDByRole(ddlRoles.SelectedValue, Session["EquipType"].ToString()));
            DataTable dtMenu = JsonConvert.DeserializeObject<DataTable>(webManageService.GetMenuIDByRoles(Session["EquipType"].ToString()));
           if (dt.Rows.Count > 0)
            {
                ViewState["dtRoleMenu"] = dt;
            }
            else
            {
                // A role with no menus gets a one-row table with id 0 and an empty MenuText, which
                // gives BindRoleMenus an "id" column to compare against; id 0 checks no node
                // unless a menu itself has id 0.
                dt.Columns.Add("id", typeof(int));
                dt.Columns.Add("MenuText", typeof(string));
                DataRow dr = dt.NewRow();
                dr["id"] = 0;
                dr["MenuText"] = "";
                dt.Rows.Add(dr);
                ViewState["dtRoleMenu"] = dt;
            }
            // ViewState["dtMenu"] is replaced only when menus come back; on an empty result, the
            // table stored by an earlier request stays.
            if (dtMenu.Rows.Count > 0)
            {
                ViewState["dtMenu"] = dtMenu;
            }
        }

        /// <summary>
        /// 绑定角色菜单树
        /// </summary>
        /// <param name="pid">菜单ID</param>
        /// <param name="PNode">父节点</param>
        /// <param name="dtUM">当前角色菜单表</param>
        /// <param name="dt">全部菜单表</param>
        public void BindRoleMenus(int pid, TreeNode PNode, DataTable dtUM, DataTable dt)
        {
            //执行行筛选  （从1级开始查找）

            DataView dv = new DataView(dt);
            // Selects the children of pid: pid 0 yields the root menus, and a root with id 5 then
            // recurses with pid 5 to pick the rows whose FatherID is 5.
            dv.RowFilter = "[FatherID] = " + pid + "";
            //循环筛选出的菜单（一级）
            foreach (DataRowView dr in dv)
            {
                //声明菜单树节点  
                TreeNode tnMenu = new TreeNode();

                //判断是否为一级节点
                if (PNode == null)
                {
                    //一级节点
                    string MenText = dr["MenuCode"].ToString();
                    MenText = getMenLanguage(MenText);
                     // Root nodes get the translated machine type in front of the menu name; for
                     // an empty type getMenLanguage returns null, which concatenates as nothing,
                     // so the text is just the menu name.
                     string menutype=getMenLanguage(dr["MachineType"].ToString());
                    tnMenu.Text = menutype+MenText;
                    tnMenu.Value = dr["id"].ToString();
                    treeT.Nodes.Add(tnMenu);
                    tnMenu.Expanded = true;
                    //判断当前角色是否拥有当前菜单
                    for (int j = 0; j < dtUM.Rows.Count; j++)
                    {
                        // A node is checked when its id occurs anywhere in the role's menu table;
                        // the loop goes on after a match, which changes nothing.
                        if (dtUM.Rows[j]["id"].ToString() == tnMenu.Value.ToString())
                        {
                            tnMenu.Checked = true;
                        }
                    }

                    //递归调用绑定节点
                    BindRoleMenus(int.Parse(dr["id"].ToString()), tnMenu, dtUM, dt);

                }
                else
                {
                    //二级菜单
                    string MenText = dr["MenuCode"].ToString();
                    MenText = getMenLanguage(MenText);
                    tnMenu.Text = MenText;
                    tnMenu.Value = dr["id"].ToString();
                    // Child nodes hang under their parent and, unlike root nodes, get no machine
                    // type prefix.
                    PNode.ChildNodes.Add(tnMenu);
                    tnMenu.Expanded = true;
                    //判断当前角色是否拥有当前菜单
                    for (int j = 0; j < dtUM.Rows.Count; j++)
                    {
                        if (dtUM.Rows[j]["id"].ToString() == tnMenu.Value.ToString())
                        {
                            tnMenu.Checked = true;
                        }
                    }

                    //递归调用绑定节点
                    BindRoleMenus(int.Parse(dr["id"].ToString()), tnMenu, dtUM, dt);
                }
            }
        }

        /// <summary>
        /// 菜单打钩事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void treeT_TreeNodeCheckChanged(object sender, TreeNodeEventArgs e)
        {
            try
            {
                // The node value is the menu id set in BindRoleMenus.
                int Nodeid = int.Parse(e.Node.Value);
                // Kept so the permission handler can still find the menu when no node in treeT is
                // selected.
                ViewState["id"] = Nodeid;
                if (e.Node.Checked)
                {
                    // Checking links the menu to the role and shows its permissions for editing;
                    // unchecking removes the link and empties the permission tree.
                    webManageService.AddRolesMenu(ddlRoles.SelectedValue, Nodeid);
                    treeTAuth.Nodes.Clear();
                    BindtreeTAuths(0, null, Nodeid);
                }
                else
                {
                    webManageService.DelRolesMenu(ddlRoles.SelectedValue, Nodeid);
                    treeTAuth.Nodes.Clear();
                }
                // The menu tree is rebuilt from the service so its checks match what was stored.
                treeT.Nodes.Clear();
                BindRoleMenu(0, null);
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, UpdateRole, "");
            }
        }

        protected void treeT_SelectedNodeChanged(object sender, EventArgs e)
        {
            try
            {
                treeTAuth.Nodes.Clear();
                // The selected node's value is the menu id; its permissions are listed whether or
                // not the node is checked.
                int NodeID = int.Parse(treeT.SelectedNode.Value);
                BindtreeTAuths(0, null, NodeID);
            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, UpdateRole, "");
            }
        }

        /// <summary>
        /// 菜单权限
        /// </summary>
        /// <param name="ID"></param>
        public void GetMenuAuth(int ID)
        {
            try
            {
                // Cleared first so that, when the new menu or the role has no permission rows, the
                // tables of the menu shown before are not reused.
                ViewState["dt"] = null;
                ViewState["dtAuth"] = null;
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.sysMenuAuth(ID));
                DataTable dtAuth = JsonConvert.DeserializeObject<DataTable>(webManageService.sysGetMenuAuth(ddlRoles.SelectedValue, ID));
                if (dtAuth.Rows.Count > 0)
                {
                    ViewState["dtAuth"] = dtAuth;
                }
                if (dt.Rows.Count > 0)
                {
                    ViewState["dt"] = dt;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 绑定菜单权限（一级节点）
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="PNode"></param>
        public void BindtreeTAuths(int pid, TreeNode PNode, int ID)
        {
            // Both permission tables are fetched again for menu ID on every call, and the tree is
            // built from what GetMenuAuth left in ViewState.
            GetMenuAuth(ID);
            //菜单权限及角色已有权限
            DataTable dt = null;
            DataTable dtAuth = null;
            if (ViewState["dt"] != null)
            {
                dt = (DataTable)ViewState["dt"];
            }
            if (ViewState["dtAuth"] != null)
            {
                dtAuth = (DataTable)ViewState["dtAuth"];
            }
            BindtreeTAuth(pid, PNode, ID, dt, dtAuth);
        }

        /// <summary>
        /// 绑定菜单权限
        /// </summary>
        /// <param name="pid">菜单ID</param>
        /// <param name="PNode">父节点</param>
        /// <param name="dt">菜单权限表</param>
        /// <param name="dtAuth">当前角色权限表</param>
        public void BindtreeTAuth(int pid, TreeNode PNode, int ID, DataTable dt, DataTable dtAuth)
        {
            try
            {
                // A null table means the menu has no permissions at all, so the tree is left
                // empty.
                if (dt == null)
                {
                    treeTAuth.Nodes.Clear();
                    return;
                }
                //执行行筛选  （从1级开始查找）

                DataView dv = new DataView(dt);
                // The filter compares a constant with pid, so with pid 0, the only value passed
                // here, every row passes, and with any other pid none does; every permission thus
                // becomes a root node.
                dv.RowFilter = "0 = " + pid + "";
                //循环筛选出的权限（一级）
                foreach (DataRowView dr in dv)
                {
                    //声明权限树节点  
                    TreeNode tnMenu = new TreeNode();

                    //判断是否为一级节点
                    if (PNode == null)
                    {
                        string MenText = dr["AuthCode"].ToString();
                        MenText = getMenLanguage(MenText);
                        //一级节点
                        tnMenu.Text = MenText;
                        // AuthNO is the value treeTAuth_TreeNodeCheckChanged sends as ToolbarAuth.
                        tnMenu.Value = dr["AuthNO"].ToString();
                        treeTAuth.Nodes.Add(tnMenu);

                        //判断当前角色是否拥有当前权限
                        for (int j = 0; dtAuth != null && j < dtAuth.Rows.Count; j++)
                        {
                            // A null dtAuth leaves every node unchecked; otherwise a node is
                            // checked when its AuthNO equals some row's ToolbarAuth.
                            if (dtAuth.Rows[j]["ToolbarAuth"].ToString() == tnMenu.Value.ToString())
                            {
                                tnMenu.Checked = true;
                            }
                        }
                    }
                   
                }
                  
             
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 添加权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void treeTAuth_TreeNodeCheckChanged(object sender, TreeNodeEventArgs e)
        {
            try
            {
                RoleModel model = new RoleModel();
                
                model.RoleNo = ddlRoles.SelectedValue.ToString();
                // The menu is the node selected in treeT, or else the one last checked there; if
                // neither exists, ViewState["id"] is null, and the resulting exception is shown in
                // the popup.
                model.MenuID = treeT.SelectedNode != null ? int.Parse(treeT.SelectedNode.Value.ToString()) : int.Parse(ViewState["id"].ToString());
                model.ToolbarAuth = e.Node.Value;
                if (e.Node.Checked)
                {
                    webManageService.AddRolesMenuAuth(model);
                }
                else
                {
                    webManageService.DelRolesMenuAuth(model);
                }
                 // Rebuilt from stored data so the checks show the service's state after the
                 // change.
                 treeTAuth.Nodes.Clear();
                 BindtreeTAuths(0, null, model.MenuID);

            }
            catch (Exception ex)
            {
                ShowPOPMsg(ex.Message, UpdateRole, "");
            }
        }

        protected void UpdatePanel1_PreRender(object sender, EventArgs e)
        {
            try
            {
                // setTreeNodeNewEvent must run again after each partial postback, because the
                // panel's new markup replaces the trees the earlier call worked on.
                RegAddNewScript();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdateRole);
            }
        }

        /// <summary>
        /// 注册客户端树节点事件脚本
        /// </summary>
        private void RegAddNewScript()
        {
            try
            {
                // A fresh Guid gives each registration its own key, so ScriptManager does not skip
                // it as a repeat of an earlier one.
                ScriptManager.RegisterStartupScript(UpdateRole, this.Page.GetType(), Guid.NewGuid().ToString(), "setTreeNodeNewEvent();", true);
            }
            catch
            {
                throw;
            }
        }
        protected void lbtnMenuNodeSelect_Click(object sender, EventArgs e)
        {

        }
      /// <summary>
      /// Translates a word code into the session's language through Mtd.dtWordBank, falling back to
      /// the code itself when no row matches.
      /// </summary>
      public  string getMenLanguage( string MenuCode)
        {
 
            DataTable dt = Mtd.dtWordBank;
            string lan = Session["language"].ToString();
            // An empty code returns null, not an empty string.
            if (MenuCode == string.Empty)
            {
                return null;
            }
            // Single quotes are doubled, so a value such as "Role's" becomes "Role''s" and stays
            // valid inside the quoted filter literals.
            string filte1 = string.Format("WordCode ='{0}' and LanguageCode = '{1}'", MenuCode.Replace("'", "''"), lan.Replace("'", "''"));
            DataRow[] rows = dt.Select(filte1);
            // When several rows match, the first one is used.
            string Menu = rows.Length > 0 ? rows[0]["LanguageText"].ToString() : MenuCode;
            return Menu;

        }


    }
}
