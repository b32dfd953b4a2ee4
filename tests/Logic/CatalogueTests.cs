/*
 * Drives the catalogue logic against ShopStandIn, which serves shop.json from the test assembly's
 * folder or a changed copy written by Serve. A StartFolder's Dir receives what the code writes.
 * User and Model keep static caches for the whole process, so the constructor and Dispose clear
 * them by reflection. The ApplicationConfig collection stops these tests running in parallel with
 * others in that collection. Most tests log in, run Sync (which drives
 * ClassesManager.UpdateLocalClasses and returns its user log) and check the results through Rows.
 * Serve swaps the running ShopStandIn, so later calls see the changed data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using GalveVan.Lib.DB;
using GalveVan.Lib.Util;
using GalveVan.Logic.Attributes;
using GalveVan.Logic.Classes;
using GalveVan.Logic.Common;
using GalveVan.Logic.Items;
using GalveVan.Logic.Model;
using GalveVan.Logic.ScTemplate;
using GalveVan.Logic.StdAttributes;
using GalveVan.Logic.User;
using GalveVan.Logic.Version;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalveVan.Tests.Logic
{
    /// <summary>
    /// The seller, version, shipping templates, class tree, attributes and xb labels, fetched from the
    /// shop-server stand-in (seeded from its shop.json) into a temporary start folder.
    /// </summary>
    [Collection("ApplicationConfig")]
    public class CatalogueTests : IDisposable
    {
        // The classes of shop.json: 服饰 > 女装 > 连衣裙, T恤; 手机数码 > 手机; 虚拟物品 > 话费充值.
        private const string CLOTHES = "1c0000000000000000000001";
        private const string WOMEN = "1c0000000000000000000011";
        private const string DRESS = "1c0000000000000000000111";
        private const string TSHIRT = "1c0000000000000000000112";
        private const string DIGITAL = "1c0000000000000000000002";
        private const string PHONE = "1c0000000000000000000021";
        /// <summary>
        /// This class is not in shop.json; the second-sync test adds it to the served tree.
        /// </summary>
        private const string TABLET = "1c0000000000000000000022";
        private const string VIRTUAL = "1c0000000000000000000003";
        private const string TOPUP = "1c0000000000000000000031";
        /// <summary>
        /// Matches no served class and is used for the not-found paths.
        /// </summary>
        private const string UNKNOWN = "1c0000000000000000000099";
        // 手机's key attribute 诺基亚 and its model N97.
        private const string NOKIA = "2b0000000000000000000001";
        private const string N97 = "2b0000000000000000000011";

        private readonly StartFolder folder = new StartFolder();
        /// <summary>
        /// The field is not readonly because Serve swaps it for one with changed data, and one test
        /// sets it to null to take the server away, which Dispose allows for.
        /// </summary>
        private ShopStandIn shop = new ShopStandIn();

        public CatalogueTests()
        {
            // Caches are cleared before each test as well as after it, so a test also starts clean
            // after one from another class that left them filled.
            ForgetCaches();
        }

        public void Dispose()
        {
            if (shop != null)
            {
                shop.Dispose();
            }
            ForgetCaches();
            folder.Dispose();
        }

        // User.Instance and Model keep what they fetched or built for the rest of the process.
        private static void ForgetCaches()
        {
            // User.Instance is backed by the private static field user. Nulling it makes the next
            // Instance read fetch the seller again, which the no-seller test relies on to see the
            // failure.
            typeof(User).GetField("user", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(Model).GetField("_SCTemplateList", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // These two maps are public and are reset to empty maps. BuildClassesTree fills
            // ClassHashTable with paths such as "服饰 > 女装 > 连衣裙".
            Model.ChildParentMap = new Dictionary<string, string>();
            Model.ClassHashTable = new Dictionary<string, string>();
        }

        private static JObject ShopData()
        {
            // Each call parses a fresh copy, so a test can edit the returned object without
            // touching other tests' data.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "shop.json");
            return JObject.Parse(File.ReadAllText(file, Encoding.UTF8));
        }

        // A new stand-in serves the changed data, as the shop server would after the change.
        private void Serve(JObject data)
        {
            // Each call writes its own GUID-named file, and the new ShopStandIn built from it
            // answers every later request.
            string file = Path.Combine(folder.Dir, Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, data.ToString(), Encoding.UTF8);
            shop.Dispose();
            shop = new ShopStandIn(file);
        }

        private static void LoginAndSync()
        {
            // Login must report SELLER before the class sync runs.
            Assert.Equal(UserStatus.SELLER, User.Instance.Login());
            Sync();
        }

        private static string Sync()
        {
            // Progress reporting is switched on because BackgroundWorker.ReportProgress throws
            // InvalidOperationException when the flag is false.
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            StringBuilder userLog = new StringBuilder();
            // "00" is the picid the root row carries in the classes table. Every class the sync
            // adds, updates or deletes appends one line to userLog, which Sync returns.
            new ClassesManager().UpdateLocalClasses("00", userLog, 0, worker);
            return userLog.ToString();
        }

        // Rows of the global database as "a|b;c|d".
        private static string Rows(string sql, params object[] args)
        {
            StringBuilder all = new StringBuilder();
            // ItemArray renders each value by ToString, so booleans read True or False, and a
            // query with no rows gives "".
            foreach (DataRow row in DatabaseHelper.G_Instance.ExcuteQuery(sql, args).Rows)
            {
                all.Append(all.Length == 0 ? "" : ";").Append(string.Join("|", row.ItemArray));
            }
            return all.ToString();
        }

        [Fact]
        public void UserInstanceIsTheSellerOfThePrivilegesReplyAndLogsIn()
        {
            User user = User.Instance;

            // Each expected value is the seller entry of shop.json.
            Assert.Equal("小王的店", user.Name);
            Assert.Equal("5e11e7000000000000000001", user.Sid);
            Assert.Equal(UserStatus.SELLER, user.Status);
            Assert.Equal(3, user.XbStatus);
            Assert.Equal(CLOTHES, user.ShopTypeId);
            // Instance caches the user, so a second read returns the same object until
            // ForgetCaches clears it.
            Assert.Same(user, User.Instance);
            Assert.Equal(UserStatus.SELLER, user.Login());
            // Logging in leaves an entry under Data/Users named after the shop.
            Assert.True(File.Exists(Path.Combine(folder.Dir, "Data/Users/小王的店")));
        }

        [Fact]
        public void UserInstanceThrowsItsMessageWhileNoSellerIsSignedIn()
        {
            JObject data = ShopData();
            // Without a seller entry the fetch fails, and reading Instance throws a plain
            // Exception with this message instead of returning null.
            data.Remove("seller");
            Serve(data);

            Exception e = Assert.Throws<Exception>(delegate { User.Instance.ToString(); });
            Assert.Equal("从服务器取得用户信息失败，请稍候重试！", e.Message);
        }

        [Theory]
        [InlineData("1.4.0.0", "1.4.0.0")]
        [InlineData("1.4.0", null)]
        [InlineData("1.4.x.0", null)]
        public void VersionCheckGivesTheServedVersionOrNullWhenMalformed(string served, string expected)
        {
            JObject data = ShopData();
            data["version"] = served;
            Serve(data);

            // Only a four-part dotted version comes back. Three parts or a non-numeric part gives
            // null instead of an exception.
            System.Version version = VersionManager.GetVersionFromServer();
            Assert.Equal(expected, version == null ? null : version.ToString());
        }

        [Fact]
        public void ShippingCostTemplatesAreTheServedOnesDecoded()
        {
            JObject data = ShopData();
            // The & checks that the served name arrives as written after decoding.
            data["sctpls"][1]["sc_name"] = "满99&江浙沪包邮";
            Serve(data);

            ShippingCostTemplateList list = ScTemplateManager.GetShippingCostTemplateListFromServer();
            // shop.json serves two templates, and the list keeps their served order.
            Assert.Equal(2, list.Count);
            Assert.Equal("5a0000000000000000000001", list[0].Scid.Value);
            Assert.Equal("全国包邮", list[0].Name);
            Assert.Equal("满99&江浙沪包邮", list[1].Name);
            Assert.Equal("1", list[1].Status);
            // Fetching also fills Model.SCTEmplateList, which ForgetCaches resets between tests.
            Assert.Equal("5a0000000000000000000002", Model.SCTEmplateList[1].Scid.Value);
        }

        [Fact]
        public void ClassSyncFillsTheClassesTableWithTheServedTree()
        {
            Assert.Equal(UserStatus.SELLER, User.Instance.Login());

            // Children are logged before their parent, and top-level branches appear in served
            // order, one line each ending in \r\n.
            Assert.Equal("添加【连衣裙】\r\n添加【T恤】\r\n添加【女装】\r\n添加【服饰】\r\n添加【手机】\r\n添加【手机数码】\r\n"
                + "添加【话费充值】\r\n添加【虚拟物品】\r\n", Sync());
            // The columns are icid|picid|name|version|leaf|virtual, ordered by icid, so root 0
            // comes first and top-level classes have picid 0. leaf is True only for classes
            // without children, and virtual is 1 for the 虚拟物品 branch.
            Assert.Equal("0|00|root|1|False|0;" + CLOTHES + "|0|服饰|3|False|0;" + DIGITAL + "|0|手机数码|2|False|0;"
                + VIRTUAL + "|0|虚拟物品|1|False|1;" + WOMEN + "|" + CLOTHES + "|女装|2|False|0;"
                + PHONE + "|" + DIGITAL + "|手机|2|True|0;" + TOPUP + "|" + VIRTUAL + "|话费充值|1|True|1;"
                + DRESS + "|" + WOMEN + "|连衣裙|1|True|0;" + TSHIRT + "|" + WOMEN + "|T恤|1|True|0",
                Rows("select icid, picid, name, version, leaf, virtual from classes order by icid"));
        }

        [Fact]
        public void SecondSyncUpdatesAddsAndRemovesWhatChangedAndSaysSo()
        {
            LoginAndSync();
            // Both checks store a class's attributes in the attributes table. After the second
            // sync only TSHIRT's remain, because DRESS changed.
            Assert.True(AttributeManager.CheckAttributeInfo(DRESS, "a01:M"));
            Assert.True(AttributeManager.CheckAttributeInfo(TSHIRT, ""));
            // This item sits in TOPUP, whose branch the second sync removes.
            DatabaseHelper.U_Instance.ExcuteNonQuery("insert into t_item (item_name, icid) values (@name, @icid)", "充值卡", TOPUP);

            JObject data = ShopData();
            JObject root = (JObject)data["classes"];
            JObject clothes = (JObject)root["children"][0];
            JObject women = (JObject)clothes["children"][0];
            JObject dress = (JObject)women["children"][0];
            dress["name"] = "长裙&半身裙";
            // The server raises the version of a changed class and of each class above it.
            foreach (JObject changed in new JObject[] { dress, women, clothes, root })
            {
                // Versions move from 1, 2, 3 and 1 to 2, 3, 4 and 2 for 连衣裙, 女装, 服饰 and the root.
                changed["version"] = (int)changed["version"] + 1;
            }
            JObject digital = (JObject)root["children"][1];
            ((JArray)digital["children"]).Add(new JObject(new JProperty("icid", TABLET), new JProperty("name", "平板电脑"),
                new JProperty("version", 1), new JProperty("class_vir_type", 0)));
            // Adding TABLET counts as a change to 手机数码, raising it from 2 to 3. The root was
            // already raised in the loop.
            digital["version"] = 3;
            // This removes 虚拟物品 together with its child 话费充值.
            root["children"][2].Remove();
            Serve(data);

            // The renamed class logs the deletion of its subclasses under its old name, then its
            // update under the new name, followed by each ancestor. The removed branch is logged
            // once, with its children.
            Assert.Equal("删除【连衣裙】的子分类 \r\n更新【长裙&半身裙】\r\n更新【女装】\r\n更新【服饰】\r\n添加【平板电脑】\r\n更新【手机数码】\r\n"
                + "删除【虚拟物品】及子分类 \r\n", Sync());
            // Unchanged classes keep their versions, TABLET arrives at 1, and neither 虚拟物品 nor
            // 话费充值 is left.
            Assert.Equal("0|00|2;" + CLOTHES + "|0|4;" + DIGITAL + "|0|3;" + WOMEN + "|" + CLOTHES + "|3;"
                + PHONE + "|" + DIGITAL + "|2;" + TABLET + "|" + DIGITAL + "|1;" + DRESS + "|" + WOMEN + "|2;"
                + TSHIRT + "|" + WOMEN + "|1", Rows("select icid, picid, version from classes order by icid"));
            Assert.Equal("长裙&半身裙", Rows("select name from classes where icid=@icid", DRESS));
            Assert.Equal(TSHIRT, Rows("select icid from attributes"));
            // The TOPUP item stays, but its class is cleared to an empty string.
            Assert.Equal("", DatabaseHelper.U_Instance.ExcuteQuery("select icid from t_item").Rows[0][0]);
        }

        [Fact]
        public void SearchGivesEachMatchingClassWithItsPath()
        {
            // This runs without a login or sync and matches on part of a class name.
            ClassesSearchResult result = ClassesManager.SearchClassesFromServer("连衣");

            ClassesSearchRecord found = Assert.Single(result.list);
            // isLeaf is the string "1" for a leaf, and data holds the path from the top-level
            // class down to the match.
            Assert.Equal("1", found.isLeaf);
            Assert.Equal(new string[] { CLOTHES, WOMEN, DRESS },
                new string[] { found.data[0].id, found.data[1].id, found.data[2].id });
            Assert.Equal("连衣裙", found.data[2].name);
            // No match gives an empty list, not null.
            Assert.Empty(ClassesManager.SearchClassesFromServer("冰箱").list);
        }

        [Fact]
        public void LookupsReadTheSyncedTableAndL1NeedsTheBuiltTree()
        {
            LoginAndSync();

            Assert.Equal(1, ClassesManager.GetVirtualType(TOPUP));
            Assert.Equal(0, ClassesManager.GetVirtualType(DRESS));
            Assert.Equal(WOMEN, ClassesManager.GetPicid(DRESS));
            // Before BuildClassesTree, GetL1ClassID returns null even for a synced class.
            Assert.Null(ClassesManager.GetL1ClassID(new ID(DRESS)));
            Model.BuildClassesTree();
            Assert.Equal(CLOTHES, ClassesManager.GetL1ClassID(new ID(DRESS)).Value);
            // A top-level class is its own level-one class.
            Assert.Equal(CLOTHES, ClassesManager.GetL1ClassID(new ID(CLOTHES)).Value);
            Assert.Equal("服饰 > 女装 > 连衣裙", Model.ClassHashTable[DRESS]);
        }

        [Fact]
        public void ClassesLoadOneClassAndItsChildrenFromTheTable()
        {
            LoginAndSync();

            Classes women = new Classes(WOMEN, 0);
            women.Load();
            // leaf is read as 0 or 1 here, though the same column shows False or True through
            // Rows.
            Assert.Equal("女装|0|2|0", women.name + "|" + women.leaf + "|" + women.version + "|" + women.vir_type);
            Assert.Equal(2, women.children.Length);
            foreach (Classes child in women.children)
            {
                Assert.Equal(1, child.leaf);
                Assert.Equal(WOMEN, ClassesManager.GetPicid(child.icid));
            }
            Classes topup = new Classes(TOPUP, 0);
            // LoadBasic alone is enough for name, leaf and vir_type.
            topup.LoadBasic();
            Assert.Equal("话费充值|1|1", topup.name + "|" + topup.leaf + "|" + topup.vir_type);
            Classes unknown = new Classes(UNKNOWN, 0);
            // An unknown icid leaves name null and children empty, without throwing.
            unknown.Load();
            Assert.Null(unknown.name);
            Assert.Empty(unknown.children);
        }

        [Fact]
        public void HistoryPutsTheItemsOwnClassFirstAndOnce()
        {
            LoginAndSync();
            // the item's class under an old and a new name, side by side
            DatabaseHelper.U_Instance.ExcuteNonQuery("insert into u_history (type, txt, val) values (1, @txt, @val)", "服饰 > 女装 > 连衣裙(旧)", DRESS);
            DatabaseHelper.U_Instance.ExcuteNonQuery("insert into u_history (type, txt, val) values (1, @txt, @val)", "服饰 > 女装 > 连衣裙", DRESS);
            DatabaseHelper.U_Instance.ExcuteNonQuery("insert into u_history (type, txt, val) values (1, @txt, @val)", "手机数码 > 手机", PHONE);
            Item item = new Item();
            item.icid = new ID(DRESS);

            Assert.Equal("服饰 > 女装 > 连衣裙", item.LoadClassName());
            ArrayList list = new Classes().SelectHistoryClasses(item);
            Assert.Equal(2, list.Count);
            Assert.Equal("服饰 > 女装 > 连衣裙", ((AddValueForBind)list[0]).Display);
            Assert.Equal(DRESS, ((AddValueForBind)list[0]).ValueStr);
            Assert.Equal(PHONE, ((AddValueForBind)list[1]).ValueStr);
        }

        [Fact]
        public void StdAttributesAreFetchedOnceKeptAndThenServedFromTheStore()
        {
            Assert.Equal(UserStatus.SELLER, User.Instance.Login());

            // The first call for 手机 stores its standard attributes in key_attributes of the global
            // database.
            StdAttTree tree = StdAttributeManager.GetStdAtt(PHONE);
            Assert.Equal(PHONE, tree.CatRoot.StdattID);
            Assert.Equal("自定义型号", tree.StdCustoms[0].Name);
            Assert.Equal(PHONE, Rows("select icid from key_attributes"));
            KeyValuePair<string, string> key = Assert.Single(StdAttributeManager.GetKeyAttName(PHONE));
            Assert.Equal(NOKIA + "|诺基亚", key.Key + "|" + key.Value);
            Assert.Equal(new string[] { N97, "2b0000000000000000000012" },
                new List<string>(StdAttributeManager.GetSubAttName(PHONE, NOKIA).Keys).ToArray());
            // DRESS has no standard attributes, so its tree has no children and nothing is added
            // to key_attributes.
            Assert.Empty(StdAttributeManager.GetStdAtt(DRESS).CatRoot.Child);
            Assert.Equal(PHONE, Rows("select icid from key_attributes"));
            Assert.NotNull(StdAttributeManager.GetSubAtt(PHONE, N97));

            shop.Dispose();
            shop = null;
            // With the server gone, the stored tree still answers.
            Assert.Equal(NOKIA, StdAttributeManager.GetStdAtt(PHONE).CatRoot.Child[0].StdattID);

            // Expired while the server is away: the stored tree and sub-attributes are kept and used.
            DatabaseHelper.G_Instance.ExcuteNonQuery("update key_attributes set last_time=@t", DateTime.Now.AddHours(-3).ToString());
            // With the stored entry three hours old and the server gone, the check still passes
            // and writes N97's sub-attributes to std_attributes.
            Assert.True(StdAttributeManager.CheckAttributeInfo(PHONE, N97, "401:GSM,301:1", null));
            Assert.Equal(NOKIA, StdAttributeManager.GetStdAtt(PHONE).CatRoot.Child[0].StdattID);
            Assert.Equal(N97, Rows("select sub_att_id from std_attributes"));
        }

        [Fact]
        public void SaleAttributeCheckNeedsEveryRequiredSaleAttributeAsANumber()
        {
            Assert.Equal(UserStatus.SELLER, User.Instance.Login());

            // Pairs are id:value separated by commas. 301 must be present with a number: dropping
            // 301, giving it no value or giving it text each fails, as does a model id unknown to
            // 手机.
            Assert.True(StdAttributeManager.CheckAttributeInfo(PHONE, N97, "401:GSM,301:1", null));
            Assert.False(StdAttributeManager.CheckAttributeInfo(PHONE, N97, "401:GSM", null));
            Assert.False(StdAttributeManager.CheckAttributeInfo(PHONE, N97, "401:GSM,301", null));
            Assert.False(StdAttributeManager.CheckAttributeInfo(PHONE, N97, "301:黑色", null));
            Assert.False(StdAttributeManager.CheckAttributeInfo(PHONE, "2b0000000000000000000099", "301:1", null));
        }

        [Fact]
        public void ClassesAreStandardizedUnlessMarkedOne()
        {
            LoginAndSync();

            // A synced class counts as standardized until its mark is set to 1, and setting 2
            // restores it. A class missing from the table is not standardized.
            Assert.True(StdAttributeManager.IsStandardiztion(PHONE));
            StdAttributeManager.UpdataClassStd(PHONE, 1);
            Assert.False(StdAttributeManager.IsStandardiztion(PHONE));
            StdAttributeManager.UpdataClassStd(PHONE, 2);
            Assert.True(StdAttributeManager.IsStandardiztion(PHONE));
            Assert.False(StdAttributeManager.IsStandardiztion(UNKNOWN));
        }

        [Fact]
        public void PlainAttributeCheckUsesTheServedClassAttributes()
        {
            Assert.Equal(UserStatus.SELLER, User.Instance.Login());

            // The order of pairs does not matter, but a01 must be present. An unknown class fails
            // instead of throwing.
            Assert.True(AttributeManager.CheckAttributeInfo(DRESS, "a02:棉,a01:M"));
            Assert.False(AttributeManager.CheckAttributeInfo(DRESS, "a02:棉"));
            Assert.Equal(DRESS, Rows("select icid from attributes"));
            Assert.False(AttributeManager.CheckAttributeInfo(UNKNOWN, "a01:M"));
        }

        [Fact]
        public void XbLabelsAreWrittenWithTheirVersionAndLeftAloneWhileItHolds()
        {
            LoginAndSync();

            // The values land in the xb column, and the root row (picid 00) gets a 32-hex-digit
            // version in its name column.
            XbManager.UpdatetXbLabelFromServer(null);
            Assert.Equal("0|0;" + CLOTHES + "|3;" + DIGITAL + "|2;" + VIRTUAL + "|0;" + WOMEN + "|0;" + PHONE + "|2;"
                + TOPUP + "|0;" + DRESS + "|1;" + TSHIRT + "|1", Rows("select icid, xb from classes order by icid"));
            string version = Rows("select name from classes where picid='00'");
            Assert.Matches("^[0-9a-f]{32}$", version);

            // A hand-set xb survives the second call and the version stays the same, so nothing
            // was rewritten while it held.
            DatabaseHelper.G_Instance.ExcuteNonQuery("update classes set xb=7 where icid=@icid", PHONE);
            XbManager.UpdatetXbLabelFromServer(null);
            Assert.Equal("7", Rows("select xb from classes where icid=@icid", PHONE));
            Assert.Equal(version, Rows("select name from classes where picid='00'"));
        }

        [Fact]
        public void XbOptionIsTheClassMaskUnderTheUsersMaskInItsShopTypeElseUnderOne()
        {
            LoginAndSync();
            XbManager.UpdatetXbLabelFromServer(null);
            Model.BuildClassesTree();

            // The user's mask is 3 and its shop type is 服饰. CLOTHES (3) and DRESS (1) under 3 give
            // 3 and 1. PHONE lies outside the shop type, so its 2 under 1 gives 0, and an unknown
            // class gives 0.
            Assert.Equal(3, XbManager.GetXbOption(CLOTHES));
            Assert.Equal(1, XbManager.GetXbOption(DRESS));
            Assert.Equal(0, XbManager.GetXbOption(PHONE));
            Assert.Equal(0, XbManager.GetXbOption(UNKNOWN));
        }
    }
}
