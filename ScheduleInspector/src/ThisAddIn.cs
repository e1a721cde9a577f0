using System;
using System.IO;
using Microsoft.Win32;
using EvvoLix;
using MSP = Microsoft.Office.Interop.MSProject;

namespace ScheduleInspector
{
  /// <summary>
  /// The add-in. Project hands in its Application and calls ThisAddIn_Startup when the add-in is
  /// loaded and ThisAddIn_Shutdown when it is unloaded; the ribbon comes from
  /// CreateRibbonExtensibilityObject.
  /// </summary>
  public class ThisAddIn
  {
    /// <summary>Serial number of the licence: -1 invalid or unchecked, 0 trial, above 0 the serial.</summary>
    public static int m_nSerial;

    public const string PRODUCT_NAME = "Schedule Inspector";
    public const string PARAMETER_FILE_NAME = "ScheduleInspectorParameters.txt";

    private MSP.Application m_application;
    private RegistryKey m_registryKey = null;
    private TopLevelObject m_topLevelObject = null;
    private bool m_bLicensed = false;

    public ThisAddIn(MSP.Application p_application)
    {
      m_application = p_application;
    }

    /// <summary>
    /// Checks the licence and, when it is accepted, starts the library: its statics, the local
    /// language strings, the filter words, the option defaults and the object the ribbon calls.
    /// </summary>
    public void ThisAddIn_Startup(object sender, EventArgs e)
    {
      // A refused licence leaves only registration and about on the ribbon.
      m_bLicensed = LicenseKey.CheckLicenseKey();
      if (!m_bLicensed)
        return;

      // The library reopens this key by name, so the same key and name go to every call.
      m_registryKey = Registry.CurrentUser.CreateSubKey(LicenseKey.s_sRegistrySubKey);

      // An expired licence loads in the library's academic mode, limited to 100 tasks.
      TopLevelObject.RegistrationStatus eStatus = LicenseKey.s_bRestricted ?
        TopLevelObject.RegistrationStatus.RESTRICTED_MAC : TopLevelObject.RegistrationStatus.REGISTERED_MAC;

      string sInstallDir = Path.GetDirectoryName(typeof(ThisAddIn).Assembly.Location);
      string sLocalDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Zenvilio", PRODUCT_NAME);

      TopLevelObject.InitializeStatics(m_registryKey, m_application, sInstallDir, sLocalDir, LicenseKey.s_sRegistrySubKey,
        PARAMETER_FILE_NAME, PRODUCT_NAME, eStatus);

      // The report reads its date formats from the local folder; a first start puts the
      // installation's list there.
      string sDateFormats = Path.Combine(sLocalDir, "dateformats.txt");
      if (!File.Exists(sDateFormats) && File.Exists(Path.Combine(sInstallDir, "dateformats.txt")))
      {
        Directory.CreateDirectory(sLocalDir);
        File.Copy(Path.Combine(sInstallDir, "dateformats.txt"), sDateFormats);
      }
      LanguageProbe.SetLocalStrings(m_registryKey);
      TopLevelObject.GetFilterText(m_registryKey);
      Options.SetOptionDefaults();

      m_topLevelObject = new TopLevelObject();
    }

    /// <summary>
    /// Releases the registry key and the library object taken at startup.
    /// </summary>
    public void ThisAddIn_Shutdown(object sender, EventArgs e)
    {
      if (m_registryKey != null)
      {
        m_registryKey.Close();
        m_registryKey = null;
      }

      m_topLevelObject = null;
    }

    /// <summary>
    /// Gives Project the ribbon.
    /// </summary>
    public Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
    {
      return new Ribbon(this);
    }

    /// <summary>True when the licence check at startup accepted the licence.</summary>
    public bool IsLicensed()
    {
      return m_bLicensed;
    }

    /// <summary>The library object that the ribbon's buttons call; null before startup or when the licence was refused.</summary>
    public TopLevelObject GetTopLevelObject()
    {
      return m_topLevelObject;
    }
  }
}
