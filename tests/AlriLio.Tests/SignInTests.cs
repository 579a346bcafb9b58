/*
 * Checks the two sign-in paths, the customer front one and the admin one, against the same seeded
 * accounts. AddUsers empties the shared database and stores one active and one inactive customer,
 * each with a password hashed by EncryptPassword under its own stamp. It then links both to role 3
 * and that role to one permission through raw SQL. Each test signs in, then asserts the returned
 * profile, its permission list, the refused attempts and the stamp read back per user name.
 */
using System.Linq;
using AlriLio.EF;
using AlriLio.Security;
using Xunit;

namespace AlriLio.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// Ann (active) and Zed (inactive), both in role 3, which may manage orders.
        /// </summary>
        private static int AddUsers()
        {
            // Reset restarts identities, so the hard-coded role 3 and permission 5 meet no
            // leftover rows.
            TestDb.Reset();
            using (var db = new BGEntities())
            {
                var ann = TestDb.AddCustomer(db, "ann");
                // The salt column holds the stamp that GetSecurityStamp returns later, and
                // EncryptPassword is given the same value so the stored hash can match.
                ann.PasswordSalt = "stamp-1";
                ann.Password = UserProfileManager.EncryptPassword("Ann", "s3cret", "stamp-1");
                var zed = TestDb.AddCustomer(db, "zed");
                zed.PasswordSalt = "stamp-2";
                zed.Password = UserProfileManager.EncryptPassword("zed", "s3cret", "stamp-2");
                // Only the Active flag differs from the other account, so the refusals below can
                // come from nothing but the inactive state.
                zed.Active = false;
                // Saved first so both customers have ids before the raw mapping inserts use them.
                db.SaveChanges();
                // ExecuteSqlCommand fills @p0, @p1 and so on from the trailing arguments in order;
                // permission 5 is linked to role 3, so each profile should carry exactly one
                // permission record.
                foreach (int id in new[] { ann.Id, zed.Id })
                    db.Database.ExecuteSqlCommand("INSERT INTO \"Customer_CustomerRole_Mapping\" (\"Customer_Id\", \"CustomerRole_Id\") VALUES (@p0, @p1)", id, 3);
                db.Database.ExecuteSqlCommand("INSERT INTO \"PermissionRecord\" (\"Id\", \"Name\", \"SystemName\", \"Category\") VALUES (@p0, @p1, @p2, @p3)", 5, "Manage orders", "ManageOrders", "Orders");
                db.Database.ExecuteSqlCommand("INSERT INTO \"PermissionRecord_Role_Mapping\" (\"PermissionRecord_Id\", \"CustomerRole_Id\") VALUES (@p0, @p1)", 5, 3);
                return ann.Id;
            }
        }

        [Fact]
        public void CustomerSignsInWithThePasswordOrTheUserName()
        {
            int ann = AddUsers();

            var profile = UserFrontProfileManager.Login("ann", "s3cret");

            Assert.True(profile.IsAuthenticated && profile.IsAuthorized);
            Assert.Equal(ann, profile.UserEntity.Id);
            Assert.Equal("ManageOrders", profile.UserRolePermissionRecord.Single().SystemName);
            // A fresh context reads the row from the database, proving the login stored
            // LastLoginDateUtc rather than only setting it on a tracked entity.
            using (var db = new BGEntities())
                Assert.NotNull(db.Customers.Find(ann).LastLoginDateUtc);
            // Refused cases: wrong password, empty name, null password, inactive user by password
            // and by name alone, and empty name alone; none may be authenticated or authorized.
            foreach (var refused in new[] { UserFrontProfileManager.Login("ann", "wrong"), UserFrontProfileManager.Login("", "s3cret"),
                UserFrontProfileManager.Login("ann", null), UserFrontProfileManager.Login("zed", "s3cret"), UserFrontProfileManager.Login_Username("zed"), UserFrontProfileManager.Login_Username("") })
                Assert.False(refused.IsAuthenticated || refused.IsAuthorized);
            Assert.True(UserFrontProfileManager.Login_Username("ann").IsAuthenticated);
            Assert.Equal("stamp-1", UserFrontProfileManager.GetSecurityStamp("ann"));
            // An unknown user gets an empty stamp, not null.
            Assert.Equal("", UserFrontProfileManager.GetSecurityStamp("nobody"));
        }

        [Fact]
        public void AdminSignsInWithThePasswordOrTheUserName()
        {
            int ann = AddUsers();

            var profile = UserProfileManager.Login("ann", "s3cret");

            Assert.True(profile.IsAuthenticated && profile.IsAuthorized);
            Assert.Equal(ann, profile.UserEntity.Id);
            Assert.Equal("ManageOrders", profile.UserRolePermissionRecord.Single().SystemName);
            // The password check is case-sensitive: "S3cret" must fail where "s3cret" passes.
            Assert.False(UserProfileManager.Login("ann", "S3cret").IsAuthenticated);
            Assert.False(UserProfileManager.Login("zed", "s3cret").IsAuthenticated);
            Assert.Equal(ann, UserProfileManager.Login_Username("ann").UserEntity.Id);
            Assert.Equal("stamp-2", UserProfileManager.GetSecurityStamp("zed"));
            Assert.Equal("", UserProfileManager.GetSecurityStamp("nobody"));
            // The same name and password under two stamps must give two hashes, so the stamp works
            // as the salt.
            Assert.NotEqual(UserProfileManager.EncryptPassword("ann", "s3cret", "stamp-1"), UserProfileManager.EncryptPassword("ann", "s3cret", "stamp-2"));
        }
    }
}
