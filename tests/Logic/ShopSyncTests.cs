/*
 * Drives the shop synchronisation logic end to end and checks the user database, the served JSON
 * and the written logs. Each test gets a fresh temporary start folder, a local ShopServer.Server
 * reached through the default web proxy, and a logged-in seller. Run hands a Job a throwaway Item
 * and BackgroundWorker, runs it on the test thread and returns the lines of the log named by the
 * Item's UploadFinish event; each line reads name, operation, root id, result. Served returns the
 * JObject held in Server.Items itself, so tests also change what the server sends next through it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using GalveVan.Lib.Picture;
using GalveVan.Lib.Util;
using GalveVan.Logic.Category;
using GalveVan.Logic.Common;
using GalveVan.Logic.Items;
using GalveVan.Logic.User;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalveVan.Tests.Logic
{
    /// <summary>
    /// Downloads from and uploads to the shop-server stand-in (seeded from stubs/ShopServer/shop.json),
    /// with their logs, on a real user database (run with MONO_IOMAP=all, as the program is).
    /// </summary>
    [Collection("ApplicationConfig")]
    public class ShopSyncTests : IDisposable
    {
        /// <summary>
        /// Category Di values as the server sends them in category_id: CLOTHES and DIGITAL are the
        /// two top-level categories, TOPS and PANTS the children of CLOTHES, as the first Tree
        /// assertion shows.
        /// </summary>
        private const string CLOTHES = "5c0000000000000000000001", TOPS = "5c0000000000000000000011",
            PANTS = "5c0000000000000000000012", DIGITAL = "5c0000000000000000000002";
        /// <summary>
        /// Root ids of the items seeded on the server, matched against item_rootid by Served and
        /// against local rows by GetItemByRootID; FAKE is the one that downloads as illegal.
        /// </summary>
        private const string DRESS = "7e0000000000000000000001", PHONE = "7e0000000000000000000002",
            FAKE = "7e0000000000000000000003";

        /// <summary>
        /// Field initializers run before the constructor, so ApplicationConfig already points into
        /// the temporary folder when Login creates the databases there.
        /// </summary>
        private readonly StartFolder folder = new StartFolder();
        /// <summary>
        /// Constructed after the folder and disposed before it, so the proxy and server live only
        /// inside this test's folder lifetime.
        /// </summary>
        private readonly ShopStandIn shop = new ShopStandIn();
        private readonly Item items = new Item();

        /// <summary>
        /// The ref int matches the download methods' counter; Upload takes no counter, so its
        /// delegate ignores it.
        /// </summary>
        private delegate void Job(Item item, BackgroundWorker worker, ref int number);

        public ShopSyncTests()
        {
            // Login throws InvalidOperationException unless the status comes back as SELLER, so a
            // failed start stops every test here.
            StartFolder.Login("alice");
        }

        public void Dispose()
        {
            // Disposed in reverse order of construction: the default proxy is restored before
            // ApplicationConfig's paths are and the folder is deleted.
            shop.Dispose();
            folder.Dispose();
        }

        /// <summary>Runs a download or upload as its window does and returns the lines of the log it names.</summary>
        private static string[] Run(Job job)
        {
            // A fresh Item per run, so the UploadFinish handler below hears only this job.
            Item item = new Item();
            string log = null;
            // Only the file name is kept and err is ignored; if the job raises UploadFinish more
            // than once, the last file wins, and if it never does, log stays null and the read
            // below throws.
            item.UploadFinish += delegate(string file, string err) { log = file; };
            BackgroundWorker worker = new BackgroundWorker();
            // BackgroundWorker.ReportProgress throws InvalidOperationException when
            // WorkerReportsProgress is false, so this must be set before the job reports.
            worker.WorkerReportsProgress = true;
            int number = 0;
            // The job runs synchronously on the test thread; RunWorkerAsync is never called, so
            // the worker only carries progress reports.
            job(item, worker, ref number);
            string[] lines = File.ReadAllLines(log, Encoding.Default);
            // Deleting the log leaves nothing of this run behind for a later Run in the same test.
            File.Delete(log);
            return lines;
        }

        private static string[] DownloadAll()
        {
            return Run(delegate(Item i, BackgroundWorker w, ref int n) { i.UpdateShopForAllItemsAndCats(w, ref n); });
        }

        private static string[] Upload()
        {
            return Run(delegate(Item i, BackgroundWorker w, ref int n) { i.Upload(w); });
        }

        private static string Names(List<Item> list)
        {
            List<string> names = new List<string>();
            foreach (Item item in list)
            {
                names.Add(item.item_name.Value);
            }
            // Ordinal sorting makes the result independent of database row order; an empty list
            // yields "".
            names.Sort(StringComparer.Ordinal);
            return string.Join(",", names.ToArray());
        }

        private string In(string di, CateLogType type)
        {
            // A null Di maps to lcid 0, the bucket the tests expect for an item without a shop
            // category; an unknown Di gives GetLcidByDi's -1.
            return Names(items.SelectItemsByCatID(di == null ? 0 : CategoryManager.GetLcidByDi(di), type));
        }

        /// <summary>The shop categories of t_localcat as "name:child,child;name:".</summary>
        private static string Tree()
        {
            // Walks only two levels below the root loaded for type 0, matching the shop's top
            // categories and their children.
            List<string> tops = new List<string>();
            Category root = CategoryManager.LoadCategoryByType(0);
            for (int i = 0; i < root.ChildrenLength; i++)
            {
                List<string> children = new List<string>();
                for (int j = 0; j < root.Children[i].ChildrenLength; j++)
                {
                    children.Add(root.Children[i].Children[j].Desc);
                }
                tops.Add(root.Children[i].Desc + ":" + string.Join(",", children.ToArray()));
            }
            return string.Join(";", tops.ToArray());
        }

        private JObject Served(string rootid)
        {
            // A linear scan that returns the first match or null when the root id is no longer
            // served, as after a delete.
            foreach (JObject item in shop.Server.Items)
            {
                if ((string)item["item_rootid"] == rootid)
                {
                    return item;
                }
            }
            return null;
        }

        private static List<Category> Cats(params string[] dis)
        {
            List<Category> cats = new List<Category>();
            foreach (string di in dis)
            {
                // Only Lcid is set; these objects just tell Save and Update which local categories
                // to file the item under.
                Category cat = new Category();
                cat.Lcid = CategoryManager.GetLcidByDi(di);
                cats.Add(cat);
            }
            return cats;
        }

        private static List<Item> List(Item item)
        {
            List<Item> list = new List<Item>();
            list.Add(item);
            return list;
        }

        private Item NewShirt()
        {
            // A brand-new local item with no root id, so an upload must create it on the server
            // first.
            Item item = new Item();
            item.item_name = new VarChar("新款T恤");
            item.icid = new ID("1c0000000000000000000112");
            item.item_province = new VarChar("浙江");
            item.item_city = new VarChar("杭州");
            item.vt_item_shipping_cost = new VarChar("500,1000,2000,-1,-1,-1");
            item.item_desc = new VarChar("<p>新款</p>");
            item.item_price = 5900;
            item.item_count = 4;
            item.item_period = 7;
            item.AppendPicture(Picture("shirt.jpg", Color.Red));
            // Saved as a selling item under PANTS, so the upload both creates it and adds that
            // category.
            item.Save(Cats(PANTS), CateLogType.Sell);
            return item;
        }

        private string Picture(string name, Color color)
        {
            string path = Path.Combine(folder.Dir, name);
            using (Bitmap bmp = new Bitmap(16, 8))
            {
                // Sets one pixel per column along y = x % 8, giving two diagonal strokes across
                // the 16 by 8 bitmap.
                for (int x = 0; x < 16; x++)
                {
                    bmp.SetPixel(x, x % 8, color);
                }
                bmp.Save(path, ImageFormat.Jpeg);
            }
            return path;
        }

        [Fact]
        public void ShopCategoriesFollowTheServerAtEachSync()
        {
            // The first sync loads the server's seeded categories into t_localcat.
            CategoryManager.UpdateCustomizedCategory();
            Assert.Equal("服装:上衣,裤子;数码:", Tree());
            int clothes = CategoryManager.GetLcidByDi(CLOTHES), digital = CategoryManager.GetLcidByDi(DIGITAL);

            // Served categories change: PANTS is dropped, a skirts child is added and DIGITAL is
            // renamed.
            shop.Server.ServeShopCats(JArray.Parse(@"[
                {'category_id':'" + CLOTHES + @"','category_name':'服装','children':[
                    {'category_id':'" + TOPS + @"','category_name':'上衣'},
                    {'category_id':'5c0000000000000000000013','category_name':'裙子'}]},
                {'category_id':'" + DIGITAL + @"','category_name':'数码&家电','children':[]}]"));
            CategoryManager.UpdateCustomizedCategory();

            Assert.Equal("服装:上衣,裙子;数码&家电:", Tree());
            // A synced category keeps its local lcid across a rename, so items filed under it stay
            // attached.
            Assert.Equal(clothes, CategoryManager.GetLcidByDi(CLOTHES));
            Assert.Equal(digital, CategoryManager.GetLcidByDi(DIGITAL));
            // A category the server no longer sends is removed locally, and GetLcidByDi then
            // answers -1.
            Assert.Equal(-1, CategoryManager.GetLcidByDi(PANTS));

            // The children in the server's own order, one with a lower Di added: the others keep
            // their rows, and a sync of the same again keeps the new one.
            int tops = CategoryManager.GetLcidByDi(TOPS), skirts = CategoryManager.GetLcidByDi("5c0000000000000000000013");
            shop.Server.ServeShopCats(JArray.Parse(@"[
                {'category_id':'" + CLOTHES + @"','category_name':'服装','children':[
                    {'category_id':'5c0000000000000000000013','category_name':'裙子'},
                    {'category_id':'" + TOPS + @"','category_name':'上衣'},
                    {'category_id':'5c0000000000000000000010','category_name':'内衣'}]}]"));
            // DIGITAL is no longer served at all, so it goes from the tree; the next assertions
            // check that the surviving rows keep their lcids.
            CategoryManager.UpdateCustomizedCategory();
            Assert.Equal(tops, CategoryManager.GetLcidByDi(TOPS));
            Assert.Equal(skirts, CategoryManager.GetLcidByDi("5c0000000000000000000013"));
            int underwear = CategoryManager.GetLcidByDi("5c0000000000000000000010");
            // A second identical sync must not recreate the newly added child under a different
            // lcid.
            CategoryManager.UpdateCustomizedCategory();
            Assert.Equal(underwear, CategoryManager.GetLcidByDi("5c0000000000000000000010"));
            // The expected child order is tops, skirts, underwear, not the order the server listed
            // them in.
            Assert.Equal("服装:上衣,裙子,内衣", Tree());
        }

        [Fact]
        public void DownloadBringsTheShopIntoTheUserDatabaseWithItsLog()
        {
            // With the phone's categories emptied, the expected result puts it in the Stock list
            // under lcid 0.
            Served(PHONE)["cats"] = new JArray();

            // Download lines come in served order, and the illegal item is logged like the others.
            Assert.Equal(new string[] { "纯棉连衣裙,商品下载," + DRESS + ",成功", "诺基亚N97 黑色,商品下载," + PHONE + ",成功",
                "仿冒名牌T恤,商品下载," + FAKE + ",成功" }, DownloadAll());

            Assert.Equal("服装:上衣,裤子;数码:", Tree());
            Assert.Equal("纯棉连衣裙", In(TOPS, CateLogType.Sell));
            Assert.Equal("诺基亚N97 黑色", In(null, CateLogType.Stock));
            Assert.Equal("仿冒名牌T恤", Names(Item.GetIllegalItems()));
            Item dress = items.GetItemByRootID(DRESS);
            Assert.Equal(12800, dress.item_price);
            Assert.Equal("<p>夏季新款，纯棉。</p>", dress.item_desc.Value);
            Assert.Equal("6f0000000000000000000001", dress.item_img_id[0].Value);
            // Passed by ref so DownloadPicture can set it; only its size is compared with the
            // stored local file.
            Bitmap served = new Bitmap(1, 1);
            ItemManager.DownloadPicture("6f0000000000000000000001", ref served);
            using (Bitmap local = new Bitmap(PictureHelper.GetPicturePath(dress.item_img_locid[0])))
            {
                Assert.Equal(served.Size, local.Size);
            }
        }

        [Fact]
        public void SellingAndCategoryDownloadsBringTheirPart()
        {
            // The selling-only download brings the dress and leaves the phone out entirely.
            Assert.Equal(new string[] { "纯棉连衣裙,商品下载," + DRESS + ",成功" },
                Run(delegate(Item i, BackgroundWorker w, ref int n) { i.UpdateShopForSellItemsAndCats(w, ref n); }));
            Assert.Equal("纯棉连衣裙", In(TOPS, CateLogType.Sell));
            Assert.Null(items.GetItemByRootID(PHONE));

            int digital = CategoryManager.GetLcidByDi(DIGITAL);
            // Downloads only the items of one local category, here DIGITAL.
            Assert.Equal(new string[] { "诺基亚N97 黑色,商品下载," + PHONE + ",成功" },
                Run(delegate(Item i, BackgroundWorker w, ref int n) { i.UpdateItemsForCatFromServerToLocal(digital, 0, w, ref n); }));
            Assert.Equal("诺基亚N97 黑色", In(DIGITAL, CateLogType.Stock));

            // Changing the served price makes the next download observable: 9900 locally proves
            // the existing row was refreshed.
            Served(DRESS)["item_price"] = 9900;
            // Parallel lists: one entry in the second list per category in the first.
            List<int> clothes = new List<int>(new int[] { CategoryManager.GetLcidByDi(CLOTHES) });
            Assert.Equal(new string[] { "纯棉连衣裙,商品下载," + DRESS + ",成功" },
                Run(delegate(Item i, BackgroundWorker w, ref int n) { i.UpdateItemsForCatsFromServerToLocal(clothes, new List<int>(new int[] { 0 }), w, ref n); }));
            Assert.Equal("纯棉连衣裙", In(TOPS, CateLogType.Sell));
            Assert.Equal(9900, items.GetItemByRootID(DRESS).item_price);
        }

        [Fact]
        public void UploadSendsEachLocalChangeAndADownloadShowsTheSameOnBothSides()
        {
            // Starts from the full download, so every local item except the new shirt has a root
            // id.
            DownloadAll();
            Item shirt = NewShirt();
            Item dress = items.GetItemByRootID(DRESS);
            dress.item_price = 11800;
            // Replacing TOPS with PANTS yields one modify line and then separate remove and add
            // category lines.
            dress.Update(Cats(PANTS), CateLogType.Sell, true);
            CategoryManager.MoveItemsFromStockToSell(List(items.GetItemByRootID(PHONE)), CategoryManager.GetLcidByDi(DIGITAL));
            // Deleting locally must turn into a server delete on the next upload.
            items.GetItemByRootID(FAKE).Delete();

            string[] log = Upload();
            // The shirt's root id exists only after the upload, so the row is read again by its
            // local id.
            string shirtId = Item.GetItemById(shirt.loc_id).item_rootid.Value;
            // The expected order: creations, modifications, going online, category removals,
            // category additions, deletions.
            Assert.Equal(new string[] { "新款T恤,新建商品," + shirtId + ",成功", "纯棉连衣裙,修改商品," + DRESS + ",成功",
                "诺基亚N97 黑色,商品上架," + PHONE + ",成功", "纯棉连衣裙,移除分类:上衣," + DRESS + ",成功",
                "纯棉连衣裙,添加分类:裤子," + DRESS + ",成功", "新款T恤,添加分类:裤子," + shirtId + ",成功",
                "仿冒名牌T恤,删除商品," + FAKE + ",成功" }, log);

            // Moving a selling item to stock uploads as a single take-offline line.
            CategoryManager.MoveItemsFromSellToStock(List(Item.GetItemById(dress.loc_id)), CategoryManager.GetLcidByDi(PANTS));
            Assert.Equal(new string[] { "纯棉连衣裙,商品下架," + DRESS + ",成功" }, Upload());

            // Three lines: the shirt, dress and phone; the deleted fake is no longer served.
            Assert.Equal(3, DownloadAll().Length);
            Assert.Equal("新款T恤", In(PANTS, CateLogType.Sell));
            Assert.Equal("纯棉连衣裙", In(PANTS, CateLogType.Stock));
            Assert.Equal("诺基亚N97 黑色", In(DIGITAL, CateLogType.Sell));
            Assert.Equal("", Names(Item.GetIllegalItems()));
            Assert.Null(Served(FAKE));
            Assert.Equal(11800, (int)Served(DRESS)["item_price"]);
            Assert.Equal(0, (int)Served(DRESS)["item_is_online"]);
            Assert.Equal("[\"" + PANTS + "\"]", Served(DRESS)["cats"].ToString(Newtonsoft.Json.Formatting.None));
            Assert.Equal(1, (int)Served(PHONE)["item_is_online"]);
            JObject served = Served(shirtId);
            Assert.Equal(1, (int)served["item_is_online"]);
            Assert.Equal("[\"" + PANTS + "\"]", served["cats"].ToString(Newtonsoft.Json.Formatting.None));
            // The picture id the server assigned on create is stored back on the local item.
            Assert.Equal((string)served["item_img0_id"], items.GetItemByRootID(shirtId).item_img_id[0].Value);
        }

        [Fact]
        public void ASellerWhoMayNotPublishIsRefusedAndNothingIsSent()
        {
            // The CANNOT_PUB flag is added on the server, and Login returns the combined status
            // unchanged.
            shop.Server.Seller["status"] = UserStatus.SELLER | UserStatus.CANNOT_PUB;
            Assert.Equal(UserStatus.SELLER | UserStatus.CANNOT_PUB, UserManager.GetUserFromServer().Login());
            DownloadAll();
            NewShirt();
            CategoryManager.MoveItemsFromStockToSell(List(items.GetItemByRootID(PHONE)), CategoryManager.GetLcidByDi(DIGITAL));
            // The served items are snapshotted as JSON so that any server-side change shows as a
            // string difference.
            string before = new JArray(shop.Server.Items).ToString();

            string refused = Utils.GetHttpRetInfo("cannot_pub");
            // The never-created shirt is logged with root id 0, and each refused line carries the
            // message GetHttpRetInfo gives for cannot_pub.
            Assert.Equal(new string[] { "新款T恤,新建商品,0," + refused, "诺基亚N97 黑色,商品上架," + PHONE + "," + refused }, Upload());
            Assert.Equal(before, new JArray(shop.Server.Items).ToString());
        }

        [Fact]
        public void AnIllegalItemGoneFromTheShopEndsNoOtherModifiedUpload()
        {
            // DownLoadIllegalItems brings only the illegal item.
            Assert.Equal(new string[] { "仿冒名牌T恤,商品下载," + FAKE + ",成功" },
                Run(delegate(Item i, BackgroundWorker w, ref int n) { i.DownLoadIllegalItems(w, ref n); }));
            Assert.Equal("仿冒名牌T恤", Names(Item.GetIllegalItems()));
            DownloadAll();
            // Both the fake and the dress are updated locally before the fake vanishes from the
            // server.
            items.GetItemByRootID(FAKE).Update();
            Item dress = items.GetItemByRootID(DRESS);
            dress.item_price = 11800;
            dress.Update();
            shop.Server.Items.Remove(Served(FAKE));

            // Only the dress is logged; the missing fake adds no line and does not stop the dress
            // upload.
            Assert.Equal(new string[] { "纯棉连衣裙,修改商品," + DRESS + ",成功" }, Upload());
            // Afterwards the fake's local row is gone as well.
            Assert.Null(items.GetItemByRootID(FAKE));
        }

        [Fact]
        public void ALogFileKeepsEveryLineOfItsContent()
        {
            string path = Path.Combine(folder.Dir, "log.csv");
            // CRLF separates lines, and the empty middle line must survive the write and read.
            ItemLog.WriteFile(path, "a,商品下载,1,成功\r\n\r\nb,商品下载,2,成功");
            Assert.Equal(new string[] { "a,商品下载,1,成功", "", "b,商品下载,2,成功" }, ItemLog.ReadFile(path).ToArray());
        }

        [Fact]
        public void APictureGoesToTheShopAndComesBackUnchanged()
        {
            string path = Picture("blue.jpg", Color.Blue);
            // One file in, one picture id back in iid.
            SrvCommitPicturesResp resp = ItemManager.UploadPictures(path);
            Assert.Equal("ok", resp.err);
            Assert.Equal(1, resp.count);

            // Only seeds the ref; the size assertion expects the downloaded 16 by 8 picture in its
            // place.
            Bitmap back = new Bitmap(1024, 1024);
            Assert.Equal("ok", ItemManager.DownloadPicture(resp.iid[0], ref back).err);
            using (Bitmap sent = new Bitmap(path))
            {
                Assert.Equal(sent.Size, back.Size);
                for (int x = 0; x < sent.Width; x++)
                {
                    for (int y = 0; y < sent.Height; y++)
                    {
                        // Compared with the decoded saved JPEG, not the drawn colour, so JPEG loss
                        // in the file itself does not matter; only a change on the round trip
                        // does.
                        Assert.Equal(sent.GetPixel(x, y), back.GetPixel(x, y));
                    }
                }
            }
        }
    }
}
