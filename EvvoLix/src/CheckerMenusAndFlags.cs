/*
 * Partial class of the Checker form that handles its menus, grid events and per-task flag
 * bookkeeping. Test results are kept in m_mapUIDtoFlags, which maps a task unique ID to a bitmask
 * in which each test owns the bits of its GetMask. UnsetFlag clears those bits and keeps the
 * test's count and the aggregate m_nTotalFlags in step, while Filter copies the bits into an MS
 * Project flag field. The preset and default handlers build a new ConfigurationObject from a
 * settings string and then run Reset, TranslateConfig, HideOrShowRows, SetPPDate and
 * RunTestsOrResetFlag in that order. The grid can be rendered to a bitmap for print preview or the
 * clipboard by briefly enlarging it to its full content size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;
using System.IO;
using MSP = Microsoft.Office.Interop.MSProject;
using System.Reflection;
using System.ComponentModel;
using System.Drawing.Printing;
using Microsoft.Win32;

namespace EvvoLix
{
    public partial class Checker : ZenvilioForm
    {
        /// <summary>
        /// Runs each time the form is activated, so the checker follows whichever project is
        /// active; Restart rebuilds state only when ProjectChanged reports a different project from
        /// the one already loaded.
        /// </summary>
        private void Checker_Enter(object sender, EventArgs e)
        {
            Microsoft.Office.Interop.MSProject.Project project = TopLevelObject.GetApplication().ActiveProject;
            // With no active project or an empty task list, the form closes.
            if (null == project || project.Tasks.Count == 0) 
            {
                Close();
                return;
            }
            if (ProjectChanged(project))
                Restart(project);
        }

        private void Checker_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Answering No keeps the form open and the run going; Yes cancels the run. Options
            // are saved in either case.
            if (m_bRunning && MessageBox.Show("Cancel tests?", "Closing", MessageBoxButtons.YesNo) == DialogResult.No)
                e.Cancel = true;
            else if (m_bRunning)
                cancelToolStripMenuItem_Click(sender, e);
            SaveOptions();
        }


        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Builds a hover hint. The header row (RowIndex -1) gets a sort hint, the Threshold column
        /// gets one only for tests that ignore the threshold, and the Test column gets one only for
        /// disabled tests. A disabled test supplies its own text when GetToolTipText returns true
        /// and a generic message otherwise. Any exception, such as a failed cast, is swallowed so
        /// mouse movement never raises an error.
        /// </summary>
        private void dataGridView1_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                string tooltip = string.Empty;
                if (e.RowIndex < 0) 
                    tooltip = "Click to sort.";
                else
                {
                    // The Condition column's cell value holds the CheckerTest object itself, not
                    // display text, so every row maps straight to its test.
                    CheckerTest test = (CheckerTest)this.dataGridView1.Rows[e.RowIndex].Cells[ColumnCondition.Index].Value;
                    if (e.ColumnIndex == ColumnThreshold.Index)
                    {
                        if (!test.UsesThreshold())
                            tooltip = "Threshold is not relevant to this test.";
                    }
                    else if (e.ColumnIndex == ColumnTest.Index && !test.Enable(this) && !test.GetToolTipText(out tooltip, this))
                        tooltip = "An unknown problem disabled this test.";
                }
                if (tooltip.Length > 0)
                {
                    // MousePosition is in screen coordinates; subtracting the form's Left and Top
                    // makes the point relative to the form, and the extra 20 pixels places the tip
                    // just above the cursor.
                    Point p = new Point(Control.MousePosition.X - this.Left, Control.MousePosition.Y - this.Top - 20);
                    SetToolTip(tooltip, p);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears one test's bit for one task. The count is decremented only when the bit was
        /// actually set, so a second call for the same task and test changes nothing. When
        /// DecrementCount returns true, the test's bit is also cleared from m_nTotalFlags, the
        /// aggregate over all tasks, and UpdateResult then refreshes the test's row.
        /// </summary>
        public void UnsetFlag(int p_nUID, CheckerTest p_test, bool p_bUpdateCount)
        {
            if (UnsetFlagBit(p_nUID, p_test.GetMask()) && p_bUpdateCount)
            {
                if (p_test.DecrementCount())
                    UnsetLocalFlag(ref m_nTotalFlags, p_test.GetMask());
                UpdateResult(p_test);
            }
        }

        /// <summary>
        /// Returns whether any bit of p_nFlag was set before the bits are cleared. A null map or an
        /// unknown UID returns false and leaves the map unchanged, so no entry is ever added here.
        /// </summary>
        public bool UnsetFlagBit(int p_nUID, uint p_nFlag)
        {
            bool bRetVal = false;
            if (null == m_mapUIDtoFlags)
                return false;
            uint nFlags = 0;
            if (m_mapUIDtoFlags.TryGetValue(p_nUID, out nFlags))
            {
                // Example: stored flags 0b0110 with mask 0b0010 give true, and the stored value
                // becomes 0b0100.
                bRetVal = ( (nFlags & p_nFlag) > 0 );
                m_mapUIDtoFlags[p_nUID] = nFlags & ~p_nFlag;
            }
            else
                return false;
            return bRetVal;
        }

        /// <summary>
        /// Same bit clearing as UnsetFlagBit, but applied to a caller-held mask through ref, such
        /// as the aggregate m_nTotalFlags.
        /// </summary>
        public void UnsetLocalFlag(ref uint p_nFlags, uint p_nFlag)
        {
            p_nFlags = p_nFlags & ~p_nFlag;
        }

        /// <summary>
        /// True when any bit of p_nFlag is set for the task; a missing map or UID counts as
        /// unflagged.
        /// </summary>
        public bool GetFlagFromUID(int p_nUID, uint p_nFlag)
        {
            if (null == m_mapUIDtoFlags)
                return false;
            uint nFlags = 0;
            if (m_mapUIDtoFlags.TryGetValue(p_nUID, out nFlags))
                return ((nFlags & p_nFlag) > 0);
            return false;
        }

        public bool GetFlag(uint p_nFlags, uint p_nFlag)
        {
            return ((p_nFlags & p_nFlag) > 0);
        }

        /// <summary>
        /// Returns the whole bitmask for a task, or 0 when the task has no entry, which reads the
        /// same as no test having flagged it.
        /// </summary>
        public uint GetFlags(int p_nUID)
        {
            uint nFlags;
            if (null != m_mapUIDtoFlags && m_mapUIDtoFlags.TryGetValue(p_nUID, out nFlags))
                return nFlags;
            return 0;
        }

        /// <summary>
        /// The grid's own tooltip is blanked first so it can't appear alongside this one. The
        /// display time is 500 ms plus one millisecond per character, so a 30-character hint stays
        /// for 530 ms.
        /// </summary>
        private void SetToolTip(string s, Point p)
        {
            if (s.Length > 0)
            {
                toolTip1.SetToolTip(this.dataGridView1, string.Empty);
                toolTip1.InitialDelay = 200;
                toolTip1.Show(s, this, p, 500 + s.Length);
            }
        }

        /// <summary>
        /// Appends without checking for duplicates; ShowRedundancies writes whatever has been
        /// collected.
        /// </summary>
        public void RegisterRedundant(Relationship p_rel)
        {
            m_listRedundant.Add(p_rel);
        }

        /// <summary>
        /// Writes the collected redundant relationships to a text file in the local directory,
        /// replacing any earlier file. If the file can't be created, the error is shown and nothing
        /// is written. The report has a caption line, the start time, one line per relationship, an
        /// End marker, the finish time, the elapsed time and a cancellation marker when the risk
        /// analysis was cancelled.
        /// </summary>
        public void ShowRedundancies(string p_sCaption, Microsoft.Office.Interop.MSProject.Tasks p_tasks)
        {
            m_dateFinish = DateTime.Now;
            Directory.CreateDirectory(TopLevelObject.s_sLocalDir);
            TextWriter tw;
            try
            {
                tw = File.CreateText(Path.Combine(TopLevelObject.s_sLocalDir,"RedundantRelationshps.txt"));
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Show Redundancies");
                return;
            }
            using (tw)
            {
                tw.WriteLine("Redundancies (" + p_sCaption + ")");
                tw.WriteLine(m_dateStart);
                // The sort is done in place, so m_listRedundant stays ordered by successor unique
                // ID after the report is written.
                m_listRedundant.Sort(delegate(Relationship x, Relationship y)
                {
                    return x.GetSuccessor().GetUniqueId().CompareTo(y.GetSuccessor().GetUniqueId());
                });
                foreach (Relationship rel in m_listRedundant)
                    tw.WriteLine(rel.GetSuccessor().GetUniqueId().ToString() + ", " + rel.ToString() + CheckRel(p_tasks, rel));
                tw.WriteLine("End");
                tw.WriteLine(m_dateFinish);
                // Elapsed time is m_dateFinish minus m_dateStart, printed as a TimeSpan, so a run
                // from 10:00:00 to 10:02:30 prints 00:02:30.
                tw.WriteLine(m_dateFinish.Subtract(m_dateStart).ToString());
                if (m_riskAnalysisObject.m_bCancelled)
                    tw.WriteLine("CANCELLED!");
            }
        }

        /// <summary>
        /// Confirms the relationship against the live project: the predecessor is looked up by UID,
        /// and its SuccessorTasks are scanned for the successor's UID. The return is an empty
        /// string on a match and a marker string when either the task or the link is missing.
        /// </summary>
        private string CheckRel(Tasks p_tasks, Relationship p_rel)
        {
            Microsoft.Office.Interop.MSProject.Task predecessor = GetTaskFromUID(p_rel.GetPredecessor().GetUniqueId());
            if (null == predecessor)
                return " NO SUCH TASK!";
            foreach (MSP.Task successor in predecessor.SuccessorTasks)
            {
                if (successor.UniqueID == p_rel.GetSuccessor().GetUniqueId())
                    return string.Empty;
            }
            return " NO SUCH RELATIONSHIP!";
        }

        /// <summary>
        /// Only configuration fields that are flag fields can carry a filter; anything else, or
        /// null, returns without changing the project.
        /// </summary>
        public void Filter(CheckerTest p_test, bool p_bHighlight, ConfigField p_cf)
        {
            if (null == p_cf || !p_cf.IsFlag())
                return;
            Filter(p_test, p_bHighlight, p_cf.GetEnum());
        }

        /// <summary>
        /// Marks every task in the given project flag field, true where the task's flags include
        /// the test's bit and false elsewhere, so marks left by an earlier filter are overwritten.
        /// SetFilter then applies the highlight or filter. FinishBulkUpdate sits after the
        /// try/catch so it runs even when an exception is reported.
        /// </summary>
        public void Filter(CheckerTest p_test, bool p_bHighlight, PjField p_pjFlagField)
        {
            try
            {
                m_testFilter = p_test;
                m_bHighlight = p_bHighlight;
                // Used as a set of flagged UIDs; the int value is never read.
                Dictionary<int, int> map = new Dictionary<int, int>();
                if (null != m_mapUIDtoFlags)
                {
                    foreach (KeyValuePair<int, uint> pair in m_mapUIDtoFlags)
                    {
                        if ((pair.Value & p_test.GetMask()) > 0)
                            map.Add(pair.Key, 0);
                    }
                }
                m_dataAccess.StartBulkUpdate();
                foreach (Microsoft.Office.Interop.MSProject.Task task in m_project.Tasks)
                {
                    // The Tasks collection can hold null entries, which are skipped.
                    if (null != task)
                        SetFlag(task, map.ContainsKey(task.UniqueID), p_pjFlagField);
                }
                SetFilter(p_bHighlight, p_pjFlagField);
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Filter");
            }
            m_dataAccess.FinishBulkUpdate();
        }

        public bool CheckDuplicateNames(string p_sName)
        {
            return true;
        }

/// <summary>
/// Nothing changes unless the dialog returns OK. The dialog's config replaces the current one, it
/// is translated, the PP date is recomputed, the results are blanked and rerun or marked stale, and
/// the controls are re-enabled to match.
/// </summary>
private void configureToolStripMenuItem_Click(object sender, EventArgs e)
{
    Configuration form = new Configuration(m_project, m_config);
    if (form.ShowDialog() == DialogResult.OK)
    {
        m_bSettingsChanged = true;
        m_config = form.m_config;
        TranslateConfig();
        SetPPDate();
        RunTestsOrResetFlag();
        EnableControls();
    }
}

        /// <summary>
        /// Opens a single-page, portrait print preview of the grid with page selection turned off.
        /// BeginPrint arms m_bBeginPrint, and the page handler draws only after that. The dialog
        /// and document are disposed once the preview closes.
        /// </summary>
        private void screenDisplayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PrintDocument document = new PrintDocument();
            ZenvilioPrintPreviewDialog printPreviewDialog = new ZenvilioPrintPreviewDialog();
            printPreviewDialog.m_bAllowPageSelection = false;
            document.DefaultPageSettings.Landscape = false;
            printPreviewDialog.Document = document;
            printPreviewDialog.Controls.ToString();    // dummy
            printPreviewDialog.InitializeComponent();
            document.BeginPrint += new PrintEventHandler(printDocument_BeginPrintDisplay);
            document.PrintPage += new PrintPageEventHandler(printDocument_PrintPageDisplay);
            printPreviewDialog.ShowDialog();
            printPreviewDialog.Dispose();
            document.Dispose();
        }

        public void printDocument_BeginPrintDisplay(object sender, PrintEventArgs e)
        {
            m_bBeginPrint = true;
        }

        /// <summary>
        /// Renders the whole grid, including rows scrolled out of view, onto one page. Width is the
        /// sum of the visible column widths, so visible columns of 100, 80 and 60 give 240. Height
        /// is the header height plus every visible row's height. The bitmap is scaled into the page
        /// margins, the grid's size, scroll bars and text colour are put back afterwards, and
        /// HasMorePages is always false.
        /// </summary>
        public void printDocument_PrintPageDisplay(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            if (m_bBeginPrint)
            {
                // Save original settings
                System.Drawing.Size origClientSize = this.dataGridView1.ClientSize;
                ScrollBars origScrollBars = this.dataGridView1.ScrollBars;
                Color origForeColor = this.dataGridView1.ForeColor;
                // Adjust size to make it bigger than screen,
                // and turn off scrollbars to prevent capture of scrollbars to image.
                int nWidth = 0;
                foreach (DataGridViewColumn column in this.dataGridView1.Columns)
                {
                    if (column.Visible)
                        nWidth += column.Width;
                }
                // The header height is read from column 0, so the grid must have at least one
                // column.
                int nHeight = this.dataGridView1.Columns[0].HeaderCell.Size.Height;
                foreach (DataGridViewRow row in this.dataGridView1.Rows)
                {
                    if (row.Visible)
                        nHeight += row.Height;
                }
                this.dataGridView1.ClientSize = new Size(nWidth, nHeight);
                this.dataGridView1.ScrollBars = ScrollBars.None;
                // Text is forced to black for the printed image and restored afterwards.
                this.dataGridView1.ForeColor = Color.Black;
                // Create a bitmap to hold the grid and tell the grid to paint itself on that bitmap.
                Graphics gr = this.CreateGraphics();
                Bitmap bitmap = new Bitmap(nWidth, nHeight, gr);
                this.dataGridView1.DrawToBitmap(bitmap, this.dataGridView1.ClientRectangle);
                // Draw the bitmap to the printer
                e.Graphics.DrawImage(bitmap, e.MarginBounds);
                bitmap.Dispose();
                gr.Dispose();
                // Restore the original settings
                this.dataGridView1.ClientSize = origClientSize;
                this.dataGridView1.ScrollBars = origScrollBars;
                this.dataGridView1.ForeColor = origForeColor;
            }
            e.HasMorePages = false;
        }

        private void copyToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PerformCopyToClipboard();
        }

        /// <summary>
        /// Uses the same full-size measurement as the print path, without the colour change, and
        /// places the rendered grid on the clipboard as an image. The grid's size and scroll bars
        /// are restored afterwards.
        /// </summary>
        private void PerformCopyToClipboard()
        {
            // Save original settings
            System.Drawing.Size origClientSize = this.dataGridView1.ClientSize;
            ScrollBars origScrollBars = this.dataGridView1.ScrollBars;
            int nWidth = 0;
            foreach (DataGridViewColumn column in this.dataGridView1.Columns)
            {
                if (column.Visible)
                    nWidth += column.Width;
            }
            int nHeight = this.dataGridView1.Columns[0].HeaderCell.Size.Height;
            foreach (DataGridViewRow row in this.dataGridView1.Rows)
            {
                if (row.Visible)
                    nHeight += row.Height;
            }
            this.dataGridView1.ClientSize = new Size(nWidth, nHeight);
            this.dataGridView1.ScrollBars = ScrollBars.None;
            Graphics gr = this.CreateGraphics();
            Bitmap bitmap = new Bitmap(nWidth, nHeight, gr);
            // The Graphics object is needed only to give the new bitmap its resolution, so it can
            // be released before the grid draws into the bitmap.
            gr.Dispose();
            this.dataGridView1.DrawToBitmap(bitmap, this.dataGridView1.ClientRectangle);
            Clipboard.SetImage(bitmap);
            this.dataGridView1.ClientSize = origClientSize;
            this.dataGridView1.ScrollBars = origScrollBars;
        }

        /// <summary>
        /// With OverwritePrompt, AddExtension and DefaultExt set, a name typed without an extension
        /// gets .csv, and replacing an existing file asks for confirmation first.
        /// </summary>
        private void saveToCSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.DefaultExt = "csv";
            saveFileDialog.AddExtension = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                CSVWriter.SaveToCSV(saveFileDialog.FileName, this.dataGridView1);
        }

        /// <summary>
        /// Saving, copying and printing are offered only when every selected test holds current
        /// results, so exported output always matches the settings in force.
        /// </summary>
        private void fileToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            bool bAllTestsCurrent = AreAllSelectedTestsCurrent();
            saveResultsToCSVToolStripMenuItem.Enabled = bAllTestsCurrent;
            saveDetailsToCSVToolStripMenuItem.Enabled = bAllTestsCurrent;
            copyToClipboardToolStripMenuItem.Enabled = bAllTestsCurrent;
            printToolStripMenuItem.Enabled = bAllTestsCurrent;
        }

        /// <summary>
        /// Returns false when no test is selected or when any selected test is stale. For example,
        /// three selected tests with one stale give false.
        /// </summary>
        private bool AreAllSelectedTestsCurrent()
        {
            int nSelected = 0;
            foreach (DataGridViewRow row in this.dataGridView1.Rows)
            {
                CheckerTest test = GetTestFromRow(row.Index);
                if (test.Selected())
                {
                    if (!test.GetCurrent())
                        return false;
                    nSelected++;
                }
            }
            if (nSelected == 0)
                return false;
            return true;
        }

        private void scheduleInspectorUserGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TopLevelObject.OpenSIUserGuide();
            }
            catch (Exception ex)
            {
                TopLevelObject.ShowMessage(ex.Message.ToString(), "Open SI User Guide");
            }
        }

        /// <summary>
        /// Trace forms open modally on the current project, so the checker waits until each one is
        /// closed.
        /// </summary>
        private void floatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TraceFloat form = new TraceFloat(m_project);
            form.ShowDialog();
        }

        private void logicToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TraceLogic form = new TraceLogic(m_project);
            form.ShowDialog();
        }

        private void aboutScheduleInspectorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_dlgAbout.ShowDialog();
        }

        /// <summary>
        /// The CIOB and DCMA number options exclude each other: turning on one clears the other and
        /// its check mark. The grid repaints, and the results are blanked and then rerun or marked
        /// stale.
        /// </summary>
        private void includeCIOBMetricToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_bIncludeCIOBNumber = !m_bIncludeCIOBNumber;
            m_bIncludeDCMANumber = false;
            includeDCMAMetricNumberToolStripMenuItem.Checked = false;
            dataGridView1.Invalidate();
            RunTestsOrResetFlag();
        }

/// <summary>
/// Saves the current configuration string followed by the option string as the system default,
/// replacing any earlier file.
/// </summary>
private void toolStripMenuItem1_Click(object sender, EventArgs e)
{
    string filename = Path.Combine(TopLevelObject.s_sLocalDir, "ScheduleInspectorSystemDefaultSettings.txt");
    string settings = m_config.ToString() + GetOptionString();
    Directory.CreateDirectory(TopLevelObject.s_sLocalDir);
    using (TextWriter tw = File.CreateText(filename))
    {
        tw.Write(settings);
        tw.Close();
    }
}

/// <summary>
/// Restores the system default from the first line of the saved file. A missing or empty file
/// leaves everything unchanged.
/// </summary>
private void ToSystemDefaultMenuItem_Click(object sender, EventArgs e)
{
    string filename = Path.Combine(TopLevelObject.s_sLocalDir, "ScheduleInspectorSystemDefaultSettings.txt");
    string s = string.Empty;
    if (File.Exists(filename))
    {
        using (FileStream fs = File.OpenRead(filename))
        {
            using (TextReader tr = new StreamReader(fs))
            {
                if (tr.Peek() >= 0)
                    s = tr.ReadLine();
            }
        }
        if (s != string.Empty)
        {
            m_config = new ConfigurationObject(m_cSplit2New);
            m_config.InitializeFromString(s, m_project, m_eProjectMatch == ProjectMatch.GENERIC);
            SetOptionsFromString(s);
            // Settings are applied before the reset, the config is translated and rows hidden or
            // shown after it, and the tests run last on the new config, as in the preset handlers.
            Reset();
            m_bSettingsChanged = true;
            SetMenuCheckedItems();
            TranslateConfig();
            HideOrShowRows();
            SetPPDate();
            RunTestsOrResetFlag();
        }
    }
}

private void resetStandardToolStripMenuItem_Click(object sender, EventArgs e)
{
}

        /// <summary>
        /// Existing results are always blanked first. With auto-run on, the tests run and are
        /// marked current; otherwise m_bTestCurrent becomes false, so the export items stay
        /// disabled until a manual run.
        /// </summary>
        private void RunTestsOrResetFlag()
        {
            BlankOutResults();
            if (m_bAutoRun)
                RunTests();
            m_bTestCurrent = m_bAutoRun;
        }
        
        /// <summary>
        /// Turning auto-run on immediately runs only the selected tests that are stale; turning it
        /// off runs nothing.
        /// </summary>
        private void runAutomaticallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_bSettingsChanged = true;
            m_bAutoRun = !m_bAutoRun;
            if (m_bAutoRun)
                RunNonCurrentTests();
        }


        /// <summary>
        /// Collects the selected tests whose results are not current and runs just those, leaving
        /// current results untouched.
        /// </summary>
        private void RunNonCurrentTests()
        {
            List<CheckerTest> testList = new List<CheckerTest>();
            foreach (CheckerTest test in CheckerTest.GetSelectedTestList())
            {
                if (!test.GetCurrent())
                    testList.Add(test);
            }
            RunTests(testList);
        }

        /// <summary>
        /// Returns null for a row index outside the grid or for a Condition cell that holds no
        /// CheckerTest.
        /// </summary>
        private CheckerTest GetTestFromRow(int p_nRow)
        {
            if (p_nRow < 0 || p_nRow >= dataGridView1.RowCount)
                return null;
            object o = this.dataGridView1.Rows[p_nRow].Cells[ColumnCondition.Index].Value;
            if (null != o && o is CheckerTest)
                return (CheckerTest)o;
            return null;
        }


        /// <summary>
        /// The grid's row order changes after sorting, so each test's stored row number is
        /// refreshed from the current order before p_test's is read.
        /// </summary>
        private int GetRowFromTest(CheckerTest p_test)
        {
            foreach (DataGridViewRow row in this.dataGridView1.Rows)
            {
                GetTestFromRow(row.Index).SetRowNumber(row.Index);
            }
            return p_test.GetRowNumber();
        }

        private void dCMAViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DCMAView form = new DCMAView();
            form.Populate(this);
            form.ShowDialog();
        }

        private void TraceToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A test enum that has no test object treats every task as excluded.
        /// </summary>
        public bool Excluded(CheckerTest.Tests p_eTest, Microsoft.Office.Interop.MSProject.Task p_task)
        {
            CheckerTest test = CheckerTest.GetTestObject(p_eTest);
            if (null == test)
                return true;
            return test.Excluded(p_task, this, m_bRequireBaseline);
        }

        /// <summary>
        /// Run Now is unavailable while a run is in progress or while auto-run is on, and Cancel is
        /// available only during a run.
        /// </summary>
        private void runTestsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            runNowToolStripMenuItem.Enabled = (!m_bRunning && !m_bAutoRun);
            runAutomaticallyToolStripMenuItem.Enabled = !m_bRunning;
            cancelToolStripMenuItem.Enabled = m_bRunning;
        }

        /// <summary>
        /// Clicking the read-only status text swaps it for the date picker and immediately applies
        /// the picker's value.
        /// </summary>
        private void textBox1_Click(object sender, EventArgs e)
        {
            this.textBox1.Visible = false;
            this.dateTimePickerStatus.Visible = true;
            UpdateStatusDate();
        }

        private void dateTimePickerStatus_ValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns early when a status date is already set and the picker value equals it.
        /// Otherwise it sets the project's StatusDate through late-bound reflection, then
        /// invalidates the tests that depend on the status date, re-enables the check boxes and
        /// recomputes the PP date. m_dateStatus is assigned before the property is set, so it holds
        /// the picker value even when the set throws and the error is shown.
        /// </summary>
        private void UpdateStatusDate()
        {
            try
            {
                if (m_bStatusDateExists && m_dateStatus == this.dateTimePickerStatus.Value)
                    return;
                m_dateStatus = this.dateTimePickerStatus.Value;
                object[] args = { m_dateStatus };
                m_project.GetType().InvokeMember("StatusDate",
                  BindingFlags.SetProperty,
                  null, m_project, args);
                m_bStatusDateExists = true;
                InvalidateStatusDateTests();
                EnableCheckBoxes();
                SetPPDate();
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Attempt to change status date.");
            }
        }

        /// <summary>
        /// Looks up a task through the Tasks collection indexer using the given string and returns
        /// that task's unique ID.
        /// </summary>
        public int GetUIDFromName(string s)
        {
            return m_project.Tasks.get_Item(s).UniqueID;
        }

        /// <summary>
        /// Only the Result column gets a custom comparison; other columns fall through with Handled
        /// left false, so the grid compares cell values itself. Result cells are ranked by colour:
        /// not available 1, other 2, green 3, yellow 4 and red 5, so an ascending sort lists
        /// not-available rows first and red rows last. Line numbers are refreshed after each
        /// comparison.
        /// </summary>
        private void dataGridView1_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column.Index != ColumnResult.Index)
            {
                SetLineNumbers();
                return;
            }
            DataGridViewRow row1 = this.dataGridView1.Rows[e.RowIndex1];
            DataGridViewRow row2 = this.dataGridView1.Rows[e.RowIndex2];
            // If either row lacks a Result cell, Handled stays false and the default comparison
            // applies.
            if (ColumnResult.Index >= row1.Cells.Count || ColumnResult.Index >= row2.Cells.Count)
                return;
            int nSortValue1 = GetSortValueFromColor(row1.Cells[ColumnResult.Index]);
            int nSortValue2 = GetSortValueFromColor(row2.Cells[ColumnResult.Index]);
            e.SortResult = nSortValue1.CompareTo(nSortValue2);
            e.Handled = true;
            SetLineNumbers();
        }

        /// <summary>
        /// Colour is checked before the value, so a coloured cell ranks by its colour even if its
        /// text is the not-available string. A null cell or style ranks 0, below every other case.
        /// </summary>
        private int GetSortValueFromColor(DataGridViewCell p_cell)
        {
            if (null == p_cell || null == p_cell.Style)
                return 0;
            if (p_cell.Style.BackColor == CheckerTest.s_colorGreen)
                return 3;
            else if (p_cell.Style.BackColor == CheckerTest.s_colorYellow)
                return 4;
            else if (p_cell.Style.BackColor == CheckerTest.s_colorRed)
                return 5;
            else if (p_cell.Value is string && (string)p_cell.Value == MSPDataAccess.NotAvailableStringLocal)
                return 1;
            else
                return 2;
        }

        private void includeDCMAMetricNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_bIncludeDCMANumber = !m_bIncludeDCMANumber;
            m_bIncludeCIOBNumber = false;
            includeCIOBMetricToolStripMenuItem.Checked = false;
            dataGridView1.Invalidate();
            RunTestsOrResetFlag();
        }

        private void dataGridView1_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Escape cancels a run in the same way as the Cancel menu item: it sets m_bCancel and
        /// cancels any risk analysis in progress.
        /// </summary>
        private void Checker_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                m_bCancel = true;
                if (null != m_riskAnalysisObject)
                    m_riskAnalysisObject.Cancel();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Restores the default order by sorting ascending on the Sort Order column and recording
        /// it as the current sort column.
        /// </summary>
        private void cancelSortToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_eSortDirection = ListSortDirection.Ascending;
            m_nColumnCurrentSortOrder = ColumnSortOrder.Index;
            this.dataGridView1.Sort(ColumnSortOrder, m_eSortDirection);
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != ColumnSortOrder.Index)
                return;
            // Edited sort-order text is stored back as an int so the column sorts numerically;
            // text that is not a whole number, or an empty cell, puts the test's own order back.
            int nSortOrder;
            this.dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = int.TryParse(Convert.ToString(this.dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value), out nSortOrder)
                ? nSortOrder : GetTestFromRow(e.RowIndex).GetSortOrder();
        }

        /// <summary>
        /// Replaces the slack map, discarding all earlier entries. The caption is static, so it
        /// applies to every Test12DurationObject.
        /// </summary>
        public void InitializeTest12Slacks(string p_s)
        {
            m_mapTest12Slacks = new Dictionary<int,Test12DurationObject>();
            Test12DurationObject.s_sCaption = p_s;
        }

        /// <summary>
        /// The first slack registered for a UID is kept and later ones are ignored. Exceptions are
        /// swallowed, so if InitializeTest12Slacks has not run, the null map makes the call record
        /// nothing.
        /// </summary>
        public void RegisterTest12Slack(int p_nUID, int p_nSlack)
        {
            try
            {
                Test12DurationObject dur;
                if (!m_mapTest12Slacks.TryGetValue(p_nUID, out dur))
                    m_mapTest12Slacks.Add(p_nUID, new Test12DurationObject(p_nSlack));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A UID with no registered slack gets a new plain DurationObject rather than null.
        /// </summary>
        public DurationObject GetTest12Slack(int p_nUID)
        {
            Test12DurationObject dur;
            if (m_mapTest12Slacks.TryGetValue(p_nUID, out dur))
                return dur;
            return new DurationObject();
        }

            /// <summary>
            /// Also called by the closing handler. It only sets flags and signals the risk
            /// analysis; the run stops when the running code checks them.
            /// </summary>
            private void cancelToolStripMenuItem_Click(object sender, EventArgs e)
            {
                m_bCancel = true;
                if (null != m_riskAnalysisObject)
                    m_riskAnalysisObject.Cancel();
            }

        /// <summary>
        /// The File and Options menus are disabled for the whole run, so exports and configuration
        /// changes can't happen mid-run.
        /// </summary>
        private void SetRunning(bool p_bRunning)
        {
            m_bRunning = p_bRunning;
            this.fileToolStripMenuItem.Enabled = !p_bRunning;
            optionsToolStripMenuItem.Enabled = !p_bRunning;
        }

        /// <summary>
        /// Defined as the negation of AfterStatusDate with the equality flag flipped: passing true
        /// gives date &lt;= status date and false gives date &lt; status date. With a status date
        /// of 1 March, 1 March is before it only when equality is allowed.
        /// </summary>
        public bool BeforeStatusDate(DateTime p_date, bool p_bAllowEqual)
        {
            return (!AfterStatusDate(p_date, !p_bAllowEqual));
        }

        public bool AfterStatusDate(DateTime p_date, bool p_bAllowEqual)
        {
            if (p_bAllowEqual)
                return (p_date >= m_dateStatus);
            return (p_date > m_dateStatus);
        }

        /// <summary>
        /// The status date is applied when the picker's calendar closes, not on every ValueChanged.
        /// </summary>
        private void dateTimePickerStatus_CloseUp(object sender, EventArgs e)
        {
            UpdateStatusDate();
        }

        private void cancelHighlightFilterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CancelFilter();
        }

        /// <summary>
        /// Cancel Highlight/Filter is enabled only while a filter or highlight is set.
        /// </summary>
        private void optionsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            cancelHighlightFilterToolStripMenuItem.Enabled = this.m_bFilterSet;
        }

        /// <summary>
        /// Applies a fixed preset. The settings string builds a new config and the options, Reset
        /// clears state, and then the baseline requirement and both metric-number options are
        /// forced off, whatever the string set. The config is translated, rows are hidden or shown,
        /// the PP date is set, the tests run or are marked stale, and the grid is sorted ascending
        /// by its first column.
        /// </summary>
        private void forAACE57R09ToolStripMenuItem_Click(object sender, EventArgs e)
        {
string settings = "V6|FTF|0|0|60|0|11160700|0|(None)|LOE|(None)|X|(None)|PP|(None)|1|11133507|T0ATF|F0|0|=0%|T0|0|ZERO|F15|10|=0%|F15|10|=0%|F0|0|=0%|F0|0|=0%|F0|0|=0%|T0|0|ZERO|T4|0|ZERO|T4|0|=1|T4|0|=1|T0|0|ZERO|T0|0|<5%|T0|0|>95%|T0|0|ZERO|T0|22d|<5%|F15|0|=0%|F31|44d|<5%|T0|0|ZERO|T4|0|ZERO|T12|0|ZERO|F14|0|<5%|F37|120w|=0%|F5|0|>0.95|F14|0|>0.95|T0|0|ZERO|F0|0|=0%|F0|0|=0%|F0|0|=0%|F0|0|=0%|F20|44d|=0%";
m_config = new ConfigurationObject(m_cSplit2New);
m_config.InitializeFromString(settings, m_project, m_eProjectMatch == ProjectMatch.GENERIC);
SetOptionsFromString(settings);
Reset();
m_bSettingsChanged = true;
// Set after InitializeFromString so it overrides the baseline setting read from the string.
m_config.m_bBaselineRequired = false;
m_bRequireBaseline = false;
m_bIncludeCIOBNumber = false;
includeCIOBMetricToolStripMenuItem.Checked = false;
m_bIncludeDCMANumber = false;
includeDCMAMetricNumberToolStripMenuItem.Checked = false;
SetMenuCheckedItems();
TranslateConfig();
HideOrShowRows();
SetPPDate();
RunTestsOrResetFlag();
m_eSortDirection = ListSortDirection.Ascending;
// The sort is done last, so the rerun results are ordered by the first column.
this.dataGridView1.Sort(this.dataGridView1.Columns[0], m_eSortDirection);
        }

        /// <summary>
        /// Follows the same sequence as the other presets; only the settings string differs.
        /// </summary>
        private void forBasicBestPracticeMenuItem_Click(object sender, EventArgs e)
        {
string settings = "V6|FTF|0|0|60|0|15274793|0|(None)|LOE|(None)|X|(None)|PP|(None)|1|11133507|T0ATF|F0|0|=0%|F0|0|=0%|F0|10|=0%|F0|10|=0%|F0|0|=0%|F0|0|=0%|F0|0|=0%|T0|0|ZERO|T4|0|=0%|T6|0|=1|T6|0|=1|T0|0|ZERO|F0|0|<5%|T2|0|>90%|T0|0|=0%|T0|22d|=0%|T0|0|ZERO|F22|44d|<5%|T0|0|ZERO|T4|0|=0%|F12|0|=0%|F0|0|<5%|T37|120w|=0%|F5|0|>0.95|F12|0|>0.95|T0|0|=0%|T0|0|=0%|F0|0|=0%|F0|0|=0%|F0|0|=0%|T23|44d|ZERO";
m_config = new ConfigurationObject(m_cSplit2New);
m_config.InitializeFromString(settings, m_project, m_eProjectMatch == ProjectMatch.GENERIC);
SetOptionsFromString(settings);
Reset();
m_bSettingsChanged = true;
m_config.m_bBaselineRequired = false;
m_bRequireBaseline = false;
m_bIncludeCIOBNumber = false;
includeCIOBMetricToolStripMenuItem.Checked = false;
m_bIncludeDCMANumber = false;
includeDCMAMetricNumberToolStripMenuItem.Checked = false;
SetMenuCheckedItems();
TranslateConfig();
HideOrShowRows();
SetPPDate();
RunTestsOrResetFlag();
m_eSortDirection = ListSortDirection.Ascending;
dataGridView1.Sort(this.dataGridView1.Columns[0], m_eSortDirection);
        }

        /// <summary>
        /// Same sequence as the other presets, except the CIOB metric number is switched on, with
        /// its menu item checked, and the DCMA number is switched off.
        /// </summary>
        private void forCIOB_PP21_Click(object sender, EventArgs e)
        {
string settings = "V6|FTF|0|0|60|0|15424756|0|(None)|LOE|(None)|X|(None)|PP|(None)|1|11133507|T0ATF|F0|0|=0%|F0|0|=0%|F0|10|=0%|F0|10|=0%|F0|0|=0%|F0|0|=0%|F0|0|=0%|F0|0|=0%|F4|0|=0%|T4|0|=1|T4|0|=1|T0|0|=0%|T0|0|<5%|T0|0|>90%|T0|0|<5%|T0|44d|<5%|T0|0|=0%|F22|44d|<5%|F0|0|=0%|F4|0|=0%|F12|0|=0%|T1|0|<5%|T37|120w|=0%|F5|0|>0.95|F12|0|>0.95|F0|0|=0%|F0|0|=0%|F0|0|=0%|F0|0|=0%|T0|0|=0%|F23|44d|=0%";
m_config = new ConfigurationObject(m_cSplit2New);
m_config.InitializeFromString(settings, m_project, m_eProjectMatch == ProjectMatch.GENERIC); 
SetOptionsFromString(settings);
Reset();
m_bSettingsChanged = true;
m_config.m_bBaselineRequired = false;
m_bRequireBaseline = false;
m_bIncludeCIOBNumber = true;
includeCIOBMetricToolStripMenuItem.Checked = true;
m_bIncludeDCMANumber = false;
includeDCMAMetricNumberToolStripMenuItem.Checked = false;
SetMenuCheckedItems();
TranslateConfig();
HideOrShowRows();
SetPPDate();
RunTestsOrResetFlag();
m_eSortDirection = ListSortDirection.Ascending;
dataGridView1.Sort(this.dataGridView1.Columns[0], m_eSortDirection);
        }

        /// <summary>
        /// Loads the user's saved default settings from a string value under the current user's
        /// registry key. A missing key, missing value or non-string value returns without changing
        /// anything. Unlike the fixed presets, this does not force the baseline or CIOB options;
        /// the DCMA check mark follows m_bIncludeDCMANumber as loading leaves it.
        /// </summary>
        private void forMyDefaultsMenuItem_Click(object sender, EventArgs e)
        {
string registryPath =  @"Software\Zenvilio\Schedule Inspector\MSP";
string settings = string.Empty;
RegistryKey regHKCU = Registry.CurrentUser;
if (regHKCU != null)
{
    RegistryKey regKey = regHKCU.OpenSubKey(registryPath, true);
    if (regKey != null)
    {
        object userDefaultSettings = regKey.GetValue("UserDefaultSettings");
        if (userDefaultSettings is string)
            settings = (string)userDefaultSettings;
        regKey.Close();
        }
    }
    if (settings == string.Empty)
        return;
    m_config = new ConfigurationObject(m_cSplit2New);
    m_config.InitializeFromString(settings, m_project, m_eProjectMatch == ProjectMatch.GENERIC); 
    SetOptionsFromString(settings);
    Reset();
    includeDCMAMetricNumberToolStripMenuItem.Checked = m_bIncludeDCMANumber;
    SetMenuCheckedItems();
    TranslateConfig();
    HideOrShowRows();
    SetPPDate();
    RunTestsOrResetFlag();
    m_bSettingsChanged = true;
}

/// <summary>
/// Saves the current configuration and option string as the user default in the registry, then
/// enables the menu item that loads it and clears that item's tooltip. OpenSubKey does not create
/// the key, so if the key is absent nothing is saved and the menu item is left as it was.
/// </summary>
private void SaveCurrentAsMyDefaultToolStripMenuItem_Click(object sender, EventArgs e)
{
    string registryPath =  @"Software\Zenvilio\Schedule Inspector\MSP";
    string settings = m_config.ToString() + GetOptionString();
    RegistryKey regHKCU = Registry.CurrentUser;
    if (regHKCU != null)
    {
        RegistryKey regKey = regHKCU.OpenSubKey(registryPath, true);
        if (regKey != null)
        {
            regKey.SetValue("UserDefaultSettings", settings);
            this.ForUserDefaultTestsToolStripMenuItem.Enabled = true;
            this.ForUserDefaultTestsToolStripMenuItem.ToolTipText = string.Empty;
            regKey.Close();
        }
    }
}
    }
}
