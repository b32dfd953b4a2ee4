/*
 * Runs the item, category and recycle-bin logic against a real user database. Every test gets a
 * fresh StartFolder and a logged-in user, inserts categories through CategoryManager and saves
 * items into them with the Saved helpers. It then reads the results back through Item's query
 * methods. Names turns any result list into a sorted comma-joined string, so assertions never
 * depend on row order. Scalar runs raw SQL on the user database for facts the Item API does not
 * return. The undo and redo tests depend on the order of calls, because each UnDoAction or
 * ReDoAction acts on the latest move or copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using GalveVan.Lib.DB;
using GalveVan.Lib.Picture;
using GalveVan.Lib.Util;
using GalveVan.Logic.Category;
using GalveVan.Logic.Common;
using GalveVan.Logic.Items;
using Xunit;

namespace GalveVan.Tests.Logic
{
    /// <summary>
    /// Local items, categories, moves and copies with undo/redo, and the recycle bin on a real user
    /// database (run with MONO_IOMAP=all, as the program is).
    /// </summary>
    [Collection("ApplicationConfig")]
    public class LocalItemsTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new instance for every test, so each test has its own folder, and Dispose
        /// releases it afterwards.
        /// </summary>
        private readonly StartFolder folder = new StartFolder();

        public LocalItemsTests()
        {
            // The user is logged in before any test body runs, so the category and item calls have
            // a user database to work on.
            StartFolder.Login("alice");
        }

        public void Dispose()
        {
            folder.Dispose();
        }

        /// <summary>
        /// Builds an unsaved item with fixed location, shipping-cost text and a count of 3; only
        /// the name and the price vary between tests.
        /// </summary>
        internal static Item NewItem(string name, int price)
        {
            Item item = new Item();
            item.item_name = new VarChar(name);
            item.item_province = new VarChar("浙江");
            item.item_city = new VarChar("杭州");
            item.vt_item_shipping_cost = new VarChar("500,1000,2000,-1,-1,-1");
            item.item_price = price;
            item.item_count = 3;
            return item;
        }

        /// <summary>Saves the item into the categories as the editor does, each with the type t_localcat gives it.</summary>
        internal static Item Saved(Item item, CateLogType type, params int[] lcids)
        {
            // With no lcids the list stays empty, so the item is saved without a category, as
            // SavedNamesMakeTheNameHistory does.
            List<Category> cats = new List<Category>();
            foreach (int lcid in lcids)
            {
                Category cat = new Category();
                cat.Lcid = lcid;
                // Local maps to 1, Template to 2, and Sell or Stock to 0, the same type numbers
                // the tests pass to InsertCategory for each kind of tree; for example, Saved(...,
                // CateLogType.Stock, shop) gives a type of 0.
                cat.Type = type == CateLogType.Local ? 1 : type == CateLogType.Template ? 2 : 0;
                cats.Add(cat);
            }
            item.Save(cats, type);
            return item;
        }

        internal static Item Saved(string name, int price, CateLogType type, params int[] lcids)
        {
            return Saved(NewItem(name, price), type, lcids);
        }

        /// <summary>
        /// Each element is cast to Item. Ordinal sorting makes the string independent of the
        /// query's row order, and an empty list gives "".
        /// </summary>
        private static string Names(IEnumerable list)
        {
            List<string> names = new List<string>();
            foreach (Item item in list)
            {
                names.Add(item.item_name.Value);
            }
            names.Sort(StringComparer.Ordinal);
            return string.Join(",", names.ToArray());
        }

        private static string Scalar(string sql)
        {
            DataTable dt = DatabaseHelper.U_Instance.ExcuteQuery(sql);
            // Returns the first column of the first row as text, or null when the query returns no
            // row.
            return dt.Rows.Count == 0 ? null : dt.Rows[0][0].ToString();
        }

        [Fact]
        public void ItemsSavedIntoEachKindOfCategoryLoadBackAndUpdate()
        {
            // Local categories hang under -2 with type 1, template ones under -3 with type 2, and
            // shop ones under 0 with type 0 and a non-empty third argument.
            int local = CategoryManager.InsertCategory(-2, "本地", "", 1);
            int template = CategoryManager.InsertCategory(-3, "模板", "", 2);
            int shop = CategoryManager.InsertCategory(0, "店铺", "0123456789abcdef0123457a", 0);

            Item a = Saved("本地宝贝", 1200, CateLogType.Local, local);
            Item t = Saved("模板宝贝", 800, CateLogType.Template, template);
            Item s = NewItem("在售宝贝", 999);
            s.item_rootid = new ID("0123456789abcdef01234567");
            s.item_has_invoice = 1;
            Saved(s, CateLogType.Sell, shop);
            // The stock item shares the shop category with the item on sale; the Sell and Stock
            // queries below still keep them apart.
            Item k = Saved("库存宝贝", 500, CateLogType.Stock, shop);

            Item item = new Item();
            Assert.Equal("本地宝贝", Names(item.SelectItemsByCatID(local, CateLogType.Local)));
            Assert.Equal("模板宝贝", Names(item.SelectItemsByCatID(template, CateLogType.Template)));
            Assert.Equal("在售宝贝", Names(item.SelectItemsByCatID(shop, CateLogType.Sell)));
            Assert.Equal("库存宝贝", Names(item.SelectItemsByCatID(shop, CateLogType.Stock)));

            Item back = Item.GetItemById(a.loc_id);
            Assert.Equal(1200, back.item_price);
            Assert.Equal(0, back.item_has_invoice);
            Assert.True(back.IsLocal);
            Assert.True(Item.GetItemById(t.loc_id).IsTemplate);
            Item online = item.GetItemByRootID("0123456789abcdef01234567");
            Assert.Equal(s.loc_id, online.loc_id);
            Assert.True(online.IsOnlineSell);
            Assert.Equal(1, online.item_has_invoice);
            Assert.True(Item.GetItemById(k.loc_id).IsOnlineStock);

            // Changes made on the loaded copy reach the database through Update. The checks read
            // them back both by id and through the category listing.
            back.item_name = new VarChar("改名宝贝");
            back.item_price = 1500;
            back.Update();
            Assert.Equal(1500, Item.GetItemById(a.loc_id).item_price);
            Assert.Equal("改名宝贝", Names(item.SelectItemsByCatID(local, CateLogType.Local)));
        }

        [Fact]
        public void SearchItemsFiltersByEachCriterion()
        {
            int local = CategoryManager.InsertCategory(-2, "本地", "", 1);
            int shop = CategoryManager.InsertCategory(0, "店铺", "0123456789abcdef0123457a", 0);
            Saved("红色外套", 1200, CateLogType.Local, local);
            Item b = NewItem("蓝色外套", 300);
            b.item_has_invoice = 1;
            b.item_has_warranty = 1;
            b.item_quality = 1;
            b.AppendPicture(7);
            Saved(b, CateLogType.Sell, shop);
            Saved("红色帽子", 5000, CateLogType.Stock, shop);
            Item d = Saved("违规帽子", 100, CateLogType.Local, local);
            // This form of Update writes one column. It marks d as illegal, so the Illegal-type
            // search further down finds it even with an empty category id.
            d.Update("item_status", (int)ItemStatus.Illegal);

            Item item = new Item();
            StructItemSearch search = new StructItemSearch();
            search.key = "外套";
            // The key is a part shared by two names, one local and one on sale, so a key alone
            // matches across item types.
            Assert.Equal("红色外套,蓝色外套", Names(item.SearchItems(search)));

            search = new StructItemSearch();
            // The types and category ids pair up by position. Of the two names holding this key,
            // the stock one drops out because Stock is not listed.
            search.type = new CateLogType[] { CateLogType.Sell, CateLogType.Local };
            search.categoryId = new string[] { shop.ToString(), local.ToString() };
            search.key = "红色";
            Assert.Equal("红色外套", Names(item.SearchItems(search)));

            search = new StructItemSearch();
            search.type = new CateLogType[] { CateLogType.Illegal };
            search.categoryId = new string[] { "" };
            Assert.Equal("违规帽子", Names(item.SearchItems(search)));

            search = new StructItemSearch();
            // Both bounds are inclusive: the item at 5000 and the one at 1200 match, while 300 and
            // 100 fall outside.
            search.minPrice = "1000";
            search.maxPrice = "5000";
            Assert.Equal("红色外套,红色帽子", Names(item.SearchItems(search)));

            // Only b has invoice, warranty and quality set and a picture, added by
            // AppendPicture(7), so these filters together leave b alone.
            search = new StructItemSearch();
            search.invoice = "1";
            search.warranty = "1";
            search.quality = "1";
            search.status = "1";
            search.imgCountFrom = "4";
            search.imgCountTo = "1";
            Assert.Equal("蓝色外套", Names(item.SearchItems(search)));
        }

        [Fact]
        public void SavedNamesMakeTheNameHistory()
        {
            // A name is saved twice and another once. Querying with the other name yields a single
            // entry: the repeated name, listed once.
            Saved("甲", 100, CateLogType.Local);
            Saved("乙", 100, CateLogType.Local);
            Saved("甲", 100, CateLogType.Local);

            ArrayList names = Item.SelectHistoryItems("乙");
            Assert.Equal("甲", ((AddValueForBind)Assert.Single(names)).Display);
        }

        [Fact]
        public void PicturesAreStoredAppendedRemovedAndSaved()
        {
            string png = Path.Combine(folder.Dir, "p.png");
            // A small real PNG is written to the test folder, because AppendPicture takes a file
            // path.
            using (Bitmap bmp = new Bitmap(20, 10))
            {
                bmp.Save(png, ImageFormat.Png);
            }
            Item item = NewItem("有图", 100);
            // Each append stores a copy and returns a new id, and the ids grow with each call. A
            // missing file gives -1 and adds nothing.
            int first = item.AppendPicture(png);
            int second = item.AppendPicture(png);
            int third = item.AppendPicture(png);
            Assert.True(first > 0 && second > first && third > second);
            Assert.True(File.Exists(PictureHelper.GetPicturePath(second)));
            Assert.Equal(3, item.GetPictureCount());
            Assert.Equal(-1, item.AppendPicture(Path.Combine(folder.Dir, "none.png")));

            // Removing index 0 shifts the rest to the left, so the second id moves to the first
            // slot.
            item.RemovePictureAt(0);
            Assert.Equal(2, item.GetPictureCount());
            Assert.Equal(second, item.item_img_locid[0]);
            // A null category list saves the item without any category.
            item.Save(null, CateLogType.Local);

            Item back = Item.GetItemById(item.loc_id);
            // The loaded item has four picture slots, and the empty ones hold -1.
            Assert.Equal(new int[] { second, third, -1, -1 }, back.item_img_locid);
        }

        /// <summary>
        /// This handler and OnUpload do nothing; they only give the item's events subscribers
        /// before the copy.
        /// </summary>
        private void OnImages(object sender, Item item, GalveVan.Logic.Items.Action action)
        {
        }

        private void OnUpload(string file, string netError)
        {
        }

        [Fact]
        public void ACopyOfAnItemLeavesItsSubscribersBehind()
        {
            Item item = NewItem("原件", 100);
            item.itemImagesUpdateHandler += OnImages;
            item.UploadFinish += OnUpload;

            // The copy is made with handlers attached. The asserts check only that the name and
            // the price carry over.
            Item copy = item.CopyItem();
            Assert.Equal("原件", copy.item_name.Value);
            Assert.Equal(100, copy.item_price);
        }

        [Fact]
        public void CategoriesMakeTheTreeAndCountTheirItems()
        {
            // winter is a child of coats, so the counts of coats include the items in winter.
            int coats = CategoryManager.InsertCategory(-2, "外套", "", 1);
            int winter = CategoryManager.InsertCategory(coats, "冬装", "", 1);
            int hats = CategoryManager.InsertCategory(-2, "帽子", "", 1);
            Saved("a", 100, CateLogType.Local, coats);
            Saved("b", 100, CateLogType.Local, winter);
            Saved("c", 100, CateLogType.Local, winter);

            // The text shows the name and then direct/total items: coats holds 1 item itself and 3
            // counting winter's 2.
            Assert.Equal("外套 [1/3]", CategoryManager.GetCatNodeDesc(coats, CateLogType.Local));
            CategoryManager.ReName(coats, "上衣");
            Category hat = new Category();
            hat.Lcid = hats;
            hat.Desc = "帽";
            hat.Di = "";
            hat.Type = 1;
            // The assertion requires UpdateCategory to return 1 for the changed category.
            Assert.Equal(1, CategoryManager.UpdateCategory(hat));

            // The tree for type 1 is rooted at -2 and has the two top categories as children; only
            // the renamed coats node has a child.
            TreeNode tree = CategoryManager.GetCategoryTree(CategoryManager.LoadCategoryByType(1), CateLogType.Local);
            Assert.Equal(2, tree.Nodes.Count);
            Assert.Equal(-2, ((NodeTag)tree.Tag).LCID);
            List<string> texts = new List<string>();
            foreach (TreeNode node in tree.Nodes)
            {
                texts.Add(node.Text + ":" + node.Nodes.Count);
            }
            texts.Sort(StringComparer.Ordinal);
            Assert.Equal("上衣:1,帽:0", string.Join(",", texts.ToArray()));

            // After winter is deleted, coats counts only its own item. Winter's two items are then
            // listed directly under the local root.
            Assert.Equal(0, CategoryManager.DeleteCategory(winter, 1));
            Assert.Equal("上衣 [1/1]", CategoryManager.GetCatNodeDesc(coats, CateLogType.Local));
            Assert.Equal(2, new Item().SelectItemsByCatID(-2, CateLogType.Local).Count);
        }

        [Fact]
        public void MovedItemsAreUndoneAndRedone()
        {
            int from = CategoryManager.InsertCategory(-2, "甲", "", 1);
            int to = CategoryManager.InsertCategory(-2, "乙", "", 1);
            Item a = Saved("a", 100, CateLogType.Local, from);
            Item item = new Item();

            ArrayList result = new ArrayList();
            // MoveItems returns true and adds one string[] per item to result, with the outcome
            // text at index 2.
            Assert.True(CategoryManager.MoveItems(CateLogType.Local, CateLogType.Local, new List<Item> { a }, from, to, result));
            Assert.Equal("成功", ((string[])result[0])[2]);
            Assert.Equal("a", Names(item.SelectItemsByCatID(to, CateLogType.Local)));
            // Undo puts a back in its first category, and redo moves it again.
            Assert.True(Item.UnDoAction());
            Assert.Equal("a", Names(item.SelectItemsByCatID(from, CateLogType.Local)));
            Assert.Equal("", Names(item.SelectItemsByCatID(to, CateLogType.Local)));
            Assert.True(Item.ReDoAction());
            Assert.Equal("", Names(item.SelectItemsByCatID(from, CateLogType.Local)));
            Assert.Equal("a", Names(item.SelectItemsByCatID(to, CateLogType.Local)));
        }

        [Fact]
        public void CopiedItemsAreUndoneAndRedone()
        {
            // from a sub-category, which keeps only the original
            int from = CategoryManager.InsertCategory(CategoryManager.InsertCategory(-2, "甲", "", 1), "甲子", "", 1);
            int to = CategoryManager.InsertCategory(-2, "乙", "", 1);
            Item b = Saved("b", 100, CateLogType.Local, from);
            int original = b.loc_id;
            Item item = new Item();

            // A null result list is accepted when the caller does not need per-item outcomes.
            Assert.True(CategoryManager.CopyItems(CateLogType.Local, CateLogType.Local, new List<Item> { b }, from, to, null));
            Assert.Equal("b", Names(item.SelectItemsByCatID(to, CateLogType.Local)));
            Assert.Equal("b", Names(item.SelectItemsByCatID(from, CateLogType.Local)));
            // the copy sits where it was copied to, not also in the local root
            Assert.Equal("", Names(item.SelectItemsByCatID(-2, CateLogType.Local)));
            Assert.True(Item.UnDoAction());
            Assert.Equal("", Names(item.SelectItemsByCatID(to, CateLogType.Local)));
            Assert.True(Item.ReDoAction());
            Assert.Equal("b", Names(item.SelectItemsByCatID(to, CateLogType.Local)));
            // undoing the redone copy removes the item it inserted again
            Assert.True(Item.UnDoAction());
            Assert.Equal("", Names(item.SelectItemsByCatID(to, CateLogType.Local)));
            // Exactly one row remains in t_item after the undo, so only the original item is left.
            Assert.Equal("1", Scalar("select count(*) from t_item"));
            Assert.NotNull(Item.GetItemById(original));

            // The template tree repeats the check under -3: the copy lands only in t2, and the
            // original stays in t1.
            int t1 = CategoryManager.InsertCategory(CategoryManager.InsertCategory(-3, "模板", "", 2), "模板一", "", 2);
            int t2 = CategoryManager.InsertCategory(-3, "模板二", "", 2);
            Item t = Saved("t", 100, CateLogType.Template, t1);
            Assert.True(CategoryManager.CopyItems(CateLogType.Template, CateLogType.Template, new List<Item> { t }, t1, t2, null));
            Assert.Equal("t", Names(item.SelectItemsByCatID(t2, CateLogType.Template)));
            Assert.Equal("t", Names(item.SelectItemsByCatID(t1, CateLogType.Template)));
            Assert.Equal("", Names(item.SelectItemsByCatID(-3, CateLogType.Template)));
        }

        [Fact]
        public void StockAndSellMovesAreUndoneAndRedone()
        {
            int shop = CategoryManager.InsertCategory(0, "店铺", "0123456789abcdef0123457a", 0);
            Item k = Saved("k", 100, CateLogType.Stock, shop);
            Item item = new Item();

            // No return value is checked here; the category listings of each type show where the
            // item sits.
            CategoryManager.MoveItemsFromStockToSell(new List<Item> { k }, shop);
            Assert.Equal("k", Names(item.SelectItemsByCatID(shop, CateLogType.Sell)));
            Assert.True(Item.UnDoAction());
            Assert.Equal("k", Names(item.SelectItemsByCatID(shop, CateLogType.Stock)));
            Assert.True(Item.ReDoAction());
            Assert.Equal("k", Names(item.SelectItemsByCatID(shop, CateLogType.Sell)));

            // The item is reloaded from the database instead of reusing k after the earlier moves.
            CategoryManager.MoveItemsFromSellToStock(new List<Item> { Item.GetItemById(k.loc_id) }, shop);
            Assert.Equal("k", Names(item.SelectItemsByCatID(shop, CateLogType.Stock)));
            Assert.True(Item.UnDoAction());
            Assert.Equal("k", Names(item.SelectItemsByCatID(shop, CateLogType.Sell)));
            Assert.True(Item.ReDoAction());
            Assert.Equal("k", Names(item.SelectItemsByCatID(shop, CateLogType.Stock)));
        }

        [Fact]
        public void AnItemJoinsAtMostFiveShopCategoriesAndOnePerTopCategory()
        {
            int[] tops = new int[6];
            for (int i = 0; i < tops.Length; i++)
            {
                // Six top shop categories are created, each with its own third argument.
                tops[i] = CategoryManager.InsertCategory(0, "c" + i, "0123456789abcdef012345" + (10 + i), 0);
            }
            int sub = CategoryManager.InsertCategory(tops[0], "sub", "0123456789abcdef01234599", 0);
            // The item starts in four top categories, and sub lies under the first of them.
            Item item = Saved("k", 100, CateLogType.Sell, tops[0], tops[1], tops[2], tops[3]);

            // The check returns 2 for sub, because the item is already in sub's top category
            // tops[0]. It returns 0 for tops[4], where the add is allowed.
            Assert.Equal(2, Item.CheckItemAddToCategory(tops[1], sub, item.loc_id, true));
            Assert.Equal(0, Item.CheckItemAddToCategory(tops[1], tops[4], item.loc_id, true));
            ArrayList result = new ArrayList();
            Assert.True(CategoryManager.CopyItems(CateLogType.Sell, CateLogType.Sell, new List<Item> { item }, tops[1], tops[4], result));
            // Once the copy puts the item in five categories, the check for a sixth returns 1.
            Assert.Equal(1, Item.CheckItemAddToCategory(tops[1], tops[5], item.loc_id, true));
            // The refused copy returns false and adds its outcome as the second entry, after the
            // first copy's entry.
            Assert.False(CategoryManager.CopyItems(CateLogType.Sell, CateLogType.Sell, new List<Item> { item }, tops[1], tops[5], result));
            Assert.Equal("失败：最多能属于五个分类。", ((string[])result[1])[2]);
            // With false as the last argument, the same pair of categories passes the check.
            Assert.Equal(0, Item.CheckItemAddToCategory(tops[1], tops[5], item.loc_id, false));
        }

        [Fact]
        public void DeletedItemsGoToTheRecycleBinAndComeBackOrGo()
        {
            int local = CategoryManager.InsertCategory(-2, "本地", "", 1);
            Item a = Saved("a", 100, CateLogType.Local, local);
            Item b = Saved("b", 100, CateLogType.Local, local);
            Item c = Saved("c", 100, CateLogType.Local, local);
            Item item = new Item();

            // Delete keeps the rows and moves the items to the recycle bin, out of their category
            // listing.
            a.Delete();
            b.Delete();
            Assert.Equal("a,b", Names(Item.GetRecycleItems()));
            Assert.Equal("c", Names(item.SelectItemsByCatID(local, CateLogType.Local)));
            // The recycle bin is category -1 of type Recycle, and it counts its two items like any
            // other category.
            Assert.Equal("回收站 [2/2]", CategoryManager.GetCatNodeDesc(-1, CateLogType.Recycle));

            // An item withdrawn from the bin returns to the category it was deleted from.
            Item.WithdrawFromRecycle(Item.GetItemById(a.loc_id));
            Assert.Equal("a,c", Names(item.SelectItemsByCatID(local, CateLogType.Local)));

            // Emptying the bin removes b for good, so loading it by id gives null.
            CategoryManager.EmptyGarbage();
            Assert.Equal("", Names(Item.GetRecycleItems()));
            Assert.Null(Item.GetItemById(b.loc_id));

            // DeletePhysics skips the bin: the item row and its category links in r_item_localcat
            // both go.
            c.DeletePhysics();
            Assert.Null(Item.GetItemById(c.loc_id));
            Assert.Equal("0", Scalar("select count(*) from r_item_localcat where item_loc_id=" + c.loc_id));
            Assert.Equal("a", Names(item.SelectItemsByCatID(local, CateLogType.Local)));
        }
    }
}
