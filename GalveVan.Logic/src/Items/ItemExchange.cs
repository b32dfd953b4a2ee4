/*
 * Moves product items between CSV files and local categories, in both directions, while reporting
 * progress to and watching for cancellation from a BackgroundWorker. Export writes one header line
 * and then asks an Item to append each chosen category's rows to the same open writer. Import
 * first detects the file's CSV format, then takes one of two paths. The first path turns already
 * parsed rows into items through the parser's field map. The second path converts the file through
 * the Taobao importer. Both import paths save each item under a single category built from the
 * caller's id and type, and append it to the caller's list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.ComponentModel;
using System.Reflection;
using log4net;

namespace GalveVan.Logic.Items
{
    public class ItemExchange
    {
        private static ILog log = LogManager.GetLogger(typeof(ItemExchange));

        /// <summary>
        /// Shared static map from Taobao column titles to internal field keys; it stays empty until
        /// InitTaobaoHeaders runs.
        /// </summary>
        public static Dictionary<string, string> TAOBAO_HEADERS = new Dictionary<string, string>();

        // 导出
        public static string ExportLorbefenCVS(List<Category.NodeTag> ItemCats, string filename, BackgroundWorker reporter)
        {
            // Returns an empty string on success and a user-facing error message otherwise, so
            // callers test for a non-empty result.
            if (ItemCats == null)
            {
                return "备份文件出错！";
            }

            // One Item instance serves as the exporter for every category, and they all write into
            // the same stream.
            Item item = new Item();
            int progress = 0;
            StreamWriter writer = null;

            try
            {
                // Overwrites any existing file and uses the system default code page rather than
                // UTF-8.
                writer = new StreamWriter(filename, false, Encoding.Default);
                writer.WriteLine(new Logic.CSV.LorbefenCsvParserV1_4_0_0().Header);
                foreach (Category.NodeTag tag in ItemCats)
                {
                    // On cancellation the remaining categories are skipped, but the method still
                    // returns success and leaves a partial file. The progress counter is passed by ref
                    // so it keeps counting across categories.
                    if (!reporter.CancellationPending)
                    {
                        item.ExportCsvByCatID(tag.LCID, tag.DetailType, reporter, writer, ref progress);
                    }
                }
            }
            catch (IOException exception)
            {
                // Separates a disk-full failure from other IO errors by searching the exception
                // text for the out-of-space wording in either language.
                if (((exception.Message.IndexOf("空间不足") != -1) || (exception.Message.IndexOf("enough space") != -1)))
                {
                    return "磁盘空间不足！";
                }
                else
                {
                    return "备份文件出错！";
                }                
            }
            catch
            {
                return "备份文件出错！";
            }
            finally
            {
                // Runs on every return path, including the early returns from the catch blocks, so
                // the file handle is released.
                if (writer != null)
                {
                    writer.Close();
                }
            }

            return "";
        }

        /// <summary>
        /// Returns -1 if the format cannot be detected or the import throws, and 0 otherwise,
        /// including for an exchange type that matches neither branch. The detected parser is only
        /// used on the LORBEFEN path.
        /// </summary>
        public int ImportCSV(string filename, BackgroundWorker reporter, int catId, CateLogType catType, List<Item> items, ArrayList lis, ExchangeType exchangeType, string ImageUrl)
        {
            Logic.CSV.CsvParser parser = Logic.CSV.CsvParser.DetectCsvFormat(filename);

            if (parser == null)
            {
                return -1;
            }

            try
            {
                if (exchangeType == ExchangeType.LORBEFEN)
                {
                    return ImportGalveVanCSV(filename, catId, catType, reporter, items, lis, parser);
                }
                else if (exchangeType == ExchangeType.TAOBAO)
                {
                    return ImportTaobaoCSV(filename, catId, catType, reporter, items, ImageUrl);
                }
            }
            catch
            {
                return -1;
            }

            return 0;
        }

        private static int ImportGalveVanCSV(string filename, int catId,
            CateLogType catType, BackgroundWorker reporter,
            List<Item> items, ArrayList lis, Logic.CSV.CsvParser parser)
        {
            if (items == null)
            {
                return -1;
            }

            try
            {
                List<Category.Category> cats = new List<Category.Category>();
                Category.Category cat = new Category.Category();
                cats.Add(cat);
                // All saved items share this single category; Type stays at its default unless the
                // catalog is local.
                cat.Lcid = catId;
                if (catType == CateLogType.Local)
                {
                    cat.Type = 1;
                }

                // Drops the first entry, which also changes the caller's list, then imports the
                // rest. A list with zero or one entries imports nothing and still returns 0.
                if ((lis != null) && (lis.Count > 1))
                {
                    lis.RemoveAt(0);
                    reporter.ReportProgress(0, lis.Count);
                    int progress = 0;
                    foreach (ArrayList list in lis)
                    {
                        if (reporter.CancellationPending)
                        {
                            break;
                        }

                        try
                        {
                            // A row with the wrong field count yields null, so the Save call
                            // throws and the catch below logs and skips that row without aborting
                            // the loop.
                            Item item = ItemExchange.FromLorbefenCSVLine(list, parser);
                            item.Save(cats, catType);
                            items.Add(item);
                        }
                        catch (Exception ex)
                        {
                            ItemExchange.log.ErrorFormat(MethodInfo.GetCurrentMethod().Name + " : " + ex.Message);
                        }
                        // Progress advances for failed rows too, so it always reaches the total
                        // reported above unless cancelled.
                        reporter.ReportProgress(++progress);
                    }                    
                }
            }
            catch (Exception ex)
            {
                ItemExchange.log.ErrorFormat(MethodInfo.GetCurrentMethod().Name + " : " + ex.Message);
                return -1;
            }

            return 0;
        }

        private static int ImportTaobaoCSV(string filename, int catId,
            CateLogType catType, BackgroundWorker reporter,
            List<Item> items, string ImageUrl)
        { 
            if (items == null)
            {
                return -1;
            }

            List<Item> products = null;

            Logic.CSV.TaobaoCSVImportor importor = new Logic.CSV.TaobaoCSVImportor();
            importor.ImageFolder = ImageUrl;
            importor.InitializeDict(GalveVan.Logic.Properties.Resources.UN);
            DataTable dataTable = importor.GetDataTableFromCSV(filename);

            if (dataTable != null)
            {
                // The total is twice the row count, leaving room for steps reported during
                // conversion and one step per saved product. For example, 10 rows give a total of
                // 20.
                reporter.ReportProgress(0, dataTable.Rows.Count*2);

                try
                {
                    products = importor.ConvertTaobao2Lorbefen(dataTable, reporter);
                }
                catch (Exception ex)
                {
                    ItemExchange.log.ErrorFormat(MethodInfo.GetCurrentMethod().Name + " : " + ex.Message);
                }

                // Cancellation during conversion returns 0 without saving anything.
                if (reporter.CancellationPending)
                {
                    return 0;
                }

                if ((products != null) && (products.Count > 0))
                {
                    List<Category.Category> cats = new List<Category.Category>();
                    Category.Category cat = new Category.Category();
                    cats.Add(cat);
                    cat.Lcid = catId;
                    if (catType == CateLogType.Local)
                    {
                        cat.Type = 1;
                    }

                    if ((products != null) && (products.Count > 0))
                    {
                        // csv 转换成 Commom.Item, Save
                        foreach (Item product in products)
                        {
                            if (reporter.CancellationPending)
                            {
                                break;
                            }

                            try
                            {
                                // The product is added before saving, so a product whose save
                                // throws still ends up in the caller's list.
                                items.Add(product);
                                product.Save(cats, catType);
                            }
                            catch (Exception ex)
                            {
                                log.ErrorFormat(MethodInfo.GetCurrentMethod().Name + " : " + ex.Message);
                            }
                            // With 10 rows converted to 10 products and items starting empty, the
                            // value goes 11, 12, … 20. Any items already in the list raise every
                            // value.
                            reporter.ReportProgress(products.Count + items.Count);
                        }
                    }
                }

                // When conversion produced fewer products than rows, or failed, progress jumps
                // straight to the total so the bar completes.
                if (products == null || products.Count < dataTable.Rows.Count)
                {
                    reporter.ReportProgress(dataTable.Rows.Count*2);
                }
            }

            return 0;
        }

        private static Item FromLorbefenCSVLine(ArrayList csvLine, Logic.CSV.CsvParser csvParser)
        {
            // A line must have exactly one value per mapped field; otherwise no item is built.
            if (csvLine.Count != csvParser.FieldMap.Length)
            {
                return null;
            }

            Item item = new Item();
            for (int i = 0; i < csvParser.FieldMap.Length; i++)
            {
                // Column i is assigned to the property named at FieldMap[i]. A field that holds
                // just two quote characters is stored as an empty string.
                item.SetProperty(ExchangeType.LORBEFEN, csvParser.FieldMap[i], 
                    (csvLine[i].ToString() == "\"\"") ? string.Empty : csvLine[i].ToString());
            }

            return item;
        }

        public static void InitTaobaoHeaders()
        {
            // Dictionary.Add throws on a duplicate key, so calling this method a second time
            // without clearing the map raises an ArgumentException.
            TAOBAO_HEADERS.Add("宝贝名称", "item_name");
            TAOBAO_HEADERS.Add("宝贝类目", "icid");
            TAOBAO_HEADERS.Add("新旧程度", "item_quality");
            TAOBAO_HEADERS.Add("省", "item_province");
            TAOBAO_HEADERS.Add("城市", "item_city");
            TAOBAO_HEADERS.Add("宝贝价格", "item_price");
            TAOBAO_HEADERS.Add("宝贝数量", "item_count");
            TAOBAO_HEADERS.Add("有效期", "item_period");
            TAOBAO_HEADERS.Add("运费承担", "shiping_mode");
            TAOBAO_HEADERS.Add("平邮", "common_mail");
            TAOBAO_HEADERS.Add("EMS", "EMS");
            TAOBAO_HEADERS.Add("快递", "quick_mail");
            TAOBAO_HEADERS.Add("发票", "item_has_invoice");
            TAOBAO_HEADERS.Add("保修", "item_has_warranty");
            TAOBAO_HEADERS.Add("宝贝描述", "item_desc");
            TAOBAO_HEADERS.Add("宝贝图片", "item_img");
            TAOBAO_HEADERS.Add("宝贝属性", "item_attr");
        }
    }
}
