using System.Drawing;

namespace Melroro.Cbtpa.UI.ControlUI
{
    /// <summary>
    /// Draws digits, '-' and ':' as seven-segment (LCD) figures on a Graphics. A figure is as high
    /// as the font's line; with IsDrawShadow the unlit segments show faintly.
    /// </summary>
    public class SevenSegmentDisplay
    {
        // Lit segments of 0-9, bit 0 = a (top), b (upper right), c (lower right), d (bottom),
        // e (lower left), f (upper left), bit 6 = g (middle).
        private static readonly int[] digitSegments = new int[] { 0x3F, 0x06, 0x5B, 0x4F, 0x66, 0x6D, 0x7D, 0x07, 0x7F, 0x6F };
        /// <summary>
        /// Segment order must match the bits of digitSegments, a to g, because DrawFigure tests bit
        /// i against segments[i].
        /// </summary>
        private Graphics g;
        private bool isDrawShadow = true;

        public SevenSegmentDisplay(Graphics g)
        {
            this.g = g;
        }

        public bool IsDrawShadow
        {
            set { isDrawShadow = value; }
        }

        public SizeF MeasureString(string text, Font font)
        {
            float h = font.GetHeight(g);
            float w = 0;
            foreach (char c in text)
                w += CharWidth(c, h);
            return new SizeF(w, h);
        }

        public void DrawString(string text, Font font, Brush brush, float x, float y)
        {
            float h = font.GetHeight(g);
            using (Brush shadow = new SolidBrush(Color.FromArgb(40, Color.Gray)))
            {
                foreach (char c in text)
                {
                    if (c == ':')
                    {
                        g.FillRectangle(brush, x + h * 0.08f, y + h * 0.25f, h * 0.1f, h * 0.1f);
                        g.FillRectangle(brush, x + h * 0.08f, y + h * 0.65f, h * 0.1f, h * 0.1f);
                    }
                    else if (c == '-')
                        DrawFigure(0x40, brush, shadow, x, y, h);
                    else if (c >= '0' && c <= '9')
                        DrawFigure(digitSegments[c - '0'], brush, shadow, x, y, h);
                    // Any other character draws nothing but still advances 0.6h, leaving a blank
                    // as wide as a digit.
                    x += CharWidth(c, h);
                }
            }
        }

        private static float CharWidth(char c, float h)
        {
            // MeasureString and DrawString both advance by this, so a measured width matches the
            // drawn one. With h = 20, a digit is 12 wide and ':' is 5.
            return c == ':' ? h * 0.25f : h * 0.6f;
        }

        private void DrawFigure(int lit, Brush brush, Brush shadow, float x, float y, float h)
        {
            float w = h * 0.5f;
            float t = h * 0.1f;
            // With h = 20: w = 10, t = 2, half = 7. The upper verticals span y+2 to y+9, the
            // middle bar y+9 to y+11, and the lower verticals y+11 to y+18, so the segments meet
            // without overlapping.
            float half = h / 2 - 1.5f * t;
            x += h * 0.05f;
            RectangleF[] segments = new RectangleF[] {
                new RectangleF(x + t, y, w - 2 * t, t),
                new RectangleF(x + w - t, y + t, t, half),
                new RectangleF(x + w - t, y + h / 2 + t / 2, t, half),
                new RectangleF(x + t, y + h - t, w - 2 * t, t),
                new RectangleF(x, y + h / 2 + t / 2, t, half),
                new RectangleF(x, y + t, t, half),
                new RectangleF(x + t, y + h / 2 - t / 2, w - 2 * t, t) };
            for (int i = 0; i < 7; i++)
            {
                // A bit that is clear draws the faint shadow only while IsDrawShadow is set;
                // otherwise that segment stays empty.
                if ((lit & (1 << i)) != 0)
                    g.FillRectangle(brush, segments[i]);
                else if (isDrawShadow)
                    g.FillRectangle(shadow, segments[i]);
            }
        }
    }
}
