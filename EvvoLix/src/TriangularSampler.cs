using System;
using System.Drawing;

namespace EvvoLix
{
	class TriangularSampler : InversionSampler
	{
		/// <summary>
		///The cumulative probability distribution function, normalized to 1.0,
		/// is given by the expression:
		/// C = ( (d - LL)**2 / (MID - LL) 
		///        if (d - LL)/(HI - LL) < (MID - LL)/(HI - LL)
		/// C = ( (2 * MID - d - LL) * (d - LL) ) / ((MID - LL) * (HI - LL))
		///		   otherwise
		/// D = LL + sqrt(C * (MID-LL) * (HI-LL))
		///     if C < (MID-LL)/(HI-LL)
		/// D = HI - sqrt( (1-C) * (HI-MID) * (HI-LL) )
		///     if C >= (MID-LL)/(HI-LL)
		/// 
		/// ==================== confidence < 100% ===================
		/// 
		/// If the confidence is less than 100%, first we shift the low date
		/// a little to the left and the high date a little to the right so
		/// that the total width (fraction of a day) becomes shorter by a 
		/// factor in the range of (0..1] and
		/// such that the MID possibility fraction stays the same.
		///
		/// First compute the linear equation

		/// C/100 = (d - LL)/(HI - LL).
		/// That is, form the linear ratio of d on the confidence scale from 0 to 1.
		/// Solve for d:  d = x*C + y, where x = HI-LL and y = LL.

		/// Then substitute Mor = MID, Clw = confidence target = 100/Cc,
		/// Clw = low conf, Chi = 100 - Clw, Cmd = MID confidence, and d = LLr and
		/// solve obtaining two solutions:

		/// LLc = LL - (MID - LL) * sqrt( Cmd/(100-Chi) ) * sqrt(100-Clw)/sqrt(Clw)

		/// and

		/// HIc = HI - (HI - MID) * sqrt( (100-Cmd)/Chi ) * sqrt (100-Chi) /sqrt(Chi)
		/// ==================== confidence >= 100% ===================
		/// </summary>
		/// <param name="p_dLow">Low date</param>
		/// <param name="p_dMid">Mid date</param>
		/// <param name="p_dHigh">High date</param>
		/// <param name="p_nConfidence">Confidence as a (0..100]Int32 percent</param>
		public TriangularSampler(Double p_dLow, Double p_dMid, Double p_dHigh, Int32 p_nConfidence)
		{
			// Low, mid and high are percentages of the duration, scaled to multipliers as in the
			// uniform sampler.
			m_dLow = p_dLow * 0.01;
			m_dMid = p_dMid * 0.01;
			m_dHigh = p_dHigh * 0.01;
			
			Double dLow, dHigh; // Save corrected endpoints
			
			CalculateEndPoints(m_dLow, m_dMid, m_dHigh, p_nConfidence, 
			                   out dLow, out dHigh);
			
			// Get ready for next run.
			
			m_dLow = dLow;
			m_dHigh = dHigh;

			// This is the triangular standard deviation, computed from the widened endpoints and
			// the unchanged mode.
			m_dSD = Math.Sqrt( (m_dLow*m_dLow + m_dHigh*m_dHigh + m_dMid*m_dMid
			                    -m_dLow*m_dMid - m_dHigh*m_dMid - m_dLow*m_dHigh) / 18.0 );

		}

		void CalculateEndPoints(Double a, Double m, Double b, Int32 nConfidence, 
		                        out Double aa, out Double bb)
		{
			Double dConf; // This is Cmd in my handwritten derivation.
			
			Double dPercentLow = 0.0; // This is Clw
			Double dPercentHigh = 1.0; // This is Chi (= 100 - Clw)

			GetPercentilesFromConfidence(nConfidence, out dPercentLow, out dPercentHigh);

			// When the mode sits on the low end, only the high end gets a closed-form widening,
			// and the low end follows from it.
			if (m - a < VERY_SMALL)    // Low values are identical
			{
				dConf = dPercentLow;  // This is Clw
				// This is HIc
				bb = b - (m * Math.Sqrt((1.0 - dPercentHigh)/(1.0 - dConf)));
				bb /= (1.0 - Math.Sqrt((1.0 - dPercentHigh)/(1.0 - dConf)));
				// This is LLc
				aa = a - (bb - m) * dConf / (1.0 - dConf);
			}
			else if (b - m < VERY_SMALL) // Approx Mid and Hi values identical
			{
				dConf = dPercentHigh; // This is Chi
				// This is LLc
				aa = a - (m * Math.Sqrt(dPercentLow / dConf));
				aa /= (1.0 - Math.Sqrt(dPercentLow / dConf));
				// This is HIc
				bb = b + (m - aa) * (1.0 - dConf) / dConf;
			}
			else // general case.
			{
                aa = 0.0;
                bb = 0.0;
                Double dMinConf = dPercentLow;
                Double dMaxConf = dPercentHigh;

				// Bisection on the mode's cumulative fraction narrows between the low and high
				// percentiles. It stops once the fraction implied by the widened endpoints agrees
				// with the trial value within 0.00001.
				for (; ; )
				{
					dConf = (dMinConf + dMaxConf) / 2.0;
					Double dTest = (m - a) * (1.0 - Math.Sqrt((1.0 - dPercentHigh) / (1.0 - dConf)));
					dTest /= ((b - m) * (1.0 - Math.Sqrt(dPercentLow / dConf)) + dTest);
					if (Math.Abs(dConf - dTest) < 0.00001)
					{
						break;
					}
					else if (dTest > dConf)
					{
                        dMinConf = dConf;
					}
					else
					{
                        dMaxConf = dConf;
					}
				}

				// The endpoints are rebuilt from the converged fraction with the same formulas the
				// loop tested.
				aa = a - m * Math.Sqrt(dPercentLow / dConf);
				aa /= (1.0 - Math.Sqrt(dPercentLow / dConf));
				bb = b - m * Math.Sqrt((1.0 - dPercentHigh) / (1.0 - dConf));
				bb /= (1.0 - Math.Sqrt((1.0 - dPercentHigh) / (1.0 - dConf)));
			}
		}

