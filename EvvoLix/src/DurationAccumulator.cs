/*
 * Duration counterpart of the cost accumulator: it formats the mean and standard deviation as
 * strings through Duration.DurationToMSPStringRounded and tags its histogram record with type U.
 */
using System;

namespace EvvoLix
{
	class DurationAccumulator : StatisticAccumulator
	{
		public DurationAccumulator(bool p_bCreateHistogram)
		{
			m_eStatus = Status.DATA_NONE;
			if (p_bCreateHistogram)
			{
				m_histogram = new DurationHistogram(0);
			}
		}

		public void GetDurationMeanAndSD(int p_nActive, out string p_sMean, out string p_sSD)
		{
			if (p_nActive <= 0)
			{
				p_sMean = string.Empty;
				p_sSD = string.Empty;
				return;
			}
			// When every added value was equal, the exact value is reported with a zero spread and
			// the sums are not used.
			if (m_eStatus == Status.DATA_SAME)
			{
				p_sMean = Duration.DurationToMSPStringRounded(m_nValue, 0);
				p_sSD = "0";
				return;
			}
			double dMean = m_dSum / p_nActive;
			double dVar = m_dSumSquares / p_nActive - dMean * dMean;
			if (dVar < 0)
				dVar = 0;
			// The standard error of the mean goes as the second argument of both formatting calls.
			int nSD = Convert.ToInt32(Math.Sqrt(dVar / p_nActive));
			p_sMean = Duration.DurationToMSPStringRounded(Convert.ToInt32(dMean), nSD);
			p_sSD = Duration.DurationToMSPStringRounded(Convert.ToInt32(Math.Sqrt(dVar)), nSD);
		}

		public string GetHistogramData(int p_nIterations)
		{
			return GetHistogramDataGeneric(p_nIterations, "U");
		}
	}
}
