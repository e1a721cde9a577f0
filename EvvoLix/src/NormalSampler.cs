/*
 * Draws integer durations from a normal spread cut off at three sigma around the midpoint of a low
 * and high percentage. The constructor stores the lower factor and a six-sigma width, widened when
 * the confidence maps the inputs to inner percentiles. GetPercentileStatic turns a probability
 * into a z-value with a piecewise rational approximation, and LogNormalSampler reuses it too.
 * Sampling, percentile and plotting methods map a z-value in [-3, 3] linearly across the width and
 * scale it by the duration.
 */
using System;
using System.Drawing;

namespace EvvoLix {
  internal class NormalSampler : InversionSampler {
    /// <summary>
    /// These are the polynomial coefficients used by GetPercentileStatic: a and b for the central
    /// region, and c and d for both tails. pLow and pHigh are the probabilities where the region
    /// changes.
    /// </summary>
    private const double a1 = -3.969683028665376E+01;
    private const double a2 = 2.209460984245205E+02;
    private const double a3 = -2.759285104469687E+02;
    private const double a4 = 1.383577518672690E+02;
    private const double a5 = -3.066479806614716E+01;
    private const double a6 = 2.506628277459239E+00;
    private const double b1 = -5.447609879822406E+01;
    private const double b2 = 1.615858368580409E+02;
    private const double b3 = -1.556989798598866E+02;
    private const double b4 = 6.680131188771972E+01;
    private const double b5 = -1.328068155288572E+01;
    private const double c1 = -0.007784894002430293;
    private const double c2 = -0.3223964580411365;
    private const double c3 = -2.400758277161838;
    private const double c4 = -2.549732539343734;
    private const double c5 = 4.374664141464968;
    private const double c6 = 2.938163982698783;
    private const double d1 = 0.007784695709041462;
    private const double d2 = 0.3224671290700398;
    private const double d3 = 2.445134137142996;
    private const double d4 = 3.754408661907416;
    private const double pLow = 0.02425;
    private const double pHigh = 0.97575;
    private double m_dLow;
    private double m_dGap;
    /// <summary>
    /// Inputs are percentages of the duration. For example, 80 and 120 give m_dLow = 0.8 and m_dGap
    /// = 0.4, placing those values at minus and plus three sigma.
    /// </summary>
    public NormalSampler(double p_dLow, double p_dHigh, int p_nConfidence) {
      this.m_dLow = p_dLow * 0.01;
      this.m_dGap = p_dHigh * 0.01 - this.m_dLow;
      double dPercentLow;
      double dPercentHigh;
      Sampler.GetPercentilesFromConfidence(p_nConfidence, out dPercentLow, out dPercentHigh);
      if(dPercentLow <= 0.0 && dPercentHigh >= 1.0)
        return;
      double dZLow = 0.0;
      double dZHigh = 1.0;
      if(dPercentLow > 0.0)
        dZLow = NormalSampler.GetPercentileStatic(dPercentLow);
      if(dPercentHigh > 0.0)
        dZHigh = NormalSampler.GetPercentileStatic(dPercentHigh);
      // The width is scaled so that the inputs sit at the confidence percentiles, and the low
      // bound moves down by half the growth to keep the centre. With 0.1 and 0.9, the width
      // becomes 0.4 * 6 / 2.563 ≈ 0.936 and low becomes ≈ 0.532, so the centre stays at 1.0.
      double dGap = this.m_dGap * 6.0 / (dZHigh - dZLow);
      this.m_dLow -= (dGap - this.m_dGap) / 2.0;
      this.m_dGap = dGap;
    }

    /// <summary>
    /// Creates the shared random source on first use. The returned z-value is not clamped to three
    /// sigma and can reach ±4.
    /// </summary>
    public static double GetTrueSample() {
      if(Sampler.random == null)
        Sampler.InitializeRandom(-1);
      return NormalSampler.GetPercentileStatic(Sampler.random.NextDouble());
    }

