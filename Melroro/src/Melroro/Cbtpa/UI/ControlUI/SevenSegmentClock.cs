/*
 * Draws a minutes:seconds readout with a SevenSegmentDisplay and, while a Windows Forms timer is
 * enabled, advances it once per tick. On each tick it counts the minutes and seconds fields down
 * toward 0:00 and the InitMinute/InitSecond pair up. ClockStyle picks which pair is drawn: Add
 * shows the counted-up time, Sub the remaining time, and Nothing only the minutes. The handler is
 * raised whenever the countdown seconds reach zero, and the timer switches itself off at 0:00.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace Melroro.Cbtpa.UI.ControlUI
{
    /// <summary>
    /// SevenSegmentClock 的摘要说明。
    /// </summary>
    public class SevenSegmentClock : System.Windows.Forms.UserControl
    {

        private int minutes;
        private int seconds;
        /// <summary>
        /// Elapsed-time pair shown in Add style; it rises by one second on every tick that counts
        /// down.
        /// </summary>
        private int addedMinute = 0;
        private int addedSecond = 0;
        private AddorSubStyle _asStyle = AddorSubStyle.Add;
        private System.Drawing.Color _clockColor = Color.Black;
        /// <summary>
        /// Backing delegate for ExamTimeEvent; it is invoked as (minutes, seconds) from
        /// TimerOnTick.
        /// </summary>
        private TimeEventHanlder examTimeHandler;
        public event TimeEventHanlder ExamTimeEvent
        {
            add
            {
                // Subscription changes are made under a lock on the control instance.
                lock (this)
                {
                    examTimeHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    examTimeHandler -= value;
                }
            }
        }

        /// <summary>
        /// Setting either countdown value only repaints; it does not start or stop the timer.
        /// </summary>
        public int ToatlMinutes
        {
            get { return minutes; }
            set
            {
                this.minutes = value;
                Invalidate();
            }
        }

        public int ToatlSecond
        {
            get { return seconds; }
            set
            {
                this.seconds = value;
                Invalidate();
            }
        }

        public int InitMinute
        {
            get { return addedMinute; }
            set
            {
                this.addedMinute = value;
                Invalidate();

            }
        }

        public int InitSecond
        {
            get { return addedSecond; }
            set
            {
                this.addedSecond = value;
                Invalidate();
            }
        }

        private bool _isDrawShadow = true;
        private System.Windows.Forms.Timer _timer = null;
        private bool _isTimerEnable = false;

        public bool IsDrawShadow
        {
            get { return _isDrawShadow; }
            set
            {
                _isDrawShadow = value;
                Invalidate();
            }
        }

        [Browsable(false)]
        public System.Windows.Forms.Timer Timer
        {
            get { return _timer; }
            // An assigned timer gets TimerOnTick attached but keeps its own Interval, and
            // assigning the same timer twice attaches the handler twice.
            set
            {
                _timer = value;
                if (_timer != null)
                    _timer.Tick += new EventHandler(TimerOnTick);

            }
        }

        public bool IsTimerEnable
        {
            get { return _isTimerEnable; }
            set
            {
                if (value)
                {
                    // When no timer has been supplied, one is created on first enable with a 1000
                    // ms interval, so each tick is one second.
                    if (_timer == null)
                    {
                        _timer = new System.Windows.Forms.Timer();
                        _timer.Tick += new EventHandler(TimerOnTick);
                        _timer.Interval = 1000;
                    }
                    _timer.Enabled = true;
                }
                else
                {
                    if (_timer != null)
                        _timer.Enabled = false;
                }

                _isTimerEnable = value;
            }
        }

        public void Start()
        {
            IsTimerEnable = true;
            // Refresh repaints right away instead of waiting for the first tick.
            Refresh();
        }

        public void Stop()
        {
            IsTimerEnable = false;
        }

        private System.DateTime _dateTime;

        public System.DateTime DateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        public System.Drawing.Color ClockColor
        {
            get { return _clockColor; }
            set
            {
                this._clockColor = value;
                Invalidate();
            }
        }

        public AddorSubStyle ClockStyle
        {
            get { return this._asStyle; }
            set
            {
                this._asStyle = value;
                Invalidate();
            }
        }

        private System.Drawing.Graphics g = null;
        private Bitmap m_Bitmap = null;

        public SevenSegmentClock()
        {
            this.Text = "Seven-Segment Clock";
            // Double buffering together with user and WM_PAINT-only painting lets OnPaint draw the
            // whole face in one image.
            SetStyle(ControlStyles.DoubleBuffer
                | ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();
            Init();
            _dateTime = DateTime.Now;
        }

        private void Init()
        {
            m_Bitmap = new Bitmap(this.Width, this.Height);
            g = Graphics.FromImage(m_Bitmap);

            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        }

        private void TimerOnTick(Object obj, EventArgs ea)
        {


            // At 0 seconds with a style other than Nothing, the clock borrows a minute. For
            // example, 1:00 becomes 60 seconds and 0 minutes, then the decrement gives 0:59. In
            // Nothing style the minute never changes. At 0:00 the clock has run out and the tick
            // changes nothing.
            if (minutes > 0 || (minutes == 0 && seconds > 0))
            {
                if (seconds == 0)
                {
                    if (ClockStyle != AddorSubStyle.Nothing)
                    {
                        seconds = 60;
                        minutes--;
                    }

                }
                seconds--;
                // Raised after the decrement, e.g. 5:01 becomes 5:00 and the handler gets (5, 0).
                if (seconds == 0)
                    if (examTimeHandler != null)
                        examTimeHandler(minutes, seconds);
                // In the last fifteen minutes, unless the style is Nothing, the colour alternates
                // each second: red on even seconds, black on odd.
                if (minutes <= 15)
                    if (ClockStyle != AddorSubStyle.Nothing)
                        if ((seconds % 2) == 0)
                            ClockColor = Color.Red;
                        else
                            ClockColor = Color.Black;
                // The elapsed pair rolls over at 60, e.g. 2:59 becomes 3:00.
                addedSecond++;
                if (addedSecond == 60)
                {

                    addedMinute++;
                    addedSecond = 0;

                }

            }
            // Stops the timer at 0:00 whatever the style. This check sits outside the block above.
            if (minutes == 0 && seconds == 0)
            {

                _timer.Enabled = false;
            }
            Invalidate();
        }

        /// <summary>
        /// OnPaint
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Each paint draws into a new bitmap from DrawClock, replacing m_Bitmap, and frees it
            // once drawn.
            m_Bitmap = DrawClock();

            Graphics g = e.Graphics;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.DrawImageUnscaled(m_Bitmap, 0, 0);
            m_Bitmap.Dispose();

        }

        /// <summary>
        /// Draws at the size of the client area.
        /// </summary>
        public Bitmap DrawClock()
        {
            return DrawClock(this.ClientRectangle);
        }

        private void SevenSegmentClock_Resize(object sender, System.EventArgs e)
        {
            Init();
            Refresh();
        }

        private void InitializeComponent()
        {
            this.Name = "SevenSegmentClock";
            this.Size = new System.Drawing.Size(448, 64);
            this.Resize += new System.EventHandler(this.SevenSegmentClock_Resize);

        }

        private int _clockStringWidth;
        private int _clockStringHeight;

        public int ClockStringWidth
        {
            get { return _clockStringWidth; }
        }

        public int ClockStringHeight
        {
            get { return _clockStringHeight; }
        }

        /// <summary>
        /// Builds a new bitmap of destRect's size and draws the clock string centred in it; the
        /// caller owns the returned bitmap.
        /// </summary>
        public Bitmap DrawClock(Rectangle destRect)
        {
            m_Bitmap = new Bitmap(destRect.Width, destRect.Height);
            Graphics g = Graphics.FromImage(m_Bitmap);
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            g.SmoothingMode = SmoothingMode.HighQuality;

            SevenSegmentDisplay display = new SevenSegmentDisplay(g);
            display.IsDrawShadow = _isDrawShadow;

            GraphicsState state = g.Save();
            g.TranslateTransform(destRect.X, destRect.Y);
            string paintStr = string.Empty;
            if (this.ClockStyle == AddorSubStyle.Add)
            {
                paintStr = this.InitMinute.ToString() + ":" + this.InitSecond.ToString().PadLeft(2, '0');
            }
            if (this.ClockStyle == AddorSubStyle.Sub)
            {
                if (((minutes < 0) || (seconds < 0)))
                    paintStr = "0:00";
                else
                    paintStr = this.minutes.ToString() + ":" + this.seconds.ToString().PadLeft(2, '0');
            }
            if (this.ClockStyle == AddorSubStyle.Nothing)
            {

                // Nothing style always draws ":00" after the minutes, whatever the seconds field
                // holds.
                paintStr = this.minutes.ToString() + ":00";
            }

            SizeF size = display.MeasureString(paintStr, this.Font);
            // The font is scaled by the tighter of the two ratios so the text fits both ways, e.g.
            // a 100×20 measure in a 448×64 rect gives min(4.48, 3.2) = 3.2, so 9 pt becomes 28.8
            // pt.
            float scale = Math.Min(destRect.Width / size.Width,
                destRect.Height / size.Height);
            Font scaledFont = new Font(this.Font.FontFamily, scale * this.Font.SizeInPoints);
            size = display.MeasureString(paintStr, scaledFont);
            // Records the scaled text size for ClockStringWidth and ClockStringHeight, and the
            // same size then sets the centring offsets.
            _clockStringWidth = (int)(size.Width);
            _clockStringHeight = (int)(size.Height);
            using (Brush brush = new SolidBrush(_clockColor))
                display.DrawString(paintStr, scaledFont, brush,
                    (destRect.Width - size.Width) / 2, (destRect.Height - size.Height) / 2
                    );
            scaledFont.Dispose();

            g.Restore(state);
            g.Dispose();
            return m_Bitmap;
        }


    };

}
