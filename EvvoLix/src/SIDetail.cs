using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// The task list of one check: every task the check flagged in the last run, in outline
    /// order with the check's detail column, sorted within each level the way the check asks.
    /// From here the flagged tasks can be marked in a flag field and highlighted or filtered in
    /// Project, fixed all at once when the check can fix them, and opened one by one in the task
    /// detail. The dialog closes with OK when it changed the project, and GetRetestMask then
    /// names the checks to run again.
    /// </summary>
    public class SIDetail : ZenvilioForm
    {
        public ConfigField m_cfFlagField;

        private Checker m_inspector;
        private CheckerTest m_test;
        private List<Relationship> m_listRedundant;
        private uint m_uRetestMask;

        private Label m_labelTest;
        private DataGridView m_grid;
        private DataGridViewTextBoxColumn m_columnID;
        private DataGridViewTextBoxColumn m_columnName;
        private DataGridViewTextBoxColumn m_columnDetail;
        private DataGridViewTextBoxColumn m_columnSort;
        private Label m_labelFlagField;
        private ComboBox m_comboBoxFlagField;
        private Button m_buttonHighlight;
        private Button m_buttonFilter;
        private Button m_buttonFixAll;
        private Button m_buttonTaskDetail;
        private Button m_buttonHelp;
        private Button m_buttonClose;

        /// <summary>
        /// Create the task list of a check
        /// </summary>
        /// <param name="p_inspector">the checker that ran the check</param>
        /// <param name="p_test">the check</param>
        /// <param name="p_listRedundant">redundant links found by the last run</param>
        /// <param name="p_ra">the analysis that found them; the links carry what the task detail needs</param>
        /// <param name="p_project">the checked project; the tasks come with Populate</param>
        public SIDetail(Checker p_inspector, CheckerTest p_test, List<Relationship> p_listRedundant, RiskAnalysis p_ra, MSP.Project p_project)
        {
            m_inspector = p_inspector;
            m_test = p_test;
            m_listRedundant = p_listRedundant;
            InitializeComponent();
            Color color;
            Text = p_test.GetTestText(false, false, p_inspector);
            m_labelTest.Text = "Result: " + p_test.GetResultText(CheckerTest.ResultFormat.BOTH, true, out color);
            m_buttonFixAll.Enabled = p_test.CanFixAll();
            InitializeZenvilioForm();
        }

        protected override void AddZenvilioControls()
        {
            AddGeneral(m_labelTest, 0.0, 0.0, 1.0, 0.0);
            AddGeneral(m_grid, 0.0, 0.0, 1.0, 1.0);
            AddGeneral(m_labelFlagField, 0.0, 1.0, 0.0, 0.0);
            AddGeneral(m_comboBoxFlagField, 0.0, 1.0, 0.0, 0.0);
            AddBottomLeftButton(m_buttonHighlight);
            AddBottomLeftButton(m_buttonFilter);
            AddBottomLeftButton(m_buttonFixAll);
            AddBottomLeftButton(m_buttonTaskDetail);
            AddBottomRightButton(m_buttonHelp);
            AddBottomRightButton(m_buttonClose);
        }

        /// <summary>
        /// The detail column made by AddDetail; every check sorts on it.
        /// </summary>
        public DataGridViewColumn GetDetailColumn()
        {
            return m_columnDetail;
        }

        /// <summary>
        /// Masks of the checks to run again because of changes made here; 0 when nothing changed.
        /// </summary>
        public uint GetRetestMask()
        {
            return m_uRetestMask;
        }

        /// <summary>
        /// One row for each task whose flags share a bit with the check's mask, in the order of
        /// the project's tasks. A name is indented by its outline level.
        /// </summary>
        public void Populate(MSP.Tasks p_tasks, Dictionary<int, uint> p_map, uint p_uMask)
        {
            m_grid.Rows.Clear();
            if (p_map == null)
            {
                return;
            }
            uint uFlags;
            foreach (MSP.Task task in p_tasks)
            {
                if (task != null && p_map.TryGetValue(task.UniqueID, out uFlags) && (uFlags & p_uMask) != 0)
                {
                    int nRow = m_grid.Rows.Add();
                    DataGridViewRow row = m_grid.Rows[nRow];
                    row.Cells[m_columnID.Index].Value = task.ID;
                    row.Cells[m_columnName.Index].Value = task.Name;
                    row.Cells[m_columnName.Index].Style.Padding = new Padding(12 * Math.Max(0, task.OutlineLevel - 1), 0, 0, 0);
                    row.Tag = task;
                }
            }
        }

        /// <summary>
        /// Offers "(None)" and Flag1 to Flag20, with the configuration's flag field chosen.
        /// Highlight and filter need a flag field.
        /// </summary>
        public void PopulateFlagFieldComboBox(ConfigurationObject p_config)
        {
            Configuration.FillFieldCombo(m_comboBoxFlagField, p_config.m_cfFlagField, false);
        }

        /// <summary>
        /// Adds the check's detail column, fills it from the check and applies the check's sort.
        /// </summary>
        public void AddDetail(string p_sHeader, int p_nWidth)
        {
            m_columnDetail = new DataGridViewTextBoxColumn();
            m_columnDetail.HeaderText = p_sHeader;
            m_columnDetail.Width = p_nWidth;
            m_columnDetail.ReadOnly = true;
            m_grid.Columns.Insert(m_columnName.Index + 1, m_columnDetail);
            foreach (DataGridViewRow row in m_grid.Rows)
            {
                row.Cells[m_columnDetail.Index].Value = m_test.GetDetail((MSP.Task)row.Tag, m_inspector);
            }
            ListSortDirection eDirection;
            DataGridViewColumn column = m_test.GetSortColumn(this, out eDirection);
            SortHierarchy(column, eDirection);
        }

        /// <summary>
        /// The name column takes the width the other visible columns leave, less the border and,
        /// when the rows do not fit, the vertical scroll bar.
        /// </summary>
        public void ResizeGrid()
        {
            int nOtherColumnsWidth = 0;
            foreach (DataGridViewColumn column in m_grid.Columns)
            {
                if (column.Visible && column != m_columnName)
                {
                    nOtherColumnsWidth += column.Width;
                }
            }
            int nRowsHeight = m_grid.ColumnHeadersHeight + m_grid.Rows.Count * m_grid.RowTemplate.Height;
            int nBorder = (nRowsHeight > m_grid.Height) ? 2 + SystemInformation.VerticalScrollBarWidth : 2;
            m_columnName.Width = Math.Max(m_columnName.MinimumWidth, m_grid.Width - nBorder - nOtherColumnsWidth);
        }

        /// <summary>
        /// Rows are ranked by the column's values in the direction asked, then each task is put
        /// under its nearest listed ancestor and the tree is numbered into the hidden sort column:
        /// siblings follow their ranks and children stay right under their parent.
        /// </summary>
        private void SortHierarchy(DataGridViewColumn p_column, ListSortDirection p_eDirection)
        {
            List<DataGridViewRow> listRows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in m_grid.Rows)
            {
                listRows.Add(row);
            }
            int nSign = (p_eDirection == ListSortDirection.Descending) ? -1 : 1;
            // Equal values keep the project's order.
            listRows.Sort(delegate(DataGridViewRow x, DataGridViewRow y)
            {
                int nCompare = nSign * CompareValues(x.Cells[p_column.Index].Value, y.Cells[p_column.Index].Value);
                return nCompare != 0 ? nCompare : x.Index.CompareTo(y.Index);
            });
            Dictionary<int, TaskSortData> map = new Dictionary<int, TaskSortData>();
            for (int i = 0; i < listRows.Count; i++)
            {
                map[((MSP.Task)listRows[i].Tag).UniqueID] = new TaskSortData(listRows[i], i);
            }

            // Rows are in the project's order, so a listed ancestor has its node before its
            // descendants ask for it.
            Dictionary<int, MSPTaskHierarchyNode> mapNodes = new Dictionary<int, MSPTaskHierarchyNode>();
            List<MSPTaskHierarchyNode> listTopNodes = new List<MSPTaskHierarchyNode>();
            foreach (DataGridViewRow row in m_grid.Rows)
            {
                MSP.Task task = (MSP.Task)row.Tag;
                MSPTaskHierarchyNode nodeParent = null;
                MSP.Task taskParent = task.OutlineParent;
                while (nodeParent == null && taskParent != null && taskParent.UniqueID != 0)
                {
                    mapNodes.TryGetValue(taskParent.UniqueID, out nodeParent);
                    taskParent = taskParent.OutlineParent;
                }
                MSPTaskHierarchyNode node;
                if (nodeParent == null)
                {
                    node = new MSPTaskHierarchyNode(task);
                    listTopNodes.Add(node);
                }
                else
                {
                    node = nodeParent.AddNode(task);
                }
                mapNodes[task.UniqueID] = node;
            }
            foreach (MSPTaskHierarchyNode node in listTopNodes)
            {
                node.Sort(map);
            }
            listTopNodes.Sort();
            int nNextRowIndex = 0;
            foreach (MSPTaskHierarchyNode node in listTopNodes)
            {
                node.FillSortColumn(map, m_columnSort, ListSortDirection.Ascending, ref nNextRowIndex);
            }
            m_grid.Sort(m_columnSort, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Detail values compare by their own ordering; anything else by its text.
        /// </summary>
        private static int CompareValues(object p_o1, object p_o2)
        {
            if (p_o1 is IComparable && p_o2 != null)
            {
                return ((IComparable)p_o1).CompareTo(p_o2);
            }
            return string.Compare(Convert.ToString(p_o1), Convert.ToString(p_o2), StringComparison.CurrentCulture);
        }

        private void m_grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            e.SortResult = CompareValues(e.CellValue1, e.CellValue2);
            e.Handled = true;
        }

        /// <summary>
        /// Marks the flagged tasks in the chosen flag field and highlights or filters them in
        /// Project.
        /// </summary>
        private void FilterInProject(bool p_bHighlight)
        {
            m_cfFlagField = new ConfigField((string)m_comboBoxFlagField.SelectedItem);
            Cursor = Cursors.WaitCursor;
            m_inspector.Filter(m_test, p_bHighlight, m_cfFlagField);
            Cursor = Cursors.Default;
        }

        private void m_comboBoxFlagField_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_buttonHighlight.Enabled = m_comboBoxFlagField.SelectedIndex > 0;
            m_buttonFilter.Enabled = m_comboBoxFlagField.SelectedIndex > 0;
        }

        private void m_buttonHighlight_Click(object sender, EventArgs e)
        {
            FilterInProject(true);
        }

        private void m_buttonFilter_Click(object sender, EventArgs e)
        {
            FilterInProject(false);
        }

        /// <summary>
        /// A fix makes the list out of date, so the dialog closes and the check runs again.
        /// </summary>
        private void m_buttonFixAll_Click(object sender, EventArgs e)
        {
            if (m_test.FixAll(m_inspector))
            {
                m_uRetestMask |= m_test.GetMask();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void m_buttonTaskDetail_Click(object sender, EventArgs e)
        {
            if (m_grid.CurrentRow != null)
            {
                ShowTaskDetail(m_grid.CurrentRow);
            }
        }

        private void m_grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                ShowTaskDetail(m_grid.Rows[e.RowIndex]);
            }
        }

        /// <summary>
        /// Opens the task on the check's tab. A change made there refreshes the row's detail and
        /// joins the retest mask.
        /// </summary>
        private void ShowTaskDetail(DataGridViewRow p_row)
        {
            MSP.Task task = (MSP.Task)p_row.Tag;
            SITaskDetail dlg = new SITaskDetail(m_inspector, task, m_test.GetTab(), m_listRedundant);
            dlg.ShowDialog(this);
            if (dlg.GetRetestMask() != 0)
            {
                m_uRetestMask |= dlg.GetRetestMask() | m_test.GetMask();
                if (m_columnDetail != null)
                {
                    p_row.Cells[m_columnDetail.Index].Value = m_test.GetDetail(task, m_inspector);
                }
            }
        }

        private void m_buttonHelp_Click(object sender, EventArgs e)
        {
            FakeHelp.ShowFormHelp(m_test.GetEnum().ToString().ToLower());
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (m_uRetestMask != 0)
            {
                DialogResult = DialogResult.OK;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (m_grid != null)
            {
                ResizeGrid();
            }
        }

        private Button CreateButton(string p_sText, int p_nX, int p_nY, int p_nWidth, EventHandler p_handler)
        {
            Button button = new Button();
            button.Location = new Point(p_nX, p_nY);
            button.Size = new Size(p_nWidth, 23);
            button.Text = p_sText;
            button.Click += p_handler;
            Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            m_labelTest = new Label();
            m_grid = new DataGridView();
            m_columnID = new DataGridViewTextBoxColumn();
            m_columnName = new DataGridViewTextBoxColumn();
            m_columnSort = new DataGridViewTextBoxColumn();
            m_labelFlagField = new Label();
            m_comboBoxFlagField = new ComboBox();
            SuspendLayout();
            m_labelTest.Location = new Point(12, 9);
            m_labelTest.Size = new Size(616, 30);
            m_columnID.HeaderText = "ID";
            m_columnID.Width = 50;
            m_columnName.HeaderText = "Task Name";
            m_columnName.Width = 300;
            m_columnName.MinimumWidth = 100;
            m_columnSort.Visible = false;
            m_grid.Columns.AddRange(new DataGridViewColumn[] { m_columnID, m_columnName, m_columnSort });
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.ReadOnly = true;
            m_grid.RowHeadersVisible = false;
            m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_grid.MultiSelect = false;
            m_grid.Location = new Point(12, 42);
            m_grid.Size = new Size(616, 350);
            m_grid.SortCompare += new DataGridViewSortCompareEventHandler(m_grid_SortCompare);
            m_grid.CellDoubleClick += new DataGridViewCellEventHandler(m_grid_CellDoubleClick);
            m_labelFlagField.Location = new Point(12, 406);
            m_labelFlagField.Size = new Size(62, 20);
            m_labelFlagField.Text = "Flag field:";
            m_comboBoxFlagField.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboBoxFlagField.Location = new Point(78, 403);
            m_comboBoxFlagField.Size = new Size(90, 21);
            m_comboBoxFlagField.SelectedIndexChanged += new EventHandler(m_comboBoxFlagField_SelectedIndexChanged);
            Controls.Add(m_labelTest);
            Controls.Add(m_grid);
            Controls.Add(m_labelFlagField);
            Controls.Add(m_comboBoxFlagField);
            m_buttonHighlight = CreateButton("Highlight", 176, 402, 75, m_buttonHighlight_Click);
            m_buttonFilter = CreateButton("Filter", 257, 402, 75, m_buttonFilter_Click);
            m_buttonFixAll = CreateButton("Fix All", 12, 436, 75, m_buttonFixAll_Click);
            m_buttonTaskDetail = CreateButton("Task Detail...", 93, 436, 100, m_buttonTaskDetail_Click);
            m_buttonHelp = CreateButton("Help", 472, 436, 75, m_buttonHelp_Click);
            m_buttonClose = CreateButton("Close", 553, 436, 75, null);
            m_buttonClose.DialogResult = DialogResult.Cancel;
            m_buttonHighlight.Enabled = false;
            m_buttonFilter.Enabled = false;
            CancelButton = m_buttonClose;
            ClientSize = new Size(640, 471);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