    /// <summary>
    /// Takes a probability in [0, 1], despite the name. The central branch works in powers of the
    /// distance from 0.5, and each tail uses sqrt(-2 ln p) of the nearer tail probability, with the
    /// sign flipped for the upper tail. Probabilities below VERY_SMALL or from NEARLY_ONE upward
    /// return -4 and 4 rather than reaching the logarithm.
    /// </summary>
    public static double GetPercentileStatic(double percent) {
      double dZ;
      if(percent < NormalSampler.VERY_SMALL) {
        dZ = -4.0;
      } else if(percent < NormalSampler.pLow) {
        double dQ = Math.Sqrt(-2.0 * Math.Log(percent));
        dZ = (((((NormalSampler.c1 * dQ + NormalSampler.c2) * dQ + NormalSampler.c3) * dQ + NormalSampler.c4) * dQ + NormalSampler.c5) * dQ + NormalSampler.c6) / ((((NormalSampler.d1 * dQ + NormalSampler.d2) * dQ + NormalSampler.d3) * dQ + NormalSampler.d4) * dQ + 1.0);
      } else if(percent < NormalSampler.pHigh) {
        double dQ = percent - 0.5;
        double dR = dQ * dQ;
        dZ = (((((NormalSampler.a1 * dR + NormalSampler.a2) * dR + NormalSampler.a3) * dR + NormalSampler.a4) * dR + NormalSampler.a5) * dR + NormalSampler.a6) * dQ / (((((NormalSampler.b1 * dR + NormalSampler.b2) * dR + NormalSampler.b3) * dR + NormalSampler.b4) * dR + NormalSampler.b5) * dR + 1.0);
      } else if(percent < NormalSampler.NEARLY_ONE) {
        double dQ = Math.Sqrt(-2.0 * Math.Log(1.0 - percent));
        dZ = -(((((NormalSampler.c1 * dQ + NormalSampler.c2) * dQ + NormalSampler.c3) * dQ + NormalSampler.c4) * dQ + NormalSampler.c5) * dQ + NormalSampler.c6) / ((((NormalSampler.d1 * dQ + NormalSampler.d2) * dQ + NormalSampler.d3) * dQ + NormalSampler.d4) * dQ + 1.0);
      } else {
        dZ = 4.0;
      }
      return dZ;
    }

    /// <summary>
    /// Same draw-then-clamp scheme as LogNormalSampler.GetSample, but the factor is linear in z.
    /// For example, z = 0 lands at the centre, which is 100 for 80/120 and a duration of 100.
    /// </summary>
    public override int GetSample(int p_nDuration) {
      double dZ = 0.0;
      for(int index = 0; index < 3; ++index) {
        dZ = this.GetNextDouble();
        dZ = NormalSampler.GetPercentileStatic(dZ);
        if(dZ >= -3.0 && dZ <= 3.0)
          break;
      }
      double dZClamped = Math.Min(Math.Max(-3.0, dZ), 3.0);
      double dFraction = (dZClamped + 3.0) / 6.0;
      double dFactor = this.m_dLow + dFraction * this.m_dGap;
      return (int)(dFactor * p_nDuration + 0.5);
    }

    public override int GetOptimistic(int p_nDuration) {
      return (int)(this.m_dLow * p_nDuration + 0.5);
    }

    public override int GetPessimistic(int p_nDuration) {
      return (int)((this.m_dLow + this.m_dGap) * p_nDuration + 0.5);
    }

    /// <summary>
    /// The width spans six sigma, so one sixth of it times the duration is the standard deviation.
    /// </summary>
    public override int GetStandardDeviation(int p_nDuration) {
      return (int)(this.m_dGap * p_nDuration / 6.0 + 0.5);
    }

    /// <summary>
    /// The spread is symmetric, so the mode and the mean are both the centre of the width.
    /// </summary>
    public override int GetMode(int p_nDuration) {
      return (int)(p_nDuration * (this.m_dLow + this.m_dGap / 2.0) + 0.5);
    }

    public override int GetMean(int p_nDuration) {
      return (int)(p_nDuration * (this.m_dLow + this.m_dGap / 2.0) + 0.5);
    }

    public override double GetMeanInZeroOne() { return 0.5; }

    /// <summary>
    /// The percent is on a 0 to 100 scale. The result is not clamped, so the ±4 extremes map a
    /// sixth of the width beyond either bound.
    /// </summary>
    public override double GetPercentile(double percent) {
      return ((NormalSampler.GetPercentileStatic(percent * 0.01) + 3.0) / 6.0 * this.m_dGap) + this.m_dLow;
    }

    /// <summary>
    /// Unlike GetPercentile, this takes a fraction in [0, 1] and clamps the position to [0, 1].
    /// </summary>
    public override double GetPercentileInZeroOne(double fraction) {
      double dZ = NormalSampler.GetPercentileStatic(fraction);
      double dFraction = (dZ + 3.0) / 6.0;
      if(dFraction < 0.0)
        return 0.0;
      if(dFraction > 1.0)
        return 1.0;
      return dFraction;
    }

    public override PointF[] GetFrequencyFunction(out float dMinX, out float dMaxX, out float dMaxY) {
      
      PointF[] pointFs = new PointF[101];
      dMinX = (float)this.m_dLow;
      dMaxX = (float)(this.m_dLow + this.m_dGap);
      dMaxY = 1f;
      for(int index = 0; index < 101; ++index) {
        float fFraction = (float)(index * 0.01);
        pointFs[index].X = (float)(this.m_dLow + fFraction * this.m_dGap);
        float fZ = fFraction * 6f - 3f;
        // Y is an unnormalised bell curve over z from -3 to 3. It peaks at exactly 1 at index 50,
        // where z = 0, so dMaxY is fixed at 1.
        pointFs[index].Y = (float)Math.Exp(-fZ * fZ * 0.5);
      }
      return pointFs;
    }
  }
}
