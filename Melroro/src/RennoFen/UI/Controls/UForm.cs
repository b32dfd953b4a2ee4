/*
 * Borderless window that draws its own rounded frame, title bar, icon and caption buttons, and can
 * be moved by dragging anywhere on its client area. The background pass paints the rounded shape
 * over a Snow transparency key so the corners outside it show through, then adds a top gloss and
 * the border. The paint pass lays out the close, maximize and minimize buttons against the right
 * edge and draws the icon and caption. Maximize and minimize clicks are wired in OnLoad from
 * MaximizeBox and MinimizeBox, while three mouse handlers share the drag state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RennoFen.UI.Controls
{
    public class UForm:Form
    {
        private System.ComponentModel.IContainer components;

        private Color borderColor;
        public Color BorderColor
        {
            set { borderColor = value; }
            get { return borderColor; }
        }
        /// <summary>
        /// Pen width of the frame; it is also added to arcSize / 4 to inset the icon, caption and
        /// buttons from the edge.
        /// </summary>
        private int borderWidth;
        public int BorderWidth
        {
            set { borderWidth = value; }
            get { return borderWidth; }
        }
        /// <summary>
        /// Diameter of each corner ellipse. A quarter of it plus the border width gives the inset
        /// of title-bar content: 10 / 4 + 1 = 3 with the defaults.
        /// </summary>
        private int arcSize;
        public int ArcSize
        {
            set { arcSize = value; }
            get { return arcSize; }
        }
        private Color bgColor;
        public Color BgColor
        {
            set { bgColor = value; }
            get { return bgColor; }
        }

        private Font titleFont;
        public Font TitleFont
        {
            set { titleFont = value; }
            get { return titleFont; }
        }




        private UButton closeButton;
        private UButton maxButton;
        private UButton miniButton;
        public UForm()
        {
            InitializeComponent();
            titleFont = Font;
            
            this.bgColor = System.Drawing.SystemColors.Control;
            this.borderColor = System.Drawing.SystemColors.ControlDarkDark;
            this.borderWidth = 1;
            this.arcSize = 10;
            // The top padding reserves the title band: an inset of 3 plus the 20-pixel button
            // height gives 23, so docked children start below the caption buttons.
            this.Padding = new Padding(3, 23, 3, 3);
            
            closeButton = new UButton();
            closeButton.Name = "closeButton";
            closeButton.Image = RennoFen.UI.Properties.Resource.cross;
            closeButton.Size = new Size(20, 20);
            // Buttons start off-screen and are moved into place on the first OnPaint.
            closeButton.Location = new Point(-100, -100);
            closeButton.Click+=new EventHandler(closeButton_Click);

            maxButton = new UButton();
            maxButton.Name = "maxButton";
            maxButton.Image = RennoFen.UI.Properties.Resource.maximize;
            maxButton.Size = new Size(20, 20);
            maxButton.Location = new Point(-100, -100);
            

            miniButton = new UButton();
            miniButton.Name = "miniButton";
            miniButton.Image = RennoFen.UI.Properties.Resource.minimize;
            miniButton.Size = new Size(20, 20);
            miniButton.Location = new Point(-100, -100);

            this.Controls.Add(closeButton);
            this.Controls.Add(maxButton);
            this.Controls.Add(miniButton);

            this.MouseDown += new MouseEventHandler(exForm_MouseDown);
            this.MouseMove += new MouseEventHandler(exForm_MouseMove);
            this.MouseUp += new MouseEventHandler(exForm_MouseUp);

        }

        protected override void Dispose(bool disposing)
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
            // UForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "UForm";
            this.TransparencyKey = System.Drawing.Color.Snow;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Max and min clicks are wired here rather than in the constructor, so MaximizeBox and
        /// MinimizeBox values set before the form is shown are honored; a disabled button is hidden
        /// instead.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (MaximizeBox)
            {
                maxButton.Click += new EventHandler(maxButton_Click);
            }
            else
            {
                maxButton.Visible = false;
            }
            if (MinimizeBox)
            {
                miniButton.Click += new EventHandler(miniButton_Click);
            }
            else
            {
                miniButton.Visible = false;
            }
        }

        void miniButton_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Toggles between Maximized and Normal; from Minimized nothing changes.
        /// </summary>
        void maxButton_Click(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            else if (WindowState == FormWindowState.Normal)
            {
                this.WindowState = FormWindowState.Maximized;
            }
        }

        bool isDrag = false;

        Point dragStart= new Point();

        /// <summary>
        /// dragStart is the client point where the drag began. Client coordinates move with the form, so
        /// shifting by the delta keeps that point under the cursor: press at (50,10), move to
        /// (55,12), and the form moves by (5,2).
        /// </summary>
        void exForm_MouseDown(object sender, MouseEventArgs e)
        {
            isDrag = true;
            dragStart = e.Location;
        }

        void exForm_MouseUp(object sender, MouseEventArgs e)
        {
            isDrag = false;
        }

        void exForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDrag)
            {
                Point tp = e.Location;
                this.Location = new Point(Location.X + (tp.X - dragStart.X), Location.Y + (tp.Y - dragStart.Y));
            }
        }



        void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Collects the width taken by the icon so the caption starts after it.
            int left = 0;
            if (ShowIcon)
            {
                using (Bitmap icon = this.Icon.ToBitmap())
                    e.Graphics.DrawImage(icon, arcSize / 4 + borderWidth, arcSize / 4 + borderWidth, closeButton.Width, closeButton.Height);
                left += arcSize / 4 + borderWidth + closeButton.Width;
            }
            // With a width of 300 and the defaults, close lands at x = 300 - 3 - 20 = 277 and
            // maximize at 257. Minimize goes to 237, or to 257 when MaximizeBox is false, since
            // the hidden maximize button then leaves its slot empty. All share y = 3. Bounds width
            // matches the client width while FormBorderStyle stays None.
            closeButton.Location = new Point(this.Bounds.Width - (arcSize / 4 + borderWidth) - closeButton.Size.Width, arcSize / 4 + borderWidth);
            maxButton.Location = new Point(this.Bounds.Width - (arcSize / 4 + borderWidth) -  closeButton.Size.Width - maxButton.Size.Width, arcSize / 4 + borderWidth);
            miniButton.Location = new Point(this.Bounds.Width - (arcSize / 4 + borderWidth) - closeButton.Size.Width - (MaximizeBox? maxButton.Size.Width:0) - miniButton.Size.Width, arcSize / 4 + borderWidth);

            
            
            // Caption x is 3, or 3 + 23 = 26 when the icon is shown; y centres the font height
            // within the 20-pixel button band.
            e.Graphics.DrawString(
                Text,
                titleFont,
                System.Drawing.SystemBrushes.ControlText,
                arcSize / 4 + borderWidth + left,arcSize/4+borderWidth + ( closeButton.Height - titleFont.Height)/2
            );
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            
            // Setting BackColor to the transparency key makes every pixel not painted below
            // see-through, which cuts the rounded corners out of the rectangular window.
            this.TransparencyKey = Color.Snow;
            this.BackColor = Color.Snow;

            base.OnPaintBackground(e);

            // Corner squares of side arcSize hug each corner. With a 300 by 300 form and the
            // defaults, TopLeft is (0,0,10,10) and ButtomRight is (289,289,10,10).
            Rectangle TopLeft = new Rectangle(borderWidth-1, borderWidth-1, arcSize, arcSize);
            Rectangle TopRight = new Rectangle(this.Bounds.Width - (arcSize + borderWidth), borderWidth-1, arcSize, arcSize);
            Rectangle ButtomLeft = new Rectangle(borderWidth-1, this.Bounds.Height - (arcSize + borderWidth), arcSize, arcSize);
            Rectangle ButtomRight = new Rectangle(this.Bounds.Width - (arcSize + borderWidth), this.Bounds.Height - (arcSize + borderWidth), arcSize, arcSize);

            Brush sb = new SolidBrush(bgColor);
            e.Graphics.FillEllipse(sb, TopLeft);
            e.Graphics.FillEllipse(sb, TopRight);
            e.Graphics.FillEllipse(sb, ButtomLeft);
            e.Graphics.FillEllipse(sb, ButtomRight);
            // An octagon joining the midpoints of the corner squares' outer edges fills the body
            // between the four corner ellipses.
            e.Graphics.FillPolygon(sb, new Point[]{
                new Point(TopLeft.X+TopLeft.Width/2,TopLeft.Y),
                new Point(TopRight.X+1+TopRight.Width/2,TopLeft.Y),
                new Point(TopRight.X+TopRight.Width,TopRight.Y+TopRight.Height/2),
                new Point(TopRight.X+TopRight.Width,ButtomRight.Y+1+ButtomRight.Height/2),
                new Point(ButtomRight.X+1+ButtomRight.Width/2,ButtomRight.Y+ButtomRight.Height),
                new Point(ButtomLeft.X + ButtomLeft.Width / 2, ButtomRight.Y+ButtomRight.Height),
                new Point(ButtomLeft.X,ButtomLeft.Y+1+ButtomLeft.Height/2),
                new Point(ButtomLeft.X,TopLeft.Y+TopLeft.Height/2)
            });
            
            // The gloss covers the top arcSize pixels, but never less than 20.
            int addHeight = TopLeft.Height > 20 ? TopLeft.Height : 20;
            sb.Dispose();
            // Vertical gradient from opaque white at the top to fully transparent white at
            // addHeight.
            sb = new LinearGradientBrush(new Point(Bounds.Width / 2, 0), new Point(Bounds.Width / 2, addHeight), Color.White, Color.FromArgb(0, Color.White));
            // The gloss region is the two top corner ellipses plus the body down to addHeight, so
            // the highlight keeps the rounded top edge.
            GraphicsPath gp = new GraphicsPath(FillMode.Winding);
            gp.AddEllipse(TopLeft);
            gp.AddEllipse(TopRight);
            gp.AddPolygon(new Point[]{
                new Point(TopLeft.X+TopLeft.Width/2,TopLeft.Y),
                new Point(TopRight.X+1+TopRight.Width/2,TopLeft.Y),
                new Point(TopRight.X+TopRight.Width,TopRight.Y+TopRight.Height/2),
                new Point(TopRight.X+TopRight.Width,addHeight),
                new Point(ButtomLeft.X , addHeight),
                new Point(ButtomLeft.X,TopLeft.Y+TopLeft.Height/2)
            });
            Region r = new Region(gp);
            e.Graphics.FillRegion(sb, r);
            sb.Dispose();
            r.Dispose();
            gp.Dispose();

            Pen p = new Pen(borderColor, borderWidth);

            // The border is four quarter arcs, each on the outer side of its corner ellipse,
            // joined by straight lines between the same midpoints used for the fill.
            e.Graphics.DrawArc(p, TopLeft, 180, 90);
            e.Graphics.DrawArc(p, TopRight, 270, 90);
            e.Graphics.DrawArc(p, ButtomLeft, 90, 90);
            e.Graphics.DrawArc(p, ButtomRight, 0, 90);
            e.Graphics.DrawLine(p, TopLeft.X + TopLeft.Width / 2, TopLeft.Y, TopRight.X + 1 + TopRight.Width / 2, TopLeft.Y);
            e.Graphics.DrawLine(p, TopRight.X + TopRight.Width, TopRight.Y + TopRight.Height / 2, TopRight.X + TopRight.Width, ButtomRight.Y + 1 + ButtomRight.Height / 2);
            e.Graphics.DrawLine(p, ButtomRight.X + 1 + ButtomRight.Width / 2, ButtomRight.Y + ButtomRight.Height, ButtomLeft.X + ButtomLeft.Width / 2, ButtomRight.Y + ButtomRight.Height);
            e.Graphics.DrawLine(p, ButtomLeft.X, ButtomLeft.Y + 1 + ButtomLeft.Height / 2, ButtomLeft.X, TopLeft.Y + TopLeft.Height / 2);
            p.Dispose();
            
        }
    }
}
