namespace EvvoLix
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.Office.Interop.MSProject;
    using Microsoft.Win32;
    using MSTA = Microsoft.Office.Interop.MSProject;
    using MSProj = Microsoft.Office.Interop.MSProject;

    /// <summary>
    /// Options dialog whose work is started from buttonOK_Click; the project it traces is passed to
    /// the constructor.
    /// </summary>
    public class TraceFloat : Form
    {
        public List<ToDoTask> PredToDo = new List<ToDoTask>();
        /// <summary>
        /// Deferred tasks waiting to be traced. TraceFloatPaths keeps its count minus one in
        /// iLastIndex and sorts it by descending float, so GetFromStack, which takes the last
        /// element, returns the lowest float first; when it is empty the trace ends.
        /// </summary>
        public List<ToDoTask> ToDo = new List<ToDoTask>();
        /// <summary>
        /// The project whose tasks are listed in the target combo box and whose tasks are mapped
        /// before tracing.
        /// </summary>
        public Project m_project;
        /// <summary>
        /// All open projects of the application, indexed by project name to fetch a task, including
        /// predecessors that live in another project.
        /// </summary>
        public Projects m_projects;

        /// <summary>
        /// Root for the saved settings, kept as the "TraceFloat" value under the subkey named by
        /// TopLevelObject.s_sRegistryAddInName.
        /// </summary>
        private RegistryKey rk = Registry.CurrentUser;
        /// <summary>
        /// Maps "&lt;project name&gt;.&lt;task ID&gt;" to a slot in the ProcessedTasks and
        /// PathResultParms arrays. It is filled for every task of m_project before tracing, and
        /// tasks of other projects are added when first met; Dictionary.Add throws on a repeated
        /// key.
        /// </summary>
        public Dictionary<string, int> IndexMap = new Dictionary<string, int>();
        /// <summary>
        /// Incremented for every entry of m_project.Tasks while the target combo box is filled,
        /// including null rows and summary tasks that are not listed.
        /// </summary>
        public int iTasksCount;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label TargetTask;
        private System.Windows.Forms.ComboBox comboboxTargetEndTask;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelSlackPaths;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBoxResultField;
        private System.Windows.Forms.NumericUpDown numericNumberOfPaths;
        private System.Windows.Forms.CheckBox checkBoxSplitSameFloatPaths;
        private System.Windows.Forms.CheckBox checkBoxDisplayTrace;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton radioButtonTotalSlack;
        private System.Windows.Forms.RadioButton radioButtonFreeSlack;
        private System.Windows.Forms.RadioButton radioButtonNumberOfPaths;
        private System.Windows.Forms.RadioButton radioButtonSlackThreshold;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panelTraceUntil;
        private System.Windows.Forms.ToolTip toolTip1;

        public TraceFloat(Project p_project)
        {
            // InitializeComponent must run before PopulateControls, since the latter sets values
            // on the controls it creates.
            m_project = p_project;
            m_projects = TopLevelObject.GetApplication().Projects;
            InitializeComponent();
            PopulateControls();
        }

        /// <summary>
        /// Populate the dialog controls.  First check the registry for the last values used to populate the control if they are available.  Otherwise use default values.
        /// </summary>
        private void PopulateControls()
        {
            // Zero means no task was saved; the active-cell fallback below checks for it.
            int TaskUID = 0;
            int iNumberOfPaths = 0;
            int iResultField = 0;
            bool bTraceUsingTotalSlack = true;
            bool bTraceUntilPaths = true;
            bool bSplitSameFloatPaths = false;
            bool bDisplayTrace = true;
            string sRegistryName = string.Empty;

            // Check to see if the Task ID for the last trace float is in the registry.  If so, use it as the last used task.
            try
            {
                // A missing subkey gives null, and the defaults above stand.
                RegistryKey ToolsKey = rk.OpenSubKey(TopLevelObject.s_sRegistryAddInName, true);
                if (ToolsKey != null)
                {
                    object o = ToolsKey.GetValue("TraceFloat");
                    ToolsKey.Close();

                    // The value must start with "V1," and hold eight comma-separated fields in the
                    // order SaveSettings writes them: prefix, task number, total slack YES/NO,
                    // trace-by-paths YES/NO, path count or threshold, split YES/NO, result field
                    // index plus one, display YES/NO. A value with another prefix is ignored.
                    if ((o is string) && ((string)o).StartsWith("V1,"))
                    {
                        string[] s = ((string)o).Split(',');

                        // A failed int.Parse or a value with too few fields throws into the empty
                        // catch below, keeping the fields parsed before it and skipping the
                        // active-cell fallback.
                        TaskUID = int.Parse(s[1]);
                        bTraceUsingTotalSlack = s[2] == "YES";
                        bTraceUntilPaths = s[3] == "YES";
                        iNumberOfPaths = int.Parse(s[4]);
                        bSplitSameFloatPaths = s[5] == "YES";
                        iResultField = int.Parse(s[6]);
                        bDisplayTrace = s[7] == "YES";
                    }
                }
                
                if (TaskUID == 0)
                {
                    // With nothing saved, the task of the active cell is preselected; if there is
                    // no active task the exception is swallowed and the first listed task is
                    // selected instead.
                    TaskUID = TopLevelObject.GetApplication().ActiveCell.Task.UniqueID;
                }
            }
            catch
            {}

            // Order matters: setting the trace-using radios can raise
            // radioButtonFreeSlack_CheckedChanged, which forces a path count of 1 and the Number
            // of Paths mode, so the trace-until and path-count values are applied afterwards to
            // restore the saved ones.
            PopulateTargetEndTaskComboBox(TaskUID);
            PopulateTraceUsing(bTraceUsingTotalSlack);
            PopulateTraceUntil(bTraceUntilPaths);
            PopulateNumberOfPaths(iNumberOfPaths);
            PopulateSplitSameFloatPaths(bSplitSameFloatPaths);
            PopulateResultFieldComboBox(iResultField);
            PopulateDisplayTrace(bDisplayTrace);
        }

        /// <summary>
        /// Fill the combobox with task IDs and names.
        /// </summary>
        /// <param name="p_nTaskUID"></param>
        private void PopulateTargetEndTaskComboBox(int p_nTaskUID)
        {
            // Index of the item to preselect; it stays 0, the first listed task, when the saved
            // number matches no listed task.
            int iSelect = 0;
            int idx = 0;

            comboboxTargetEndTask.Items.Clear();

            foreach (MSTA.Task task in m_project.Tasks)
            {
                // Blank task rows come back as null and summary tasks are skipped, so only
                // ordinary tasks can be chosen as the target.
                if (task != null && !task.Summary)
                {
                    idx = comboboxTargetEndTask.Items.Add(new ListBoxTask(task));
                    if (p_nTaskUID > 0 && p_nTaskUID == task.UniqueID)
                    {
                        iSelect = idx;
                    }
                }

                iTasksCount++;
            }

            // With no task to list there is nothing to trace from, so OK stays disabled.
            buttonOK.Enabled = comboboxTargetEndTask.Items.Count > 0;
            if (!buttonOK.Enabled)
            {
                return;
            }

            // The list is not empty here, so index 0 always exists for the fallback below.
            comboboxTargetEndTask.SelectedIndex = iSelect;
            if (comboboxTargetEndTask.SelectedIndex < 0)
            {
                comboboxTargetEndTask.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Populate the Results field combobox.
        /// </summary>
        /// <param name="p_nNumberField"></param>
        private void PopulateResultFieldComboBox(int p_nNumberField)
        {
            comboBoxResultField.Items.Clear();

            AddNumberFields(comboBoxResultField);
            // The saved value is the combo index plus one (see SaveSettings), so subtracting one
            // restores it: a saved 3 selects index 2, "Number2". A saved 0, the default when
            // nothing is stored, gives -1, which is then replaced by 0, "(None)".
            comboBoxResultField.SelectedIndex = p_nNumberField - 1;
            if (comboBoxResultField.SelectedIndex < 0)
            {
                comboBoxResultField.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Populate the Trace Using radio buttons.
        /// </summary>
        /// <param name="p_bUseTotalSlack"></param>
        private void PopulateTraceUsing(bool p_bUseTotalSlack)
        {
            // Both radios sit in panel2, so checking one clears the other; changing the free slack
            // radio raises its CheckedChanged handler.
            radioButtonTotalSlack.Checked = p_bUseTotalSlack;
            radioButtonFreeSlack.Checked = !p_bUseTotalSlack;
        }

        /// <summary>
        /// Populate the Trace Until radio buttons.
        /// </summary>
        /// <param name="p_bTraceUsingPaths"></param>
        private void PopulateTraceUntil(bool p_bTraceUsingPaths)
        {
            radioButtonNumberOfPaths.Checked = p_bTraceUsingPaths;
            radioButtonSlackThreshold.Checked = !p_bTraceUsingPaths;

            // The same numeric box holds either a path count or a threshold in days, so its label
            // follows the selected mode.
            labelSlackPaths.Text = radioButtonNumberOfPaths.Checked ? "Number of Paths" : "Threshold (Days)";
        }

        /// <summary>
        /// Set the split float paths checkbox.
        /// </summary>
        /// <param name="p_bSplitSameFloatPaths"></param>
        private void PopulateSplitSameFloatPaths(bool p_bSplitSameFloatPaths)
        {
            checkBoxSplitSameFloatPaths.Checked = p_bSplitSameFloatPaths;
        }

        /// <summary>
        /// Set the Display trace checkbox.
        /// </summary>
        /// <param name="p_bDisplayTrace"></param>
        private void PopulateDisplayTrace(bool p_bDisplayTrace)
        {
            checkBoxDisplayTrace.Checked = p_bDisplayTrace;
        }

        /// <summary>
        /// Populate number of paths.
        /// </summary>
        /// <param name="iNumberOfPaths"></param>
        private void PopulateNumberOfPaths(int iNumberOfPaths)
        {
            // The saved number was read from this same control, so it normally falls within the
            // control's range; NumericUpDown throws for a value outside Minimum..Maximum.
            numericNumberOfPaths.Value = iNumberOfPaths;
        }

        /// <summary>
        /// Populate a dropdown list box with the 20 number fields in MS Project for results storage.
        /// </summary>
        /// <param name="p_combo"></param>
        private void AddNumberFields(ComboBox p_combo)
        {
            // Index 0 is "(None)", so index n is Number n; SetNumericField and the index
            // arithmetic in PopulateResultFieldComboBox and SaveSettings rely on this offset.
            p_combo.Items.Add("(None)");
            string[] s = GetPossibleNumberFieldNames();

            for (int idx = 0; idx < s.Length; idx++)
            {
                p_combo.Items.Add(s[idx]);
            }
        }

        /// <summary>
        /// Get an array of number field names.
        /// </summary>
        /// <returns></returns>
        public static string[] GetPossibleNumberFieldNames()
        {
            // Returns 20 names, Number1 to Number20, in index order.
            string[] sa = new string[20];

            for (int i = 0; i < 20; i++)
            {
                sa[i] = GetNumberFieldMSPString(i + 1);
            }

            return sa;
        }

        /// <summary>
        /// Get the MS Project name for a number field number.  For example, return "Number1" for a p_nIndex = 1.
        /// </summary>
        /// <param name="p_nIndex"></param>
        /// <returns></returns>
        public static string GetNumberFieldMSPString(int p_nIndex)
        {
            // For example, 7 gives "Number7".
            return "Number" + p_nIndex.ToString();
        }

        /// <summary>
        /// Cancel the form without making any changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Show help for this dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // The form's Name, "TraceFloat", selects the help topic.
            FakeHelp.ShowFormHelp(Name);
        }

        /// <summary>
        /// When selecting the free slack option, disable trace untill settings to avoid confusing the user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButtonFreeSlack_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on both check and uncheck. A free slack trace is limited to one path in Number
            // of Paths mode, and the trace-until panel is enabled only while total slack is
            // selected, so those settings cannot be changed for a free slack trace.
            numericNumberOfPaths.Value = 1;
            radioButtonNumberOfPaths.Checked = true;
            panelTraceUntil.Enabled = radioButtonTotalSlack.Checked;
        }

        /// <summary>
        /// Perform the requested action since all inputs have been made.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            int TaskUID = ((ListBoxTask)comboboxTargetEndTask.SelectedItem).m_nUniqueID;
            MSTA.Task task = ((ListBoxTask)comboboxTargetEndTask.SelectedItem).GetTask();

            // Settings are saved before tracing, so they persist even if the trace throws; the
            // UniqueID saved here is what PopulateTargetEndTaskComboBox matches on the next
            // opening.
            SaveSettings(task.UniqueID);

            TraceFloatPaths(task);
            
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Does a string start with a Project ID/Task ID.  Return 0 if not, otherwise return the numeric prefix from the string.
        /// </summary>
        /// <param name="p_sPredString"></param>
        /// <returns></returns>
        private int GetPredID(string p_sPredString)
        {
            // Returns the number formed by the leading digits of a predecessor entry: "12FS+2d"
            // gives 12 and "5" gives 5, while an entry that starts with a non-digit, or is empty,
            // gives 0.
            char ch;
            int i = 0;

            for (i = 0; i < (p_sPredString.Length); i++)
            {
                ch = p_sPredString.ElementAt(i);
                if (ch < '0' || ch > '9')
                {
                    break;
                }
            }

            if (i <= 0) 
                return 0;

            return int.Parse(p_sPredString.Substring(0, i).Trim());
        }

        /// <summary>
        /// Trace the float paths based on the user selections.
        /// </summary>
        /// <param name="p_TargetTask"></param>
        private void TraceFloatPaths(MSTA.Task p_TargetTask)
        {
            int iTaskUID = -1;
            int iForeignTaskUID = -1;
            string sProject = string.Empty;
            int iPath = 1;
            int iLastPath = 1;
            string sResult;
            int iFloat = 0;
            string sProjName = string.Empty;

            // Threshold in minutes: days from the numeric box times hours per day times 60, so 2
            // days at 8 hours per day gives 960. Task slack values are compared in this unit. In
            // Number of Paths mode the box holds a path count, and this value is read only by the
            // threshold tests, which that mode skips.
            int iThreshold = (int)((numericNumberOfPaths.Value) * (decimal)m_project.HoursPerDay * 60);

            MSTA.Task tskTrace = p_TargetTask;
            MSTA.Task tskPred = tskTrace;

            int iFreeSlack = 0;
            int iPredFloat = 0;
            int iPrevFloat = 0;
            int iLastIndex = -1;
            int iLastPred = -1;
            bool AlreadyListed = false;
            string sLineBreak = "\v";

            string sProjectNamePar = string.Empty;
            string sProjectNamePred = string.Empty;
            int tskTraceID = 0;

            // iFreeSlack carries the float of the path being traced. It starts at the target's
            // total slack, or at 0 for a free slack trace, which follows the path with zero free
            // slack.
            iFreeSlack = radioButtonTotalSlack.Checked ? tskTrace.TotalSlack : 0;


            RichTextOutput dlg = new RichTextOutput("Trace Float Results");
            if (checkBoxDisplayTrace.Checked)
            {
                dlg.Show();

                dlg.AddRichText("Project: " + m_project.Name + " Traced on: " + DateTime.Now.ToString("g") + sLineBreak, true, false);
                // Minutes are shown as days: 960 minutes at 8 hours per day prints 2. One unit
                // label is used when the magnitude is exactly one day and the other otherwise.
                sResult = "  Total Slack: " + (iFreeSlack / (m_project.HoursPerDay * 60.0)).ToString() + " " + (Math.Abs(iFreeSlack) != m_project.HoursPerDay * 60 ? Duration.sDurationUnits[7] : Duration.sDurationUnits[2]);
                dlg.AddRichText("Float traced from task: " + tskTrace.ID + " (" + tskTrace.Name + ")" + sResult + sLineBreak, true, false);

                // If using Total Slack
                if (radioButtonTotalSlack.Checked)
                {
                    // If tracing using paths
                    if (radioButtonNumberOfPaths.Checked)
                    {
                        // Trace all paths
                        if (numericNumberOfPaths.Value == 0)
                        {
                            // A count of 0 means no limit, matching the stop test at the end of
                            // the trace loop.
                            sResult = "Tracing all paths.";
                            sResult += sLineBreak;
                            dlg.AddRichText(sResult, true, false);
                        }
                        // Trace the specified number of paths.
                        else
                        {
                            sResult = "Tracing a maximum of " + numericNumberOfPaths.Value;
                            sResult = sResult + " path" + (numericNumberOfPaths.Value == 1 ? "." : "s.") + sLineBreak;
                            dlg.AddRichText(sResult, true, false);
                        }
                    }
                    // Trace until equal to or less than a threshold.
                    else
                    {
                        sResult = "Tracing paths with less than or equal to " + numericNumberOfPaths.Value + " ";
                        // One unit label is used for exactly 1 or -1 and the other for every other
                        // value.
                        sResult += numericNumberOfPaths.Value != 1 && numericNumberOfPaths.Value != -1 ? Duration.sDurationUnits[7] : Duration.sDurationUnits[2];
                        sResult = sResult  + " slack" + sLineBreak;
                        dlg.AddRichText(sResult, true, false);
                    }
                }
                else
                {
                    dlg.AddRichText("Tracing driving path using Zero Free Slack." + sLineBreak, true, false);
                }
            }
            

            // Quit now if there are no tasks meeting the criteria.
            if (radioButtonSlackThreshold.Checked && iFreeSlack > iThreshold)
            {
                // The target itself is above the threshold, so no path qualifies; this returns
                // before screen updating and calculation are changed, so nothing needs restoring.
                dlg.AddRichText("\vNo tasks meet slack threshold criteria.", false, false);
                return;
            }


            // Fast code - stop screen updates and calculations, resume at the end.
            bool bCalculationsPaused = false;
            // ScreenUpdating and Calculation changed here are restored in the finally block below.
            MSProj._MSProject app = TopLevelObject.GetApplication();
            app.ScreenUpdating = false;

            // Calculation is switched to manual only if it was automatic, and the flag makes sure
            // only that case is switched back.
            if (app.Calculation == PjCalculation.pjAutomatic)
            {
                bCalculationsPaused = true;
                app.Calculation = PjCalculation.pjManual;
            }
            else
            {
                bCalculationsPaused = false;
            }

            try
            {
                // Counts slots while the map is built; after the loop it is reused as the slot of
                // the task being looked up.
                int iMaxTaskIndex = 0;

                // Build the dictionary of tasks to accelerate lookups.
                foreach (MSTA.Task t in m_project.Tasks)
                {
                    if (t != null)
                    {
                        // Clearing the chosen Number field on every task first means tasks the
                        // trace never reaches end with 0 and traced tasks with their path number.
                        if (comboBoxResultField.SelectedIndex > 0)
                        {
                            SetNumericField(t, comboBoxResultField.SelectedIndex, 0);
                        }

                        // Keys combine project name and task ID, so tasks from several projects
                        // can share the arrays without clashing.
                        IndexMap.Add(t.Project + "." + t.ID.ToString(), iMaxTaskIndex++);
                    }
                }

                // Both arrays hold one slot per mapped task and grow when a task from another
                // project is mapped. ProcessedTasks makes sure each task is traced once even when
                // it is reached through several successors.
                bool[] ProcessedTasks = new bool[iMaxTaskIndex];
                PathResult[] PathResultParms = new PathResult[iMaxTaskIndex];
                // Index of the last filled PathResultParms slot for the current path; -1 means the
                // buffer is empty.
                int iLastPathIndex = -1;
                // Begin processing tasks
                while (tskTrace != null)
                {
                    // Lookup keys use the task's project as IndexMap was filled with it.
                    sProjectNamePar = tskTrace.Project;

                    tskTraceID = tskTrace.ID;
                    // iMaxTaskIndex no longer holds the task count; it is reused as the looked-up
                    // slot. Every task traced here has one: a predecessor gets it when it is queued.
                    IndexMap.TryGetValue(sProjectNamePar + "." + tskTraceID.ToString(), out iMaxTaskIndex);

                    if (!ProcessedTasks[iMaxTaskIndex])
                    {
                        ProcessedTasks[iMaxTaskIndex] = true;
                        // The path number changed since the last recorded task, so the buffered
                        // tasks of the previous path are written with its float and the used slots
                        // are blanked; WriteResults skips slots whose TaskID is 0.
                        if (checkBoxDisplayTrace.Checked && iLastPath != iPath && iLastPath != -1)
                        {
                            WriteResults(PathResultParms, dlg, iLastPath, iPrevFloat);
                        
                            for (int i = 0; i <= iLastPathIndex; i++)
                            {
                                PathResultParms[i].TaskID = 0;
                                PathResultParms[i].ESDate = DateTime.MinValue;
                            }

                            // Reset to new Path
                            iLastPathIndex = -1;
                            iLastPath = iPath;
                        }

                        // The task is fetched again through its project by name and ID, and this
                        // object is the one whose fields are written and recorded.
                        MSTA.Task tskCurrent = m_projects[sProjectNamePar].Tasks.get_Item(tskTraceID);
                        if (comboBoxResultField.SelectedIndex > 0)
                        {
                            // The path number becomes the field value, so every task of the second
                            // path gets 2.
                            SetNumericField(tskCurrent, comboBoxResultField.SelectedIndex, iPath);
                        }

                        if (checkBoxDisplayTrace.Checked)
                        {
                            iLastPathIndex = AddResult(PathResultParms, iLastPathIndex, tskCurrent.ID, tskCurrent.Name, tskCurrent.Start, tskCurrent.TotalSlack);
                        }

                        if (tskTrace.Predecessors.Length > 0)
                        {
                            iLastPred = -1;

                            // Process Each Predecessor
                            foreach (string s in tskTrace.Predecessors.Split(Duration.cListSeparator))
                            {
                                sProjName = string.Empty;
                                iTaskUID = 0;

                                // An entry with a backslash names a task in another project file:
                                // for "folder\Sub.mpp\7" the text before the last backslash,
                                // "folder\Sub.mpp", is the project key, 7 is the task number and
                                // sProjectNamePred becomes "Sub". An entry with no backslash, or
                                // one only at position 0, refers to the traced task's own project.
                                int index = s.LastIndexOf("\\");
                                if (index > 0)
                                {
                                    sProjName = s.Substring(0, index);
                                    iTaskUID = GetPredID(s.Substring(index + 1));

                                    int sepIndex2 = sProjName.LastIndexOf("\\");
                                    sProjectNamePred = sProjName.Substring(sepIndex2 + 1);

                                    int lastIndex2 = sProjectNamePred.LastIndexOf(".");
                                    if (lastIndex2 > 0)
                                    {
                                        sProjectNamePred = sProjectNamePred.Substring(0, lastIndex2);
                                    }

                                }
                                else
                                {
                                    sProjName = tskTrace.Project;
                                    iTaskUID = GetPredID(s);
                                    sProjectNamePred = sProjName;
                                }

                                Task pPred = null;

                                // If the project is not open or the number matches no task the
                                // lookup throws; the entry is then recorded for display with
                                // Date.DTEARLIEST as its date and float 0, and iForeignTaskUID 0
                                // keeps it off the stacks.
                                try
                                {
                                    pPred = m_projects[sProjName].Tasks.get_Item(iTaskUID);
                                    iForeignTaskUID = iTaskUID;
                                }
                                catch
                                {
                                    iForeignTaskUID = 0;
                                    if (checkBoxDisplayTrace.Checked)
                                    {
                                        iLastPathIndex = AddResult(PathResultParms, iLastPathIndex, iTaskUID, "Foreign Task Not Available : " + s, Date.DTEARLIEST, 0);
                                    }
                                }

                                if (iForeignTaskUID != 0)
                                {
                                    // A task of another project gets the next slot in both arrays.
                                    if (!IndexMap.TryGetValue(pPred.Project + "." + pPred.ID.ToString(), out iMaxTaskIndex))
                                    {
                                        // IndexMap.Count is read before Add, giving the next free
                                        // slot: with 40 tasks mapped the new task gets slot 40,
                                        // and both arrays grow to 41 while keeping their contents.
                                        IndexMap.Add(pPred.Project + "." + pPred.ID.ToString(), iMaxTaskIndex = IndexMap.Count);
                                        Array.Resize(ref ProcessedTasks, IndexMap.Count);
                                        Array.Resize(ref PathResultParms, IndexMap.Count);
                                    }
                                    if (!ProcessedTasks[iMaxTaskIndex])
                                    {
                                        // In free slack mode the predecessor's free slack is its
                                        // sort key, so it continues the current path only if that
                                        // value is not above the path float.
                                        iPredFloat = radioButtonTotalSlack.Checked ? pPred.TotalSlack : pPred.FreeSlack;
                                        // Each push returns the new top index; iLastPred stays -1
                                        // when no predecessor is pushed.
                                        iLastPred = AddToStack(PredToDo, iLastPred, pPred, iPredFloat, sProjName, iTaskUID);
                                    }
                                }
                            }

                            // iPrevFloat keeps the current path's float before the next task is
                            // chosen, and the comparisons below decide from it whether the path
                            // continues.
                            iPrevFloat = iFreeSlack;
                            // Sort the stack for the highest priority tasks.
                            if (iLastPred > 0)
                            {
                                // Descending order puts the lowest float at the end, where
                                // GetFromStack takes from; a single entry needs no sort. List.Sort
                                // is not stable, so the order among equal floats is not fixed.
                                PredToDo.Sort((x, y) => y.iFloat.CompareTo(x.iFloat));
                            }

                            if (iLastPred > -1)
                            {
                                iLastPred = GetFromStack(PredToDo, iLastPred, out tskTrace, out iFreeSlack, out sProjName, out iTaskUID);
                                if (iPrevFloat < iFreeSlack)
                                {
                                    iLastIndex = AddToStack(ToDo, iLastIndex, tskTrace, iFreeSlack, sProjName, iTaskUID);
                                    AlreadyListed = true;
                                    tskTrace = null;
                                }
                                else
                                {
                                    // The path keeps its float even when the predecessor's is
                                    // lower, so a drop in float does not start a new path.
                                    iFreeSlack = iPrevFloat;
                                }

                                while (iLastPred > -1)
                                {
                                    iLastPred = GetFromStack(PredToDo, iLastPred, out tskPred, out iFloat, out sProjName, out iTaskUID);
                                    iLastIndex = AddToStack(ToDo, iLastIndex, tskPred, iFloat, sProjName, iTaskUID);
                                    AlreadyListed = true;
                                }

                                // Sort the ToDo Stack for the highest priority tasks.
                                if (AlreadyListed && iLastIndex > 0)
                                {
                                    ToDo.Sort((x, y) => y.iFloat.CompareTo(x.iFloat));
                                }

                                if (tskTrace == null)
                                {
                                    iLastIndex = GetFromStack(ToDo, iLastIndex, out tskTrace, out iFreeSlack, out sProjName, out iTaskUID);
                                }

                                // In this branch a new path starts only when the float changes;
                                // the split option is not consulted here.
                                if (iFreeSlack != iPrevFloat)
                                {
                                    iPath++;
                                }
                            }
                            else
                            {
                                iLastIndex = GetFromStack(ToDo, iLastIndex, out tskTrace, out iFreeSlack, out sProjName, out iTaskUID);
                                if (checkBoxSplitSameFloatPaths.Checked || iPrevFloat != iFreeSlack)
                                {
                                    iPath++;
                                }
                            }
                        }
                        else
                        {
                            iPrevFloat = iFreeSlack;
                            iLastIndex = GetFromStack(ToDo, iLastIndex, out tskTrace, out iFreeSlack, out sProjName, out iTaskUID);
                            if (checkBoxSplitSameFloatPaths.Checked || iPrevFloat != iFreeSlack)
                            {
                                iPath++;
                            }
                        }
                    }
                    else
                    {
                        iPrevFloat = iFreeSlack;
                        iLastIndex = GetFromStack(ToDo, iLastIndex, out tskTrace, out iFreeSlack, out sProjName, out iTaskUID);

                        if (checkBoxSplitSameFloatPaths.Checked || iPrevFloat != iFreeSlack)
                        {
                            iPath++;
                        }
                    }

                   // Check if done.
                    if (radioButtonNumberOfPaths.Checked)
                    {
                        // With a count of 3 the loop ends as soon as iPath reaches 4, so the task
                        // that would open the fourth path is not traced.
                        if (numericNumberOfPaths.Value != 0 && iPath > numericNumberOfPaths.Value)
                            tskTrace = null;
                    }
                    else if (radioButtonSlackThreshold.Checked)
                    {
                        // iFreeSlack now holds the float of the next task, in minutes like
                        // iThreshold, so the trace stops at the first task taken above the
                        // threshold.
                        if (iFreeSlack > iThreshold)
                            tskTrace = null;
                    }
                }

                if (checkBoxDisplayTrace.Checked)
                {
                    // The buffer of the last path is not flushed inside the loop, so it is written
                    // here, with iPrevFloat as the header float as in the in-loop flush.
                    WriteResults(PathResultParms, dlg, iLastPath, iPrevFloat);
                }
            }
            finally
            {
                // Restored however the trace ends, so Project is not left frozen.
                app.ScreenUpdating = true;

                if (bCalculationsPaused)
                {
                    // Calculation returns to automatic only when this dialog switched it to
                    // manual.
                    app.Calculation = PjCalculation.pjAutomatic;
                }
            }
        }

        /// <summary>
        /// Get the next item off of the stack.  
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="p_Max"></param>
        /// <param name="tsk"></param>
        /// <param name="p_nFloat"></param>
        /// <param name="p_ProjectName"></param>
        /// <param name="p_TaskID"></param>
        /// <returns></returns>
        private int GetFromStack(List<ToDoTask> p_arr, int p_Max, out Task p_Task, out int p_nFloat, out string p_ProjectName, out int p_TaskID)
        {
            ToDoTask Parms;

            if (p_Max > -1)
            {
                p_Task = p_arr[p_Max].Task;
                p_nFloat = p_arr[p_Max].iFloat;
                p_ProjectName = p_arr[p_Max].ProjectName;
                p_TaskID = p_arr[p_Max].TaskID;
                Parms = p_arr[p_Max];
                p_arr.Remove(Parms);
                p_Max--;
            }
            else
            {
                p_Task = null;
                p_nFloat = 0;
                p_ProjectName = string.Empty;
                p_TaskID = 0;
            }

            return p_Max;
        }

        /// <summary>
        /// Push an item onto the stack.
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="p_Max"></param>
        /// <param name="Task"></param>
        /// <param name="p_PredFloat"></param>
        /// <returns></returns>
        private int AddToStack(List<ToDoTask> arr, int p_Max, Task p_Task, int p_PredFloat, string p_ProjectName, int p_TaskID)
        {
            // Appends an entry and returns the incremented top index; iIndex records that position
            // at push time.
            p_Max++;
            ToDoTask Parms = new ToDoTask();
            Parms.iIndex = p_Max;
            Parms.Task = p_Task;
            Parms.iFloat = p_PredFloat;
            Parms.ProjectName = p_ProjectName;
            Parms.TaskID = p_TaskID;
            arr.Add(Parms);
            return p_Max;
        }

        private int AddResult(PathResult[] p_arr, int p_Max, int p_TaskID, string p_sTaskName, DateTime p_ESDate, int p_nFloat)
        {
            // Fills the next slot of the path buffer and returns its index; PathResult is a
            // struct, so the array element is changed in place. The caller must keep p_Max + 1
            // within the array.
            p_Max++;
            p_arr[p_Max].TaskID = p_TaskID;
            p_arr[p_Max].TaskName = p_sTaskName;
            p_arr[p_Max].ESDate = p_ESDate;
            p_arr[p_Max].Float = p_nFloat;

            return p_Max;
        }

        private int GetResults(PathResult[] p_arr, int p_Max, out int p_PredID, out string p_sTaskName, out int p_nFloat)
        {
            // Reads the entry at p_Max and returns p_Max minus one; p_Max must be a valid index,
            // as there is no empty check.
            p_PredID = p_arr[p_Max].TaskID;
            p_sTaskName = p_arr[p_Max].TaskName;
            p_nFloat = p_arr[p_Max].Float;
            p_Max--;

            return p_Max;
        }

        /// <summary>
        /// Quick sort algorithm.
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        private static void Quick_Sort(int[,] arr, int left, int right)
        {
            // Recursively partitions the rows between left and right with Partition, then handles
            // each side of the returned position.
            if (left < right)
            {
                int pivot = Partition(arr, left, right);

                if (pivot > 1)
                {
                    Quick_Sort(arr, left, pivot - 1);
                }
                if (pivot + 1 < right)
                {
                    Quick_Sort(arr, pivot + 1, right);
                }
            }
        }

        /// <summary>
        /// Partition algorithm for quick sort
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        private static int Partition(int[,] arr, int left, int right)
        {
            // The key is column 1 and column 0 travels with it. The pivot is the key of the left
            // row; larger keys are skipped from the left and smaller ones from the right, and
            // out-of-place rows are swapped whole, so larger keys move toward the front. The right
            // index is returned when the scans meet or the two keys are equal.
            int pivot = arr[left, 1];
            while (true)
            {
                while (arr[left, 1] > pivot)
                    left++;

                while (arr[right, 1] < pivot)
                    right--;

                if (left < right)
                {
                    if (arr[left, 1] == arr[right, 1])
                        return right;

                    int temp = arr[left, 0];
                    int temp1 = arr[left, 1];
                    arr[left, 0] = arr[right, 0];
                    arr[left, 1] = arr[right, 1];
                    arr[right, 0] = temp;
                    arr[right, 1] = temp1;
                }
                else
                {
                    return right;
                }
            }

        }

        /// <summary>
        /// Sets one of the Number fields in a task to the passed value.  0 <= p_iNumberField <= 20
        /// </summary>
        /// <param name="p_task"></param>
        /// <param name="p_iNumberField"></param>
        /// <param name="p_dNumber"></param>
        private void SetNumericField(MSTA.Task p_task, int p_iNumberField, int p_dNumber)
        {
            try
            {
                // p_iNumberField is the result combo index, so 1 writes Number1 and 20 writes
                // Number20; 0 or any other value matches no case and writes nothing. Exceptions
                // from Project are swallowed, so a failed write leaves the field unchanged without
                // stopping the trace.
                switch (p_iNumberField)
                {
                    case 1:
                        p_task.Number1 = p_dNumber;
                        break;
                    case 2:
                        p_task.Number2 = p_dNumber;
                        break;
                    case 3:
                        p_task.Number3 = p_dNumber;
                        break;
                    case 4:
                        p_task.Number4 = p_dNumber;
                        break;
                    case 5:
                        p_task.Number5 = p_dNumber;
                        break;
                    case 6:
                        p_task.Number6 = p_dNumber;
                        break;
                    case 7:
                        p_task.Number7 = p_dNumber;
                        break;
                    case 8:
                        p_task.Number8 = p_dNumber;
                        break;
                    case 9:
                        p_task.Number9 = p_dNumber;
                        break;
                    case 10:
                        p_task.Number10 = p_dNumber;
                        break;
                    case 11:
                        p_task.Number11 = p_dNumber;
                        break;
                    case 12:
                        p_task.Number12 = p_dNumber;
                        break;
                    case 13:
                        p_task.Number13 = p_dNumber;
                        break;
                    case 14:
                        p_task.Number14 = p_dNumber;
                        break;
                    case 15:
                        p_task.Number15 = p_dNumber;
                        break;
                    case 16:
                        p_task.Number16 = p_dNumber;
                        break;
                    case 17:
                        p_task.Number17 = p_dNumber;
                        break;
                    case 18:
                        p_task.Number18 = p_dNumber;
                        break;
                    case 19:
                        p_task.Number19 = p_dNumber;
                        break;
                    case 20:
                        p_task.Number20 = p_dNumber;
                        break;
                }

            }
            catch { }
        }

        /// <summary>
        /// Save the setting from the dialog since they are useful for the next pass through the dialog.
        /// </summary>
        /// <param name="p_TaskUID"></param>
        private void SaveSettings(int p_TaskUID)
        {
            // Builds the string PopulateControls reads back, for example
            // "V1,12,YES,YES,3,NO,3,YES" for task 12, total slack, 3 paths, no split, result field
            // Number2 and display on; the result field is stored as its combo index plus one.
            string sValue = string.Empty;
            sValue = "V1,";

            sValue += p_TaskUID.ToString() + ",";

            sValue += radioButtonTotalSlack.Checked ? "YES," : "NO,";
            sValue += radioButtonNumberOfPaths.Checked ? "YES," : "NO,";        
            sValue += numericNumberOfPaths.Value.ToString() + ",";
            sValue += checkBoxSplitSameFloatPaths.Checked ? "YES," : "NO,";
            sValue += (comboBoxResultField.SelectedIndex + 1).ToString() + ",";
            sValue += checkBoxDisplayTrace.Checked ? "YES" : "NO";

            // A missing subkey means nothing is saved; the subkey is not created here.
            RegistryKey ToolsKey = rk.OpenSubKey(TopLevelObject.s_sRegistryAddInName, true);
            if (ToolsKey != null)
            {
                ToolsKey.SetValue("TraceFloat", sValue);
                ToolsKey.Close();
            }

        }

        /// <summary>
        /// Automatically check the Display Trace checkbox if there is no result field.  Otherwise it will seem like nothing happens.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxResultField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is "(None)"; with no result field and no window a trace would show nothing.
            // This handler also runs while the combo is filled at startup, before
            // PopulateDisplayTrace applies the saved checkbox value.
            if (comboBoxResultField.SelectedIndex == 0)
            {
                checkBoxDisplayTrace.Checked = true;
            }
        }

        /// <summary>
        /// Write the sorted results to the screen.
        /// </summary>
        private void WriteResults(PathResult[] p_arr, RichTextOutput p_dlg, int p_iLastPath, int p_PrevFloat)
        {
            // int.MinValue marks that no task has been written yet, so the first listed task never
            // shows a float change.
            int iCurFloat = int.MinValue;
            string sChangeFloat = string.Empty;

            // Write the path header only if tracing n number of paths.  If tracing fixed floats, don't need to display this.
            if (radioButtonNumberOfPaths.Checked)
            {
                sChangeFloat = "\vTasks on Path " + p_iLastPath.ToString();
                sChangeFloat += "  Total Slack: " + (p_PrevFloat / (m_project.HoursPerDay * 60.0)).ToString() + " " + (Math.Abs(p_PrevFloat) != m_project.HoursPerDay * 60 ? Duration.sDurationUnits[7] : Duration.sDurationUnits[2]);

                p_dlg.AddRichText(sChangeFloat + "\v", true, false);
            }


            // Slots are ordered by start date, latest first; blank slots with TaskID 0, including
            // never-used ones, are skipped. OrderByDescending is stable, so equal dates keep
            // buffer order.
            foreach (var sItem in p_arr.OrderByDescending(s => s.ESDate))
            {
                if (sItem.TaskID > 0)
                {
                    // With floats 0, 0, 480 only the third line gets a note, showing 480 minutes
                    // as 1 at 8 hours per day.
                    if (sItem.Float != iCurFloat && iCurFloat != int.MinValue)
                    {
                        iCurFloat = sItem.Float;
                        sChangeFloat = " (Float Change: " + (iCurFloat / (m_project.HoursPerDay * 60.0)).ToString() + " " + (Math.Abs(iCurFloat) != m_project.HoursPerDay * 60 ? Duration.sDurationUnits[7] : Duration.sDurationUnits[2]) + ")";
                    }
                    else
                    {
                        sChangeFloat = string.Empty;
                    }

                    iCurFloat = sItem.Float;

                    // The third argument is true only for tasks with zero float.
                    p_dlg.AddRichText(sItem.TaskID.ToString() + "\t" + sItem.TaskName + sChangeFloat, false, iCurFloat == 0 ? true : false);
                }
            }
        }

        private void checkBoxDisplayTrace_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Change the label text from Paths to Days if changing to a custom days level.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButtonNumberOfPaths_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the label in step with the mode, as PopulateTraceUntil does at startup.
            labelSlackPaths.Text = radioButtonNumberOfPaths.Checked ? "Number of Paths" : "Threshold (Days)";
        }

        private void comboboxTargetEndTask_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void TargetTask_Click(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The slack radios sit in panel2 and the trace-until radios in
        /// panelTraceUntil, so each pair is mutually exclusive on its own; numericNumberOfPaths
        /// keeps the default NumericUpDown range of 0 to 100 with no decimals.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TargetTask = new System.Windows.Forms.Label();
            this.comboboxTargetEndTask = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.labelSlackPaths = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxResultField = new System.Windows.Forms.ComboBox();
            this.numericNumberOfPaths = new System.Windows.Forms.NumericUpDown();
            this.checkBoxSplitSameFloatPaths = new System.Windows.Forms.CheckBox();
            this.checkBoxDisplayTrace = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.radioButtonTotalSlack = new System.Windows.Forms.RadioButton();
            this.radioButtonFreeSlack = new System.Windows.Forms.RadioButton();
            this.radioButtonNumberOfPaths = new System.Windows.Forms.RadioButton();
            this.radioButtonSlackThreshold = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panelTraceUntil = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.numericNumberOfPaths)).BeginInit();
            this.panel2.SuspendLayout();
            this.panelTraceUntil.SuspendLayout();
            this.SuspendLayout();
            // 
            // TargetTask
            // 
            this.TargetTask.AutoSize = true;
            this.TargetTask.Location = new System.Drawing.Point(23, 25);
            this.TargetTask.Name = "TargetTask";
            this.TargetTask.Size = new System.Drawing.Size(90, 13);
            this.TargetTask.TabIndex = 0;
            this.TargetTask.Text = "Target End Task:";
            this.TargetTask.Click += new System.EventHandler(this.TargetTask_Click);
            // 
            // comboboxTargetEndTask
            // 
            this.comboboxTargetEndTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboboxTargetEndTask.FormattingEnabled = true;
            this.comboboxTargetEndTask.Location = new System.Drawing.Point(144, 22);
            this.comboboxTargetEndTask.Name = "comboboxTargetEndTask";
            this.comboboxTargetEndTask.Size = new System.Drawing.Size(245, 21);
            this.comboboxTargetEndTask.TabIndex = 1;
            this.comboboxTargetEndTask.SelectedIndexChanged += new System.EventHandler(this.comboboxTargetEndTask_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 63);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Trace Using:";
            // 
            // labelSlackPaths
            // 
            this.labelSlackPaths.AutoSize = true;
            this.labelSlackPaths.Location = new System.Drawing.Point(23, 139);
            this.labelSlackPaths.Name = "labelSlackPaths";
            this.labelSlackPaths.Size = new System.Drawing.Size(86, 13);
            this.labelSlackPaths.TabIndex = 5;
            this.labelSlackPaths.Text = "Number of Paths";
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(233, 218);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(314, 218);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonHelp
            // 
            this.buttonHelp.Location = new System.Drawing.Point(26, 217);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(75, 23);
            this.buttonHelp.TabIndex = 9;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(23, 183);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Result Field:";
            // 
            // comboBoxResultField
            // 
            this.comboBoxResultField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxResultField.FormattingEnabled = true;
            this.comboBoxResultField.Location = new System.Drawing.Point(144, 180);
            this.comboBoxResultField.Name = "comboBoxResultField";
            this.comboBoxResultField.Size = new System.Drawing.Size(90, 21);
            this.comboBoxResultField.TabIndex = 11;
            this.toolTip1.SetToolTip(this.comboBoxResultField, "Select a Microsoft Project Custom Number field to store path values for custom views.");
            this.comboBoxResultField.SelectedIndexChanged += new System.EventHandler(this.comboBoxResultField_SelectedIndexChanged);
            // 
            // numericNumberOfPaths
            // 
            this.numericNumberOfPaths.Location = new System.Drawing.Point(14, 37);
            this.numericNumberOfPaths.Name = "numericNumberOfPaths";
            this.numericNumberOfPaths.Size = new System.Drawing.Size(59, 20);
            this.numericNumberOfPaths.TabIndex = 12;
            // 
            // checkBoxSplitSameFloatPaths
            // 
            this.checkBoxSplitSameFloatPaths.AutoSize = true;
            this.checkBoxSplitSameFloatPaths.Location = new System.Drawing.Point(96, 40);
            this.checkBoxSplitSameFloatPaths.Name = "checkBoxSplitSameFloatPaths";
            this.checkBoxSplitSameFloatPaths.Size = new System.Drawing.Size(163, 17);
            this.checkBoxSplitSameFloatPaths.TabIndex = 13;
            this.checkBoxSplitSameFloatPaths.Text = "Split same float predecessors";
            this.toolTip1.SetToolTip(this.checkBoxSplitSameFloatPaths, "By default, parallel logic paths with the same slack (float) value are grouped into the same float path. Check this option to split parallel paths with the same float into discrete paths.");
            this.checkBoxSplitSameFloatPaths.UseVisualStyleBackColor = true;
            // 
            // checkBoxDisplayTrace
            // 
            this.checkBoxDisplayTrace.AutoSize = true;
            this.checkBoxDisplayTrace.Location = new System.Drawing.Point(264, 182);
            this.checkBoxDisplayTrace.Name = "checkBoxDisplayTrace";
            this.checkBoxDisplayTrace.Size = new System.Drawing.Size(133, 17);
            this.checkBoxDisplayTrace.TabIndex = 14;
            this.checkBoxDisplayTrace.Text = "Display Trace Window";
            this.toolTip1.SetToolTip(this.checkBoxDisplayTrace, "List all traced tasks in a separate window.");
            this.checkBoxDisplayTrace.UseVisualStyleBackColor = true;
            this.checkBoxDisplayTrace.CheckedChanged += new System.EventHandler(this.checkBoxDisplayTrace_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(23, 100);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "Trace Until";
            // 
            // radioButtonTotalSlack
            // 
            this.radioButtonTotalSlack.AutoSize = true;
            this.radioButtonTotalSlack.Location = new System.Drawing.Point(14, 6);
            this.radioButtonTotalSlack.Name = "radioButtonTotalSlack";
            this.radioButtonTotalSlack.Size = new System.Drawing.Size(79, 17);
            this.radioButtonTotalSlack.TabIndex = 3;
            this.radioButtonTotalSlack.TabStop = true;
            this.radioButtonTotalSlack.Text = "Total Slack";
            this.toolTip1.SetToolTip(this.radioButtonTotalSlack, "Trace Paths based on Total Slack (Float)");
            this.radioButtonTotalSlack.UseVisualStyleBackColor = true;
            // 
            // radioButtonFreeSlack
            // 
            this.radioButtonFreeSlack.AutoSize = true;
            this.radioButtonFreeSlack.Location = new System.Drawing.Point(132, 4);
            this.radioButtonFreeSlack.Name = "radioButtonFreeSlack";
            this.radioButtonFreeSlack.Size = new System.Drawing.Size(101, 17);
            this.radioButtonFreeSlack.TabIndex = 4;
            this.radioButtonFreeSlack.TabStop = true;
            this.radioButtonFreeSlack.Text = "Zero Free Slack";
            this.toolTip1.SetToolTip(this.radioButtonFreeSlack, "Trace the driving path using Zero Free Slack (Float)");
            this.radioButtonFreeSlack.UseVisualStyleBackColor = true;
            this.radioButtonFreeSlack.CheckedChanged += new System.EventHandler(this.radioButtonFreeSlack_CheckedChanged);
            // 
            // radioButtonNumberOfPaths
            // 
            this.radioButtonNumberOfPaths.AutoSize = true;
            this.radioButtonNumberOfPaths.Location = new System.Drawing.Point(14, 3);
            this.radioButtonNumberOfPaths.Name = "radioButtonNumberOfPaths";
            this.radioButtonNumberOfPaths.Size = new System.Drawing.Size(104, 17);
            this.radioButtonNumberOfPaths.TabIndex = 16;
            this.radioButtonNumberOfPaths.TabStop = true;
            this.radioButtonNumberOfPaths.Text = "Number of Paths";
            this.toolTip1.SetToolTip(this.radioButtonNumberOfPaths, "The Trace will continue until the maximum number of paths specified in Number of Paths has been reached. Enter 0 to trace all available paths.");
            this.radioButtonNumberOfPaths.UseVisualStyleBackColor = true;
            this.radioButtonNumberOfPaths.CheckedChanged += new System.EventHandler(this.radioButtonNumberOfPaths_CheckedChanged);
            // 
            // radioButtonSlackThreshold
            // 
            this.radioButtonSlackThreshold.AutoSize = true;
            this.radioButtonSlackThreshold.Location = new System.Drawing.Point(132, 3);
            this.radioButtonSlackThreshold.Name = "radioButtonSlackThreshold";
            this.radioButtonSlackThreshold.Size = new System.Drawing.Size(102, 17);
            this.radioButtonSlackThreshold.TabIndex = 17;
            this.radioButtonSlackThreshold.TabStop = true;
            this.radioButtonSlackThreshold.Text = "Slack Threshold";
            this.toolTip1.SetToolTip(this.radioButtonSlackThreshold, "The trace will continue until the s[pecified Slack (Float) Threshold has been reached.");
            this.radioButtonSlackThreshold.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.radioButtonFreeSlack);
            this.panel2.Controls.Add(this.radioButtonTotalSlack);
            this.panel2.Location = new System.Drawing.Point(130, 57);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(280, 31);
            this.panel2.TabIndex = 21;
            // 
            // panelTraceUntil
            // 
            this.panelTraceUntil.Controls.Add(this.radioButtonSlackThreshold);
            this.panelTraceUntil.Controls.Add(this.radioButtonNumberOfPaths);
            this.panelTraceUntil.Controls.Add(this.checkBoxSplitSameFloatPaths);
            this.panelTraceUntil.Controls.Add(this.numericNumberOfPaths);
            this.panelTraceUntil.Location = new System.Drawing.Point(130, 99);
            this.panelTraceUntil.Name = "panelTraceUntil";
            this.panelTraceUntil.Size = new System.Drawing.Size(280, 66);
            this.panelTraceUntil.TabIndex = 22;
            // 
            // TraceFloat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 260);
            this.Controls.Add(this.checkBoxDisplayTrace);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboBoxResultField);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelSlackPaths);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboboxTargetEndTask);
            this.Controls.Add(this.TargetTask);
            this.Controls.Add(this.panelTraceUntil);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "TraceFloat";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Trace Slack/Float";
            ((System.ComponentModel.ISupportInitialize)(this.numericNumberOfPaths)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panelTraceUntil.ResumeLayout(false);
            this.panelTraceUntil.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Stack entry for a task waiting to be traced: the task, the float it is sorted by, and
        /// the project name and number taken from the predecessor text.
        /// </summary>
        public class ToDoTask
        {
            public int iIndex;
            public Task Task;
            public int iFloat;
            public string ProjectName;
            public int TaskID;
        }

        /// <summary>
        /// One buffered output line of the current path; TaskID 0 marks an empty slot, and ESDate
        /// holds the task's start, which orders the lines in WriteResults.
        /// </summary>
        private struct PathResult
        {
            public int TaskID;
            public string TaskName;
            public DateTime ESDate;
            public int Float;
        }

        private struct PredTasks
        {
            public MSTA.Task Task;
            public int PredFloat;
        }
    }
}
