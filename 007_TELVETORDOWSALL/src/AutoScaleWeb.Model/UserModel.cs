/*
 * Describes one user account as plain properties: numeric id, user ID, name, an encryption key,
 * role name, creation time, validity, barcode and department code. Each setter stores its value as
 * given.
 */
using System;

namespace AutoScaleWeb.Model
{
    /// <summary>
    /// 用户信息实体类
    /// </summary>
    public class UserModel
    {
        #region Model
        private int _id; 
        private string _userid; 
        private string _username; 
        private string _encryptionkey; 
        /// <summary>
        /// The role is held as its name text, not as a RoleModel, so a later change to a role's
        /// name does not reach this field.
        /// </summary>
        private string _rolename; 
        /// <summary>
        /// Not nullable, so an unset creation time reads DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _CreateTime; 
        /// <summary>
        /// Defaults to false, unlike PartsModel.ValidFlag, which starts true, so a new user object
        /// reads as not valid until IsValid is set.
        /// </summary>
        private bool _IsValid; 
        private string _Barcode; 
        private string _DeptCode;
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        public string UserID
        {
            set { _userid = value; }
            get { return _userid; }
        }
        public string UserName
        {
            set { _username = value; }
            get { return _username; }
        }
        public string EncryptionKey
        {
            set { _encryptionkey = value; }
            get { return _encryptionkey; }
        }
        public string RoleName
        {
            set { _rolename = value; }
            get { return _rolename; }
        }

        public DateTime CreateTime
        {
            set { _CreateTime = value; }
            get { return _CreateTime; }
        }
        public bool IsValid
        {
            set { _IsValid = value; }
            get { return _IsValid; }
        }
        public string Barcode
        {
            set { _Barcode = value; }
            get { return _Barcode; }
        }
        public string DeptCode
        {
            set { _DeptCode = value; }
            get { return _DeptCode; }
        }
        #endregion Model
    }
}
