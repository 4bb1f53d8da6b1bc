/*
 * Business layer for users, roles, menus and button permissions that forwards each call, arguments
 * unchanged, to one D_User instance and returns what it gives back. Checks and writes are separate
 * methods: AddUsers, AddRoles, UpdateUserRoles and CancelRole do not call CheckUserExist,
 * CheckRoleExist, CheckUserRolesExist or ISAssociated, so callers run the check first. Menu
 * queries that take MachineType pass it through, so the data layer picks the menu set. Each catch
 * only rethrows, so the data layer's exception reaches the caller with its stack trace intact.
 */
using System.Collections.Generic;
using System.Data;
using AutoScaleWeb.Model;
using AutoScaleWeb.DAL.SYS;

namespace AutoScaleWeb.BLL.SYS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_User
    /// </summary>
    public class B_User
    {
        /// <summary>
        /// Made once per B_User and shared by all its methods, so any state the data object keeps
        /// lasts as long as this B_User.
        /// </summary>
        private D_User dUser = new D_User();

        #region User
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable GetUserInfo(string UserID)
        {
            try
            {
                return dUser.GetUserInfo(UserID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取移动端菜单
        /// </summary>
        /// <param name="MachineType">菜单类型</param>
        public DataTable GetMenu_Mobile(string MachineType)
        {
            try
            {
                // MachineType is handed to D_User.GetMenu_Mobile as given; GetUserMenu,
                // GetMenuIDByRole and GetMenuIDByRoles take the same kind of value, so pass the
                // same MachineType to keep their menus consistent.
                return dUser.GetMenu_Mobile(MachineType);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 登录密码修改
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public bool ModifyPassword(string UserID, string Password)
        {
            try
            {
                // The password string goes to the data layer exactly as received; any hashing or
                // length rule must live there or in the caller, because none is applied here.
                return dUser.ModifyPassword(UserID, Password);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取所有角色
        /// </summary>
        /// <returns></returns>
        public DataTable GetRoles()
        {
            try
            {
                return dUser.GetRoles();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检查用户是否存在
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public bool CheckUserExist(string UserID)
        {
            try
            {
                return dUser.CheckUserExist(UserID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 新增用户
        /// </summary>
        /// <param name="ua"></param>
        /// <returns></returns>
        public bool AddUsers(UserModel ua)
        {
            try
            {
                // AddUsers does not call CheckUserExist; a caller should check the UserID first,
                // as this method has no duplicate guard of its own.
                return dUser.AddUsers(ua);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 显示用户信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="isDefault"></param>
        /// <returns></returns>
        public DataTable GetUsers(string UserID,bool isDefault)
        {
            try
            {
                // isDefault is forwarded as is; this class gives it no meaning, so its effect on
                // which users come back is set by D_User.GetUsers.
                return dUser.GetUsers(UserID, isDefault);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 显示角色
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable GetRolesByUser(string UserID)
        {
            try
            {
                return dUser.GetRolesByUser(UserID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 更新用户角色信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="RoleNo"></param>
        /// <returns></returns>
        public bool UpdateUserRoles(string UserID, string RoleNo)
        {
            try
            {
                // Runs without CheckUserRolesExist; call that first with the same UserID and
                // RoleNo to keep a role from being linked to a user twice.
                return dUser.UpdateUserRoles(UserID, RoleNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public bool CancelUser(string UserID)
        {
            try
            {
                // Takes only UserID; the data layer decides what the removal does to the stored
                // user, and its bool result is passed back unchanged.
                return dUser.CancelUser(UserID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="UserID"></param>
        public void ResetUserPassword(string UserID)
        {
            try
            {
                // The only method in this class with no return value, so success is not reported,
                // and a failure shows up only as an exception from the data layer.
                dUser.ResetUserPassword(UserID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 显示所有菜单名称
        /// </summary>
        /// <returns></returns>
        public DataTable GetMenus()
        {
            try
            {
                return dUser.GetMenus();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根据角色显示菜单
        /// </summary>
        /// <param name="RoleNo"></param>
        /// <param name="MachineType"></param>
        /// <returns></returns>
        public DataTable GetMenuIDByRole(string RoleNo, string MachineType)
        {
            try
            {
                return dUser.GetMenuIDByRole(RoleNo, MachineType);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 更新角色权限
        /// </summary>
        /// <param name="RoleName"></param>
        /// <param name="lt"></param>
        /// <returns></returns>
        public bool UpdateRoleMenu(string RoleName, List<RoleMenuModel> lt)
        {
            try
            {
                // The RoleModel list goes over as one argument together with RoleName; whether it
                // replaces or adds to existing menu rights is decided in the data layer, and a
                // null list is not stopped here.
                return dUser.UpdateRoleMenu(RoleName, lt);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 显示角色权限表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="MachineType"></param>
        /// <returns></returns>
        public DataTable GetUserMenu(string UserID ,string MachineType)
        {
            try
            {
                return dUser.GetUserMenu(UserID, MachineType);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 修改用户信息
        /// </summary>
        /// <param name="ua"></param>
        /// <returns></returns>
        public bool EditUser(UserModel ua)
        {
            try
            {
                // EditUser takes the same UserModel type as AddUsers; no existence check runs
                // here, so the result for an unknown UserID is whatever the data layer returns.
                return dUser.EditUser(ua);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 显示角色信息
        /// </summary>
        /// <param name="isDefault"></param>
        /// <param name="RolesNo"></param>
        /// <returns></returns>
        public DataTable GetRoleInfo(bool isDefault, string RolesNo)
        {
            try
            {
                // The argument order, isDefault before RolesNo, is kept when forwarding.
                return dUser.GetRoleInfo(isDefault, RolesNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检查角色存在性
        /// </summary>
        /// <param name="RoleNo"></param>
        /// <returns></returns>
        public bool CheckRoleExist(string RoleNo)
        {
            try
            {
                return dUser.CheckRoleExist(RoleNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 新增角色
        /// </summary>
        /// <param name="re"></param>
        /// <returns></returns>
        public bool AddRoles(RoleModel re)
        {
            try
            {
                // AddRoles does not call CheckRoleExist; run the check first to avoid adding a
                // role that already exists.
                return dUser.AddRoles(re);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 修改角色
        /// </summary>
        /// <param name="re"></param>
        /// <returns></returns>
        public bool EditRoles(RoleModel re)
        {
            try
            {
                return dUser.EditRoles(re);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除角色
        /// </summary>
        /// <param name="RoleNo"></param>
        /// <returns></returns>
        public bool CancelRole(string RoleNo)
        {
            try
            {
                // CancelRole does not ask ISAssociated; callers that must not remove a role still
                // linked to users should call ISAssociated first with the same role value.
                return dUser.CancelRole(RoleNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 角色展示
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public DataTable GetUserRoleInfo(string UserId)
        {
            try
            {
                return dUser.GetUserRoleInfo(UserId);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除关联角色
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="RoleNo"></param>
        /// <returns></returns>
        public bool deleUserRoles(string UserId, string RoleNo)
        {
            try
            {
                // Both keys, UserId and RoleNo, go to D_User.deleUserRoles, and its bool comes
                // back unchanged.
                return dUser.deleUserRoles(UserId, RoleNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检查关联的角色是否重复
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="RolesNO"></param>
        /// <returns></returns>
        public bool CheckUserRolesExist(string UserID, string RolesNO)
        {
            try
            {
                return dUser.CheckUserRolesExist(UserID, RolesNO);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 显示所有的菜单名
        /// </summary>
        /// <param name="MachineType"></param>
        /// <returns></returns>
        public DataTable GetMenuIDByRoles(string MachineType)
        {
            try
            {
                // Unlike GetMenuIDByRole, this takes no role, only MachineType.
                return dUser.GetMenuIDByRoles(MachineType);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根据角色新增菜单权限
        /// </summary>
        /// <param name="RoleCode"></param>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public bool AddRolesMenu(string RoleCode, int MenuID)
        {
            try
            {
                // AddRolesMenu and DelRolesMenu take one role code and a single int MenuID, so
                // granting or removing several menus takes one call per menu, unlike
                // UpdateRoleMenu, which takes a list.
                return dUser.AddRolesMenu(RoleCode, MenuID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根据角色删除菜单权限
        /// </summary>
        /// <param name="RoleCode"></param>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public bool DelRolesMenu(string RoleCode, int MenuID)
        {
            try
            {
                return dUser.DelRolesMenu(RoleCode, MenuID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 显示页面按钮权限
        /// </summary>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public DataTable MenuAuth(int MenuID)
        {
            try
            {
                // MenuAuth takes only a MenuID, while GetMenuAuth below also takes RoleNo; both
                // return the data layer's table as is.
                return dUser.MenuAuth(MenuID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 显示页面按钮权限
        /// </summary>
        /// <param name="RoleNo"></param>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public DataTable GetMenuAuth(string RoleNo, int MenuID)
        {
            try
            {
                return dUser.GetMenuAuth(RoleNo, MenuID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根据角色新增菜单按钮权限
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool AddRolesMenuAuth(RoleModel r)
        {
            try
            {
                // AddRolesMenuAuth and DelRolesMenuAuth take a whole RoleModel instead of separate
                // keys, so every field D_User reads must be set on it before the call.
                return dUser.AddRolesMenuAuth(r);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根据角色删除菜单按钮权限
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool DelRolesMenuAuth(RoleModel r)
        {
            try
            {
                return dUser.DelRolesMenuAuth(r);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 按钮权限匹配
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable RoleMenuAuth(string UserID, int ID)
        {
            try
            {
                // The int ID is handed on with UserID as given; this layer does not check that it
                // refers to an existing menu.
                return dUser.RoleMenuAuth(UserID, ID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 多语言
        /// </summary>
        /// <param name="Menucode"></param>
        /// <returns></returns>
        public DataTable getlanguage(string Menucode)
        {
            try
            {
                // Menucode goes through as given and nothing is cached here, so each call reaches
                // D_User.getlanguage again.
                return dUser.getlanguage(Menucode);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检查角色是否被关联
        /// </summary>
        /// <param name="RoleCode"></param>
        /// <returns></returns>
        public bool ISAssociated(string RoleCode)
        {
            try
            {
                // Only reports; nothing in this class calls it, so CancelRole runs whether or not
                // this returns true.
                return dUser.ISAssociated(RoleCode);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
