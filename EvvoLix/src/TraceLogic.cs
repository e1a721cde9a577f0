using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Office.Interop.MSProject;
using Microsoft.Win32;

namespace EvvoLix
{
    /// <summary>
    /// This dialog traces predecessor and successor chains from one non-summary task. It marks the
    /// traced tasks in a chosen NumberN field (1 = predecessor, 2 = start task, 3 = successor),
    /// optionally lists them in a results window, and keeps its options in the registry.
    /// </summary>
    public class TraceLogic : Form
    {
        RegistryKey rk = Registry.CurrentUser;
        /// <summary>
        /// This maps a "project.ID" key to the task's position in ArrDone. It is filled in
        /// TraceLogicFrom, and tasks of other projects are added as the trace reaches them.
        /// </summary>
        public Dictionary<string, int> IndexMap = new Dictionary<string, int>();

        public bool bBlankLineDone;
        public bool bFirstTask;
        public int iDepth;
        public Project m_project;
        public Projects m_projects;
        public int iTotalTasks;
        /// <summary>
        /// This holds one visited flag per task, indexed through IndexMap. It is sized in
        /// TraceLogicFrom, grows with IndexMap and is cleared between the predecessor and
        /// successor passes.
        /// </summary>
        private bool[] ArrDone;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox comboboxTraceFrom;
        private System.Windows.Forms.Label TargetTask;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxPredecessors;
        private System.Windows.Forms.CheckBox checkBoxSuccessors;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numericStepsToTrace;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.ComboBox comboBoxResultField;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox checkBoxDisplayTrace;
        private System.Windows.Forms.CheckBox checkBoxDrivingPathOnly;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBoxTraceSummaryLogic;
        private System.Windows.Forms.ToolTip toolTip1;

        #region Dialog Constructor
        /// <summary>
        /// Constructor: Inializes the "Trace Logic" window
        /// </summary>
        /// <param name="p_project"></param>
        public TraceLogic(Project p_project)
        {
            m_project = p_project;
            // Linked tasks are resolved through this collection by project name, so tasks in other
            // open projects can be followed.
            m_projects = TopLevelObject.GetApplication().Projects;

            InitializeComponent();

            // This must run after InitializeComponent, because it writes into the controls created
            // there.
            PopulateControls();
        }
        #endregion

        #region Dialog Controls Methods
        /// <summary>
        /// Populate the GUI Controls with values either from the saved registry setting or from defaults.
        /// </summary>
        private void PopulateControls()
        {
            int nTraceFromTask = 0;
            int nResultField = 0;
            int nStepsToTrace = 0;
            bool bPred = true;
            bool bSucc = true;
            bool bTrace = true;
            bool bDriving = false;
            bool bSummary = false;
            string sValue = string.Empty;

            try
            {
                RegistryKey oKey = rk.OpenSubKey(TopLevelObject.s_sRegistryAddInName, true);
                if (oKey != null)
                {
                    Object o = oKey.GetValue("TraceLogic");
                    oKey.Close();
                    // The stored format is "V1,uid,pred,succ,steps,display,field,driving,summary,"
                    // as written by SaveSettings. Any value without the V1 prefix is ignored and
                    // the defaults stay.
                    if ((o is String) && (((string)o).StartsWith("V1,")))
                    {
                        string[] sTraceSettings = ((string)o).Split(',');
                        // A short or malformed value keeps whatever was parsed before the failure
                        // and the defaults for the rest.
                        try
                        {
                            nTraceFromTask = int.Parse(sTraceSettings[1]);
                            bPred = (sTraceSettings[2] == "YES");
                            bSucc = (sTraceSettings[3] == "YES");
                            nStepsToTrace = int.Parse(sTraceSettings[4]);
                            bTrace = (sTraceSettings[5] == "YES");
                            nResultField = int.Parse(sTraceSettings[6]);
                            bDriving = (sTraceSettings[7] == "YES");
                            bSummary = (sTraceSettings[8] == "YES");
                        }
                        catch { }
                    }
                }
                // A UniqueID of 0 means no saved task, so the task under the active cell is used.
                // If there is no such task, the outer catch leaves 0 and the combo falls back to
                // its first item.
                if (nTraceFromTask == 0)
                {
                    nTraceFromTask = TopLevelObject.GetApplication().ActiveCell.Task.UniqueID;
                }
            }
            catch { }

            PopulateTraceFromTaskComboBox(nTraceFromTask);
            PopulateResultFieldComboBox(nResultField);

            checkBoxPredecessors.Checked = bPred;
            checkBoxSuccessors.Checked = bSucc;
            numericStepsToTrace.Value = nStepsToTrace;
            checkBoxDisplayTrace.Checked = bTrace;
            checkBoxDrivingPathOnly.Checked = bDriving;
            checkBoxTraceSummaryLogic.Checked = bSummary;
        }

