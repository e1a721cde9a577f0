using System;
using System.Linq;
using System.Xml.Linq;
using EvvoLix;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.MSProject;
using Microsoft.Win32;
using ScheduleInspector;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FreshRegistryStartsTrialAndRibbonOffersEveryEntryPoint()
        {
            // A registry key of its own stands for a first start on a fresh registry.
            string sSavedSubKey = LicenseKey.s_sRegistrySubKey;
            LicenseKey.s_sRegistrySubKey = sSavedSubKey + " " + Guid.NewGuid().ToString("N");
            try
            {
                MSProjectApplication app = new MSProjectApplication();
                ThisAddIn addIn = new ThisAddIn(app);
                addIn.ThisAddIn_Startup(addIn, EventArgs.Empty);

                // The code's own 14-day trial: serial 0, licensee "trial", not restricted.
                Assert.True(addIn.IsLicensed());
                Assert.Equal(0, ThisAddIn.m_nSerial);
                Assert.False(LicenseKey.s_bRestricted);
                RegistryKey sk = Registry.CurrentUser.OpenSubKey(LicenseKey.s_sRegistrySubKey);
                string sTrialKey = (string)sk.GetValue("LicenseKey");
                Assert.StartsWith("DS010000", sTrialKey);
                Assert.Equal("trial", sk.GetValue("Licensee"));
                // The language probe read Project's link types and left its probe project empty.
                Assert.Equal("V1,SS,SF,FS,FF", sk.GetValue("RelationshipTypes"));
                Assert.Equal(0, app.ActiveProject.Tasks.Count);
                Assert.Equal(TopLevelObject.RegistrationStatus.REGISTERED_MAC, TopLevelObject.s_eStatus);
                Assert.Same(app, TopLevelObject.GetApplication());
                Assert.Equal(LicenseKey.s_sRegistrySubKey, TopLevelObject.s_sRegistryAddInName);
                Assert.NotNull(addIn.GetTopLevelObject());
                string sAbout = new LicenseKey('S').GetLicenseInformation();
                Assert.Contains("TRIAL mode", sAbout);
                Assert.Contains(DateTime.Now.AddDays(14).ToShortDateString(), sAbout);

                // Every button's onAction is a callback taking IRibbonControl.
                IRibbonExtensibility ribbon = addIn.CreateRibbonExtensibilityObject();
                XDocument doc = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Project.Project"));
                string[] asActions = doc.Descendants(doc.Root.Name.Namespace + "button").Select(b => (string)b.Attribute("onAction")).ToArray();
                Assert.Equal(new[] { "OnChecker", "OnCheckerGuide", "OnAnalysis", "OnReport", "OnEditTask", "OnGlobalEdit", "OnMappings",
                    "OnMigrate", "OnDemonstration", "OnUserGuide", "OnGuidedTour", "OnRegister", "OnAbout" }, asActions);
                foreach (string sAction in asActions)
                {
                    Assert.NotNull(ribbon.GetType().GetMethod(sAction, new[] { typeof(IRibbonControl) }));
                }

                // Without an accepted licence, only registration and about are offered.
                XDocument docRefused = XDocument.Parse(new ThisAddIn(app).CreateRibbonExtensibilityObject().GetCustomUI("Microsoft.Project.Project"));
                Assert.Equal(new[] { "OnRegister", "OnAbout" },
                    docRefused.Descendants(docRefused.Root.Name.Namespace + "button").Select(b => (string)b.Attribute("onAction")).ToArray());

                // A made-up key is refused, and the trial stays.
                LicenseKey.LicenseStatusExt eResult = new LicenseKey('S').CheckSingleUserLicense("DS01-0001-FFFF-1063-0123-4567-89AB-CDEF", "Someone");
                Assert.Equal(LicenseKey.LicenseStatusExt.LICENSEE_ERROR, eResult);
                Assert.Equal(LicenseKey.LicenseStatusExt.OK_MACHINE, new LicenseKey('S').CheckSingleUserLicense('S'));
                Assert.Equal(0, ThisAddIn.m_nSerial);
                Assert.Equal(sTrialKey, Registry.CurrentUser.OpenSubKey(LicenseKey.s_sRegistrySubKey).GetValue("LicenseKey"));
                addIn.ThisAddIn_Shutdown(addIn, EventArgs.Empty);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(LicenseKey.s_sRegistrySubKey, false);
                LicenseKey.s_sRegistrySubKey = sSavedSubKey;
            }
        }

        [Fact]
        public void SerialIsReadInBase36AndBadDigitsAreRejected()
        {
            Assert.Equal(0, Utilities.FromBase36("0000"));
            Assert.Equal(35, Utilities.FromBase36("000Z"));
            Assert.Equal(36 * 36 + 10 * 36, Utilities.FromBase36("01A0"));
            Assert.Equal(1679615, Utilities.FromBase36("ZZZZ"));
            Assert.Throws<FormatException>(() => Utilities.FromBase36("00-1"));
        }
    }
}
