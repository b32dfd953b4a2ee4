/*
 * Static helpers that write and read plain text files in the system default encoding and append
 * result rows to a sync log through a caller-owned StreamWriter. WriteFile and ReadFile open and
 * close their own files by path. The WriteSyncResultInfo overloads and WriteDownloadFail build an
 * ArrayList of name, action label, rootid and error, in that order, and hand it to
 * CsvStreamWriter.ConvertToSaveLine. Keeping that order and count in each method is what keeps
 * every log row aligned to the same four columns. The only shared state is the static logger.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GalveVan.Logic.Items;
using System.Collections;
using GalveVan.Lib.Util;
using GalveVan.Lib.CSV;
using System.IO;
using log4net;

namespace GalveVan.Logic.Items
{
    public class ItemLog
    {
        /// <summary>
        /// Used only by ReadFile to record a swallowed read failure.
        /// </summary>
        private static ILog log = LogManager.GetLogger(typeof(ItemLog));
        /// <summary>
        /// Splits on CRLF and writes one line per pair; the text after the last CRLF is written
        /// as it is.
        /// </summary>
        public static void WriteFile(string path, string content)
        {                
            // The false argument truncates any existing file rather than appending to it.
            using (StreamWriter sw = new StreamWriter(path, false , System.Text.Encoding.Default))
            {
                int index = 0;
                // Each '\r' is taken as the start of a two-character CRLF, so the character after
                // it is skipped whatever it is. For "a\r\nb", the line "a" is written with a
                // terminator, then "b" is written without one.
                while ((index = content.IndexOf('\r')) >= 0)
                {
                    string line = content.Substring(0, index);
                    content = content.Substring(index + 2);            
                    sw.WriteLine(line);
                }            
                sw.Write(content);
                sw.Close();
            }
        }

        /// <summary>
        /// Writes the content and a line terminator to a writer the caller opened. The caller also
        /// closes it.
        /// </summary>
        public static void WriteFile(StreamWriter file, string content)
        {
            file.WriteLine(content);
        }

        /// <summary>
        /// Any read error is swallowed and logged. On failure the result is an empty or partial
        /// list, never null.
        /// </summary>
        public static List<string> ReadFile(string path)
        {
            List<string> strContent = new List<string>();
            
            try{
                using (StreamReader sr = new StreamReader(path, System.Text.Encoding.Default))
                {
                    string line = "";
                    while ((line = sr.ReadLine()) != null) 
                    {
                        strContent.Add(line);
                    }                
                    sr.Close();
                }
            }
            catch 
            {
                // The message reports Utils.LastSrvErr rather than the caught exception, which is
                // discarded.
                log.DebugFormat("path== null  Err:{0}", Utils.LastSrvErr);
            }
            return strContent;
        }

        /// <summary>
        /// Writes one CSV row of four fields: name, action label, rootid and err.
        /// </summary>
        public static void WriteSyncResultInfo(StreamWriter writer, ActionType actionType,Item item, string err)
        {
            ArrayList array = new ArrayList();
            // Reads item_name.Value directly, so the item's name field must be set before the
            // call.
            array.Add(item.item_name.Value);
            switch (actionType)
            {
                case ActionType.INSERT:
                    array.Add("新建商品");                  
                    break;
                case ActionType.MODIFY:
                    array.Add("修改商品");
                    break;
                case ActionType.DELETE:
                    array.Add("删除商品");
                    break;
                case ActionType.ON:
                    array.Add("商品上架");
                    break;
                case ActionType.OFF:
                    array.Add("商品下架");
                    break;
                case ActionType.DOWNLOAD:
                    array.Add("商品下载");
                    break;
                // Any action outside the six listed gets the generic invalid-action label, and the
                // row is still written.
                default:
                    array.Add("无效操作");
                    break;
            }
            array.Add(item.item_rootid.Value);
            array.Add(err);
            // WriteLine ends each row, so successive calls produce one CSV record per result.
            writer.WriteLine(CsvStreamWriter.ConvertToSaveLine(array));
        }

        /// <summary>
        /// Writes the same four-column layout for category changes. Only ADD_CATEGORY and
        /// REMOVE_CATEGORY get a specific label.
        /// </summary>
        public static void WriteSyncResultInfo(StreamWriter writer, ActionType actionType, string itemName, string categoryName, string rootid, string err)
        {
            ArrayList array = new ArrayList();
            array.Add(itemName);
            switch (actionType)
            {
                case ActionType.ADD_CATEGORY:
                    // The category name is folded into the label column, so category rows keep the
                    // same four-column layout as item rows.
                    array.Add(String.Format("添加分类:{0}", categoryName));
                    break;
                case ActionType.REMOVE_CATEGORY:
                    array.Add(String.Format("移除分类:{0}", categoryName));
                    break;
                default:
                    array.Add("无效操作");
                    break;
            }
            array.Add(rootid);
            array.Add(err);
            writer.WriteLine(CsvStreamWriter.ConvertToSaveLine(array));
        }

        public static void WriteDownloadFail(StreamWriter writer, ActionType actionType, string rootid, string err)
        {
            ArrayList array = new ArrayList();
            // No item name is available for a failed download, so the first column is built from
            // the rootid with a prefix.
            array.Add(String.Format("未知商品:{0}", rootid));
            switch (actionType)
            {
                case ActionType.DOWNLOAD:
                    array.Add("商品下载");
                    break;
                default:
                    array.Add("无效操作");
                    break;
            }
            // The rootid is unknown here, so 0 stands in that column to keep the four-column
            // layout.
            array.Add(0);
            array.Add(err);
            writer.WriteLine(CsvStreamWriter.ConvertToSaveLine(array));
        }
    }
}
