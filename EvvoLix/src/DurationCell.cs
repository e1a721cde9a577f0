using System;
using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// A duration in minutes with its display text. Given only minutes, the text is made by
    /// Duration; given only text (as Project formats it), the minutes are read from the text.
    /// Int32.MinValue means not available.
    /// </summary>
    public class DurationCell : ZenvilioCell, IComparable
    {
        private int m_nDuration;
        private string m_sDuration;

        public DurationCell(int p_nDuration)
        {
            m_nDuration = p_nDuration;
            m_sDuration = (p_nDuration == Int32.MinValue)
                ? MSPDataAccess.NotAvailableStringLocal
                : Duration.DurationToString(p_nDuration);
        }

        public DurationCell(string p_sDuration)
        {
            m_sDuration = p_sDuration;
            PjFormatUnit eUnits;
            if (!Duration.StringToDuration(p_sDuration, out m_nDuration, out eUnits))
            {
                m_nDuration = Int32.MinValue;
            }
        }

        public DurationCell(int p_nDuration, string p_sDuration)
        {
            m_nDuration = p_nDuration;
            m_sDuration = p_sDuration;
        }

        public int GetDuration()
        {
            return m_nDuration;
        }

        public override string ToString()
        {
            return m_sDuration;
        }

        int IComparable.CompareTo(object p_other)
        {
            return m_nDuration.CompareTo(((DurationCell)p_other).m_nDuration);
        }
    }
}
