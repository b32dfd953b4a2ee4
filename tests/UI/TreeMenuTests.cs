/*
 * Tests LorbefenTree's context menu and NewBatchItemList on a form built in code. The constructor
 * logs in "alice" in a new start folder, saves one sell item in a new category 男装 and two local
 * items in a local category, so the root captions carry counts. The tree's nodes exist only once
 * Init has run. Node walks the captions, RightClick and Raise invoke protected mouse handlers
 * through reflection, and Menu renders the menu's visible items so a whole menu is compared as one
 * string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GalveVan.Logic.Category;
using GalveVan.Logic.Items;
using GalveVan.Tests.Logic;
using GalveVan.UI.Batch;
using GalveVan.UI.Comm;
using Xunit;

namespace GalveVan.Tests.UI
{
    /// <summary>
    /// LorbefenTree's context menu on the program's categories (CategoryManager on a logged-in
    /// start folder), and NewBatchItemList's rows.
    /// </summary>
    [Collection("ApplicationConfig")]
    public class TreeMenuTests : IDisposable
    {
        private readonly StartFolder folder = new StartFolder();
        private readonly Form form = new Form();
        /// <summary>
        /// The two local items, kept to compare loc_id with the list's selected row.
        /// </summary>
        private readonly List<Item> local = new List<Item>();
        private readonly int localCat;
        private readonly LorbefenTree tree = new LorbefenTree();

        public TreeMenuTests()
        {
            StartFolder.Login("alice");
            // InsertCategory returns the new category's id, which the sell item is saved under; it
            // appears as 男装 [1/1] and makes the online root read [1/1].
            LocalItemsTests.Saved("衬衫", 5900, CateLogType.Sell, CategoryManager.InsertCategory(0, "男装", "0123456789abcdef0123457a", 0));
            // The local category that both local items go in, shown as 本地分类 [2/2] under 本地商品
            // [0/2].
            localCat = CategoryManager.InsertCategory(-2, "本地分类", "", 1);
            local.Add(LocalItemsTests.Saved("纯棉T恤", 3900, CateLogType.Local, localCat));
            local.Add(LocalItemsTests.Saved("牛仔裤", 12900, CateLogType.Local, localCat));
            form.ClientSize = new Size(300, 400);
        }

        public void Dispose()
        {
            form.Close();
            folder.Dispose();
        }

        /// <summary>The node reached through the captions of the path.</summary>
        private TreeNode Node(string path)
        {
            // Splits the path on '|' and, level by level, takes the node whose caption matches
            // exactly (the last one if several do); a miss fails and lists that level's captions,
            // e.g. "本地商品 [0/2]|本地分类 [2/2]".
            TreeNodeCollection nodes = tree.Nodes;
            TreeNode found = null;
            foreach (string caption in path.Split('|'))
            {
                found = null;
                foreach (TreeNode node in nodes)
                {
                    if (node.Text == caption)
                        found = node;
                }
                Assert.True(found != null, caption + " among " + Captions(nodes));
                nodes = found.Nodes;
            }
            return found;
        }

        private void ShowTree()
        {
            // The tree is added and shown before Init fills it, and DoEvents then processes
            // pending messages before node bounds are read.
            tree.ForNormalUsage = true;
            tree.Dock = DockStyle.Fill;
            form.Controls.Add(tree);
            form.Show();
            tree.Init();
            Application.DoEvents();
        }

        private void RightClick(TreeNode node)
        {
            Rectangle bounds = node.Bounds;
            // A right mouse-up in the node's left middle; the tests assert that this selects the
            // node.
            Raise(tree, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, bounds.X + 2, bounds.Y + bounds.Height / 2, 0));
        }

        private static void Raise(Control control, string method, MouseEventArgs e)
        {
            // GetMethod on the runtime type also finds inherited protected handlers such as
            // OnMouseUp.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        private static string Captions(TreeNodeCollection nodes)
        {
            string captions = "";
            // Each caption is followed by ';', for the failure message in Node.
            foreach (TreeNode node in nodes)
                captions += node.Text + ";";
            return captions;
        }

        /// <summary>The items the menu shows, "(X)" after each one shown disabled.</summary>
        private string Menu()
        {
            List<string> shown = new List<string>();
            foreach (ToolStripItem item in tree.ContextMenuStrip.Items)
            {
                // Items whose Available is false are left out entirely; disabled ones stay, marked
                // as in "搜索 上传 批量编辑(X)".
                if (item.Available)
                    shown.Add(item.Enabled ? item.Text : item.Text + "(X)");
            }
            return string.Join(" ", shown.ToArray());
        }

        // A root, a category below a root, the 上传失败的商品 root and the recycle bin, each by its
        // caption with its count: the menu shows what PrivilegeConfig permits, a click raises the item.
        [Theory]
        [InlineData("线上商品 [1/1]", "搜索 下载 上传", "下载")]
        [InlineData("本地商品 [0/2]|本地分类 [2/2]", "搜索 新建商品 新建子分类 删除分类 重命名分类 上传 批量编辑", "重命名分类")]
        [InlineData("上传失败的商品 [0/0]", "搜索 上传 批量编辑(X)", "上传")]
        [InlineData("回收站 [0/0]", "搜索 清空回收站 上传(X) 全部还原", "清空回收站")]
        public void RightClickShowsWhatPrivilegeConfigPermitsAndAClickRaisesTheItem(string path, string menu, string click)
        {
            ToolStripItem clicked = null;
            // Subscribed before the tree is shown, so the click later in the test is caught.
            tree.TreeNodeContextMenuClicked += delegate(object sender, ToolStripItemClickedEventArgs e) { clicked = e.ClickedItem; };
            ShowTree();

            TreeNode node = Node(path);
            RightClick(node);
            Assert.Same(node, tree.SelectedNode);
            Assert.Equal(menu, Menu());

            ToolStripItem item = null;
            foreach (ToolStripItem shown in tree.ContextMenuStrip.Items)
            {
                // Takes the last menu item whose text equals the expected caption.
                if (shown.Text == click)
                    item = shown;
            }
            // A left click on the item, as the menu gets it.
            Rectangle itemBounds = item.Bounds;
            MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, itemBounds.X + 5, itemBounds.Y + itemBounds.Height / 2, 0);
            // A move comes before the down and up, so the point is over the item when the button
            // events arrive.
            Raise(tree.ContextMenuStrip, "OnMouseMove", left);
            Raise(tree.ContextMenuStrip, "OnMouseDown", left);
            Raise(tree.ContextMenuStrip, "OnMouseUp", left);
            Application.DoEvents();
            Assert.Same(item, clicked);
            // Closed so the menu does not stay open into the next step.
            tree.ContextMenuStrip.Close();
        }

        // A tree of the shop's categories alone: a right-click on one, with no root above it, shows
        // the menu of a node with no privileges.
        [Fact]
        public void ShopCategoryWithNoRootAboveShowsTheMenuOfNoPrivileges()
        {
            tree.ForCategoryUsage = true;
            form.Controls.Add(tree);
            form.Show();
            tree.Init();
            TreeNode node = Node("男装 [1/1]");
            RightClick(node);
            Assert.Same(node, tree.SelectedNode);
            // No root above the node means no privileges, so no item is visible and the rendered
            // menu is empty.
            Assert.Equal("", Menu());
        }

        // A category added to the tree has its plain name until the counts are refreshed: a right-click
        // shows its menu, 批量编辑 hidden with no count to read, and GetRootType finds its root.
        [Fact]
        public void CategoryAddedWithoutItsCountShowsItsMenuAndRoot()
        {
            ShowTree();
            TreeNode added = new TreeNode("新分类");
            // The tag is built directly and the caption has no count, unlike the nodes Init
            // creates.
            added.Tag = new NodeTag(CategoryManager.InsertCategory(-2, "新分类", "", 1), "", 1, CateLogType.Local);
            tree.AddCategoryTreeNode(added, 1);

            RightClick(added);
            Assert.Same(added, tree.SelectedNode);
            // Compared with 本地分类's menu, only 批量编辑 is missing here.
            Assert.Equal("搜索 新建商品 新建子分类 删除分类 重命名分类 上传", Menu());
            tree.ContextMenuStrip.Close();
            Assert.Equal(CateLogType.Local, tree.GetRootType(added));
        }

        [Fact]
        public void NewBatchItemListShowsItsRows()
        {
            NewBatchItemList list = new NewBatchItemList();
            list.View = View.Details;
            list.Dock = DockStyle.Fill;
            OLVColumn name = new OLVColumn();
            name.AspectGetter = delegate(object row) { return ((Item)row).item_name; };
            OLVColumn price = new OLVColumn();
            price.AspectGetter = delegate(object row) { return ((Item)row).item_price; };
            list.Columns.AddRange(new ColumnHeader[] { name, price });
            form.Controls.Add(list);
            form.Show();

            // Rows come from storage for the local category; RowGetter maps a virtual index to
            // that list, and VirtualListSize is set last, after the data source.
            list.BackgroundData = new Item().SelectItemsByCatID(localCat, CateLogType.Local);
            VirtualListVersion1DataSource source = new VirtualListVersion1DataSource(list);
            source.RowGetter = delegate(int index) { return list.BackgroundData[index]; };
            list.DataSource = source;
            list.VirtualListSize = list.BackgroundData.Count;
            Application.DoEvents();

            Assert.Equal(2, list.Items.Count);
            // Prices show as the stored whole numbers here, without the two-decimal form the
            // template screen uses.
            Assert.Equal(new string[] { "纯棉T恤", "3900" }, new string[] { list.Items[0].Text, list.Items[0].SubItems[1].Text });
            Assert.Equal(new string[] { "牛仔裤", "12900" }, new string[] { list.Items[1].Text, list.Items[1].SubItems[1].Text });
            list.SelectedIndices.Add(1);
            Assert.Equal(local[1].loc_id, ((Item)list.SelectedObject).loc_id);
            // The selected indices come back as strings, so selecting row 1 yields "1".
            Assert.Equal(new string[] { "1" }, list.GetSelectItemIndeics().ToArray());
        }
    }
}
