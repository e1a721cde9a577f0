using System;

namespace EvvoLix
{
    /// <summary>
    /// A span of working time, with start and finish in minutes from the start of its day or
    /// week. Shifts order by start, so a list of them can be sorted.
    /// </summary>
    public class Shift : IComparable<Shift>
    {
        public int m_nStart;

        public int m_nFinish;

        public Shift(int p_nStart, int p_nFinish)
        {
            m_nStart = p_nStart;
            m_nFinish = p_nFinish;
        }

        public Shift(Shift p_other)
        {
            m_nStart = p_other.m_nStart;
            m_nFinish = p_other.m_nFinish;
        }

        /// <summary>
        /// A shift collapsed to no length (finish at or before start) holds no working time.
        /// </summary>
        public bool IsEmpty()
        {
            return m_nFinish <= m_nStart;
        }

        public int GetWorkingMinutes()
        {
            return m_nFinish - m_nStart;
        }

        public int CompareTo(Shift p_other)
        {
            return m_nStart.CompareTo(p_other.m_nStart);
        }
    }
}
