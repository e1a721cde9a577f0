/*
 * Shows one task's results in a read-only grid and lets each histogram with data open as a graph.
 * LoadResults walks the persister's field list, turns each field code into a column object and
 * adds a row only for mapped columns; histogram rows show the expected value and, when data
 * exists, a Graph button whose cell Tag holds the field. OnCellClick builds a Report from the
 * current graph options string, shows the graph and compares option strings before and after, so
 * that GraphOptionsChanged tells the caller whether to keep the new string.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Every mapped result of one task, with its input data, as the report's columns show them,
    /// and a Graph button for each histogram that holds data. A graph opened here may change the
    /// report's graph options; GraphOptionsChanged hands them back.
    /// </summary>
    public class ResultsDialog : ZenvilioForm
    {
        private MSP.Project m_project;
        private MSPAddInDataPersister m_persister;
        private MSPDataAccess m_dataAccess;
        private MSP.Task m_task;
        private string m_sGraphOptions;
        /// <summary>
        /// Becomes true once any graph returns a different option string and stays true, even if a
        /// later graph restores the old options.
        /// </summary>
        private bool m_bGraphOptionsChanged;

        private DataGridView m_grid;
        private Button m_buttonClose;

        public ResultsDialog(MSP.Project p_project, MSPAddInDataPersister p_persister, MSPDataAccess p_dataAccess, MSP.Task p_task, string p_sGraphOptions)
        {
            m_project = p_project;
            m_persister = p_persister;
            m_dataAccess = p_dataAccess;
            m_task = p_task;
            // Null becomes empty, so neither SetOptionsFromString nor the comparison in
            // OnCellClick sees null.
            m_sGraphOptions = (p_sGraphOptions == null) ? String.Empty : p_sGraphOptions;
            InitializeComponent();
            LoadResults();
            InitializeZenvilioForm();
        }

        private void InitializeComponent()
        {
            Text = "Results: " + Report.FormatTaskName(m_task);
            ShowInTaskbar = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 460);

            m_grid = new DataGridView();
            m_grid.SetBounds(12, 12, 536, 400);
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.ReadOnly = true;
            m_grid.RowHeadersVisible = false;
            m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_grid.Columns.Add("Result", "Result");
            m_grid.Columns.Add("Value", "Value");
            m_grid.Columns.Add(new DataGridViewButtonColumn());
            m_grid.Columns[0].Width = 280;
            m_grid.Columns[1].Width = 160;
            m_grid.Columns[2].Width = 70;
            m_grid.Columns[2].HeaderText = "Graph";
            m_grid.CellClick += new DataGridViewCellEventHandler(OnCellClick);
            Controls.Add(m_grid);

            m_buttonClose = new Button();
            m_buttonClose.Text = "Close";
            m_buttonClose.SetBounds(468, 422, 80, 26);
            m_buttonClose.DialogResult = DialogResult.Cancel;
            Controls.Add(m_buttonClose);
            CancelButton = m_buttonClose;
        }

        protected override void AddZenvilioControls()
        {
            AddGeneral(m_grid, 0.0, 0.0, 1.0, 1.0);
            AddBottomRightButton(m_buttonClose);
        }

        /// <summary>
        /// One row per mapped result field in the order of the report's field list. Histogram
        /// fields show their mean and a button when a graph is available.
        /// </summary>
        private void LoadResults()
        {
            // One cell for this task at row 0, reused by every non-graph column.
            TaskCell taskCell = new TaskCell(m_task, 0);
            foreach (FullMonteFieldSpec field in m_persister.GetFullMonteFieldList())
            {
                // A field code is a type letter followed by the field index; e.g. "N3" builds a
                // NumericColumn for NumericFields value 3. A code whose tail is not a number
                // throws here.
                int nIndex = int.Parse(field.m_sCode.Substring(1));
                ZenvilioColumn column = CreateColumn(field.m_sCode[0], nIndex);
                if (!column.IsColumnMapped(m_dataAccess))
                {
                    continue;
                }
                int nRow = m_grid.Rows.Add();
                DataGridViewRow row = m_grid.Rows[nRow];
                row.Cells[0].Value = field.m_sName;
                if (column is GraphButtonColumn)
                {
                    GraphButtonColumn graphColumn = (GraphButtonColumn)column;
                    row.Cells[1].Value = graphColumn.GetEquivalentExpectedValueAsString(m_task, m_dataAccess);
                    if (graphColumn.HasData(m_dataAccess, m_task))
                    {
                        row.Cells[2].Value = "Graph";
                        // OnCellClick opens a graph only where this Tag is a TextFields value.
                        row.Cells[2].Tag = graphColumn.GetFieldNumber();
                    }
                    else
                    {
                        // Replacing the button cell with a text cell shows no button for a
                        // histogram without data.
                        row.Cells[2] = new DataGridViewTextBoxCell();
                    }
                }
                else
                {
                    object oValue = column.GetCell(m_dataAccess, taskCell).Value;
                    row.Cells[1].Value = (oValue == null) ? String.Empty : oValue.ToString();
                    // A non-graph row gets a text cell too, so no button is drawn for it.
                    row.Cells[2] = new DataGridViewTextBoxCell();
                }
            }
        }

        private ZenvilioColumn CreateColumn(char p_cType, int p_nIndex)
        {
            // Any letter not listed falls through to a text column.
            switch (p_cType)
            {
                case 'D':
                    return new DateColumn((MSPDataAccess.DateFields)p_nIndex, m_dataAccess);
                case 'U':
                    return new DurationColumn((MSPDataAccess.DurationFields)p_nIndex, m_dataAccess);
                case 'N':
                    return new NumericColumn((MSPDataAccess.NumericFields)p_nIndex, m_dataAccess);
                case 'C':
                    return new CostColumn((MSPDataAccess.CostFields)p_nIndex, m_dataAccess);
                case 'G':
                    return new GraphButtonColumn((MSPDataAccess.TextFields)p_nIndex, m_dataAccess);
                case 'S':
                    return new InputDataColumn((MSPDataAccess.InputDataFields)p_nIndex, m_dataAccess);
                default:
                    return new TextColumn((MSPDataAccess.TextFields)p_nIndex, m_dataAccess);
            }
        }

        private void OnCellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks carry row index -1, and cells without a Tag are not graphs.
            if (e.RowIndex < 0 || e.ColumnIndex != 2 || !(m_grid.Rows[e.RowIndex].Cells[2].Tag is MSPDataAccess.TextFields))
            {
                return;
            }
            Report report = new Report(m_project, m_persister, m_dataAccess, true);
            report.SetOptionsFromString(m_sGraphOptions);
            // The baseline is the report's own rendering of the options, so a string that differs
            // only in form from the stored one is not counted as a change.
            string sGraphOptions = report.GetOptionString();
            report.ShowReport(this, Report.Mode.FROM_GRID, m_task, (MSPDataAccess.TextFields)m_grid.Rows[e.RowIndex].Cells[2].Tag, null, null, null, null);
            if (report.GetOptionString() != sGraphOptions)
            {
                m_sGraphOptions = report.GetOptionString();
                m_bGraphOptionsChanged = true;
            }
        }

        /// <summary>
        /// The graph options after the dialog; true when a graph opened here changed them.
        /// </summary>
        public bool GraphOptionsChanged(out string p_sGraphOptions)
        {
            // Hands back the latest string even when it did not change.
            p_sGraphOptions = m_sGraphOptions;
            return m_bGraphOptionsChanged;
        }
    }
}
