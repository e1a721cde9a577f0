/*
 * Finds a percentile value for a task from a histogram stored in one of the task's text fields.
 * PercentileObject does the work, and its cost, duration and date subclasses differ only in the
 * fallback value they return when the histogram cannot be read. GetValue parses the field through
 * Report.InterpretOneHistogram into the protected histogram fields, then walks the cumulative
 * percents bucket by bucket and interpolates linearly inside the first bucket that reaches the
 * target. GetSigmaFromPercent interpolates in a pair of static tables. PercentileColumn adds its
 * percentile to the column spec string.
 */
using System;

using System.Windows.Forms;

namespace EvvoLix
{
  abstract class PercentileObject
  {
    #region Fields

    protected MSPDataAccess.TextFields m_eHistogram;
    protected double m_dPercentile;

    /// <summary>
    /// Filled by InitializeTask. GetValue reads m_arrCumValues as cumulative percents per bucket,
    /// and m_nLow and m_nHigh as the outer ends of the first and last buckets.
    /// </summary>
    protected double[]									m_arrCumValues;
    protected int												m_nHistStart;
    protected int												m_nHistInterval;
    protected int												m_nHistCount;
    protected int												m_nLow;
    protected int												m_nHigh;

    #endregion Fields

    #region Methods

    /// <summary>
    /// GetValue returns this result whenever InitializeTask fails.
    /// </summary>
    public abstract int GetValueFromMeanAndSD(MSPDataAccess p_dataAccess, Microsoft.Office.Interop.MSProject.Task p_task);

    /// <summary>
    /// Measures the distance from 50 and keeps its sign, then interpolates. For 70, the distance is
    /// 20, which is at most AreaPercent[1] (25), so the result is 0 + 0.675 * 20 / 25 = 0.54. For
    /// 30 the result is -0.54. Any distance above 49.995 gives Sigmas[7].
    /// </summary>
    public static double GetSigmaFromPercent(double p_dPercent)
    {
      p_dPercent -= 50.0;
      double dSign = 1.0;
      if (p_dPercent < 0.0)
      {
        dSign = -1.0;
        p_dPercent = -p_dPercent;
      }
      int i;
      bool bFound = false;
      double dReturn = 0.0;
      for (i = 1; i < 8; i++)
      {
        if (p_dPercent <= AreaPercent[i])
        {
          dReturn = Sigmas[i - 1] + (Sigmas[i] - Sigmas[i - 1]) * (p_dPercent - AreaPercent[i - 1]) / (AreaPercent[i] - AreaPercent[i - 1]);
          bFound = true;
          break;
        }
      }
      if (!bFound)
        dReturn = Sigmas[7];
      return dReturn * dSign;
    }
    
    /// <summary>
    /// Any exception while reading or parsing gives false, so GetValue falls back. Outputs other
    /// than the protected fields are discarded.
    /// </summary>
    protected bool InitializeTask(MSPDataAccess p_dataAccess, Microsoft.Office.Interop.MSProject.Task p_task)
    {
      try
      {
        string sHistRaw = p_dataAccess.GetTextField(p_task, m_eHistogram);
        int nDateRun, nIterations;
        int nPosition = 0;
        int nMean, nSD;
        bool bSingleValue;
        Report.HistogramUnits eUnits;
        string sFlags;
        return Report.InterpretOneHistogram(sHistRaw, out nDateRun, out nIterations, out bSingleValue, ref nPosition, out eUnits, out nMean, out nSD, out m_nHistStart,
                                            out m_nHistCount, out m_nHistInterval, out sFlags, out m_arrCumValues, out m_nLow, out m_nHigh);
      }
      catch (Exception )
      {
        return false;
      }
    }

