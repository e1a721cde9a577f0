using System;

namespace EvvoLix
{
    /// <summary>
    /// A Project date shown in a detail grid: the culture's short date, or EmptyString() when
    /// the value is no date ("NA", or null). Dates sort in time order, with missing ones first.
    /// </summary>
    public class DateObject : IComparable
    {
        private DateTime m_dt;
        private bool m_bValid;

        public DateObject(object dt)
        {
            m_bValid = (dt is DateTime) && Date.IsValidMSPDate((DateTime)dt);
            m_dt = m_bValid ? (DateTime)dt : DateTime.MinValue;
        }

        public virtual string EmptyString()
        {
            return string.Empty;
        }

        public override string ToString()
        {
            return m_bValid ? Date.FormatDate(m_dt, "VDay") : EmptyString();
        }

        public int CompareTo(object p_other)
        {
            DateObject other = p_other as DateObject;
            return other == null ? 1 : m_dt.CompareTo(other.m_dt);
        }
    }
}
