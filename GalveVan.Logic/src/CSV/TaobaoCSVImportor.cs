/*
 * Converts a tab-separated product export into Item objects. InitializeDict must run first: it
 * loads the bracketed mapping sections into _Taobao2LorbefenDict and fills the fixed
 * column-to-name tables, and the converters index those sections directly. GetDataTableFromCSV
 * reads the file into a DataTable of strings. The public ConvertTaobao2Lorbefen walks its rows on
 * a BackgroundWorker and hands each row to the private row converter. That converter fills one
 * Item in a fixed order: text fields by substring replacement, then flags, price and count, mapped
 * attributes, shipping costs and, when ImageFolder exists, pictures imported from local files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Reflection;
using GalveVan.Lib.Picture;
using GalveVan.Config;
using GalveVan.Logic.Classes;
using GalveVan.Logic.Items;
using GalveVan.Logic.Common;
using System.ComponentModel;
using log4net;
namespace GalveVan.Logic.CSV
{
    /// <summary>
    /// 淘宝csv导入
    /// </summary>
    public class TaobaoCSVImportor
    {
        /// <summary>
        /// One logger for the class, named after the declaring type; each catch in this file writes
        /// to it with the current method name as a prefix.
        /// </summary>
        static ILog log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().ReflectedType);
        /// <summary>
        /// 淘宝商品类型 到 优啊首宣规范的映射数据,优啊属性值名称，淘宝值对应的优啊值
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _Taobao2LorbefenDict = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        ///  淘宝名称对应优啊名称
        /// </summary>
        private Dictionary<string, string> _TaobaoLorbefenAttributeNameDict = new Dictionary<string, string>();
        /// <summary>
        /// 淘宝属性对应优啊宝贝属性
        /// </summary>
        private Dictionary<string, string> _SimpleReplaceNames = new Dictionary<string, string>();

        /// <summary>
        /// Root folder of the picture files named in the 新图片 column; when it is null or does not
        /// exist, ImageReplace is skipped and the item gets no pictures.
        /// </summary>
        private string _ImageFolder;
        /// <summary>
        /// 图片根目录
        /// </summary>
        public string ImageFolder 
        {
            get { return _ImageFolder;}
            set { _ImageFolder = value; }
        }
        /// <summary>
        /// 转换CSV文件为DataTable
        /// </summary>
        /// <param name="filename">CSV文件名</param>
        /// <returns></returns>
        public DataTable GetDataTableFromCSV(string filename)
        {
            // Each column is created from a header field with the default string type, so every
            // cell holds text and numeric parsing happens later in the converters.
            DataTable result = new DataTable();
            // Read with Encoding.Default rather than a fixed encoding, so the header text must
            // decode exactly to the column names the converters look up, such as 宝贝类目 and 宝贝价格.
            string text = File.ReadAllText(filename, Encoding.Default);

            // Records are split on a newline followed by a quote, not on every newline, so a line
            // break inside a cell stays in its record unless a quote follows it. The split also
            // consumes the opening quote of every record after the first, which the loop puts
            // back.
            string[] lines = text.Split(new string[] { "\n\"" }, StringSplitOptions.RemoveEmptyEntries);
            // A header with no data record gives null instead of an empty table, so callers must
            // handle null.
            if (lines.Length < 2)
            {
                return null;
            }
            for (int i = 0; i < lines.Length; i++)
            {
                if (i != 0)
                {
                    lines[i] = "\"" + lines[i];
                }
                // Cells are split on tabs with no regard for quotes, so a tab inside a quoted cell
                // changes the field count and the count check below then drops the record.
                string[] items = lines[i].Split(new string[] { "\t" }, StringSplitOptions.None);
                if (i == 0)
                {
                    for (int j = 0; j < items.Length; j++)
                    {
                        result.Columns.Add(items[j]);
                    }
                }
                else
                {
                    // A data record is kept only when it has exactly one field more than the
                    // header, as when a record ends in a tab; that extra last field is never
                    // copied. Records with any other count are dropped silently. Example: a
                    // 3-column header and the record a, b, c followed by a tab give 4 pieces, so
                    // the record is kept.
                    if (items.Length == result.Columns.Count + 1)
                    {
                        DataRow row = result.NewRow();
                        for (int j = 0; j < result.Columns.Count; j++)
                        {
                            // A cell wrapped in quotes loses them and has doubled quotes
                            // collapsed, so the cell text "say ""hi""" becomes say "hi"; unquoted
                            // cells are stored as read.
                            if (items[j].StartsWith("\"") && items[j].EndsWith("\""))
                            {
                                items[j] = items[j].Substring(1, items[j].Length - 2);
                                if (items[j].Contains("\"\""))
                                {
                                    items[j] = items[j].Replace("\"\"", "\"");
                                }
                            }
                            row[j] = items[j];
                        }
                        result.Rows.Add(row);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 将淘宝数据集转换为优啊数据集
        /// </summary>
        /// <param name="tabel">淘宝数据集</param>
        /// <returns></returns>
        public List<Item> ConvertTaobao2Lorbefen(DataTable tabel,BackgroundWorker reporter)
        {
            List<Item> items = new List<Item>();
            int index = 0;
            // Rows are converted one at a time on the worker's thread. Cancellation is checked
            // before each row and returns null, discarding the items already built, so callers
            // must treat null as cancelled.
            foreach (DataRow row in tabel.Rows)
            {
                //判断是否请求取消
                if (reporter.CancellationPending)
                    return null;
                // A row whose conversion throws (an unparseable price, count or cost, a missing
                // column or mapping section) is logged and skipped, and the loop goes on with the
                // next row.
                try
                {
                    Item i = ConvertTaobao2Lorbefen(row);
                    if (i != null)
                        items.Add(i);
                }
                catch (System.Exception ex)
                {
                    log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : " + ex.Message);
                    
                }
                // The counter also rises for skipped rows, so the reported value is the number of
                // rows processed, not a percentage; ReportProgress throws
                // InvalidOperationException unless the worker has WorkerReportsProgress set.
                index += 1;
                reporter.ReportProgress(index);
            }
           
            return items;
        }
        
        /// <summary>
        ///单个淘宝数据转优啊数据
        /// </summary>
        /// <param name="row">单行DataRow</param>
        /// <returns></returns>
        private Item ConvertTaobao2Lorbefen(DataRow row)
        {
            // The steps below run in this order and all write to the same Item; a throw in any
            // step abandons the whole item, and the caller then drops it.
            Item item = new Item();
            //1.名称，描述，省份，城市
            foreach (KeyValuePair<string, string> pair in _SimpleReplaceNames)
            {
                // row[pair.Key] throws when the table lacks that column, so the CSV must carry
                // every column listed in _SimpleReplaceNames.
                SimpleReplace(pair.Key, row[pair.Key].ToString(), pair.Value, item);
            }
            //2.各类型
            OtherReplace(row, item);
            //3.attribute
            AttributeReplace(row, item);
            //4.运费
            ShippingCostReplace(row,item);
            //5.新图片
            if (Directory.Exists(_ImageFolder))
            {
                ImageReplace(row, item, _ImageFolder);
            }
          
            return item;
        }
        /// <summary>
        /// 图片处理
        /// </summary>
        /// <param name="row"></param>
        /// <param name="item"></param>
        private void ImageReplace(DataRow row, Item item, string folder)
        {
           string image = row["新图片"].ToString();
           // The cell holds entries separated by ":;". Each entry is split on ":", and its first
           // part names a .tbi file in the folder while its third part is the picture slot.
           // Example: an entry with parts n, x and 2 loads folder\n.tbi into slot 2.
           string[] images = image.Split(new string[] { ":;" }, StringSplitOptions.RemoveEmptyEntries);
           foreach (string value in images)
           {
               string[] imageParts = value.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
               string filename = folder + @"\" + imageParts[0] + ".tbi";
               // Convert.ToInt16 throws on a non-numeric slot, and the indexer throws when an
               // entry has fewer than three parts; either exception drops the whole row.
               int index = Convert.ToInt16(imageParts[2]);
               // A missing file or a slot at or above ApplicationConfig.PIC_MAX_COUNT is skipped
               // silently, and that slot keeps its previous value.
               if (File.Exists(filename)&&index<ApplicationConfig.PIC_MAX_COUNT)
               {
                   int numid = PictureHelper.ImportLocalPicture(filename);
                   // Every non-positive id from ImportLocalPicture is stored as -1, so a failed
                   // import is recorded with a single value.
                   if (numid <= 0)
                       numid = -1;
                   item.item_img_locid[index] = numid;
               }
           }
        }

        private bool IsVirtualItem(DataRow row)
        {
            // The category cell is mapped through the 商品类目 section. An unmapped category yields an
            // empty class and counts as not virtual; a class whose GetVirtualType is non-zero
            // counts as virtual.
            string category = row["宝贝类目"].ToString();
            string itemclass = GetValueFromDict(_Taobao2LorbefenDict["商品类目"], category);
            if (!string.IsNullOrEmpty(itemclass) && ClassesManager.GetVirtualType(itemclass) != 0)
                return true;
            return false;
            
        }
        /// <summary>
        /// 属性替换
        /// </summary>
        /// <param name="row">输入</param>
        /// <param name="item">输出</param>
        private void AttributeReplace(DataRow row, Item item)
        {
            string attribute = string.Empty;
            string category = row["宝贝类目"].ToString();
            string itemclass = GetValueFromDict(_Taobao2LorbefenDict["商品类目"], category);
            // Without a mapped class the item keeps its default ICID and gets no attribute string
            // at all.
            if (string.IsNullOrEmpty(itemclass))
            {
                return;
            }
            item.ICID = new ID(itemclass);
            string cat_prop_value = row["宝贝属性"].ToString();
            
            
            // The attribute cell is a list of name:value entries separated by ";"; an entry that
            // does not give exactly two non-empty parts is skipped.
            string[] props = cat_prop_value.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string value in props)
            {
                string[] propParts = value.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                if (propParts.Length != 2)
                    continue;
                // Mapping keys include the category, so the same name and value can map
                // differently per category. Example: category C with entry P:V looks up "C,P" in
                // 商品属性名 and "C,P,V" in 商品属性值; if these map to N and W, "N:W," is appended.
                string key = category + "," + propParts[0];
                string key1 = key + "," + propParts[1];
                string lorbefenprop = GetValueFromDict(_Taobao2LorbefenDict["商品属性名"], key);
                string lorbefenvalue = GetValueFromDict(_Taobao2LorbefenDict["商品属性值"], key1);
                // A pair is kept only when both its name and its value are mapped; if either half
                // is unmapped, the pair is dropped.
                if (!string.IsNullOrEmpty(lorbefenprop) && !string.IsNullOrEmpty(lorbefenvalue))
                {
                    attribute +=  string.Format("{0}:{1},", lorbefenprop, lorbefenvalue);
                }
                
                
                
            }
            // The trailing comma is removed; when no pair was mapped, the attribute is an empty
            // string.
            item.vt_item_attr = new VarChar(attribute.TrimEnd(new char[] { ',' }));
        }
        /// <summary>
        /// 运费替换
        /// </summary>
        /// <param name="row"></param>
        /// <param name="item"></param>
        private void ShippingCostReplace(DataRow row, Item item)
        {
            string isfree = row["运费承担"].ToString();
            // Only the exact text "1" means the buyer pays. Any other value, empty included, sets
            // seller-paid shipping with no costs.
            if (isfree == "1")
            {
                //买家承担
                try
                {
                    // All three costs must parse as numbers; an empty or non-numeric cell throws,
                    // and the exception is logged and rethrown so that the row is dropped.
                    double pmcost = Convert.ToDouble(row["平邮"].ToString());
                    double emscost = Convert.ToDouble(row["EMS"].ToString());
                    double kdcost = Convert.ToDouble(row["快递"].ToString());
                    // The costs are passed as 平邮, 快递, then EMS, which is not the order they were
                    // read in.
                    item.SetShippingCost(ShippingMode.BuyerPay, pmcost, kdcost, emscost);

                }
                catch (Exception ex)
                {
                    log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : " + ex.Message);
                    throw;
                }
            }
            else
            {
                item.SetShippingCost(ShippingMode.SellerPay);
                //卖家承担
            
            }
            

        }
        /// <summary>
        /// 通用属性替换
        /// </summary>
        /// <param name="row"></param>
        /// <param name="item"></param>
        private void OtherReplace(DataRow row, Item item)
        {
            string attValue = row["新旧程度"].ToString();
            // Only "0" yields quality 0; every other value, empty included, yields 1.
            if (attValue == "0")
                item.item_quality = 0;
            else
                item.item_quality = 1;
            attValue = row["宝贝价格"].ToString();
            try
            {
                // The price is stored as an integer count of hundredths: "12.5" becomes 1250.
                // Convert.ToInt32 rounds to the nearest integer with halves to even, and a value
                // outside the Int32 range throws OverflowException.
                double price = Convert.ToDouble(attValue)*100;
                item.item_price =Convert.ToInt32(price);
            }
            catch(Exception ex)
            {
                log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : " + ex.Message);
                // Rethrown so the caller drops the row instead of keeping an item with a default
                // price.
                throw;
            }
            attValue = row["宝贝数量"].ToString();
            try
            {
                // The count must be a whole number; "3.0" or an empty cell throws and drops the
                // row.
                item.item_count = Convert.ToInt32(attValue);
            }
            catch (Exception ex)
            {
                log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : " + ex.Message);
                throw;
            }
            attValue = row["发票"].ToString();
            // The invoice flag here and the warranty flag below are 1 only for the exact text "1";
            // anything else becomes 0.
            if (attValue == "1")
                item.item_has_invoice = 1;
            else
                item.item_has_invoice = 0;
            attValue = row["保修"].ToString();
            if (attValue == "1")
                item.item_has_warranty = 1;
            else
                item.item_has_warranty = 0;
            // The period and the purchase count do not come from the CSV; every imported item gets
            // 45 and 0.
            item.item_period = 45;
            item.item_buy_count = 0;

        }

       /// <summary>
       /// 简单字符替换
       /// </summary>
       /// <param name="taobaoname">淘宝属性名</param>
       /// <param name="taobaovalue">淘宝属性值</param>
       /// <param name="itempropname">item属性名</param>
       /// <param name="item">item结果</param>
        private void SimpleReplace(string taobaoname,string taobaovalue,string itempropname,Item item)
       {
            string result = taobaovalue;
            // The indexer throws KeyNotFoundException for a column missing from
            // _TaobaoLorbefenAttributeNameDict; InitializeDict adds entries for all four columns
            // in _SimpleReplaceNames.
            string lorbefenattributename = _TaobaoLorbefenAttributeNameDict[taobaoname];
            // Without a mapping section of that name, the cell text is used unchanged.
            if (_Taobao2LorbefenDict.ContainsKey(lorbefenattributename))
            {
                // Each key found anywhere in the text is replaced by its value, one mapping after
                // another in the dictionary's enumeration order, so a later key can also match
                // text an earlier replacement produced. Example: with A→B followed by B→C, "xA"
                // ends as "xC".
                foreach (var p in _Taobao2LorbefenDict[lorbefenattributename])
                {
                    if (result.Contains(p.Key))
                    {
                        result = result.Replace(p.Key, p.Value);
                    }
                }
            }
           
            SetItemValue(itempropname, result, item);
        }
        /// <summary>
        /// 设值
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="item"></param>
        private void SetItemValue(string name, string value,Item item)
        {
            // The target is looked up by name as a public field of Item, and a name with no such
            // field throws on the next line. A field of any type other than VarChar or ID is left
            // unchanged, with no error.
            System.Reflection.FieldInfo field = typeof(Item).GetField(name);
            Type type=  field.FieldType;
            if (type == typeof(VarChar))
            {
                field.SetValue(item, new VarChar(value));
            }
            else if (type == typeof(ID))
            {
                field.SetValue(item, new ID(value));
            }
        }
        /// <summary>
        /// 填充字典初始化
        /// </summary>
        /// <param name="data">字节数据</param>
        /// <returns></returns>
        public void InitializeDict(byte[] data)
        {
            // Split on CRLF only, so data with bare LF line endings is read as a single line.
            string text = Encoding.Default.GetString(data);
            string[] lines = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            InitializeDict(lines);
        }
        /// <summary>
        /// 填充字典初始化
        /// </summary>
        /// <param name="lines">输入数据</param>
        private void InitializeDict(string[] lines)
        {

            Dictionary<string, string> dict = null;
            string dictname = string.Empty;
            // A line "[name]" opens a section, a line starting "[/" stores the open section under
            // that name, and the "key:value" lines between them fill it. Example: the lines
            // "[商品类目]", "a:b", "[/商品类目]" add section 商品类目 mapping a to b.
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].StartsWith("[/"))
                {
                    // A section name seen twice throws ArgumentException from Add, and a section
                    // that is never closed is never stored.
                    _Taobao2LorbefenDict.Add(dictname, dict);
                    continue;
                }
                else if (lines[i].StartsWith("["))
                {
                    dict = new Dictionary<string, string>();
                    // The name is the text between the first and last characters, so the header
                    // must end with "]" and carry no trailing spaces.
                    dictname = lines[i].Substring(1, lines[i].Length - 2);
                    continue;
                }
                // Only the first two colon-separated parts are used: "a:b:c" maps a to b.
                string[] sarray = lines[i].Split(new string[] { ":" }, StringSplitOptions.None);
                // A blank line, one without ":" or one before the first section holds no entry.
                if (sarray.Length < 2 || dict == null)
                {
                    continue;
                }
                // When a key is repeated, its first value is kept.
                if (!dict.ContainsKey(sarray[0]))
                {
                    dict.Add(sarray[0], sarray[1]);
                }
            }
            // These fixed entries use Add, so a second call of any InitializeDict overload on the
            // same instance throws ArgumentException.
            _TaobaoLorbefenAttributeNameDict.Add("宝贝名称", "商品名");
            _TaobaoLorbefenAttributeNameDict.Add("宝贝描述", "商品描述");
            _TaobaoLorbefenAttributeNameDict.Add("宝贝类目", "商品类目");
            _TaobaoLorbefenAttributeNameDict.Add("省", "商品省");
            _TaobaoLorbefenAttributeNameDict.Add("城市", "商品城市");



            // Columns handled by SimpleReplace and the public Item fields they are written to;
            // each column here must also have an entry in _TaobaoLorbefenAttributeNameDict above.
            _SimpleReplaceNames.Add("宝贝名称", "item_name");
            _SimpleReplaceNames.Add("宝贝描述", "item_desc");
            _SimpleReplaceNames.Add("省", "item_province");
            _SimpleReplaceNames.Add("城市", "item_city");

        }
        /// <summary>
        /// 填充字典初始化
        /// </summary>
        /// <param name="filename">文件名，淘宝优啊字典格式</param>
        /// <returns></returns>
        public void InitializeDict(string filename)
        {
            // ReadAllLines accepts CR, LF and CRLF endings, unlike the byte overload, which splits
            // on CRLF only.
            string[] lines = File.ReadAllLines(filename, Encoding.Default);
            InitializeDict(lines);
        }


        /// <summary>
        /// 字符串按默认编码编码后再解码
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string ConvertString(string input)
        {
            // Characters the default encoding cannot represent come back replaced, so the result
            // shows only what survives that encoding.
            byte[] bytes=Encoding.Default.GetBytes(input);
            return Encoding.Default.GetString(bytes);
        }
        /// <summary>
        /// 如果存在KEY值则返回该值
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetValueFromDict(Dictionary<string, string> dict, string key)
        {
            // An empty string stands for a missing key, and callers test for it with
            // IsNullOrEmpty; a null key throws ArgumentNullException.
            if (dict.ContainsKey(key))
                return dict[key];
            return string.Empty;
        }
    }
}
