/*
 * Keeps static, process-wide lookups for product classes and the shipping-cost template list.
 * BuildClassesTree walks the classes table breadth-first inside one database transaction. For each
 * leaf class it records the full name path, such as "A > B > C", keyed by class id. It also
 * records each class's parent id. LoadClassName fills the same path table on demand by walking up
 * from a single id, one query per level.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using GalveVan.Lib;
using GalveVan.Lib.DB;



using JsonExSerializer;

using log4net;
using GalveVan.Config;
using GalveVan.Logic.ScTemplate;
namespace GalveVan.Logic.Model
{
    public class Model
    {
        /// <summary>
        /// Class id to its full name path, with levels joined by " &gt; ". Filled by
        /// BuildClassesTree, which adds only leaf classes, and by LoadClassName, which adds any id
        /// it is asked for.
        /// </summary>
        private static Dictionary<string, string> _ClassHashTable = new Dictionary<string, string>();
        /// <summary>
        /// Child class id to parent id. Only the first parent seen for an id is kept.
        /// BuildClassesTree does not clear this map, so entries stay across rebuilds.
        /// </summary>
        private static Dictionary<string, string> _ChildParentMap = new Dictionary<string, string>();
        private static Queue<TreeNode> queue = new Queue<TreeNode>();
        private static ShippingCostTemplateList _SCTemplateList;
        public static Dictionary<string, string> ChildParentMap
        {
            get { return Model._ChildParentMap; }
            set { Model._ChildParentMap = value; }
        }



        public static Dictionary<string, string> ClassHashTable
        {
            get { return Model._ClassHashTable; }
            set { Model._ClassHashTable = value; }
        }

        public static ShippingCostTemplateList SCTEmplateList
        {
            get
            {
                // Fetched from the server on the first read and reused after that. If the fetch
                // returns null, the next read tries again.
                if (_SCTemplateList == null)
                {
                    _SCTemplateList = ScTemplateManager.GetShippingCostTemplateListFromServer();
                }
                return Model._SCTemplateList;
            }

        }
        /// <summary>
        /// 生成类目的TreeNode
        /// </summary>
        public static void BuildClassesTree()
        {
            _ClassHashTable.Clear();

            // Synthetic non-leaf root with id "00" and an empty path. The first query therefore
            // loads the rows whose picid is "00".
            TreeNode root = new TreeNode("", "00", false);
            Queue<TreeNode> queue = new Queue<TreeNode>();
            queue.Enqueue(root);




            try
            {
                // If any step throws, the commit is skipped, the message is printed and the
                // exception is passed on to the caller.
                DatabaseHelper.G_Instance.BeginTransaction();
                BuildClassesTree(queue);
                DatabaseHelper.G_Instance.CommitTransaction();
            }
            catch (Exception e)
            {


                Console.WriteLine(e.Message);
                throw;
            }
            finally
            {
                // Runs whether or not the commit happened.
                DatabaseHelper.G_Instance.DisposeTransaction();
            }
        }

        /// <summary>
        /// 生成类目的TreeNode
        /// </summary>
        /// <param name="queue">待处理的类目结点队列</param>
        private static void BuildClassesTree(Queue<TreeNode> queue)
        {
            // Breadth-first: every class in one level is dequeued before any of its children,
            // because children are added at the tail.
            while (queue.Count != 0)
            {
                TreeNode p = queue.Dequeue();

                if (p.leaf)
                {
                    if (!_ClassHashTable.ContainsKey(p.icid))
                    {
                        _ClassHashTable.Add(p.icid, p.path);
                    }
                }
                else
                {

                    string sql = "select * from classes where picid=@picid";


                    DataTable dt = DatabaseHelper.G_Instance.ExcuteQueryTransaction(sql, p.icid);

                    if (dt != null)
                    {

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            TreeNode n = null;

                            string icid = dt.Rows[i]["icid"].ToString();


                            // Children of the root, which has an empty path, or of id "0" get only
                            // their own name; deeper ones get the parent path plus " > " plus
                            // their name, e.g. "A" then "A > B".
                            if (p.path == string.Empty || p.icid == "0")
                            {
                                // The leaf column must parse as a bool, such as "True" or "False".
                                // Any other text makes bool.Parse throw, which aborts the whole
                                // build.
                                n = new TreeNode(dt.Rows[i]["name"].ToString(), icid, bool.Parse(dt.Rows[i]["leaf"].ToString()));
                            }
                            else
                            {
                                n = new TreeNode(p.path + " > " + dt.Rows[i]["name"].ToString(), icid, bool.Parse(dt.Rows[i]["leaf"].ToString()));
                            }

                            if (!_ChildParentMap.ContainsKey(icid))
                            {
                                _ChildParentMap.Add(icid, p.icid);
                            }


                            queue.Enqueue(n);

                        }

                    }
                }
            }
        }


        private static string LoadClassName(String id)
        {
            if (!_ClassHashTable.ContainsKey(id))
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("select picid, name from classes where icid=@icid");
                DataTable dt = DatabaseHelper.G_Instance.ExcuteQuery(sql.ToString(), id);
                StringBuilder path = new StringBuilder();

                String name = "";
                String pid = "";
                // Climbs from the given id toward the top, prepending one name per level. It stops
                // when a lookup returns no row, or after adding the level whose parent id is "0".
                // With C→B→A→"0", the path becomes "A > B > C > ".
                while (dt.Rows.Count > 0 && pid != "0")
                {
                    name = dt.Rows[0]["name"].ToString();
                    pid = dt.Rows[0]["picid"].ToString();
                    path.Insert(0, name + " > ");
                    sql.Remove(0, sql.Length);
                    sql.Append("select picid, name from classes where icid=@icid");
                    dt = DatabaseHelper.G_Instance.ExcuteQuery(sql.ToString(), pid);
                }

                // TrimEnd takes " > " as a set of characters, so it strips every trailing space
                // and '>' character, not just the final separator. An id with no row stores an
                // empty string.
                name = path.ToString().TrimEnd(" > ".ToCharArray());
                _ClassHashTable.Add(id, name);
            }
            return _ClassHashTable[id];


        }

        public static void Test()
        {
        }
    }
}
