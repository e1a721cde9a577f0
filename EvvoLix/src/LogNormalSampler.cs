/*
 * Draws integer durations from a log-normal spread cut off at three sigma either side of the log
 * mean. The constructor turns the low and high percentages into a log-space lower bound and a
 * six-sigma width, and precomputes the spread, mode and mean as factors of the duration. Sampling,
 * percentile and plotting methods map a position in [0, 1] across that log width and exponentiate
 * it. Uniform draws become z-values through NormalSampler.GetPercentileStatic, and results are
 * scaled by the caller's duration and rounded.
 */
using System;
using System.Drawing;

namespace EvvoLix {
  internal class LogNormalSampler : InversionSampler {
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
    /// <summary>
    /// Log of the smallest duration factor; m_dGap is the log-space width of six sigma, so
    /// exp(m_dLow + m_dGap) is the largest factor.
    /// </summary>
    private double m_dLow;
    private double m_dGap;
    private double m_dSD;
    private double m_dMode;
    private double m_dMean;

    /// <summary>
    /// Inputs are percentages of the duration, and both must be positive for the logs to be finite.
    /// dMu is the mean of the two logs and dSigma is a sixth of their log ratio, so low and high
    /// sit at minus and plus three sigma. For example, 80 and 150 give dSigma ≈ 0.1048 and dMu ≈
    /// 0.0912.
    /// </summary>
    public LogNormalSampler(double p_dLow, double p_dHigh, int p_nConfidence) {
      double a = p_dLow * 0.01;
      double b = p_dHigh * 0.01;
      double dSigma = Math.Log(b / a) / 6.0;
      double dMu = Math.Log(a * b) / 2.0;
      double dPercentLow;
      double dPercentHigh;
      Sampler.GetPercentilesFromConfidence(p_nConfidence, out dPercentLow, out dPercentHigh);
      // When the confidence yields percentiles inside (0, 1), sigma is widened so that low and
      // high fall at those percentiles rather than at three sigma. For example, 0.1 and 0.9 give z
      // = ±1.2816, so sigma grows by 6 / 2.563 ≈ 2.34. Each percentile above zero is converted;
      // otherwise the default 0 or 1 is kept.
      if(dPercentLow > 0.0 || dPercentHigh < 1.0) {
        double dZLow = 0.0;
        double dZHigh = 1.0;
        if(dPercentLow > 0.0)
          dZLow = NormalSampler.GetPercentileStatic(dPercentLow);
        if(dPercentHigh > 0.0)
          dZHigh = NormalSampler.GetPercentileStatic(dPercentHigh);
        dSigma *= 6.0 / (dZHigh - dZLow);
      }
      // With unchanged sigma, this gives ln(0.8) ≈ -0.2231 and a width of ln(1.875), reproducing
      // the 80 and 150 inputs.
      this.m_dLow = dMu - dSigma * 3.0;
      this.m_dGap = dSigma * 6.0;
      // Standard deviation, mode and mean of the log-normal follow from sigma dSigma and mean dMu,
      // and are kept as fractions of the duration.
      this.m_dSD = Math.Sqrt((Math.Exp(dSigma * dSigma) - 1.0) * Math.Exp(2.0 * dMu + dSigma * dSigma));
      double dHalfVariance = dSigma * dSigma / 2.0;
      this.m_dMode = Math.Exp(dMu - dSigma * dSigma);
      this.m_dMean = Math.Exp(dMu + dHalfVariance);
    }

    /// <summary>
    /// Up to three uniform draws are turned into z-values, and the first one inside [-3, 3] is
    /// kept. If all three fall outside, the last one is clamped to that range.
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
      // The z-value is mapped to a position in the log width, scaled by the correlation factor.
      // With z = 0 and a factor of 1, the log is dMu, so 80/150 and a duration of 100 give
      // exp(0.0912) * 100 + 0.5 ≈ 110.
      double dLog = this.m_dLow + dFraction * this.m_dGap * Correlation.GetFactor(this.m_cNewCorrelation);
      return (int)(Math.Exp(dLog) * p_nDuration + 0.5);
    }

    /// <summary>
    /// Adding 0.5 before the int cast rounds non-negative results to the nearest integer; for
    /// 80/150 and a duration of 100 this gives 80, and GetPessimistic gives 150.
    /// </summary>
    public override int GetOptimistic(int p_nDuration) {
      return (int)(Math.Exp(this.m_dLow) * p_nDuration + 0.5);
    }

    public override int GetPessimistic(int p_nDuration) {
      return (int)(Math.Exp(this.m_dLow + this.m_dGap) * p_nDuration + 0.5);
    }

    public override int GetStandardDeviation(int p_nDuration) {
      return (int)(this.m_dSD * p_nDuration + 0.5);
    }

    public override int GetMode(int p_nDuration) {
      return (int)(this.m_dMode * p_nDuration + 0.5);
    }

    public override int GetMean(int p_nDuration) {
      return (int)(this.m_dMean * p_nDuration + 0.5);
    }

    /// <summary>
    /// The percent is on a 0 to 100 scale. The position is clamped to [0, 1], so the returned
    /// factor stays between the optimistic and pessimistic factors.
    /// </summary>
    public override double GetPercentile(double percent) {
      double dZ = NormalSampler.GetPercentileStatic(percent * 0.01);
      double dFraction = (dZ + 3.0) / 6.0;
      if(dFraction < 0.0)
        dFraction = 0.0;
      if(dFraction > 1.0)
        dFraction = 1.0;
      return Math.Exp((dFraction * this.m_dGap) + this.m_dLow);
    }

    /// <summary>
    /// Gives where the mean factor lies between the optimistic and pessimistic factors, with 0 at
    /// the lower bound and 1 at the upper bound.
    /// </summary>
    public override double GetMeanInZeroOne() {
      return (this.m_dMean - Math.Exp(this.m_dLow)) / (Math.Exp(this.m_dLow + this.m_dGap) - Math.Exp(this.m_dLow));
    }

    public override double GetPercentileInZeroOne(double fraction) {
      double dFactor = this.GetPercentile(fraction * 100.0);
      return (dFactor - Math.Exp(this.m_dLow)) / (Math.Exp(this.m_dLow + this.m_dGap) - Math.Exp(this.m_dLow));
    }

    /// <summary>
    /// Builds 101 points whose X values are evenly spaced in log space from the smallest to the
    /// largest factor.
    /// </summary>
    public override PointF[] GetFrequencyFunction(out float dMinX, out float dMaxX, out float dMaxY) {
      PointF[] pointFs = new PointF[101];
      dMinX = (float)Math.Exp(this.m_dLow);
      dMaxX = (float)Math.Exp(this.m_dLow + this.m_dGap);
      dMaxY = 0.0f;
      float fLastCdf = 0.0f;
      for(int index = 0; index < 101; ++index) {
        float fFraction = (float)(index * 0.01);
        pointFs[index].X = (float)Math.Exp(this.m_dLow + fFraction * this.m_dGap);
        // Each Y is the difference between successive Correlation.cdf values at z from -3 to 3 in
        // steps of 0.06. The first point is 0, and dMaxY keeps the largest Y.
        float fCdf = (float)Correlation.cdf((fFraction - 0.5) * 6.0);
        if(index == 0)
          pointFs[index].Y = 0.0f;
        else
          pointFs[index].Y = fCdf - fLastCdf;
        if(pointFs[index].Y > dMaxY)
          dMaxY = pointFs[index].Y;
        fLastCdf = fCdf;
      }
      return pointFs;
    }
  }
}
