/*
 * Describes one role as plain properties: id, number, name, notes, toolbar authorization text and
 * a single menu ID, with no checks on any value.
 */
namespace AutoScaleWeb.Model
{
    /// <summary>
    /// 角色信息实体类
    /// </summary>
    public class RoleModel
    {
        #region Model
        private int _id;
        private string _RoleNo;
        private string _RoleName;
        private string _Notes;
        private string _ToolbarAuth;
        /// <summary>
        /// A single int that defaults to 0, so one instance names at most one menu; RoleMenuModel
        /// pairs roles and menus one row at a time.
        /// </summary>
        private int _MenuID;
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        public string RoleName
        {
            set { _RoleName = value; }
            get { return _RoleName; }
        }

        public string RoleNo
        {
            set { _RoleNo = value; }
            get { return _RoleNo; }
        }
        public string Notes
        {
            set { _Notes = value; }
            get { return _Notes; }
        }

        /// <summary>
        /// 菜单ID
        /// </summary>
        public int MenuID
        {
            get { return _MenuID; }
            set { _MenuID = value; }
        }

        public string ToolbarAuth
        {
            set { _ToolbarAuth = value; }
            get { return _ToolbarAuth; }
        }
        #endregion Model
    }
}
