using System;

namespace GalveVan.UI.Controls
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using System.ComponentModel;
    using System.Collections.Generic;

    public class RadioList : ListBox
    {
        private IContainer components = null;

        public RadioList()
        {
            InitializeComponent();
            // With OwnerDrawFixed, OnDrawItem paints every item, each ItemHeight tall.
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // An index of -1 comes when the list is empty. The whole client area is then cleared.
            if (e.Index < 0 || e.Index > this.Items.Count - 1)
            {
                using (Brush backBrush = new SolidBrush(this.BackColor))
                    e.Graphics.FillRectangle(backBrush, this.ClientRectangle);
                return;
            }

            var rect = e.Bounds;

            if (e.Index == this.Items.Count - 1)
            {
                // The last item is stretched to the bottom of the client area, so no strip below
                // it is left unpainted.
                rect.Height = this.ClientRectangle.Top + this.ClientRectangle.Height - e.Bounds.Top;
            }

            using (Brush backBrush = new SolidBrush(this.BackColor))
                e.Graphics.FillRectangle(backBrush, rect);

            bool itemChecked = ((e.State & DrawItemState.Selected) == DrawItemState.Selected);
            RadioButtonState radioButtonState = itemChecked ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal;

            Brush checkBrush;
            if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
            {
                checkBrush = SystemBrushes.ActiveCaption;
                radioButtonState = itemChecked ? RadioButtonState.CheckedDisabled : RadioButtonState.UncheckedDisabled;
            }
            else if ((e.State & DrawItemState.Grayed) == DrawItemState.Grayed)
            {
                checkBrush = SystemBrushes.ActiveCaption;
                radioButtonState = itemChecked ? RadioButtonState.CheckedDisabled : RadioButtonState.UncheckedDisabled;

            }
            else
            {
                checkBrush = SystemBrushes.ActiveCaption;
            }

            // The text colour depends only on selection. The brushes chosen above are replaced
            // here.
            if (itemChecked)
            {
                checkBrush = Brushes.Red;
            }
            else
            {
                checkBrush = Brushes.BlueViolet;
            }

            var glyphSize = RadioButtonRenderer.GetGlyphSize(e.Graphics, radioButtonState);
            var point = e.Bounds.Location;
            point.X += e.Bounds.Height;
            point.Y += (e.Bounds.Height - glyphSize.Height) / 2;
            // Text starts after the glyph plus one more item height plus 10 pixels. With
            // ItemHeight 30 and a 13-pixel glyph, that is X + 53.
            var re = new Rectangle(e.Bounds.X + glyphSize.Width + e.Bounds.Height + 10, e.Bounds.Y, e.Bounds.Width - glyphSize.Width, e.Bounds.Height);

            RadioButtonRenderer.DrawRadioButton(e.Graphics, point, radioButtonState);
            var str = this.Items[e.Index].ToString();

            var segments = new List<string>();
            // Text inside <b>...</b> lands on even segment indexes and is drawn red; other text
            // lands on odd indexes. The empty strings keep that parity. Example: "a<b>b</b>c"
            // gives "", "a", "b", "c".
            var stritems = str.Split(new string[] { "<b>" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in stritems)
            {
                var val = item.Split(new string[] { "</b>" }, StringSplitOptions.RemoveEmptyEntries);
                if (val.Length == 1 && item.IndexOf("</b>") == -1)
                {
                    segments.Add("");
                }
                foreach (var p in val)
                {
                    segments.Add(p);
                }
                if (val.Length == 1 && item.IndexOf("</b>") != -1)
                {
                    segments.Add("");
                }
            }

            var format = new StringFormat(StringFormat.GenericTypographic);
            format.LineAlignment = StringAlignment.Center;
            var point1 = new PointF(re.X, re.Y);
            int segmentIndex = 0;
            foreach (var item in segments)
            {
                if (segmentIndex % 2 == 0)
                {
                    e.Graphics.DrawString(item, e.Font, Brushes.Red, new Rectangle((int)point1.X, re.Y, re.Width, re.Height), format);
                    // Each segment advances by its measured width, so the pieces run on as one
                    // line.
                    point1 = new PointF(point1.X + e.Graphics.MeasureString(item, e.Font, re.Width, format).Width, re.Y);
                }
                else
                {
                    e.Graphics.DrawString(item, e.Font, checkBrush, new Rectangle((int)point1.X, re.Y, re.Width, re.Height), format);
                    point1 = new PointF(point1.X + e.Graphics.MeasureString(item, e.Font, re.Width, format).Width, re.Y);
                }
                segmentIndex++;
            }
            format.Dispose();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Set before the base handler runs, so the first layout already uses 30-pixel rows.
            ItemHeight = 30;
            base.OnHandleCreated(e);
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // RadioList
            //
            this.Name = "RadioList";
            this.Size = new System.Drawing.Size(577, 555);
            this.ResumeLayout(false);
        }
    }
}
