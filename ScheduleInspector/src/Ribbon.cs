/*
 * Serves the add-in's ribbon to Office and routes each button callback either to the add-in's
 * TopLevelObject or to static library and licence helpers. GetCustomUI reads the embedded
 * Ribbon.xml and, when the startup licence check failed, strips every group except the licence
 * group. Callbacks that go through GetTopLevelObject need a licensed startup, since that object is
 * null otherwise.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using EvvoLix;
using Office = Microsoft.Office.Core;

namespace ScheduleInspector
{
  /// <summary>
  /// The add-in's ribbon. Its Ribbon XML (Ribbon.xml) has one button per entry point; each
  /// button's onAction names the callback below that calls it.
  /// </summary>
  public class Ribbon : Office.IRibbonExtensibility
  {
    /// <summary>
    /// Id of the one group kept when unlicensed; it must match the group's id in Ribbon.xml.
    /// </summary>
    const string LICENSE_GROUP_ID = "groupLicense";

    private ThisAddIn m_addIn;

    public Ribbon(ThisAddIn p_addIn)
    {
      m_addIn = p_addIn;
    }

    /// <summary>
    /// Returns the Ribbon XML. When the licence was refused, only the licence group is offered.
    /// </summary>
    public string GetCustomUI(string RibbonID)
    {
      string sXml = GetResourceText("ScheduleInspector.Ribbon.xml");
      if (m_addIn.IsLicensed())
        return sXml;

      XDocument doc = XDocument.Parse(sXml);
      // Groups are matched in the XML's own namespace, because an unqualified name would match
      // nothing; ToList materializes the matches before removal, so the tree is not changed while
      // the query enumerates it.
      doc.Descendants(doc.Root.Name.Namespace + "group")
        .Where(g => (string)g.Attribute("id") != LICENSE_GROUP_ID)
        .ToList()
        .ForEach(g => g.Remove());
      return doc.ToString();
    }

    public void OnChecker(Office.IRibbonControl p_control)
    {
      m_addIn.GetTopLevelObject().RunChecker(null);
    }

    public void OnCheckerGuide(Office.IRibbonControl p_control)
    {
      TopLevelObject.OpenSIUserGuide();
    }

    public void OnAnalysis(Office.IRibbonControl p_control)
    {
      m_addIn.GetTopLevelObject().Analysis();
    }

    public void OnReport(Office.IRibbonControl p_control)
    {
      m_addIn.GetTopLevelObject().Report();
    }

    public void OnEditTask(Office.IRibbonControl p_control)
    {
      m_addIn.GetTopLevelObject().Edit(true);
    }

    public void OnGlobalEdit(Office.IRibbonControl p_control)
    {
      m_addIn.GetTopLevelObject().GlobalEdit(true, false);
    }

    public void OnMappings(Office.IRibbonControl p_control)
    {
      m_addIn.GetTopLevelObject().Mappings();
    }

    public void OnMigrate(Office.IRibbonControl p_control)
    {
      m_addIn.GetTopLevelObject().Migrate();
    }

    public void OnDemonstration(Office.IRibbonControl p_control)
    {
      TopLevelObject.OpenDemonstrationProject(true);
    }

    public void OnUserGuide(Office.IRibbonControl p_control)
    {
      TopLevelObject.OpenUserGuide();
    }

    public void OnGuidedTour(Office.IRibbonControl p_control)
    {
      TopLevelObject.OpenGuidedTour();
    }

    public void OnRegister(Office.IRibbonControl p_control)
    {
      new LicenseKey('S').RegisterLicense();
    }

    /// <summary>
    /// Shows the licence information and the version.
    /// </summary>
    public void OnAbout(Office.IRibbonControl p_control)
    {
      // The licence information is followed by a CRLF and then the version, so the message box
      // shows the version on its own line.
      string sText = new LicenseKey('S').GetLicenseInformation() + "\r\nVersion " + TopLevelObject.Version;
      MessageBox.Show(sText, "About " + ThisAddIn.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private static string GetResourceText(string p_sResourceName)
    {
      // The name is the assembly's default namespace plus the file name; a missing resource gives
      // a null stream, which StreamReader rejects with an exception.
      using (Stream stream = typeof(Ribbon).Assembly.GetManifestResourceStream(p_sResourceName))
      using (StreamReader reader = new StreamReader(stream))
      {
        return reader.ReadToEnd();
      }
    }
  }
}