        /// <summary>
        /// Go through all tasks in the project and add the non-summary tasks to the "Trace From Task" combo box.
        /// Also set the combo box index of the "Trace From Task" to the Task to be traced.
        /// </summary>
        /// <param name="p_nTaskUID">the Unique ID of the Task to be traced.</param>
        private void PopulateTraceFromTaskComboBox(int p_nTaskUID)
        {
            int nSelectedIndex = 0;
            int nItem = 0;
            comboboxTraceFrom.Items.Clear();

            foreach (Task t in m_project.Tasks)
            {
                if ((t != null) && (!t.Summary))
                {
                    nItem = comboboxTraceFrom.Items.Add(new ListBoxTask(t));
                    // A UniqueID of 0 or less means no preference, so the first item stays
                    // selected.
                    if ((p_nTaskUID > 0) && (p_nTaskUID == t.UniqueID))
                    {
                        nSelectedIndex = nItem;
                    }
                }
            }
            // With no task to list there is nothing to trace from, so OK stays disabled.
            buttonOK.Enabled = (comboboxTraceFrom.Items.Count > 0);
            if (!buttonOK.Enabled)
            {
                return;
            }
            // After Items.Clear the index is -1, so this assignment always raises
            // SelectedIndexChanged, which sets the Enabled state of the direction check boxes.
            comboboxTraceFrom.SelectedIndex = nSelectedIndex;
            if (comboboxTraceFrom.SelectedIndex < 0)
            {
                comboboxTraceFrom.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Build the drop-down list of Custom Result Fields that the user can use.
        /// </summary>
        /// <param name="p_nNumberField">the currently selected Custom Field number.</param>
        private void PopulateResultFieldComboBox(int p_nNumberField)
        {
            comboBoxResultField.Items.Clear();
            AddNumberFields(comboBoxResultField);
            // Index 0 is "(None)" and index k is Number k, so the combo index is also the field
            // number. SaveSettings writes index + 1 and this subtracts 1. For example, Number5 is
            // index 5, saved as "6", and restored as index 5. A missing setting gives -1, which
            // the check below turns into "(None)".
            comboBoxResultField.SelectedIndex = p_nNumberField - 1;
            if (comboBoxResultField.SelectedIndex < 0)
            {
                comboBoxResultField.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Add the list of Number fields to the specified combo box
        /// </summary>
        /// <param name="p_combo">ComboBox to populate</param>
        private void AddNumberFields(ComboBox p_combo)
        {
            // "(None)" must stay first so that combo index k matches Number k in SetNumericField.
            p_combo.Items.Add("(None)");
            string[] possibleNames = GetPossibleNumberFieldNames();
            for (int i = 0; i < possibleNames.Length; i++)
            {
                p_combo.Items.Add(possibleNames[i]);
            }
        }

        /// <summary>
        /// Returns a string array of Custom Field names
        /// </summary>
        /// <returns>string array of Custom Field names.</returns>
        public static string[] GetPossibleNumberFieldNames()
        {
            // The 20 names match the 20 cases handled in SetNumericField.
            string[] CustomFieldNames = new string[20];
            for (int i = 0; i < 20; i++)
            {
                CustomFieldNames[i] = TraceLogic.GetNumberFieldMSPString(i + 1);
            }
            return CustomFieldNames;
        }

        /// <summary>
        /// Converts the Custom Field number to an MSP database column string.
        /// </summary>
        /// <param name="p_nIndex">Custom Field number (1 - 20).</param>
        /// <returns>Custom Field string (e.g. Number1, Number20).</returns>
        public static string GetNumberFieldMSPString(int p_nIndex)
        {
            return "Number" + p_nIndex.ToString();
        }
        #endregion

        #region GUI Event Handlers
        /// <summary>
        /// Dis/Enable available options for Predecessor and Successor tracing
        /// based on selected TraceFromTask
        /// </summary>
        /// <param name="sender">selected task</param>
        /// <param name="e"></param>
        private void comboboxTraceFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // TraceLogicFrom traces a direction only if its box is both enabled and checked. A
            // task with no links in one direction therefore skips it, even when the saved setting
            // had the box checked.
            int nUID = ((ListBoxTask)comboboxTraceFrom.SelectedItem).m_nUniqueID;
            Task t = CheckerTest.s_checker.GetTaskFromUID(nUID);
            Tasks preds = t.PredecessorTasks;
            Tasks succs = t.SuccessorTasks;
            checkBoxPredecessors.Enabled = (preds.Count > 0);
            checkBoxSuccessors.Enabled = (succs.Count > 0);
        }

        /// <summary>
        /// Button Cancel clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Button Help clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            FakeHelp.ShowFormHelp(this.Name);
        }

        /// <summary>
        /// Button OK clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            int nUID = ((ListBoxTask)comboboxTraceFrom.SelectedItem).m_nUniqueID;
            Task oTraceFromTask = ((ListBoxTask)comboboxTraceFrom.SelectedItem).GetTask();

            // Settings are saved before tracing, so the choices are kept even if the trace stops
            // part-way.
            SaveSettings(oTraceFromTask.UniqueID);

            TraceLogicFrom(oTraceFromTask);

            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion

        #region Trace Logic Methods
        /// <summary>
        /// Trace task links from a specifed Task based on the window options.
        /// </summary>
        /// <param name="p_TraceFromTask">The Orginal Task</param>
        private void TraceLogicFrom(Task p_TraceFromTask)
        {
            // This vertical-tab character is placed wherever a line break is wanted in the result
            // text.
            string sLineBreak = "\u000B";
            _MSProject MSPApp = TopLevelObject.GetApplication();
            bool bExecuteCalc = false;
            MSPApp.ScreenUpdating = false;
            // bExecuteCalc records whether calculation was switched off here, so that only in that
            // case it is set back to automatic at the end.
            if (MSPApp.Calculation == PjCalculation.pjAutomatic)
            {
                //Automatic Recalc On
                //So we turn off Recalc during the tracing changes
                bExecuteCalc = true;
                MSPApp.Calculation = PjCalculation.pjManual;
            }
            else
            {
                //There's already no Automatic Recalc so don't change the setting
                bExecuteCalc = false;
            }
            Task oTraceFromTask = p_TraceFromTask;

            //Reset the Number field back to 0 (no trace)
            iTotalTasks = 0;
            foreach (Task t in m_project.Tasks)
            {
                if (t != null)
                {
                    // Index 0 is "(None)", so no field is touched. Otherwise every task is reset
                    // to 0, so marks from an earlier trace don't mix with this one.
                    if (comboBoxResultField.SelectedIndex > 0)
                    {
                        SetNumericField(t, comboBoxResultField.SelectedIndex, 0);
                    }
                    // Each non-null task gets the next position in ArrDone, from 0 to n-1, and
                    // iTotalTasks ends as n.
                    IndexMap.Add(String.Concat(t.Project, ".", t.ID), iTotalTasks++);
                }
            }
            // Array.Resize on a null reference allocates a new array of this size.
            Array.Resize<bool>(ref ArrDone, iTotalTasks);
            // With no result field the trace would leave no visible result, so the window is
            // forced on.
            if (comboBoxResultField.SelectedIndex == 0)
            {
                //If no custom number field is selected to highlight the logic
                //then automatically turn on the trace window
                checkBoxDisplayTrace.Checked = true;
            }

            RichTextOutput oTraceResults = new RichTextOutput("Trace Logic Results");
            oTraceResults.AddRichText(
                string.Concat("Project: ", m_project.Name, " Traced on: ", System.DateTime.Now.ToString("g"), sLineBreak),
                true, false);
            oTraceResults.AddRichText(
                string.Concat("Logic traced from task: ", oTraceFromTask.ID.ToString(), " (", oTraceFromTask.Name, ")"),
                true, false);
            // If Free Slack is above zero, the recursive trace returns at the start task itself
            // and nothing is listed. The window is forced on so that this note is seen.
            if (checkBoxDrivingPathOnly.Checked && (oTraceFromTask.FreeSlack != 0))
            {
                checkBoxDisplayTrace.Checked = true;
                oTraceResults.AddRichText(sLineBreak + "Driving Path Only is selected but Trace From Task has Free Slack > 0.", true, false);
            }

            if (checkBoxDisplayTrace.Checked)
            {
                oTraceResults.Show();
                if (numericStepsToTrace.Value != 0)
                {
                    oTraceResults.AddRichText(sLineBreak + "Tracing a maximum of " + numericStepsToTrace.Value.ToString() + " steps.", true, false);
                }
            }
            if (checkBoxPredecessors.Enabled && checkBoxPredecessors.Checked)
            {
                if (checkBoxDisplayTrace.Checked)
                {
                    oTraceResults.AddRichText(sLineBreak + "Predecessors" + sLineBreak, true, false);
                }
                // The depth is reset for each direction, so each pass counts steps from the start
                // task.
                iDepth = 0;
                bFirstTask = true;
                TracePreds(oTraceFromTask, oTraceResults, "X");
            }
            if (checkBoxSuccessors.Enabled && checkBoxSuccessors.Checked)
            {
                if (checkBoxDisplayTrace.Checked)
                {
                    oTraceResults.AddRichText(sLineBreak + "Successors" + sLineBreak, true, false);
                }
                if (checkBoxPredecessors.Enabled && checkBoxPredecessors.Checked)
                {
                    //If we are doing Preds and Succs then ArrDone[] will contain done status for Preds
                    //so we should clear ArrDone[] before starting Succs
                    Array.Clear(ArrDone, 0, iTotalTasks);
                }
                iDepth = 0;
                bFirstTask = true;
                TraceSuccs(oTraceFromTask, oTraceResults, "X");
            }
            // The start task was already marked 1 or 3 by the recursive traces, so writing 2 here,
            // after both directions, is what leaves it as 2. A task reached by both traces ends as
            // 3, because successors are marked last.
            SetNumericField(oTraceFromTask, comboBoxResultField.SelectedIndex, 2);
            MSPApp.ScreenUpdating = true;

            //Was Automatic Recalc On?
            if (bExecuteCalc)
            {
                //Yup, restore the current setting after out temporary turn off
                MSPApp.Calculation = PjCalculation.pjAutomatic;
            }
        }

        /// <summary>
        /// Recursively trace predecessor links from the current task
        /// </summary>
        /// <param name="pTask">The current task</param>
        /// <param name="p_dlg">The output window stream</param>
        /// <param name="p_sLookingFor">"S"-Parent Summary Task lookahead, "F"-Summary Task child with the same Finish, "X"-Search Everything</param>
        private void TracePreds(Task pTask, RichTextOutput p_dlg, string p_sLookingFor)
        {
            // The key is the task's project as IndexMap was filled with it. A task of another
            // project gets the next position, so it has a done flag of its own.
            string sProj = pTask.Project;
            int nSlashPos;
            int nIndex = 0;
            if (!IndexMap.TryGetValue(String.Concat(sProj, ".", pTask.ID), out nIndex))
            {
                IndexMap.Add(String.Concat(sProj, ".", pTask.ID), nIndex = iTotalTasks++);
                Array.Resize<bool>(ref ArrDone, iTotalTasks);
            }
            if ((p_sLookingFor != "S") && (!ArrDone[nIndex]))
            {
                //if we are not doing the lookahead for the parent summary task
                //we only want to trace this task once.
                //if we are doing the lookahead, we need to trace
                //otherwise we may miss some of the info we want to capture.
                ArrDone[nIndex] = true;
            }
            else if (p_sLookingFor != "S")
            {
                return;
            }

            // The done flag is already set at this point, so a task cut off here is not retried
            // through another path. It is neither listed nor marked.
            if (checkBoxDrivingPathOnly.Checked && (pTask.FreeSlack > 0))
            {
                // Driving Path Only and current task has Free Slack so we stop tracing.
                return;
            }

            //List the current task
            if (checkBoxDisplayTrace.Checked)
            {
                p_dlg.AddRichText(System.String.Concat(pTask.ID, " \t", pTask.Name), false, pTask.Critical ? true : false);
            }

            // iDepth is 1 while the start task's own links are explored. With a limit of 2, tasks
            // two links away are listed and marked but not expanded, and tasks three links away
            // are never reached.
            iDepth++;
            // This is cleared each time a task is listed, so at most one blank line separates
            // consecutive chains in the output.
            bBlankLineDone = false;
            // A limit of 0 means no limit. The NumericUpDown keeps its default range of 0 to 100,
            // because the designer code sets no Minimum or Maximum.
            if ((numericStepsToTrace.Value == 0) || ((int)numericStepsToTrace.Value >= iDepth))
            {
                string sPj = string.Empty;
                int iTaskId = 0;

                //Trace the children of a Summary Task
                if (checkBoxTraceSummaryLogic.Checked && pTask.Summary && (p_sLookingFor != "S"))
                {
                    // Only children whose finish matches the summary's finish are followed, each
                    // with "F".
                    int nFinishDate = Date.DateTimeToDate(pTask.Finish);
                    foreach (Task oChildTask in pTask.OutlineChildren)
                    {
                        if (Date.DateTimeToDate(oChildTask.Finish) == nFinishDate)
                        {
                            //Only the children that finish on the Summary Task's finish date are traced
                            sPj = oChildTask.Project;
                            iTaskId = oChildTask.ID;
                            TracePreds(m_projects[sPj].Tasks.get_Item(iTaskId), p_dlg, "F");
                        }
                    }
                }

                //# # # Trace the Predecessor Task # # #
                if (pTask.Predecessors.Length > 0)
                {
                    //Deal with multiple predecessors
                    foreach (string sEntry in pTask.Predecessors.Split(Duration.cListSeparator))
                    {
                        nSlashPos = sEntry.LastIndexOf("\\");
                        if (nSlashPos > 0)
                        {
                            sPj = sEntry.Substring(0, nSlashPos);
                            iTaskId = GetPredID(sEntry.Substring(nSlashPos + 1));
                        }
                        else
                        {
                            sPj = pTask.Project;
                            iTaskId = GetPredID(sEntry);
                        }
                        // Any exception from this entry's whole sub-trace lands here. Only entries
                        // that name another project report it, and a failing local entry is
                        // skipped silently.
                        try
                        {
                            TracePreds(m_projects[sPj].Tasks.get_Item(iTaskId), p_dlg, "X");
                            if (checkBoxDisplayTrace.Checked && !bBlankLineDone)
                            {
                                bBlankLineDone = true;
                                p_dlg.AddRichText("", false, false);
                            }
                        }
                        catch
                        {
                            if (nSlashPos > 0)
                            {
                                TopLevelObject.ShowMessage2("Linked Task Not Available", "Linked task " + sEntry + " is not available for tracing. Is the linked project open?");
                            }
                        }
                    }
                }
                // # # End Trace the Predecessor Tasks # # #

                //# # # MS Project ignores summary roll-up links which means an X->Summary shows logical
                //#   connections to ALL the children, but in reality the predecessor links only
                //#   drive the Summary Task start date and it's children have no connection.
                //# # # Include the parent summary task convergence (predecessor drivers) if
                //#      a separate option is checked by the user.
                //#   Constraint Type = As Soon As Possible
                if (checkBoxTraceSummaryLogic.Checked && (pTask.OutlineLevel > 1) && (pTask.Predecessors.Length == 0)
                    && (pTask.ConstraintType == 0))
                {                    
                    //then get the PARENT summary task.
                    Task oSummary = pTask.OutlineParent;
                    if (oSummary.Start == pTask.Start)
                    {
                        //We only want to trace the parents that ARE driving THIS child task.
                        if ((oSummary.OutlineLevel > 1) || (oSummary.Predecessors.Length > 0))
                        {
                            sPj = oSummary.Project;
                            iTaskId = oSummary.ID;
                            // ID 0 is the project summary task, which is not traced.
                            if (iTaskId > 0)
                            {
                                TracePreds(m_projects[sPj].Tasks.get_Item(iTaskId), p_dlg, "S");
                            }
                        }
                    }
                }
                // # # End logic for parent Summary Task drivers # # #
            }
            // The depth is restored before returning, so sibling links are measured from the same
            // level.
            iDepth--;

            //Mark the task as a predecessor
            try
            {
                // Tasks are marked after their own links are followed. This includes tasks listed
                // beyond the step limit and parent summaries reached through the "S" lookahead.
                SetNumericField(pTask, comboBoxResultField.SelectedIndex, 1);
            }
            catch
            {
                if (checkBoxDisplayTrace.Checked)
                {
                    p_dlg.AddRichText("Failed to set Number field for task " + pTask.ID + " (" + pTask.Name + ")", false, false);
                }
            }
        }

        /// <summary>
        /// Recursively trace successor links from the current task
        /// </summary>
        /// <param name="pTask">The current task</param>
        /// <param name="p_dlg">The output window stream</param>
        /// <param name="p_sLookingFor">"F"-Parent Summary Task lookahead, "S"-Summary Task child with the same Start, "X"-Search Everything</param>
        private void TraceSuccs(Task pTask, RichTextOutput p_dlg, string p_sLookingFor)
        {
            string sProj = pTask.Project;
            string sPj = string.Empty;
            int iTaskId = 0;
            int itask = 0;
            if (!IndexMap.TryGetValue(String.Concat(sProj, ".", pTask.ID), out itask))
            {
                IndexMap.Add(String.Concat(sProj, ".", pTask.ID), itask = iTotalTasks++);
                Array.Resize<bool>(ref ArrDone, iTotalTasks);
            }
            if ((p_sLookingFor != "F") && (!ArrDone[itask]))
            {
                //if we are not doing the lookahead for the parent summary task
                //we only want to trace this task once.
                //if we are doing the lookahead, we need to trace
                //otherwise we may miss some of the info we want to capture.
                ArrDone[itask] = true;
            }
            else if (p_sLookingFor != "F")
            {
                return;
            }

            if (checkBoxDrivingPathOnly.Checked && (pTask.FreeSlack > 0))
            {
                // Driving Path Only and current task has Free Slack so we stop tracing.
                return;
            }

            //List the current task
            if (checkBoxDisplayTrace.Checked)
            {
                p_dlg.AddRichText(System.String.Concat(pTask.ID, " \t", pTask.Name), false, pTask.Critical ? true : false);
            }

            iDepth++;
            bBlankLineDone = false;
            if ((numericStepsToTrace.Value == 0) || ((int)numericStepsToTrace.Value >= iDepth))
            {
                //Trace the children of a Summary Task
                if (checkBoxTraceSummaryLogic.Checked && pTask.Summary && (p_sLookingFor != "F"))
                {
                    // Only children whose start matches the summary's start are followed, each
                    // with "S".
                    int nStartDate = Date.DateTimeToDate(pTask.Start);
                    foreach (Task oChildTask in pTask.OutlineChildren)
                    {
                        if (Date.DateTimeToDate(oChildTask.Start) == nStartDate)
                        {
                            //Only the children that start on the Summary Task's start date are traced
                            sPj = oChildTask.Project;
                            iTaskId = oChildTask.ID;
                            TraceSuccs(m_projects[sPj].Tasks.get_Item(iTaskId), p_dlg, "S");
                        }
                    }
                }

                //# # # Trace the Successor Task # # #
                if (pTask.Successors.Length > 0)
                {
                    //Deal with multiple successors
                    foreach (string sEntry in pTask.Successors.Split(Duration.cListSeparator))
                    {
                        // These are reset for each entry, so a value from the previous entry
                        // cannot carry over.
                        sPj = string.Empty;
                        iTaskId = 0;
                        int nSlashPos = sEntry.LastIndexOf("\\");
                        if (nSlashPos > 0)
                        {
                            sPj = sEntry.Substring(0, nSlashPos);
                            // Successor entries have the same layout as predecessor entries, so
                            // the same ID parser applies.
                            iTaskId = GetPredID(sEntry.Substring(nSlashPos + 1));
                        }
                        else
                        {
                            sPj = pTask.Project;
                            iTaskId = GetPredID(sEntry);
                        }
                        try
                        {
                            TraceSuccs(m_projects[sPj].Tasks.get_Item(iTaskId), p_dlg, "X");
                            if (checkBoxDisplayTrace.Checked && !bBlankLineDone)
                            {
                                bBlankLineDone = true;
                                p_dlg.AddRichText("", false, false);
                            }
                        }
                        catch
                        {
                            if (nSlashPos > 0)
                            {
                                TopLevelObject.ShowMessage2("Linked Task Not Available", "Linked task " + sEntry + " is not available for tracing. Is the linked project open?");
                            }
                        }
                    }
                }
                // # # End Trace the Successor Tasks # # #

                //# # # MS Project ignores summary roll-up links which means a Summary->X shows logical
                //#   connections to ALL the children, but in reality the successor links only
                //#   depend on the Summary Task finish date and it's children have no connection.
                //# # # Include the parent summary task successors if
                //#      a separate option is checked by the user.
                //#   Constraint Type = As Soon As Possible
                if (checkBoxTraceSummaryLogic.Checked && (pTask.OutlineLevel > 1) && (pTask.Successors.Length == 0)
                    && (pTask.ConstraintType == 0))
                {                    
                    //then get the PARENT summary task.
                    Task oSummary = pTask.OutlineParent;
                    if (oSummary.Finish == pTask.Finish)
                    {
                        //We only want to trace the parents whose finish is driven by THIS child task.
                        if ((oSummary.OutlineLevel > 1) || (oSummary.Successors.Length > 0))
                        {
                            sPj = oSummary.Project;
                            iTaskId = oSummary.ID;
                            // ID 0 is the project summary task, which is not traced.
                            if (iTaskId > 0)
                            {
                                TraceSuccs(m_projects[sPj].Tasks.get_Item(iTaskId), p_dlg, "F");
                            }
                        }
                    }
                }
                // # # End logic for parent Summary Task successors # # #
            }
            // The depth is restored before returning, so sibling links are measured from the same
            // level.
            iDepth--;

            //Mark the task as a successor
            try
            {
                // Successors are marked 3. Because this direction runs after predecessors, 3
                // overwrites an earlier 1 on the same task.
                SetNumericField(pTask, comboBoxResultField.SelectedIndex, 3);
            }
            catch
            {
                if (checkBoxDisplayTrace.Checked)
                {
                    p_dlg.AddRichText("Failed to set Number field for task " + pTask.ID + " (" + pTask.Name + ")", false, false);
                }
            }
        }

        /// <summary>
        /// Parses the connection text into an interger for the task interger.
        /// </summary>
        /// <param name="p_sPredString">the linked successor text [\\projectfile.mpp]2FF+3 days</param>
        /// <returns>the task ID 2</returns>
        private int GetPredID(string p_sPredString)
        {
            // Only the leading digits are read. For example, "12FS+2 days" gives 12. A string that
            // starts with no digit gives 0.
            int nPos = 0;
            for (nPos = 0; nPos < p_sPredString.Length; nPos++)
            {
                char c = p_sPredString.ElementAt(nPos);
                if (c < '0' || c > '9')
                {
                    break;
                }
            }
            if (nPos <= 0)
            {
                return 0;
            }
            return int.Parse(p_sPredString.Substring(0, nPos).Trim());
        }
        #endregion

        #region Settings and Number Field Methods
        /// <summary>
        /// Save the dialog options to the registry.
        /// </summary>
        /// <param name="p_TaskUID">Unique ID of the Trace From Task</param>
        private void SaveSettings(int p_TaskUID)
        {
            // The trailing comma after the last field makes Split return one extra empty element,
            // which the reader ignores.
            StringBuilder sbSettings = new StringBuilder("V1,");
            sbSettings.Append(p_TaskUID.ToString()).Append(",");
            sbSettings.Append(checkBoxPredecessors.Checked ? "YES," : "NO,");
            sbSettings.Append(checkBoxSuccessors.Checked ? "YES," : "NO,");
            sbSettings.Append(numericStepsToTrace.Value.ToString()).Append(",");
            sbSettings.Append(checkBoxDisplayTrace.Checked ? "YES," : "NO,");
            // This stores the combo index plus 1, so "(None)" is saved as 1.
            // PopulateResultFieldComboBox subtracts 1 on load.
            sbSettings.Append((comboBoxResultField.SelectedIndex + 1).ToString()).Append(",");
            sbSettings.Append(checkBoxDrivingPathOnly.Checked ? "YES," : "NO,");
            sbSettings.Append(checkBoxTraceSummaryLogic.Checked ? "YES," : "NO,");

            // No key is created. If the add-in key is absent, the settings are simply not stored.
            RegistryKey oKey = rk.OpenSubKey(TopLevelObject.s_sRegistryAddInName, true);
            if (oKey != null)
            {
                oKey.SetValue("TraceLogic", sbSettings.ToString());
                oKey.Close();
            }
        }

        /// <summary>
        /// Store a value in one of the task's Custom Number fields.
        /// </summary>
        /// <param name="p_task">Task to update</param>
        /// <param name="p_iNumberField">Custom Number field (1 - 20), any other value does nothing</param>
        /// <param name="p_dNumber">value to store</param>
        private void SetNumericField(Task p_task, int p_iNumberField, int p_dNumber)
        {
            // Index 0 ("(None)") and any value outside 1 to 20 match no case, so nothing is
            // written. Interop errors are swallowed here.
            try
            {
                switch (p_iNumberField)
                {
                    case 1: p_task.Number1 = p_dNumber; break;
                    case 2: p_task.Number2 = p_dNumber; break;
                    case 3: p_task.Number3 = p_dNumber; break;
                    case 4: p_task.Number4 = p_dNumber; break;
                    case 5: p_task.Number5 = p_dNumber; break;
                    case 6: p_task.Number6 = p_dNumber; break;
                    case 7: p_task.Number7 = p_dNumber; break;
                    case 8: p_task.Number8 = p_dNumber; break;
                    case 9: p_task.Number9 = p_dNumber; break;
                    case 10: p_task.Number10 = p_dNumber; break;
                    case 11: p_task.Number11 = p_dNumber; break;
                    case 12: p_task.Number12 = p_dNumber; break;
                    case 13: p_task.Number13 = p_dNumber; break;
                    case 14: p_task.Number14 = p_dNumber; break;
                    case 15: p_task.Number15 = p_dNumber; break;
                    case 16: p_task.Number16 = p_dNumber; break;
                    case 17: p_task.Number17 = p_dNumber; break;
                    case 18: p_task.Number18 = p_dNumber; break;
                    case 19: p_task.Number19 = p_dNumber; break;
                    case 20: p_task.Number20 = p_dNumber; break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Read one of the task's Custom Number fields.
        /// </summary>
        /// <param name="p_task">Task to read</param>
        /// <param name="p_iNumberField">Custom Number field (1 - 20)</param>
        /// <returns>the field value, or 0 if the field is unknown or cannot be read</returns>
        private int GetNumericField(Task p_task, int p_iNumberField)
        {
            // 0 is returned both for an unknown field number and for a read that fails, so the two
            // cannot be told apart.
            try
            {
                switch (p_iNumberField)
                {
                    case 1: return Convert.ToInt32(p_task.Number1);
                    case 2: return Convert.ToInt32(p_task.Number2);
                    case 3: return Convert.ToInt32(p_task.Number3);
                    case 4: return Convert.ToInt32(p_task.Number4);
                    case 5: return Convert.ToInt32(p_task.Number5);
                    case 6: return Convert.ToInt32(p_task.Number6);
                    case 7: return Convert.ToInt32(p_task.Number7);
                    case 8: return Convert.ToInt32(p_task.Number8);
                    case 9: return Convert.ToInt32(p_task.Number9);
                    case 10: return Convert.ToInt32(p_task.Number10);
                    case 11: return Convert.ToInt32(p_task.Number11);
                    case 12: return Convert.ToInt32(p_task.Number12);
                    case 13: return Convert.ToInt32(p_task.Number13);
                    case 14: return Convert.ToInt32(p_task.Number14);
                    case 15: return Convert.ToInt32(p_task.Number15);
                    case 16: return Convert.ToInt32(p_task.Number16);
                    case 17: return Convert.ToInt32(p_task.Number17);
                    case 18: return Convert.ToInt32(p_task.Number18);
                    case 19: return Convert.ToInt32(p_task.Number19);
                    case 20: return Convert.ToInt32(p_task.Number20);
                    default: return 0;
                }
            }
            catch
            {
                return 0;
            }
        }
        #endregion

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.comboboxTraceFrom = new System.Windows.Forms.ComboBox();
            this.TargetTask = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxPredecessors = new System.Windows.Forms.CheckBox();
            this.checkBoxSuccessors = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numericStepsToTrace = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.comboBoxResultField = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBoxDisplayTrace = new System.Windows.Forms.CheckBox();
            this.checkBoxDrivingPathOnly = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBoxTraceSummaryLogic = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.numericStepsToTrace)).BeginInit();
            this.SuspendLayout();
            // 
            // comboboxTraceFrom
            // 
            this.comboboxTraceFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboboxTraceFrom.FormattingEnabled = true;
            this.comboboxTraceFrom.Location = new System.Drawing.Point(144, 22);
            this.comboboxTraceFrom.Name = "comboboxTraceFrom";
            this.comboboxTraceFrom.Size = new System.Drawing.Size(245, 21);
            this.comboboxTraceFrom.TabIndex = 3;
            this.comboboxTraceFrom.SelectedIndexChanged += new System.EventHandler(this.comboboxTraceFrom_SelectedIndexChanged);
            // 
            // TargetTask
            // 
            this.TargetTask.AutoSize = true;
            this.TargetTask.Location = new System.Drawing.Point(23, 25);
            this.TargetTask.Name = "TargetTask";
            this.TargetTask.Size = new System.Drawing.Size(64, 13);
            this.TargetTask.TabIndex = 2;
            this.TargetTask.Text = "Trace From:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 61);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Trace:";
            // 
            // checkBoxPredecessors
            // 
            this.checkBoxPredecessors.AutoSize = true;
            this.checkBoxPredecessors.Location = new System.Drawing.Point(144, 60);
            this.checkBoxPredecessors.Name = "checkBoxPredecessors";
            this.checkBoxPredecessors.Size = new System.Drawing.Size(90, 17);
            this.checkBoxPredecessors.TabIndex = 5;
            this.checkBoxPredecessors.Text = "Predecessors";
            this.checkBoxPredecessors.UseVisualStyleBackColor = true;
            // 
            // checkBoxSuccessors
            // 
            this.checkBoxSuccessors.AutoSize = true;
            this.checkBoxSuccessors.Location = new System.Drawing.Point(262, 60);
            this.checkBoxSuccessors.Name = "checkBoxSuccessors";
            this.checkBoxSuccessors.Size = new System.Drawing.Size(81, 17);
            this.checkBoxSuccessors.TabIndex = 6;
            this.checkBoxSuccessors.Text = "Successors";
            this.checkBoxSuccessors.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(23, 95);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(115, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Maximum Trace Steps:";
            // 
            // numericStepsToTrace
            // 
            this.numericStepsToTrace.Location = new System.Drawing.Point(144, 92);
            this.numericStepsToTrace.Name = "numericStepsToTrace";
            this.numericStepsToTrace.Size = new System.Drawing.Size(59, 20);
            this.numericStepsToTrace.TabIndex = 8;
            this.toolTip1.SetToolTip(this.numericStepsToTrace, "The maximum number of chained predecessors/successors to trace.");
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(207, 95);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "(0 = all)";
            // 
            // buttonHelp
            // 
            this.buttonHelp.Location = new System.Drawing.Point(24, 203);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(75, 23);
            this.buttonHelp.TabIndex = 14;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(312, 203);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 13;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(231, 203);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 12;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // comboBoxResultField
            // 
            this.comboBoxResultField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxResultField.FormattingEnabled = true;
            this.comboBoxResultField.Location = new System.Drawing.Point(144, 160);
            this.comboBoxResultField.Name = "comboBoxResultField";
            this.comboBoxResultField.Size = new System.Drawing.Size(90, 21);
            this.comboBoxResultField.TabIndex = 16;
            this.toolTip1.SetToolTip(this.comboBoxResultField, "Select a Microsoft Project Custom Number field to store values for a view filter. 1 = Predecessor, 2 = Trace From Task, and 3 = Successor.");
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(23, 163);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 13);
            this.label5.TabIndex = 15;
            this.label5.Text = "Result Field:";
            // 
            // checkBoxDisplayTrace
            // 
            this.checkBoxDisplayTrace.AutoSize = true;
            this.checkBoxDisplayTrace.Location = new System.Drawing.Point(262, 162);
            this.checkBoxDisplayTrace.Name = "checkBoxDisplayTrace";
            this.checkBoxDisplayTrace.Size = new System.Drawing.Size(133, 17);
            this.checkBoxDisplayTrace.TabIndex = 17;
            this.checkBoxDisplayTrace.Text = "Display Trace Window";
            this.toolTip1.SetToolTip(this.checkBoxDisplayTrace, "List all traced tasks in a separate window.");
            this.checkBoxDisplayTrace.UseVisualStyleBackColor = true;
            // 
            // checkBoxDrivingPathOnly
            // 
            this.checkBoxDrivingPathOnly.AutoSize = true;
            this.checkBoxDrivingPathOnly.Location = new System.Drawing.Point(144, 128);
            this.checkBoxDrivingPathOnly.Name = "checkBoxDrivingPathOnly";
            this.checkBoxDrivingPathOnly.Size = new System.Drawing.Size(108, 17);
            this.checkBoxDrivingPathOnly.TabIndex = 18;
            this.checkBoxDrivingPathOnly.Text = "Driving Path Only";
            this.toolTip1.SetToolTip(this.checkBoxDrivingPathOnly, "Only trace tasks with zero Free Slack (float)");
            this.checkBoxDrivingPathOnly.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(23, 129);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = "Trace Options:";
            // 
            // checkBoxTraceSummaryLogic
            // 
            this.checkBoxTraceSummaryLogic.AutoSize = true;
            this.checkBoxTraceSummaryLogic.Location = new System.Drawing.Point(262, 129);
            this.checkBoxTraceSummaryLogic.Name = "checkBoxTraceSummaryLogic";
            this.checkBoxTraceSummaryLogic.Size = new System.Drawing.Size(125, 17);
            this.checkBoxTraceSummaryLogic.TabIndex = 20;
            this.checkBoxTraceSummaryLogic.Text = "Summary Task Logic";
            this.toolTip1.SetToolTip(this.checkBoxTraceSummaryLogic, "Include Predecessors/Successors linked to parent Summary Tasks in the trace.");
            this.checkBoxTraceSummaryLogic.UseVisualStyleBackColor = true;
            // 
            // TraceLogic
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(410, 243);
            this.Controls.Add(this.checkBoxTraceSummaryLogic);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.checkBoxDrivingPathOnly);
            this.Controls.Add(this.checkBoxDisplayTrace);
            this.Controls.Add(this.comboBoxResultField);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numericStepsToTrace);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.checkBoxSuccessors);
            this.Controls.Add(this.checkBoxPredecessors);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboboxTraceFrom);
            this.Controls.Add(this.TargetTask);
            this.Name = "TraceLogic";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Trace Logic";
            ((System.ComponentModel.ISupportInitialize)(this.numericStepsToTrace)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
