/*
 * Reads and writes users, roles, menus and per-role toolbar permissions by building SQL text with
 * string.Format or StringBuilder and handing it to the shared db field. Text arguments pass
 * through SqlText before they are placed in quotes. The exceptions are keys produced by Mtd.MD5,
 * and int arguments are written directly. Users link to roles through t_SYS_UserRoleMap_Web, and
 * roles link to menus through t_SYS_RoleMenuMap_Web. In that table a null ToolbarAuth row grants
 * the whole menu and each non-null row grants one toolbar permission. Statements that must go
 * together are collected in an ArrayList and passed in one call to ExecuteSqlTran_1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AutoScaleWeb.dbHelper;
using System.Collections;
using System.Data;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
namespace AutoScaleWeb.DAL.SYS
{
    public class D_User
    {
        /// <summary>
        /// One instance is created with each D_User object and used by every method. The methods
        /// keep no other state, so call order matters only through the rows they leave in the
        /// tables.
        /// </summary>
        private DB db = new DB(true);
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles each single quote so the value can sit inside a '...' literal in the SQL
            // text, e.g. O'Neil becomes O''Neil. A non-string value is first turned into text with
            // ToString. A null input returns null, which string.Format inserts as an empty string,
            // giving ''.
            return value == null ? null : value.ToString().Replace("'", "''");
        }
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable GetUserInfo(string UserID)
        {
            try
            {
                // Matches UserID under a case-sensitive collation, so 'Admin' and 'admin' are
                // different users here, and only rows with IsValid=1 count. The stored
                // EncryptionKey comes back under the column name Password. No match gives an empty
                // table.
                DataTable dt = db.ExecuteDataTable(string.Format("select UserName,[EncryptionKey] Password from t_SYS_Users where UserID collate Chinese_PRC_CS_AS='{0}' and IsValid=1", SqlText(UserID)));
                return dt;
            }
            catch
            {
                // Rethrows the original exception unchanged. Every method below uses the same
                // pattern, so failures from the db calls reach the caller as raised.
                throw;
            }
        }
        /// <summary>
        /// 获取可用菜单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="MachineType"></param>
        /// <returns></returns>
        public DataTable GetMenu(string UserID,string MachineType)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // ToUpper makes the test case-insensitive, so 'sa' or 'Sa' also take this branch.
                // A null UserID throws here before any query runs.
                if (UserID.ToUpper() == "SA")
                {
                    // This branch returns every valid menu regardless of MachineType, and MenuAuth
                    // is filled from MenuCode rather than from the '0' fallback of the other
                    // branch. It has no Target or Selectable columns, so the two branches return
                    // different column sets.
                    sb.AppendLine(" select id,FatherID,MenuCode,MenuText,MenuURL,SortCode,MenuCode MenuAuth ");
                    sb.AppendLine(" ,dbo.fn_MergeToolButtons(MenuCode) ToolbarAuth,EventName");
                    sb.AppendLine(" from t_SYS_Menu_Web ");
                    sb.AppendLine(" where IsValid=1");
                    sb.AppendLine(" order by SortCode");
                }
                else
                {
                    sb.AppendLine(" select tbm.id,tbm.FatherID,tbm.MenuCode,tbm.MenuText,tbm.MenuURL");
                    // The left join keeps every menu. A menu the user's roles do not grant has no
                    // qx row, so its MenuAuth becomes '0' and its ToolbarAuth is null.
                    sb.AppendLine(" ,tbm.SortCode,isnull(qx.MenuCode,'0') MenuAuth,qx.ToolbarAuth,tbm.EventName");
                    sb.AppendLine(" ,tbm.Target,tbm.Selectable");
                    sb.AppendLine(" from t_SYS_Menu_Web tbm ");
                    sb.AppendLine(" left join");
                    sb.AppendLine(" (select MenuCode,dbo.fn_Merge_Web(UserID,MenuCode) ToolbarAuth ");
                    sb.AppendLine(string.Format(" from dbo.V_UserRole_Web where UserID='{0}' ", SqlText(UserID)));
                    sb.AppendLine(" group by UserID,MenuCode) qx on tbm.MenuCode=qx.MenuCode ");
                    // IsSA=0 drops menus flagged for the built-in account only.
                    sb.AppendLine(" where IsValid=1 and IsSA=0 ");
                    // A null, empty or blank MachineType leaves this filter out, so menus of every
                    // machine type are returned.
                    if (!string.IsNullOrWhiteSpace(MachineType))
                        sb.AppendLine(string.Format(" and (MachineType='{0}' or MachineType='ALL')", SqlText(MachineType)));
                    sb.AppendLine(" order by tbm.SortCode");
                }
                DataTable dt = db.ExecuteDataTable(sb.ToString());
                return dt;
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
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select FatherID");
                sb.AppendLine(",MenuCode");
                sb.AppendLine(",MenuText");
                sb.AppendLine(",MenuURL");
                sb.AppendLine("from t_SYS_Menu_Mobile");
                sb.AppendLine("where IsValid=1");
                // A null MachineType becomes '' here, so only 'ALL' rows and rows with an empty
                // MachineType match. The pieces carry no leading spaces, so the newline each
                // AppendLine adds is what keeps words such as FatherID and ,MenuCode apart.
                sb.AppendLine(string.Format("and (MachineType='ALL' or MachineType='{0}')", SqlText(MachineType)));
                sb.AppendLine("order by SortCode");
                return db.ExecuteDataTable(sb.ToString());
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
                // Password is stored as given, with no Mtd.MD5 call, unlike EditUser and
                // ResetUserPassword. The caller must pass the value in the form kept in
                // EncryptionKey.
                int i = db.ExecuteNonQuery(
                     string.Format(
                         "update t_SYS_Users set [EncryptionKey]='{0}',EditTime=GETDATE() where UserID='{1}'"
                         , SqlText(Password), SqlText(UserID)
                     )
                );
                // True only when exactly one row changed. Zero rows (an unknown UserID) and more
                // than one row both give false, though in the second case the update has still
                // been applied.
                return (i == 1);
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
                // Returns every role row, with no filter and no ordering.
                DataTable dt = db.ExecuteDataTable("select id,RoleName,Notes from t_SYS_RoleList");
                return dt;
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

                // The COUNT(*) object is parsed through its text form. Unlike GetUserInfo there is
                // no explicit collation and no IsValid test, so an inactive user still counts as
                // existing.
                return int.Parse(db.ExecuteScalar(string.Format("select COUNT(*) from t_SYS_Users where UserID='{0}'", SqlText(UserID))).ToString()) > 0;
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

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("insert into t_SYS_Users(UserID,UserName,EncryptionKey,Barcode,DeptCode,IsValid,CreateTime) ");
                // IsValid is always written as 1 for a new user, and EncryptionKey is stored as
                // passed, without Mtd.MD5. The AppendFormat above has no placeholders and only
                // adds the column list.
                sb.AppendFormat("values('{0}','{1}','{2}','{3}','{4}','{5}',GETDATE())", SqlText(ua.UserID), SqlText(ua.UserName), SqlText(ua.EncryptionKey), SqlText(ua.Barcode), SqlText(ua.DeptCode), 1);
                return int.Parse(db.ExecuteNonQuery(sb.ToString()).ToString()) > 0;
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
                // When isDefault is true, UserID is ignored and all users are listed oldest first
                // by CreateTime. When false, users are filtered by substring with no ordering.
                if (isDefault)
                {
                    return db.ExecuteDataTable(string.Format("select UserID, UserName,CreateTime,IsValid,Barcode,DeptCode,EncryptionKey from t_SYS_Users     order by CreateTime"));
                }
                else
                {
                    // UserID is wrapped in %...%, so 'ad' matches 'admin' and 'road'. A null or
                    // empty UserID gives '%%', which matches every user.
                    return db.ExecuteDataTable(string.Format("select UserID, UserName,CreateTime,IsValid,Barcode,DeptCode,EncryptionKey from t_SYS_Users  where UserID like '%{0}%' ", SqlText(UserID)));
                }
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
                // Returns one RoleCode row per mapping of the user. An unknown UserID gives an
                // empty table.
                return db.ExecuteDataTable(string.Format("select RoleCode from t_SYS_UserRoleMap_Web where UserID='{0}'", SqlText(UserID)));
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
                StringBuilder sb = new StringBuilder();
                // Adds one user-role pair and leaves the user's other mappings in place. Nothing
                // here stops a duplicate pair; CheckUserRolesExist is the method that tests for
                // one.
                sb.AppendFormat("insert into t_SYS_UserRoleMap_Web(UserID,RoleCode) values('{0}','{1}')", SqlText(UserID), SqlText(RoleNo));
                return int.Parse(db.ExecuteNonQuery(sb.ToString()).ToString())>0;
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
                ArrayList arl = new ArrayList();
                StringBuilder sb = new StringBuilder();
                // The role mappings are listed before the user row so dependent rows go first.
                // Both statements go together to ExecuteSqlTran_1, whose result is returned as is.
                sb.AppendFormat("delete from t_SYS_UserRoleMap_Web where UserID='{0}'", SqlText(UserID));
                arl.Add(sb.ToString());
                // The builder is reused, so Clear is needed; without it the second statement would
                // be appended to the first.
                sb.Clear();
                sb.AppendFormat("delete from t_SYS_Users  where UserID='{0}'", SqlText(UserID));
                arl.Add(sb.ToString());
                sb.Clear();
                return db.ExecuteSqlTran_1(arl);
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
                // Overwrites EncryptionKey with what Mtd.MD5 returns for the fixed literal and
                // stamps EditTime. The row count is discarded, so an unknown UserID gives no
                // signal.
                db.ExecuteNonQuery(string.Format(
                    "update t_SYS_Users set [EncryptionKey]='{0}',EditTime=GETDATE() where UserID='{1}'"
                    , new Mtd().MD5("1234"), SqlText(UserID)
                    ));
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
                StringBuilder sb = new StringBuilder();
                // Covers every menu, valid or not. mName is built in the query from SortCode, a
                // hyphen and MenuText.
                sb.AppendLine("select id,MenuCode,SortCode+'-'+MenuText as mName from t_SYS_Menu_Web");
                sb.AppendLine("order by SortCode");
                return db.ExecuteDataTable(sb.ToString());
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
                StringBuilder sb = new StringBuilder();
                // ToolbarAuth is null only on rows that grant the whole menu, as written by
                // UpdateRoleMenu and AddRolesMenu. Toolbar permission rows are skipped, so each
                // granted menu appears once.
                sb.AppendLine("select t2.id, t2.MenuText  from  t_SYS_RoleMenuMap_Web  t1  ");
                sb.AppendLine("inner join  t_SYS_Menu_Web t2 on  t2.id = t1.MenuID");
                // The MachineType test sits in the ON clause of an inner join, so it removes rows
                // just as a WHERE test would.
                sb.AppendLine(string.Format(" and (t2.MachineType='{0}' or t2.MachineType='ALL')", SqlText(MachineType)));
                sb.AppendLine(string.Format("where roleCode ='{0}' and ToolbarAuth is null", SqlText(RoleNo)));
                sb.AppendLine("order by SortCode");
                return db.ExecuteDataTable(sb.ToString());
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
                ArrayList arl = new ArrayList();
                StringBuilder sb = new StringBuilder();
                // Replaces the role's grants. The delete matches every row of the role, toolbar
                // rows included, and then one insert per item re-adds menu-level rows only. An
                // empty list leaves the role with no grants.
                sb.AppendFormat("Delete from t_SYS_RoleMenuMap_Web where RoleCode='{0}'", SqlText(RoleName));
                arl.Add(sb.ToString());
                sb.Clear();
                foreach (var item in lt)
                {
                    // The RoleName argument is written to RoleCode, so callers must pass the role
                    // code.
                    sb.AppendFormat("insert into t_SYS_RoleMenuMap_Web (RoleCode,MenuID) values('{0}','{1}')", SqlText(RoleName), SqlText(item.MenuID));
                    arl.Add(sb.ToString());
                    sb.Clear();
                }
                // The delete is first in the list so it cannot remove the rows the inserts add.
                return db.ExecuteSqlTran_1(arl);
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
                StringBuilder sb = new StringBuilder();
                // Exact, case-sensitive comparison. This account sees all valid menus of the given
                // type with no role lookup. Only placeholder {1} appears in that branch, so UserID
                // is not used in its text.
                if (UserID == "devadmin")
                {
                    sb.AppendLine("select * from t_SYS_Menu_Web");
                    sb.AppendLine(string.Format("where  (MachineType='ALL' or MachineType='{1}') and IsValid=1  order by SortCode asc", SqlText(UserID), SqlText(MachineType)));
                }
                else
                {
                    sb.AppendLine("select distinct t1.* from t_SYS_Menu_Web t1 left join t_SYS_RoleMenuMap_Web t2 on t1.id=t2.MenuID left join t_SYS_UserRoleMap_Web t3 on t2.RoleCode=t3.RoleCode ");
                    // AND binds tighter than OR, so the test reads (user's role, type and
                    // IsValid=1 match) OR FatherID=37 OR id=37. The menu with id 37 and its
                    // children therefore come back for any user, any MachineType and any IsValid
                    // value. DISTINCT collapses a menu granted through several roles to one row.
                    sb.AppendLine(string.Format("where t3.UserID='{0}' and (MachineType='ALL' or MachineType='{1}') and IsValid=1 or FatherID =37 or  t1.id = 37  order by SortCode asc", SqlText(UserID), SqlText(MachineType)));
                }
                return db.ExecuteDataTable(sb.ToString());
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
                StringBuilder sb;

                // Only the empty string keeps the stored key; a null EncryptionKey is not equal to
                // "" and takes this branch. The new key goes through Mtd.MD5 before being stored,
                // unlike AddUsers and ModifyPassword.
                if (ua.EncryptionKey != "")
                {
                    sb = new StringBuilder();
                    sb.AppendFormat("UPDATE t_SYS_Users SET UserName = '{0}', EncryptionKey='{1}' ,Barcode='{2}',DeptCode='{3}',IsValid='{4}'WHERE UserID = '{5}'", SqlText(ua.UserName), new Mtd().MD5(ua.EncryptionKey), SqlText(ua.Barcode), SqlText(ua.DeptCode), SqlText(ua.IsValid), SqlText(ua.UserID));
                    return int.Parse(db.ExecuteNonQuery(sb.ToString()).ToString()) > 0;
                }
                else
                {
                    
                    sb = new StringBuilder();
                    // Same update without the EncryptionKey column, so the existing key is kept.
                    sb.AppendFormat("UPDATE t_SYS_Users SET UserName = '{0}' ,Barcode='{1}',DeptCode='{2}',IsValid='{3}'WHERE UserID = '{4}'", SqlText(ua.UserName), SqlText(ua.Barcode), SqlText(ua.DeptCode), SqlText(ua.IsValid), SqlText(ua.UserID));
                    return int.Parse(db.ExecuteNonQuery(sb.ToString()).ToString()) > 0;
                }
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
                if (isDefault)
                {
                  // Lists all roles oldest first and adds a Rolecode column joining RoleNo and
                  // RoleName with a dash, e.g. R01 and Admin give R01—Admin. The filtered branch
                  // below has no Rolecode column.
                  return  db.ExecuteDataTable(string.Format("select  RoleNo,RoleName,Notes,CreateTime,RoleNo+'—'+RoleName as Rolecode from t_SYS_RoleList order by CreateTime"));
                }

                else
                {
                    // RolesNo is matched as a substring. A null or empty value gives '%%' and
                    // returns every role.
                    return db.ExecuteDataTable(string.Format("select  RoleNo,RoleName,Notes,CreateTime from t_SYS_RoleList where RoleNo  like '%{0}%'  order by CreateTime", SqlText(RolesNo)));

                }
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

                // Looks up by RoleNo, the key AddRoles writes and the mapping tables store as
                // RoleCode.
                return int.Parse(db.ExecuteScalar(string.Format("select COUNT(*) from t_SYS_RoleList where RoleNo='{0}'", SqlText(RoleNo))).ToString()) > 0;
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
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("insert into t_SYS_RoleList(RoleNo,RoleName,Notes,CreateTime) ");
                // CreateTime is set by the database server's GETDATE; no EditTime is written here.
                sb.AppendFormat("values('{0}','{1}','{2}',GETDATE())", SqlText(re.RoleNo), SqlText(re.RoleName), SqlText(re.Notes));
                return int.Parse(db.ExecuteNonQuery(sb.ToString()).ToString()) > 0;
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
                StringBuilder sb = new StringBuilder();
                // RoleNo selects the row and is never changed. An unknown RoleNo updates nothing
                // and gives false.
                sb.AppendFormat("UPDATE t_SYS_RoleList SET RoleName = '{0}', Notes='{1}' WHERE RoleNo = '{2}'", SqlText(re.RoleName), SqlText(re.Notes), SqlText(re.RoleNo));
                return int.Parse(db.ExecuteNonQuery(sb.ToString()).ToString()) > 0;
            }
            catch (Exception)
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
                ArrayList arl = new ArrayList();
                StringBuilder sb = new StringBuilder();
                // Removes the role's user mappings, then its menu and toolbar grants, then the
                // role row. All three statements go in that order as one list to ExecuteSqlTran_1.
                sb.AppendFormat("delete from t_SYS_UserRoleMap_Web where RoleCode='{0}'", SqlText(RoleNo));
                arl.Add(sb.ToString());
                sb.Clear();
                sb.AppendFormat("delete from t_SYS_RoleMenuMap_Web where RoleCode='{0}'", SqlText(RoleNo));
                arl.Add(sb.ToString());
                sb.Clear();
                sb.AppendFormat("delete from t_SYS_RoleList  where RoleNo='{0}'", SqlText(RoleNo));
                arl.Add(sb.ToString());
                sb.Clear();
                return db.ExecuteSqlTran_1(arl);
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
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select RoleNo,RoleName,Notes,EditTime from t_SYS_RoleList t1");
                // Although written as a left join, the WHERE test on UserID drops roles with no
                // mapping, since their UserID is null. Only roles mapped to the user come back.
                sb.AppendLine(string.Format("left join t_SYS_UserRoleMap_Web t2 on t1.RoleNo= t2.RoleCode where UserID='{0}'", SqlText(UserId)));
                return db.ExecuteDataTable(sb.ToString());
            }
            catch (Exception)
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
                StringBuilder sb = new StringBuilder();
                // Removes the one user-role pair; false when that pair did not exist.
                sb.AppendFormat("delete from t_SYS_UserRoleMap_Web where UserId='{0}' and RoleCode='{1}'", SqlText(UserId), SqlText(RoleNo));
                return int.Parse(db.ExecuteNonQuery(sb.ToString()).ToString()) > 0;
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

                // True when the pair is already in t_SYS_UserRoleMap_Web, the case in which
                // UpdateUserRoles would write a second copy.
                return int.Parse(db.ExecuteScalar(string.Format("select count(*) from t_SYS_UserRoleMap_Web where UserID='{0}'and RoleCode='{1}'", SqlText(UserID), SqlText(RolesNO))).ToString()) > 0;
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
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select id,SortCode,MenuText,FatherID,Menucode ,");
                // The output column MachineType is a relabelled code: AWS gives 'W0326', MWS gives
                // 'W0327' and any other value gives ''. The WHERE test below still reads the
                // stored column, because a select alias is not visible in WHERE.
                sb.AppendLine("case  MachineType when 'AWS' then 'W0326' ");
                sb.AppendLine("when 'MWS' then 'W0327'");
                sb.AppendLine(" else '' end  as MachineType   from t_SYS_Menu_Web");
                // Leaves out the menu whose MenuText is the literal '语言'.
                sb.AppendLine(" where  IsValid=1 and MenuText ! = '语言'");
                sb.AppendLine(string.Format(" and (MachineType='{0}' or MachineType='ALL')", SqlText(MachineType)));
                sb.AppendLine("order by SortCode");
                return db.ExecuteDataTable(sb.ToString());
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
                // MenuID is an int, so it is written without SqlText. No ToolbarAuth is set, so
                // the row is a menu-level grant that GetMenuIDByRole returns.
                return  db.ExecuteNonQuery(string.Format("insert into t_SYS_RoleMenuMap_Web (RoleCode,MenuID) values('{0}','{1}')", SqlText(RoleCode), MenuID))>0;
            }
            catch (Exception)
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
                StringBuilder sb = new StringBuilder();
                // There is no ToolbarAuth test, so this removes the menu-level row and every
                // toolbar row the role has for that menu.
                sb.AppendFormat("delete from t_SYS_RoleMenuMap_Web where RoleCode='{0}' and MenuID='{1}'", SqlText(RoleCode), MenuID);
                return int.Parse(db.ExecuteNonQuery(sb.ToString()).ToString()) > 0;
            }
            catch (Exception)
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
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select * from t_SYS_MenuAuth_Web t1");
                // The left join keeps rows of t_SYS_MenuAuth_Web that have no matching AuthNO,
                // with nulls in the t_SYS_Auth_Web columns.
                sb.AppendLine("left join t_SYS_Auth_Web t2 on t2.AuthNO = t1.AuthNO");
                sb.AppendLine(string.Format(" where  MenuID='{0}'",MenuID));
                return db.ExecuteDataTable(sb.ToString());
            }
            catch (Exception)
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
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select ToolbarAuth from [t_SYS_RoleMenuMap_Web]");
                // Returns the role's ToolbarAuth values for the menu, including a null row when a
                // menu-level grant exists.
                sb.AppendLine(string.Format("  where [RoleCode]='{0}' and [MenuID]='{1}' ", SqlText(RoleNo), MenuID));
                return db.ExecuteDataTable(sb.ToString());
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
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("insert into t_SYS_RoleMenuMap_Web(RoleCode,MenuID,ToolbarAuth)");
                // Adds one toolbar permission row per call. Several permissions on one menu are
                // separate rows that differ only in ToolbarAuth.
                sb.AppendLine(string.Format("values('{0}','{1}','{2}')", SqlText(r.RoleNo), SqlText(r.MenuID), SqlText(r.ToolbarAuth)));
                return int.Parse(db.ExecuteNonQuery(sb.ToString()).ToString()) > 0;
            }
            catch (Exception)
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
                StringBuilder sb = new StringBuilder();
                // The ToolbarAuth test removes only that permission row. The menu-level row has a
                // null ToolbarAuth, which never equals the given text, so it stays.
                sb.AppendFormat("delete t_SYS_RoleMenuMap_Web where  [RoleCode]='{0}' and [MenuID]='{1}'  and ToolbarAuth='{2}'", SqlText(r.RoleNo), SqlText(r.MenuID), SqlText(r.ToolbarAuth));
                return int.Parse(db.ExecuteNonQuery(sb.ToString()).ToString()) > 0;
            }
            catch (Exception)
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
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select ToolbarAuth from t_SYS_RoleMenuMap_Web t1");
                sb.AppendLine("left join t_SYS_Menu_Web t2 on t2.id=t1.MenuID");
                sb.AppendLine("left join t_SYS_UserRoleMap_Web t3 on t3.RoleCode = t1.RoleCode");
                // The WHERE tests on UserID and t2.id drop rows the left joins could not match, so
                // only the user's roles count. There is no DISTINCT, so a ToolbarAuth appears once
                // per role that grants it.
                sb.AppendLine(string.Format(" where UserID ='{0}' and t2.id='{1}' and ToolbarAuth is not null", SqlText(UserID), ID));
                return db.ExecuteDataTable(sb.ToString());
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// 显示AWS的菜单
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable getMachineType(int ID)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // Returns one row per distinct stored MachineType among the valid children of menu
                // ID. Column a keeps the stored value, and MachineType maps AWS to 'W0326', MWS to
                // '主磅—' and anything else to 'ALL—'.
                sb.AppendLine("select  DISTINCT MachineType as  a ,case  MachineType when 'AWS' then 'W0326'");
                // Append adds no newline, but the previous AppendLine ends with one and the next
                // piece starts with a space, so the words stay apart.
                sb.Append("when 'MWS' then '主磅—' else 'ALL—' end  as MachineType from t_SYS_Menu_Web ");
                sb.AppendLine(string.Format(" where FatherID ='{0}' and  IsValid=1  ",ID));
                return db.ExecuteDataTable(sb.ToString());
            }
            catch (Exception)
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
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select * from t_SYS_Menu_Web");
                // Returns every column of the menu rows with this MenuCode, valid or not. An
                // unknown code gives an empty table.
                sb.AppendLine(string.Format(" where Menucode='{0}'", SqlText(Menucode)));
                return db.ExecuteDataTable(sb.ToString());
            }
            catch (Exception)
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

                // True when any user is still mapped to the role. CancelRole deletes such mappings
                // along with the role, so this check does not by itself block a delete.
                return int.Parse(db.ExecuteScalar(string.Format("select COUNT(*) from t_SYS_UserRoleMap_Web where RoleCode='{0}'", SqlText(RoleCode))).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }
    }
}
