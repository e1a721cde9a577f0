/*
 * Keeps running statistics for the cost and duration accumulators. AddValue updates a sum, a sum
 * of squares and a flag for whether every value so far was identical, and it optionally feeds a
 * histogram. The mean, variance and deviation methods divide those sums by a count the caller
 * passes, so that count must equal the number of values added. GetHistogramDataGeneric writes the
 * same figures as one comma-separated record, and the static Compare orders such records.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace EvvoLix
{
	abstract class StatisticAccumulator
	{
		public static int dateReference = Date.DateTimeToDate(new DateTime(2014, 1, 1));
		/// <summary>
		/// Compares records by the integer at field index 8, which for a step-function record is
		/// the single stored value; any exception is shown as a message and counts as equal.
		/// </summary>
		public static int Compare(string sHist1, string sHist2)
		{
			try
			{
				string[] part1 = sHist1.Split(',');
				string[] part2 = sHist2.Split(',');
				if (part1.Length < 6 || part2.Length < 6)
					return 0;
				int i1 = int.Parse(part1[8]), i2 = int.Parse(part2[8]);
				return i1.CompareTo(i2);
			}
			catch (Exception e)
			{
				TopLevelObject.ShowMessage(e.Message, "Histogram Compare");
				return 0;
			}
		}


		protected enum Status
		{
			DATA_NONE = 0,
			DATA_SAME = 1,
			DATA_DIFFERENT = 2
		}
		protected Status m_eStatus;
		protected int m_nValue;
		protected double m_dSum;
		protected double m_dSumSquares;

		public Histogram m_histogram;

		public void AddValue(int p_nValue)
		{
			m_dSum += p_nValue;
			m_dSumSquares += (double)p_nValue * p_nValue;
			// Status only moves forward: the first value gives DATA_SAME, a later different value
			// gives DATA_DIFFERENT, and DATA_DIFFERENT has no case, so it stays; for example, 5,
			// 5, 7 ends as DATA_DIFFERENT.
			switch (m_eStatus)
			{
			case Status.DATA_NONE:
				m_nValue = p_nValue;
				m_eStatus = Status.DATA_SAME;
				break;
			case Status.DATA_SAME:
				if (m_nValue != p_nValue)
					m_eStatus = Status.DATA_DIFFERENT;
				break;
			}
			if (m_histogram != null)
				m_histogram.AddValue(p_nValue);
		}

		public double GetSum()
		{
			return m_dSum;
		}

		public double GetSumSquares()
		{
			return m_dSumSquares;
		}

		public double GetVariance(int p_nActive)
		{
			int nMean;
			double dVariance;
			GetMeanAndVariance(p_nActive, out nMean, out dVariance);
			return dVariance;
		}

		public virtual void GetMeanAndVariance(int p_nActive, out int p_nMean, out double p_dVar)
		{
			if (p_nActive <= 0)
			{
				p_nMean = int.MinValue;
				p_dVar = double.NaN;
				return;
			}
			if (m_eStatus == Status.DATA_SAME)
			{
				p_nMean = m_nValue;
				p_dVar = 0;
				return;
			}
			double dMean = m_dSum / p_nActive;
			// Population variance is the mean of squares minus the squared mean, clamped at zero
			// against rounding; values 2 and 4 with p_nActive 2 give mean 3 and variance 10 - 9 =
			// 1.
			p_dVar = m_dSumSquares / p_nActive - dMean * dMean;
			if (p_dVar < 0)
				p_dVar = 0;

			p_nMean = Convert.ToInt32(dMean);
		}

		public static int RoundCost(double p_dValue, double p_dError)
		{
			int nValue;
			nValue = Convert.ToInt32(p_dValue);
			// Errors below 10 only round to a whole number; otherwise the value is rounded half up
			// to the power of ten below the error, so 12345.6 with error 237 becomes 12346, then
			// 12396, then 12300.
			if (p_dError >= 10)
			{
				int nRounding;
				nRounding = (int)Math.Log10(p_dError);
				nRounding = (int)Math.Pow(10, nRounding);
				nValue += nRounding / 2;
				nValue -= nValue % nRounding;
			}
			return nValue;
		}

		protected string GetHistogramDataGeneric(int p_nIterations, string p_sType)
		{
			StringBuilder sb = new StringBuilder();
			int nMean, nSD;
			GetRawMeanAndSD(p_nIterations, out nMean, out nSD);
			if (m_histogram != null)
				m_histogram.PrepareHistogram();
			sb.Append("FMSRAH,2,");
			sb.Append(p_sType);
			sb.Append(',');
			sb.Append(RiskAnalysis.s_dateRun.ToString()); sb.Append(',');
			sb.Append(p_nIterations.ToString()); sb.Append(',');
			// With no histogram, or one without real data, the record falls back to the TF form,
			// whose tail is the single stored value followed by zeros.
			if (m_histogram == null || !m_histogram.HasRealHistogramData())
			{
				sb.Append("TF,");
				sb.Append(nMean.ToString()); sb.Append(',');
				sb.Append(nSD.ToString()); sb.Append(',');
				sb.Append(GetStepFunctionHistogramData());
			}
			else
			{
				sb.Append("FF,");
				sb.Append(nMean.ToString()); sb.Append(',');
				sb.Append(nSD.ToString()); sb.Append(',');
				sb.Append(m_histogram.GetHistogramData(p_nIterations));
			}
			return sb.ToString();
		}

		protected string GetStepFunctionHistogramData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(m_nValue.ToString()); sb.Append(",0,0,0,RS");
			return sb.ToString();
		}

		protected virtual void GetRawMeanAndSD(int p_nIterations, out int p_nMean, out int p_nSD)
		{
			if (p_nIterations <= 0)
			{
				p_nMean = int.MinValue;
				p_nSD = 0;
				return;
			}
			if (m_eStatus == Status.DATA_SAME)
			{
				p_nMean = m_nValue;
				p_nSD = 0;
				return;
			}
			double dMean = m_dSum / p_nIterations;
			double dVar = m_dSumSquares / p_nIterations - dMean * dMean;
			if (dVar < 0)
				dVar = 0;
			p_nMean = Convert.ToInt32(dMean);
			p_nSD = Convert.ToInt32(Math.Sqrt(dVar));
		}

		public virtual int DateToDuration(int p_nData, Calendar p_cal)
		{
			return p_nData;
		}
	}
}
