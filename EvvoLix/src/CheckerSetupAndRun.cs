using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public partial class Checker
    {
        /// <summary>
        /// How well a line of the parameter file matches the project, worst first.
        /// </summary>
        public enum ProjectMatch
        {
            NONE,
            GENERIC,
            PARTIAL,
            FULL,
        }

        /// <summary>
        /// The most lines of other projects that the parameter file keeps.
        /// </summary>
        private const int MAX_PROJECT_PARAMETERS = 100;

        private bool m_bAutoRun;
        public bool m_bBaselineExists;
        private bool m_bBeginPrint;
        private bool m_bCancel;
        private bool m_bCommitError;
        private bool m_bDontZeroCount;
        private bool m_bFilterSet;
        private bool m_bHideUnchecked;
        private bool m_bHighlight;
        public bool m_bIncludeCIOBNumber;
        public bool m_bIncludeDCMANumber;
        public bool m_bIsClosed;
        private bool m_bLastCheckboxValue;
        private bool m_bRequireBaseline;
        private bool m_bRunning;
        private bool m_bSettingsChanged;
        public bool m_bStatusDateExists;
        private bool m_bSuppressChangeActions;
        private bool m_bTestCurrent;
        private Color m_colorGrey;
        private Color m_colorWhite;
        private ConfigurationObject m_config;
        private char m_cSplit1;
        private char m_cSplit2New;
        private char m_cSplit2Old;
        private MSPDataAccess m_dataAccess;
        private DateTime m_dateFinish;
        private DateTime m_dateFinishComplete;
        private DateTime m_datePlanningPackageCutoff;
        private DateTime m_dateStart;
        private DateTime m_dateStartComplete;
        private DateTime m_dateStatus;
        private Form m_dlgAbout;
        private TopLevelObject m_tlo;
        private MilestoneDefinition.MilestoneDef m_eMilestoneDef;
        private Checker.ProjectMatch m_eProjectMatch;
        private ListSortDirection m_eSortDirection;
        private Font m_font;
        private Font m_fontHeader;
        private List<string> m_listConfigStrings;
        private List<Relationship> m_listRedundant;
        private Dictionary<int, uint> m_map;
        private Dictionary<int, Test12DurationObject> m_mapTest12Slacks;
        private Dictionary<int, uint> m_mapUIDtoFlags;
        private Dictionary<int, MSP.Task> m_mapUIDtoTask;
        private int m_nBaselineNumber;
        private int m_nCheckboxCount;
        private int m_nColumnCurrentSortOrder;
        private int m_nColWid1;
        private int m_nColWid2;
        private int m_nColWid3;
        private int m_nFirstPage;
        private int m_nFooterHeight;
        private int m_nFooterWidth;
        private int m_nLeftMargin;
        private int m_nPageHeight;
        private int m_nPageNumber;
        private int m_nPageWidth;
        private int m_nProjectIndex;
        private int m_nRowCount;
        private int m_nRowHeight;
        private int m_nTopMargin;
        private uint m_nTotalFlags;
        private int m_nY;
        private MSP.PjField m_pjLOEField;
        private MSP.PjField m_pjPPField;
        private MSP.Project m_project;
        private RiskAnalysis m_riskAnalysisObject;
        private string m_sGTPoint95;
        private string m_sLastCellValue;
        private MSP.Tasks m_tasks;
        private CheckerTest m_testFilter;
        private uint m_uMask;

        /// <summary>
        /// The checker window for p_project: one row per check, filled from the settings stored
        /// for the project (notes or parameter file), the user's or the system defaults, or the
        /// standard set.
        /// </summary>
        public Checker(TopLevelObject p_tlo, MSP.Project p_project, MSPDataAccess p_dataAccess, Form p_aboutDlg)
        {
            InitializeComponent();
            m_dataAccess = p_dataAccess;
            m_dlgAbout = p_aboutDlg;
            m_tlo = p_tlo;
            m_colorWhite = Color.White;
            m_colorGrey = Color.LightGray;
            m_cSplit1 = '*';
            m_cSplit2Old = '|';
            m_cSplit2New = '|';
            m_sGTPoint95 = ">" + (0.95).ToString("0.00");
            m_listRedundant = new List<Relationship>();
            m_mapUIDtoFlags = new Dictionary<int, uint>();
            m_mapTest12Slacks = new Dictionary<int, Test12DurationObject>();
            InitializeZenvilioForm();
            Restart(p_project);
        }

        /// <summary>
        /// Builds the window for another project: status date, settings, grid, and a first run in
        /// auto-run mode.
        /// </summary>
        private void Restart(MSP.Project p_project)
        {
            // Another project passes the add-in's project check first, as at the ribbon button:
            // the academic limit and the project's own settings; a refused one closes the window.
            if (m_project != null && !m_tlo.CheckProject(true))
            {
                Close();
                return;
            }
            m_project = p_project;
            CheckerTest.s_checker = this;
            Text = "Schedule Inspector - " + m_project.Name;
            m_listRedundant.Clear();
            m_riskAnalysisObject = null;
            m_mapUIDtoFlags.Clear();
            m_mapUIDtoTask = null;
            m_nTotalFlags = 0;
            object oStatusDate = m_project.StatusDate;
            m_bStatusDateExists = oStatusDate is DateTime;
            m_dateStatus = m_bStatusDateExists ? (DateTime)oStatusDate : DateTime.Today;
            dateTimePickerStatus.Value = m_dateStatus;
            dateTimePickerStatus.Visible = m_bStatusDateExists;
            textBox1.Visible = !m_bStatusDateExists;

            m_bHideUnchecked = true;
            m_bAutoRun = false;
            m_bIncludeDCMANumber = false;
            m_bIncludeCIOBNumber = false;
            m_nColumnCurrentSortOrder = ColumnCondition.Index;
            m_eSortDirection = ListSortDirection.Ascending;
            m_config = new ConfigurationObject(m_cSplit2New);
            CheckerTest.InitializeResetableColumns(m_sGTPoint95);
            SetOptions();
            TranslateConfig();
            SetPPDate();
            PopulateGrid();
            EnableCheckBoxes();
            // The rows of checks EnableCheckBoxes has deselected show no result.
            BlankOutResults();
            SetMenuCheckedItems();
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\Zenvilio\Schedule Inspector\MSP");
            ForUserDefaultTestsToolStripMenuItem.Enabled = regKey != null && regKey.GetValue("UserDefaultSettings") is string;
            ForUserDefaultTestsToolStripMenuItem.ToolTipText = ForUserDefaultTestsToolStripMenuItem.Enabled ? string.Empty : "No settings saved as my defaults yet.";
            if (regKey != null)
            {
                regKey.Close();
            }
            dataGridView1.Sort(dataGridView1.Columns[m_nColumnCurrentSortOrder], m_eSortDirection);
            HideOrShowRows();
            m_bSettingsChanged = false;
            m_bTestCurrent = false;
            if (m_bAutoRun)
            {
                RunTests();
            }
            EnableControls();
        }

        private void runNowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunTests();
        }

        private void RunTests()
        {
            RunTests(CheckerTest.GetSelectedTestList());
        }

        /// <summary>
        /// Runs the given checks over every task: each check that does not exclude the task
        /// applies to it, and a task it flags gets the check's bit in m_mapUIDtoFlags. Escape or
        /// Cancel stops the run and leaves the checks not current.
        /// </summary>
        private void RunTests(List<CheckerTest> p_listTests)
        {
            if (m_bRunning)
            {
                return;
            }
            SetRunning(true);
            m_bCancel = false;
            Cursor = Cursors.WaitCursor;
            m_dateStartComplete = DateTime.Now;
            try
            {
                uint uMask = 0;
                foreach (CheckerTest test in p_listTests)
                {
                    test.Initialize();
                    uMask |= test.GetMask();
                }
                ClearFlags(uMask);
                m_mapUIDtoTask = null;
                bool bRedundant = p_listTests.Contains(CheckerTest.GetTestObject(CheckerTest.Tests.REDUNDANT));
                bool bSlack = p_listTests.Contains(CheckerTest.GetTestObject(CheckerTest.Tests.CRITICAL_PATH));
                if (bRedundant || bSlack)
                {
                    RunDeterministicPass(bRedundant, bSlack);
                }
                int nTask = 0;
                foreach (MSP.Task task in m_project.Tasks)
                {
                    if (task == null)
                    {
                        continue;
                    }
                    if (++nTask % 100 == 0)
                    {
                        Application.DoEvents();
                    }
                    if (m_bCancel)
                    {
                        break;
                    }
                    uint uFlags;
                    m_mapUIDtoFlags.TryGetValue(task.UniqueID, out uFlags);
                    foreach (CheckerTest test in p_listTests)
                    {
                        if (!test.Excluded(task, this, m_bRequireBaseline) && test.ApplyTest(task, this, false))
                        {
                            uFlags |= test.GetMask();
                        }
                    }
                    m_mapUIDtoFlags[task.UniqueID] = uFlags;
                    m_nTotalFlags |= uFlags;
                }
                foreach (CheckerTest test in p_listTests)
                {
                    test.SetCurrent(!m_bCancel);
                    UpdateResult(test);
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Run Tests");
            }
            m_dateFinishComplete = DateTime.Now;
            Cursor = Cursors.Default;
            SetRunning(false);
            m_bTestCurrent = !m_bCancel && AreAllSelectedTestsCurrent();
            EnableControls();
        }

        /// <summary>
        /// The deterministic pass for the redundant-link and critical-path checks: it registers
        /// redundant links (RegisterRedundant), written to the redundancy file, and each task's
        /// total slack (RegisterTest12Slack).
        /// </summary>
        private void RunDeterministicPass(bool p_bRedundant, bool p_bSlack)
        {
            m_listRedundant.Clear();
            InitializeTest12Slacks("Delay absorbed");
            m_dateStart = DateTime.Now;
            m_riskAnalysisObject = new RiskAnalysis(m_project, this);
            m_riskAnalysisObject.RunChecks(p_bRedundant, p_bSlack);
            if (p_bRedundant)
            {
                ShowRedundancies(m_project.Name, m_project.Tasks);
            }
        }

        /// <summary>
        /// Takes the bits of p_uMask off every task and off the flags in use.
        /// </summary>
        private void ClearFlags(uint p_uMask)
        {
            foreach (int nUID in new List<int>(m_mapUIDtoFlags.Keys))
            {
                m_mapUIDtoFlags[nUID] &= ~p_uMask;
            }
            m_nTotalFlags &= ~p_uMask;
        }

        /// <summary>
        /// Clears the results of all checks.
        /// </summary>
        private void BlankOutResults()
        {
            List<CheckerTest> list = new List<CheckerTest>();
            for (CheckerTest.Tests testEnum = CheckerTest.Tests.SUMMARY_RELS; (int)testEnum < 31; testEnum++)
            {
                list.Add(CheckerTest.GetTestObject(testEnum));
            }
            BlankOutResults(list);
        }

        private void BlankOutResults(List<CheckerTest> p_listTests)
        {
            uint uMask = 0;
            foreach (CheckerTest test in p_listTests)
            {
                test.Initialize();
                uMask |= test.GetMask();
                UpdateResult(test);
            }
            ClearFlags(uMask);
            EnableControls();
        }

        /// <summary>
        /// Resets the checks without running them; their results read not available until the
        /// next run.
        /// </summary>
        private void Initialize(List<CheckerTest> p_listTests)
        {
            foreach (CheckerTest test in p_listTests)
            {
                test.Initialize();
                UpdateResult(test);
            }
            m_bTestCurrent = false;
            EnableControls();
        }

        /// <summary>
        /// Writes the check's result and its colour into its row.
        /// </summary>
        private void UpdateResult(CheckerTest p_test)
        {
            Color color;
            DataGridViewCell cell = dataGridView1.Rows[GetRowFromTest(p_test)].Cells[ColumnResult.Index];
            bool bSuppress = m_bSuppressChangeActions;
            m_bSuppressChangeActions = true;
            cell.Value = p_test.GetResultText(CheckerTest.ResultFormat.BOTH, true, out color);
            cell.Style.BackColor = color;
            cell.Style.SelectionBackColor = color;
            cell.Style.SelectionForeColor = Color.Black;
            m_bSuppressChangeActions = bSuppress;
        }

        /// <summary>
        /// Run now (and its F5 key), and the line below the grid with the options and whether the
        /// results are current: not after an edit that marked them stale (m_bTestCurrent) or while
        /// a selected check has not run.
        /// </summary>
        private void EnableControls()
        {
            runNowToolStripMenuItem.Enabled = !m_bRunning && !m_bAutoRun;
            string sState = m_bTestCurrent && AreAllSelectedTestsCurrent()
                ? "Run at " + m_dateStartComplete.ToShortTimeString() + " in " + m_dateFinishComplete.Subtract(m_dateStartComplete).TotalSeconds.ToString("F2") + " seconds. Click a result for its tasks."
                : "Results are not current: Run Tests, Run Now (F5).";
            try
            {
                richTextBox1.Text = GetOptionText().Replace("\n\r", "\n") + "\n" + sState;
            }
            catch (Exception)
            {
                richTextBox1.Text = sState;
            }
        }

        private CheckerTest GetTestObject(int p_nRow)
        {
            return GetTestFromRow(p_nRow);
        }

        /// <summary>
        /// True when the row's check has run and flagged at least one task.
        /// </summary>
        private bool HasTestResults(int p_nRow)
        {
            CheckerTest test = GetTestFromRow(p_nRow);
            return test != null && test.Selected() && test.GetCurrent() && (m_nTotalFlags & test.GetMask()) != 0;
        }

        public MSP.Task GetTaskFromUID(int p_nUID)
        {
            MSP.Task task;
            if (m_mapUIDtoTask == null || !m_mapUIDtoTask.TryGetValue(p_nUID, out task))
            {
                m_mapUIDtoTask = new Dictionary<int, MSP.Task>();
                foreach (MSP.Task t in m_project.Tasks)
                {
                    if (t != null)
                    {
                        m_mapUIDtoTask[t.UniqueID] = t;
                    }
                }
                m_mapUIDtoTask.TryGetValue(p_nUID, out task);
            }
            return task;
        }

        public MSP.Project GetProject()
        {
            return m_project;
        }

        public DateTime GetStatusDate()
        {
            return m_dateStatus;
        }

        /// <summary>
        /// True when the exclusion letter applies to the task: C completed, L level of effort, S
        /// summary, M milestone by the milestone definition, P planning package (marked in its
        /// field or starting after the cutoff), N inactive, X excluded in the user's field.
        /// </summary>
        public bool MatchesExclusion(char p_cExclusion, MSP.Task p_task)
        {
            switch (p_cExclusion)
            {
                case 'C': return p_task.ActualFinish is DateTime;
                case 'L': return m_config.m_cfLOEField.Matches(p_task, m_config.m_sLOEValue);
                case 'S': return p_task.Summary;
                case 'M': return new MilestoneDefinition(m_eMilestoneDef).IsMilestone(p_task, m_nBaselineNumber);
                case 'P': return m_config.m_cfPPField.Matches(p_task, m_config.m_sPPValue) || (p_task.Start is DateTime && p_task.Start > m_datePlanningPackageCutoff);
                case 'N': return !p_task.Active;
                case 'X': return m_config.m_cfExcludeField.Matches(p_task, m_config.m_sExcludeValue);
            }
            return false;
        }

        /// <summary>
        /// True when the task has a start and a finish in the baseline the checker uses.
        /// </summary>
        public bool HasBaseline(MSP.Task p_task)
        {
            object oFinish;
            return GetBaselineFinish(m_nBaselineNumber, p_task, out oFinish) && GetBaselineField(m_nBaselineNumber, p_task, "Start") is DateTime;
        }

        public bool IsRedundant(int p_nPredecessorUID, int p_nSuccessorUID)
        {
            foreach (Relationship rel in m_listRedundant)
            {
                if (rel.GetPredecessor().GetUniqueId() == p_nPredecessorUID && rel.GetSuccessor().GetUniqueId() == p_nSuccessorUID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads BaselineStart/Finish/Duration, or BaselineNStart... for baseline N by late binding;
        /// null when the field cannot be read.
        /// </summary>
        private static object GetBaselineField(int p_nBaselineNumber, MSP.Task p_task, string p_sField)
        {
            try
            {
                if (p_nBaselineNumber < 0 || p_nBaselineNumber > 10)
                {
                    return null;
                }
                if (p_nBaselineNumber == 0)
                {
                    switch (p_sField)
                    {
                        case "Start": return p_task.BaselineStart;
                        case "Finish": return p_task.BaselineFinish;
                        default: return p_task.BaselineDuration;
                    }
                }
                return p_task.GetType().InvokeMember("Baseline" + p_nBaselineNumber.ToString() + p_sField, BindingFlags.GetProperty, null, p_task, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static void SetBaselineField(int p_nBaselineNumber, MSP.Task p_task, string p_sField, object p_value)
        {
            if (p_nBaselineNumber <= 0)
            {
                if (p_sField == "Start")
                {
                    p_task.BaselineStart = p_value;
                }
                else
                {
                    p_task.BaselineFinish = p_value;
                }
                return;
            }
            p_task.GetType().InvokeMember("Baseline" + p_nBaselineNumber.ToString() + p_sField, BindingFlags.SetProperty, null, p_task, new object[] { p_value });
        }

        public bool GetBaselineDuration(MSP.Task p_task, out DurationObject p_dur)
        {
            return GetBaselineDuration(m_nBaselineNumber, p_task, out p_dur);
        }

        /// <summary>
        /// The task's duration in baseline p_nBaselineNumber; false when the task has no finish in
        /// that baseline.
        /// </summary>
        public static bool GetBaselineDuration(int p_nBaselineNumber, MSP.Task p_task, out DurationObject p_dur)
        {
            object oFinish;
            object oDuration = GetBaselineField(p_nBaselineNumber, p_task, "Duration");
            if (!GetBaselineFinish(p_nBaselineNumber, p_task, out oFinish) || !(oDuration is IConvertible) || oDuration is string)
            {
                p_dur = new DurationObject();
                return false;
            }
            p_dur = new DurationObject(oDuration, Duration.DurationToString((int)Math.Round(Convert.ToDouble(oDuration))));
            return true;
        }

        public bool GetBaselineFinish(MSP.Task p_task, out object p_objBase)
        {
            return GetBaselineFinish(m_nBaselineNumber, p_task, out p_objBase);
        }

        /// <summary>
        /// The task's finish in baseline p_nBaselineNumber; false, with the value read, when it is
        /// not a date.
        /// </summary>
        public static bool GetBaselineFinish(int p_nBaselineNumber, MSP.Task p_task, out object p_objBase)
        {
            p_objBase = GetBaselineField(p_nBaselineNumber, p_task, "Finish");
            return p_objBase is DateTime;
        }

        /// <summary>
        /// The task's current (planned) duration; false when it is not a number.
        /// </summary>
        public bool GetPlannedDuration(MSP.Task p_task, out DurationObject p_dur)
        {
            object oDuration = p_task.Duration;
            if (!(oDuration is IConvertible) || oDuration is string)
            {
                p_dur = new DurationObject();
                return false;
            }
            p_dur = (DurationObject)MSPAddInDataPersister.GetMSPFieldValueAsObject(p_task, MSP.PjField.pjTaskDuration);
            return true;
        }

        private void SetManual(MSP.Task p_task, bool p_bManual)
        {
            p_task.Manual = p_bManual;
        }

        private void SetActive(MSP.Task p_task, bool p_bActive)
        {
            p_task.Active = p_bActive;
        }

        private void SetBaselineStart(MSP.Task p_task, object p_date)
        {
            SetBaselineField(m_nBaselineNumber, p_task, "Start", p_date);
        }

        private void SetBaselineFinish(MSP.Task p_task, object p_date)
        {
            SetBaselineField(m_nBaselineNumber, p_task, "Finish", p_date);
        }

        /// <summary>
        /// Copies the configuration into the checker: the baseline when the project has it (else
        /// none), the milestone definition, the LOE and planning package fields and whether DCMA
        /// checks require a baseline.
        /// </summary>
        private void TranslateConfig()
        {
            m_nBaselineNumber = ConfigurationObject.BaselineExists(m_project, m_config.m_nBaselineNumber) ? m_config.m_nBaselineNumber : -1;
            m_bBaselineExists = m_nBaselineNumber >= 0;
            m_bRequireBaseline = m_config.m_bBaselineRequired && m_bBaselineExists;
            m_eMilestoneDef = m_config.m_eMilestoneDef;
            m_pjLOEField = m_config.m_cfLOEField.GetEnum();
            m_pjPPField = m_config.m_cfPPField.GetEnum();
        }

        /// <summary>
        /// Tasks starting more than the configured days after the status date (today without
        /// one) count as planning packages; 0 days means no cutoff.
        /// </summary>
        private void SetPPDate()
        {
            m_datePlanningPackageCutoff = m_config.m_nPlanningPackageDays > 0
                ? (m_bStatusDateExists ? m_dateStatus : DateTime.Today).Date.AddDays(m_config.m_nPlanningPackageDays)
                : DateTime.MaxValue;
        }
    }
}
