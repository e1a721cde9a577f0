using System;
using System.Globalization;
using System.Text;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Dates as an int count of minutes from Project's earliest date, Sunday 1 January 1984, so
    /// that every multiple of 10080 minutes starts a week on a Sunday.
    /// </summary>
    public class Date
    {
        /// <summary>
        /// Minute 0, Project's earliest date, which no task date takes: it stands for "no date".
        /// </summary>
        public const int EARLIEST = 0;

        public static readonly DateTime DTEARLIEST = new DateTime(1984, 1, 1);

        /// <summary>
        /// Project's latest date, 31 December 2149 23:59.
        /// </summary>
        static readonly DateTime s_dtLatest = new DateTime(2149, 12, 31, 23, 59, 0);
        static readonly int s_nLatest = (int)(s_dtLatest - DTEARLIEST).TotalMinutes;

        /// <summary>
        /// The day the project's weeks start on, as set in Project's options.
        /// </summary>
        public static MSP.PjWeekday m_startDOW = MSP.PjWeekday.pjSunday;

        public static void SetStaticVariables(MSP.Project p_project)
        {
            m_startDOW = p_project.StartWeekOn;
        }

        /// <summary>
        /// Minutes from the epoch of a Project date (a VARIANT: a DateTime, or the "NA" text).
        /// Anything that is not a date Project can hold gives EARLIEST.
        /// </summary>
        public static int DateTimeToDate(object p_dateTime)
        {
            if (p_dateTime is DateTime && IsValidMSPDate((DateTime)p_dateTime))
                return (int)Math.Round(((DateTime)p_dateTime - DTEARLIEST).TotalMinutes);
            return EARLIEST;
        }

        public static DateTime DateToDateTime(int p_date)
        {
            return DTEARLIEST.AddMinutes(p_date);
        }

        /// <summary>
        /// Writes a date by a format of letter codes; other characters are copied as they are.
        /// "VDay" is the culture's own short date. The codes: W weekday, w short weekday, o
        /// month, O short month, m month number, l day of the month, Y year, y two-digit year, H
        /// hour (1-12), G hour (0-23), T minutes (two digits), P AM or PM. So "W, o l Y" gives
        /// "Friday, March 1 2024" and "H:T P" gives "2:05 PM".
        /// </summary>
        public static string FormatDate(DateTime p_dateTime, string p_sFormat)
        {
            if (p_sFormat == "VDay")
                return p_dateTime.ToString("d");

            DateTimeFormatInfo info = DateTimeFormatInfo.CurrentInfo;
            StringBuilder sb = new StringBuilder();
            foreach (char c in p_sFormat)
            {
                switch (c)
                {
                    case 'W': sb.Append(info.GetDayName(p_dateTime.DayOfWeek)); break;
                    case 'w': sb.Append(info.GetAbbreviatedDayName(p_dateTime.DayOfWeek)); break;
                    case 'o': sb.Append(info.GetMonthName(p_dateTime.Month)); break;
                    case 'O': sb.Append(info.GetAbbreviatedMonthName(p_dateTime.Month)); break;
                    case 'm': sb.Append(p_dateTime.Month); break;
                    case 'l': sb.Append(p_dateTime.Day); break;
                    case 'Y': sb.Append(p_dateTime.Year); break;
                    case 'y': sb.Append((p_dateTime.Year % 100).ToString("00")); break;
                    case 'H': sb.Append(p_dateTime.Hour % 12 == 0 ? 12 : p_dateTime.Hour % 12); break;
                    case 'G': sb.Append(p_dateTime.Hour); break;
                    case 'T': sb.Append(p_dateTime.Minute.ToString("00")); break;
                    case 'P':
                        string sDesignator = p_dateTime.Hour < 12 ? info.AMDesignator : info.PMDesignator;
                        sb.Append(sDesignator.Length > 0 ? sDesignator : (p_dateTime.Hour < 12 ? "AM" : "PM"));
                        break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        public static string FormatDate(int p_date, string p_sFormat)
        {
            return FormatDate(DateToDateTime(p_date), p_sFormat);
        }

        /// <summary>
        /// True for a date Project can hold: after its earliest date, up to its latest.
        /// </summary>
        public static bool IsValidMSPDate(DateTime p_dateTime)
        {
            return p_dateTime > DTEARLIEST && p_dateTime <= s_dtLatest;
        }

        public static bool IsValidMSPDate(int p_date)
        {
            return p_date > EARLIEST && p_date <= s_nLatest;
        }
    }
}
