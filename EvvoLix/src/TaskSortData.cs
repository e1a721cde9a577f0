/*
 * Pairs a grid row with the value its task sorts by. Comparison goes by the first type this value
 * matches: int, double, DateTime, then date, duration, number and cost cells through their
 * getters, and finally their string forms. The other value is cast to that same type, so both
 * values must share it.
 */
using System;
using MSP=Microsoft.Office.Interop.MSProject;
using System.Windows.Forms;

namespace EvvoLix
{
    public class TaskSortData : IComparable
    {
        public DataGridViewRow m_row;
        public object m_sortValue;

        public TaskSortData (DataGridViewRow p_row, object p_sortValue)
        {
            m_row = p_row;
            m_sortValue = p_sortValue;
        }

        int IComparable.CompareTo(object p_other)
        {
            // The cast to int? is non-null only for a boxed int; a boxed int compared with a
            // double fails on the unboxing cast.
            if (m_sortValue as int? != null)
                return ((int)m_sortValue).CompareTo ((int)(p_other as TaskSortData).m_sortValue);
            
            if (m_sortValue as double? != null)
                return ((double)m_sortValue).CompareTo ((double)(p_other as TaskSortData).m_sortValue);

            if (m_sortValue as DateTime? != null)
                return ((DateTime)m_sortValue).CompareTo ((DateTime)(p_other as TaskSortData).m_sortValue);

            if (m_sortValue as DateCell != null)
                return ((m_sortValue as DateCell).GetDate()).CompareTo (((p_other as TaskSortData).m_sortValue as DateCell).GetDate());

            if (m_sortValue as DurationCell != null)
                return ((m_sortValue as DurationCell).GetDuration()).CompareTo (((p_other as TaskSortData).m_sortValue as DurationCell).GetDuration());

            if (m_sortValue as NumberCell != null)
                return ((m_sortValue as NumberCell).GetDouble()).CompareTo (((p_other as TaskSortData).m_sortValue as NumberCell).GetDouble());

            if (m_sortValue as CostCell != null)
                return ((m_sortValue as CostCell).GetCost()).CompareTo (((p_other as TaskSortData).m_sortValue as CostCell).GetCost());

            // The fallback compares text, so the number strings "10" and "9" put "10" first.
            return m_sortValue.ToString().CompareTo ((p_other as TaskSortData).m_sortValue.ToString());
        }
        
        public override string ToString()
        {
            return m_sortValue.ToString();
        }
    }
}
