using System;

namespace EvvoLix
{
    /// <summary>
    /// Common base of the date and duration histograms. Both take their bin width from a list of
    /// "good" intervals in minutes and let the subclass align the first bin.
    /// </summary>
    abstract class DateDurationHistogram : Histogram
    {
        public DateDurationHistogram(int p_nAdjust) : base(p_nAdjust)
        {
        }

        protected abstract int[] GetGoodIntervalArray();

        protected abstract int AdjustStart(int p_nStart, int p_nInterval);

        /// <summary>
        /// Turns the buffered values (and the new one, if included) into bins. As in the cost
        /// histogram, the range is widened by half its distance from the mean on each side to
        /// leave room for later values; the interval is the smallest good interval that covers
        /// that range in HISTOGRAM_SIZE bins, or the largest one. Identical values give one bin
        /// of the smallest interval.
        /// </summary>
        protected override void CreateHistogram(int p_nNewValue, bool p_bIncludeValue)
        {
            int nLow = int.MaxValue;
            int nHigh = int.MinValue;
            double dSum = 0;
            int nCount = 0;
            foreach (int nValue in m_list)
            {
                nLow = Math.Min(nLow, nValue + m_nAdjust);
                nHigh = Math.Max(nHigh, nValue + m_nAdjust);
                dSum += nValue + m_nAdjust;
                nCount++;
            }
            if (p_bIncludeValue)
            {
                nLow = Math.Min(nLow, p_nNewValue + m_nAdjust);
                nHigh = Math.Max(nHigh, p_nNewValue + m_nAdjust);
                dSum += p_nNewValue + m_nAdjust;
                nCount++;
            }
            if (nCount == 0)
            {
                return;
            }
            int nMean = (int)(dSum / nCount);
            nLow -= (nMean - nLow) / 2;
            nHigh += (nHigh - nMean) / 2;

            int nWanted = (nHigh - nLow) / HISTOGRAM_SIZE;
            int nLargest = 1;
            m_nInterval = int.MinValue;
            foreach (int nGoodInterval in GetGoodIntervalArray())
            {
                if (nGoodInterval <= 0)
                {
                    continue;
                }
                nLargest = Math.Max(nLargest, nGoodInterval);
                if (nWanted <= nGoodInterval && (m_nInterval == int.MinValue || nGoodInterval < m_nInterval))
                {
                    m_nInterval = nGoodInterval;
                }
            }
            if (m_nInterval == int.MinValue)
            {
                m_nInterval = nLargest;
            }
            m_nStart = AdjustStart(nLow, m_nInterval);
            if (m_nStart > nLow)
            {
                m_nStart -= m_nInterval;
            }
            m_array = new int[Math.Min((nHigh - m_nStart) / m_nInterval + 1, MAX_HISTOGRAM_SIZE)];
            foreach (int nValue in m_list)
            {
                AddToHistogram(nValue);
            }
            if (p_bIncludeValue)
            {
                AddToHistogram(p_nNewValue);
            }
            // The buffered values are consumed, so PrepareHistogram does nothing after this.
            m_list = null;
        }
    }
}
