using System.Windows.Forms;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime;
using System.Drawing.Drawing2D;

namespace EvvoLix
{
    /// <summary>
    /// A progress bar with a message superimposed
    /// </summary>
    public class ProgressBarText : UserControl
    {
        /// <summary>
        /// Increment never moves Value past Maximum; a Maximum of zero makes OnPaint draw nothing.
        /// </summary>
        private int Maximum;
        private int Value;

        /// <summary>
        /// Amount of time that must pass between painting this control
        /// Done to avoid slowing down the software due to too many painting operations
        /// </summary>
        public TimeSpan Interval = new TimeSpan(20 * TimeSpan.TicksPerMillisecond);

        /// <summary>
        /// The last time that this control was painted
        /// </summary>
        public DateTime LastPaint;

        /// <summary>
        /// when was this control initialized
        /// </summary>
        public DateTime Start;

        /// <summary>
        /// The color of the text drawn on the bar
        /// </summary>
        public Color TextColor = Color.DarkBlue;


        private System.ComponentModel.IContainer components = null;


        public ProgressBarText()
        {
            //This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Avoid stuttering during progress display
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Together with UserPaint, OnPaint draws the whole control and the separate background
            // erase is skipped.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            UpdateStyles();
        }


        /// <summary>
        /// Initialize the progress bar
        /// </summary>
        /// <param name="p_nMax"></param>
        public void Initialize(int p_nMax)
        {
            Maximum = p_nMax;
            Value = 0;
            ForeColor = Color.LawnGreen;
            // The bold caption font is made on the first call, while Start is still unset; later
            // runs keep it.
            if (Start == DateTime.MinValue)
            {
                Font = new Font(SystemFonts.CaptionFont, FontStyle.Bold);
            }
            Start = System.DateTime.Now;
            // Starting LastPaint at Start means steps within the first Interval do not trigger a
            // repaint.
            LastPaint = Start;


            Invalidate();
        }

        /// <summary>
        /// Increment the step number in the progress bar
        /// </summary>
        public void Increment()
        {
            if (Value < Maximum)
            {
                Value++;
            }

            // Repaint at most once per Interval; steps in between appear only at the next paint.
            if (System.DateTime.Now.Subtract(LastPaint) > Interval)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Set the value in the progress bar
        /// </summary>
        /// <param name="p_nValue">the value</param>
        public void SetValue(int p_nValue)
        {
            if (p_nValue <= Maximum)
            {
                Value = p_nValue;
            }

            if (System.DateTime.Now.Subtract(LastPaint) > Interval)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Process paint events
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            int nWidth;
            int nHeight;
            TimeSpan tsElapsed;
            double dblSeconds;
            int nSecondsRemaining;
            string sRemaining;
            SizeF size;

            // Maximum is a divisor below; with zero not even the border is drawn, and LastPaint is
            // left unchanged.
            if (Maximum == 0)
            {
                return;
            }

            // Compute the width of the progress bar
            Rectangle rect = new Rectangle(new Point(0, 0), Size);
            // Fill is proportional to Value: 25 of 100 on a 200-pixel control gives 50 pixels.
            nWidth = Convert.ToInt32(((double)Value * rect.Width) / Maximum);
            if (nWidth > 0)
            {
                rect.Width = nWidth;
                using (LinearGradientBrush brush = new LinearGradientBrush(rect,
                                                                    Color.White,
                                                                    ForeColor,
                                                                    LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, rect);
                }
            }

            // Draw a border around the progress bar
            nHeight = rect.Height;
            // DrawRectangle covers one pixel more than the rectangle size in each direction, so
            // shrink by one to keep the border inside the control.
            rect.Height = nHeight - 1;
            rect.Width = Size.Width - 1;
            e.Graphics.DrawRectangle(Pens.Black, rect);

            // Estimate the time remaining on the process
            tsElapsed = System.DateTime.Now.Subtract(Start);
            dblSeconds = tsElapsed.TotalSeconds;
            // Value above zero guards the division below; estimates from under a second of elapsed
            // time are skipped.
            if ((dblSeconds > 1) && (Value > 0))
            {
                // Compute the time remaining in seconds
                nSecondsRemaining = Convert.ToInt32(dblSeconds * (Maximum - Value) / Value);
                if (nSecondsRemaining < 60)
                {
                    sRemaining = nSecondsRemaining.ToString() + " seconds remaining";
                }
                else if (nSecondsRemaining == 60)
                {
                    sRemaining = "1 minute remaining";
                }
                else if (nSecondsRemaining < 120)
                {
                    sRemaining = "1 minute and " + (nSecondsRemaining % 60).ToString() +
                                    " seconds remaining";
                }
                else if (nSecondsRemaining < (60 * 60))
                {
                    // Adding 30 rounds to the nearest minute: 150 s gives 3 minutes.
                    sRemaining = ((nSecondsRemaining + 30) / 60).ToString() +
                                    " minutes remaining";
                }
                else if (nSecondsRemaining == (60 * 60))
                {
                    sRemaining = "1 hour remaining";
                }
                else if (nSecondsRemaining < (2 * 60 * 60))
                {
                    // Minutes past the hour are rounded: 5400 s gives 1 hour and 30 minutes.
                    sRemaining = "1 hour and " + (((nSecondsRemaining % 3600) + 30) / 60).ToString() +
                                    " minutes remaining";
                }
                else
                {
                    // Adding half an hour rounds to the nearest hour: 9000 s gives 3 hours.
                    sRemaining = ((nSecondsRemaining + (30 * 60)) / 3600).ToString() +
                                    " hours remaining";
                }
                size = e.Graphics.MeasureString(sRemaining, Font);
                using (SolidBrush brush = new SolidBrush(TextColor))
                {
                    e.Graphics.DrawString(sRemaining, Font, brush,
                                            (Width - size.Width) / 2,
                                            (Height - size.Height) / 2);
                }
            }
            // Every paint resets the throttle, including paints Windows requests on its own.
            LastPaint = System.DateTime.Now;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!(components == null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
