/*
 * Round-trips items through the CSV code on a user database. The constructor logs in as alice
 * inside a fresh StartFolder, and each test builds local categories, saves items, exports or
 * imports them, and reads the category back with ItemsOf. Fields renders an item by the field
 * names LorbefenCsvParserV1_4_0_0 lists, so two renderings are equal exactly when every exported
 * field matches. Rows reads a file the way the import screen passes rows on. The Taobao and Paipai
 * imports and DetectCsvFormat are checked against the sample files under DATA.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using GalveVan.Lib.CSV;
using GalveVan.Lib.DB;
using GalveVan.Lib.Picture;
using GalveVan.Logic.Category;
using GalveVan.Logic.Common;
using GalveVan.Logic.CSV;
using GalveVan.Logic.Items;
using Xunit;

namespace GalveVan.Tests.Logic
{
    /// <summary>
    /// CSV export and import (own format, Taobao, Paipai) and format detection on a real user database,
    /// with the sample files of tests/Data/Csv (run with MONO_IOMAP=all, as the program is).
    /// </summary>
    [Collection("ApplicationConfig")]
    public class CsvTests : IDisposable
    {
        /// <summary>
        /// The path is resolved three levels up from the test assembly's folder, so the sample
        /// files are read from the source tree.
        /// </summary>
        private static readonly string DATA = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../Data/Csv"));
        private readonly StartFolder folder = new StartFolder();
        private readonly BackgroundWorker worker = new BackgroundWorker();

        public CsvTests()
        {
            StartFolder.Login("alice");
            // Progress reporting is on, since BackgroundWorker.ReportProgress throws when the flag
            // is false.
            worker.WorkerReportsProgress = true;
        }

        public void Dispose()
        {
            folder.Dispose();
        }

        /// <summary>The values of the exported fields, as ImportCSV's field map names them.</summary>
        private static string Fields(Item item)
        {
            StringBuilder text = new StringBuilder();
            foreach (string name in new LorbefenCsvParserV1_4_0_0().FieldMap)
            {
                // Reads public fields by reflection. If a name is not a public instance field,
                // GetField returns null and GetValue throws NullReferenceException.
                object value = typeof(Item).GetField(name).GetValue(item);
                IEnumerable list = value as IEnumerable;
                // Arrays such as item_img_id are written element by element, each followed by |. A
                // string is IEnumerable too, so it is excluded and appended whole.
                if (list != null && !(value is string))
                {
                    foreach (object part in list)
                    {
                        text.Append(part).Append('|');
                    }
                }
                else
                {
                    text.Append(value);
                }
                text.Append('\n');
            }
            return text.ToString();
        }

        private static Item ByName(List<Item> items, string name)
        {
            foreach (Item item in items)
            {
                if (item.item_name.Value == name)
                {
                    return item;
                }
            }
            // Throwing, instead of returning null, makes a missing item fail the test with its
            // name.
            throw new InvalidOperationException("no item " + name);
        }

        /// <summary>The local category, as the editor hands it to Item.Save.</summary>
        private static List<Category> LocalCats(int lcid)
        {
            Category cat = new Category();
            cat.Lcid = lcid;
            cat.Type = 1;
            List<Category> cats = new List<Category>();
            cats.Add(cat);
            return cats;
        }

        private static List<Item> ItemsOf(int lcid)
        {
            List<Item> items = new List<Item>();
            foreach (Item item in new Item().SelectItemsByCatID(lcid, CateLogType.Local))
            {
                items.Add(item);
            }
            return items;
        }

        /// <summary>The rows as the import screen hands them on: each an ArrayList of fields, read by CsvStreamReader.</summary>
        private static ArrayList Rows(string file)
        {
            // Read with Encoding.Default, the same encoding the header check uses on the exported
            // file.
            CsvStreamReader reader = new CsvStreamReader(file, Encoding.Default);
            ArrayList rows = new ArrayList();
            for (int i = 0; i < reader.RowCount; i++)
            {
                ArrayList row = new ArrayList();
                // Exactly 21 columns are read for every row, at indexes 0 to 20.
                for (int j = 0; j < 21; j++)
                {
                    row.Add(reader[i, j]);
                }
                rows.Add(row);
            }
            return rows;
        }

        [Fact]
        public void ExportedCategoryImportsBackIntoAnotherWithEveryField()
        {
            int from = CategoryManager.InsertCategory(-2, "导出", "", 1);
            int to = CategoryManager.InsertCategory(-2, "导入", "", 1);
            Item full = new Item();
            full.item_name = new VarChar("纯棉连衣裙");
            full.icid = new ID("1c0000000000000000000111");
            full.item_province = new VarChar("浙江");
            full.item_city = new VarChar("杭州");
            full.item_price = 12800;
            full.item_count = 10;
            full.item_buy_count = 2;
            full.item_period = 14;
            full.vt_item_shipping_cost = new VarChar("500,1000,2000,-1,-1,-1");
            full.item_has_invoice = 1;
            full.item_has_warranty = 1;
            full.item_quality = 1;
            // The quotes, comma and newline check CSV quoting on the way out and back.
            full.item_desc = new VarChar("<p>夏季\"新款\", 纯棉</p>\n<p>第二行</p>");
            full.item_img_id = new ID[] { new ID("6f0000000000000000000001"), new ID("0"), new ID("0"), new ID("0") };
            full.vt_item_attr = new VarChar("a01:v011");
            full.vt_item_custom_attr = new VarChar("产地:杭州");
            full.loc_is_recommand = 1;
            // Local picture ids 3 and 4, with -1 in the unused slots.
            full.item_img_locid = new int[] { 3, 4, -1, -1 };
            full.scid = new ID("5a0000000000000000000001");
            full.xb = 1;
            full.pid = new ID("2b0000000000000000000011");
            Item plain = new Item();
            plain.item_name = new VarChar("卖家包邮");
            // Empty province and city, plus seller-paid shipping, give the second row the
            // blank-field cases.
            plain.item_province = new VarChar("");
            plain.item_city = new VarChar("");
            plain.SetShippingCost(ShippingMode.SellerPay);
            full.Save(LocalCats(from), CateLogType.Local);
            plain.Save(LocalCats(from), CateLogType.Local);

            string file = Path.Combine(folder.Dir, "backup.csv");
            List<NodeTag> tags = new List<NodeTag>();
            tags.Add(new NodeTag(from, "", 1, CateLogType.Local));
            // An empty string means the export succeeded. The first line must equal the V1_4_0_0
            // header, so DetectCsvFormat picks that parser.
            Assert.Equal("", ItemExchange.ExportLorbefenCVS(tags, file, worker));
            Assert.Equal(new LorbefenCsvParserV1_4_0_0().Header, File.ReadAllLines(file, Encoding.Default)[0]);
            Assert.IsType<LorbefenCsvParserV1_4_0_0>(CsvParser.DetectCsvFormat(file));

            List<Item> imported = new List<Item>();
            // 0 means success, and imported receives each parsed item.
            Assert.Equal(0, new ItemExchange().ImportCSV(file, worker, to, CateLogType.Local, imported, Rows(file), ExchangeType.LORBEFEN, null));
            Assert.Equal(2, imported.Count);

            List<Item> before = ItemsOf(from);
            List<Item> after = ItemsOf(to);
            Assert.Equal(2, after.Count);
            foreach (string name in new string[] { "纯棉连衣裙", "卖家包邮" })
            {
                // Items are matched by name, since the order in which ItemsOf returns them is not
                // relied on.
                Assert.Equal(Fields(ByName(before, name)), Fields(ByName(after, name)));
            }
            Item back = ByName(after, "纯棉连衣裙");
            Assert.Equal("<p>夏季\"新款\", 纯棉</p>\n<p>第二行</p>", back.item_desc.Value);
            Assert.Equal("500,1000,2000,-1,-1,-1", back.vt_item_shipping_cost.Value);
            Assert.Equal(12800, back.item_price);
            Assert.Equal("2b0000000000000000000011", back.Pid.Value);
        }

        [Fact]
        public void RecycleBinExportImportsBackUnderTheSameHeader()
        {
            int local = CategoryManager.InsertCategory(-2, "本地", "", 1);
            Item gone = LocalItemsTests.NewItem("旧外套", 4500);
            gone.Save(LocalCats(local), CateLogType.Local);
            // Deleting puts the item in the recycle bin, which the export reads through a Recycle
            // tag with id -1.
            gone.Delete();

            string file = Path.Combine(folder.Dir, "recycle.csv");
            List<NodeTag> tags = new List<NodeTag>();
            tags.Add(new NodeTag(-1, "", -1, CateLogType.Recycle));
            Assert.Equal("", ItemExchange.ExportLorbefenCVS(tags, file, worker));
            List<Item> imported = new List<Item>();
            Assert.Equal(0, new ItemExchange().ImportCSV(file, worker, local, CateLogType.Local, imported, Rows(file), ExchangeType.LORBEFEN, null));
            Assert.Single(imported);
            Assert.Equal(4500, ByName(ItemsOf(local), "旧外套").item_price);
        }

        [Fact]
        public void TaobaoExportImportsWithClassAttributesLocationShippingAndPictures()
        {
            // The class sync fills the global classes table; here only the virtual class the file uses.
            DatabaseHelper.G_Instance.ExcuteNonQuery("insert into classes (icid, picid, name, version, leaf, virtual) values (@icid, @picid, @name, 1, 1, 1)",
                "1c0000000000000000000031", "1c0000000000000000000003", "话费充值");
            // Only the virtual class gets a table row; the dress and phone classes are asserted
            // without one.
            int local = CategoryManager.InsertCategory(-2, "淘宝", "", 1);
            List<Item> items = new List<Item>();
            // No rows are passed for Taobao. The last argument is the taobao sample folder, from
            // which the dress gets two stored pictures.
            Assert.Equal(0, new ItemExchange().ImportCSV(Path.Combine(DATA, "taobao.csv"), worker, local, CateLogType.Local, items, null,
                ExchangeType.TAOBAO, Path.Combine(DATA, "taobao")));
            Assert.Equal(3, items.Count);

            List<Item> saved = ItemsOf(local);
            Assert.Equal(3, saved.Count);
            Item dress = ByName(saved, "连衣裙 \"夏款\"");
            Assert.Equal("1c0000000000000000000111", dress.icid.Value);
            Assert.Equal("a01:v011", dress.vt_item_attr.Value);
            Assert.Equal("浙江", dress.item_province.Value);
            Assert.Equal("杭州", dress.item_city.Value);
            Assert.Equal(12800, dress.item_price);
            Assert.Equal(0, dress.item_quality);
            Assert.Equal(1, dress.item_has_invoice);
            Assert.Equal("<p>纯棉</p>\n<p>M码</p>", dress.item_desc.Value);
            Assert.Equal("500,1000,2000,-1,-1,-1", dress.vt_item_shipping_cost.Value);
            // Only the first two slots hold pictures, and the third stays -1.
            Assert.Equal(-1, dress.item_img_locid[2]);
            for (int i = 0; i < 2; i++)
            {
                Assert.True(dress.item_img_locid[i] > 0);
                Assert.True(File.Exists(PictureHelper.GetPicturePath(dress.item_img_locid[i])));
            }

            Item phone = ByName(saved, "诺基亚N97");
            Assert.Equal("1c0000000000000000000021", phone.icid.Value);
            Assert.Equal("301:1", phone.vt_item_attr.Value);
            Assert.Equal("", phone.vt_item_shipping_cost.Value);
            Assert.Equal(1, phone.item_quality);
            Assert.Equal(1, phone.item_has_warranty);
            Assert.Equal(-1, phone.item_img_locid[0]);

            // A virtual class: the seller pays and the item is new, whatever the row says.
            Item card = ByName(saved, "话费充值100元");
            Assert.Equal("1c0000000000000000000031", card.icid.Value);
            Assert.Equal("", card.vt_item_shipping_cost.Value);
            Assert.Equal(0, card.item_quality);
        }

        [Fact]
        public void DictionaryFilesMayHoldATitleAndBlankLines()
        {
            string file = Path.Combine(folder.Dir, "dict.txt");
            // UN.txt is reached from DATA by going back up to the Logic project's resources.
            string un = File.ReadAllText(Path.Combine(DATA, "../../../GalveVan.Logic/src/Resources/UN.txt"), Encoding.UTF8);
            // A title line, a blank line and an extra break before [/商品类目] must not stop the
            // dictionary from mapping the dress to its class.
            File.WriteAllText(file, "版本:1\r\n\r\n" + un.Replace("[/商品类目]", "\r\n[/商品类目]"), Encoding.UTF8);
            TaobaoCSVImportor taobao = new TaobaoCSVImportor();
            taobao.InitializeDict(file);
            List<Item> items = taobao.ConvertTaobao2Lorbefen(taobao.GetDataTableFromCSV(Path.Combine(DATA, "taobao.csv")), worker);
            Assert.Equal("1c0000000000000000000111", items[0].icid.Value);

            // The Paipai dictionary gets the same title and a trailing break, and InitializeDict
            // must simply not throw.
            File.WriteAllText(file, "版本:1\r\n\r\n" + File.ReadAllText(Path.Combine(DATA, "paipai_dict.txt"), Encoding.UTF8) + "\r\n", Encoding.UTF8);
            new PaipaiCSVImportor().InitializeDict(file);
        }

        [Fact]
        public void PaipaiExportConvertsThroughItsDictionaryAndSaves()
        {
            PaipaiCSVImportor importor = new PaipaiCSVImportor();
            importor.InitializeDict(Path.Combine(DATA, "paipai_dict.txt"));
            // The directory is changed only for the conversion and restored in finally, so a
            // failure cannot leave other tests in the sample folder.
            string cwd = Environment.CurrentDirectory;
            List<Item> items;
            try
            {
                // The picture column holds paths as the export wrote them, here relative to the sample folder.
                Environment.CurrentDirectory = DATA;
                items = importor.ConvertPaipai2Lorbefen(importor.GetDataTableFromCSV(Path.Combine(DATA, "paipai.csv")));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
            Assert.Equal(2, items.Count);
            Item shirt = items[0];
            // A comma inside a quoted field stays part of the name.
            Assert.Equal("棉麻衬衫,白色", shirt.item_name.Value);
            Assert.Equal("<p>宽松\"版型\"</p>", shirt.item_desc.Value);
            Assert.Equal("广东省", shirt.item_province.Value);
            Assert.Equal("深圳", shirt.item_city.Value);
            Assert.Equal(5990, shirt.item_price);
            Assert.Equal(5, shirt.item_count);
            Assert.Equal(0, shirt.item_quality);
            Assert.Equal(1, shirt.item_has_invoice);
            Assert.Equal(0, shirt.item_has_warranty);
            Assert.True(File.Exists(PictureHelper.GetPicturePath(shirt.item_img_locid[0])));
            // The second row has no picture, so slot 0 stays -1.
            Assert.Equal(-1, items[1].item_img_locid[0]);
            Assert.Equal(1, items[1].item_quality);

            // The converted items must save like items made in the editor.
            int local = CategoryManager.InsertCategory(-2, "拍拍", "", 1);
            foreach (Item item in items)
            {
                item.Save(LocalCats(local), CateLogType.Local);
            }
            Assert.Equal(2, ItemsOf(local).Count);
        }

        [Fact]
        public void DetectCsvFormatTellsTheFormatsApartAndRefusesAnUnknownHeader()
        {
            Assert.IsType<LorbefenCsvParserV1>(CsvParser.DetectCsvFormat(Path.Combine(DATA, "lorbefen_v1.csv")));
            Assert.IsType<TaobaoCsvValidatorV4>(CsvParser.DetectCsvFormat(Path.Combine(DATA, "taobao.csv")));
            // No format is detected for the Paipai file, just as for missing.csv. ImportCSV
            // returns -1 when the Paipai file is imported as LORBEFEN.
            Assert.Null(CsvParser.DetectCsvFormat(Path.Combine(DATA, "paipai.csv")));
            Assert.Null(CsvParser.DetectCsvFormat(Path.Combine(DATA, "missing.csv")));
            Assert.Equal(-1, new ItemExchange().ImportCSV(Path.Combine(DATA, "paipai.csv"), worker, 0, CateLogType.Local, new List<Item>(), null,
                ExchangeType.LORBEFEN, null));
        }
    }
}
