using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class Form1 : Form
    {
        #region members...

        // report spec...
        public string m_sReportSpecPath;
        /// <summary>
        /// Set by SetTitle. It also serves as the base name Save writes to, and an empty or
        /// standard-report name makes Save and the close prompt go through the Save As dialog
        /// instead.
        /// </summary>
        public string m_sReportName;
        /// <summary>
        /// Third field of the spec; it is stored on load and written back unchanged on save.
        /// </summary>
        private string m_sCategory;
        /// <summary>
        /// One graph options string for the whole form. AddGraphColumn takes it from a bracketed
        /// part of a G spec, the graph and results dialogs read and replace it, and SaveReportSpec
        /// writes it after the first visible graph button column only.
        /// </summary>
        private string m_sGraphOptions;

        /// <summary>
        /// Static, so every open Form1 shares one body date format. InitializeReportSpecStuff
        /// resets it to "VDay" on each load, and the date format menu or a saved file line changes
        /// it for all windows at once.
        /// </summary>
        public static string m_sDateFormatBody = "VDay";
        public static int m_nBarFudgeFactor = 0;

        /// <summary>
        /// Handed to every column and cell builder; the form reads task fields only through it.
        /// </summary>
        private MSPDataAccess m_dataAccess;
        private Microsoft.Office.Interop.MSProject.Project m_project;
        /// <summary>
        /// Built from m_project in the constructor. It supplies the task lists, field lists and
        /// date formats, and a CancelFilter call on it comes before each filter-driven reload.
        /// </summary>
        private MSPAddInDataPersister m_persister;

        // various display options
        private bool m_bShowMSPFieldNames;
        private bool m_bShowProjectSummary;
        private bool m_bAllowBlankRows;
        /// <summary>
        /// When true, filtered rows stay visible after loading, MSPNameCell.s_bIndent is set, and
        /// sorting goes through the hidden hierarchy sort column.
        /// </summary>
        private bool m_bObserveHierarchy;

        /// <summary>
        /// The four print flags are set only by InterpretBools and the header dialog.
        /// InitializeReportSpecStuff leaves them alone, so a spec whose flag string stops early
        /// keeps the previous report's print settings.
        /// </summary>
        private bool m_bPrintHeader;
        private bool m_bSurroundHeader;
        private bool m_bPrintFooter;
        private bool m_bSurroundFooter;

        /// <summary>
        /// Alternating rows are Azure when set and White otherwise. PrintColumn copies those two
        /// colors, and row separator lines are printed only when banding is off.
        /// </summary>
        private bool m_bBandedRows;

        public enum Selection
        {
            NONE
            , OPEN
            , SAVE
            , SAVEAS
        }
        /// <summary>
        /// Set to OPEN when an Open submenu item is clicked. openToolStripMenuItem_DropDownClosed
        /// acts on it after the menu has closed and resets it to NONE.
        /// </summary>
        private Selection m_eSelection = Selection.NONE;
        private string m_sReportToOpen;

        /// <summary>
        /// Current row filter. NONE loads the full task list, any other value loads the persister's
        /// hierarchical filtered list, and CheckBarFilter switches it to or from BAR_POSITIVE.
        /// </summary>
        private Filters.Filter m_eFilter;
        private SortOrder m_eSortOrder;
        /// <summary>
        /// Grid column index of the requested sort, or -1 for no sort; ReApplySort uses it after
        /// every reload.
        /// </summary>
        private int m_nSortColumnIndex;
        private DataGridViewColumn m_sortColumn;
        /// <summary>
        /// Re-entry guard. Clearing a selection raises SelectionChanged again, and this flag makes
        /// that nested call return at once.
        /// </summary>
        private bool m_bSelectionChanging;
        /// <summary>
        /// Set once any blank project line has been loaded; the allow-blank toggle scans rows only
        /// when it is true.
        /// </summary>
        private bool m_bHasBlankRows;

        /// <summary>
        /// The first visible bar column with its filter flag on, picked when BAR_POSITIVE rows
        /// load; HasBars tests tasks against it.
        /// </summary>
        private BarchartColumn m_barColumn;

        /// <summary>
        /// These flags request a reload. CheckGraphFilter and CheckBarFilter do nothing unless
        /// their flag is set, and clear it after reloading; LoadReport(string, bool) sets both.
        /// </summary>
        private bool m_bGraphButtonFilterChanged;
        private bool m_bBarFilterChanged;
        /// <summary>
        /// True while CheckBarFilterOld has hidden rows without bars, so CancelOldBarFilter knows
        /// there is something to undo.
        /// </summary>
        private bool m_bBarFilterActive;

        /// <summary>
        /// Set when the loaded list had no real task; the grid then shows a single message row and
        /// CellClick ignores clicks.
        /// </summary>
        private bool m_bNoData;

        /// <summary>
        /// Every bar column added by a load or by the bar column menus, hidden ones included;
        /// LoadBarColumns loads each one after rows change.
        /// </summary>
        private List<BarchartColumn> m_listBarColumns;

        // keyboard shortcuts and context menu
        private int m_nCursorRowIndex;
        /// <summary>
        /// Cell enter and leave update these two; -1 means there is no current cell.
        /// </summary>
        private int m_nCursorColumnIndex;
        /// <summary>
        /// Column under the last right-click in the grid, or null when the click missed every
        /// column; the context menu commands act on it.
        /// </summary>
        private DataGridViewColumn m_RightMouseColumn;
        /// <summary>
        /// Orders grid rows by the text of one cell, with empty cells after filled ones when
        /// ascending. It implements System.Collections.IComparer, the interface
        /// DataGridView.Sort(IComparer) takes.
        /// </summary>
        public class SafeComparer : System.Collections.IComparer
        {
            private int m_nSortColumnIndex;
            private ListSortDirection m_eSortDirection;

            public SafeComparer(int p_nSortColumnIndex, ListSortDirection p_eDirection)
            {
                m_nSortColumnIndex = p_nSortColumnIndex;
                m_eSortDirection = p_eDirection;
            }

            int System.Collections.IComparer.Compare(object x, object y)
            {
                // Anything other than two rows compares equal, so the comparer never throws on
                // other objects.
                if (!(x is DataGridViewRow) || !(y is DataGridViewRow))
                {
                    return 0;
                }

                DataGridViewRow row_x = (DataGridViewRow)x;
                DataGridViewRow row_y = (DataGridViewRow)y;

                // A sort column index past either row's cells also compares equal.
                if (m_nSortColumnIndex >= row_x.Cells.Count || m_nSortColumnIndex >= row_y.Cells.Count)
                {
                    return 0;
                }
                Object o_x = row_x.Cells[m_nSortColumnIndex].Value;
                Object o_y = row_y.Cells[m_nSortColumnIndex].Value;

                int nSort = 0;
                // Two nulls tie, and a null ranks after any value. In ascending order empty cells
                // therefore sink to the bottom, while descending order brings them to the top.
                if (o_x == null)
                {
                    nSort = (o_y == null)
                        ? 0
                        : 1;
                }
                else
                {
                    if (o_y == null)
                    {
                        nSort = -1;
                    }
                    else
                    {
                        // Values compare as culture-aware strings, so numbers sort by their text:
                        // "10" comes before "9" because '1' sorts before '9'.
                        nSort = String.Compare(o_x.ToString(), o_y.ToString());
                    }
                }
                // Descending negates the ascending result, nulls included.
                if (m_eSortDirection == ListSortDirection.Descending)
                {
                    nSort = -(nSort);
                }
                return nSort;
            }
        }

        // print
        private bool m_bBeginPrint;
        /// <summary>
        /// Pixels trimmed from the bottom of the grid area so it holds a whole number of rows;
        /// PrintPage raises the footer by the same amount.
        /// </summary>
        private int m_nDelta;
        /// <summary>
        /// Visible rows that fit below the column header on one page, as computed by
        /// InitializePrint.
        /// </summary>
        private int m_nLinesPerPage;
        /// <summary>
        /// Page area for the grid: the margin bounds less the header and footer, trimmed by
        /// m_nDelta and moved below the header.
        /// </summary>
        private Rectangle m_rectPrint;
        /// <summary>
        /// Grid row index where each block of m_nLinesPerPage visible rows begins. CountPrintRows
        /// fills it and PrintPage picks an entry per page.
        /// </summary>
        private List<int> m_listPageStartRows;

        /// <summary>
        /// Column indices in display order. Frozen ones print at the left of every page, and
        /// regular ones are split among the groups in m_listOfLists.
        /// </summary>
        private List<int> m_listFrozenColumns;
        private List<int> m_listRegularColumns;
        /// <summary>
        /// One ColumnListObject per horizontal page group; the page count is the row-block count
        /// times the size of this list.
        /// </summary>
        private List<ColumnListObject> m_listOfLists;

        // bool for controlling whether project summary row is included or not
        private DataGridViewRow m_rowProjectSummary;

        // date format body
        private List<string> m_listDateFormats;

        // for saving and loading
        public System.Collections.Generic.Dictionary<string, StandardReportSpecObject> m_mapStandardReports;
        /// <summary>
        /// Base names of the .fmr files found in the spec folder, sorted, as listed under Open.
        /// </summary>
        private List<string> m_listFiles= new List<string>();
        /// <summary>
        /// Set by every user change to columns, sort, flags or formats. It is cleared after loading
        /// and saving, and SaveDirtyReportSpec checks it before closing or opening.
        /// </summary>
        private Boolean m_bDirty;
        /// <summary>
        /// Maps a column spec to its non-percentile column so each such field appears once. The add
        /// menus omit fields that are present and visible, and adding a hidden one shows it again
        /// instead of making a second column.
        /// </summary>
        private Dictionary<string, ZenvilioColumn> m_mapFieldsIncludedColumns;

        // hierarchical sorting
        private DataGridViewColumn m_columnHierarchySort;
        /// <summary>
        /// Column and direction of the previous header-click sort; a second click on the same
        /// column after an ascending sort turns it descending.
        /// </summary>
        private int m_nPreviousSortColumnIndex;
        private bool m_bPreviousSortWasDescending;
        /// <summary>
        /// The user's sort column, kept even while the grid is physically sorted on the hidden
        /// hierarchy column; saving writes this one in that case.
        /// </summary>
        private int m_nTrueSortColumn;

        // headers for printing
        private PrintedReportHeader m_header;
        /// <summary>
        /// Built from the header and footer lists, date formats and surround flags. They are
        /// rebuilt whenever those change and are drawn on each printed page.
        /// </summary>
        private PrintedReportHeader m_footer;
        /// <summary>
        /// Page number being printed, counted up from m_nFirstPage; m_nPageCount is the total from
        /// InitializePrint.
        /// </summary>
        private int m_nPageNumber;
        private int m_nPageCount;
        /// <summary>
        /// Zero-based page before the first one printed: 0 for all pages, FromPage - 1 for a range.
        /// </summary>
        private int m_nFirstPage;

        private List<string> m_listLeftHeader;
        private List<string> m_listRightHeader;
        private List<string> m_listLeftFooter;
        private List<string> m_listRightFooter;
        /// <summary>
        /// Reset by InitializeReportSpecStuff, then replaced by non-blank lines in a .fmr file or
        /// by the header dialog.
        /// </summary>
        private string m_sDateFormatHeader;
        private string m_sDateFormatFooter;
        /// <summary>
        /// Copy of the project calendar, made at construction.
        /// </summary>
        Calendar m_calProject;

        // when dialog is shown, and is a message log
        // certain things are disabled
        private Boolean m_bControlledByCaller;

        // for print options
        private string m_sPercentileDataCode;
        /// <summary>
        /// Where the pending percentile column goes relative to m_RightMouseColumn: true from the
        /// Insert menu, false from the Add menu.
        /// </summary>
        private Boolean m_bInsertPercentileBefore;

        /// <summary>
        /// Passed to the sensitivity dialog that a bar column click opens while the form is
        /// caller-controlled.
        /// </summary>
        private Boolean m_bIsCost;

        // used for message log
        private RiskAnalysis m_ra;

        // used for tornado which is implemented as a message log with bars
        private Microsoft.Office.Interop.MSProject.Task m_taskTarget;

        /// <summary>
        /// Visible columns keyed by DisplayIndex - 1 and valued by grid index. With the hidden task
        /// column usually at display position 0, the first visible column has key 0.
        /// </summary>
        private Dictionary<int, int> m_mapDisplayIndexToIndex;
        /// <summary>
        /// Grid index of the last visible row, or -1 when no row is visible.
        /// </summary>
        private int m_nLastVisibleRow;

        // search
        private String m_sFindText;
        /// <summary>
        /// Row of the last find hit; searching again for the same text resumes after it.
        /// </summary>
        private int m_nFindRow;

        /// <summary>
        /// Root of the TaskCell tree built by LoadDataRows; hierarchical sorting sorts and numbers
        /// rows through it.
        /// </summary>
        private TaskCell m_taskCellSummary;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemShowMSPNames;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemIncludeProjectSummary;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem printPreviewToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAllowEmptyRows;
        private System.Windows.Forms.ToolStripMenuItem resizeAllColumnsToFitDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dateFormatToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem observeTaskHierarchyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToClipboardToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem deleteColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fullMonteColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem barChartColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem microsoftProjectColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fullMonteColumnToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem barchartColumnToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem microsoftProjectColumnToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem resizeColumnToFitDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem freezeColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem editBarChartToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHeaders;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem expandColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem findInColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sortAscendingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sortDescendingToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem saveAsCSVToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem stuffToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cancelSortToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemBandedRows;

        /// <summary>
        /// Prepares state only: the spec path, the standard report table, the bar list, the
        /// calendar and the default report settings, then the controls. No report is loaded here;
        /// that waits for Form1_Load or LoadStandardReport, and LoadStandardReport can run before
        /// the form is shown because the grid exists once this returns.
        /// </summary>
        public Form1(Microsoft.Office.Interop.MSProject.Project p_project, MSPAddInDataPersister p_parent, MSPDataAccess p_dataAccess)
        {
            m_dataAccess = p_dataAccess;

            m_project = p_project;
            m_sReportSpecPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // Spec files and PreviousReport.fmp live in a fixed subfolder of the user's personal
            // (Documents) folder; the save and list methods create it if absent.
            m_sReportSpecPath += "\\Zenvilio\\Full Monte";
            m_sReportName = String.Empty;
            m_bHasBlankRows = false;
            m_bDirty = false;

            m_bControlledByCaller = false;

            // Each form works through its own persister, built here from the project.
            m_persister = new MSPAddInDataPersister(m_project);

            // STANDARD REPORTS
            m_mapStandardReports = new Dictionary<string, StandardReportSpecObject>();
            // Standard reports are built-in specs keyed by upper-case name. Lookups call ToUpper
            // on the requested name, so "Default" and "default" both match, while m_sName keeps
            // the display form used for titles and the Open menu.
            m_mapStandardReports.Add("(NEW)",
                new StandardReportSpecObject("(New)",
                "FMSRAR;1;Tabular;FTFTTTTF;0;;;F0;S11;M0;100;M2;100"));

            // Traced through LoadReport(string, bool): the category is Tabular; the flags FFFTTTTF
            // turn on only hierarchy, print header, surround header and print footer; freeze 0
            // freezes nothing; F0 sets filter value 0; S11 sorts ascending on grid column 1. Each
            // later pair, such as M0;100, adds a column of width 100.
            m_mapStandardReports.Add("DEFAULT",
                new StandardReportSpecObject("Default",
                "FMSRAR;1;Tabular;FFFTTTTF;0;;;F0;S11;M0;100;M2;100;D0;100;U0;100;D1;100;U1;100;D2;100;U2;100;D3;100;U3;100;U4;100;U5;100;U6;100;U7;100"));

            m_mapStandardReports.Add("GRAPHS",
                new StandardReportSpecObject("Graphs",
                "FMSRAR;1;Graphs;FTFTTTTF;0;;;F2;S10;M0;100;M2;204;G2[FTTF,3,1,,25,-1120086,-16751616,-7278960,-16744320];100;G3;100;G4;100;G5;100;G6;100;G7;100;G8;100"));

            m_mapStandardReports.Add("TORNADO (SCHEDULE)",
                new StandardReportSpecObject("Tornado (Schedule)",
                "FMSRAR;1;Bar Charts;FFFFTTTFF;0;;;F1;S28;M0;47;M2;117;M1;62;N2;66;N3;79;D4;78;D5;78;B[TFFTD,1,D4,D5,-16744448,1,75,12,S2];961"));

            m_mapStandardReports.Add("TORNADO (COST)",
                new StandardReportSpecObject("Tornado (Cost)",
                "FMSRAR;1;Bar Charts;FFFFTTTFF;0;;;F1;S27;M0;100;M2;125;M1;64;N4;100;C2;100;C3;100;B[TFFTN,1,C2,C3,-256,1,80,10,S2];863"));

            m_mapStandardReports.Add("MESSAGE LOG",
                new StandardReportSpecObject("Message Log",
                "FMSRAR;1;Graphs;FTFFTTTF;;;;F3;S0;M0;100;M2;100;T1;719"));

            // bar columns
            m_listBarColumns = new List<BarchartColumn>();

            m_calProject = new Calendar(m_project.Calendar);

            // Runs before InitializeComponent because it only creates lists and sets fields;
            // unlike InterpretBools, it does not touch menu items.
            InitializeReportSpecStuff(true);

            InitializeComponent();

            CenterToParent();
        }

        /// <summary>
        /// Splits off the first character of p_s and removes spaces from the rest. The loop stops
        /// when a space sits at index 0, so "xA B C" leaves "ABC" while "x A" keeps its leading
        /// space.
        /// </summary>
        private void WritePjStuff(string p_s)
        {
            string d = p_s.Substring(0, 1);
            String s = p_s.Substring(1);

            int n;
            while ((n = s.IndexOf(' ')) > 0)
            {
                s = s.Remove(n, 1);
            }
        }

        //----------------------------------//

        public void LoadReport()
        {
            // Restores the last session. PreviousReport.fmp holds "name,left,top,width,height,T or
            // F" as SaveLastUsedReportName writes it. The name is looked up first among the
            // standard reports, then as a .fmr file, and the Default report is used when neither
            // loads.
            StandardReportSpecObject standardReport;
            Boolean bLoaded = false;

            Cursor = Cursors.WaitCursor;
            FileStream file = null;
            try
            {
                string sReport = String.Empty;
                if (File.Exists(m_sReportSpecPath + "\\PreviousReport.fmp"))
                {
                    using (file = File.OpenRead(m_sReportSpecPath + "\\PreviousReport.fmp"))
                    {
                        using (TextReader tr = new StreamReader(file))
                        {
                            sReport = tr.ReadToEnd();
                        }
                        file.Close();
                    }
                    // Example: "Budget,100,50,940,300,F" gives report Budget, bounds (100, 50,
                    // 940, 300) and a normal window. An empty file gives an empty name that
                    // matches nothing, so Default loads.
                    string[] split = sReport.Split(',');
                    sReport = split[0];
                    if (m_mapStandardReports.TryGetValue(sReport.ToUpper(), out standardReport))
                    {
                        LoadReport(standardReport.m_sSpec, true);
                        SetTitle(standardReport.m_sName);
                        bLoaded = true;
                    }
                    else
                    {
                        // A non-standard name is read as a file base name in the spec folder; a
                        // missing file leaves bLoaded false.
                        string sFile = m_sReportSpecPath + "\\" + sReport + ".fmr";
                        if (File.Exists(sFile))
                        {
                            SetTitle(sReport);
                            using (file = File.OpenRead(sFile))
                            {
                                using (TextReader tr = new StreamReader(file))
                                {
                                    // LoadReport(TextReader) returns false on a bad spec, so the
                                    // Default report still loads below.
                                    bLoaded = LoadReport(tr);
                                }
                                file.Close();
                            }
                        }
                    }
                    // Window placement is restored only when all five extra fields are present. A
                    // parse failure is swallowed and the current placement stays.
                    if (split.Length >= 6)
                    {
                        try
                        {
                            int nx = int.Parse(split[1]);
                            int ny = int.Parse(split[2]);
                            int nWidth = int.Parse(split[3]);
                            int nHeight = int.Parse(split[4]);
                            this.Bounds = new Rectangle(nx, ny, nWidth, nHeight);
                            // If the restored bounds lie within no single screen, the window moves
                            // to location (0, 0).
                            EnsureVisible();
                            // Maximizing comes after the bounds are set, so restoring the window
                            // returns it to the saved bounds.
                            WindowState = (split[5] == "T") ? FormWindowState.Maximized : FormWindowState.Normal;
                        }
                        catch (Exception eStuff)
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (file != null)
                {
                    file.Close();
                }
                TopLevelObject.ShowMessage(e.Message, "Load Report 1");
            }

            // This fallback covers a missing or empty file, an unknown name, a failed spec and any
            // exception above.
            if (!bLoaded)
            {
                standardReport = m_mapStandardReports["DEFAULT"];
                SetTitle(standardReport.m_sName);
                LoadReport(standardReport.m_sSpec, true);
            }

            // Menus are rebuilt after the spec is in place because they depend on its columns and
            // on the files in the spec folder.
            RefreshAddColumnDropDowns();
            RefreshDateFormatDropDown();
            RefreshReportSpecDropDown();
            ExpandBarsToFill();

            // Loading and ExpandBarsToFill change column widths, which sets m_bDirty through the
            // ColumnWidthChanged handler, so the flag is cleared last.
            m_bDirty = false;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// The whole window must fit inside the bounds of one screen; otherwise it is moved to
        /// location (0, 0).
        /// </summary>
        protected void EnsureVisible()
        {
            Boolean bGood = false;
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains(this.Bounds))
                {
                    bGood = true;
                    break;
                }
            }

            if (!bGood)
            {
                this.Location = new Point(0, 0);
            }
        }

        /// <summary>
        /// Records the report name and shows the project name plus the report name in the title
        /// bar.
        /// </summary>
        private void SetTitle(string p_s)
        {
            m_sReportName = p_s;
            Text = m_project.Name.Trim()
                + " - Full Monte Report: "
                + m_sReportName;
        }

        private bool LoadReport(System.IO.TextReader r)
        {
            m_listLeftHeader.Clear();
            m_listRightHeader.Clear();
            m_listLeftFooter.Clear();
            m_listRightFooter.Clear();

            try
            {
                // An empty first line means there is no spec at all.
                string s = r.ReadLine();
                if (s == null || s == String.Empty)
                {
                    return false;
                }
                // Passes false so the header and footer lists start empty instead of with the
                // standard texts.
                if (!LoadReport(s, false))
                {
                    return false;
                }

                // read in header...
                s = r.ReadLine().Trim();
                // These three lines must exist. If the file ends after the spec line, ReadLine
                // returns null and Trim throws; the catch reports it and returns false, although
                // the grid is already loaded.
                if (s != string.Empty)
                {
                    m_sDateFormatBody = s;
                }

                s = r.ReadLine().Trim();
                if (s != string.Empty)
                {
                    m_sDateFormatHeader = s;
                }

                s = r.ReadLine().Trim();
                if (s != string.Empty)
                {
                    m_sDateFormatFooter = s;
                }
                // The header and footer get the file's date formats and the list objects that the
                // loop below then fills.
                m_header = new PrintedReportHeader(m_project, this, m_listLeftHeader, m_listRightHeader, m_sDateFormatHeader, m_bSurroundHeader);
                m_footer = new PrintedReportHeader(m_project, this, m_listLeftFooter, m_listRightFooter, m_sDateFormatFooter, m_bSurroundFooter);

                // Peek returns -1 at end of input. A line shorter than two characters makes
                // Substring throw, ending the load through the catch, and lines with any other
                // prefix are skipped.
                while (r.Peek() > -1)
                {
                    string sLine = r.ReadLine();
                    string sPrefix = sLine.Substring(0, 2);
                    if (sPrefix == "LH")
                    {
                        m_listLeftHeader.Add(sLine.Substring(2));
                    }
                    else if (sPrefix == "RH")
                    {
                        m_listRightHeader.Add(sLine.Substring(2));
                    }
                    else if (sPrefix == "LF")
                    {
                        m_listLeftFooter.Add(sLine.Substring(2));
                    }
                    else if (sPrefix == "RF")
                    {
                        m_listRightFooter.Add(sLine.Substring(2));
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Load Report 2");
                return false;
            }
        }

        /// <summary>
        /// For a caller that shows this form as a message log or tornado. It loads a named standard
        /// report, marks the form caller-controlled, and stores the analysis, target task and cost
        /// flag that a bar column click needs. An unknown name does nothing.
        /// </summary>
        public void LoadStandardReport(string p_sName, RiskAnalysis p_ra, Microsoft.Office.Interop.MSProject.Task p_taskTarget, bool p_bIsCost)
        {
            StandardReportSpecObject standardReport;
            if (m_mapStandardReports.TryGetValue(p_sName.ToUpper(), out standardReport))
            {
                LoadReport(standardReport.m_sSpec, true);

                // disallow everything that would cause a change
                // view and sort and widths stay changeable
                m_bControlledByCaller = true;

                // m_ra also switches the body-cell tooltip to the sensitivity hint, and
                // m_taskTarget names the target in the sensitivity dialog's title.
                m_ra = p_ra;
                m_taskTarget = p_taskTarget;
                m_bIsCost = p_bIsCost;

                RefreshAddColumnDropDowns();
                RefreshDateFormatDropDown();
                RefreshReportSpecDropDown();
                ExpandBarsToFill();
                // The title uses the name as passed, not the report's stored display name.
                SetTitle(p_sName);
                m_bDirty = false;
            }
        }

        /// <summary>
        /// Parses a spec and rebuilds the grid from it. By position the fields are: 0 version, 1
        /// format, 2 category, 3 flag string, 4 freeze stop, 5 and 6 read into locals, 7 filter, 8
        /// sort, then pairs of column spec and width. It returns false on a short spec or on any
        /// exception, after reporting the exception.
        /// </summary>
        public bool LoadReport(string p_spec, Boolean p_bIsStandard)
        {
            // Columns and the bar list are cleared first, so a failed parse leaves an empty grid.
            dataGridView1.Columns.Clear();
            m_listBarColumns.Clear();
            // Both filter flags are raised so the next CheckGraphFilter or CheckBarFilter reloads
            // the rows.
            m_bBarFilterChanged = true;
            m_bGraphButtonFilterChanged = true;

            // Resets flags, formats, filter and sort state; p_bIsStandard chooses whether the
            // header and footer get default texts.
            InitializeReportSpecStuff(p_bIsStandard);

            try
            {
                m_mapFieldsIncludedColumns = new Dictionary<string, ZenvilioColumn>();
                string[] sAll = p_spec.Split(';');
                // Fewer than five fields returns false. Five to eight fields pass this check and
                // then fail on indexing, which the catch reports.
                if (sAll.Length < 5)
                {
                    return false;
                }

                int nOffset = 0;

                string sVersion = sAll[nOffset++];
                string sFormat = sAll[nOffset++];
                m_sCategory = sAll[nOffset++];

                InterpretBools(sAll[nOffset++]);
                int nFreezeStopPoint = 0;
                string sFreezeStopPoint = sAll[nOffset++];
                // An empty freeze field means 0, so nothing is frozen, since added columns start
                // at index 1.
                if (sFreezeStopPoint.Length > 0)
                {
                    nFreezeStopPoint = int.Parse(sFreezeStopPoint);
                }
                string sRowsAtOnce = sAll[nOffset++];
                string sFilteredRows = sAll[nOffset++];

                InterpretFilter(sAll[nOffset++]);
                InterpretSort(sAll[nOffset++]);

                // The printed header and footer are built from the lists and date formats present
                // now; the TextReader overload builds them again with the file's date formats.
                m_header = new PrintedReportHeader(m_project, this, m_listLeftHeader, m_listRightHeader, m_sDateFormatHeader, m_bSurroundHeader);
                m_footer = new PrintedReportHeader(m_project, this, m_listLeftFooter, m_listRightFooter, m_sDateFormatFooter, m_bSurroundFooter);



                // Hidden column 0 holds each row's TaskCell. Because it comes first, the n-th
                // column added below gets grid index n, which is what the saved sort and freeze
                // positions count on.
                DataGridViewTextBoxColumn columnTask = new DataGridViewTextBoxColumn();
                columnTask.ReadOnly = true;
                columnTask.Visible = false;
                dataGridView1.Columns.Add(columnTask);

                DataGridViewColumn column;
                string sColumn;
                int nColumnWidth;

                int nColumnCount = 0;
                // Each iteration consumes a spec and a width. An odd trailing field or a
                // non-numeric width throws and ends the load through the catch.
                while (nOffset < sAll.Length)
                {
                    sColumn = sAll[nOffset];
                    nColumnWidth = int.Parse(sAll[nOffset + 1]);
                    column = AddColumn(sColumn, nColumnWidth);
                    // Matched on grid index, which equals the saved sort position because of the
                    // hidden column.
                    if (column != null && column.Index == m_nSortColumnIndex)
                    {
                        m_sortColumn = column;
                    }
                    // Freezing goes by index: a freeze stop of 2 freezes the columns at indices 1
                    // and 2.
                    if (column != null && column.Index <= nFreezeStopPoint)
                    {
                        column.Frozen = true;
                    }
                    // For a repeated spec the first occurrence wins. Percentile columns stay out
                    // of the map, so several percentiles of one field can coexist and the
                    // percentile menus stay available.
                    if (column != null
                        && column is ZenvilioColumn
                        && !(column is PercentileColumn)
                        && !m_mapFieldsIncludedColumns.ContainsKey(((ZenvilioColumn)column).GetSpec()))
                    {
                        m_mapFieldsIncludedColumns.Add(((ZenvilioColumn)column).GetSpec(), (ZenvilioColumn)column);
                    }
                    nOffset += 2;
                    nColumnCount++;
                }
                // Rebuilt here because the field map has just changed.
                RefreshAddColumnDropDowns();
                LoadHeaderText(m_bShowMSPFieldNames);
                LoadDataRows();
                // Cleared again because loading resizes columns.
                m_bDirty = false;

                return true;
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Load Report 3");
                return false;
            }
        }

        //---------------------------------//

        private void LoadDataRows()
        {
            // Reloads every row for the current filter, then either marks the no-data case or
            // loads the bar columns and reapplies the sort. Rows are rebuilt from scratch, so any
            // grid sort is lost until ReApplySort runs.
            try
            {
                Cursor = Cursors.WaitCursor;
                switch (m_eFilter)
                {
                    case Filters.Filter.NONE:
                        m_bNoData = !LoadDataRows(m_persister.GetTaskList());
                        break;

                    case Filters.Filter.BAR_POSITIVE:
                        // m_barColumn is chosen first, as the first visible bar column with its
                        // filter on; HasBars answers against it.
                        m_barColumn = null;
                        if (m_listBarColumns != null)
                        {
                            foreach (BarchartColumn barColumn in m_listBarColumns)
                            {
                                if (barColumn.m_bFilter && barColumn.Visible)
                                {
                                    m_barColumn = barColumn;
                                    break;
                                }
                            }
                        }
                        m_bNoData = !LoadDataRows(m_persister.GetHierarchicalFilteredTaskList(m_eFilter, this));
                        // With the hierarchy observed, every row of the hierarchical list stays
                        // visible. Otherwise ApplyFilter hides the rows whose own task the filter
                        // rejects.
                        if (!m_bObserveHierarchy)
                        {
                            ApplyFilter(m_eFilter);
                        }
                        break;

                    default:
                        m_bNoData = !LoadDataRows(m_persister.GetHierarchicalFilteredTaskList(m_eFilter, this));
                        if (!m_bObserveHierarchy)
                        {
                            ApplyFilter(m_eFilter);
                        }
                        break;
                }
                if (m_bNoData)
                {
                    // The message goes into cell 1 of an extra row when a data column exists. With
                    // only the hidden task column, a message box is shown instead.
                    if (dataGridView1.ColumnCount > 1)
                    {
                        dataGridView1.Rows[dataGridView1.Rows.Add()].Cells[1].Value = "No Data to Show.";
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("No Data to Show.");
                    }
                }
                else
                {
                    LoadBarColumns();
                    ReApplySort();
                }

                // Loading can leave a current cell; unselecting it keeps the grid free of
                // highlight, as the selection handlers do.
                if (dataGridView1.CurrentCell != null)
                {
                    dataGridView1.CurrentCell.Selected = false;
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Load Data Rows.");
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Sets each row's visibility from the filter's verdict on its task, null tasks included.
        /// The project summary row then follows its own flag instead.
        /// </summary>
        public void ApplyFilter(Filters.Filter p_eFilter)
        {
            Filters filter = Filters.GetFilter(p_eFilter, this);
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                row.Visible = filter.Include(GetTaskFromRow(row));
            }

            // project summary
            m_rowProjectSummary.Visible = m_bShowProjectSummary;
        }
        /// <summary>
        /// Shows every row, blank rows included, except the project summary row, which follows its
        /// flag.
        /// </summary>
        public void ClearFilter()
        {
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                row.Visible = true;
            }

            // project summary
            m_rowProjectSummary.Visible = m_bShowProjectSummary;
        }
        /// <summary>
        /// True when any visible graph button column has data for the task; only columns that are
        /// visible right now count.
        /// </summary>
        public bool HasGraphButtons(Microsoft.Office.Interop.MSProject.Task p_task)
        {
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                if (column is GraphButtonColumn
                    && column.Visible
                    && ((GraphButtonColumn)column).HasData(m_dataAccess, p_task))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// With no visible filtering bar column, every task counts as having bars.
        /// </summary>
        public bool HasBars(Microsoft.Office.Interop.MSProject.Task p_task)
        {
            if (m_barColumn == null || !m_barColumn.Visible)
            {
                return true;
            }
            return m_barColumn.HasBars(m_dataAccess, p_task);
        }
        /// <summary>
        /// A task qualifies when its log message text field is not empty.
        /// </summary>
        public bool HasLogMessageData(Microsoft.Office.Interop.MSProject.Task p_task)
        {
            return m_dataAccess.GetTextField(p_task, MSPDataAccess.TextFields.LOG_MESSAGE) != String.Empty;
        }

        /// <summary>
        /// Resets per-report state before a spec is parsed: new header and footer lists, default
        /// date formats, no filter, no sort history, and display flags off. Standard reports also
        /// get default header and footer lines.
        /// </summary>
        private void InitializeReportSpecStuff(Boolean p_bIsStandard)
        {
            // New lists replace the old ones instead of clearing them, so anything still holding
            // the old lists keeps their contents.
            m_listLeftHeader = new List<string>();
            m_listRightHeader = new List<string>();
            m_listLeftFooter = new List<string>();
            m_listRightFooter = new List<string>();

            if (p_bIsStandard)
            {
                m_listLeftHeader.Add("Report %R");
                m_listLeftHeader.Add("Project %P");
                m_listRightHeader.Add("%D");
                m_listRightFooter.Add("Page %G of %C");
            }

            m_sDateFormatBody = "VDay";
            m_sDateFormatHeader = "W, o l Y";
            m_sDateFormatFooter = "W, o l Y";

            m_sGraphOptions = String.Empty;
            m_eFilter = Filters.Filter.NONE;
            m_bShowMSPFieldNames = false;
            m_bShowProjectSummary = false;
            m_bAllowBlankRows = false;
            m_bObserveHierarchy = false;
            m_columnHierarchySort = null;
            m_nPreviousSortColumnIndex = -1;
            m_bPreviousSortWasDescending = false;

            // Banding resets to off here, while the print flags keep their values until
            // InterpretBools overwrites them.
            m_bBandedRows = false;
        }

        /// <summary>
        /// Reads one character per flag in a fixed order: field names, project summary, blank rows,
        /// hierarchy, print header, surround header, print footer, surround footer, banded rows. A
        /// shorter string leaves the later flags as they were. The menus, row colors and name
        /// indentation are then updated to match.
        /// </summary>
        private void InterpretBools(string sBools)
        {
            int nBoolOffset = 0;
            if (sBools.Length > nBoolOffset) m_bShowMSPFieldNames = CharToBool(sBools[nBoolOffset++]);
            if (sBools.Length > nBoolOffset) m_bShowProjectSummary = CharToBool(sBools[nBoolOffset++]);
            if (sBools.Length > nBoolOffset) m_bAllowBlankRows = CharToBool(sBools[nBoolOffset++]);
            if (sBools.Length > nBoolOffset) m_bObserveHierarchy = CharToBool(sBools[nBoolOffset++]);

            // Example: "FFFTTTTF" has eight characters, so banding is not read and keeps the false
            // that InitializeReportSpecStuff set.
            if (sBools.Length > nBoolOffset) m_bPrintHeader = CharToBool(sBools[nBoolOffset++]);
            if (sBools.Length > nBoolOffset) m_bSurroundHeader = CharToBool(sBools[nBoolOffset++]);
            if (sBools.Length > nBoolOffset) m_bPrintFooter = CharToBool(sBools[nBoolOffset++]);
            if (sBools.Length > nBoolOffset) m_bSurroundFooter = CharToBool(sBools[nBoolOffset++]);

            if (sBools.Length > nBoolOffset) m_bBandedRows = CharToBool(sBools[nBoolOffset++]);

            toolStripMenuItemShowMSPNames.Checked = m_bShowMSPFieldNames;
            toolStripMenuItemIncludeProjectSummary.Checked = m_bShowProjectSummary;
            toolStripMenuItemAllowEmptyRows.Checked = m_bAllowBlankRows;
            ToolStripMenuItemBandedRows.Checked = m_bBandedRows;
            dataGridView1.AlternatingRowsDefaultCellStyle.BackColor = m_bBandedRows ? Color.Azure : Color.White;
            observeTaskHierarchyToolStripMenuItem.Checked = m_bObserveHierarchy;
            // Static, so the indent setting reaches name cells in every grid.
            MSPNameCell.s_bIndent = m_bObserveHierarchy;
        }

        /// <summary>
        /// Accepts only a two-character code, a letter and one digit. "F3" casts 3 to
        /// Filters.Filter, while "F12" or an empty field leaves NONE.
        /// </summary>
        private void InterpretFilter(string sFilter)
        {
            m_eFilter = Filters.Filter.NONE;
            try
            {
                if (sFilter.Length == 2) // F1, e.g.
                {
                    m_eFilter = (Filters.Filter)int.Parse(sFilter.Substring(1));
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Filter");
            }
        }
        /// <summary>
        /// The code is S, one order digit, then the column index, with SortOrder values 0 None, 1
        /// Ascending and 2 Descending. "S112" gives ascending on column 12, "S0" gives no sort, and
        /// "S2" gives descending with no column, so the index stays -1 and nothing sorts.
        /// </summary>
        private void InterpretSort(string sSort)
        {
            m_eSortOrder = SortOrder.None;
            m_sortColumn = null;
            m_nSortColumnIndex = -1;
            m_nTrueSortColumn = -1;
            m_nPreviousSortColumnIndex = -1;
            try
            {
                if (sSort.Length >= 2) // e.g. S112 sorts ascending on column 12
                {
                    m_eSortOrder = (SortOrder)int.Parse(sSort.Substring(1, 1));
                }
                if (m_eSortOrder != SortOrder.None && sSort.Length > 2)
                {
                    m_nSortColumnIndex = int.Parse(sSort.Substring(2));
                }
                // A parse failure in the column part leaves the order set but the index at -1, so
                // ReApplySort skips it.
                m_nTrueSortColumn = m_nSortColumnIndex;
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Sort");
            }
        }
        /// <summary>
        /// Only an upper-case T is true; anything else, lower-case t included, is false.
        /// </summary>
        private bool CharToBool(Char c)
        {
            return c == 'T';
        }
        /// <summary>
        /// Dispatches on the first letter: B for a bar chart, G for a graph button with optional
        /// bracketed options, P, Q and R for percentile columns, and anything else is a letter plus
        /// a numeric field index. Specs shorter than two characters give null.
        /// </summary>
        private DataGridViewColumn AddColumn(string p_spec, int p_nWidth)
        {
            if (p_spec.Length < 2)
            {
                return null;
            }
            char c = p_spec[0];
            switch (c)
            {
                case 'B':
                    return AddBarColumn(p_spec, p_nWidth);
                case 'G':
                    return AddGraphColumn(p_spec, p_nWidth);
                case 'P':
                case 'Q':
                case 'R':
                    return AddPercentileColumn(p_spec, p_nWidth);
                default:
                    // A non-numeric remainder throws here and is caught by the loading method.
                    return AddColumn(c, int.Parse(p_spec.Substring(1)), p_nWidth);
            }
        }

        /// <summary>
        /// Split point for the split tornado: the MEAN_EF date of the entry at
        /// Options.s_nSensitivityTarget in the project's task collection, or Date.EARLIEST when
        /// that entry is null.
        /// </summary>
        private int GetTornadoSplitDate()
        {
            int nSensitivityTarget = Options.s_nSensitivityTarget;
            Task sensitivityTarget = m_project.Tasks[nSensitivityTarget];

            if (sensitivityTarget != null)
            {
                return Date.DateTimeToDate(m_dataAccess.GetDateField(sensitivityTarget, MSPDataAccess.DateFields.MEAN_EF));
            }
            return Date.EARLIEST;
        }
        /// <summary>
        /// Builds a bar column from a spec of at least four characters and adds it to the grid and
        /// to m_listBarColumns. It grows the grid's header row to fit the column's header and sets
        /// a width of at least 300.
        /// </summary>
        private BarchartColumn AddBarColumn(string p_spec, int p_nWidth)
        {
            if (p_spec.Length < 4)
            {
                return null;
            }
            Calendar calendar = new Calendar(m_project.Calendar);
            BarchartColumn column;
            // The split variant is chosen only when m_sReportName already equals "SplitTornado" at
            // the moment the column is built.
            if (m_sReportName == "SplitTornado")
            {
                column = new SplitBarchartColumn(p_spec, calendar, m_persister, GetTornadoSplitDate());
            }
            else
            {
                column = new BarchartColumn(p_spec, calendar, m_persister);
            }
            column.ReadOnly = true;
            column.HeaderCell.ContextMenuStrip = contextMenuStrip1;
            dataGridView1.Columns.Add(column);
            // Header height can only be raised here. The row is resized while resizing is enabled,
            // then locked again.
            int nHeaderHeight = column.GetHeaderHeight();
            if (nHeaderHeight > dataGridView1.ColumnHeadersHeight)
            {
                this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
                this.dataGridView1.ColumnHeadersHeight = nHeaderHeight;
                this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            }
            m_listBarColumns.Add(column);

            // The saved width is set first, then Fill replaces it with the space the grid gives
            // the column, floored at 300. Switching back to None fixes that width so later layout
            // changes leave it alone. Example: a Fill width of 240 becomes 300.
            column.Width = p_nWidth;
            column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            int nCurrentWidth = column.Width;
            if (nCurrentWidth < 300)
            {
                nCurrentWidth = 300;
            }
            column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            column.Width = nCurrentWidth;

            return column;
        }
        /// <summary>
        /// Example: "G2[AB,CD]" has nOpen 2, and the options part "AB,CD]" has its ] at 5, which
        /// exceeds 2. So m_sGraphOptions becomes "AB,CD" and the column is built from "G2".
        /// </summary>
        private ZenvilioColumn AddGraphColumn(string p_spec, int p_nWidth)
        {
            string sSpec = p_spec;
            int nOpen = sSpec.IndexOf('[');
            if (nOpen > 0)
            {
                sSpec = p_spec.Substring(0, nOpen);
                string sOptions = p_spec.Substring(nOpen + 1);
                int nClose = sOptions.IndexOf(']');
                if (nClose > nOpen)
                {
                    m_sGraphOptions = sOptions.Substring(0, nClose);
                }
            }
            return AddColumn(sSpec[0], int.Parse(sSpec.Substring(1)), p_nWidth);
        }
        /// <summary>
        /// P, Q and R build date, duration and cost percentile columns from the whole spec; any
        /// other letter gives null.
        /// </summary>
        private ZenvilioColumn AddPercentileColumn(string p_spec, int p_nWidth)
        {
            ZenvilioColumn column;

            Char c = p_spec[0];
            switch (c)
            {
                case 'P':
                    column = new DatePercentileColumn(m_dataAccess, p_spec);
                    break;

                case 'Q':
                    column = new DurationPercentileColumn(m_dataAccess, p_spec);
                    break;

                case 'R':
                    column = new CostPercentileColumn(m_dataAccess, p_spec);
                    break;

                default:
                    return null;
            }
            column.ReadOnly = true;
            column.HeaderCell.ContextMenuStrip = contextMenuStrip1;
            dataGridView1.Columns.Add(column);

            column.Width = p_nWidth;
            return column;
        }
        /// <summary>
        /// Shared tail for letter-coded columns: set the width, make the column read-only, give its
        /// header the column context menu, then add it to the grid. A null from CreateColumn adds
        /// nothing.
        /// </summary>
        private ZenvilioColumn AddColumn(Char p_cType, int p_nIndex, int p_nWidth)
        {
            ZenvilioColumn column = CreateColumn(p_cType, p_nIndex);
            if (column != null)
            {
                column.Width = p_nWidth;
                column.ReadOnly = true;
                column.HeaderCell.ContextMenuStrip = contextMenuStrip1;
                dataGridView1.Columns.Add(column);
            }
            return column;
        }
        /// <summary>
        /// Maps a type letter to a column factory: C cost, D date, G graph button, M Microsoft
        /// Project field, N numeric, T text, U duration, S input data. Any other letter returns
        /// null.
        /// </summary>
        public ZenvilioColumn CreateColumn(Char p_cType, int p_nIndex)
        {
            switch (p_cType)
            {
                case 'C':
                    return CreateCostColumn(p_nIndex);
                case 'D':
                    return CreateDateColumn(p_nIndex);
                case 'G':
                    return CreateGraphButtonColumn(p_nIndex);
                case 'M':
                    return CreateMSPColumn(p_nIndex);
                case 'N':
                    return CreateNumericColumn(p_nIndex);
                case 'T':
                    return CreateTextColumn(p_nIndex);
                case 'U':
                    return CreateDurationColumn(p_nIndex);
                case 'S':
                    return CreateInputDataColumn(p_nIndex);
            }
            return null;
        }
        /// <summary>
        /// Each factory accepts only the index range of its field enum and returns null outside it;
        /// for dates that range is 0 to 5.
        /// </summary>
        private DateColumn CreateDateColumn(int p_nIndex)
        {
            if (p_nIndex < 0 || p_nIndex > 5)
            {
                return null;
            }
            return new DateColumn((MSPDataAccess.DateFields)p_nIndex, m_dataAccess);
        }
        private DurationColumn CreateDurationColumn(int p_nIndex)
        {
            if (p_nIndex < 0 || p_nIndex > 8)
            {
                return null;
            }
            return new DurationColumn((MSPDataAccess.DurationFields)p_nIndex, m_dataAccess);
        }
        private NumericColumn CreateNumericColumn(int p_nIndex)
        {
            if (p_nIndex < 0 || p_nIndex > 4)
            {
                return null;
            }
            return new NumericColumn((MSPDataAccess.NumericFields)p_nIndex, m_dataAccess);
        }
        private CostColumn CreateCostColumn(int p_nIndex)
        {
            if (p_nIndex < 0 || p_nIndex > 3)
            {
                return null;
            }
            return new CostColumn((MSPDataAccess.CostFields)p_nIndex, m_dataAccess);
        }
        private TextColumn CreateTextColumn(int p_nIndex)
        {
            if (p_nIndex < 0 || p_nIndex > 9)
            {
                return null;
            }
            return new TextColumn((MSPDataAccess.TextFields)p_nIndex, m_dataAccess);
        }
        /// <summary>
        /// Graph button fields start at 2: indices 2 to 8 are cast to TextFields, so 0 and 1 give
        /// null.
        /// </summary>
        private GraphButtonColumn CreateGraphButtonColumn(int p_nIndex)
        {
            if (p_nIndex < 2 || p_nIndex > 8)
            {
                return null;
            }
            return new GraphButtonColumn((MSPDataAccess.TextFields)p_nIndex, m_dataAccess);
        }
        /// <summary>
        /// No range check here; the persister resolves the index to a field spec.
        /// </summary>
        private MSPColumn CreateMSPColumn(int p_nIndex)
        {
            MSPFieldSpec fieldSpec = m_persister.GetMSPFieldSpec(p_nIndex);
            return new MSPColumn(p_nIndex, fieldSpec);
        }
        private InputDataColumn CreateInputDataColumn(int p_nIndex)
        {
            if (p_nIndex < 0 || p_nIndex > 6)
            {
                return null;
            }
            return new InputDataColumn((MSPDataAccess.InputDataFields)p_nIndex, m_dataAccess);
        }

        /// <summary>
        /// Every typed column rebuilds its header text, with or without the Microsoft Project field
        /// name.
        /// </summary>
        private void LoadHeaderText(bool p_bIncludeMSPName)
        {
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                if (column is ZenvilioColumn)
                {
                    ((ZenvilioColumn)column).SetHeaderText(p_bIncludeMSPName);
                }
            }
        }

        /// <summary>
        /// A caller-controlled form has already been loaded through LoadStandardReport, so only a
        /// free-standing form restores the previous report.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            if (!m_bControlledByCaller)
            {
                LoadReport();
            }
        }

        /// <summary>
        /// Fills rows from the full project list in its order and builds the TaskCell tree that
        /// hierarchical sorting uses. taskCellHierarchy holds the latest cell at each outline
        /// depth, index 0 being the project summary. A null entry is a blank project line, kept
        /// aside until the next real task places it. Returns false when the list had no real task.
        /// </summary>
        private bool LoadDataRows(Microsoft.Office.Interop.MSProject.Tasks p_listTasks)
        {
            bool bNoData = true;
            dataGridView1.Rows.Clear();
            List<TaskCell> taskCellHierarchy = new List<TaskCell>();
            List<TaskCell> taskCellBlanks = new List<TaskCell>();
            m_taskCellSummary = new TaskCell(m_project.ProjectSummaryTask, 0);
            m_rowProjectSummary = LoadDataRow(m_taskCellSummary, m_bShowProjectSummary);
            taskCellHierarchy.Add(m_taskCellSummary);
            int nOutlineLevel = m_project.ProjectSummaryTask.OutlineLevel + 1;
            TaskCell taskCell;
            int nLine = 0;
            foreach (Microsoft.Office.Interop.MSProject.Task task in p_listTasks)
            {
                // Line numbers count every entry, blanks included, starting at 1, so sorting by
                // them restores project order.
                ++nLine;
                if (task == null)
                {
                    taskCell = new TaskCell(task, nLine);
                    taskCellBlanks.Add(taskCell);
                }
                else
                {
                    bNoData = false;
                    // nOutlineLevel is the length the depth chain must have to hold this task.
                    // Trace for outline levels 1, 2, 2, 1, with S the summary: A becomes S's
                    // child, giving [S,A]; B becomes A's child, giving [S,A,B]; C replaces B as
                    // A's child, giving [S,A,C]; D becomes S's child and trims the chain to [S,D].
                    nOutlineLevel = task.OutlineLevel + 1;
                    if (nOutlineLevel > taskCellHierarchy.Count)
                    {
                        // Blanks seen since the last real task join the new task's parent just
                        // before the task, keeping their place among the siblings.
                        taskCellHierarchy[taskCellHierarchy.Count - 1].AddChildren(taskCellBlanks);
                        taskCell = taskCellHierarchy[taskCellHierarchy.Count - 1].AddChild(task, nLine);
                        taskCellHierarchy.Add(taskCell);
                    }
                    else
                    {
                        if (nOutlineLevel == taskCellHierarchy.Count)
                        {
                            // Same depth as the deepest cell: the parent sits two below the chain
                            // length, and the new cell replaces its previous sibling in the chain.
                            taskCellHierarchy[nOutlineLevel - 2].AddChildren(taskCellBlanks);
                            taskCell = taskCellHierarchy[nOutlineLevel - 2].AddChild(task, nLine);
                            taskCellHierarchy[nOutlineLevel - 1] = taskCell;
                        }
                        else
                        {
                            taskCellHierarchy[taskCellHierarchy.Count - 2].AddChildren(taskCellBlanks);
                            taskCell = taskCellHierarchy[nOutlineLevel - 2].AddChild(task, nLine);
                            taskCellHierarchy[nOutlineLevel - 1] = taskCell;
                            // Shallower task: every entry below the new task's depth is dropped.
                            taskCellHierarchy.RemoveRange(nOutlineLevel, taskCellHierarchy.Count - nOutlineLevel);
                        }
                    }
                    taskCellBlanks.Clear();
                }
                // Every entry gets a grid row, in list order, whether or not it joined the tree.
                LoadDataRow(taskCell, true);
            }
            return !bNoData;
        }
        /// <summary>
        /// Variant for a filtered list. Line numbers are positions in that list, each task hangs
        /// under the cell one depth above it, and it returns true even for an empty list.
        /// </summary>
        private bool LoadDataRows(List<Task> p_listTasks)
        {
            dataGridView1.Rows.Clear();
            List<TaskCell> taskCellHierarchy = new List<TaskCell>();
            m_taskCellSummary = new TaskCell(m_project.ProjectSummaryTask, 0);
            m_rowProjectSummary = LoadDataRow(m_taskCellSummary, m_bShowProjectSummary);
            taskCellHierarchy.Add(m_taskCellSummary);
            TaskCell taskCell;
            int nOutlineLevel;
            for (int n = 0; n < p_listTasks.Count; n++)
            {
                taskCell = new TaskCell(p_listTasks[n], n + 1);
                nOutlineLevel = p_listTasks[n].OutlineLevel + 1;
                if (nOutlineLevel > taskCellHierarchy.Count)
                {
                    taskCellHierarchy.Add(taskCell);
                }
                else
                {
                    if (nOutlineLevel > taskCellHierarchy.Count)
                    {
                        taskCellHierarchy.RemoveRange(nOutlineLevel, taskCellHierarchy.Count);
                    }
                    taskCellHierarchy[nOutlineLevel - 1] = taskCell;
                }
                taskCellHierarchy[nOutlineLevel - 2].AddChild(taskCell);
                LoadDataRow(taskCell, true);
            }
            return true;
        }
        /// <summary>
        /// Cell 0 holds the TaskCell. Each ZenvilioColumn builds its own cell from it, and any
        /// other column (bar charts, the hidden sort column) gets an empty text cell to paint over.
        /// A blank task is shown only when blank rows are allowed, whatever p_bVisible says.
        /// </summary>
        private DataGridViewRow LoadDataRow(TaskCell p_taskCellValue, bool p_bVisible)
        {
            DataGridViewRow row = new DataGridViewRow();
            DataGridViewCell name = new DataGridViewTextBoxCell();
            name.Value = p_taskCellValue;
            row.Cells.Add(name);
            if (p_taskCellValue.m_task == null && dataGridView1.Columns.Count > 1)
            {
                for (int i = 1; i < dataGridView1.Columns.Count; i++)
                {
                    if (dataGridView1.Columns[i] is ZenvilioColumn)
                    {
                        row.Cells.Add(((ZenvilioColumn)dataGridView1.Columns[i]).GetCell(m_dataAccess, (TaskCell)name.Value));
                    }
                    else
                    {
                        row.Cells.Add(new DataGridViewTextBoxCell());
                    }
                }
                // Recorded so the allow-blank toggle knows there are rows to show or hide.
                m_bHasBlankRows = true;
                row.Visible = m_bAllowBlankRows;
            }
            else
            {
                for (int i = 1; i < dataGridView1.Columns.Count; i++)
                {
                    if (dataGridView1.Columns[i] is ZenvilioColumn)
                    {
                        row.Cells.Add(((ZenvilioColumn)dataGridView1.Columns[i]).GetCell(m_dataAccess, (TaskCell)name.Value));
                    }
                    else
                    {
                        row.Cells.Add(new DataGridViewTextBoxCell());
                    }
                }
                row.Visible = p_bVisible;
            }
            // Cells are added in column order before Rows.Add, so cell k belongs to grid column k.
            dataGridView1.Rows.Add(row);
            return row;
        }
        /// <summary>
        /// Builds a row the same way from a task and a line number, creating the TaskCell itself.
        /// For a blank task with data columns, the row is added first and then follows the
        /// allow-blank flag.
        /// </summary>
        private DataGridViewRow LoadDataRow(Task p_task, bool p_bVisible, int p_nLine)
        {
            DataGridViewRow row = new DataGridViewRow();
            DataGridViewCell name;
            if (p_task == null && dataGridView1.Columns.Count > 1)
            {
                name = new DataGridViewTextBoxCell();
                name.Value = new TaskCell(p_task, p_nLine);
                row.Cells.Add(name);
                for (int i = 1; i < dataGridView1.Columns.Count; i++)
                {
                    if (dataGridView1.Columns[i] is ZenvilioColumn)
                    {
                        row.Cells.Add(((ZenvilioColumn)dataGridView1.Columns[i]).GetCell(m_dataAccess, (TaskCell)name.Value));
                    }
                    else
                    {
                        row.Cells.Add(new DataGridViewTextBoxCell());
                    }
                }
                dataGridView1.Rows.Add(row);
                m_bHasBlankRows = true;
                row.Visible = m_bAllowBlankRows;
                return row;
            }
            name = new DataGridViewTextBoxCell();
            name.Value = new TaskCell(p_task, p_nLine);
            row.Cells.Add(name);
            for (int i = 1; i < dataGridView1.Columns.Count; i++)
            {
                if (dataGridView1.Columns[i] is ZenvilioColumn)
                {
                    row.Cells.Add(((ZenvilioColumn)dataGridView1.Columns[i]).GetCell(m_dataAccess, (TaskCell)name.Value));
                }
                else
                {
                    row.Cells.Add(new DataGridViewTextBoxCell());
                }
            }
            dataGridView1.Rows.Add(row);
            row.Visible = p_bVisible;
            return row;
        }
        /// <summary>
        /// Rebuilds the cells of every Microsoft Project name column; the hierarchy toggle calls it
        /// after changing MSPNameCell.s_bIndent.
        /// </summary>
        private void LoadNameColumn()
        {
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                if (column is ZenvilioColumn && ((ZenvilioColumn)column).IsMSPNameField())
                {
                    LoadColumn((ZenvilioColumn)column);
                }
            }
        }
        /// <summary>
        /// Refreshes one column in place: header text first, then a new cell for each row, built
        /// from that row's TaskCell.
        /// </summary>
        private void LoadColumn(ZenvilioColumn column)
        {
            column.SetHeaderText(m_bShowMSPFieldNames);
            DataGridViewRow row;
            DataGridViewCell name;
            for (int n = 0; n < dataGridView1.Rows.Count; n++)
            {
                row = dataGridView1.Rows[n];
                name = row.Cells[0];
                // Rows without a TaskCell, such as the no-data message row, keep their cells.
                if (name != null && name.Value != null)
                {
                    row.Cells[column.Index] = column.GetCell(m_dataAccess, (TaskCell)name.Value);
                }
            }
        }

        /// <summary>
        /// Row-index form of GetTaskFromRow. It gives null for a row with no value in cell 0,
        /// otherwise that row's task, which is itself null on a blank line.
        /// </summary>
        private Microsoft.Office.Interop.MSProject.Task GetTaskFromRow(int p_nRow)
        {
            DataGridViewCell name = dataGridView1.Rows[p_nRow].Cells[0];
            if (name == null || name.Value == null)
            {
                return null;
            }
            if (name.Value != null)
            {
                return ((TaskCell)name.Value).m_task;
            }
            return null;
        }

        /// <summary>
        /// Graph-driven reload: calls CancelFilter for GRAPHS_AVAILABLE on the persister, rebuilds
        /// all rows, then clears the request.
        /// </summary>
        private void CheckGraphFilter()
        {
            if (!m_bGraphButtonFilterChanged)
            {
                return;
            }
            m_persister.CancelFilter(Filters.Filter.GRAPHS_AVAILABLE);
            LoadDataRows();
            m_bGraphButtonFilterChanged = false;
        }
        /// <summary>
        /// Recomputes the bar filter after bar columns change. Any visible bar column with its
        /// filter flag makes the filter BAR_POSITIVE; otherwise BAR_POSITIVE falls back to NONE,
        /// while any other filter stays. Rows are then reloaded.
        /// </summary>
        private void CheckBarFilter()
        {
            if (!m_bBarFilterChanged)
            {
                return;
            }
            Boolean bBarPositive = false;
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                if (column is BarchartColumn && column.Visible && ((BarchartColumn)column).m_bFilter)
                {
                    bBarPositive = true;
                    break;
                }
            }
            if (bBarPositive)
            {
                m_eFilter = Filters.Filter.BAR_POSITIVE;
            }
            else
            {
                if (m_eFilter == Filters.Filter.BAR_POSITIVE)
                {
                    m_eFilter = Filters.Filter.NONE;
                }
            }
            m_persister.CancelFilter(Filters.Filter.BAR_POSITIVE);
            LoadDataRows();
            m_bBarFilterChanged = false;
        }
        /// <summary>
        /// Row hiding used when the hierarchy is not observed. It first undoes its last pass, then
        /// hides rows only if at least one bar column is visible and every visible bar column has
        /// its filter flag on. A task row stays visible when any visible bar column has bars for
        /// it, and rows without a task are left alone.
        /// </summary>
        private void CheckBarFilterOld()
        {
            if (!m_bBarFilterChanged)
            {
                return;
            }
            CancelOldBarFilter();
            Boolean bAutoFilter = false;
            if (m_listBarColumns.Count > 0)
            {
                bAutoFilter = false;
                foreach (BarchartColumn column in m_listBarColumns)
                {
                    if (column.Visible)
                    {
                        bAutoFilter = true;
                    }
                }
                // now do an inverse auto analysis - check if all columns autofilter
                foreach (BarchartColumn column in m_listBarColumns)
                {
                    if (column.Visible && !column.m_bFilter)
                    {
                        bAutoFilter = false;
                    }
                }
            }
            if (bAutoFilter)
            {
                Task task;
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    task = GetTaskFromRow(row);
                    if (task != null)
                    {
                        Boolean bVisible = false;
                        foreach (BarchartColumn barColumn in m_listBarColumns)
                        {
                            if (barColumn.Visible && barColumn.HasBars(m_dataAccess, task))
                            {
                                bVisible = true;
                                break;
                            }
                        }
                        // Summary task rows keep their visibility only while the hierarchy is
                        // observed.
                        if (!task.Summary || !m_bObserveHierarchy)
                        {
                            row.Visible = bVisible;
                        }
                    }
                }
            }
            m_bBarFilterActive = bAutoFilter;
            m_bBarFilterChanged = false;
        }
        /// <summary>
        /// Restores visibility after an old-style bar filter pass: blank rows follow the
        /// allow-blank flag, the project summary (UniqueID 0) follows its flag, and every other row
        /// is shown.
        /// </summary>
        private void CancelOldBarFilter()
        {
            if (!m_bBarFilterActive)
            {
                return;
            }
            Task task;
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                task = GetTaskFromRow(row);
                if (task == null)
                {
                    row.Visible = m_bAllowBlankRows;
                }
                else if (task.UniqueID == 0)
                {
                    row.Visible = m_bShowProjectSummary;
                }
                else
                {
                    row.Visible = true;
                }
            }
            m_bBarFilterActive = false;
        }
        /// <summary>
        /// Null when cell 0 is empty or holds something other than a TaskCell.
        /// </summary>
        private Task GetTaskFromRow(DataGridViewRow p_row)
        {
            DataGridViewCell name = p_row.Cells[0];
            if (name == null || name.Value == null || !(name.Value is TaskCell))
            {
                return null;
            }
            return ((TaskCell)name.Value).m_task;
        }
        /// <summary>
        /// Row hiding by bar columns runs first, then every bar column, hidden ones included, is
        /// loaded.
        /// </summary>
        private void LoadBarColumns()
        {
            if (!m_bObserveHierarchy)
            {
                CheckBarFilterOld();
            }
            foreach (BarchartColumn column in m_listBarColumns)
            {
                column.Load(m_dataAccess);
            }
        }

        //--------------------------------------------------------//

        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            // The grid is not docked, so it is sized to the form less fixed allowances of 16
            // pixels wide and 60 high.
            dataGridView1.Height = Height - 60;
            dataGridView1.Width = Width - 16;
            // Expanding the bars changes widths and so sets m_bDirty. The saved value is put back
            // so a window resize alone never counts as a spec change.
            Boolean bDirty = m_bDirty;
            ExpandBarsToFill();
            m_bDirty = bDirty;

            Invalidate();
        }

        /// <summary>
        /// Gives the narrowest visible bar column the grid's spare width, if there is any. Fill
        /// then None takes that width once and fixes it, so later resizes by the user are not
        /// undone.
        /// </summary>
        private void ExpandBarsToFill()
        {
            BarchartColumn barchartColumnWithSmallestWidth = null;
            int nTotalColumnWidth = 0;
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                if (column.Visible)
                {
                    nTotalColumnWidth += column.Width;
                    if (column is BarchartColumn)
                    {
                        if (barchartColumnWithSmallestWidth == null || barchartColumnWithSmallestWidth.Width > column.Width)
                        {
                            barchartColumnWithSmallestWidth = (BarchartColumn)column;
                        }
                    }
                }
            }
            // Acts only when a visible bar column exists and the visible widths sum to less than
            // the client width. Example: with a client 940 wide and visible columns totalling 700,
            // including a 300-wide bar column, Fill lets that column take the 240 pixels left
            // over, ending about 540 wide.
            if (barchartColumnWithSmallestWidth != null && nTotalColumnWidth < dataGridView1.ClientSize.Width)
            {
                barchartColumnWithSmallestWidth.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
                int nCurrentWidth = barchartColumnWithSmallestWidth.Width;
                barchartColumnWithSmallestWidth.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
                barchartColumnWithSmallestWidth.Width = nCurrentWidth;
            }
        }

        /// <summary>
        /// Only right-clicks count. The hit column is remembered for the context menu commands, and
        /// the Freeze item's check mark is set to match it.
        /// </summary>
        private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;

            DataGridView.HitTestInfo hitTest = dataGridView1.HitTest(e.X, e.Y);

            // A click outside any column clears the target, so each command then returns without
            // acting.
            if (hitTest.ColumnIndex < 0)
            {
                m_RightMouseColumn = null;
                return;
            }

            m_RightMouseColumn = dataGridView1.Columns[hitTest.ColumnIndex];

            freezeColumnToolStripMenuItem.Checked = m_RightMouseColumn.Frozen;
        }

        private void toolStripMenuItemDeleteColumn_Click(object sender, EventArgs e)
        {
            if (m_RightMouseColumn == null)
            {
                return;
            }

            // Deleting only hides the column. Its index and its field map entry stay, so adding
            // the same field later shows it again.
            m_RightMouseColumn.Visible = false;
            RefreshAddColumnDropDowns();
            m_bDirty = true;

            // Removing a bar or graph column can change which rows pass, so rows reload.
            if (m_RightMouseColumn is BarchartColumn)
            {
                m_bBarFilterChanged = true;
                CheckBarFilter();
            }
            else if (m_RightMouseColumn is GraphButtonColumn)
            {
                m_bGraphButtonFilterChanged = true;
                CheckGraphFilter();
            }
        }
        /// <summary>
        /// Rebuilds the column pickers of both the Insert and the Add submenus. Each needs its own
        /// items because a ToolStripItem belongs to only one collection at a time. Fields already
        /// present and visible are left out, percentile fields are always offered with a percentage
        /// submenu, and the typed fields are listed by text while Microsoft Project fields keep the
        /// persister's order.
        /// </summary>
        private void RefreshAddColumnDropDowns()
        {
            fullMonteColumnToolStripMenuItem.DropDownItems.Clear();
            fullMonteColumnToolStripMenuItem1.DropDownItems.Clear();

            ZenvilioColumn column;
            ToolStripMenuItem add;
            List<ToolStripMenuItem> menuItems = new List<ToolStripMenuItem>();
            List<ToolStripMenuItem> menuItems2 = new List<ToolStripMenuItem>();

            foreach (FullMonteFieldSpec field in m_persister.GetFullMonteFieldList())
            {
                if (!m_mapFieldsIncludedColumns.TryGetValue(field.m_sCode, out column) || !column.Visible)
                {
                    add = new ToolStripMenuItem(field.m_sName);
                    add.Tag = field.m_sCode;
                    menuItems.Add(add);
                    add = new ToolStripMenuItem(field.m_sName);
                    add.Tag = field.m_sCode;
                    menuItems2.Add(add);
                }
            }
            // The DropDownOpening handlers record the field and the side before a percentage is
            // clicked, since the click event carries only the percentage item.
            foreach (FullMonteFieldSpec field in m_persister.GetFullMontePercentileFieldList())
            {
                add = new ToolStripMenuItem(field.m_sName);
                add.Tag = field.m_sCode;
                fullMonteColumnToolStripMenuItem.DropDownItems.Add(add);
                PopulatePercentileDropList(add.DropDownItems);
                add.DropDownItemClicked += new ToolStripItemClickedEventHandler(ToolStripPercentile_Clicked);
                add.DropDownOpening += new EventHandler(InsertPercentile_DropDownOpening);
                menuItems.Add(add);
                add = new ToolStripMenuItem(field.m_sName);
                add.Tag = field.m_sCode;
                fullMonteColumnToolStripMenuItem1.DropDownItems.Add(add);
                PopulatePercentileDropList(add.DropDownItems);
                add.DropDownItemClicked += new ToolStripItemClickedEventHandler(ToolStripPercentile_Clicked);
                add.DropDownOpening += new EventHandler(AddPercentile_DropDownOpening);
                menuItems2.Add(add);
            }

            menuItems.Sort(delegate (ToolStripMenuItem x, ToolStripMenuItem y)
            {
                return x.Text.CompareTo(y.Text);
            });
            menuItems2.Sort(delegate (ToolStripMenuItem x, ToolStripMenuItem y)
            {
                return x.Text.CompareTo(y.Text);
            });

            foreach (ToolStripMenuItem item in menuItems)
            {
                fullMonteColumnToolStripMenuItem.DropDownItems.Add(item);
            }
            foreach (ToolStripMenuItem item in menuItems2)
            {
                fullMonteColumnToolStripMenuItem1.DropDownItems.Add(item);
            }

            microsoftProjectColumnToolStripMenuItem.DropDownItems.Clear();
            microsoftProjectColumnToolStripMenuItem1.DropDownItems.Clear();
            foreach (MSPFieldSpec field in m_persister.GetMSPFieldList())
            {
                if (!m_mapFieldsIncludedColumns.TryGetValue(field.m_sCode, out column) || !column.Visible)
                {
                    add = new ToolStripMenuItem(field.m_sName);
                    add.Tag = field.m_sCode;
                    microsoftProjectColumnToolStripMenuItem.DropDownItems.Add(add);
                    add = new ToolStripMenuItem(field.m_sName);
                    add.Tag = field.m_sCode;
                    microsoftProjectColumnToolStripMenuItem1.DropDownItems.Add(add);
                }
            }
        }
        /// <summary>
        /// Inserts a percentile column for the field recorded when its submenu opened, using the
        /// clicked text, such as "90%", as the percentile, before or after the right-clicked
        /// column. Codes shorter than two characters do nothing.
        /// </summary>
        private void ToolStripPercentile_Clicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (m_sPercentileDataCode == null || m_sPercentileDataCode.Length < 2)
            {
                return;
            }
            try
            {
                PercentileColumn column;
                Char c = m_sPercentileDataCode[0];
                switch (c)
                {
                    case 'P':
                        {
                            column = new DatePercentileColumn(m_dataAccess, m_sPercentileDataCode, e.ClickedItem.Text);
                        }
                        break;

                    case 'Q':
                        {
                            column = new DurationPercentileColumn(m_dataAccess, m_sPercentileDataCode, e.ClickedItem.Text);
                        }
                        break;

                    case 'R':
                        {
                            column = new CostPercentileColumn(m_dataAccess, m_sPercentileDataCode, e.ClickedItem.Text);
                        }
                        break;

                    default:
                        return;
                }
                // The target is the right-clicked column's display index, plus one when adding
                // after it.
                int nDisplayIndex = m_RightMouseColumn.DisplayIndex + (m_bInsertPercentileBefore ? 0 : 1);
                dataGridView1.Columns.Add(column);
                LoadColumn(column);
                column.Visible = true;
                column.ReadOnly = true;
                column.HeaderCell.ContextMenuStrip = contextMenuStrip1;
                // Finds the rightmost frozen display position. If a frozen column sits at or after
                // the target, the new column first goes just right of the frozen block and is
                // frozen, then moves to the target. Example: with frozen positions 1 and 2 and
                // target 2, the column is frozen at 3 and then moved to 2.
                int nRightMost = -1;
                foreach (DataGridViewColumn col in dataGridView1.Columns)
                {
                    if (!col.Frozen || col.DisplayIndex <= nRightMost)
                    {
                        continue;
                    }
                    nRightMost = col.DisplayIndex;
                }
                if (nRightMost > 0)
                {
                    foreach (DataGridViewColumn col in dataGridView1.Columns)
                    {
                        if (col.Frozen && col.DisplayIndex >= nDisplayIndex)
                        {
                            column.DisplayIndex = nRightMost + 1;
                            column.Frozen = true;
                            nRightMost++;
                            break;
                        }
                    }
                }
                // Moving to the target shifts the columns at that position and after it to the
                // right.
                column.DisplayIndex = nDisplayIndex;
                m_bDirty = true;
            }
            catch (Exception ex)
            {
                TopLevelObject.ShowMessage(ex.Message, "Percentile");
            }
        }
        /// <summary>
        /// One item per entry of PercentileObject.Percentiles, shown with a % sign;
        /// ToolStripPercentile_Clicked passes that text on.
        /// </summary>
        private void PopulatePercentileDropList(ToolStripItemCollection p_collection)
        {
            p_collection.Clear();
            for (int n = 0; n < PercentileObject.Percentiles.Length; n++)
            {
                p_collection.Add(PercentileObject.Percentiles[n] + "%");
            }
        }

        /// <summary>
        /// Each item shows today's date in one format, so the user picks by example. The items stay
        /// in the same order as m_listDateFormats.
        /// </summary>
        private void RefreshDateFormatDropDown()
        {
            m_listDateFormats = m_persister.GetDateFormatList();
            dateFormatToolStripMenuItem.DropDownItems.Clear();
            foreach (string sFormat in m_listDateFormats)
            {
                dateFormatToolStripMenuItem.DropDownItems.Add(Date.FormatDate(System.DateTime.Now, sFormat));
            }
        }

        /// <summary>
        /// Dispatches on the item text: Print, Print Preview, and anything else opens page setup.
        /// </summary>
        private void ToolStripMenuItemPrint_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            contextMenuStrip1.Close();
            if (e.ClickedItem.Text == "Print")
            {
                OnClickPrint();
            }
            else if (e.ClickedItem.Text == "Print Preview")
            {
                OnClickPrintPreview();
            }
            else
            {
                OnClickPrintSetup();
            }
        }
        private void toolStripMenuItemDateFormat_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The clicked item's position becomes a list index by dividing its top by its height,
            // which assumes equal-height items stacked from the top. With 22-pixel items, the item
            // whose top is 44 gives index 2.
            int nIndex = e.ClickedItem.Bounds.Top / e.ClickedItem.Height;
            if (nIndex >= 0 && nIndex < m_listDateFormats.Count)
            {
                m_sDateFormatBody = m_listDateFormats[nIndex];
                dataGridView1.Invalidate();
                m_bDirty = true;
            }
        }

        /// <summary>
        /// Preview uses the same BeginPrint and PrintPage handlers as printing, and remembers the
        /// orientation only when the preview closes with OK.
        /// </summary>
        protected void OnClickPrintPreview()
        {
            PrintDocument document = new PrintDocument();
            ZenvilioPrintPreviewDialog printPreview
                = new ZenvilioPrintPreviewDialog();
            printPreview.m_bAllowPageSelection = true;

            document.DefaultPageSettings.Landscape = Options.s_bLandscapeReports;
            printPreview.Document = document;

            printPreview.InitializeComponent();
            document.BeginPrint += new PrintEventHandler(printDocument_BeginPrint);
            document.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
            if (printPreview.ShowDialog() == DialogResult.OK)
            {
                Options.s_bLandscapeReports = document.DefaultPageSettings.Landscape;
            }
        }
        /// <summary>
        /// Only the landscape choice is carried into Options.s_bLandscapeReports.
        /// </summary>
        protected void OnClickPrintSetup()
        {
            System.Windows.Forms.PageSetupDialog pageSetup = new PageSetupDialog();
            pageSetup.PageSettings = new PageSettings();
            pageSetup.PageSettings.Landscape = Options.s_bLandscapeReports;

            if (pageSetup.ShowDialog() == DialogResult.OK)
            {
                Options.s_bLandscapeReports = pageSetup.PageSettings.Landscape;
            }

        }
        /// <summary>
        /// AllowSomePages lets the user pick a page range, which printDocument_PrintPage reads from
        /// PrinterSettings. The orientation is remembered once printing has been started.
        /// </summary>
        protected void OnClickPrint()
        {
            try
            {
                System.Drawing.Printing.PrintDocument document =
                    new System.Drawing.Printing.PrintDocument();
                System.Windows.Forms.PrintDialog printDialog =
                    new System.Windows.Forms.PrintDialog();
                document.DefaultPageSettings.Landscape = Options.s_bLandscapeReports;
                printDialog.Document = document;
                document.BeginPrint += new PrintEventHandler(printDocument_BeginPrint);
                printDialog.AllowSomePages = true;
                printDialog.AllowPrintToFile = false;
                printDialog.ShowHelp = false;
                document.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
                if (printDialog.ShowDialog() == DialogResult.OK)
                {
                    document.Print();
                    Options.s_bLandscapeReports = document.DefaultPageSettings.Landscape;
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Print");
            }
        }

        /// <summary>
        /// Marks the start of a print run so the next PrintPage lays out the pages afresh; each
        /// print, and each preview rendering, raises it once.
        /// </summary>
        public void printDocument_BeginPrint(Object sender, PrintEventArgs e)
        {
            m_bBeginPrint = true;
        }

        /// <summary>
        /// Lays out a print run from the first page's margins: how many rows fit below the column
        /// header, which columns repeat at the left of every page, how the others split into
        /// page-wide groups, and the total page count, which is row blocks times column groups.
        /// </summary>
        private void InitializePrint(PrintPageEventArgs e)
        {
            m_rectPrint = e.MarginBounds;
            if (m_bPrintHeader && m_header != null)
            {
                m_header.SetSize(e.Graphics, m_rectPrint.Width);
                // Header and footer heights are taken off the grid area only when they are
                // printed.
                m_rectPrint.Height -= m_header.GetSize().Height;
            }
            if (m_bPrintFooter && m_footer != null)
            {
                m_footer.SetSize(e.Graphics, m_rectPrint.Width);
                m_rectPrint.Height -= m_footer.GetSize().Height;
            }

            // The row count uses the column header height and the height of row 0, so every row is
            // taken to be as tall as the first.
            int nUsable = m_rectPrint.Height - dataGridView1.Columns[0].HeaderCell.Size.Height;
            m_nLinesPerPage = nUsable / dataGridView1.Rows[0].Height;
            // When the header and footer leave no room for a row, both are switched off on the
            // form itself, so later prints and saves see them off. If even the bare margins hold
            // no row, layout stops here.
            if (m_nLinesPerPage < 1)
            {
                m_bPrintHeader = false;
                m_bPrintFooter = false;
                m_rectPrint = e.MarginBounds;
                nUsable = m_rectPrint.Height - dataGridView1.Columns[0].HeaderCell.Size.Height;
                m_nLinesPerPage = nUsable / dataGridView1.Rows[0].Height;
                if (m_nLinesPerPage < 1)
                {
                    return;
                }
            }
            // Trims the remainder so the area is the header plus whole rows. Example: 700 usable
            // pixels with 22-pixel rows give 31 lines and a delta of 18.
            m_nDelta = nUsable % dataGridView1.Rows[0].Height;
            m_rectPrint.Height = m_rectPrint.Height - m_nDelta;
            // Grid drawing starts below the header when the header is printed.
            m_rectPrint.Location = new Point(m_rectPrint.Left, m_rectPrint.Top + (m_bPrintHeader ? m_header.GetSize().Height : 0));
            // map display positions to column indices
            CreateDisplayIndexMap();

            m_listFrozenColumns = new List<int>();
            m_listRegularColumns = new List<int>();
            int nIndex;
            int nFrozenWidth = 0;
            int nRegularWidth = 0;
            int nBarChartWidth = 0;
            // Walks the display positions in order, so both lists follow the on-screen column
            // order.
            for (int n = 0; n < dataGridView1.Columns.Count; n++)
            {
                if (m_mapDisplayIndexToIndex.TryGetValue(n, out nIndex))
                {
                    DataGridViewColumn column = dataGridView1.Columns[nIndex];
                    // A column wider than the page is narrowed to the page width. This writes to
                    // the grid column, so the screen shows the new width too.
                    if (column.Width > m_rectPrint.Width)
                    {
                        column.Width = m_rectPrint.Width;
                    }
                    if (column.Frozen)
                    {
                        m_listFrozenColumns.Add(column.Index);
                        nFrozenWidth += column.Width;
                    }
                    else
                    {
                        m_listRegularColumns.Add(column.Index);
                        nRegularWidth += column.Width;
                        if (column is BarchartColumn)
                        {
                            nBarChartWidth += column.Width;
                        }
                    }
                }
            }
            // ensure frozen is less than half wide
            while (nFrozenWidth >= m_rectPrint.Width / 2)
            {
                // While frozen columns take half the page or more, the rightmost frozen one moves
                // to the front of the regular columns. Example: on an 800-pixel page, frozen
                // widths of 250 and 200 total 450, so the 200 one moves and the 250 one remains.
                DataGridViewColumn column = dataGridView1.Columns[m_listFrozenColumns[m_listFrozenColumns.Count - 1]];
                m_listFrozenColumns.RemoveAt(m_listFrozenColumns.Count - 1);
                nFrozenWidth -= column.Width;
                m_listRegularColumns.Insert(0, column.Index);
                nRegularWidth += column.Width;
            }

            // Width left for regular columns on each page.
            int nAllottedRegularWidth = m_rectPrint.Width - nFrozenWidth;
            // nMultiple is the number of page groups: the regular width over the allotted width,
            // rounded to nearest. Example: 1500 over 600 gives (1500 + 300) / 600 = 3.
            int nMultiple = (nRegularWidth + (nAllottedRegularWidth / 2)) / nAllottedRegularWidth;
            double dAdjustBarChart = 1.0;
            double dAdjustRegular = 1.0;
            // With bar columns present, only they stretch, so the regular total becomes exactly
            // nMultiple pages. Example: 1500 of regular width including 400 of bars, over 3 pages
            // of 600, gives (400 + 1800 - 1500) / 400 = 1.75; the bars grow to 700 and the total
            // reaches 1800.
            if (nBarChartWidth > 0)
            {
                dAdjustBarChart = (double)(nBarChartWidth + (nAllottedRegularWidth * nMultiple) - nRegularWidth) / nBarChartWidth;
            }
            else if (nRegularWidth > 0)
            {
                // Without bar columns, every regular column scales instead: 600 × 3 / 1500 = 1.2.
                dAdjustRegular = (double)nAllottedRegularWidth * nMultiple / nRegularWidth;
            }

            m_listOfLists = new List<ColumnListObject>();
            ColumnListObject columns = new ColumnListObject();
            m_listOfLists.Add(columns);
            int nRunningWidth = 0;
            int nRunningBarChartWidth = 0;
            int nRunningRegularWidth = 0;
            int nRunningWidthMark = 0;
            nBarChartWidth = 0;
            nRegularWidth = 0;
            for (int n = 0; n < m_listRegularColumns.Count; n++)
            {
                DataGridViewColumn column = dataGridView1.Columns[m_listRegularColumns[n]];
                int nAdjustedWidth;
                if (column is BarchartColumn)
                {
                    nBarChartWidth += column.Width;
                    // Adjusted widths come from rounding the cumulative width and subtracting what
                    // was already handed out, so rounding never drifts. Example: three 101-pixel
                    // bars at factor 1.25 get 126, 127 and 126, totalling 379, the rounded value
                    // of 303 × 1.25.
                    nAdjustedWidth = (int)(nBarChartWidth * dAdjustBarChart + .5) - nRunningBarChartWidth;
                    nRunningBarChartWidth += nAdjustedWidth;
                }
                else
                {
                    nRegularWidth += column.Width;
                    nAdjustedWidth = (int)(nRegularWidth * dAdjustRegular + .5) - nRunningRegularWidth;
                    nRunningRegularWidth += nAdjustedWidth;
                }


                // A new group starts when the current column's midpoint passes the right edge of
                // the current group and fewer than nMultiple groups exist; the mark then moves to
                // that column's left edge. Example: with 600 allotted and widths 250, 250 and 300,
                // the third column's midpoint at 650 exceeds 600, so it opens the second group
                // with mark 500.
                if (m_listOfLists.Count < nMultiple && nRunningRegularWidth + nRunningBarChartWidth - (nAdjustedWidth / 2) > nRunningWidthMark + nAllottedRegularWidth)
                {
                    columns = new ColumnListObject();
                    m_listOfLists.Add(columns);
                    nRunningWidthMark = nRunningRegularWidth + nRunningBarChartWidth - nAdjustedWidth;
                }
                columns.Add(column.Index);
            }

            // Each group spreads its columns over the allotted width.
            foreach (ColumnListObject list in m_listOfLists)
            {
                list.SetColumnWidths(dataGridView1, nAllottedRegularWidth);
            }

            // Example: 95 visible rows at 40 per page give 3 row blocks; with 3 column groups that
            // makes 9 pages.
            m_nPageCount = ((CountPrintRows() + m_nLinesPerPage - 1) / m_nLinesPerPage) * m_listOfLists.Count;
        }
        /// <summary>
        /// Draws one page: header and footer with page numbers, the frozen columns, the column
        /// group for this page, then a border. Pages run across the column groups before moving
        /// down to the next block of rows.
        /// </summary>
        public void printDocument_PrintPage(Object sender, PrintPageEventArgs e)
        {
            //	PrintArea = print area from page setup
            //	if entire report to be printed, first = 0;
            //	  else - first = info.PageNumber-1;
            PrinterSettings printSettings = ((PrintDocument)sender).PrinterSettings;
            // Layout happens once per run, on the first page after BeginPrint set the flag.
            if (m_bBeginPrint)
            {
                InitializePrint(e);
                switch (printSettings.PrintRange)
                {
                    case PrintRange.AllPages:
                        m_nFirstPage = 0;
                        break;
                    case PrintRange.SomePages:
                        // For a range starting at page 3, m_nFirstPage is 2, and the increment
                        // below makes the first page drawn page 3.
                        m_nFirstPage = printSettings.FromPage - 1;
                        break;
                    // Any other range, such as a selection, returns before drawing and leaves the
                    // flag set.
                    default:
                        return;
                }
                m_nPageNumber = m_nFirstPage;
                m_bBeginPrint = false;
            }
            m_nPageNumber++;

            if (m_bPrintHeader && m_header != null)
            {
                m_header.SetPageNumbers(m_nPageNumber, m_nPageCount);
                m_header.SetSize(e.Graphics, m_rectPrint.Width);
                m_header.DrawHeader(e.Graphics, e.MarginBounds);
            }
            if (m_bPrintFooter && m_footer != null)
            {
                // note - drawing in the weight of the regular print bounds - no adjustments
                m_footer.SetPageNumbers(m_nPageNumber, m_nPageCount);
                m_footer.SetSize(e.Graphics, m_rectPrint.Width);
                Rectangle rSqueeze = e.MarginBounds;
                rSqueeze.Y -= m_nDelta;         // share the grid print area, if report was rebalanced
                m_footer.DrawFooter(e.Graphics, rSqueeze);
            }

            int nX = m_rectPrint.Left;
            int nY = m_rectPrint.Top;
            // Example with 3 groups: page 5 gives group (5 - 1) % 3 = 1 and row block (5 - 1) / 3
            // = 1, the second group of the second block of rows.
            int nGroup = (m_nPageNumber - 1) % m_listOfLists.Count;
            int nRowBasis = (m_nPageNumber - 1) / m_listOfLists.Count;
            int nRow = m_listPageStartRows[nRowBasis];

            for (int n = 0; n < m_listFrozenColumns.Count; n++)
            {
                DataGridViewColumn column = dataGridView1.Columns[m_listFrozenColumns[n]];
                // Frozen columns print at their screen widths on every page.
                PrintColumn(e.Graphics, column, nX, column.Width, nRow);
                nX += column.Width;
            }

            ColumnListObject columns = m_listOfLists[nGroup];
            // Group columns print at the widths the group computed; the loop stops at the shorter
            // of the group's two lists.
            for (int n = 0; n < columns.m_listColumnIndices.Count && n < columns.m_listColumnWidths.Count; n++)
            {
                DataGridViewColumn column = dataGridView1.Columns[columns.m_listColumnIndices[n]];
                PrintColumn(e.Graphics, column, nX, columns.m_listColumnWidths[n], nRow);
                nX += columns.m_listColumnWidths[n];

            }

            // The clip is widened by a pixel on each side so the border rectangle is not cut off.
            e.Graphics.SetClip(new Rectangle(m_rectPrint.Left - 1, m_rectPrint.Top - 1, m_rectPrint.Width + 2, m_rectPrint.Height + 2));
            e.Graphics.DrawRectangle(Pens.Black, m_rectPrint.Left, m_rectPrint.Top, m_rectPrint.Width, m_rectPrint.Height);

            // For a page range, HasMorePages stops at ToPage or at the computed page count,
            // whichever comes first; otherwise it stops at the computed page count.
            if (printSettings.PrintRange == PrintRange.SomePages)
            {
                e.HasMorePages = (m_nPageNumber < printSettings.ToPage && m_nPageNumber < m_nPageCount);
            }
            else
            {
                e.HasMorePages = (m_nPageNumber < m_nPageCount);
            }
        }
        /// <summary>
        /// Prints one column strip, clipped to the column's x range and the grid area: header
        /// first, a rule under it, then visible rows from p_nFirstRow down to the area's bottom.
        /// The area height is the header plus whole rows, so the loop stops after m_nLinesPerPage
        /// visible rows.
        /// </summary>
        private void PrintColumn(Graphics p_g, DataGridViewColumn p_column, int p_nXOffset, int p_nClipWidth, int p_nFirstRow)
        {
            StringFormat generic = new StringFormat(StringFormatFlags.LineLimit);
            StringFormat dataStringFormat = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.LineLimit);
            // Numeric typed columns are right-aligned without an ellipsis; other text is
            // left-aligned and trimmed with an ellipsis.
            if (p_column is ZenvilioColumn && ((ZenvilioColumn)p_column).IsNumeric())
            {
                dataStringFormat.Alignment = StringAlignment.Far;
                dataStringFormat.LineAlignment = StringAlignment.Center;
                dataStringFormat.Trimming = StringTrimming.None;
            }
            else
            {
                dataStringFormat.Alignment = StringAlignment.Near;
                dataStringFormat.LineAlignment = StringAlignment.Center;
                dataStringFormat.Trimming = StringTrimming.EllipsisCharacter;
            }
            generic.Alignment = StringAlignment.Near;
            generic.LineAlignment = StringAlignment.Center;
            generic.Trimming = StringTrimming.EllipsisCharacter;
            p_g.SetClip(new Rectangle(p_nXOffset, m_rectPrint.Top, p_nClipWidth, m_rectPrint.Height));
            Color odd = dataGridView1.RowsDefaultCellStyle.BackColor;
            Color even = dataGridView1.AlternatingRowsDefaultCellStyle.BackColor;
            Color colorCurrent;
            // Band colors come from a count of visible rows printed in this strip, restarting for
            // each column and page, so every strip on a page bands the same rows.
            int nEven = 0;
            if (p_column is BarchartColumn)
            {
                BarchartColumn column = (BarchartColumn)p_column;
                // The bar header is rebuilt for the printed width and restored afterwards, so the
                // header on screen is unchanged.
                column.CreateTemporaryBarHeader(p_nClipWidth);
                int nY = m_rectPrint.Top;
                column.PaintHeader(p_g, dataGridView1.Font, new Rectangle(p_nXOffset, nY, p_nClipWidth, p_column.HeaderCell.Size.Height));
                nY += p_column.HeaderCell.Size.Height;
                p_g.DrawLine(Pens.Black, m_rectPrint.Left, nY, m_rectPrint.Right, nY);

                DataGridViewCell cell;
                Task task;
                Rectangle rectCell;
                for (int n = p_nFirstRow; n < dataGridView1.Rows.Count; n++)
                {
                    if (dataGridView1.Rows[n].Visible)
                    {
                        colorCurrent = ((nEven % 2) == 1) ? even : odd;
                        ++nEven;
                        cell = dataGridView1.Rows[n].Cells[0];
                        // Rows whose cell 0 holds no value draw nothing and take no height on the
                        // page.
                        if (cell != null && cell.Value != null)
                        {
                            task = ((TaskCell)(cell.Value)).m_task;
                            cell = dataGridView1.Rows[n].Cells[p_column.Index];
                            rectCell = new Rectangle(p_nXOffset, nY, p_nClipWidth, cell.Size.Height);
                            using (SolidBrush brush = new System.Drawing.SolidBrush(colorCurrent))
                            {
                                p_g.FillRectangle(brush, rectCell);
                            }
                            column.PaintCell(m_dataAccess, task, p_g, rectCell);
                            nY += cell.Size.Height;
                            if (nY >= m_rectPrint.Bottom)
                            {
                                break;
                            }
                        }
                        // Row separators are drawn only when banding is off.
                        if (!m_bBandedRows)
                        {
                            p_g.DrawLine(Pens.Black, m_rectPrint.Left, nY, m_rectPrint.Right, nY);
                        }
                    }
                }
                column.RestoreBarHeader();
            }
            else		// handle everything else
            {
                // print column header
                int nY = m_rectPrint.Top;
                // Header text uses the wrapping format; data uses the single-line one.
                Rectangle rectCell = new Rectangle(p_nXOffset, nY, p_nClipWidth, p_column.HeaderCell.Size.Height);
                p_g.DrawString(p_column.HeaderText, dataGridView1.Font, Brushes.Black, rectCell, generic);
                nY += p_column.HeaderCell.Size.Height;
                p_g.DrawLine(Pens.Black, m_rectPrint.Left, nY, m_rectPrint.Right, nY);

                DataGridViewCell cell;
                for (int n = p_nFirstRow; n < dataGridView1.Rows.Count; n++)
                {
                    if (dataGridView1.Rows[n].Visible)
                    {
                        colorCurrent = ((nEven % 2) == 1) ? even : odd;
                        ++nEven;
                        cell = dataGridView1.Rows[n].Cells[p_column.Index];
                        rectCell = new Rectangle(p_nXOffset, nY, p_nClipWidth, cell.Size.Height);
                        using (SolidBrush brush = new System.Drawing.SolidBrush(colorCurrent))
                        {
                            p_g.FillRectangle(brush, rectCell);
                        }
                        if (cell.Value != null)
                        {
                            p_g.DrawString(cell.Value.ToString(), dataGridView1.Font, Brushes.Black, rectCell, dataStringFormat);
                        }
                        nY += cell.Size.Height;
                        if (nY >= m_rectPrint.Bottom)
                        {
                            break;
                        }
                        if (!m_bBandedRows)
                        {
                            p_g.DrawLine(Pens.Black, m_rectPrint.Left, nY, m_rectPrint.Right, nY);
                        }
                    }
                }
            }
            // Draws the left edge of the strip; the border that PrintPage draws closes the right
            // side.
            p_g.DrawLine(Pens.Black, p_nXOffset, m_rectPrint.Top, p_nXOffset, m_rectPrint.Bottom);
        }
        /// <summary>
        /// Counts visible rows and records the grid index where each page's block starts. Example:
        /// with 40 lines per page and rows 0 and 5 hidden, the first block starts at grid row 1 and
        /// the second at the 41st visible row, grid row 42.
        /// </summary>
        private int CountPrintRows()
        {
            m_listPageStartRows = new List<int>();
            int nVisibleRows = 0;
            for (int n = 0; n < dataGridView1.Rows.Count; n++)
            {
                if (dataGridView1.Rows[n].Visible)
                {
                    if ((nVisibleRows % m_nLinesPerPage) == 0)
                    {
                        m_listPageStartRows.Add(n);
                    }
                    ++nVisibleRows;
                }
            }
            return nVisibleRows;
        }

        // map the display index (method of display) to the true index (location in the array class/datagridview class)

        private void CreateDisplayIndexMap()
        {
            // Rebuilt before each print layout and CSV export, so it reflects the current column
            // order and visibility.
            m_mapDisplayIndexToIndex = new Dictionary<int, int>();
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                if (column.Visible)
                {
                    // DisplayIndex values are unique, so Add never meets a duplicate key.
                    m_mapDisplayIndexToIndex.Add(column.DisplayIndex - 1, column.Index);
                }
            }
            // Scans up from the last row to the first visible one.
            m_nLastVisibleRow = dataGridView1.RowCount - 1;
            while (m_nLastVisibleRow >= 0)
            {
                if (dataGridView1.Rows[m_nLastVisibleRow].Visible)
                {
                    break;
                }
                --m_nLastVisibleRow;
            }
        }

        /// <summary>
        /// Ctrl+C arrives as character 3, and it copies a picture of the window, not text.
        /// </summary>
        private void dataGridView1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // control-c
            if (e.KeyChar == '\x0003')
            {
                copyToClipboardToolStripMenuItem_Click(sender, e);
            }
        }

        /// <summary>
        /// A bar column recomputes its bars at the new width. Any width change, programmatic ones
        /// included, marks the spec dirty.
        /// </summary>
        private void dataGridView1_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (dataGridView1.Columns[e.Column.Index] is BarchartColumn)
            {
                ((BarchartColumn)(dataGridView1.Columns[e.Column.Index])).Load(m_dataAccess);
            }
            m_bDirty = true;
        }

        /// <summary>
        /// Header clicks record sort state. Body clicks on a task row open a graph for a graph
        /// button with data, the sensitivity dialog for a bar column in a caller-controlled form,
        /// and the results dialog for that task otherwise.
        /// </summary>
        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (m_bNoData)
            {
                return; // ignore everything
            }
            // This branch calls no Sort in the flat case. It records the column and direction so
            // ReApplySort and saving reproduce them, and with the hierarchy observed it rebuilds
            // the hierarchy sort key.
            if (e.RowIndex < 0)     // sorting
            {
                DataGridViewColumn column = dataGridView1.Columns[e.ColumnIndex];
                // Bar columns whose sort mode is NONE cannot be sorted.
                if (column is BarchartColumn && ((BarchartColumn)column).m_eBarSort == BarchartColumn.BarSort.NONE)
                {
                    return;
                }
                ListSortDirection direction = ListSortDirection.Ascending;
                m_eSortOrder = SortOrder.Ascending;
                m_nSortColumnIndex = e.ColumnIndex;
                m_nTrueSortColumn = m_nSortColumnIndex;
                // Toggle example: clicking column 4 sorts ascending, clicking it again sorts
                // descending, and a third click sorts ascending.
                if (m_nPreviousSortColumnIndex == e.ColumnIndex && !m_bPreviousSortWasDescending)
                {
                    direction = ListSortDirection.Descending;
                    m_eSortOrder = SortOrder.Descending;
                }
                m_nPreviousSortColumnIndex = e.ColumnIndex;
                m_bPreviousSortWasDescending = (direction == ListSortDirection.Descending);
                if (m_bObserveHierarchy)
                {
                    m_nTrueSortColumn = e.ColumnIndex;
                    CreateHierarchySortColumn(e.ColumnIndex, direction);
                }
                m_bDirty = true;
                return;
            }
            // Blank lines and the no-data row have no task and ignore clicks.
            Microsoft.Office.Interop.MSProject.Task task = GetTaskFromRow(dataGridView1.Rows[e.RowIndex]);
            if (task == null)
            {
                return;
            }

            if (IsGraphColumn(e.ColumnIndex) && dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
            {
                // m_sGraphOptions is read back after SetOptionsFromString and again after the
                // graph closes; only a difference between those two reads marks the spec dirty.
                Report report = new Report(m_project, m_persister, m_dataAccess, true);
                report.SetOptionsFromString(m_sGraphOptions);
                m_sGraphOptions = report.GetOptionString();

                DataGridViewColumn column = dataGridView1.Columns[e.ColumnIndex];
                report.ShowReport(this, Report.Mode.FROM_GRID, task, ((GraphButtonColumn)column).GetFieldNumber(), null, null, null, null);
                string sGraphOptions = report.GetOptionString();
                if (m_sGraphOptions != sGraphOptions)
                {
                    m_bDirty = true;
                    m_sGraphOptions = sGraphOptions;
                }
            }
            else if (IsTornadoColumn(e.ColumnIndex))
            {
                // The title names the target task and the clicked task.
                string sTask = Report.FormatTaskName(task);
                String sTitle = Report.FormatTaskName(m_taskTarget) + " to the duration of " + sTask;
                FullSensitivityDialog dialog = new FullSensitivityDialog(m_ra, task, sTitle, m_bIsCost);
                dialog.ShowDialog();
            }
            else
            {
                ResultsDialog dialog = new ResultsDialog(m_project, m_persister, m_dataAccess, task, m_sGraphOptions);
                dialog.ShowDialog();
                // The out parameter replaces m_sGraphOptions whether or not the dialog reports a
                // change; only a reported change marks the spec dirty.
                if (dialog.GraphOptionsChanged(out m_sGraphOptions))
                {
                    m_bDirty = true;
                }
            }
        }
        /// <summary>
        /// Builds the key for hierarchical sorting. It takes one entry per line number holding that
        /// row and its value in the source column, sorts the TaskCell tree with them, and writes
        /// the result into a hidden column that is created once and then reused.
        /// </summary>
        private void CreateHierarchySortColumn(int p_nSourceColumnIndex, ListSortDirection p_direction)
        {
            TaskSortData sortData;
            Dictionary<int, TaskSortData> map = new Dictionary<int, TaskSortData>();
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (row.Cells[0].Value != null)
                {
                    if (!map.TryGetValue(((TaskCell)row.Cells[0].Value).m_nLine, out sortData))
                    {
                        map.Add(((TaskCell)row.Cells[0].Value).m_nLine, new TaskSortData(row, row.Cells[p_nSourceColumnIndex].Value));
                    }
                }
            }
            if (m_columnHierarchySort == null)
            {
                m_columnHierarchySort = new DataGridViewTextBoxColumn();
                dataGridView1.Columns.Add(m_columnHierarchySort);
                m_columnHierarchySort.Visible = true;
                m_columnHierarchySort.Visible = false;
            }
            // SortHierarchy sorts from the summary cell down, then fills the column using a
            // running counter.
            SortHierarchy(map, m_columnHierarchySort, p_direction);
            m_bDirty = true;
        }
        /// <summary>
        /// Puts the recorded sort back after rows are rebuilt. Flat mode sorts the grid column
        /// directly. Hierarchy mode rebuilds the key with the direction and sorts that key
        /// ascending.
        /// </summary>
        private void ReApplySort()
        {
            if (m_nSortColumnIndex < 0)
            {
                return;
            }
            try
            {
                ListSortDirection direction = (m_eSortOrder == SortOrder.Descending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                if (m_bObserveHierarchy)
                {
                    CreateHierarchySortColumn(m_nSortColumnIndex, direction);
                    dataGridView1.Sort(m_columnHierarchySort, ListSortDirection.Ascending);
                }
                else
                {
                    dataGridView1.Sort(dataGridView1.Columns[m_nSortColumnIndex], direction);
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Re-apply sort.");
            }
        }
        /// <summary>
        /// The grid never shows a selection: every selected cell is unselected as soon as it is
        /// selected.
        /// </summary>
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // disallow any selections from user
            if (m_bSelectionChanging)
            {
                return;
            }
            m_bSelectionChanging = true;
            if (dataGridView1.SelectedCells != null)
            {
                foreach (DataGridViewCell cell in dataGridView1.SelectedCells)
                {
                    cell.Selected = false;
                }
            }
            m_bSelectionChanging = false;
        }
        /// <summary>
        /// A keyboard move changes the current cell; that cell is unselected right away.
        /// </summary>
        private void dataGridView1_CurrentCellChanged(object sender, EventArgs e)
        {
            // disallow selection cell with keyboard
            if (dataGridView1.CurrentCell != null)
            {
                dataGridView1.CurrentCell.Selected = false;
            }
        }
        /// <summary>
        /// Changes header text only; rows are not reloaded.
        /// </summary>
        private void toolStripMenuItemMSPFieldName_Click(object sender, EventArgs e)
        {
            m_bShowMSPFieldNames = !m_bShowMSPFieldNames;
            LoadHeaderText(m_bShowMSPFieldNames);
            m_bDirty = true;
        }
        /// <summary>
        /// Wired to CellEnter. It records the entered cell, or -1 for both values when no event
        /// data comes.
        /// </summary>
        private void dataGridView1_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            m_nCursorColumnIndex = (e != null)
                ? e.ColumnIndex
                : -1;

            m_nCursorRowIndex = (e != null)
                ? e.RowIndex
                : -1;
        }
        private void dataGridView1_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            m_nCursorColumnIndex = -1;
            m_nCursorRowIndex = -1;
        }
        /// <summary>
        /// Untitled and standard reports are never written over; they go through Save As. A report
        /// loaded from a file is saved back to that file.
        /// </summary>
        private void toolStripMenuItemSave_Click(object sender, EventArgs e)
        {
            StandardReportSpecObject standardReport;
            // default and untitled
            if (m_sReportName == String.Empty || m_mapStandardReports.TryGetValue(m_sReportName.ToUpper(), out standardReport))
            {
                SaveReportSpec();
            }
            else
            {
                SaveReportSpec(m_sReportName);
            }
        }
        private void toolStripMenuItemSaveAs_Click(object sender, EventArgs e)
        {
            SaveReportSpec();
        }
        /// <summary>
        /// A caller-controlled form closes without prompts and without saving its name. Otherwise a
        /// cancelled prompt, or a Save As that was cancelled or failed, keeps the form open.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_bControlledByCaller)
            {
                return;
            }
            if (!SaveDirtyReportSpec())
            {
                e.Cancel = true;
                return;
            }
            SaveLastUsedReportName();
        }
        /// <summary>
        /// Writes the format LoadReport() reads: name, left, top, width, height, and T when
        /// maximized or F otherwise. A maximized window stores its RestoreBounds, so reopening
        /// restores the normal size first. Example: "Default,100,50,940,300,F".
        /// </summary>
        private void SaveLastUsedReportName()
        {
            try
            {
                Directory.CreateDirectory(m_sReportSpecPath);
                using (TextWriter w = File.CreateText(m_sReportSpecPath + "\\PreviousReport.fmp"))
                {
                    string s;
                    if (WindowState == FormWindowState.Maximized)
                    {
                        s = m_sReportName
                            + "," + RestoreBounds.Left.ToString()
                            + "," + RestoreBounds.Top.ToString()
                            + "," + RestoreBounds.Width.ToString()
                            + "," + RestoreBounds.Height.ToString()
                            + ",T";
                    }
                    else
                    {
                        s = m_sReportName
                            + "," + Left.ToString()
                            + "," + Top.ToString()
                            + "," + Width.ToString()
                            + "," + Height.ToString()
                            + ",F";
                    }
                    w.Write(s);
                    w.Close();
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Save last Used Report Name");
            }
        }
        /// <summary>
        /// Returns whether the caller may go on: true when nothing changed, the user declined, or
        /// the save worked; false on Cancel or on a failed or cancelled save.
        /// </summary>
        private Boolean SaveDirtyReportSpec()
        {
            if (m_bDirty)
            {
                switch (MessageBox.Show("Do you want to save changes to report specification?", "Report Specification Changed", MessageBoxButtons.YesNoCancel))
                {
                    case DialogResult.Yes:
                        StandardReportSpecObject standardReport;
                        if (m_sReportName == String.Empty || m_mapStandardReports.TryGetValue(m_sReportName.ToUpper(), out standardReport))
                        {
                            return SaveReportSpec();
                        }
                        return SaveReportSpec(m_sReportName);
                    case DialogResult.No:
                        return true;
                    case DialogResult.Cancel:
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Keeps asking for a name until a save works or the user gives up. A successful save's
        /// name becomes the title, and m_bDirty is cleared.
        /// </summary>
        private bool SaveReportSpec()
        {
            string sFileName;
            ReportSaveDialog dialog = new ReportSaveDialog(this);
            while (dialog.ShowDialog() == DialogResult.OK)
            {
                sFileName = dialog.m_sReportName;
                if (!SaveReportSpec(sFileName))
                {
                    if (MessageBox.Show("The file may not have been saved properly due to an unknown error. Do you want to try again?", "Unknown Error", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        break;
                    }
                }
                else
                {
                    SetTitle(sFileName);
                    m_bDirty = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the .fmr layout that LoadReport(TextReader) reads: the spec line, three date
        /// format lines, then prefixed header and footer texts. Example spec start:
        /// "FMSRAR;1;Tabular;FFFTTTTFF;2;;;F0;S13" freezes through position 2, sets filter 0 and
        /// sorts ascending on position 3; spec;width pairs follow.
        /// </summary>
        private bool SaveReportSpec(string p_sFileName)
        {
            try
            {
                Directory.CreateDirectory(m_sReportSpecPath);
                using (TextWriter w = File.CreateText(m_sReportSpecPath + "\\" + p_sFileName + ".fmr"))
                {
                    w.Write("FMSRAR;1;");
                    w.Write(m_sCategory);
                    w.Write(";");
                    
                    // In hierarchy mode the grid is sorted on the hidden key, so the user's column
                    // comes from m_nTrueSortColumn.
                    int nSortColumn = -1;
                    if (dataGridView1.SortedColumn != null)
                    {
                        if (m_bObserveHierarchy)
                        {
                            nSortColumn = m_nTrueSortColumn;
                        }
                        else
                        {
                            nSortColumn = dataGridView1.SortedColumn.Index;
                        }
                    }

                    SaveBools(w);

                    // Positions are 1-based counts of visible columns in display order. On reload
                    // each column gets the grid index equal to its position, so the sort and
                    // freeze markers land on the same columns.
                    Dictionary<int, int> mapDisplayIndexToIndex = new Dictionary<int, int>();
                    DataGridViewColumn column;
                    int nMaxIndex = 0;
                    int nVisibleColumns = 0;
                    for (int n = 0; n < dataGridView1.Columns.Count; n++)
                    {
                        column = dataGridView1.Columns[n];
                        if (column.Visible)
                        {
                            mapDisplayIndexToIndex.Add(column.DisplayIndex - 1, n);
                            if (column.DisplayIndex > nMaxIndex)
                            {
                                nMaxIndex = column.DisplayIndex;
                            }
                            ++nVisibleColumns;
                        }
                    }
                    int nPosition = 0;
                    int nFreezeMarker = 0;
                    int nSortMarker = 0;
                    int nDataGridIndex;
                    if (nVisibleColumns > 0)
                    {
                        // nMaxIndex is the largest display index, so keys 0 to nMaxIndex - 1 cover
                        // every visible column.
                        for (int n = 0; n < nMaxIndex; n++)
                        {
                            if (mapDisplayIndexToIndex.TryGetValue(n, out nDataGridIndex))
                            {
                                ++nPosition;
                                column = dataGridView1.Columns[nDataGridIndex];
                                if (column.Index == nSortColumn)
                                {
                                    nSortMarker = nPosition;
                                }
                                if (column.Frozen)
                                {
                                    // Frozen columns sit at the left of the display, so the last
                                    // frozen position marks where freezing stops.
                                    nFreezeMarker = nPosition;
                                }
                            }
                        }
                    }
                    // The empty fields keep the positions that LoadReport(string, bool) reads.
                    w.Write(";");
                    w.Write(nFreezeMarker); // 	freeze
                    w.Write(";");
                    w.Write(";"); // no use
                    w.Write(";F");
                    w.Write((int)m_eFilter); // 	filter
                    w.Write(";S");
                    w.Write((int)m_eSortOrder); // 	sort
                    // A sort marker of 0 is written when the grid is not sorted.
                    w.Write(nSortMarker);

                    // Graph options are written only once, after the first visible graph button
                    // column.
                    Boolean bGraphOptions = true;
                    for (int n = 0; n < nMaxIndex; n++)
                    {
                        if (mapDisplayIndexToIndex.TryGetValue(n, out nDataGridIndex))
                        {
                            column = dataGridView1.Columns[nDataGridIndex];
                            if (column.Visible)
                            {
                                w.Write(";");
                                if (column is ZenvilioColumn)
                                {
                                    w.Write(((ZenvilioColumn)column).GetSpec());
                                    if (bGraphOptions && column is GraphButtonColumn)
                                    {
                                        w.Write("[" + m_sGraphOptions + "]");
                                        bGraphOptions = false;
                                    }
                                }
                                else
                                {
                                    // Any visible column that is not a typed column is written as
                                    // a bar column.
                                    w.Write(((BarchartColumn)column).GetSpec());
                                }
                                w.Write(";");
                                w.Write(column.Width);
                            }
                        }
                    }
                    w.WriteLine();
                    // now write out date formats
                    w.WriteLine(m_sDateFormatBody);
                    w.WriteLine(m_sDateFormatHeader);
                    w.WriteLine(m_sDateFormatFooter);
                    WriteHeader(w, "LH", m_listLeftHeader);
                    WriteHeader(w, "RH", m_listRightHeader);
                    WriteHeader(w, "LF", m_listLeftFooter);
                    WriteHeader(w, "RF", m_listRightFooter);
                    w.Close();
                    // The Open menu is rebuilt so a new file appears at once.
                    RefreshReportSpecDropDown();
                    m_bDirty = false;
                    return true;
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Save Report");
                return false;
            }
        }
        /// <summary>
        /// One line per text, each with its two-letter prefix.
        /// </summary>
        private void WriteHeader(TextWriter p_w, string p_sPrefix, List<string> p_list)
        {
            foreach (string s in p_list)
            {
                p_w.WriteLine(p_sPrefix + s);
            }
        }
        /// <summary>
        /// Writes the flags in the order InterpretBools reads them, one T or F each, nine in all.
        /// </summary>
        private void SaveBools(TextWriter w)
        {
            w.Write(m_bShowMSPFieldNames ? "T" : "F");
            w.Write(m_bShowProjectSummary ? "T" : "F");
            w.Write(m_bAllowBlankRows ? "T" : "F");
            w.Write(m_bObserveHierarchy ? "T" : "F");

            w.Write(m_bPrintHeader ? "T" : "F");
            w.Write(m_bSurroundHeader ? "T" : "F");
            w.Write(m_bPrintFooter ? "T" : "F");
            w.Write(m_bSurroundFooter ? "T" : "F");

            w.Write(m_bBandedRows ? "T" : "F");
        }
        /// <summary>
        /// Rebuilds the Open submenu: the standard reports, a separator, then the saved files by
        /// name.
        /// </summary>
        private void RefreshReportSpecDropDown()
        {
            openToolStripMenuItem.DropDownItems.Clear();
            try
            {
                m_listFiles.Clear();
                Directory.CreateDirectory(m_sReportSpecPath);
                foreach (string file in Directory.EnumerateFiles(m_sReportSpecPath, "*.fmr"))
                {
                    string sName = file.Substring(m_sReportSpecPath.Length + 1);
                    // The name stops at its first dot, so "Q1.draft.fmr" is listed as "Q1".
                    sName = sName.Substring(0, sName.IndexOf('.'));
                    m_listFiles.Add(sName);
                }

                m_listFiles.Sort();

                foreach (KeyValuePair<string, StandardReportSpecObject> standardReport in m_mapStandardReports)
                {
                    openToolStripMenuItem.DropDownItems.Add(standardReport.Value.m_sName);
                }
                openToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
                for (int n = 0; n < m_listFiles.Count; n++)
                {
                    openToolStripMenuItem.DropDownItems.Add(m_listFiles[n]);
                }
                // Each call adds another DropDownClosed subscription. The first one to run resets
                // m_eSelection to NONE, so the later ones find nothing to open.
                openToolStripMenuItem.DropDownClosed += new EventHandler(openToolStripMenuItem_DropDownClosed);
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Data Grid Sort");
            }
        }
        /// <summary>
        /// With the hierarchy observed, a sort on any visible column is followed at once by a sort
        /// on the hidden key. That second Sort raises this event again, now for the key column,
        /// which ends the chain.
        /// </summary>
        private void dataGridView1_Sorted(object sender, EventArgs e)
        {
            if (m_bObserveHierarchy && m_columnHierarchySort != null && dataGridView1.SortedColumn.Index != m_columnHierarchySort.Index)
            {
                dataGridView1.Sort(m_columnHierarchySort, ListSortDirection.Ascending);
            }
            m_bDirty = true;
        }
        private void toolStripMenuItemResizeColumn_Click(object sender, EventArgs e)
        {
            ResizeColumn(m_RightMouseColumn);
        }
        private void toolStripMenuItemResizeColumns_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                ResizeColumn(column);
            }
        }
        /// <summary>
        /// Fits a non-bar column to its cell contents once: auto-size computes the width, then None
        /// keeps it.
        /// </summary>
        private void ResizeColumn(DataGridViewColumn p_column)
        {
            if (p_column != null && p_column.Visible && !(p_column is BarchartColumn))
            {
                p_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                int nCurrentWidth = p_column.Width;
                p_column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
                p_column.Width = nCurrentWidth;
            }
        }
        /// <summary>
        /// Flips the blank-row flag and, when blank rows were loaded, shows or hides every row
        /// whose TaskCell has no task.
        /// </summary>
        private void toolStripMenuItemAllowBlankRows_Click(object sender, EventArgs e)
        {
            m_bAllowBlankRows = !m_bAllowBlankRows;
            toolStripMenuItemAllowEmptyRows.Checked = m_bAllowBlankRows;
            if (m_bHasBlankRows)
            {
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    if (((TaskCell)(row.Cells[0].Value)).m_task == null)
                    {
                        row.Visible = m_bAllowBlankRows;
                    }
                }
            }
            m_bDirty = true;
        }
        /// <summary>
        /// Only the summary row changes; nothing is reloaded.
        /// </summary>
        private void toolStripMenuItemIncludeProjectSummary_Click(object sender, EventArgs e)
        {
            m_bShowProjectSummary = !m_bShowProjectSummary;
            toolStripMenuItemIncludeProjectSummary.Checked = m_bShowProjectSummary;
            if (m_rowProjectSummary != null)
            {
                m_rowProjectSummary.Visible = m_bShowProjectSummary;
            }
            m_bDirty = true;
        }
        /// <summary>
        /// Picks a hint for the hovered cell and shows it longer the longer the hint is: "Click to
        /// sort." has 14 characters and stays 100 + 14 × 20 = 380 ms.
        /// </summary>
        private void dataGridView1_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0)
            {
                return;
            }
            Point p = new Point(
                Control.MousePosition.X - dataGridView1.Left - this.Left,
                Control.MousePosition.Y - dataGridView1.Top - this.Top);

            string sToolTip = String.Empty;
            if (e.RowIndex < 0)
            {
                sToolTip = "Click to sort.";
            }
            else
            {
                Microsoft.Office.Interop.MSProject.Task task = GetTaskFromRow(e.RowIndex);
                if (task == null)
                {
                    return;
                }
                // A form holding analysis data shows the sensitivity hint for every column.
                if (m_ra != null)
                {
                    sToolTip = "Click on Row for More Detailed Sensitivity Information.";
                }
                else if (IsGraphColumn(e.ColumnIndex))
                {
                    if (dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null)
                    {
                        // An empty graph cell gets a reason: the column is not mapped, no expected
                        // value exists, or the value is always the same.
                        if (!IsColumnMapped(e.ColumnIndex))
                        {
                            sToolTip = "Graph is not available because this column is not mapped.";
                        }
                        else
                        {
                            string equivalentExpectedValue = GetEquivalentExpectedValueAsString(task, e.ColumnIndex);
                            if (equivalentExpectedValue == String.Empty || equivalentExpectedValue == MSPDataAccess.NotAvailableStringLocal)
                            {
                                sToolTip = "Graph is probably not available because risk analysis has not been performed.";
                            }
                            else
                            {
                                sToolTip = "Graph is not available because value is always "
                                + equivalentExpectedValue
                                + ".";
                            }
                        }
                    }
                    else
                    {
                        sToolTip = "Click to see graph.";
                    }
                }
                else
                {
                    sToolTip = "Click to see results dialog.";
                }
            }
            if (sToolTip != String.Empty)
            {
                SetToolTip(sToolTip, p);
            }
        }
        /// <summary>
        /// Clears the grid's designer tooltip first, so only this hint shows.
        /// </summary>
        private void SetToolTip(String s, Point p)
        {
            if (s.Length <= 0)
            {
                return;
            }
            toolTip1.SetToolTip(dataGridView1, string.Empty);
            toolTip1.Show(s, this, p, 100 + (s.Length * 20));
        }
        private bool IsGraphColumn(int nColumnIndex)
        {
            return (dataGridView1.Columns[nColumnIndex] is GraphButtonColumn);
        }
        /// <summary>
        /// A bar column click opens sensitivity only in a caller-controlled form.
        /// </summary>
        private bool IsTornadoColumn(int nColumnIndex)
        {
            return (m_bControlledByCaller && dataGridView1.Columns[nColumnIndex] is BarchartColumn);
        }
        /// <summary>
        /// Columns that are not typed columns count as mapped.
        /// </summary>
        private bool IsColumnMapped(int nColumnIndex)
        {
            DataGridViewColumn column = dataGridView1.Columns[nColumnIndex];

            return (!(column is ZenvilioColumn) || ((ZenvilioColumn)column).IsColumnMapped(m_dataAccess));
        }
        private object GetEquivalentExpectedValue(Microsoft.Office.Interop.MSProject.Task p_task, int nColumnIndex)
        {
            DataGridViewColumn column = dataGridView1.Columns[nColumnIndex];
            if (column is GraphButtonColumn)
            {
                return ((GraphButtonColumn)column).GetEquivalentExpectedValue(p_task, m_dataAccess);
            }
            return String.Empty;
        }
        /// <summary>
        /// Gives empty text for any column that is not a graph button.
        /// </summary>
        private string GetEquivalentExpectedValueAsString(Microsoft.Office.Interop.MSProject.Task p_task, int nColumnIndex)
        {
            DataGridViewColumn column = dataGridView1.Columns[nColumnIndex];
            if (column is GraphButtonColumn)
            {
                return ((GraphButtonColumn)column).GetEquivalentExpectedValueAsString(p_task, m_dataAccess);
            }
            return String.Empty;
        }

        private bool IsKeyActivity(int nRowIndex)
        {
            return true;
        }

        private void printToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            OnClickPrint();
        }
        private void printPreviewToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            OnClickPrintPreview();
        }
        private void InsertBarColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddBarColumn(e, true);

        }
        private void AddBarColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddBarColumn(e, false);
        }
        private void InsertColumnToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            AddColumn(e, true);
        }
        private void AddColumnToolStripMenuItem1_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            AddColumn(e, false);
        }

        /// <summary>
        /// Shows or creates the clicked field's column next to the right-clicked one. Percentile
        /// codes are ignored here because the percentage submenu handles them.
        /// </summary>
        private void AddColumn(ToolStripItemClickedEventArgs e, Boolean p_bBefore)
        {
            string sField = (string)e.ClickedItem.Tag;
            switch (sField[0])
            {
                case 'P':
                case 'Q':
                case 'R':
                    return;
                default:
                    {
                        if (m_RightMouseColumn == null)
                        {
                            return;
                        }
                        // Example: a right-clicked column at display position 5 gives 5 for Insert
                        // and 6 for Add.
                        int nDisplayIndex = m_RightMouseColumn.DisplayIndex + (p_bBefore ? 0 : 1);
                        ZenvilioColumn column;
                        if (m_mapFieldsIncludedColumns.TryGetValue(sField, out column))
                        {
                            column.Visible = true;
                            // A hidden column already at or left of the target takes target - 1,
                            // since leaving its old place shifts the columns after it left by one.
                            // Example: a column at 2 added after position 5 takes 5, landing just
                            // after the column that moved from 5 to 4.
                            if (column.DisplayIndex > nDisplayIndex)
                            {
                                column.DisplayIndex = nDisplayIndex;
                            }
                            else
                            {
                                column.DisplayIndex = nDisplayIndex - 1;
                            }
                        }
                        else
                        {
                            // New columns start 100 wide.
                            column = (ZenvilioColumn)AddColumn(sField, 100);
                            int nRightMost = -1;
                            foreach (DataGridViewColumn col in dataGridView1.Columns)
                            {
                                if (col.Frozen && col.DisplayIndex > nRightMost)
                                {
                                    nRightMost = col.DisplayIndex;
                                }
                            }
                            // Same rule as for percentile columns: a target inside the frozen
                            // block makes the new column frozen.
                            if (nRightMost > 0)
                            {
                                foreach (DataGridViewColumn col in dataGridView1.Columns)
                                {
                                    if (col.Frozen && col.DisplayIndex >= nDisplayIndex)
                                    {
                                        column.DisplayIndex = nRightMost + 1;
                                        column.Frozen = true;
                                        ++nRightMost;
                                        break;
                                    }
                                }
                            }
                            column.DisplayIndex = nDisplayIndex;
                            // Cells are built for the existing rows because the column arrives
                            // after the rows were loaded.
                            LoadColumn(column);
                            m_mapFieldsIncludedColumns.Add(sField, column);
                        }
                        // Scrolls the new column into view when it is off-screen or cut at the
                        // left edge. Insert scrolls to it; Add scrolls right by the width of the
                        // right-clicked column.
                        if (!column.Displayed || (dataGridView1.FirstDisplayedScrollingColumnIndex == column.Index && dataGridView1.FirstDisplayedScrollingColumnHiddenWidth > 0))
                        {
                            if (p_bBefore)
                            {
                                dataGridView1.FirstDisplayedScrollingColumnIndex = column.Index;
                            }
                            else
                            {
                                dataGridView1.HorizontalScrollingOffset += m_RightMouseColumn.Width;
                            }
                        }
                        // A graph column can change which rows pass the graph filter, so rows
                        // reload.
                        if (column is GraphButtonColumn)
                        {
                            m_bGraphButtonFilterChanged = true;
                            CheckGraphFilter();
                        }
                        RefreshAddColumnDropDowns();
                        m_bDirty = true;
                        break;
                    }
            }
        }
        /// <summary>
        /// Creates a bar column through its definition dialog and places it next to the
        /// right-clicked column, using the same frozen rule. Fill gives it a width of at least 300.
        /// Nothing changes when the dialog is cancelled.
        /// </summary>
        private void AddBarColumn(EventArgs e, Boolean p_bBefore)
        {
            BarDefinitionDialog dialog = new BarDefinitionDialog(new BarchartColumn(), m_dataAccess, m_persister);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                BarchartColumn barColumn = dialog.m_column;
                barColumn.m_calProject = new Calendar(m_project.Calendar);
                dataGridView1.Columns.Add(barColumn);
                m_listBarColumns.Add(barColumn);
                // The filter check reloads rows before this column is loaded and placed.
                m_bBarFilterChanged = true;
                CheckBarFilter();
                barColumn.Load(m_dataAccess);
                barColumn.Visible = true;
                barColumn.ReadOnly = true;
                barColumn.HeaderCell.ContextMenuStrip = contextMenuStrip1;
                int nDisplayIndex = m_RightMouseColumn.DisplayIndex + (p_bBefore ? 0 : 1);
                int nRightMost = -1;
                foreach (DataGridViewColumn column in dataGridView1.Columns)
                {
                    if (column.Frozen && column.DisplayIndex > nRightMost)
                    {
                        nRightMost = column.DisplayIndex;
                    }
                }
                if (nRightMost > 0)
                {
                    foreach (DataGridViewColumn column in dataGridView1.Columns)
                    {
                        if (column.Frozen && column.DisplayIndex >= nDisplayIndex)
                        {
                            barColumn.DisplayIndex = nRightMost + 1;
                            barColumn.Frozen = true;
                            break;
                        }
                    }
                }
                // A new column sits last, usually right of the target, so it moves to the target
                // itself; otherwise it takes target - 1.
                if (barColumn.DisplayIndex > nDisplayIndex)
                {
                    barColumn.DisplayIndex = nDisplayIndex;
                }
                else
                {
                    barColumn.DisplayIndex = nDisplayIndex - 1;
                }
                // Frozen columns do not take Fill, so they keep the dialog's width, floored at
                // 300.
                if (!barColumn.Frozen)
                {
                    barColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
                }
                int nWidth = barColumn.Width;
                if (nWidth < 300)
                {
                    nWidth = 300;
                }
                barColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
                barColumn.Width = nWidth;
                m_bDirty = true;
            }
        }
        /// <summary>
        /// Only records the choice; opening waits until the menu closes.
        /// </summary>
        private void openToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            m_eSelection = Selection.OPEN;
            m_sReportToOpen = e.ClickedItem.Text;
        }
        /// <summary>
        /// Opens m_sReportToOpen after offering to save changes. A standard name wins over a file
        /// with the same name, and a name with no file does nothing.
        /// </summary>
        private void PerformOpen()
        {
            try
            {
                contextMenuStrip1.SendToBack();
                if (!SaveDirtyReportSpec())
                {
                    return;
                }
                string sReport = m_sReportToOpen;
                StandardReportSpecObject standardReport;
                if (m_mapStandardReports.TryGetValue(sReport.ToUpper(), out standardReport))
                {
                    SetTitle(standardReport.m_sName);
                    LoadReport(standardReport.m_sSpec, true);
                }
                else
                {
                    string sFile = m_sReportSpecPath + "\\" + sReport + ".fmr";
                    if (File.Exists(sFile))
                    {
                        SetTitle(sReport);
                        FileStream file;
                        using (file = File.OpenRead(sFile))
                        {
                            using (TextReader tr = new StreamReader(file))
                            {
                                LoadReport(tr);
                            }
                        }
                        file.Close();
                    }
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Dropdown Item Clicked");
            }
        }
        /// <summary>
        /// CheckOnClick has already flipped the menu check, so the flag is read from it. Under a
        /// filter, observing the hierarchy shows every row of the hierarchical list, and leaving it
        /// hides the rows the filter rejects. Name cells and the sort are then rebuilt for the new
        /// mode.
        /// </summary>
        private void observeTaskHierarchyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_bObserveHierarchy = observeTaskHierarchyToolStripMenuItem.Checked;
            MSPNameCell.s_bIndent = m_bObserveHierarchy;

            if (m_eFilter != Filters.Filter.NONE)
            {
                if (m_bObserveHierarchy)
                {
                    ClearFilter();
                }
                else
                {
                    ApplyFilter(m_eFilter);
                }
            }
            LoadNameColumn();
            ReApplySort();
            m_bDirty = true;
        }

        // bitmap
        private Bitmap GetBitMap()
        {
            // Renders the whole window into a bitmap, then copies out the client area below the
            // menu strip.
            Graphics g = CreateGraphics();
            Bitmap bitmapFull = new Bitmap(Width, Height, g);
            g.Dispose();
            DrawToBitmap(bitmapFull, new System.Drawing.Rectangle(0, 0, Width, Height));
            Point pt = PointToScreen(new Point(0, 0));
            // Offsets of the client area inside the window. Example: a client origin at screen
            // (108, 131) with the window at (100, 100) gives 8 and 31, and the 24-pixel menu strip
            // then moves the top to 55.
            int nX = (pt.X - Left);		// left boundary
            int nY = (pt.Y - Top);		// top boundary
            int nWidth = (ClientSize.Width);
            int nHeight = (ClientSize.Height);
            nY += menuStrip1.Bottom;
            nHeight -= menuStrip1.Bottom;
            Bitmap bitmapClient = new Bitmap(nWidth, nHeight);
            using (Graphics g2 = Graphics.FromImage(bitmapClient))
            {
                g2.DrawImage(bitmapFull, 0, 0, new Rectangle(nX, nY, nWidth, nHeight), GraphicsUnit.Pixel);
            }
            bitmapFull.Dispose();
            return bitmapClient;
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Toggles freezing on the right-clicked column; the grid also freezes every column to the
        /// left of a frozen one.
        /// </summary>
        private void freezeColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_RightMouseColumn == null)
            {
                return;
            }
            m_RightMouseColumn.Frozen = !m_RightMouseColumn.Frozen;

            RefreshAddColumnDropDowns();

            m_bDirty = true;
        }

        /// <summary>
        /// Bar columns are painted by hand: background, then the bar header or the row's bars, then
        /// the border. The grid's own painting is skipped for them.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {

                if (dataGridView1.Columns[e.ColumnIndex] is BarchartColumn)
                {
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Background);
                    BarchartColumn column = (BarchartColumn)dataGridView1.Columns[e.ColumnIndex];
                    if (e.RowIndex < 0)
                    {
                        column.PaintHeader(e.Graphics, dataGridView1.Font, e.CellBounds);
                    }
                    else
                    {
                        // Rows without a TaskCell pass a null task.
                        DataGridViewCell cell = dataGridView1.Rows[e.RowIndex].Cells[0];
                        Microsoft.Office.Interop.MSProject.Task task = null;
                        if (cell.Value != null && cell.Value is TaskCell)
                        {
                            task = ((TaskCell)(cell.Value)).m_task;
                        }
                        column.PaintCell(m_dataAccess, task, e.Graphics, e.CellBounds);
                    }
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Border);
                    e.Handled = true;
                }
            }
            catch (Exception exp)
            {
                TopLevelObject.ShowMessage(exp.Message, "Painting Cell");
            }
        }

        /// <summary>
        /// Edits the right-clicked bar column in place. On OK the bar filter is rechecked, the
        /// column reloaded and the grid redrawn.
        /// </summary>
        private void editBarChartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!(m_RightMouseColumn is BarchartColumn))
            {
                return;
            }
            BarDefinitionDialog dialog = new BarDefinitionDialog((BarchartColumn)m_RightMouseColumn, m_dataAccess, m_persister);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                m_bBarFilterChanged = true;
                CheckBarFilter();
                ((BarchartColumn)m_RightMouseColumn).Load(m_dataAccess);
                dataGridView1.Invalidate();
                m_bDirty = true;
            }
        }

        /// <summary>
        /// The dialog works on copies. On OK its lists become the form's lists, and the header and
        /// footer are rebuilt.
        /// </summary>
        private void toolStripMenuItemHeaders_Click(object sender, EventArgs e)
        {
            PrintHeadingEdit dialog = new PrintHeadingEdit(m_persister.GetDateFormatList());
            CopyList(m_listLeftHeader, dialog.m_listLeftHeader);
            CopyList(m_listRightHeader, dialog.m_listRightHeader);
            CopyList(m_listLeftFooter, dialog.m_listLeftFooter);
            CopyList(m_listRightFooter, dialog.m_listRightFooter);
            dialog.m_bPrintHeader = m_bPrintHeader;
            dialog.m_bHeaderBorder = m_bSurroundHeader;
            dialog.m_bPrintFooter = m_bPrintFooter;
            dialog.m_bFooterBorder = m_bSurroundFooter;
            dialog.m_sHeaderDateFormat = m_sDateFormatHeader;
            dialog.m_sFooterDateFormat = m_sDateFormatFooter;
            dialog.InitializeData();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                m_listLeftHeader = dialog.m_listLeftHeader;
                m_listRightHeader = dialog.m_listRightHeader;
                m_listLeftFooter = dialog.m_listLeftFooter;
                m_listRightFooter = dialog.m_listRightFooter;
                m_bPrintHeader = dialog.m_bPrintHeader;
                m_bSurroundHeader = dialog.m_bHeaderBorder;
                m_bPrintFooter = dialog.m_bPrintFooter;
                m_bSurroundFooter = dialog.m_bFooterBorder;
                m_sDateFormatHeader = dialog.m_sHeaderDateFormat;
                m_sDateFormatFooter = dialog.m_sFooterDateFormat;
                m_header = new PrintedReportHeader(m_project, this, m_listLeftHeader, m_listRightHeader, m_sDateFormatHeader, m_bSurroundHeader);
                m_footer = new PrintedReportHeader(m_project, this, m_listLeftFooter, m_listRightFooter, m_sDateFormatFooter, m_bSurroundFooter);
                m_bDirty = true;
            }
        }
        /// <summary>
        /// Replaces the target's contents with the source's items.
        /// </summary>
        private void CopyList(List<string> p_listFrom, List<string> p_listTo)
        {
            p_listTo.Clear();
            p_listTo.AddRange(p_listFrom);
        }

        /// <summary>
        /// Enables commands for the right-clicked column: Delete needs another visible column, bar
        /// editing needs a bar column, fitting and Find need a non-bar column, and sorting is off
        /// for bar columns that cannot sort.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int nVisibleColumns = 0;
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                if (column.Visible)
                {
                    ++nVisibleColumns;
                }
            }
            Boolean bBarChartColumn = m_RightMouseColumn is BarchartColumn;
            deleteColumnToolStripMenuItem.Enabled = (nVisibleColumns > 1);
            editBarChartToolStripMenuItem.Enabled = bBarChartColumn;
            resizeColumnToFitDataToolStripMenuItem.Enabled = !bBarChartColumn;
            findInColumnToolStripMenuItem.Enabled = !bBarChartColumn;
            sortAscendingToolStripMenuItem.Enabled = !bBarChartColumn
                || ((BarchartColumn)m_RightMouseColumn).m_eBarSort != BarchartColumn.BarSort.NONE;
            sortDescendingToolStripMenuItem.Enabled = !bBarChartColumn
                || ((BarchartColumn)m_RightMouseColumn).m_eBarSort != BarchartColumn.BarSort.NONE;
        }

        /// <summary>
        /// Records the field code from the submenu's Tag, and that the column goes before the
        /// right-clicked one.
        /// </summary>
        private void InsertPercentile_DropDownOpening(object sender, EventArgs e)
        {
            m_sPercentileDataCode = ((ToolStripItem)sender).Tag.ToString();
            m_bInsertPercentileBefore = true;
        }
        private void AddPercentile_DropDownOpening(object sender, EventArgs e)
        {
            m_sPercentileDataCode = ((ToolStripItem)sender).Tag.ToString();
            m_bInsertPercentileBefore = false;
        }

        /// <summary>
        /// Lets the right-clicked column take the remaining grid width once, with a floor of 20
        /// pixels.
        /// </summary>
        private void expandColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_RightMouseColumn != null)
            {
                m_RightMouseColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
                int nNewWidth = m_RightMouseColumn.Width;
                if (nNewWidth < 20)
                {
                    nNewWidth = 20;
                }
                m_RightMouseColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
                m_RightMouseColumn.Width = nNewWidth;
            }
        }

        /// <summary>
        /// Searches the right-clicked column, hidden rows included, and scrolls to the first match.
        /// Searching again for the same text starts after the last hit and wraps to the top.
        /// Example: a last hit at row 5 scans rows 6 to the end, then rows 0 to 5.
        /// </summary>
        private void findInColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_RightMouseColumn == null)
            {
                return;
            }
            string sText = string.Empty;
            if (m_sFindText != null)
            {
                sText = m_sFindText;
            }
            FormFind dialog = new FormFind(sText);

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                int nStartRow;
                if (m_sFindText == dialog.textToFind)
                {
                    nStartRow = m_nFindRow + 1;
                }
                else
                {
                    nStartRow = 0;
                }

                Boolean bNumeric = false;
                double dbValue = Double.NaN;
                m_sFindText = dialog.textToFind;
                DataGridViewColumn column = dataGridView1.Columns[m_RightMouseColumn.Index];
                // For numeric columns the text is parsed as a number after removing the currency
                // symbol; if parsing fails, the value stays NaN.
                if (column is ZenvilioColumn && ((ZenvilioColumn)column).IsNumeric())
                {
                    bNumeric = true;
                    try
                    {
                        dbValue = Double.Parse(m_sFindText.Replace(Formatting.CurrencySymbol, String.Empty));
                    }
                    catch (Exception ex)
                    {
                    }
                }

                string sTest;
                String sUpper = m_sFindText.ToUpper();
                DataGridViewCell cell;
                object o;
                for (int i = nStartRow; i < dataGridView1.Rows.Count; i++)
                {
                    cell = dataGridView1.Rows[i].Cells[m_RightMouseColumn.Index];
                    if (cell.Value != null)
                    {
                        o = cell.Value;
                        // A numeric match compares the cell's double with the parsed value. NaN
                        // never compares equal, so an unparsable search falls back to text
                        // matching.
                        if (dbValue != Double.NaN
                            && o is ZenvilioCell
                            && (((ZenvilioCell)o).GetDouble() == dbValue))
                        {
                            dataGridView1.FirstDisplayedScrollingRowIndex = i;
                            m_nFindRow = i;
                            return;
                        }
                        // Text matching ignores case. Numeric columns need the whole text to
                        // match; other columns accept a substring.
                        sTest = o.ToString().ToUpper();
                        if ((sTest == sUpper)
                            || (!bNumeric
                            && sTest.Contains(sUpper)))
                        {
                            dataGridView1.FirstDisplayedScrollingRowIndex = i;
                            m_nFindRow = i;
                            return;
                        }
                    }
                }
                for (int i = 0; i < nStartRow; i++)
                {
                    cell = dataGridView1.Rows[i].Cells[m_RightMouseColumn.Index];
                    if (cell.Value != null)
                    {
                        o = cell.Value;
                        if (dbValue != Double.NaN
                            && o is ZenvilioCell
                            && (((ZenvilioCell)o).GetDouble() == dbValue))
                        {
                            dataGridView1.FirstDisplayedScrollingRowIndex = i;
                            m_nFindRow = i;
                            return;
                        }
                        sTest = o.ToString().ToUpper();
                        if ((sTest == sUpper)
                            || (!bNumeric
                            && sTest.Contains(sUpper)))
                        {
                            dataGridView1.FirstDisplayedScrollingRowIndex = i;
                            m_nFindRow = i;
                            return;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Sets the same state as a header click that ends ascending, so a following header click
        /// on this column sorts descending; ReApplySort does the sorting.
        /// </summary>
        private void sortAscendingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_RightMouseColumn == null)
            {
                return;
            }
            if (m_RightMouseColumn is BarchartColumn && ((BarchartColumn)m_RightMouseColumn).m_eBarSort == BarchartColumn.BarSort.NONE)
            {
                return;
            }
            m_nSortColumnIndex = m_RightMouseColumn.Index;
            m_nTrueSortColumn = m_nSortColumnIndex;
            m_nPreviousSortColumnIndex = m_RightMouseColumn.Index;
            m_bPreviousSortWasDescending = false;
            m_eSortOrder = SortOrder.Ascending;
            ReApplySort();
        }

        /// <summary>
        /// Descending counterpart; a following header click on this column sorts ascending.
        /// </summary>
        private void sortDescendingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_RightMouseColumn == null)
            {
                return;
            }
            if (m_RightMouseColumn is BarchartColumn && ((BarchartColumn)m_RightMouseColumn).m_eBarSort == BarchartColumn.BarSort.NONE)
            {
                return;
            }
            m_nSortColumnIndex = m_RightMouseColumn.Index;
            m_nTrueSortColumn = m_nSortColumnIndex;
            m_nPreviousSortColumnIndex = m_RightMouseColumn.Index;
            m_bPreviousSortWasDescending = true;
            m_eSortOrder = SortOrder.Descending;
            ReApplySort();
        }

        /// <summary>
        /// Writes the visible columns in display order, header row first, then each visible row;
        /// values that contain commas are quoted.
        /// </summary>
        private void SaveToCSV(string p_sFileName)
        {
            System.IO.TextWriter w;
            try
            {
                w = System.IO.File.CreateText(p_sFileName);
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, p_sFileName);
                return;
            }

            string s = String.Empty;
            CreateDisplayIndexMap();
            DataGridViewColumn column;
            int nIndex;
            for (int n = 0; n < dataGridView1.ColumnCount; n++)
            {
                if (m_mapDisplayIndexToIndex.TryGetValue(n, out nIndex))
                {
                    column = dataGridView1.Columns[nIndex];
                    if (column.Visible)
                    {
                        if (s != String.Empty)
                        {
                            s += ",";
                        }
                        s += ComposeCell(column.HeaderText);
                    }
                }
            }
            // Only the exact prefix "ID," is changed: "ID,Name" becomes "Id,Name".
            if (s.StartsWith("ID,"))
            {
                s = "Id" + s.Substring(2);
            }
            w.WriteLine(s);

            DataGridViewRow row;
            DataGridViewCell cell;
            for (int i = 0; i < dataGridView1.RowCount; i++)
            {
                row = dataGridView1.Rows[i];
                if (row.Visible)
                {
                    s = String.Empty;
                    // Cells are taken by display position through the map, so each row's values
                    // line up with the header.
                    for (int j = 0; j < row.Cells.Count; j++)
                    {
                        if (m_mapDisplayIndexToIndex.TryGetValue(j, out nIndex))
                        {
                            cell = row.Cells[nIndex];

                            // A cell is visible only when both its row and its column are.
                            if (cell.Visible)
                            {
                                if (s != String.Empty)
                                {
                                    s += ",";
                                }
                                s += ComposeCell(cell.Value);
                            }

                        }
                    }
                    w.WriteLine(s);
                }
            }
            w.Close();
        }
        /// <summary>
        /// Null becomes an empty field. Text containing a comma is wrapped in double quotes after
        /// its own double quotes become apostrophes, so Phase "A", east becomes "Phase 'A', east".
        /// </summary>
        private string ComposeCell(object o)
        {
            if (o == null)
            {
                return string.Empty;
            }
            string s = o.ToString();
            if (s.IndexOf(',') >= 0)
            {
                s = s.Replace('"', '\'');
                s = "\"" + s + "\"";
            }
            return s;
        }

        /// <summary>
        /// Appends .csv when the chosen name has no extension, and asks before overwriting.
        /// </summary>
        private void saveAsCSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.OverwritePrompt = true;
            saveFile.DefaultExt = "csv";
            saveFile.AddExtension = true;
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                SaveToCSV(saveFile.FileName);
            }
        }

        private void Form1_MouseWheel(object sender, MouseEventArgs e)
        {
            var modifier = ModifierKeys;
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

        }

        /// <summary>
        /// Runs a pending Open only after the menu closes, then clears the pending choice.
        /// </summary>
        private void openToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            if (m_eSelection == Selection.OPEN)
            {
                PerformOpen();
            }
            m_eSelection = Selection.NONE;
        }

        /// <summary>
        /// Sorts children from the summary cell down using the map, then numbers the rows into
        /// p_column through a counter passed by reference, starting at 0.
        /// </summary>
        public void SortHierarchy(Dictionary<int, TaskSortData> p_map, DataGridViewColumn p_column, ListSortDirection p_direction)
        {
            m_taskCellSummary.Sort(p_map);
            int n = 0;
            m_taskCellSummary.FillSortColumn(p_map, p_column, p_direction, ref n);
        }

        private void cancelSortToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_columnHierarchySort == null)
            {
                m_columnHierarchySort = new DataGridViewTextBoxColumn();
                dataGridView1.Columns.Add(m_columnHierarchySort);
                m_columnHierarchySort.Visible = false;
            }
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (row.Cells[0].Value != null)
                {
                    row.Cells[m_columnHierarchySort.Index].Value = ((TaskCell)row.Cells[0].Value).m_nLine;
                }
            }
            dataGridView1.Sort(m_columnHierarchySort, ListSortDirection.Ascending);
            m_bDirty = true;
            m_eSortOrder = SortOrder.None;
            m_nTrueSortColumn = -1;
            m_nSortColumnIndex = -1;
            m_nPreviousSortColumnIndex = -1;
            m_bPreviousSortWasDescending = false;
        }

        /// <summary>
        /// Blank rows can be toggled only while no filter is active.
        /// </summary>
        private void optionsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            toolStripMenuItemAllowEmptyRows.Enabled = (m_eFilter == Filters.Filter.NONE);
        }

        private void dateFormatToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Switches alternating rows between Azure and White; printing picks up the same colors.
        /// </summary>
        private void ToolStripMenuItemBandedRows_Click(object sender, EventArgs e)
        {
            m_bBandedRows = !m_bBandedRows;
            if (m_bBandedRows)
            {
                dataGridView1.AlternatingRowsDefaultCellStyle.BackColor = Color.Azure;
            }
            else
            {
                dataGridView1.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            }
            m_bDirty = true;
        }

        /// <summary>
        /// Puts the bitmap from GetBitMap on the clipboard.
        /// </summary>
        private void copyToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Clipboard.SetImage(GetBitMap());
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The grid sits at (0, 24) under the menu strip and allows column
        /// reordering, so display order can differ from index order. CellEnter and CellLeave drive
        /// the RowEnter and RowLeave handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stuffToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsCSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemHeaders = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.observeTaskHierarchyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemIncludeProjectSummary = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAllowEmptyRows = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelSortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemShowMSPNames = new System.Windows.Forms.ToolStripMenuItem();
            this.resizeAllColumnsToFitDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemBandedRows = new System.Windows.Forms.ToolStripMenuItem();
            this.dateFormatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.findInColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortAscendingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortDescendingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullMonteColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.barChartColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.microsoftProjectColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullMonteColumnToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.barchartColumnToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.microsoftProjectColumnToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.freezeColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resizeColumnToFitDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.expandColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editBarChartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(0, 24);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.Size = new System.Drawing.Size(940, 238);
            this.dataGridView1.TabIndex = 0;
            this.toolTip1.SetToolTip(this.dataGridView1, "Search me!");
            this.dataGridView1.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellClick);
            this.dataGridView1.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_RowEnter);
            this.dataGridView1.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_RowLeave);
            this.dataGridView1.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellMouseEnter);
            this.dataGridView1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            this.dataGridView1.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView1_ColumnWidthChanged);
            this.dataGridView1.CurrentCellChanged += new System.EventHandler(this.dataGridView1_CurrentCellChanged);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            this.dataGridView1.Sorted += new System.EventHandler(this.dataGridView1_Sorted);
            this.dataGridView1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dataGridView1_KeyPress);
            this.dataGridView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseDown);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.optionsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(940, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.saveAsCSVToolStripMenuItem,
            this.toolStripSeparator2,
            this.printToolStripMenuItem2,
            this.printPreviewToolStripMenuItem1,
            this.toolStripMenuItemHeaders,
            this.toolStripSeparator5,
            this.copyToClipboardToolStripMenuItem,
            this.toolStripSeparator3,
            this.closeToolStripMenuItem,
            this.toolStripSeparator7});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stuffToolStripMenuItem});
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.openToolStripMenuItem.Text = "&Open Report Specification";
            this.openToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.openToolStripMenuItem_DropDownItemClicked);
            // 
            // stuffToolStripMenuItem
            // 
            this.stuffToolStripMenuItem.Name = "stuffToolStripMenuItem";
            this.stuffToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.saveToolStripMenuItem.Text = "&Save Report Specification";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemSave_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.saveAsToolStripMenuItem.Text = "Save Report Specification &As";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemSaveAs_Click);
            // 
            // saveAsCSVToolStripMenuItem
            // 
            this.saveAsCSVToolStripMenuItem.Name = "saveAsCSVToolStripMenuItem";
            this.saveAsCSVToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.saveAsCSVToolStripMenuItem.Text = "Save as CSV";
            this.saveAsCSVToolStripMenuItem.Click += new System.EventHandler(this.saveAsCSVToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(268, 6);
            // 
            // printToolStripMenuItem2
            // 
            this.printToolStripMenuItem2.Name = "printToolStripMenuItem2";
            this.printToolStripMenuItem2.Size = new System.Drawing.Size(271, 22);
            this.printToolStripMenuItem2.Text = "&Print";
            this.printToolStripMenuItem2.Click += new System.EventHandler(this.printToolStripMenuItem2_Click);
            // 
            // printPreviewToolStripMenuItem1
            // 
            this.printPreviewToolStripMenuItem1.Name = "printPreviewToolStripMenuItem1";
            this.printPreviewToolStripMenuItem1.Size = new System.Drawing.Size(271, 22);
            this.printPreviewToolStripMenuItem1.Text = "Print Pre&view";
            this.printPreviewToolStripMenuItem1.Click += new System.EventHandler(this.printPreviewToolStripMenuItem1_Click);
            // 
            // toolStripMenuItemHeaders
            // 
            this.toolStripMenuItemHeaders.Name = "toolStripMenuItemHeaders";
            this.toolStripMenuItemHeaders.Size = new System.Drawing.Size(271, 22);
            this.toolStripMenuItemHeaders.Text = "&Edit Header/Footer for Printed Report";
            this.toolStripMenuItemHeaders.Click += new System.EventHandler(this.toolStripMenuItemHeaders_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(268, 6);
            // 
            // copyToClipboardToolStripMenuItem
            // 
            this.copyToClipboardToolStripMenuItem.Name = "copyToClipboardToolStripMenuItem";
            this.copyToClipboardToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.copyToClipboardToolStripMenuItem.Text = "Cop&y to Clipboard";
            this.copyToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyToClipboardToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(268, 6);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.closeToolStripMenuItem.Text = "&Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(268, 6);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.observeTaskHierarchyToolStripMenuItem,
            this.toolStripMenuItemIncludeProjectSummary,
            this.toolStripMenuItemAllowEmptyRows,
            this.cancelSortToolStripMenuItem,
            this.toolStripSeparator1,
            this.toolStripMenuItemShowMSPNames,
            this.resizeAllColumnsToFitDataToolStripMenuItem,
            this.toolStripSeparator4,
            this.ToolStripMenuItemBandedRows,
            this.dateFormatToolStripMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.optionsToolStripMenuItem.Text = "&Options";
            this.optionsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.optionsToolStripMenuItem_DropDownOpening);
            // 
            // observeTaskHierarchyToolStripMenuItem
            // 
            this.observeTaskHierarchyToolStripMenuItem.CheckOnClick = true;
            this.observeTaskHierarchyToolStripMenuItem.Name = "observeTaskHierarchyToolStripMenuItem";
            this.observeTaskHierarchyToolStripMenuItem.Size = new System.Drawing.Size(268, 22);
            this.observeTaskHierarchyToolStripMenuItem.Text = "Observe Task &Hierarchy";
            this.observeTaskHierarchyToolStripMenuItem.Click += new System.EventHandler(this.observeTaskHierarchyToolStripMenuItem_Click);
            // 
            // toolStripMenuItemIncludeProjectSummary
            // 
            this.toolStripMenuItemIncludeProjectSummary.CheckOnClick = true;
            this.toolStripMenuItemIncludeProjectSummary.Name = "toolStripMenuItemIncludeProjectSummary";
            this.toolStripMenuItemIncludeProjectSummary.Size = new System.Drawing.Size(268, 22);
            this.toolStripMenuItemIncludeProjectSummary.Text = "Include Project &Summary";
            this.toolStripMenuItemIncludeProjectSummary.Click += new System.EventHandler(this.toolStripMenuItemIncludeProjectSummary_Click);
            // 
            // toolStripMenuItemAllowEmptyRows
            // 
            this.toolStripMenuItemAllowEmptyRows.CheckOnClick = true;
            this.toolStripMenuItemAllowEmptyRows.Name = "toolStripMenuItemAllowEmptyRows";
            this.toolStripMenuItemAllowEmptyRows.Size = new System.Drawing.Size(268, 22);
            this.toolStripMenuItemAllowEmptyRows.Text = "Allow &Empty Rows";
            this.toolStripMenuItemAllowEmptyRows.Click += new System.EventHandler(this.toolStripMenuItemAllowBlankRows_Click);
            // 
            // cancelSortToolStripMenuItem
            // 
            this.cancelSortToolStripMenuItem.Name = "cancelSortToolStripMenuItem";
            this.cancelSortToolStripMenuItem.Size = new System.Drawing.Size(268, 22);
            this.cancelSortToolStripMenuItem.Text = "Cancel  Sort";
            this.cancelSortToolStripMenuItem.Click += new System.EventHandler(this.cancelSortToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(265, 6);
            // 
            // toolStripMenuItemShowMSPNames
            // 
            this.toolStripMenuItemShowMSPNames.CheckOnClick = true;
            this.toolStripMenuItemShowMSPNames.Name = "toolStripMenuItemShowMSPNames";
            this.toolStripMenuItemShowMSPNames.Size = new System.Drawing.Size(268, 22);
            this.toolStripMenuItemShowMSPNames.Text = "Show &Microsoft  Project Field Names";
            this.toolStripMenuItemShowMSPNames.Click += new System.EventHandler(this.toolStripMenuItemMSPFieldName_Click);
            // 
            // resizeAllColumnsToFitDataToolStripMenuItem
            // 
            this.resizeAllColumnsToFitDataToolStripMenuItem.Name = "resizeAllColumnsToFitDataToolStripMenuItem";
            this.resizeAllColumnsToFitDataToolStripMenuItem.Size = new System.Drawing.Size(268, 22);
            this.resizeAllColumnsToFitDataToolStripMenuItem.Text = "&Resize All Columns to Fit Data";
            this.resizeAllColumnsToFitDataToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemResizeColumns_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(265, 6);
            // 
            // ToolStripMenuItemBandedRows
            // 
            this.ToolStripMenuItemBandedRows.CheckOnClick = true;
            this.ToolStripMenuItemBandedRows.Name = "ToolStripMenuItemBandedRows";
            this.ToolStripMenuItemBandedRows.Size = new System.Drawing.Size(268, 22);
            this.ToolStripMenuItemBandedRows.Text = "Banded Rows";
            this.ToolStripMenuItemBandedRows.Click += new System.EventHandler(this.ToolStripMenuItemBandedRows_Click);
            // 
            // dateFormatToolStripMenuItem
            // 
            this.dateFormatToolStripMenuItem.Name = "dateFormatToolStripMenuItem";
            this.dateFormatToolStripMenuItem.Size = new System.Drawing.Size(268, 22);
            this.dateFormatToolStripMenuItem.Text = "&Date Format";
            this.dateFormatToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripMenuItemDateFormat_DropDownItemClicked);
            this.dateFormatToolStripMenuItem.Click += new System.EventHandler(this.dateFormatToolStripMenuItem_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.findInColumnToolStripMenuItem,
            this.sortAscendingToolStripMenuItem,
            this.sortDescendingToolStripMenuItem,
            this.toolStripSeparator6,
            this.deleteColumnToolStripMenuItem,
            this.insertColumnToolStripMenuItem,
            this.addColumnToolStripMenuItem,
            this.freezeColumnToolStripMenuItem,
            this.resizeColumnToFitDataToolStripMenuItem,
            this.expandColumnToolStripMenuItem,
            this.editBarChartToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(236, 230);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // findInColumnToolStripMenuItem
            // 
            this.findInColumnToolStripMenuItem.Name = "findInColumnToolStripMenuItem";
            this.findInColumnToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.findInColumnToolStripMenuItem.Text = "Find in Column";
            this.findInColumnToolStripMenuItem.Click += new System.EventHandler(this.findInColumnToolStripMenuItem_Click);
            // 
            // sortAscendingToolStripMenuItem
            // 
            this.sortAscendingToolStripMenuItem.Name = "sortAscendingToolStripMenuItem";
            this.sortAscendingToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.sortAscendingToolStripMenuItem.Text = "Sort Ascending";
            this.sortAscendingToolStripMenuItem.Click += new System.EventHandler(this.sortAscendingToolStripMenuItem_Click);
            // 
            // sortDescendingToolStripMenuItem
            // 
            this.sortDescendingToolStripMenuItem.Name = "sortDescendingToolStripMenuItem";
            this.sortDescendingToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.sortDescendingToolStripMenuItem.Text = "Sort Descending";
            this.sortDescendingToolStripMenuItem.Click += new System.EventHandler(this.sortDescendingToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(232, 6);
            // 
            // deleteColumnToolStripMenuItem
            // 
            this.deleteColumnToolStripMenuItem.Name = "deleteColumnToolStripMenuItem";
            this.deleteColumnToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.deleteColumnToolStripMenuItem.Text = "Delete Column";
            this.deleteColumnToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemDeleteColumn_Click);
            // 
            // insertColumnToolStripMenuItem
            // 
            this.insertColumnToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fullMonteColumnToolStripMenuItem,
            this.barChartColumnToolStripMenuItem,
            this.microsoftProjectColumnToolStripMenuItem});
            this.insertColumnToolStripMenuItem.Name = "insertColumnToolStripMenuItem";
            this.insertColumnToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.insertColumnToolStripMenuItem.Text = "Insert Column (before)";
            // 
            // fullMonteColumnToolStripMenuItem
            // 
            this.fullMonteColumnToolStripMenuItem.Name = "fullMonteColumnToolStripMenuItem";
            this.fullMonteColumnToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.fullMonteColumnToolStripMenuItem.Text = "Full Monte Column";
            this.fullMonteColumnToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.InsertColumnToolStripMenuItem_DropDownItemClicked);
            // 
            // barChartColumnToolStripMenuItem
            // 
            this.barChartColumnToolStripMenuItem.Name = "barChartColumnToolStripMenuItem";
            this.barChartColumnToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.barChartColumnToolStripMenuItem.Text = "Bar Chart Column";
            this.barChartColumnToolStripMenuItem.Click += new System.EventHandler(this.InsertBarColumnToolStripMenuItem_Click);
            // 
            // microsoftProjectColumnToolStripMenuItem
            // 
            this.microsoftProjectColumnToolStripMenuItem.Name = "microsoftProjectColumnToolStripMenuItem";
            this.microsoftProjectColumnToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.microsoftProjectColumnToolStripMenuItem.Text = "Microsoft Project Column";
            this.microsoftProjectColumnToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.InsertColumnToolStripMenuItem_DropDownItemClicked);
            // 
            // addColumnToolStripMenuItem
            // 
            this.addColumnToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fullMonteColumnToolStripMenuItem1,
            this.barchartColumnToolStripMenuItem1,
            this.microsoftProjectColumnToolStripMenuItem1});
            this.addColumnToolStripMenuItem.Name = "addColumnToolStripMenuItem";
            this.addColumnToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.addColumnToolStripMenuItem.Text = "Add Column (after)";
            // 
            // fullMonteColumnToolStripMenuItem1
            // 
            this.fullMonteColumnToolStripMenuItem1.Name = "fullMonteColumnToolStripMenuItem1";
            this.fullMonteColumnToolStripMenuItem1.Size = new System.Drawing.Size(211, 22);
            this.fullMonteColumnToolStripMenuItem1.Text = "Full Monte Column";
            this.fullMonteColumnToolStripMenuItem1.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.AddColumnToolStripMenuItem1_DropDownItemClicked);
            // 
            // barchartColumnToolStripMenuItem1
            // 
            this.barchartColumnToolStripMenuItem1.Name = "barchartColumnToolStripMenuItem1";
            this.barchartColumnToolStripMenuItem1.Size = new System.Drawing.Size(211, 22);
            this.barchartColumnToolStripMenuItem1.Text = "Barchart Column";
            this.barchartColumnToolStripMenuItem1.Click += new System.EventHandler(this.AddBarColumnToolStripMenuItem_Click);
            // 
            // microsoftProjectColumnToolStripMenuItem1
            // 
            this.microsoftProjectColumnToolStripMenuItem1.Name = "microsoftProjectColumnToolStripMenuItem1";
            this.microsoftProjectColumnToolStripMenuItem1.Size = new System.Drawing.Size(211, 22);
            this.microsoftProjectColumnToolStripMenuItem1.Text = "Microsoft Project Column";
            this.microsoftProjectColumnToolStripMenuItem1.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.AddColumnToolStripMenuItem1_DropDownItemClicked);
            // 
            // freezeColumnToolStripMenuItem
            // 
            this.freezeColumnToolStripMenuItem.Name = "freezeColumnToolStripMenuItem";
            this.freezeColumnToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.freezeColumnToolStripMenuItem.Text = "Freeze Column";
            this.freezeColumnToolStripMenuItem.Click += new System.EventHandler(this.freezeColumnToolStripMenuItem_Click);
            // 
            // resizeColumnToFitDataToolStripMenuItem
            // 
            this.resizeColumnToFitDataToolStripMenuItem.Name = "resizeColumnToFitDataToolStripMenuItem";
            this.resizeColumnToFitDataToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.resizeColumnToFitDataToolStripMenuItem.Text = "Resize Column to Fit Data";
            this.resizeColumnToFitDataToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemResizeColumn_Click);
            // 
            // expandColumnToolStripMenuItem
            // 
            this.expandColumnToolStripMenuItem.Name = "expandColumnToolStripMenuItem";
            this.expandColumnToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.expandColumnToolStripMenuItem.Text = "Expand Column to Fit Window";
            this.expandColumnToolStripMenuItem.Click += new System.EventHandler(this.expandColumnToolStripMenuItem_Click);
            // 
            // editBarChartToolStripMenuItem
            // 
            this.editBarChartToolStripMenuItem.Name = "editBarChartToolStripMenuItem";
            this.editBarChartToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.editBarChartToolStripMenuItem.Text = "Edit Bar Chart Column";
            this.editBarChartToolStripMenuItem.Click += new System.EventHandler(this.editBarChartToolStripMenuItem_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(940, 264);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
