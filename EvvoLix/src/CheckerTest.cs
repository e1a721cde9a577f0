using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Base of the schedule checks. Every check exists once (GetTestObject) and keeps its own
    /// selection, exclusions, threshold, goal and the counts of its last run. A run calls
    /// Initialize, then ApplyTest for every task that Excluded lets through; ApplyTestInternal adds
    /// to m_nTotal and m_nCount and returns true for a task the check flags.
    /// </summary>
    public abstract class CheckerTest
    {
        /// <summary>
        /// The 31 checks in the order of the option strings and presets. Values 9 to 24 follow the
        /// DCMA 14-point assessment (#1 logic as two checks, #9 invalid dates as two checks).
        /// </summary>
        public enum Tests
        {
            SUMMARY_RELS,
            SUMMARY_RESOURCES,
            MANY_PREDS,
            MANY_SUCCS,
            TASKMODE,
            SCHEDMODE,
            MODE,
            DUPLICATE_NAMES,
            OUT_OF_SEQUENCE,
            NO_PREDS,
            NO_SUCCS,
            LEADS,
            LAGS,
            REL_TYPES,
            HARD_CONSTRAINTS,
            HIGH_FLOAT,
            NEGATIVE_FLOAT,
            HIGH_DURATION,
            INVALID_FORECAST,
            INVALID_ACTUAL,
            NO_RESOURCES,
            MISSED_TASKS,
            CRITICAL_PATH,
            CPLI,
            BEI,
            REDUNDANT,
            MILESTONE_RESOURCES,
            DANGLING_STARTS,
            DANGLING_FINISHES,
            MISSING_BASELINE,
            PLANNED_DURATION,
        }

        public enum ResultFormat
        {
            BOTH,
        }

        /// <summary>
        /// How the count is held against the goal: as a number, or (PC) as a percentage of the
        /// total. ZERO is a count that must be nought.
        /// </summary>
        public enum GoalType
        {
            EQ,
            LT,
            LE,
            GE,
            GT,
            EQPC,
            LTPC,
            LEPC,
            GEPC,
            GTPC,
            ZERO,
        }

        /// <summary>
        /// Exclusion letters by bit: Completed, LOE, Summary, Milestone, Planning package, Not
        /// active, user-eXcluded. Exclusions are stored as these bits (4 is "S").
        /// </summary>
        public const string s_sExclusionLetters = "CLSMPNX";

        public static uint[] s_testMasks = CreateMasks();

        public static Checker s_checker;

        public static Color s_colorGreen = Color.LightGreen;

        public static Color s_colorYellow = Color.Yellow;

        public static Color s_colorRed = Color.LightCoral;

        public static List<CheckerRelationship> s_listPreds = new List<CheckerRelationship>();

        private static int s_nPredsUID = -1;

        /// <summary>
        /// Standard and DCMA defaults per check: selection with exclusion bits, threshold, goal.
        /// "GT95" stands for the goal ">0.95" written with the local decimal separator.
        /// </summary>
        private static string[] s_arrStandard =
        {
            "T0|0|ZERO", "T0|0|ZERO", "F15|10|=0%", "F15|10|=0%", "T0|0|ZERO", "F0|0|ZERO", "T0|0|ZERO", "T0|0|ZERO",
            "T4|0|ZERO", "T4|0|=1", "T4|0|=1", "T0|0|ZERO", "T0|0|<5%", "T0|0|>90%", "T0|0|<5%", "T0|44d|<5%",
            "T0|0|ZERO", "F31|44d|<5%", "T0|0|ZERO", "T4|0|ZERO", "T12|0|ZERO", "F14|0|<5%", "F37|120w|=0%", "F5|0|GT95",
            "F14|0|GT95", "F0|0|ZERO", "T0|0|ZERO", "F0|0|=0%", "F0|0|=0%", "F0|0|ZERO", "T20|44d|<5%",
        };

        private static string[] s_arrDCMA =
        {
            "F0|0|ZERO", "F0|0|ZERO", "F15|10|=0%", "F15|10|=0%", "F0|0|ZERO", "F0|0|ZERO", "F0|0|ZERO", "F0|0|ZERO",
            "F4|0|ZERO", "T4|0|<5%", "T4|0|<5%", "T0|0|ZERO", "T0|0|<5%", "T0|0|>90%", "T0|0|<5%", "T0|44d|<5%",
            "T0|0|ZERO", "T31|44d|<5%", "T0|0|ZERO", "T4|0|ZERO", "T12|0|ZERO", "T14|0|<5%", "T37|120w|=0%", "T5|0|GT95",
            "T14|0|GT95", "F0|0|ZERO", "F0|0|ZERO", "F0|0|=0%", "F0|0|=0%", "F0|0|ZERO", "F20|44d|<5%",
        };

        private static CheckerTest[] s_arrTests = CreateTests();

        protected CheckerTest(CheckerTest.Tests p_eTest)
        {
            m_eTest = p_eTest;
            m_nSortOrder = (int)p_eTest;
            m_eGoalType = GoalType.ZERO;
        }

        private static uint[] CreateMasks()
        {
            uint[] masks = new uint[31];
            for (int i = 0; i < masks.Length; ++i)
            {
                masks[i] = 1u << i;
            }
            return masks;
        }

        private static CheckerTest[] CreateTests()
        {
            CheckerTest[] tests =
            {
                new TestSummaryRelationships(Tests.SUMMARY_RELS), new TestSummaryResources(Tests.SUMMARY_RESOURCES),
                new TestManyPreds(Tests.MANY_PREDS), new TestManySuccs(Tests.MANY_SUCCS),
                new TestTaskMode(Tests.TASKMODE), new TestScheduleMode(Tests.SCHEDMODE), new TestInactive(Tests.MODE),
                new TestDuplicateNames(Tests.DUPLICATE_NAMES), new TestOutOfSequence(Tests.OUT_OF_SEQUENCE),
                new TestNoPredecessors(Tests.NO_PREDS), new TestNoSuccessors(Tests.NO_SUCCS),
                new TestLeads(Tests.LEADS), new TestLags(Tests.LAGS), new TestFS(Tests.REL_TYPES),
                new TestConstraint(Tests.HARD_CONSTRAINTS), new TestFloat(Tests.HIGH_FLOAT),
                new TestNegativeFloat(Tests.NEGATIVE_FLOAT), new TestDuration(Tests.HIGH_DURATION),
                new TestPlannedPast(Tests.INVALID_FORECAST), new TestActualFuture(Tests.INVALID_ACTUAL),
                new TestNoResource(Tests.NO_RESOURCES), new TestMissedTasks(Tests.MISSED_TASKS),
                new TestCriticalPath(Tests.CRITICAL_PATH), new TestCPLI(Tests.CPLI), new TestBEI(Tests.BEI),
                new TestRedundant(Tests.REDUNDANT), new TestMilestoneResources(Tests.MILESTONE_RESOURCES),
                new TestDanglingStarts(Tests.DANGLING_STARTS), new TestDanglingFinishes(Tests.DANGLING_FINISHES),
                new TestMissingBaseline(Tests.MISSING_BASELINE), new TestPlannedDuration(Tests.PLANNED_DURATION),
            };
            ApplyDefaults(tests, s_arrStandard, ">" + (0.95).ToString(CultureInfo.CurrentCulture), false);
            return tests;
        }

        /// <summary>
        /// Loads one default table into the checks. With p_bDCMA the DCMA metrics come first in
        /// the sort order, in metric order, and the other checks follow in enum order.
        /// </summary>
        private static void ApplyDefaults(CheckerTest[] p_tests, string[] p_arrDefaults, string p_sGTPoint95, bool p_bDCMA)
        {
            foreach (CheckerTest t in p_tests)
            {
                string[] fields = p_arrDefaults[(int)t.m_eTest].Split('|');
                t.SetSelected(fields[0][0] == 'T');
                t.SetExclusions(int.Parse(fields[0].Substring(1)));
                t.SetThreshold(fields[1]);
                t.SetGoal(fields[2] == "GT95" ? p_sGTPoint95 : fields[2]);
                t.m_nSortOrder = (int)t.m_eTest + (p_bDCMA && !t.m_bDCMA ? 100 : 0);
                t.Initialize();
            }
        }

        public static CheckerTest GetTestObject(CheckerTest.Tests p_eTest)
        {
            return s_arrTests[(int)p_eTest];
        }

        public static bool CheckTest(uint p_uTestMask, CheckerTest.Tests p_eTest)
        {
            return (p_uTestMask & s_testMasks[(int)p_eTest]) != 0;
        }

        public static bool IsTestSelected(CheckerTest.Tests p_eTest)
        {
            return GetTestObject(p_eTest).Selected();
        }

        public static List<CheckerTest> GetSelectedTestList()
        {
            List<CheckerTest> list = new List<CheckerTest>();
            foreach (CheckerTest t in s_arrTests)
            {
                if (t.Selected())
                {
                    list.Add(t);
                }
            }
            return list;
        }

        /// <summary>
        /// The 31 triplets of the option string, each field led by p_cSplit: "|T4|44d|&lt;5%".
        /// </summary>
        public static string GetOptionString(char p_cSplit)
        {
            StringBuilder sb = new StringBuilder();
            foreach (CheckerTest t in s_arrTests)
            {
                sb.Append(p_cSplit).Append(t.m_bSelected ? 'T' : 'F').Append(t.m_nExclusions);
                sb.Append(p_cSplit).Append(t.GetThresholdString());
                sb.Append(p_cSplit).Append(t.GetGoalString());
            }
            return sb.ToString();
        }

        public static void InitializeResetableColumns(string p_sGTPoint95)
        {
            ApplyDefaults(s_arrTests, s_arrStandard, p_sGTPoint95, false);
        }

        public static void InitializeResetableColumnsDCMA(string p_sGTPoint95)
        {
            ApplyDefaults(s_arrTests, s_arrDCMA, p_sGTPoint95, true);
        }

        private CheckerTest.Tests m_eTest;

        private bool m_bSelected;

        private int m_nExclusions;

        private int m_nRowNumber;

        private int m_nSortOrder;

        /// <summary>
        /// Set by DCMATest: a DCMA metric skips tasks without a baseline when the baseline is
        /// required.
        /// </summary>
        protected bool m_bDCMA;

        protected int m_nTotal;

        protected int m_nCount;

        protected int m_nThreshold;

        /// <summary>
        /// A count or a percentage; hundredths for a ratio check (IsRatio).
        /// </summary>
        protected int m_nGoal;

        protected CheckerTest.GoalType m_eGoalType;

        protected bool m_bCurrent;

        /// <summary>
        /// The question of a fix-all, followed by the check and its last result.
        /// </summary>
        protected string FormText(string p_sText)
        {
            Color color;
            string sText = p_sText.Trim();
            if (!sText.EndsWith("?"))
            {
                sText += "?";
            }
            return sText + "\n\n" + GetTestText(false, false, s_checker) + ": " + GetResultText(ResultFormat.BOTH, true, out color);
        }

        protected string GetGoalString(int p_nGoalDifference, CheckerTest.GoalType p_eGoalType)
        {
            string sValue = IsRatio() ? (p_nGoalDifference / 100.0).ToString("0.00") : p_nGoalDifference.ToString();
            switch (p_eGoalType)
            {
                case GoalType.EQ: return "=" + sValue;
                case GoalType.LT: return "<" + sValue;
                case GoalType.LE: return "<=" + sValue;
                case GoalType.GE: return ">=" + sValue;
                case GoalType.GT: return ">" + sValue;
                case GoalType.EQPC: return "=" + sValue + "%";
                case GoalType.LTPC: return "<" + sValue + "%";
                case GoalType.LEPC: return "<=" + sValue + "%";
                case GoalType.GEPC: return ">=" + sValue + "%";
                case GoalType.GTPC: return ">" + sValue + "%";
                default: return "ZERO";
            }
        }

        /// <summary>
        /// Fills s_listPreds with the task's predecessor links. The list of the last task is kept,
        /// so several checks of the same task read it once; Initialize forgets it.
        /// </summary>
        protected void GetPredecessors(MSP.Task p_task, bool p_bForceRefresh)
        {
            if (!p_bForceRefresh && s_nPredsUID == p_task.UniqueID)
            {
                return;
            }
            s_listPreds = CheckerRelationship.ParseList(p_task.UniqueIDPredecessors);
            s_nPredsUID = p_task.UniqueID;
        }

        /// <summary>
        /// For a check that judges each predecessor link (ApplyLinkTest): true for a link it flags.
        /// </summary>
        protected virtual bool FlagsLink(CheckerRelationship p_rel, MSP.Task p_task, Checker p_inspector)
        {
            return false;
        }

        /// <summary>
        /// Counts every predecessor link of the task in the total and each link FlagsLink flags in
        /// the count; true when one is flagged.
        /// </summary>
        protected bool ApplyLinkTest(MSP.Task p_task, Checker p_inspector, bool p_bForceRefresh)
        {
            bool bFail = false;
            GetPredecessors(p_task, p_bForceRefresh);
            foreach (CheckerRelationship rel in s_listPreds)
            {
                ++m_nTotal;
                if (FlagsLink(rel, p_task, p_inspector))
                {
                    ++m_nCount;
                    bFail = true;
                }
            }
            return bFail;
        }

        /// <summary>
        /// The links FlagsLink flags, as Project writes them: "12FS-1 day; 14SS".
        /// </summary>
        protected string GetFlaggedLinks(MSP.Task p_task, Checker p_inspector)
        {
            List<CheckerRelationship> list = new List<CheckerRelationship>();
            GetPredecessors(p_task, true);
            foreach (CheckerRelationship rel in s_listPreds)
            {
                if (FlagsLink(rel, p_task, p_inspector))
                {
                    list.Add(rel);
                }
            }
            return string.Join("; ", list);
        }

        /// <summary>
        /// The tool tip of a check that needs both a baseline and a status date.
        /// </summary>
        protected bool GetBaselineAndStatusToolTip(out string p_sToolTipText, Checker p_inspector)
        {
            p_sToolTipText = string.Empty;
            if (!p_inspector.m_bBaselineExists)
            {
                p_sToolTipText = "There is no baseline defined.";
            }
            else if (!p_inspector.m_bStatusDateExists)
            {
                p_sToolTipText = "There is no status date defined.";
            }
            return p_sToolTipText.Length > 0;
        }

        /// <summary>
        /// True for a check whose result is the ratio count/total (CPLI, BEI) rather than a count.
        /// </summary>
        protected virtual bool IsRatio()
        {
            return false;
        }

        public CheckerTest.Tests GetEnum()
        {
            return m_eTest;
        }

        public uint GetMask()
        {
            return s_testMasks[(int)m_eTest];
        }

        public bool GetCurrent()
        {
            return m_bCurrent;
        }

        /// <summary>
        /// Called by the checker when a run of this check has gone through every task.
        /// </summary>
        public void SetCurrent(bool p_bCurrent)
        {
            m_bCurrent = p_bCurrent;
        }

        public bool Selected()
        {
            return m_bSelected;
        }

        public void SetSelected(bool p_bSelected)
        {
            m_bSelected = p_bSelected;
        }

        /// <summary>
        /// Takes one flagged task off the count; true when none is left.
        /// </summary>
        public bool DecrementCount()
        {
            if (m_nCount > 0)
            {
                --m_nCount;
            }
            return m_nCount == 0;
        }

        public bool ApplyTest(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            return ApplyTestInternal(p_task, p_inspector, p_bFromTaskDetail);
        }

        /// <summary>
        /// True when one of the check's exclusion letters applies to the task, or, for a DCMA
        /// metric with the baseline required, when the task has no baseline.
        /// </summary>
        public bool Excluded(MSP.Task p_task, Checker p_inspector, bool p_bRequireBaseline)
        {
            for (int i = 0; i < s_sExclusionLetters.Length; ++i)
            {
                if ((m_nExclusions & (1 << i)) != 0 && p_inspector.MatchesExclusion(s_sExclusionLetters[i], p_task))
                {
                    return true;
                }
            }
            return m_bDCMA && p_bRequireBaseline && !p_inspector.HasBaseline(p_task);
        }

        public bool GetExclusionString(out string p_sText)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s_sExclusionLetters.Length; ++i)
            {
                if ((m_nExclusions & (1 << i)) != 0)
                {
                    sb.Append(s_sExclusionLetters[i]);
                }
            }
            p_sText = sb.ToString();
            return AllowedExclusions() != string.Empty;
        }

        /// <summary>
        /// Letters outside AllowedExclusions are dropped and RequiredExclusions are always kept.
        /// </summary>
        public bool SetExclusions(string p_sExclusions)
        {
            int nBits = 0;
            foreach (char c in (p_sExclusions ?? string.Empty).ToUpper())
            {
                int i = s_sExclusionLetters.IndexOf(c);
                if (i >= 0)
                {
                    nBits |= 1 << i;
                }
            }
            return SetExclusions(nBits);
        }

        public bool SetExclusions(int p_nExclusions)
        {
            int nAllowed = 0;
            int nRequired = 0;
            for (int i = 0; i < s_sExclusionLetters.Length; ++i)
            {
                if (AllowedExclusions().IndexOf(s_sExclusionLetters[i]) >= 0)
                {
                    nAllowed |= 1 << i;
                }
                if (RequiredExclusions().IndexOf(s_sExclusionLetters[i]) >= 0)
                {
                    nRequired |= 1 << i;
                }
            }
            int nExclusions = (p_nExclusions & nAllowed) | nRequired;
            bool bChanged = nExclusions != m_nExclusions;
            m_nExclusions = nExclusions;
            return bChanged;
        }

        public bool GetThresholdString(out string p_sText)
        {
            if (!UsesThreshold())
            {
                p_sText = string.Empty;
                return false;
            }
            p_sText = GetThresholdString();
            return true;
        }

        public bool SetThreshold(int p_nThreshold)
        {
            bool bChanged = p_nThreshold != m_nThreshold;
            m_nThreshold = p_nThreshold;
            return bChanged;
        }

        /// <summary>
        /// Reads a stored threshold: a plain number, or a duration such as "44d" in minutes.
        /// </summary>
        public bool SetThreshold(string p_sThreshold)
        {
            int nThreshold;
            MSP.PjFormatUnit eUnits;
            if (int.TryParse(p_sThreshold, NumberStyles.Integer, CultureInfo.InvariantCulture, out nThreshold)
                || Duration.StringToDuration(p_sThreshold, out nThreshold, out eUnits))
            {
                return SetThreshold(nThreshold);
            }
            return false;
        }

        public string GetGoalString()
        {
            return GetGoalString(m_nGoal, m_eGoalType);
        }

        /// <summary>
        /// Accepts "ZERO" (or any text starting with Z), or an optional comparison (&lt;, &lt;=,
        /// =, &gt;=, &gt;; = when left out), a number and an optional "%". False for null or
        /// unreadable text, which leaves the goal as it was.
        /// </summary>
        public bool SetGoal(string p_sGoal)
        {
            if (p_sGoal == null || p_sGoal.Trim().Length == 0)
            {
                return false;
            }
            string s = p_sGoal.Trim().ToUpper();
            GoalType eType = GoalType.ZERO;
            int nGoal = 0;
            if (s[0] != 'Z')
            {
                string sOperator = s.StartsWith("<=") || s.StartsWith(">=") ? s.Substring(0, 2) : (s[0] == '<' || s[0] == '>' || s[0] == '=') ? s.Substring(0, 1) : "=";
                if (s.StartsWith(sOperator))
                {
                    s = s.Substring(sOperator.Length).Trim();
                }
                bool bPercent = s.EndsWith("%") && !IsRatio();
                double dValue;
                if (!double.TryParse(s.TrimEnd('%').Replace(Duration.cDecimalSeparator, '.').Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                {
                    return false;
                }
                nGoal = (int)Math.Round(IsRatio() ? dValue * 100 : dValue);
                switch (sOperator)
                {
                    case "<": eType = bPercent ? GoalType.LTPC : GoalType.LT; break;
                    case "<=": eType = bPercent ? GoalType.LEPC : GoalType.LE; break;
                    case ">=": eType = bPercent ? GoalType.GEPC : GoalType.GE; break;
                    case ">": eType = bPercent ? GoalType.GTPC : GoalType.GT; break;
                    default: eType = bPercent ? GoalType.EQPC : GoalType.EQ; break;
                }
            }
            bool bChanged = eType != m_eGoalType || nGoal != m_nGoal;
            m_eGoalType = eType;
            m_nGoal = nGoal;
            return bChanged;
        }

        /// <summary>
        /// Compares the count (a percentage of the total for the PC types, count/total for a
        /// ratio check) with the goal.
        /// </summary>
        private bool GoalMet()
        {
            double dValue = m_nCount;
            double dGoal = m_nGoal;
            if (IsRatio())
            {
                dValue = (double)m_nCount / m_nTotal;
                dGoal = m_nGoal / 100.0;
            }
            else if (m_eGoalType >= GoalType.EQPC && m_eGoalType <= GoalType.GTPC)
            {
                dValue = 100.0 * m_nCount / m_nTotal;
            }
            switch (m_eGoalType)
            {
                case GoalType.EQ:
                case GoalType.EQPC: return Math.Abs(dValue - dGoal) < 1e-9;
                case GoalType.LT:
                case GoalType.LTPC: return dValue < dGoal;
                case GoalType.LE:
                case GoalType.LEPC: return dValue <= dGoal;
                case GoalType.GE:
                case GoalType.GEPC: return dValue >= dGoal;
                case GoalType.GT:
                case GoalType.GTPC: return dValue > dGoal;
                default: return m_nCount == 0;
            }
        }

        /// <summary>
        /// Empty and white for an unselected check, the not-available text before a run, else
        /// "count of total (percentage)" (a ratio check shows count/total first), green when the
        /// goal is met, red when not and yellow when there was nothing to measure.
        /// </summary>
        public string GetResultText(CheckerTest.ResultFormat p_eFormat, bool p_bIncludeTotal, out Color p_color)
        {
            p_color = Color.White;
            if (!m_bSelected)
            {
                return string.Empty;
            }
            if (!m_bCurrent)
            {
                return MSPDataAccess.NotAvailableStringLocal;
            }
            string sText;
            if (IsRatio())
            {
                sText = m_nTotal > 0 ? ((double)m_nCount / m_nTotal).ToString("0.00") : MSPDataAccess.NotAvailableStringLocal;
                if (p_bIncludeTotal)
                {
                    sText += " (" + m_nCount.ToString() + "/" + m_nTotal.ToString() + GetDenomString() + ")";
                }
            }
            else
            {
                sText = m_nCount.ToString();
                if (p_bIncludeTotal)
                {
                    sText += " of " + m_nTotal.ToString() + GetDenomString();
                }
                if (m_nTotal > 0)
                {
                    sText += " (" + (100.0 * m_nCount / m_nTotal).ToString("F2") + "%)";
                }
            }
            p_color = m_nTotal == 0 ? s_colorYellow : GoalMet() ? s_colorGreen : s_colorRed;
            return sText;
        }

        public int GetRowNumber()
        {
            return m_nRowNumber;
        }

        public void SetRowNumber(int p_nRow)
        {
            m_nRowNumber = p_nRow;
        }

        public int GetSortOrder()
        {
            return m_nSortOrder;
        }

        /// <summary>
        /// The check's text with the metric number the checker currently shows.
        /// </summary>
        public override string ToString()
        {
            return GetTestText(s_checker != null && s_checker.m_bIncludeDCMANumber, s_checker != null && s_checker.m_bIncludeCIOBNumber, s_checker);
        }

        public virtual bool CanFixAll()
        {
            return false;
        }

        public virtual string RequiredExclusions()
        {
            return string.Empty;
        }

        public virtual string AllowedExclusions()
        {
            return "CLMSPNX";
        }

        /// <summary>
        /// The checks to run again after this check's fix-all.
        /// </summary>
        public virtual uint GetRetestMask()
        {
            return 0;
        }

        public virtual bool FixAll(Checker p_inspector)
        {
            return false;
        }

        public abstract string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector);

        /// <summary>
        /// True with a text when there is something to tell about the check, such as why it is
        /// disabled.
        /// </summary>
        public virtual bool GetToolTipText(out string sToolTipText, Checker p_inspector)
        {
            sToolTipText = string.Empty;
            return false;
        }

        public virtual bool UsesStatusDate()
        {
            return false;
        }

        public virtual bool UsesThreshold()
        {
            return false;
        }

        public virtual bool Enable(Checker p_inspector)
        {
            return true;
        }

        protected abstract bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail);

        public virtual SITaskDetail.Tabs GetTab()
        {
            return SITaskDetail.Tabs.NONE;
        }

        public virtual string GetDenomString()
        {
            return " tasks";
        }

        public virtual string GetDetailHeader()
        {
            return "Unique ID";
        }

        public virtual int GetDetailWidth()
        {
            return 80;
        }

        public virtual object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            return p_task.UniqueID;
        }

        public virtual DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
        {
            p_sortDirection = ListSortDirection.Ascending;
            return p_dlg.GetDetailColumn();
        }

        /// <summary>
        /// Clears the counts of the last run before a new one.
        /// </summary>
        public virtual void Initialize()
        {
            m_nTotal = 0;
            m_nCount = 0;
            m_bCurrent = false;
            s_nPredsUID = -1;
        }

        /// <summary>
        /// The threshold as stored in the option string and shown in the grid.
        /// </summary>
        protected virtual string GetThresholdString()
        {
            return m_nThreshold.ToString();
        }
    }
}
