/*
 * Dialog that edits the text stored in one task's DURN_DIST field. The constructor picks the task,
 * fills the distribution list and calls LoadInputData. That method splits the stored text on ';',
 * decodes segment 0 into the distribution controls and puts segments 1 to 3 into plain boxes.
 * Setting the list's selection fires comboBoxDistribution_SelectedIndexChanged, and
 * GetDistributionString later reads the enabled states it sets. On OK, buttonOK_Click rebuilds the
 * segments, keeping any beyond the fourth, and writes them back; the dialog closes with OK only
 * when the write succeeds.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Edits the input data of the selected task: its duration distribution (segment 0 of the
    /// DURN_DIST text field, in the form GlobalEditDialog2 writes), its branching data and its
    /// correlation sources and coefficients (segments 1 to 3). Values are percentages of the
    /// task's remaining duration.
    /// </summary>
    public class EditDialog : ZenvilioForm
    {
        private MSPDataAccess m_dataAccess;
        private MSP.Task m_task;
        /// <summary>
        /// Segments of the stored field as read at load; buttonOK_Click copies back unchanged those
        /// it does not edit.
        /// </summary>
        private string[] m_saSegments;
        /// <summary>
        /// True when the stored distribution began with an upper-case letter; the rebuilt string is
        /// written in the same case.
        /// </summary>
        private bool m_bUpperCase;

        private Label labelTask;
        private Label labelDistribution;
        private ComboBox comboBoxDistribution;
        private Label labelOptimistic;
        private TextBox textBoxOptimistic;
        private Label labelMostLikely;
        private TextBox textBoxMostLikely;
        private Label labelPessimistic;
        private TextBox textBoxPessimistic;
        private Label labelConfidence;
        private TextBox textBoxConfidence;
        private Label labelBranching;
        private TextBox textBoxBranching;
        private Label labelCorrelationSources;
        private TextBox textBoxCorrelationSources;
        private Label labelCorrelationPercent;
        private TextBox textBoxCorrelationPercent;
        private Button buttonOK;
        private Button buttonCancel;

        public EditDialog(MSP.Project p_project, MSPDataAccess p_dataAccess)
        {
            m_dataAccess = p_dataAccess;
            InitializeComponent();
            // Items go in the array's order, so SelectedIndex can be cast to
            // DistributionTypeIndices.
            for (int i = 0; i < Sampler.arrDistributionTypeStrings.Length; i++)
            {
                comboBoxDistribution.Items.Add(Sampler.arrDistributionTypeStrings[i]);
            }
            foreach (MSP.Task task in RiskAnalysis.GetSelectedTaskList())
            {
                // The first selected task that is not null, not a summary and not foreign by
                // Activity.IsForeign is edited; any others are ignored.
                if (task != null && !task.Summary && !Activity.IsForeign(task))
                {
                    m_task = task;
                    break;
                }
            }
            // With no such task nothing is loaded, and the list and OK are disabled, leaving only
            // Cancel.
            if (m_task == null)
            {
                labelTask.Text = "Select a task in Project before editing its input data.";
                comboBoxDistribution.Enabled = false;
                buttonOK.Enabled = false;
                return;
            }
            labelTask.Text = "Task " + m_task.ID.ToString() + ": " + m_task.Name;
            LoadInputData(m_dataAccess.GetTextField(m_task, MSPDataAccess.TextFields.DURN_DIST));
        }

        /// <summary>
        /// Shows the task's stored input data, or the global defaults when it has none.
        /// </summary>
        private void LoadInputData(string p_sInputData)
        {
            // Splitting an empty field still gives one empty segment, so m_saSegments[0] exists
            // and a task without data gets the global defaults and confidence 100.
            m_saSegments = p_sInputData.Split(';');
            string sDistribution = m_saSegments[0];
            int nType = (int)Options.s_eDistType;
            double dOptimistic = Options.s_dOptimistic;
            double dMostLikely = Options.s_dMostLikely;
            double dPessimistic = Options.s_dPessimistic;
            string sConfidence = "100";
            if (sDistribution.Length > 0)
            {
                char cType = char.ToUpper(sDistribution[0]);
                // Only a letter A to Z counts as upper case; an empty field leaves this false, so
                // new data is written in lower case.
                m_bUpperCase = ('A' <= sDistribution[0]) && (sDistribution[0] <= 'Z');
                for (int i = 0; i < Sampler.arrDistributionTypeStrings.Length; i++)
                {
                    char cFirst = Sampler.arrDistributionTypeStrings[i][0];
                    // There is no break, so the last type string whose first letter matches wins;
                    // the constant type, whose string starts with '(', is matched by 'C'. With no
                    // match the global default type stays.
                    if (char.ToUpper(cFirst) == cType || (cFirst == '(' && cType == 'C'))
                        nType = i;
                }
                string[] saValues = sDistribution.Substring(1).Split(',');
                // Values after the type letter are optimistic, most likely, pessimistic, a fourth
                // this dialog skips, then confidence; e.g. "L80,,130,1,90" has five values, so the
                // confidence box gets "90".
                if (saValues.Length >= 3)
                {
                    ParseStoredPercent(saValues[0], ref dOptimistic);
                    ParseStoredPercent(saValues[1], ref dMostLikely);
                    ParseStoredPercent(saValues[2], ref dPessimistic);
                }
                if (saValues.Length >= 5)
                    sConfidence = saValues[4];
            }
            // Setting the index fires comboBoxDistribution_SelectedIndexChanged, which enables the
            // boxes this type uses.
            comboBoxDistribution.SelectedIndex = nType;
            textBoxOptimistic.Text = PercentToDisplayString(dOptimistic);
            textBoxMostLikely.Text = PercentToDisplayString(dMostLikely);
            textBoxPessimistic.Text = PercentToDisplayString(dPessimistic);
            textBoxConfidence.Text = sConfidence;
            textBoxBranching.Text = GetSegment(1);
            textBoxCorrelationSources.Text = GetSegment(2);
            textBoxCorrelationPercent.Text = GetSegment(3);
        }

        /// <summary>
        /// Stored percentages use '.' as decimal separator; an empty or unreadable value keeps the
        /// default.
        /// </summary>
        private static void ParseStoredPercent(string p_sText, ref double p_dPercent)
        {
            double d;
            if (Sampler.ParsePercent(p_sText, out d))
                p_dPercent = d;
        }

        private string GetSegment(int p_nIndex)
        {
            // Segments past the end read as empty, so a task storing only a distribution shows
            // empty branching and correlation boxes.
            return (p_nIndex < m_saSegments.Length) ? m_saSegments[p_nIndex] : string.Empty;
        }

        private bool IsConstant()
        {
            return Sampler.arrDistributionTypeStrings[comboBoxDistribution.SelectedIndex][0] == '(';
        }

        private void comboBoxDistribution_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This cast needs the list items in the order of arrDistributionTypeStrings, as the
            // constructor adds them.
            Sampler.DistributionTypeIndices eType = (Sampler.DistributionTypeIndices)comboBoxDistribution.SelectedIndex;
            bool bConstant = IsConstant();
            textBoxOptimistic.Enabled = !bConstant;
            textBoxPessimistic.Enabled = !bConstant;
            textBoxConfidence.Enabled = !bConstant;
            // Normal, lognormal and uniform curves are defined by their end points alone.
            textBoxMostLikely.Enabled = !bConstant && eType != Sampler.DistributionTypeIndices.DIST_NORMAL
                && eType != Sampler.DistributionTypeIndices.DIST_LOGNORMAL && eType != Sampler.DistributionTypeIndices.DIST_UNIFORM;
        }

        /// <summary>
        /// Builds the distribution string as GlobalEditDialog2 does, in the task's existing letter
        /// case, or returns false after telling the user what is wrong.
        /// </summary>
        private bool GetDistributionString(out string p_sDistribution)
        {
            p_sDistribution = "c";
            if (!IsConstant())
            {
                string s = Sampler.arrDistributionTypeStrings[comboBoxDistribution.SelectedIndex].Substring(0, 1);
                double dOptimistic;
                double dMostLikely = 0.0;
                double dPessimistic;
                bool bInvalid = !ParsePercent(textBoxOptimistic.Text, out dOptimistic);
                bInvalid |= !ParsePercent(textBoxPessimistic.Text, out dPessimistic);
                // When most likely is disabled it takes the optimistic value, so the order check
                // below compares only the end points.
                if (textBoxMostLikely.Enabled)
                    bInvalid |= !ParsePercent(textBoxMostLikely.Text, out dMostLikely);
                else
                    dMostLikely = dOptimistic;
                // For example, 80, 100, 130 passes, while 130, 100, 80 fails on order and 100,
                // 100, 100 fails because the end points are equal.
                if (bInvalid || dOptimistic > dMostLikely || dMostLikely > dPessimistic || dOptimistic == dPessimistic)
                {
                    MessageBox.Show("The optimistic duration must not exceed the most likely value, the pessimistic must be at least equal to the most likely value, and they cannot be the same.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                if ((s == "L" || s == "l") && dOptimistic <= 0.0)
                {
                    MessageBox.Show("The optimistic duration for Lognormal distribution must be greater than zero.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                int nConfidence;
                // int.TryParse takes a whole number only, so "90%" or "90.5" is rejected.
                if (!int.TryParse(textBoxConfidence.Text, out nConfidence) || nConfidence < 1 || nConfidence > 100)
                {
                    MessageBox.Show("Confidence interval must be between 1 and 100%.");
                    return false;
                }
                // A disabled most likely box leaves its slot empty, and ",1" fills the fourth
                // value that LoadInputData skips. For example, lognormal from 80 to 130 at 90%
                // confidence gives "L80,,130,1,90".
                s += PercentToStoredString(dOptimistic) + "," + (textBoxMostLikely.Enabled ? PercentToStoredString(dMostLikely) : string.Empty)
                    + "," + PercentToStoredString(dPessimistic) + ",1";
                // A confidence of 100 is left out, and LoadInputData then reads 100 as its
                // default.
                if (nConfidence != 100)
                    s += "," + nConfidence.ToString();
                p_sDistribution = s;
            }
            // The case of the whole string follows the stored one, constant "c" included; digits
            // and commas are unchanged.
            p_sDistribution = m_bUpperCase ? p_sDistribution.ToUpper() : p_sDistribution.ToLower();
            return true;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                string sDistribution;
                if (!GetDistributionString(out sDistribution))
                    return;
                // At least four segments are kept, so indices 1 to 3 exist even when the stored
                // field had fewer; any segments beyond them are copied unchanged.
                int nCount = Math.Max(m_saSegments.Length, 4);
                string[] saSegments = new string[nCount];
                for (int i = 0; i < nCount; i++)
                    saSegments[i] = GetSegment(i);
                saSegments[0] = sDistribution;
                saSegments[1] = textBoxBranching.Text.Trim();
                saSegments[2] = textBoxCorrelationSources.Text.Trim();
                saSegments[3] = textBoxCorrelationPercent.Text.Trim();
                // Empty trailing segments are not stored, so a task with a distribution only
                // holds just that.
                string sValue = string.Join(";", saSegments).TrimEnd(';');
                // Only a successful write closes the dialog with OK; on false it stays open with
                // the user's entries.
                if (m_dataAccess.SetTextField(m_task, MSPDataAccess.TextFields.DURN_DIST, sValue))
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception while building or writing the value is shown, and the dialog stays
                // open.
                TopLevelObject.ShowMessage(ex.Message, "Task Edit OK");
            }
        }

        private void textBoxPercent_Leave(object sender, EventArgs e)
        {
            string sDisplay;
            TextboxPercent_Leave((TextBox)sender, out sDisplay);
        }

        /// <summary>
        /// A percentage as shown to the user, e.g. 75 gives "75%" and 62.25 gives "62.3%".
        /// </summary>
        public static string PercentToDisplayString(double p_dPercent)
        {
            return p_dPercent.ToString("0.#", CultureInfo.CurrentCulture) + "%";
        }

        /// <summary>
        /// A percentage as stored in the project, always with '.' as decimal separator.
        /// </summary>
        public static string PercentToStoredString(double p_dPercent)
        {
            // Invariant formatting, so 62.5 gives "62.5" whatever the user's decimal separator.
            return p_dPercent.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a percentage typed by the user, with or without a trailing '%'. Returns false,
        /// and 0, when the text is not a number.
        /// </summary>
        public static bool ParsePercent(string p_sText, out double p_dPercent)
        {
            // For example, " 75 % " is trimmed to "75 %", loses the '%', is trimmed again and
            // reads as 75; the number itself is parsed in the user's culture.
            string s = p_sText.Trim();
            if (s.EndsWith("%"))
                s = s.Substring(0, s.Length - 1).Trim();
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out p_dPercent))
                return true;
            p_dPercent = 0.0;
            return false;
        }

        /// <summary>
        /// Reads a number in the user's format; text that is not a number counts as 0, like an
        /// empty box.
        /// </summary>
        public static double ParseDouble(string p_sText)
        {
            double d;
            if (double.TryParse(p_sText.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                return d;
            return 0.0;
        }

        /// <summary>
        /// Rewrites a percentage box in display form when the user leaves it. Text that is not a
        /// number is left for the OK check to report.
        /// </summary>
        public static void TextboxPercent_Leave(TextBox p_textBox, out string p_sDisplayText)
        {
            double d;
            // For example, "7.5" becomes "7.5%" when the box loses focus.
            if (ParsePercent(p_textBox.Text, out d))
                p_textBox.Text = PercentToDisplayString(d);
            p_sDisplayText = p_textBox.Text;
        }

        private void AddRow(Label p_label, string p_sLabel, Control p_control, int p_nTop, int p_nWidth)
        {
            p_label.AutoSize = true;
            // Labels sit 3 pixels below their control's top, and controls start at x 180, so each
            // row lines up in two columns.
            p_label.Location = new Point(12, p_nTop + 3);
            p_label.Text = p_sLabel;
            p_control.Location = new Point(180, p_nTop);
            p_control.Size = new Size(p_nWidth, 20);
            this.Controls.Add(p_label);
            this.Controls.Add(p_control);
        }

        /// <summary>
        /// The layout is built by hand, with rows at fixed tops from 40 to 236 and the buttons
        /// below. Cancel carries DialogResult.Cancel and closes by itself, while OK has none and
        /// closes only through buttonOK_Click. Enter and Escape reach them through AcceptButton and
        /// CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelTask = new Label();
            this.labelDistribution = new Label();
            this.comboBoxDistribution = new ComboBox();
            this.labelOptimistic = new Label();
            this.textBoxOptimistic = new TextBox();
            this.labelMostLikely = new Label();
            this.textBoxMostLikely = new TextBox();
            this.labelPessimistic = new Label();
            this.textBoxPessimistic = new TextBox();
            this.labelConfidence = new Label();
            this.textBoxConfidence = new TextBox();
            this.labelBranching = new Label();
            this.textBoxBranching = new TextBox();
            this.labelCorrelationSources = new Label();
            this.textBoxCorrelationSources = new TextBox();
            this.labelCorrelationPercent = new Label();
            this.textBoxCorrelationPercent = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelTask.Location = new Point(12, 12);
            this.labelTask.Size = new Size(356, 20);
            this.Controls.Add(this.labelTask);
            this.comboBoxDistribution.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDistribution.SelectedIndexChanged += new EventHandler(this.comboBoxDistribution_SelectedIndexChanged);
            AddRow(this.labelDistribution, "Duration distribution:", this.comboBoxDistribution, 40, 188);
            AddRow(this.labelOptimistic, "Optimistic (% of remaining):", this.textBoxOptimistic, 70, 60);
            AddRow(this.labelMostLikely, "Most likely (% of remaining):", this.textBoxMostLikely, 96, 60);
            AddRow(this.labelPessimistic, "Pessimistic (% of remaining):", this.textBoxPessimistic, 122, 60);
            AddRow(this.labelConfidence, "Confidence (%):", this.textBoxConfidence, 148, 60);
            AddRow(this.labelBranching, "Branching data:", this.textBoxBranching, 184, 188);
            AddRow(this.labelCorrelationSources, "Correlation sources:", this.textBoxCorrelationSources, 210, 188);
            AddRow(this.labelCorrelationPercent, "Correlation coefficients (%):", this.textBoxCorrelationPercent, 236, 188);
            // The confidence is a whole number without '%', as GlobalEditDialog2 reads it.
            foreach (TextBox textBox in new TextBox[] { this.textBoxOptimistic, this.textBoxMostLikely, this.textBoxPessimistic })
                textBox.Leave += new EventHandler(this.textBoxPercent_Leave);

            this.buttonOK.Location = new Point(212, 276);
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(293, 276);
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "Cancel";
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(380, 311);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Edit Task Input Data";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
