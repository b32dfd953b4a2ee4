/*
 * Checks the custom Windows Forms controls by driving their protected event methods through
 * reflection and inspecting layout, state and drawn pixels. Raise calls an On* method directly, so
 * clicks and loads happen without real input or a window manager; Field reads UForm's private
 * buttons. Layout checks go through Show and Application.DoEvents, and drawing checks render with
 * DrawToBitmap and count matching pixels.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GalveVan.UI.Controls;
using RennoFen.UI.Controls;
using Xunit;

namespace GalveVan.Tests.UI
{
    // One class: the Windows Forms tests run one after another.
    public class ControlsTests
    {
        private static void Raise(Control control, string method, EventArgs e)
        {
            // GetMethod with NonPublic | Instance also finds protected On* methods inherited from
            // Control, so any control type works.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        private static Control Field(UForm form, string name)
        {
            // The field is looked up on UForm itself, so only fields declared there can be read.
            return (Control)typeof(UForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void UFormButtonsCloseMaximizeAndMinimize()
        {
            // No window manager runs under Xvfb to carry out a shown window's maximize or minimize,
            // so these clicks go to a form whose Load has run without a window.
            UForm form = new UForm();
            // Running OnLoad directly gives the buttons their handlers without creating a window.
            Raise(form, "OnLoad", EventArgs.Empty);
            Control max = Field(form, "maxButton");
            Control mini = Field(form, "miniButton");

            Raise(max, "OnClick", EventArgs.Empty);
            Assert.Equal(FormWindowState.Maximized, form.WindowState);
            // A second maximize click returns to Normal.
            Raise(max, "OnClick", EventArgs.Empty);
            Assert.Equal(FormWindowState.Normal, form.WindowState);
            Raise(mini, "OnClick", EventArgs.Empty);
            Assert.Equal(FormWindowState.Minimized, form.WindowState);
            // Maximize toggles only from Normal or Maximized.
            Raise(max, "OnClick", EventArgs.Empty);
            Assert.Equal(FormWindowState.Minimized, form.WindowState);

            // Without a maximize box its button is hidden and minimize takes its place.
            form = new UForm();
            form.MaximizeBox = false;
            bool closed = false;
            form.FormClosed += delegate { closed = true; };
            // Shown and refreshed so the button layout runs for the real form size.
            form.Show();
            form.Refresh();
            Assert.False(Field(form, "maxButton").Visible);
            // With the maximize button hidden, the minimize button sits 43 pixels in from the
            // right edge and 3 down.
            Assert.Equal(new Point(form.Width - 43, 3), Field(form, "miniButton").Location);
            Raise(Field(form, "closeButton"), "OnClick", EventArgs.Empty);
            Assert.True(closed);
        }

        private static UInputFieldItem Row(string label)
        {
            UInputFieldItem row = new UInputFieldItem();
            row.Text = label;
            TextBox box = new TextBox();
            box.Dock = DockStyle.Fill;
            row.Controls.Add(box);
            return row;
        }

        [Fact]
        public void UInputFieldLaysOutAddedRowsAndDropsRemovedOnes()
        {
            Form form = new Form();
            UInputField fields = new UInputField();
            fields.Size = new Size(200, 150);
            fields.LabelWidth = 60;
            fields.LabelFont = new Font("Tahoma", 9f, FontStyle.Bold);
            form.Controls.Add(fields);
            form.Show();
            UInputFieldItem name = Row("名称");
            UInputFieldItem price = Row("价格");
            UInputFieldItem count = Row("数量");
            fields.Items.Add(name);
            fields.Items.Add(price);
            fields.Items.Add(count);
            // A control that is not an item; the count of 3 below expects it not to be kept.
            fields.Controls.Add(new Button());
            Application.DoEvents();

            Assert.Equal(3, fields.Controls.Count);
            // Rows are 21 high with 6 pixels above each: the first at y 6, the second at 6 + 21 +
            // 6 = 33.
            Assert.Equal(new Rectangle(0, 6, 200, 21), name.Bounds);
            Assert.Equal(new Rectangle(0, 33, 200, 21), price.Bounds);
            // LabelWidth becomes each row's left padding, leaving the label area free for the
            // title.
            Assert.Equal(60, price.Padding.Left);
            Assert.Same(fields.LabelFont, count.TitleFont);
            // The input fills the row right of the label.
            Assert.Equal(new int[] { 60, 140 }, new int[] { price.Controls[0].Left, price.Controls[0].Width });
            Bitmap label = new Bitmap(200, 21);
            price.DrawToBitmap(label, new Rectangle(0, 0, 200, 21));
            int ink = 0;
            // Counting dark pixels in the 60-pixel label area shows the title text was drawn
            // there.
            for (int x = 0; x < 60; x++)
                for (int y = 0; y < 21; y++)
                    if (label.GetPixel(x, y).GetBrightness() < 0.3f)
                        ink++;
            Assert.True(ink > 20);

            fields.Items.Remove(price);
            fields.Width = 240;
            Application.DoEvents();
            Assert.False(fields.Controls.Contains(price));
            // With the price row removed, the count row moves up to y 33 and follows the new 240
            // width.
            Assert.Equal(new Rectangle(0, 33, 240, 21), count.Bounds);
            // Removing through Controls must also remove the row from Items.
            fields.Controls.Remove(name);
            Assert.Equal(new UInputFieldItem[] { count }, new UInputFieldItem[] { fields.Items[0] });
            Assert.Single(fields.Items);
            fields.Items.Clear();
            // Clearing Items also empties Controls.
            Assert.Empty(fields.Controls);
            form.Close();
        }

        [Fact]
        public void UDataViewBindsItsColumns()
        {
            Form form = new Form();
            UDataView view = new UDataView();
            form.Controls.Add(view);
            form.Show();
            view.AddColumn("名称", "item_name", 0);
            view.AddColumn("价格", "item_price", 1);
            view.AddColumn("有效期", "item_period", 2);
            DataTable item = new DataTable();
            item.Columns.Add("item_name");
            item.Columns.Add("item_price");
            item.Rows.Add(new object[] { "纯棉T恤", "59.00" });
            item.Rows.Add(new object[] { "衬衫", "89.00" });

            view.Bind(item);
            // The clone has the columns but no rows.
            view.Bind(item.Clone());
            Application.DoEvents();
            DataGridView grid = view.GridView;
            // Each bound table adds one grid row per added column: 2 tables times 3 columns gives
            // 6.
            Assert.Equal(6, grid.Rows.Count);
            string[] shown = new string[6];
            for (int i = 0; i < 6; i++)
                shown[i] = grid.Rows[i].Cells[0].Value + "=" + grid.Rows[i].Cells[1].Value;
            // Only the first data row's values appear; item_period is not in the table and the
            // clone has no rows, so those cells are empty.
            Assert.Equal(new string[] { "名称=纯棉T恤", "价格=59.00", "有效期=", "名称=", "价格=", "有效期=" }, shown);
            form.Close();
        }

        // Pixels near the colour: text is drawn smoothed.
        private static int Pixels(Bitmap bitmap, Rectangle area, Color colour)
        {
            int count = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                {
                    Color pixel = bitmap.GetPixel(x, y);
                    // Sum of the channel differences under 90; BlueViolet (138,43,226) against Red
                    // (255,0,0) differs by 117 + 43 + 226 = 386, so the two colours are never
                    // mixed up.
                    if (Math.Abs(pixel.R - colour.R) + Math.Abs(pixel.G - colour.G) + Math.Abs(pixel.B - colour.B) < 90)
                        count++;
                }
            return count;
        }

        [Fact]
        public void RadioListDrawsAndSelects()
        {
            Form form = new Form();
            RadioList list = new RadioList();
            list.Size = new Size(300, 120);
            list.Items.Add("运费由<b>卖家</b>承担");
            list.Items.Add("买家承担");
            form.Controls.Add(list);
            form.Show();
            Application.DoEvents();

            // A click on the second row selects it.
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 100, 45, 0);
            Raise(list, "OnMouseDown", click);
            Raise(list, "OnMouseUp", click);
            Assert.Equal(1, list.SelectedIndex);

            // The chosen row is drawn red; the other's plain text blue-violet with its <b> part red.
            Bitmap bitmap = new Bitmap(300, 120);
            list.DrawToBitmap(bitmap, new Rectangle(0, 0, 300, 120));
            Rectangle first = new Rectangle(0, 0, 300, 30);
            Rectangle second = new Rectangle(0, 30, 300, 30);
            Assert.True(Pixels(bitmap, first, Color.BlueViolet) > 10);
            Assert.True(Pixels(bitmap, first, Color.Red) > 10);
            Assert.True(Pixels(bitmap, second, Color.Red) > 10);
            // The selected row has no blue-violet pixels at all.
            Assert.Equal(0, Pixels(bitmap, second, Color.BlueViolet));
            form.Close();
        }
    }
}
