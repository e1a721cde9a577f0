using System;

namespace EvvoLix
{
    /// <summary>
    /// A date value as Project gives it: a DateTime, or the "NA" text. It shows in the report's
    /// body date format when it is shown, so a format change needs only a repaint.
    /// </summary>
    public class DateCell : ZenvilioCell, IComparable
    {
        private DateTime m_date;
        private bool m_bValid;

        public DateCell(object p_oValue)
        {
            m_bValid = (p_oValue is DateTime) && Date.IsValidMSPDate((DateTime)p_oValue);
            // Dates that are not available sort before every real date.
            m_date = m_bValid ? (DateTime)p_oValue : DateTime.MinValue;
        }

        public DateTime GetDate()
        {
            return m_date;
        }

        public override string ToString()
        {
            if (!m_bValid)
            {
                return MSPDataAccess.NotAvailableStringLocal;
            }
            return Date.FormatDate(m_date, Form1.m_sDateFormatBody);
        }

        int IComparable.CompareTo(object p_other)
        {
            return m_date.CompareTo(((DateCell)p_other).m_date);
        }
    }
}
