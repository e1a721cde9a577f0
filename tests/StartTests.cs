/*
 * Tests the add-in's first start using the AddInFixture base, built with "start", whose m_app,
 * m_addIn, m_eBoxAnswer and m_listBoxes the tests use. One test checks the trial licence and
 * registry values a fresh start writes, the top-level registration, and the ribbon's buttons and
 * callbacks. It then checks that a wrong key leaves the trial in place. Another opens the
 * demonstration project twice, the second time after deleting the user's copy. The last checks
 * base-36 serial parsing.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using EvvoLix;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.MSProject;
using Microsoft.Win32;
using ScheduleInspector;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The add-in's first start on a fresh registry.
    /// </summary>
    public class StartTests : AddInFixture
    {
        public StartTests()
            : base("start")
        {
        }

        [Fact]
        public void FreshRegistryStartsTrialAndRibbonOffersEveryEntryPoint()
        {
            // The code's own 14-day trial: serial 0, licensee "trial", not restricted.
            Assert.True(m_addIn.IsLicensed());
            Assert.Equal(0, ThisAddIn.m_nSerial);
            Assert.False(LicenseKey.s_bRestricted);
            // Reads the values the start wrote under the current user's subkey, which is also
            // expected as the top-level object's add-in name.
            RegistryKey sk = Registry.CurrentUser.OpenSubKey(LicenseKey.s_sRegistrySubKey);
            string sTrialKey = (string)sk.GetValue("LicenseKey");
            // Only the prefix is fixed, and sTrialKey is kept to show later that the refused key
            // did not replace it.
            Assert.StartsWith("DS010000", sTrialKey);
            Assert.Equal("trial", sk.GetValue("Licensee"));
            // The language probe read Project's link types and left its probe project empty.
            Assert.Equal("V1,SS,SF,FS,FF", sk.GetValue("RelationshipTypes"));
            Assert.Equal(0, m_app.ActiveProject.Tasks.Count);
            // Registration must already have happened on start, bound to the same Project
            // application the fixture supplies.
            Assert.Equal(TopLevelObject.RegistrationStatus.REGISTERED_MAC, TopLevelObject.s_eStatus);
            Assert.Same(m_app, TopLevelObject.GetApplication());
            Assert.Equal(LicenseKey.s_sRegistrySubKey, TopLevelObject.s_sRegistryAddInName);
            Assert.NotNull(m_addIn.GetTopLevelObject());
            string sAbout = new LicenseKey('S').GetLicenseInformation();
            Assert.Contains("TRIAL mode", sAbout);
            // The about text gives the trial's end as today plus 14 days, in short date format.
            Assert.Contains(DateTime.Now.AddDays(14).ToShortDateString(), sAbout);

            // Every button's onAction is a callback taking IRibbonControl.
            IRibbonExtensibility ribbon = m_addIn.CreateRibbonExtensibilityObject();
            // Buttons are matched in the root's own XML namespace, so an unqualified "button"
            // would find none.
            XDocument doc = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Project.Project"));
            string[] asActions = doc.Descendants(doc.Root.Name.Namespace + "button").Select(b => (string)b.Attribute("onAction")).ToArray();
            // Array equality compares in order, so the ribbon must list these thirteen buttons in
            // exactly this sequence.
            Assert.Equal(new[] { "OnChecker", "OnCheckerGuide", "OnAnalysis", "OnReport", "OnEditTask", "OnGlobalEdit", "OnMappings",
                "OnMigrate", "OnDemonstration", "OnUserGuide", "OnGuidedTour", "OnRegister", "OnAbout" }, asActions);
            foreach (string sAction in asActions)
            {
                // GetMethod with a type array finds only a public method taking a single
                // IRibbonControl.
                Assert.NotNull(ribbon.GetType().GetMethod(sAction, new[] { typeof(IRibbonControl) }));
            }

            // Without an accepted licence, only registration and about are offered.
            XDocument docRefused = XDocument.Parse(new ThisAddIn(m_app).CreateRibbonExtensibilityObject().GetCustomUI("Microsoft.Project.Project"));
            Assert.Equal(new[] { "OnRegister", "OnAbout" },
                docRefused.Descendants(docRefused.Root.Name.Namespace + "button").Select(b => (string)b.Attribute("onAction")).ToArray());

            // A made-up key is refused, and the trial stays.
            LicenseKey.LicenseStatusExt eResult = new LicenseKey('S').CheckSingleUserLicense("DS01-0001-FFFF-1063-0123-4567-89AB-CDEF", "Someone");
            Assert.Equal(LicenseKey.LicenseStatusExt.LICENSEE_ERROR, eResult);
            // The stored trial still checks as OK_MACHINE.
            Assert.Equal(LicenseKey.LicenseStatusExt.OK_MACHINE, new LicenseKey('S').CheckSingleUserLicense('S'));
            Assert.Equal(0, ThisAddIn.m_nSerial);
            Assert.Equal(sTrialKey, Registry.CurrentUser.OpenSubKey(LicenseKey.s_sRegistrySubKey).GetValue("LicenseKey"));
        }

        [Fact]
        public void DemonstrationProjectOpensWithoutReset()
        {
            // The test runner loads the add-in from a shadow copy without its installed files.
            TopLevelObject.s_sInstallDir = AppDomain.CurrentDomain.BaseDirectory;
            Ribbon ribbon = (Ribbon)m_addIn.CreateRibbonExtensibilityObject();
            // Each call asks about reset, and No keeps the existing copy.
            m_eBoxAnswer = DialogResult.No;
            ribbon.OnDemonstration(null);
            // A new user has no copy yet: the installation's is copied, then opened.
            string sPath = m_app.ActiveProject.FullName;
            // Deleting the file the first call opened makes the second call take the
            // copy-from-installation path.
            File.Delete(sPath);
            ribbon.OnDemonstration(null);
            Assert.Equal(sPath, m_app.ActiveProject.FullName);
            Assert.Contains("Survey", m_app.ActiveProject.Tasks.Cast<Task>().Select(t => t.Name));
            // Both calls showed the prompt, even though the second one had just made the copy.
            Assert.Equal(2, m_listBoxes.Count(s => s.StartsWith("Reset Demonstration Data: ")));
        }

        [Fact]
        public void SerialIsReadInBase36AndBadDigitsAreRejected()
        {
            Assert.Equal(0, Utilities.FromBase36("0000"));
            Assert.Equal(35, Utilities.FromBase36("000Z"));
            // "01A0" is 1×36² + 10×36 + 0 = 1296 + 360 = 1656.
            Assert.Equal(36 * 36 + 10 * 36, Utilities.FromBase36("01A0"));
            // The largest four-digit value, 36⁴ − 1.
            Assert.Equal(1679615, Utilities.FromBase36("ZZZZ"));
            // '-' is not a base-36 digit.
            Assert.Throws<FormatException>(() => Utilities.FromBase36("00-1"));
        }
    }
}
