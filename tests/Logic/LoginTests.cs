using System;
using System.Data;
using System.IO;
using System.Reflection;
using GalveVan.Config;
using GalveVan.Lib.DB;
using GalveVan.Lib.Util;
using GalveVan.Logic.Attributes;
using GalveVan.Logic.User;
using Xunit;

namespace GalveVan.Tests.Logic
{
    /// <summary>
    /// User.Login and the database upgrades on real SQLite files in a temporary start folder
    /// (run with MONO_IOMAP=all, as the program is).
    /// </summary>
    [Collection("ApplicationConfig")]
    public class LoginTests : IDisposable
    {
        private readonly StartFolder folder = new StartFolder();
        private string dir { get { return folder.Dir; } }

        public void Dispose()
        {
            folder.Dispose();
        }

        /// <summary>
        /// The Sid is derived from the name; Login returns the status it ends with.
        /// </summary>
        private static User NewUser(string name)
        {
            User user = new User();
            user.Name = name;
            user.Sid = "sid-" + name;
            user.Status = UserStatus.SELLER;
            return user;
        }

        private static string Scalar(DatabaseHelper db, string sql)
        {
            DataTable dt = db.ExcuteQuery(sql);
            return dt.Rows.Count == 0 ? null : dt.Rows[0][0].ToString();
        }

        /// <summary>
        /// The names are wrapped in commas, as in ",a,b,", so a Contains check on ",pid," matches
        /// only a whole column name and not one ending in pid.
        /// </summary>
        private static string Columns(string table)
        {
            DataTable dt = DatabaseHelper.U_Instance.ExcuteQuery("PRAGMA table_info(" + table + ")");
            string names = ",";
            foreach (DataRow row in dt.Rows)
            {
                names += row["name"] + ",";
            }
            return names;
        }

        /// <summary>
        /// The CREATE statements are joined in name order, so equal strings mean an unchanged
        /// schema.
        /// </summary>
        private static string Schema()
        {
            DataTable dt = DatabaseHelper.U_Instance.ExcuteQuery("select sql from sqlite_master order by name");
            string all = "";
            foreach (DataRow row in dt.Rows)
            {
                all += row[0] + ";";
            }
            return all;
        }

        [Fact]
        public void FirstLoginCreatesBothDatabasesAndUpgradesTheUserOneTo1400()
        {
            Assert.Equal(UserStatus.SELLER, NewUser("alice").Login());

            Assert.True(File.Exists(Path.Combine(dir, "Data/Users/alice")));
            Assert.Equal("1.4.0.0", Scalar(DatabaseHelper.U_Instance, "select version from db_version"));
            string cols = Columns("t_item");
            foreach (string col in new string[] { "scid", "xb", "pid", "loc_last_time" })
            {
                Assert.Contains("," + col + ",", cols);
            }
            Assert.Equal("root", Scalar(DatabaseHelper.G_Instance, "select name from classes where icid='0' and picid='00'"));
        }

        [Fact]
        public void SecondLoginSucceedsAndChangesNothing()
        {
            NewUser("alice").Login();
            // The row inserted between logins must survive the second login.
            DatabaseHelper.U_Instance.ExcuteNonQuery("insert into t_item (item_name) values (@name)", "kept");
            string schema = Schema();

            Assert.Equal(UserStatus.SELLER, NewUser("alice").Login());

            Assert.Equal(schema, Schema());
            // The version table must still hold a single row, so the second login added no version
            // row.
            Assert.Equal("1", Scalar(DatabaseHelper.U_Instance, "select count(*) from db_version"));
            Assert.Equal("kept", Scalar(DatabaseHelper.U_Instance, "select item_name from t_item"));
        }

        [Fact]
        public void UnreadableVersionGivesInitFatalForThatUserOnly()
        {
            // Two users in one process: each login upgrades its own user's database.
            NewUser("alice").Login();
            User bob = NewUser("bob");
            Assert.Equal(UserStatus.SELLER, bob.Login());
            // U_Instance follows the last login, so this reads the second user's version.
            Assert.Equal("1.4.0.0", Scalar(DatabaseHelper.U_Instance, "select version from db_version"));

            // An unparseable version makes that user's login fail with INIT_FATAL and sets its
            // Status, while the other user still logs in.
            DatabaseHelper.U_Instance.ExcuteNonQuery("update db_version set version='1.4.x'");
            Assert.Equal(UserStatus.INIT_FATAL, bob.Login());
            Assert.Equal(UserStatus.INIT_FATAL, bob.Status);
            Assert.Equal(UserStatus.SELLER, NewUser("alice").Login());
        }

        [Fact]
        public void OlderUpgradePathTakesA10DatabaseToTheClientVersionOnce()
        {
            // Setting the user info without Login skips the upgrade. The base schema comes from
            // the internal static user_ddl property, read by reflection.
            ApplicationConfig.SetUserInfo("carol", "sid", UserStatus.SELLER);
            string userDdl = (string)typeof(User).Assembly.GetType("GalveVan.Logic.db_ddl")
                .GetProperty("user_ddl", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null, null);
            Assert.NotEqual(-1, DatabaseHelper.U_Instance.ExcuteNonQuery(userDdl));

            // The upgrade brings the schema to CLIENT_VERSION. A second run changes nothing, and
            // an empty version table makes it return false.
            Assert.True(GalveVan.Logic.DbMigration.DbMigration.UpgradeDatabse());
            Assert.Equal(ApplicationConfig.CLIENT_VERSION, Scalar(DatabaseHelper.U_Instance, "select version from db_version"));
            Assert.Contains(",scid,", Columns("t_item"));
            Assert.Contains(",xb,", Columns("t_item"));
            Assert.Contains(",loc_last_time,", Columns("t_item"));
            string schema = Schema();

            Assert.True(GalveVan.Logic.DbMigration.DbMigration.UpgradeDatabse());
            Assert.Equal(schema, Schema());

            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from db_version");
            Assert.False(GalveVan.Logic.DbMigration.DbMigration.UpgradeDatabse());
        }

        [Fact]
        public void PlainAttributesNeedEveryMustCheckAttributeFilled()
        {
            // The login creates the global database that the attributes row goes into.
            NewUser("alice").Login();
            JsonNL1 color = new JsonNL1();
            color.idf = "p1";
            color.name = "颜色";
            color.must_check = "1";
            JsonNL1 size = new JsonNL1();
            size.idf = "p2";
            size.name = "尺码";
            size.must_check = "0";
            JsonAttrRoot att = new JsonAttrRoot();
            att.icid = "0123456789abcdef01234567";
            att.level1 = new JsonNL1[] { color, size };
            byte[] data = System.Text.Encoding.UTF8.GetBytes(Utils.SerializeSrvResp<JsonAttrRoot>(att));
            // The row holds the icid, the serialized attribute JSON as UTF-8 bytes, and an empty
            // last time.
            DatabaseHelper.G_Instance.ExcuteNonQuery("insert into attributes values(@icid,@att,@last_time)", att.icid, data, "");

            // The value is a comma-separated list of idf:value pairs in any order. It fails when
            // the must_check p1 is missing or blank, while p2 is optional.
            Assert.True(AttributeManager.CheckAttributeInfo(att.icid, "p2:M,p1:红"));
            Assert.False(AttributeManager.CheckAttributeInfo(att.icid, "p2:M"));
            Assert.False(AttributeManager.CheckAttributeInfo(att.icid, "p1: ,p2:M"));
        }
    }
}
