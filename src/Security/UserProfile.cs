/*
 * Holds the outcome of a back-office login: the customer view row, role menus, permission records,
 * languages and the authentication flags, set through internal fields by the manager and exposed
 * read-only except for DefaultLangID.
 */
using AlriLio.EF;
using System.Collections.Generic;

namespace AlriLio.Security
{
    public class UserProfile
    {
        internal V_Customers _userEntity = new V_Customers();
        internal List<V_RoleMenu> _userRoleMenu = new List<V_RoleMenu>();
        internal List<V_RolePermissionRecord> _userRolePermissionRecord = new List<V_RolePermissionRecord>();
        internal List<Language> _LanguageList = new List<Language>();
        /// <summary>
        /// Both flags start true, so a new profile reads as signed in until a manager clears them
        /// on a failed login.
        /// </summary>
        internal bool _isAuthenticated = true;
        internal bool _isAuthorized = true;
        internal int _DefaultLangID = 1;

        public V_Customers UserEntity { get { return this._userEntity; } }
        public List<V_RoleMenu> UserRoleMenu { get { return this._userRoleMenu; } }
        public List<V_RolePermissionRecord> UserRolePermissionRecord { get { return this._userRolePermissionRecord; } }
        public List<Language> LanguageList { get { return this._LanguageList; } }

        public bool IsAuthenticated { get { return this._isAuthenticated; } }
        public bool IsAuthorized { get { return this._isAuthorized; } }
        public int DefaultLangID { get { return this._DefaultLangID; } set { this._DefaultLangID = value; } }
    }
}