    /// <summary>
    /// Example: start 0, interval 10, m_nLow 2, cumulative values [30, 70, 100], target 50. Bucket
    /// 0 reaches only 30, so nLast becomes 10 and the next upper edge is 20. Bucket 1 reaches 70,
    /// so the result is 10 + (int)(10 * 20 / 40) = 15.
    /// </summary>
    public int GetValue(MSPDataAccess p_dataAccess, Microsoft.Office.Interop.MSProject.Task p_task)
    {
      if (!InitializeTask(p_dataAccess, p_task)) return GetValueFromMeanAndSD(p_dataAccess, p_task);

			if (m_arrCumValues[0] == 100.0) return m_nHistStart;   // All at start

			// The first bucket interpolates from m_nLow to its upper edge, and each later bucket
			// starts at the previous bucket's upper edge.
			int nLast = m_nLow;
			double dCumLast = 0.0;
			double dCum;
			int i = 0;
			int nCurrentHigh = m_nHistStart + m_nHistInterval;
			while (i < m_arrCumValues.Length)
			{
				dCum = m_arrCumValues[i];
				if (dCum >= m_dPercentile)
				{
					// Did Interpolation to find value
					return nLast + (int)((nCurrentHigh - nLast) * (m_dPercentile - dCumLast) / (dCum - dCumLast));
				}
				dCumLast = dCum;
				nLast = nCurrentHigh;
				i++;
				nCurrentHigh += m_nHistInterval;
			}
			// This runs only when no bucket reaches the target. It interpolates from the last
			// upper edge to m_nHigh over the percent remaining up to 100.
			return nLast + (int)((m_nHigh - nLast) * (m_dPercentile - dCumLast) / (100 - dCumLast));
    }

    #endregion Methods

    public static double[] Percentiles = {   0.0, 0.5,   1.0,   2.5,   5.0,  10.0,  15.0,
                                              20.0,  30.0,  40.0,  50.0,  60.0,  70.0,  80.0,
                                              85.0,  90.0,  95.0,  97.5,  99.0, 99.5,  100.0}; 
		/// <summary>
		/// Sigmas and AreaPercent are paired by index, and GetSigmaFromPercent reads indexes up to
		/// 7, so both arrays need eight entries in ascending order.
		/// </summary>
		static double[]   Sigmas = {   0.0, 0.675, 1.28, 1.645, 1.96,    2.575, 3.29,  3.89};
		static double[]   AreaPercent = {  0.0, 25.0,  40.0,  45.0,  47.5,  49.5,  49.95, 49.995};
  }

  class CostPercentileObject : PercentileObject
  {
    #region Methods

    public CostPercentileObject(MSPDataAccess.TextFields p_eHistogram, double p_dPercentile)
    {
      m_eHistogram = p_eHistogram;
      m_dPercentile = p_dPercentile;
    }

    public override int GetValueFromMeanAndSD(MSPDataAccess p_dataAccess, Microsoft.Office.Interop.MSProject.Task p_task)
    {
      return int.MinValue;
    }

    #endregion Methods
  }

  class DurationPercentileObject : PercentileObject
  {
    #region Methods

    public DurationPercentileObject(MSPDataAccess.TextFields p_eHistogram, double p_dPercentile)
    {
      m_eHistogram = p_eHistogram;
      m_dPercentile = p_dPercentile;
    }

    public override int GetValueFromMeanAndSD(MSPDataAccess p_dataAccess, Microsoft.Office.Interop.MSProject.Task p_task)
    {
      return int.MinValue;
    }
    
    #endregion Methods
  }

  class DatePercentileObject : PercentileObject
  {
    #region Methods

    public DatePercentileObject(MSPDataAccess.TextFields p_eHistogram, double p_dPercentile)
    {
      m_eHistogram = p_eHistogram;
      m_dPercentile = p_dPercentile;
    }

    public override int GetValueFromMeanAndSD(MSPDataAccess p_dataAccess, Microsoft.Office.Interop.MSProject.Task p_task)
    {
      return Date.EARLIEST;
    }

    #endregion Methods
  }

  public abstract class PercentileColumn : ZenvilioColumn
  {
    protected double m_dPercentile;

    #region Methods

    /// <summary>
    /// The column's spec with its percentile, e.g. "P1,90".
    /// </summary>
    public override string GetSpec()
    {
      // InvariantCulture always writes '.', so 97.5 appends ",97.5" even where the culture uses a
      // comma that would split the spec.
      return base.GetSpec() + "," + m_dPercentile.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public override bool IsNumeric()
    {
      return false;
    }

    #endregion Methods
  }
}
