using Microsoft.Office.Interop.MSProject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// This class acts as an interface between the virtual data types and MSProject.
    ///
    /// There is only one current instance of the class; Call GetDataAccess to get a pointer
    /// to it.  The actual mapping data is stored in a local mapping file, because there
    /// should be only one set of mapping per installation.
    /// </summary>
    public class MSPDataAccess
    {
        /// <summary>
        /// The instance returned by GetCurrentDataAccess and by most GetDataAccess outcomes; it
        /// starts null, is filled on the first request, and is later replaced by whichever instance
        /// StoreMappings stores.
        /// </summary>
        private static MSPDataAccess s_currentDataAccess;

        /// <summary>
        /// One mapping string per category, indexed by the category's enum value, so position 0 of
        /// DateMappings belongs to DateFields.MEAN_ES. Each character is a custom field number
        /// written by NumberToChar, with '0' meaning unmapped. The setters pad each string with '0'
        /// to at least the enum's count, so indexing by a valid enum value never runs off the end.
        /// </summary>
        private string DateMappings;
        private string DurationMappings;
        private string NumericMappings;
        private string CostMappings;
        private string TextMappings;
        /// <summary>
        /// The three RiskPlus* strings are serialized with the others under the letters X, Y and Z,
        /// but MappingsMatch and the GetChanged/GetNull helpers never look at them.
        /// </summary>
        private string RiskPlusDurationMappings;
        private string RiskPlusNumericMappings;
        private string RiskPlusTextMappings;
        /// <summary>
        /// Cached serialized form "D...,U...,N...,C...,T...,X...,Y...,Z...". ReadMappings fills it
        /// from the file and CreateMappingString rebuilds it from the eight strings.
        /// </summary>
        private string MappingString;
        /// <summary>
        /// Text found after the first ';' in the mapping file, carried through unchanged so
        /// StoreMappings can write it back. It stays null until ReadMappings finds a file; string
        /// concatenation then writes it as nothing.
        /// </summary>
        private string CheckerString;
        /// <summary>
        /// Names of MS Project fields, such as "Text18", that the user declined to overwrite; the
        /// int value is unused. The set exists only between StartBulkUpdate and FinishBulkUpdate,
        /// and while it is null the writers neither skip fields nor remember refusals.
        /// </summary>
        private Dictionary<string, int> mapDontOverwrite;
        /// <summary>
        /// Set once the user accepts the language warning raised by a failed duration write; from
        /// then on this instance writes no duration fields.
        /// </summary>
        private bool bLanguageChanged;

        /// <summary>
        /// Counts of MS Project task custom fields of each kind. Dates form one 30-entry range
        /// (Date1-10, Start1-10, Finish1-10), so date numbers 1 to 30 are encoded as '1' to '9' and
        /// then 'A' to 'U'. For example, 11 is 'B', which the date switches treat as Start1.
        /// </summary>
        public const int DATE_FIELD_COUNT = 10;
        public const int START_FIELD_COUNT = 10;
        public const int FINISH_FIELD_COUNT = 10;
        public const int ALL_DATE_FIELD_COUNT = 30;
        public const int DURN_FIELD_COUNT = 10;
        public const int NUM_FIELD_COUNT = 20;
        public const int COST_FIELD_COUNT = 10;
        public const int TEXT_FIELD_COUNT = 30;
        public const int FLAG_FIELD_COUNT = 20;
        /// <summary>
        /// Mapping file that ReadMappings and StoreMappings keep in TopLevelObject.s_sLocalDir.
        /// </summary>
        public const string MAPPING_FILE_NAME = "FieldMappings.txt";
        /// <summary>
        /// Outcome that GetDataAccess reports alongside the instance it returns.
        /// </summary>
        public enum MappingStatus
        {
            NO_PROJECT,		// no current project, defaults used
            NEW_PROJECT,	// new project, defaults used
            CURRENT,		// current project, old data retained
            OLD,			// old project, old data is old, defaults use new data
            FAILURE			// failure to deal with existing project properly
        };

	    /// <summary>
	    /// Sets the localized placeholder that the duration-format readers and
	    /// GetEquivalentExpectedValueAsString return, and that SetSomeDurationFields treats as a
	    /// request to clear a field.
	    /// </summary>
	    public static void SetLocalNotAvailableString(string p_s)
	    {
            NotAvailableStringLocal = p_s;
	    }

        /// <summary>
        /// Returns the data access object matching the mappings stored in the project, or null on failure.
        /// </summary>
        /// <returns></returns>
        public static MSPDataAccess GetDataAccess(Microsoft.Office.Interop.MSProject.Project p_project, out MappingStatus p_eMappingStatus)
        {
            // Decides which instance a project should use. The shared one is returned when there
            // is no project, no stored mapping, a matching mapping, or a stored string that fails
            // to parse. A new instance built from the project's mapping is returned when that
            // mapping differs and parses.
            try
            {
                // The shared instance is created lazily and is never replaced here. StoreMappings
                // is the only place that swaps it.
                if (s_currentDataAccess == null)
                {
                    s_currentDataAccess = new MSPDataAccess();
                    // If the local mapping file is missing or unreadable, the instance keeps the
                    // compiled-in defaults set by the constructor.
                    s_currentDataAccess.ReadMappings();
                }

                if (p_project == null)
                {
                    p_eMappingStatus = MappingStatus.NO_PROJECT;
                    return s_currentDataAccess;
                }

                // Null means no summary-task text field carries a mapping, so the project is
                // treated as new and gets the installation's mappings.
                string sMappings = FindProjectMappings(p_project);
                if (sMappings == null)
                {
                    p_eMappingStatus = MappingStatus.NEW_PROJECT;
                    return s_currentDataAccess;
                }

                // Only the first five categories take part in this test, so a stored mapping that
                // differs only in its RiskPlus* parts still counts as CURRENT.
                if (s_currentDataAccess.MappingsMatch(sMappings))
                {
                    p_eMappingStatus = MappingStatus.CURRENT;
                    return s_currentDataAccess;
                }

                // The new instance starts from the compiled-in defaults, not from the shared one,
                // and SetMappings lays the stored string over them; this instance is returned but
                // not made shared.
                MSPDataAccess nextDataAccess = new MSPDataAccess();
                if (nextDataAccess.SetMappings(sMappings))
                {
                    p_eMappingStatus = MappingStatus.OLD;
                    return nextDataAccess;
                }

                // SetMappings rejected the string, because it did not split into exactly eight
                // parts or because a part threw. The caller is told FAILURE but still receives the
                // shared instance.
                p_eMappingStatus = MappingStatus.FAILURE;
                return s_currentDataAccess;
            }
            catch (Exception ex)
            {
                // Only this path returns null, so callers must test the result before using it.
                TopLevelObject.ShowMessage(ex.Message, "Get Data Access");
                p_eMappingStatus = MappingStatus.FAILURE;
                return null;
            }
        }

        /// <summary>
        /// Returns the shared data access object, reading the stored mappings on first use.
        /// </summary>
        /// <returns></returns>
        public static MSPDataAccess GetCurrentDataAccess()
        {
            // Same lazy creation as in GetDataAccess: defaults first, then any stored file laid
            // over them.
            if (s_currentDataAccess == null)
            {
                s_currentDataAccess = new MSPDataAccess();
                s_currentDataAccess.ReadMappings();
            }

            return s_currentDataAccess;
        }

        /// <summary>
        /// A fresh instance holding only the compiled-in defaults; it neither reads the mapping
        /// file nor becomes the shared instance.
        /// </summary>
        public static MSPDataAccess GetDefaultDataAccess()
        {
            return new MSPDataAccess();
        }

        private static string FindProjectMappings(Microsoft.Office.Interop.MSProject.Project p_project)
        {
            string s;
            // The instance is used only for its raw field reader, which takes Text numbers
            // directly, so the search ignores how any text field is currently mapped.
            MSPDataAccess mspdaCurrent = GetCurrentDataAccess();

            for (int i = 1; i <= TEXT_FIELD_COUNT; i++)
            {
                // A value such as "FMSRA,x;D...,U...;y" splits on ';' and yields the trimmed
                // second part "D...,U...". A failed read returns "#ERROR", which does not match
                // the prefix, and a match without any ';' is skipped while the search continues.
                s = mspdaCurrent.GetTextField(p_project.ProjectSummaryTask, i);
                if (s.StartsWith("FMSRA,"))
                {
                    string[] saItems = s.Split(';');
                    if (saItems.Count() > 1)
                    {
                        return saItems[1].Trim();
                    }
                }
            }
            // No text field matched, or every match lacked a second ';' part.
            return null;
        }

	    /// <summary>
	    /// Encodes a custom field number as one mapping character: 0-9 become '0'-'9' and 10 upward
	    /// become 'A' onward, so 18 gives 'I' and 30 gives 'U'. No range is checked.
	    /// </summary>
	    public static char NumberToChar( int p_nIndex )
	    {
		    if ( p_nIndex < 10 )
			    return (char) (p_nIndex + '0');
		    return (char) (p_nIndex + 'A' - 10);
	    }

	    /// <summary>
	    /// Inverse of NumberToChar: characters up to '9' are read as digits and the rest count from
	    /// 'A' = 10, so 'K' gives 20.
	    /// </summary>
	    public static int CharToNumber( char p_cIndex )
	    {
		    if ( p_cIndex <= '9' )
			    return p_cIndex - '0';
		    return p_cIndex - 'A' + 10;
	    }

        /// <summary>
        /// Turns an MS Project field name into its mapping character. Date-family names are offset
        /// into the shared 30-field range: "Start2" gives 2 + 10 = 12 = 'C' and "Finish1" gives 1 +
        /// 20 = 21 = 'L'. These tests come first because the generic digit rule below would give
        /// 'C' for "Text12" but '2' for "Start2".
        /// </summary>
        public static char GetMappingCharacter(string p_sMSPField)
        {
            int nIndex;
            if (p_sMSPField.StartsWith("Date"))
            {
                nIndex = int.Parse(p_sMSPField.Substring(4));
                return NumberToChar(nIndex);
            }

            if (p_sMSPField.StartsWith("Start"))
            {
                nIndex = int.Parse(p_sMSPField.Substring(5)) + DATE_FIELD_COUNT;
                return NumberToChar(nIndex);
            }

            if (p_sMSPField.StartsWith("Finish"))
            {
                nIndex = int.Parse(p_sMSPField.Substring(6)) + DATE_FIELD_COUNT + START_FIELD_COUNT;
                return NumberToChar(nIndex);
            }

            // Every other name uses its number without an offset: "Text18" gives 'I' and "Number6"
            // gives '6'. The name must contain its number, because int.Parse reads everything from
            // the first digit to the end.
            int nIndexOfFirstDigit = p_sMSPField.IndexOfAny("0123456789".ToCharArray());
            nIndex = int.Parse(p_sMSPField.Substring(nIndexOfFirstDigit));
            return NumberToChar(nIndex);
        }

        /// <summary>
        /// Display names for the virtual fields, with each array indexed by its category's enum.
        /// They are public static and shared by every instance, and SetSensitivityFieldNames and
        /// SetCostSensitivityFieldNames overwrite some entries at run time.
        /// </summary>
        public static string[] DateUserFieldNames = { "Early Start Expected Value", "Early Finish Expected Value",
														"Late Start Expected Value", "Late Finish Expected Value",
														"Optimistic Project Finish (sensitivity)", "Pessimistic Project Finish (sensitivity)" };
        public static string[] DurationUserFieldNames = { "Early Start Standard Deviation", "Early Finish Standard Deviation",
														"Late Start Standard Deviation", "Late Finish Standard Deviation",
														"Free Slack Expected Value", "Free Slack Standard Deviation",
                                                        "Total Slack Expected Value", "Total Slack Standard Deviation",
                                                        "Merge Point Delay" };
        public static string[] NumericUserFieldNames = { "Percent Active (branching)", "Percent Critical",
														"Sensitivity Index", "Sensitivity Attributable Variance",
														"Cost Sensitivity Attributable Variance" };
        public static string[] CostUserFieldNames = { "Cost Expected Value", "Cost Standard Deviation",
	       "Cost Sensitivity Optimistic", "Cost Sensitivity Pessimistic" };
        public static string[] TextUserFieldNames = { "Full Monte Input Data", "Analysis Log Messages",
														"Early Start Histogram", "Early Finish Histogram",
														"Late Start Histogram", "Late Finish Histogram",
														"Free Slack Histogram", "Total Slack Histogram",
                                                        "Cost Histogram", "Schedule Inspector EVM field" };
        /// <summary>
        /// RiskPlusDurationFields.OPTIMISTIC, EXPECTED and PESSIMISTIC index these names in that
        /// order.
        /// </summary>
        public static string[] RiskPlusDurationUserFieldNames =
	    { "Minimum Remaining Duration", "Most Likely Remaining Duration", "Maximum Remaining Duration" };
        public static string[] RiskPlusNumericUserFieldNames =
	    { "Duration Distribution Curve" };
        public static string[] RiskPlusTextUserFieldNames =
	    { "Branch Definition" };
        /// <summary>
        /// Names for percentile results, which are computed from the histogram text fields rather
        /// than stored in a mapped field of their own.
        /// </summary>
        public static string[] PercentileDateUserFieldNames = { "Early Start Percentile", "Early Finish Percentile",
																"Late Start Percentile", "Late Finish Percentile" };
        public static string[] PercentileDurationUserFieldNames = { "Free Slack Percentile", "Total Slack Percentile" };
        public static string[] PercentileCostUserFieldNames = { "Cost Percentile" };

        /// <summary>
        /// Each value indexes DateMappings and DateUserFieldNames. DATEFIELD_COUNT is 6, the number
        /// of real members, and DATEFIELD_REQD_COUNT of 0 means GetDateFieldObject marks no date
        /// field as required.
        /// </summary>
        public enum DateFields { MEAN_ES, MEAN_EF, MEAN_LS, MEAN_LF,
						  SENS_OPT, SENS_PESS,
						  DATEFIELD_COUNT, DATEFIELD_REQD_COUNT = 0
	    }
        /// <summary>
        /// Nine duration results, so DURNFIELD_COUNT is 9; DURNFIELD_FIRST_NOT_ELAPSED shares the
        /// value 4 with MEAN_FF.
        /// </summary>
        public enum DurationFields { SDEV_ES, SDEV_EF, SDEV_LS, SDEV_LF,
							   MEAN_FF, SDEV_FF, MEAN_TF, SDEV_TF, MERGE_DELAY,
							   DURNFIELD_COUNT, DURNFIELD_REQD_COUNT = 0,
							   DURNFIELD_FIRST_NOT_ELAPSED = MEAN_FF };
        /// <summary>
        /// Five numeric results; NUMFIELD_COUNT is 5 and none is required.
        /// </summary>
        public enum NumericFields { ACTIVE, CRITICAL,
							   SENSITIVITY, SCHED_VARIANCE, COST_VARIANCE,
							   NUMFIELD_COUNT, NUMFIELD_REQD_COUNT = 0 };
        /// <summary>
        /// Four cost results; COSTFIELD_COUNT is 4 and none is required.
        /// </summary>
        public enum CostFields { MEAN_COST, SDEV_COST,
						  SENS_OPT, SENS_PESS,
						  COSTFIELD_COUNT, COSTFIELD_REQD_COUNT = 0
	    };
        /// <summary>
        /// Ten text fields, so TEXTFIELD_COUNT is 10. HIST_FIRST (2) and HIST_COUNT (9, equal to
        /// DCMA_EVM) bound the loop in CountHistogramMappings, which covers HIST_ES through
        /// HIST_COST. TEXTFIELD_REQD_COUNT equals LOG_MESSAGE (1), which makes DURN_DIST the only
        /// required text field.
        /// </summary>
        public enum TextFields { DURN_DIST, LOG_MESSAGE,
						  HIST_ES, HIST_EF, HIST_LS, HIST_LF,
						  HIST_FF, HIST_TF, HIST_COST,
                          DCMA_EVM,
						  TEXTFIELD_COUNT, HIST_COUNT = DCMA_EVM, HIST_FIRST = HIST_ES,
						  TEXTFIELD_REQD_COUNT = LOG_MESSAGE
	    };
        /// <summary>
        /// Three duration inputs; the required count equals the count, so all three are marked
        /// required.
        /// </summary>
        public enum RiskPlusDurationFields { OPTIMISTIC, EXPECTED, PESSIMISTIC,
							  RISKPLUSDURNFIELD_COUNT, RISKPLUSDURNFIELD_REQD_COUNT = RISKPLUSDURNFIELD_COUNT
	    };
        /// <summary>
        /// One numeric input, marked required. FIXED_TYPE has the value 1, the same as
        /// RISKPLUSNUMFIELD_COUNT.
        /// </summary>
        public enum RiskPlusNumericFields { TYPE, RISKPLUSNUMFIELD_COUNT, RISKPLUSNUMFIELD_REQD_COUNT = RISKPLUSNUMFIELD_COUNT, FIXED_TYPE = 1
	    };
        /// <summary>
        /// One text input, not marked required.
        /// </summary>
        public enum RiskPlusTextFields { BRANCHING, RISKPLUSTEXTFIELD_COUNT, RISKPLUSTEXTFIELD_REQD_COUNT = 0
	    };
        /// <summary>
        /// Percentile selectors; each GetPercentile*Field method maps them to the histogram text
        /// field they are computed from.
        /// </summary>
        public enum PercentileDateFields { PERC_ES, PERC_EF, PERC_LS, PERC_LF,
							  PERC_COUNT
	    };
        public enum PercentileDurationFields { PERC_FF, PERC_TF,
							      PERC_COUNT
	    };
        public enum PercentileCostFields { PERC_COST,
							      PERC_COUNT
	    };
        /// <summary>
        /// Per-task input values read through DataStrings in GetInputDataField; IDF_COUNT is 7, the
        /// length of InputDataFieldNames.
        /// </summary>
        public enum InputDataFields
        {
            IDF_DISTRIBUTION,
            IDF_OPTIMISTIC,
            IDF_MOST_LIKELY,
            IDF_PESSIMISTIC,
            IDF_BRANCHING_DATA,
            IDF_CORRELATION_GROUP,
            IDF_CORRELATION_PERCENT,
            IDF_COUNT
        }

        /// <summary>
        /// Placeholders returned for unavailable values. The first is fixed; the Local one can be
        /// replaced through SetLocalNotAvailableString, and the duration-format readers return that
        /// one.
        /// </summary>
        public static string NotAvailableString = "NA";
        public static string NotAvailableStringLocal = "NA";
        public static string[] InputDataFieldNames = { "Duration Distribution Type",
                        "Duration Optimistic", "Duration Most Likely", "Duration Pessimistic",
                        "Branching Data", "Correlation Sources", "Correlation Coefficients (%)" };

        // These strings are the compiled-in characters which correspond to mappings from Virtual
        // Fields to MSP fields.  '1' corresponds to 'Date1', '2' corresponds to 'Date2', and
        // so on, with letters following '9'.  A '0' means no field is mapped to that Virtual Field.
        private static string DefaultDateMappings = "BLCMNO";
        /// <summary>
        /// One character per DurationFields member in order: SDEV_ES through MEAN_TF take Duration3
        /// to Duration9, SDEV_TF ('A') takes Duration10, and MERGE_DELAY takes Duration1.
        /// </summary>
        private static string DefaultDurationMappings = "3456789A1";
        // Numbers are assigned to Number6 through Number10.
        private static string DefaultNumericMappings = "6789A";
        /// <summary>
        /// MEAN_COST through SENS_PESS occupy Cost1 to Cost4.
        /// </summary>
        private static string DefaultCostMappings = "1234";
        /// <summary>
        /// DURN_DIST goes to Text1, LOG_MESSAGE ('I') to Text18, and the seven histograms ('B' to
        /// 'H') to Text11 through Text17; DCMA_EVM ('0') is unmapped.
        /// </summary>
        private static string DefaultTextMappings = "1IBCDEFGH0";

        // RiskPlus mappings
        private static string DefaultRiskPlusDurationMappings = "132";
        private static string DefaultRiskPlusNumericMappings = "1";
        private static string DefaultRiskPlusTextMappings = "8";

        /// <summary>
        /// True when StartBulkUpdateStatic switched calculation from automatic to manual, telling
        /// FinishBulkUpdateStatic to switch it back. Because the flag is static and single, only
        /// one bulk update can be in progress at a time: a nested start finds manual mode and
        /// clears the flag.
        /// </summary>
        private static bool s_bAutoCalcChanged = false;

        /// <summary>
        /// Used by the factory methods; every category starts at its default, padded as the setters
        /// require.
        /// </summary>
        private MSPDataAccess()
        {
	        // This will initialize all mappings to the default values
	        SetDateMappings(DefaultDateMappings);
	        SetDurationMappings(DefaultDurationMappings);
	        SetNumericMappings(DefaultNumericMappings);
	        SetCostMappings(DefaultCostMappings);
	        SetTextMappings(DefaultTextMappings);
            // RiskPlus
	        SetRiskPlusDurationMappings(DefaultRiskPlusDurationMappings);
	        SetRiskPlusNumericMappings(DefaultRiskPlusNumericMappings);
	        SetRiskPlusTextMappings(DefaultRiskPlusTextMappings);
        }

        /// <summary>
        /// Builds an instance from five given main-category strings, each padded by its setter,
        /// while the RiskPlus* strings still come from the defaults. None of the strings may be
        /// null, because the setters read their Length.
        /// </summary>
        public MSPDataAccess(string p_DateMappings, string p_DurationMappings,
			                string p_NumericMappings, string p_CostMappings,
			                string p_TextMappings)
        {
	        // This will initialize all mappings provided, extending the lists if required.
	        SetDateMappings(p_DateMappings);
	        SetDurationMappings(p_DurationMappings);
	        SetNumericMappings(p_NumericMappings);
	        SetCostMappings(p_CostMappings);
	        SetTextMappings(p_TextMappings);
            // RiskPlus
	        SetRiskPlusDurationMappings(DefaultRiskPlusDurationMappings);
	        SetRiskPlusNumericMappings(DefaultRiskPlusNumericMappings);
	        SetRiskPlusTextMappings(DefaultRiskPlusTextMappings);
        }

        /// <summary>
        /// The string is kept as given when it is six or more characters long. Longer strings are
        /// not trimmed, so GetAllDateFields and SetAllDateFields also walk the extra positions. For
        /// example, "BL" becomes "BL0000".
        /// </summary>
        public void SetDateMappings(string p_sMappings)
        {
	        DateMappings = p_sMappings;
	        // append enough zeroes so all fields are accounted for
	        if ( DateMappings.Length < (int)DateFields.DATEFIELD_COUNT )
		        DateMappings += new string('0', (int)DateFields.DATEFIELD_COUNT - DateMappings.Length);
        }

        /// <summary>
        /// Pads to the nine duration results, so "31" becomes "310000000".
        /// </summary>
        public void SetDurationMappings(string p_sMappings)
        {
	        DurationMappings = p_sMappings;
	        // append enough zeroes so all fields are accounted for
	        if ( DurationMappings.Length < (int)DurationFields.DURNFIELD_COUNT )
		        DurationMappings += new string('0', (int)DurationFields.DURNFIELD_COUNT - DurationMappings.Length);
        }

        /// <summary>
        /// Pads to the five numeric results: "6" becomes "60000".
        /// </summary>
        public void SetNumericMappings(string p_sMappings)
        {
	        NumericMappings = p_sMappings;
	        // append enough zeroes so all fields are accounted for
	        if ( NumericMappings.Length < (int)NumericFields.NUMFIELD_COUNT )
		        NumericMappings += new string('0', (int)NumericFields.NUMFIELD_COUNT - NumericMappings.Length);
        }

        /// <summary>
        /// Pads to the four cost results.
        /// </summary>
        public void SetCostMappings(string p_sMappings)
        {
	        CostMappings = p_sMappings;
	        // append enough zeroes so all fields are accounted for
	        if ( CostMappings.Length < (int)CostFields.COSTFIELD_COUNT )
		        CostMappings += new string('0', (int)CostFields.COSTFIELD_COUNT - CostMappings.Length);
        }

        /// <summary>
        /// Pads to the ten text fields, leaving any missing trailing fields unmapped.
        /// </summary>
        public void SetTextMappings(string p_sMappings)
        {
	        TextMappings = p_sMappings;
	        
	        // append enough zeroes so all fields are accounted for
	        if ( TextMappings.Length < (int)TextFields.TEXTFIELD_COUNT )
		        TextMappings += new string('0', (int)TextFields.TEXTFIELD_COUNT - TextMappings.Length);
        }

        // RiskPlus
        public void SetRiskPlusDurationMappings(string p_sMappings)
        {
	        // Pads to three entries; an empty string leaves all three duration inputs unmapped.
	        RiskPlusDurationMappings = p_sMappings;
	        
	        // append enough zeroes so all fields are accounted for
	        if ( RiskPlusDurationMappings.Length < (int)RiskPlusDurationFields.RISKPLUSDURNFIELD_COUNT )
		        RiskPlusDurationMappings += new string('0', (int)RiskPlusDurationFields.RISKPLUSDURNFIELD_COUNT - RiskPlusDurationMappings.Length);
        }

        public void SetRiskPlusNumericMappings(string p_sMappings)
        {
	        // Pads to a single entry, so only an empty string changes length.
	        RiskPlusNumericMappings = p_sMappings;
	        
	        // append enough zeroes so all fields are accounted for
	        if ( RiskPlusNumericMappings.Length < (int)RiskPlusNumericFields.RISKPLUSNUMFIELD_COUNT )
		        RiskPlusNumericMappings += new string('0', (int)RiskPlusNumericFields.RISKPLUSNUMFIELD_COUNT - RiskPlusNumericMappings.Length);
        }

        public void SetRiskPlusTextMappings(string p_sMappings)
        {
	        // Pads to a single entry, like the numeric setter above.
	        RiskPlusTextMappings = p_sMappings;
	        
	        // append enough zeroes so all fields are accounted for
	        if ( RiskPlusTextMappings.Length < (int)RiskPlusTextFields.RISKPLUSTEXTFIELD_COUNT )
		        RiskPlusTextMappings += new string('0', (int)RiskPlusTextFields.RISKPLUSTEXTFIELD_COUNT - RiskPlusTextMappings.Length);
        }

        // This string may have been saved by a different installation, and so the number of fields
        // assigned may not exactly match.  In that case we default to 'Not mapped' for any fields which
        // this installation understands which are not described in the provided string.

	    private bool SetMappings(string p_s)
	    {
            // Applies a serialized mapping string of exactly eight comma-separated parts. A
            // different part count returns false before anything changes; an exception returns
            // false, but parts already applied keep their effect.
            try
            {
		        string []saMappings = p_s.Split(',');
		        if (saMappings.Count() != ( 8 ))
			        return false;

		        // Each part names its category by its first letter, so part order does not matter
		        // and a repeated letter lets the later part win. Each part's result is ignored, so
		        // an empty part or an unknown letter leaves that category as it was.
		        for (int i = 0; i < 8; i++)
			        SetMappingsForOneType(saMappings[i]);

		        return true;
            }
            catch (Exception)
            {
                // The exception is only counted; the caller sees false.
                RenteroTimer.nCountExceptions++;
            }
            return false;
	    }

	    /// <summary>
	    /// The first letter selects the category, matching CreateMappingString: D date, U duration,
	    /// N numeric, C cost, T text, and X, Y, Z for the RiskPlus* duration, numeric and text
	    /// strings. The rest goes to that setter, so "D1B" becomes DateMappings "1B0000".
	    /// </summary>
	    private bool SetMappingsForOneType(string p_s)
	    {
		    // An empty part carries no category letter.
		    if ( p_s.Length < 1 )
			    return false;

		    if ( p_s.ElementAt(0) == 'D' )
		    {
			    SetDateMappings(p_s.Substring(1));
			    return true;
		    }

		    if ( p_s.ElementAt(0) == 'U' )
		    {
			    SetDurationMappings(p_s.Substring(1));
			    return true;
		    }

		    if ( p_s.ElementAt(0) == 'N' )
		    {
			    SetNumericMappings(p_s.Substring(1));
			    return true;
		    }

		    if ( p_s.ElementAt(0) == 'C' )
		    {
			    SetCostMappings(p_s.Substring(1));
			    return true;
		    }

		    if ( p_s.ElementAt(0) == 'T' )
		    {
			    SetTextMappings(p_s.Substring(1));
			    return true;
		    }

		    if ( p_s.ElementAt(0) == 'X' )
		    {
			    SetRiskPlusDurationMappings(p_s.Substring(1));
			    return true;
		    }

		    if ( p_s.ElementAt(0) == 'Y' )
		    {
			    SetRiskPlusNumericMappings(p_s.Substring(1));
			    return true;
		    }

		    if ( p_s.ElementAt(0) == 'Z' )
		    {
			    SetRiskPlusTextMappings(p_s.Substring(1));
			    return true;
		    }
		
		    return false; // not found, ignore
	    }

        /// <summary>
        /// Hands the serialized mappings to a DataStrings built for this instance and the given
        /// project, and calls its SetSummaryDataStrings. MappingUpdater then updates the user field
        /// names for this instance. GetMappingString also refreshes MappingString as a side effect.
        /// </summary>
        public void SaveDataMappings(Microsoft.Office.Interop.MSProject.Project p_project)
        {
	        DataStrings ds = new DataStrings( this, p_project, true );
	        ds.m_sMappings = GetMappingString();
	        ds.SetSummaryDataStrings();

			MappingUpdater.UpdateUserFieldNamesStatic(this);
        }

	    /// <summary>
	    /// Compares the five main categories with ordinal string equality; the RiskPlus* strings
	    /// are not compared. Both sides were padded by the setters, so "BL" and "BL0000" set
	    /// through them compare equal.
	    /// </summary>
	    public bool MappingsMatch(MSPDataAccess p_other)
	    {
		    if ( DateMappings != p_other.DateMappings )
			    return false;
		    if ( DurationMappings != p_other.DurationMappings )
			    return false;
		    if ( NumericMappings != p_other.NumericMappings )
			    return false;
		    if ( CostMappings != p_other.CostMappings )
			    return false;
		    if ( TextMappings != p_other.TextMappings )
			    return false;
		
		    return true;
	    }

	    /// <summary>
	    /// Compares against a serialized string by position. Parts 0 to 4 must be the date,
	    /// duration, numeric, cost and text parts in that order, because only their first character
	    /// is dropped and it is never checked. Parts after the fifth are ignored. The incoming text
	    /// is not padded, so a stored "DBL" does not match DateMappings "BL0000".
	    /// </summary>
	    public bool MappingsMatch(string p_sMappings)
	    {
		    string [] saMappings = p_sMappings.Split(',');
		    int i = 0;
		    // Each test checks that part i exists and is non-empty before calling Substring(1), so
		    // short or empty input returns false instead of throwing; i advances only when the
		    // comparison is reached.
		    if ( saMappings.Length <= i || saMappings[i].Length < 1 || DateMappings != saMappings[i++].Substring(1) )
			    return false;
		    if ( saMappings.Length <= i || saMappings[i].Length < 1 || DurationMappings != saMappings[i++].Substring(1) )
			    return false;
		    if ( saMappings.Length <= i || saMappings[i].Length < 1 || NumericMappings != saMappings[i++].Substring(1) )
			    return false;
		    if ( saMappings.Length <= i || saMappings[i].Length < 1 || CostMappings != saMappings[i++].Substring(1) )
			    return false;
		    if ( saMappings.Length <= i || saMappings[i].Length < 1 || TextMappings != saMappings[i++].Substring(1) )
			    return false;
		
		    return true;
	    }

	    public void ReadMappings()
	    {
		    // There is one mapping file per installation. Its content has the form "<mapping
		    // string>;<checker string>". The checker keeps its own lines in the parameter file, so
		    // the mappings have a file of their own.
		    string sFileName = Path.Combine(TopLevelObject.s_sLocalDir, MAPPING_FILE_NAME);
		    // With no file, the mappings keep whatever they already held, which for a new instance
		    // is the defaults.
		    if ( File.Exists(sFileName) )
		    {
                string contents;
                using (var streamReader = File.OpenRead(sFileName))
                using (TextReader textReader = new StreamReader(streamReader))
                    contents = textReader.ReadToEnd();
                string[] saItems;

        		// "DBL...,U...;xyz" gives MappingString "DBL...,U..." and CheckerString "xyz".
        		// Text after a second ';' is dropped and is not written back by StoreMappings.
        		saItems = contents.Split(';');
        		MappingString = saItems[0];
        		if ( saItems.Length > 1 )
        			CheckerString = saItems[1];
        		else
        			CheckerString = string.Empty;
        		// An empty mapping part keeps the current mappings. SetMappings' result is
        		// ignored, so a malformed file also leaves the defaults in place without any
        		// message.
        		if ( MappingString != null && MappingString.Length > 0 )
        			SetMappings(MappingString);
		    }
	    }

	    /// <summary>
	    /// Saves this instance as the installation's mapping and makes it the shared instance.
	    /// </summary>
	    public void StoreMappings()
	    {
		    // Rebuilt first so the file reflects the current eight strings rather than whatever
		    // ReadMappings loaded.
		    CreateMappingString();
            // Creates the local directory if needed; File.CreateText then replaces any existing
            // file.
            Directory.CreateDirectory(TopLevelObject.s_sLocalDir);
		    string sFileName = Path.Combine(TopLevelObject.s_sLocalDir, MAPPING_FILE_NAME);
		    string s = MappingString + ";" + CheckerString;
            using (TextWriter tw = File.CreateText(sFileName))
            {
			    tw.Write(s);
                tw.Close();
            }
            // From here on, GetCurrentDataAccess returns this object and GetDataAccess compares
            // projects against it.
            s_currentDataAccess = this;
	    }

	    /// <summary>
	    /// Returns the serialized form and leaves it cached in MappingString.
	    /// </summary>
	    public string GetMappingString()
	    {
		    CreateMappingString();
		    return MappingString;
	    }

	    private void CreateMappingString()
	    {
            MappingString = CreateMappingString(
                DateMappings, DurationMappings, NumericMappings, CostMappings, TextMappings,
                RiskPlusDurationMappings, RiskPlusNumericMappings, RiskPlusTextMappings
                );
	    }

        /// <summary>
        /// Joins the eight strings, each after its category letter. With the defaults the result is
        /// "DBLCMNO,U3456789A1,N6789A,C1234,T1IBCDEFGH0,X132,Y1,Z8", which SetMappings splits back
        /// into the same eight parts.
        /// </summary>
        public static string CreateMappingString(
            string p_sDateMappings, string p_sDurationMappings, string p_sNumericMappings,
            string p_sCostMappings, string p_sTextMappings, string p_sRiskPlusDurationMappings,
            string p_sRiskPlusNumericMappings, string p_sRiskPlusTextMappings
            )
        {
            return "D" + p_sDateMappings + ",U" + p_sDurationMappings
                        + ",N" + p_sNumericMappings  + ",C" + p_sCostMappings + ",T" + p_sTextMappings
                        + ",X" + p_sRiskPlusDurationMappings  + ",Y" + p_sRiskPlusNumericMappings
                        + ",Z" + p_sRiskPlusTextMappings;
	    }

        /// <summary>
        /// Explains a failed custom field write and decides whether the caller should clear the
        /// field's lookup or formula and retry. It returns true only when the user answers Yes;
        /// tasks treated as external subproject tasks get an OK-only warning and false.
        /// </summary>
        private bool AskOverwriteQuestion(string p_sField, string p_sValue, string p_sMessage, Task p_task)
	    {
		    // Fallback project name, used when the task's Parent is not a Project or cannot be
		    // read.
		    string sProject = "???";
		    try
		    {
		        object objParent = p_task.Parent;
			    if ( objParent is Project )
			    {
				    Project project = (Project)objParent;
				    sProject = project.Name;
			    }
		    }
		    catch ( Exception )
		    {
		    }

            // The message shows the unique ID reduced modulo SUBPROJECT_OFFSET; IDs at or above
            // the offset are the ones treated below as external subproject tasks.
            int nMPPUID = p_task.UniqueID % TopLevelObject.SUBPROJECT_OFFSET;
		    string sMessage = "Full Monte failed to update field " + p_sField
			    + " on task UID " + nMPPUID.ToString() + " on project " + sProject
			    + " with text value " + p_sValue + ".  Exception message string was \"" + p_sMessage
			    + "\". This is probably because there is a Formula or Lookup attached to this field.";

		    // No is the default button, so pressing Enter declines the overwrite.
		    if ( p_task.UniqueID < TopLevelObject.SUBPROJECT_OFFSET )
            {
                sMessage += "  Do you want to overwrite it?";
			    return (MessageBox.Show(sMessage, "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes);
            }
            else
            {
                sMessage += "  Because this is in an external subproject, it cannot be changed while the main project is open."
                    + "  To fix this you must open the subproject on its own and either run Full Monte analysis or cancel the lookup"
                    + " or formula manually.  No data for this field will be saved to the subproject now.";
			    MessageBox.Show(sMessage, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
	    }

	    /// <summary>
	    /// Removes a formula or lookup from a custom field so a retried write can succeed.
	    /// CustomFieldPropertiesEx sets the attribute to pjFieldAttributeNone and the summary
	    /// calculation to pjCalcNone, leaving the optional arguments missing.
	    /// </summary>
	    private void CancelLookupFormula(PjCustomField p_pjField)
	    {
		    // pjCustomTaskOutlineCode10 is the value the field-enum lookups in this class return
		    // for '0' and unknown characters, so it marks "no field" and is never changed.
		    if ( p_pjField == PjCustomField.pjCustomTaskOutlineCode10 ) // not a Custom field
			    return;

		    Microsoft.Office.Interop.MSProject._MSProject msproj = TopLevelObject.GetApplication();
            msproj.CustomFieldPropertiesEx(p_pjField, PjCustomFieldAttribute.pjFieldAttributeNone, PjSummaryCalc.pjCalcNone, Type.Missing, Type.Missing, Type.Missing);
	    }

 	    /// <summary>
 	    /// True when the virtual field has a non-'0' character; out-of-range values count as
 	    /// unmapped.
 	    /// </summary>
 	    public bool IsDateFieldMapped(DateFields p_eDateField)
	    {
		    if ( (int)p_eDateField < 0 )
			    return false;
		    if ( (int)p_eDateField >= DateMappings.Count() )
			    return false;

		    return ( DateMappings.ElementAt((int)p_eDateField) != '0' );
	    }

	    /// <summary>
	    /// Public date writer: ignores null tasks and out-of-range fields, then either writes the
	    /// date or clears the field.
	    /// </summary>
	    public void SetDateField(Task p_task, DateFields p_eDateField, System.DateTime p_date)
	    {
		    if ( p_task == null )
			    return;
		    if ( (int)p_eDateField < 0 )
			    return;
		    if ( (int)p_eDateField >= DateMappings.Count() )
			    return;

		    // An invalid date clears the field instead of being written
            if (Date.IsValidMSPDate(p_date))
                SetDateField(p_task, DateMappings[(int)p_eDateField], p_date);
            else
                SetDateFieldEmpty(p_task, p_eDateField);
	    }

	    /// <summary>
	    /// Clears by writing string.Empty, which is why the private writer takes object rather than
	    /// DateTime. An unmapped field reaches the writer as '0', and nothing is written.
	    /// </summary>
	    public void SetDateFieldEmpty(Task p_task, DateFields p_eDateField)
	    {
		    if ( p_task == null )
			    return;
		    if ( (int)p_eDateField < 0 )
			    return;
		    if ( (int)p_eDateField >= DateMappings.Count() )
			    return;

		    RenteroTimer.StartSpecialStatic();
		    SetDateField(p_task, DateMappings[(int)p_eDateField], string.Empty);
		    RenteroTimer.EndSpecialStatic();
	    }

	    /// <summary>
	    /// Writes one date custom field chosen by its mapping character, retrying after the user
	    /// agrees to clear the field's lookup or formula. It ends by returning on success or for
	    /// '0', by breaking out after a refusal, or at the final break after an unknown character
	    /// falls through the switch.
	    /// </summary>
	    private void SetDateField(Task p_task, char p_cIndex, object p_date)
	    {
            // The field name, such as "Start1" for 'B', is both the key in mapDontOverwrite and
            // the name shown to the user.
            string s = GetDateFieldMSPString(CharToNumber(p_cIndex));
		    int x;
		    // Skips fields the user already refused during this bulk update, so a single refusal
		    // does not raise a dialog for every task.
		    if ( mapDontOverwrite != null && mapDontOverwrite.TryGetValue(s, out x) == true )
			    return;

		    // Each pass makes one write attempt. A failure followed by Yes clears the lookup or
		    // formula and loops, so a field that still fails asks again.
		    while ( true )
		    {
			    try
			    {
				    switch ( p_cIndex )
				    {
				    case '0':
					    return;
				    case '1':
					    p_task.Date1 = p_date;
					    return;
				    case '2':
					    p_task.Date2 = p_date;
					    return;
				    case '3':
					    p_task.Date3 = p_date;
					    return;
				    case '4':
					    p_task.Date4 = p_date;
					    return;
				    case '5':
					    p_task.Date5 = p_date;
					    return;
				    case '6':
					    p_task.Date6 = p_date;
					    return;
				    case '7':
					    p_task.Date7 = p_date;
					    return;
				    case '8':
					    p_task.Date8 = p_date;
					    return;
				    case '9':
					    p_task.Date9 = p_date;
					    return;
				    case 'A':
					    p_task.Date10 = p_date;
					    return;
				    case 'B':
					    p_task.Start1 = p_date;
					    return;
				    case 'C':
					    p_task.Start2 = p_date;
					    return;
				    case 'D':
					    p_task.Start3 = p_date;
					    return;
				    case 'E':
					    p_task.Start4 = p_date;
					    return;
				    case 'F':
					    p_task.Start5 = p_date;
					    return;
				    case 'G':
					    p_task.Start6 = p_date;
					    return;
				    case 'H':
					    p_task.Start7 = p_date;
					    return;
				    case 'I':
					    p_task.Start8 = p_date;
					    return;
				    case 'J':
					    p_task.Start9 = p_date;
					    return;
				    case 'K':
					    p_task.Start10 = p_date;
					    return;
				    case 'L':
					    p_task.Finish1 = p_date;
					    return;
				    case 'M':
					    p_task.Finish2 = p_date;
					    return;
				    case 'N':
					    p_task.Finish3 = p_date;
					    return;
				    case 'O':
					    p_task.Finish4 = p_date;
					    return;
				    case 'P':
					    p_task.Finish5 = p_date;
					    return;
				    case 'Q':
					    p_task.Finish6 = p_date;
					    return;
				    case 'R':
					    p_task.Finish7 = p_date;
					    return;
				    case 'S':
					    p_task.Finish8 = p_date;
					    return;
				    case 'T':
					    p_task.Finish9 = p_date;
					    return;
				    case 'U':
					    p_task.Finish10 = p_date;
					    return;
				    }
                }
			    catch (Exception ex)
			    {
                    RenteroTimer.nCountExceptions++;
                    // The value shown is the DateTime's text, or an empty string when the write
                    // was clearing the field.
                    if (AskOverwriteQuestion(s, p_date.ToString(), ex.Message, p_task)) // false if we don't want to overwrite
                    {
				        Microsoft.Office.Interop.MSProject._MSProject msproj = TopLevelObject.GetApplication();
				        PjCustomField pjf = GetCustomDateFieldFromChar(p_cIndex);
				        CancelLookupFormula(pjf);
                        continue;
                    }
                    else
                    {
                        // Outside a bulk update the refusal is not remembered, and the next
                        // failing write asks again. Add never meets an existing key, because such
                        // keys returned early at the top.
                        if (mapDontOverwrite != null)
                            mapDontOverwrite.Add(s, 0); // don't check again for this project
                        break;
                    }
			    }

			    break; // success

		    } // end while forever
	    }

	    /// <summary>
	    /// Returns the stored date. A null task or out-of-range field gives default(DateTime). An
	    /// unmapped or unreadable field gives Date.EARLIEST as a DateTime, because the private
	    /// reader returns the "NA" string for those.
	    /// </summary>
	    public DateTime GetDateField(Task p_task, DateFields p_eDateField)
	    {
		    if ( p_task == null )
			    return default(DateTime);
		    if ( (int)p_eDateField < 0 )
			    return default(DateTime);
		    if ( (int)p_eDateField >= DateMappings.Count() )
			    return default(DateTime);

		    return ObjectToDateTime(GetDateField(p_task,DateMappings[(int)p_eDateField]));
	    }

	    /// <summary>
	    /// Out-of-range fields report '0', the same as unmapped ones.
	    /// </summary>
	    public char GetDateFieldMapping(DateFields p_eDateField)
	    {
		    if ( (int)p_eDateField < 0 )
			    return '0';
		    if ( (int)p_eDateField >= DateMappings.Count() )
			    return '0';

		    return DateMappings[(int)p_eDateField];
	    }

	    /// <summary>
	    /// Formats with object.ToString, so a date uses the current culture's default format and an
	    /// unmapped or unreadable field gives "NA".
	    /// </summary>
	    public string GetDateFieldAsString(Task p_task, DateFields p_eDateField)
	    {
		    if ( p_task == null )
			    return NotAvailableString;
		    if ( (int)p_eDateField < 0 )
			    return NotAvailableString;
		    if ( (int)p_eDateField >= DateMappings.Count() )
			    return NotAvailableString;

		    return GetDateField(p_task,DateMappings[(int)p_eDateField]).ToString();
	    }

	    /// <summary>
	    /// Reads by MS Project date number, bypassing the mappings: 12 becomes 'C', which reads
	    /// Start2.
	    /// </summary>
	    public object GetDateField(Task p_task, int p_nIndex)
	    {
		    return GetDateField(p_task,NumberToChar(p_nIndex));
	    }

	    /// <summary>
	    /// Returns the raw property value as an object, or NotAvailableString when the character is
	    /// '0' or unknown, or when the COM read throws.
	    /// </summary>
	    private object GetDateField(Task p_task, char p_cIndex)
	    {
		    try
		    {
			    switch ( p_cIndex )
			    {
			    case '0':
				    return NotAvailableString;
			    case '1':
				    return p_task.Date1;
			    case '2':
				    return p_task.Date2;
			    case '3':
				    return p_task.Date3;
			    case '4':
				    return p_task.Date4;
			    case '5':
				    return p_task.Date5;
			    case '6':
				    return p_task.Date6;
			    case '7':
				    return p_task.Date7;
			    case '8':
				    return p_task.Date8;
			    case '9':
				    return p_task.Date9;
			    case 'A':
				    return p_task.Date10;
			    case 'B':
				    return p_task.Start1;
			    case 'C':
				    return p_task.Start2;
			    case 'D':
				    return p_task.Start3;
			    case 'E':
				    return p_task.Start4;
			    case 'F':
				    return p_task.Start5;
			    case 'G':
				    return p_task.Start6;
			    case 'H':
				    return p_task.Start7;
			    case 'I':
				    return p_task.Start8;
			    case 'J':
				    return p_task.Start9;
			    case 'K':
				    return p_task.Start10;
			    case 'L':
				    return p_task.Finish1;
			    case 'M':
				    return p_task.Finish2;
			    case 'N':
				    return p_task.Finish3;
			    case 'O':
				    return p_task.Finish4;
			    case 'P':
				    return p_task.Finish5;
			    case 'Q':
				    return p_task.Finish6;
			    case 'R':
				    return p_task.Finish7;
			    case 'S':
				    return p_task.Finish8;
			    case 'T':
				    return p_task.Finish9;
			    case 'U':
				    return p_task.Finish10;
			    }
		    }
		    catch ( Exception )
		    {
		    }

		    return NotAvailableString;
	    }

	    /// <summary>
	    /// Static lookup by date number: 21 gives 'L' and so pjCustomTaskFinish1.
	    /// </summary>
	    public static PjCustomField GetDateFieldMSPEnum(int p_nIndex)
	    {
		    return GetDateFieldMSPEnum(NumberToChar(p_nIndex));
	    }

	    /// <summary>
	    /// Maps a date character to MS Project's custom field enum. '0' and unknown characters give
	    /// the pjCustomTaskOutlineCode10 marker, which SetFieldName and CancelLookupFormula treat
	    /// as no field.
	    /// </summary>
	    public static PjCustomField GetDateFieldMSPEnum(char p_cIndex)
	    {
		    switch ( p_cIndex )
		    {
		    case '0':
			    return PjCustomField.pjCustomTaskOutlineCode10;
		    case '1':
			    return PjCustomField.pjCustomTaskDate1;
		    case '2':
			    return PjCustomField.pjCustomTaskDate2;
		    case '3':
			    return PjCustomField.pjCustomTaskDate3;
		    case '4':
			    return PjCustomField.pjCustomTaskDate4;
		    case '5':
			    return PjCustomField.pjCustomTaskDate5;
		    case '6':
			    return PjCustomField.pjCustomTaskDate6;
		    case '7':
			    return PjCustomField.pjCustomTaskDate7;
		    case '8':
			    return PjCustomField.pjCustomTaskDate8;
		    case '9':
			    return PjCustomField.pjCustomTaskDate9;
		    case 'A':
			    return PjCustomField.pjCustomTaskDate10;
		    case 'B':
			    return PjCustomField.pjCustomTaskStart1;
		    case 'C':
			    return PjCustomField.pjCustomTaskStart2;
		    case 'D':
			    return PjCustomField.pjCustomTaskStart3;
		    case 'E':
			    return PjCustomField.pjCustomTaskStart4;
		    case 'F':
			    return PjCustomField.pjCustomTaskStart5;
		    case 'G':
			    return PjCustomField.pjCustomTaskStart6;
		    case 'H':
			    return PjCustomField.pjCustomTaskStart7;
		    case 'I':
			    return PjCustomField.pjCustomTaskStart8;
		    case 'J':
			    return PjCustomField.pjCustomTaskStart9;
		    case 'K':
			    return PjCustomField.pjCustomTaskStart10;
		    case 'L':
			    return PjCustomField.pjCustomTaskFinish1;
		    case 'M':
			    return PjCustomField.pjCustomTaskFinish2;
		    case 'N':
			    return PjCustomField.pjCustomTaskFinish3;
		    case 'O':
			    return PjCustomField.pjCustomTaskFinish4;
		    case 'P':
			    return PjCustomField.pjCustomTaskFinish5;
		    case 'Q':
			    return PjCustomField.pjCustomTaskFinish6;
		    case 'R':
			    return PjCustomField.pjCustomTaskFinish7;
		    case 'S':
			    return PjCustomField.pjCustomTaskFinish8;
		    case 'T':
			    return PjCustomField.pjCustomTaskFinish9;
		    case 'U':
			    return PjCustomField.pjCustomTaskFinish10;
		    }

		    return PjCustomField.pjCustomTaskOutlineCode10;
	    }

        /// <summary>
        /// Any value that is not a DateTime, such as the "NA" string, becomes Date.EARLIEST
        /// converted to a DateTime.
        /// </summary>
        private DateTime ObjectToDateTime(object o)
        {
            if (o is DateTime)
            {
                return (DateTime)o;
            }

            return Date.DateToDateTime(Date.EARLIEST);
        }

	    /// <summary>
	    /// Bounds come from the name array, not the mapping string, so the name is available even
	    /// when the field is unmapped.
	    /// </summary>
	    public string GetDateFieldUserString(DateFields p_eDateField)
	    {
		    if ( (int)p_eDateField < 0 )
			    return string.Empty;
		    if ( (int)p_eDateField >= DateUserFieldNames.Count() )
			    return string.Empty;

		    return DateUserFieldNames[(int)p_eDateField];
	    }

	    /// <summary>
	    /// Converts the mapping character the way CharToNumber does and then applies the date
	    /// offsets: 'L' becomes 21 and so "Finish1". An unmapped field gives
	    /// FieldMappingDialog.s_sNone.
	    /// </summary>
	    public string GetDateFieldMSPString(DateFields p_eDateField)
	    {
		    if ( (int)p_eDateField < 0 )
			    return string.Empty;
		    if ( (int)p_eDateField >= DateMappings.Count() )
			    return string.Empty;

		    int i = DateMappings[(int)p_eDateField];
		    if ( i == '0' )
			    return FieldMappingDialog.s_sNone;

		    if ( i >= 'A' )
			    i -= 'A' - 10;
		    else
			    i -= '0';

		    return GetDateFieldMSPString(i);
	    }

        /// <summary>
        /// Splits the 30 date numbers into three runs: 5 gives "Date5", 15 gives "Start5", 25 gives
        /// "Finish5", and numbers above 30 give an empty string.
        /// </summary>
        public static string GetDateFieldMSPString(int p_nIndex)
        {
            if (p_nIndex <= DATE_FIELD_COUNT)
            {
                return "Date" + p_nIndex.ToString();
            }
            if (p_nIndex <= DATE_FIELD_COUNT + START_FIELD_COUNT)		// p_nIndex <= 20
            {
                return "Start" + (p_nIndex - DATE_FIELD_COUNT).ToString();
            }
            if (p_nIndex <= ALL_DATE_FIELD_COUNT)	// p_nIndex <= 30
            {
                return "Finish" + (p_nIndex - DATE_FIELD_COUNT - START_FIELD_COUNT).ToString();
            }
            return string.Empty;
        }

	    /// <summary>
	    /// Builds prefix plus number for categories whose numbers need no offset: ("Text",
	    /// "1IBCDEFGH0", 1) reads 'I', which is 18, and gives "Text18". Dates have their own
	    /// function because Start and Finish numbers are offset. Out-of-range positions and '0'
	    /// give FieldMappingDialog.s_sNone.
	    /// </summary>
	    private string GetMSPFieldName(string p_sType, string p_sMappings, int p_nIndex)
	    {
		    if ( p_nIndex < 0 )
			    return FieldMappingDialog.s_sNone;
		    if ( p_nIndex >= p_sMappings.Count() )
			    return FieldMappingDialog.s_sNone;

		    int i = p_sMappings[p_nIndex];
		    if ( i == '0' )
			    return FieldMappingDialog.s_sNone;

		    if ( i >= 'A' )
			    i -= 'A' - 10;
		    else
			    i -= '0';

		    return p_sType + i.ToString();
	    }

	    /// <summary>
	    /// Wraps the display name in a DATE UserFieldObject. Because DATEFIELD_REQD_COUNT is 0, no
	    /// date field is marked required.
	    /// </summary>
	    public UserFieldObject GetDateFieldObject(DateFields p_eDateField)
	    {
		    if ( (int)p_eDateField < 0 )
			    return null;
		    if ( (int)p_eDateField >= DateUserFieldNames.Count() )
			    return null;

		    string s = DateUserFieldNames[(int)p_eDateField];
		    bool bRequired = ( (int)p_eDateField < (int)DateFields.DATEFIELD_REQD_COUNT );
		    return new UserFieldObject(s,UserFieldObject.DataTypes.DATE,bRequired);
	    }


	    /// <summary>
	    /// Returns one entry per mapping character, in mapping order: a DateTime for mapped fields
	    /// and "NA" for unmapped ones. SetAllDateFields accepts these entries back unchanged.
	    /// </summary>
	    public object[] GetAllDateFields(Task p_task)
	    {
            object[] oa = new object[DateMappings.Length];

		    for ( int i = 0; i < DateMappings.Length; i++ )
		    {
			    oa[i] = GetDateField(p_task,DateMappings[i]);
		    }
		
		    return oa;
	    }

	    /// <summary>
	    /// Expects at least DateMappings.Length entries, none of them null, since GetType is called
	    /// on each. Values that are not DateTime, such as "NA", are passed through, and for
	    /// unmapped positions the writer returns at '0' without writing.
	    /// </summary>
	    public void SetAllDateFields(Task p_task, object[] p_dates)
	    {
		    for ( int i = 0; i < DateMappings.Length; i++ )
		    {
                // An invalid date clears the field instead of being written
                if (p_dates[i].GetType() == typeof(DateTime) && (Date.IsValidMSPDate((DateTime)p_dates[i]) == false))
                    SetDateField(p_task, DateMappings[i], string.Empty);
                else
				    SetDateField(p_task, DateMappings[i], p_dates[i]);
		    }
	    }

	    /// <summary>
	    /// Unlike GetAllDateFields, this goes through the public reader, so unmapped entries come
	    /// back as Date.EARLIEST as a DateTime rather than "NA".
	    /// </summary>
	    public object[] GetSomeDateFields(Task p_task, List<DateFields> p_list)
	    {
            object[] oa = new object[p_list.Count];

		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    oa[i] = GetDateField(p_task,p_list[i]);
		    }
		
		    return oa;
	    }

	    /// <summary>
	    /// Writes nothing when the two lengths differ. Each list entry must be a valid DateFields
	    /// value, because DateMappings is indexed without a range check.
	    /// </summary>
	    public void SetSomeDateFields(Task p_task, object[] p_dates, List<DateFields> p_list)
	    {
		    if ( p_dates.Length != p_list.Count )
			    return;

		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    // An invalid date clears the field instead of being written
                if (p_dates[i] is DateTime && Date.IsValidMSPDate((DateTime)p_dates[i]) == false)
				    SetDateField(p_task, DateMappings[(int)p_list[i]], string.Empty);
			    else
				    SetDateField(p_task, DateMappings[(int)p_list[i]], p_dates[i]);
		    }
        }

	    public void SetSomeDateFieldsEmpty(Task p_task, List<DateFields> p_list)
	    {
		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    SetDateFieldEmpty(p_task, p_list[i]);
		    }
	    }

	    /// <summary>
	    /// Lists the virtual date fields whose mapping character differs between the two instances.
	    /// Positions missing from either string also count, though the setters' padding prevents
	    /// that for the six defined fields.
	    /// </summary>
	    public List<DateFields> GetChangedDateMappings(MSPDataAccess p_other)
	    {
		    List<DateFields> lstChanged = new List<DateFields>();
		    for ( int i = 0; i < (int)DateFields.DATEFIELD_COUNT; i++ )
		    {
			    if ( i >= DateMappings.Length || i >= p_other.DateMappings.Length || DateMappings[i] != p_other.DateMappings[i] )
				    lstChanged.Add((DateFields)i);
		    }
		    return lstChanged;
	    }

	    /// <summary>
	    /// Lists the virtual fields whose old custom field appears nowhere in this instance's date
	    /// mapping. With old "BLCMNO" and new "BLCMN0", only SENS_PESS, which used 'O', is listed;
	    /// swapping two characters lists nothing, since both fields are still in use.
	    /// </summary>
	    public List<DateFields> GetNullDateMappings(MSPDataAccess p_old)
	    {
		    List<DateFields> lstIgnored = new List<DateFields>();
		    for ( int i = 0; i < (int)DateFields.DATEFIELD_COUNT; i++ )
		    {
			    if ( p_old.DateMappings[i] != '0' && DateMappings.IndexOf(p_old.DateMappings[i]) < 0)
				    lstIgnored.Add((DateFields)i);
		    }
		    return lstIgnored;
	    }

	    /// <summary>
	    /// Same test as IsDateFieldMapped, applied to DurationMappings.
	    /// </summary>
	    public bool IsDurationFieldMapped(DurationFields p_eDurationField)
	    {
		    if ( (int)p_eDurationField < 0 )
			    return false;
		    if ( (int)p_eDurationField >= DurationMappings.Count() )
			    return false;

		    return ( DurationMappings.ElementAt((int)p_eDurationField) != '0' );
	    }

	    /// <summary>
	    /// Takes a duration as text for MS Project to parse; null tasks and out-of-range fields are
	    /// ignored.
	    /// </summary>
	    public void SetDurationField(Task p_task, DurationFields p_eDurationField, string p_sDuration)
	    {
		    if ( p_task == null )
			    return;
		    if ( (int)p_eDurationField < 0 )
			    return;
		    if ( (int)p_eDurationField >= DurationMappings.Count() )
			    return;

		    SetDurationField(p_task, DurationMappings[(int)p_eDurationField], p_sDuration);
	    }

	    /// <summary>
	    /// Clears by writing a single space; SetSomeDurationFields uses this for placeholder
	    /// values.
	    /// </summary>
	    public void SetDurationFieldEmpty(Task p_task, DurationFields p_eDurationField)
	    {
		    SetDurationField(p_task, p_eDurationField, " ");
	    }

	    /// <summary>
	    /// Writes one duration custom field with the same retry-on-consent loop as the date writer.
	    /// It adds a language check that can stop all later duration writes on this instance.
	    /// </summary>
	    private void SetDurationField(Task p_task,char p_cIndex, string p_sDuration)
	    {
		    // A blank string rather than an empty string here, to catch overflow errors
		    // in MSP 2007
		    if ( p_sDuration.Length < 1 )
			    p_sDuration = " ";

		    // 'A' gives 10 and so the key "Duration10".
		    string s = GetDurationFieldMSPString(CharToNumber(p_cIndex));
		    int x;
		    // Once the user has accepted the language message, every later duration write is
		    // skipped for the life of this object. Nothing resets bLanguageChanged.
		    if ( bLanguageChanged || ( mapDontOverwrite != null && mapDontOverwrite.TryGetValue(s, out x) == true ) )
			    return;

		    while ( true )
		    {
			    try
			    {
				    // Durations use only '1' to 'A'; any other character falls out of the switch
				    // to the final break without writing anything.
				    switch ( p_cIndex )
				    {
				    case '0':
					    return;
				    case '1':
					    p_task.Duration1 = p_sDuration;
					    return;
				    case '2':
					    p_task.Duration2 = p_sDuration;
					    return;
				    case '3':
					    p_task.Duration3 = p_sDuration;
					    return;
				    case '4':
					    p_task.Duration4 = p_sDuration;
					    return;
				    case '5':
					    p_task.Duration5 = p_sDuration;
					    return;
				    case '6':
					    p_task.Duration6 = p_sDuration;
					    return;
				    case '7':
					    p_task.Duration7 = p_sDuration;
					    return;
				    case '8':
					    p_task.Duration8 = p_sDuration;
					    return;
				    case '9':
					    p_task.Duration9 = p_sDuration;
					    return;
				    case 'A':
					    p_task.Duration10 = p_sDuration;
					    return;
				    }
			    }
                catch (Exception ex)
                {
                    RenteroTimer.nCountExceptions++;

                    // One message says "Overflow error" if the new string is not in this installation's language.
                    // E.G. "1.5 hours" on an English language installation.  User should be asked to adjust
                    // language setup in local MS Project and retry this calculation
                    if (TopLevelObject.ShowLanguageMessage(string.Empty, "Full Monte failed to update field " + s + " with string value " + p_sDuration + ". Exception message string was " + ex.Message))
                    {
                        bLanguageChanged = true;
                        break;
                    }

                    if (AskOverwriteQuestion(s, p_sDuration, ex.Message, p_task)) // false if we don't want to overwrite
                    {
                        Microsoft.Office.Interop.MSProject._MSProject msproj = TopLevelObject.GetApplication();
                        PjCustomField pjf = GetCustomDurationFieldFromChar(p_cIndex);
                        CancelLookupFormula(pjf);
                        continue;
                    }
                    else
                    {
                        // As in the date writer, the refusal is remembered only during a bulk
                        // update.
                        if (mapDontOverwrite != null)
                            mapDontOverwrite.Add(s, 0); // don't check again for this project
                        break;
                    }
                }

			    break; // success
		    } // end while forever
	    }

	    /// <summary>
	    /// Int32.MinValue marks no value: a null task, an out-of-range or unmapped field, or a
	    /// failed read.
	    /// </summary>
	    public int GetDurationField(Task p_task, DurationFields p_eDurationField)
	    {
		    if ( p_task == null )
			    return Int32.MinValue;
		    if ( (int)p_eDurationField < 0 )
			    return Int32.MinValue;
		    if ( (int)p_eDurationField >= DurationMappings.Count() )
			    return Int32.MinValue;

		    return GetDurationField(p_task,DurationMappings[(int)p_eDurationField]);
	    }

	    public char GetDurationFieldMapping(DurationFields p_eDurationField)
	    {
		    if ( (int)p_eDurationField < 0 )
			    return '0';
		    if ( (int)p_eDurationField >= DurationMappings.Count() )
			    return '0';

		    return DurationMappings[(int)p_eDurationField];
	    }

	    /// <summary>
	    /// Returns the field as MS Project's own text through GetField, or NotAvailableStringLocal
	    /// when there is nothing to read. This path has no try/catch, so a COM error reaches the
	    /// caller.
	    /// </summary>
	    public string GetDurationFieldMSPFormat(Task p_task, DurationFields p_eDurationField)
	    {
		    if ( p_task == null )
			    return NotAvailableStringLocal;
		    if ( (int)p_eDurationField < 0 )
			    return NotAvailableStringLocal;
		    if ( (int)p_eDurationField >= DurationMappings.Count() )
			    return NotAvailableStringLocal;

		    return GetDurationFieldMSPFormat(p_task,DurationMappings[(int)p_eDurationField]);
	    }

	    private string GetDurationFieldMSPFormat(Task p_task, char p_cIndex)
	    {
		    switch ( p_cIndex )
		    {
		    case '0':
			    return NotAvailableStringLocal;
		    case '1':
			    return p_task.GetField(PjField.pjTaskDuration1);
		    case '2':
			    return p_task.GetField(PjField.pjTaskDuration2);
		    case '3':
			    return p_task.GetField(PjField.pjTaskDuration3);
		    case '4':
			    return p_task.GetField(PjField.pjTaskDuration4);
		    case '5':
			    return p_task.GetField(PjField.pjTaskDuration5);
		    case '6':
			    return p_task.GetField(PjField.pjTaskDuration6);
		    case '7':
			    return p_task.GetField(PjField.pjTaskDuration7);
		    case '8':
			    return p_task.GetField(PjField.pjTaskDuration8);
		    case '9':
			    return p_task.GetField(PjField.pjTaskDuration9);
		    case 'A':
			    return p_task.GetField(PjField.pjTaskDuration10);
		    }

		    return NotAvailableStringLocal;
	    }

	    /// <summary>
	    /// Reads by Duration field number, ignoring the mappings: 10 gives 'A' and so Duration10.
	    /// </summary>
	    public int GetDurationField(Task p_task, int p_nIndex)
	    {
		    return GetDurationField(p_task,NumberToChar(p_nIndex));
	    }

	    /// <summary>
	    /// Any exception during the read or the conversion to int is swallowed and gives
	    /// Int32.MinValue, as does '0'.
	    /// </summary>
	    private int GetDurationField(Task p_task, char p_cIndex)
	    {
		    try
		    {
			    switch ( p_cIndex )
			    {
			    case '0':
				    return Int32.MinValue;
			    case '1':
				    return p_task.Duration1;
			    case '2':
				    return p_task.Duration2;
			    case '3':
				    return p_task.Duration3;
			    case '4':
				    return p_task.Duration4;
			    case '5':
				    return p_task.Duration5;
			    case '6':
				    return p_task.Duration6;
			    case '7':
				    return p_task.Duration7;
			    case '8':
				    return p_task.Duration8;
			    case '9':
				    return p_task.Duration9;
			    case 'A':
				    return p_task.Duration10;
			    }
		    }
		    catch ( Exception )
		    {
		    }

		    return Int32.MinValue;
	    }

	    /// <summary>
	    /// Static lookup by Duration number; '0' and unknown characters give the outline-code
	    /// marker.
	    /// </summary>
	    public static PjCustomField GetDurationFieldMSPEnum(int p_nIndex)
	    {
		    return GetDurationFieldMSPEnum(NumberToChar(p_nIndex));
	    }

	    public static PjCustomField GetDurationFieldMSPEnum(char p_cIndex)
	    {
		    switch ( p_cIndex )
		    {
		    case '0':
			    return PjCustomField.pjCustomTaskOutlineCode10;
		    case '1':
			    return PjCustomField.pjCustomTaskDuration1;
		    case '2':
			    return PjCustomField.pjCustomTaskDuration2;
		    case '3':
			    return PjCustomField.pjCustomTaskDuration3;
		    case '4':
			    return PjCustomField.pjCustomTaskDuration4;
		    case '5':
			    return PjCustomField.pjCustomTaskDuration5;
		    case '6':
			    return PjCustomField.pjCustomTaskDuration6;
		    case '7':
			    return PjCustomField.pjCustomTaskDuration7;
		    case '8':
			    return PjCustomField.pjCustomTaskDuration8;
		    case '9':
			    return PjCustomField.pjCustomTaskDuration9;
		    case 'A':
			    return PjCustomField.pjCustomTaskDuration10;
		    }

		    return PjCustomField.pjCustomTaskOutlineCode10;
	    }

	    public string GetDurationFieldUserString(DurationFields p_eDurationField)
	    {
		    if ( (int)p_eDurationField < 0 )
			    return string.Empty;
		    if ( (int)p_eDurationField >= DurationUserFieldNames.Count() )
			    return string.Empty;

		    return DurationUserFieldNames[(int)p_eDurationField];
	    }

        /// <summary>
        /// Converts a Duration number to its field name: 3 gives "Duration3".
        /// </summary>
        public static string GetDurationFieldMSPString(int p_nIndex)
        {
            return "Duration" + p_nIndex;
        }

	    /// <summary>
	    /// Uses the mapping, so with the defaults SDEV_ES gives "Duration3".
	    /// </summary>
	    public string GetDurationFieldMSPString(DurationFields p_eDurationField)
	    {
		    return GetMSPFieldName("Duration",DurationMappings,(int)p_eDurationField);
	    }

	    public UserFieldObject GetDurationFieldObject(DurationFields p_eDurationField)
	    {
		    if ( (int)p_eDurationField < 0 )
			    return null;
		    if ( (int)p_eDurationField >= DurationUserFieldNames.Count() )
			    return null;

		    string s = DurationUserFieldNames[(int)p_eDurationField];
		    bool bRequired = ( (int)p_eDurationField < (int)DurationFields.DURNFIELD_REQD_COUNT );
		    return new UserFieldObject(s,UserFieldObject.DataTypes.DURATION,bRequired);
	    }

	    /// <summary>
	    /// One int per mapping character, with Int32.MinValue for unmapped positions.
	    /// </summary>
	    public int[] GetAllDurationFields(Task p_task)
	    {
            int [] na = new int[DurationMappings.Length];

		    for ( int i = 0; i < DurationMappings.Length; i++ )
		    {
			    na[i] = GetDurationField(p_task,DurationMappings[i]);
		    }
		
		    return na;
	    }

	    /// <summary>
	    /// Returns MS Project's text form rather than the ints of GetAllDurationFields, so the
	    /// result suits SetSomeDurationFields.
	    /// </summary>
	    public string[] GetSomeDurationFields(Task p_task, List<DurationFields> p_list)
	    {
		    string[] sa = new string[p_list.Count];

		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    sa[i] = GetDurationFieldMSPFormat(p_task,p_list[i]);
		    }
		
		    return sa;
	    }

	    /// <summary>
	    /// Either placeholder clears the field with a blank, and any other text is written as
	    /// given. Nothing is written when the lengths differ.
	    /// </summary>
	    public void SetSomeDurationFields(Task p_task, string[] p_durations, List<DurationFields> p_list)
	    {
		    if ( p_durations.Length != p_list.Count )
			    return;

		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    if ( p_durations[i] == NotAvailableString || p_durations[i] == NotAvailableStringLocal )
				    SetDurationFieldEmpty(p_task, p_list[i]);
			    else
				    SetDurationField(p_task, DurationMappings[(int)p_list[i]], p_durations[i]);
		    }
	    }

	    public void SetSomeDurationFieldsEmpty(Task p_task, List<DurationFields> p_list)
	    {
		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    SetDurationFieldEmpty(p_task, p_list[i]);
		    }
	    }

	    /// <summary>
	    /// Same comparison as GetChangedDateMappings, over the nine duration positions.
	    /// </summary>
	    public List<DurationFields> GetChangedDurationMappings(MSPDataAccess p_other)
	    {
		    List<DurationFields> lstChanged = new List<DurationFields>();
		    for ( int i = 0; i < (int)DurationFields.DURNFIELD_COUNT; i++ )
		    {
			    if ( i >= DurationMappings.Length || i >= p_other.DurationMappings.Length || DurationMappings[i] != p_other.DurationMappings[i] )
				    lstChanged.Add((DurationFields)i);
		    }
		    return lstChanged;
	    }

	    /// <summary>
	    /// Same rule as GetNullDateMappings, applied to DurationMappings.
	    /// </summary>
	    public List<DurationFields> GetNullDurationMappings(MSPDataAccess p_old)
	    {
		    List<DurationFields> lstIgnored = new List<DurationFields>();
		    for ( int i = 0; i < (int)DurationFields.DURNFIELD_COUNT; i++ )
		    {
			    if ( p_old.DurationMappings[i] != '0' && DurationMappings.IndexOf(p_old.DurationMappings[i]) < 0)
				    lstIgnored.Add((DurationFields)i);
		    }
		    return lstIgnored;
	    }

	    public bool IsNumericFieldMapped(NumericFields p_eNumericField)
	    {
		    if ( (int)p_eNumericField < 0 )
			    return false;
		    if ( (int)p_eNumericField >= NumericMappings.Count() )
			    return false;

		    return ( NumericMappings.ElementAt((int)p_eNumericField) != '0' );
	    }

	    public void SetNumericField(Task p_task, NumericFields p_eNumericField, double p_dNumber)
	    {
		    if ( p_task == null )
			    return;
		    if ( (int)p_eNumericField < 0 )
			    return;
		    if ( (int)p_eNumericField >= NumericMappings.Count() )
			    return;

		    RenteroTimer.StartSpecialStatic();
		    SetNumericField(p_task, NumericMappings[(int)p_eNumericField], p_dNumber);
		    RenteroTimer.EndSpecialStatic();
	    }

	    /// <summary>
	    /// Writes 0.0, so a cleared number reads back as 0, whereas a cleared cost is written as
	    /// NaN.
	    /// </summary>
	    public void SetNumericFieldEmpty(Task p_task, NumericFields p_eNumericField)
	    {
		    SetNumericField(p_task, p_eNumericField, 0.0);
	    }

	    /// <summary>
	    /// Same retry-on-consent loop as the date writer, for Number1 to Number20 ('1' to 'K'); 'K'
	    /// gives the key "Number20".
	    /// </summary>
	    private void SetNumericField(Task p_task, char p_cIndex, double p_dNumber)
	    {
		    string s = GetNumericFieldMSPString(CharToNumber(p_cIndex));
		    int x;
		    if ( mapDontOverwrite != null && mapDontOverwrite.TryGetValue(s, out x) == true )
			    return;

		    while ( true )
		    {
			    try
			    {
				    switch ( p_cIndex )
				    {
				    case '0':
					    return;
				    case '1':
					    p_task.Number1 = p_dNumber;
					    return;
				    case '2':
					    p_task.Number2 = p_dNumber;
					    return;
				    case '3':
					    p_task.Number3 = p_dNumber;
					    return;
				    case '4':
					    p_task.Number4 = p_dNumber;
					    return;
				    case '5':
					    p_task.Number5 = p_dNumber;
					    return;
				    case '6':
					    p_task.Number6 = p_dNumber;
					    return;
				    case '7':
					    p_task.Number7 = p_dNumber;
					    return;
				    case '8':
					    p_task.Number8 = p_dNumber;
					    return;
				    case '9':
					    p_task.Number9 = p_dNumber;
					    return;
				    case 'A':
					    p_task.Number10 = p_dNumber;
					    return;
				    case 'B':
					    p_task.Number11 = p_dNumber;
					    return;
				    case 'C':
					    p_task.Number12 = p_dNumber;
					    return;
				    case 'D':
					    p_task.Number13 = p_dNumber;
					    return;
				    case 'E':
					    p_task.Number14 = p_dNumber;
					    return;
				    case 'F':
					    p_task.Number15 = p_dNumber;
					    return;
				    case 'G':
					    p_task.Number16 = p_dNumber;
					    return;
				    case 'H':
					    p_task.Number17 = p_dNumber;
					    return;
				    case 'I':
					    p_task.Number18 = p_dNumber;
					    return;
				    case 'J':
					    p_task.Number19 = p_dNumber;
					    return;
				    case 'K':
					    p_task.Number20 = p_dNumber;
					    return;
				    }
                }
			    catch (Exception ex)
			    {
                    RenteroTimer.nCountExceptions++;
                    if (AskOverwriteQuestion(s, p_dNumber.ToString(), ex.Message, p_task)) // false if we don't want to overwrite
                    {
				        Microsoft.Office.Interop.MSProject._MSProject msproj = TopLevelObject.GetApplication();
				        PjCustomField pjf = GetCustomNumericFieldFromChar(p_cIndex);
				        CancelLookupFormula(pjf);
                        continue;
                    }
                    else
                    {
                        if (mapDontOverwrite != null)
                            mapDontOverwrite.Add(s, 0); // don't check again for this project
                        break;
                    }
			    }

			    break; // success

		    } // end while forever
	    }

	    /// <summary>
	    /// double.NaN marks no value: a null task, an out-of-range or unmapped field, or a property
	    /// that did not come back as a double.
	    /// </summary>
	    public double GetNumericField(Task p_task, NumericFields p_eNumericField)
	    {
		    if ( p_task == null )
			    return double.NaN;
		    if ( (int)p_eNumericField < 0 )
			    return double.NaN;
		    if ( (int)p_eNumericField >= NumericMappings.Count() )
			    return double.NaN;

		    return ObjectToDouble(GetNumericField(p_task,NumericMappings[(int)p_eNumericField]));
	    }

	    public char GetNumericFieldMapping(NumericFields p_eNumericField)
	    {
		    if ( (int)p_eNumericField < 0 )
			    return '0';
		    if ( (int)p_eNumericField >= NumericMappings.Count() )
			    return '0';

		    return NumericMappings[(int)p_eNumericField];
	    }

	    /// <summary>
	    /// The explicit '0' test returns "NA"; without it, the NaN from the reader would format as
	    /// "NaN". Mapped values use double.ToString with the current culture.
	    /// </summary>
	    public string GetNumericFieldAsString(Task p_task, NumericFields p_eNumericField)
	    {
		    if ( p_task == null )
			    return NotAvailableString;
		    if ( (int)p_eNumericField < 0 )
			    return NotAvailableString;
		    if ( (int)p_eNumericField >= NumericMappings.Count() )
			    return NotAvailableString;

		    if ( NumericMappings[(int)p_eNumericField] == '0' )
			    return NotAvailableString;

		    return GetNumericField(p_task,NumericMappings[(int)p_eNumericField]).ToString();
	    }

	    /// <summary>
	    /// Reads Number fields by number, ignoring the mappings.
	    /// </summary>
	    public double GetNumericField(Task p_task, int p_nIndex)
	    {
		    return ObjectToDouble(GetNumericField(p_task,NumberToChar(p_nIndex)));
	    }

	    /// <summary>
	    /// Unlike the date, duration, text and cost readers, this one has no try/catch, so a COM
	    /// error reaches the caller.
	    /// </summary>
	    private object GetNumericField(Task p_task, char p_cIndex)
	    {
		    switch ( p_cIndex )
		    {
		    case '0':
			    return double.NaN;
		    case '1':
			    return p_task.Number1;
		    case '2':
			    return p_task.Number2;
		    case '3':
			    return p_task.Number3;
		    case '4':
			    return p_task.Number4;
		    case '5':
			    return p_task.Number5;
		    case '6':
			    return p_task.Number6;
		    case '7':
			    return p_task.Number7;
		    case '8':
			    return p_task.Number8;
		    case '9':
			    return p_task.Number9;
		    case 'A':
			    return p_task.Number10;
		    case 'B':
			    return p_task.Number11;
		    case 'C':
			    return p_task.Number12;
		    case 'D':
			    return p_task.Number13;
		    case 'E':
			    return p_task.Number14;
		    case 'F':
			    return p_task.Number15;
		    case 'G':
			    return p_task.Number16;
		    case 'H':
			    return p_task.Number17;
		    case 'I':
			    return p_task.Number18;
		    case 'J':
			    return p_task.Number19;
		    case 'K':
			    return p_task.Number20;
		    }

		    return double.NaN;
	    }

	    public static PjCustomField GetNumericFieldMSPEnum(int p_nIndex)
	    {
		    return GetNumericFieldMSPEnum(NumberToChar(p_nIndex));
	    }

	    /// <summary>
	    /// '0' and unknown characters give the outline-code marker; '1' to 'K' give Number1 to
	    /// Number20.
	    /// </summary>
	    public static PjCustomField GetNumericFieldMSPEnum(char p_cIndex)
	    {
		    switch ( p_cIndex )
		    {
		    case '0':
			    return PjCustomField.pjCustomTaskOutlineCode10;
		    case '1':
			    return PjCustomField.pjCustomTaskNumber1;
		    case '2':
			    return PjCustomField.pjCustomTaskNumber2;
		    case '3':
			    return PjCustomField.pjCustomTaskNumber3;
		    case '4':
			    return PjCustomField.pjCustomTaskNumber4;
		    case '5':
			    return PjCustomField.pjCustomTaskNumber5;
		    case '6':
			    return PjCustomField.pjCustomTaskNumber6;
		    case '7':
			    return PjCustomField.pjCustomTaskNumber7;
		    case '8':
			    return PjCustomField.pjCustomTaskNumber8;
		    case '9':
			    return PjCustomField.pjCustomTaskNumber9;
		    case 'A':
			    return PjCustomField.pjCustomTaskNumber10;
		    case 'B':
			    return PjCustomField.pjCustomTaskNumber11;
		    case 'C':
			    return PjCustomField.pjCustomTaskNumber12;
		    case 'D':
			    return PjCustomField.pjCustomTaskNumber13;
		    case 'E':
			    return PjCustomField.pjCustomTaskNumber14;
		    case 'F':
			    return PjCustomField.pjCustomTaskNumber15;
		    case 'G':
			    return PjCustomField.pjCustomTaskNumber16;
		    case 'H':
			    return PjCustomField.pjCustomTaskNumber17;
		    case 'I':
			    return PjCustomField.pjCustomTaskNumber18;
		    case 'J':
			    return PjCustomField.pjCustomTaskNumber19;
		    case 'K':
			    return PjCustomField.pjCustomTaskNumber20;
		    }

		    return PjCustomField.pjCustomTaskOutlineCode10;
	    }

	    public string GetNumericFieldUserString(NumericFields p_eNumericField)
	    {
		    if ( (int)p_eNumericField < 0 )
			    return string.Empty;
		    if ( (int)p_eNumericField >= NumericUserFieldNames.Count() )
			    return string.Empty;

		    return NumericUserFieldNames[(int)p_eNumericField];
	    }

        /// <summary>
        /// Converts a Number field number to its name: 6 gives "Number6".
        /// </summary>
        public static string GetNumericFieldMSPString(int p_nIndex)
        {
            return "Number" + p_nIndex;
        }

	    /// <summary>
	    /// With the defaults, ACTIVE maps to '6' and so gives "Number6".
	    /// </summary>
	    public string GetNumericFieldMSPString(NumericFields p_eNumericField)
	    {
		    return GetMSPFieldName("Number",NumericMappings,(int)p_eNumericField);
	    }

	    public UserFieldObject GetNumericFieldObject(NumericFields p_eNumericField)
	    {
		    if ( (int)p_eNumericField < 0 )
			    return null;
		    if ( (int)p_eNumericField >= NumericUserFieldNames.Count() )
			    return null;

		    string s = NumericUserFieldNames[(int)p_eNumericField];
		    bool bRequired = ( (int)p_eNumericField < (int)NumericFields.NUMFIELD_REQD_COUNT );
		    return new UserFieldObject(s,UserFieldObject.DataTypes.NUMERIC,bRequired);
	    }

	    /// <summary>
	    /// NaN marks unmapped positions.
	    /// </summary>
	    public double[] GetAllNumericFields(Task p_task)
	    {
            double [] na = new double[NumericMappings.Length];

		    for ( int i = 0; i < NumericMappings.Length; i++ )
		    {
			    na[i] = ObjectToDouble(GetNumericField(p_task,NumericMappings[i]));
		    }
		
		    return na;
	    }

	    /// <summary>
	    /// Expects at least NumericMappings.Length values; the writer skips unmapped positions.
	    /// </summary>
	    public void SetAllNumericFields(Task p_task, double[] p_Numerics)
	    {
		    for ( int i = 0; i < NumericMappings.Length; i++ )
		    {
			    SetNumericField(p_task, NumericMappings[i], p_Numerics[i]);
		    }
	    }

	    public double[] GetSomeNumericFields(Task p_task, List<NumericFields> p_list)
	    {
            double [] na = new double[p_list.Count];

		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    na[i] = GetNumericField(p_task,p_list[i]);
		    }
		
		    return na;
	    }

	    /// <summary>
	    /// Writes nothing when the lengths differ; list entries must be valid NumericFields values.
	    /// </summary>
	    public void SetSomeNumericFields(Task p_task, double[] p_numbers, List<NumericFields> p_list)
	    {
		    if ( p_numbers.Length != p_list.Count )
			    return;

		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    SetNumericField(p_task, NumericMappings[(int)p_list[i]], p_numbers[i]);
		    }
	    }

	    public void SetSomeNumericFieldsEmpty(Task p_task, List<NumericFields> p_list)
	    {
		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    SetNumericFieldEmpty(p_task, p_list[i]);
		    }
	    }

	    /// <summary>
	    /// Position-by-position comparison over the five numeric fields.
	    /// </summary>
	    public List<NumericFields> GetChangedNumericMappings(MSPDataAccess p_other)
	    {
		    List<NumericFields> lstChanged = new List<NumericFields>();
		    for ( int i = 0; i < (int)NumericFields.NUMFIELD_COUNT; i++ )
		    {
			    if ( i >= NumericMappings.Length || i >= p_other.NumericMappings.Length || NumericMappings[i] != p_other.NumericMappings[i] )
				    lstChanged.Add((NumericFields)i);
		    }
		    return lstChanged;
	    }

	    /// <summary>
	    /// Same rule as GetNullDateMappings, applied to NumericMappings.
	    /// </summary>
	    public List<NumericFields> GetNullNumericMappings(MSPDataAccess p_old)
	    {
		    List<NumericFields> lstIgnored = new List<NumericFields>();
		    for ( int i = 0; i < (int)NumericFields.NUMFIELD_COUNT; i++ )
		    {
			    if ( p_old.NumericMappings[i] != '0' && NumericMappings.IndexOf(p_old.NumericMappings[i]) < 0)
				    lstIgnored.Add((NumericFields)i);
		    }
		    return lstIgnored;
	    }

	    public bool IsTextFieldMapped(TextFields p_eTextField)
	    {
		    if ( (int)p_eTextField < 0 )
			    return false;
		    if ( (int)p_eTextField >= TextMappings.Count() )
			    return false;

		    return ( TextMappings.ElementAt((int)p_eTextField) != '0' );
	    }

	    /// <summary>
	    /// Returns false for a null task, an out-of-range field, or when the writer skips the field
	    /// or the user refuses; an unmapped field counts as success.
	    /// </summary>
	    public bool SetTextField(Task p_task, TextFields p_eTextField, string p_sText)
	    {
		    if ( p_task == null )
			    return false;
		    if ( (int)p_eTextField < 0 )
			    return false;
		    if ( (int)p_eTextField >= TextMappings.Count() )
			    return false;

		    RenteroTimer.StartSpecialStatic();
		    bool b = SetTextField(p_task, TextMappings[(int)p_eTextField], p_sText);
		    RenteroTimer.EndSpecialStatic();
		    return b;
	    }

	    /// <summary>
	    /// Writes one Text field with the retry-on-consent loop. Unlike the other writers it
	    /// reports the outcome, and a refusal returns false directly instead of breaking out.
	    /// </summary>
	    private bool SetTextField(Task p_task ,char p_cIndex, string p_sText)
	    {
		    string s = GetTextFieldMSPString(CharToNumber(p_cIndex));

		    // Caps text at 255 characters: a 300-character value becomes its first 252 characters
		    // plus "...", exactly 255.
		    if ( p_sText.Length > 255 )
			    p_sText = p_sText.Substring(0,252) + "...";

		    int x;
		    // A field refused earlier in this bulk update is reported as not written.
		    if ( mapDontOverwrite != null && mapDontOverwrite.TryGetValue(s, out x) == true )
			    return false;

		    while ( true )
		    {
			    try
			    {
				    // '1' to 'U' cover Text1 to Text30; other characters fall through to the break
				    // and are reported as written.
				    switch ( p_cIndex )
				    {
				    case '0':
					    return true;
				    case '1':
					    p_task.Text1 = p_sText;
					    return true;
				    case '2':
					    p_task.Text2 = p_sText;
					    return true;
				    case '3':
					    p_task.Text3 = p_sText;
					    return true;
				    case '4':
					    p_task.Text4 = p_sText;
					    return true;
				    case '5':
					    p_task.Text5 = p_sText;
					    return true;
				    case '6':
					    p_task.Text6 = p_sText;
					    return true;
				    case '7':
					    p_task.Text7 = p_sText;
					    return true;
				    case '8':
					    p_task.Text8 = p_sText;
					    return true;
				    case '9':
					    p_task.Text9 = p_sText;
					    return true;
				    case 'A':
					    p_task.Text10 = p_sText;
					    return true;
				    case 'B':
					    p_task.Text11 = p_sText;
					    return true;
				    case 'C':
					    p_task.Text12 = p_sText;
					    return true;
				    case 'D':
					    p_task.Text13 = p_sText;
					    return true;
				    case 'E':
					    p_task.Text14 = p_sText;
					    return true;
				    case 'F':
					    p_task.Text15 = p_sText;
					    return true;
				    case 'G':
					    p_task.Text16 = p_sText;
					    return true;
				    case 'H':
					    p_task.Text17 = p_sText;
					    return true;
				    case 'I':
					    p_task.Text18 = p_sText;
					    return true;
				    case 'J':
					    p_task.Text19 = p_sText;
					    return true;
				    case 'K':
					    p_task.Text20 = p_sText;
					    return true;
				    case 'L':
					    p_task.Text21 = p_sText;
					    return true;
				    case 'M':
					    p_task.Text22 = p_sText;
					    return true;
				    case 'N':
					    p_task.Text23 = p_sText;
					    return true;
				    case 'O':
					    p_task.Text24 = p_sText;
					    return true;
				    case 'P':
					    p_task.Text25 = p_sText;
					    return true;
				    case 'Q':
					    p_task.Text26 = p_sText;
					    return true;
				    case 'R':
					    p_task.Text27 = p_sText;
					    return true;
				    case 'S':
					    p_task.Text28 = p_sText;
					    return true;
				    case 'T':
					    p_task.Text29 = p_sText;
					    return true;
				    case 'U':
					    p_task.Text30 = p_sText;
					    return true;
				    }
			    }
                catch (Exception ex)
			    {
                    RenteroTimer.nCountExceptions++;

                    if (AskOverwriteQuestion(s, p_sText, ex.Message, p_task)) // false if we don't want to overwrite
                    {
				        Microsoft.Office.Interop.MSProject._MSProject msproj = TopLevelObject.GetApplication();
				        PjCustomField pjf = GetCustomTextFieldFromChar(p_cIndex);
				        CancelLookupFormula(pjf);
                        continue;
                    }
                    else
                    {
                        if (mapDontOverwrite != null)
                            mapDontOverwrite.Add(s, 0); // don't check again for this project
                        return false;
                    }
			    }

			    break; // success
		    } // end while forever

		    // Reached only after an unknown character fell out of the switch.
		    return true;
	    }

	    /// <summary>
	    /// Writes by Text number, ignoring the mappings, and discards the result.
	    /// </summary>
	    public void SetTextField(Task p_task, int p_nIndex, string p_sText)
	    {
		    SetTextField(p_task, NumberToChar(p_nIndex), p_sText);
	    }

	    /// <summary>
	    /// Returns an empty string for a null task or an out-of-range field, and "#ERROR" when the
	    /// read throws.
	    /// </summary>
	    public string GetTextField(Task p_task, TextFields p_eTextField)
	    {
		    if ( p_task == null )
			    return string.Empty;
		    if ( (int)p_eTextField < 0 )
			    return string.Empty;
		    if ( (int)p_eTextField >= TextMappings.Count() )
			    return string.Empty;

		    return GetTextField(p_task,TextMappings[(int)p_eTextField]);
	    }

	    public char GetTextFieldMapping(TextFields p_eTextField)
	    {
		    if ( (int)p_eTextField < 0 )
			    return '0';
		    if ( (int)p_eTextField >= TextMappings.Count() )
			    return '0';

		    return TextMappings[(int)p_eTextField];
	    }

	    /// <summary>
	    /// Reads by Text number; FindProjectMappings uses it to scan all thirty fields.
	    /// </summary>
	    public string GetTextField(Task p_task, int p_nIndex)
	    {
		    return GetTextField(p_task,NumberToChar(p_nIndex));
	    }

	    /// <summary>
	    /// Unmapped and unknown characters give an empty string; only an exception during the read
	    /// leads to "#ERROR".
	    /// </summary>
	    private string GetTextField(Task p_task, char p_cIndex)
	    {
		    try
		    {
			    switch ( p_cIndex )
			    {
			    case '0':
				    return string.Empty;
			    case '1':
				    return p_task.Text1;
			    case '2':
				    return p_task.Text2;
			    case '3':
				    return p_task.Text3;
			    case '4':
				    return p_task.Text4;
			    case '5':
				    return p_task.Text5;
			    case '6':
				    return p_task.Text6;
			    case '7':
				    return p_task.Text7;
			    case '8':
				    return p_task.Text8;
			    case '9':
				    return p_task.Text9;
			    case 'A':
				    return p_task.Text10;
			    case 'B':
				    return p_task.Text11;
			    case 'C':
				    return p_task.Text12;
			    case 'D':
				    return p_task.Text13;
			    case 'E':
				    return p_task.Text14;
			    case 'F':
				    return p_task.Text15;
			    case 'G':
				    return p_task.Text16;
			    case 'H':
				    return p_task.Text17;
			    case 'I':
				    return p_task.Text18;
			    case 'J':
				    return p_task.Text19;
			    case 'K':
				    return p_task.Text20;
			    case 'L':
				    return p_task.Text21;
			    case 'M':
				    return p_task.Text22;
			    case 'N':
				    return p_task.Text23;
			    case 'O':
				    return p_task.Text24;
			    case 'P':
				    return p_task.Text25;
			    case 'Q':
				    return p_task.Text26;
			    case 'R':
				    return p_task.Text27;
			    case 'S':
				    return p_task.Text28;
			    case 'T':
				    return p_task.Text29;
			    case 'U':
				    return p_task.Text30;
			    default:
				    return string.Empty;
			    }
		    }
		    catch ( Exception )
		    {
            }

		    return "#ERROR";
	    }

	    public static PjCustomField GetTextFieldMSPEnum(int p_nIndex)
	    {
		    return GetTextFieldMSPEnum(NumberToChar(p_nIndex));
	    }

	    /// <summary>
	    /// '0' and unknown characters give the outline-code marker; '1' to 'U' give Text1 to
	    /// Text30.
	    /// </summary>
	    public static PjCustomField GetTextFieldMSPEnum(char p_cIndex)
	    {
		    switch ( p_cIndex )
		    {
		    case '0':
			    return PjCustomField.pjCustomTaskOutlineCode10;
		    case '1':
			    return PjCustomField.pjCustomTaskText1;
		    case '2':
			    return PjCustomField.pjCustomTaskText2;
		    case '3':
			    return PjCustomField.pjCustomTaskText3;
		    case '4':
			    return PjCustomField.pjCustomTaskText4;
		    case '5':
			    return PjCustomField.pjCustomTaskText5;
		    case '6':
			    return PjCustomField.pjCustomTaskText6;
		    case '7':
			    return PjCustomField.pjCustomTaskText7;
		    case '8':
			    return PjCustomField.pjCustomTaskText8;
		    case '9':
			    return PjCustomField.pjCustomTaskText9;
		    case 'A':
			    return PjCustomField.pjCustomTaskText10;
		    case 'B':
			    return PjCustomField.pjCustomTaskText11;
		    case 'C':
			    return PjCustomField.pjCustomTaskText12;
		    case 'D':
			    return PjCustomField.pjCustomTaskText13;
		    case 'E':
			    return PjCustomField.pjCustomTaskText14;
		    case 'F':
			    return PjCustomField.pjCustomTaskText15;
		    case 'G':
			    return PjCustomField.pjCustomTaskText16;
		    case 'H':
			    return PjCustomField.pjCustomTaskText17;
		    case 'I':
			    return PjCustomField.pjCustomTaskText18;
		    case 'J':
			    return PjCustomField.pjCustomTaskText19;
		    case 'K':
			    return PjCustomField.pjCustomTaskText20;
		    case 'L':
			    return PjCustomField.pjCustomTaskText21;
		    case 'M':
			    return PjCustomField.pjCustomTaskText22;
		    case 'N':
			    return PjCustomField.pjCustomTaskText23;
		    case 'O':
			    return PjCustomField.pjCustomTaskText24;
		    case 'P':
			    return PjCustomField.pjCustomTaskText25;
		    case 'Q':
			    return PjCustomField.pjCustomTaskText26;
		    case 'R':
			    return PjCustomField.pjCustomTaskText27;
		    case 'S':
			    return PjCustomField.pjCustomTaskText28;
		    case 'T':
			    return PjCustomField.pjCustomTaskText29;
		    case 'U':
			    return PjCustomField.pjCustomTaskText30;
		    }

		    return PjCustomField.pjCustomTaskOutlineCode10;
	    }

	    public string GetTextFieldUserString(TextFields p_eTextField)
	    {
		    if ( (int)p_eTextField < 0 )
			    return string.Empty;
		    if ( (int)p_eTextField >= TextUserFieldNames.Count() )
			    return string.Empty;

		    return TextUserFieldNames[(int)p_eTextField];
	    }

        /// <summary>
        /// Converts a Text field number to its name: 18 gives "Text18".
        /// </summary>
        public static string GetTextFieldMSPString(int p_nIndex)
        {
            return "Text" + p_nIndex;
        }

	    /// <summary>
	    /// With the defaults, LOG_MESSAGE maps to 'I' and so gives "Text18".
	    /// </summary>
	    public string GetTextFieldMSPString(TextFields p_eTextField)
	    {
		    return GetMSPFieldName("Text",TextMappings,(int)p_eTextField);
	    }

	    /// <summary>
	    /// TEXTFIELD_REQD_COUNT is 1, so only DURN_DIST is marked required.
	    /// </summary>
	    public UserFieldObject GetTextFieldObject(TextFields p_eTextField)
	    {
		    if ( (int)p_eTextField < 0 )
			    return null;
		    if ( (int)p_eTextField >= TextUserFieldNames.Count() )
			    return null;

		    string s = TextUserFieldNames[(int)p_eTextField];
		    bool bRequired = ( (int)p_eTextField < (int)TextFields.TEXTFIELD_REQD_COUNT );
		    return new UserFieldObject(s,UserFieldObject.DataTypes.TEXT,bRequired);
	    }

	    /// <summary>
	    /// One string per mapping character; unmapped positions come back empty.
	    /// </summary>
	    public string[] GetAllTextFields(Task p_task)
	    {
		    string[] sa = new string[TextMappings.Length];

		    for ( int i = 0; i < TextMappings.Length; i++ )
		    {
			    sa[i] = GetTextField(p_task,TextMappings[i]);
		    }
		
		    return sa;
	    }

	    /// <summary>
	    /// Writes only as many fields as both arrays hold, so a short input array leaves the
	    /// remaining fields untouched.
	    /// </summary>
	    public void SetAllTextFields(Task p_task, string[] p_Texts)
	    {
		    int n = TextMappings.Length;
		    if ( n > p_Texts.Length )
			    n = p_Texts.Length;

		    for ( int i = 0; i < n; i++ )
		    {
			    SetTextField(p_task, TextMappings[i], p_Texts[i]);
		    }
	    }

	    public string[] GetSomeTextFields(Task p_task, List<TextFields> p_list)
	    {
		    string[] sa = new string[p_list.Count];

		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    sa[i] = GetTextField(p_task,p_list[i]);
		    }
		
		    return sa;
	    }

	    /// <summary>
	    /// Writes nothing when the lengths differ; the result of each individual write is ignored.
	    /// </summary>
	    public void SetSomeTextFields(Task p_task, string[] p_texts, List<TextFields> p_list)
	    {
		    if ( p_texts.Length != p_list.Count )
			    return;

		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    SetTextField(p_task, TextMappings[(int)p_list[i]], p_texts[i]);
		    }
	    }

	    /// <summary>
	    /// Clears each listed field through SetTextFieldEmpty, which writes an empty string.
	    /// </summary>
	    public void SetSomeTextFieldsEmpty(Task p_task, List<TextFields> p_list)
	    {
		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    SetTextFieldEmpty(p_task, p_list[i]);
		    }
	    }

	    /// <summary>
	    /// Position-by-position comparison over the ten text fields.
	    /// </summary>
	    public List<TextFields> GetChangedTextMappings(MSPDataAccess p_other)
	    {
		    List<TextFields> lstChanged = new List<TextFields>();
		    for ( int i = 0; i < (int)TextFields.TEXTFIELD_COUNT; i++ )
		    {
			    if ( i >= TextMappings.Length || i >= p_other.TextMappings.Length || TextMappings[i] != p_other.TextMappings[i] )
				    lstChanged.Add((TextFields)i);
		    }
		    return lstChanged;
	    }

	    /// <summary>
	    /// Same rule as GetNullDateMappings, applied to TextMappings.
	    /// </summary>
	    public List<TextFields> GetNullTextMappings(MSPDataAccess p_old)
	    {
		    List<TextFields> lstIgnored = new List<TextFields>();
		    for ( int i = 0; i < (int)TextFields.TEXTFIELD_COUNT; i++ )
		    {
			    if ( p_old.TextMappings[i] != '0' && TextMappings.IndexOf(p_old.TextMappings[i]) < 0)
				    lstIgnored.Add((TextFields)i);
		    }
		    return lstIgnored;
	    }

        /// <summary>
        /// Goes through the public writer, so null tasks and out-of-range fields are ignored.
        /// </summary>
        public void SetTextFieldEmpty(Task p_task, TextFields p_eTextField)
        {
            SetTextField(p_task, p_eTextField, string.Empty);
        }

	    public bool IsCostFieldMapped(CostFields p_eCostField)
	    {
		    if ( (int)p_eCostField < 0 )
			    return false;
		    if ( (int)p_eCostField >= CostMappings.Count() )
			    return false;

		    return ( CostMappings.ElementAt((int)p_eCostField) != '0' );
	    }

	    public void SetCostField(Task p_task, CostFields p_eCostField, double p_dCost)
	    {
		    if ( p_task == null )
			    return;
		    if ( (int)p_eCostField < 0 )
			    return;
		    if ( (int)p_eCostField >= CostMappings.Count() )
			    return;

		    RenteroTimer.StartSpecialStatic();
		    SetCostField(p_task, CostMappings[(int)p_eCostField], p_dCost);
		    RenteroTimer.EndSpecialStatic();
	    }

	    /// <summary>
	    /// Clears by writing NaN, so a cleared cost differs from a cleared number, which gets 0.0.
	    /// </summary>
	    public void SetCostFieldEmpty(Task p_task, CostFields p_eCostField)
	    {
		    if ( p_task == null )
			    return;
		    if ( (int)p_eCostField < 0 )
			    return;
		    if ( (int)p_eCostField >= CostMappings.Count() )
			    return;

		    RenteroTimer.StartSpecialStatic();
		    SetCostField(p_task, CostMappings[(int)p_eCostField], double.NaN);
		    RenteroTimer.EndSpecialStatic();
	    }

	    /// <summary>
	    /// Same retry-on-consent loop for Cost1 to Cost10 ('1' to 'A'); 'A' gives the key "Cost10".
	    /// </summary>
	    private void SetCostField(Task p_task, char p_cIndex, double p_dCost)
	    {
            string s = GetCostFieldMSPString(CharToNumber(p_cIndex));
		    int x;
		    if ( mapDontOverwrite != null && mapDontOverwrite.TryGetValue(s, out x) == true )
			    return;

            while (true)
            {
                try
                {
				    switch ( p_cIndex )
				    {
				    case '0':
					    return;
				    case '1':
					    p_task.Cost1 = p_dCost;
					    return;
				    case '2':
					    p_task.Cost2 = p_dCost;
					    return;
				    case '3':
					    p_task.Cost3 = p_dCost;
					    return;
				    case '4':
					    p_task.Cost4 = p_dCost;
					    return;
				    case '5':
					    p_task.Cost5 = p_dCost;
					    return;
				    case '6':
					    p_task.Cost6 = p_dCost;
					    return;
				    case '7':
					    p_task.Cost7 = p_dCost;
					    return;
				    case '8':
					    p_task.Cost8 = p_dCost;
					    return;
				    case '9':
					    p_task.Cost9 = p_dCost;
					    return;
				    case 'A':
					    p_task.Cost10 = p_dCost;
					    return;
				    }
			    }
			    catch (Exception ex)
			    {
                    RenteroTimer.nCountExceptions++;
                    if (AskOverwriteQuestion(s, p_dCost.ToString(), ex.Message, p_task)) // false if we don't want to overwrite
                    {
				           Microsoft.Office.Interop.MSProject._MSProject msproj = TopLevelObject.GetApplication();
				           PjCustomField pjf = GetCustomCostFieldFromChar(p_cIndex);
				           CancelLookupFormula(pjf);
                        continue;
                    }
                    else
                    {
                        if (mapDontOverwrite != null)
                            mapDontOverwrite.Add(s, 0); // don't check again for this project
                        break;
                    }
			    }

			    break; // success

		    } // end while forever
	    }

	    /// <summary>
	    /// double.NaN marks no value, as it does for numbers.
	    /// </summary>
	    public double GetCostField(Task p_task, CostFields p_eCostField)
	    {
		    if ( p_task == null )
			    return double.NaN;
		    if ( (int)p_eCostField < 0 )
			    return double.NaN;
		    if ( (int)p_eCostField >= CostMappings.Count() )
			    return double.NaN;

		    return ObjectToDouble(GetCostField(p_task,CostMappings[(int)p_eCostField]));
	    }

        /// <summary>
        /// Only a boxed double passes through; a string placeholder or any other type gives NaN.
        /// </summary>
        private double ObjectToDouble(object o)
        {
            if (o is double)
            {
                return (double)o;
            }

            return double.NaN;
        }

	    public char GetCostFieldMapping(CostFields p_eCostField)
	    {
		    if ( (int)p_eCostField < 0 )
			    return '0';
		    if ( (int)p_eCostField >= CostMappings.Count() )
			    return '0';

		    return CostMappings[(int)p_eCostField];
	    }

	    /// <summary>
	    /// An unmapped field returns "NA" before reaching Formatting.FormatCurrency; a failed read
	    /// reaches the formatter as NaN.
	    /// </summary>
	    public string GetCostFieldAsString(Task p_task, CostFields p_eCostField)
	    {
		    if ( p_task == null )
			    return NotAvailableString;
		    if ( (int)p_eCostField < 0 )
			    return NotAvailableString;
		    if ( (int)p_eCostField >= CostMappings.Count() )
			    return NotAvailableString;

		    if ( CostMappings[(int)p_eCostField] == '0' )
			    return NotAvailableString;

		    return Formatting.FormatCurrency(GetCostField(p_task,CostMappings[(int)p_eCostField]));
	    }

	    /// <summary>
	    /// Reads Cost fields by number, ignoring the mappings.
	    /// </summary>
	    public double GetCostField(Task p_task, int p_nIndex)
	    {
		    return ObjectToDouble(GetCostField(p_task,NumberToChar(p_nIndex)));
	    }

	    /// <summary>
	    /// A COM error is swallowed and gives NaN, as does '0'.
	    /// </summary>
	    private object GetCostField(Task p_task, char p_cIndex)
	    {
		    try
		    {
			    switch ( p_cIndex )
			    {
			    case '0':
				    return double.NaN;
			    case '1':
				    return p_task.Cost1;
			    case '2':
				    return p_task.Cost2;
			    case '3':
				    return p_task.Cost3;
			    case '4':
				    return p_task.Cost4;
			    case '5':
				    return p_task.Cost5;
			    case '6':
				    return p_task.Cost6;
			    case '7':
				    return p_task.Cost7;
			    case '8':
				    return p_task.Cost8;
			    case '9':
				    return p_task.Cost9;
			    case 'A':
				    return p_task.Cost10;
			    }
		    }
		    catch ( Exception )
		    {
		    }

		    return double.NaN;
	    }

	    public static PjCustomField GetCostFieldMSPEnum(int p_nIndex)
	    {
		    return GetCostFieldMSPEnum(NumberToChar(p_nIndex));
	    }

	    public static PjCustomField GetCostFieldMSPEnum(char p_cIndex)
	    {
		    switch ( p_cIndex )
		    {
		    case '0':
			    return PjCustomField.pjCustomTaskOutlineCode10;
		    case '1':
			    return PjCustomField.pjCustomTaskCost1;
		    case '2':
			    return PjCustomField.pjCustomTaskCost2;
		    case '3':
			    return PjCustomField.pjCustomTaskCost3;
		    case '4':
			    return PjCustomField.pjCustomTaskCost4;
		    case '5':
			    return PjCustomField.pjCustomTaskCost5;
		    case '6':
			    return PjCustomField.pjCustomTaskCost6;
		    case '7':
			    return PjCustomField.pjCustomTaskCost7;
		    case '8':
			    return PjCustomField.pjCustomTaskCost8;
		    case '9':
			    return PjCustomField.pjCustomTaskCost9;
		    case 'A':
			    return PjCustomField.pjCustomTaskCost10;
		    }

		    return PjCustomField.pjCustomTaskOutlineCode10;
	    }

	    public string GetCostFieldUserString(CostFields p_eCostField)
	    {
		    if ( (int)p_eCostField < 0 )
			    return string.Empty;
		    if ( (int)p_eCostField >= CostUserFieldNames.Count() )
			    return string.Empty;

		    return CostUserFieldNames[(int)p_eCostField];
	    }

        public static string GetCostFieldMSPString(int p_nIndex)
        {
            return "Cost" + p_nIndex;
        }

	    public string GetCostFieldMSPString(CostFields p_eCostField)
	    {
		    return GetMSPFieldName("Cost",CostMappings,(int)p_eCostField);
	    }

	    public UserFieldObject GetCostFieldObject(CostFields p_eCostField)
	    {
		    if ( (int)p_eCostField < 0 )
			    return null;
		    if ( (int)p_eCostField >= CostUserFieldNames.Count() )
			    return null;

		    string s = CostUserFieldNames[(int)p_eCostField];
		    bool bRequired = ( (int)p_eCostField < (int)CostFields.COSTFIELD_REQD_COUNT );
		    return new UserFieldObject(s,UserFieldObject.DataTypes.COST,bRequired);
	    }

	    public double[] GetAllCostFields(Task p_task)
	    {
            double [] na = new double[CostMappings.Length];

		    for ( int i = 0; i < CostMappings.Length; i++ )
		    {
			    na[i] = ObjectToDouble(GetCostField(p_task,CostMappings[i]));
		    }
		
		    return na;
	    }

	    /// <summary>
	    /// Expects at least CostMappings.Length values.
	    /// </summary>
	    public void SetAllCostFields(Task p_task, double[] p_Costs)
	    {
		    for ( int i = 0; i < CostMappings.Length; i++ )
		    {
			    SetCostField(p_task,CostMappings[i],p_Costs[i]);
		    }
	    }

	    public double[] GetSomeCostFields(Task p_task, List<CostFields> p_list)
	    {
            double [] na = new double[p_list.Count];

		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    na[i] = GetCostField(p_task,p_list[i]);
		    }
		
		    return na;
	    }

	    /// <summary>
	    /// Writes nothing when the lengths differ.
	    /// </summary>
	    public void SetSomeCostFields(Task p_task, double[] p_costs, List<CostFields> p_list)
	    {
		    if ( p_costs.Length != p_list.Count )
			    return;

		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    SetCostField(p_task, CostMappings[(int)p_list[i]], p_costs[i]);
		    }
	    }

	    public void SetSomeCostFieldsEmpty(Task p_task, List<CostFields> p_list)
	    {
		    for ( int i = 0; i < p_list.Count; i++ )
		    {
			    SetCostFieldEmpty(p_task, p_list[i]);
		    }
	    }

	    /// <summary>
	    /// Position-by-position comparison over the four cost fields.
	    /// </summary>
	    public List<CostFields> GetChangedCostMappings(MSPDataAccess p_other)
	    {
		    List<CostFields> lstChanged = new List<CostFields>();
		    for ( int i = 0; i < (int)CostFields.COSTFIELD_COUNT; i++ )
		    {
			    if ( i >= CostMappings.Length || i >= p_other.CostMappings.Length || CostMappings[i] != p_other.CostMappings[i] )
				    lstChanged.Add((CostFields)i);
		    }
		    return lstChanged;
	    }

	    /// <summary>
	    /// Same rule as GetNullDateMappings, applied to CostMappings.
	    /// </summary>
	    public List<CostFields> GetNullCostMappings(MSPDataAccess p_old)
	    {
		    List<CostFields> lstIgnored = new List<CostFields>();
		    for ( int i = 0; i < (int)CostFields.COSTFIELD_COUNT; i++ )
		    {
			    if ( p_old.CostMappings[i] != '0' && CostMappings.IndexOf(p_old.CostMappings[i]) < 0)
				    lstIgnored.Add((CostFields)i);
		    }
		    return lstIgnored;
	    }

	    /// <summary>
	    /// PERC_ES is 0, so the subtraction leaves the enum value as the index. Only the four real
	    /// members are valid, because PERC_COUNT would index past the names.
	    /// </summary>
	    public string GetPercentileDateFieldUserString(PercentileDateFields p_e)
	    {
		    return PercentileDateUserFieldNames[(int)(p_e - PercentileDateFields.PERC_ES)];
	    }

	    /// <summary>
	    /// Computes a percentile date from the histogram text field that matches the chosen result,
	    /// through a DatePercentileObject that is given this instance. A null task or an unknown
	    /// selector gives Date.EARLIEST.
	    /// </summary>
	    public int GetPercentileDateField(Task p_task, PercentileDateFields p_eDateField, double p_dPercentile)
	    {
		    if ( p_task == null )
			    return Date.EARLIEST;

		    TextFields eField;

		    switch ( p_eDateField )
		    {
		    case PercentileDateFields.PERC_ES:
			    eField = TextFields.HIST_ES;
			    break;
		    case PercentileDateFields.PERC_EF:
			    eField = TextFields.HIST_EF;
			    break;
		    case PercentileDateFields.PERC_LS:
			    eField = TextFields.HIST_LS;
			    break;
		    case PercentileDateFields.PERC_LF:
			    eField = TextFields.HIST_LF;
			    break;
		    default:
			    return Date.EARLIEST;
		    }

		    DatePercentileObject dpo = new DatePercentileObject(eField, p_dPercentile);
		    return dpo.GetValue(this, p_task);
	    }

	    public string GetPercentileDurationFieldUserString(PercentileDurationFields p_e)
	    {
		    return PercentileDurationUserFieldNames[(int)(p_e - PercentileDurationFields.PERC_FF)];
	    }

	    /// <summary>
	    /// Same pattern for slack percentiles: free slack reads HIST_FF and total slack HIST_TF; a
	    /// null task gives Int32.MinValue.
	    /// </summary>
	    public int GetPercentileDurationField(Task p_task, PercentileDurationFields p_eDurationField, double p_dPercentile)
	    {
		    if ( p_task == null )
			    return Int32.MinValue;

		    TextFields eField;

		    switch ( p_eDurationField )
		    {
		    case PercentileDurationFields.PERC_FF:
			    eField = TextFields.HIST_FF;
			    break;
		    case PercentileDurationFields.PERC_TF:
			    eField = TextFields.HIST_TF;
			    break;

		    default:
			    return Date.EARLIEST;
		    }

		    DurationPercentileObject dpo = new DurationPercentileObject(eField, p_dPercentile);
		    return dpo.GetValue(this, p_task);
	    }

	    public string GetPercentileCostFieldUserString(PercentileCostFields p_e)
	    {
		    return PercentileCostUserFieldNames[(int)(p_e - PercentileCostFields.PERC_COST)];
	    }

	    /// <summary>
	    /// Cost percentiles read HIST_COST; a null task gives Int32.MinValue.
	    /// </summary>
	    public int GetPercentileCostField(Task p_task, PercentileCostFields p_eCostField, double p_dPercentile)
	    {
		    if ( p_task == null )
			    return Int32.MinValue;

		    TextFields eField;

		    switch ( p_eCostField )
		    {
		    case PercentileCostFields.PERC_COST:
			    eField = TextFields.HIST_COST;
			    break;

		    default:
			    return Date.EARLIEST;
		    }

		    CostPercentileObject cpo = new CostPercentileObject(eField, p_dPercentile);
		    return cpo.GetValue(this, p_task);
	    }

	    /// <summary>
	    /// Reports the kind of value each input is, using the serialized category letters: 'T' for
	    /// text, 'U' for duration, 'N' for numeric.
	    /// </summary>
	    public char GetInputDataFieldType(InputDataFields p_eField)
	    {
		    switch ( p_eField )
		    {
		    case InputDataFields.IDF_DISTRIBUTION:
		    case InputDataFields.IDF_BRANCHING_DATA:
		    case InputDataFields.IDF_CORRELATION_GROUP:
			    return 'T';
		    case InputDataFields.IDF_OPTIMISTIC:
		    case InputDataFields.IDF_MOST_LIKELY:
		    case InputDataFields.IDF_PESSIMISTIC:
			    return 'U';
		    case InputDataFields.IDF_CORRELATION_PERCENT:
			    return 'N';
		    default:
			    return 'T';
		    }
	    }

	    public string GetInputDataFieldUserString(InputDataFields p_eInputDataField)
	    {
		    if ( (int)p_eInputDataField < 0 )
			    return string.Empty;
		    if ( (int)p_eInputDataField >= InputDataFieldNames.Count() )
			    return string.Empty;

		    return InputDataFieldNames[(int)p_eInputDataField];
	    }

	    /// <summary>
	    /// The project summary task (unique ID 0) gives an empty string, and other summary tasks
	    /// give the local placeholder. For ordinary tasks, DataStrings loads all of the task's
	    /// strings and the requested value is picked from them. The task must not be null.
	    /// </summary>
	    public object GetInputDataField(Task p_task, InputDataFields p_eInputDataField)
	    {
		    if ( p_task.UniqueID == 0 )	// project summary task
			    return String.Empty;
		    if ( p_task.Summary )
			    return NotAvailableStringLocal;
        
		    DataStrings ds = new DataStrings( this, null, false);
		    ds.GetAllDataStrings(p_task);
		    switch ( p_eInputDataField )
		    {
		    case InputDataFields.IDF_DISTRIBUTION:
			    return ds.GetDistributionType();
		    case InputDataFields.IDF_OPTIMISTIC:
			    return ds.GetOptimistic(p_task);
		    case InputDataFields.IDF_MOST_LIKELY:
			    return ds.GetMostLikely(p_task);
		    case InputDataFields.IDF_PESSIMISTIC:
			    return ds.GetPessimistic(p_task);
		    case InputDataFields.IDF_BRANCHING_DATA:
			    return ds.GetBranchingData();
		    case InputDataFields.IDF_CORRELATION_GROUP:
			    return ds.GetCorrelationGroups();
		    case InputDataFields.IDF_CORRELATION_PERCENT:
			    return ds.GetCorrelationPercent();
		    }

		    return string.Empty;
	    }

        /// <summary>
        /// Takes a position in DateMappings, that is a DateFields value, not an MS Project date
        /// number; GetDateFieldMSPEnum(int) is the method that takes a field number. With the
        /// defaults, 0 gives Start1.
        /// </summary>
        public PjCustomField GetCustomDateField(int p_nIndex)
        {
		    if ( p_nIndex < 0 )
			    return PjCustomField.pjCustomTaskOutlineCode10;
		    if ( p_nIndex >= DateMappings.Length )
			    return PjCustomField.pjCustomTaskOutlineCode10;

		    return GetCustomDateFieldFromChar(DateMappings[p_nIndex]);
        }

	    /// <summary>
	    /// Same table as GetDateFieldMSPEnum(char), as an instance method; '0' falls through to the
	    /// default marker.
	    /// </summary>
	    public PjCustomField GetCustomDateFieldFromChar(char p_cIndex)
	    {
		    switch ( p_cIndex )
		    {
		    case '1':
			    return PjCustomField.pjCustomTaskDate1;
		    case '2':
			    return PjCustomField.pjCustomTaskDate2;
		    case '3':
			    return PjCustomField.pjCustomTaskDate3;
		    case '4':
			    return PjCustomField.pjCustomTaskDate4;
		    case '5':
			    return PjCustomField.pjCustomTaskDate5;
		    case '6':
			    return PjCustomField.pjCustomTaskDate6;
		    case '7':
			    return PjCustomField.pjCustomTaskDate7;
		    case '8':
			    return PjCustomField.pjCustomTaskDate8;
		    case '9':
			    return PjCustomField.pjCustomTaskDate9;
		    case 'A':
			    return PjCustomField.pjCustomTaskDate10;
		    case 'B':
			    return PjCustomField.pjCustomTaskStart1;
		    case 'C':
			    return PjCustomField.pjCustomTaskStart2;
		    case 'D':
			    return PjCustomField.pjCustomTaskStart3;
		    case 'E':
			    return PjCustomField.pjCustomTaskStart4;
		    case 'F':
			    return PjCustomField.pjCustomTaskStart5;
		    case 'G':
			    return PjCustomField.pjCustomTaskStart6;
		    case 'H':
			    return PjCustomField.pjCustomTaskStart7;
		    case 'I':
			    return PjCustomField.pjCustomTaskStart8;
		    case 'J':
			    return PjCustomField.pjCustomTaskStart9;
		    case 'K':
			    return PjCustomField.pjCustomTaskStart10;
		    case 'L':
			    return PjCustomField.pjCustomTaskFinish1;
		    case 'M':
			    return PjCustomField.pjCustomTaskFinish2;
		    case 'N':
			    return PjCustomField.pjCustomTaskFinish3;
		    case 'O':
			    return PjCustomField.pjCustomTaskFinish4;
		    case 'P':
			    return PjCustomField.pjCustomTaskFinish5;
		    case 'Q':
			    return PjCustomField.pjCustomTaskFinish6;
		    case 'R':
			    return PjCustomField.pjCustomTaskFinish7;
		    case 'S':
			    return PjCustomField.pjCustomTaskFinish8;
		    case 'T':
			    return PjCustomField.pjCustomTaskFinish9;
		    case 'U':
			    return PjCustomField.pjCustomTaskFinish10;
		    }

		    return PjCustomField.pjCustomTaskOutlineCode10;
	    }

        /// <summary>
        /// Takes a DurationFields position; with the defaults, 8 (MERGE_DELAY) gives Duration1.
        /// </summary>
        public PjCustomField GetCustomDurationField(int p_nIndex)
        {
		    if ( p_nIndex < 0 )
			    return PjCustomField.pjCustomTaskOutlineCode10;
		    if ( p_nIndex >= DurationMappings.Length )
			    return PjCustomField.pjCustomTaskOutlineCode10;

		    return GetCustomDurationFieldFromChar(DurationMappings[p_nIndex]);
        }

	    public PjCustomField GetCustomDurationFieldFromChar(char p_cChar)
	    {
		    switch ( p_cChar )
		    {
		    case '1':
			    return PjCustomField.pjCustomTaskDuration1;
		    case '2':
			    return PjCustomField.pjCustomTaskDuration2;
		    case '3':
			    return PjCustomField.pjCustomTaskDuration3;
		    case '4':
			    return PjCustomField.pjCustomTaskDuration4;
		    case '5':
			    return PjCustomField.pjCustomTaskDuration5;
		    case '6':
			    return PjCustomField.pjCustomTaskDuration6;
		    case '7':
			    return PjCustomField.pjCustomTaskDuration7;
		    case '8':
			    return PjCustomField.pjCustomTaskDuration8;
		    case '9':
			    return PjCustomField.pjCustomTaskDuration9;
		    case 'A':
			    return PjCustomField.pjCustomTaskDuration10;
		    }

		    return PjCustomField.pjCustomTaskOutlineCode10;
	    }

        /// <summary>
        /// Takes a NumericFields position; with the defaults, 0 gives Number6.
        /// </summary>
        public PjCustomField GetCustomNumericField(int p_nIndex)
        {
		    if ( p_nIndex < 0 )
			    return PjCustomField.pjCustomTaskOutlineCode10;
		    if ( p_nIndex >= NumericMappings.Length )
			    return PjCustomField.pjCustomTaskOutlineCode10;

		    return GetCustomNumericFieldFromChar(NumericMappings[p_nIndex]);
        }

	    public PjCustomField GetCustomNumericFieldFromChar(char p_cIndex)
	    {
		    switch ( p_cIndex )
		    {
		    case '1':
			    return PjCustomField.pjCustomTaskNumber1;
		    case '2':
			    return PjCustomField.pjCustomTaskNumber2;
		    case '3':
			    return PjCustomField.pjCustomTaskNumber3;
		    case '4':
			    return PjCustomField.pjCustomTaskNumber4;
		    case '5':
			    return PjCustomField.pjCustomTaskNumber5;
		    case '6':
			    return PjCustomField.pjCustomTaskNumber6;
		    case '7':
			    return PjCustomField.pjCustomTaskNumber7;
		    case '8':
			    return PjCustomField.pjCustomTaskNumber8;
		    case '9':
			    return PjCustomField.pjCustomTaskNumber9;
		    case 'A':
			    return PjCustomField.pjCustomTaskNumber10;
		    case 'B':
			    return PjCustomField.pjCustomTaskNumber11;
		    case 'C':
			    return PjCustomField.pjCustomTaskNumber12;
		    case 'D':
			    return PjCustomField.pjCustomTaskNumber13;
		    case 'E':
			    return PjCustomField.pjCustomTaskNumber14;
		    case 'F':
			    return PjCustomField.pjCustomTaskNumber15;
		    case 'G':
			    return PjCustomField.pjCustomTaskNumber16;
		    case 'H':
			    return PjCustomField.pjCustomTaskNumber17;
		    case 'I':
			    return PjCustomField.pjCustomTaskNumber18;
		    case 'J':
			    return PjCustomField.pjCustomTaskNumber19;
		    case 'K':
			    return PjCustomField.pjCustomTaskNumber20;
		    }

		    return PjCustomField.pjCustomTaskOutlineCode10;
	    }

	    /// <summary>
	    /// Takes a CostFields position; with the defaults, 0 gives Cost1.
	    /// </summary>
	    public PjCustomField GetCustomCostField(int p_nIndex)
	    {
		    if ( p_nIndex < 0 )
			    return PjCustomField.pjCustomTaskOutlineCode10;
		    if ( p_nIndex >= CostMappings.Length )
			    return PjCustomField.pjCustomTaskOutlineCode10;

		    return GetCustomCostFieldFromChar(CostMappings[p_nIndex]);
	    }

	    public PjCustomField GetCustomCostFieldFromChar(char p_cIndex)
	    {
		    switch ( p_cIndex )
		    {
		    case '1':
			    return PjCustomField.pjCustomTaskCost1;
		    case '2':
			    return PjCustomField.pjCustomTaskCost2;
		    case '3':
			    return PjCustomField.pjCustomTaskCost3;
		    case '4':
			    return PjCustomField.pjCustomTaskCost4;
		    case '5':
			    return PjCustomField.pjCustomTaskCost5;
		    case '6':
			    return PjCustomField.pjCustomTaskCost6;
		    case '7':
			    return PjCustomField.pjCustomTaskCost7;
		    case '8':
			    return PjCustomField.pjCustomTaskCost8;
		    case '9':
			    return PjCustomField.pjCustomTaskCost9;
		    case 'A':
			    return PjCustomField.pjCustomTaskCost10;
		    }

		    return PjCustomField.pjCustomTaskOutlineCode10;
	    }

	    /// <summary>
	    /// Takes a TextFields position; with the defaults, 1 gives Text18.
	    /// </summary>
	    public PjCustomField GetCustomTextField(int p_nIndex)
	    {
		    if ( p_nIndex < 0 )
			    return PjCustomField.pjCustomTaskOutlineCode10;
		    if ( p_nIndex >= TextMappings.Length )
			    return PjCustomField.pjCustomTaskOutlineCode10;

		    return GetCustomTextFieldFromChar(TextMappings[p_nIndex]);
	    }

	    /// <summary>
	    /// Used by the text writer to find the field whose lookup or formula should be cleared.
	    /// </summary>
	    public PjCustomField GetCustomTextFieldFromChar(char p_cIndex)
	    {
		    switch ( p_cIndex )
		    {
		    case '1':
			    return PjCustomField.pjCustomTaskText1;
		    case '2':
			    return PjCustomField.pjCustomTaskText2;
		    case '3':
			    return PjCustomField.pjCustomTaskText3;
		    case '4':
			    return PjCustomField.pjCustomTaskText4;
		    case '5':
			    return PjCustomField.pjCustomTaskText5;
		    case '6':
			    return PjCustomField.pjCustomTaskText6;
		    case '7':
			    return PjCustomField.pjCustomTaskText7;
		    case '8':
			    return PjCustomField.pjCustomTaskText8;
		    case '9':
			    return PjCustomField.pjCustomTaskText9;
		    case 'A':
			    return PjCustomField.pjCustomTaskText10;
		    case 'B':
			    return PjCustomField.pjCustomTaskText11;
		    case 'C':
			    return PjCustomField.pjCustomTaskText12;
		    case 'D':
			    return PjCustomField.pjCustomTaskText13;
		    case 'E':
			    return PjCustomField.pjCustomTaskText14;
		    case 'F':
			    return PjCustomField.pjCustomTaskText15;
		    case 'G':
			    return PjCustomField.pjCustomTaskText16;
		    case 'H':
			    return PjCustomField.pjCustomTaskText17;
		    case 'I':
			    return PjCustomField.pjCustomTaskText18;
		    case 'J':
			    return PjCustomField.pjCustomTaskText19;
		    case 'K':
			    return PjCustomField.pjCustomTaskText20;
		    case 'L':
			    return PjCustomField.pjCustomTaskText21;
		    case 'M':
			    return PjCustomField.pjCustomTaskText22;
		    case 'N':
			    return PjCustomField.pjCustomTaskText23;
		    case 'O':
			    return PjCustomField.pjCustomTaskText24;
		    case 'P':
			    return PjCustomField.pjCustomTaskText25;
		    case 'Q':
			    return PjCustomField.pjCustomTaskText26;
		    case 'R':
			    return PjCustomField.pjCustomTaskText27;
		    case 'S':
			    return PjCustomField.pjCustomTaskText28;
		    case 'T':
			    return PjCustomField.pjCustomTaskText29;
		    case 'U':
			    return PjCustomField.pjCustomTaskText30;
		    }

		    return PjCustomField.pjCustomTaskOutlineCode10;
	    }

        // Set the calculation mode to manual.  Callers must
        // eventually follow with a FinishBulkUpdate call.
	    public static void StartBulkUpdateStatic()
	    {
		    Microsoft.Office.Interop.MSProject._MSProject msproj = TopLevelObject.GetApplication();
            // Screen updating is turned off here unconditionally, and FinishBulkUpdateStatic turns
            // it back on unconditionally, whatever it was before.
            msproj.ScreenUpdating = false;
		    // Only automatic mode is changed and recorded, so a project already in manual mode
		    // stays manual afterwards.
		    if ( msproj.Calculation == PjCalculation.pjAutomatic )
		    {
			    s_bAutoCalcChanged = true;
			    msproj.Calculation = PjCalculation.pjManual;
		    }
		    else
			    s_bAutoCalcChanged = false;
	    }

        // Set the calculation mode to whatever is was when the current bulk update started
	    public static void FinishBulkUpdateStatic()
	    {
		    Microsoft.Office.Interop.MSProject._MSProject msproj = TopLevelObject.GetApplication();
		    msproj.ScreenUpdating = true;
		    if ( s_bAutoCalcChanged )
			    msproj.Calculation = PjCalculation.pjAutomatic;
		    // Cleared so that a second finish without a new start leaves the calculation mode
		    // alone.
		    s_bAutoCalcChanged = false;
	    }

        // Set the calculation mode to manual, reset the fields not to overwrite.  Callers must
        // eventually follow with a FinishBulkUpdate call.
	    public void StartBulkUpdate()
	    {
		    // A fresh set for each bulk update, so refusals from an earlier update are forgotten.
		    // The set belongs to this instance, while the calculation flag is static.
		    mapDontOverwrite = new Dictionary<string, int>();
		    StartBulkUpdateStatic();
	    }

        // Set the calculation mode to whatever is was when the current bulk update started
	    public void FinishBulkUpdate()
	    {
		    // Dropping the set also stops the writers from skipping fields once the update is
		    // over.
		    mapDontOverwrite = null;
		    FinishBulkUpdateStatic();
	    }

	    /// <summary>
	    /// Reads the duration inputs through the same duration reader, so Int32.MinValue marks no
	    /// value.
	    /// </summary>
	    public int GetRiskPlusDurationField(Task p_task, RiskPlusDurationFields p_eDurationField)
	    {
		    if ( p_task == null )
			    return Int32.MinValue;
		    if ( (int)p_eDurationField < 0 )
			    return Int32.MinValue;
		    if ( (int)p_eDurationField >= RiskPlusDurationMappings.Count() )
			    return Int32.MinValue;

		    return GetDurationField(p_task, RiskPlusDurationMappings[(int)p_eDurationField]);
	    }

	    public string GetRiskPlusDurationFieldUserString(RiskPlusDurationFields p_eDurationField)
	    {
		    if ( (int)p_eDurationField < 0 )
			    return string.Empty;
		    if ( (int)p_eDurationField >= RiskPlusDurationUserFieldNames.Count() )
			    return string.Empty;

		    return RiskPlusDurationUserFieldNames[(int)p_eDurationField];
	    }

	    /// <summary>
	    /// With the defaults, EXPECTED maps to '3' and so gives "Duration3".
	    /// </summary>
	    public string GetRiskPlusDurationFieldMSPString(RiskPlusDurationFields p_eDurationField)
	    {
		    return GetMSPFieldName("Duration",RiskPlusDurationMappings,(int)p_eDurationField);
	    }

	    /// <summary>
	    /// All three duration inputs are marked required, because the required count equals the
	    /// count.
	    /// </summary>
	    public UserFieldObject GetRiskPlusDurationFieldObject(RiskPlusDurationFields p_eDurationField)
	    {
		    if ( (int)p_eDurationField < 0 )
			    return null;
		    if ( (int)p_eDurationField >= RiskPlusDurationUserFieldNames.Count() )
			    return null;

		    string s = RiskPlusDurationUserFieldNames[(int)p_eDurationField];
		    bool bRequired = ( (int)p_eDurationField < (int)RiskPlusDurationFields.RISKPLUSDURNFIELD_REQD_COUNT );
		    return new UserFieldObject(s,UserFieldObject.DataTypes.DURATION,bRequired);
	    }

	    public char GetRiskPlusDurationFieldMapping(RiskPlusDurationFields p_eRiskPlusDurationField)
	    {
		    if ( (int)p_eRiskPlusDurationField < 0 )
			    return '0';
		    if ( (int)p_eRiskPlusDurationField >= RiskPlusDurationMappings.Count() )
			    return '0';

		    return RiskPlusDurationMappings[(int)p_eRiskPlusDurationField];
	    }

	    /// <summary>
	    /// Reads the numeric input through the shared number reader; NaN marks no value.
	    /// </summary>
	    public double GetRiskPlusNumericField(Task p_task, RiskPlusNumericFields p_eNumericField)
	    {
		    if ( p_task == null )
			    return double.NaN;
		    if ( (int)p_eNumericField < 0 )
			    return double.NaN;
		    if ( (int)p_eNumericField >= RiskPlusNumericMappings.Count() )
			    return double.NaN;

		    return ObjectToDouble(GetNumericField(p_task,RiskPlusNumericMappings[(int)p_eNumericField]));
	    }

	    public string GetRiskPlusNumericFieldUserString(RiskPlusNumericFields p_eNumericField)
	    {
		    if ( (int)p_eNumericField < 0 )
			    return string.Empty;
		    if ( (int)p_eNumericField >= RiskPlusNumericUserFieldNames.Count() )
			    return string.Empty;

		    return RiskPlusNumericUserFieldNames[(int)p_eNumericField];
	    }

	    public string GetRiskPlusNumericFieldMSPString(RiskPlusNumericFields p_eNumericField)
	    {
		    return GetMSPFieldName("Number",RiskPlusNumericMappings,(int)p_eNumericField);
	    }

	    /// <summary>
	    /// TYPE is marked required.
	    /// </summary>
	    public UserFieldObject GetRiskPlusNumericFieldObject(RiskPlusNumericFields p_eNumericField)
	    {
		    if ( (int)p_eNumericField < 0 )
			    return null;
		    if ( (int)p_eNumericField >= RiskPlusNumericUserFieldNames.Count() )
			    return null;

		    string s = RiskPlusNumericUserFieldNames[(int)p_eNumericField];
		    bool bRequired = ( (int)p_eNumericField < (int)RiskPlusNumericFields.RISKPLUSNUMFIELD_REQD_COUNT );
		    return new UserFieldObject(s,UserFieldObject.DataTypes.NUMERIC,bRequired);
	    }

	    public char GetRiskPlusNumericFieldMapping(RiskPlusNumericFields p_eRiskPlusNumericField)
	    {
		    if ( (int)p_eRiskPlusNumericField < 0 )
			    return '0';
		    if ( (int)p_eRiskPlusNumericField >= RiskPlusNumericMappings.Count() )
			    return '0';

		    return RiskPlusNumericMappings[(int)p_eRiskPlusNumericField];
	    }

	    /// <summary>
	    /// Reads the Text field that RiskPlusTextMappings assigns, through the shared text reader,
	    /// so a failed read gives "#ERROR".
	    /// </summary>
	    public string GetRiskPlusTextField(Task p_task, RiskPlusTextFields p_eTextField)
	    {
		    if ( p_task == null )
			    return string.Empty;
		    if ( (int)p_eTextField < 0 )
			    return string.Empty;
		    if ( (int)p_eTextField >= TextMappings.Count() )
			    return string.Empty;

		    return GetTextField(p_task, RiskPlusTextMappings[(int)p_eTextField]);
	    }

	    /// <summary>
	    /// Not marked required, because the required count is 0.
	    /// </summary>
	    public UserFieldObject GetRiskPlusTextFieldObject(RiskPlusTextFields p_eTextField)
	    {
		    if ( (int)p_eTextField < 0 )
			    return null;
		    if ( (int)p_eTextField >= RiskPlusTextUserFieldNames.Count() )
			    return null;

		    string s = RiskPlusTextUserFieldNames[(int)p_eTextField];
		    bool bRequired = ( (int)p_eTextField < (int)RiskPlusTextFields.RISKPLUSTEXTFIELD_REQD_COUNT );
		    return new UserFieldObject(s,UserFieldObject.DataTypes.TEXT,bRequired);
	    }

	    /// <summary>
	    /// With the defaults, BRANCHING maps to '8' and so gives "Text8".
	    /// </summary>
	    public string GetRiskPlusTextFieldMSPString(RiskPlusTextFields p_eTextField)
	    {
		    return GetMSPFieldName("Text",RiskPlusTextMappings,(int)p_eTextField);
	    }

	    /// <summary>
	    /// Relabels the sensitivity results for the given task. The shared static name arrays are
	    /// overwritten, which affects every instance, and then each mapped field is renamed in MS
	    /// Project.
	    /// </summary>
	    public void SetSensitivityFieldNames(Task p_task)
	    {
            string s;

            // Unique ID 0 is the project summary. For task 12 named Design the suffix is "task UID
            // 12:Design", giving "Sens. Index, task UID 12:Design".
            if (p_task.UniqueID == 0)
            {
                s = "Project Completion.";
            }
            else
            {
                s = "task UID " + p_task.UniqueID;
                if (p_task.Name.Length > 0)
                    s = s + ":" + p_task.Name;
            }

		    NumericUserFieldNames[(int)NumericFields.SENSITIVITY] = "Sens. Index, " + s;
		    NumericUserFieldNames[(int)NumericFields.SCHED_VARIANCE] = "Sens. Var. Contr., " + s;
		    DateUserFieldNames[(int)DateFields.SENS_OPT] = "Sens. Low, " + s;
		    DateUserFieldNames[(int)DateFields.SENS_PESS] = "Sens. High, " + s;

		    // Each rename skips unmapped fields. A failed rename is reported, while the array
		    // changes above stay in place.
		    try
		    {
			    SetFieldName(NumericFields.SENSITIVITY);
			    SetFieldName(NumericFields.SCHED_VARIANCE);
			    SetFieldName(DateFields.SENS_OPT);
			    SetFieldName(DateFields.SENS_PESS);
            }
		    catch ( Exception ex )
		    {
			    TopLevelObject.ShowMessage(ex.Message, "Setting Sensitivity Field Names");
		    }
	    }

	    /// <summary>
	    /// Cost counterpart: relabels the cost-variance number and the two cost sensitivity fields
	    /// in the shared arrays, then renames the mapped ones.
	    /// </summary>
	    public void SetCostSensitivityFieldNames(Task p_task)
	    {
            string s;

            if (p_task.UniqueID == 0)
            {
                s = "Project Cost.";
            }
            else
            {
                s = "task UID " + p_task.UniqueID;
                if (p_task.Name.Length > 0)
                    s = s + ":" + p_task.Name;
            }

		    NumericUserFieldNames[(int)NumericFields.COST_VARIANCE] = "Sens. Var. Contr., " + s;
		    CostUserFieldNames[(int)CostFields.SENS_OPT] = "Sens. Low, " + s;
		    CostUserFieldNames[(int)CostFields.SENS_PESS] = "Sens. High, " + s;

		    try
		    {
			    SetFieldName(NumericFields.COST_VARIANCE);
			    SetFieldName(CostFields.SENS_OPT);
			    SetFieldName(CostFields.SENS_PESS);
            }
		    catch ( Exception ex )
		    {
			    TopLevelObject.ShowMessage(ex.Message, "Setting Cost Sensitivity Field Names");
		    }
	    }

        /// <summary>
        /// Caps names at 50 characters before renaming, so a 60-character label keeps only its
        /// first 50.
        /// </summary>
        public static string GetNumericFieldName(NumericFields p_e)
        {
            string s = NumericUserFieldNames[(int)p_e];
            if (s.Length > 50)
                s = s.Substring(0, 50);
            return s;
        }

	    /// <summary>
	    /// Finds the MS Project field through the virtual field's mapping character; an unmapped
	    /// field gives the outline-code marker, and nothing is renamed.
	    /// </summary>
	    public void SetFieldName(NumericFields p_e)
	    {
		    PjCustomField pjf = GetNumericFieldMSPEnum(GetNumericFieldMapping(p_e));
		    if ( pjf == PjCustomField.pjCustomTaskOutlineCode10 )
			    return;

		    Microsoft.Office.Interop.MSProject._MSProject msproj = TopLevelObject.GetApplication();
		    msproj.CustomFieldRename(pjf, GetNumericFieldName(p_e));
	    }

        /// <summary>
        /// Same 50-character cap for cost names.
        /// </summary>
        public static string GetCostFieldName(CostFields p_e)
        {
            string s = CostUserFieldNames[(int)p_e];
            if (s.Length > 50)
                s = s.Substring(0, 50);
            return s;
        }

        public void SetFieldName(CostFields p_e)
        {
            PjCustomField pjf = GetCostFieldMSPEnum(GetCostFieldMapping(p_e));
            if (pjf == PjCustomField.pjCustomTaskOutlineCode10)
                return;

            Microsoft.Office.Interop.MSProject._MSProject msproj = TopLevelObject.GetApplication();
            msproj.CustomFieldRename(pjf, GetCostFieldName(p_e));
        }

        /// <summary>
        /// Same cap for date names. Dates are looked up through the 30-field date table, so
        /// SENS_OPT with the default 'N' renames Finish3.
        /// </summary>
        public static string GetDateFieldName(DateFields p_e)
        {
            string s = MSPDataAccess.DateUserFieldNames[(int)p_e];
            if (s.Length > 50)
                s = s.Substring(0, 50);
            return s;
        }

	    public void SetFieldName(DateFields p_e)
	    {
		    PjCustomField pjf = GetDateFieldMSPEnum(GetDateFieldMapping(p_e));
		    if ( pjf == PjCustomField.pjCustomTaskOutlineCode10 )
			    return;

		    Microsoft.Office.Interop.MSProject._MSProject msproj = TopLevelObject.GetApplication();
		    msproj.CustomFieldRename(pjf, GetDateFieldName(p_e));
	    }

        /// <summary>
        /// Same 50-character cap for text and duration names; no SetFieldName overload here renames
        /// those fields.
        /// </summary>
        public static string GetTextFieldName(TextFields p_e)
        {
            string s = TextUserFieldNames[(int)p_e];
            if (s.Length > 50)
                s = s.Substring(0, 50);
            return s;
        }

        public static string GetDurationFieldName(DurationFields p_e)
        {
            string s = DurationUserFieldNames[(int)p_e];
            if (s.Length > 50)
                s = s.Substring(0, 50);
            return s;
        }

        /// <summary>
        /// Pairs each histogram with the expected-value result for the same quantity and returns it
        /// boxed: DateTime for the four date histograms, int for the two slacks, double for cost.
        /// Any other field gives null.
        /// </summary>
        public Object GetEquivalentExpectedValue(Task p_task, TextFields p_eField)
        {
	        switch ( p_eField )
	        {
	        case TextFields.HIST_ES:
		        return GetDateField(p_task, DateFields.MEAN_ES);
	        case TextFields.HIST_EF:
		        return GetDateField(p_task, DateFields.MEAN_EF);
	        case TextFields.HIST_LS:
		        return GetDateField(p_task, DateFields.MEAN_LS);
	        case TextFields.HIST_LF:
		        return GetDateField(p_task, DateFields.MEAN_LF);
	        case TextFields.HIST_FF:
		        return GetDurationField(p_task, DurationFields.MEAN_FF);
	        case TextFields.HIST_TF:
		        return GetDurationField(p_task, DurationFields.MEAN_TF);
	        case TextFields.HIST_COST:
		        return GetCostField(p_task, CostFields.MEAN_COST);
	        }

	        return null;
        }

        public string GetEquivalentExpectedValueAsString(Task p_task, TextFields p_eField)
        {
	        Object o = GetEquivalentExpectedValue(p_task, p_eField);
	        if ( o != null )
	        {
		        if ( o is System.DateTime )
		        {
                    if (Date.IsValidMSPDate((DateTime)o))
						return Date.FormatDate(Date.DateTimeToDate(o), Form1.m_sDateFormatBody);
				    else
					    return MSPDataAccess.NotAvailableStringLocal;
		        }

		        // Duration results come back as Int32 and are shown as raw numbers, not in MS
		        // Project's duration format. Int32.MinValue here, like a NaN cost, means no value.
		        if ( o is Int32 )
			        return ((int)o == Int32.MinValue) ? MSPDataAccess.NotAvailableStringLocal : o.ToString();

		        // Only the cost histogram produces a double here, so it is formatted as currency;
		        // NaN falls through to the placeholder.
		        if ( o is Double && !Double.IsNaN((Double)o) )
			        return Formatting.FormatCurrency((Double)o);			
	        }

	        return MSPDataAccess.NotAvailableStringLocal;
        }

        /// <summary>
        /// Counts the mapped histograms from HIST_ES up to, but not including, HIST_COUNT, which is
        /// seven fields; the defaults map all seven, giving 7.
        /// </summary>
        public int CountHistogramMappings()
        {
	        int nCount = 0;
	        for ( TextFields e = TextFields.HIST_FIRST; e < TextFields.HIST_COUNT; e++ )
	        {
		        if ( IsTextFieldMapped(e) )
			        nCount++;
	        }

	        return nCount;
        }

        /// <summary>
        /// Returns the name of the MSP Flag field with the given index.
        /// </summary>
        /// <param name="p_nIndex">Index of the Flag field, starting at 1</param>
        /// <returns>Name of field in project</returns>
        public static string GetFlagFieldMSPString(int p_nIndex)
        {
            return "Flag" + p_nIndex;
        }

        /// <summary>
        /// Lists "Text1" to "Text30".
        /// </summary>
        public static string[] GetPossibleTextFieldNames()
        {
            string[] sa = new string[MSPDataAccess.TEXT_FIELD_COUNT];
            for (int i = 0; i < MSPDataAccess.TEXT_FIELD_COUNT; i++)
            {
                sa[i] = GetTextFieldMSPString(i + 1);
            }

            return sa;
        }

        /// <summary>
        /// Lists "Flag1" to "Flag20".
        /// </summary>
        public static string[] GetPossibleFlagFieldNames()
        {
            string[] sa = new string[MSPDataAccess.FLAG_FIELD_COUNT];
            for (int i = 0; i < MSPDataAccess.FLAG_FIELD_COUNT; i++)
            {
                sa[i] = GetFlagFieldMSPString(i + 1);
            }

            return sa;
        }
    }
}
