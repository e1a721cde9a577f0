/*
 * Loads the run options from Options into the controls and lists the project summary task and the
 * project's tasks as schedule and cost sensitivity targets, then writes the choices back to
 * Options before a run or on Close. Run checks DURN_DIST for input data, offering global edit when
 * there is none, then builds a RiskAnalysis and runs it with the progress bar while m_bRunning
 * disables every control except the progress bar and the Close button, which turns into Cancel. A
 * completed run opens the chosen views, which share that RiskAnalysis, and closes the dialog with
 * OK. A thrown or unfinished run resets the progress bar and leaves the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Runs the Monte Carlo analysis of the project. It shows and edits the run options kept in
    /// Options (iterations, fixed seed, sensitivity targets and the views shown afterwards), offers
    /// the global edit when no task has input data, runs the analysis with progress and cancel,
    /// and then opens the message log, tornado and histogram views the options ask for.
    /// </summary>
    public class RiskAnalysisDialog : ZenvilioForm
    {
        private MSP.Project m_project;
        private MSPDataAccess m_dataAccess;
        private TopLevelObject m_tlo;
        /// <summary>
        /// A new analysis is made for each run, and ShowResults passes it to the report windows.
        /// While m_bRunning is set, Cancel requests go to it.
        /// </summary>
        private RiskAnalysis m_ra;
        /// <summary>
        /// This flag is set only from the start of a run until Run returns or throws.
        /// EnableControls, buttonClose_Click and FormClosing all read it.
        /// </summary>
        private bool m_bRunning;

        private Label labelIterations;
        private NumericUpDown numericUpDownIterations;
        private CheckBox checkBoxFixedSeed;
        private Label labelTarget;
        private ComboBox comboBoxTarget;
        private Label labelCostTarget;
        private ComboBox comboBoxCostTarget;
        private GroupBox groupBoxShow;
        private CheckBox checkBoxMessageLog;
        private CheckBox checkBoxTornado;
        private CheckBox checkBoxCostTornado;
        private CheckBox checkBoxEFHistogram;
        private CheckBox checkBoxCostHistogram;
        private ProgressBar progressBar1;
        private Button buttonGlobalEdit;
        private Button buttonRun;
        private Button buttonClose;

        public RiskAnalysisDialog(MSP.Project p_project, MSPDataAccess p_dataAccess, TopLevelObject p_tlo)
        {
            m_project = p_project;
            m_dataAccess = p_dataAccess;
            m_tlo = p_tlo;
            InitializeComponent();

            // NumericUpDown.Value throws outside Minimum..Maximum, so the stored count is clamped
            // to 1..100000 first. For example, 0 becomes 1 and 250000 becomes 100000.
            numericUpDownIterations.Value = Math.Max(numericUpDownIterations.Minimum, Math.Min(numericUpDownIterations.Maximum, Options.s_nSimulations));
            checkBoxFixedSeed.Checked = Options.s_bUseFixedSeed;
            checkBoxMessageLog.Checked = Options.s_bShowMessageLog;
            checkBoxTornado.Checked = Options.s_bShowTornado;
            checkBoxCostTornado.Checked = Options.s_bShowCostTornado;
            checkBoxEFHistogram.Checked = Options.s_bShowEFHistogram;
            checkBoxCostHistogram.Checked = Options.s_bShowCostHistogram;
            // A target is a task ID; 0 is the project summary task, the finish of the project.
            AddTargetTask(m_project.ProjectSummaryTask);
            foreach (MSP.Task task in m_project.Tasks)
            {
                AddTargetTask(task);
            }
            SelectTarget(comboBoxTarget, Options.s_nSensitivityTarget);
            SelectTarget(comboBoxCostTarget, Options.s_nCostSensitivityTarget);
        }

        /// <summary>
        /// Null entries and tasks that Activity.IsForeign rejects are skipped. Each list gets its
        /// own ListBoxTask, so the two selections are independent.
        /// </summary>
        private void AddTargetTask(MSP.Task p_task)
        {
            if (p_task != null && !Activity.IsForeign(p_task))
            {
                comboBoxTarget.Items.Add(new ListBoxTask(p_task));
                comboBoxCostTarget.Items.Add(new ListBoxTask(p_task));
            }
        }

        /// <summary>
        /// Selects the entry whose task ID equals p_nID, or entry 0 when none does, for example
        /// when the stored target task was deleted. The list must not be empty.
        /// </summary>
        private static void SelectTarget(ComboBox p_comboBox, int p_nID)
        {
            p_comboBox.SelectedIndex = 0;
            for (int i = 0; i < p_comboBox.Items.Count; i++)
            {
                if (((ListBoxTask)p_comboBox.Items[i]).GetTask().ID == p_nID)
                {
                    p_comboBox.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// SelectTarget always leaves an entry selected, and DropDownList style keeps the user from
        /// clearing it.
        /// </summary>
        private static MSP.Task GetTarget(ComboBox p_comboBox)
        {
            return ((ListBoxTask)p_comboBox.SelectedItem).GetTask();
        }

        /// <summary>
        /// Copies the dialog's settings into Options, which the analysis reads and which are saved
        /// with the project.
        /// </summary>
        private void StoreOptions()
        {
            Options.s_nSimulations = (int)numericUpDownIterations.Value;
            Options.s_bUseFixedSeed = checkBoxFixedSeed.Checked;
            Options.s_bShowMessageLog = checkBoxMessageLog.Checked;
            Options.s_bShowTornado = checkBoxTornado.Checked;
            Options.s_bShowCostTornado = checkBoxCostTornado.Checked;
            Options.s_bShowEFHistogram = checkBoxEFHistogram.Checked;
            Options.s_bShowCostHistogram = checkBoxCostHistogram.Checked;
            // Targets are saved by task ID, which is what SelectTarget matches on the next time
            // the dialog opens.
            Options.s_nSensitivityTarget = GetTarget(comboBoxTarget).ID;
            Options.s_nCostSensitivityTarget = GetTarget(comboBoxCostTarget).ID;
        }

        /// <summary>
        /// True when at least one task has input data other than a constant duration.
        /// </summary>
        private bool HasInputData()
        {
            foreach (MSP.Task task in m_project.Tasks)
            {
                if (task != null && !task.Summary)
                {
                    string s = m_dataAccess.GetTextField(task, MSPDataAccess.TextFields.DURN_DIST);
                    // The first letter of the distribution text gives its type, and 'c' or 'C' is
                    // a constant. So text such as "t80,100,130,1" counts as input data, while "c"
                    // or empty text does not.
                    if (s.Length > 0 && s[0] != 'c' && s[0] != 'C')
                        return true;
                }
            }
            return false;
        }

        private void buttonGlobalEdit_Click(object sender, EventArgs e)
        {
            m_tlo.GlobalEdit(false, true);
        }

        private void buttonRun_Click(object sender, EventArgs e)
        {
            // The options are stored before the input-data prompt, so the dialog's settings are
            // kept even when the user cancels there.
            StoreOptions();
            if (!HasInputData())
            {
                DialogResult r = MessageBox.Show("None of the tasks has any risk analysis input data, so every duration would be fixed. "
                    + "Do you want to enter a distribution for all tasks with Global Edit first?",
                    "Risk Analysis", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Cancel leaves the dialog open, No runs with every duration fixed, and Yes runs
                // after the global edit.
                if (r == DialogResult.Cancel)
                    return;
                if (r == DialogResult.Yes)
                    m_tlo.GlobalEdit(false, true);
            }
            // This stays false when the analysis throws, so a failure takes the same path as an
            // unfinished run.
            bool bCompleted = false;
            try
            {
                m_ra = new RiskAnalysis(m_project, m_dataAccess);
                m_bRunning = true;
                // m_bRunning must be set before EnableControls so that the controls disable and
                // Close reads Cancel during the run.
                EnableControls();
                this.Cursor = Cursors.WaitCursor;
                bCompleted = m_ra.Run(progressBar1);
            }
            catch (Exception ex)
            {
                TopLevelObject.ShowMessage(ex.Message, "Risk Analysis");
            }
            // Because these lines come after the catch, they run whether Run returned or threw, so
            // the controls are always re-enabled.
            this.Cursor = Cursors.Default;
            m_bRunning = false;
            EnableControls();
            if (!bCompleted)
            {
                progressBar1.Value = 0;
                return;
            }
            ShowResults();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Opens the views the options ask for. The report windows stay open after this dialog
        /// closes; the histograms are shown one after the other.
        /// </summary>
        private void ShowResults()
        {
            // StoreOptions has just run, so these selections match the targets in Options.
            MSP.Task taskTarget = GetTarget(comboBoxTarget);
            MSP.Task taskCostTarget = GetTarget(comboBoxCostTarget);
            if (Options.s_bShowMessageLog)
                ShowStandardReport("Message Log", taskTarget, false);
            if (Options.s_bShowTornado)
                ShowStandardReport("Tornado (Schedule)", taskTarget, false);
            if (Options.s_bShowCostTornado)
                ShowStandardReport("Tornado (Cost)", taskCostTarget, true);
            if (Options.s_bShowEFHistogram)
                ShowHistogram(taskTarget, MSPDataAccess.TextFields.HIST_EF);
            if (Options.s_bShowCostHistogram)
                ShowHistogram(taskCostTarget, MSPDataAccess.TextFields.HIST_COST);
        }

        private void ShowStandardReport(string p_sName, MSP.Task p_taskTarget, bool p_bIsCost)
        {
            try
            {
                // Each report opens in its own modeless window. A failure is reported under that
                // view's name and does not stop the views after it.
                Form1 form = new Form1(m_project, null, m_dataAccess);
                form.LoadStandardReport(p_sName, m_ra, p_taskTarget, p_bIsCost);
                form.Show();
            }
            catch (Exception ex)
            {
                TopLevelObject.ShowMessage(ex.Message, "Show " + p_sName);
            }
        }

        private void ShowHistogram(MSP.Task p_task, MSPDataAccess.TextFields p_eField)
        {
            try
            {
                Report report = new Report(m_project, new MSPAddInDataPersister(m_project), m_dataAccess, true);
                report.ShowReport(null, Report.Mode.FROM_GRID, p_task, p_eField, null, null, null, null);
            }
            catch (Exception ex)
            {
                TopLevelObject.ShowMessage(ex.Message, "Show Histogram");
            }
        }

        private void EnableControls()
        {
            // Only top-level controls are walked. The check boxes inside groupBoxShow follow the
            // group box's Enabled state.
            foreach (Control c in this.Controls)
            {
                c.Enabled = !m_bRunning;
            }
            // These two are re-enabled after the loop, so a run can show progress and be
            // cancelled.
            progressBar1.Enabled = true;
            buttonClose.Enabled = true;
            buttonClose.Text = m_bRunning ? "Cancel" : "Close";
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            if (m_bRunning)
            {
                // During a run this only asks the analysis to stop. The dialog stays open until
                // Run returns in buttonRun_Click.
                m_ra.Cancel();
                return;
            }
            // When no run is active, the settings are saved even if no run takes place.
            StoreOptions();
            this.Close();
        }

        private void RiskAnalysisDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The window cannot be closed during a run; Cancel stops the run first.
            if (m_bRunning)
            {
                m_ra.Cancel();
                // Cancelling the close keeps the window open while the run stops.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The range 1 to 100000 set here is the range the constructor clamps the stored iteration
        /// count to. No handlers are attached to the check boxes or combo boxes, so setting their
        /// values in the constructor triggers no handler code.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelIterations = new Label();
            this.numericUpDownIterations = new NumericUpDown();
            this.checkBoxFixedSeed = new CheckBox();
            this.labelTarget = new Label();
            this.comboBoxTarget = new ComboBox();
            this.labelCostTarget = new Label();
            this.comboBoxCostTarget = new ComboBox();
            this.groupBoxShow = new GroupBox();
            this.checkBoxMessageLog = new CheckBox();
            this.checkBoxTornado = new CheckBox();
            this.checkBoxCostTornado = new CheckBox();
            this.checkBoxEFHistogram = new CheckBox();
            this.checkBoxCostHistogram = new CheckBox();
            this.progressBar1 = new ProgressBar();
            this.buttonGlobalEdit = new Button();
            this.buttonRun = new Button();
            this.buttonClose = new Button();
            ((System.ComponentModel.ISupportInitialize)this.numericUpDownIterations).BeginInit();
            this.groupBoxShow.SuspendLayout();
            this.SuspendLayout();

            this.labelIterations.AutoSize = true;
            this.labelIterations.Location = new Point(12, 15);
            this.labelIterations.Text = "Iterations:";
            this.numericUpDownIterations.Location = new Point(170, 12);
            this.numericUpDownIterations.Size = new Size(80, 20);
            this.numericUpDownIterations.Minimum = 1;
            this.numericUpDownIterations.Maximum = 100000;
            this.numericUpDownIterations.Increment = 100;
            this.checkBoxFixedSeed.Location = new Point(260, 12);
            this.checkBoxFixedSeed.Size = new Size(148, 20);
            this.checkBoxFixedSeed.Text = "Use a fixed seed";
            this.labelTarget.AutoSize = true;
            this.labelTarget.Location = new Point(12, 47);
            this.labelTarget.Text = "Schedule sensitivity target:";
            this.comboBoxTarget.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxTarget.Location = new Point(170, 44);
            this.comboBoxTarget.Size = new Size(238, 21);
            this.labelCostTarget.AutoSize = true;
            this.labelCostTarget.Location = new Point(12, 76);
            this.labelCostTarget.Text = "Cost sensitivity target:";
            this.comboBoxCostTarget.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxCostTarget.Location = new Point(170, 73);
            this.comboBoxCostTarget.Size = new Size(238, 21);

            this.groupBoxShow.Location = new Point(12, 106);
            this.groupBoxShow.Size = new Size(396, 96);
            this.groupBoxShow.Text = "After the analysis, show";
            AddShowBox(this.checkBoxMessageLog, "Message log", 12, 20);
            AddShowBox(this.checkBoxTornado, "Schedule tornado", 12, 44);
            AddShowBox(this.checkBoxCostTornado, "Cost tornado", 12, 68);
            AddShowBox(this.checkBoxEFHistogram, "Finish histogram", 200, 20);
            AddShowBox(this.checkBoxCostHistogram, "Cost histogram", 200, 44);

            this.progressBar1.Location = new Point(12, 212);
            this.progressBar1.Size = new Size(396, 18);

            this.buttonGlobalEdit.Location = new Point(12, 242);
            this.buttonGlobalEdit.Size = new Size(95, 23);
            this.buttonGlobalEdit.Text = "Global Edit...";
            this.buttonGlobalEdit.Click += new EventHandler(this.buttonGlobalEdit_Click);
            this.buttonRun.Location = new Point(252, 242);
            this.buttonRun.Size = new Size(75, 23);
            this.buttonRun.Text = "Run";
            this.buttonRun.Click += new EventHandler(this.buttonRun_Click);
            this.buttonClose.Location = new Point(333, 242);
            this.buttonClose.Size = new Size(75, 23);
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);

            this.AcceptButton = this.buttonRun;
            this.ClientSize = new Size(420, 277);
            this.Controls.Add(this.labelIterations);
            this.Controls.Add(this.numericUpDownIterations);
            this.Controls.Add(this.checkBoxFixedSeed);
            this.Controls.Add(this.labelTarget);
            this.Controls.Add(this.comboBoxTarget);
            this.Controls.Add(this.labelCostTarget);
            this.Controls.Add(this.comboBoxCostTarget);
            this.Controls.Add(this.groupBoxShow);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.buttonGlobalEdit);
            this.Controls.Add(this.buttonRun);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RiskAnalysisDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Risk Analysis";
            this.FormClosing += new FormClosingEventHandler(this.RiskAnalysisDialog_FormClosing);
            ((System.ComponentModel.ISupportInitialize)this.numericUpDownIterations).EndInit();
            this.groupBoxShow.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Each check box is 180 wide, so columns placed at x 12 and x 200 fit inside the 396-wide
        /// group box.
        /// </summary>
        private void AddShowBox(CheckBox p_checkBox, string p_sText, int p_nX, int p_nY)
        {
            p_checkBox.Location = new Point(p_nX, p_nY);
            p_checkBox.Size = new Size(180, 20);
            p_checkBox.Text = p_sText;
            this.groupBoxShow.Controls.Add(p_checkBox);
        }
    }
}
