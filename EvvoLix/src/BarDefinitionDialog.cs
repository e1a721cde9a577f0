/*
 * The constructor copies the column's settings and bars into editable copies. The column changes
 * only on OK, which builds a spec string and hands it to the column's Define; Cancel has no
 * handler, so the column stays as it was. Bars are held in m_listBars, and bars with the same line
 * number share one LineSpec from m_mapLines, so editing a line's height or offset changes every
 * bar on it. Selecting a row loads that bar into the edit controls, and any edit copies all of
 * those controls back into it. m_bLoading is raised whenever code sets controls itself, so the
 * change events this fires do not write half-loaded values into a bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Defines a bar chart column: dates or numbers, the column's flags, and its bars. Each bar
    /// runs from one field to another, has a colour and a height, and sits on a line; bars on one
    /// line share the line's height and offset (percent of the row) and are centred in it. One bar
    /// may give the column its sort. On OK the column takes the definition, and m_column is it.
    /// </summary>
    public class BarDefinitionDialog : ZenvilioForm
    {
        public BarchartColumn m_column;

        private MSPAddInDataPersister m_persister;
        /// <summary>
        /// One entry per list box row, in the same order, so a list box index is also an index into
        /// this list.
        /// </summary>
        private List<TemporaryBarObject> m_listBars = new List<TemporaryBarObject>();
        /// <summary>
        /// Keyed by line number. The first bar that asks for a line fixes its height and offset,
        /// and later bars share that same object.
        /// </summary>
        private Dictionary<int, LineSpec> m_mapLines = new Dictionary<int, LineSpec>();
        /// <summary>
        /// True while code fills controls; OnTypeChanged, OnBarSelected and OnBarEdited return
        /// early while it is set.
        /// </summary>
        private bool m_bLoading;

        private ComboBox m_comboType;
        private CheckBox m_checkFilter;
        private CheckBox m_checkHolidays;
        private CheckBox m_checkBreak;
        private CheckBox m_checkGrid;
        private ListBox m_listBox;
        private Button m_buttonAdd;
        private Button m_buttonDelete;
        private ComboBox m_comboFrom;
        private ComboBox m_comboTo;
        private Button m_buttonColor;
        private NumericUpDown m_numericLine;
        private NumericUpDown m_numericLineHeight;
        private NumericUpDown m_numericLineOffset;
        private NumericUpDown m_numericHeight;
        private ComboBox m_comboSort;
        private Button m_buttonOK;
        private Button m_buttonCancel;

        public BarDefinitionDialog(BarchartColumn p_column, MSPDataAccess p_dataAccess, MSPAddInDataPersister p_persister)
        {
            m_column = p_column;
            m_persister = p_persister;
            InitializeComponent();

            // Setting the type combo below fires OnTypeChanged, which must return at once rather
            // than refill the combos and reset the list.
            m_bLoading = true;
            m_comboType.SelectedIndex = (int)p_column.GetDataType();
            m_checkFilter.Checked = p_column.m_bFilter;
            m_checkHolidays.Checked = p_column.GetShowHolidays();
            m_checkBreak.Checked = p_column.GetBreakBars();
            m_checkGrid.Checked = p_column.GetExtendGrid();
            // Needs the type index set first, since the field lists depend on it.
            FillFieldCombos();
            foreach (BarChartBar bar in p_column.GetBars())
            {
                // The first bar on a line creates the LineSpec with its own height and offset;
                // later bars on that line reuse it.
                LineSpec line = GetLine(bar.m_nLineNumber, bar.m_nHeight, bar.m_nOffset);
                line.UpdateHeight(bar.m_nHeight);
                // Only the column's sort bar carries the column's sort kind; every other bar gets
                // NONE.
                m_listBars.Add(new TemporaryBarObject(bar.m_sDate1, bar.m_sDate2, m_persister.GetMSPFieldSpec(bar.m_sDate1), m_persister.GetMSPFieldSpec(bar.m_sDate2),
                    bar.m_bIsSortBar ? p_column.m_eBarSort : BarchartColumn.BarSort.NONE, line, bar.m_color, bar.m_nHeight, bar.m_bIsSortBar, p_column.GetDataType()));
            }
            m_bLoading = false;
            // Selects the first bar, or nothing when the column has no bars, since Math.Min(0, -1)
            // gives -1.
            RefreshList(0);
            InitializeZenvilioForm();
        }

        /// <summary>
        /// Builds every control at fixed positions. The seven edit controls all share OnBarEdited,
        /// which tells them apart by sender.
        /// </summary>
        private void InitializeComponent()
        {
            Text = "Bar Chart Definition";
            ShowInTaskbar = false;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 380);

            AddLabel("Bars of:", 12, 15, 60);
            m_comboType = AddCombo(new object[] { "Dates", "Numbers" }, 76, 12, 120);
            m_comboType.SelectedIndexChanged += new EventHandler(OnTypeChanged);
            m_checkFilter = AddCheck("Only rows with bars", 12, 44);
            m_checkHolidays = AddCheck("Shade non-working days", 12, 68);
            m_checkBreak = AddCheck("Break bars on non-working days", 280, 44);
            m_checkGrid = AddCheck("Grid lines in the rows", 280, 68);

            m_listBox = new ListBox();
            m_listBox.SetBounds(12, 100, 250, 230);
            m_listBox.SelectedIndexChanged += new EventHandler(OnBarSelected);
            Controls.Add(m_listBox);
            m_buttonAdd = AddButton("Add Bar", 12, 340, new EventHandler(OnAdd));
            m_buttonDelete = AddButton("Delete Bar", 98, 340, new EventHandler(OnDelete));

            AddLabel("From:", 280, 103, 90);
            m_comboFrom = AddCombo(new object[0], 374, 100, 174);
            AddLabel("To:", 280, 133, 90);
            m_comboTo = AddCombo(new object[0], 374, 130, 174);
            AddLabel("Colour:", 280, 163, 90);
            m_buttonColor = AddButton(String.Empty, 374, 160, new EventHandler(OnColor));
            AddLabel("Line:", 280, 195, 90);
            m_numericLine = AddNumeric(374, 192, 1, 9);
            AddLabel("Line height %:", 280, 225, 90);
            m_numericLineHeight = AddNumeric(374, 222, 5, 100);
            AddLabel("Line offset %:", 280, 255, 90);
            m_numericLineOffset = AddNumeric(374, 252, 0, 95);
            AddLabel("Bar height %:", 280, 285, 90);
            m_numericHeight = AddNumeric(374, 282, 5, 100);
            AddLabel("Sort by bar:", 280, 315, 90);
            m_comboSort = AddCombo(new object[] { new SortSpec(BarchartColumn.BarSort.NONE), new SortSpec(BarchartColumn.BarSort.START),
                new SortSpec(BarchartColumn.BarSort.FINISH), new SortSpec(BarchartColumn.BarSort.LENGTH) }, 374, 312, 174);

            foreach (Control control in new Control[] { m_comboFrom, m_comboTo, m_numericLine, m_numericLineHeight, m_numericLineOffset, m_numericHeight, m_comboSort })
            {
                if (control is NumericUpDown)
                {
                    ((NumericUpDown)control).ValueChanged += new EventHandler(OnBarEdited);
                }
                else
                {
                    ((ComboBox)control).SelectedIndexChanged += new EventHandler(OnBarEdited);
                }
            }

            m_buttonOK = AddButton("OK", 382, 346, new EventHandler(OnOK));
            m_buttonCancel = AddButton("Cancel", 468, 346, null);
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            CancelButton = m_buttonCancel;
        }

        /// <summary>
        /// Passes the list box and the four buttons to the base form; the other controls are not
        /// given to it.
        /// </summary>
        protected override void AddZenvilioControls()
        {
            AddGeneral(m_listBox, 0.0, 0.0, 0.5, 1.0);
            AddBottomLeftButton(m_buttonAdd);
            AddBottomLeftButton(m_buttonDelete);
            AddBottomRightButton(m_buttonOK);
            AddBottomRightButton(m_buttonCancel);
        }

        private void AddLabel(string p_sText, int p_nX, int p_nY, int p_nWidth)
        {
            Label label = new Label();
            label.Text = p_sText;
            label.SetBounds(p_nX, p_nY, p_nWidth, 20);
            Controls.Add(label);
        }

        private ComboBox AddCombo(object[] p_arrItems, int p_nX, int p_nY, int p_nWidth)
        {
            ComboBox combo = new ComboBox();
            // DropDownList allows only listed items, so SelectedItem is one of the items or null.
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Items.AddRange(p_arrItems);
            combo.SetBounds(p_nX, p_nY, p_nWidth, 22);
            Controls.Add(combo);
            return combo;
        }

        private CheckBox AddCheck(string p_sText, int p_nX, int p_nY)
        {
            CheckBox check = new CheckBox();
            check.Text = p_sText;
            check.SetBounds(p_nX, p_nY, 260, 22);
            Controls.Add(check);
            return check;
        }

        private Button AddButton(string p_sText, int p_nX, int p_nY, EventHandler p_handler)
        {
            Button button = new Button();
            button.Text = p_sText;
            button.SetBounds(p_nX, p_nY, 80, 26);
            if (p_handler != null)
            {
                button.Click += p_handler;
            }
            Controls.Add(button);
            return button;
        }

        private NumericUpDown AddNumeric(int p_nX, int p_nY, int p_nMin, int p_nMax)
        {
            NumericUpDown numeric = new NumericUpDown();
            // NumericUpDown raises Value to a new Minimum, so a control with minimum 5 starts at
            // 5.
            numeric.Minimum = p_nMin;
            numeric.Maximum = p_nMax;
            numeric.SetBounds(p_nX, p_nY, 70, 22);
            Controls.Add(numeric);
            return numeric;
        }

        /// <summary>
        /// The line with this number, made with the given height and offset the first time.
        /// </summary>
        private LineSpec GetLine(int p_nLineNumber, int p_nHeight, int p_nOffset)
        {
            LineSpec line;
            if (!m_mapLines.TryGetValue(p_nLineNumber, out line))
            {
                line = new LineSpec(p_nLineNumber, p_nHeight);
                line.SetOffset(p_nOffset);
                m_mapLines.Add(p_nLineNumber, line);
            }
            return line;
        }

        /// <summary>
        /// Result fields of the chosen kind, then Project's fields of that kind.
        /// </summary>
        private void FillFieldCombos()
        {
            List<object> list = new List<object>();
            if (m_comboType.SelectedIndex == (int)BarchartColumn.DataType.NUMERIC)
            {
                for (int i = 0; i < MSPDataAccess.CostUserFieldNames.Length; i++)
                {
                    list.Add(new FullMonteFieldSpec('C', i, MSPDataAccess.CostUserFieldNames[i]));
                }
                for (int i = 0; i < MSPDataAccess.NumericUserFieldNames.Length; i++)
                {
                    list.Add(new FullMonteFieldSpec('N', i, MSPDataAccess.NumericUserFieldNames[i]));
                }
                list.AddRange(m_persister.GetMSPNumericFieldList(true).ToArray());
            }
            else
            {
                for (int i = 0; i < MSPDataAccess.DateUserFieldNames.Length; i++)
                {
                    list.Add(new FullMonteFieldSpec('D', i, MSPDataAccess.DateUserFieldNames[i]));
                }
                list.AddRange(m_persister.GetMSPDateFieldList().ToArray());
            }
            // Clearing drops the current selections, so callers must select codes again;
            // OnBarSelected does this through SelectCode.
            m_comboFrom.Items.Clear();
            m_comboTo.Items.Clear();
            m_comboFrom.Items.AddRange(list.ToArray());
            m_comboTo.Items.AddRange(list.ToArray());
        }

        private static string GetCode(object p_item)
        {
            if (p_item is MSPFieldSpec)
            {
                return ((MSPFieldSpec)p_item).m_sCode;
            }
            // A null item, as from a combo with no selection, gives an empty code, which OnOK
            // refuses as an unchosen field.
            return (p_item == null) ? String.Empty : ((FullMonteFieldSpec)p_item).m_sCode;
        }

        private void SelectCode(ComboBox p_combo, string p_sCode)
        {
            // Cleared first so that a code no item carries leaves the combo unselected. The loop
            // does not stop at a match, so the last match wins.
            p_combo.SelectedIndex = -1;
            for (int i = 0; i < p_combo.Items.Count; i++)
            {
                if (GetCode(p_combo.Items[i]) == p_sCode)
                {
                    p_combo.SelectedIndex = i;
                }
            }
        }

        private string GetFieldName(ComboBox p_combo, string p_sCode)
        {
            foreach (object item in p_combo.Items)
            {
                if (GetCode(item) == p_sCode)
                {
                    return item.ToString();
                }
            }
            // Shown in the list when no item carries the code, e.g. "? - ?" for a bar whose fields
            // were cleared.
            return "?";
        }

        private void RefreshList(int p_nSelect)
        {
            // Raised while rebuilding so OnBarSelected ignores the selection changes caused by
            // clearing.
            m_bLoading = true;
            m_listBox.Items.Clear();
            foreach (TemporaryBarObject bar in m_listBars)
            {
                m_listBox.Items.Add(GetFieldName(m_comboFrom, bar.m_sDate1) + " - " + GetFieldName(m_comboTo, bar.m_sDate2));
            }
            m_bLoading = false;
            // Clamped to the last row. Deleting the last of three bars at index 2 gives Min(2, 1)
            // = 1; an empty list gives -1 and no selection.
            m_listBox.SelectedIndex = Math.Min(p_nSelect, m_listBars.Count - 1);
            // Called directly because when the index stays -1 no selection event fires to update
            // the controls.
            EnableControls();
        }

        private void EnableControls()
        {
            bool bSelected = m_listBox.SelectedIndex >= 0;
            foreach (Control control in new Control[] { m_comboFrom, m_comboTo, m_buttonColor, m_numericLine, m_numericLineHeight, m_numericLineOffset, m_numericHeight, m_comboSort, m_buttonDelete })
            {
                control.Enabled = bSelected;
            }
        }

        private void OnBarSelected(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }
            EnableControls();
            if (m_listBox.SelectedIndex < 0)
            {
                return;
            }
            TemporaryBarObject bar = m_listBars[m_listBox.SelectedIndex];
            // Raised so setting each control below does not fire OnBarEdited and copy a
            // half-loaded set of values into the bar.
            m_bLoading = true;
            SelectCode(m_comboFrom, bar.m_sDate1);
            SelectCode(m_comboTo, bar.m_sDate2);
            m_buttonColor.BackColor = bar.m_color;
            m_numericLine.Value = bar.m_ls.GetLineNumber();
            // Clamped because setting Value outside the control's range throws; a stored line
            // offset of 98 shows as 95.
            m_numericLineHeight.Value = Math.Max(m_numericLineHeight.Minimum, Math.Min(m_numericLineHeight.Maximum, bar.m_ls.GetHeight()));
            m_numericLineOffset.Value = Math.Max(m_numericLineOffset.Minimum, Math.Min(m_numericLineOffset.Maximum, bar.m_ls.GetOffset()));
            m_numericHeight.Value = Math.Max(m_numericHeight.Minimum, Math.Min(m_numericHeight.Maximum, bar.m_nHeight));
            // The sort combo's items are in BarSort order, so the enum value is also the item
            // index.
            m_comboSort.SelectedIndex = (int)bar.m_eSort;
            m_bLoading = false;
        }

        /// <summary>
        /// Copies the edit controls into the selected bar. Choosing a sort for one bar takes it
        /// from the others, since a column sorts by one bar.
        /// </summary>
        private void OnBarEdited(object sender, EventArgs e)
        {
            if (m_bLoading || m_listBox.SelectedIndex < 0)
            {
                return;
            }
            TemporaryBarObject bar = m_listBars[m_listBox.SelectedIndex];
            // Every control is copied, not just the sender, so the bar always matches what the
            // editors show.
            bar.m_sDate1 = GetCode(m_comboFrom.SelectedItem);
            bar.m_sDate2 = GetCode(m_comboTo.SelectedItem);
            bar.m_fs1 = m_persister.GetMSPFieldSpec(bar.m_sDate1);
            bar.m_fs2 = m_persister.GetMSPFieldSpec(bar.m_sDate2);
            // An existing line keeps its own height and offset here; only a new line number takes
            // the editors' values.
            bar.m_ls = GetLine((int)m_numericLine.Value, (int)m_numericLineHeight.Value, (int)m_numericLineOffset.Value);
            if (sender == m_numericLineHeight)
            {
                // Only the height or offset control changes the shared line, and with it every bar
                // on that line.
                bar.m_ls.SetHeight((int)m_numericLineHeight.Value);
            }
            if (sender == m_numericLineOffset)
            {
                bar.m_ls.SetOffset((int)m_numericLineOffset.Value);
            }
            bar.m_nHeight = (int)m_numericHeight.Value;
            bar.m_eSort = ((SortSpec)m_comboSort.SelectedItem).GetSort();
            bar.m_bIsSortBar = (bar.m_eSort != BarchartColumn.BarSort.NONE);
            if (bar.m_bIsSortBar)
            {
                foreach (TemporaryBarObject other in m_listBars)
                {
                    if (other != bar)
                    {
                        other.m_eSort = BarchartColumn.BarSort.NONE;
                        other.m_bIsSortBar = false;
                    }
                }
            }
            if (sender == m_comboFrom || sender == m_comboTo)
            {
                // The list text shows field names, so it is rebuilt. The same index stays selected
                // and its editors reload.
                RefreshList(m_listBox.SelectedIndex);
            }
            else if (sender == m_numericLine)
            {
                OnBarSelected(sender, e);
            }
        }

        private void OnTypeChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }
            // The other kind offers other fields, so the bars' fields are chosen again.
            FillFieldCombos();
            foreach (TemporaryBarObject bar in m_listBars)
            {
                // Empty codes show as ? in the list, and OnOK refuses them until both fields are
                // chosen again.
                bar.m_sDate1 = bar.m_sDate2 = String.Empty;
                bar.m_fs1 = bar.m_fs2 = null;
            }
            RefreshList(0);
        }

        private void OnAdd(object sender, EventArgs e)
        {
            LineSpec line = GetLine(1, 75, 12);
            m_listBars.Add(new TemporaryBarObject(String.Empty, String.Empty, null, null, BarchartColumn.BarSort.NONE, line, Color.SteelBlue, line.GetHeight(), false,
                (BarchartColumn.DataType)m_comboType.SelectedIndex));
            // Selects the new bar, which is the last row.
            RefreshList(m_listBars.Count - 1);
        }

        private void OnDelete(object sender, EventArgs e)
        {
            if (m_listBox.SelectedIndex >= 0)
            {
                int nIndex = m_listBox.SelectedIndex;
                m_listBars.RemoveAt(nIndex);
                // The same index then selects the bar that followed, or the new last bar when the
                // last one was removed. The bar's line stays in m_mapLines.
                RefreshList(nIndex);
            }
        }

        private void OnColor(object sender, EventArgs e)
        {
            if (m_listBox.SelectedIndex < 0)
            {
                return;
            }
            ColorDialog dialog = new ColorDialog();
            dialog.Color = m_listBars[m_listBox.SelectedIndex].m_color;
            // The bar and the button change only when the colour dialog ends with OK.
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                m_listBars[m_listBox.SelectedIndex].m_color = dialog.Color;
                m_buttonColor.BackColor = dialog.Color;
            }
        }

        /// <summary>
        /// Every bar needs both fields. The column takes the definition as a spec, with each bar's
        /// height and offset made from its line.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            // Uses the layout Define reads: B[, the four flags and the type letter, the bar count,
            // then seven values per bar, closed by ]. A bar sorted by start ends its entry with
            // S1.
            string sSpec = "B[" + (m_checkFilter.Checked ? "T" : "F") + (m_checkHolidays.Checked ? "T" : "F")
                + (m_checkBreak.Checked ? "T" : "F") + (m_checkGrid.Checked ? "T" : "F")
                + ((m_comboType.SelectedIndex == (int)BarchartColumn.DataType.NUMERIC) ? "N" : "D")
                + "," + m_listBars.Count.ToString();
            foreach (TemporaryBarObject bar in m_listBars)
            {
                // A missing field returns before Define, so the column is untouched and the dialog
                // stays open.
                if (bar.m_sDate1 == String.Empty || bar.m_sDate2 == String.Empty)
                {
                    MessageBox.Show(this, "Choose both fields for every bar.", Text);
                    return;
                }
                sSpec += "," + bar.m_sDate1 + "," + bar.m_sDate2 + "," + bar.m_color.ToArgb().ToString()
                    + "," + bar.m_ls.GetLineNumber().ToString() + "," + bar.GetHeight().ToString() + "," + bar.GetOffset().ToString()
                    + ",S" + ((int)bar.m_eSort).ToString();
            }
            sSpec += "]";
            m_column.Define(sSpec, m_persister);
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
