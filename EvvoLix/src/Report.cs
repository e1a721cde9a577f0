/*
 * Shows one task's histogram record as a modal graph window with a menu to change options, copy
 * and print. ShowReport reads the task's text field once through InterpretOneHistogram into the
 * instance fields, and from then on every drawing path reads only those fields and the option
 * fields. The panel's Paint, the Copy menu and each printed page all call DrawGraph, which lays
 * out the titles and calls DrawPlot, which in turn uses GetScale, DrawXAxis and the percentile
 * lookups. Options start from the static project Options and can be overridden by a
 * comma-separated string, which GetOptionString writes back in the same layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// The graph of one task's result: the histogram of its iterations and the cumulative
    /// S-curve, read from the FMSRAH record in the task's histogram field, with confidence lines
    /// at the percentiles the options choose. The graph options are kept as one string, so a
    /// report spec can carry them.
    /// </summary>
    public class Report : Form
    {
        /// <summary>
        /// Only the value that ShowReport's callers pass; ShowReport does not branch on it.
        /// </summary>
        public enum Mode
        {
            FROM_GRID,
        }

        /// <summary>
        /// Chosen by the record's type letter in InterpretOneHistogram, and used to choose how
        /// values are formatted, parsed and scaled.
        /// </summary>
        public enum HistogramUnits
        {
            DATE,
            DURATION,
            COST,
        }

        // graph options
        public bool m_bManualScaling;
        public bool m_bIncludeHistogram;
        public bool m_bIncludeSCurve;
        public bool m_bShowStatistics;
        public ReportOptionsDialog.ConfidenceIntervals m_eConfidenceIntervals;
        public ReportOptionsDialog.ConfidencePosition m_eConfidencePosition;
        /// <summary>
        /// Two integers separated by a space, in the field's own units; the separator is a space
        /// because commas already separate the option string's entries.
        /// </summary>
        public string m_sManualScaling;
        /// <summary>
        /// Used as the step of the cumulative grid loop; SetOptionsFromString replaces a project
        /// value of zero or less with 25.
        /// </summary>
        public int m_nYMarkerInterval;
        /// <summary>
        /// Histogram bars, S-curve, band between the outer confidence lines, confidence lines.
        /// </summary>
        public Color[] m_arrColors;

        private MSPDataAccess m_dataAccess;
        /// <summary>
        /// True when the window edits the project's Options, so OnOptions copies an accepted dialog
        /// back into them with StoreProjectOptions.
        /// </summary>
        private bool m_bProjectOptions;

        // the graph shown
        private MSP.Task m_task;
        private MSPDataAccess.TextFields m_eField;
        private string m_sTitle;
        private string m_sSubtitle;
        /// <summary>
        /// False when the field held no readable record; DrawGraph then draws only the title and a
        /// notice.
        /// </summary>
        private bool m_bHasData;
        /// <summary>
        /// Filled by InterpretOneHistogram and read only for the subtitle.
        /// </summary>
        private int m_nDateRun;
        private int m_nIterations;
        private bool m_bSingleValue;
        public HistogramUnits m_eUnits;
        private int m_nMean;
        private int m_nSD;
        /// <summary>
        /// Lower edge of the first bin, or the one value itself when m_bSingleValue is set.
        /// </summary>
        private int m_nHistStart;
        private int m_nHistCount;
        private int m_nHistInterval;
        /// <summary>
        /// Cumulative percentage at each bin's upper edge, from 0 to 100 as stored; its length is
        /// m_nHistCount.
        /// </summary>
        private double[] m_arrCumValues;
        /// <summary>
        /// m_nLow and m_nHigh are where the S-curve starts at 0% and ends at 100%, and they widen
        /// the automatic scale.
        /// </summary>
        private int m_nLow;
        private int m_nHigh;

        private Panel m_panel;

        /// <summary>
        /// One colour per slot of m_arrColors, in the same order; SetOptionsFromString copies it
        /// with Clone so a report's changes never reach this shared array.
        /// </summary>
        private static readonly Color[] s_arrDefaultColors = { Color.PaleGoldenrod, Color.DarkGreen, Color.LightGreen, Color.Teal };

        /// <summary>
        /// With p_bReportOptions the options belong to a report spec (SetOptionsFromString and
        /// GetOptionString); otherwise they are the project's Options, and a change in the options
        /// dialog is kept there.
        /// </summary>
        public Report(MSP.Project p_project, MSPAddInDataPersister p_persister, MSPDataAccess p_dataAccess, bool p_bReportOptions)
        {
            m_dataAccess = p_dataAccess;
            // Setting options from an empty string loads the project Options and the default
            // colours, so a report spec only needs to call SetOptionsFromString again to override
            // them.
            m_bProjectOptions = !p_bReportOptions;
            SetOptionsFromString(String.Empty);
            InitializeComponent();
        }

        /// <summary>
        /// The panel is added before the menu so that the menu is docked to the top first and the
        /// filling panel takes the rest. Resize invalidates because DrawGraph scales everything to
        /// the panel's current rectangle.
        /// </summary>
        private void InitializeComponent()
        {
            MenuStrip menu = new MenuStrip();
            menu.Items.Add("Options...", null, new EventHandler(OnOptions));
            menu.Items.Add("Copy", null, new EventHandler(OnCopy));
            menu.Items.Add("Print...", null, new EventHandler(OnPrint));
            menu.Items.Add("Close", null, delegate (object sender, EventArgs e) { Close(); });
            m_panel = new Panel();
            m_panel.Dock = DockStyle.Fill;
            m_panel.BackColor = Color.White;
            m_panel.Paint += delegate (object sender, PaintEventArgs e) { DrawGraph(e.Graphics, m_panel.ClientRectangle); };
            m_panel.Resize += delegate (object sender, EventArgs e) { m_panel.Invalidate(); };
            Controls.Add(m_panel);
            Controls.Add(menu);
            MainMenuStrip = menu;
            ClientSize = new Size(760, 520);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        #region options

        /// <summary>
        /// Flags (manual scaling, histogram, S-curve, statistics), confidence intervals,
        /// confidence position, manual scale ("low high" in the field's units), percent between
        /// grid lines, and the four colours. An empty or short string takes the rest from the
        /// project's Options.
        /// </summary>
        public void SetOptionsFromString(string p_sOptions)
        {
            // Defaults come first so that any entry missing from p_sOptions keeps the project
            // value. m_bShowStatistics is the one option that is not taken from Options and always
            // starts false.
            m_bManualScaling = Options.s_bManualScaling;
            m_bIncludeHistogram = Options.s_bIncludeHistogram;
            m_bIncludeSCurve = Options.s_bIncludeSCurve;
            m_bShowStatistics = false;
            m_eConfidenceIntervals = Options.s_eConfidenceIntervals;
            m_eConfidencePosition = Options.s_eConfidencePosition;
            m_sManualScaling = (Options.s_sManualScalingString == null) ? String.Empty : Options.s_sManualScalingString;
            m_nYMarkerInterval = (Options.s_nYMarkerInterval > 0) ? Options.s_nYMarkerInterval : 25;
            m_arrColors = (Color[])s_arrDefaultColors.Clone();
            string[] arrColors = ((Options.s_sColorString == null) ? String.Empty : Options.s_sColorString).Split(',');
            SetColors(arrColors, 0);

            // An empty string splits into one empty entry, so no flag is read, none of the length
            // checks pass, and SetColors reads nothing. For example "FTTF,1,0,,25" sets the flags
            // and the next four entries but keeps the colours from Options.
            string[] arr = p_sOptions.Split(',');
            try
            {
                string sFlags = arr[0];
                if (sFlags.Length > 0) m_bManualScaling = (sFlags[0] == 'T');
                if (sFlags.Length > 1) m_bIncludeHistogram = (sFlags[1] == 'T');
                if (sFlags.Length > 2) m_bIncludeSCurve = (sFlags[2] == 'T');
                if (sFlags.Length > 3) m_bShowStatistics = (sFlags[3] == 'T');
                if (arr.Length > 1) m_eConfidenceIntervals = (ReportOptionsDialog.ConfidenceIntervals)int.Parse(arr[1]);
                if (arr.Length > 2) m_eConfidencePosition = (ReportOptionsDialog.ConfidencePosition)int.Parse(arr[2]);
                if (arr.Length > 3) m_sManualScaling = arr[3];
                if (arr.Length > 4) m_nYMarkerInterval = int.Parse(arr[4]);
                // Colours begin at the sixth entry, one per slot of m_arrColors.
                SetColors(arr, 5);
            }
            catch (Exception e)
            {
                // A failed int.Parse stops reading here; fields set before the bad entry keep
                // their new values and later ones keep the defaults.
                TopLevelObject.ShowMessage(e.Message, "Graph Options");
            }
        }

        private void SetColors(string[] p_arr, int p_nFirst)
        {
            int nColor;
            // Stops at four colours or at the end of the array, whichever comes first. An entry
            // that is not an integer leaves the earlier colour in its slot, so an empty entry such
            // as one from an empty Options colour string changes nothing.
            for (int i = 0; i < m_arrColors.Length && p_nFirst + i < p_arr.Length; i++)
            {
                if (int.TryParse(p_arr[p_nFirst + i], out nColor))
                {
                    // The integer carries alpha as well as RGB, the same form ToArgb writes in
                    // GetOptionString and StoreProjectOptions.
                    m_arrColors[i] = Color.FromArgb(nColor);
                }
            }
        }

        public string GetOptionString()
        {
            // Writes exactly the layout SetOptionsFromString reads: four T/F flags, the two enum
            // values as integers, the manual scale, the grid interval and the four colours. Saving
            // and reading back gives the same options.
            string s = (m_bManualScaling ? "T" : "F") + (m_bIncludeHistogram ? "T" : "F")
                + (m_bIncludeSCurve ? "T" : "F") + (m_bShowStatistics ? "T" : "F");
            s += "," + ((int)m_eConfidenceIntervals).ToString() + "," + ((int)m_eConfidencePosition).ToString();
            s += "," + m_sManualScaling + "," + m_nYMarkerInterval.ToString();
            foreach (Color color in m_arrColors)
            {
                s += "," + color.ToArgb().ToString();
            }
            return s;
        }

        /// <summary>
        /// Keeps the options as the project's Options, which the project saves with its settings.
        /// </summary>
        private void StoreProjectOptions()
        {
            // m_bShowStatistics has no project option and is not stored here.
            Options.s_bManualScaling = m_bManualScaling;
            Options.s_bIncludeHistogram = m_bIncludeHistogram;
            Options.s_bIncludeSCurve = m_bIncludeSCurve;
            Options.s_eConfidenceIntervals = m_eConfidenceIntervals;
            Options.s_eConfidencePosition = m_eConfidencePosition;
            Options.s_sManualScalingString = m_sManualScaling;
            Options.s_nYMarkerInterval = m_nYMarkerInterval;
            string s = String.Empty;
            foreach (Color color in m_arrColors)
            {
                // Unlike GetOptionString, the colours are joined without a leading comma, so
                // SetColors reads them from index 0 in SetOptionsFromString.
                s += ((s == String.Empty) ? String.Empty : ",") + color.ToArgb().ToString();
            }
            Options.s_sColorString = s;
        }

        #endregion

        /// <summary>
        /// Shows the histogram field of the task, titled with the task and field names and the
        /// run date and iterations, modal over the window that asks for it. Every caller shows it
        /// from a grid with the default title, subtitle, location and size.
        /// </summary>
        public void ShowReport(Form p_owner, Report.Mode p_eMode, MSP.Task p_task, MSPDataAccess.TextFields p_eField, string p_sTitle, string p_sSubtitle, Point? p_location, Size? p_size)
        {
            // The task and field are kept because GetPercentileValue reads the field again for
            // each confidence line.
            m_task = p_task;
            m_eField = p_eField;
            int nPosition = 0;
            string sFlags;
            // nPosition starts at 0, so only the first record in the field is shown.
            m_bHasData = InterpretOneHistogram(m_dataAccess.GetTextField(p_task, p_eField), out m_nDateRun, out m_nIterations, out m_bSingleValue, ref nPosition,
                out m_eUnits, out m_nMean, out m_nSD, out m_nHistStart, out m_nHistCount, out m_nHistInterval, out sFlags, out m_arrCumValues, out m_nLow, out m_nHigh);
            m_sTitle = FormatTaskName(p_task) + " - " + m_dataAccess.GetTextFieldUserString(p_eField);
            // Left null without data, and DrawGraph skips a null subtitle.
            m_sSubtitle = m_bHasData ? m_nIterations.ToString() + " iterations, run " + Date.FormatDate(m_nDateRun, Form1.m_sDateFormatBody) : null;
            Text = m_sTitle;
            // Blocks until the window closes; the menus and painting run while it is open.
            ShowDialog(p_owner);
        }

        /// <summary>
        /// "[ID] Name"; empty for no task.
        /// </summary>
        public static string FormatTaskName(MSP.Task p_task)
        {
            if (p_task == null)
            {
                return String.Empty;
            }
            // For example, task 12 named Design gives "[12] Design".
            return "[" + p_task.ID.ToString() + "] " + p_task.Name;
        }

        /// <summary>
        /// True for a histogram record with a spread of values; a record of one repeated value
        /// has nothing to graph.
        /// </summary>
        public static bool HasData(string p_sText)
        {
            // Only the result and bSingleValue matter here; the other outputs are discarded.
            int nDateRun, nIterations, nMean, nSD, nStart, nCount, nInterval, nLow, nHigh;
            bool bSingleValue;
            int nPosition = 0;
            HistogramUnits eUnits;
            string sFlags;
            double[] arrCumValues;
            return InterpretOneHistogram(p_sText, out nDateRun, out nIterations, out bSingleValue, ref nPosition, out eUnits, out nMean, out nSD,
                out nStart, out nCount, out nInterval, out sFlags, out arrCumValues, out nLow, out nHigh)
                && !bSingleValue;
        }

        /// <summary>
        /// Reads the histogram record that starts at p_nPosition in p_sRaw (records end at ';' or
        /// at the end of the text) and moves p_nPosition past it. The record is
        /// FMSRAH,2,type,run date,iterations,flags,mean,SD,start,interval,low,high,bins: type D,
        /// U or C for dates, durations or costs; flags TF for a single repeated value (then start
        /// is that value) and FF for a histogram; two base-36 characters per bin giving the
        /// cumulative thousandths, which come back as cumulative percentages. Returns false when
        /// the text holds no such record.
        /// </summary>
        public static bool InterpretOneHistogram(string p_sRaw, out int p_nDateRun, out int p_nIterations, out bool p_bSingleValue, ref int p_nPosition, out Report.HistogramUnits p_eUnits, out int p_nMean, out int p_nSD, out int p_nHistStart, out int p_nHistCount, out int p_nHistInterval, out string p_sFlags, out double[] p_arrCumValues, out int p_nLow, out int p_nHigh)
        {
            // Every output is set before any check, so each false return leaves the callers with
            // these defaults: no iterations, no bins and an empty array.
            p_nDateRun = Date.EARLIEST;
            p_nIterations = 0;
            p_bSingleValue = false;
            p_eUnits = HistogramUnits.DATE;
            p_nMean = p_nSD = p_nHistStart = p_nHistCount = p_nHistInterval = p_nLow = p_nHigh = 0;
            p_sFlags = String.Empty;
            p_arrCumValues = new double[0];
            if (p_sRaw == null || p_nPosition >= p_sRaw.Length)
            {
                return false;
            }
            // A record runs up to the next ';' after p_nPosition or to the end of the text.
            int nEnd = p_sRaw.IndexOf(';', p_nPosition);
            if (nEnd < 0)
            {
                nEnd = p_sRaw.Length;
            }
            string[] arr = p_sRaw.Substring(p_nPosition, nEnd - p_nPosition).Split(',');
            // The position moves past the record and its ';' before the record is checked, so a
            // caller reading several records steps over one that is rejected.
            p_nPosition = nEnd + 1;
            // Needs the tag and all thirteen entries; the version entry arr[1] is not checked.
            if (arr.Length < 13 || arr[0] != "FMSRAH")
            {
                return false;
            }
            switch (arr[2])
            {
                case "D":
                    p_eUnits = HistogramUnits.DATE;
                    break;
                case "U":
                    p_eUnits = HistogramUnits.DURATION;
                    break;
                case "C":
                    p_eUnits = HistogramUnits.COST;
                    break;
                default:
                    return false;
            }
            DateTime dtRun;
            if (!int.TryParse(arr[3], out p_nDateRun))
            {
                // The run date may be stored as the internal integer or as date text; text that is
                // neither falls back to Date.EARLIEST without rejecting the record.
                p_nDateRun = DateTime.TryParse(arr[3], out dtRun) ? Date.DateTimeToDate(dtRun) : Date.EARLIEST;
            }
            p_sFlags = arr[5];
            // Only the first flag character is tested.
            p_bSingleValue = p_sFlags.StartsWith("T");
            if (!int.TryParse(arr[4], out p_nIterations) || !int.TryParse(arr[6], out p_nMean) || !int.TryParse(arr[7], out p_nSD)
                || !int.TryParse(arr[8], out p_nHistStart) || !int.TryParse(arr[9], out p_nHistInterval)
                || !int.TryParse(arr[10], out p_nLow) || !int.TryParse(arr[11], out p_nHigh))
            {
                return false;
            }
            // A text field cut short leaves a tail that is not base 36; the bins stop there.
            List<double> list = new List<double>();
            string sBins = arr[12];
            // Takes the bins two characters at a time; an odd last character is dropped.
            for (int i = 0; i + 1 < sBins.Length; i += 2)
            {
                int nHighDigit = Base36(sBins[i]);
                int nLowDigit = Base36(sBins[i + 1]);
                if (nHighDigit < 0 || nLowDigit < 0)
                {
                    break;
                }
                // The pair is a base-36 count of thousandths, divided by 10 to give a percentage.
                // For example "2S" is 2 × 36 + 28 = 100 thousandths, that is 10.0%.
                list.Add((nHighDigit * 36 + nLowDigit) / 10.0);
            }
            p_arrCumValues = list.ToArray();
            p_nHistCount = p_arrCumValues.Length;
            // A record whose bin text is empty, or breaks at the first pair, counts as no data
            // even when all the numbers parsed.
            return p_nHistCount > 0;
        }

        /// <summary>
        /// Only digits and upper-case letters count; a lower-case letter returns -1 like any other
        /// character and ends the bins.
        /// </summary>
        private static int Base36(char p_c)
        {
            if (p_c >= '0' && p_c <= '9')
            {
                return p_c - '0';
            }
            if (p_c >= 'A' && p_c <= 'Z')
            {
                return p_c - 'A' + 10;
            }
            return -1;
        }

        #region values

        /// <summary>
        /// The value at a percentile, found as the report's percentile columns find it.
        /// </summary>
        public int GetPercentileValue(double p_dPercentile)
        {
            // The two duration fields, the cost field and any other field use the duration, cost
            // or date percentile object. The value comes from reading the task's field again
            // through m_dataAccess, not from m_arrCumValues.
            PercentileObject percentile;
            switch (m_eField)
            {
                case MSPDataAccess.TextFields.HIST_FF:
                case MSPDataAccess.TextFields.HIST_TF:
                    percentile = new DurationPercentileObject(m_eField, p_dPercentile);
                    break;
                case MSPDataAccess.TextFields.HIST_COST:
                    percentile = new CostPercentileObject(m_eField, p_dPercentile);
                    break;
                default:
                    percentile = new DatePercentileObject(m_eField, p_dPercentile);
                    break;
            }
            return percentile.GetValue(m_dataAccess, m_task);
        }

        /// <summary>
        /// The percentiles of the confidence lines.
        /// </summary>
        public static double[] GetConfidencePercentiles(ReportOptionsDialog.ConfidenceIntervals p_e)
        {
            // The values come back in ascending order. DrawPlot relies on this, taking the first
            // and last as the edges of the band and stacking the labels from the first upwards.
            switch (p_e)
            {
                case ReportOptionsDialog.ConfidenceIntervals.FIFTY:
                    return new double[] { 50 };
                case ReportOptionsDialog.ConfidenceIntervals.TWENTY_FIFTY_EIGHTY:
                    return new double[] { 20, 50, 80 };
                case ReportOptionsDialog.ConfidenceIntervals.TEN_FIFTY_NINETY:
                    return new double[] { 10, 50, 90 };
                case ReportOptionsDialog.ConfidenceIntervals.FIVE_FIFTY_NINETY_FIVE:
                    return new double[] { 5, 50, 95 };
                default:
                    return new double[0];
            }
        }

        public string FormatValue(int p_nValue)
        {
            switch (m_eUnits)
            {
                // Dates are the default, so a record typed D and any unknown unit both format as
                // dates.
                case HistogramUnits.DURATION:
                    return Duration.DurationToString(p_nValue);
                case HistogramUnits.COST:
                    return Formatting.FormatCurrency((double)p_nValue);
                default:
                    return Date.FormatDate(p_nValue, Form1.m_sDateFormatBody);
            }
        }

        /// <summary>
        /// Reads a value typed in the field's units: a date, a duration or an amount.
        /// </summary>
        public bool ParseValue(string p_s, out int p_nValue)
        {
            p_nValue = 0;
            switch (m_eUnits)
            {
                case HistogramUnits.DURATION:
                    MSP.PjFormatUnit eUnits;
                    return Duration.StringToDuration(p_s, out p_nValue, out eUnits);
                case HistogramUnits.COST:
                    double dValue;
                    // The currency symbol is removed first, and NumberStyles.Any then accepts
                    // group separators, signs and decimals in Formatting.NumberFormat. For
                    // example, where that format uses "$" and ",", "$1,234.6" parses to 1234.6 and
                    // rounds to 1235.
                    if (!double.TryParse(p_s.Replace(Formatting.NumberFormat.CurrencySymbol, String.Empty), NumberStyles.Any, Formatting.NumberFormat, out dValue))
                    {
                        return false;
                    }
                    p_nValue = (int)Math.Round(dValue);
                    return true;
                default:
                    DateTime dt;
                    // Dates are parsed in the current culture and then turned into the internal
                    // integer form by Date.DateTimeToDate.
                    if (!DateTime.TryParse(p_s, out dt))
                    {
                        return false;
                    }
                    p_nValue = Date.DateTimeToDate(dt);
                    return true;
            }
        }

        /// <summary>
        /// The values of the manual scale; false when it does not hold two increasing values.
        /// </summary>
        public bool GetManualScale(out int p_nMin, out int p_nMax)
        {
            p_nMin = p_nMax = 0;
            // "100 200" gives 100 and 200. A single value, a third value, two spaces together or a
            // maximum not above the minimum all return false, and GetScale then falls back to the
            // automatic scale.
            string[] arr = m_sManualScaling.Split(' ');
            return arr.Length == 2 && int.TryParse(arr[0], out p_nMin) && int.TryParse(arr[1], out p_nMax) && p_nMax > p_nMin;
        }

        #endregion

        #region drawing

        /// <summary>
        /// Title lines, then the plot: frequency per bin against the left axis, cumulative percent
        /// against the right axis with grid lines every m_nYMarkerInterval percent, and the
        /// confidence lines labelled with percentile and value.
        /// </summary>
        public void DrawGraph(Graphics p_g, Rectangle p_rect)
        {
            // Draws from scratch on any Graphics and rectangle, so the same code serves the panel,
            // the copied bitmap and the printed page's margin bounds.
            p_g.FillRectangle(Brushes.White, p_rect);
            p_g.SmoothingMode = SmoothingMode.AntiAlias;
            Font font = Font;
            // The title font is disposed when the block ends; the body font is the form's own font
            // and is not disposed.
            using (Font fontTitle = new Font(Font.FontFamily, 11, FontStyle.Bold))
            {
                StringFormat center = new StringFormat();
                center.Alignment = StringAlignment.Center;
                int nY = p_rect.Top + 6;
                p_g.DrawString(m_sTitle, fontTitle, Brushes.Black, new RectangleF(p_rect.Left, nY, p_rect.Width, fontTitle.Height), center);
                nY += fontTitle.Height + 2;
                if (!m_bHasData)
                {
                    p_g.DrawString("No histogram data.", font, Brushes.Black, new RectangleF(p_rect.Left, nY, p_rect.Width, font.Height), center);
                    return;
                }
                if (m_sSubtitle != null)
                {
                    p_g.DrawString(m_sSubtitle, font, Brushes.Black, new RectangleF(p_rect.Left, nY, p_rect.Width, font.Height), center);
                    nY += font.Height + 2;
                }
                if (m_bShowStatistics)
                {
                    // A date record's deviation is in elapsed minutes, a duration's in working minutes.
                    string sStatistics = "Mean " + FormatValue(m_nMean) + ", standard deviation "
                        + ((m_eUnits == HistogramUnits.COST) ? Formatting.FormatCurrency((double)m_nSD)
                        : (m_eUnits == HistogramUnits.DATE) ? (m_nSD / 1440.0).ToString("0.##") + " elapsed days" : Duration.DurationToString(m_nSD));
                    p_g.DrawString(sStatistics, font, Brushes.Black, new RectangleF(p_rect.Left, nY, p_rect.Width, font.Height), center);
                    nY += font.Height + 2;
                }
                // Three body-font lines are kept above the plot for the horizontal confidence
                // labels, 60 pixels on each side for the axis labels, and below it two lines plus
                // 10 pixels for the ticks and date labels.
                Rectangle rectPlot = new Rectangle(p_rect.Left + 60, nY + 3 * font.Height, p_rect.Width - 120, 0);
                rectPlot.Height = p_rect.Bottom - 2 * font.Height - 10 - rectPlot.Top;
                // A window too small for a 20-pixel plot keeps its titles but draws no plot.
                if (rectPlot.Width < 20 || rectPlot.Height < 20)
                {
                    return;
                }
                DrawPlot(p_g, font, rectPlot);
            }
        }

        /// <summary>
        /// The order matters: the axes are drawn first without clipping, then the band, bars and
        /// S-curve are drawn clipped to the plot, and the frame and confidence lines are drawn
        /// after the clip is restored.
        /// </summary>
        private void DrawPlot(Graphics p_g, Font p_font, Rectangle p_rect)
        {
            int nMin, nMax;
            GetScale(out nMin, out nMax);
            // The scale is pixels per value unit. For example a 400-pixel plot over 100 to 300
            // gives 2 pixels per unit, so getX(150) is Left + 100.
            double dFactor = (double)p_rect.Width / (nMax - nMin);
            Func<int, float> getX = delegate (int nValue) { return (float)(p_rect.Left + (nValue - nMin) * dFactor); };

            Region regionSaved = p_g.Clip;
            // Frequencies: bin i holds the rise of the cumulative percentage; what is left after
            // the last bin falls in the next one.
            List<double> listFrequencies = new List<double>();
            // Cumulative values 10, 40 and 90 give bars of 10, 30 and 50, plus a fourth bar of 10
            // for the rest; GetScale widens the automatic scale by one bin for that extra bar.
            double dLast = 0.0;
            foreach (double dCum in m_arrCumValues)
            {
                listFrequencies.Add(dCum - dLast);
                dLast = dCum;
            }
            if (dLast < 100.0)
            {
                listFrequencies.Add(100.0 - dLast);
            }
            double dMaxFrequency = 0.0;
            foreach (double d in listFrequencies)
            {
                dMaxFrequency = Math.Max(dMaxFrequency, d);
            }
            // The left axis tops out at a rounded-up maximum bar, so the tallest bar does not
            // quite reach the top. For example a largest bar of 37% gives a scale of 50%.
            double dFrequencyScale = GetNiceCeiling(dMaxFrequency);

            // cumulative grid lines and both axes' labels
            StringFormat right = new StringFormat();
            right.Alignment = StringAlignment.Far;
            // Math.Max keeps the step at least 1 so the loop ends even when the interval is 0 or
            // negative. The grid follows the cumulative percent, and the left labels reuse the
            // same lines: with a 50% frequency scale the 25% line is labelled 12.5%.
            for (int nPercent = 0; nPercent <= 100; nPercent += Math.Max(1, m_nYMarkerInterval))
            {
                float fY = p_rect.Bottom - p_rect.Height * nPercent / 100f;
                p_g.DrawLine(Pens.Gainsboro, p_rect.Left, fY, p_rect.Right, fY);
                if (m_bIncludeSCurve)
                {
                    p_g.DrawString(nPercent.ToString() + "%", p_font, Brushes.Black, p_rect.Right + 4, fY - p_font.Height / 2);
                }
                if (m_bIncludeHistogram)
                {
                    string sFrequency = (dFrequencyScale * nPercent / 100.0).ToString("0.#") + "%";
                    p_g.DrawString(sFrequency, p_font, Brushes.Black, new RectangleF(p_rect.Left - 60, fY - p_font.Height / 2, 56, p_font.Height), right);
                }
            }
            DrawXAxis(p_g, p_font, p_rect, nMin, nMax, getX);

            // Intersecting keeps any clip the caller's Graphics already has, and regionSaved is
            // restored after the S-curve.
            p_g.SetClip(p_rect, CombineMode.Intersect);
            // confidence band
            double[] arrPercentiles = GetConfidencePercentiles(m_eConfidenceIntervals);
            int[] arrValues = new int[arrPercentiles.Length];
            for (int i = 0; i < arrPercentiles.Length; i++)
            {
                arrValues[i] = GetPercentileValue(arrPercentiles[i]);
            }
            // A single percentile, such as 50 alone, draws a line but no band.
            if (arrValues.Length > 1)
            {
                float fX1 = getX(arrValues[0]);
                float fX2 = getX(arrValues[arrValues.Length - 1]);
                // The alpha of 80 makes the band partly transparent over the grid lines drawn
                // before it.
                using (Brush brush = new SolidBrush(Color.FromArgb(80, m_arrColors[2])))
                {
                    p_g.FillRectangle(brush, fX1, p_rect.Top, Math.Max(1, fX2 - fX1), p_rect.Height);
                }
            }
            // histogram
            if (m_bIncludeHistogram)
            {
                using (Brush brush = new SolidBrush(m_arrColors[0]))
                {
                    for (int i = 0; i < listFrequencies.Count; i++)
                    {
                        float fX1, fX2;
                        // A single value draws each bar as a narrow 4-pixel bar centred on that
                        // value.
                        if (m_bSingleValue)
                        {
                            fX1 = getX(m_nHistStart) - 2;
                            fX2 = fX1 + 4;
                        }
                        else
                        {
                            fX1 = getX(m_nHistStart + i * m_nHistInterval);
                            fX2 = getX(m_nHistStart + (i + 1) * m_nHistInterval);
                        }
                        // Bar heights use the same rounded frequency scale as the left-axis
                        // labels.
                        float fHeight = (float)(p_rect.Height * listFrequencies[i] / dFrequencyScale);
                        RectangleF rectBar = new RectangleF(fX1, p_rect.Bottom - fHeight, Math.Max(1, fX2 - fX1), fHeight);
                        p_g.FillRectangle(brush, rectBar);
                        p_g.DrawRectangle(Pens.DimGray, rectBar.X, rectBar.Y, rectBar.Width, rectBar.Height);
                    }
                }
            }
            // S-curve: from the lowest value at 0% through each bin's upper edge to the highest
            // value at 100%.
            if (m_bIncludeSCurve)
            {
                List<PointF> listPoints = new List<PointF>();
                // For a single value the curve is a step: flat at 0% up to the value, straight up,
                // then flat at 100% to the right edge.
                if (m_bSingleValue)
                {
                    listPoints.Add(new PointF(p_rect.Left, p_rect.Bottom));
                    listPoints.Add(new PointF(getX(m_nHistStart), p_rect.Bottom));
                    listPoints.Add(new PointF(getX(m_nHistStart), p_rect.Top));
                    listPoints.Add(new PointF(p_rect.Right, p_rect.Top));
                }
                else
                {
                    // Bin i's cumulative value is plotted at its upper edge, Start + (i + 1) ×
                    // Interval, between the low value at 0% and the high value at 100%.
                    listPoints.Add(new PointF(getX(m_nLow), p_rect.Bottom));
                    for (int i = 0; i < m_arrCumValues.Length; i++)
                    {
                        listPoints.Add(new PointF(getX(m_nHistStart + (i + 1) * m_nHistInterval), (float)(p_rect.Bottom - p_rect.Height * m_arrCumValues[i] / 100.0)));
                    }
                    listPoints.Add(new PointF(getX(m_nHigh), p_rect.Top));
                }
                using (Pen pen = new Pen(m_arrColors[1], 2))
                {
                    p_g.DrawLines(pen, listPoints.ToArray());
                }
            }
            p_g.Clip = regionSaved;
            p_g.DrawRectangle(Pens.Black, p_rect);

            // confidence lines and their labels, above the plot or along the lines
            using (Pen pen = new Pen(m_arrColors[3], 2))
            {
                pen.DashStyle = DashStyle.Dash;
                for (int i = 0; i < arrValues.Length; i++)
                {
                    float fX = getX(arrValues[i]);
                    // The lines are drawn after the clip is restored, so a percentile outside a
                    // manual scale is skipped here rather than drawn over the axis labels.
                    if (fX < p_rect.Left || fX > p_rect.Right)
                    {
                        continue;
                    }
                    p_g.DrawLine(pen, fX, p_rect.Top, fX, p_rect.Bottom);
                    string sLabel = arrPercentiles[i].ToString() + "%: " + FormatValue(arrValues[i]);
                    if (m_eConfidencePosition == ReportOptionsDialog.ConfidencePosition.VERTICAL)
                    {
                        // Saving and restoring the Graphics state undoes the translate and rotate,
                        // so the next label and everything drawn after it use untransformed
                        // coordinates.
                        GraphicsState state = p_g.Save();
                        // Turned a quarter to the right, the text runs down the right side of
                        // the line.
                        p_g.TranslateTransform(fX + 2 + p_font.Height, p_rect.Top + 4);
                        p_g.RotateTransform(90);
                        p_g.DrawString(sLabel, p_font, Brushes.Black, 0, 0);
                        p_g.Restore(state);
                    }
                    else
                    {
                        SizeF size = p_g.MeasureString(sLabel, p_font);
                        // Labels are stacked above the plot, the first percentile highest. With
                        // three lines the rows are 3, 2 and 1 font heights above the top, which
                        // fits in the three lines DrawGraph keeps.
                        p_g.DrawString(sLabel, p_font, Brushes.Black, fX - size.Width / 2, p_rect.Top - (arrValues.Length - i) * p_font.Height - 2);
                    }
                }
            }
        }

        /// <summary>
        /// The manual scale when it is set and valid; otherwise from the lowest to the highest
        /// value, widened to whole bins. A single value gets a margin on both sides.
        /// </summary>
        private void GetScale(out int p_nMin, out int p_nMax)
        {
            // A valid manual scale is used exactly as given, even if the data lies outside it.
            if (m_bManualScaling && GetManualScale(out p_nMin, out p_nMax))
            {
                return;
            }
            if (m_bSingleValue)
            {
                // Costs get a tenth of the absolute value, at least 1, on each side: 500 gives 450
                // to 550, and 0 gives -1 to 1. Dates and durations get 1440 on each side, the same
                // count the statistics line divides by for elapsed days.
                int nMargin = (m_eUnits == HistogramUnits.COST) ? Math.Max(1, Math.Abs(m_nHistStart) / 10) : 1440;
                p_nMin = m_nHistStart - nMargin;
                p_nMax = m_nHistStart + nMargin;
                return;
            }
            p_nMin = Math.Min(m_nLow, m_nHistStart);
            // The upper end covers one bin past the last so that the remainder bar in DrawPlot
            // fits. For example start 100, interval 10 and three bins reach at least 140.
            p_nMax = Math.Max(m_nHigh, m_nHistStart + (m_nHistCount + 1) * m_nHistInterval);
        }

        /// <summary>
        /// Ticks at the scale's markers with labels below: the bar chart date scale for dates,
        /// and steps of 1, 2 or 5 times a power of ten (whole days for long durations) otherwise.
        /// </summary>
        private void DrawXAxis(Graphics p_g, Font p_font, Rectangle p_rect, int p_nMin, int p_nMax, Func<int, float> p_getX)
        {
            List<int> listTicks = new List<int>();
            // About one marker per 90 pixels, and at least one.
            int nMarkers = Math.Max(1, p_rect.Width / 90);
            if (m_eUnits == HistogramUnits.DATE)
            {
                BarHeader header = new BarHeader(p_rect.Width, p_nMin, p_nMax);
                string sText;
                // BarHeader chooses the date markers for the plot width. The count check stops the
                // loop once there are more ticks than pixels.
                for (int nDate = header.GetFirstMarker(null, out sText); nDate <= p_nMax && listTicks.Count <= p_rect.Width; nDate = header.GetNextMarker(nDate, null, out sText))
                {
                    if (nDate >= p_nMin)
                    {
                        listTicks.Add(nDate);
                    }
                }
            }
            else
            {
                // Durations spanning more than two working days step in whole days of
                // Duration.m_nMinutesPerDay; other durations and all costs step in single units.
                int nUnit = (m_eUnits == HistogramUnits.DURATION && p_nMax - p_nMin > 2 * Duration.m_nMinutesPerDay && Duration.m_nMinutesPerDay > 0)
                    ? Duration.m_nMinutesPerDay : 1;
                // For example a cost range of 1000 on a 450-pixel plot gives 5 markers, a raw step
                // of 200, and a rounded step of 200, so ticks fall on multiples of 200 from the
                // first one at or above the minimum.
                double dStep = GetNiceCeiling((double)(p_nMax - p_nMin) / nUnit / nMarkers) * nUnit;
                int nStep = Math.Max(1, (int)dStep);
                // The counter is a long, so adding the step near the top of the int range cannot
                // wrap around and keep the loop going.
                for (long n = (long)Math.Ceiling((double)p_nMin / nStep) * nStep; n <= p_nMax; n += nStep)
                {
                    listTicks.Add((int)n);
                }
            }
            // Labels that would overlap the previous one are left out.
            float fLastRight = float.MinValue;
            foreach (int nTick in listTicks)
            {
                float fX = p_getX(nTick);
                p_g.DrawLine(Pens.Black, fX, p_rect.Bottom, fX, p_rect.Bottom + 4);
                string sLabel = FormatValue(nTick);
                SizeF size = p_g.MeasureString(sLabel, p_font);
                // A label is drawn only if its left edge clears the previous drawn label's right
                // edge plus 4 pixels; its tick is drawn either way.
                if (fX - size.Width / 2 > fLastRight)
                {
                    p_g.DrawString(sLabel, p_font, Brushes.Black, fX - size.Width / 2, p_rect.Bottom + 6);
                    fLastRight = fX + size.Width / 2 + 4;
                }
            }
        }

        /// <summary>
        /// The smallest of 1, 2, 2.5, 5 or 10 times a power of ten that is at least the value.
        /// </summary>
        private static double GetNiceCeiling(double p_d)
        {
            // Zero or a negative value returns 1, so the frequency scale is never zero when bar
            // heights are divided by it.
            if (p_d <= 0)
            {
                return 1.0;
            }
            // For 37 the power is 10, and the multiples give 10, 20 and 25 before 50, the first at
            // least 37. For 0.3 the power is 0.1 and the result is 0.5.
            double dPower = Math.Pow(10, Math.Floor(Math.Log10(p_d)));
            foreach (double dMultiple in new double[] { 1, 2, 2.5, 5, 10 })
            {
                if (dMultiple * dPower >= p_d)
                {
                    return dMultiple * dPower;
                }
            }
            return 10 * dPower;
        }

        #endregion

        #region menu

        private void OnOptions(object sender, EventArgs e)
        {
            // The dialog is given this report and works on its option fields; the graph is redrawn
            // only when it returns OK.
            ReportOptionsDialog dialog = new ReportOptionsDialog(this);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                if (m_bProjectOptions)
                {
                    StoreProjectOptions();
                }
                m_panel.Invalidate();
            }
        }

        private void OnCopy(object sender, EventArgs e)
        {
            // The bitmap has the panel's size, so the copy matches what is on screen; DrawGraph
            // fills it white first.
            Bitmap bitmap = new Bitmap(m_panel.ClientSize.Width, m_panel.ClientSize.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                DrawGraph(g, new Rectangle(Point.Empty, bitmap.Size));
            }
            // The clipboard receives the whole graph as an image, titles included.
            Clipboard.SetImage(bitmap);
        }

        private void OnPrint(object sender, EventArgs e)
        {
            PrintDocument document = new PrintDocument();
            // The orientation starts from the saved option and is saved back only when the preview
            // closes with OK.
            document.DefaultPageSettings.Landscape = Options.s_bLandscapeReports;
            // Each page draws the graph into the page's margin bounds, so the layout scales to the
            // paper just as it does to the window.
            document.PrintPage += delegate (object o, PrintPageEventArgs p) { DrawGraph(p.Graphics, p.MarginBounds); };
            ZenvilioPrintPreviewDialog preview = new ZenvilioPrintPreviewDialog();
            preview.m_bAllowPageSelection = false;
            preview.Document = document;
            preview.InitializeComponent();
            if (preview.ShowDialog(this) == DialogResult.OK)
            {
                Options.s_bLandscapeReports = document.DefaultPageSettings.Landscape;
            }
        }

        #endregion
    }
}