		public override Int32 GetSample(Int32 p_nDuration)
		{
            Double dD = GetNextDouble();

			// The cumulative fraction at the mode, (mid - low) / (high - low), decides which side
			// of the triangle the inverse applies to.
			if (dD <= (m_dMid - m_dLow) / (m_dHigh - m_dLow))
			{
				dD = m_dLow + Math.Sqrt(dD * (m_dMid - m_dLow) * (m_dHigh - m_dLow));
			}
			else
			{
				dD = m_dHigh - Math.Sqrt((1.0 - dD) * (m_dHigh - m_dMid) * (m_dHigh - m_dLow));
			}

			// Correlation scales the distance above the low end, the same way the uniform sampler
			// scales its gap.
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
			return (Int32)(p_nDuration * m_dSD + 0.5);
		}

		public override Int32 GetMode(Int32 p_nDuration)
		{
			return (Int32)(m_dMid * p_nDuration + 0.5);
		}

		public override Int32 GetMean(Int32 p_nDuration)
		{
			return (Int32)(((m_dLow + m_dMid + m_dHigh) * p_nDuration) / 3.0 + 0.5);
		}

		public override Double GetPercentile(Double percent)
		{
			Double fraction = percent * 0.01;

			// Percent is clamped to the range 0 to 100 so the square roots below never see a
			// negative argument.
			if (fraction < 0.0)
			{
				fraction = 0.0;
			}
			else if (fraction > 1.0)
			{
				fraction = 1.0;
			}

			if (fraction <= (m_dMid - m_dLow) / (m_dHigh - m_dLow))
			{
				fraction = m_dLow + Math.Sqrt(fraction * (m_dMid - m_dLow) * (m_dHigh - m_dLow));
			}
			else
			{
				fraction = m_dHigh - Math.Sqrt((1.0 - fraction) * (m_dHigh - m_dMid) * (m_dHigh - m_dLow));
			}

			return fraction;
		}

		public override Double GetMeanInZeroOne()
		{
            // dR is where the mode sits on a unit-width triangle. The mean there is (1 + dR) / 3;
            // for example, dR = 0.5 gives 0.5.
            Double dR = (m_dMid - m_dLow) / (m_dHigh - m_dLow);
			// return a value between 0 and 1 based on my handwritten notes.
			return (1.0 + dR) / 3.0;
		}

		public override Double GetPercentileInZeroOne(Double fraction)
		{
			if (fraction < 0.0)
			{
				fraction = 0.0;
			}
			else if (fraction > 1.0)
			{
				fraction = 1.0;
			}

            Double dR = (m_dMid - m_dLow) / (m_dHigh - m_dLow);

			// This is the inverse cumulative function of the unit triangle, with the same branches
			// as GetPercentile but without scaling.
			if (fraction <= dR)
			{
				fraction = Math.Sqrt(fraction * dR);
			}
			else
			{
				fraction = 1.0 - Math.Sqrt((1 - fraction) * (1.0 - dR));
			}

			return fraction;
		}

		public override PointF[] GetFrequencyFunction(out float dMinX, out float dMaxX, out float dMaxY)
		{
			PointF[] apf = new PointF[3];

			dMinX = (float)m_dLow;
			dMaxX = (float)m_dHigh;
			dMaxY = 1.0f;
 
			apf[0].X = dMinX;         apf[0].Y = 0.0f;
			// The peak is drawn at height 1 for plotting, not at the true density.
			apf[1].X = (float)m_dMid; apf[1].Y = 1.0f;
			apf[2].X = dMaxX;         apf[2].Y = 0.0f;

			return apf;
		}

		public override string ToString()
		{
			// A duration of 1000 shows the mean and spread in thousandths of the nominal duration.
			Int32 nMean = GetMean(1000);
			Int32 nStdv = GetStandardDeviation(1000);
			return "Triangular " + nMean.ToString() + " +- " + nStdv.ToString();
		}

		#region Data Members

		Double m_dLow;
		Double m_dHigh;

		Double m_dMid;

		Double m_dSD;

		#endregion
	}
}
