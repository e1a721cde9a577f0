/*
 * Links the inspection grid of the partial Checker form to Microsoft Project: it reads task flag
 * fields, builds and applies a flag filter, and reacts to edits in the grid's threshold,
 * exclusion, goal and selection columns. Grid edits arrive through dataGridView1_CellValueChanged,
 * which blocks re-entry with m_bSuppressChangeActions, sends each column to its handler and
 * records a rejected edit in m_bCommitError. Handlers that accept a change call InvalidateTest,
 * which blanks the affected results and either reruns them or reinitializes them, depending on
 * m_bAutoRun. m_sLastCellValue is shared state: it is the value restored when a threshold edit is
 * rejected and the value that unchanged exclusion and goal edits are compared against. Clicks open
 * the detail dialog, and the SetAll and RemoveAll methods apply bulk edits to every task that
 * m_mapUIDtoFlags marks for a given test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using MSProjectAPI = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public partial class Checker : ZenvilioForm
    {
        //********************************************************
        //  Flags
        //********************************************************

        private bool GetFlag(MSProjectAPI.Task p_task, MSProjectAPI.PjField p_pjFlagField)
        {
            // Maps the field constant to the matching Flag1 to Flag20 property of the task. Any
            // other field falls out of the switch and yields false. An exception from reading the
            // property is shown in a message box and also yields false, so false can mean an unset
            // flag, an unsupported field or a failed read.
            try {
                switch (p_pjFlagField)
                {
                    case MSProjectAPI.PjField.pjTaskFlag1: return p_task.Flag1;
                    case MSProjectAPI.PjField.pjTaskFlag2: return p_task.Flag2;
                    case MSProjectAPI.PjField.pjTaskFlag3: return p_task.Flag3;
                    case MSProjectAPI.PjField.pjTaskFlag4: return p_task.Flag4;
                    case MSProjectAPI.PjField.pjTaskFlag5: return p_task.Flag5;
                    case MSProjectAPI.PjField.pjTaskFlag6: return p_task.Flag6;
                    case MSProjectAPI.PjField.pjTaskFlag7: return p_task.Flag7;
                    case MSProjectAPI.PjField.pjTaskFlag8: return p_task.Flag8;
                    case MSProjectAPI.PjField.pjTaskFlag9: return p_task.Flag9;
                    case MSProjectAPI.PjField.pjTaskFlag10: return p_task.Flag10;
                    case MSProjectAPI.PjField.pjTaskFlag11: return p_task.Flag11;
                    case MSProjectAPI.PjField.pjTaskFlag12: return p_task.Flag12;
                    case MSProjectAPI.PjField.pjTaskFlag13: return p_task.Flag13;
                    case MSProjectAPI.PjField.pjTaskFlag14: return p_task.Flag14;
                    case MSProjectAPI.PjField.pjTaskFlag15: return p_task.Flag15;
                    case MSProjectAPI.PjField.pjTaskFlag16: return p_task.Flag16;
                    case MSProjectAPI.PjField.pjTaskFlag17: return p_task.Flag17;
                    case MSProjectAPI.PjField.pjTaskFlag18: return p_task.Flag18;
                    case MSProjectAPI.PjField.pjTaskFlag19: return p_task.Flag19;
                    case MSProjectAPI.PjField.pjTaskFlag20: return p_task.Flag20;
                }
            }
            catch (Exception ex)
            {
                TopLevelObject.ShowMessage(ex.Message, "Set flag");
            }
            return false;
        }

        /// <summary>
        /// Creates or overwrites a task filter named "Zenvilio SI" with one condition: flag field
        /// equals yes. The words for "equals" and "yes" start as the stored local words. The loop
        /// repeats only when a step throws, which happens when the words do not match what Project
        /// accepts. In that case the user may enter other words and the whole block is retried.
        /// Cancel leaves the method without setting m_bFilterSet. A field value that is zero or
        /// below skips the loop, so nothing happens.
        /// </summary>
        private void SetFilter(Boolean p_bHighlight, MSProjectAPI.PjField p_pjFlagField)
        {
            MSProjectAPI.Application oApp = TopLevelObject.GetApplication();
            string sEq = TopLevelObject.localFilterEquals;
            string sYes = TopLevelObject.localFilterYes;
            while (p_pjFlagField > 0)
            {
                string sName = string.Empty;
                try {
                    // The filter is built on the name Project reports for the field at this point,
                    // before the field is renamed below.
                    sName = TopLevelObject.GetApplication().FieldConstantToFieldName(p_pjFlagField);
                    // FilterApply's second argument chooses between highlighting matching tasks
                    // and hiding the rest.
                    if (oApp.FilterEdit("Zenvilio SI", true, true, true, false, Missing.Value, sName, Missing.Value, sEq, sYes, Missing.Value, true, true))
                    {
                        oApp.FilterApply("Zenvilio SI", p_bHighlight);
                    }
                    // The out parameter overwrites sName with the "Schedule Inspector Flag N"
                    // label, and the flag field is renamed to that label.
                    oApp.CustomFieldRename(GetCustomFieldEnum(p_pjFlagField, out sName), sName);
                    // Only words that just succeeded reach this line, so the stored words are
                    // always ones that worked.
                    TopLevelObject.SetFilterText(sEq, sYes);
                    m_bFilterSet = true;
                }
                catch (Exception)
                {
                    // The dialog opens with the words that just failed, so the user edits them
                    // rather than starting over.
                    FilterLanguageDialog oDialog = new FilterLanguageDialog();
                    oDialog.m_textEquals = sEq;
                    oDialog.m_textYes = sYes;
                    if (oDialog.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }
                    sEq = oDialog.m_textEquals;
                    sYes = oDialog.m_textYes;
                    // Retries filter creation, apply and rename with the new words.
                    continue;
                }
                // Reached only after every step succeeded.
                break;
            }
        }
        private void CancelFilter()
        {
            try
            {
                // Failures are ignored, and m_bFilterSet then keeps its previous value.
                TopLevelObject.GetApplication().FilterClear();
                m_bFilterSet = false;
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Converts a flag field constant into its custom-field constant and builds the display
        /// label. For example, pjTaskFlag7 returns pjCustomTaskFlag7 and sets s to "Schedule
        /// Inspector Flag 7".
        /// </summary>
        private MSProjectAPI.PjCustomField GetCustomFieldEnum(MSProjectAPI.PjField e, out string s)
        {
            s = "Schedule Inspector Flag ";
            switch (e)
            {
                case MSProjectAPI.PjField.pjTaskFlag1: s += "1"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag1;
                case MSProjectAPI.PjField.pjTaskFlag2: s += "2"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag2;
                case MSProjectAPI.PjField.pjTaskFlag3: s += "3"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag3;
                case MSProjectAPI.PjField.pjTaskFlag4: s += "4"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag4;
                case MSProjectAPI.PjField.pjTaskFlag5: s += "5"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag5;
                case MSProjectAPI.PjField.pjTaskFlag6: s += "6"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag6;
                case MSProjectAPI.PjField.pjTaskFlag7: s += "7"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag7;
                case MSProjectAPI.PjField.pjTaskFlag8: s += "8"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag8;
                case MSProjectAPI.PjField.pjTaskFlag9: s += "9"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag9;
                case MSProjectAPI.PjField.pjTaskFlag10: s += "10"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag10;
                case MSProjectAPI.PjField.pjTaskFlag11: s += "11"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag11;
                case MSProjectAPI.PjField.pjTaskFlag12: s += "12"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag12;
                case MSProjectAPI.PjField.pjTaskFlag13: s += "13"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag13;
                case MSProjectAPI.PjField.pjTaskFlag14: s += "14"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag14;
                case MSProjectAPI.PjField.pjTaskFlag15: s += "15"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag15;
                case MSProjectAPI.PjField.pjTaskFlag16: s += "16"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag16;
                case MSProjectAPI.PjField.pjTaskFlag17: s += "17"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag17;
                case MSProjectAPI.PjField.pjTaskFlag18: s += "18"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag18;
                case MSProjectAPI.PjField.pjTaskFlag19: s += "19"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag19;
                case MSProjectAPI.PjField.pjTaskFlag20: s += "20"; return MSProjectAPI.PjCustomField.pjCustomTaskFlag20;
            }
            // Any field other than Flag1 to Flag20 returns -1 cast to the enum, and s keeps the
            // base text with no number.
            return (MSProjectAPI.PjCustomField)(-1);
        }

        //********************************************************
        //  Checkbox or value-changed events
        //********************************************************

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Handlers write back into cells, which raises this event again. The flag stops those
            // writes from being treated as new user edits.
            if (m_bSuppressChangeActions)
            {
                return;
            }
            m_bSuppressChangeActions = true;
            // Reset on each edit. An edit in any other column leaves it false, so the settings
            // still count as changed.
            m_bCommitError = false;
            if (e.ColumnIndex == ColumnThreshold.Index)
            {
                m_bCommitError = !ThresholdCellChanged(e.RowIndex);
            }
            else if (e.ColumnIndex == ColumnExclude.Index)
            {
                m_bCommitError = !ExclusionCellChanged(e.RowIndex);
            }
            else if (e.ColumnIndex == ColumnGoal.Index)
            {
                m_bCommitError = !GoalCellChanged(e.RowIndex);
            }
            if (!m_bCommitError)
            {
                m_bSettingsChanged = true;
            }
            m_bSuppressChangeActions = false;
            // Called after the guard is cleared, so that changes EnableControls makes are not
            // blocked.
            EnableControls();
        }
        /// <summary>
        /// Applies an exclusion value from code. It first saves the cell's old string (empty if the
        /// cell held no string) as m_sLastCellValue, so ExclusionCellChanged can tell whether
        /// anything really changed.
        /// </summary>
        private void ChangeExclusionCell(int p_nRow, string p_sNewValue)
        {
            m_sLastCellValue = string.Empty;
            DataGridViewRow row = dataGridView1.Rows[p_nRow];
            if (row.Cells[ColumnExclude.Index].Value is string) { m_sLastCellValue = (string)row.Cells[ColumnExclude.Index].Value; }
            row.Cells[ColumnExclude.Index].Value = p_sNewValue;
            ExclusionCellChanged(p_nRow);
        }
        /// <summary>
        /// Required exclusion characters can never be removed. Any that are missing are added to
        /// the end in their required order. For example, a value of "A" with required "AB" becomes
        /// "AB". The method always returns true, so exclusion edits are never reported as errors.
        /// </summary>
        private bool ExclusionCellChanged(int p_nRow)
        {
            DataGridViewCell gridCell = dataGridView1.Rows[p_nRow].Cells[ColumnExclude.Index];
            Object cellValue = gridCell.Value;
            string strNewValue = string.Empty;
            if (cellValue is string) { strNewValue = (string)cellValue; }
            CheckerTest test = GetTestObject(p_nRow);
            char[] cRequired = test.RequiredExclusions().ToCharArray();
            for (int i = 0; i < cRequired.Length; i++)
            {
                if (!strNewValue.Contains(cRequired[i]))
                {
                    strNewValue += cRequired[i].ToString();
                }
            }
            // The cell is rewritten even when nothing was added, so it always holds a string.
            gridCell.Value = strNewValue;
            if (strNewValue != m_sLastCellValue)
            {
                if (test != null)
                {
                    // Results are invalidated only when the test reports that its exclusions
                    // actually changed.
                    if (test.SetExclusions(strNewValue))
                    {
                        InvalidateTest(p_nRow);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Works only when the Condition cell holds a CheckerTest. Tests that are not selected are
        /// left as they are.
        /// </summary>
        private void InvalidateTest(int p_nRow)
        {
            Object cellValue = dataGridView1.Rows[p_nRow].Cells[ColumnCondition.Index].Value;
            if (cellValue is CheckerTest)
            {
                CheckerTest test = (CheckerTest)cellValue;
                if (test.Selected())
                {
                    List<CheckerTest> list = new List<CheckerTest>();
                    list.Add(test);
                    InvalidateTests(list);
                }
            }
        }
        /// <summary>
        /// Walks the test enum from SUMMARY_RELS up to value 30. It collects each selected test
        /// that CheckTest matches against the mask, then invalidates them all in one pass.
        /// </summary>
        private void InvalidateTests(UInt32 p_uTestMask)
        {
            List<CheckerTest> list = new List<CheckerTest>();
            for (CheckerTest.Tests testEnum = CheckerTest.Tests.SUMMARY_RELS; (int)testEnum < 31; testEnum++)
            {
                if (CheckerTest.IsTestSelected(testEnum))
                {
                    if (CheckerTest.CheckTest(p_uTestMask, testEnum))
                    {
                        list.Add(CheckerTest.GetTestObject(testEnum));
                    }
                }
            }
            InvalidateTests(list);
        }
        private void InvalidateTests(List<CheckerTest> p_listTests)
        {
            // Old results are blanked first, so stale output is never shown next to changed
            // settings.
            BlankOutResults(p_listTests);
            if (m_bAutoRun)
            {
                RunTests(p_listTests);
            }
            else
            {
                Initialize(p_listTests);
            }
        }
        /// <summary>
        /// Same walk as the mask version, but it picks selected tests that report they depend on
        /// the status date.
        /// </summary>
        private void InvalidateStatusDateTests()
        {
            List<CheckerTest> list = new List<CheckerTest>();
            for (CheckerTest.Tests testEnum = CheckerTest.Tests.SUMMARY_RELS; (int)testEnum < 31; testEnum++)
            {
                if (CheckerTest.IsTestSelected(testEnum))
                {
                    if (CheckerTest.GetTestObject(testEnum).UsesStatusDate())
                    {
                        list.Add(CheckerTest.GetTestObject(testEnum));
                    }
                }
            }
            InvalidateTests(list);
        }
        /// <summary>
        /// Threshold edits follow one of two paths. The predecessor and successor count tests take
        /// a plain integer. All other tests take a duration, which is parsed into an integer and
        /// written back in local short format. Any rejection restores m_sLastCellValue and returns
        /// false, which makes the caller set m_bCommitError.
        /// </summary>
        private bool ThresholdCellChanged(int p_nRow)
        {
            DataGridViewCell gridCell = dataGridView1.Rows[p_nRow].Cells[ColumnThreshold.Index];
            CheckerTest test = GetTestFromRow(p_nRow);
            if (test is TestManyPreds || test is TestManySuccs)
            {
                Object cellValue = gridCell.Value;
                int nThreshold = 0;
                try
                {
                    // An empty cell means a threshold of zero. A string goes through int.Parse, so
                    // text such as "abc" throws and reaches the "Invalid value" branch.
                    if (cellValue == null) { nThreshold = 0; }
                    else if (cellValue is int) { nThreshold = (int)cellValue; }
                    else if (cellValue is string) { nThreshold = int.Parse((string)cellValue); }
                    else
                    {
                        // Reached when the cell holds neither null, int nor string.
                        MessageBox.Show("Invalid numeric format");
                        gridCell.Value = m_sLastCellValue;
                        return false;
                    }
                    if (test != null)
                    {
                        if (test.SetThreshold(nThreshold))
                        {
                            InvalidateTest(p_nRow);
                        }
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid value");
                    gridCell.Value = m_sLastCellValue;
                    return false;
                }
            }
            else
            {
                int nThreshold;
                if (!Duration.CheckDurationCell(gridCell, out nThreshold))
                {
                    gridCell.Value = m_sLastCellValue;
                    return false;
                }
                // Ends the edit before the cell is overwritten with formatted text, so the typed
                // text does not replace it.
                dataGridView1.EndEdit();
                gridCell.Value = Duration.DurationToLocalShortString(nThreshold);
                if (test != null)
                {
                    // Invalidates only when SetThreshold reports a change. Reformatting alone,
                    // such as "1 day" to "1d", reruns nothing.
                    if (test.SetThreshold(nThreshold))
                    {
                        InvalidateTest(p_nRow);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Mirrors ChangeExclusionCell: it saves the old goal string first, so an unchanged value
        /// can be detected.
        /// </summary>
        private void ChangeGoalCell(int p_nRow, string p_sNewValue)
        {
            m_sLastCellValue = string.Empty;
            DataGridViewCell gridCell = dataGridView1.Rows[p_nRow].Cells[ColumnGoal.Index];
            if (gridCell.Value is string) { m_sLastCellValue = (string)gridCell.Value; }
            gridCell.Value = p_sNewValue;
            GoalCellChanged(p_nRow);
        }
        /// <summary>
        /// Returns false only when the row has no test. Otherwise it accepts the edit, but the cell
        /// always ends up showing the test's own goal string, which either normalizes the text or
        /// reverts a goal the test rejected.
        /// </summary>
        private bool GoalCellChanged(int p_nRow)
        {
            DataGridViewCell gridCell = dataGridView1.Rows[p_nRow].Cells[ColumnGoal.Index];
            CheckerTest test = GetTestFromRow(p_nRow);
            if (test == null) { return false; }
            Object objCell = gridCell.Value;
            // A cell that does not hold a string always proceeds, and its value reaches SetGoal as
            // null.
            if (!(objCell is string) || (string)objCell != m_sLastCellValue)
            {
                if (test.SetGoal((string)objCell))
                {
                    Color color;
                    // Only the colour is used. Changing the goal can change the result's colour
                    // without rerunning the test, so the text is discarded.
                    test.GetResultText(CheckerTest.ResultFormat.BOTH, true, out color);
                    dataGridView1.Rows[p_nRow].Cells[ColumnResult.Index].Style.BackColor = color;
                    // The selection colour is set as well, so the result colour stays visible
                    // while the row is selected.
                    dataGridView1.Rows[p_nRow].Cells[ColumnResult.Index].Style.SelectionBackColor = color;
                    dataGridView1.EndEdit();
                }
                dataGridView1.Rows[p_nRow].Cells[ColumnGoal.Index].Value = test.GetGoalString();
            }
            return true;
        }
        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (m_bSuppressChangeActions)
            {
                return;
            }
            // A row index below zero means a header was clicked.
            if (e.RowIndex < 0)
            {
                return;
            }
            if (e.ColumnIndex == ColumnResult.Index)
            {
                ShowDetailDialog(e.RowIndex);
            }
        }
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (m_bSuppressChangeActions)
            {
                return;
            }
            if (e.RowIndex < 0)
            {
                return;
            }
            if (e.ColumnIndex == ColumnMore.Index)
            {
                ShowDetailDialog(e.RowIndex);
            }
            else if (e.ColumnIndex == ColumnTest.Index)
            {
                // Passes false because the click has already changed the checkbox. ToggleCheckBox
                // reads the committed value after EndEdit.
                ToggleCheckBox(e.RowIndex, false);
            }
        }

        /// <summary>
        /// When p_bToggleControl is true the method flips the checkbox itself. Otherwise it uses
        /// the cell's current value. Read-only rows are ignored.
        /// </summary>
        private void ToggleCheckBox(int p_nRow, bool p_bToggleControl)
        {
            DataGridViewCell gridCell = dataGridView1.Rows[p_nRow].Cells[ColumnTest.Index];
            if (gridCell.ReadOnly) { return; }
            dataGridView1.EndEdit();
            bool bChecked = gridCell.Value is Boolean && (bool)gridCell.Value == true;
            if (p_bToggleControl)
            {
                bChecked = !bChecked;
                gridCell.Value = bChecked;
            }
            CheckerTest test = GetTestFromRow(p_nRow);
            test.SetSelected(bChecked);
            // Checking a test that is not current marks the results as not current.
            if (bChecked) { if (!test.GetCurrent()) m_bTestCurrent = false; }
            bool bReRun = false;
            // Counts consecutive toggles that end in the same state. For example, checking row 3
            // after an uncheck sets the count to 1, and then checking row 5 makes it 2 and
            // triggers the prompt. A third check in a row makes 3, so the prompt appears once per
            // run.
            if (bChecked == m_bLastCheckboxValue) m_nCheckboxCount++;
            else m_nCheckboxCount = 1;
            if (m_nCheckboxCount == 2)
            {
                if (MessageBox.Show((bChecked ? "Select" : "Deselect") + " all tests?", string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    bReRun = true;
                    foreach (DataGridViewRow row in dataGridView1.Rows)
                    {
                        gridCell = row.Cells[ColumnTest.Index];
                        if (!gridCell.ReadOnly)
                        {
                            gridCell.Value = bChecked;
                            test = GetTestFromRow(row.Index);
                            test.SetSelected(bChecked);
                        }
                    }
                    // After all tests are deselected with unchecked rows hidden, hiding is
                    // switched off and every row's visibility is updated again.
                    if (!bChecked && m_bHideUnchecked)
                    {
                        hideUncheckedTestsToolStripMenuItem.Checked = false;
                        m_bHideUnchecked = false;
                        HideOrShowRows();
                    }
                }
            }
            if (bReRun)
            {
                // A bulk change reruns through RunTestsOrResetFlag instead of invalidating row by
                // row.
                RunTestsOrResetFlag();
            }
            else
            {
                InvalidateTest(p_nRow);
                HideOrShowRow(p_nRow);
            }
            // Stored after each toggle for the next call's comparison.
            m_bLastCheckboxValue = bChecked;
            EnableControls();
        }
        /// <summary>
        /// With results, builds the detail dialog under a wait cursor from the project tasks, the
        /// UID-to-flags map and this test's mask. Without results, it opens the help topic named
        /// after the test's enum value in lower case.
        /// </summary>
        private void ShowDetailDialog(int p_nRow)
        {
            CheckerTest test = GetTestObject(p_nRow);
            if (HasTestResults(p_nRow))
            {
                SIDetail oDetail = new SIDetail(this, test, m_listRedundant, m_riskAnalysisObject, m_project);
                this.Cursor = Cursors.WaitCursor;
                oDetail.Populate(m_project.Tasks, m_mapUIDtoFlags, test.GetMask());
                oDetail.PopulateFlagFieldComboBox(m_config);
                oDetail.AddDetail(test.GetDetailHeader(), test.GetDetailWidth());
                oDetail.ResizeGrid();
                this.Cursor = Cursors.Default;
                if (oDetail.ShowDialog() == DialogResult.OK)
                {
                    // OK reruns the union of the retest bits the dialog reports and those the test
                    // itself declares.
                    UInt32 uRetestMask = oDetail.GetRetestMask() | test.GetRetestMask();
                    InvalidateTests(uRetestMask);
                }
                // The flag field chosen in the dialog is kept even if the dialog was cancelled,
                // but only if it is a flag field.
                if (oDetail.m_cfFlagField != null && oDetail.m_cfFlagField.IsFlag())
                {
                    m_config.m_cfFlagField = oDetail.m_cfFlagField;
                }
            }
            else
            {
                    FakeHelp.ShowFormHelp(test.GetEnum().ToString().ToLower());
            }
        }

        /// <summary>
        /// For each task UID whose stored flags CheckFlag matches against the test, the task is
        /// switched to automatic scheduling. Returns false without any change when no flag map
        /// exists yet.
        /// </summary>
        public bool SetAllAutomatic(CheckerTest p_test)
        {
            if (m_mapUIDtoFlags == null) return false;
            this.Cursor = Cursors.WaitCursor;
            foreach (KeyValuePair<int, UInt32> data in m_mapUIDtoFlags)
            {
                if (CheckFlag(data.Value, p_test, false, false))
                {
                    SetManual(GetTaskFromUID(data.Key), false);
                }
            }
            this.Cursor = Cursors.Default;
            return true;
        }
        /// <summary>
        /// Same walk as SetAllAutomatic, but each matching task is made active.
        /// </summary>
        public bool SetAllActive(CheckerTest p_test)
        {
            if (m_mapUIDtoFlags == null) return false;
            this.Cursor = Cursors.WaitCursor;
            foreach (KeyValuePair<int, UInt32> data in m_mapUIDtoFlags)
            {
                if (CheckFlag(data.Value, p_test, false, false))
                {
                    SetActive(GetTaskFromUID(data.Key), true);
                }
            }
            this.Cursor = Cursors.Default;
            return true;
        }
        /// <summary>
        /// Each matching task's constraint is reset to As Soon As Possible, and its deadline is
        /// cleared by writing the local not-available text.
        /// </summary>
        public bool RemoveAllConstraints(CheckerTest p_test)
        {
            if (m_mapUIDtoFlags == null) return false;
            this.Cursor = Cursors.WaitCursor;
            foreach (KeyValuePair<int, UInt32> data in m_mapUIDtoFlags)
            {
                if (CheckFlag(data.Value, p_test, false, false))
                {
                    GetTaskFromUID(data.Key).ConstraintType = MSProjectAPI.PjConstraint.pjASAP;
                    GetTaskFromUID(data.Key).Deadline = MSPDataAccess.NotAvailableStringLocal;
                }
            }
            this.Cursor = Cursors.Default;
            return true;
        }
    }
}
