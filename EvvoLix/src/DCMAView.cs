/*
 * Shows a read-only dialog of the DCMA checks. Populate picks out the DCMATest instances among the
 * test enum values and orders them by sort order. It then adds a row per test with its text,
 * result and goal. The relationship test adds three indented rows for its FF, SS and SF links.
 * AddRow colours each result cell with the colour the test reported.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Lists the DCMA metrics with their last results and goals in the order of the checker's
    /// sort-order column. The relationship metric is followed by the counts and shares of its
    /// FF, SS and SF links.
    /// </summary>
    public class DCMAView : ZenvilioForm
    {
        private DataGridView m_grid;
        private DataGridViewTextBoxColumn m_columnMetric;
        private DataGridViewTextBoxColumn m_columnResult;
        private DataGridViewTextBoxColumn m_columnGoal;
        private Button m_buttonClose;

        public DCMAView()
        {
            InitializeComponent();
            InitializeZenvilioForm();
        }

        protected override void AddZenvilioControls()
        {
            AddGeneral(m_grid, 0.0, 0.0, 1.0, 1.0);
            AddBottomRightButton(m_buttonClose);
        }

        /// <summary>
        /// One row per DCMA test. A test that has not run shows the not-available result.
        /// </summary>
        public void Populate(Checker p_checker)
        {
            List<CheckerTest> listTests = new List<CheckerTest>();
            // Walks the enum from SUMMARY_RELS while its integer value stays below 31. Only tests
            // derived from DCMATest are kept.
            for (CheckerTest.Tests testEnum = CheckerTest.Tests.SUMMARY_RELS; (int)testEnum < 31; testEnum++)
            {
                CheckerTest test = CheckerTest.GetTestObject(testEnum);
                if (test is DCMATest)
                {
                    listTests.Add(test);
                }
            }
            // Equal sort orders keep the enum order.
            List<CheckerTest> listSorted = new List<CheckerTest>(listTests);
            listSorted.Sort(delegate(CheckerTest x, CheckerTest y)
            {
                int nCompare = x.GetSortOrder().CompareTo(y.GetSortOrder());
                // List.Sort is not stable, so ties fall back to each test's position in listTests,
                // which follows the enum.
                return nCompare != 0 ? nCompare : listTests.IndexOf(x).CompareTo(listTests.IndexOf(y));
            });

            m_grid.Rows.Clear();
            foreach (CheckerTest test in listSorted)
            {
                Color color;
                // The colour comes back through the out parameter and is passed on to AddRow for
                // the result cell.
                string sResult = test.GetResultText(CheckerTest.ResultFormat.BOTH, true, out color);
                AddRow(test.GetTestText(true, false, p_checker), sResult, test.GetGoalString(), color);
                if (test is TestFS)
                {
                    string sFF, sSS, sSF, sFFPC, sSSPC, sSFPC, sFFGoal;
                    Color colorFFSS, colorSF;
                    ((TestFS)test).GetExtraStringsAndColors(out sFF, out sSS, out sSF, out sFFPC, out sSSPC, out sSFPC, out colorFFSS, out colorSF, out sFFGoal);
                    AddRow("    Finish-Finish relationships", sFF + " (" + sFFPC + ")", sFFGoal, colorFFSS);
                    // The FF and SS rows share one colour. All three link rows show the FF goal,
                    // although the SF row has its own colour.
                    AddRow("    Start-Start relationships", sSS + " (" + sSSPC + ")", sFFGoal, colorFFSS);
                    AddRow("    Start-Finish relationships", sSF + " (" + sSFPC + ")", sFFGoal, colorSF);
                }
            }
        }

        private void AddRow(string p_sMetric, string p_sResult, string p_sGoal, Color p_color)
        {
            // Rows.Add returns the index of the new row, which is used to reach its result cell.
            int nRow = m_grid.Rows.Add(p_sMetric, p_sResult, p_sGoal);
            DataGridViewCell cell = m_grid.Rows[nRow].Cells[m_columnResult.Index];
            cell.Style.BackColor = p_color;
            // Giving the selection the same background and black text keeps the result colour
            // visible when the row is selected.
            cell.Style.SelectionBackColor = p_color;
            cell.Style.SelectionForeColor = Color.Black;
        }

        private void InitializeComponent()
        {
            m_grid = new DataGridView();
            m_columnMetric = new DataGridViewTextBoxColumn();
            m_columnResult = new DataGridViewTextBoxColumn();
            m_columnGoal = new DataGridViewTextBoxColumn();
            m_buttonClose = new Button();
            SuspendLayout();
            m_columnMetric.HeaderText = "DCMA Metric";
            m_columnMetric.Width = 330;
            m_columnResult.HeaderText = "Result";
            m_columnResult.Width = 200;
            m_columnGoal.HeaderText = "Goal";
            m_columnGoal.Width = 70;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.ReadOnly = true;
            m_grid.RowHeadersVisible = false;
            m_grid.Columns.AddRange(new DataGridViewColumn[] { m_columnMetric, m_columnResult, m_columnGoal });
            m_grid.Location = new Point(12, 12);
            m_grid.Size = new Size(620, 330);
            m_buttonClose.DialogResult = DialogResult.Cancel;
            m_buttonClose.Location = new Point(557, 352);
            m_buttonClose.Size = new Size(75, 23);
            m_buttonClose.Text = "Close";
            CancelButton = m_buttonClose;
            ClientSize = new Size(644, 387);
            Controls.Add(m_grid);
            Controls.Add(m_buttonClose);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "DCMA View";
            ResumeLayout(false);
        }
    }
}
