/*
 * Applies fixes to the Project tasks that a chosen test has flagged, and handles resetting,
 * resizing and row visibility for the checker grid. Each fix action walks m_mapUIDtoFlags, which
 * maps a task UniqueID to flag bits. It keeps the entries whose bits meet the test's mask in
 * CheckFlag, looks up the task with GetTaskFromUID and edits that task in place. The two reset
 * paths each refill the grid rows from their tests, re-sort the grid, set the option fields and
 * menu state, and call RunTestsOrResetFlag. Rows of dataGridView1 and dataGridView2 are matched by
 * index for visibility, and line numbers go only into dataGridView2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public partial class Checker : ZenvilioForm
    {
        //*********************************** ACTIONS *****************************************************************************

        public bool SetAllDatesBeforeStatusDateActual(CheckerTest p_test)
        {
            // Without a flag map there is nothing to act on, so the method returns false before
            // the wait cursor is shown.
            if (m_mapUIDtoFlags == null) return false;
            this.Cursor = Cursors.WaitCursor;
            var errorCount = 0;
            foreach (var kvp in m_mapUIDtoFlags)
            {
                if (CheckFlag(kvp.Value, p_test, false, false))
                {
                    try
                    {
                        var task = GetTaskFromUID(kvp.Key);
                        // A missing actual start is set to the early start only when that early
                        // start lies before the status date.
                        if (!(task.ActualStart is DateTime) && task.EarlyStart < m_dateStatus)
                            task.ActualStart = task.EarlyStart;
                        // The finish is checked separately from the start, so a task can get an
                        // actual start and still have no actual finish.
                        if (!(task.ActualFinish is DateTime) && task.EarlyFinish < m_dateStatus)
                            task.ActualFinish = task.EarlyFinish;
                    }
                    catch (Exception) { errorCount++; }
                }
            }
            if (errorCount > 0)
                MessageBox.Show(errorCount.ToString() + " updates failed.");
            this.Cursor = Cursors.Default;
            // The count is taken over the whole map, not just the flagged entries. With 10
            // entries, 3 flagged and all 3 failing, 3 < 10 gives true. The result is false only
            // when every entry was flagged and failed, or when the map is empty (0 < 0).
            return (errorCount < m_mapUIDtoFlags.Count);
        }

        public bool SetAllDatesAfterStatusDatePlanned(CheckerTest p_test)
        {
            if (m_mapUIDtoFlags == null) return false;
            this.Cursor = Cursors.WaitCursor;
            var errorCount = 0;
            foreach (var kvp in m_mapUIDtoFlags)
            {
                if (CheckFlag(kvp.Value, p_test, false, false))
                {
                    try
                    {
                        var task = GetTaskFromUID(kvp.Key);
                        // Actual dates that the check counts as after the status date (a start
                        // on it too) are cleared by assigning the not-available value.
                        if (task.ActualStart is DateTime && AfterStatusDate(task.ActualStart, true))
                            task.ActualStart = MSPDataAccess.NotAvailableStringLocal;
                        // The finish uses false as the second argument to AfterStatusDate where
                        // the start uses true, so the two can be judged differently.
                        if (task.ActualFinish is DateTime && AfterStatusDate(task.ActualFinish, false))
                            task.ActualFinish = MSPDataAccess.NotAvailableStringLocal;
                    }
                    catch (Exception) { errorCount++; }
                }
            }
            if (errorCount > 0)
                MessageBox.Show(errorCount.ToString() + " updates failed.");
            this.Cursor = Cursors.Default;
            return (errorCount < m_mapUIDtoFlags.Count);
        }

        public bool RemoveAssignments(CheckerTest p_test)
        {
            if (m_mapUIDtoFlags == null) return false;
            this.Cursor = Cursors.WaitCursor;
            foreach (var kvp in m_mapUIDtoFlags)
            {
                if (CheckFlag(kvp.Value, p_test, false, false))
                {
                    var task = GetTaskFromUID(kvp.Key);
                    // Each assignment of a flagged task is deleted, from a copy of the list,
                    // since Project's collection shrinks with each deletion; unlike the date
                    // fixes, an exception here is not caught and stops the loop.
                    foreach (var assignment in task.Assignments.Cast<object>().ToList())
                        ((Microsoft.Office.Interop.MSProject.Assignment)assignment).Delete();
                }
            }
            this.Cursor = Cursors.Default;
            // Once the map exists the result is always true, whatever was deleted.
            return true;
        }

        public bool AddMissingBaselines(CheckerTest p_test)
        {
            if (m_mapUIDtoFlags == null) return false;
            this.Cursor = Cursors.WaitCursor;
            foreach (var kvp in m_mapUIDtoFlags)
            {
                if (CheckFlag(kvp.Value, p_test, false, false))
                {
                    var task = GetTaskFromUID(kvp.Key);
                    // Each flagged task gets its baseline from its current early dates, via
                    // SetBaseline.
                    SetBaseline(task);
                }
            }
            this.Cursor = Cursors.Default;
            return true;
        }

        public void SetBaseline(Microsoft.Office.Interop.MSProject.Task p_task)
        {
            // The early start and early finish go into the baseline start and baseline finish, in
            // that order, through SetBaselineStart and SetBaselineFinish.
            SetBaselineStart(p_task, p_task.EarlyStart);
            SetBaselineFinish(p_task, p_task.EarlyFinish);
        }

        public bool FixDuplicateNames(CheckerTest p_test)
        {
            if (m_mapUIDtoFlags == null) return false;
            // Both methods stay NONE unless the dialog returns OK.
            var eMethod = RenameTask.RenamingMethod.NONE;
            var eMethodChild = RenameTask.RenamingMethod.NONE;
            RenameTask.RenamingMethod eMethodParent;
            var rename = new RenameTask(p_test);
            // A cancelled dialog renames nothing and returns false.
            if (rename.ShowDialog() == DialogResult.OK)
            {
                eMethodChild = rename.m_eMethodChild;
                eMethod = rename.m_eMethod;
                var renamedDictionary = new Dictionary<string, int>();
                int nCount;
                this.Cursor = Cursors.WaitCursor;
                // The loop runs over the project's task collection rather than the map, so tasks
                // are handled in project order. For GENERATE, the earliest task in that order is
                // the one that keeps its name.
                foreach (Microsoft.Office.Interop.MSProject.Task task in m_project.Tasks)
                {
                    uint nFlags;
                    // Null entries in the task collection are skipped, as are tasks with no map
                    // entry and tasks whose flags miss the test's mask.
                    if (task != null && m_mapUIDtoFlags.TryGetValue(task.UniqueID, out nFlags) && CheckFlag(nFlags, p_test, false, false))
                    {
                        // An outline parent with UniqueID 0 marks a top-level task, which uses
                        // m_eMethod. Any nested task uses m_eMethodChild.
                        if (task.OutlineParent.UniqueID == 0)
                            eMethodParent = eMethod;
                        else
                            eMethodParent = eMethodChild;
                        // A method of NONE, or any value without a case here, leaves the name
                        // unchanged.
                        switch (eMethodParent)
                        {
                            case RenameTask.RenamingMethod.ID:
                                // For example, "Design" with ID 12 becomes "Design (12)".
                                task.Name = task.Name + " (" + task.ID.ToString() + ")";
                                break;
                            case RenameTask.RenamingMethod.UID:
                                task.Name = task.Name + " (" + task.UniqueID.ToString() + ")";
                                break;
                            case RenameTask.RenamingMethod.PARENT:
                                var newName = task.Name;
                                var summary = task.OutlineParent;
                                if (summary != null && summary.UniqueID != 0)
                                    newName = summary.Name + ":" + newName;
                                // The result is capped at 255 characters by keeping the front of
                                // the name. A 300-character name becomes "..." plus its first 252
                                // characters, 255 in all.
                                if (newName.Length > 255)
                                    newName = "..." + newName.Substring(0, 255 - 3);
                                task.Name = newName;
                                break;
                            case RenameTask.RenamingMethod.GENERATE:
                                // The first task with a given name keeps it and is recorded with
                                // 1; later ones get " (1)", " (2)" and so on, because nCount is read
                                // before the increment.
                                if (renamedDictionary.TryGetValue(task.Name, out nCount))
                                {
                                    // For three tasks named "Test", the first records 1, the
                                    // second reads 1, becomes "Test (1)" and raises the count to
                                    // 2, and the third becomes "Test (2)".
                                    renamedDictionary[task.Name]++;
                                    task.Name = task.Name + " (" + nCount.ToString() + ")";
                                }
                                else
                                {
                                    renamedDictionary.Add(task.Name, 1);
                                }
                                break;
                        }
                    }
                }
                this.Cursor = Cursors.Default;
                return true;
            }
            else
            {
                return false;
            }
        }

        //******************************** MISCELLANEOUS **********************************************************************

        private bool CheckFlag(uint p_nFlags, CheckerTest p_test, bool p_bCancelFlag, bool p_bAdjustCount)
        {
            // A test flags an entry when any bit of its mask is set in the entry's flags; with no
            // shared bit the entry is skipped.
            if ((p_nFlags & p_test.GetMask()) == 0)
                return false;
            if (p_bCancelFlag)
                p_nFlags |= ~p_test.GetMask();
            // Every caller in this file passes false for both options, so for them CheckFlag only
            // tests the mask.
            if (p_bAdjustCount)
                p_test.DecrementCount();
            return true;
        }

        private void Checker_SizeChanged(object sender, EventArgs e)
        {
            // The form layout is resized before the grid, because ResizeGrid reads the grid's
            // current width and height.
            ResizeZenvilioForm();
            ResizeGrid();
        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            ResetStandard();
        }

        private void ResetStandard()
        {
            // Column defaults are restored before Reset, which copies each test's exclusion,
            // threshold and goal text into the rows.
            CheckerTest.InitializeResetableColumns(m_sGTPoint95);
            Reset();
            m_eSortDirection = System.ComponentModel.ListSortDirection.Ascending;
            // The standard reset sorts by the first column, whereas the DCMA reset sorts by
            // ColumnSortOrder.
            dataGridView1.Sort(dataGridView1.Columns[0], m_eSortDirection);
            m_bHideUnchecked = true;
            m_bIncludeDCMANumber = false;
            m_bIncludeCIOBNumber = false;
            SetMenuCheckedItems();
            HideOrShowRows();
            // Once the settings are marked changed, the tests are rerun or their flag reset as the
            // last step.
            m_bSettingsChanged = true;
            m_config.m_bBaselineRequired = false;
            m_bRequireBaseline = false;
            RunTestsOrResetFlag();
        }

        private void buttonResetDCMA_Click(object sender, EventArgs e)
        {
            // The CIOB option is cleared here and again inside ResetDCMA, so it is off either way.
            m_bIncludeCIOBNumber = false;
            ResetDCMA();
        }

        private void ResetDCMA()
        {
            // The DCMA column defaults are loaded first so that Reset fills ColumnSortOrder from
            // each test before the grid is sorted on it.
            CheckerTest.InitializeResetableColumnsDCMA(m_sGTPoint95);
            Reset();
            m_eSortDirection = System.ComponentModel.ListSortDirection.Ascending;
            dataGridView1.Sort(ColumnSortOrder, m_eSortDirection);
            m_bHideUnchecked = true;
            m_bIncludeDCMANumber = true;
            m_bIncludeCIOBNumber = false;
            // A baseline is required in the checker only when one exists, while the config's
            // requirement is set to true whenever a config is present.
            m_bRequireBaseline = m_bBaselineExists;
            if (m_config != null)
                m_config.m_bBaselineRequired = true;
            // Unlike the standard reset, the tests run here before the menu state and row
            // visibility are updated.
            RunTestsOrResetFlag();
            SetMenuCheckedItems();
            HideOrShowRows();
        }

        private void Reset()
        {
            string sText;
            string sMissingFields = string.Empty;
            var bAnyMissingFields = false;
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                Color cellColor;
                // Rows that map to no test are left as they are.
                var test = GetTestFromRow(row.Index);
                if (test != null)
                {
                    if (test.GetExclusionString(out sText))
                        row.Cells[ColumnExclude.Index].Value = sText;
                    if (test.GetThresholdString(out sText))
                        row.Cells[ColumnThreshold.Index].Value = sText;
                    // A selected test that cannot be enabled on this form is deselected, and its
                    // name is collected for one warning shown after all rows are done.
                    if (!test.Enable(this) && test.Selected())
                    {
                        test.SetSelected(false);
                        sMissingFields += "\n\r" + test.ToString();
                        bAnyMissingFields = true;
                    }
                    row.Cells[ColumnTest.Index].Value = test.Selected();
                    row.Cells[ColumnGoal.Index].Value = test.GetGoalString();
                    row.Cells[ColumnResult.Index].Value = test.GetResultText(CheckerTest.ResultFormat.BOTH, true, out cellColor);
                    // The same colour is set for the normal and selected background, so a
                    // highlighted result cell keeps its colour.
                    row.Cells[ColumnResult.Index].Style.BackColor = cellColor;
                    row.Cells[ColumnResult.Index].Style.SelectionBackColor = cellColor;
                    row.Cells[ColumnSortOrder.Index].Value = test.GetSortOrder();
                }
            }
            if (bAnyMissingFields)
                MessageBox.Show("The following tests were deselected because required data is either not available or not configured:\n\r" + sMissingFields, "Warning");
        }

        private void HideUncheckedRows()
        {
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                // Only an explicit false in the test cell hides a row; a null or non-bool value
                // leaves it visible. dataGridView2 must have a row at every index of
                // dataGridView1.
                row.Visible = !(row.Cells[ColumnTest.Index].Value is bool) || (bool)row.Cells[ColumnTest.Index].Value;
                dataGridView2.Rows[row.Index].Visible = !(row.Cells[ColumnTest.Index].Value is bool) || (bool)row.Cells[ColumnTest.Index].Value;
            }
            SetLineNumbers();
        }

        private void ShowAllRows()
        {
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                row.Visible = true;
                dataGridView2.Rows[row.Index].Visible = true;
            }
            SetLineNumbers();
        }

        private void SetLineNumbers()
        {
            // Visible rows of dataGridView2 are numbered 1, 2, 3 and so on in display order, and
            // hidden rows keep whatever number they had before.
            int line = 1;
            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                if (row.Visible)
                {
                    row.Cells[ColumnLine.Index].Value = line++;
                }
            }
        }

        private void Checker_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The flag records that the form has closed.
            m_bIsClosed = true;
        }

        protected override void AddZenvilioControls()
        {
            AddGeneral(this.labelStatusDate, 1.0, 0.0, 0.0, 0.0);
            AddGeneral(this.dateTimePickerStatus, 1.0, 0.0, 0.0, 0.0);
            AddGeneral(this.textBox1, 1.0, 0.0, 0.0, 0.0);
            // Of the controls here, only dataGridView1 gets a nonzero third factor.
            AddGeneral(this.dataGridView1, 0.0, 0.0, 1.0, 1.0);
            AddGeneral(this.richTextBox1, 0.0, 1.0, 0.0, 0.0);
            AddGeneral(this.dataGridView2, 0.0, 0.0, 0.0, 1.0);
        }

        // Only the condition column is stretched.

        private void ResizeGrid()
        {
            try
            {
                var otherColumnsWidth = 0;
                var conditionColumnWidth = 0;
                // The total starts with the header height and adds only visible rows, to tell
                // whether a vertical scrollbar will appear.
                var totalVisibleHeight = dataGridView1.ColumnHeadersHeight;
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                    if (dataGridView1.Rows[i].Visible)
                        totalVisibleHeight += dataGridView1.Rows[i].Height;

                var border = 2;
                // When the visible rows are taller than the grid, 17 extra pixels are reserved for
                // the scrollbar. For a grid 800 wide with 500 in other visible columns, the
                // condition column gets 800 - 2 - 500 = 298 without a scrollbar, or 281 with one.
                if (totalVisibleHeight > dataGridView1.Height)
                    border += 17;
                for (int i = 0; i < dataGridView1.Columns.Count; i++)
                {
                    if (dataGridView1.Columns[i].Visible)
                    {
                        if (i == ColumnCondition.Index)
                            conditionColumnWidth += dataGridView1.Columns[i].Width;
                        else
                            otherColumnsWidth += dataGridView1.Columns[i].Width;
                    }
                }

                // The condition column takes whatever width the other visible columns leave over.
                var newWidth = dataGridView1.Width - border - otherColumnsWidth;
                dataGridView1.Columns[ColumnCondition.Index].Width = newWidth;
            }
            catch (Exception e)
            {
                // Any failure is shown in a message titled "Resize Grid" instead of leaving the
                // SizeChanged handler.
                TopLevelObject.ShowMessage(e.Message, "Resize Grid");
            }
        }

        private void dataGridView1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A key pressed while the threshold column is current marks the results as out of
            // date, and the controls are then re-enabled or disabled to match.
            if (dataGridView1.CurrentCell != null && dataGridView1.CurrentCell.ColumnIndex == ColumnThreshold.Index)
            {
                m_bTestCurrent = false;
                EnableControls();
            }
        }

    }
}
