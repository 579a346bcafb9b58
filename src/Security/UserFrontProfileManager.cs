/*
 * Signs a front-end customer in against the database and returns a UserFrontProfile holding the
 * result. Login passes the lowercased username, the password and the customer's PasswordSalt
 * (fetched by GetSecurityStamp in its own context) to Common.Encryption.Encrypt, then looks for an
 * active V_Customers row with that username and that value. Login_Username finds the active row by
 * username alone. On a match both methods stamp LastLoginDateUtc on the Customers row, save, and
 * copy the view row and its role's permission records into the profile; on any miss both flags are
 * set false.
 */
using AlriLio.EF;
using System;
using System.Linq;
using System.Web;

namespace AlriLio.Security
{
    public class UserFrontProfileManager
    {
        public static UserFrontProfile Login(string uName, string Pass)
        {
            UserFrontProfile up = new UserFrontProfile();

            // The non-short-circuit | evaluates both checks; either empty input returns a failed
            // profile without opening a context.
            if (string.IsNullOrEmpty(uName) | string.IsNullOrEmpty(Pass))
            {
                up._isAuthenticated = false;
                up._isAuthorized = false;
                return up;
            }

            using (BGEntities dbBG = new BGEntities())
            {
                dbBG.Database.CommandTimeout = 1200;

                // For user "Admin", password "p" and salt "s", the encrypted input is "admin+p+s";
                // the username is lowercased only here, while the queries compare uName as given.
                string HashedPassword = Common.Encryption.Encrypt(uName.ToLower() + "+" + Pass + "+" + GetSecurityStamp(uName));
                var V_Customers = dbBG.V_Customers.Where(u => u.Username == uName && u.Password == HashedPassword && u.Active == true).FirstOrDefault();
                if (V_Customers == null)
                {
                    up._isAuthenticated = false;
                    up._isAuthorized = false;
                    dbBG.Dispose();
                    return up;
                }

                // The login time is written to the Customers entity matched by the view row's Id,
                // and that change is saved before the permission records are read.
                var customer = dbBG.Customers.Where(u => u.Id == V_Customers.Id).FirstOrDefault();
                up._isAuthenticated = true;
                up._isAuthorized = true;
                customer.LastLoginDateUtc = DateTime.UtcNow;
                dbBG.SaveChanges();
                up._userEntity = V_Customers;
                // Permission records are picked by the customer's CustomerRole_Id, so every
                // customer of the same role gets the same list.
                var UserRolePermissionRecord = dbBG.V_RolePermissionRecord.Where(u => u.CustomerRole_Id == V_Customers.CustomerRole_Id).ToList();
                up._userRolePermissionRecord = UserRolePermissionRecord;
                return up;
            }
        }

        public static UserFrontProfile Login_Username(string uName)
        {
            UserFrontProfile up = new UserFrontProfile();

            if (string.IsNullOrEmpty(uName))
            {
                up._isAuthenticated = false;
                up._isAuthorized = false;
                return up;
            }

            using (BGEntities dbBG = new BGEntities())
            {
                dbBG.Database.CommandTimeout = 1200;

                // No password is compared here: an active row with this username is enough to sign
                // in.
                var V_Customers = dbBG.V_Customers.Where(u => u.Username == uName && u.Active == true).FirstOrDefault();
                if (V_Customers == null)
                {
                    up._isAuthenticated = false;
                    up._isAuthorized = false;
                    dbBG.Dispose();
                    return up;
                }

                var customer = dbBG.Customers.Where(u => u.Id == V_Customers.Id).FirstOrDefault();
                up._isAuthenticated = true;
                up._isAuthorized = true;
                customer.LastLoginDateUtc = DateTime.UtcNow;
                dbBG.SaveChanges();
                up._userEntity = V_Customers;
                var UserRolePermissionRecord = dbBG.V_RolePermissionRecord.Where(u => u.CustomerRole_Id == V_Customers.CustomerRole_Id).ToList();
                up._userRolePermissionRecord = UserRolePermissionRecord;
                return up;
            }
        }

        public static string GetSecurityStamp(string userName)
        {
            using (BGEntities dbBG = new BGEntities())
            {
                dbBG.Database.CommandTimeout = 1200;

                dbBG.Configuration.AutoDetectChangesEnabled = false;
                dbBG.Configuration.ValidateOnSaveEnabled = false;

                var customer = dbBG.Customers.Where(u => u.Username == userName).FirstOrDefault();
                if (customer != null)
                {
                    return customer.PasswordSalt;
                }
                return "";
            }
        }

        public static string EncryptPassword(string userName, string password, string SecurityStamp)
        {
            return Common.Encryption.Encrypt(userName.ToLower() + "+" + password + "+" + SecurityStamp);
        }
    }
}
