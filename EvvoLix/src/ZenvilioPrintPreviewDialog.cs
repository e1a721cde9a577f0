using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Print preview with a tool strip of its own: an orientation toggle and a Print button that asks
    /// for the printer (and, when m_bAllowPageSelection is set, a page range), prints, and closes
    /// the preview with OK. Closing the preview any other way gives Cancel, so callers keep an
    /// orientation change only when the user printed.
    /// </summary>
    public class ZenvilioPrintPreviewDialog : PrintPreviewDialog
    {
        public bool m_bAllowPageSelection;

        private ToolStrip m_toolStrip;
        private ToolStripButton m_buttonPrint;
        private ToolStripButton m_buttonLandscape;

        /// <summary>
        /// Called after Document is set. Adds the tool strip and sizes the window.
        /// </summary>
        public void InitializeComponent()
        {
            m_toolStrip = new ToolStrip();
            // At the bottom, so the preview's own tool bar at the top stays as it is.
            m_toolStrip.Dock = DockStyle.Bottom;
            m_toolStrip.GripStyle = ToolStripGripStyle.Hidden;

            m_buttonPrint = new ToolStripButton("Print...");
            m_buttonPrint.Click += new EventHandler(m_buttonPrint_Click);
            m_toolStrip.Items.Add(m_buttonPrint);

            m_buttonLandscape = new ToolStripButton("Landscape");
            m_buttonLandscape.CheckOnClick = true;
            m_buttonLandscape.Checked = (Document != null && Document.DefaultPageSettings.Landscape);
            m_buttonLandscape.CheckedChanged += new EventHandler(m_buttonLandscape_CheckedChanged);
            m_toolStrip.Items.Add(m_buttonLandscape);

            Controls.Add(m_toolStrip);
            m_toolStrip.BringToFront();

            Width = 900;
            Height = 700;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Print Preview";
        }

        private void m_buttonLandscape_CheckedChanged(object sender, EventArgs e)
        {
            if (Document == null)
            {
                return;
            }
            // The callers lay the pages out again at BeginPrint, so a new preview uses the new
            // page size.
            Document.DefaultPageSettings.Landscape = m_buttonLandscape.Checked;
            PrintPreviewControl.InvalidatePreview();
        }

        private void m_buttonPrint_Click(object sender, EventArgs e)
        {
            if (Document == null)
            {
                return;
            }
            try
            {
                PrintDialog printDialog = new PrintDialog();
                printDialog.Document = Document;
                printDialog.AllowSomePages = m_bAllowPageSelection;
                printDialog.AllowPrintToFile = false;
                printDialog.ShowHelp = false;
                if (printDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The preview left its own controller on the document; printing needs the
                    // standard one.
                    Document.PrintController = new StandardPrintController();
                    Document.Print();
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                TopLevelObject.ShowMessage(ex.Message, "Print");
            }
        }
    }
}
