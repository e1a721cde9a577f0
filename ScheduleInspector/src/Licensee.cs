/*
 * Fixed dialog asking for a licensee name; OK, by click or Enter, stores the typed text for the
 * caller to read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScheduleInspector
{
  /// <summary>
  /// Asks for the licensee name that belongs to a licence key.
  /// </summary>
  public class Licensee : Form
  {
    /// <summary>The licensee as typed; set when the dialog closes with OK.</summary>
    public string m_sLicensee;

    private TextBox m_textBoxLicensee;

    public Licensee()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      Label labelLicensee = new Label();
      m_textBoxLicensee = new TextBox();
      Button buttonOK = new Button();
      Button buttonCancel = new Button();

      labelLicensee.AutoSize = true;
      labelLicensee.Location = new Point(12, 15);
      labelLicensee.Text = "&Licensee:";
      m_textBoxLicensee.Location = new Point(80, 12);
      m_textBoxLicensee.Size = new Size(260, 20);
      buttonOK.Location = new Point(184, 44);
      buttonOK.Size = new Size(75, 23);
      buttonOK.Text = "OK";
      buttonOK.DialogResult = DialogResult.OK;
      buttonOK.Click += new EventHandler(buttonOK_Click);
      buttonCancel.Location = new Point(265, 44);
      buttonCancel.Size = new Size(75, 23);
      buttonCancel.Text = "Cancel";
      buttonCancel.DialogResult = DialogResult.Cancel;

      AcceptButton = buttonOK;
      CancelButton = buttonCancel;
      ClientSize = new Size(352, 79);
      Controls.AddRange(new Control[] { labelLicensee, m_textBoxLicensee, buttonOK, buttonCancel });
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterScreen;
      Text = "Licensee";
    }

    private void buttonOK_Click(object sender, EventArgs e)
    {
      // Cancel skips this, leaving m_sLicensee null on a new dialog.
      m_sLicensee = m_textBoxLicensee.Text;
    }
  }
}
