/*
 * The constructor copies the caller's date formats and builds matching header and footer blocks
 * with AddBlock. InitializeData copies the public fields into the controls, so it must run after
 * the caller sets them. OnOK copies the controls back, so Cancel leaves the fields as they were.
 * Each combo item stands for the entry of m_listDateFormats at the same index, shown as today's
 * date in that format.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Edits the printed header and footer: left and right text, one line per text line, with the
    /// codes PrintedReportHeader replaces; whether each is printed and framed; and the date format
    /// of %D. The caller fills the public fields, calls InitializeData, and reads them back after
    /// OK.
    /// </summary>
    public class PrintHeadingEdit : ZenvilioForm
    {
        public List<string> m_listLeftHeader = new List<string>();
        public List<string> m_listRightHeader = new List<string>();
        public List<string> m_listLeftFooter = new List<string>();
        public List<string> m_listRightFooter = new List<string>();
        public bool m_bPrintHeader;
        public bool m_bPrintFooter;
        public bool m_bHeaderBorder;
        public bool m_bFooterBorder;
        public string m_sHeaderDateFormat;
        public string m_sFooterDateFormat;

        /// <summary>
        /// Both combos share this list, and entries are only ever appended, so an index chosen in
        /// either combo still names the same format.
        /// </summary>
        private List<string> m_listDateFormats;

        private CheckBox m_checkPrintHeader;
        private CheckBox m_checkHeaderBorder;
        private TextBox m_textLeftHeader;
        private TextBox m_textRightHeader;
        private ComboBox m_comboHeaderDate;
        private CheckBox m_checkPrintFooter;
        private CheckBox m_checkFooterBorder;
        private TextBox m_textLeftFooter;
        private TextBox m_textRightFooter;
        private ComboBox m_comboFooterDate;
        private Label m_labelCodes;
        private Button m_buttonOK;
        private Button m_buttonCancel;

        public PrintHeadingEdit(List<string> p_listDateFormats)
        {
            // This is a copy, so formats added for the current choices do not change the caller's
            // list.
            m_listDateFormats = new List<string>(p_listDateFormats);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Text = "Headers and Footers";
            ShowInTaskbar = false;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 420);

            AddBlock("Header", 8, out m_checkPrintHeader, out m_checkHeaderBorder, out m_textLeftHeader, out m_textRightHeader, out m_comboHeaderDate);
            AddBlock("Footer", 176, out m_checkPrintFooter, out m_checkFooterBorder, out m_textLeftFooter, out m_textRightFooter, out m_comboFooterDate);

            m_labelCodes = new Label();
            m_labelCodes.Text = "%R report  %P project  %Y company  %D date  %T time  %G page  %C pages\n%. comma  %: semicolon  %% percent";
            m_labelCodes.SetBounds(12, 344, 496, 32);
            Controls.Add(m_labelCodes);

            m_buttonOK = new Button();
            m_buttonOK.Text = "OK";
            m_buttonOK.SetBounds(342, 384, 80, 26);
            m_buttonOK.Click += new EventHandler(OnOK);
            Controls.Add(m_buttonOK);
            m_buttonCancel = new Button();
            m_buttonCancel.Text = "Cancel";
            m_buttonCancel.SetBounds(428, 384, 80, 26);
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(m_buttonCancel);
            CancelButton = m_buttonCancel;
        }

        /// <summary>
        /// Lays out one block below p_nTop: the check boxes, the date label and the combo on the
        /// first row, the column labels 30 pixels down, and the two text boxes from 50 to 154. The
        /// header at 8 thus ends at 162 and the footer at 176 ends at 330, just above the codes
        /// label at 344.
        /// </summary>
        private void AddBlock(string p_sName, int p_nTop, out CheckBox p_checkPrint, out CheckBox p_checkBorder,
            out TextBox p_textLeft, out TextBox p_textRight, out ComboBox p_comboDate)
        {
            p_checkPrint = new CheckBox();
            p_checkPrint.Text = "Print " + p_sName.ToLower();
            p_checkPrint.SetBounds(12, p_nTop, 120, 22);
            Controls.Add(p_checkPrint);
            p_checkBorder = new CheckBox();
            p_checkBorder.Text = "Border";
            p_checkBorder.SetBounds(140, p_nTop, 80, 22);
            Controls.Add(p_checkBorder);
            Label labelDate = new Label();
            labelDate.Text = "Date (%D):";
            labelDate.SetBounds(230, p_nTop + 3, 70, 20);
            Controls.Add(labelDate);
            p_comboDate = new ComboBox();
            p_comboDate.DropDownStyle = ComboBoxStyle.DropDownList;
            p_comboDate.SetBounds(304, p_nTop, 204, 22);
            Controls.Add(p_comboDate);

            Label labelLeft = new Label();
            labelLeft.Text = p_sName + " left:";
            labelLeft.SetBounds(12, p_nTop + 30, 240, 18);
            Controls.Add(labelLeft);
            Label labelRight = new Label();
            labelRight.Text = p_sName + " right:";
            labelRight.SetBounds(268, p_nTop + 30, 240, 18);
            Controls.Add(labelRight);
            p_textLeft = NewLinesBox(12, p_nTop + 50);
            p_textRight = NewLinesBox(268, p_nTop + 50);
        }

        private TextBox NewLinesBox(int p_nX, int p_nY)
        {
            TextBox text = new TextBox();
            text.Multiline = true;
            // Enter starts a new line in the box, and each line becomes one printed line.
            text.AcceptsReturn = true;
            text.ScrollBars = ScrollBars.Vertical;
            text.SetBounds(p_nX, p_nY, 240, 104);
            Controls.Add(text);
            return text;
        }

        protected override void AddZenvilioControls()
        {
            AddGeneral(m_textLeftHeader, 0.0, 0.0, 0.5, 0.5);
            AddGeneral(m_textRightHeader, 0.5, 0.0, 0.5, 0.5);
            AddGeneral(m_textLeftFooter, 0.0, 0.5, 0.5, 0.5);
            AddGeneral(m_textRightFooter, 0.5, 0.5, 0.5, 0.5);
            AddGeneral(m_labelCodes, 0.0, 1.0, 1.0, 0.0);
            AddBottomRightButton(m_buttonOK);
            AddBottomRightButton(m_buttonCancel);
        }

        /// <summary>
        /// Shows the fields. A date format that is not in the list is added to it, so the current
        /// choice is always offered.
        /// </summary>
        public void InitializeData()
        {
            m_checkPrintHeader.Checked = m_bPrintHeader;
            m_checkHeaderBorder.Checked = m_bHeaderBorder;
            m_checkPrintFooter.Checked = m_bPrintFooter;
            m_checkFooterBorder.Checked = m_bFooterBorder;
            m_textLeftHeader.Lines = m_listLeftHeader.ToArray();
            m_textRightHeader.Lines = m_listRightHeader.ToArray();
            m_textLeftFooter.Lines = m_listLeftFooter.ToArray();
            m_textRightFooter.Lines = m_listRightFooter.ToArray();
            // The header combo is filled first. A new footer format is appended after that, so the
            // header combo lacks it, but the header combo's indices still match the list.
            FillDateCombo(m_comboHeaderDate, m_sHeaderDateFormat);
            FillDateCombo(m_comboFooterDate, m_sFooterDateFormat);
            // InitializeZenvilioForm runs here rather than in the constructor, after the controls
            // hold their data.
            InitializeZenvilioForm();
        }

        private void FillDateCombo(ComboBox p_combo, string p_sFormat)
        {
            // A null format adds nothing; IndexOf then gives -1, so the combo has no selection and
            // OnOK keeps the old format.
            if (p_sFormat != null && !m_listDateFormats.Contains(p_sFormat))
            {
                m_listDateFormats.Add(p_sFormat);
            }
            p_combo.Items.Clear();
            foreach (string sFormat in m_listDateFormats)
            {
                // Each format is shown as today's date in that format.
                p_combo.Items.Add(Date.FormatDate(DateTime.Now, sFormat));
            }
            p_combo.SelectedIndex = m_listDateFormats.IndexOf(p_sFormat);
        }

        private void OnOK(object sender, EventArgs e)
        {
            m_bPrintHeader = m_checkPrintHeader.Checked;
            m_bHeaderBorder = m_checkHeaderBorder.Checked;
            m_bPrintFooter = m_checkPrintFooter.Checked;
            m_bFooterBorder = m_checkFooterBorder.Checked;
            m_listLeftHeader = GetLines(m_textLeftHeader);
            m_listRightHeader = GetLines(m_textRightHeader);
            m_listLeftFooter = GetLines(m_textLeftFooter);
            m_listRightFooter = GetLines(m_textRightFooter);
            // An index of -1 means nothing was selected, which keeps the previous format.
            if (m_comboHeaderDate.SelectedIndex >= 0)
            {
                m_sHeaderDateFormat = m_listDateFormats[m_comboHeaderDate.SelectedIndex];
            }
            if (m_comboFooterDate.SelectedIndex >= 0)
            {
                m_sFooterDateFormat = m_listDateFormats[m_comboFooterDate.SelectedIndex];
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Trailing empty lines are dropped, so a final line break adds no blank printed line.
        /// </summary>
        private static List<string> GetLines(TextBox p_text)
        {
            // Example: the lines "A", "", "B", " " become "A", "", "B". Only the trailing lines
            // that are empty or all spaces go, and blank lines in between stay as printed blank
            // lines.
            List<string> list = new List<string>(p_text.Lines);
            while (list.Count > 0 && list[list.Count - 1].Trim() == String.Empty)
            {
                list.RemoveAt(list.Count - 1);
            }
            return list;
        }
    }
}
