/*
 * Merges the server's category tree into the classes table of the global database, and answers a
 * few lookups on that table. The public UpdateLocalClasses fetches root "0" through
 * GetClassFromServer, which turns the ClassesJson reply into a Classes node via GetClasses. It
 * passes that node to the recursive UpdateLocalClasses, which compares it with the local rows read
 * by GetLocalClassVersionOnly and LoadSubClassNameIDVersion, then inserts, updates or deletes rows
 * and appends each change to userLog. Updates and deletes share the single transaction slot of
 * DatabaseHelper.G_Instance: each one opens, commits and disposes it before the next begins, and
 * deleting a category also clears that icid on items in the user database. A connection failure
 * ends the sync by raising UploadFinish; other errors and cancellation are only logged.
 */
using GalveVan.Lib.DB;
using GalveVan.Lib.Http;
using GalveVan.Lib.Util;
using GalveVan.Lib.Picture;
using GalveVan.Logic.Common;
using log4net;
using JsonExSerializer;
using GalveVan.Logic.Model;
using System;
using System.ComponentModel;
using System.Text;
using System.Data;
using System.Web;
using GalveVan.Logic.Items;
using System.Reflection;
namespace GalveVan.Logic.Classes
{
    /// <summary>
    /// 一级类目json (根目录parent)
    /// </summary>
    public class ClassesJson1
    {
        private string m_icid;

        /// <summary>
        /// GetClasses copies this into the node's icid, and GetClassFromServer puts an icid into
        /// the query of the next request.
        /// </summary>
        public string icid
        {
            get { return m_icid; }
            set { m_icid = value; }
        }
        /// <summary>
        /// Compared for equality with the stored version, which GetLocalClassVersionOnly parses as
        /// uint; below the root, an equal version skips the whole subtree.
        /// </summary>
        private uint m_version;

        public uint version
        {
            get { return m_version; }
            set { m_version = value; }
        }
        /// <summary>
        /// HTML-decoded by GetClasses before it is stored or written to userLog.
        /// </summary>
        private string m_name;

        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        /// <summary>
        /// Copied to vir_type and stored in the virtual column.
        /// </summary>
        private int m_class_vir_type;

        public int class_vir_type
        {
            get { return m_class_vir_type; }
            set { m_class_vir_type = value; }
        }
    }
    /// <summary>
    /// 二级类目Json （子目录children）
    /// </summary>
    public class ClassesJson2:ClassesJson1
    {
        /// <summary>
        /// Only the children's flag is used, and only the value 1 counts as a leaf; any other value
        /// makes the merge fetch that child and recurse into it.
        /// </summary>
        int m_leaf;
        public int leaf
        {
            get { return m_leaf; }
            set { m_leaf = value; }
        }    
    }

    /// <summary>
    /// 类目Json
    /// </summary>
    public class ClassesJson
    {
        /// <summary>
        /// 父类目
        /// </summary>
        private ClassesJson1 m_parent;

