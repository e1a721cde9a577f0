using System;
using System.Collections.Generic;

namespace EvvoLix
{
    /// <summary>
    /// Collection class for doing timephased cost accumulation
    /// </summary>
    class TimephasedAccumulator
    {
        #region Member Variables

        /// <summary>
        /// The starting date of accumulation
        /// </summary>
        int m_nStartDate;

        /// <summary>
        /// The interval in minutes over which to accumulate
        /// </summary>
        int m_nInterval;

        /// <summary>
        /// List of accumulators
        /// </summary>
        List<SpecialCostAccumulator> m_listAccumulators;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public TimephasedAccumulator()
        {
            // EARLIEST marks that no value has been added yet; the first AddValue replaces it.
            m_nStartDate = Date.EARLIEST;
            // One week in minutes, 10080; dates are minute counts, and buckets start on multiples
            // of this.
            m_nInterval = 1 * 7 * 24 * 60;
            m_listAccumulators = new List<SpecialCostAccumulator>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the given cost to the timephased accumulator
        /// </summary>
        /// <param name="p_nCost">Cost in minutes</param>
        /// <param name="p_date1">Work interval start time</param>
        /// <param name="p_date2">Work interval end time</param>
        public void AddValue(int p_nCost,
                             int p_date1, int p_date2,
                             Calendar p_cal)
        {
            // If this is our first accumulation, add enough accumulators
            // to cover the range from the first accumulation to the last
            // accumulation
            if (m_nStartDate == Date.EARLIEST)
            {
                // Start rounds down and end rounds up to a week boundary, e.g. 15000 and 25000
                // give 10080 and 30240, so (30240-10080)/10080+1 = 3 buckets.
                int nDate1 = p_date1 - (p_date1 % m_nInterval);
                int nDate2 = p_date2;
                if (p_date2 % m_nInterval > 0)
                    nDate2 += m_nInterval - (p_date2 % m_nInterval);

                m_nStartDate = nDate1;

                int nCount = ((nDate2 - nDate1) / m_nInterval) + 1;
                for (int i = 0; i < nCount; i++)
                {
                    m_listAccumulators.Add(new SpecialCostAccumulator());
                }
            }
            else
            {
                // Calculate new start date, if necessary
                if (p_date1 < m_nStartDate)
                {
                    // Earlier dates add empty buckets in front so existing buckets keep their
                    // dates at shifted indices.
                    int nNewStartDate = p_date1 - (p_date1 % m_nInterval);
                    int iDifference = (m_nStartDate - nNewStartDate) / m_nInterval;
                    List<SpecialCostAccumulator> listNewAccumulators = new List<SpecialCostAccumulator>();

                    for (int i = 0; i < iDifference; i++)
                    {
                        listNewAccumulators.Add(new SpecialCostAccumulator());
                    }

                    for (int i = 0; i < m_listAccumulators.Count; i++)
                    {
                        // Existing accumulators are moved, not recreated, so their cached and
                        // accumulated values are kept.
                        listNewAccumulators.Add(m_listAccumulators[i]);
                    }

                    // Use the extended list
                    m_listAccumulators = listNewAccumulators;
                    m_nStartDate = nNewStartDate;
                }

                // Calculate how many more accumulators are needed
                if (p_date2 > (m_nStartDate + m_nInterval * (m_listAccumulators.Count - 1)))
                {
                    int nDate2 = p_date2;
                    if (p_date2 % m_nInterval > 0)
                        nDate2 += m_nInterval - (p_date2 % m_nInterval);

                    // Counted from the current start so the list only grows, never shrinks.
                    int nCount = ((nDate2 - m_nStartDate) / m_nInterval) + 1;

                    for (int i = m_listAccumulators.Count; i < nCount; i++)
                    {
                        // A later bucket starts as the last one, which holds the full costs so far.
                        m_listAccumulators.Add(m_listAccumulators[i - 1].Copy());
                    }
                }
            }

            // Each bucket receives the cost accumulated up to its boundary, not the cost within
            // that week: zero before p_date1, the full cost after p_date2.
            int nInterval = m_nStartDate;
            // Cost is spread per working minute of the calendar, not per elapsed minute, so
            // non-working time adds no cost.
            double dCostPerMinute = (double)p_nCost / p_cal.Subtract(p_date2, p_date1);
            for (int i = 0; i < m_listAccumulators.Count; i++)
            {
                // If we haven't reached the interval, just skip
                if (nInterval <= p_date1)
                {
                    m_listAccumulators[i].AddValueToCache(0);
                }
                // If we've completely passed the interval, accumulate all the work
                else if (nInterval >= p_date2)
                {
                    m_listAccumulators[i].AddValueToCache(p_nCost);
                }
                else
                {
                    // Truncating to int drops the fractional part of the prorated cost.
                    int nCost = (int)(dCostPerMinute * p_cal.Subtract(nInterval, p_date1));
                    m_listAccumulators[i].AddValueToCache(nCost);
                }

                nInterval += m_nInterval;
            }
        }

        /// <summary>
        /// Clears the accumulator cache
        /// </summary>
        public void ClearCache()
        {
            // Call after a batch of AddValue calls to move each bucket's cached amount into its
            // total.
            for (int i = 0; i < m_listAccumulators.Count; i++)
            {
                m_listAccumulators[i].ClearCache();
            }
        }

        #endregion
    }

    /// <summary>
    /// Represents a cost accumulator that stores a cache
    /// </summary>
    class SpecialCostAccumulator : CostAccumulator
    {
        #region Member Variables

        /// <summary>
        /// Stores the cached amount
        /// </summary>
        int m_nCache;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SpecialCostAccumulator()
            : base()
        {
            m_nCache = 0;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Caches the given amount to the accumulator
        /// </summary>
        /// <param name="p_nValue">Value to accumulate</param>
        public void AddValueToCache(int p_nValue)
        {
            m_nCache += p_nValue;
        }

        /// <summary>
        /// Calculates the total cache value and clears the cache
        /// </summary>
        public void ClearCache()
        {
            // The cache is added to the base total and then reset, so calling this twice does not
            // double-count.
            AddValue(m_nCache);
            m_nCache = 0;
        }

        /// <summary>
        /// A copy with the same cached amount and totals
        /// </summary>
        public SpecialCostAccumulator Copy()
        {
            return (SpecialCostAccumulator)MemberwiseClone();
        }

        #endregion
    }
}
