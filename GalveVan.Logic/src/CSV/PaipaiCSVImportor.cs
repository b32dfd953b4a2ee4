/*
 * Imports items from a Paipai CSV export. GetDataTableFromCSV loads the file into a DataTable, and
 * ConvertPaipai2Lorbefen turns each row into an Item. One of the InitializeDict overloads must run
 * first: it reads a sectioned text mapping of replacement strings and sets up which CSV columns
 * are copied into which Item fields. For each row, the mapped text columns get string replacements
 * and are written into Item by reflection. Fixed columns set quality, price, count, invoice and
 * warranty, shipping is set to seller-pays, and an image file found on this machine is imported.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using log4net;
using System.ComponentModel;
using GalveVan.Lib.CSV;
using GalveVan.Logic.Items;
using GalveVan.Lib.Util;
using System.IO;
using System.Reflection;
using GalveVan.Logic.Common;
using GalveVan.Config;
using GalveVan.Lib.Picture;

namespace GalveVan.Logic.CSV
{
    public class PaipaiCSVImportor
    {
        private static ILog log = LogManager.GetLogger(typeof(PaipaiCSVImportor));

        /// <summary>
        /// Maps a section name to its pairs of search text and replacement, as read by
        /// InitializeDict. SimpleReplace finds a section through the name held in
        /// _PaipaiLorbefenAttributeNameDict.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _Paipai2LorbefenDict = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Maps a CSV column name to the section name used in _Paipai2LorbefenDict.
        /// </summary>
        private Dictionary<string, string> _PaipaiLorbefenAttributeNameDict = new Dictionary<string, string>();
        /// <summary>
        /// Maps a CSV column name to the name of a public Item field, for the columns copied
        /// through SimpleReplace.
        /// </summary>
        private Dictionary<string, string> _SimpleReplaceNames = new Dictionary<string, string>();

       
        /// <summary>
        /// Reads the file with Encoding.Default, the system code page, so the CSV must be saved in
        /// that code page. The reader's range lookup supplies the columns. Data rows are then
        /// copied cell by cell for reader rows 1 up to RowCount - 1.
        /// </summary>
        public DataTable GetDataTableFromCSV(string filename)
        {
            CsvStreamReader csvStream = new CsvStreamReader(filename, Encoding.Default);

            //to get the column name
            DataTable table = csvStream[1, -1, 1, -1];

            for (int i = 1; i < csvStream.RowCount; i++)
            {
                DataRow row = table.NewRow();
                for (int j = 0; j < table.Columns.Count; j++)
                    row[j] = csvStream[i, j];
                table.Rows.Add(row);
            }

            return (table);

        }

        /// <summary>
        /// On cancellation this returns null rather than the items converted so far. A row that
        /// throws is logged and skipped but still counts, so after n rows ReportProgress has been
        /// called with 1 through n. That value is a row count, not a percentage.
        /// </summary>
        public  List<Item> ConvertPaipai2Lorbefen(DataTable tabel, BackgroundWorker reporter)
        {
            List<Item> itemList = new List<Item>();
            int count = 0;
            foreach (DataRow row in tabel.Rows)
            {
                if (reporter.CancellationPending)
                {
                    return (null);
                }
                try
                {
                    Item item = ConvertPaipai2Lorbefen(row);
                    if (item != null)
                    {
                        itemList.Add(item);
                    }
                }
                catch (Exception e)
                {
                    log.ErrorFormat(MethodBase.GetCurrentMethod().Name +" : " +  e.Message);

                }
                count++;
                reporter.ReportProgress(count);
            }

            return (itemList);
        }

        // 从导入csv文件生成item类的列表
        public  List<Item>  ConvertPaipai2Lorbefen(DataTable tabel)
        {
            List<Item> itemList = new List<Item>();

            foreach(DataRow row in tabel.Rows)
            {
                Item item = ConvertPaipai2Lorbefen(row);
                if (item != null)
                {
                    itemList.Add(item);
                }
            }

            return (itemList);
        }

        // 从导入csv文件生成单个item类
        private Item ConvertPaipai2Lorbefen(DataRow row)
        {
            Item item = new Item();

            // 直接复制属性，不需要替换字符
            foreach (KeyValuePair<string, string> kvp in _SimpleReplaceNames)
            {
                SimpleReplace(kvp.Key, row[kvp.Key].ToString(), kvp.Value, item);
            }
            // 根据查询字典替换属性
            OtherReplace(row, item);

            ShippingCostReplace(row, item);

            ImageReplace(row, item);

            return item;
        }

        private void ImageReplace(DataRow row, Item item)
        {
            // Only a path that exists on this machine is imported; otherwise the item's first
            // image slot is left as it was.
            string imagefile = row["图片"].ToString();
            if (File.Exists(imagefile))
            {
                int imgid = PictureHelper.ImportLocalPicture(imagefile);
                // Any id of zero or below from the import is stored as -1.
                if (imgid <= 0)   imgid = -1;  
                item.item_img_locid[0] = imgid;
            }
        }

        private void ShippingCostReplace(DataRow row, Item item)
        {
            // The export has no shipping columns: the seller pays.
            item.SetShippingCost(ShippingMode.SellerPay);
        }

        private void OtherReplace( DataRow row, Item item)
        {
            // Only the exact text "0" gives quality 0; any other value, including an empty cell,
            // gives 1.
            string attValue = row["新旧程度"].ToString();
            if (attValue == "0")
                item.item_quality = 0;
            else
                item.item_quality = 1;

            attValue = row["价格"].ToString();
            try 
            {
                // The price is stored in hundredths: "12.5" gives 1250. Convert.ToInt32 rounds to
                // the nearest integer with ties to even, so "0.125" becomes 12.5 and then 12. Text
                // that fails to parse is logged, and item_price keeps its earlier value.
                double price = Convert.ToDouble(attValue) * 100;
                item.item_price = Convert.ToInt32(price);
            }
            catch (Exception e)
            {
                log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : " + e.Message);
            }

            attValue = row["商品数量"].ToString();
            try
            {
                // The count must be written as a whole number: "3.0" fails to parse, is logged,
                // and leaves item_count unchanged.
                item.item_count = Convert.ToInt32(attValue);
            }
            catch (Exception e)
            {
                log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : " + e.Message);
            }

            attValue = row["有发票"].ToString();
            // Invoice and warranty are set to 1 only by the exact text "1". Anything else, such as
            // "true" or an empty cell, gives 0.
            if (attValue == "1")
                item.item_has_invoice = 1;
            else
                item.item_has_invoice = 0;
            attValue = row["有保修"].ToString();
            if (attValue == "1")
                item.item_has_warranty = 1;
            else
                item.item_has_warranty = 0;

            // 平台生成的值，paipai没有
            item.item_period = 45;
            item.item_buy_count = 0;
        }


        // 直接复制属性的，只需要替换字符
        private void SimpleReplace(string paipainame, string paipaivalue, string itempropname, Item item)
        {
            // Throws KeyNotFoundException if paipainame is missing from
            // _PaipaiLorbefenAttributeNameDict. If that section was never loaded, the value is
            // written unchanged. Pairs are applied one after another to the running value, so text
            // produced by one pair can be matched by a later one: with "A" to "B" applied before
            // "B" to "C", "A-B" ends as "C-C".
            string newvalue = paipaivalue;
            string attname = _PaipaiLorbefenAttributeNameDict[paipainame];
            if (_Paipai2LorbefenDict.ContainsKey(attname))
            {
                foreach (KeyValuePair<string, string> kvp in _Paipai2LorbefenDict[attname])
                {
                    if (newvalue.Contains(kvp.Key))
                    {
                        newvalue = newvalue.Replace(kvp.Key, kvp.Value);
                    }
                }
            }
            SetItemValue(itempropname, newvalue, item);
            return;
        }

        // 从资源数据初始化字典
        public void InitializeDict(byte[] data)
        {
            // Splitting only on "\r\n" means data with bare "\n" line ends arrives as a single
            // line, and empty lines are dropped here.
            string text = Encoding.Default.GetString(data);
            string[] delimitter = new string[1];
            delimitter[0] = "\r\n";
            string[] lines = text.Split(delimitter, StringSplitOptions.RemoveEmptyEntries);
            InitializeDict(lines);
        }

        // 通用初始化字典
        private void InitializeDict(string[] lines)
        {
            // A line starting with "[" opens a section named by the text between its first and
            // last characters, so "[abc]" gives "abc". Lines of the form "key:value" fill that
            // section, and a line starting with "[/" stores it. The "[/" test must come before the
            // "[" test, because a closing line also starts with "[".
            Dictionary<string, string> atts = null;
            string attname = string.Empty;
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].StartsWith("[/"))
                {
                    // A section is stored only when its closing line is read, and a repeated
                    // section name makes Add throw. atts still points to the stored dictionary
                    // afterwards, so key lines between a closing line and the next opening line
                    // are added to the section just stored.
                    _Paipai2LorbefenDict.Add(attname, atts);
                    continue;
                }
                if (lines[i].StartsWith("["))
                {
                    atts = new Dictionary<string, string>();
                    attname = lines[i].Substring(1, lines[i].Length - 2);
                    continue;
                }

                // Every ":" splits the line, but only the first two parts are used, so "a:b:c"
                // maps "a" to "b".
                string[] att = lines[i].Split(new string[] { ":" }, StringSplitOptions.None);
                // A key already in the section is ignored, so the first occurrence wins. A blank
                // line, one with no ":" or one before the first section holds no entry.
                if (att.Length < 2 || atts == null)
                {
                    continue;
                }
                if (!atts.ContainsKey(att[0]))
                {
                    atts.Add(att[0], att[1]);
                }
            }

            // 初始化平台属性名和拍拍属性名的映射
            _PaipaiLorbefenAttributeNameDict.Add("商品名称", "商品名");
            _PaipaiLorbefenAttributeNameDict.Add("商品详情", "商品描述");
            _PaipaiLorbefenAttributeNameDict.Add("省", "商品省");
            _PaipaiLorbefenAttributeNameDict.Add("市", "商品城市");

            // 初始化简单替换类的对应关系
            _SimpleReplaceNames.Add("商品名称", "item_name");
            _SimpleReplaceNames.Add("商品详情", "item_desc");
            _SimpleReplaceNames.Add("省", "item_province");
            _SimpleReplaceNames.Add("市", "item_city");
        }

        // 利用反射设置Item对象中属性的值
        private void SetItemValue(string name, string value, Item item)
        {
            // name must be a public field of Item; if GetField finds none it returns null, and
            // reading FieldType then throws. Fields of any type other than VarChar or ID are left
            // unset without an error.
            Type type = typeof(Item);
            FieldInfo fieldInfo = type.GetField(name);
            Type fieldType = fieldInfo.FieldType;

            if (fieldType == typeof(VarChar))
                fieldInfo.SetValue(item, new VarChar(value));
            if (fieldType == typeof(GalveVan.Logic.Common.ID))
                fieldInfo.SetValue(item, new GalveVan.Logic.Common.ID(value));
        }

        // 从外部文件初始化字典
        public void InitializeDict(string filename)
        {
            // Unlike the byte[] overload, this keeps blank lines; they hold no entry.
            string[] lines = File.ReadAllLines(filename, Encoding.Default);

            // File.ReadAllLines also accepts bare "\n" or "\r" line ends, which the byte[]
            // overload does not.
            InitializeDict(lines);
        }

        // 转换字符集，有问题
        private string ConvertString(string input)
        {
            byte[] bs = Encoding.Default.GetBytes(input);
            return Encoding.Default.GetString(bs);
        }

        // 从字典中取值
        private string GetValueFromDict(Dictionary<string, string> dict, string key)
        {
            // A missing key gives an empty string instead of an exception.
            if (dict.ContainsKey(key))
            {
                return dict[key];
            }
            return string.Empty;
        }
    }
}
