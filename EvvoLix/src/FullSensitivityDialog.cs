/*
 * Fetches the task's sensitivity samples from the analysis once, in the constructor, and computes
 * the correlations and means there. The panel's Paint handler then redraws the scatter from those
 * cached values, and Resize invalidates the panel so the plot rescales to the new size. With no
 * analysis, no data or fewer than two samples, the statistics stay zero and the panel shows only
 * an explanatory sentence.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// The full sensitivity of the last run's target to one task: every iteration's drawn
    /// duration of the task against the target's finish (or, for cost, the cost target's cost),
    /// as a scatter plot, with the Pearson and Spearman correlations and the means.
    /// </summary>
    public class FullSensitivityDialog : ZenvilioForm
    {
        /// <summary>
        /// One pair per iteration: value 1 is the task's duration, value 2 the finish or the cost
        /// passed through FormatTarget.
        /// </summary>
        private Spearman m_data;
        private bool m_bIsCost;
        private string m_sTitle;
        private double m_dPearson;
        private double m_dSpearman;
        private double m_dMeanDuration;
        private double m_dMeanTarget;

        private Panel m_panel;
        private Button m_buttonClose;

        public FullSensitivityDialog(RiskAnalysis p_ra, MSP.Task p_task, string p_sTitle, bool p_bIsCost)
        {
            m_bIsCost = p_bIsCost;
            m_sTitle = p_sTitle;
            m_data = (p_ra == null) ? null : p_ra.GetSensitivityData(p_task, p_bIsCost);
            if (m_data != null && m_data.GetCount() > 1)
            {
                double dSD1, dSD2;
                // The standard deviations come back only because CalculatePearson returns them;
                // nothing here uses them.
                m_dPearson = m_data.CalculatePearson(out m_dMeanDuration, out dSD1, out m_dMeanTarget, out dSD2);
                m_dSpearman = m_data.CalculateSpearman();
            }
            InitializeComponent();
            InitializeZenvilioForm();
        }

        private void InitializeComponent()
        {
            Text = "Sensitivity of " + m_sTitle;
            ShowInTaskbar = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(640, 480);
            m_panel = new Panel();
            m_panel.SetBounds(0, 0, 640, 436);
            m_panel.BackColor = Color.White;
            m_panel.Paint += delegate (object sender, PaintEventArgs e) { DrawScatter(e.Graphics, m_panel.ClientRectangle); };
            m_panel.Resize += delegate (object sender, EventArgs e) { m_panel.Invalidate(); };
            Controls.Add(m_panel);
            m_buttonClose = new Button();
            m_buttonClose.Text = "Close";
            m_buttonClose.SetBounds(548, 444, 80, 26);
            m_buttonClose.DialogResult = DialogResult.Cancel;
            Controls.Add(m_buttonClose);
            CancelButton = m_buttonClose;
        }

        protected override void AddZenvilioControls()
        {
            AddGeneral(m_panel, 0.0, 0.0, 1.0, 1.0);
            AddBottomRightButton(m_buttonClose);
        }

        private string FormatTarget(double p_dValue)
        {
            // A finish is truncated to int before formatting, so a fractional mean finish shows as
            // the date of its integer part.
            return m_bIsCost ? Formatting.FormatCurrency(p_dValue) : Date.FormatDate((int)p_dValue, Form1.m_sDateFormatBody);
        }

        /// <summary>
        /// The statistics above the plot; the task's duration across, the target up; each axis
        /// labelled at its ends.
        /// </summary>
        private void DrawScatter(Graphics p_g, Rectangle p_rect)
        {
            Font font = Font;
            int nY = p_rect.Top + 8;
            // This is the same limit as in the constructor: with fewer than two samples no
            // correlation was computed, so a message replaces the plot.
            if (m_data == null || m_data.GetCount() < 2)
            {
                p_g.DrawString("The task's duration was not drawn in the last analysis, so there is no sensitivity to show.", font, Brushes.Black, p_rect.Left + 8, nY);
                return;
            }
            string sStatistics = m_data.GetCount().ToString() + " iterations.  Correlation " + m_dPearson.ToString("0.000")
                + ", rank correlation " + m_dSpearman.ToString("0.000") + ".  Mean duration " + Duration.DurationToString((int)m_dMeanDuration)
                + ", mean " + (m_bIsCost ? "cost " : "finish ") + FormatTarget(m_dMeanTarget) + ".";
            p_g.DrawString(sStatistics, font, Brushes.Black, new RectangleF(p_rect.Left + 8, nY, p_rect.Width - 16, 2 * font.Height + 4));

            int nMinX = int.MaxValue, nMaxX = int.MinValue, nMinY = int.MaxValue, nMaxY = int.MinValue;
            for (int i = 0; i < m_data.GetCount(); i++)
            {
                nMinX = Math.Min(nMinX, m_data.GetValue1(i));
                nMaxX = Math.Max(nMaxX, m_data.GetValue1(i));
                nMinY = Math.Min(nMinY, m_data.GetValue2(i));
                nMaxY = Math.Max(nMaxY, m_data.GetValue2(i));
            }
            // The left margin is as wide as the largest Y label, so the right-aligned labels fit
            // beside the plot.
            int nLabelWidth = (int)p_g.MeasureString(FormatTarget(nMaxY), font).Width + 8;
            // The plot starts three font heights below the text top, which clears the statistics
            // block of two lines plus 4 pixels; the bottom keeps two font heights plus 8 pixels
            // for the X labels.
            Rectangle rectPlot = new Rectangle(p_rect.Left + nLabelWidth, nY + 3 * font.Height, 0, 0);
            rectPlot.Width = p_rect.Right - 20 - rectPlot.Left;
            rectPlot.Height = p_rect.Bottom - 2 * font.Height - 8 - rectPlot.Top;
            // A window too small for a 20-pixel plot shows only the statistics.
            if (rectPlot.Width < 20 || rectPlot.Height < 20)
            {
                return;
            }
            p_g.DrawRectangle(Pens.Black, rectPlot);
            // Math.Max(1, ...) keeps an axis whose values are all equal from dividing by zero, and
            // its points then sit on the left or bottom edge. Example: durations from 10 to 30 on
            // a 400-pixel width give 20 pixels per unit, so a duration of 20 lands 200 pixels in.
            double dFactorX = (double)rectPlot.Width / Math.Max(1, nMaxX - nMinX);
            double dFactorY = (double)rectPlot.Height / Math.Max(1, nMaxY - nMinY);
            for (int i = 0; i < m_data.GetCount(); i++)
            {
                float fX = (float)(rectPlot.Left + (m_data.GetValue1(i) - nMinX) * dFactorX);
                // The value is subtracted from the bottom because screen Y grows downward, so
                // larger targets plot higher.
                float fY = (float)(rectPlot.Bottom - (m_data.GetValue2(i) - nMinY) * dFactorY);
                p_g.FillEllipse(Brushes.SteelBlue, fX - 2, fY - 2, 4, 4);
            }
            StringFormat right = new StringFormat();
            right.Alignment = StringAlignment.Far;
            // Only the extremes are labelled, right-aligned in the margin against the plot's top
            // and bottom edges.
            p_g.DrawString(FormatTarget(nMaxY), font, Brushes.Black, new RectangleF(p_rect.Left, rectPlot.Top, nLabelWidth - 4, font.Height), right);
            p_g.DrawString(FormatTarget(nMinY), font, Brushes.Black, new RectangleF(p_rect.Left, rectPlot.Bottom - font.Height, nLabelWidth - 4, font.Height), right);
            p_g.DrawString(Duration.DurationToString(nMinX), font, Brushes.Black, rectPlot.Left, rectPlot.Bottom + 4);
            string sMax = Duration.DurationToString(nMaxX);
            p_g.DrawString(sMax, font, Brushes.Black, rectPlot.Right - p_g.MeasureString(sMax, font).Width, rectPlot.Bottom + 4);
            string sAxis = "Duration of the task";
            p_g.DrawString(sAxis, font, Brushes.Black, rectPlot.Left + (rectPlot.Width - p_g.MeasureString(sAxis, font).Width) / 2, rectPlot.Bottom + 4);
        }
    }
}
