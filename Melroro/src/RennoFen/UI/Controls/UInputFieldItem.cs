using System;
using System.Windows.Forms;
using System.Drawing;

namespace RennoFen.UI.Controls
{
    /// <summary>
    /// One row of a UInputField: the row's Text and the separator are drawn as its label in the
    /// left padding, and the input control the host adds (docked Fill) takes the rest.
    /// </summary>
    public class UInputFieldItem : Panel
    {
        private string splitString = " :";
        public string SplitString
        {
            set
            {
                splitString = value;
                Invalidate();
            }
            get { return splitString; }
        }

        private Font titleFont;
        public Font TitleFont
        {
            set
            {
                titleFont = value;
                Invalidate();
            }
            get { return titleFont == null ? Font : titleFont; }
        }

        public UInputFieldItem()
        {
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public void settings(int width, int height, Padding margin, string splitString, Padding padding)
        {
            this.Size = new Size(width, height);
            this.Margin = margin;
            this.SplitString = splitString;
            this.Padding = padding;
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            Invalidate();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle label = new Rectangle(0, 0, Padding.Left, Height);
            TextRenderer.DrawText(e.Graphics, Text + splitString, TitleFont, label, ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
