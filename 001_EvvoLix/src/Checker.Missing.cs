using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public partial class Checker
    {
        public enum ProjectMatch
        {
            NONE,
            GENERIC,
            PARTIAL,
            FULL,
        }

        public Checker(TopLevelObject p_tlo, MSP.Project p_project, MSPDataAccess p_dataAccess, Form p_aboutDlg)
        {
            throw new NotImplementedException();
        }

        private const int MAX_PROJECT_PARAMETERS = 0;

        private ToolStripMenuItem cancelHighlightFilterToolStripMenuItem;

        private ToolStripMenuItem cancelToolStripMenuItem;

        private DataGridViewTextBoxColumn ColumnCondition;

        private DataGridViewTextBoxColumn ColumnExclude;

        private DataGridViewTextBoxColumn ColumnGoal;

        private DataGridViewTextBoxColumn ColumnLine;

        private DataGridViewButtonColumn ColumnMore;

        private DataGridViewTextBoxColumn ColumnResult;

        private DataGridViewTextBoxColumn ColumnSortOrder;

        private DataGridViewCheckBoxColumn ColumnTest;

        private DataGridViewTextBoxColumn ColumnThreshold;

        private IContainer components;

        private ToolStripMenuItem copyToClipboardToolStripMenuItem;

        private DataGridView dataGridView1;

        private DataGridView dataGridView2;

        private DateTimePicker dateTimePickerStatus;

        private ToolStripMenuItem fileToolStripMenuItem;

        private ToolStripMenuItem ForUserDefaultTestsToolStripMenuItem;

        private ToolStripMenuItem hideUncheckedTestsToolStripMenuItem;

        private ToolStripMenuItem includeCIOBMetricToolStripMenuItem;

        private ToolStripMenuItem includeDCMAMetricNumberToolStripMenuItem;

        private Label labelStatusDate;

        private bool m_bAutoRun;

        public bool m_bBaselineExists;

        private bool m_bBeginPrint;

        private bool m_bCancel;

        private bool m_bCommitError;

        private bool m_bDontZeroCount;

        private bool m_bFilterSet;

        private bool m_bHideUnchecked;

        private bool m_bHighlight;

        private bool m_bIncludeCIOBNumber;

        private bool m_bIncludeDCMANumber;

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

        private MenuStrip menuStrip1;

        private ToolStripMenuItem optionsToolStripMenuItem;

        private ToolStripMenuItem printToolStripMenuItem;

        private RichTextBox richTextBox1;

        private ToolStripMenuItem runAutomaticallyToolStripMenuItem;

        private ToolStripMenuItem runNowToolStripMenuItem;

        private ToolStripMenuItem saveDetailsToCSVToolStripMenuItem;

        private ToolStripMenuItem saveResultsToCSVToolStripMenuItem;

        private TextBox textBox1;

        private ToolTip toolTip1;

        private ToolStripMenuItem TraceToolStripMenuItem;

        private void BlankOutResults(List<CheckerTest> p_listTests)
        {
            throw new NotImplementedException();
        }

        private void BlankOutResults()
        {
            throw new NotImplementedException();
        }

        private void EnableControls()
        {
            throw new NotImplementedException();
        }

        public bool GetBaselineDuration(MSP.Task p_task, out DurationObject p_dur)
        {
            throw new NotImplementedException();
        }

        public static bool GetBaselineDuration(int p_nBaselineNumber, MSP.Task p_task, out DurationObject p_dur)
        {
            throw new NotImplementedException();
        }

        public static bool GetBaselineFinish(int p_nBaselineNumber, MSP.Task p_task, out object p_objBase)
        {
            throw new NotImplementedException();
        }

        public bool GetPlannedDuration(MSP.Task p_task, out DurationObject p_dur)
        {
            throw new NotImplementedException();
        }

        public MSP.Task GetTaskFromUID(int p_nUID)
        {
            throw new NotImplementedException();
        }

        private CheckerTest GetTestObject(int p_nRow)
        {
            throw new NotImplementedException();
        }

        private bool HasTestResults(int p_nRow)
        {
            throw new NotImplementedException();
        }

        private void Initialize(List<CheckerTest> p_listTests)
        {
            throw new NotImplementedException();
        }

        private void Restart(MSP.Project p_project)
        {
            throw new NotImplementedException();
        }

        private void RunTests(List<CheckerTest> p_listTests)
        {
            throw new NotImplementedException();
        }

        private void RunTests()
        {
            throw new NotImplementedException();
        }

        private void SetActive(MSP.Task p_task, bool p_bActive)
        {
            throw new NotImplementedException();
        }

        private void SetBaselineFinish(MSP.Task p_task, object p_date)
        {
            throw new NotImplementedException();
        }

        private void SetBaselineStart(MSP.Task p_task, object p_date)
        {
            throw new NotImplementedException();
        }

        private void SetManual(MSP.Task p_task, bool p_bManual)
        {
            throw new NotImplementedException();
        }

        private void SetPPDate()
        {
            throw new NotImplementedException();
        }

        private void TranslateConfig()
        {
            throw new NotImplementedException();
        }

        private void UpdateResult(CheckerTest p_test)
        {
            throw new NotImplementedException();
        }
    }
}
