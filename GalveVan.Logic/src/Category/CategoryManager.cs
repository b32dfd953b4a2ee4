/*
 * Keeps a local category tree in t_localcat, the links between items and categories in
 * r_item_localcat, and undo/redo text for changes made to them. Trees are read from the database
 * one query per node, or built from the server's two-level reply, and UpdateCustomizedCategory
 * merges that reply into the local type-0 tree by a sorted walk on Di. The copy and move routines
 * check their preconditions and change rows, mostly inside a transaction opened on the shared
 * DatabaseHelper.U_Instance. Each then hands Items.Item a pair of '|'-joined SQL texts so the
 * change can be replayed or reversed. Batch entry points clear the action table once, run a
 * per-item dispatcher and collect one result row per item.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using log4net;
using System.Reflection;
using GalveVan.Lib.DB;
using System.Data;
using System.Windows.Forms;
using GalveVan.Lib.Http;
using GalveVan.Logic.Items;
using System.Web;
using GalveVan.Lib.Util;

namespace GalveVan.Logic.Category
{
    /// <summary>
    /// Every member is static and goes through the single DatabaseHelper.U_Instance. Each method
    /// that calls BeginTransaction releases it with DisposeTransaction in a finally block, on
    /// success and failure alike.
    /// </summary>
    public class CategoryManager
    {
        /// <summary>
        /// Receives a debug line when the server reply is null, warnings for failed deletes, an
        /// error when the merge gets a null tree, and errors from EmptyGarbage.
        /// </summary>
        private static ILog log = LogManager.GetLogger("GalveVan.Logic.Category.CategoryManager");

        /// <summary>
        /// 服务器
        /// </summary>
        /// <returns></returns>
        public static Category GetCategoryFromServer()
        {
            // A null ShopCat means the request produced nothing usable. The last server error text
            // is logged and null is returned, which the merge overload then reports and treats as
            // nothing to merge.
            ShopCat shopCat = HttpHelper.Instance.GetRequest<ShopCat>(string.Format("http://market.example/assis/0/shopcat"));
            if (shopCat == null)
            {
                log.DebugFormat("shopCat == null  Err:{0}", Utils.LastSrvErr);
                return null;
            }
            // The reply becomes a Category root with Lcid 0 and Type 0, the same root shape
            // LoadCategoryByType(0) returns, so the two trees can be compared level by level.
            return CategoryManager.GetCategoryTree(shopCat);
        }

        /// <summary>
        /// 获取类目树
        /// </summary>
        /// <param name="cat"></param>
        /// <returns></returns>
        public static TreeNode GetCategoryTree(Category cat, GalveVan.Logic.Items.CateLogType detailType)
        {
            // A null category yields a null node. Recursive calls pass Children elements, which
            // the builders in this class always fill.
            if (cat == null)
                return null;

            // Builds the node tree depth-first, one TreeNode per Category, with the description as
            // the visible text.
            TreeNode t = new TreeNode();
            t.Text = cat.Desc;

            // The tag carries lcid, di and type from the category, plus the caller's detailType,
            // which is passed unchanged to every level of the tree.
            t.Tag = new NodeTag(cat.Lcid, cat.Di, cat.Type, detailType);

            // Every node gets image index 8 for both its normal and its selected state, whatever
            // its depth.
            t.ImageIndex = 8;
            t.SelectedImageIndex = 8;

            // A null Children array ends the recursion, so a leaf gets a node with no subnodes.
            if (cat.Children != null)
            {
                foreach (Category c in cat.Children)
                {
                    t.Nodes.Add(GetCategoryTree(c, detailType));
                }
            }
            return t;
        }
        
        /// <summary>
        /// 加载一个分类节点的子节点。
        /// </summary>
        /// <param name="cat">要加载子节点的分类。</param>
        private static void LoadCategoryDirectChildren(Category cat)
        {
            // Only direct children are read. plcid links a row to its parent, and the type filter
            // keeps separate trees apart even when they share a parent id such as a root value.
            string sqlCat = "select lcid,description,di from t_localcat where plcid = @lcid and type = @type";
            // Arguments bind to the placeholders in the order the placeholders appear in the text,
            // here lcid and then type. The other queries in this class follow the same order rule.
            DataTable tbSubCat = DatabaseHelper.U_Instance.ExcuteQuery(sqlCat, cat.Lcid, cat.Type);
            // When there is no table or no rows, cat.Children is left as it was, so a leaf keeps
            // whatever Children it had before the call.
            if (tbSubCat == null)
            {
                return;
            }
            if ((tbSubCat.Rows == null) || (tbSubCat.Rows.Count == 0))
            {
                return;
            }
            // A fresh array sized to the row count replaces Children on every call, so reloading
            // the same category discards the earlier child objects.
            cat.Children = new Category[tbSubCat.Rows.Count];
            for (int i = 0; i < tbSubCat.Rows.Count; i++)
            {
                cat.Children[i] = new Category();
                // lcid is parsed from its text form, so a value that is not numeric throws
                // FormatException out of the whole recursive load.
                cat.Children[i].Lcid = int.Parse(tbSubCat.Rows[i]["lcid"].ToString());
                cat.Children[i].Desc = tbSubCat.Rows[i]["description"].ToString();
                cat.Children[i].Di = tbSubCat.Rows[i]["di"].ToString();
                // Children inherit the parent's Type, which the query has already filtered on, so
                // the type is never read back from the row.
                cat.Children[i].Type = cat.Type;
            }
        }

        /// <summary>
        /// 加载一个分类节点以及其所有孙节点。
        /// </summary>
        /// <param name="cat">要加载的分类。</param>
        public static void LoadCategoryChildren(Category cat)
        {
            // Loads the tree depth-first. The direct children come first, then each of them
            // recurses, so a tree of N nodes issues N queries.
            CategoryManager.LoadCategoryDirectChildren(cat);
            // ChildrenLength is read after the load above, so the loop sees the rows that were
            // just fetched.
            for (int i = 0; i < cat.ChildrenLength; i++)
            {
                LoadCategoryChildren(cat.Children[i]);
            }
        }

        /// <summary>
        /// 加载类型为type的类目。
        /// </summary>
        /// <param name="type">类型type(num):线上(0),线下(1),模板(2).</param>
        /// <returns>type对应的类目</returns>
        public static Category LoadCategoryByType(int type)
        {
            // The root is a synthetic Category that is never read from t_localcat. Its Lcid is the
            // plcid that top-level rows of that type carry. For example, type 1 sets Lcid -2, so
            // the first query asks for rows with plcid -2 and type 1.
            Category CatList = new Category();
            // Any type other than 0, 1 or 2 leaves Lcid as the Category constructor sets it, while
            // Type still gets the value passed in.
            if (type == 0)
                CatList.Lcid = 0;
            else if (type == 1)
                CatList.Lcid = -2;
            else if (type == 2)
                CatList.Lcid = -3;
            // Type must be set before loading, because every level's query filters on it and every
            // child copies it.
            CatList.Type = type;
            CategoryManager.LoadCategoryChildren(CatList);

            // The root is returned even when no rows match. In that case it has no loaded
            // children.
            return CatList;

        }


        /// <summary>
        /// 添加一个分类并返回lcid
        /// </summary>
        /// <param name="plcid">父分类ID</param>
        /// <param name="desc">分类名称</param>
        /// <param name="di">分类代表商品</param>
        /// <param name="type">分类类型</param>
        /// <returns>添加分类后返回的lcid</returns>
        public static int InsertCategory(int plcid, string desc, string di, int type)
        {
            string sql = "insert into t_localcat (plcid, description, di, type) values (@plcid, @description, @di , @type);";
            return (int)DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoID(sql, plcid, desc, di, type);
        }

        /// <summary>
        /// 根据lcid，更新分类名称
        /// </summary>
        /// <param name="cat">分类</param>
        public static int UpdateCategory(Category cat)
        {
            // Writes Desc, Di and Type for the row with cat.Lcid and passes the helper's result
            // straight through. The merge below ignores that result.
            string sql = "update t_localcat set description=@description, di=@di , type=@type where lcid=@lcid;";
            return GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQuery(sql, cat.Desc, cat.Di, cat.Type, cat.Lcid);
        }

        /// <summary>
        /// 删除一个分类
        /// </summary>
        /// <param name="lcid"></param>
        public static int DeleteCategory(int lcid, int type)
        {
            // Each supported type runs its own two-statement transaction, with the item links
            // first and the category row second, and commits only after both statements finish.
            // Only the named row is removed. Child rows whose plcid points at it are not touched.
            string sql;        
            
            // Returns 0 after a commit. An exception is logged and control falls through to the
            // final -1, which is also what any type other than 0, 1 or 2 returns.
            if (type == 0)
            {
                try
                {
                    // Begins on the shared helper. Statements sent with ExcuteNonQueryTransaction
                    // run inside this transaction until it is committed or disposed.
                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.BeginTransaction();

                    // In the type-0 tree, links from items to this category are deleted outright,
                    // before the category row itself.
                    sql = "delete from r_item_localcat where lcid=@lcid;";
                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(sql, lcid);

                    sql = "delete from t_localcat where lcid = @lcid";
                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(sql, lcid);

                    // Reached only when both statements succeeded. An exception skips the commit,
                    // and the finally block disposes the transaction.
                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.CommitTransaction();

                    return 0;
                }
                catch (Exception ex)
                {
                    // The method name is concatenated into the format string, and ex.Message fills
                    // {0}.
                    log.WarnFormat(MethodInfo.GetCurrentMethod().Name + " : DeleteCategory Failed. {0}", ex.Message);
                }
                finally
                {
                    // Runs after the return statement in the try block as well, so the transaction
                    // is released on every path out of this branch.
                    DatabaseHelper.U_Instance.DisposeTransaction();
                }
            }
            else if (type == 1)
            {
                try
                {
                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.BeginTransaction();

                    // Offline items are not dropped. Their links are re-pointed to -2, the same
                    // lcid LoadCategoryByType uses as the root of the type-1 tree.
                    sql = "update r_item_localcat set lcid=-2 where lcid=@lcid;";
                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(sql, lcid);

                    //删除t_localcat中的此类目
                    sql = "delete from t_localcat where lcid = @lcid";
                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(sql, lcid);

                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.CommitTransaction();

                    return 0;
                }
                catch (Exception ex)
                {
                    log.WarnFormat(MethodInfo.GetCurrentMethod().Name + " : DeleteCategory Failed. {0}", ex.Message);
                }
                finally
                {
                    DatabaseHelper.U_Instance.DisposeTransaction();
                }
            }
            else if (type == 2)
            {
                try
                {
                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.BeginTransaction();

                    // Template items are parked the same way, under -3, the root lcid of the
                    // type-2 tree.
                    sql = "update r_item_localcat set lcid=-3 where lcid=@lcid;";
                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(sql, lcid);

                    //删除t_localcat中的此类目
                    sql = "delete from t_localcat where lcid = @lcid";
                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(sql, lcid);

                    GalveVan.Lib.DB.DatabaseHelper.U_Instance.CommitTransaction();

                    return 0;
                }
                catch (Exception ex)
                {
                    log.WarnFormat(MethodInfo.GetCurrentMethod().Name + " : DeleteCategory Failed. {0}", ex.Message);
                }
                finally
                {
                    DatabaseHelper.U_Instance.DisposeTransaction();
                }
            }

            // Reached for an unsupported type or after a logged exception in any branch.
            return -1;
        }

        /// <summary>
        /// Fetches the server tree and the local type-0 tree, then merges them. Only the top two
        /// levels are compared, because the server tree is built with two levels.
        /// </summary>
        public static void UpdateCustomizedCategory()
        {
            // This is null when the server reply was null, and the private overload then logs and
            // changes nothing.
            Category srv = CategoryManager.GetCategoryFromServer();
            Category loc = CategoryManager.LoadCategoryByType(0);
            UpdateCustomizedCategory(srv, loc);
        }

        private static void UpdateCustomizedCategory(Category srv, Category loc)
        {
            // When either tree is missing, the method stops without touching the database.
            if (srv == null || loc == null)
            {
                log.ErrorFormat(MethodInfo.GetCurrentMethod().Name + " : srv == null || loc == null");
                return;
            }
            // Both sides have no top-level categories, so there is nothing to add or remove.
            if (srv.Children == null && loc.Children == null)
            {
                return;
            }
            // The local tree is empty. Every server top-level category is inserted under plcid 0,
            // and its children are inserted under the id returned for it.
            if (srv.Children != null && loc.Children == null)//若loc为空。
            {
                for (int i = 0; i < srv.ChildrenLength; i++)
                {
                    Category pcat = srv.Children[i];
                    // The returned auto id becomes the parent of the second-level inserts just
                    // below, so the parent must be inserted first.
                    int plcid = CategoryManager.InsertCategory(0, pcat.Desc, pcat.Di, 0);
                    for (int j = 0; j < pcat.ChildrenLength; j++)
                    {
                        CategoryManager.InsertCategory(plcid, pcat.Children[j].Desc, pcat.Children[j].Di, 0);
                    }
                }
                return;
            }

            // The server tree is empty. Every local second-level category is deleted before its
            // parent, with type 0, so their item links are removed as well.
            if (srv.Children == null && loc.Children != null)//若srv为空。
            {
                for (int i = 0; i < loc.ChildrenLength; i++)
                {
                    Category pcat = loc.Children[i];
                    for (int j = 0; j < pcat.ChildrenLength; j++)
                    {
                        CategoryManager.DeleteCategory(pcat.Children[j].Lcid, 0);
                    }
                    CategoryManager.DeleteCategory(pcat.Lcid, 0);
                }
                return;
            }

            //若srv.Children和loc.Children都不为空时。            
            Array.Sort<Category>(srv.Children);//将cat.Children从小到大排序。
            // Both top-level arrays are sorted in place by Category's own comparison. The walk
            // below compares with Di.CompareTo, so it depends on that comparison ordering by Di in
            // the same way.
            Array.Sort<Category>(loc.Children);

            // This is a sorted merge: the side whose Di sorts first has no partner on the other
            // side. For example, with local Di [a, c] and server [b, c], a < b deletes local a;
            // then c > b inserts server b; then c equals c, so c is kept and its children are
            // merged.
            int localIndex = 0, srvIndex = 0;
            // The loop runs until one side is exhausted, and the leftover loops after it handle
            // the remainder of the other side.
            while (localIndex < loc.ChildrenLength && srvIndex < srv.ChildrenLength)
            {
                Category local_pcat = loc.Children[localIndex];
                Category srv_pcat = srv.Children[srvIndex];

                int cp;//子目录的指向下标符。
                int cc;//子目录的指向下标符。
                // The local Di sorts before the server's current Di, so no server category matches
                // it. Its children are deleted first, then the category itself, and only the local
                // index advances.
                if (local_pcat.Di.CompareTo(srv_pcat.Di) < 0)
                {
                    for (int i = 0; i < local_pcat.ChildrenLength; i++)
                    {
                        CategoryManager.DeleteCategory(local_pcat.Children[i].Lcid, 0);
                    }
                    // The parent is deleted after its children, and both deletes use type 0, which
                    // removes item links rather than parking them.
                    CategoryManager.DeleteCategory(local_pcat.Lcid, 0);
                    localIndex++;
                }
                else if (local_pcat.Di.CompareTo(srv_pcat.Di) > 0)
                {
                    // The server Di sorts first, so this category is missing locally. It is
                    // inserted under plcid 0, its children are inserted under the returned id, and
                    // only the server index advances.
                    int plcid = CategoryManager.InsertCategory(0, srv_pcat.Desc, srv_pcat.Di, 0);
                    for (int i = 0; i < srv_pcat.ChildrenLength; i++)
                    {
                        CategoryManager.InsertCategory(plcid, srv_pcat.Children[i].Desc, srv_pcat.Children[i].Di, 0);
                    }
                    srvIndex++;
                }
                else
                {
                    // On a Di match only the description is copied across. The row is updated only
                    // when the text differs, so unchanged categories cause no write.
                    if (local_pcat.Desc != srv_pcat.Desc)
                    {
                        local_pcat.Desc = srv_pcat.Desc;
                        CategoryManager.UpdateCategory(local_pcat);
                    }
                    // The same sorted merge repeats one level down, between the children of the
                    // matched pair. A null Children array is skipped for sorting, and the loop
                    // bounds come from ChildrenLength.
                    if (local_pcat.Children != null) Array.Sort<Category>(local_pcat.Children);
                    if (srv_pcat.Children != null) Array.Sort<Category>(srv_pcat.Children);
                    // Both child indexes restart at 0 for each matched parent.
                    cp = 0;
                    cc = 0;
                    while (cp < local_pcat.ChildrenLength && cc < srv_pcat.ChildrenLength)
                    {
                        Category local_child = local_pcat.Children[cp];
                        Category srv_child = srv_pcat.Children[cc];

                        // A local second-level category whose Di has no server partner is deleted.
                        // Its own children, if any, are not visited.
                        if (local_child.Di.CompareTo(srv_child.Di) < 0)
                        {
                            CategoryManager.DeleteCategory(local_child.Lcid, 0);
                            cp++;
                        }
                        else if (local_child.Di.CompareTo(srv_child.Di) > 0)
                        {
                            // New second-level rows go under the matched local parent's lcid,
                            // because server categories carry no local lcid.
                            CategoryManager.InsertCategory(local_pcat.Lcid, srv_child.Desc, srv_child.Di, 0);
                            cc++;
                        }
                        else
                        {
                            // For a matched child, only the description is synchronized, and only
                            // when it differs.
                            if (local_child.Desc != srv_child.Desc)
                            {
                                local_child.Desc = srv_child.Desc;
                                CategoryManager.UpdateCategory(local_child);
                            }
                            cp++;
                            cc++;
                        }
                    }

                    //单独处理子目录剩余的情形
                    while (cp < local_pcat.ChildrenLength)//local_cat为[...]
                    {
                        // Once one child list runs out, the rest of the other list has no partner.
                        // Remaining local children are deleted, and remaining server children are
                        // inserted below.
                        Category child = local_pcat.Children[cp];
                        CategoryManager.DeleteCategory(child.Lcid, 0);
                        cp++;
                    }
                    //user为[...]
                    while (cc < srv_pcat.ChildrenLength)
                    {
                        // Leftover server children are inserted under the local parent's existing
                        // lcid.
                        Category child = srv_pcat.Children[cc];
                        CategoryManager.InsertCategory(local_pcat.Lcid, child.Desc, child.Di, 0);
                        cc++;
                    }

                    // Both top-level indexes advance together only after a Di match and its child
                    // merge.
                    localIndex++;
                    srvIndex++;
                }
            }

            //单独处理父目录剩余的情形
            while (localIndex < loc.ChildrenLength)//local_cat为[...]
            {
                // Local top-level categories left after the server list ran out are deleted,
                // children first, as in the mismatch case above.
                Category local_pcat = loc.Children[localIndex];
                //可能还有子目录
                for (int i = 0; i < local_pcat.ChildrenLength; i++)
                {
                    CategoryManager.DeleteCategory(local_pcat.Children[i].Lcid, 0);
                }
                CategoryManager.DeleteCategory(local_pcat.Lcid, 0);
                localIndex++;
            }
            //user为[...]
            while (srvIndex < srv.ChildrenLength)
            {
                // Server top-level categories left after the local list ran out are inserted
                // together with their children, as in the empty-local case.
                Category child = srv.Children[srvIndex];
                //添加此节点
                int plcid = CategoryManager.InsertCategory(0, child.Desc, child.Di, 0);
                for (int i = 0; i < child.ChildrenLength; i++)
                {
                    CategoryManager.InsertCategory(plcid, child.Children[i].Desc, child.Children[i].Di, 0);
                }
                srvIndex++;
            }
        }

        /// <summary>
        /// /获取用户当前的类目树
        /// </summary>
        /// <param name="shopcat"></param>
        /// <returns></returns>
        private static Category GetCategoryTree(ShopCat shopcat)
        {
            // A null reply gives a null tree, which UpdateCustomizedCategory logs and ignores.
            if (shopcat == null)
            {
                return null;
            }

            // The root mirrors LoadCategoryByType(0): Lcid 0 and Type 0. No child gets an Lcid,
            // because server entries have no local row yet.
            Category catList = new Category();
            catList.Lcid = 0;
            catList.Type = 0;

            // shopcats is read without a null check and sizes the array. Every slot is filled in
            // the loop, so the merge never meets a null element.
            catList.Children = new Category[shopcat.shopcats.Count];
            for (int i = 0; i < shopcat.shopcats.Count; i++)
            {
                CatL1 l1 = shopcat.shopcats[i];
                catList.Children[i] = new Category();
                // Names are HTML-decoded so that they compare equal to stored descriptions.
                // category_id becomes Di, the key the merge matches on.
                catList.Children[i].Desc = HttpUtility.HtmlDecode(l1.category_name);
                catList.Children[i].Di = l1.category_id;
                catList.Children[i].Type = 0;
                
                // A level-one entry without a child list keeps Children unset, which the merge
                // treats as having no children.
                if (l1.category_child_list != null)
                {
                    catList.Children[i].Children = new Category[l1.category_child_list.Count];
                    for (int j = 0; j < l1.category_child_list.Count; j++)
                    {
                        CatL2 l2 = l1.category_child_list[j];
                        catList.Children[i].Children[j] = new Category();
                        catList.Children[i].Children[j].Desc = HttpUtility.HtmlDecode(l2.category_name);
                        catList.Children[i].Children[j].Di = l2.category_id;
                        catList.Children[i].Children[j].Type = 0;
                    }
                }
            }

            return catList;
        }

        /// <summary>
        /// 获取该类的所有子类Id
        /// </summary>
        /// <param name="catID"></param>
        /// <param name="ids"></param>
        public static void GetChildrens(int catID,ref string ids)
        {
            // Walks the subtree depth-first and appends every descendant lcid, but not catID
            // itself. For example, if 5 has children 7 and 9, and 7 has child 11, a call for 5
            // with ids "" leaves "7,11,9".
            DataTable dt = GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteQuery("select lcid from t_localcat where plcid=@plcid", catID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A comma is written only when ids already holds text, so a caller can pass an
                    // existing list to extend.
                    if (!string.IsNullOrEmpty(ids)) ids += ",";
                    ids += dt.Rows[i][0].ToString();
                    // Recursion happens right after each child is appended, which puts a child's
                    // descendants before its next sibling in the list.
                    GetChildrens(Convert.ToInt32(dt.Rows[i][0]), ref ids);
                }

            }

        }

        /// <summary>
        /// 得到该分类Id的父Id，（直到加载出所有分类为止）
        /// </summary>
        /// <param name="catID"></param>
        /// <returns></returns>
        public static int GetParentID(int catID)
        {
            // Climbs plcid links to the top-level ancestor. For example, 11 has parent 7, 7 has
            // parent 5, and 5 has plcid 0, so the call for 11 returns 5.
            DataTable dt=GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteQuery("select plcid from t_localcat where lcid=@lcid", catID);
            // The climb stops when the parent value is 0 or negative, or when lcid has no row.
            // Because -2 and -3 are not positive, a top-level offline or template category returns
            // its own id.
            if (dt != null && dt.Rows.Count > 0 && Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                
                return GetParentID(Convert.ToInt32(dt.Rows[0][0].ToString()));
            }

            // Also returned unchanged when catID does not exist in t_localcat.
            return catID;
        }

        public static void EmptyGarbage()
        {
            try
            {
                // Purges the recycle bin in one transaction. Items are deleted first, because
                // their selection reads the deleted=1 links that the second statement removes.
                DatabaseHelper.U_Instance.BeginTransaction();
                // An item is purged when any of its links is soft-deleted or when it carries
                // loc_delete. These are the flags MoveItemFromLocalToRecycle sets.
                DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("delete from t_item where loc_id in (select item_loc_id from r_item_localcat where deleted=1) or loc_delete=1");
                // The soft-deleted links go next. Links of purged items that are not marked
                // deleted stay in r_item_localcat.
                DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("delete from r_item_localcat where deleted=1");
                DatabaseHelper.U_Instance.CommitTransaction();
            }
            catch (Exception ex)
            {
                // A failure is logged and nothing is committed, because DisposeTransaction runs
                // without a commit having happened.
                log.ErrorFormat(MethodInfo.GetCurrentMethod().Name +" : "+ ex.Message);
            }
            finally
            {
                DatabaseHelper.U_Instance.DisposeTransaction();
            }
        }
        /// <summary>
        /// 将lcid的类名改为desc
        /// </summary>
        /// <param name="catID"></param>
        /// <param name="newname"></param>
        public static void ReName(int catID, string newname)
        {
            // Changes only the description and records no action row, unlike the copy and move
            // routines below.
            GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQuery("update t_localcat set description=@desc where lcid=@lcid", newname, catID);
        }

        /// <summary>
        /// 检测商品是否有类目
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public static bool CheckItemIsNoCategory(int itemID)
        {
            // Counts the item's active links to lcid 0, the root. Any nonzero count returns true,
            // meaning the item sits in the root rather than in a real category. A count query
            // always yields one row, so Rows[0] is read without a row check.
            DataTable dt = DatabaseHelper.U_Instance.ExcuteQuery("Select count(lcid) from r_item_localcat where item_loc_id =@item_loc_id and deleted=0 and lcid=0", itemID);
            if (dt != null && dt.Rows[0][0].ToString() != "0")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 恢复已删除的关系或添加新关系
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="ToCatID"></param>
        /// <returns>1:恢复，2:添加，0:未改动</returns>
        private static int UpdateStatusForCopyAndMove(int itemID, int ToCatID)
        {
            // Looks up the item's link to ToCatID, including soft-deleted ones. The deleted column
            // is cast straight to bool.
            DataTable dt = DatabaseHelper.U_Instance.ExcuteQuery("select deleted from r_item_localcat where item_loc_id = @item_loc_id and lcid= @lcid", itemID, ToCatID);
            if (dt != null && dt.Rows.Count > 0)
            {
                // A soft-deleted link is reactivated and the method returns 1.
                if ((bool)dt.Rows[0][0])
                {
                    DatabaseHelper.U_Instance.ExcuteNonQuery("update r_item_localcat set deleted=0 where item_loc_id = @item_loc_id and lcid= @lcid", itemID, ToCatID);
                    return 1;
                }
            }
            else
            {
                // When no link exists, a new one is inserted and the method returns 2. An existing
                // active link falls through to 0 with no write.
                DatabaseHelper.U_Instance.ExcuteNonQuery("Insert into r_item_localcat(item_loc_id,lcid) values (@itemID,@catID)", itemID, ToCatID);
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// 在事务中恢复已删除的关系或添加新关系
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="ToCatID"></param>
        /// <returns>1:恢复，2:添加，0:未改动</returns>
        private static int UpdateStatusForCopyAndMoveTransaction(int itemID, int ToCatID)
        {
            // Same decision and return codes as UpdateStatusForCopyAndMove, but every statement
            // goes through the open transaction, so it must run between BeginTransaction and
            // CommitTransaction.
            DataTable dt = DatabaseHelper.U_Instance.ExcuteQueryTransaction("select deleted from r_item_localcat where item_loc_id = @item_loc_id and lcid= @lcid", itemID, ToCatID);
            if (dt != null && dt.Rows.Count > 0)
            {
                if ((bool)dt.Rows[0][0])
                {
                    DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update r_item_localcat set deleted=0 where item_loc_id = @item_loc_id and lcid= @lcid", itemID, ToCatID);
                    return 1;
                }
            }
            else
            {
                DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("Insert into r_item_localcat(item_loc_id,lcid) values (@itemID,@catID)", itemID, ToCatID);
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// 违规商品无类目
        /// 回收站无类目
        /// 之前禁止
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="FromCatID"></param>
        /// <param name="ToCatID"></param>
        /// <param name="itemName"></param>
        public static string CopyItemForStockOrSell(int itemID, int FromCatID, int ToCatID, string itemName)
        {
            // Success is an empty string. Each refusal or exception returns text starting with 失败,
            // which CopyItems turns into a failed result row.
            string message = "";
            if (FromCatID == ToCatID)
            {
                message = "失败：应该复制到另一个分类下。";
                return message;
            }

            // There are three cases. If the item is only in the root, its root link is re-pointed.
            // If the target is the root, all of the item's real links collapse into one root link.
            // If both are real categories, a second link is added.
            if (CheckItemIsNoCategory(itemID))
            {
                // An item already in the root cannot be copied into the root again.
                if (ToCatID == 0)
                {
                    message = "失败：应该复制到另一个分类下。";
                    return message;
                }

                try
                {
                    DatabaseHelper.U_Instance.BeginTransaction();
                    // For a root-only item, copying is a re-point: the FromCatID link becomes the
                    // ToCatID link, and no root link remains afterward.
                    DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update r_item_localcat set lcid=@newlcid where item_loc_id = @item_loc_id and lcid=@lcid", ToCatID, itemID, FromCatID);

                    //撤销第一个sql语句，将该条item的lcid=ToCatID复制到lcid=0的条目
                    int id = Item.SaveActionHistoryForAddTransaction(itemID, ToCatID);
                    // Every action call in this class passes the statements that re-apply the
                    // change first and those that reverse it second. Here undoSql re-applies the
                    // change by moving the link to ToCatID and adding an ADD history row. redoSql
                    // reverses it by moving the link back and deleting history row id. Statements
                    // are separated by '|'.
                    string[] undoSqlArr = ("update r_item_localcat set lcid={0} where item_loc_id = {1} and lcid={2}|" +
                        " insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})|" +
                        "update u_action_history set undo=undo+'{0}' where ").Split('|');
                    string undoSql = String.Format(undoSqlArr[0], ToCatID, itemID, FromCatID) + "|" + String.Format(undoSqlArr[1], ToCatID, itemID);
                    string[] redoSqlArr = ("update r_item_localcat set lcid = {0} where item_loc_id= {1} and lcid= {2}|" +
                        "delete from u_action_history where id={0}").Split('|');
                    string redoSql = String.Format(redoSqlArr[0], FromCatID, itemID, ToCatID) + "|" + String.Format(redoSqlArr[1], id);
                    // Action type 1 marks the root-only copy.
                    Item.InsertActionTableTransaction(undoSql, redoSql, 1);

                    DatabaseHelper.U_Instance.CommitTransaction();
                }
                catch (Exception e)
                {
                    // The stack trace goes to the console and the message is returned. The finally
                    // block then disposes the transaction, which was never committed.
                    Console.WriteLine(e.StackTrace);
                    message = "失败：" + e.Message;
                    return message;
                }
                finally
                {
                    DatabaseHelper.U_Instance.DisposeTransaction();
                }
            }
            else
            {
                // Copying into the root removes the item from every real category. The FromCatID
                // link becomes the root link, and every other link with lcid above 0 is deleted.
                if (ToCatID == 0)
                {
                    try
                    {
                        DatabaseHelper.U_Instance.BeginTransaction();

                        //删除所有的lcid>0的行
                        //构造撤销sql语句
                        string[] sqlWholeTextArr = "delete from r_item_localcat where item_loc_id = {0} and lcid=0|insert into r_item_localcat(item_loc_id,lcid,deleted) values({0},{1},{2})|delete from u_action_history where id={0}".Split('|');
                        // Templates used to build the re-applying text: move the link, delete the
                        // remaining real links, and insert a DEL history row for each removed
                        // category.
                        string[] undoSqlArr = ("update r_item_localcat set lcid={0} where item_loc_id = {1} and lcid={2}|" +
                            "delete from r_item_localcat where item_loc_id = {0} and lcid>0 |" +
                            " insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})").Split('|');
                        string undoSql = "";
                        string undoSql1 = "";
                        // Links are read before anything changes, so each lcid and deleted flag
                        // can be written into the reversing text. For example, item 42 is linked
                        // to 5 and 8 and is copied from 5 to 0. The reversing text reinserts
                        // (42,5,0) and (42,8,0), deletes both DEL history rows, then deletes the
                        // root link.
                        DataTable dt = DatabaseHelper.U_Instance.ExcuteQueryTransaction("select * from r_item_localcat where item_loc_id=@item_loc_id and lcid>0", itemID);
                        if (dt != null && dt.Rows.Count > 0)
                        {

                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                // 保存写操作
                                int id = Item.SaveActionHistoryForDelTransaction(itemID, Convert.ToInt32(dt.Rows[i]["lcid"]));
                                // Each original link is reinserted with its own deleted flag, so
                                // soft-deleted links come back soft-deleted.
                                undoSql += "|" + String.Format(sqlWholeTextArr[1], itemID, Convert.ToInt32(dt.Rows[i]["lcid"]), Convert.ToInt32(dt.Rows[i]["deleted"]));
                                undoSql += "|" + String.Format(sqlWholeTextArr[2], id);

                                // The re-applying side inserts the DEL history row for this lcid
                                // again.
                                undoSql1 += "|" + String.Format(undoSqlArr[2], Convert.ToInt32(dt.Rows[i]["lcid"]), itemID);
                            }
                        }
                        // The root-link delete is appended last, after every reinsertion in the
                        // reversing text.
                        undoSql += "|" + String.Format(sqlWholeTextArr[0], itemID);

                        //采用第一个相当于更换类目，redo第二个
                        DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update r_item_localcat set lcid=@newlcid where item_loc_id = @item_loc_id and lcid=@lcid", ToCatID, itemID, FromCatID);
                        // Runs after the FromCatID link has become lcid 0, so it removes every
                        // real link except the new root link.
                        DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("delete from r_item_localcat where item_loc_id = @item_loc_id and lcid>0", itemID);
                        // Leading '|' separators left by the += loops are trimmed, so the stored
                        // text starts with a statement.
                        string undoSql2 = undoSql1.Trim('|') + "|" + String.Format(undoSqlArr[0], ToCatID, itemID, FromCatID) + "|" + String.Format(undoSqlArr[1], itemID);
                        // The reversing text is stored second, after the re-applying text, and the
                        // pair is tagged with action type 2.
                        string redoSql = undoSql.Trim('|');

                        //插入历史信息表，用于redo和undo操作
                        Item.InsertActionTableTransaction(undoSql2, redoSql, 2);

                        // The reads, link changes, history rows and action row all commit
                        // together.
                        DatabaseHelper.U_Instance.CommitTransaction();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                        message = "失败：" + e.Message;
                        return message;
                    }
                    finally
                    {
                        DatabaseHelper.U_Instance.DisposeTransaction();
                    }
                    return message;
                }
                else
                {
                    // Result codes as read here: 0 allows the copy, 1 means the item already has
                    // five categories, and any other value means the target already holds the
                    // item. The true flag marks a copy, while MoveItemForStockOrSell passes false.
                    int rs = Items.Item.CheckItemAddToCategory(FromCatID, ToCatID, itemID, true);
                    if (rs == 0)//要添加项不属于目标目录
                    {
                        try
                        {
                            DatabaseHelper.U_Instance.BeginTransaction();

                            // The link is restored or inserted first. An ADD history row follows,
                            // and its id goes into the reversing text.
                            int rs1 = UpdateStatusForCopyAndMoveTransaction(itemID, ToCatID);
                            int id = Item.SaveActionHistoryForAddTransaction(itemID, ToCatID);

                            // rs1 chooses the recorded pair. A value of 1, a restored soft-deleted
                            // link, records type 3 with a reverse that soft-deletes the link
                            // again. A value of 2, a new link, records type 4 with a reverse that
                            // deletes it. A value of 0 records no action row, though the history
                            // row still commits.
                            if (rs1 == 1)
                            {
                                string[] undoSqlArr = ("update r_item_localcat set deleted=0 where item_loc_id = {0} and lcid= {1}" +
                                    "| insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})").Split('|');
                                string undoSql = String.Format(undoSqlArr[0], itemID, ToCatID) + "|" + String.Format(undoSqlArr[1], ToCatID, itemID);
                                string[] redoSqlArr = ("update r_item_localcat set deleted=1 where item_loc_id = {0} and lcid={1}" +
                                    "|delete from u_action_history where id={0}").Split('|');
                                string redoSql = String.Format(redoSqlArr[0], itemID, ToCatID) + "|" + String.Format(redoSqlArr[1], id);
                                Item.InsertActionTableTransaction(undoSql, redoSql, 3);

                            }
                            else if (rs1 == 2)
                            {
                                // The re-applying text inserts the link and the ADD history row
                                // again.
                                string[] undoSqlArr = ("Insert into r_item_localcat(item_loc_id,lcid) values ({0},{1})" +
                                    "| insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})").Split('|');
                                string undoSql1 = String.Format(undoSqlArr[0], itemID, ToCatID) + "|" + String.Format(undoSqlArr[1], ToCatID, itemID);
                                string[] redoSqlArr = ("delete from r_item_localcat where item_loc_id= {0} and lcid={1}" +
                                    "|delete from u_action_history where id={0}").Split('|');
                                string redoSql1 = String.Format(redoSqlArr[0], itemID, ToCatID) + "|" + String.Format(redoSqlArr[1], id);

                                Item.InsertActionTableTransaction(undoSql1, redoSql1, 4);
                            }

                            DatabaseHelper.U_Instance.CommitTransaction();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.StackTrace);
                            message = "失败：" + e.Message;
                            return message;
                        }
                        finally
                        {
                            DatabaseHelper.U_Instance.DisposeTransaction();
                        }
                    }
                    else
                    {
                        if (rs == 1)
                        {
                            // The limit check happens before any transaction opens, so a refusal
                            // writes nothing.
                            message = "失败：最多能属于五个分类。";
                            return message;
                        }


                        message = "失败：目标目录下已经包含该商品。";
                        return message;
                    }
                }
            }
            // Reached after a successful root-only re-point or a successful added link, with
            // message still empty.
            return message;
        }


        /// <summary>
        /// 违规商品无类目
        /// 回收站无类目
        /// 原来不允许
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="FromCatID"></param>
        /// <param name="ToCatID"></param>
        /// <param name="itemName"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static string MoveItemForStockOrSell(int itemID, int FromCatID, int ToCatID, string itemName, ref int ID)
        {
            string message = "";
            // actionId stays -1 unless an action row was written. ID is assigned only at the end, so
            // every early failure return leaves the caller's ID unchanged.
            int actionId = -1;
            // The refusal returns before ID is assigned, so the caller's value stays as it was.
            if (FromCatID == ToCatID)
            {
                message = "失败：应该移动到另一个分类下。";
                return message;
            }

            // The same three-way split as CopyItemForStockOrSell, recorded as action types 5, 6
            // and 7. In the last case the source link is re-pointed instead of kept alongside a
            // new one.
            if (CheckItemIsNoCategory(itemID))
            {
                if (ToCatID == 0)
                {
                    message = "失败：应该移动到另一个分类下。";
                    return message;
                }
                try
                {
                    DatabaseHelper.U_Instance.BeginTransaction();
                    // A root-only item is moved by re-pointing its FromCatID link to ToCatID,
                    // exactly as the copy does.
                    DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update r_item_localcat set lcid=@newlcid where item_loc_id = @item_loc_id and lcid= @lcid", ToCatID, itemID, FromCatID);

                    //撤销第一个sql语句，将该条item的lcid=ToCatID复制到lcid=0的条目
                    int id = Item.SaveActionHistoryForAddTransaction(itemID, ToCatID);
                    // As in the copy, the text built as undoSql re-applies the change and is
                    // passed first, while redoSql restores FromCatID and drops history row id.
                    string[] undoSqlArr = ("update r_item_localcat set lcid={0} where item_loc_id = {1} and lcid={2}|" +
                        " insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})").Split('|');
                    string undoSql = String.Format(undoSqlArr[0], ToCatID, itemID, FromCatID) + "|" + String.Format(undoSqlArr[1], ToCatID, itemID);
                    string[] redoSqlArr = ("update r_item_localcat set lcid={0} where item_loc_id={1} and lcid={2}|" +
                        "delete from u_action_history where id={0}").Split('|');
                    string redoSql = String.Format(redoSqlArr[0], FromCatID, itemID, ToCatID) + "|" + String.Format(redoSqlArr[1], id);
                    // The helper's return value is kept in actionId. MoveItem passes it to the
                    // status-change step so that step can extend the same action row.
                    actionId = Item.InsertActionTableTransaction(undoSql, redoSql, 5);
                    DatabaseHelper.U_Instance.CommitTransaction();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.StackTrace);
                    message = "失败：" + e.Message;
                    return message;
                }
                finally
                {
                    DatabaseHelper.U_Instance.DisposeTransaction();
                }
            }
            else
            {
                // Moving into the root empties the item's real categories, and the statements
                // match the copy-to-root case.
                if (ToCatID == 0)
                {
                    try
                    {
                        DatabaseHelper.U_Instance.BeginTransaction();

                        //删除所有的lcid>0的行
                        //构造撤销sql语句
                        string[] sqlWholeTextArr = "delete from r_item_localcat where item_loc_id = {0} and lcid=0|insert into r_item_localcat(item_loc_id,lcid,deleted) values({0},{1},{2})|delete from u_action_history where id={0}".Split('|');
                        string[] undoSqlArr = ("update r_item_localcat set lcid={0} where item_loc_id = {1} and lcid= {2}|" +
                            "delete from r_item_localcat where item_loc_id = {0} and lcid>0|" +
                            "insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})").Split('|');
                        string undoSql = "";
                        string undoSql1 = "";
                        // The links are captured inside the transaction before the re-point and
                        // the delete change them.
                        DataTable dt = DatabaseHelper.U_Instance.ExcuteQueryTransaction("select * from r_item_localcat where item_loc_id=@item_loc_id and lcid>0", itemID);
                        if (dt != null && dt.Rows.Count > 0)
                        {

                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                // 保存写操作
                                int id = Item.SaveActionHistoryForDelTransaction(itemID, Convert.ToInt32(dt.Rows[i]["lcid"]));
                                // Each removed link is reinserted with its original deleted flag
                                // when the change is reversed.
                                undoSql += "|" + String.Format(sqlWholeTextArr[1], itemID, Convert.ToInt32(dt.Rows[i]["lcid"]), Convert.ToInt32(dt.Rows[i]["deleted"]));
                                undoSql += "|" + String.Format(sqlWholeTextArr[2], id);

                                undoSql1 += "|" + String.Format(undoSqlArr[2], Convert.ToInt32(dt.Rows[i]["lcid"]), itemID);
                            }
                        }

                        undoSql += "|" + String.Format(sqlWholeTextArr[0], itemID);

                        //采用第一个相当于更换类目，redo第二个
                        DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update r_item_localcat set lcid=@newlcid where item_loc_id = @item_loc_id and lcid= @lcid", ToCatID, itemID, FromCatID);
                        DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("delete from r_item_localcat where item_loc_id = @item_loc_id and lcid>0", itemID);

                        // The re-applying text repeats the DEL history inserts, then the re-point
                        // and the delete of real links.
                        string undoSql2 = undoSql1.Trim('|') + "|" + String.Format(undoSqlArr[0], ToCatID, itemID, FromCatID) + "|" + String.Format(undoSqlArr[1], itemID);
                        string redoSql = undoSql.Trim('|');

                        //插入历史信息表，用于redo和undo操作
                        actionId = Item.InsertActionTableTransaction(undoSql2, redoSql, 6);
                        DatabaseHelper.U_Instance.CommitTransaction();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                        message = "失败：" + e.Message;
                        return message;
                    }
                    finally
                    {
                        DatabaseHelper.U_Instance.DisposeTransaction();
                    }
                }
                else
                {
                    // false tells CheckItemAddToCategory this is a move. Its result codes are read
                    // the same way as in the copy.
                    int rs = Items.Item.CheckItemAddToCategory(FromCatID, ToCatID, itemID, false);
                    if (rs == 0)//要添加项不属于目标目录
                    {
                        try
                        {
                            DatabaseHelper.U_Instance.BeginTransaction();
                            // The source link becomes the target link, so the item keeps the same
                            // number of categories.
                            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update r_item_localcat set lcid=@newlcid where item_loc_id = @item_loc_id and lcid= @lcid", ToCatID, itemID, FromCatID);

                            //撤销第一个sql语句，将该条item的lcid=ToCatID复制到FromCatID的条目
                            int id = Item.SaveActionHistoryForAddTransaction(itemID, ToCatID);
                            // The move records both an ADD for ToCatID and a DEL for FromCatID.
                            // The reversing text deletes both history rows by id, and the
                            // re-applying text inserts both again.
                            int append = Item.SaveActionHistoryForDelTransaction(itemID, FromCatID);//不设置自反。只需要考虑undo。
                            string[] undoSqlArr = ("update r_item_localcat set lcid={0} where item_loc_id = {1} and lcid= {2}|" +
                                "insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})|" +
                                "insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})").Split('|');
                            // The re-applying text re-points FromCatID to ToCatID and re-creates
                            // the DEL and ADD history rows.
                            string undoSql = String.Format(undoSqlArr[0], ToCatID, itemID, FromCatID) +
                                "|" + String.Format(undoSqlArr[1], FromCatID, itemID) +
                                "|" + String.Format(undoSqlArr[2], ToCatID, itemID);
                            string[] redoSqlArr = ("update r_item_localcat set lcid= {0} where item_loc_id= {1} and lcid= {2}|" +
                                "delete from u_action_history where id={0}").Split('|');
                            // The reversing text points the link back to FromCatID and removes
                            // history rows id and append.
                            string redoSql = String.Format(redoSqlArr[0], FromCatID, itemID, ToCatID) +
                                "|" + String.Format(redoSqlArr[1], id) +
                                "|" + String.Format(redoSqlArr[1], append);
                            // Action type 7 marks a move between two real categories.
                            actionId = Item.InsertActionTableTransaction(undoSql, redoSql, 7);
                            DatabaseHelper.U_Instance.CommitTransaction();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.StackTrace);
                            message = "失败：" + e.Message;
                            return message;
                        }
                        finally
                        {
                            DatabaseHelper.U_Instance.DisposeTransaction();
                        }
                        // Reached only after the commit, with message still empty.
                        message = "";
                    }
                    else
                    {
                        if (rs == 1)
                        {
                            message = "失败：最多能属于五个分类。";
                            return message;
                        }

                        message = "失败：目标目录下已经包含该商品。";
                        return message;
                    }
                }
            }
            ID = actionId;
            return message;
        }

        /// <summary>
        /// 将单个商品从库存移动到在售
        /// </summary>
        /// <param name="item"></param>
        /// <param name="FromCatID"></param>
        public static void MoveItemFromStockToSell(Items.Item item, int FromCatID)
        {
            // loc_on is read before anything changes, so the reversing text can write back the
            // exact earlier value.
            int loc_on_org = item.loc_on;

            // These writes run as separate statements with no transaction. loc_on is incremented
            // only when item_rootid holds a value that is neither empty nor "0". For example,
            // loc_on 2 becomes 3; the reversing text restores status 3 and loc_on 2, and the
            // re-applying text sets status 1 and loc_on 3.
            item.Update("item_status", (int)ItemStatus.Selling);
            if (!String.IsNullOrEmpty(item.item_rootid.Value) && item.item_rootid.Value != "0")
                item.Update("loc_on", loc_on_org + 1);

            //撤销第一个sql语句，将该条item的status=Status.Stock复制到原始状态
            string[] undoSqlArr = "update t_item set item_status=3 where loc_id={0}|update t_item set loc_on={0} where loc_id={1}".Split('|');
            // The reversing text is two statements: the stock status 3, and the original loc_on.
            string undoSql = String.Format(undoSqlArr[0], item.loc_id);
            undoSql = undoSql + "|" + String.Format(undoSqlArr[1], loc_on_org, item.loc_id);
            // Re-applying sets status and loc_on in one statement, and this string goes first in
            // the call below.
            string redoSql = String.Format("update t_item set item_status=1 ,loc_on={0} where loc_id={1}", loc_on_org + 1, item.loc_id);

            //插入历史信息表，用于redo和undo操作
            Items.Item.InsertActionTable(redoSql, undoSql, (int)TransactionLogType.SIGN_OFF_ctl);
        }

        /// <summary>
        /// 将商品（假定商品来自库存商品的根目录）从库存移动到在售
        /// </summary>
        /// <param name="items"></param>
        /// <param name="FromCatID"></param>
        public static void MoveItemsFromStockToSell(List<Items.Item> items, int FromCatID)
        {
            // Items.Item.DeleteActionTable runs once before the loop, and then each item writes
            // its own action row.
            Items.Item.DeleteActionTable();
            // Items are processed in list order. An exception from one item stops the rest of the
            // batch.
            foreach (Items.Item item in items)
            {
                MoveItemFromStockToSell(item, FromCatID);
            }
        }

        /// <summary>
        /// 将商品（假定商品来自库存商品的根目录）从库存移动到在售
        /// </summary>
        /// <param name="items"></param>
        /// <param name="FromCatID"></param>
        public static void MoveItemsFromStockToSell(List<Items.Item> items, int FromCatID, System.ComponentModel.BackgroundWorker reporter)
        {
            // Same batch as above, with progress reporting and cancellation through the
            // BackgroundWorker.
            Items.Item.DeleteActionTable();
            int processValue = 0;
            // The first report passes 0 with the item count as user state. Each later report
            // passes the running count of finished items as the progress value, not a percentage.
            reporter.ReportProgress(0, items.Count);
            foreach (Items.Item item in items)
            {
                // Cancellation is checked before each item, and items processed earlier keep their
                // new status.
                if (reporter.CancellationPending)
                    return;

                MoveItemFromStockToSell(item, FromCatID);
                // Reported after each item finishes, so the last value equals items.Count when the
                // batch is not cancelled.
                reporter.ReportProgress(++processValue);
            }
        }


        /// <summary>
        /// 将单个商品从库存移动到在售
        /// </summary>
        /// <param name="item"></param>
        /// <param name="FromCatID"></param>
        /// <param name="id"></param>
        public static void MoveItemFromStockToSell(Items.Item item, int FromCatID, int id)
        {
            // Merging variant: the writes and the statement texts match the two-argument overload,
            // but the text is attached to action row id when that row exists.
            item.Update("item_status", (int)ItemStatus.Selling);


            // loc_on is read after the status write, and the reversing text restores that value.
            int loc_on_org = item.loc_on;
            if (!String.IsNullOrEmpty(item.item_rootid.Value) && item.item_rootid.Value != "0")
                item.Update("loc_on", loc_on_org + 1);

            string[] undoSqlArr = "update t_item set item_status=3 where loc_id={0}|update t_item set loc_on={0} where loc_id={1}".Split('|');
            string undoSql = String.Format(undoSqlArr[0], item.loc_id);
            undoSql = undoSql + "|" + String.Format(undoSqlArr[1], loc_on_org, item.loc_id);
            string redoSql = String.Format("update t_item set item_status=1 ,loc_on={0} where loc_id={1}", loc_on_org + 1, item.loc_id);

            // When u_action has a row with this id, its stored undo and redo texts are prefixed to
            // the new ones with '|' and written back, so the earlier statements run before this
            // status change. With id -1, or any id that has no row, a new action row is inserted
            // instead.
            DataTable dt = GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteQuery("select undo,redo from u_action where id=@id", id);
            if (dt != null && dt.Rows.Count > 0)
            {
                // An empty stored text is not prefixed, which avoids a leading '|' separator.
                if (!String.IsNullOrEmpty(dt.Rows[0][0].ToString()))
                {
                    undoSql = dt.Rows[0][0].ToString() + "|" + undoSql;
                }

                if (!String.IsNullOrEmpty(dt.Rows[0][1].ToString()))
                {
                    redoSql = dt.Rows[0][1].ToString() + "|" + redoSql;
                }
                string undoSql2 = undoSql;
                GalveVan.Logic.Items.Item.UpdateActionTable("redo", redoSql, id);
                GalveVan.Logic.Items.Item.UpdateActionTable("undo", undoSql2, id);
                // Returning here skips the insert below, so each call writes exactly one action
                // row or updates exactly one.
                return;
            }

            //插入历史信息表，用于redo和undo操作
            Items.Item.InsertActionTable(redoSql, undoSql, (int)TransactionLogType.SIGN_OFF_ctl);

        }

        /// <summary>
        /// 将单个商品从在售移动到库存
        /// </summary>
        /// <param name="item"></param>
        /// <param name="FromCatID"></param>
        public static void MoveItemFromSellToStock(Items.Item item, int FromCatID)
        {
            // Mirror of MoveItemFromStockToSell. The original loc_on is captured first so the
            // reversing text can restore it.
            int loc_on_org = item.loc_on;

            // Stock status 3 is written together with loc_is_recommand 0, in one direct statement
            // outside any transaction.
            GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQuery(String.Format("update t_item set item_status=3,loc_is_recommand=0 where loc_id={0}", item.loc_id));

            // loc_on is decremented under the same item_rootid condition that the Stock-to-Sell
            // path uses to increment it.
            if (!String.IsNullOrEmpty(item.item_rootid.Value) && item.item_rootid.Value != "0")
                item.Update("loc_on", loc_on_org - 1);

            //撤销第一个sql语句，将该条item的status=Status.Stock复制到原始状态
            string[] undoSqlArr = "update t_item set item_status=1 where loc_id={0}|update t_item set loc_on={0} where loc_id={1}".Split('|');
            string undoSql = String.Format(undoSqlArr[0], item.loc_id);
            undoSql = undoSql + "|" + String.Format(undoSqlArr[1], loc_on_org, item.loc_id);
            // Re-applying writes status 3 and loc_on minus one. Reversing writes status 1 and the
            // original loc_on.
            string redoSql = String.Format("update t_item set item_status=3,loc_on={0} where loc_id={1}", loc_on_org - 1, item.loc_id);

            //插入历史信息表，用于redo和undo操作
            Items.Item.InsertActionTable(redoSql, undoSql, (int)TransactionLogType.RE_shalf_ctl);
        }

        /// <summary>
        /// 将一组商品（假定商品来自库存商品的根目录）从在售移动到库存
        /// </summary>
        /// <param name="items"></param>
        /// <param name="FromCatID"></param>
        public static void MoveItemsFromSellToStock(List<Items.Item> items, int FromCatID)
        {
            // Clears the action table once, then writes one action row per item.
            Items.Item.DeleteActionTable();
            foreach (Items.Item item in items)
            {
                MoveItemFromSellToStock(item, FromCatID);
            }
        }

        /// <summary>
        /// 将一组商品（假定商品来自库存商品的根目录）从在售移动到库存
        /// </summary>
        /// <param name="items"></param>
        /// <param name="FromCatID"></param>
        public static void MoveItemsFromSellToStock(List<Items.Item> items, int FromCatID, System.ComponentModel.BackgroundWorker reporter)
        {
            Items.Item.DeleteActionTable();
            int processValue = 0;
            // Reports the item count first, then the running count after each item.
            reporter.ReportProgress(0, items.Count);
            foreach (Items.Item item in items)
            {
                // Stops before the next item when cancellation is pending, and earlier items stay
                // in stock.
                if (reporter.CancellationPending)
                    return;
                MoveItemFromSellToStock(item, FromCatID);
                reporter.ReportProgress(++processValue);
            }
        }

        /// <summary>
        /// 将单个商品从在售移动到库存
        /// </summary>
        /// <param name="item"></param>
        /// <param name="FromCatID"></param>
        /// <param name="id"></param>
        public static void MoveItemFromSellToStock(Items.Item item, int FromCatID, int id)
        {
            // Merging variant of MoveItemFromSellToStock. The status write comes first, then
            // loc_on is read and adjusted.
            GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQuery(String.Format("update t_item set item_status=3,loc_is_recommand=0 where loc_id={0}", item.loc_id));

            int loc_on_org = item.loc_on;

            if (!String.IsNullOrEmpty(item.item_rootid.Value) && item.item_rootid.Value != "0")
                item.Update("loc_on", loc_on_org - 1);

            string[] undoSqlArr = "update t_item set item_status=1 where loc_id={0}|update t_item set loc_on={0} where loc_id={1}".Split('|');
            string undoSql = String.Format(undoSqlArr[0], item.loc_id);
            undoSql = undoSql + "|" + String.Format(undoSqlArr[1], loc_on_org, item.loc_id);
            string redoSql = String.Format("update t_item set item_status=3,loc_on={0} where loc_id={1}", loc_on_org - 1, item.loc_id);

            // An existing action row with this id gets its stored texts prefixed onto the new ones
            // and written back. Otherwise a new action row is inserted.
            DataTable dt = GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteQuery("select undo,redo from u_action where id=@id", id);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (!String.IsNullOrEmpty(dt.Rows[0][0].ToString()))
                {
                    undoSql = dt.Rows[0][0].ToString() + "|" + undoSql;
                }

                if (!String.IsNullOrEmpty(dt.Rows[0][1].ToString()))
                {
                    redoSql = dt.Rows[0][1].ToString() + "|" + redoSql;
                }
                string undoSql2 = undoSql;
                GalveVan.Logic.Items.Item.UpdateActionTable("redo", redoSql, id);
                GalveVan.Logic.Items.Item.UpdateActionTable("undo", undoSql2, id);
                return;
            }

            //插入历史信息表，用于redo和undo操作
            Items.Item.InsertActionTable(redoSql, undoSql, (int)TransactionLogType.RE_shalf_ctl);
        }

        /// <summary>
        /// 从本地类目到本地类目的复制
        /// </summary>
        /// <param name="item"></param>
        /// <param name="ToCatID"></param>
        public static string CopyItemFromLocalToLocal(Items.Item item, int ToCatID)
        {

            // Overwritten by SaveForReDo inside the try block.
            string[] ss = new string[2];
            // The item's current categories are fetched, and the target is appended with Type 1.
            // SaveForReDo therefore receives the full list of categories the copy should end up
            // in.
            List<Category> cats = Items.Item.GetCategorysForItem(item.loc_id);
            Category c = new Category();
            c.Lcid = ToCatID;
            c.Type = 1;

            cats.Add(c);

            try
            {
                GalveVan.Lib.DB.DatabaseHelper.U_Instance.BeginTransaction();
                // SaveForReDo runs inside the transaction and returns two statement texts. Only
                // ss[1] is kept here.
                ss = item.SaveForReDo(cats, Items.CateLogType.Local);

                string[] undoSqlArr = "delete from r_item_localcat where item_loc_id={0}|delete from t_item where loc_id={0}".Split('|');
                // The reversing text deletes the links and the item row, using item.loc_id as it
                // reads after SaveForReDo.
                string undoSql = String.Format(undoSqlArr[0], item.loc_id) + "|" + String.Format(undoSqlArr[1], item.loc_id);
                // ss[1] goes first in the action call, where the other routines place re-applying
                // statements, and the delete statements go second.
                string undoSql1 = ss[1].Trim('|');
                string redoSql = undoSql;

                // Recorded as COPY_LOCAL_2_LOCAL.
                Items.Item.InsertActionTableTransaction(undoSql1, redoSql, (int)TransactionLogType.COPY_LOCAL_2_LOCAL);

                GalveVan.Lib.DB.DatabaseHelper.U_Instance.CommitTransaction();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
                return "失败：" + e.Message;
            }
            finally
            {
                DatabaseHelper.U_Instance.DisposeTransaction();
            }
            return "";
        }

        public static string CopyItemFromTemplateToTemplate(Items.Item item, int ToCatID)
        {

            string[] ss = new string[2];
            // Same as CopyItemFromLocalToLocal, except that it reads template categories, tags the
            // target Type 2, saves as Template, and records the same COPY_LOCAL_2_LOCAL type.
            List<Category> cats = Items.Item.GetCategorysForTemplate(item.loc_id);
            Category c = new Category();
            c.Lcid = ToCatID;
            c.Type = 2;

            cats.Add(c);

            try
            {
                GalveVan.Lib.DB.DatabaseHelper.U_Instance.BeginTransaction();
                // The save and the action row commit together, or neither does.
                ss = item.SaveForReDo(cats, Items.CateLogType.Template);

                string[] undoSqlArr = "delete from r_item_localcat where item_loc_id={0}|delete from t_item where loc_id={0}".Split('|');
                string undoSql = String.Format(undoSqlArr[0], item.loc_id) + "|" + String.Format(undoSqlArr[1], item.loc_id);
                string undoSql1 = ss[1].Trim('|');
                string redoSql = undoSql;

                Items.Item.InsertActionTableTransaction(undoSql1, redoSql, (int)TransactionLogType.COPY_LOCAL_2_LOCAL);

                GalveVan.Lib.DB.DatabaseHelper.U_Instance.CommitTransaction();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
                return "失败：" + e.Message;
            }
            finally
            {
                DatabaseHelper.U_Instance.DisposeTransaction();
            }
            return "";
        }

        /// <summary>
        /// 从本地类目到在售或库存类目的复制
        /// </summary>
        /// <param name="item"></param>
        /// <param name="type"></param>
        public static string CopyItemFromLocalToSellOrStock(Items.Item item, Items.CateLogType type)
        {
            // The in-memory item is adjusted before saving. Sell sets Selling; Stock sets Stock
            // and clears loc_is_recommand; any other type keeps the status.
            if (type == Items.CateLogType.Sell)
            {
                item.item_status = Items.ItemStatus.Selling;
            }
            else if (type == Items.CateLogType.Stock)
            {
                item.item_status = Items.ItemStatus.Stock;
                item.loc_is_recommand = 0;
            }
            // loc_type 1 is set whatever the target type.
            item.loc_type = 1;

            try
            {
                GalveVan.Lib.DB.DatabaseHelper.U_Instance.BeginTransaction();

                // Categories are read through the open transaction and passed on unchanged, so the
                // copy keeps the source's category links.
                List<Category> cats = Items.Item.GetCategorysForItemTransaction(item.loc_id);
                string[] ss = item.SaveForReDo(cats, type);

                string[] undoSqlArr = "delete from r_item_localcat where item_loc_id={0}|delete from t_item where loc_id={0}|delete from u_action_history where id={0}".Split('|');
                // The reversing text starts with deleting the links and the item row, keyed by
                // item.loc_id after the save.
                string undoSql = String.Format(undoSqlArr[0], item.loc_id) + "|" + String.Format(undoSqlArr[1], item.loc_id);

                string redoSql = ss[1];
                // ss[0] is appended to the reversing text, while ss[1] alone forms the re-applying
                // text.
                undoSql = undoSql + "|" + ss[0].Trim('|');

                // Both texts are trimmed of stray '|' separators and recorded as
                // COPY_LOCAL_2_SELLSTOCK.
                Items.Item.InsertActionTableTransaction(redoSql.Trim('|'), undoSql.Trim('|'), (int)TransactionLogType.COPY_LOCAL_2_SELLSTOCK);

                GalveVan.Lib.DB.DatabaseHelper.U_Instance.CommitTransaction();
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.StackTrace);
                return "失败：" + e.Message;
            }
            finally
            {
                DatabaseHelper.U_Instance.DisposeTransaction();
            }
            return "";
        }

        /// <summary>
        /// 从本地类目到本地类目的移动
        /// </summary>
        /// <param name="item"></param>
        /// <param name="FromCatID"></param>
        /// <param name="ToCatID"></param>
        /// <param name="type"></param>
        public static string MoveItemFromLocalToLocal(Items.Item item, int FromCatID, int ToCatID, Items.CateLogType type)
        {
            if (FromCatID == ToCatID)
            {
                return "失败：应该移动到另一个分类下。";
            }

            string undoSql = "";
            string redoSql = "";
            // Runs without a transaction: one update re-points the link, and the action row is
            // written separately afterward. The type argument is not read.
            GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQuery("update r_item_localcat set lcid=@lcid where lcid=@oldlcid and item_loc_id= @item_loc_id", ToCatID, FromCatID, item.loc_id);

            // Reversing points the link back to FromCatID. Re-applying repeats the move.
            undoSql = String.Format("update r_item_localcat set lcid= {0} where item_loc_id= {1} and lcid= {2}", FromCatID, item.loc_id, ToCatID);
            redoSql = String.Format("update r_item_localcat set lcid= {0} where item_loc_id= {1} and lcid= {2}", ToCatID, item.loc_id, FromCatID);

            // The re-applying text goes first, as in the other action calls.
            Items.Item.InsertActionTable(redoSql, undoSql, (int)TransactionLogType.MOVE_LOCAL_2_LOCAL);


            return "";
        }

        /// <summary>
        /// 单个商品从模板类目到模板类目的移动
        /// </summary>
        /// <param name="item"></param>
        /// <param name="FromCatID"></param>
        /// <param name="ToCatID"></param>
        /// <param name="type"></param>
        public static string MoveItemFromTemplateToTemplate(GalveVan.Logic.Items.Item item, int FromCatID, int ToCatID, GalveVan.Logic.Items.CateLogType type)
        {
            if (FromCatID == ToCatID)
            {
                return "失败：应该移动到另一个分类下。";
            }

            string undoSql = "";
            string redoSql = "";
            // Identical to the local move, and recorded under the same MOVE_LOCAL_2_LOCAL type.
            GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQuery("update r_item_localcat set lcid=@lcid where lcid=@oldlcid and item_loc_id= @item_loc_id", ToCatID, FromCatID, item.loc_id);

            undoSql = String.Format("update r_item_localcat set lcid= {0} where item_loc_id= {1} and lcid= {2}", FromCatID, item.loc_id, ToCatID);
            redoSql = String.Format("update r_item_localcat set lcid= {0} where item_loc_id= {1} and lcid= {2}", ToCatID, item.loc_id, FromCatID);

            // A template move is logged with the local move type, so both share one action type.
            Items.Item.InsertActionTable(redoSql, undoSql, (int)TransactionLogType.MOVE_LOCAL_2_LOCAL);


            return "";
        }

        /// <summary>
        /// 从本地类目移动到回收站
        /// </summary>
        /// <param name="item"></param>
        /// <param name="FromCatID"></param>
        /// <param name="ToCatID"></param>
        /// <param name="type"></param>
        public static string MoveItemFromLocalToRecycle(Items.Item item, int FromCatID, int ToCatID, Items.CateLogType type)
        {
            // ToCatID is used only in this equality check. The recycle bin is expressed through
            // flags, not through a target link.
            if (FromCatID == ToCatID)
            {
                return "失败：应该移动到另一个分类下。";
            }
            try
            {
                GalveVan.Lib.DB.DatabaseHelper.U_Instance.BeginTransaction();

                // This is a soft delete. The item gets loc_delete 1 and its FromCatID link gets
                // deleted 1, which are exactly the rows EmptyGarbage later purges.
                GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update t_item set loc_delete=1 where loc_id=@loc_id", item.loc_id);
                // Only the FromCatID link is flagged, and any other links the item has stay
                // active.
                GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update r_item_localcat set deleted=1 where lcid=@lcid and item_loc_id= @item_loc_id", FromCatID, item.loc_id);

                string undoSql = "";
                string redoSql = "";

                // Each text is a two-statement template split on '|' and formatted piece by piece,
                // because the two statements take different argument lists.
                undoSql = String.Format("update t_item set loc_delete=0 where loc_id={0}|update r_item_localcat set deleted=0 where lcid={0} and item_loc_id={1}".Split('|')[0], item.loc_id) + "|"
                    + String.Format("update t_item set loc_delete=0 where loc_id={0}|update r_item_localcat set deleted=0 where lcid={0} and item_loc_id={1}".Split('|')[1], FromCatID, item.loc_id);
                // The re-applying text sets both flags to 1 again, and it is passed first below.
                redoSql = String.Format("update t_item set loc_delete=1 where loc_id={0}|update r_item_localcat set deleted=1 where lcid={0} and item_loc_id={1}".Split('|')[0], item.loc_id) + "|"
                    + String.Format("update t_item set loc_delete=1 where loc_id={0}|update r_item_localcat set deleted=1 where lcid={0} and item_loc_id={1}".Split('|')[1], FromCatID, item.loc_id);

                //insert into undo sql,撤销语句小心null
                Items.Item.InsertActionTableTransaction(redoSql, undoSql, (int)TransactionLogType.MOVE_LOCAL_2_RECYCLE);

                // Both flag changes and the action row commit together.
                GalveVan.Lib.DB.DatabaseHelper.U_Instance.CommitTransaction();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
                return "失败：" + e.Message;
            }
            finally
            {
                DatabaseHelper.U_Instance.DisposeTransaction();
            }
            return "";
        }
        /// <summary>
        /// 从本地类目移动到在售或库存类目
        /// </summary>
        /// <param name="item"></param>
        /// <param name="FromCatID"></param>
        /// <param name="ToCatID"></param>
        /// <param name="type"></param>
        public static string MoveItemFromLocalToSellOrStock(Items.Item item, int FromCatID, int ToCatID, Items.CateLogType type)
        {
            if (FromCatID == ToCatID)
            {
                return "失败：应该移动到另一个分类下。";
            }

            try
            {
                GalveVan.Lib.DB.DatabaseHelper.U_Instance.BeginTransaction();


                // Only Sell (status 1) and Stock (status 3, plus a cleared recommend flag) change
                // the status. Other types skip that step, but the link steps below still run.
                if (type == Items.CateLogType.Sell)
                {
                    DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update t_item set item_status=1 where loc_id=@loc_id", item.loc_id);
                    item.item_status = Items.ItemStatus.Selling;
                }
                else if (type == Items.CateLogType.Stock)
                {
                    DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update t_item set item_status=3,loc_is_recommand=0 where loc_id=@loc_id", item.loc_id);
                    item.item_status = Items.ItemStatus.Stock;
                }

                string undoSql = "";
                string redoSql = "";
                // The reversing text begins by reinserting the FromCatID link as active, then sets
                // loc_type 0 and status -1, the status GetCatNodeDesc counts as local.
                string[] undoSqlArr = "insert into r_item_localcat(item_loc_id,lcid,deleted) values({0},{1},{2})|update t_item set loc_type=0,item_status=-1 where loc_id={0}|delete from u_action_history where id={0}".Split('|');
                string[] redoSqlArr = ("delete from r_item_localcat where item_loc_id={0} and lcid={1}|" +
                    "update t_item set loc_type=1,item_status={0} where loc_id={1}|" +
                    "insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})").Split('|');
                // Both reversing statements are formatted first, so they come before the history
                // deletions appended in the loop.
                undoSql = String.Format(undoSqlArr[0], item.loc_id, FromCatID, 0) + "|" + String.Format(undoSqlArr[1], item.loc_id);
                // Categories are read before the FromCatID link is deleted, so the list still
                // contains FromCatID.
                List<Category> cats = Items.Item.GetCategorysForItemTransaction(item.loc_id);
                if (cats != null && cats.Count > 0)
                {
                    for (int i = 0; i < cats.Count; i++)
                    {
                        // The root link is skipped. Every other link gets an ADD history row:
                        // re-inserting it goes into the re-applying text, and deleting it by id
                        // goes into the reversing text.
                        if (cats[i].Lcid != 0)
                        {
                            int id = Items.Item.SaveActionHistoryForAddTransaction(item.loc_id, cats[i].Lcid);

                            redoSql += "|" + String.Format(redoSqlArr[2], cats[i].Lcid, item.loc_id);
                            undoSql += "|" + String.Format(undoSqlArr[2], id);

                        }
                    }
                }

                // Only after the history is written is the item marked loc_type 1 and its
                // FromCatID link removed.
                GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update t_item set loc_type=1 where loc_id=@loc_id", item.loc_id);
                GalveVan.Lib.DB.DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("delete from r_item_localcat where item_loc_id=@item_loc_id and lcid=@lcid", item.loc_id, FromCatID);

                // The re-applying text ends with the link delete and a status write that uses the
                // item's status as set above.
                string redoSql1 = redoSql + "|" + String.Format(redoSqlArr[0], item.loc_id, FromCatID) + "|" + String.Format(redoSqlArr[1], (int)item.item_status, item.loc_id);

                string redoSql2 = redoSql1.Trim('|');
                string undoSql2 = undoSql.Trim('|');

                //insert into undo sql
                Items.Item.InsertActionTableTransaction(redoSql2, undoSql2, (int)TransactionLogType.MOVE_LOCAL_2_SELLSTOCK);

                GalveVan.Lib.DB.DatabaseHelper.U_Instance.CommitTransaction();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
                return "失败：" + e.Message;
            }
            finally
            {
                DatabaseHelper.U_Instance.DisposeTransaction();
            }
            return "";
        }

        /// <summary>
        /// 更加能获取的类型来判定是什么移动
        /// </summary>
        /// <param name="FromType"></param>
        /// <param name="ToType"></param>
        /// <param name="item"></param>
        /// <param name="FromCatID"></param>
        /// <param name="ToCatID"></param>
        /// <returns></returns>
        static string MoveItem(Items.CateLogType FromType, Items.CateLogType ToType, Items.Item item, int FromCatID, int ToCatID)
        {
            // Chooses the routine by the (FromType, ToType) pair. Pairs without a branch return an
            // empty message, which MoveItems counts as success.
            string message = "";
            // Moves inside the local or template trees and moves from local into sell, stock or
            // the recycle bin each have their own routine.
            if (FromType == Items.CateLogType.Local && ToType == Items.CateLogType.Local)
            {
                message = MoveItemFromLocalToLocal(item, FromCatID, ToCatID, ToType);
            }
            else if (FromType == Items.CateLogType.Template && ToType == Items.CateLogType.Template)
            {
                message = MoveItemFromTemplateToTemplate(item, FromCatID, ToCatID, ToType);
            }
            else if (FromType == Items.CateLogType.Local && ToType == Items.CateLogType.Recycle)
            {
                message = MoveItemFromLocalToRecycle(item, FromCatID, ToCatID, ToType);
            }
            else if (FromType == Items.CateLogType.Local && ToType == Items.CateLogType.Sell)
            {
                message = MoveItemFromLocalToSellOrStock(item, FromCatID, ToCatID, ToType);
            }
            else if (FromType == Items.CateLogType.Local && ToType == Items.CateLogType.Stock)
            {
                message = MoveItemFromLocalToSellOrStock(item, FromCatID, ToCatID, ToType);
            }
            else if (FromType == Items.CateLogType.Sell && ToType == Items.CateLogType.Stock)
            {
                // If the item already belongs to ToCatID, the relation move is skipped. The
                // message stays empty, so the status change below still runs with actionId = -1.
                int actionId = -1;
                bool alreadyInTarget = false;
                // Checks the target against every current link of the item. When the item is
                // already there, the link move is skipped.
                List<Category> cats = Items.Item.GetCategorysForItem(item.loc_id);
                foreach (Category c in cats)
                {
                    if (c.Lcid == ToCatID)
                    {
                        alreadyInTarget = true;
                        break;
                    }
                }

                if (!alreadyInTarget)//可移动
                {
                    // Moves the link within the stock or sell categories. On success actionId
                    // holds the new action row id, which the status change below extends.
                    message = MoveItemForStockOrSell(item.loc_id, FromCatID, ToCatID, item.item_name.Value, ref actionId);
                }
                // When actionId comes from the relation move, the status change is appended to that same
                // action row, so one undo reverts both. When no u_action row has id actionId, the status
                // change gets its own row.
                if (String.IsNullOrEmpty(message))// 可移动类目下移动  
                    MoveItemFromSellToStock(item, FromCatID, actionId);
            }
            else if (FromType == Items.CateLogType.Stock && ToType == Items.CateLogType.Sell)
            {
                int actionId = -1;
                bool alreadyInTarget = false;
                List<Category> cats = Items.Item.GetCategorysForItem(item.loc_id);
                foreach (Category c in cats)
                {
                    if (c.Lcid == ToCatID)
                    {
                        alreadyInTarget = true;
                        break;
                    }
                }

                if (!alreadyInTarget)
                {
                    message = MoveItemForStockOrSell(item.loc_id, FromCatID, ToCatID, item.item_name.Value, ref actionId);
                }
                // The Stock-to-Sell case follows the same order: link move first, then the status
                // change only when message is empty.
                if (String.IsNullOrEmpty(message))// 可移动类目下移动  
                    MoveItemFromStockToSell(item, FromCatID, actionId);
            }
            else if (FromType == Items.CateLogType.Stock && ToType == Items.CateLogType.Stock)
            {
                int actionId = -1;
                // Within one tree only the link moves, and the status is left unchanged.
                message = MoveItemForStockOrSell(item.loc_id, FromCatID, ToCatID, item.item_name.Value, ref actionId);
            }
            else if (FromType == Items.CateLogType.Sell && ToType == Items.CateLogType.Sell)
            {
                int actionId = -1;
                // The Sell-to-Sell case works the same way as Stock-to-Stock.
                message = MoveItemForStockOrSell(item.loc_id, FromCatID, ToCatID, item.item_name.Value, ref actionId);
            }
            else if ((FromType == Items.CateLogType.Sell || FromType == Items.CateLogType.Stock) && ToType == Items.CateLogType.Recycle)//移到回收站
            {
                // Recycling from sell or stock is handed to Items.Item, and message stays empty.
                Items.Item.MoveItemFromSellOrStockToRecycle(FromCatID, item.loc_id, FromType);
            }
            else
                message = "";
            return message;
        }

        /// <summary>
        /// 一批商品移动操作
        /// </summary>
        /// <param name="FromType"></param>
        /// <param name="ToType"></param>
        /// <param name="items"></param>
        /// <param name="FromCatID"></param>
        /// <param name="ToCatID"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool MoveItems(Items.CateLogType FromType, Items.CateLogType ToType, List<Items.Item> items, int FromCatID, int ToCatID, ArrayList result)
        {
            // Clears the action table once, then moves each item in list order. Each item adds one
            // string[3] row: the item name, the label 商品移动, and either the failure text or 成功.
            Items.Item.DeleteActionTable();
            // result is passed by value, so when it is null the rows go into a local list the
            // caller never sees. Pass a list to read the rows.
            if (result == null)
                result = new ArrayList();
            string message = "";//返回用于显示的结果信息，提示状态或失败原因
            bool success = true;
            foreach (Items.Item item in items)
            {
                // One failure does not stop the batch. success becomes false, and the loop
                // continues with the next item.
                message = MoveItem(FromType, ToType, item, FromCatID, ToCatID);
                string[] s;
                if (!String.IsNullOrEmpty(message))
                {
                    s = new string[3] { item.item_name.Value, "商品移动", message };
                    success = false;

                }
                else
                    s = new string[3] { item.item_name.Value, "商品移动", "成功" };
                // Rows are added in item order, one per processed item.
                result.Add(s);
            }
            return success;
        }

        public static bool MoveItems(Items.CateLogType FromType, Items.CateLogType ToType, List<Items.Item> items, int FromCatID, int ToCatID, System.ComponentModel.BackgroundWorker reporter, ArrayList result)
        {
            Items.Item.DeleteActionTable();
            if (result == null)
                result = new ArrayList();
            string message = "";//返回用于显示的结果信息，提示状态或失败原因
            bool success = true;
            int processValue = 0;
            // Reports the item count first, then the number of items done after each move.
            reporter.ReportProgress(0, items.Count);
            foreach (Items.Item item in items)
            {
                // Cancelling breaks the loop, and the return value covers only the items already
                // processed.
                if (reporter.CancellationPending)
                    break;

                message = MoveItem(FromType, ToType, item, FromCatID, ToCatID);
                string[] s;
                if (!String.IsNullOrEmpty(message))
                {
                    s = new string[3] { item.item_name.Value, "商品移动", message };
                    success = false;

                }
                else
                    s = new string[3] { item.item_name.Value, "商品移动", "成功" };
                result.Add(s);
                reporter.ReportProgress(++processValue);
            }
            return success;
        }

        /// <summary>
        /// 单条复制
        /// </summary>
        /// <param name="FromType"></param>
        /// <param name="ToType"></param>
        /// <param name="item"></param>
        /// <param name="FromCatID"></param>
        /// <param name="ToCatID"></param>
        /// <returns></returns>
        static string CopyItem(Items.CateLogType FromType, Items.CateLogType ToType, Items.Item item, int FromCatID, int ToCatID)
        {
            // Same dispatch shape as MoveItem. The supported pairs are local or template within
            // their own tree, local into sell or stock, and copies within stock or within sell.
            string message = "";
            if (FromType == Items.CateLogType.Local && ToType == Items.CateLogType.Local)
            {
                message = CopyItemFromLocalToLocal(item, ToCatID);
            }
            else if (FromType == Items.CateLogType.Template && ToType == Items.CateLogType.Template)
            {
                message = CopyItemFromTemplateToTemplate(item, ToCatID);
            }
            else if (FromType == Items.CateLogType.Local && ToType == Items.CateLogType.Sell)
            {
                message = CopyItemFromLocalToSellOrStock(item, ToType);
            }
            else if (FromType == Items.CateLogType.Local && ToType == Items.CateLogType.Stock)
            {
                message = CopyItemFromLocalToSellOrStock(item, ToType);
            }
            else if (FromType == Items.CateLogType.Stock && ToType == Items.CateLogType.Stock)
            {
                // Copies within stock or within sell go through the three-case relation copy, and
                // the item name is not used there.
                message = CopyItemForStockOrSell(item.loc_id, FromCatID, ToCatID, item.item_name.Value);
            }
            else if (FromType == Items.CateLogType.Sell && ToType == Items.CateLogType.Sell)
            {
                message = CopyItemForStockOrSell(item.loc_id, FromCatID, ToCatID, item.item_name.Value);
            }
            else
                message = "";
            return message;
        }

        /// <summary>
        /// 批量复制
        /// </summary>
        /// <param name="FromType"></param>
        /// <param name="ToType"></param>
        /// <param name="items"></param>
        /// <param name="FromCatID"></param>
        /// <param name="ToCatID"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool CopyItems(Items.CateLogType FromType, Items.CateLogType ToType, List<Items.Item> items, int FromCatID, int ToCatID, ArrayList result)
        {
            // Same batch shape as MoveItems, with the label 商品复制. Returns false when any item's
            // copy returned a message.
            Items.Item.DeleteActionTable();
            if (result == null)
                result = new ArrayList();
            string message = "";//返回用于显示的结果信息，提示状态或失败原因
            bool success = true;
            foreach (Items.Item item in items)
            {
                message = CopyItem(FromType, ToType, item, FromCatID, ToCatID);
                string[] s;
                if (!String.IsNullOrEmpty(message))
                {
                    s = new string[3] { item.item_name.Value, "商品复制", message };
                    success = false;

                }
                else
                    s = new string[3] { item.item_name.Value, "商品复制", "成功" };
                result.Add(s);
            }
            return success;
        }

        public static bool CopyItems(Items.CateLogType FromType, Items.CateLogType ToType, List<Items.Item> items, int FromCatID, int ToCatID, System.ComponentModel.BackgroundWorker reporter, ArrayList result)
        {
            Items.Item.DeleteActionTable();
            if (result == null)
                result = new ArrayList();
            string message = "";//返回用于显示的结果信息，提示状态或失败原因
            bool success = true;
            int processValue = 0;
            // Reports the item count first, then the running count after each copy.
            reporter.ReportProgress(0, items.Count);
            foreach (Items.Item item in items)
            {
                // A pending cancellation ends the batch before the next item, and earlier copies
                // are kept.
                if (reporter.CancellationPending)
                    break;
                message = CopyItem(FromType, ToType, item, FromCatID, ToCatID);
                string[] s;
                if (!String.IsNullOrEmpty(message))
                {
                    s = new string[3] { item.item_name.Value, "商品复制", message };
                    success = false;

                }
                else
                    s = new string[3] { item.item_name.Value, "商品复制", "成功" };
                result.Add(s);
                reporter.ReportProgress(++processValue);
            }
            return success;
        }
#region 获取线上类目ID,和父类目ID
        public static string[] GetOnlineIDAndParentIDForCat(int id)
        {
            // The category's own di is read by lcid.
            DataTable table1 = DatabaseHelper.U_Instance.ExcuteQuery("select di from t_localcat where lcid=@lcid", id);
            // The parent's di is read through a subquery on plcid.
            DataTable table2 = DatabaseHelper.U_Instance.ExcuteQuery("select di from t_localcat where lcid=(select plcid from t_localcat where lcid=@lcid)", id);
            string  online_id ="";
            string parentId ="";

            if (table1 != null && table1.Rows.Count > 0)
            {
                online_id = table1.Rows[0][0].ToString();
            }
            // When no parent row exists, parentId is "0". When the category itself is missing,
            // online_id is an empty string.
            if (table2 != null && table2.Rows.Count > 0)
            {
                parentId = table2.Rows[0][0].ToString();
            }
            else
                parentId = "0";
            return new string[] {online_id,parentId};
        }
#endregion
#region 根据di取lcid
        public static int GetLcidByDi(string id)
        {
            // di is not filtered by type. When several rows share a di, the database decides which
            // lcid comes first.
            DataTable dt = DatabaseHelper.U_Instance.ExcuteQuery("select lcid from t_localcat where di=@di", id);
            if (dt != null && dt.Rows.Count > 0)
            {
                return Convert.ToInt32(dt.Rows[0]["lcid"]);
            }
            // -1 means no category carries that di.
            return -1;
        }
#endregion
        /// <summary>
        /// 得到一个类目所属商品个数,可以为0
        /// </summary>
        /// <param name="lcid">lcid</param>
        /// <param name="Type">type</param>
        /// <returns></returns>
        public static string GetCatNodeDesc(int lcid, Items.CateLogType Type)
        {
            // Builds a node label of the form description [own/own+children]. B counts active
            // items linked directly to lcid, and A counts those linked to its direct children. For
            // example, 3 direct items and 4 in child categories give "Name [3/7]". Each derived
            // table yields one row, so the joins produce a single row.
            string sql = " select B.num,A.num,C.description from ";
            // Only one level of children is counted, namely rows whose plcid equals lcid.
            sql += " (select count(loc_id) num from t_item where loc_delete=0 and @replace and loc_id in (select item_loc_id from r_item_localcat where lcid in (select lcid from t_localcat where plcid={0}) and deleted=0)) as A ";
            sql+="  left join ";
            // B is selected first, so column 0 holds the own count and column 1 the children
            // count.
            sql +=" (select count(loc_id) num from t_item where loc_delete=0 and @replace and loc_id in (select item_loc_id from r_item_localcat where lcid={0} and deleted=0)) as B ";
            sql += " left join (select description from t_localcat where lcid={0}) as C ";
            // The text @replace is swapped for a status filter before String.Format puts lcid into
            // every {0}.
            switch (Type)
            {
                case CateLogType.Local:
                    // Local items are those with status -1.
                    sql = sql.Replace("@replace", "item_status=-1");
                    break;
                case CateLogType.Sell:
                    // The sell or stock root is rebuilt. A counts items with that status linked to
                    // any category other than 0, and B counts those linked to 0, so the total
                    // covers the whole tree.
                    if (lcid == 0)
                    {
                        sql = " select B.num,A.num,'在售商品' as description from ";
                        sql += " (select count(loc_id) num from t_item where item_status=1 and loc_id in (select item_loc_id from r_item_localcat where deleted=0 and lcid<>0) and loc_delete=0) as A ";
                        sql += "  left join ";
                        sql += " (select count(loc_id) num from t_item where item_status=1 and loc_delete=0 and loc_id in (select item_loc_id from r_item_localcat where lcid={0} and deleted=0)) as B ";
                    }
                    else
                        sql = sql.Replace("@replace", "item_status=1");
                    break;
                case CateLogType.Stock:
                    if (lcid == 0)
                    {
                        sql = " select B.num,A.num,'库存商品' as description from ";
                        sql+=" (select count(loc_id) num from t_item where item_status=3 and loc_id in (select item_loc_id from r_item_localcat where deleted=0 and lcid<>0) and loc_delete=0) as A ";
                        sql +="  left join ";
                        sql += " (select count(loc_id) num from t_item where item_status=3 and loc_delete=0 and loc_id in (select item_loc_id from r_item_localcat where lcid={0} and deleted=0)) as B ";

                    }
                    else
                        sql = sql.Replace("@replace", "item_status=3");
                    break;
                case CateLogType.Template:
                    sql = sql.Replace("@replace", "item_status=-3");
                    break;
                case CateLogType.UploadFailed:
                case CateLogType.SearchResult:
                    // These roots count every item linked to their lcid, whatever its status.
                    sql = sql.Replace("@replace", "1=1");
                    break;
                case CateLogType.Recycle:
                    // The recycle count uses the same conditions EmptyGarbage purges. Its second
                    // column is 0, so the label reads [n/n].
                    sql = "select count(T.loc_id),0,'回收站' as description from t_item as T where T.loc_id in (select item_loc_id from r_item_localcat as R where R.deleted=1) or T.loc_delete = 1";
                    break;
                case CateLogType.Illegal:
                    // Illegal items are those with status -2 that are not soft-deleted, and they
                    // too get a zero second column.
                    sql = "Select  count(T.loc_id),0,'违规商品' as description from t_item as T where T.item_status=-2 and loc_delete=0";
                    break;

                case CateLogType.SellAndStock:
                    // Counts items with positive status and at least one active link, plus every
                    // status -2 item not soft-deleted, whatever its links.
                    sql = " select A.num,0,'线上商品' as description from ";
                    sql+=" (select count(loc_id) num from t_item where ((item_status>0 and loc_id in (select item_loc_id from r_item_localcat where deleted=0)) or item_status=-2) and loc_delete=0) as A ";
                    break;

            }
            // Texts without {0} pass through String.Format unchanged, apart from the lcid argument
            // being ignored.
            DataTable table = DatabaseHelper.U_Instance.ExcuteQuery(String.Format(sql, lcid));
            if (table != null && table.Rows.Count > 0)
            {
                // Column 0 is the own count, and the total adds column 1 to it.
                return table.Rows[0]["description"].ToString() + " [" + table.Rows[0][0].ToString() + "/" + (Convert.ToInt32(table.Rows[0][0].ToString())+Convert.ToInt32(table.Rows[0][1].ToString())).ToString()+"]" ;
            }
            return "";
        }
    }
}
