using System;
using System.Collections.Generic;
using System.Drawing;

namespace EvvoLix
{
    /// <summary>
    /// The time scale over a bar chart column. Dates are minute counts; the scale steps in days,
    /// weeks, months, quarters or years, the finest step that leaves at least 50 pixels per marker.
    /// The scale starts on the step boundary at or before the earliest date and ends on the one
    /// after the latest. NumericBarHeader fills the same fields for numbers.
    /// </summary>
    public class BarHeader
    {
        protected int m_nDate1;
        protected int m_nDate2;
        protected int m_nInterval;
        protected int m_nBarStart;
        protected double m_dBarFactor;

        // For steps of whole months m_nInterval is 0 and this holds the months per step.
        private int m_nMonths;
        private string m_sFormat;

        private static readonly int[] s_arrIntervals = { 1440, 10080, 0, 0, 0 };
        private static readonly int[] s_arrMonths = { 0, 0, 1, 3, 12 };
        private static readonly string[] s_arrFormats = { "d MMM", "d MMM", "MMM yy", "MMM yy", "yyyy" };

        protected BarHeader()
        {
        }

        public BarHeader(int p_nWidth, int p_nDate1, int p_nDate2)
        {
            int nMarkers = Math.Max(1, p_nWidth / 50);
            int nEnd = 0;
            for (int i = 0; i < s_arrIntervals.Length; i++)
            {
                m_nInterval = s_arrIntervals[i];
                m_nMonths = s_arrMonths[i];
                m_sFormat = s_arrFormats[i];
                m_nBarStart = AlignDate(p_nDate1);
                int nCount = 0;
                string sText;
                nEnd = m_nBarStart;
                while (nEnd <= p_nDate2)
                {
                    nEnd = GetNextMarker(nEnd, m_sFormat, out sText);
                    nCount++;
                }
                if (nCount <= nMarkers)
                {
                    break;
                }
            }
            // The last step is taken even if it gives more markers than fit; labels that do not
            // fit are then skipped when painting.
            m_dBarFactor = (double)p_nWidth / (nEnd - m_nBarStart);
        }

        /// <summary>
        /// The step boundary at or before the date: midnight, the first day of the project's week,
        /// or the first day of the month, quarter or year.
        /// </summary>
        private int AlignDate(int p_nDate)
        {
            DateTime dt = Date.DateToDateTime(p_nDate).Date;
            if (m_nInterval == 10080)
            {
                int nStartDay = (int)Date.m_startDOW - 1;
                dt = dt.AddDays(-(((int)dt.DayOfWeek - nStartDay + 7) % 7));
            }
            else if (m_nMonths > 0)
            {
                int nMonth = ((dt.Month - 1) / m_nMonths) * m_nMonths + 1;
                dt = new DateTime(dt.Year, nMonth, 1);
            }
            return Date.DateTimeToDate(dt);
        }

        public virtual int GetFirstMarker(string p_sFormat, out string p_sText)
        {
            p_sText = Date.DateToDateTime(m_nBarStart).ToString(p_sFormat);
            return m_nBarStart;
        }

        public virtual int GetNextMarker(int p_nDate, string p_sFormat, out string p_sText)
        {
            int nDate;
            if (m_nMonths > 0)
            {
                nDate = Date.DateTimeToDate(Date.DateToDateTime(p_nDate).AddMonths(m_nMonths));
            }
            else
            {
                nDate = p_nDate + m_nInterval;
            }
            p_sText = Date.DateToDateTime(nDate).ToString(p_sFormat);
            return nDate;
        }

        public virtual int GetPixelFromDate(int p_date)
        {
            return (int)((p_date - m_nBarStart) * m_dBarFactor);
        }

        /// <summary>
        /// A box with a tick at each marker and the marker's date to the right of its tick.
        /// </summary>
        public virtual void PaintHeader(Graphics p_g, Font p_font, Rectangle p_rect)
        {
            Rectangle rect = p_rect;
            rect.Width--;
            p_g.DrawRectangle(Pens.Black, rect);

            int nTop = p_rect.Bottom - p_rect.Height / 3;
            int nY = p_rect.Top + p_rect.Height / 4;
            string sText;
            int nDate = GetFirstMarker(m_sFormat, out sText);
            int nX = p_rect.Left + GetPixelFromDate(nDate);
            while (nX < p_rect.Right)
            {
                if (nX > p_rect.Left)
                {
                    p_g.DrawLine(Pens.Black, nX, p_rect.Bottom, nX, nTop);
                }
                int nNext = GetNextMarker(nDate, m_sFormat, out string sNext);
                int nNextX = p_rect.Left + GetPixelFromDate(nNext);
                // A label is drawn only where it fits before the next marker.
                if (p_g.MeasureString(sText, p_font).Width < nNextX - nX)
                {
                    p_g.DrawString(sText, p_font, Brushes.Black, nX + 1, nY);
                }
                nDate = nNext;
                sText = sNext;
                nX = nNextX;
            }
        }

        /// <summary>
        /// The pixel of every marker inside the width, for grid lines across the cells.
        /// </summary>
        public List<int> GetMarkerPixels(int p_nWidth)
        {
            List<int> list = new List<int>();
            string sText;
            int nDate = GetFirstMarker(null, out sText);
            int nX = GetPixelFromDate(nDate);
            while (nX < p_nWidth && list.Count < p_nWidth)
            {
                if (nX > 0)
                {
                    list.Add(nX);
                }
                nDate = GetNextMarker(nDate, null, out sText);
                nX = GetPixelFromDate(nDate);
            }
            return list;
        }
    }
}
