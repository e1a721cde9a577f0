// Stands in for Microsoft Project: one working shift of a calendar day.
using System;
using System.Globalization;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// One of the five shift slots of a calendar day. Start and finish read as times of day, or
    /// as the text "NA" when the slot holds no shift; a finish at midnight reads 0:00.
    /// </summary>
    public class CalendarShift : Shift
    {
        private static readonly DateTime s_dtZero = new DateTime(1899, 12, 30);

        /// <summary>Minutes from midnight, -1 when the slot holds no shift.</summary>
        internal int m_nStart = -1;

        /// <summary>Minutes from midnight, 1440 for a finish at midnight, -1 when unused.</summary>
        internal int m_nFinish = -1;

        public CalendarShift()
        {
        }

        public CalendarShift(int p_nStart, int p_nFinish)
        {
            m_nStart = p_nStart;
            m_nFinish = p_nFinish;
        }

        public dynamic Start
        {
            get { return ToTime(m_nStart); }
        }

        public dynamic Finish
        {
            get { return ToTime(m_nFinish); }
        }

        /// <summary>Minutes from midnight of a time of day written as "08:00:00".</summary>
        internal static int ParseTime(string p_sTime)
        {
            return (int)TimeSpan.Parse(p_sTime, CultureInfo.InvariantCulture).TotalMinutes;
        }

        /// <summary>A time of day as Microsoft Project XML writes it; midnight is "00:00:00".</summary>
        internal static string FormatTime(int p_nMinutes)
        {
            return TimeSpan.FromMinutes(p_nMinutes % 1440).ToString("hh\\:mm\\:ss", CultureInfo.InvariantCulture);
        }

        private static object ToTime(int p_nMinutes)
        {
            if (p_nMinutes < 0)
                return MSProjectApplication.NotAvailable;
            return s_dtZero.AddMinutes(p_nMinutes % 1440);
        }
    }
}
