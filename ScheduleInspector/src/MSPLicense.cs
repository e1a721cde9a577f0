using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScheduleInspector
{
  /// <summary>
  /// Asks for a licence key and its licensee, for LicenseKey.RegisterLicense. The key may be
  /// typed with or without dashes, or as REMOVE to remove the registered key.
  /// </summary>
  public class MSPLicense : Form
  {
    /// <summary>The key as typed; set when the dialog closes with OK.</summary>
    public string m_sKey;

    /// <summary>The licensee as typed; set when the dialog closes with OK.</summary>
    public string m_sLicensee;

    private TextBox m_textBoxKey;
    private TextBox m_textBoxLicensee;

    public MSPLicense()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      Label labelKey = new Label();
      Label labelLicensee = new Label();
      m_textBoxKey = new TextBox();
      m_textBoxLicensee = new TextBox();
      Button buttonOK = new Button();
      Button buttonCancel = new Button();

      labelKey.AutoSize = true;
      labelKey.Location = new Point(12, 15);
      labelKey.Text = "License &key:";
      m_textBoxKey.Location = new Point(90, 12);
      m_textBoxKey.Size = new Size(290, 20);
      labelLicensee.AutoSize = true;
      labelLicensee.Location = new Point(12, 41);
      labelLicensee.Text = "&Licensee:";
      m_textBoxLicensee.Location = new Point(90, 38);
      m_textBoxLicensee.Size = new Size(290, 20);
      buttonOK.Location = new Point(224, 70);
      buttonOK.Size = new Size(75, 23);
      buttonOK.Text = "OK";
      buttonOK.DialogResult = DialogResult.OK;
      buttonOK.Click += new EventHandler(buttonOK_Click);
      buttonCancel.Location = new Point(305, 70);
      buttonCancel.Size = new Size(75, 23);
      buttonCancel.Text = "Cancel";
      buttonCancel.DialogResult = DialogResult.Cancel;

      AcceptButton = buttonOK;
      CancelButton = buttonCancel;
      ClientSize = new Size(392, 105);
      Controls.AddRange(new Control[] { labelKey, m_textBoxKey, labelLicensee, m_textBoxLicensee, buttonOK, buttonCancel });
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterScreen;
      Text = "Register License";
    }

    private void buttonOK_Click(object sender, EventArgs e)
    {
      m_sKey = m_textBoxKey.Text.Trim();
      m_sLicensee = m_textBoxLicensee.Text;
    }
  }
}
