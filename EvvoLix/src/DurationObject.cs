using System;

namespace EvvoLix
{
    /// <summary>
    /// A Project duration shown in a detail grid: the text Project shows for it, sorted by its
    /// minutes. An empty one (no duration) shows nothing and sorts first.
    /// </summary>
    public class DurationObject : IComparable
    {
        protected int m_nDuration;
        protected string m_sDuration;

        public DurationObject()
        {
            m_nDuration = Int32.MinValue;
            m_sDuration = string.Empty;
        }

        /// <summary>
        /// p_oDuration is the VARIANT duration in minutes; anything that is not a number (the
        /// "NA" text) makes an empty duration that still shows p_sDuration.
        /// </summary>
        public DurationObject(object p_oDuration, string p_sDuration)
        {
            m_nDuration = (p_oDuration is IConvertible && !(p_oDuration is string)) ? (int)Math.Round(Convert.ToDouble(p_oDuration)) : Int32.MinValue;
            m_sDuration = p_sDuration ?? string.Empty;
        }

        /// <summary>
        /// True when the duration is longer than the number of days, by the project's minutes
        /// per day.
        /// </summary>
        public bool ExceedsDays(int p_nDays)
        {
            return m_nDuration != Int32.MinValue && m_nDuration > p_nDays * Duration.m_nMinutesPerDay;
        }

        public override string ToString()
        {
            return m_sDuration;
        }

        public int CompareTo(object p_other)
        {
            DurationObject other = p_other as DurationObject;
            return other == null ? 1 : m_nDuration.CompareTo(other.m_nDuration);
        }
    }
}
