/*
 * Shows a Report's graph options in a fixed-size dialog and writes them back only when OK passes
 * its check. The constructor copies the report's colours into a private array, builds the
 * controls, then loads each control from the report's fields. Colour picks and all other edits
 * stay in the dialog until OnOK assigns every field at once, so Cancel leaves the report as it
 * was. The manual scale is shown through the report's FormatValue, read back through ParseValue
 * and stored as the two whole numbers joined by a space.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// The graph options of a Report: what to draw, the confidence lines and where their labels
    /// go, a manual scale in the graph's units, the grid line spacing and the colours. The
    /// options are copied back to the report only on OK.
    /// </summary>
    public class ReportOptionsDialog : ZenvilioForm
    {
        /// <summary>
        /// The order must match s_arrIntervalNames, because the combo's SelectedIndex is cast to
        /// and from this enum directly; e.g. index 3 is TEN_FIFTY_NINETY, shown as "10%, 50%, 90%".
        /// </summary>
        public enum ConfidenceIntervals
        {
            NONE,
            FIFTY,
            TWENTY_FIFTY_EIGHTY,
            TEN_FIFTY_NINETY,
            FIVE_FIFTY_NINETY_FIVE,
        }

        /// <summary>
        /// Cast to and from the position combo's index like ConfidenceIntervals: HORIZONTAL is
        /// "Above the graph", VERTICAL is "Along the lines".
        /// </summary>
        public enum ConfidencePosition
        {
            HORIZONTAL,
            VERTICAL,
        }

        private static readonly string[] s_arrIntervalNames = { "None", "50%", "20%, 50%, 80%", "10%, 50%, 90%", "5%, 50%, 95%" };
        private static readonly string[] s_arrPositionNames = { "Above the graph", "Along the lines" };
        /// <summary>
        /// Colour button i takes name i, so the report's colour array must not hold more entries
        /// than these four names.
        /// </summary>
        private static readonly string[] s_arrColorNames = { "Histogram...", "S-Curve...", "Confidence Band...", "Confidence Lines..." };

        private Report m_report;
        /// <summary>
        /// A copy of the report's colours, so picks made here reach the report only when OK hands
        /// this array over.
        /// </summary>
        private Color[] m_arrColors;

        private CheckBox m_checkHistogram;
        private CheckBox m_checkSCurve;
        private CheckBox m_checkStatistics;
        private ComboBox m_comboIntervals;
        private ComboBox m_comboPosition;
        private CheckBox m_checkManual;
        private TextBox m_textMin;
        private TextBox m_textMax;
        private NumericUpDown m_numericMarker;
        private Button[] m_arrColorButtons;
        private Button m_buttonOK;
        private Button m_buttonCancel;

        public ReportOptionsDialog(Report p_report)
        {
            m_report = p_report;
            // Cloned before InitializeComponent, which creates one colour button per entry and
            // paints it from this array.
            m_arrColors = (Color[])p_report.m_arrColors.Clone();
            InitializeComponent();

            m_checkHistogram.Checked = p_report.m_bIncludeHistogram;
            m_checkSCurve.Checked = p_report.m_bIncludeSCurve;
            m_checkStatistics.Checked = p_report.m_bShowStatistics;
            // Relies on the enum order matching the combo's item order.
            m_comboIntervals.SelectedIndex = (int)p_report.m_eConfidenceIntervals;
            m_comboPosition.SelectedIndex = (int)p_report.m_eConfidencePosition;
            m_checkManual.Checked = p_report.m_bManualScaling;
            int nMin, nMax;
            // The text boxes are filled only when the report holds a manual scale; otherwise they
            // stay empty even if the check box is ticked.
            if (p_report.GetManualScale(out nMin, out nMax))
            {
                m_textMin.Text = p_report.FormatValue(nMin);
                m_textMax.Text = p_report.FormatValue(nMax);
            }
            // Clamps the stored spacing into the up-down's 5 to 50 range, since setting Value
            // outside Minimum and Maximum throws; e.g. a stored 0 shows as 5 and a stored 60 as
            // 50.
            m_numericMarker.Value = Math.Max(m_numericMarker.Minimum, Math.Min(m_numericMarker.Maximum, p_report.m_nYMarkerInterval));
            // Setting Checked raises CheckedChanged only when the value changes, so this call
            // matches the text boxes to the box when it stayed unticked.
            EnableControls();
            InitializeZenvilioForm();
        }

        private void InitializeComponent()
        {
            Text = "Graph Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 330);

            m_checkHistogram = AddCheckBox("Show histogram", 12, 12);
            m_checkSCurve = AddCheckBox("Show S-curve", 12, 36);
            m_checkStatistics = AddCheckBox("Show mean and standard deviation", 12, 60);

            AddLabel("Confidence lines:", 12, 92);
            m_comboIntervals = AddCombo(s_arrIntervalNames, 150, 88);
            AddLabel("Line labels:", 12, 122);
            m_comboPosition = AddCombo(s_arrPositionNames, 150, 118);

            m_checkManual = AddCheckBox("Manual scale from", 12, 154);
            m_checkManual.Width = 130;
            m_checkManual.CheckedChanged += delegate (object sender, EventArgs e) { EnableControls(); };
            m_textMin = new TextBox();
            m_textMin.SetBounds(150, 152, 110, 22);
            Controls.Add(m_textMin);
            AddLabel("to", 266, 156).Width = 20;
            m_textMax = new TextBox();
            m_textMax.SetBounds(290, 152, 110, 22);
            Controls.Add(m_textMax);

            AddLabel("Grid line every (%):", 12, 190);
            m_numericMarker = new NumericUpDown();
            m_numericMarker.Minimum = 5;
            m_numericMarker.Maximum = 50;
            m_numericMarker.Increment = 5;
            m_numericMarker.SetBounds(150, 186, 60, 22);
            Controls.Add(m_numericMarker);

            m_arrColorButtons = new Button[m_arrColors.Length];
            for (int i = 0; i < m_arrColors.Length; i++)
            {
                Button button = new Button();
                button.Text = s_arrColorNames[i];
                button.SetBounds(12 + (i % 2) * 200, 222 + (i / 2) * 30, 190, 26);
                button.Tag = i;
                button.BackColor = m_arrColors[i];
                button.Click += new EventHandler(OnColor);
                Controls.Add(button);
                m_arrColorButtons[i] = button;
            }

            m_buttonOK = new Button();
            m_buttonOK.Text = "OK";
            m_buttonOK.SetBounds(232, 294, 80, 26);
            m_buttonOK.Click += new EventHandler(OnOK);
            Controls.Add(m_buttonOK);
            m_buttonCancel = new Button();
            m_buttonCancel.Text = "Cancel";
            m_buttonCancel.SetBounds(320, 294, 80, 26);
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(m_buttonCancel);
            AcceptButton = m_buttonOK;
            CancelButton = m_buttonCancel;
        }

        protected override void AddZenvilioControls()
        {
            AddBottomRightButton(m_buttonOK);
            AddBottomRightButton(m_buttonCancel);
        }

        private CheckBox AddCheckBox(string p_sText, int p_nX, int p_nY)
        {
            CheckBox check = new CheckBox();
            check.Text = p_sText;
            check.SetBounds(p_nX, p_nY, 300, 22);
            Controls.Add(check);
            return check;
        }

        private Label AddLabel(string p_sText, int p_nX, int p_nY)
        {
            Label label = new Label();
            label.Text = p_sText;
            label.SetBounds(p_nX, p_nY, 135, 20);
            Controls.Add(label);
            return label;
        }

        private ComboBox AddCombo(string[] p_arrItems, int p_nX, int p_nY)
        {
            ComboBox combo = new ComboBox();
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Items.AddRange(p_arrItems);
            combo.SetBounds(p_nX, p_nY, 250, 22);
            Controls.Add(combo);
            return combo;
        }

        /// <summary>
        /// The text boxes keep their text while disabled.
        /// </summary>
        private void EnableControls()
        {
            m_textMin.Enabled = m_checkManual.Checked;
            m_textMax.Enabled = m_checkManual.Checked;
        }

        private void OnColor(object sender, EventArgs e)
        {
            // Tag holds the colour index given to the button in InitializeComponent.
            int i = (int)((Button)sender).Tag;
            ColorDialog dialog = new ColorDialog();
            dialog.Color = m_arrColors[i];
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                m_arrColors[i] = dialog.Color;
                m_arrColorButtons[i].BackColor = dialog.Color;
            }
        }

        /// <summary>
        /// A manual scale must read as two increasing values in the graph's units; otherwise the
        /// dialog stays open.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            // Starts from the report's stored string, so unticking manual scale keeps the last
            // scale it had.
            string sManual = m_report.m_sManualScaling;
            if (m_checkManual.Checked)
            {
                int nMin, nMax;
                // Rejects unreadable values and a range that does not increase; e.g. 10 to 5 and
                // 10 to 10 both fail. Returning without a DialogResult keeps the dialog open.
                if (!m_report.ParseValue(m_textMin.Text, out nMin) || !m_report.ParseValue(m_textMax.Text, out nMax) || nMax <= nMin)
                {
                    MessageBox.Show(this, "Enter a lower and a higher value for the scale.", Text);
                    return;
                }
                // E.g. min 10 and max 40 are stored as "10 40".
                sManual = nMin.ToString() + " " + nMax.ToString();
            }
            m_report.m_bIncludeHistogram = m_checkHistogram.Checked;
            m_report.m_bIncludeSCurve = m_checkSCurve.Checked;
            m_report.m_bShowStatistics = m_checkStatistics.Checked;
            m_report.m_eConfidenceIntervals = (ConfidenceIntervals)m_comboIntervals.SelectedIndex;
            m_report.m_eConfidencePosition = (ConfidencePosition)m_comboPosition.SelectedIndex;
            m_report.m_bManualScaling = m_checkManual.Checked;
            m_report.m_sManualScaling = sManual;
            m_report.m_nYMarkerInterval = (int)m_numericMarker.Value;
            // The report takes this array itself, not a further copy.
            m_report.m_arrColors = m_arrColors;
            DialogResult = DialogResult.OK;
        }
    }
}
