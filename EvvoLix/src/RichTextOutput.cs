using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Non-modal window that lists the results of a trace, one call of AddRichText per line. A
    /// vertical tab ("\v") inside a text starts a new line, and text can be bold, highlighted in
    /// red or both.
    /// </summary>
    public class RichTextOutput : Form
    {
        private RichTextBox m_richTextBox;
        private Font m_fontBold;

        /// <summary>
        /// Create the results window
        /// </summary>
        /// <param name="p_sTitle">window caption</param>
        public RichTextOutput(string p_sTitle)
        {
            InitializeComponent();
            Text = p_sTitle;
            m_fontBold = new Font(m_richTextBox.Font, FontStyle.Bold);
            // Callers add lines before they show the window; the text box keeps their bold and
            // colour only once its handle exists.
            IntPtr hWnd = m_richTextBox.Handle;
        }

        /// <summary>
        /// Appends one line. Highlighted lines (critical or zero-float tasks) are written in red.
        /// </summary>
        public void AddRichText(string p_sText, bool p_bBold, bool p_bHighlight)
        {
            int nStart = m_richTextBox.TextLength;
            m_richTextBox.AppendText(p_sText.Replace('\v', '\n') + "\n");
            m_richTextBox.Select(nStart, m_richTextBox.TextLength - nStart);
            m_richTextBox.SelectionFont = p_bBold ? m_fontBold : m_richTextBox.Font;
            m_richTextBox.SelectionColor = p_bHighlight ? Color.Red : m_richTextBox.ForeColor;
            m_richTextBox.Select(m_richTextBox.TextLength, 0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_fontBold.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            m_richTextBox = new RichTextBox();
            SuspendLayout();
            m_richTextBox.Dock = DockStyle.Fill;
            m_richTextBox.ReadOnly = true;
            m_richTextBox.BackColor = Color.White;
            m_richTextBox.WordWrap = false;
            m_richTextBox.Font = new Font(FontFamily.GenericSansSerif, 9);
            Controls.Add(m_richTextBox);
            ClientSize = new Size(600, 500);
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
