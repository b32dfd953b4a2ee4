/*
 * Shows product category roots in a TreeView, fills them from CategoryManager category trees, and
 * reports checked or clicked categories to callers. The For* and Show* flags are set first. Init
 * then clears the tree, builds fresh root nodes, tags them with NodeTag values and adds the ones
 * the flags allow. The Bind* methods move category children under those roots, and
 * ChangeDescForNodes rewrites every caption last. On a right mouse-up, the node caption is looked
 * up in PrivilegeConfig.privilegeTable to decide which context-menu items appear; other buttons
 * raise CategoryChosen with the node's tag. Context-menu clicks and text drops on a node are
 * passed on through the TreeNodeContextMenuClicked and TreeNodeDragEventHandler events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

using log4net;

using GalveVan.Logic;
using GalveVan.Logic.Category;
using GalveVan.Logic.Items;
using GalveVan.Config;


namespace GalveVan.UI.Comm
{
    /// <summary>
    /// The root node fields are null until Init runs, so the Bind* methods, AddCategoryTreeNode and
    /// the root properties need one Init call first. Each later Init replaces these fields with new
    /// node objects.
    /// </summary>
    public class LorbefenTree:TreeView
    {
        // fields
        #region fields

        #region Specify Usage
        private bool _forcategoryusage = false;
        private bool _forlocalitemcopy = false;
        private bool _fornormalusage = false;
        private bool _forOnLineMoveUsage = false;
        private bool _fortemplateusage = false;
        #endregion

        #region events

        /// <summary>
        /// Backing delegate for TreeNodeContextMenuClicked. The explicit add and remove accessors
        /// only combine and remove handlers here, and contextMenuStrip_ItemClicked is the one place
        /// that invokes it.
        /// </summary>
        private ToolStripItemClickedEventHandler clickEvent;
        public event ToolStripItemClickedEventHandler TreeNodeContextMenuClicked
        {
            add
            {
                clickEvent += value;
            }
            remove
            {
                clickEvent -= value;
            }
        }

        /// <summary>
        /// Backing delegate for TreeNodeDragEventHandler. LorbefenTree_DragDrop invokes it only
        /// when the drop lands on a node.
        /// </summary>
        private DragEventHandler dragEvent;
        public event DragEventHandler TreeNodeDragEventHandler
        {
            add
            {
                dragEvent += value;
            }
            remove
            {
                dragEvent -= value;
            }
        }

        /// <summary>
        /// Backing delegate for CategoryChosen. It is raised from LorbefenTree_MouseUp for clicks
        /// with any button other than the right one, and only on a node whose Tag is set.
        /// </summary>
        private CategoryChosenHandler catChosenEvent;
        public event CategoryChosenHandler CategoryChosen
        {
            add
            {
                catChosenEvent += value;
            }
            remove
            {
                catChosenEvent -= value;
            }
        }
        #endregion

        /// <summary>
        /// Used by the mouse-up handler to log a warning when no privilege entry matches the node
        /// under the cursor.
        /// </summary>
        ILog log = LogManager.GetLogger("UI.LorbefenTree");

        #region tree root declaration
        /// <summary>
        /// Init is the only reader of these flags, so a change takes effect at the next Init call.
        /// ShowShopCategory and ShowOffLine are read only in the online-move block; ShowIllegal,
        /// ShowLocalCategory, ShowTempletes and ShowTrash are read only in the normal block.
        /// </summary>
        private bool showShopCategory;
        private bool showLocalCategory;
        private bool showTempletes;
        private bool showDraft;
        private bool showTrash;
        private bool showIllegal;
        private bool showOffLine;
        [Browsable(true)]
        public bool ShowOffLine
        {
            get { return showOffLine; }
            set { showOffLine = value; }
        }
        [Browsable(true)]
        public bool ShowIllegal
        {
            get { return showIllegal; }
            set { showIllegal = value; }
        }


        TreeNode root = new TreeNode("root");
        
        /// <summary>
        /// Init recreates these root nodes on every call. A node reference taken from LocalRoot or
        /// the other root properties before a later Init no longer belongs to the tree.
        /// </summary>
        TreeNode remote;
        TreeNode local;
        TreeNode template;
        TreeNode trash;

        TreeNode online;
        TreeNode offline;
        TreeNode fail;
        TreeNode search_result;
        TreeNode illegal;

        TreeNode draft = new TreeNode("草稿箱", 4, 4);
        #endregion 

        /// <summary>
        /// 储存钩选的类别
        /// </summary>
        List<TreeNode> checknodes = new List<TreeNode>();

        #region usage switch
        /// <summary>
        /// Read only by Init. It selects the block that shows only the online and stock branches
        /// under the shop root.
        /// </summary>
        [Browsable(true)]
        public bool ForOnLineMoveUsage
        {
            get
            {
                return _forOnLineMoveUsage;
            }
            set
            {
                _forOnLineMoveUsage = value;
            }
        }

        [Browsable(true)]
        public bool ForNormalUsage
        {
            get { return _fornormalusage; }
            set { _fornormalusage = value; }
        }
        [Browsable(true)]
        public bool ForTemplateUsage
        {
            get { return _fortemplateusage; }
            set { _fortemplateusage = value; }
        }
        [Browsable(true)]
        public bool Forlocalitemcopy
        {
            get { return _forlocalitemcopy; }
            set { _forlocalitemcopy = value; }
        }
        [Browsable(true)]
        public bool ShowTrash
        {
            get { return showTrash; }
            set { showTrash = value; }
        }
        [Browsable(true)]
        public bool ForCategoryUsage
        {
            get { return _forcategoryusage; }
            set { _forcategoryusage = value; }
        }
        [Browsable(true)]
        public bool ShowDraft
        {
            get { return showDraft; }
            set { showDraft = value; }
        }
        [Browsable(true)]
        public bool ShowTempletes
        {
            get { return showTempletes; }
            set { showTempletes = value; }
        }
        [Browsable(true)]
        public bool ShowLocalCategory
        {
            get { return showLocalCategory; }
            set { showLocalCategory = value; }
        }
        [Browsable(true)]
        public bool ShowShopCategory
        {
            get { return showShopCategory; }
            set { showShopCategory = value; }
        }

        #endregion

        #region designer fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemSearch;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemNewItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemSubCat;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemDelCat;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemEmpty;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemRename;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemDownload;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemUpload;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemBatchEdit;
        /// <summary>
        /// These items sit in the batch-edit drop-down, so their clicks raise that drop-down's
        /// ItemClicked rather than contextMenuStrip's. They therefore never reach
        /// TreeNodeContextMenuClicked.
        /// </summary>
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem77;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem66;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemAllUnDoForRecycle;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemNewTemplate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12;
        #endregion

        #endregion

        #region properties
        /// <summary>
        /// Returns null before the first Init. After Init it returns the node created by the latest
        /// call, whether or not that mode added it to the tree.
        /// </summary>
        public TreeNode LocalRoot
        {
            get { return local; }
        }
        public TreeNode OnlineRoot
        {
            get { return online; }
        }

        
        public TreeNode TemplateRoot
        {
            get { return template; }
        }
        public TreeNode OfflineRoot
        {
            get { return offline; }
        }
        #endregion

        public LorbefenTree()
        {
            // Creates the image list and the context menu and attaches the mouse, drag and
            // selection handlers. No tree nodes exist yet.
            InitializeComponent();
            
            // Every section is shown by default. Usage flags default to false, so Init adds
            // nothing until one is set.
            showShopCategory = showLocalCategory = showTempletes = showDraft = showTrash = showIllegal = ShowOffLine = true;
        }
        #region instance method

        //recusive set [checked is false ]
        public void UnCheckAllNodes(TreeNode TN)
        {
            // A null argument applies the change to every top-level node. Setting Checked on each
            // node raises the TreeView check events for it.
            if (TN != null)
            {
                // The node is cleared before its children, so check events arrive parent first, in
                // depth-first order.
                TN.Checked = false;
                for (int i = 0; i < TN.Nodes.Count; i++)
                {
                    // TreeNode.Nodes never returns null in WinForms, so this test always passes
                    // and every child is visited.
                    if (TN.Nodes[i].Nodes != null)
                        UnCheckAllNodes(TN.Nodes[i]);
                }
            }
            else
            {
                // Top-level nodes are cleared by the recursive call rather than here, because the
                // call sets Checked on the node it receives.
                for (int i = 0; i < Nodes.Count; i++)
                {
                    if (Nodes[i].Nodes != null)
                        UnCheckAllNodes(Nodes[i]);
                }
            }
        }
        /// <summary>
        /// Counterpart of UnCheckAllNodes. It sets Checked to true on the given node and all its
        /// descendants, parent first, and a null argument covers every top-level node.
        /// </summary>
        public void CheckAllNodes(TreeNode TN)
        {
            if (TN != null)
            {
                TN.Checked = true;
                for (int i = 0; i < TN.Nodes.Count; i++)
                {
                    if (TN.Nodes[i].Nodes != null)
                        CheckAllNodes(TN.Nodes[i]);
                }
            }
            else
            {
                for (int i = 0; i < Nodes.Count; i++)
                {
                    if (Nodes[i].Nodes != null)
                        CheckAllNodes(Nodes[i]);
                }
            }
        }

        /// <summary>
        /// Rebuilds the tree from scratch. Several usage flags may be set at once; their blocks run
        /// in order and can add the same root node twice. Set the Show* and For* properties before
        /// calling this, because they are read only here.
        /// </summary>
        public void Init()
        {
            // Clearing first drops everything from an earlier Init, including category nodes that
            // the Bind* methods moved in.
            this.Nodes.Clear();

            // The two numbers are the image and selected-image indices into imageList1. They
            // resolve only after a usage block assigns ImageList.
            remote = new TreeNode("线上商品", 0, 0);
            local = new TreeNode("本地商品", 1, 1);
            template = new TreeNode("商品模板", 2, 2);
            trash = new TreeNode("回收站", 3, 3);

            online = new TreeNode("在售商品", 4, 4);
            offline = new TreeNode("库存商品", 5, 5);
            fail = new TreeNode("上传失败的商品", 10, 10);
            search_result = new TreeNode("搜索结果", 9, 9);
            illegal = new TreeNode("违规商品", 6, 6);

            draft = new TreeNode("草稿箱", 7, 7);

            #region specify treenode tag with usage
            // Only the online and stock branches are shown here. The local and template roots get
            // tags but are not added to the tree.
            if (ForOnLineMoveUsage)
            {
                // Every usage block assigns imageList1, so nodes show no images when no usage flag
                // is set.
                ImageList = imageList1;

                remote.Tag = new NodeTag(5, "", 5, CateLogType.SellAndStock);
                online.Tag = new NodeTag(0, "", 8, CateLogType.Sell);
                offline.Tag = new NodeTag(0, "", 8, CateLogType.Stock);
                local.Tag = new NodeTag(-2, "", 1, CateLogType.Local);
                template.Tag = new NodeTag(-3, "", 2, CateLogType.Template);//标示为模板分类的根节点

                //Data bind
                if (showShopCategory)
                    remote.Nodes.Add(online);
                if (ShowOffLine)
                    remote.Nodes.Add(offline);

                Nodes.Add(remote);
                // The trash root is tagged but never added in this mode.
                NodeTag nt = new NodeTag(-1, string.Empty, -1, CateLogType.Recycle);
                trash.Tag = nt;

                // Both bind calls clear and refill online and offline even when those nodes were
                // not added, because of ShowShopCategory or ShowOffLine.
                BindCustomSellCategories(CategoryManager.GetCategoryTree(CategoryManager.LoadCategoryByType(0), CateLogType.Sell));
                BindCustomStockCategories(CategoryManager.GetCategoryTree(CategoryManager.LoadCategoryByType(0), CateLogType.Stock));
            }

            if (ForNormalUsage)
            {

                ImageList = imageList1;

                remote.Tag = new NodeTag(5, "", 5, CateLogType.SellAndStock);
                online.Tag = new NodeTag(0, "", 8, CateLogType.Sell);
                offline.Tag = new NodeTag(0, "", 8, CateLogType.Stock);
                local.Tag = new NodeTag(-2, "", 1, CateLogType.Local);
                template.Tag = new NodeTag(-3, "", 2, CateLogType.Template);//标示为模板分类的根节点
                illegal.Tag = new NodeTag(-4, "", 8, CateLogType.Illegal);
                fail.Tag = new NodeTag(-1, "", 3, CateLogType.UploadFailed);
                search_result.Tag = new NodeTag(-9, "0", 4, CateLogType.SearchResult);

                //Data bind
                
                remote.Nodes.Add(online);
                remote.Nodes.Add(offline);
                if (ShowIllegal)
                    remote.Nodes.Add(illegal);
                // The order of these Add calls sets the top-level display order: shop root,
                // upload-failed, search results, then local, template and trash when enabled.
                Nodes.Add(remote);
                Nodes.Add(fail);
                Nodes.Add(search_result);


                if (showLocalCategory)
                    Nodes.Add(local);
                if (ShowTempletes)
                    Nodes.Add(template);

                NodeTag nt = new NodeTag(-1, string.Empty, -1, CateLogType.Recycle);
                trash.Tag = nt;
                if (ShowTrash)
                    Nodes.Add(trash);

                
                // Sell and stock trees both load category type 0. Type 1 fills the local root and
                // type 2 fills the template root.
                BindCustomSellCategories(CategoryManager.GetCategoryTree(CategoryManager.LoadCategoryByType(0), CateLogType.Sell));
                BindCustomStockCategories(CategoryManager.GetCategoryTree(CategoryManager.LoadCategoryByType(0), CateLogType.Stock));
                BindLocalCategory(CategoryManager.GetCategoryTree(CategoryManager.LoadCategoryByType(1), CateLogType.Local));
                BindTemplateCategory(CategoryManager.GetCategoryTree(CategoryManager.LoadCategoryByType(2), CateLogType.Template));

               
            }

            if (Forlocalitemcopy)
            {
                ImageList = imageList1;

                remote.Tag = new NodeTag(5, "", 5, CateLogType.SellAndStock);
                online.Tag = new NodeTag(0, "", 8, CateLogType.Sell);
                offline.Tag = new NodeTag(0, "", 8, CateLogType.Stock);
                local.Tag = new NodeTag(-2, "", 1, CateLogType.Local);
                template.Tag = new NodeTag(-3, "", 2, CateLogType.Template);//标示为模板分类的根节点

                Nodes.Add(remote);
                remote.Nodes.Add(online);
                remote.Nodes.Add(offline);

                // Expanding only the shop root opens its two direct children. BindLocalCategory
                // later expands the local root.
                remote.Expand();

                // The local root is added unconditionally here; ShowLocalCategory is not consulted
                // in this mode.
                Nodes.Add(local);

                // Only local categories are bound in this mode, so the online and stock nodes stay
                // without children.
                BindLocalCategory(CategoryManager.GetCategoryTree(CategoryManager.LoadCategoryByType(1), CateLogType.Local));
            }

            // In this mode the sell categories become top-level nodes (see
            // BindCustomSellCategories). No root nodes are tagged or added.
            if (ForCategoryUsage)
            {
                ImageList = imageList1;
                BindCustomSellCategories(CategoryManager.GetCategoryTree(
                    CategoryManager.LoadCategoryByType(0),
                    CateLogType.Sell));

            }

            if (ForTemplateUsage)
            {
                ImageList = imageList1;
                // The template root gets the same tag as in the other modes, so ChangeDescForNode
                // gives it the same caption rule.
                template.Tag = new NodeTag(-3, "", 2, CateLogType.Template);
                Nodes.Add(template);
                BindTemplateCategory(CategoryManager.GetCategoryTree(CategoryManager.LoadCategoryByType(2), CateLogType.Template));
            }

            // Updates node captions with descriptions from CategoryManager after all nodes are in
            // place. Every node visited must carry a NodeTag, or ChangeDescForNode dereferences
            // null.
            ChangeDescForNodes(null);

            // Repaints the control after the bulk node changes.
            this.Refresh();
            #endregion
        }

        /// <summary>
        /// 验证是否选择的父子目录
        /// </summary>
        /// <param name="nodes">所有选择的目录</param>
        /// <returns></returns>
        public bool validateCategoryWithRule(List<TreeNode> nodes)
        {
            // More than five checked categories is rejected before any path checks. An empty list
            // passes.
            if (nodes.Count > 5)
            {
                MessageBox.Show("只能选择五个类别！", "信息",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            if (nodes.Count > 0)
            {
                // When the first path has a separator, this value is overwritten inside the loop
                // before use; the initial value only matters when it has none.
                string temproot = nodes[0].FullPath.LastIndexOf("\\") > 0 ?
                    nodes[0].FullPath.Substring(0, nodes[0].FullPath.LastIndexOf("\\") - 1) :
                    nodes[0].FullPath;

                foreach (TreeNode tn in nodes)
                {
                    // FullPath joins node texts with the PathSeparator property, which defaults to
                    // a backslash. Every path test in this method assumes that default.
                    if (tn.FullPath.LastIndexOf("\\") != -1)
                    {
                        // The loop strips one segment before its first lookup, so a node never
                        // matches its own path.
                        temproot = tn.FullPath;
                        // Walks up the node's path one level at a time and rejects the selection
                        // if any ancestor path is also checked. For "A\B\C" it tests "A\B" and
                        // then "A". Comparison is by FullPath text, so two different nodes with
                        // the same path count as one.
                        while (temproot.LastIndexOf("\\") != -1)
                        {
                            temproot = temproot.Substring(0, temproot.LastIndexOf("\\"));
                            if (
                                nodes.Find(
                                    delegate(TreeNode tnn)
                                    {
                                        return tnn.FullPath == temproot;
                                    }
                                ) != null)
                            {
                                MessageBox.Show("商品不能同时存在上级目录中！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return false;
                            }

                        }
                        // Rejects two checked nodes with the same parent. This is checked only for
                        // nodes whose path contains a separator, so top-level nodes are never
                        // compared with each other.
                        if (nodes.Find(delegate(TreeNode tnn)
                                {
                                    // tnn != tn excludes the node itself, and the null test keeps
                                    // top-level nodes out of the match. Example: checking both A\B
                                    // and A\C fails, because both have parent A.
                                    return tnn.Parent != null
                                        && tnn.Parent == tn.Parent
                                        && tnn != tn;
                                }
                            ) != null)
                        {
                            MessageBox.Show("商品不能同时存在同级目录中！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 获取所有选择的类别Node
        /// </summary>
        /// <returns>选择的类别Node集合</returns>
        public List<TreeNode> GetCheckNodes()
        {
            // A fresh list is needed because AddCheckedNodes only appends; reusing the old list would
            // repeat nodes from earlier calls. The order is depth-first, with each parent before
            // its children.
            checknodes = new List<TreeNode>();
            // A null argument starts the walk at the top-level nodes.
            AddCheckedNodes(null);
            return checknodes;
        }

        /// <summary>
        /// Returns one entry per checked node, in GetCheckNodes order, so entry i belongs to the
        /// i-th checked node. For example, a checked node whose parent tag has LCID 12 adds 12. The
        /// call also replaces the checknodes field.
        /// </summary>
        public List<int> GetCheckNodeParentIds()
        {
            List<int> result = new List<int>();
            checknodes = GetCheckNodes();
            foreach (TreeNode tn in checknodes)
            {
                // Top-level nodes report 0. Other nodes require their parent's Tag to be a
                // NodeTag, otherwise the cast throws.
                if (tn.Parent == null)
                    result.Add(0);
                else
                    result.Add(((NodeTag)tn.Parent.Tag).LCID);
            }

            return result;
        }

        /// <summary>
        /// Builds a new list on every read. Checked nodes without a NodeTag are left out, so its
        /// count can be lower than GetCheckNodes' count.
        /// </summary>
        public ArrayList ItemCats
        {
            get
            {
                ArrayList result = new ArrayList();
                List<TreeNode> nodes = GetCheckNodes();
                foreach (TreeNode tn in nodes)
                {
                    NodeTag tag = tn.Tag as NodeTag;
                    if(tag!=null)
                        result.Add(tag);
                }
                return result;
            }
        }

        /// <summary>
        /// Appends to the checknodes field. Recursion continues below unchecked nodes, so a checked
        /// child under an unchecked parent is still collected.
        /// </summary>
        private void AddCheckedNodes(TreeNode ptn)
        {

            if (ptn != null)
            {
                foreach (TreeNode tn in ptn.Nodes)
                {
                    if (tn.Checked)
                    {
                        checknodes.Add(tn);
                    }
                    AddCheckedNodes(tn);
                }
            }
            else
            {
                foreach (TreeNode tn in Nodes)
                {
                    if (tn.Checked)
                    {
                        checknodes.Add(tn);
                    }
                    AddCheckedNodes(tn);
                }
            }
        }

        

        /// <summary>
        /// The nodes are moved out of the tree returned by GetCategoryTree, so the loop indexes
        /// node.Nodes while adding each child elsewhere. WinForms removes a node from its old
        /// parent when it is added to a new one, which shifts the indices.
        /// </summary>
        public void BindCustomSellCategories(TreeNode node)
        {
            // Clearing online first lets this method be called again to refresh the sell
            // categories.
            this.online.Nodes.Clear();
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                if (ForCategoryUsage)
                {
                    node.Nodes[i].ImageIndex = 8;
                    node.Nodes[i].SelectedImageIndex = 8;
                    Nodes.Add(node.Nodes[i]);
                }
                else
                {
                    node.Nodes[i].ImageIndex = 8;
                    node.Nodes[i].SelectedImageIndex = 8;
                    online.Nodes.Add(node.Nodes[i]);
                }
            }

            // Skipped in category mode, where the shop root and online node are not part of this
            // tree.
            if (!ForCategoryUsage)
            {
                remote.Expand();
                online.Expand();
            }
        }

        /// <summary>
        /// Moves children into offline as BindCustomSellCategories does, with no category-mode
        /// branch. It always expands the shop root, even in modes that never add it.
        /// </summary>
        public void BindCustomStockCategories(TreeNode node)
        {
            this.offline.Nodes.Clear();
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                node.Nodes[i].ImageIndex = 8;
                node.Nodes[i].SelectedImageIndex = 8;
                offline.Nodes.Add(node.Nodes[i]);
            }
            remote.Expand();
            offline.Expand();
        }

        /// <summary>
        /// Moves the given tree's children under the local root, then expands only one level of it.
        /// </summary>
        public void BindLocalCategory(TreeNode node)
        {
            this.local.Nodes.Clear();
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                node.Nodes[i].ImageIndex = 8;
                node.Nodes[i].SelectedImageIndex = 8;
                local.Nodes.Add(node.Nodes[i]);
            }
            local.Expand();
        }

        /// <summary>
        /// Type 1 inserts before the last local child, keeping that last child at the end. This
        /// needs at least one existing local child, because with none, Count-1 is -1. Types other
        /// than 1 and 2 do nothing.
        /// </summary>
        public void AddCategoryTreeNode(TreeNode node,int type)
        {
            node.ImageIndex = 8;
            node.SelectedImageIndex = 8;
            if (type == 1)
            {
                local.Nodes.Insert(local.Nodes.Count-1,node);
                // ExpandAll opens every level below the local root, unlike the single-level Expand
                // used when binding.
                local.ExpandAll();
                return;
            }
            if (type == 2)
            {
                // Template categories are appended at the end, with no reserved last child.
                template.Nodes.Add(node);
                template.ExpandAll();
                return;
            }
        }

        /// <summary>
        /// Used by both the normal and template modes of Init. It clears the template root's
        /// children and replaces them with the given tree's children.
        /// </summary>
        public void BindTemplateCategory(TreeNode node)
        {
            this.template.Nodes.Clear();
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                node.Nodes[i].ImageIndex = 8;
                node.Nodes[i].SelectedImageIndex = 8;
                template.Nodes.Add(node.Nodes[i]);
            }
            template.Expand();
        }
        #endregion

        #region event

        /// <summary>
        /// Relays each top-level menu item click. For menus opened from LorbefenTree_MouseUp,
        /// SelectedNode was set to the right-clicked node first, so handlers can read it there.
        /// </summary>
        private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (clickEvent != null)
            {
                // BeginInvoke queues the handlers on the UI thread, so they run after the menu
                // click has finished processing, not inside it.
                BeginInvoke(clickEvent, sender, e);
            }
        }

        private void LorbefenTree_DragDrop(object sender, DragEventArgs e)
        {
            // DragEventArgs X and Y are in screen coordinates and must be converted to client
            // coordinates before hit-testing.
            TreeNode node = this.GetNodeAt(this.PointToClient(new Point(e.X, e.Y)));
            if ((node != null) && (dragEvent != null))
            {
                // Stores the text "node text,dragged text" on the data object for the drag handler
                // to read.
                e.Data.SetData(string.Format("{0},{1}", node.Text, e.Data.GetData(DataFormats.Text)));
                // Handlers get this control as sender along with the drop args. A drop off any
                // node, or with no subscribers, is ignored.
                dragEvent(sender, e);
            }
        }

        private void LorbefenTree_DragEnter(object sender, DragEventArgs e)
        {
            // Only text drags are accepted; DragDrop reads DataFormats.Text.
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
            
        }

        /// <summary>
        /// 检测当前节点的父节点（递归向上级查找）是否有被选择的节点。
        /// </summary>
        /// <param name="node">当前节点</param>
        /// <returns></returns>
        public Boolean ParentNodeChecked(TreeNode node)
        {
            // 查父节点
            if (node.Parent != null)
            {
                // Walks up one ancestor per call and returns true at the first checked one.
                // Example: for A\B\C with only A checked, C tests B, which is unchecked, then A,
                // which is checked, and returns true.
                if (node.Parent.Checked)
                {
                    return true;
                }
                else 
                {
                    return ParentNodeChecked(node.Parent);
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 检查当前节点的同级节点是否有被选择的。
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public Boolean SiblingNodeChecked(TreeNode node)
        {
            // Top-level nodes have no parent and always report false, even when another top-level
            // node is checked.
            if (node.Parent != null)
            {
                foreach (TreeNode tn in node.Parent.Nodes)
                {
                    // The node itself is skipped, so its own checked state does not count.
                    if (tn != node && tn.Checked)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Depth-first search that selects and checks nodes whose LCID and DetailType both match.
        /// The return stops only the current level, so after a match in a subtree, later siblings
        /// are still searched.
        /// </summary>
        public void SetSelectedNode(NodeTag tag)
        {
            foreach (TreeNode tn in Nodes)
            {
                NodeTag nt = tn.Tag as NodeTag;
                // tag must be non-null; it is dereferenced for every node that carries a NodeTag.
                if (nt != null && nt.LCID == tag.LCID && nt.DetailType == tag.DetailType)
                {
                    // Setting SelectedNode raises the selection events, and setting Checked raises
                    // the check events, for the matched node.
                    SelectedNode = tn;
                    tn.Checked = true;
                    return;
                }
                SetSelectedNode(tn, tag);
            }
        }

        /// <summary>
        /// Applies the same match rule to the children of parent, recursing into each child before
        /// moving to the next sibling.
        /// </summary>
        private void SetSelectedNode(TreeNode parent, NodeTag tag)
        {
            foreach (TreeNode tn in parent.Nodes)
            {
                NodeTag nt = tn.Tag as NodeTag;
                if (nt != null && nt.LCID == tag.LCID && nt.DetailType == tag.DetailType)
                {
                    SelectedNode = tn;
                    tn.Checked = true;
                    return;
                }
                SetSelectedNode(tn, tag);
            }
        }

        internal void SetNodeCheck(TreeNode ptn)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal void SetNodeCheck(TreeNode ptn, List<Category> cats)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private void LorbefenTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        private void LorbefenTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        #endregion

        #region 节点描述

        /// <summary>
        /// 改变标签内容
        /// </summary>
        /// <param name="node"></param>
        public void ChangeDescForNode(TreeNode node)
        {
                // Requires the node's Tag to be a NodeTag. When the description is empty, the
                // caption is left unchanged.
                NodeTag nt1 = node.Tag as NodeTag;
                // The description is looked up by the tag's LCID and DetailType together.
                string desc =
                            CategoryManager.GetCatNodeDesc(nt1.LCID, nt1.DetailType);
                if (!string.IsNullOrEmpty(desc))
                {
                    // Roots with LCID 0 change their caption only for the online and stock types;
                    // other types with LCID 0 keep their text.
                    if (nt1.LCID == 0)
                    {
                        if (nt1.DetailType == CateLogType.Sell)
                        {
                            // GetKey strips everything from the last space, so caption lookups in
                            // GetRootType and the mouse-up handler match only when desc keeps the
                            // base name before a space-separated suffix.
                            node.Text = desc;
                        }
                        else if (nt1.DetailType == CateLogType.Stock)
                        {
                            node.Text = desc;
                        }
                    }
                    else
                    {
                        // Local and template roots keep their fixed name and append desc. The
                        // search-results node ignores desc, apart from the empty check, and shows
                        // Di in brackets instead.
                        if (nt1.LCID == -2)
                            node.Text = "本地商品"+ desc;
                        else if (nt1.LCID == -3)
                            node.Text = "商品模板" + desc;
                        else if (nt1.LCID == -9)
                            node.Text = "搜索结果 [" + nt1.Di + "]";
                        else
                        {
                            if (nt1.DetailType == CateLogType.Recycle)
                            {
                                node.Text = desc;
                            }
                            else if (nt1.DetailType == CateLogType.Illegal)
                            {
                                node.Text = desc;
                            }
                            else if (nt1.DetailType == CateLogType.SellAndStock)
                            {
                                node.Text = desc;
                            }
                            else if (nt1.DetailType == CateLogType.UploadFailed)
                            {
                                // Upload-failed nodes keep their fixed name as a prefix. Every
                                // other type uses desc as the whole caption.
                                node.Text = "上传失败的商品" + desc;
                            }
                            else
                                node.Text = desc;
                        }
                    }
                }
        }

        /// <summary>
        /// 改变标签内容
        /// </summary>
        /// <param name="node"></param>
        public void ChangeDescForNodes(TreeNode node)
        {
            // A null argument covers the whole tree. Each node gets its caption before its
            // children are processed, in depth-first order.
            if (node==null)
             {
                 foreach (TreeNode tn in Nodes)
                 {
                    ChangeDescForNode(tn);
                    ChangeDescForNodes(tn);
                 }
             }
            else
            {
                foreach (TreeNode tn in node.Nodes)
                {
                    ChangeDescForNode(tn);
                    ChangeDescForNodes(tn);
                }
            }

        }
        #endregion

        #region 用于发布商品选择类目时，设置右键菜单选项
        /// <summary>
        /// Defaults to true, which keeps the context menu assigned in InitializeComponent. The
        /// mouse-up handler also reads this value.
        /// </summary>
        private bool _RightClickPermit = true;
        [Browsable(true)]
        public bool RightClickPermit
        {
            get
            {
                return this._RightClickPermit;
            }
            set
            {

                // Turning right-click off detaches the menu; turning it back on does not reattach
                // it.
                if (value == false)
                    this.ContextMenuStrip = null;
                this._RightClickPermit = value;
            }
        }
        #endregion

        #region MouseUp
        /// <summary>
        /// Strips everything from the last space onward, so "库存商品 [2]" becomes "库存商品". Text with no
        /// space is returned unchanged.
        /// </summary>
        private string GetKey(string keyinfo)
        {
            string tmpstr = keyinfo;
            int index = keyinfo.LastIndexOf(" ");
            if (index >= 0)
                tmpstr = keyinfo.Substring(0, index);
            return tmpstr;
        }
        private void LorbefenTree_MouseUp(object sender, MouseEventArgs e)
        {
            // Set only when right-click is off and the grandparent container is named
            // CreateTemplate. In that case a right-click returns without showing the menu.
            bool isPublish = false;
            // When right-click is not permitted, the handler continues only when the grandparent
            // container is named "CreateTemplate". In that case right-clicks still return early
            // below, but left clicks still raise CategoryChosen.
            if (this.RightClickPermit == false)
            {
                if (this.Parent != null)
                {
                    if (this.Parent.Parent != null)
                    {
                        if (this.Parent.Parent.Name == "CreateTemplate")
                        {
                            isPublish = true;
                        }
                        else
                            return;
                    }
                    else
                        return;
                }
                else
                    return;
            }

            if (e.Button == MouseButtons.Right)
            {
                if (isPublish == true)
                    return;

                // MouseEventArgs already gives client coordinates, so no PointToClient step is
                // needed here, unlike in DragDrop.
                TreeNode tn= GetNodeAt(e.Location);
                if (tn != null)
                {
                    // Selecting the node first makes the menu act on the node under the cursor,
                    // and lets menu handlers read it from SelectedNode.
                    SelectedNode = tn;

                    //动态判断菜单权限。

                    //获取当前的编号
                    string backstr = string.Empty;
                    int part=-1;
                    // Reads the number shown at the end of the node text. For "名称 [3/12]" the part
                    // after the last '/' up to the last ']' gives 12; for "名称 [7]" the part between
                    // the last '[' and ']' gives 7. Text that does not end in a bracketed count, or
                    // whose count does not parse, leaves part at -1.
                    if (tn.Text.Contains("/") && tn.Text.EndsWith("]"))
                    {
                        backstr = tn.Text.Substring(tn.Text.LastIndexOf('/') + 1, tn.Text.LastIndexOf(']') - tn.Text.LastIndexOf('/') - 1);
                        if (!int.TryParse(backstr,out part))
                            part = -1;
                    }
                    else if (tn.Text.Contains("[") && tn.Text.EndsWith("]"))
                    {
                        backstr = tn.Text.Substring(tn.Text.LastIndexOf('[') + 1, tn.Text.LastIndexOf(']') - tn.Text.LastIndexOf('[') - 1);
                        if (!int.TryParse(backstr,out part))
                            part = -1;
                    }

                    // Default permission string, used when neither the node nor its parent or
                    // grandparent has an entry. Lookup uses the node text with its trailing " ..."
                    // part removed, so "在售商品 [3/5]" is looked up as "在售商品".
                    string privilgestr= PrivilegeConfig.privilegeTable["NoPrivilege"] as string;

                    // Lookup order is the node, then its parent, then its grandparent. For an
                    // ancestor match, the key read is the ancestor key plus "Child", which must
                    // also exist or privilgestr becomes null. Example: a category under "在售商品
                    // [3/5]" with no entry of its own reads "在售商品Child".
                    if (PrivilegeConfig.privilegeTable.ContainsKey(GetKey(SelectedNode.Text)))
                    {
                        privilgestr = PrivilegeConfig.privilegeTable[GetKey(SelectedNode.Text)] as string;
                    }
                    else if (SelectedNode.Parent != null && PrivilegeConfig.privilegeTable.ContainsKey(GetKey(SelectedNode.Parent.Text)))
                    {
                        privilgestr = PrivilegeConfig.privilegeTable[GetKey(SelectedNode.Parent.Text) + "Child"] as string;
                    }
                    else if (SelectedNode.Parent != null && SelectedNode.Parent.Parent != null && PrivilegeConfig.privilegeTable.ContainsKey(GetKey(SelectedNode.Parent.Parent.Text)))
                    {
                        privilgestr = PrivilegeConfig.privilegeTable[GetKey(SelectedNode.Parent.Parent.Text) + "Child"] as string;
                    }
                    else
                    {
                        log.WarnFormat("{0} : No PrivilegeConfig for the selected node", System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }

                    // Each character of the permission string drives the context-menu item at the
                    // same index: 'O' shows and enables, 'X' shows but disables, 'N' hides, 'Y'
                    // shows without touching Enabled. Any other character leaves that item as it
                    // was. Items beyond the string's length keep the state from the previous
                    // right-click, so a string of 11 characters covers every top-level item (0 to
                    // 10).
                    for (int i = 0; i < privilgestr.Length; i++)
                    {
                        // Indexes follow the AddRange order in InitializeComponent: 0 search, 1
                        // new item, 2 new template, 3 new subcategory, 4 delete category, 5 empty
                        // trash, 6 rename, 7 download, 8 upload, 9 batch edit, 10 restore all. A
                        // string longer than 11 characters indexes past the items.
                        if (privilgestr[i] == 'O')
                        {
                            contextMenuStrip.Items[i].Enabled = true;
                            contextMenuStrip.Items[i].Visible = true;
                        }
                        else if (privilgestr[i] == 'X')
                        {
                            contextMenuStrip.Items[i].Enabled = false;
                            contextMenuStrip.Items[i].Visible = true;
                        }
                        else if (privilgestr[i] == 'N')
                        {
                            contextMenuStrip.Items[i].Visible = false;
                        }
                        else if (privilgestr[i] == 'Y')
                        {
                            contextMenuStrip.Items[i].Visible = true;
                        }
                    }

                   

                    
                    // Item 9 is the batch-edit menu. With no number parsed (-1) it is hidden; with
                    // a count below 1 it is disabled. This runs after the permission loop so it
                    // overrides whatever the table set for item 9.
                    if (part == -1)
                    {
                        // The hidden state carries into later right-clicks unless the next
                        // permission string sets item 9 with 'O', 'X' or 'Y'.
                        this.contextMenuStrip.Items[9].Visible=false;
                    }
                    else if (part < 1)
                    {
                        // Example: "名称 [0]" parses part as 0, so batch edit stays visible but
                        // disabled.
                        this.contextMenuStrip.Items[9].Enabled = false;
                    }

                    //显示右键菜单
                    contextMenuStrip.Show(this, e.Location);

                    //管理右键菜单
                    if (((NodeTag)tn.Tag).DetailType == CateLogType.Template || ((NodeTag)tn.Tag).DetailType == CateLogType.Recycle)
                        contextMenuStrip.Items[8].Enabled = false;
                }
                
            }
            else
            {
                // A click with any button other than the right one reports the node's tag to
                // CategoryChosen listeners; the false argument is passed unchanged to every
                // handler.
                TreeNode tn = GetNodeAt(e.Location);
                // 触发选中事件
                if (tn != null && tn.Tag != null && catChosenEvent != null)
                {
                    catChosenEvent.Invoke(tn.Tag as NodeTag,false);
                }
            }
            
        }
        #endregion

        #region 根类型

        /// <summary>
        /// 根据传入的节点，向上递归到根节点（等级小于一的节点），根据根节点返回节点类型    
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public CateLogType GetRootType(TreeNode node)
        {
            // Matches on displayed text without its count (GetKey, as ChangeDescForNode appends one)
            // and walks up through parents until a known root caption is found. If the walk reaches
            // the top without a match, node becomes null and the next call throws.
            switch (GetKey(node.Text))
            {
                case "本地商品":
                    return CateLogType.Local;
                case "回收站":
                    return CateLogType.Recycle;
                case "在售商品":
                    return CateLogType.Sell;
                case "库存商品":
                    return CateLogType.Stock;
                case "商品模板":
                    return CateLogType.Template;
                // Any other caption, such as a custom category, defers to the parent. Example: a
                // category under "库存商品 [4]" resolves to Stock, because GetKey gives "库存商品".
                default:
                    return GetRootType(node.Parent);
            }
        }
        /// <summary>
        /// Matches GetSelectedNodeTag's signature so the method can be passed to Control.Invoke.
        /// </summary>
        private delegate NodeTag GetSelectedTag();
        public NodeTag GetSelectedNodeTag()
        {
            // Marshals the read onto the UI thread so callers on worker threads can use it.
            if (this.InvokeRequired)
            {
                GetSelectedTag del = GetSelectedNodeTag;
                // Invoke blocks the caller until the UI thread has run the method. On that thread
                // the call skips this branch and reads SelectedNode directly.
                return this.Invoke(del) as NodeTag;
            }

            // With nothing selected, a sentinel tag of type AllCaregory with -10 values is
            // returned instead of null.
            if (SelectedNode == null)
                return new NodeTag(-10, "-10", -10, CateLogType.AllCaregory);
            // A selected node whose Tag is not a NodeTag makes this cast throw.
            return (NodeTag)SelectedNode.Tag;
        }
        #endregion

        #region designer

        /// <summary>
        /// Disposing components also releases imageList1 and contextMenuStrip, both created with
        /// this container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the image list, the eleven-item context menu with its batch-edit drop-down, and
        /// the control's event wiring. The AddRange order fixes the menu indexes that the mouse-up
        /// handler uses.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LorbefenTree));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItemSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemNewItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemNewTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemSubCat = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemDelCat = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemEmpty = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemRename = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemDownload = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemUpload = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemBatchEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem77 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem66 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemAllUnDoForRecycle = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "店铺商品_T1.png");
            this.imageList1.Images.SetKeyName(1, "本地商品_T5.png");
            this.imageList1.Images.SetKeyName(2, "商品模板_T7.png");
            this.imageList1.Images.SetKeyName(3, "回收站_T9.png");
            this.imageList1.Images.SetKeyName(4, "在售商品_T2.png");
            this.imageList1.Images.SetKeyName(5, "库存商品_T3.png");
            this.imageList1.Images.SetKeyName(6, "违规商品_T4.png");
            this.imageList1.Images.SetKeyName(7, "草稿箱_T6.png");
            this.imageList1.Images.SetKeyName(8, "自定义分类_T8.png");
            this.imageList1.Images.SetKeyName(9, "查询商品.png");
            this.imageList1.Images.SetKeyName(10, "上传错误商品错误.png");
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemSearch,
            this.ToolStripMenuItemNewItem,
            this.ToolStripMenuItemNewTemplate,
            this.ToolStripMenuItemSubCat,
            this.ToolStripMenuItemDelCat,
            this.ToolStripMenuItemEmpty,
            this.ToolStripMenuItemRename,
            this.ToolStripMenuItemDownload,
            this.ToolStripMenuItemUpload,
            this.ToolStripMenuItemBatchEdit,
            this.ToolStripMenuItemAllUnDoForRecycle});
            this.contextMenuStrip.Name = "contextMenuStrip1";
            this.contextMenuStrip.Size = new System.Drawing.Size(131, 246);
            this.contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
            // 
            // ToolStripMenuItemSearch
            // 
            this.ToolStripMenuItemSearch.Name = "ToolStripMenuItemSearch";
            this.ToolStripMenuItemSearch.Size = new System.Drawing.Size(130, 22);
            this.ToolStripMenuItemSearch.Text = "搜索";
            // 
            // ToolStripMenuItemNewItem
            // 
            this.ToolStripMenuItemNewItem.Name = "ToolStripMenuItemNewItem";
            this.ToolStripMenuItemNewItem.Size = new System.Drawing.Size(130, 22);
            this.ToolStripMenuItemNewItem.Text = "新建商品";
            // 
            // ToolStripMenuItemNewTemplate
            // 
            this.ToolStripMenuItemNewTemplate.Name = "ToolStripMenuItemNewTemplate";
            this.ToolStripMenuItemNewTemplate.Size = new System.Drawing.Size(130, 22);
            this.ToolStripMenuItemNewTemplate.Text = "新建模板";
            // 
            // ToolStripMenuItemSubCat
            // 
            this.ToolStripMenuItemSubCat.Name = "ToolStripMenuItemSubCat";
            this.ToolStripMenuItemSubCat.Size = new System.Drawing.Size(130, 22);
            this.ToolStripMenuItemSubCat.Text = "新建子分类";
            // 
            // ToolStripMenuItemDelCat
            // 
            this.ToolStripMenuItemDelCat.Name = "ToolStripMenuItemDelCat";
            this.ToolStripMenuItemDelCat.Size = new System.Drawing.Size(130, 22);
            this.ToolStripMenuItemDelCat.Text = "删除分类";
            // 
            // ToolStripMenuItemEmpty
            // 
            this.ToolStripMenuItemEmpty.Name = "ToolStripMenuItemEmpty";
            this.ToolStripMenuItemEmpty.Size = new System.Drawing.Size(130, 22);
            this.ToolStripMenuItemEmpty.Text = "清空回收站";
            this.ToolStripMenuItemEmpty.Visible = false;
            // 
            // ToolStripMenuItemRename
            // 
            this.ToolStripMenuItemRename.Name = "ToolStripMenuItemRename";
            this.ToolStripMenuItemRename.Size = new System.Drawing.Size(130, 22);
            this.ToolStripMenuItemRename.Text = "重命名分类";
            // 
            // ToolStripMenuItemDownload
            // 
            this.ToolStripMenuItemDownload.Name = "ToolStripMenuItemDownload";
            this.ToolStripMenuItemDownload.Size = new System.Drawing.Size(130, 22);
            this.ToolStripMenuItemDownload.Text = "下载";
            // 
            // ToolStripMenuItemUpload
            // 
            this.ToolStripMenuItemUpload.Name = "ToolStripMenuItemUpload";
            this.ToolStripMenuItemUpload.Size = new System.Drawing.Size(130, 22);
            this.ToolStripMenuItemUpload.Text = "上传";
            // 
            // ToolStripMenuItemBatchEdit
            // 
            this.ToolStripMenuItemBatchEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem77,
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem12,
            this.toolStripSeparator1,
            this.toolStripMenuItem4,
            this.toolStripMenuItem66,
            this.toolStripSeparator2,
            this.toolStripMenuItem7,
            this.toolStripMenuItem8,
            this.toolStripSeparator3,
            this.toolStripMenuItem9,
            this.toolStripMenuItem10,
            this.toolStripMenuItem11,
            this.toolStripSeparator4,
            this.toolStripMenuItem6,
            this.toolStripMenuItem5});
            this.ToolStripMenuItemBatchEdit.Name = "ToolStripMenuItemBatchEdit";
            this.ToolStripMenuItemBatchEdit.Size = new System.Drawing.Size(130, 22);
            this.ToolStripMenuItemBatchEdit.Text = "批量编辑";
            // 
            // toolStripMenuItem77
            // 
            this.toolStripMenuItem77.Name = "toolStripMenuItem77";
            this.toolStripMenuItem77.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem77.Text = "名称";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem1.Text = "价格";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem2.Text = "商品图片";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem3.Text = "店铺内分类";
            // 
            // toolStripMenuItem12
            // 
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            this.toolStripMenuItem12.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem12.Text = "商品类目";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(139, 6);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem4.Text = "运费承担";
            // 
            // toolStripMenuItem66
            // 
            this.toolStripMenuItem66.Name = "toolStripMenuItem66";
            this.toolStripMenuItem66.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem66.Text = "有效期";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(139, 6);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem7.Text = "店铺推荐";
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem8.Text = "商品数量";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(139, 6);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem9.Text = "发票与保修";
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem10.Text = "商品所在地";
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem11.Text = "新旧程度";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(139, 6);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem6.Text = "全新详情描述";
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(142, 22);
            this.toolStripMenuItem5.Text = "HTML替换";
            // 
            // ToolStripMenuItemAllUnDoForRecycle
            // 
            this.ToolStripMenuItemAllUnDoForRecycle.Name = "ToolStripMenuItemAllUnDoForRecycle";
            this.ToolStripMenuItemAllUnDoForRecycle.Size = new System.Drawing.Size(130, 22);
            this.ToolStripMenuItemAllUnDoForRecycle.Text = "全部还原";
            // 
            // LorbefenTree
            // 
            this.AllowDrop = true;
            this.ContextMenuStrip = this.contextMenuStrip;
            this.HideSelection = false;
            this.ItemHeight = 18;
            this.LineColor = System.Drawing.Color.Black;
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LorbefenTree_MouseUp);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.LorbefenTree_DragDrop);
            this.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.LorbefenTree_AfterSelect);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.LorbefenTree_DragEnter);
            this.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.LorbefenTree_NodeMouseClick);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
