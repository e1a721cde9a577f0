/*
 * Handles editing, enabling and printing for the test grid. Key filters on the exclusion,
 * threshold and goal columns reject characters a cell may not hold. EnableCheckBoxes and EnableRow
 * lock cells a test cannot use. Scrolling keeps the line-number grid aligned with the test grid.
 * For printing, BeginPrint resets the counters and fonts, and the first PrintPage fixes the page
 * geometry. Each page then draws a header, the body and a footer, and DrawBody resumes at
 * m_nRowCount, so rows continue across pages.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;


namespace EvvoLix
{
    public partial class Checker : ZenvilioForm
    {
        // datagridview1: columns: test, condition, threshold, goal, result, exclude, sortorder
        // datagridview2: columns: line number

        private void dataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key in the threshold column marks the shown results as out of date before the
            // edit is even applied.
            if ((dataGridView1.CurrentCell != null) && (dataGridView1.CurrentCell.ColumnIndex == ColumnThreshold.Index))
            {
                m_bTestCurrent = false;
                EnableControls();
            }
        }

        // Print dialog
        private void buttonPrint_Click(object sender, EventArgs e)
        {
            // The page handlers are attached before the dialog opens. The dialog and the document
            // are disposed once it closes.
            PrintDocument document = new PrintDocument();
            ZenvilioPrintPreviewDialog printPreviewDialog = new ZenvilioPrintPreviewDialog();
            printPreviewDialog.m_bAllowPageSelection = false;

            document.DefaultPageSettings.Landscape = false;
            printPreviewDialog.Document = document;
            Control.ControlCollection cc = printPreviewDialog.Controls;
            printPreviewDialog.InitializeComponent();
            document.BeginPrint += new PrintEventHandler(this.printDocument_BeginPrint);
            document.PrintPage += new PrintPageEventHandler(this.printDocument_PrintPage);
            printPreviewDialog.ShowDialog();
            printPreviewDialog.Dispose();
            document.Dispose();
        }

        public void printDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            m_nLeftMargin = MAX_PROJECT_PARAMETERS;
            // These counters restart at zero so each preview or print begins on the first row.
            // m_bBeginPrint makes the next PrintPage recompute the layout.
            m_nPageNumber = 0;
            m_nRowCount = 0;
            m_bBeginPrint = true;
            // The fonts of an earlier job are released before this job's are made.
            if (m_font != null)
            {
                m_fontHeader.Dispose();
                m_font.Dispose();
            }
            m_fontHeader = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
            m_font = new Font(FontFamily.GenericSansSerif, 10);
        }

        public void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            PrinterSettings settings = ((PrintDocument)sender).PrinterSettings;

            if (m_bBeginPrint)
            {
                // A Selection range, or any other range, returns without drawing. HasMorePages
                // then keeps its default of false, so the job ends.
                switch (settings.PrintRange)
                {
                    case PrintRange.AllPages:
                        m_nFirstPage = 0;
                        break;
                    case PrintRange.SomePages:
                        // Page numbering starts at FromPage. For example, FromPage 3 sets
                        // m_nFirstPage to 2, and the increment below prints "Page 3".
                        m_nFirstPage = settings.FromPage - 1;
                        break;
                    case PrintRange.Selection:
                    default:
                        return;
                }

                m_nPageHeight = e.MarginBounds.Height;
                m_nPageWidth = e.MarginBounds.Width;
                m_nLeftMargin = e.MarginBounds.X;
                m_nTopMargin = e.MarginBounds.Y;
                // The footer text leaves room for a "Page 99" label on each side.
                int nWidth = (int)e.Graphics.MeasureString("Page 99", m_font).Width;
                m_nFooterWidth = m_nPageWidth - 2 * nWidth;
                // The footer is twice the option text's height: the options fill the upper half
                // and the run-time line fills the lower half.
                m_nFooterHeight = 2 * (int)e.Graphics.MeasureString(GetOptionText(), m_font, m_nFooterWidth).Height;

                m_nPageNumber = m_nFirstPage;

                m_bBeginPrint = false;
            }

            ++m_nPageNumber;

            DrawHeader(e.Graphics);
            bool bMorePages = DrawBody(e.Graphics);
            DrawFooter(e.Graphics);
            if (settings.PrintRange == PrintRange.SomePages)
            {
                // For a page range, printing stops at ToPage whatever rows remain. With pages 2 to
                // 3, page 2 sets true and page 3 sets false.
                e.HasMorePages = m_nPageNumber < settings.ToPage;
            }
            else
            {
                e.HasMorePages = bMorePages;
            }
        }

        private void DrawHeader(Graphics g)
        {
            // The title, date and project name share one baseline at the top margin. The title is
            // left-aligned, the date right-aligned and the name centred.
            m_nY = m_nTopMargin;

            string sTitle = "Schedule Inspector(tm) Validation Report.";
            g.DrawString(sTitle, m_fontHeader, Brushes.Black, m_nLeftMargin, m_nY);
            g.MeasureString(sTitle, m_fontHeader);

            string sDate = System.DateTime.Now.ToLongDateString();
            SizeF sizeDate = g.MeasureString(sDate, m_fontHeader);
            int nDateOffset = (int)(m_nPageWidth - sizeDate.Width);
            int nDateX = m_nLeftMargin + nDateOffset;
            g.DrawString(sDate, m_fontHeader, Brushes.Black, nDateX, m_nY);

            string sProject = m_project.Name;
            SizeF sizeProject = g.MeasureString(sProject, m_fontHeader);
            float fProjectSpace = m_nPageWidth - sizeProject.Width;
            int nProjectX = m_nLeftMargin + (int)(fProjectSpace / 2);

            g.DrawString(sProject, m_fontHeader, Brushes.Black, nProjectX, m_nY);

            // The body starts below both the name height and the date height, which leaves a blank
            // band under the header line.
            m_nY = m_nTopMargin + (int)sizeProject.Height + (int)sizeDate.Height;
        }

        private void DrawFooter(Graphics g)
        {
            String sOptions = GetOptionText();
            String sPage = @"Page " + m_nPageNumber.ToString();

            // The page label is right-aligned at the bottom margin. Its size is measured with the
            // form's Width as the wrap width.
            int nSizeX = m_nLeftMargin + (int)(m_nPageWidth - g.MeasureString(sPage, m_font, Width).Width);
            int nSizeY = m_nTopMargin + (int)(m_nPageHeight - g.MeasureString(sPage, m_font, Width).Height);
            g.DrawString(
                        sOptions,
                        m_font,
                        Brushes.Black,
                        new Rectangle(m_nLeftMargin,
                                      (m_nTopMargin + m_nPageHeight - m_nFooterHeight),
                                      m_nFooterWidth,
                                      m_nFooterHeight)
                        );
            g.DrawString(sPage, m_font, Brushes.Black, nSizeX, nSizeY);
            // The elapsed run time is shown with two decimals, so 1.5 seconds prints as "1.50".
            TimeSpan timeSpan = m_dateFinishComplete.Subtract(m_dateStartComplete);
            String sRan = @"Run at " + m_dateStartComplete.ToShortDateString() + @" at " + m_dateStartComplete.ToShortTimeString()
                          + @" in " + timeSpan.TotalSeconds.ToString("F2") + @" seconds.";
            g.DrawString(
                        sRan,
                        m_font,
                        Brushes.Black,
                        new Rectangle(m_nLeftMargin,
                                      (m_nTopMargin + m_nPageHeight - (m_nFooterHeight / 2)),
                                      m_nFooterWidth,
                                      m_nFooterHeight)
                                      );
        }

        private string GetOptionText()
        {
            string sText = @"Options: ";

            // A negative baseline number means none; 0 prints as "Baseline" and 2 as "Baseline2".
            // With the required flag set and number 2, the text is "Baseline (Required) :
            // Baseline2".
            if (m_nBaselineNumber < 0)
            {
                sText += "No Baseline";
            }
            else
            {
                sText += @"Baseline ";
                if (m_bRequireBaseline)
                {
                    sText += @"(Required) ";
                }
                sText += @": Baseline";
                if (m_nBaselineNumber > 0)
                {
                    sText += m_nBaselineNumber.ToString();
                }
            }
            string sLOE;
            // A field constant of zero or less prints as "None". The planning-package field is
            // added after a slash only when it differs from the LOE field, so equal fields print
            // once.
            if (m_pjLOEField <= 0)
            {
                sLOE = @"None";
            }
            else
            {
                sLOE = TopLevelObject.GetApplication().FieldConstantToFieldName(m_pjLOEField);
            }
            if (m_pjLOEField != m_pjPPField)
            {
                if (m_pjPPField <= 0)
                {
                    sLOE += @"/None";
                }
                else
                {
                    sLOE += @"/" + TopLevelObject.GetApplication().FieldConstantToFieldName(m_pjPPField);
                }
            }
            sText += @", Milestone Definition: " + MilestoneDefinition.GetText(m_eMilestoneDef);
            sText += @", LOE/PP Field: " + sLOE;
            sText += ", \n\rPlanning Package Cutoff: " + m_datePlanningPackageCutoff.ToLongDateString() + @".";

            return sText;
        }

        /// <summary>
        /// Returns true when rows remain for another page. Column widths are computed only on the
        /// first page, when m_nRowCount is 0. The result column is the widest visible result plus
        /// 10, and the rest is split evenly. For example, a page width of 650 with a widest result
        /// of 140 gives 150, 250 and 250; an odd remainder is dropped.
        /// </summary>
        private bool DrawBody(Graphics g)
        {
            DataGridViewRow r;
            string sTest, sException, sResult;
            Font font = new Font(FontFamily.GenericSansSerif, 10);
            Font fontBold = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
            if (m_nRowCount == 0)
            {
                m_nColWid3 = 0;
                for (int i = 0; i < dataGridView1.Rows.Count; ++i)
                {
                    r = dataGridView1.Rows[i];
                    if (r.Visible)
                    {
                        object o = r.Cells[ColumnCondition.Index].Value;
                        if (o != null && o is CheckerTest)
                        {
                            CheckerTest t = (CheckerTest)o;
                            Color c;
                            sResult = t.GetResultText(CheckerTest.ResultFormat.BOTH, true, out c);
                            m_nColWid3 = Math.Max(
                                                 m_nColWid3,
                                                 (int)g.MeasureString(sResult, font, 10000).Width);
                        }
                    }
                }
                m_nColWid3 = m_nColWid3 + 10;
                m_nColWid1 = (m_nPageWidth - m_nColWid3) / 2;
                m_nColWid2 = (m_nPageWidth - m_nColWid3) / 2;
            }

            g.DrawString(@"Test", fontBold, Brushes.Black, m_nLeftMargin, m_nY);
            g.DrawString(@"Exclusions", fontBold, Brushes.Black, m_nLeftMargin + m_nColWid1, m_nY);
            g.DrawString(@"Result", fontBold, Brushes.Black, m_nLeftMargin + m_nColWid1 + m_nColWid2, m_nY);
            m_nY = m_nY + (int)g.MeasureString("Result", fontBold, m_nColWid3).Height;
            fontBold.Dispose();

            // All three rectangles start at the left margin with the same top. Each row's X
            // position and width are set inside the loop.
            Rectangle rectTest = new Rectangle(
                m_nLeftMargin,
                m_nY,
                m_nColWid1,
                m_nPageHeight - m_nY);
            Rectangle rectExcep = new Rectangle(
                m_nLeftMargin,
                m_nY,
                m_nColWid1,
                m_nPageHeight - m_nY);
            Rectangle rectResult = new Rectangle(
                m_nLeftMargin,
                m_nY,
                m_nColWid1,
                m_nPageHeight - m_nY);
            while (m_nRowCount < dataGridView1.Rows.Count)
            {
                // Hidden rows, such as unchecked tests while hiding is on, are skipped and not
                // printed.
                if (dataGridView1.Rows[m_nRowCount].Visible)
                {
                    CheckerTest t = GetTestFromRow(m_nRowCount);
                    if (t != null)
                    {
                        rectTest.X = m_nLeftMargin;
                        rectTest.Width = m_nColWid1;
                        r = dataGridView1.Rows[m_nRowCount];

                        bool bChecked = r.Cells[ColumnTest.Index].Value is bool && (bool)r.Cells[ColumnTest.Index].Value;
                        sTest = t.GetTestText(m_bIncludeDCMANumber, m_bIncludeCIOBNumber, this);
                        m_nRowHeight = (int)g.MeasureString(sTest, font, rectTest.Width).Height;

                        rectExcep.X = rectTest.X + m_nColWid1;
                        rectExcep.Width = m_nColWid2;
                        t.GetExclusionString(out sException);
                        m_nRowHeight = Math.Max(m_nRowHeight, (int)g.MeasureString(sException, font, rectExcep.Width).Height);

                        rectResult.X = rectExcep.X + m_nColWid2;
                        rectResult.Width = m_nColWid3;
                        Color c;
                        sResult = t.GetResultText(CheckerTest.ResultFormat.BOTH, true, out c);
                        m_nRowHeight = Math.Max(m_nRowHeight, (int)g.MeasureString(sResult, font, rectResult.Width).Height);

                        // A row taller than the space left above the footer is not drawn.
                        // m_nRowCount stays on that row, so the next page starts with it.
                        if (m_nRowHeight > m_nPageHeight + m_nTopMargin - m_nFooterHeight - rectTest.Y)
                        {
                            font.Dispose();
                            return true;
                        }

                        g.DrawString(sTest, font, Brushes.Black, rectTest);
                        g.DrawString(sException, font, Brushes.Black, rectExcep);
                        g.DrawString(sResult, font, Brushes.Black, rectResult);

                        // All three cells move down by the tallest of the row's three measured
                        // texts, which keeps the columns aligned.
                        rectTest.Y = rectTest.Y + m_nRowHeight;
                        rectExcep.Y = rectExcep.Y + m_nRowHeight;
                        rectResult.Y = rectResult.Y + m_nRowHeight;
                    }
                }
                ++m_nRowCount;
            }
            font.Dispose();
            return false;
        }

        private void comboBoxFlag_SelectedValueChanged(object sender, EventArgs e)
        {
            EnableCheckBoxes();
        }

        private void dataGridView1_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // The cell's text is remembered on entry, or empty for non-string values such as check
            // boxes and test objects.
            object o = dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            if (o is string)
            {
                m_sLastCellValue = (string)o;
            }
            else
            {
                m_sLastCellValue = string.Empty;
            }

            // The checkbox count is kept only while moving within the Test and Condition columns.
            if (e.ColumnIndex != ColumnTest.Index && e.ColumnIndex != ColumnCondition.Index)
            {
                m_nCheckboxCount = 0;
            }
        }

        private void dataGridView1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid reuses its editing controls, so the handler is removed first to keep it
            // from being attached twice. Removing a handler that is not attached does nothing.
            e.Control.KeyPress -= new KeyPressEventHandler(CheckEdit);
            e.Control.KeyPress += new KeyPressEventHandler(CheckEdit);
        }

        private void CheckEdit(object sender, KeyPressEventArgs e)
        {
            // Only text-box edits are filtered; check box and other editors pass through.
            if (!(sender is DataGridViewTextBoxEditingControl))
            {
                return;
            }

            DataGridViewCell cell = ((DataGridViewTextBoxEditingControl)sender).EditingControlDataGridView.CurrentCell;
            int nIndex = cell.ColumnIndex;

            if (nIndex == ColumnExclude.Index)
            {
                char c = e.KeyChar;
                // The key goes back by ref, so an allowed lowercase letter enters the cell as
                // uppercase.
                e.Handled = HandleExclusionKey(cell, ref c);
                e.KeyChar = c;
                return;
            }

            if (nIndex == ColumnThreshold.Index)
            {
                e.Handled = HandleThresholdKey(cell, e.KeyChar);
                return;
            }

            if (nIndex == ColumnGoal.Index)
            {
                e.Handled = HandleGoalKey(cell, e.KeyChar);
                return;
            }
        }

        private bool HandleExclusionKey(DataGridViewCell cell, ref char c)
        {
            CheckerTest t;

            // In these filters, a true result swallows the key. Backspace and space always pass.
            if ('\b' == c || ' ' == c)
            {
                return false;
            }

            c = c.ToString().ToUpper()[0];

            t = GetTestObject(cell.RowIndex);
            // This fixed letter set is used only when the row has no test object.
            string sAvailable = "CLMSPNX";
            if (t != null)
            {
                sAvailable = t.AllowedExclusions();
            }

            if (sAvailable.IndexOf(c) < 0)
            {
                return true;
            }

            // A letter already in the cell is rejected. With "CM" typed, a further 'm' becomes 'M'
            // and is dropped.
            if (cell.EditedFormattedValue is string && ((string)cell.EditedFormattedValue).IndexOf(c) >= 0)
            {
                return true;
            }

            return false;
        }

        private bool HandleThresholdKey(DataGridViewCell cell, char c)
        {
            if ('\b' == c || ' ' == c)
            {
                return false;
            }
            string sInCell = string.Empty;
            if (cell.EditedFormattedValue is string)
            {
                sInCell = (string)cell.EditedFormattedValue;
            }

            CheckerTest t = GetTestFromRow(cell.RowIndex);
            // Tests on many predecessors or successors take whole counts, so only digits pass.
            if (t is TestManyPreds || t is TestManySuccs)
            {
                return "0123456789".IndexOf(c) < 0;
            }

            // When duration units may not contain periods, the separator that is not the decimal
            // separator is blocked. Whichever separator the locale uses is the one allowed.
            if (!Duration.bAllowPeriodsInDurationUnits)
            {
                if (c == '.' && Duration.cDecimalSeparator == ',')
                {
                    return true;
                }
                if (c == ',' && Duration.cDecimalSeparator == '.')
                {
                    return true;
                }
            }
            // A second decimal separator is rejected: with ',' as the separator, typing ',' into
            // "2,5" is dropped. Letters still pass for duration units.
            if (sInCell.IndexOf(Duration.cDecimalSeparator) >= 0 && c == Duration.cDecimalSeparator)
            {
                return true;
            }

            return false;
        }

        private bool HandleGoalKey(DataGridViewCell cell, char c)
        {
            if ('\b' == c || ' ' == c)
            {
                return false;
            }
            // A goal accepts digits, comparison signs, '%', 'z' in either case, '.' and the local
            // decimal separator.
            if ("zZ.<>=0123456789%".IndexOf(c) < 0 && !(c == Duration.cDecimalSeparator))
            {
                return true;
            }
            return false;
        }

        private void dataGridView1_Leave(object sender, EventArgs e)
        {
            // The count survives leaving the grid only when m_bDontZeroCount is set.
            if (!m_bDontZeroCount)
            {
                m_nCheckboxCount = 0;
            }
        }

        private void dataGridView1_Scroll(object sender, EventArgs e)
        {
            int i = dataGridView1.FirstDisplayedScrollingRowIndex;
            try
            {
                // The line-number grid follows the main grid's top row. Any exception from this
                // assignment is ignored.
                dataGridView2.FirstDisplayedScrollingRowIndex = i;
            }
            catch
            {
            }
        }

        private void EnableCheckBoxes()
        {
            try
            {
                // The baseline flag is refreshed before any row is visited.
                m_bBaselineExists = m_nBaselineNumber >= 0;

                CheckerTest test;
                for (int row = 0; row < dataGridView1.RowCount; ++row)
                {
                    test = GetTestFromRow(row);
                    EnableRow(row, test);
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "SI Enable Check Boxes.");
            }
        }

        private void EnableRow(int p_nRow, CheckerTest p_test)
        {
            // A test that cannot run gets a grey, read-only check box, and it is also unchecked
            // and deselected in its test object.
            bool bEnable = p_test.Enable(this);

            dataGridView1.Rows[p_nRow].Cells[ColumnTest.Index].ReadOnly = !bEnable;
            dataGridView1.Rows[p_nRow].Cells[ColumnTest.Index].Style.BackColor = bEnable ? m_colorWhite : m_colorGrey;
            dataGridView1.Rows[p_nRow].Cells[ColumnTest.Index].Style.SelectionBackColor = bEnable ? m_colorWhite : m_colorGrey;
            if (!bEnable)
            {
                dataGridView1.Rows[p_nRow].Cells[ColumnTest.Index].Value = false;
                GetTestFromRow(p_nRow).SetSelected(false);
            }

            // The threshold and exclusion cells are editable only when the test uses a threshold
            // or allows at least one exclusion letter.
            bEnable = p_test.UsesThreshold();
            dataGridView1.Rows[p_nRow].Cells[ColumnThreshold.Index].ReadOnly = !bEnable;
            dataGridView1.Rows[p_nRow].Cells[ColumnThreshold.Index].Style.BackColor = bEnable ? m_colorWhite : m_colorGrey;

            bEnable = p_test.AllowedExclusions() != string.Empty;
            dataGridView1.Rows[p_nRow].Cells[ColumnExclude.Index].ReadOnly = !bEnable;
            dataGridView1.Rows[p_nRow].Cells[ColumnExclude.Index].Style.BackColor = bEnable ? m_colorWhite : m_colorGrey;
  
        }

        private void InvalidateRow(int p_nRow)
        {
            // Results shown before the change no longer apply, so the cell returns to the
            // not-available text on a white background.
            dataGridView1.Rows[p_nRow].Cells[ColumnResult.Index].Value = MSPDataAccess.NotAvailableStringLocal;
            dataGridView1.Rows[p_nRow].Cells[ColumnResult.Index].Style.BackColor = m_colorWhite;
            dataGridView1.Rows[p_nRow].Cells[ColumnResult.Index].Style.SelectionBackColor = m_colorWhite;
        }
    }
}
