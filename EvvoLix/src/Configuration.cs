/*
 * Lets the user edit a ConfigurationObject. The constructor fills every control from it and marks
 * each baseline that no task of the project has. OK copies each control back into it and sets
 * DialogResult.OK, while Cancel leaves it as it was. Field choices are passed through ConfigField
 * by name, so a name must appear in the combo lists to be shown and kept.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// The checker's options dialog. Only OK writes the choices into the configuration, m_config.
    /// </summary>
    public class Configuration : ZenvilioForm
    {
        /// <summary>
        /// This is the object the caller passed in, not a copy, so OK changes the caller's
        /// configuration in place.
        /// </summary>
        public ConfigurationObject m_config;

        private ComboBox m_comboBaseline;
        private CheckBox m_checkBaselineRequired;
        private ComboBox m_comboMilestone;
        private NumericUpDown m_numericPPDays;
        private ComboBox m_comboLOEField;
        private TextBox m_textLOEValue;
        private ComboBox m_comboExcludeField;
        private TextBox m_textExcludeValue;
        private ComboBox m_comboPPField;
        private TextBox m_textPPValue;
        private ComboBox m_comboFlagField;
        private Button m_buttonOK;
        private Button m_buttonCancel;

        public Configuration(MSP.Project p_project, ConfigurationObject p_config)
        {
            InitializeComponent();
            m_config = p_config;
            m_comboBaseline.Items.Add("Baseline");
            for (int i = 1; i <= 10; ++i)
            {
                // "Baseline" sits at index 0, so index i always names baseline i, which lets OK
                // store SelectedIndex as the baseline number. Each BaselineExists call walks all
                // tasks, so this runs eleven scans.
                m_comboBaseline.Items.Add("Baseline" + i.ToString() + (ConfigurationObject.BaselineExists(p_project, i) ? string.Empty : " (not set)"));
            }
            if (!ConfigurationObject.BaselineExists(p_project, 0))
            {
                m_comboBaseline.Items[0] = "Baseline (not set)";
            }
            // A number read from a settings string can fall outside 0 to 10. For example, 12 shows
            // Baseline10 and -1 shows Baseline.
            m_comboBaseline.SelectedIndex = Math.Max(0, Math.Min(10, m_config.m_nBaselineNumber));
            m_checkBaselineRequired.Checked = m_config.m_bBaselineRequired;
            m_comboMilestone.Items.AddRange(MilestoneDefinition.Text);
            // The enum value is used as the item index, and OK casts the index back the same way.
            m_comboMilestone.SelectedIndex = (int)m_config.m_eMilestoneDef;
            // NumericUpDown throws when Value lies outside its range, so the value is clamped
            // first. For example, 5000 becomes 3650.
            m_numericPPDays.Value = Math.Max(0, Math.Min(m_numericPPDays.Maximum, m_config.m_nPlanningPackageDays));
            FillFieldCombo(m_comboLOEField, m_config.m_cfLOEField, true);
            FillFieldCombo(m_comboExcludeField, m_config.m_cfExcludeField, true);
            FillFieldCombo(m_comboPPField, m_config.m_cfPPField, true);
            FillFieldCombo(m_comboFlagField, m_config.m_cfFlagField, false);
            m_textLOEValue.Text = m_config.m_sLOEValue;
            m_textExcludeValue.Text = m_config.m_sExcludeValue;
            m_textPPValue.Text = m_config.m_sPPValue;
        }

        /// <summary>
        /// "(None)", then Text1 to Text30 and Flag1 to Flag20, or only the flag fields.
        /// </summary>
        internal static void FillFieldCombo(ComboBox p_combo, ConfigField p_field, bool p_bText)
        {
            p_combo.Items.Add(FieldMappingDialog.s_sNone);
            if (p_bText)
            {
                p_combo.Items.AddRange(MSPDataAccess.GetPossibleTextFieldNames());
            }
            p_combo.Items.AddRange(MSPDataAccess.GetPossibleFlagFieldNames());
            // A stored name missing from the list gives IndexOf -1, which falls back to index 0,
            // "(None)". A text field stored in the flag-only combo is therefore shown, and saved
            // on OK, as "(None)".
            p_combo.SelectedIndex = Math.Max(0, p_combo.Items.IndexOf(p_field.ToString()));
        }

        private void m_buttonOK_Click(object sender, EventArgs e)
        {
            m_config.m_nBaselineNumber = m_comboBaseline.SelectedIndex;
            m_config.m_bBaselineRequired = m_checkBaselineRequired.Checked;
            m_config.m_eMilestoneDef = (MilestoneDefinition.MilestoneDef)m_comboMilestone.SelectedIndex;
            m_config.m_nPlanningPackageDays = (int)m_numericPPDays.Value;
            // "(None)" does not parse as a custom field, so it gives a ConfigField whose enum is
            // 0.
            m_config.m_cfLOEField = new ConfigField((string)m_comboLOEField.SelectedItem);
            m_config.m_sLOEValue = m_textLOEValue.Text.Trim();
            m_config.m_cfExcludeField = new ConfigField((string)m_comboExcludeField.SelectedItem);
            m_config.m_sExcludeValue = m_textExcludeValue.Text.Trim();
            m_config.m_cfPPField = new ConfigField((string)m_comboPPField.SelectedItem);
            m_config.m_sPPValue = m_textPPValue.Text.Trim();
            m_config.m_cfFlagField = new ConfigField((string)m_comboFlagField.SelectedItem);
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The label goes at x 12, the control at x 200 and the optional value box at x 380. The
        /// label is set 3 pixels lower so its text lines up with the control's.
        /// </summary>
        private void AddRow(string p_sLabel, Control p_control, Control p_controlValue, int p_nY)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(12, p_nY + 3);
            label.Text = p_sLabel;
            p_control.Location = new Point(200, p_nY);
            p_control.Width = 170;
            Controls.Add(label);
            Controls.Add(p_control);
            if (p_controlValue != null)
            {
                p_controlValue.Location = new Point(380, p_nY);
                p_controlValue.Width = 80;
                Controls.Add(p_controlValue);
            }
        }

        private void InitializeComponent()
        {
            m_comboBaseline = new ComboBox();
            m_checkBaselineRequired = new CheckBox();
            m_comboMilestone = new ComboBox();
            m_numericPPDays = new NumericUpDown();
            m_comboLOEField = new ComboBox();
            m_textLOEValue = new TextBox();
            m_comboExcludeField = new ComboBox();
            m_textExcludeValue = new TextBox();
            m_comboPPField = new ComboBox();
            m_textPPValue = new TextBox();
            m_comboFlagField = new ComboBox();
            m_buttonOK = new Button();
            m_buttonCancel = new Button();
            SuspendLayout();
            foreach (ComboBox combo in new ComboBox[] { m_comboBaseline, m_comboMilestone, m_comboLOEField, m_comboExcludeField, m_comboPPField, m_comboFlagField })
            {
                combo.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            m_checkBaselineRequired.Text = "Required for DCMA checks";
            m_numericPPDays.Maximum = 3650;
            AddRow("Baseline:", m_comboBaseline, null, 12);
            AddRow(string.Empty, m_checkBaselineRequired, null, 39);
            AddRow("Milestone definition:", m_comboMilestone, null, 66);
            AddRow("Planning package cutoff (days):", m_numericPPDays, null, 93);
            AddRow("Level of effort field and value:", m_comboLOEField, m_textLOEValue, 120);
            AddRow("Excluded field and value (X):", m_comboExcludeField, m_textExcludeValue, 147);
            AddRow("Planning package field and value:", m_comboPPField, m_textPPValue, 174);
            AddRow("Flag field for highlight/filter:", m_comboFlagField, null, 201);
            m_buttonOK.Text = "OK";
            m_buttonOK.Location = new Point(304, 238);
            m_buttonOK.Size = new Size(75, 23);
            m_buttonOK.Click += new EventHandler(m_buttonOK_Click);
            m_buttonCancel.Text = "Cancel";
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            m_buttonCancel.Location = new Point(385, 238);
            m_buttonCancel.Size = new Size(75, 23);
            Controls.Add(m_buttonOK);
            Controls.Add(m_buttonCancel);
            AcceptButton = m_buttonOK;
            CancelButton = m_buttonCancel;
            ClientSize = new Size(472, 273);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Schedule Inspector Configuration";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
