/*
 * Keeps each category's standard attribute tree and its sub-attribute data, both fetched from an
 * HTTP service, in the local tables key_attributes and std_attributes as UTF-8 serialized text.
 * The tree row carries a last_time. GetStdAtt and GetSubAtt1 treat a row older than 7200 seconds
 * as stale, and after a successful refetch they overwrite the tree and delete every cached
 * sub-attribute row of that icid. Server calls report fatal HTTP failures through the static
 * UploadFinish event, which is fired once and then cleared. CheckAttributeInfo checks attribute
 * input against cached or fetched sub-attributes, and IsStandardiztion and UpdataClassStd read and
 * write a category's flag in the classes table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalveVan.Lib.Http;

using GalveVan.Lib.Util;
using GalveVan.Lib.DB;
using System.Diagnostics;
using System.Reflection;
using log4net;
using System.Data;
using GalveVan.Logic.Items;

namespace GalveVan.Logic.StdAttributes
{
    /// <summary>
    /// 标准属性(key属性+class属性)管理:
    ///  分为标准属性获取,标准属性存储，标准属性删除..
    /// </summary>
    public class StdAttributeManager
    {
        static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().ReflectedType);
  
        /// <summary>
        /// Static and shared by all callers. On an HttpFatalException it is invoked with an empty
        /// first argument and the exception message, then set to null, so every handler is detached
        /// after one failure and must subscribe again.
        /// </summary>
        public static event NetTransferNotify UploadFinish;
        /// <summary>
        /// 标准属性树形结构
        /// </summary>
        /// <returns></returns>
        public static StdAttTree GetStdAttFromServer(string icid)
        {
            try
            {
                
                string url = @"http://assistant-api.example/assis/0/sp/0?m=key&pid=" + icid;
                // The category id is appended to the query string as given, and HttpHelper
                // deserializes the response into StdAttr.
                StdAttr stdatt = HttpHelper.Instance.GetRequest<StdAttr>(url);
                // A null response gives null, which differs from the failure tree returned by the
                // catch blocks; callers test for both.
                if (stdatt == null)
                {
                    log.DebugFormat("StdAttr == null  Err:{0}", Utils.LastSrvErr);
                    return null;
                }
                return GetStdAttTree(stdatt);

            }
            catch (HttpFatalException ex)
            {

                if (UploadFinish != null)
                {
                    log.Debug("UploadFinish(path, string.Empty);");
                    UploadFinish(string.Empty, ex.Message);
                    UploadFinish = null;
                }
                // Failures return a tree built with "wrong" rather than null; callers recognize it
                // by checking CatRoot.StdattID against "wrong".
                return new StdAttTree("wrong");

            }
            catch (System.Exception exc)
            {
                log.WarnFormat(MethodBase.GetCurrentMethod().Name + " : GetStdAttFromServer : {0}",exc.Message);
                return new StdAttTree("wrong");
            }


        }

       
        private static StdAttTree GetStdAttTree(StdAttr stdatt)
        {
            StdAttTree root = new StdAttTree();
            if (stdatt == null)
            {
                return null;
            }
            // A response without categories yields an empty tree whose root has no id and no
            // custom entries; GetStdAtt does not cache it because it has no children.
            if (stdatt.cats.Count == 0)
            {
                return root;
            }
            // The root id comes from the first category's pid, and SaveLocalStdAttr uses it as the
            // icid key of the cached row.
            root.CatRoot.StdattID = stdatt.cats[0].pid;
            for (int i = 0; i < stdatt.custom.Count; i++)
            {
                StdCustom stdcustom = new StdCustom();
                stdcustom.Idse = stdatt.custom[i].idse;
                stdcustom.Name = stdatt.custom[i].name;
                root.StdCustoms.Add(stdcustom);
            }
            // Two levels are built under the root: each category becomes a child, and its
            // arr_child entries become that child's children; a null arr_child leaves the child as
            // a leaf.
            for (int i = 0; i < stdatt.cats.Count; i++)
            {
                StdAttNode keyAttNode = new StdAttNode();
                keyAttNode.StdattID = stdatt.cats[i].id;
                keyAttNode.Name = stdatt.cats[i].name;
                root.CatRoot.Child.Add(keyAttNode);
                if (stdatt.cats[i].arr_child == null)
                {
                    continue;
                }
                for (int j = 0; j < stdatt.cats[i].arr_child.Count; j++)
                {
                    StdAttNode subAttNode = new StdAttNode();
                    subAttNode.Name = stdatt.cats[i].arr_child[j].name;
                    subAttNode.StdattID = stdatt.cats[i].arr_child[j].id;
                    // Child[i] is the node added in this iteration, because exactly one child is
                    // appended per category, in order.
                    root.CatRoot.Child[i].Child.Add(subAttNode);
                }

            }
            return root;
        }
        /// <summary>
        /// 存储标准属性值
        /// </summary>
        /// <param name="root"></param>
        public static void SaveLocalStdAttr(StdAttTree root)
        {
            // The tree is serialized by Utils.SerializeSrvResp and stored as UTF-8 bytes, the form
            // LoadLocalStdAttr decodes.
            string ser = Utils.SerializeSrvResp<StdAttTree>(root);
            byte[] data = Encoding.UTF8.GetBytes(ser);
            try
            {
                // The time is stored as culture-dependent text from DateTime.Now.ToString(), and
                // GetLastTime parses it back with DateTime.TryParse, so both must run under the
                // same culture settings.
                string time = DateTime.Now.ToString();
                // A plain insert that never replaces a row; refreshing an existing category goes
                // through UpdataStdAttJson instead.
                DatabaseHelper.G_Instance.ExcuteNonQuery(
                        @"insert into key_attributes values(@icid,@key_att,@last_time)"
                        , new object[] { root.CatRoot.StdattID, data, time});
            }
            catch (Exception ex)
            {
                // Database errors are logged and swallowed, so the caller cannot tell whether the
                // tree was stored.
                log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : " + ex.Message);
            }


        }
        /// <summary>
        /// 获取类目下key属性
        /// </summary>
        /// <param name="icid"></param>
        /// <returns></returns>
        public static StdAttTree LoadLocalStdAttr(string icid)
        {
            StdAttTree stdatt = null;
            DataTable table = DatabaseHelper.G_Instance.ExcuteQuery(
                    @"select key_att from key_attributes where icid=@icid"
                    , new object[] { icid });
            // No row gives null; when there are several rows, only the first is read.
            if (table != null && table.Rows.Count > 0)
            {
                // The column is expected to hold raw bytes; any other stored type becomes null
                // through the as cast, which is logged.
                byte[] bytes = table.Rows[0]["key_att"] as byte[];
                if (bytes == null)
                {
                    log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : bytes == null");
                    return null;
                }
                string result = Encoding.UTF8.GetString(bytes);
                stdatt = Utils.DeserializeSrvResp<StdAttTree>(result);
            }

            return stdatt;
        }

        /// <summary>
        /// 假数据
        /// </summary>
        /// <returns></returns>
        public static StdAttTree GetThreeLevel()
        {
            // Builds a fixed tree of three custom entries plus 3 first-level, 21 second-level and
            // 105 third-level nodes (3×7×5); ids restart at 0 in each list, so they repeat across
            // parents.
            StdAttTree root = new StdAttTree();
            for (int i = 0; i < 3; i++)
            {
                StdCustom stdcustom = new StdCustom();
                stdcustom.Idse = i.ToString();
                stdcustom.Name = "custom"+ i.ToString();
                root.StdCustoms.Add(stdcustom);
            }
            for (int i = 0; i < 3; i++)
            {
                StdAttNode node = new StdAttNode();
                node.Name = "第一级" + i;
                node.StdattID = i.ToString();
                root.CatRoot.Child.Add(node);
                for (int j = 0; j < 7; j++)
                {
                    StdAttNode node1 = new StdAttNode();
                    node1.Name = "第二级" + j;
                    node1.StdattID = j.ToString();
                    root.CatRoot.Child[i].Child.Add(node1);
                    for (int k = 0; k < 5; k++)
                    {
                        StdAttNode node2 = new StdAttNode();
                        node2.Name = "第三级" + k;
                        node2.StdattID = k.ToString();
                        root.CatRoot.Child[i].Child[j].Child.Add(node2);
                    }
                }
            }
            return root;
        }

        /// <summary>
        /// 获取上次存储时间
        /// </summary>
        /// <param name="icid"></param>
        /// <returns></returns>
        public static DateTime GetLastTime(string icid)
        {


            //标准属性树形结构获取时间
            DataTable table = DatabaseHelper.G_Instance.ExcuteQuery(
                    @"select last_time from key_attributes where icid=@icid"
                    , new object[] { icid });
            // DateTime.MinValue is returned both when the category has no cached row and when the
            // stored text does not parse, because TryParse leaves MinValue on failure; GetStdAtt
            // treats it as having no cache.
            DateTime datetime = DateTime.MinValue;
            if (table != null && table.Rows.Count > 0)
            {
                if (!DateTime.TryParse(table.Rows[0]["last_time"].ToString(), out datetime))
                {
                    log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : lasttime == null");
                    return datetime;
                }
                return datetime;
            }
            else
            {

                return datetime;
            }
        }

        /// <summary>
        /// 更新属性值(标准属性)
        /// </summary>
        /// <param name="icid"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        public static int UpdataStdAttJson(string icid, StdAttTree root)
        {
            string ser = Utils.SerializeSrvResp<StdAttTree>(root);
            byte[] data = Encoding.UTF8.GetBytes(ser);
            //更新标准属性树形结构获取时间 
            int ret = DatabaseHelper.G_Instance.ExcuteNonQuery(
                @"update key_attributes set key_att=@keyatt,last_time=@lasttime where icid=@icid"
                , new object[] { data, DateTime.Now.ToString(), icid });
            if (ret == 0)
            {
                log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : lasttime == null");
            }
            return ret;
            
            
        }

        /// <summary>
        /// 获取标准属性值（子属性）
        /// </summary>
        /// <param name="subattid"></param>
        /// <returns></returns>
        public static SubAttJsonAdapter GetSubAttFromServer(string subattid)
        {
            try
            {
                string url = @"http://assistant-api.example/assis/0/sp/0?m=attr&pid=" + subattid;
                SubAttJsonAdapter subatt = HttpHelper.Instance.GetRequest<SubAttJsonAdapter>(url);
                if (subatt == null)
                {
                    log.DebugFormat("StdAttr == null  Err:{0}", Utils.LastSrvErr);
                    return null;
                }
                // Rootid records the requested id on the result, because SaveLocalSubAttr uses it
                // as the sub_att_id key and GetSubAttFromLocal looks rows up by it.
                subatt.Rootid = subattid;
                return subatt;

            }
            catch (HttpFatalException ex)
            {
                if (UploadFinish != null)
                {
                    log.Debug("UploadFinish(path, string.Empty);");
                    UploadFinish(string.Empty, ex.Message);
                    UploadFinish = null;
                }

            }
            catch (System.Exception exc)
            {
                log.WarnFormat(MethodBase.GetCurrentMethod().Name + " : GetSubAttFromServer : {0}", exc.Message);
            }
            // Every failure path, a null response included, ends in null.
            return null;
        }

        /// <summary>
        /// 存储子属性值
        /// </summary>
        /// <param name="icid"></param>
        /// <param name="root"></param>
        public static void SaveLocalSubAttr(SubAttJsonAdapter root,string icid)
        {

            string ser = Utils.SerializeSrvResp<SubAttJsonAdapter>(root);
            byte[] data = Encoding.UTF8.GetBytes(ser);

            try
            {
                // The row also stores icid, so DeleteLocalStdAttr can remove all sub-attribute
                // rows of a category at once; database errors are logged and swallowed.
                DatabaseHelper.G_Instance.ExcuteNonQuery(
                    @"insert into std_attributes values(@subattid,@subatt,@icid)"
                    , new object[] { root.Rootid, data,icid});
            }
            catch (Exception ex)
            {
                log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : " + ex.Message);
            }


        }
        /// <summary>
        /// 删除子属性值
        /// </summary>
        /// <param name="icid"></param>
        public static void DeleteLocalStdAttr(string icid)
        {
            try
            {
                // Clears only the std_attributes rows tagged with icid; the tree row in
                // key_attributes is kept.
                DatabaseHelper.G_Instance.ExcuteNonQuery(
                    @"delete from std_attributes where icid=@icid"
                    , new object[] {icid});
            }
            catch (Exception ex)
            {
                log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : " + ex.Message);
            }
            
        }
        /// <summary>
        /// 获取子属性值
        /// </summary>
        /// <param name="subattid"></param>
        /// <returns></returns>
        public static SubAttJsonAdapter GetSubAttFromLocal(string subattid)
        {
            // Looks up by sub-attribute id alone, so the icid stored with the row plays no part,
            // and only the first matching row is read. No row, or a column that does not hold
            // bytes, gives null.
            DataTable table = DatabaseHelper.G_Instance.ExcuteQuery(
                @"select sub_att from std_attributes where sub_att_id=@subattid"
                , new object[] { subattid });
            SubAttJsonAdapter subatt = null;
            if (table != null && table.Rows.Count > 0)
            {
                byte[] bytes = table.Rows[0]["sub_att"] as byte[];
                if (bytes == null)
                {
                    log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : bytes == null");
                    return null;
                }
                string result = Encoding.UTF8.GetString(bytes);
                subatt = Utils.DeserializeSrvResp<SubAttJsonAdapter>(result);
            }

            return subatt;
        }
        /// <summary>
        ///示标准化与否：0，未知（提交时向服务器查询）
        ///              1，不是
        ///              2，是
        /// </summary>
        /// <param name="icid"></param>
        public static void UpdataClassStd(string icid,int isstdatt)
        {
            // Unlike the other writers here it has no try/catch, so a database error reaches the
            // caller; an icid with no row in classes updates nothing.
            DatabaseHelper.G_Instance.ExcuteNonQuery(
                 @"update classes set is_std_att=@std where icid=@icid "
                 , new object[]{isstdatt,icid});
        }
        /// <summary>
        /// 获取子属性值（先从数据库里获取，如果没有，从服务器获取，并更新标准属性树）
        /// </summary>
        /// <param name="icid"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        private static SubAttJsonAdapter GetSubAtt1(string icid,string pid)
        {
           
            SubAttJsonAdapter subatt = null;
            subatt =  GetSubAttFromLocal(pid);
            if (subatt != null)
            {
                //过期?
                DateTime lasttime = GetLastTime(icid);
                // Freshness depends on the tree's last_time, not on when the sub-attribute row was
                // stored; 7200 seconds is two hours, so a tree saved two hours and one minute ago
                // triggers a refetch.
                TimeSpan overtime = new TimeSpan(0, 0, 0, 7200);
                if (DateTime.Now - lasttime > overtime)
                {
                    StdAttTree fathernode = GetStdAttFromServer(icid);
                    // A failed fetch keeps the cached tree and sub-attributes.
                    if (fathernode != null && fathernode.CatRoot.StdattID != "wrong")
                    {
                        // After a successful refetch the tree row is updated and all cached
                        // sub-attributes of the category are deleted, and only pid is fetched
                        // again and stored, so the category's other sub-attributes are no longer
                        // cached.
                        UpdataStdAttJson(icid, fathernode);
                        DeleteLocalStdAttr(icid);
                        subatt = GetSubAttFromServer(pid);
                        SaveLocalSubAttr(subatt, icid);
                    }
                }
                else
                {
                    // A fresh cache reads the same row a second time, which returns the same data
                    // as the first query.
                    subatt = GetSubAttFromLocal(pid);
                }
            }
            else
            {
                // On a cache miss the server result is returned without being stored, unlike in
                // GetSubAtt.
                subatt =  GetSubAttFromServer(pid);
            }

            return subatt;
        }
        /// <summary>
        /// 检查输入是否合法
        /// </summary>
        /// <param name="attrInput"></param>
        /// <param name="customAttrInput"></param>
        /// <returns></returns>
        public static bool CheckAttributeInfo(string icid,string pid, string attrInput, string customAttrInput)
        {
            bool result = true;
            // attrInput is a comma-separated list of id:value pairs. An empty string gives one
            // empty entry that matches no id, so any required attribute then fails.
            string[] sArray = attrInput.Split(',');
            SubAttJsonAdapter subatt = GetSubAtt1(icid,pid);

            // No sub-attribute data, or data without sale attributes, fails the check instead of
            // passing it.
            if (subatt == null || subatt.sale_attr.Count == 0)
            {
                log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : subatt == null || subatt.sale_attr.Count == 0");
                return false;
            }
            foreach (var item in subatt.sale_attr)
            {
                // Only attributes with allow_empty "0" and an idse other than "0" are required;
                // all others are never checked.
                if (item.allow_empty == "0" && item.idse != "0")
                {
                    bool find = false;
                    for (int i = 0; i < sArray.Length; i++)
                    {
                        // Every entry whose id matches must carry an integer value, and one
                        // matching entry with a missing or non-integer value fails at once.
                        // Example: with 12 required, the input "12:3,15:x" passes and the input
                        // "12:x" fails.
                        string[] values = sArray[i].Split(':');
                        if (values[0] == item.idse)
                        {
                            int num = 0;
                            if (values.Length > 1 && Int32.TryParse(values[1], out num))
                            {
                                find = true;
                            }
                            else
                            {
                                return false;
                                
                            }
                        }
                    }
                    if (!find)
                    {
                        return false;
                    }
                }
            }
            // result never changes from true, so reaching this line means every required attribute
            // was found with an integer value.
            return result;
        }

        /// <summary>
        /// 根据icid查询标准化与否（0：未知）（1：不是）（2：是）; only 1 gives false, so an unknown
        /// category is still checked against the server's standard attributes.
        /// </summary>
        /// <param name="icid"></param>
        /// <returns></returns>
        public static bool IsStandardiztion(string icid)
        {
            DataTable data=DatabaseHelper.G_Instance.ExcuteQuery(
                    @"select is_std_att from classes where icid=@icid"
                    , new object[] { icid });
            // A category with no row in classes gives false; a stored value that does not parse
            // counts as 0 and therefore gives true.
            if (data != null && data.Rows.Count > 0)
            {
                int  std=0;
                int.TryParse(data.Rows[0]["is_std_att"].ToString(),out std);
                if (std == 1)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取该类目标准属性（先从数据库里获取，如果没有，从服务器获取，并更新标准属性树）
        /// </summary>
        /// <param name="icid"></param>
        /// <returns></returns>
        public static StdAttTree GetStdAtt(string icid)
        {
            // This empty tree is replaced in every branch, so the result comes from the cache or
            // the server and may be null.
            StdAttTree stdatt = new StdAttTree();
            //获取上次存储时间
            DateTime lasttime = GetLastTime(icid);
            if (lasttime!=DateTime.MinValue)
            {
                
                //过期?
                TimeSpan overtime = new TimeSpan(0, 0, 0, 7200);
                // The row is stale after 7200 seconds. A successful refetch overwrites the tree
                // row and drops the category's cached sub-attributes, so later requests fetch them
                // again.
                if (DateTime.Now - lasttime > overtime)
                {
                    stdatt = GetStdAttFromServer(icid);
                    // A failed fetch keeps the cached tree and sub-attributes.
                    if (stdatt == null || stdatt.CatRoot.StdattID == "wrong")
                    {
                        stdatt = LoadLocalStdAttr(icid);
                    }
                    else
                    {
                        UpdataStdAttJson(icid, stdatt);
                        DeleteLocalStdAttr(icid);
                    }
                }
                else
                {
                    stdatt = LoadLocalStdAttr(icid);
                }
            }
            else//没有就直接到服务器请求，并存储
            {
                // With no cached row, or an unparseable time, the server is asked directly; its
                // result, the failure tree included, is returned even when it is not saved.
                stdatt = GetStdAttFromServer(icid);
                // Kept as the upload check keeps it: only a tree that has key attributes.
                if (stdatt != null && stdatt.CatRoot.Child.Count > 0)
                {
                    SaveLocalStdAttr(stdatt);
                }
            }

            return stdatt;
        }

        /// <summary>
        /// 获取key属性名字，返回key_att_id,name的字典
        /// </summary>
        /// <param name="icid"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetKeyAttName(string icid)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            StdAttTree catroot = LoadLocalStdAttr(icid);
            // Reads only the cached tree and never contacts the server, so a category that
            // GetStdAtt has not cached gives an empty dictionary.
            if (catroot == null || catroot.CatRoot == null || catroot.CatRoot.Child.Count == 0)
            {
                return result;
            }
            foreach (var item in catroot.CatRoot.Child)
            {
                // Add throws ArgumentException when two first-level nodes share an id.
                result.Add(item.StdattID, item.Name);
            }
            return result;
        }

        /// <summary>
        /// 根据key_att_id获取该key_att_id下所有sub_att_name列表
        /// </summary>
        /// <param name="icid"></param>
        /// <param name="keyattid"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetSubAttName(string icid, string keyattid)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            StdAttTree stdatt = LoadLocalStdAttr(icid);
            if (stdatt == null || stdatt.CatRoot  == null || stdatt.CatRoot.Child.Count == 0)
            {
                return result;
            }
            // Returns the children of the first first-level node whose id equals keyattid, and an
            // empty dictionary when none matches; like GetKeyAttName, it reads only the cache.
            foreach (var item in stdatt.CatRoot.Child)
            {
                if (keyattid == item.StdattID)
                {
                    foreach (var item2 in item.Child)
                    {
                        result.Add(item2.StdattID, item2.Name);
                    }
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// 获取子属性值（先从数据库里获取，如果没有，从服务器获取并存储）
        /// </summary>
        /// <param name="icid"></param>
        /// <param name="subattid"></param>
        /// <returns></returns>
        public static SubAttJsonAdapter GetSubAtt(string icid,string subattid)
        {
            SubAttJsonAdapter subatt = null;
            // Unlike GetSubAtt1, it returns a cached row with no freshness check and stores a
            // server result under the given icid.
            subatt = GetSubAttFromLocal(subattid);
            if (subatt == null)
            {
                subatt = GetSubAttFromServer(subattid);
                SaveLocalSubAttr(subatt, icid);
            }

            return subatt;
        }




    }


}
