/*
 * Provides cell values the grid can sort. The base GetDouble returns NaN unless a subclass
 * overrides it. The number cell compares and returns its double. The name cell reads the static
 * flag s_bIndent on every call, so changing the flag changes the display and the sort order of all
 * name cells at once. When the flag is set, the short name is indented by three spaces per level
 * and compared; otherwise the long name is shown and compared.
 */
using System.Windows.Forms;
using System;

namespace EvvoLix
{
    public abstract class ZenvilioCell
    {
        public virtual double GetDouble()
        {
            return Double.NaN;
        }
    }

    public class NumberCell : ZenvilioCell, IComparable
    {
        private double m_dNumber;

        public NumberCell(double p_dNumber)
        {
            m_dNumber = p_dNumber;
        }

        public double GetNumber()
        {
            return m_dNumber;
        }

        public override string ToString()
        {
            if (Double.IsNaN(m_dNumber))
            {
                return MSPDataAccess.NotAvailableStringLocal;
            }

            return m_dNumber.ToString();
        }

        // Implementation of IComparable

        int IComparable.CompareTo(object p_other)
        {
            // Double.CompareTo puts NaN before every number, so unavailable values sort first in
            // ascending order.
            return m_dNumber.CompareTo(((NumberCell)p_other).m_dNumber);
        }

        public override double GetDouble()
        {
            return m_dNumber;
        }
    }

    public class MSPNameCell : ZenvilioCell, IComparable
    {
        private string m_sName;
        private string m_sLongName;
        private int m_nIndentLevel;
        static public bool s_bIndent = false;

        public MSPNameCell(string p_sName, string p_sLongName, int p_nIndentLevel)
        {
            m_sName = p_sName;
            m_sLongName = p_sLongName;
            m_nIndentLevel = p_nIndentLevel;
        }

        public override string ToString()
        {
            if (s_bIndent)
            {
                // An indent level of 2 gives six leading spaces.
                return (new string(' ', m_nIndentLevel * 3)) + m_sName;
            }

            return m_sLongName;
        }

        // Implementation of IComparable

        int IComparable.CompareTo(object p_other)
        {
            if (s_bIndent)
            {
                return m_sName.CompareTo(((MSPNameCell)p_other).m_sName);
            }

            return m_sLongName.CompareTo(((MSPNameCell)p_other).m_sLongName);
        }
     }
 }
