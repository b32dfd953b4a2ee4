/*
 * Gives the attribute tree of a class, used here to check that an item's attribute string fills
 * every required attribute. GetAttTree tries the local attributes table first and asks the server
 * only when that yields nothing, then stores the server reply locally. Only the first level is
 * built, one NL1 per entry, and CheckAttributeInfo matches those entries against idf:value pairs.
 */
using System;
using System.Data;
using System.Text;
using System.Reflection;
using GalveVan.Lib.DB;
using GalveVan.Lib.Http;
using GalveVan.Lib.Util;
using log4net;

namespace GalveVan.Logic.Attributes
{
    /// <summary>
    /// 类目属性管理: the attribute tree of a plain (not standardized) class, Root with its NL1
    /// level. It is read from the global table attributes, or from the server when that holds
    /// nothing for the class, and then stored there; ClassesManager deletes the row whenever
    /// the class changes.
    /// </summary>
    public class AttributeManager
    {
        static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().ReflectedType);

        private static JsonAttrRoot GetAttFromServer(string icid)
        {
            try
            {
                // icid is appended to the query unencoded.
                string url = @"http://shop.example/assis/0/attr?catid=" + icid;
                JsonAttrRoot att = HttpHelper.Instance.GetRequest<JsonAttrRoot>(url);
                // A null result means the server answered without a usable result, and
                // Utils.LastSrvErr holds its reason.
                if (att == null)
                {
                    log.DebugFormat("JsonAttrRoot == null  Err:{0}", Utils.LastSrvErr);
                }
                return att;
            }
            catch (Exception exc)
            {
                log.WarnFormat(MethodBase.GetCurrentMethod().Name + " : GetAttFromServer : {0}", exc.Message);
                return null;
            }
        }

        /// <summary>
        /// Null when no row exists, when the query fails (ExcuteQuery returns null), or when att is
        /// not stored as a byte array.
        /// </summary>
        private static JsonAttrRoot LoadLocalAtt(string icid)
        {
            DataTable table = DatabaseHelper.G_Instance.ExcuteQuery(
                    @"select att from attributes where icid=@icid"
                    , new object[] { icid });
            if (table != null && table.Rows.Count > 0)
            {
                byte[] bytes = table.Rows[0]["att"] as byte[];
                if (bytes != null)
                {
                    // The bytes are the UTF-8 text SaveLocalAtt wrote with SerializeSrvResp, so
                    // both sides use the same envelope.
                    return Utils.DeserializeSrvResp<JsonAttrRoot>(Encoding.UTF8.GetString(bytes));
                }
            }
            return null;
        }

        private static void SaveLocalAtt(string icid, JsonAttrRoot att)
        {
            byte[] data = Encoding.UTF8.GetBytes(Utils.SerializeSrvResp<JsonAttrRoot>(att));
            // Without a column list, the values go into the table's columns by position. The args
            // bind to @icid, @att and @last_time in the order those names first appear.
            DatabaseHelper.G_Instance.ExcuteNonQuery(
                    @"insert into attributes values(@icid,@att,@last_time)"
                    , new object[] { icid, data, DateTime.Now.ToString() });
        }

        private static Root GetAttTree(string icid)
        {
            JsonAttrRoot json = LoadLocalAtt(icid);
            if (json == null)
            {
                json = GetAttFromServer(icid);
                if (json == null)
                {
                    return null;
                }
                SaveLocalAtt(icid, json);
            }
            Root root = new Root(icid);
            Att[] level1 = new Att[json.level1.Length];
            for (int i = 0; i < json.level1.Length; i++)
            {
                NL1 nl1 = new NL1(json.level1[i].idf, json.level1[i].name);
                int type = 0;
                // A type that is not a number leaves type 0, since TryParse sets it to 0 when it
                // fails.
                int.TryParse(json.level1[i].type, out type);
                nl1.type = type;
                // Only the exact text "1" marks an attribute as required; "true" or " 1" do not.
                nl1.must_check = json.level1[i].must_check == "1";
                level1[i] = nl1;
            }
            root.sub = level1;
            return root;
        }

        /// <summary>
        /// 检查属性是否填全: itemAttr is "idf:value,idf:value,…", and every must_check attribute
        /// of the class needs a non-empty value. False also when the class's tree can't be had.
        /// </summary>
        public static bool CheckAttributeInfo(string icid, string itemAttr)
        {
            Root root = GetAttTree(icid);
            if (root == null)
            {
                log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : root == null");
                return false;
            }
            // A null or empty itemAttr splits into one empty entry, so any required attribute
            // makes the check fail.
            string[] sArray = (itemAttr == null ? string.Empty : itemAttr).Split(',');
            foreach (Att att in root.sub)
            {
                NL1 nl1 = att as NL1;
                if (nl1 == null || !nl1.must_check)
                {
                    continue;
                }
                bool find = false;
                for (int i = 0; i < sArray.Length; i++)
                {
                    string[] values = sArray[i].Split(':');
                    // The key must equal idf exactly, while the value is trimmed only for the
                    // emptiness test. "p1: red" counts as filled, "p1: " does not, and text after
                    // a second colon is ignored.
                    if (values.Length > 1 && values[0] == nl1.idf && values[1].Trim().Length > 0)
                    {
                        find = true;
                    }
                }
                if (!find)
                {
                    return false;
                }
            }
            // A class with no required attributes always passes.
            return true;
        }
    }
}
