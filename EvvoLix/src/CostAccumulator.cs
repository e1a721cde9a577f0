/*
 * Computes cost statistics from StatisticAccumulator's running sums, rounding the mean and
 * standard deviation with RoundCost against the standard error, and tags its histogram record with
 * type C.
 */
using System;

namespace EvvoLix
{
	class CostAccumulator : StatisticAccumulator
	{
		public CostAccumulator(bool p_bCreateHistogram)
		{
			m_eStatus = Status.DATA_NONE;
			if (p_bCreateHistogram)
				m_histogram = new CostHistogram(0);
		}

		// This version doesn't create a histogram.
		public CostAccumulator()
		{
			m_eStatus = Status.DATA_NONE;
		}

		public int GetMean(int p_nActive)
		{
			if (p_nActive <= 0)
				return int.MinValue;
			if (m_eStatus == Status.DATA_SAME)
				return m_nValue;
			return Convert.ToInt32(m_dSum / p_nActive);
		}

		public void GetCostMeanAndSD(int p_nActive, out int p_nMean, out int p_nSD)
		{
			if (p_nActive <= 0)
			{
				p_nMean = 0;
				p_nSD = 0;
				return;
			}
			double dMean = m_dSum / p_nActive;
			double dVar = m_dSumSquares / p_nActive - dMean * dMean;
			if (dVar < 0)
				dVar = 0;
			// The standard error of the mean serves only as the rounding error: an error of 237
			// rounds both outputs to the nearest 100.
			double dSD = Math.Sqrt(dVar / p_nActive);
			p_nMean = RoundCost(dMean, dSD);
			p_nSD = RoundCost(Math.Sqrt(dVar), dSD);
		}

		public string GetHistogramData(int p_nIterations)
		{
			return GetHistogramDataGeneric(p_nIterations, "C");
		}
	}
}
