/*
 * Pairs one role, named by text, with one menu, given by both its numeric ID and its code. A role
 * with several menus takes one instance per menu, and nothing checks that the ID and the code name
 * the same menu.
 */
namespace AutoScaleWeb.Model
{
   public class RoleMenuModel
    {
        #region Model
        private string _roleName;
        private int _MenuID;
        private string _MenuCode;

        /// <summary>
        /// 角色名称
        /// </summary>
        public string roleName
        {
            get { return _roleName; }
            set { _roleName = value; }
        }

        /// <summary>
        /// 菜单ID
        /// </summary>
        public int MenuID
        {
            get { return _MenuID; }
            set { _MenuID = value; }
        }

        /// <summary>
        /// 菜单编码
        /// </summary>
        public string MenuCode
        {
            get { return _MenuCode; }
            set { _MenuCode = value; }
        }
        #endregion Model
    }
}
