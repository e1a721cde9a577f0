using System;
using System.Drawing;

namespace EvvoLix {
  /// <summary>
  /// Works in log space: m_dLow and m_dGap bound the log of the duration factor, and samples are
  /// exponentiated.
  /// </summary>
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
    private double m_dLow;
    private double m_dGap;
    private double m_dSD;
    private double m_dMode;
    private double m_dMean;

    public LogNormalSampler(double p_dLow, double p_dHigh, int p_nConfidence) {
      double a = p_dLow * 0.01;
      double b = p_dHigh * 0.01;
      // The log-space sigma puts the two bounds six sigma apart; requires both percentages to be
      // positive, or the log is undefined.
      double num1 = Math.Log(b / a) / 6.0;
      // The log-space mean is the midpoint of the log bounds, so the median factor is the square
      // root of a times b.
      double num2 = Math.Log(a * b) / 2.0;
      double num3;
      double num4;
      Sampler.GetPercentilesFromConfidence(p_nConfidence, out num3, out num4);
      if(num3 > 0.0 || num4 < 1.0) {
        double num5 = 0.0;
        double num6 = 1.0;
        if(num3 > 0.0)
          num5 = NormalSampler.GetPercentileStatic(num3);
        if(num4 > 0.0)
          num6 = NormalSampler.GetPercentileStatic(num4);
        // Widens sigma so the bounds sit at the confidence percentiles rather than at three sigma.
        num1 *= 6.0 / (num6 - num5);
      }
      this.m_dLow = num2 - num1 * 3.0;
      this.m_dGap = num1 * 6.0;
      // Standard deviation, mode and mean of the log-normal follow from sigma num1 and mean num2,
      // and are kept as fractions of the duration.
      this.m_dSD = Math.Sqrt((Math.Exp(num1 * num1) - 1.0) * Math.Exp(2.0 * num2 + num1 * num1));
      double num7 = num1 * num1 / 2.0;
      this.m_dMode = Math.Exp(num2 - num1 * num1);
      this.m_dMean = Math.Exp(num2 + num7);
    }

    public override int GetSample(int p_nDuration) {
      double p = 0.0;
      for(int index = 0; index < 3; ++index) {
        p = this.GetNextDouble();
        p = NormalSampler.GetPercentileStatic(p);
        if(p >= -3.0 && p <= 3.0)
          break;
      }
      double num1 = Math.Min(Math.Max(-3.0, p), 3.0);
      double num2 = (num1 + 3.0) / 6.0;
      // The correlation factor scales only the spread above m_dLow, so the bounds that
      // GetPessimistic reports can differ from the ones sampled.
      double num3 = this.m_dLow + num2 * this.m_dGap * Correlation.GetFactor(this.m_cNewCorrelation);
      return (int)(Math.Exp(num3) * (double)p_nDuration + 0.5);
    }

    public override int GetOptimistic(int p_nDuration) {
      return (int)(Math.Exp(this.m_dLow) * (double)p_nDuration + 0.5);
    }

    public override int GetPessimistic(int p_nDuration) {
      return (int)(Math.Exp(this.m_dLow + this.m_dGap) * (double)p_nDuration + 0.5);
    }

    public override int GetStandardDeviation(int p_nDuration) {
      return (int)(this.m_dSD * (double)p_nDuration + 0.5);
    }

    public override int GetMode(int p_nDuration) {
      return (int)(this.m_dMode * (double)p_nDuration + 0.5);
    }

    public override int GetMean(int p_nDuration) {
      return (int)(this.m_dMean * (double)p_nDuration + 0.5);
    }

    public override double GetPercentile(double percent) {
      double num1 = NormalSampler.GetPercentileStatic(percent * 0.01);
      double num3 = (num1 + 3.0) / 6.0;
      // The quantile can reach plus or minus 4, so clamping keeps the result inside the
      // exponentiated bounds.
      if(num3 < 0.0)
        num3 = 0.0;
      if(num3 > 1.0)
        num3 = 1.0;
      double num2 = (num3 * this.m_dGap) + this.m_dLow;
      return Math.Exp(num2);
    }

    public override double GetMeanInZeroOne() {
      return (this.m_dMean - Math.Exp(this.m_dLow)) / (Math.Exp(this.m_dLow + this.m_dGap) - Math.Exp(this.m_dLow));
    }

    public override double GetPercentileInZeroOne(double fraction) {
      double num = this.GetPercentile(fraction * 100.0);
      return (num - Math.Exp(this.m_dLow)) / (Math.Exp(this.m_dLow + this.m_dGap) - Math.Exp(this.m_dLow));
    }

    public override PointF[] GetFrequencyFunction(out float dMinX, out float dMaxX, out float dMaxY) {
      PointF[] pointFs = new PointF[101];
      dMinX = (float)Math.Exp(this.m_dLow);
      dMaxX = (float)Math.Exp(this.m_dLow + this.m_dGap);
      dMaxY = 0.0f;
      float num1 = 0.0f;
      for(int index = 0; index < 101; ++index) {
        float num2 = (float)((double)index * 0.01);
        pointFs[index].X = (float)Math.Exp(this.m_dLow + (double)num2 * this.m_dGap);
        // Each point's height is the increase in the normal CDF since the previous step, giving
        // probability mass per bin; the first point has no bin and is zero.
        float num3 = (float)Correlation.cdf(((double)num2 - 0.5) * 6.0);
        if(index == 0)
          pointFs[index].Y = 0.0f;
        else
          pointFs[index].Y = num3 - num1;
        if((double)pointFs[index].Y > (double)dMaxY)
          dMaxY = pointFs[index].Y;
        num1 = num3;
      }
      return pointFs;
    }
  }
}
