using System;
using System.Drawing;

namespace EvvoLix
{
	class UniformSampler : InversionSampler
	{
		/// <summary>
		/// The cumulative probability distribution function, normalized to 1.0,
		/// is X =  LL + MU * D, where LL is the low time,
		/// D is the uniformly distributed random number in [0,1) and
		/// MU is the gap in time. X is measured in days.
		/// 
		/// If the confidence is less than 100%, we choose LL and MU so
		/// that the cumulative probability distribution function,
		/// normalized to 1.0, is
		/// X = LL1 + (MU1) * D, where the confidence fraction is
		/// C = MU/MU1 and
		/// LL1 = LL - 0.5 * (1-C) * MU1
		/// This version of the LL1, MU1 combination assumes that
		/// the median of the distribution is unchanged by the confidence
		/// factor. In other words,
		/// LL + 0.5 * MU = LL1 + 0.5 * MU1.
		/// In effect, we take the time period, say LL to LL+MU, and extend
		/// it a little lower and a litle higher, but in such a way that
		/// the median stays the same.
		/// </summary>
		/// <param name="p_dLow">The low date.</param>
		/// <param name="p_dHigh">The high date.</param>
		/// <param name="p_nConfidence">Confidence as a (0,100] Int32 percent.</param>
		public UniformSampler(Double p_dLow, Double p_dHigh, Int32 p_nConfidence)
		{
			// Dates arrive as percentages of the nominal duration, so scaling by 0.01 makes them
			// multipliers of p_nDuration.
			m_dLow = p_dLow * 0.01;
			m_dGap = p_dHigh * 0.01 - m_dLow;
	
            // Worked example: low 80, high 120, confidence 80 gives low 0.8 and gap 0.4. The gap
            // widens to 0.5 and the low drops to 0.75, so the range is 0.75 to 1.25 and the median
            // stays 1.0.
            Double dC = p_nConfidence * 0.01;
			// At 100 percent or more the stated range is used unchanged.
			if(dC < 1.0) {
				m_dGap = m_dGap * (1.0/dC);   // Mu1
				m_dLow -= 0.5 * (1.0 - dC) * m_dGap;  // LL1
			}
		}

		public override Int32 GetSample(Int32 p_nDuration)
		{
            Double dD = GetNextDouble();

			// The correlation factor stretches or shrinks the gap above the low end. The low end
			// itself never moves.
			dD = m_dLow + dD * m_dGap * Correlation.GetFactor(m_cNewCorrelation);

			// Adding 0.5 before the cast rounds non-negative results to the nearest whole unit.
			return (Int32)(dD * p_nDuration + 0.5);
		}

		public override Int32 GetOptimistic(Int32 p_nDuration)
		{
			return (Int32)(m_dLow * p_nDuration + 0.5);
		}

		public override Int32 GetPessimistic(Int32 p_nDuration)
		{
			return (Int32)((m_dLow + m_dGap) * p_nDuration + 0.5);
		}

		public override Int32 GetStandardDeviation(Int32 p_nDuration)
		{
			// A uniform spread has a standard deviation of width divided by the square root of 12.
			return (Int32)(m_dGap * p_nDuration / Math.Sqrt(12.0) + 0.5);
		}

		public override Int32 GetMode(Int32 p_nDuration)
		{
			return (Int32)((m_dLow + m_dGap/2.0) * p_nDuration + 0.5);
		}

		public override Int32 GetMean(Int32 p_nDuration)
		{
			return (Int32)((m_dLow + m_dGap/2.0) * p_nDuration + 0.5);
		}

		public override Double GetMeanInZeroOne()
		{
			return 0.5;
		}

		public override Double GetPercentile(Double percent)
		{
			return m_dLow + percent * 0.01 * m_dGap;
		}

		public override Double GetPercentileInZeroOne(Double fraction)
		{
			return fraction;
		}

		/// <summary>
		/// The four points trace a rectangle that starts and ends on the axis, so the plotted
		/// outline is closed.
		/// </summary>
		public override PointF[] GetFrequencyFunction(out float dMinX, out float dMaxX, out float dMaxY)
		{
			PointF[] apt = new PointF[4];

			dMinX = (float)(m_dLow);
			dMaxX = (float)(m_dLow + m_dGap);
			dMaxY = 1.0f;

			apt[0].X = dMinX;     apt[0].Y = 0.0f;
			apt[1].X = dMinX;     apt[1].Y = 1.0f;
			apt[2].X = dMaxX;     apt[2].Y = 1.0f;
			apt[3].X = dMaxX;     apt[3].Y = 0.0f;

			return apt;
		}

		#region Data Members
		Double m_dLow;
		Double m_dGap;
		#endregion
	}
}
