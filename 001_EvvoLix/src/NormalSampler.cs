using System;
using System.Drawing;

namespace EvvoLix {
  /// <summary>
  /// Maps a uniform draw through the inverse standard normal, then stretches the range -3..3 onto
  /// the fraction interval m_dLow..m_dLow+m_dGap of the duration.
  /// </summary>
  internal class NormalSampler : InversionSampler {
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
    /// Inputs are percentages of the duration, so 80 and 130 give m_dLow 0.8 and m_dGap 0.5 before
    /// the confidence widening.
    /// </summary>
    public NormalSampler(double p_dLow, double p_dHigh, int p_nConfidence) {
      this.m_dLow = p_dLow * 0.01;
      this.m_dGap = p_dHigh * 0.01 - this.m_dLow;
      double num1;
      double num2;
      Sampler.GetPercentilesFromConfidence(p_nConfidence, out num1, out num2);
      // Full confidence (0 and 1) keeps the given bounds as the plus and minus three sigma points.
      if(num1 <= 0.0 && num2 >= 1.0)
        return;
      double num3 = 0.0;
      double num4 = 1.0;
      if(num1 > 0.0)
        num3 = NormalSampler.GetPercentileStatic(num1);
      if(num2 > 0.0)
        num4 = NormalSampler.GetPercentileStatic(num2);
      // Widens the gap so the given bounds sit at the confidence percentiles instead of at three
      // sigma; e.g. z of -1.28 and 1.28 turn a gap of 0.5 into 0.5*6/2.56, about 1.17.
      double num5 = this.m_dGap * 6.0 / (num4 - num3);
      // Moves the low end down by half the added width so the centre stays fixed.
      this.m_dLow -= (num5 - this.m_dGap) / 2.0;
      this.m_dGap = num5;
    }

    public static double GetTrueSample() {
      if(Sampler.random == null)
        Sampler.InitializeRandom(-1);
      return NormalSampler.GetPercentileStatic(Sampler.random.NextDouble());
    }

    /// <summary>
    /// Returns a standard normal quantile from a rational approximation, split into a lower tail, a
    /// centre and a mirrored upper tail; the results outside VERY_SMALL..NEARLY_ONE are fixed at -4
    /// and 4.
    /// </summary>
    public static double GetPercentileStatic(double percent) {
      double num1 = percent;
      double num2;
      if(num1 < NormalSampler.VERY_SMALL) {
        num2 = -4.0;
      } else if(num1 < 0.02425) {
        double num3 = Math.Sqrt(-2.0 * Math.Log(num1));
        num2 = (((((NormalSampler.c1 * num3 + NormalSampler.c2) * num3 + NormalSampler.c3) * num3 + NormalSampler.c4) * num3 + NormalSampler.c5) * num3 + NormalSampler.c6) / ((((NormalSampler.d1 * num3 + NormalSampler.d2) * num3 + NormalSampler.d3) * num3 + NormalSampler.d4) * num3 + 1.0);
      } else if(num1 < 0.97575) {
        double num3 = num1 - 0.5;
        double num4 = num3 * num3;
        num2 = (((((NormalSampler.a1 * num4 + NormalSampler.a2) * num4 + NormalSampler.a3) * num4 + NormalSampler.a4) * num4 + NormalSampler.a5) * num4 + NormalSampler.a6) * num3 / (((((NormalSampler.b1 * num4 + NormalSampler.b2) * num4 + NormalSampler.b3) * num4 + NormalSampler.b4) * num4 + NormalSampler.b5) * num4 + 1.0);
      } else if(num1 < NormalSampler.NEARLY_ONE) {
        double num3 = Math.Sqrt(-2.0 * Math.Log(1.0 - num1));
        num2 = -(((((NormalSampler.c1 * num3 + NormalSampler.c2) * num3 + NormalSampler.c3) * num3 + NormalSampler.c4) * num3 + NormalSampler.c5) * num3 + NormalSampler.c6) / ((((NormalSampler.d1 * num3 + NormalSampler.d2) * num3 + NormalSampler.d3) * num3 + NormalSampler.d4) * num3 + 1.0);
      } else {
        num2 = 4.0;
      }
      return num2;
    }

    public override int GetSample(int p_nDuration) {
      double p = 0.0;
      // Redraws up to three times to avoid draws beyond three sigma; a fourth extreme draw is
      // clamped below rather than redrawn.
      for(int index = 0; index < 3; ++index) {
        p = this.GetNextDouble();
        p = NormalSampler.GetPercentileStatic(p);
        if(p >= -3.0 && p <= 3.0)
          break;
      }
      double num = Math.Min(Math.Max(-3.0, p), 3.0);
      double d = (num + 3.0) / 6.0;
      double a = this.m_dLow + d * this.m_dGap;
      // Adding 0.5 before the int cast rounds non-negative results to the nearest whole unit.
      return (int)(a * (double)p_nDuration + 0.5);
    }

    public override int GetOptimistic(int p_nDuration) {
      return (int)(this.m_dLow * (double)p_nDuration + 0.5);
    }

    public override int GetPessimistic(int p_nDuration) {
      return (int)((this.m_dLow + this.m_dGap) * (double)p_nDuration + 0.5);
    }

    public override int GetStandardDeviation(int p_nDuration) {
      return (int)(this.m_dGap * (double)p_nDuration / 6.0 + 0.5);
    }

    public override int GetMode(int p_nDuration) {
      return (int)((double)p_nDuration * (this.m_dLow + this.m_dGap / 2.0) + 0.5);
    }

    /// <summary>
    /// The normal is symmetric, so mean and mode share one formula.
    /// </summary>
    public override int GetMean(int p_nDuration) {
      return (int)((double)p_nDuration * (this.m_dLow + this.m_dGap / 2.0) + 0.5);
    }

    public override double GetMeanInZeroOne() { return 0.5; }

    public override double GetPercentile(double percent) {
      double num = ((NormalSampler.GetPercentileStatic(percent * 0.01) + 3.0) / 6.0 * this.m_dGap) + this.m_dLow;
      return num;
    }

    /// <summary>
    /// Clamped because the quantile can reach plus or minus 4, which falls outside 0..1.
    /// </summary>
    public override double GetPercentileInZeroOne(double fraction) {
      double num1 = NormalSampler.GetPercentileStatic(fraction);
      double num2 = (num1 + 3.0) / 6.0;
      if(num2 < 0.0)
        return 0.0;
      if(num2 > 1.0)
        return 1.0;
      return num2;
    }

    public override PointF[] GetFrequencyFunction(out float dMinX, out float dMaxX, out float dMaxY) {
      
      PointF[] pointFs1 = new PointF[101];
      dMinX = (float)this.m_dLow;
      dMaxX = (float)(this.m_dLow + this.m_dGap);
      dMaxY = 1f;
      for(int index = 0; index < 101; ++index) {
        float num2 = (float)((double)index * 0.01);
        pointFs1[index].X = (float)((double)this.m_dLow + (double)num2 * this.m_dGap);
        // Maps x in 0..1 back to z in -3..3; the heights are unnormalised with a peak of 1 at the
        // centre, matching dMaxY.
        float num3 = num2 * 6f - 3f;
        float num4 = (float)Math.Exp(-num3 * num3 * 0.5);
        PointF[] pointFs2 = pointFs1;
        pointFs2[index].Y = (float)num4;
      }
      return pointFs1;
    }
  }
}
