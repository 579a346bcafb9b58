/*
 * Keeps per-user state for a web request. BaseGlobal stores the culture and a UserProfile in
 * ASP.NET session state under fixed keys. UserFrontProfile holds a customer entity, its role
 * menus, permission records, languages and access flags for front-end use.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Common;
using System.Net.Mail;
using System.Web.UI;
using System.Resources;


namespace AlriLio.Security
{
    public class BaseGlobal
    {
        #region Security

        private const string c_SessionCulture = "Culture";
        /// <summary>
        /// Reads and writes HttpContext.Current.Session, so it only works during a request that has
        /// session state. The getter returns an empty string when the key is absent, because
        /// Convert.ToString turns null into "".
        /// </summary>
        public static string SessionCulture
        {
            get { return Convert.ToString(HttpContext.Current.Session[c_SessionCulture]); }
            set { HttpContext.Current.Session[c_SessionCulture] = value; }
        }

        private const string c_Session_UserProfile = "SESSION_USER_PROFILE";
        public static UserProfile UserProfile
        {
            // A direct cast: a missing key gives null, and a value of any other type throws
            // InvalidCastException.
            get { return (UserProfile)HttpContext.Current.Session[c_Session_UserProfile]; }
            set { HttpContext.Current.Session[c_Session_UserProfile] = value; }
        }
        #endregion
    }


    /// <summary>
    /// Fields are internal so code in this assembly can fill them in, while outside callers get
    /// read-only properties except DefaultLangID. The lists start empty, never null.
    /// </summary>
    public class UserFrontProfile
    {

        internal EF.V_Customers _userEntity = new EF.V_Customers();
        internal List<EF.V_RoleMenu> _userRoleMenu = new List<EF.V_RoleMenu>();
        internal List<EF.V_RolePermissionRecord> _userRolePermissionRecord = new List<EF.V_RolePermissionRecord>();
        internal List<EF.Language> _LanguageList = new List<EF.Language>();
        /// <summary>
        /// Both flags start as true, and only code in this assembly can change them.
        /// </summary>
        internal bool _isAuthenticated = true;
        internal bool _isAuthorized = true;
        internal int _DefaultLangID=1;

        public EF.V_Customers UserEntity
        {
            get { return _userEntity; }
        }

        public List<EF.V_RoleMenu> UserRoleMenu
        {
            get { return _userRoleMenu; }
        }

        public List<EF.V_RolePermissionRecord> UserRolePermissionRecord
        {
            get { return _userRolePermissionRecord; }
        }

        public List<EF.Language> LanguageList
        {
            get { return _LanguageList; }
        }


        public bool IsAuthenticated
        {
            get { return _isAuthenticated; }
        }

        public bool IsAuthorized
        {
            get { return _isAuthorized; }
        }

        public int DefaultLangID
        {
            get { return _DefaultLangID; }
            set { _DefaultLangID = value; }
        }
       

    }


}
