/*
 * Lets the user choose which numbered Project field holds each item of a mapping section, and
 * turns the choices back into per-section mapping strings. A constructor picks the data access to
 * edit, and Initialize must then be called to fill the grid. Rows are added section by section, so
 * a row's index in m_listRows matches its grid row. On OK, buttonOK_Click rejects a field used
 * twice within a section and builds the section strings with GetSections. It then either writes
 * them into the given data access (migration) or stores a new data access built from them, with
 * the Risk+ sections carried over.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Shows each result and the Project custom field it is written to, and lets the user change
    /// them. On OK the edited mapping becomes the installation's mapping (StoreMappings). In
    /// migration mode the dialog lists the Risk+ source fields instead and changes them in the
    /// given data access only.
    /// </summary>
    public class FieldMappingDialog : ZenvilioForm
    {
        /// <summary>
        /// The label for a result that is not written to any field.
        /// </summary>
        public static string s_sNone = "(None)";

        /// <summary>
        /// One grid row: the mapping section letter of the result (D, U, N, C, T, X, Y or Z) and
        /// its description.
        /// </summary>
        private class MappingRow
        {
            /// <summary>
            /// Decides which section string the row's character is appended to in GetSections, and
            /// which rows are compared for duplicates.
            /// </summary>
            public char m_cSection;
            /// <summary>
            /// Supplies the name shown in the Result column and in duplicate messages, whether
            /// (None) is offered, and the field type that decides the list of choices.
            /// </summary>
            public UserFieldObject m_field;
        }

        private bool m_bMigrate;
        /// <summary>
        /// Set only by the string constructor, and only for a non-empty string; it shows and
        /// pre-checks the apply box.
        /// </summary>
        private bool m_bHasProjectMappings;
        /// <summary>
        /// Holds the mappings the grid starts from; in migration mode OK writes the edited Risk+
        /// sections back into this same object.
        /// </summary>
        private MSPDataAccess m_dataAccess;
        /// <summary>
        /// Parallel to the grid rows: entry i describes grid row i, which both GetSections and the
        /// duplicate check rely on.
        /// </summary>
        private List<MappingRow> m_listRows = new List<MappingRow>();

        private Label labelExplain;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn ColumnResult;
        private DataGridViewComboBoxColumn ColumnField;
        private CheckBox checkBoxApply;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// Edits the given mappings: a proposed mapping for a new project, or in migration mode
        /// the Risk+ fields of the project's data access.
        /// </summary>
        public FieldMappingDialog(bool p_bMigrate, MSPDataAccess p_dataAccess)
        {
            m_bMigrate = p_bMigrate;
            m_dataAccess = p_dataAccess;
            // This constructor never has project mappings, so the apply box stays hidden and
            // unchecked.
            m_bHasProjectMappings = false;
            InitializeComponent();
        }

        /// <summary>
        /// Edits the mappings of the current project, given as its stored mapping string, or the
        /// installation's mappings when the string is empty (new project or no project).
        /// </summary>
        public FieldMappingDialog(bool p_bMigrate, string p_sMappings)
        {
            m_bMigrate = p_bMigrate;
            m_bHasProjectMappings = (p_sMappings != null && p_sMappings.Length > 0);
            if (m_bHasProjectMappings)
            {
                m_dataAccess = MSPDataAccess.GetDefaultDataAccess();
                // Each comma-separated part is a section letter followed by one mapping character
                // per item. An empty part becomes a blank letter that SetSection ignores, so
                // sections missing from the string keep what this data access already held.
                foreach (string s in p_sMappings.Split(','))
                {
                    SetSection(m_dataAccess, s.Length > 0 ? s[0] : ' ', s.Length > 0 ? s.Substring(1) : s);
                }
            }
            else
            {
                m_dataAccess = MSPDataAccess.GetCurrentDataAccess();
            }
            InitializeComponent();
        }

        /// <summary>
        /// Fills the grid with one row per result and its current field.
        /// </summary>
        public void Initialize()
        {
            // Clearing both lists first lets Initialize be called again without doubling the rows.
            m_listRows.Clear();
            dataGridView1.Rows.Clear();
            MSPDataAccess da = m_dataAccess;
            if (m_bMigrate)
            {
                // Migration rows cover only the Risk+ sections X, Y and Z, in that order. The Z
                // rows take their current character by position from the Z section of the mapping
                // string.
                for (int i = 0; i < (int)MSPDataAccess.RiskPlusDurationFields.RISKPLUSDURNFIELD_COUNT; i++)
                    AddRow('X', da.GetRiskPlusDurationFieldObject((MSPDataAccess.RiskPlusDurationFields)i), da.GetRiskPlusDurationFieldMapping((MSPDataAccess.RiskPlusDurationFields)i));
                for (int i = 0; i < (int)MSPDataAccess.RiskPlusNumericFields.RISKPLUSNUMFIELD_COUNT; i++)
                    AddRow('Y', da.GetRiskPlusNumericFieldObject((MSPDataAccess.RiskPlusNumericFields)i), da.GetRiskPlusNumericFieldMapping((MSPDataAccess.RiskPlusNumericFields)i));
                for (int i = 0; i < (int)MSPDataAccess.RiskPlusTextFields.RISKPLUSTEXTFIELD_COUNT; i++)
                    AddRow('Z', da.GetRiskPlusTextFieldObject((MSPDataAccess.RiskPlusTextFields)i), GetMappingSection(da, 'Z')[i]);
                return;
            }
            // Rows are added in the order D, U, N, C, T, and within a section by enum index, so
            // each string that GetSections builds lists its items in enum order.
            for (int i = 0; i < (int)MSPDataAccess.DateFields.DATEFIELD_COUNT; i++)
                AddRow('D', da.GetDateFieldObject((MSPDataAccess.DateFields)i), da.GetDateFieldMapping((MSPDataAccess.DateFields)i));
            for (int i = 0; i < (int)MSPDataAccess.DurationFields.DURNFIELD_COUNT; i++)
                AddRow('U', da.GetDurationFieldObject((MSPDataAccess.DurationFields)i), da.GetDurationFieldMapping((MSPDataAccess.DurationFields)i));
            for (int i = 0; i < (int)MSPDataAccess.NumericFields.NUMFIELD_COUNT; i++)
                AddRow('N', da.GetNumericFieldObject((MSPDataAccess.NumericFields)i), da.GetNumericFieldMapping((MSPDataAccess.NumericFields)i));
            for (int i = 0; i < (int)MSPDataAccess.CostFields.COSTFIELD_COUNT; i++)
                AddRow('C', da.GetCostFieldObject((MSPDataAccess.CostFields)i), da.GetCostFieldMapping((MSPDataAccess.CostFields)i));
            for (int i = 0; i < (int)MSPDataAccess.TextFields.TEXTFIELD_COUNT; i++)
                AddRow('T', da.GetTextFieldObject((MSPDataAccess.TextFields)i), da.GetTextFieldMapping((MSPDataAccess.TextFields)i));
        }

        /// <summary>
        /// True when the user asked for the new mappings to be applied to the open project's data.
        /// </summary>
        public bool GetApplyToCurrentProject()
        {
            // False whenever the dialog was built without a non-empty mapping string or is in
            // migration mode, even if the box is checked.
            return m_bHasProjectMappings && !m_bMigrate && checkBoxApply.Checked;
        }

        private void AddRow(char p_cSection, UserFieldObject p_field, char p_cMapping)
        {
            // The row record and the grid row are added together, which keeps the two lists
            // index-aligned.
            MappingRow row = new MappingRow();
            row.m_cSection = p_cSection;
            row.m_field = p_field;
            m_listRows.Add(row);

            int n = dataGridView1.Rows.Add();
            DataGridViewRow gridRow = dataGridView1.Rows[n];
            gridRow.Cells[ColumnResult.Index].Value = p_field.m_sName;
            DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)gridRow.Cells[ColumnField.Index];
            // A required result cannot be left without a field.
            if (!p_field.m_bRequired)
                cell.Items.Add(s_sNone);
            // Choices are numbered from 1 because the character '0' means no field.
            int nCount = GetFieldCount(p_field.m_eType);
            for (int i = 1; i <= nCount; i++)
            {
                cell.Items.Add(GetFieldName(p_field.m_eType, i));
            }
            // For example, '0' shows (None), while any other character goes through CharToNumber
            // to the field number whose name is selected.
            cell.Value = (p_cMapping == '0') ? s_sNone : GetFieldName(p_field.m_eType, MSPDataAccess.CharToNumber(p_cMapping));
        }

        private static int GetFieldCount(UserFieldObject.DataTypes p_eType)
        {
            switch (p_eType)
            {
                case UserFieldObject.DataTypes.DATE:
                    return MSPDataAccess.ALL_DATE_FIELD_COUNT;
                case UserFieldObject.DataTypes.DURATION:
                    return MSPDataAccess.DURN_FIELD_COUNT;
                case UserFieldObject.DataTypes.NUMERIC:
                    return MSPDataAccess.NUM_FIELD_COUNT;
                case UserFieldObject.DataTypes.COST:
                    return MSPDataAccess.COST_FIELD_COUNT;
                // Any type other than date, duration, numeric or cost is treated as text, matching
                // GetFieldName, so every offered name exists.
                default:
                    return MSPDataAccess.TEXT_FIELD_COUNT;
            }
        }

        private static string GetFieldName(UserFieldObject.DataTypes p_eType, int p_nIndex)
        {
            switch (p_eType)
            {
                case UserFieldObject.DataTypes.DATE:
                    return MSPDataAccess.GetDateFieldMSPString(p_nIndex);
                case UserFieldObject.DataTypes.DURATION:
                    return MSPDataAccess.GetDurationFieldMSPString(p_nIndex);
                case UserFieldObject.DataTypes.NUMERIC:
                    return MSPDataAccess.GetNumericFieldMSPString(p_nIndex);
                case UserFieldObject.DataTypes.COST:
                    return MSPDataAccess.GetCostFieldMSPString(p_nIndex);
                default:
                    return MSPDataAccess.GetTextFieldMSPString(p_nIndex);
            }
        }

        /// <summary>
        /// Sets one section of a mapping string, recognised by its leading letter.
        /// </summary>
        private static void SetSection(MSPDataAccess p_da, char p_cSection, string p_sMappings)
        {
            // Letters outside D, U, N, C, T, X, Y and Z are ignored, including the blank letter
            // used for empty parts.
            switch (p_cSection)
            {
                case 'D': p_da.SetDateMappings(p_sMappings); break;
                case 'U': p_da.SetDurationMappings(p_sMappings); break;
                case 'N': p_da.SetNumericMappings(p_sMappings); break;
                case 'C': p_da.SetCostMappings(p_sMappings); break;
                case 'T': p_da.SetTextMappings(p_sMappings); break;
                case 'X': p_da.SetRiskPlusDurationMappings(p_sMappings); break;
                case 'Y': p_da.SetRiskPlusNumericMappings(p_sMappings); break;
                case 'Z': p_da.SetRiskPlusTextMappings(p_sMappings); break;
            }
        }

        /// <summary>
        /// Collects the mapping characters of the grid, section by section.
        /// </summary>
        private Dictionary<char, string> GetSections()
        {
            Dictionary<char, string> map = new Dictionary<char, string>();
            for (int i = 0; i < m_listRows.Count; i++)
            {
                // Reads the combo values in row order; a cell with no value counts as no field,
                // the same as (None).
                string sField = (string)dataGridView1.Rows[i].Cells[ColumnField.Index].Value;
                char c = (sField == null || sField == s_sNone) ? '0' : MSPDataAccess.GetMappingCharacter(sField);
                string s;
                // On the first row of a section s stays null, and null plus a character gives a
                // one-character string. Each section string therefore has one character per row:
                // two D rows holding a field and then (None) give that field's character followed
                // by '0'.
                map.TryGetValue(m_listRows[i].m_cSection, out s);
                map[m_listRows[i].m_cSection] = s + c;
            }
            return map;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits a combo box still being edited, so its choice is the Value read below.
                dataGridView1.EndEdit();
                // One field cannot carry two items of a section; "(None)" may repeat.
                for (int i = 0; i < m_listRows.Count; i++)
                {
                    string sField = (string)dataGridView1.Rows[i].Cells[ColumnField.Index].Value;
                    for (int j = 0; j < i; j++)
                    {
                        if (sField != null && sField != s_sNone && m_listRows[j].m_cSection == m_listRows[i].m_cSection
                            && sField == (string)dataGridView1.Rows[j].Cells[ColumnField.Index].Value)
                        {
                            MessageBox.Show(m_listRows[j].m_field.m_sName + " and " + m_listRows[i].m_field.m_sName + " are both mapped to "
                                + sField + ". Choose another field for one of them.", this.Text);
                            return;
                        }
                    }
                }
                // In migration mode the map holds only X, Y and Z; otherwise it holds only D, U,
                // N, C and T.
                Dictionary<char, string> map = GetSections();
                if (m_bMigrate)
                {
                    // The caller saves this data access into the project before migrating.
                    foreach (KeyValuePair<char, string> pair in map)
                        SetSection(m_dataAccess, pair.Key, pair.Value);
                }
                else
                {
                    // The indexer needs each of the five result sections to have added at least
                    // one row. A missing key throws, the catch reports it, and the dialog stays
                    // open.
                    MSPDataAccess newDataAccess = new MSPDataAccess(map['D'], map['U'], map['N'], map['C'], map['T']);
                    // The Risk+ sections are not shown here and keep their values.
                    SetSection(newDataAccess, 'X', GetMappingSection(m_dataAccess, 'X'));
                    SetSection(newDataAccess, 'Y', GetMappingSection(m_dataAccess, 'Y'));
                    SetSection(newDataAccess, 'Z', GetMappingSection(m_dataAccess, 'Z'));
                    // m_dataAccess itself is left unchanged; only the new object is stored.
                    newDataAccess.StoreMappings();
                }
                // OK is set only after the mapping has been applied, so an exception above keeps
                // the dialog open without a result.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                TopLevelObject.ShowMessage(ex.Message, "Field Mappings OK");
            }
        }

        /// <summary>
        /// Returns one section of the data access's mapping string without its letter.
        /// </summary>
        private static string GetMappingSection(MSPDataAccess p_da, char p_cSection)
        {
            // Only the first part with the matching letter counts. A missing section gives an
            // empty string, which is passed on to SetSection unchanged.
            foreach (string s in p_da.GetMappingString().Split(','))
            {
                if (s.Length > 0 && s[0] == p_cSection)
                    return s.Substring(1);
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the controls from m_bMigrate and m_bHasProjectMappings, so the constructors set
        /// these before calling it. The grid is taller in normal mode, and the box and buttons are
        /// placed just below the grid's bottom edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelExplain = new Label();
            this.dataGridView1 = new DataGridView();
            this.ColumnResult = new DataGridViewTextBoxColumn();
            this.ColumnField = new DataGridViewComboBoxColumn();
            this.checkBoxApply = new CheckBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();

            this.labelExplain.Location = new Point(12, 9);
            this.labelExplain.Size = new Size(436, 30);
            this.labelExplain.Text = m_bMigrate
                ? "Choose the Project fields that hold the Risk+ data to be turned into risk analysis input data."
                : "Choose the Project field in which each risk analysis result is stored.";

            this.ColumnResult.HeaderText = "Result";
            this.ColumnResult.ReadOnly = true;
            this.ColumnResult.Width = 250;
            this.ColumnField.HeaderText = "Project field";
            this.ColumnField.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.ColumnResult, this.ColumnField });
            this.dataGridView1.Location = new Point(12, 42);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new Size(436, m_bMigrate ? 150 : 400);

            int nBottom = this.dataGridView1.Bottom + 10;
            this.checkBoxApply.AutoSize = true;
            this.checkBoxApply.Location = new Point(12, nBottom + 4);
            this.checkBoxApply.Name = "checkBoxApply";
            this.checkBoxApply.Text = "Apply to current project";
            // Only an open project with stored mappings has results that can be moved.
            this.checkBoxApply.Checked = m_bHasProjectMappings;
            this.checkBoxApply.Visible = m_bHasProjectMappings && !m_bMigrate;

            this.buttonOK.Location = new Point(292, nBottom);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(373, nBottom);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "Cancel";

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(460, nBottom + 35);
            this.Controls.Add(this.labelExplain);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.checkBoxApply);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FieldMappingDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = m_bMigrate ? "Risk+ Field Mappings" : "Field Mappings";
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
            InitializeZenvilioForm();
        }

        /// <summary>
        /// Gives the label, grid and apply box to AddGeneral and both buttons to
        /// AddBottomRightButton; the apply box is passed even when it is hidden.
        /// </summary>
        protected override void AddZenvilioControls()
        {
            AddGeneral(this.labelExplain, 0.0, 0.0, 1.0, 0.0);
            AddGeneral(this.dataGridView1, 0.0, 0.0, 1.0, 1.0);
            AddGeneral(this.checkBoxApply, 0.0, 1.0, 0.0, 0.0);
            AddBottomRightButton(this.buttonOK);
            AddBottomRightButton(this.buttonCancel);
        }
    }
}
