/*
 * Holds the add-in's preferences as static fields shared by every caller, and converts them to and
 * from one comma-separated preference string kept with a project through DataStrings.
 * SetOptionDefaults resets the fields, SetFromProject parses the stored string back into them, and
 * SaveToProject rebuilds the string and hands it to SetSummaryDataStrings. The flag characters are
 * read and written in the same positional order, so both methods must change together. CharToInt
 * and IntToChar turn small integers into single characters, so each enum code takes one character.
 */
using System;
using System.Linq;

using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
  /// <summary>
  /// Options preferences serialization class
  /// </summary>
  public class Options
  {
    #region Fields

    /// <summary>
    /// These static fields have no per-instance copies; loading a project overwrites them in place,
    /// and any field a load does not reach keeps its prior value.
    /// </summary>
    public static int          s_nVersion;
    public static int          s_nSimulations;
    public static int          s_nSensitivityTarget;
    public static int          s_nCostSensitivityTarget;
    public static bool         s_bUseFixedSeed;
    public static bool         s_bShowMessageLog;
    public static bool         s_bShowTornado;
    public static bool         s_bShowCostTornado;
    public static bool         s_bShowEFHistogram;
    public static bool         s_bShowCostHistogram;
    public static bool         s_bIncludeHistogram;
    public static bool         s_bIncludeSCurve;
    public static bool         s_bSummaryTasksKey;
    public static bool         s_bLandscapeReports;
    public static bool         s_bManualScaling;
    public static int          s_nHistogramType;
    public static ReportOptionsDialog.ConfidenceIntervals    s_eConfidenceIntervals;
    public static ReportOptionsDialog.ConfidencePosition      s_eConfidencePosition;
    public static int          s_nSCurveConfidenceInterval;
    public static string       s_sManualScalingString;
    /// <summary>
    /// Percent values, with defaults of 75, 100 and 125; SaveToProject writes them through
    /// EditDialog.PercentToStoredString and SetFromProject parses them back.
    /// </summary>
    public static double       s_dOptimistic;
    public static double       s_dMostLikely;
    public static double       s_dPessimistic;
    public static Sampler.DistributionTypeIndices s_eDistType;
    public static bool         s_bSuppressSummaryTasks;
    public static int          s_nYMarkerInterval;
    public static string       s_sColorString;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Fields not assigned here, such as s_nSensitivityTarget, keep their current values, which are
    /// zero, false or null before any assignment. Any exception is shown to the user and not
    /// rethrown.
    /// </summary>
    public static void SetOptionDefaults()
    {
      try
      {
        s_nVersion              = 0;
        s_nSimulations          = 1000;
        s_bUseFixedSeed         = false;
        s_bShowEFHistogram      = true;
        s_bShowCostHistogram    = false;
        s_bIncludeHistogram     = true;
        s_bIncludeSCurve        = true;
        s_bSummaryTasksKey      = false;
        s_bLandscapeReports     = true;
        s_bManualScaling        = false;
        s_bShowTornado          = false;
        s_bShowCostTornado      = false;
        s_bShowMessageLog       = true;
        s_nHistogramType        = 1;

        s_eConfidenceIntervals  = ReportOptionsDialog.ConfidenceIntervals.TEN_FIFTY_NINETY;
        s_eConfidencePosition   = ReportOptionsDialog.ConfidencePosition.VERTICAL;

        s_dOptimistic           = 75.0;
        s_dMostLikely           = 100.0;
        s_dPessimistic          = 125.0;
        s_eDistType             = Sampler.DistributionTypeIndices.DIST_NORMAL;
        s_bSuppressSummaryTasks = true;
        s_sColorString          = string.Empty;
      }
      catch (Exception exc)
      {
        TopLevelObject.ShowMessage(exc.Message, "Set Option Defaults");
      }
    }

    /// <summary>
    /// Returns false if either argument is null, if the string has fewer than six fields, if the
    /// code field has fewer than three characters, or if parsing throws, in which case the message
    /// is shown. Fields assigned before a failing step keep their new values.
    /// </summary>
    public static bool SetFromProject(Project p_project, MSPDataAccess p_dataAccess)
    {
      if ((p_project == null) || (p_dataAccess == null)) return false;

      try
      {
        DataStrings storedStrings = new DataStrings(p_dataAccess, p_project, true);
        // The stored preference string is comma separated: simulations, three percents, a flag
        // string, a four character code string, the color fields and the sensitivity target.
        string[] pre = storedStrings.m_sPreferences.Split(',');
        
        // Returning here happens before any field is assigned, so a short or empty stored string
        // leaves every option unchanged.
        if (pre.Length < 6) return false;

        // double.Parse uses the current culture, so a stored "75.5" becomes "75,5" where the
        // decimal separator is a comma.
        if (Duration.cDecimalSeparator != '.')
        {
          pre[1] = pre[1].Replace('.', Duration.cDecimalSeparator);
          pre[2] = pre[2].Replace('.', Duration.cDecimalSeparator);
          pre[3] = pre[3].Replace('.', Duration.cDecimalSeparator);
        }
        s_nSimulations  = int.Parse(pre[0]);
        s_dOptimistic   = double.Parse(pre[1]);
        s_dMostLikely   = double.Parse(pre[2]);
        s_dPessimistic  = double.Parse(pre[3]);
        string opts     = pre[4];
        // i is the read position in the flag string. Any character other than 'T' reads as false.
        // Once the string runs out, every later test fails and the remaining flags keep their
        // values, so a shorter string from an older save still loads. The bare i++ steps skip
        // positions that SaveToProject fills with a constant "T". For example, "TTF" sets
        // s_bUseFixedSeed to true, skips position 1 and sets s_bShowEFHistogram to false.
        int i = 0;
        if (opts.Length > i)
          s_bUseFixedSeed = ((opts.ElementAt(i++) == 'T') ? true : false);  // bUseFixedSeed
        if (opts.Length > i)
          i++;  // bUseConvexToApproximateTriangularDistribution
        if (opts.Length > i)
          s_bShowEFHistogram = ((opts.ElementAt(i++) == 'T') ? true : false);
        if (opts.Length > i)
          s_bShowCostHistogram = ((opts.ElementAt(i++) == 'T') ? true : false);
        if (opts.Length > i)
          s_bIncludeHistogram = ((opts.ElementAt(i++) == 'T') ? true : false);
        if (opts.Length > i)
          s_bIncludeSCurve = ((opts.ElementAt(i++) == 'T') ? true : false);
        if (opts.Length > i)
          i++;
        if (opts.Length > i)
          s_bManualScaling = ((opts.ElementAt(i++) == 'T') ? true : false);
        if (opts.Length > i)
          i++;
        if (opts.Length > i)
          s_bSuppressSummaryTasks = ((opts.ElementAt(i++) == 'T') ? true : false);
        if (opts.Length > i)
          s_bLandscapeReports = ((opts.ElementAt(i++) == 'T') ? true : false);
        if (opts.Length > i)
          i++;  // Page Numbers
        if (opts.Length > i)
          i++;  // WBS
        if (opts.Length > i)
          i++;  // Simulations
        if (opts.Length > i)
          i++;  // Graph Options
        if (opts.Length > i)
          i++;  // Schedule Performance Statistics
        if (opts.Length > i)
          i++;  // Table of Contents
        if (opts.Length > i)
          s_bShowTornado = ((opts.ElementAt(i++) == 'T') ? true : false);
        if (opts.Length > i)
          s_bShowCostTornado = ((opts.ElementAt(i++) == 'T') ? true : false);
        if (opts.Length > i)
          s_bShowMessageLog = ((opts.ElementAt(i++) == 'T') ? true : false);

        // Each code character goes through CharToInt, so '1' gives 1 and 'A' gives 10. Any
        // character outside 0 to 9 and A to Z gives -1, and that value is assigned as it is. The
        // fourth code is optional, and s_eDistType keeps its value when it is absent.
        string codes = pre[5];
        if (codes.Length < 3) return false;
        s_nHistogramType        = CharToInt(codes.ElementAt(0));
        s_eConfidenceIntervals  = (ReportOptionsDialog.ConfidenceIntervals)CharToInt(codes.ElementAt(1));
        s_eConfidencePosition   = (ReportOptionsDialog.ConfidencePosition)CharToInt(codes.ElementAt(2));
        if (codes.Length > 3)
          s_eDistType = (Sampler.DistributionTypeIndices)CharToInt(codes.ElementAt(3));
        // The color string may itself contain commas, so every field between the codes and the
        // last one, the sensitivity target, is joined back together.
        if (pre.Length >= 8)
        {
          // For example, with nine fields, pre[6] and pre[7] are rejoined as the color string and
          // pre[8] is the target. With exactly eight fields, pre[6] alone is the color string,
          // even if it is empty. With six or seven fields, neither value changes.
          s_sColorString = string.Join(",", pre, 6, pre.Length - 7);
          s_nSensitivityTarget = int.Parse(pre[pre.Length - 1]);
        }
      }
      catch (Exception exc)
      {
        TopLevelObject.ShowMessage(exc.Message, "Set From Project");
        return false;
      }
      return true;
    }

    /// <summary>
    /// Builds the string in the order SetFromProject reads it. Each skipped reader position gets a
    /// constant "T" so that later flags stay at the same index. This method has no try block, so
    /// exceptions reach the caller.
    /// </summary>
    public static void SaveToProject(Project p_project, MSPDataAccess p_dataAccess)
    {
      if ((p_project == null) || (p_dataAccess == null)) return;

      DataStrings storedStrings = new DataStrings(p_dataAccess, p_project, true);

      // Starting from empty replaces whatever preference string the DataStrings object loaded.
      storedStrings.m_sPreferences = string.Empty;
      storedStrings.m_sPreferences += s_nSimulations.ToString() + ",";
      storedStrings.m_sPreferences += EditDialog.PercentToStoredString(s_dOptimistic) + ",";
      storedStrings.m_sPreferences += EditDialog.PercentToStoredString(s_dMostLikely) + ",";
      storedStrings.m_sPreferences += EditDialog.PercentToStoredString(s_dPessimistic) + ",";
      storedStrings.m_sPreferences += (s_bUseFixedSeed                      ? "T" : "F");
      // Placeholder for flag position 1, which SetFromProject skips.
      storedStrings.m_sPreferences += "T";
      storedStrings.m_sPreferences += (s_bShowEFHistogram                   ? "T" : "F");
      storedStrings.m_sPreferences += (s_bShowCostHistogram                 ? "T" : "F");
      storedStrings.m_sPreferences += (s_bIncludeHistogram                  ? "T" : "F");
      storedStrings.m_sPreferences += (s_bIncludeSCurve                     ? "T" : "F");
      storedStrings.m_sPreferences += "T";
      storedStrings.m_sPreferences += (s_bManualScaling                     ? "T" : "F");
      storedStrings.m_sPreferences += "T";
      storedStrings.m_sPreferences += (s_bSuppressSummaryTasks              ? "T" : "F");
      storedStrings.m_sPreferences += (s_bLandscapeReports                  ? "T" : "F");
      storedStrings.m_sPreferences += "T";  // Page Numbers
      storedStrings.m_sPreferences += "T";  // WBS
      storedStrings.m_sPreferences += "T";  // Simulations
      storedStrings.m_sPreferences += "T";  // Graph Options
      storedStrings.m_sPreferences += "T";  // Schedule Performance Statistics
      storedStrings.m_sPreferences += "T";  // Table of Contents
      storedStrings.m_sPreferences += (s_bShowTornado                       ? "T" : "F");
      storedStrings.m_sPreferences += (s_bShowCostTornado                   ? "T" : "F");
      // The comma closes the flag field, which is field 4 when read.
      storedStrings.m_sPreferences += (s_bShowMessageLog                    ? "T" : "F") + ",";

      // IntToChar gives '?' for a value it cannot encode, and CharToInt reads '?' back as -1.
      string codes            =  IntToChar(s_nHistogramType).ToString()
                              +  IntToChar((int)s_eConfidenceIntervals).ToString()
                              +  IntToChar((int)s_eConfidencePosition).ToString()
                              +  IntToChar((int)s_eDistType).ToString();
      storedStrings.m_sPreferences += codes + ",";

      // This field ends with a comma, so an empty color string still gives a field and the
      // sensitivity target is always the last field.
      storedStrings.m_sPreferences += s_sColorString + ",";
      // The target carries no trailing comma, so it is always the last field, which is where
      // SetFromProject reads it from.
      storedStrings.m_sPreferences += s_nSensitivityTarget.ToString();
      
      storedStrings.SetSummaryDataStrings();
    }

    /// <summary>
    /// Uses character codes. 'A' (65) to 'Z' (90) become 10 to 35, for example 'C' = 67 - 55 = 12.
    /// '0' (48) to '9' (57) become 0 to 9. Lowercase letters and every other character give -1.
    /// </summary>
    public static int CharToInt(char c)
    {
      int i = (int)c;
      if ((i > 64) && (i < 91)) i -= 55;    // Capital letter
      else if ((i > 47) && (i < 58)) i -= 48;   // Numeral
      else return -1;
      return i;
    }

    /// <summary>
    /// Inverse of CharToInt: 0 to 9 map to '0' to '9', and 10 to 35 map to 'A' to 'Z', for example
    /// 12 + 55 = 67 = 'C'. Negative values and values above 36 give '?'.
    /// </summary>
    public static char IntToChar(int i)
    {
      if ((i < 0) || (i > 36))
        return '?';
      else if (i < 10) i += 48;
      else i += 55;
      return (char)i;
    }

    #endregion Methods
  }
}
