using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenvilio.Orion_NameSpace
{
    /// <summary>
    /// Asks for a licence key that belongs to this computer's MAC address. The address is shown
    /// so that it can be copied and sent in to obtain the key.
    /// </summary>
    public class MACLicenseKey : Form
    {
        /// <summary>The key as typed; set when the dialog closes with OK.</summary>
        public string m_sKey;

        private TextBox m_textBoxMACAddress;
        private TextBox m_textBoxKey;

        /// <summary>
        /// Creates the dialog.
        /// </summary>
        /// <param name="p_sMACAddress">The MAC address the key must match.</param>
        /// <param name="p_sProductName">The product the key is for.</param>
        public MACLicenseKey(string p_sMACAddress, string p_sProductName)
        {
            InitializeComponent();
            m_textBoxMACAddress.Text = p_sMACAddress;
            Text = p_sProductName + " License Key";
        }

        /// <summary>
        /// Centres the dialog on the screen again before it is shown once more.
        /// </summary>
        public void ReCenter()
        {
            StartPosition = FormStartPosition.Manual;
            CenterToScreen();
        }

        private void InitializeComponent()
        {
            Label labelMACAddress = new Label();
            Label labelKey = new Label();
            m_textBoxMACAddress = new TextBox();
            m_textBoxKey = new TextBox();
            Button buttonOK = new Button();
            Button buttonCancel = new Button();

            labelMACAddress.AutoSize = true;
            labelMACAddress.Location = new Point(12, 15);
            labelMACAddress.Text = "MAC address:";
            m_textBoxMACAddress.Location = new Point(100, 12);
            m_textBoxMACAddress.Size = new Size(280, 20);
            m_textBoxMACAddress.ReadOnly = true;
            labelKey.AutoSize = true;
            labelKey.Location = new Point(12, 41);
            labelKey.Text = "License &key:";
            m_textBoxKey.Location = new Point(100, 38);
            m_textBoxKey.Size = new Size(280, 20);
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
            Controls.AddRange(new Control[] { labelMACAddress, m_textBoxMACAddress, labelKey, m_textBoxKey, buttonOK, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            m_sKey = m_textBoxKey.Text.Trim();
        }
    }
}