        /// <summary>
        /// GetClasses reads parent and children.Length without a null check; if either is missing,
        /// the NullReferenceException unwinds to the outer UpdateLocalClasses, which logs it as a
        /// warning.
        /// </summary>
        public ClassesJson1 parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }
        /// <summary>
        /// 子类目
        /// </summary>
        private ClassesJson2[] m_children;
        /// <summary>
        /// An empty array makes GetClasses mark the parent itself as a leaf.
        /// </summary>
        public ClassesJson2[] children
        {
            get { return m_children; }
            set { m_children = value; }
        }
        
    }
    /// <summary>
    /// One id/name pair of a search record; SearchClassesFromServer returns these exactly as
    /// deserialized.
    /// </summary>
    public class ClassesSearchData
    {

        string m_id;

        public string id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        string m_name;

        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }
    }

    /// <summary>
    /// num and isLeaf stay strings; nothing in this class parses them.
    /// </summary>
    public class ClassesSearchRecord
    {
        private string m_num;

        public string num
        {
            get { return m_num; }
            set { m_num = value; }
        }
        private string m_isLeaf;

        public string isLeaf
        {
            get { return m_isLeaf; }
            set { m_isLeaf = value; }
        }
        private ClassesSearchData[] m_data;

        public ClassesSearchData[] data
        {
            get { return m_data; }
            set { m_data = value; }
        }
    }
    /// <summary>
    /// The result of the cse search request; list may be null or empty when nothing matched.
    /// </summary>
    public class ClassesSearchResult
    {
        private ClassesSearchRecord[] m_list;

        public ClassesSearchRecord[] list
        {
            get { return m_list; }
            set { m_list = value; }
        }
       
    }

    /// <summary>
    /// An instance holds only the UploadFinish event; all data goes through the shared
    /// DatabaseHelper and HttpHelper instances.
    /// </summary>
    public class ClassesManager
    {
        /// <summary>
        /// Syncs the local category tree with the server tree, writing a readable change log into
        /// userLog.
        /// </summary>
        private static ILog log = LogManager.GetLogger("GalveVan.Logic.Classes.ClassesManager");

        /// <summary>
        /// Raised with an empty path and the exception message. After the first HttpFatalException
        /// it is set to null, so later failures raise nothing until a handler subscribes again.
        /// </summary>
        public event NetTransferNotify UploadFinish;

        /// <summary>
        /// Top-level entry: the first progress report carries the step total (top-level child count
        /// plus one for the final step); later reports carry the step index and a label.
        /// </summary>
        public void UpdateLocalClasses( string picid, StringBuilder userLog, int depth, BackgroundWorker reporter)
        {
          // Nothing is rethrown, so the caller learns of a failure only through UploadFinish or
          // the log; the cancellation exception "用户终止" also ends here.
          try
          {
            // "0" is the root's icid.
            Classes categoriesFromServer = GetClassFromServer("0");
            if (categoriesFromServer != null)
            {

                // The total goes in userState with percent 0. For a root with 5 children: (0, 6)
                // first, then steps 1..5 with child names, then (6, "正在同步类目消保信息").
                reporter.ReportProgress(0, categoriesFromServer.children.Length + 1);
                // picid is used only if the root row is missing locally; inside the recursion each
                // child's parent is the current server.icid.
                UpdateLocalClasses(categoriesFromServer, picid, userLog, depth, reporter);
                reporter.ReportProgress(categoriesFromServer.children.Length+1, "正在同步类目消保信息");
            }
            else
            {
                // When the root reply is an error, a total of 1 and its one step are still
                // reported, so the progress display reaches its end.
                reporter.ReportProgress(0, 1);
                reporter.ReportProgress(1, "正在同步类目消保信息");
            }
          }
          catch (HttpFatalException hfe)
          {
              if (UploadFinish != null)
              {
                  log.DebugFormat("UploadFinish(path, string.Empty);");
                  // The first argument is an empty path.
                  UploadFinish(string.Empty, hfe.Message);
                  UploadFinish = null;
              }
          }
          catch (Exception e)
          {
              // Logged as a warning only; rows written before the failure stay in the database.
              log.WarnFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " +
                          "UpdateLocalClasses : {0}", e.Message);
            
          }
        }

        /// <summary>
        /// Recursive merge of one server node. picid is the parent icid the node is stored under;
        /// depth 0 is the root and is the only level that reports progress.
        /// </summary>
        public void UpdateLocalClasses(Classes server, string picid, StringBuilder userLog, int depth, BackgroundWorker reporter)
        {
            // A null node comes from a failed child fetch. The caller's loop then goes on to the
            // next sibling and still writes its own new version at the end.
            if (server == null)
            {
                return;
            }
            // Checked once per node visit, so cancellation takes effect before the next node is
            // merged, never inside a row write.
            if (reporter.CancellationPending)
            {
                // Cancellation surfaces as an exception so the whole recursion unwinds to the
                // top-level catch.
                throw new Exception("用户终止");
            }

            // Null both when the row is missing and when the query fails, because ExcuteQuery
            // returns null on error; in either case the subtree is inserted.
            Classes local = GetLocalClassVersionOnly(server.icid);
            // Node absent locally: insert its subtree. Children go in first and the parent is
            // inserted last, so an interruption leaves no parent row that has incomplete children.
            if (local == null)
            {
                // A leaf has no children to insert, so its row goes in with leaf 1 straight away.
                if (server.leaf == 1)
                {
                    InsertLocalClass(server.icid, picid, server.name, server.version, 1, server.vir_type);
                    userLog.AppendFormat("添加【{0}】\r\n", server.name);
                }
                else
                {
                    // GetClasses set leaf to 0 only when children is non-empty, so this loop has
                    // at least one child.
                    for (int n = 0; n < server.children.Length; n++)
                    {
                        // Progress for a first-time sync, with steps numbered 1..count as the
                        // top-level method announced.
                        if (depth == 0)
                        {
                            reporter.ReportProgress(n + 1, server.children[n].name);
                        }
                        
                        if (server.children[n].leaf == 1)
                        {
                            InsertLocalClass(server.children[n].icid, server.icid, server.children[n].name, server.children[n].version, 1, server.children[n].vir_type);
                            userLog.AppendFormat("添加【{0}】\r\n", server.children[n].name);
                        }
                        else
                        {
                            // The fetched child is stored under server.icid at depth + 1; when the
                            // fetch fails it returns null and that child is skipped.
                            UpdateLocalClasses(GetClassFromServer(server.children[n].icid), server.icid, userLog, depth + 1, reporter);
                        }
                    }

                    // The parent row goes in after its children, with server.leaf, which is 0 in
                    // this branch.
                    InsertLocalClass(server.icid, picid, server.name, server.version, server.leaf, server.vir_type);
                    userLog.AppendFormat("添加【{0}】\r\n", server.name);
                }

                // An inserted subtree needs no merge.
                return;
            }

            // An unchanged version below the root means an unchanged subtree, so it is skipped.
            // The root is always walked.
            if (server.version == local.version && depth > 0)
            {
                return;
            }

            
            
            // Replaces the version-only local object's children with the stored ones, including
            // versions, for comparison.
            LoadSubClassNameIDVersion(ref local);


            // Children from the server reply, which still carry leaf and vir_type.
            Classes[] array_server = server.children;
            // Stored children with icid, version and name only.
            Classes[] array_local = local.children;

            // Both lists are sorted with the same icid ordering, which lets the loop below walk
            // them as a sorted merge. The compare at the else-if must match CompareTo, or items
            // get deleted and re-added.
            Array.Sort(array_server);
            Array.Sort(array_local);

            // i walks the local list, j the server list.
            int j = 0;
            int i = 0;
            // 如果i或j未越界说明，有一边的分类没有处理完毕
            while (i < array_local.Length && j < array_server.Length)
            {
                // When a local-only child is deleted j does not move, so the same server step can
                // be reported twice in a row.
                if (depth == 0)
                {
                    reporter.ReportProgress(j + 1, array_server[j].name);
                }
                
                
                // id相同版本不同
                if (array_local[i].icid == array_server[j].icid)
                {
                    // With equal versions nothing is done, and the child's subtree is not visited.
                    if (array_local[i].version != array_server[j].version)
                    {
                        // A child that has become a leaf loses its local descendants before its
                        // row is updated.
                        if (array_server[j].leaf == 1)//更新列项1
                        {
                            // The descendants go first, with offset 0, so the child's own row
                            // stays for the update below.
                            DeleteLocalClassChildren(array_local[i].icid);
                            userLog.AppendFormat("删除【{0}】的子分类 \r\n", array_local[i].name);
                            // This also drops the child's cached attributes, in the same
                            // transaction.
                            UpdateLocalClassNameVersion(array_local[i].icid, array_server[j].name,
                                                        array_server[j].version,array_server[j].leaf,array_server[j].vir_type);
                            userLog.AppendFormat("更新【{0}】\r\n",array_server[j].name);

                        }
                        else
                        {
                            // A changed non-leaf is re-fetched and merged recursively; its own row
                            // is updated at the end of that call.
                            UpdateLocalClasses(GetClassFromServer(array_server[j].icid), server.icid, userLog, depth + 1, reporter);
                        }

                    }

                    // A matched pair moves both positions.
                    ++i;
                    ++j;
                } // 本地有，但是服务器没有，删除
                else if (string.Compare(array_local[i].icid, array_server[j].icid) < 0)
                {
                    // Removes the child, every descendant and their attributes, and clears that
                    // icid on items in the user database.
                    DeleteLocalClassWithChildren(array_local[i].icid);
                    userLog.AppendFormat("删除【{0}】及子分类 \r\n", array_local[i].name);
                    // Only the local side moves; the same server child is compared again with the
                    // next local one.
                    ++i;
                } // 本地没有，但是服务器有，添加
                else
                {
                    if (depth == 0)
                    {
                        reporter.ReportProgress(j + 1, array_server[j].name);
                    }
                    
                    
                    // A missing leaf is inserted directly; a missing branch is fetched and
                    // inserted by the recursive call, because GetLocalClassVersionOnly finds no
                    // row for it.
                    if (array_server[j].leaf == 1)
                    {
                        InsertLocalClass(array_server[j].icid, server.icid, array_server[j].name, array_server[j].version, 1, array_server[j].vir_type);
                        userLog.AppendFormat("添加【{0}】\r\n", array_server[j].name);
                    }
                    else
                    {
                        UpdateLocalClasses(GetClassFromServer(array_server[j].icid), server.icid, userLog, depth + 1, reporter);
                    }

                    // Only the server side moves.
                    ++j;
               }
                    

                
            }

            // 本地多出的分类删除
            if (i < array_local.Length)
            {
                // Local children left over after the server list ran out are gone from the server.
                for (int k = i; k < array_local.Length; ++k)
                {
                    DeleteLocalClassWithChildren(array_local[k].icid);
                    userLog.AppendFormat("删除【{0}】及子分类 \r\n", array_local[k].name);
                }
            } // 服务器多出的分类，添加
            else if (j < array_server.Length)
            {
                // At most one of the two tail loops runs, since the while loop stopped because one
                // list ran out.
                for (int k = j; k < array_server.Length; ++k)
                {
                    if (depth == 0)
                    {
                        // k + 1 continues the step numbering of the loop above.
                        reporter.ReportProgress(k + 1, array_server[k].name);
                    }
                    
                    
                    if (array_server[k].leaf == 1)
                    {
                        InsertLocalClass(array_server[k].icid, server.icid, array_server[k].name, array_server[k].version, 1, array_server[k].vir_type);
                                userLog.AppendFormat("添加【{0}】\r\n", array_server[k].name);
                    }
                    else
                    {
                        UpdateLocalClasses(GetClassFromServer(array_server[k].icid), server.icid, userLog, depth + 1, reporter);
                    }
                }
            }

            //最后再更新自己
            UpdateLocalClassNameVersion(local.icid, server.name, server.version, server.leaf, server.vir_type);
            // The node's own row is updated last, after all its children. For the root this update
            // is not written to userLog.
            if (depth != 0)
            {
                userLog.AppendFormat("更新【{0}】\r\n", server.name);
            }
        }

        #region search server classes
        /// <summary>
        /// Returns the deserialized search result, or null when the server answers with an error;
        /// an HttpFatalException from the request is not caught here.
        /// </summary>
        public static ClassesSearchResult SearchClassesFromServer(string keywords)
        {
            // Keywords may hold any characters, so they are URL-encoded before they go into the
            // query.
            keywords = HttpHelper.Instance.UrlEncode(keywords);
            string url = string.Format("http://shop.example/assis/0/cse?w={0}", keywords);

            ClassesSearchResult classesSearchResultJson = HttpHelper.Instance.GetRequest<ClassesSearchResult>(url);
            if (classesSearchResultJson == null)
            {
                // Utils.LastSrvErr holds the reason the request set.
                log.DebugFormat("classesSearchResultJson == null  Err:{0}",Utils.LastSrvErr);
                return null;
            }
            
            return classesSearchResultJson;
        }

        #endregion

        /// <summary>
        /// 根据当前ID查询对应L1类目的ID，若当前ID为L1类目或NULL则返回NULL
        /// </summary>
        /// <param name="icid">分类ID</param>
        /// <returns></returns>
        public static ID GetL1ClassID(ID icid)
        {
            // Walks up the parent map until the parent icid is invalid; returns the last node
            // before that. Returns null if any step is missing from the map.
            if (!ID.IsValidID(icid))
            {
                // An invalid id returns null without touching the map.
                return null;
            }
            else
            {
                // Trace for chain C → B → A → invalid: parent C, child B; parent B, child A;
                // parent A, child invalid; the loop stops and A is returned. If C's own parent is
                // invalid, C itself is returned.
                ID childID = icid;
                ID parentID = null;
                do
                {
                    // Any id missing from ChildParentMap returns null.
                    if (Model.Model.ChildParentMap.ContainsKey(childID.Value))
                    {
                        parentID = childID;
                        childID = new ID(Model.Model.ChildParentMap[childID.Value]);
                    }
                    else
                    {
                        return null;
                    }
                } while (ID.IsValidID(childID));

                // parentID holds the last valid id reached, the topmost category on the chain.
                return parentID;
            }
        }

        /// <summary>
        /// Uses the short GET delay, since the merge makes one request per changed branch.
        /// </summary>
        public Classes GetClassFromServer(string icid)
        {
            string url = string.Format("http://shop.example/assis/0/class?icid={0}", icid);

            // Returns null on any server failure. The caller then skips this subtree without
            // logging a change.
            ClassesJson classesJson = HttpHelper.Instance.GetRequestShortDelay<ClassesJson>(url);
            if (classesJson == null)
            {
                log.DebugFormat("classesJson == null  Err:{0}", Utils.LastSrvErr);

                return null;
            }
            // The reply becomes a node with its children attached, each child without its own
            // children.
            return GetClasses(classesJson);
        }

        /// <summary>
        /// Builds a Classes with version 0 and returns vir_type after LoadBasic.
        /// </summary>
        public static int GetVirtualType(string icid)
        {
            Classes cat = new Classes(icid, 0);
            cat.LoadBasic();
            return cat.vir_type;
        }

        /// <summary>
        /// Loads only the version. name, leaf and children stay empty.
        /// </summary>
        private Classes GetLocalClassVersionOnly(string icid)
        {
            StringBuilder classesSql = new StringBuilder();
            classesSql.Append("select version from classes where icid = @icid");
            DataTable dataTable = DatabaseHelper.G_Instance.ExcuteQuery(classesSql.ToString(), icid);
            // A failed query and a missing row both give null.
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return null;
            }

            DataRow dataRow = dataTable.Rows[0];

            // The version column is parsed with uint.Parse; a value that is not a number throws
            // here, and the exception is not caught in this method.
            return new Classes(icid, uint.Parse(dataRow["version"].ToString()));
        }

        /// <summary>
        /// Replaces cat.children with the rows whose picid is cat.icid, giving the list the merge
        /// walks on the local side.
        /// </summary>
        private void LoadSubClassNameIDVersion(ref Classes cat)
        {
            StringBuilder classesSql = new StringBuilder();
            classesSql.Append("select name, icid, version from classes where picid = @picid");
            DataTable dataTable = DatabaseHelper.G_Instance.ExcuteQuery(classesSql.ToString(), cat.icid);

            // With no stored children the array is empty, and the merge then treats every server
            // child as new.
            cat.children = new Classes[dataTable.Rows.Count];
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                cat.children[i] = new Classes(dataTable.Rows[i]["icid"].ToString(),
                                               uint.Parse(dataTable.Rows[i]["version"].ToString()),
                                               dataTable.Rows[i]["name"].ToString());
            }
        }

        /// <summary>
        /// Only load name, icid and leaf of the sub category.
        /// </summary>
        private void LoadSubClassNameIcidLeaf(ref Classes cat)
        {
            // Same query as above, but it reads leaf instead of version, and every child's version
            // is 0.
            StringBuilder classesSql = new StringBuilder();
            classesSql.Append("select name, icid, leaf from classes where picid = @picid");
            DataTable dataTable = DatabaseHelper.G_Instance.ExcuteQuery(classesSql.ToString(), cat.icid);

            cat.children = new Classes[dataTable.Rows.Count];
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                cat.children[i] = new Classes(dataTable.Rows[i]["icid"].ToString(), 0,
                                               dataTable.Rows[i]["name"].ToString(),0);
                // The leaf is 1 only when the column's text equals bool.TrueString, "True"; any
                // other value keeps the 0 passed to the constructor.
                if (dataTable.Rows[i]["leaf"].ToString() == bool.TrueString)
                {
                    cat.children[i].leaf = 1;
                }
            }
        }

        public void InsertLocalClass(string icid, string picid, string name, uint version, int isLeaf, int vir)
        {
            // Arguments bind in the order the @names first appear. A failure returns -1, which is
            // ignored, so the sync goes on and userLog still records the insert.
            DatabaseHelper.G_Instance.ExcuteNonQuery(@"insert into classes (icid,picid,name,version,leaf,virtual)values (@icid, @picid, @name, @version, @leaf, @vir);", icid, picid, name, version, isLeaf, vir);
        }

       private void UpdateLocalClassNameVersion(string icid, string name, uint version, int isLeaf, int vir)
        {
            try
            {
                // The update and the attribute delete share one transaction, so either both happen
                // or neither does.
                DatabaseHelper.G_Instance.BeginTransaction();
                // The root row keeps its stored name; only version, leaf and virtual type change.
                if (icid == "0")
                {
                    // Arguments follow the first appearance of @ver, @leaf, @vir and @icid;
                    // reordering the SQL without reordering the arguments binds the wrong values.
                    DatabaseHelper.G_Instance.ExcuteNonQueryTransaction("update classes set version = @ver, leaf= @leaf, virtual= @vir where icid=@icid",
                        version, isLeaf, vir, icid);
                }
                else
                {
                    DatabaseHelper.G_Instance.ExcuteNonQueryTransaction("update classes set version = @ver, name = @name, leaf= @leaf, virtual= @vir where icid=@icid",
                        version, name, isLeaf, vir, icid);
                }
                // Cached attributes are dropped in the same transaction as the row update.
                DatabaseHelper.G_Instance.ExcuteNonQueryTransaction("delete from attributes where icid = @icid",icid);
                // If an error comes before this commit, DisposeTransaction in finally rolls back
                // both statements; the error is only logged.
                DatabaseHelper.G_Instance.CommitTransaction();
            }
            catch (Exception e)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);
            }
            finally
            {
                // Frees the helper's single transaction slot, so the next BeginTransaction on
                // G_Instance opens a fresh connection.
                DatabaseHelper.G_Instance.DisposeTransaction();
            }
        }

        public void DeleteLocalClassChildren(string icid)
        {
            // Trace for A → B → C: C is at depth 2 and B at depth 1, so both are removed; A is at
            // depth 0, which is not greater than 0, so it stays.
            DeleteLocalClass(icid, 0, 0);
        }

        public void DeleteLocalClassWithChildren(string icid)
        {
            // With offset -1, A at depth 0 is greater than -1, so A is removed as well.
            DeleteLocalClass(icid, 0, -1);
        }

        /// <summary>
        /// Post-order delete. Rows are removed only where deep &gt; offset: offset 0 spares the
        /// starting node, -1 removes it too.
        /// </summary>
        private void DeleteLocalClass(string icid, int deep, int offset)
        {
            // When the query fails, the result is null, so no descendants are visited and only
            // this node is handled.
            DataTable dataTable = DatabaseHelper.G_Instance.ExcuteQuery("select icid from classes where picid = @icid",
                                                                        icid);
            if (dataTable != null)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    // Children are fully removed before this node's transaction opens, so no two
                    // transactions use the shared slot at once.
                    DeleteLocalClass(dataTable.Rows[i]["icid"].ToString(), deep + 1, offset);
                }
            }

            if (deep > offset)
            {
                try
                {
                    // Each removed row gets its own transaction, so a failure leaves the rows
                    // already deleted gone.
                    DatabaseHelper.G_Instance.BeginTransaction();
                    DatabaseHelper.G_Instance.ExcuteNonQueryTransaction("delete from classes where icid = @icid",
                                                                        icid);
                    DatabaseHelper.G_Instance.ExcuteNonQueryTransaction("delete from attributes where icid = @icid",
                                                                        icid);
                    DatabaseHelper.G_Instance.CommitTransaction();
                    // Items that used a removed category have their icid cleared. This runs on the
                    // user database after the commit, outside the transaction.
                    DatabaseHelper.U_Instance.ExcuteNonQuery("update t_item set icid='' where icid=@icid",icid);
                }
                catch (Exception e)
                {
                    // If the delete fails, the item update that follows the commit is skipped as
                    // well.
                    log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);
                }
                finally
                {
                    DatabaseHelper.G_Instance.DisposeTransaction();
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the row is missing or the query fails.
        /// </summary>
        public static string GetPicid(string icid)
        {
            string picid = string.Empty;
            DataTable dataTable = DatabaseHelper.G_Instance.ExcuteQuery("select picid from classes where icid = @icid", icid);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                picid = dataTable.Rows[0][0].ToString();
            }
            
            return picid;
        }

        /// <summary>
        /// Example: a parent with 3 children gives leaf 0 and 3 child nodes; a parent with none
        /// gives leaf 1 and an empty children array.
        /// </summary>
        private static Classes GetClasses(ClassesJson cj)
        {
            // ! name should not be HTML encoded here!!!
            Classes cat = new Classes();
            cat.icid = cj.parent.icid;
            cat.name = HttpUtility.HtmlDecode(cj.parent.name);
            cat.version = cj.parent.version;
            // The parent is a leaf exactly when the server lists no children; the server's leaf
            // flag is used only for the children.
            cat.leaf = 0 == cj.children.Length ? 1 : 0;
            cat.vir_type = cj.parent.class_vir_type;

            cat.children = new Classes[cj.children.Length];
            for (int i = 0; i < cj.children.Length; i++)
            {
                // Each child takes the server's own leaf flag and virtual type, and has no
                // children of its own.
                cat.children[i] = new Classes(cj.children[i].icid, cj.children[i].version, HttpUtility.HtmlDecode(cj.children[i].name), cj.children[i].leaf, cj.children[i].class_vir_type);
            }

            return cat;
        }
    }
}
