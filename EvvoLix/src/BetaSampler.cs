using System;
using System.Drawing;

namespace EvvoLix
{
	class BetaSampler : InversionSampler
	{
		/// <summary>
		/// A three-point (PERT) beta distribution between LL and HI with its mode at MID. The
		/// shape parameters are
		/// ALPHA = 1 + 4 * (MID - LL) / (HI - LL)
		/// BETA  = 1 + 4 * (HI - MID) / (HI - LL)
		/// so the mean is (LL + 4 * MID + HI) / 6.
		///
		/// The inverse of the cumulative function has no closed form, so the cumulative function
		/// of the unit interval is tabulated once and inverted by interpolation.
		///
		/// If the confidence is less than 100%, LL and HI are moved outwards, with MID kept, until
		/// the given low and high values sit at the confidence percentiles.
		/// </summary>
		/// <param name="p_dLow">Low date, percent of the duration</param>
		/// <param name="p_dMid">Mid date, percent of the duration</param>
		/// <param name="p_dHigh">High date, percent of the duration</param>
		/// <param name="p_nConfidence">Confidence as a (0..100] Int32 percent</param>
		public BetaSampler(Double p_dLow, Double p_dMid, Double p_dHigh, Int32 p_nConfidence)
		{
			// Percentages become multipliers of the duration, as in the other samplers.
			m_dLow = p_dLow * 0.01;
			m_dMid = p_dMid * 0.01;
			m_dHigh = p_dHigh * 0.01;

			SetShape();

			Double dPercentLow, dPercentHigh;
			GetPercentilesFromConfidence(p_nConfidence, out dPercentLow, out dPercentHigh);
			if (dPercentLow > 0.0)
			{
				Double dGivenLow = m_dLow;
				Double dGivenHigh = m_dHigh;
				// Each step moves an end by the distance its percentile still misses the given
				// value. The percentiles sit close to the ends, so this settles in a few steps.
				for (int i = 0; i < 100; i++)
				{
					Double dMissLow = GetPercentile(dPercentLow * 100.0) - dGivenLow;
					Double dMissHigh = dGivenHigh - GetPercentile(dPercentHigh * 100.0);
					if (Math.Abs(dMissLow) < 1.0E-7 && Math.Abs(dMissHigh) < 1.0E-7)
					{
						break;
					}
					m_dLow = Math.Min(m_dLow - dMissLow, m_dMid);
					m_dHigh = Math.Max(m_dHigh + dMissHigh, m_dMid);
					SetShape();
				}
			}
		}

		/// <summary>
		/// Sets the shape parameters from the end points and the mode, and tabulates the
		/// cumulative function on TABLE_SIZE equal steps of the unit interval by the midpoint
		/// rule.
		/// </summary>
		void SetShape()
		{
			m_dAlpha = 1.0 + 4.0 * (m_dMid - m_dLow) / (m_dHigh - m_dLow);
			m_dBeta = 1.0 + 4.0 * (m_dHigh - m_dMid) / (m_dHigh - m_dLow);

			m_arrCumulative = new Double[TABLE_SIZE + 1];
			m_arrCumulative[0] = 0.0;
			for (int i = 0; i < TABLE_SIZE; i++)
			{
				m_arrCumulative[i + 1] = m_arrCumulative[i] + GetDensity((i + 0.5) / TABLE_SIZE);
			}
			Double dTotal = m_arrCumulative[TABLE_SIZE];
			for (int i = 1; i <= TABLE_SIZE; i++)
			{
				m_arrCumulative[i] /= dTotal;
			}
		}

		/// <summary>
		/// The unnormalised density on the unit interval.
		/// </summary>
		Double GetDensity(Double x)
		{
			return Math.Pow(x, m_dAlpha - 1.0) * Math.Pow(1.0 - x, m_dBeta - 1.0);
		}

		/// <summary>
		/// Inverts the tabulated cumulative function: a binary search finds the step that holds
		/// the fraction, and the position within the step is interpolated linearly.
		/// </summary>
		Double GetInverse(Double fraction)
		{
			if (fraction <= 0.0)
			{
				return 0.0;
			}
			if (fraction >= 1.0)
			{
				return 1.0;
			}
			int nLow = 0;
			int nHigh = TABLE_SIZE;
			while (nHigh - nLow > 1)
			{
				int nMid = (nLow + nHigh) / 2;
				if (m_arrCumulative[nMid] <= fraction)
				{
					nLow = nMid;
				}
				else
				{
					nHigh = nMid;
				}
			}
			Double dStep = m_arrCumulative[nHigh] - m_arrCumulative[nLow];
			Double dWithin = (dStep > 0.0) ? (fraction - m_arrCumulative[nLow]) / dStep : 0.0;
			return (nLow + dWithin) / TABLE_SIZE;
		}

		public override Int32 GetSample(Int32 p_nDuration)
		{
			Double dD = m_dLow + GetInverse(GetNextDouble()) * (m_dHigh - m_dLow);

			// Correlation scales the distance above the low end, as in the triangular sampler.
			dD = m_dLow + (dD - m_dLow) * Correlation.GetFactor(m_cNewCorrelation);

			return (Int32)(dD * p_nDuration + 0.5);
		}

		public override Int32 GetOptimistic(Int32 p_nDuration)
		{
			return (Int32)(m_dLow * p_nDuration + 0.5);
		}

		public override Int32 GetPessimistic(Int32 p_nDuration)
		{
			return (Int32)(m_dHigh * p_nDuration + 0.5);
		}

		public override Int32 GetStandardDeviation(Int32 p_nDuration)
		{
			Double dSum = m_dAlpha + m_dBeta;
			Double dSD = (m_dHigh - m_dLow) * Math.Sqrt(m_dAlpha * m_dBeta / (dSum * dSum * (dSum + 1.0)));
			return (Int32)(dSD * p_nDuration + 0.5);
		}

		public override Int32 GetMode(Int32 p_nDuration)
		{
			return (Int32)(m_dMid * p_nDuration + 0.5);
		}

		public override Int32 GetMean(Int32 p_nDuration)
		{
			return (Int32)((m_dLow + GetMeanInZeroOne() * (m_dHigh - m_dLow)) * p_nDuration + 0.5);
		}

		public override Double GetMeanInZeroOne()
		{
			return m_dAlpha / (m_dAlpha + m_dBeta);
		}

		public override Double GetPercentile(Double percent)
		{
			return m_dLow + GetInverse(percent * 0.01) * (m_dHigh - m_dLow);
		}

		public override Double GetPercentileInZeroOne(Double fraction)
		{
			return GetInverse(fraction);
		}

		/// <summary>
		/// 101 points of the density, scaled so the peak is drawn at height 1.
		/// </summary>
		public override PointF[] GetFrequencyFunction(out float dMinX, out float dMaxX, out float dMaxY)
		{
			PointF[] apf = new PointF[101];

			dMinX = (float)m_dLow;
			dMaxX = (float)m_dHigh;
			dMaxY = 1.0f;

			Double dPeak = GetDensity((m_dMid - m_dLow) / (m_dHigh - m_dLow));
			for (int i = 0; i < 101; i++)
			{
				Double x = i * 0.01;
				apf[i].X = (float)(m_dLow + x * (m_dHigh - m_dLow));
				apf[i].Y = (float)(GetDensity(x) / dPeak);
			}

			return apf;
		}

		#region Data Members

		const int TABLE_SIZE = 1000;

		Double m_dLow;
		Double m_dHigh;

		Double m_dMid;

		Double m_dAlpha;
		Double m_dBeta;

		Double[] m_arrCumulative;

		#endregion
	}
}
