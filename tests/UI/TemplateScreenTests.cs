/*
 * Drives the template screen and its item editor through their controls, using reflection for
 * protected handlers and private fields. The constructor logs in and syncs classes. Template saves
 * items straight to storage before a screen opens, so captions and rows show them.
 * ChooseTemplateRoot simulates a mouse-up on the source tree's template root to fill the list.
 * StartEditing clicks the start button while a UI timer polls the open forms, so the modal editor
 * or message box can be handled and closed from inside that click. The tests check list rows and
 * sorting, the validation messages, and how new and copied templates are saved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GalveVan.Logic.Category;
using GalveVan.Logic.Common;
using GalveVan.Logic.Items;
using GalveVan.UI;
using GalveVan.UI.Comm;
using GalveVan.UI.Forms;
using Xunit;

namespace GalveVan.Tests.UI
{
    /// <summary>
    /// The template screen (CreateTemplate) and its editor (CreateItem) after the program's start against the
    /// shop-server stand-in, driven through their controls.
    /// </summary>
    [Collection("ApplicationConfig")]
    public class TemplateScreenTests : IDisposable
    {
        // 服饰 > 女装 > 连衣裙 in shop.json.
        private const string DRESS = "1c0000000000000000000111";
        /// <summary>
        /// The class path text that the list rows and the editor's lblClassPath label show for
        /// DRESS.
        /// </summary>
        private const string DRESS_PATH = "服饰 > 女装 > 连衣裙";

        /// <summary>
        /// Each test gets its own instances; Dispose releases the shop before the folder.
        /// </summary>
        private readonly StartFolder folder = new StartFolder();
        private readonly ShopStandIn shop = new ShopStandIn();
        /// <summary>
        /// Stays null until Open runs, so Dispose closes it only for tests that opened it.
        /// </summary>
        private CreateTemplate screen;

        public TemplateScreenTests()
        {
            // Clears any remembered user so that Login starts fresh; a non-null result from Login
            // fails the construction of every test.
            StartTests.ForgetUser();
            Assert.Null(Program.Login());
            Program.SyncClasses();
        }

        public void Dispose()
        {
            // Only Open sets screen, so tests that never open it skip Close.
            if (screen != null)
            {
                screen.Close();
            }
            StartTests.ForgetUser();
            shop.Dispose();
            folder.Dispose();
        }

        private static T Get<T>(Control parent, string name) where T : Control
        {
            // Searches the whole control subtree and takes the first match; a name that is not
            // found throws IndexOutOfRangeException, because Find returns an empty array.
            return (T)parent.Controls.Find(name, true)[0];
        }

        private void Open()
        {
            screen = new CreateTemplate();
            screen.Show();
            // Show is non-modal, and DoEvents processes the pending messages before the test reads
            // the trees.
            Application.DoEvents();
        }

        /// <summary>
        /// Looked up on every access, so these always refer to the current screen's controls.
        /// </summary>
        private LorbefenTree Source { get { return Get<LorbefenTree>(screen, "lorbefenTree1"); } }
        private LorbefenTree Storage { get { return Get<LorbefenTree>(screen, "lorbefenTree2"); } }
        private FastObjectListView List { get { return Get<FastObjectListView>(screen, "lorbefenItemList1"); } }

        /// <summary>A left click on the source tree's template root lists its items.</summary>
        private void ChooseTemplateRoot()
        {
            Rectangle bounds = Source.TemplateRoot.Bounds;
            // Aims two pixels inside the node's left edge at its vertical middle, so the hit test
            // lands on the node itself.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, bounds.X + 2, bounds.Y + bounds.Height / 2, 0);
            // OnMouseUp is protected, so it is invoked through reflection; the virtual call still
            // dispatches to the tree's own override.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Source, new object[] { e });
        }

        private string[] Row(int index)
        {
            ListViewItem item = List.Items[index];
            // SubItems[0] holds the item's own text, so cells run from column 0 to the last
            // column.
            string[] cells = new string[item.SubItems.Count];
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = item.SubItems[i].Text;
            }
            return cells;
        }

        private static void Template(string title, int price)
        {
            Item item = new Item();
            item.item_name = new VarChar(title);
            item.ICID = new ID(DRESS);
            // Prices are stored as whole numbers and shown with two decimals: 1999 lists as
            // "19.99" and 10000 as "100.00".
            item.item_price = price;
            // These costs list as "平邮:10.00 快递:15.00 EMS:20.00 ", each one followed by a space;
            // quality 0 shows as 全新 and period 7 as "7".
            item.SetShippingCost(ShippingMode.BuyerPay, 10, 15, 20);
            item.SetQuality(0);
            item.item_period = 7;
            item.item_province = new VarChar("浙江省");
            item.item_city = new VarChar("杭州市");
            // In the template root, as the screen stores it.
            Category root = new Category();
            root.Lcid = -3;
            root.Type = 2;
            item.Save(new List<Category>(new Category[] { root }), CateLogType.Template);
        }

        /// <summary>
        /// Runs on the UI thread while the dialog is up, and must close it so the click can return.
        /// </summary>
        private delegate void DialogHandler(Form dialog);

        /// <summary>
        /// Clicks 开始编辑 and hands the editor or message box that opens to <paramref name="handler"/>, which closes
        /// it; returns that dialog, null when none opened.
        /// </summary>
        private Form StartEditing(DialogHandler handler)
        {
            Form opened = null;
            Exception failure = null;
            // A Windows Forms timer, so its ticks run on the UI thread inside the modal loop that
            // the click enters; it polls every 100 ms.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    // Matches the editor, or any form whose type is named MessageBoxForm.
                    if (form is CreateItem || form.GetType().Name == "MessageBoxForm")
                    {
                        // Stopped first, so later ticks cannot hand the same dialog over twice.
                        timer.Stop();
                        opened = form;
                        try
                        {
                            handler(form);
                        }
                        catch (Exception e)
                        {
                            // A failed assertion cannot usefully escape a Tick handler, so it is
                            // stored and the dialog is closed to end the modal loop; it is
                            // rethrown, wrapped, after the click returns.
                            failure = e;
                            form.Close();
                        }
                        // Leaves the loop at once, since the handler may have closed a form and
                        // changed OpenForms while it was being enumerated.
                        return;
                    }
                }
            };
            timer.Start();
            // Returns only after the dialog closes; if no dialog opens, it returns at once and
            // opened stays null.
            Get<Button>(screen, "button1").PerformClick();
            timer.Dispose();
            if (failure != null)
            {
                throw new Exception("in the dialog", failure);
            }
            return opened;
        }

        private string Message()
        {
            string text = null;
            StartEditing(delegate(Form dialog)
            {
                // The text is read from the dialog's private msgbox_text field, then the dialog is
                // closed so StartEditing returns.
                text = (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                dialog.Close();
            });
            return text;
        }

        [Fact]
        public void TemplateRootListsItsItemsWithEveryColumnAndSortsByAColumn()
        {
            // B is saved first, so it lists first before any sorting.
            Template("B dress", 1999);
            Template("A dress", 10000);
            Open();
            // The caption counts show both saved templates; the online root shows none.
            Assert.Equal("商品模板 [2/2]", Source.TemplateRoot.Text);
            Assert.Equal("在售商品 [0/0]", Source.OnlineRoot.Text);

            ChooseTemplateRoot();

            Assert.Equal(2, List.Items.Count);
            string[] row = Row(0);
            Assert.Equal(new string[] { "B dress", DRESS_PATH, "19.99", "平邮:10.00 快递:15.00 EMS:20.00 ", "全新", "7" },
                new List<string>(row).GetRange(0, 6).ToArray());
            // Column 6 is checked only for being non-empty.
            Assert.NotEqual("", row[6]);
            Assert.Equal("B dress", List.Items[0].ToolTipText);

            MethodInfo columnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            // The first click on the title column puts A first; a second click on the same column
            // reverses the order.
            columnClick.Invoke(List, new object[] { new ColumnClickEventArgs(0) });
            Assert.Equal("A dress", Row(0)[0]);
            Assert.Equal("100.00", Row(0)[2]);
            columnClick.Invoke(List, new object[] { new ColumnClickEventArgs(0) });
            Assert.Equal("B dress", Row(0)[0]);
            // Prices sort as numbers: 19.99 before 100.00.
            columnClick.Invoke(List, new object[] { new ColumnClickEventArgs(2) });
            Assert.Equal(new string[] { "19.99", "100.00" }, new string[] { Row(0)[2], Row(1)[2] });
        }

        [Fact]
        public void EditingNeedsAStorageCategoryAndForAnExistingTemplateASelectedRow()
        {
            Template("A dress", 1999);
            Open();
            ChooseTemplateRoot();

            // With no category selected in Storage, editing is refused with this message.
            Assert.Equal("请选择生成模板的分类。", Message());

            Storage.SelectedNode = Storage.TemplateRoot;
            // With a storage category but no row selected and no new-template choice, a different
            // message asks for one.
            Assert.Equal("请选择要导入的商品或模板，您也可以选择新建全新模板。", Message());
        }

        [Fact]
        public void NewTemplateIsSavedInTheStorageCategoryWithTheValuesTyped()
        {
            Open();
            // Chooses a brand-new template, so no row needs to be selected.
            Get<RadioButton>(screen, "rb_new_temp").Checked = true;
            Storage.SelectedNode = Storage.TemplateRoot;

            Form editor = StartEditing(delegate(Form dialog)
            {
                // The shelf group stays hidden when the editor is used for a template.
                Assert.False(Get<GroupBox>(dialog, "gbShelf").Visible);
                Get<TextBox>(dialog, "tbTitle").Text = "New dress";
                TreeView classes = Get<TreeView>(dialog, "tvClasses");
                // Each level is expanded before its first child is taken, reaching DRESS_PATH
                // three levels down.
                TreeNode clothes = classes.Nodes[0];
                clothes.Expand();
                clothes.Nodes[0].Expand();
                classes.SelectedNode = clothes.Nodes[0].Nodes[0];
                Assert.Equal(DRESS_PATH, Get<Label>(dialog, "lblClassPath").Text);

                TextBox price = Get<TextBox>(dialog, "tbPrice");
                price.Text = "25.5";
                // Raises a key press of 'x'; the assertion that follows shows that text containing
                // the letter is refused and 25.5 stays.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(price, new object[] { new KeyPressEventArgs('x') });
                price.Text = "25.5x";
                Assert.Equal("25.5", price.Text);

                Get<TextBox>(dialog, "tbCount").Text = "3";
                Get<RadioButton>(dialog, "rbScTemplate").Checked = true;
                // Index 1 in these boxes yields, in the saved row, 江浙沪包邮 shipping, 二手 quality and
                // period 14.
                Get<ComboBox>(dialog, "cbScTemplate").SelectedIndex = 1;
                Get<ComboBox>(dialog, "cbQuality").SelectedIndex = 1;
                Get<ComboBox>(dialog, "cbPeriod").SelectedIndex = 1;
                Get<ComboBox>(dialog, "cbProvince").Text = "广东省";
                ComboBox city = Get<ComboBox>(dialog, "cbCity");
                // Choosing the province refills the city list with that province's cities.
                Assert.True(city.Items.Contains("深圳市"));
                city.Text = "深圳市";
                Get<Button>(dialog, "btnOK").PerformClick();
            });

            Assert.IsType<CreateItem>(editor);
            // The storage caption count goes from none to one after OK.
            Assert.Equal("商品模板 [1/1]", Storage.TemplateRoot.Text);
            ChooseTemplateRoot();
            Assert.Equal(1, List.VirtualListSize);
            Assert.Equal(new string[] { "New dress", DRESS_PATH, "25.50", "江浙沪包邮", "二手", "14" },
                new List<string>(Row(0)).GetRange(0, 6).ToArray());
            // Selecting the row lets SelectedObject return the saved Item, so fields that no
            // column shows can be checked.
            List.SelectedIndices.Add(0);
            Item saved = (Item)List.SelectedObject;
            Assert.Equal(3, saved.item_count);
            Assert.Equal("广东省", saved.item_province.Value);
            Assert.Equal("深圳市", saved.item_city.Value);
        }

        [Fact]
        public void TemplateFromASelectedOneIsAnEditedCopyAndTheFirstStaysAsItWas()
        {
            Template("A dress", 1999);
            Open();
            ChooseTemplateRoot();
            // A selected row plus a storage category makes the editor start from that template.
            List.SelectedIndices.Add(0);
            Storage.SelectedNode = Storage.TemplateRoot;
            // Captured before editing, to prove afterwards that the original row is unchanged.
            string[] first = Row(0);

            StartEditing(delegate(Form dialog)
            {
                TextBox title = Get<TextBox>(dialog, "tbTitle");
                Assert.Equal("A dress", title.Text);
                Assert.Equal(DRESS_PATH, Get<Label>(dialog, "lblClassPath").Text);
                Assert.Equal("19.99", Get<TextBox>(dialog, "tbPrice").Text);
                // The editor is filled from the template: buyer pays, express 15 shows as "15.00"
                // and period 7 as "7天".
                Assert.True(Get<RadioButton>(dialog, "rbBuyerPay").Checked);
                Assert.Equal("15.00", Get<TextBox>(dialog, "tbExpress").Text);
                Assert.Equal("7天", Get<ComboBox>(dialog, "cbPeriod").Text);
                Assert.Equal("杭州市", Get<ComboBox>(dialog, "cbCity").Text);
                title.Text = "A dress, copy";
                Get<Button>(dialog, "btnOK").PerformClick();
            });
            ChooseTemplateRoot();
            List.SelectedIndices.Add(0);
            // A second session on the selected row is cancelled, which must add nothing to the
            // list.
            StartEditing(delegate(Form dialog) { Get<Button>(dialog, "btnCancel").PerformClick(); });

            ChooseTemplateRoot();
            Assert.Equal(2, List.Items.Count);
            Assert.Equal(first, Row(0));
            string[] copy = Row(1);
            Assert.Equal("A dress, copy", copy[0]);
            // Copying the title over lets every other column, column 6 included, be compared with
            // the original.
            copy[0] = first[0];
            Assert.Equal(first, copy);
        }
    }
}
