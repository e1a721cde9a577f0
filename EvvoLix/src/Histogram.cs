/*
 * Builds a frequency histogram of integer samples. Values are buffered in a list until 60 are
 * held, or until PrepareHistogram is called with at least two. A subclass's CreateHistogram then
 * picks a bin width and start and replays the buffer into bins. Later values go straight into the
 * bin array, which grows at either end and merges pairs of bins while it exceeds 100 entries. The
 * bins are read back as interpolated percentiles or as a compact cumulative per-mille string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvvoLix;
using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
	abstract class Histogram
	{
		/// <summary>
		/// Holds raw values until the bins exist; CostHistogram sets it to null once it has
		/// replayed them.
		/// </summary>
		public List<int> m_list;
		/// <summary>
		/// Count per bin; bin k covers [m_nStart + k*m_nInterval, m_nStart + (k+1)*m_nInterval).
		/// </summary>
		public int[] m_array;
		public int m_nStart;
		/// <summary>
		/// Bin width; int.MinValue means no bins yet, and int.MaxValue means binning failed and
		/// later values are ignored apart from the low/high tracking.
		/// </summary>
		public int m_nInterval;
		/// <summary>
		/// Offset added to every value before it is placed in a bin or compared for low/high.
		/// </summary>
		protected int m_nAdjust;

		public int m_nLowValue;
		public int m_nHighValue;

		/// <summary>
		/// Size of the buffer that triggers creation, and of the initial bin array.
		/// </summary>
		protected const int HISTOGRAM_SIZE = 60;
		/// <summary>
		/// Upper bound on bin count; past it DoubleIntervalAsRequired merges bins.
		/// </summary>
		protected const int MAX_HISTOGRAM_SIZE = 100;

		public Histogram(int p_nAdjust)
		{
			m_list = new List<int>();
			m_nStart = int.MinValue;
			m_nInterval = int.MinValue;
			m_nAdjust = p_nAdjust;
			m_nLowValue = int.MaxValue;
			m_nHighValue = int.MinValue;
		}

		public void AddValue(int p_nNewValue)
		{
			m_nLowValue = Math.Min(p_nNewValue + m_nAdjust, m_nLowValue);
			m_nHighValue = Math.Max(p_nNewValue + m_nAdjust, m_nHighValue);

			// Three states: bins exist, the buffer is full (the 61st value creates the bins
			// together with the 60 buffered ones), or still buffering.
			if ((m_nInterval != int.MinValue) && (m_nInterval != int.MaxValue))
			{
				AddToHistogram(p_nNewValue);
			}
			else if ((m_nInterval == int.MinValue) && (m_list.Count == HISTOGRAM_SIZE))
			{
				CreateHistogram(p_nNewValue, true);
			}
			else if (m_nInterval != int.MaxValue)
			{
				m_list.Add(p_nNewValue);
			}
		}

		protected abstract void CreateHistogram(int p_nNewValue, bool p_bIncludeValue);

		protected void AddToHistogram(int p_nNewValue)
		{
			try
			{
				// Subtracting m_interval-1 below the start turns truncating division into a floor:
				// start 100, width 10, value 95 gives 86, then -14/10 = -1, the bin [90,100).
				p_nNewValue += m_nAdjust;
				if (p_nNewValue < m_nStart)
				{
					p_nNewValue -= m_nInterval - 1;
				}
				int nIndex = (p_nNewValue - m_nStart) / m_nInterval;
				if (nIndex < 0)
				{
					// A negative index means prepending -nIndex bins; when that would exceed the
					// cap, trailing empty bins are dropped instead.
					int nRequiredSize = m_array.Length - nIndex;
					if (nRequiredSize > MAX_HISTOGRAM_SIZE)
					{
						int i;
						for (i = m_array.Length - 1; i >= 0; i--)
						{
							if (m_array[i] != 0)
							{
								break;
							}
						}
						nRequiredSize -= m_array.Length - i - 1;
					}
					int[] tmpArray = new int[nRequiredSize];

					// Copies old bins shifted right by -nIndex and stops at the new size, which
					// discards the trimmed trailing zeros. The new value always lands in bin 0.
					for (int i = 0; i < m_array.Length && i - nIndex < nRequiredSize - 0; i++)
					{
						tmpArray[i - nIndex] = m_array[i];
					}
					tmpArray[0] = 1;
					m_array = tmpArray;
					m_nStart += nIndex * m_nInterval;
					DoubleIntervalAsRequired();
				}
				else if (nIndex >= m_array.Length)
				{
					int nFirstNonZero = 0;
					// Past the end the array must reach nIndex+1 bins; over the cap, leading empty
					// bins are cut and the start moves up to match.
					int nRequiredSize = nIndex + 1;
					if (nRequiredSize > MAX_HISTOGRAM_SIZE)
					{
						for (nFirstNonZero = 0; nFirstNonZero < m_array.Length; nFirstNonZero++)
						{
							if (m_array[nFirstNonZero] != 0)
							{
								break;
							}
						}
						nRequiredSize -= nFirstNonZero;
					}
					int[] tmpArray = new int[nRequiredSize];

					for (int i = nFirstNonZero; i < m_array.Length; i++)
					{
						tmpArray[i - nFirstNonZero] = m_array[i];
					}
					tmpArray[nIndex - nFirstNonZero] = 1;
					m_array = tmpArray;
					m_nStart += nFirstNonZero * m_nInterval;
					DoubleIntervalAsRequired();
				}
				else
				{
					m_array[nIndex]++;
				}
			}
			catch (System.Exception ex)
			{
				TopLevelObject.ShowMessage(ex.Message, "Histogram AddToHistogram");
				m_nInterval = int.MaxValue;
			}
		}

		void DebugWrite()
		{
			for (int i = 0; i < m_array.Length - 1; i++)
			{
			}
		}
		protected void DoubleIntervalAsRequired()
		{
			// Each merge roughly halves the array, so for example 150 bins become 75 after one
			// pass.
			while (m_array.Length > MAX_HISTOGRAM_SIZE)
			{
				DoubleInterval();
			}
			if (m_nStart < 0)
			{
				int nIndex = -m_nStart / m_nInterval;
			}
		}

		protected void DoubleInterval()
		{
			// Width doubles and the start drops to the multiple of the new width at or below it.
			// Start 30, width 10 becomes width 20, start 20: new bin 0 holds only old bin 0, then
			// old bins 1+2, 3+4 and so on.
			int nSize = (m_array.Length + 1) / 2;
			m_nInterval *= 2;
			int nStartMod = m_nStart % m_nInterval;
			if (nStartMod < 0)
			{
				nStartMod += m_nInterval;
			}
			if (nStartMod != 0)
			{
				m_nStart -= nStartMod;
				if ((m_array.Length % 2) == 0)
					nSize++;
			}
			int[] tmpArray = new int[nSize];

			// Aligned case pairs bins (0,1),(2,3) and so on, and an odd last bin is kept alone.
			if (nStartMod == 0)
			{
				nSize = m_array.Length - 1;
				for (int i = 0; i < (m_array.Length - 1); i += 2)
				{					
					tmpArray[i / 2] = m_array[i] + m_array[i + 1];
				}
				if ((m_array.Length % 2) == 1)
				{					
					tmpArray[nSize / 2] = m_array[m_array.Length - 1];
				}
			}
			else
			{
				tmpArray[0] = m_array[0];
				for (int i = 2; i < m_array.Length; i += 2)
				{
					tmpArray[i / 2] = m_array[i] + m_array[i - 1];
				}
				// Misaligned with an even length: the last old bin has no partner, hence the extra
				// slot added above.
				if ((m_array.Length % 2) == 0)
				{					
					tmpArray[nSize - 1] = m_array[m_array.Length - 1];
				}
			}
			m_array = tmpArray;
		}

		/// <summary>
		/// Returns the index of the first bin where the rounded cumulative per-mille of
		/// p_nIterations becomes positive. It gives 0 when there are no bins or no bin reaches
		/// that.
		/// </summary>
		protected int CountZeros(int p_nIterations)
		{
			if (m_nInterval == int.MinValue)
			{
				return 0;
			}
			double dCount = 0;
			for (int i = 0; i < m_array.Length; i++)
			{
				dCount += m_array[i];
				int nCurrentTotal = (int)(dCount * 1000 / p_nIterations + 0.5);
				if (nCurrentTotal > 0)
				{
					return i;
				}
			}
			return 0;
		}
		protected string GetHistogram(int p_nIterations)
		{
			string s = string.Empty;
			if ((m_nInterval == int.MinValue) || (m_nInterval == int.MaxValue))
			{
				return s;
			}
			// Leading bins below half a per-mille are skipped. The reported start moves past them,
			// so the first code matches nStart.
			int nZeroCount = CountZeros(p_nIterations);
			int nStart = m_nStart + nZeroCount * m_nInterval;
			// Header is start,width,low,high, followed by one two-character code per bin.
			s = nStart.ToString() + "," + m_nInterval.ToString() + "," + m_nLowValue.ToString() + "," + m_nHighValue.ToString() + ",";
			double dCount = 0;
			bool bFirst = true;
			for (int i = 0; i < m_array.Length; i++)
			{
				dCount += m_array[i];
				int nCurrentTotal = (int)(dCount * 1000 / p_nIterations + 0.5);
				if (nCurrentTotal != 0)
				{
					// Stops once the cumulative total reaches 1000, but only after at least one
					// code has been written.
					if ((nCurrentTotal == 1000) && !bFirst)
					{
						break;
					}
					bFirst = false;
					// Encodes the cumulative per-mille as two base-36 digits (0-9 then A-Z), high
					// digit first: 500 is 13,32, giving "DW".
					char c3 = (char)(nCurrentTotal / 36);
					if (c3 <= 9)
					{
						c3 += (char)48;
					}
					else
					{
						c3 += (char)(65 - 10);
					}
					char c2 = (char)(nCurrentTotal % 36);
					if (c2 <= 9)
					{
						c2 += (char)48;
					}
					else
					{
						c2 += (char)(65 - 10);
					}
					s += c3.ToString();
					s += c2.ToString();
				}
			}
			return s;
		}

		/// <summary>
		/// Returns false until at least 60 bins exist. Otherwise it interpolates linearly inside
		/// the bin where the cumulative percentage first reaches p_nPercent.
		/// </summary>
		public bool GetPercentile(int p_nPercent, out int p_nValue)
		{
			p_nValue = 0;
			if ((m_array == null) || (m_array.Length < HISTOGRAM_SIZE))
			{
				return false;
			}
			int nIterations = 0;
			for (int i = 0; i < m_array.Length; i++)
			{
				nIterations += m_array[i];
			}
			int nLastStart = m_nStart;
			double dLast = 0;
			double dCurrent = 0;
			int i2 = 0;
			int nStart = m_nStart + m_nInterval;
			for (; i2 < m_array.Length; i2++)
			{
				dCurrent += m_array[i2] * 100.0 / nIterations;
				if (dCurrent >= p_nPercent)
				{
					// Width 10, start 0, bins at 20% then 30%: 35% falls in bin 1, giving 10 +
					// 10*(35-20)/(50-20) = 15.
					p_nValue = nLastStart + (int)(m_nInterval * (p_nPercent - dLast) / (dCurrent - dLast));
					return true;
				}
				dLast = dCurrent;
				nLastStart = nStart;
				nStart += m_nInterval;
			}
			// If the percentage is never reached, returns the upper edge of the last bin.
			p_nValue = m_nStart + m_array.Length * m_nInterval;
			return true;
		}

		/// <summary>
		/// True only when at least two bins are non-zero.
		/// </summary>
		public bool HasRealHistogramData()
		{
			if (m_nInterval == int.MinValue)
			{
				return false;
			}
			if (m_array.Length < 2)
			{
				return false;
			}
			bool bFound = false;
			for (int i = 0; i < m_array.Length; i++)
			{
				if (m_array[i] > 0)
				{
					if (bFound)
					{
						return true;
					}
					bFound = true;
				}
			}
			return false;
		}
		public string GetHistogramData(int p_nIterations)
		{
			if ((p_nIterations < 0) || (m_nInterval == int.MinValue) || !HasRealHistogramData())
			{
				return string.Empty;
			}
			return GetHistogram(p_nIterations);
		}

		/// <summary>
		/// Forces bin creation from a partial buffer. Passing 0 with false keeps it from adding an
		/// extra value.
		/// </summary>
		public void PrepareHistogram()
		{
			if ((m_list == null) || (m_list.Count < 2))
			{
				return;
			}
			else
			{
				CreateHistogram(0, false);
			}
		}
	}
	class DateHistogram : DateDurationHistogram
	{
		static int[] arrGoodIntervals = new int[] { 1, 5, 10, 15, 20, 30, 60, 1440, 10080 };

		public DateHistogram(int p_nAdjust) : base(p_nAdjust)
		{
		}
		protected override int[] GetGoodIntervalArray()
		{
			return arrGoodIntervals;
		}

		/// <summary>
		/// Rounds the start toward zero to a multiple of the width. For widths of 10080 or more,
		/// unless the week start is Sunday, it adds (weekday value - 1)*1440. Start 20000, width
		/// 10080, weekday value 2 gives 10080 + 1440 = 11520.
		/// </summary>
		protected override int AdjustStart(int p_nStart, int p_nInterval)
		{
			int nStart = p_nStart - (p_nStart % p_nInterval);
			if ((p_nInterval >= 10080) && (Date.m_startDOW != PjWeekday.pjSunday))
			{
				nStart += ((int)Date.m_startDOW - 1) * 1440;
			}
			return nStart;
		}
	}
	class DurationHistogram : DateDurationHistogram
	{
		static int[] arrGoodIntervals = new int[] { 1, 5, 10, 15, 20, 30, 60, Duration.m_nMinutesPerDay / 2, Duration.m_nMinutesPerDay, Duration.m_nMinutesPerWeek };

		public DurationHistogram(int p_nAdjust)
			: base(p_nAdjust)
		{
		}
		protected override int[] GetGoodIntervalArray()
		{
			return arrGoodIntervals;
		}

		protected override int AdjustStart(int p_nStart, int p_nInterval)
		{
			// Rounds toward zero to a multiple of the width: -25 with width 10 gives -20, and 25
			// gives 20.
			if (p_nStart < 0)
			{
				return p_nStart + (-p_nStart % p_nInterval);
			}
			else
			{
				return p_nStart - (p_nStart % p_nInterval);
			}
		}
	}
	class CostHistogram : Histogram
	{
		static int[] arrGoodIntervals = new int[] { 1, 2, 5 };

		/// <summary>
		/// Returns the smallest 1, 2 or 5 times a power of ten that is at least p_nInterval: 37
		/// gives 50, and 0 or less gives 1.
		/// </summary>
		public static int GetGoodInterval(int p_nInterval)
		{
			int nMultiplier = 1;
			while (true)
			{
				foreach (int nGoodInterval in arrGoodIntervals)
				{
					if (p_nInterval <= (nGoodInterval * nMultiplier))
					{
						p_nInterval = nGoodInterval * nMultiplier;
						return p_nInterval;
					}
				}
				nMultiplier *= 10;
			}
		}

		public CostHistogram(int p_nAdjust)
			: base(p_nAdjust)
		{
		}

		protected override void CreateHistogram(int p_nNewValue, bool p_bIncludeValue)
		{
			int nLow = p_bIncludeValue ? p_nNewValue : int.MaxValue;
			int nHigh = p_bIncludeValue ? p_nNewValue : int.MinValue;
			// The sum is seeded with p_nNewValue even when that value is excluded, which is
			// harmless when the value is 0.
			double dSum = p_nNewValue;
			foreach (int nValue in m_list)
			{
				if (nValue < nLow)
				{
					nLow = nValue;
				}
				if (nValue > nHigh)
				{
					nHigh = nValue;
				}
				dSum += nValue;
			}
			int nCount = m_list.Count + (p_bIncludeValue ? 1 : 0);
			int nMean = (int)(dSum / nCount);
			m_array = new int[HISTOGRAM_SIZE];
			// If every value is equal, low and high are pushed 60 either side of the mean so the
			// range is never zero.
			if (nLow >= nMean)
			{
				nLow = nMean - 60;
			}
			if (nHigh <= nMean)
			{
				nHigh = nMean + 60;
			}
			// Widens each side by half its distance from the mean. For values 100..220 with mean
			// 160, this gives 70..250 and a width of GetGoodInterval(3) = 5.
			nLow = nLow - (nMean - nLow) / 2;
			nHigh = nHigh + (nHigh - nMean) / 2;
			m_nInterval = GetGoodInterval((nHigh - nLow) / HISTOGRAM_SIZE);
			m_nStart = m_nInterval * HISTOGRAM_SIZE;
			// Places the mean at its proportional spot in the 60-bin span, then rounds to a width
			// multiple. In the example this gives 160 - 300*90/180 = 10, then +2 and -2, leaving
			// 10.
			m_nStart = (int)(nMean - ((double)m_nStart * (nMean - nLow) / (nHigh - nLow)));
			m_nStart += m_nInterval / 2;
			m_nStart -= m_nStart % m_nInterval;
			// Replays the buffer through AddToHistogram, which grows the array for values outside
			// the 60 bins.
			foreach (int nValue in m_list)
			{
				AddToHistogram(nValue);
			}
			if (p_bIncludeValue)
			{
				AddToHistogram(p_nNewValue);
			}
			m_list = null;
		}
	}
}
