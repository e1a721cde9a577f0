/*
 * Wraps one cost for a grid cell: ToString gives currency text, or the not-available string for
 * NaN, and CompareTo orders cells by their raw cost.
 */
using System;

namespace EvvoLix
{
    /// <summary>
    /// A cost in the project's currency format; NaN means not available and sorts lowest.
    /// </summary>
    public class CostCell : ZenvilioCell, IComparable
    {
        private double m_dCost;

        public CostCell(double p_dCost)
        {
            m_dCost = p_dCost;
        }

        public double GetCost()
        {
            return m_dCost;
        }

        public override double GetDouble()
        {
            return m_dCost;
        }

        public override string ToString()
        {
            if (Double.IsNaN(m_dCost))
            {
                return MSPDataAccess.NotAvailableStringLocal;
            }
            return Formatting.FormatCurrency(m_dCost);
        }

        int IComparable.CompareTo(object p_other)
        {
            // Double.CompareTo ranks NaN below every number, so not-available costs come first in
            // ascending order. The cast requires that the other cell is also a CostCell.
            return m_dCost.CompareTo(((CostCell)p_other).m_dCost);
        }
    }
}
