/*
 * Connects the add-in's menu actions to the active Microsoft Project file. It keeps static setup
 * from the registry and host, error prompts whose repeats the user can silence, and license-key
 * and registration prompts. InitializeStatics has to run first, because the host application,
 * install folder, registry key name and registration status it stores are read by much of the
 * rest. Most actions go through CheckProject or GetProject. These fetch the active project, set up
 * the shared static helper classes and read its field mappings. They resolve new or outdated
 * mappings, scanning for user fields that already hold data and proposing free ones. When
 * subprojects are inserted, they build static maps between subproject paths, master task ids and
 * unique-ID blocks. Dialogs then work on m_project and m_dataAccess, and mappings and options are
 * written back to the master and to each subproject.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Win32;
using Zenvilio.Orion_NameSpace;
using Microsoft.Office.Interop.MSProject;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Holds one instance's working state next to a static layer that every instance shares. The
    /// instance state is the current project, its data access object and mapping status, the open
    /// checker window and which projects were already asked about mappings. The static layer is the
    /// host application, install paths, registration status, filter words and subproject lookup
    /// tables. m_project and m_dataAccess describe whichever project was active at the last
    /// CheckProject or GetProject.
    /// </summary>
    public class TopLevelObject
    {
        public static string s_sUnexpectedErrorMessage = "An unexpected error occurred.  ";
        public string m_sUnexpectedErrorMessage = "An unexpected error occurred.  ";
        public static string s_sEmptyProject = "There are no tasks in the active project.";
        public string m_sEmptyProject = "There are no tasks in the active project.";
        public string m_sAcademicTooBigMessage = "Project is too big for academic version or has external subprojects.";
        public static bool m_bFeature0 = false;
        public static bool m_bFeature1 = false;
        public static bool m_bFeature2 = false;
        public static bool m_bFeature3 = false;
        /// <summary>
        /// Host application handed to InitializeStatics and null until then, so GetApplication,
        /// GetProject and OpenDemonstrationProject depend on that call having run.
        /// </summary>
        private static MSP.Application s_Application = null;
        /// <summary>
        /// Release year derived from the host's version string in InitializeStatics; stays 0 until
        /// then.
        /// </summary>
        private static int s_nMSPVersion = 0;
        public static string s_sInstallDir;
        public static string s_sLocalDir;
        public static string s_sParameterFileName;
        public static string s_sProductName;
        /// <summary>
        /// Filter words used by the add-in; these defaults stand until GetFilterText finds a
        /// well-formed stored value or SetFilterText replaces them.
        /// </summary>
        public static string localFilterEquals = "equals";
        public static string localFilterYes = "Yes";
        public static String s_sRegistryAddInName;
        private string m_sMappingFailureMessage = "A fatal error occurred reading the field mapping data.";
        /// <summary>
        /// Project captured by the most recent GetProject; Edit and GlobalEdit reuse it as is when
        /// told not to check.
        /// </summary>
        private MSP.Project m_project = null;
        /// <summary>
        /// Field-mapping accessor for m_project. It is replaced by CheckProject, UpdateMappings and
        /// an accepted collision proposal, and it is also used for subprojects when their mappings
        /// are repaired or saved.
        /// </summary>
        private MSPDataAccess m_dataAccess = null;
        private MSPDataAccess.MappingStatus m_eMappingStatus;
        /// <summary>
        /// Projects this instance has already asked about outdated mappings, so the question comes
        /// once per project; created on first use, and only the keys matter.
        /// </summary>
        private Dictionary<MSP.Project, int> m_mapProjectsAsked = null;
        /// <summary>
        /// Keys of error prompts the user chose to silence, shared by all instances for the life of
        /// the process. ShowMessage keys on its second argument and ShowMessage2 on its first; the
        /// stored values are placeholders.
        /// </summary>
        private static Dictionary<String, int> s_mapSuppressedMessages = new Dictionary<string, int>();
        /// <summary>
        /// Registration state passed in by InitializeStatics; RESTRICTED_IP and RESTRICTED_MAC make
        /// GetProject reject larger projects.
        /// </summary>
        public static RegistrationStatus s_eStatus = RegistrationStatus.NONE;
        private string m_sOldMappingMessage = "The user field mappings for this project do not match the current settings.  Do you want to update them?  (If you say no, you can do it later; just select Edit Field Mappings and check the box on the dialog.)";
        /// <summary>
        /// Single modeless checker window, kept between calls so RunChecker can reuse it or bring
        /// it forward.
        /// </summary>
        private Checker m_checker = null;
        public static bool s_bEditHelpFile = false;
        /// <summary>
        /// Replaced in InitializeStatics by a text built from the add-in DLL's last write time.
        /// </summary>
        public static string Version = "unknown";

        /// <summary>
        /// Unique IDs of tasks from inserted subprojects are read as a multiple of this value (2 to
        /// the 22nd), which names the subproject's block, plus a remainder, which is the task's own
        /// ID. Example: 8388613 splits into block 8388608 and remainder 5.
        /// </summary>
        public const int SUBPROJECT_OFFSET = 4194304;
        /// <summary>
        /// Lowercased subproject path to its unique-ID block, with the master's own path mapped to
        /// 0; built by CreateSubprojectMaps and set to null at the start of each CheckProject.
        /// </summary>
        private static Dictionary<string, int> s_mapSubprojectToOffset = null;
        /// <summary>
        /// Subproject name as Project reports it, not lowercased, to the unique ID of the master
        /// task holding it; the first task wins when a name repeats.
        /// </summary>
        private static Dictionary<string, int> s_mapSubprojectToTaskId = null;
        /// <summary>
        /// Reverse of the offset map: block value to subproject path, with 0 naming the master.
        /// </summary>
        private static Dictionary<int, string> s_mapOffsetToSubproject = null;
        /// <summary>
        /// Set by CheckProject from the active project's subproject count; the lookups below return
        /// plain IDs or fixed fallback values while it is false.
        /// </summary>
        public static bool s_bHasSubprojects = false;
        /// <summary>
        /// Starts as the master's full path, then CreateSubprojectMaps cuts it to the directory;
        /// GetSubprojectOffset puts that directory in place of a "&lt;&gt;" marker.
        /// </summary>
        public static string s_sPathName;

        /// <summary>
        /// Register treats the IP and MAC variant of each state alike, and GetProject does the same
        /// for the two restricted states. RegisterOld uses the suffix only to pick which registry
        /// value to reset. TEMPORARY builds refuse registration.
        /// </summary>
        public enum RegistrationStatus
        {
            NONE,
            ACTIVATED_IP,
            ACTIVATED_MAC,
            REGISTERED_IP,
            REGISTERED_MAC,
            RESTRICTED_IP,
            RESTRICTED_MAC,
            TEMPORARY
        }

        /// <summary>
        /// Show message.
        /// </summary>
        /// <param name="p_sText1">normally the function name</param>
        /// <param name="p_sText2">normally the error details</param>
        public static void ShowMessage(String p_sText1, String p_sText2)
        {
            // Suppression is keyed on the second argument. Callers pass the error text first and a
            // context label second, so silencing once silences every later error from that
            // context, whatever its text.
            if (s_mapSuppressedMessages.ContainsKey(p_sText2))
                return;
            // Only a Yes records the key; No is the default button, so pressing Enter keeps later
            // messages showing.
            if (MessageBox.Show(s_sUnexpectedErrorMessage + p_sText1 + " (" + p_sText2 + ")" + "\r\n\r\n Do you want to suppress repeats of this message?", "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                if (!s_mapSuppressedMessages.ContainsKey(p_sText2))
                    s_mapSuppressedMessages.Add(p_sText2, 0);
        }

        public static void ShowMessage2(String p_sText1, String p_sText2)
        {
            // Same suppression scheme as ShowMessage, but keyed on the first argument and showing
            // only the second, so a caller can pair a stable id with free-form text.
            if (s_mapSuppressedMessages.ContainsKey(p_sText1))
                return;
            if (MessageBox.Show(p_sText2  + "\r\n\r\n Do you want to suppress repeats of this message?", "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                if (!s_mapSuppressedMessages.ContainsKey(p_sText1))
                    s_mapSuppressedMessages.Add(p_sText1, 0);
        }

        public static Boolean ShowLanguageMessage(String p_sText1, String p_sText2)
        {
            // Yes clears the stored language entry through LanguageProbe and returns true. Cancel
            // also returns true but clears nothing. No, the default button, returns false.
            switch (MessageBox.Show(s_sUnexpectedErrorMessage + p_sText1 + " (" + p_sText2 + ")"
                + "  This could be because you have changed to a different language version of Project.  If so, answer Yes, exit Project, and when you enter next time Full Monte will obtain the correct language information.", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
            { 
                case DialogResult.Yes:
                    LanguageProbe.DeleteRegistryEntry();
                    return true;
                case DialogResult.No:
                default:
                    return false;
                case DialogResult.Cancel:
                    return true;
            }
        }


        public static Boolean GetCPMDebug()
        {
            try
            {
                // A missing key, or any registry exception, leaves the result false.
                RegistryKey sk = Registry.CurrentUser.OpenSubKey(s_sRegistryAddInName, true);
                if (sk != null)
                {
                    object v = sk.GetValue("CPMDebug");
                    sk.Close();
                    // Only the exact string "true" turns it on; other casing, another value type
                    // or no value gives false.
                    if (v is String && (String)v == "true")
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Squares a fixed value both by multiplication and by Math.Pow and shows, prefixed by the
        /// caller's label, whether the two doubles compare equal.
        /// </summary>
        public static void DoubleMultiplyTest(string s)
        {
            Double value = 11869405;
            Double square = value * value;
            Double squarePow = Math.Pow(value, 2);
            if (square != squarePow)
            {
                MessageBox.Show(s + " Double multiply test 1 failed: " + square + " !+ " + squarePow + " !!");
            }
            else
            {
                MessageBox.Show(s + " Double multiply test 1 succeeded.");
            }
        }


      

        /// <summary>
        /// Reads the filter words stored as "V1," followed by the two words separated by commas. A
        /// null key, no value, or a value not starting with "V1," returns true and keeps the
        /// current words. A value that does not split into exactly three parts, or any exception,
        /// returns false. Example: "V1,equals,Yes" splits into three parts and sets the words from
        /// parts 1 and 2.
        /// </summary>
        public static bool GetFilterText(RegistryKey sk)
        {
            try
            {
                if (sk != null)
                {
                    object v = sk.GetValue("FilterText");
                    if (v is String && ((String)v).StartsWith("V1,"))
                    {
                        // A word holding a comma would change the part count, so such a value is
                        // refused rather than read.
                        String[] sa = ((String)v).Split(new char[] { ',' });
                        if (sa.Length != 3)
                            return false;
                        localFilterEquals = sa[1];
                        localFilterYes = sa[2];
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        private static bool SetFilterText()
        {
            // Writes the words back in the form GetFilterText reads; when the add-in's registry
            // key is missing, nothing is written and true is returned.
            RegistryKey sk = Registry.CurrentUser.OpenSubKey(s_sRegistryAddInName, true);
            try
            {
                if (sk != null)
                {
                    String v = "V1," + localFilterEquals + "," + localFilterYes;
                    sk.SetValue("FilterText", v);
                    sk.Close();
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the host application, folders, registry key name and registration status that the
        /// other members read, then derives the version year, the Version text and the help-editing
        /// flag. A failure is reported through ShowMessage and leaves the steps after the failing
        /// one undone.
        /// </summary>
        public static void InitializeStatics(RegistryKey sk, MSP.Application p_app, String p_sInstallDir, String p_sLocalDir, string p_sRegistryAddInName,
            string p_sParameterFileName, string p_sProductName, TopLevelObject.RegistrationStatus p_eStatus)
        {
            try
            {
                s_Application = p_app;
                s_sInstallDir = p_sInstallDir;
                s_sLocalDir = p_sLocalDir;
                s_sParameterFileName = p_sParameterFileName;
                s_sProductName = p_sProductName;
                s_sRegistryAddInName = p_sRegistryAddInName;
                s_eStatus = p_eStatus;

                // Version strings starting "12" map to 2007 and "15" to 2013; any other string is
                // treated as 2010.
                if (s_Application.Version.StartsWith("12"))
                {
                    s_nMSPVersion = 2007;
                }
                else if (s_Application.Version.StartsWith("15"))
                {
                    s_nMSPVersion = 2013;
                }
                else
                {
                    s_nMSPVersion = 2010;
                }

                // CompileTime reads s_sInstallDir, so this must come after that assignment; on
                // failure it yields DateTime.MinValue and the text shows that value.
                Version = "dated " + CompileTime().ToShortDateString();

                if (sk != null)
                {
                    object v = sk.GetValue("EditHelp");
                    // Matches "TRUE" in any casing; without a key or a string value the flag is
                    // false.
                    s_bEditHelpFile = (v != null) && (v is string) && (((String)v).ToUpper() == "TRUE");
                }
                else
                {
                    s_bEditHelpFile = false;
                }
            }
            catch (Exception e)
            {
                ShowMessage(e.Message, "Initialize Statics");
            }
        }

        public static int GetMSPVersion()
        {
            return s_nMSPVersion;
        }

        /// <summary>
        /// The statics are updated first because the private overload writes the statics, not its
        /// own arguments.
        /// </summary>
        public static void SetFilterText(string p_sEquals, string p_sYes)
        {
            localFilterEquals = p_sEquals;
            localFilterYes = p_sYes;
            SetFilterText();
        }

        /// <summary>
        /// Picks one adapter address to identify the machine. Only addresses of twelve characters,
        /// six bytes in hex, are kept. Each is split on ':' and its parts tallied across all
        /// adapters; the address whose parts add up to the smallest tally wins, and on ties the
        /// earlier adapter is kept. Example: if address A appears on two adapters and B on one, A
        /// scores 2 and B 1, so B is returned.
        /// </summary>
        public static String GetMACAddress()
        {
            String sLeastCommonMac = string.Empty;
            List<String> mapableMacs = new List<string>();
            try
            {
                Dictionary<String, int> map = new Dictionary<string, int>();
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    String sMac = nic.GetPhysicalAddress().ToString();
                    if (sMac.Length != 12)
                    {
                        continue;
                    }
                    mapableMacs.Add(sMac);
                    String[] components = sMac.Split(new char[] { ':' });
                    for (int i = 0; i < components.Length; i++)
                    {
                        int count = 0;
                        if (map.TryGetValue(components[i], out count))
                        {
                            map[components[i]] = ++count;
                        }
                        else
                        {
                            map.Add(components[i], 1);
                        }
                    }
                }

                // nMin starts at int.MaxValue so the first address always becomes the candidate;
                // with no kept address, or an exception while listing adapters, the result stays
                // empty.
                int nSum = 0;
                int nMin = int.MaxValue;
                foreach (String sMac in mapableMacs)
                {
                    String[] components = sMac.Split(new char[] { ':' });
                    nSum = 0;
                    for (int i = 0; i < components.Length; i++)
                    {
                        nSum += map[components[i]];
                    }
                    if (nSum < nMin)
                    {
                        nMin = nSum;
                        sLeastCommonMac = sMac;
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return sLeastCommonMac;
        }

        /// <summary>
        /// Sends a request to a well-known public site and closes the response at once, since only
        /// reachability matters; any exception gives false.
        /// </summary>
        public static bool IsConnectedToWeb()
        {
            WebRequest req = WebRequest.Create("http://www.microsoft.com");
            try
            {
                req.GetResponse().Close();
                req = null;
                return true;
            }
            catch
            {
                req = null;
                return false;
            }
        }

        /////// registration helpers

        static DateTime CompileTime()
        {
            // Takes the last write time, in UTC, of the add-in DLL in the install folder as the
            // build date; any exception, such as s_sInstallDir still being null, returns
            // DateTime.MinValue.
            try
            {
                FileInfo fileInfo = new FileInfo(Path.Combine(s_sInstallDir, "EvvoLix.dll"));
                return fileInfo.LastWriteTimeUtc;
            }
            catch (System.Exception)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Try to validate existing key.  If unsuccessful, ask for a key.
        /// </summary>
        /// <param name="p_sk">Registry key for product.</param>
        /// <param name="p_sLicenseKey">Secure license key.</param>
        /// <param name="p_cProduct">Character representing Full or Monte (or other product).</param>
        /// <param name="p_sProductName">Full Monte, Schedule Inspector or Naturally Accelerated.</param>
        /// <returns></returns>
        public static bool CheckMACKey(RegistryKey p_sk, ref String p_sLicenseKey, char p_cProduct, String p_sProductName)
        {
            // "REGISTER" is the value Register and RegisterOld write to force this prompt. The
            // dialog, seeded with GetMACAddress, repeats until a key passes CheckKey, which is
            // then stored under SecureLicenseKey and returned through the ref. Leaving the dialog
            // with anything but OK returns false and leaves p_sLicenseKey unchanged.
            String s = p_sLicenseKey;
            if (s == "REGISTER" || !CheckKey(s, p_cProduct))
            {
                MACLicenseKey macLicenseKeyForm = new MACLicenseKey(TopLevelObject.GetMACAddress(), p_sProductName);
                while (macLicenseKeyForm.ShowDialog() == DialogResult.OK)
                {
                    s = macLicenseKeyForm.m_sKey;
                    if (CheckKey(s, p_cProduct))
                    {
                        p_sLicenseKey = s;
                        p_sk.SetValue("SecureLicenseKey", s);
                        return true;
                    }
                    MessageBox.Show("Invalid Key");
                    // After an invalid entry the same form is shown again, recentered.
                    macLicenseKeyForm.ReCenter();
                }
                return false;
            }
            p_sLicenseKey = s;
            return true;
        }

        /// <summary>
        /// Decodes a license key and checks whether it applies to this MAC address.
        /// </summary>
        /// <param name="p_sKey">The key</param>
        /// <param name="p_cProduct">A letter representing the product, e.g. 'F'.</param>
        /// <returns>true if the key applies to this computer</returns>
        public static bool CheckKey(String p_sKey, char p_cProduct)
        {
            // A key needs at least five characters, an 'A' first and the product letter second.
            // The three characters from index 1 (the product letter and the next two) are joined
            // to each adapter's address with ':' removed and hashed. The part from index 4 on,
            // with dashes removed, must equal that hash for at least one adapter. Any exception
            // gives false.
            if (p_sKey.Length < 5 || p_sKey[0] != 'A')
                return false;
            if (p_sKey[1] != p_cProduct)
                return false;

            try
            {
                String s = p_sKey.Substring(1, 3);
                String r = p_sKey.Substring(4);
                r = r.Replace("-", "");

                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    String sMACAddress = nic.GetPhysicalAddress().ToString();
                    // Every adapter is tried, not only the one GetMACAddress picks, so a key
                    // matching any adapter of this machine is accepted.
                    if (Hash(s+sMACAddress.Replace(":", "")) == r)
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        private static String Hash(String p_sKey)
        {
            // Each character is cut to its low byte before hashing, so characters above 255 lose
            // their high byte. The MD5 digest is Base64-encoded, its first 16 characters are
            // upper-cased, and any character other than a digit or capital letter (Base64's '+' or
            // '/') becomes '0', giving a 16-character result.
            byte[] bytes = new byte[p_sKey.Length];
            for (int i = 0; i < p_sKey.Length; i++)
            {
                bytes[i] = (byte)p_sKey[i];
            }
            String s = System.Convert.ToBase64String(System.Security.Cryptography.MD5.Create().ComputeHash(bytes)).Substring(0, 16).ToUpper();
            for (int i = 0; i < s.Length; i++)
            {
                if (!"1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ".Contains(s[i]))
                {
                    s = s.Substring(0, i) + "0" + s.Substring(i + 1);
                }
            }
            return s;
        }

        /// <summary>
        /// Controls status update and activation of internet connection.
        /// </summary>
        /// <param name="p_eRegistrationStatus">Current registration status.</param>
        /// <param name="p_sProductName">Full Monte, Schedule Inspector or Naturally Accelerated.</param>
        /// <param name="p_sk">Registry key for product.</param>
        /// <param name="p_nExpiry">Calculated modified expiry date.</param>
        /// <param name="p_nExpired">Expiry date if already expired.</param>
        public static void RegisterOld(RegistrationStatus p_eRegistrationStatus, String p_sProductName, RegistryKey p_sk,
            int p_nExpiry, int p_nExpired)
        {
            try
            {
                // Registered states only get a notice. Activated and restricted states offer to
                // force the registration prompt at the next start: dates are saved first, then the
                // IP variants reset InternetLicenseKey and the MAC variants SecureLicenseKey to
                // "REGISTER". NONE offers the offline route with this machine's address and sets
                // SecureLicenseKey without touching the dates.
                switch (p_eRegistrationStatus)
                {
                    case RegistrationStatus.REGISTERED_IP:
                    case RegistrationStatus.REGISTERED_MAC:
                        MessageBox.Show("The software is already registered.  If you want to enter a different license code you must uninstall" +
                            " and reinstall " + p_sProductName + ".", p_sProductName + " Registration");
                        break;
                    case RegistrationStatus.ACTIVATED_IP:
                    case RegistrationStatus.ACTIVATED_MAC:
                    case RegistrationStatus.RESTRICTED_IP:
                    case RegistrationStatus.RESTRICTED_MAC:
                        if (MessageBox.Show("During your trial period, when entering Project you will occasionally be given the opportunity to purchase and register " + p_sProductName + ". This " +
                            "will become more frequent as you get near to the expiry of your free trial period, but never more than once per day.\n\r\n\r" +
                            "You can also force " + p_sProductName + " to do this the next time you enter Project. " +
                            "Would you like to do that?  (If you have already registered, this will have no effect.)", p_sProductName + " Registration", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1)
                              == DialogResult.Yes)
                        {
                            // When the modified expiry is at or before the expired date, the
                            // expired date is stored and LoadDate reset to 0; otherwise the expiry
                            // is stored and LoadDate kept. The second stored date is 0 in both
                            // cases.
                            if (p_nExpiry <= p_nExpired)
                            {
                                TopLevelObject.SaveDates(p_sk, p_nExpired, 0, true);
                            }
                            else
                            {
                                TopLevelObject.SaveDates(p_sk, p_nExpiry, 0, false);
                            }
                            if (p_eRegistrationStatus == TopLevelObject.RegistrationStatus.ACTIVATED_IP || p_eRegistrationStatus == TopLevelObject.RegistrationStatus.RESTRICTED_IP)
                            {
                                p_sk.SetValue("InternetLicenseKey", "REGISTER");
                            }
                            else
                            {
                                p_sk.SetValue("SecureLicenseKey", "REGISTER");
                            }
                        }
                        break;
                    case RegistrationStatus.NONE:
                        if (MessageBox.Show(p_sProductName + " has never been activated. " +
                            "If this is because the computer is in a secure environment " +
                            "without Internet access, you can use an alternative registration process based upon this MAC address: " + TopLevelObject.GetMACAddress() + "." +
                            "  Just email this to info@vendor.example and we will send you the license key " +
                            "by return email.  The next time you enter Project " + p_sProductName + " will prompt you for the key.\n\r\n\r" +
                            "Would you like to do that?  (If you DO have Internet access, say NO and activate " + p_sProductName + " " +
                            "by accessing one of its functions.)",
                            p_sProductName + " Registration", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1)
                             == DialogResult.Yes)
                        {
                            p_sk.SetValue("SecureLicenseKey", "REGISTER");
                        }
                        break;
                    case RegistrationStatus.TEMPORARY:
                    default:
                        MessageBox.Show("This build of " + p_sProductName + " was not intended to be registered.  Contact Zenvilio.");
                        break;
                }
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message.ToString(), "Register");
            }
        }

        /// <summary>
        /// Every state that prompts, including an already registered one, first builds its question
        /// in t and then shares one Yes branch. That branch saves the dates and sets
        /// SecureLicenseKey to "REGISTER", the value CheckMACKey treats as a request for a new key,
        /// whatever the IP or MAC variant. TEMPORARY or unknown states show a notice and return
        /// before any prompt.
        /// </summary>
        public static void Register(RegistrationStatus p_eRegistrationStatus, String p_sProductName, RegistryKey p_sk,
            int p_nExpiry, int p_nExpired)
        {
            try
            {
                String t;
                switch (p_eRegistrationStatus)
                {
                    case RegistrationStatus.REGISTERED_IP:
                    case RegistrationStatus.REGISTERED_MAC:
                        t = "The software is already registered.\n\r\n\r";
                        t += "If you want an opportunity to change the registration, " + p_sProductName + " can prompt you the next time you enter Project. ";
                        // For registered states a Yes overwrites the stored key below, so the
                        // current registration is lost.
                        t += "\n\r\n\rSaying Yes here will wipe out the current registration. ";
                        t += "\n\r\n\rWould you like to do that?";
                        break;
                    case RegistrationStatus.ACTIVATED_IP:
                    case RegistrationStatus.ACTIVATED_MAC:
                    case RegistrationStatus.RESTRICTED_IP:
                    case RegistrationStatus.RESTRICTED_MAC:
                        t = "During your trial period, when entering Project you will occasionally be given the opportunity to purchase and register " + p_sProductName + ". This ";
                        t += "will become more frequent as you get near to the expiry of your free trial period, but never more than once per day.\n\r\n\r";
                        t += "You can also force " + p_sProductName + " to do this the next time you enter Project. ";
                        t += "Would you like to do that?";
                        break;
                    case RegistrationStatus.NONE:
                        t = p_sProductName + " has never been activated. \n\r\n\r";
                        t += "If you want an opportunity to activate and register, " + p_sProductName + " can prompt you the next time you enter Project. ";
                        t += "Would you like to do that?";
                        break;
                    case RegistrationStatus.TEMPORARY:
                    default:
                        MessageBox.Show("This build of " + p_sProductName + " was not intended to be registered.  Contact Zenvilio.");
                        return;
                }

                if (MessageBox.Show(t, p_sProductName + " Registration", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1)
                             == DialogResult.Yes)
                {
                    // Same date rule as RegisterOld: an expiry at or before the expired date
                    // stores the expired date and resets LoadDate, while a later expiry is stored
                    // as it is.
                    if (p_nExpiry <= p_nExpired)
                    {
                        SaveDates(p_sk, p_nExpired, 0, true);
                    }
                    else
                    {
                        SaveDates(p_sk, p_nExpiry, 0, false);
                    }
                    p_sk.SetValue("SecureLicenseKey", "REGISTER");
                }
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message.ToString(), "Register");
            }
        }

        /// <summary>
        /// Save dates as calendar days as integers in local standard time, with first date (load date) reversed and second date (commencement or expiry date) normal.
        /// </summary>
        /// <param name="date1">First date (the more recent date).</param>
        /// <param name="date2">Second date (the earlier date).</param>
        public static void SaveDates(RegistryKey p_sk, int date1, int date2, bool p_bResetLoadDate)
        {
            // Both dates are zero-padded to ten digits and interleaved into one 20-character
            // Status string. The digits of date1 go in order at even positions and the digits of
            // date2, from last to first, at odd positions. Example: 123 and 45 become "0000000123"
            // and "0000000045", and the result is "05040000000000102030".
            String s1 = date1.ToString("D10");
            String s2 = date2.ToString("D10");
            String s = "";
            for (int i = 0; i < 10; i++)
            {
                s += s1[i];
                s += s2[9 - i];
            }
            p_sk.SetValue("Status", s);
            // Resetting stores integer 0 as LoadDate; otherwise any existing LoadDate is left
            // untouched.
            if (p_bResetLoadDate)
                p_sk.SetValue("LoadDate", 0);
        }




        /// <summary>
        /// Looks up the subproject by its source project's full name.
        /// </summary>
        public static int GetSubprojectTaskId(MSP.Subproject p_subproject)
        {
            return GetSubprojectTaskId(p_subproject.SourceProject.FullName);
        }

        /// <summary>
        /// Returns 0 when there are no subprojects or the name is empty, the master task's unique
        /// ID when the name is found, and -1 otherwise. The lookup is case-sensitive, like the keys
        /// CreateSubprojectMaps stores for this map.
        /// </summary>
        public static int GetSubprojectTaskId(string p_sSubproject)
        {
            if (!s_bHasSubprojects || p_sSubproject == String.Empty)
            {
                return 0;
            }

            // not clear why but some newer versions of MSP replace some elements of the path with <>


            if (p_sSubproject.Contains("<>"))
            {
                // The "<>" marker is rewritten the same way CreateSubprojectMaps rewrote its keys
                // for this map, with "server" and an added ".mpp", so the same name finds the same
                // key.
                p_sSubproject = p_sSubproject.Replace("<>", "server");
                if (!p_sSubproject.EndsWith(".mpp"))
                {
                    p_sSubproject += ".mpp";
                }
            }


            int nTaskId;
            if (s_mapSubprojectToTaskId.TryGetValue(p_sSubproject, out nTaskId))
            {
                return nTaskId;
            }
            return -1;
        }

        public static int GetSubprojectOffset(MSP.Subproject p_subproject)
        {
            return GetSubprojectOffset(p_subproject.SourceProject.FullName);
        }

        /// <summary>
        /// Returns -1 when there are no subprojects or the path is not in the map. Here "&lt;&gt;"
        /// is replaced by the master's directory held in s_sPathName, and the name is lowercased
        /// and given ".mpp" if it lacks it before being matched against the lowercased keys.
        /// Example: "Sub.MPP" becomes "sub.mpp" and is looked up as is.
        /// </summary>
        public static int GetSubprojectOffset(string p_sSubproject)
        {
            if (!s_bHasSubprojects)
            {
                return -1;
            }

            // not clear why but some newer versions of MSP replace some elements of the path with <>

            string s = p_sSubproject.Replace("<>", s_sPathName).ToLower();
            if (!s.EndsWith(".mpp"))
            {
                 s += ".mpp";
            }

            int nOffset;
            if (s_mapSubprojectToOffset.TryGetValue(s.ToLower(), out nOffset))
            {
                return nOffset;
            }
            return -1;
        }

        /// <summary>
        /// Gives the unique ID a task's outline parent has in the master's numbering. No parent
        /// gives -1, and without subprojects the parent's own ID is returned. A parent with unique
        /// ID 0 is replaced by the master task holding the subproject recorded for the child's
        /// offset, or 0 if that offset is unknown. Otherwise the parent's remainder is moved into
        /// the child's block: parent 4194309 with offset 4194304 gives 5 + 4194304 = 4194309.
        /// </summary>
        public static int GetParentGlobalUniqueID(MSP.Task p_task, int p_nChildOffset)
        {
            Task parent = p_task.OutlineParent;
            if (parent == null)
            {
                return -1;
            }

            if (!s_bHasSubprojects)
            {
                return parent.UniqueID;
            }

            if (parent.UniqueID == 0)
            {
                string s;
                if (s_mapOffsetToSubproject.TryGetValue(p_nChildOffset, out s))
                {
                    return GetSubprojectTaskId(s);
                }
                return 0;
            }

            return (parent.UniqueID % SUBPROJECT_OFFSET) + p_nChildOffset;
        }

        /// <summary>
        /// Formats a unique ID for display relative to another one. Without subprojects it is the
        /// plain number. When both IDs share a block only the remainder is shown. Otherwise the
        /// remainder is prefixed by the block's subproject path, with ".mpp" added if missing, and
        /// a backslash, or shown alone if the block is unknown. Example: 8388613 against 7 gives
        /// blocks 8388608 and 0, so the path for 8388608 followed by "\5".
        /// </summary>
        public static string GetQualifiedUIDString(int p_nUID, int p_nOtherUID)
         {
            if (!s_bHasSubprojects)
            {
                return p_nUID.ToString();
            }
            int nOffset = p_nUID % SUBPROJECT_OFFSET;
            int nMasterUID = p_nUID - (p_nUID % SUBPROJECT_OFFSET);
            int nOtherMasterUID = p_nOtherUID - (p_nOtherUID % SUBPROJECT_OFFSET);
            if (nMasterUID == nOtherMasterUID)
            {
                return nOffset.ToString();
            }
            string s;
            if (s_mapOffsetToSubproject.TryGetValue(nMasterUID, out s))
            {
                if (!s.EndsWith(".mpp"))
                {
                    s += ".mpp";
                }
                return s + "\\" + nOffset.ToString();
            }
            return nOffset.ToString();
        }


        public static MSP.Application GetApplication()
        {
            return s_Application;
        }


        /// <summary>
        /// This routine is necessary because Project stores integer user fields in an obscure way.
        /// </summary>
        /// <param name="p_o">A field in the Tasks collection from MSP</param>
        /// <param name="p_n">An integer;  zero if not integer</param>
        /// <returns>true if the value is an integer</returns>
        public static Boolean GetInteger(object p_o, out int p_n)
        {
            // Accepts a boxed int as it is and a string through int.Parse. Any other type, null,
            // unparsable text or a number out of int range returns false with p_n set to
            // int.MinValue.
            try
            {
                if (p_o is int)
                {
                    p_n = (int)p_o;
                    return true;
                }
                if (p_o is string)
                {
                    p_n = int.Parse((string)p_o);
                    return true;
                }
            }
            catch (System.Exception)
            {
            }
            p_n = int.MinValue;
            return false;
        }

        /// <summary>
        /// Opens the edit dialog.
        /// </summary>
        public void Edit(bool p_bCheckProject)
        {
            try
            {
                // Passing false skips CheckProject and reuses m_project and m_dataAccess from the
                // last check, so one must have run before. Mappings and options are saved to the
                // project and its subprojects after the dialog closes, whatever the user did in
                // it.
                if (p_bCheckProject == false || CheckProject(false))
                {
                    EditDialog ef = new EditDialog(m_project, m_dataAccess);
                    ef.ShowDialog();
                    SaveMappingsAndParameters();
                }
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message, "Task Edit");
            }
        }

        /// <summary>
        /// Same check-then-save sequence as Edit for the global editing dialog; p_bFromNoData is
        /// handed to the dialog unchanged.
        /// </summary>
        public void GlobalEdit(bool p_bCheckProject, bool p_bFromNoData)
        {
            try
            {
                if (p_bCheckProject == false || CheckProject(false))
                {
                    GlobalEditDialog2 ef = new GlobalEditDialog2(m_project, m_dataAccess, p_bFromNoData);
                    ef.ShowDialog();
                    SaveMappingsAndParameters();
                }
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message, "Global Edit");
            }
        }

        /// <summary>
        /// Runs a writable CheckProject, so new or outdated mappings are resolved before the
        /// analysis dialog opens; mappings and options are saved after it closes.
        /// </summary>
        public void Analysis()
        {
            try
            {
                if (CheckProject(false))
                {
                    RiskAnalysisDialog r = new RiskAnalysisDialog(m_project, m_dataAccess, this);
                    r.ShowDialog();
                    SaveMappingsAndParameters();
                }
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message, "Analysis");
            }
        }
 
        /// <summary>
        /// A read-only check, so mapping collisions and outdated mappings are not acted on and
        /// nothing is saved afterwards; errors go straight to a plain message box, outside the
        /// suppression scheme.
        /// </summary>
        public void Report()
        {
            try
            {
                if (CheckProject(true))
                {
                    Form1 aboutDlg = new Form1(m_project, null, m_dataAccess);
                    aboutDlg.ShowDialog();
                }
            }
            catch (System.Exception e)
            {
                MessageBox.Show(m_sUnexpectedErrorMessage + e.Message);
            }
        }

        /// <summary>
        /// Keeps one modeless checker after a read-only check. A new one is made if none exists or
        /// the last was closed, it is replaced if it reports a different project, and otherwise it
        /// is brought to the front.
        /// </summary>
        public void RunChecker(Form p_aboutDlg)
        {
            try
            {
                if (CheckProject(true))
                {
                    if (m_checker == null || m_checker.m_bIsClosed)
                    {
                        m_checker = new Checker(this, m_project, m_dataAccess, p_aboutDlg);
                        m_checker.Show();
                    }
                    else if (m_checker.ProjectChanged(m_project))
                    {
                        m_checker.Close();
                        m_checker = new Checker(this, m_project, m_dataAccess, p_aboutDlg);
                        m_checker.Show();
                    }
                    else
                    {
                        m_checker.BringToFront();
                    }
                }
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message, "Schedule Inspector (external)");
            }
        }

        /// <summary>
        /// Open an mapping editing dialog.
        /// </summary>
        public void Mappings()
        {
            // GetProject is called without the empty-project warning, so the dialog opens even
            // with no usable project. It is seeded with the project's stored mapping string only
            // when that project already carries mappings, otherwise with an empty string.
            try
            {
                String s = "";
                if (GetProject(false))
                {
                    MSPDataAccess.MappingStatus e;
                    MSPDataAccess ms = MSPDataAccess.GetDataAccess(m_project, out e);
                    if (ms != null && e != MSPDataAccess.MappingStatus.NEW_PROJECT)
                    {
                        s = ms.GetMappingString();
                    }
                }
                FieldMappingDialog f = new FieldMappingDialog(false, s);
                f.Initialize();
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // The open project is repaired through UpdateMappings only when the user asks
                    // to apply the edited mapping to it.
                    if (f.GetApplyToCurrentProject())
                    {
                        UpdateMappings();
                    }
                }
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message, "Mappings Edit");
            }
        }

        public void Migrate()
        {
            try
            {
                // Runs only on a project with tasks. After the mapping dialog is accepted, the
                // summary data strings are written with the mapping string and the static helper
                // classes are set up again for m_project, before the migrator runs on it. This
                // path leaves m_dataAccess and the subproject maps as they were.
                if (GetProject(true))
                {
                    MSPDataAccess.MappingStatus eMappingStatus;
                    MSPDataAccess dataAccess = MSPDataAccess.GetDataAccess(m_project, out eMappingStatus);
                    FieldMappingDialog f = new FieldMappingDialog(true, dataAccess);
                    f.Initialize();
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        DataStrings data = new DataStrings(dataAccess, m_project, true);
                        data.m_sMappings = dataAccess.GetMappingString();
                        data.SetSummaryDataStrings();
                        Calendar.SetStaticVariables(m_project);
                        Date.SetStaticVariables(m_project);
                        Duration.SetStaticVariables(m_project);
                        Activity.SetStaticVariables(m_project);
                        Relationship.SetStaticVariables();
                        Formatting.SetFormattingStaticVariables(m_project);
                        RiskPlusMigrator m = new RiskPlusMigrator(m_project);
                        m.Migrate();
                    }
                }
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message, "Migration");
            }
        }

        /// <summary>
        /// Repairs the active project's mappings, reloads m_dataAccess from the current settings
        /// and brings each subproject into line, with a fresh yes-to-all flag. Success is reported
        /// only when both steps succeed. Any other outcome warns that the project may be partly
        /// changed, and an exception returns false after ShowMessage.
        /// </summary>
        private Boolean UpdateMappings()
        {
            try
            {
                MappingUpdater m = new MappingUpdater(m_project);
                if (m.Repair() == true)
                {
                    m_dataAccess = MSPDataAccess.GetCurrentDataAccess();
                    bool b = false;
                    if (CheckSubprojects(m_project, ref b))
                    {
                        MessageBox.Show("Update Successful.  You are advised to check the data before saving the project.");
                        return true;
                    }
                }
                MessageBox.Show("Update Failed.  It might have been partially executed, so you are advised not to save the project or to save it under a new name.",
                    "Warning");
                return false;
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message, "Update Mappings");
                return false;
            }
        }


        /// <summary>
        /// Captures the active project and sets up the shared static helpers for it. An absent
        /// project or one with no tasks returns false, warning only if asked. Restricted
        /// registrations reject projects with more than 100 tasks or any subproject. s is set
        /// before each step so that a failure is reported with the name of the stage that threw.
        /// </summary>
        private Boolean GetProject(bool p_bWarnIfEmptyProject)
        {
            string s = string.Empty;
            try
            {
                s = "Get Active Project";
                m_project = GetApplication().ActiveProject;
                s = "Empty Project or Check License";
                if (m_project == null || m_project.Tasks.Count < 1)
                {
                    if (p_bWarnIfEmptyProject)
                        MessageBox.Show(m_sEmptyProject);
                    return false;
                }
                if (s_eStatus == RegistrationStatus.RESTRICTED_IP || s_eStatus == RegistrationStatus.RESTRICTED_MAC)
                {
                    if (m_project.Tasks.Count > 100 || m_project.Subprojects.Count > 0)
                    {
                        MessageBox.Show(m_sAcademicTooBigMessage, "Academic Version", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                s = "Language Probe";
                LanguageProbe.ResetLanguageStrings();
                s = "Calendar SetStaticVariables";
                Calendar.SetStaticVariables(m_project);
                s = "Date SetStaticVariables";
                Date.SetStaticVariables(m_project);
                s = "Duration SetStaticVariables";
                Duration.SetStaticVariables(m_project);
                s = "Activity SetStaticVariables";
                Activity.SetStaticVariables(m_project);
                s = "Relationship SetStaticVariables";
                Relationship.SetStaticVariables();
                s = "Formatting SetFormattingStaticVariables";
                Formatting.SetFormattingStaticVariables(m_project);
                return true;
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message, "Get Project: " + s);
                return false;
            }
        }

        /// <summary>
        /// Checks that there is an active project, that it has correct data mappings set
        /// and collects information about them.
        /// </summary>
        /// <param name="p_bReadOnly">Used when we don't want to write to this project.</param>
        /// <returns></returns>
        public Boolean CheckProject(bool p_bReadOnly)
        {
            // Three separate try blocks. A failure in the first stage (project, mappings,
            // subproject flag) returns false. A failure while expanding outlines is reported and
            // the check goes on. A failure in the subproject stage is reported and returns false.
            try
            {
                if (!GetProject(true))
                {
                    return false;
                }
                // Options are loaded from the project only when it already carries mappings; a
                // NEW_PROJECT keeps the options currently held.
                m_dataAccess = MSPDataAccess.GetDataAccess(m_project, out m_eMappingStatus);
                if (m_eMappingStatus != MSPDataAccess.MappingStatus.NEW_PROJECT)
                {
                    Options.SetFromProject(m_project, m_dataAccess);
                }
                // CURRENT passes straight on. NEW_PROJECT runs the collision scan unless
                // read-only, and OLD asks once per project whether to update. FAILURE and any
                // other status show the fatal message and stop. In read-only mode, new and old
                // mappings are accepted as they are.
                switch (m_eMappingStatus)
                {
                    case MSPDataAccess.MappingStatus.CURRENT:
                        break;
                    case MSPDataAccess.MappingStatus.NEW_PROJECT:
                        if (!p_bReadOnly && !this.CheckforCollisions(m_project, true))
                        {
                            return false;
                        }
                        break;
                    case MSPDataAccess.MappingStatus.OLD:
                        if (!p_bReadOnly && !this.AskUpdateMappings())
                        {
                            return false;
                        }
                        break;
                    default: // case MSPDataAccess.MappingStatus.FAILURE:
                        MessageBox.Show(m_sMappingFailureMessage);
                        return false;
                }
                // Two of the path maps are dropped before the subproject flag is recomputed; they
                // are rebuilt at the end only when subprojects exist, and while the flag is false
                // the lookups do not read them.
                s_mapSubprojectToOffset = null;
                s_mapSubprojectToTaskId = null;
                s_bHasSubprojects = m_project.Subprojects.Count > 0;
                if (!s_bHasSubprojects)
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                ShowMessage(ex.Message, "Check Project (1)");
                return false;
            }

            try
            { 
                // Outlines are expanded before the subproject mappings are checked and before
                // CreateSubprojectMaps walks the master's task list.
                ExpandAll(m_project);
            }
            catch (System.Exception ex)
            {
                ShowMessage(ex.Message, "Check Project (2)");
            }

            try
            {
                bool bYesToAll = false;
                // Read-only checks skip the subproject mapping repair but still build the maps.
                if (!p_bReadOnly && !this.CheckSubprojects(m_project, ref bYesToAll))
                {
                    return false;
                }
                this.CreateSubprojectMaps();

                return true;
            }
            catch (System.Exception ex)
            {
                ShowMessage(ex.Message, "Check Project (3)");
            }
            return false;

        }

        /// <summary>
        /// Recurses into each subproject's source project, so nested subprojects are expanded as
        /// well.
        /// </summary>
        private void ExpandAll(MSP.Project p_project)
        {
            // ensure subprojects are expanded even if project is saved subprojects collapsed  
            p_project.ProjectSummaryTask.OutlineShowAllTasks();
            foreach (MSP.Subproject subProject in p_project.Subprojects)
            {
                ExpandAll(subProject.SourceProject);
            }
        }

        /// <summary>
        /// Builds the three static lookup tables for the active master. Its own path, with
        /// "&lt;&gt;" rewritten, is registered at offset 0, and s_sPathName is then cut to its
        /// directory. Tasks are walked in order, remembering the previous one. A task that names a
        /// subproject records that name against its own unique ID. A task deeper than the previous
        /// one records the block of the subproject the previous task names, first occurrence only.
        /// </summary>
        private void CreateSubprojectMaps()
        {
            s_mapSubprojectToOffset = new Dictionary<string, int>();
            s_mapSubprojectToTaskId = new Dictionary<string, int>();
            s_mapOffsetToSubproject = new Dictionary<int, string>();
            s_sPathName = m_project.FullName;
          
            // not clear why but some newer versions of MSP replace some elements of the path with <>

            if (s_sPathName.Contains("<>"))
            {
                s_sPathName = s_sPathName.Replace("<>", "server");
                if (!s_sPathName.EndsWith(".mpp"))
                {
                    s_sPathName += ".mpp";
                }
            }

            // Keys here and in the offset loop below are lowercased to match GetSubprojectOffset's
            // lowercased lookup; the reverse entry for offset 0 stores the lowercased path too.
            s_mapSubprojectToOffset.Add(s_sPathName.ToLower(), 0);
            s_mapOffsetToSubproject.Add(0, s_sPathName.ToLower());
            s_sPathName = Path.GetDirectoryName(s_sPathName);

            MSP.Task parentTask = m_project.ProjectSummaryTask;
            foreach (MSP.Task task in m_project.Tasks)
            {
                if (task != null)
                {
                    string subproject = task.Subproject;
                    if (subproject.Contains("<>"))
                    {
                        subproject = subproject.Replace("<>", "server");
                        if (!subproject.EndsWith(".mpp"))
                        {
                            subproject += ".mpp";
                        }
                    }
                    if (subproject != String.Empty)
                    {
                        if (!s_mapSubprojectToTaskId.ContainsKey(subproject))
                        {
                            // Names are stored here without lowercasing, and a repeated name keeps
                            // the first task's ID.
                            s_mapSubprojectToTaskId.Add(subproject, task.UniqueID);
                        }
                    }
                    // A task deeper than its predecessor has that predecessor as its outline
                    // parent. When the parent is a subproject row, the task is the subproject's
                    // first task, and its unique ID minus the remainder gives the block. Example:
                    // child ID 4194310 gives block 4194304.
                    if (task.OutlineLevel > parentTask.OutlineLevel)
                    {
                        string pSub = parentTask.Subproject;
                        if (pSub.Contains("<>"))
                        {
                            pSub = pSub.Replace("<>", "server");
                            if (!pSub.EndsWith(".mpp"))
                            {
                                pSub += ".mpp";
                            }
                        }
                        if (pSub != String.Empty)
                        {
                            if (!s_mapSubprojectToOffset.ContainsKey(pSub.ToLower()))
                            {
                                s_mapSubprojectToOffset.Add(pSub.ToLower(), task.UniqueID - task.UniqueID % SUBPROJECT_OFFSET);

                            }
                            if (!s_mapOffsetToSubproject.ContainsKey(task.UniqueID - task.UniqueID % SUBPROJECT_OFFSET))
                            {
                                // The reverse entry stores pSub as reported, without lowercasing.
                                s_mapOffsetToSubproject.Add(task.UniqueID - task.UniqueID % SUBPROJECT_OFFSET, pSub);
                            }
                        }
                    }
                    parentTask = task;
                }
            }
        }


        /// <summary>
        /// Checks whether subproject mappings are correct.
        /// </summary>
        /// <param name="p_project"></param>
        /// <returns></returns>
        private bool CheckSubprojects(MSP.Project p_project, ref bool bYesToAll)
        {
            MSPDataAccess dataAccess;
            MSPDataAccess.MappingStatus eMappingStatus;
            // Walks the subprojects depth-first. A subproject with no mappings gets the collision
            // scan against the current mapping. One whose mappings differ from m_dataAccess is
            // repaired to the master's after a warning. bYesToAll is passed by reference, so one
            // "yes to all" covers every later subproject, nested ones included. A No or an aborted
            // scan returns false at once, keeping repairs already made.
            foreach (MSP.Subproject subproject in p_project.Subprojects)
            {
                if (subproject != null)
                {
                    dataAccess = MSPDataAccess.GetDataAccess(subproject.SourceProject, out eMappingStatus);
                    if (eMappingStatus == MSPDataAccess.MappingStatus.NEW_PROJECT)
                    {
                        if (!this.CheckforCollisions(subproject.SourceProject, false))
                        {
                            return false;
                        }
                    }
                    else if (!dataAccess.MappingsMatch(this.m_dataAccess))
                    {
                        if (bYesToAll == false)
                        {
                            // Yes repairs just this subproject; Yes to all also sets the shared
                            // flag so later mismatches are repaired without asking.
                            MyMessageBox.MyDialogResult r = MyMessageBox.Show("The Full Monte field mappings in external subproject " + subproject.SourceProject.Name
                                + " do not match those in the master project.  If you continue, the mappings for the subproject will be changed and data may be "
                                + "overwritten.  Do you want to continue anyway?", "Warning");
                            if (r == MyMessageBox.MyDialogResult.NO)
                            {
                                return false;
                            }
                            if (r == MyMessageBox.MyDialogResult.YES_TO_ALL)
                            {
                                bYesToAll = true;
                            }

                        }
                        MappingUpdater m = new MappingUpdater(subproject.SourceProject);
                        m.Repair(m_dataAccess, dataAccess);
                    }

                    if (!CheckSubprojects(subproject.SourceProject, ref bYesToAll))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks for collisions and offers an opportunity to change mappings
        /// </summary>
        /// <returns>true unless user aborts </returns>
        private bool CheckforCollisions(MSP.Project p_project, bool p_bTopLevel)
        {
            // Finds whether the user fields of the current mapping already hold data in p_project.
            // Each mapped field is recorded by its Project field name with a kind letter ('D'
            // date, 'U' duration, 'T' text, 'C' cost, 'N' number), its slot index and whether it
            // holds data, while a progress bar advances once per slot. With nothing populated it
            // returns true. Otherwise a subproject gets an OK or Cancel warning, and the top level
            // may cancel, keep the mapping, or accept a proposal.
            CollisionCheckDlg dlg = null;
            try
            {
                int nPos = 34;  // covers all the fields and a few more cycles.  Adjust for smoothness.
                dlg = new CollisionCheckDlg();
                dlg.Initialize(p_project, nPos);
                ProgressBar progressBar = dlg.GetProgressBar();
                dlg.Show();
                dlg.Cursor = Cursors.WaitCursor;
                System.Windows.Forms.Application.DoEvents();
                nPos = 0;
                bool bDatafieldPopulated;
                bool bInputDataPopulated = false;
                Dictionary<String, MappingData> map = new Dictionary<string, MappingData>();
                // Slots are enumerated from the first member up to the count marker, here and for
                // the other kinds. AddToMap keeps the first slot seen for a field name, so two
                // slots sharing a field are listed once.
                for (MSPDataAccess.DateFields e = MSPDataAccess.DateFields.MEAN_ES; e < MSPDataAccess.DateFields.DATEFIELD_COUNT; e++)
                {
                    if (m_dataAccess.IsDateFieldMapped(e))
                    {
                        // The enum overloads of the populated checks walk p_project's outline from
                        // its summary task, so a subproject is judged on its own data.
                        AddToMap(map, m_dataAccess.GetDateFieldMSPString(e), 'D', (int)e, IsDateFieldPopulated(p_project, e));
                    }
                    progressBar.Value = ++nPos;
                }
                for (MSPDataAccess.DurationFields e = MSPDataAccess.DurationFields.SDEV_ES; e < MSPDataAccess.DurationFields.DURNFIELD_COUNT; e++)
                {
                    if (m_dataAccess.IsDurationFieldMapped(e))
                    {
                        AddToMap(map, m_dataAccess.GetDurationFieldMSPString(e), 'U', (int)e, IsDurationFieldPopulated(p_project, e));
                    }
                    progressBar.Value = ++nPos;
                }
                for (MSPDataAccess.TextFields e = MSPDataAccess.TextFields.DURN_DIST; e < MSPDataAccess.TextFields.TEXTFIELD_COUNT; e++)
                {
                    if (m_dataAccess.IsTextFieldMapped(e))
                    {
                        bDatafieldPopulated = IsTextFieldPopulated(p_project, e);
                        AddToMap(map, m_dataAccess.GetTextFieldMSPString(e), 'T', (int)e, bDatafieldPopulated);
                        // Whether the input slot DURN_DIST holds data is kept separately, since
                        // both paths that keep the mapping blank that field before returning.
                        if (e == MSPDataAccess.TextFields.DURN_DIST)
                        {
                            bInputDataPopulated = bDatafieldPopulated;
                        }
                    }
                    progressBar.Value = ++nPos;
                }
                for (MSPDataAccess.CostFields e = MSPDataAccess.CostFields.MEAN_COST; e < MSPDataAccess.CostFields.COSTFIELD_COUNT; e++)
                {
                    if (m_dataAccess.IsCostFieldMapped(e))
                    {
                        AddToMap(map, m_dataAccess.GetCostFieldMSPString(e), 'C', (int)e, IsCostFieldPopulated(p_project, e));
                    }
                    progressBar.Value = ++nPos;
                }
                for (MSPDataAccess.NumericFields e = MSPDataAccess.NumericFields.ACTIVE; e < MSPDataAccess.NumericFields.NUMFIELD_COUNT; e++)
                {
                    if (m_dataAccess.IsNumericFieldMapped(e))
                    {
                        AddToMap(map, m_dataAccess.GetNumericFieldMSPString(e), 'N', (int)e, IsNumericFieldPopulated(p_project, e));
                    }
                    progressBar.Value = ++nPos;
                }
                // The progress dialog closes before any question is asked.
                dlg.Close();
                //check string
                String sTxt = String.Empty;
                foreach (KeyValuePair<string, MappingData> pair in map)
                {
                    if (pair.Value.m_bPopulated)
                    {
                        sTxt += pair.Key + ", ";
                    }
                }
                if (sTxt.Length == 0)
                {
                    return true;
                }
                // Drops the trailing ", " from the list of populated field names.
                sTxt = sTxt.Substring(0, sTxt.Length - 2);
                // A subproject gets no proposal. Cancel, the default button, aborts; OK goes on
                // with the current mapping after blanking the input field if it had data.
                if (!p_bTopLevel)
                {
                    if (MessageBox.Show("External subproject " + p_project.Name + " is new to Full Monte and it looks as if "
                         +"some of the user fields used by Full Monte for the main project ("
                        + sTxt
                        + ") have data in them. If you do not want this data overwritten, you should cancel this operation and "
                        + "first open the subproject on its own to change the field mappings.",
                        "Warning",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)
                        == DialogResult.Cancel)
                    {
                        return false;
                    }
                    if (bInputDataPopulated)
                    {
                        BlankOutInputDatafield(p_project);
                    }
                    return true;
                }
                // Cancel is the default button. No keeps the mapping, clears formulas on every
                // populated field and blanks the input field. Yes goes on to build a proposal.
                DialogResult r = MessageBox.Show("This project is new to Full Monte and it looks as if some of the user fields which "
                    + "Full Monte is currently configured to use ("
                    + sTxt
                    + ") have data in them. If you do not want this data overwritten, you should change the field mappings.\n\r\n\r"
                    + "Would you like Full Monte to propose an "
                    + "alternative mapping that does not conflict with any existing data?\n\r\n\r"
                    + "Click Yes if you would like Full Monte to propose an alternative mapping that "
                    + "ensures there will be no conflicts that might cause existing data to be overwritten, or even the failure "
                    + "of Full Monte to update these fields if existing data is associated with a formula or lookup table.  You will "
                    + "still have opportunity to edit the mappings suggested or abort the whole process.\n\r\n\r"
                    + "Click No if you would like to retain all existing mappings, but be aware that this "
                    + "may cause serious conflicts or even failure to update some fields.",
                    "Warning",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button3);
                if (r == DialogResult.Cancel)
                {
                    return false;
                }
                if (r == DialogResult.No)
                {
                    ClearAllFormulae(map);
                    if (bInputDataPopulated)
                    {
                        BlankOutInputDatafield(p_project);
                    }
                    return true;
                }
                // Populated entries are copied out first because the search methods add entries to
                // map, and a Dictionary cannot be changed while it is being enumerated.
                List<MappingData> populatedFields = new List<MappingData>();
                foreach (KeyValuePair<string, MappingData> pair in map)
                {
                    if (pair.Value.m_bPopulated)
                    {
                        populatedFields.Add(pair.Value);
                    }
                }
                // Each search claims one free field of the same kind for the slot's index and
                // records the fields it finds occupied with index -1, so later searches skip them.
                // When no free field is found nothing is added, and the slot keeps its '0' in the
                // arrays below.
                foreach (MappingData data in populatedFields)
                {
                    switch (data.m_cDataType)
                    {
                        case 'D':
                            FindUnpopulatedDateField(map, data.m_nIndex);
                            break;
                        case 'U':
                            FindUnpopulatedDurationField(map, data.m_nIndex);
                            break;
                        case 'T':
                            FindUnpopulatedTextField(map, data.m_nIndex);
                            break;
                        case 'C':
                            FindUnpopulatedCostField(map, data.m_nIndex);
                            break;
                        case 'N':
                            FindUnpopulatedNumericField(map, data.m_nIndex);
                            break;
                    }
                }
                // One character per slot of each kind, defaulting to '0'. Unpopulated map entries,
                // original or newly claimed, then write their field's mapping character at their
                // slot index. Populated entries, including the occupied markers with index -1, are
                // skipped.
                char[] cDatafieldMappings = new char[(int)MSPDataAccess.DateFields.DATEFIELD_COUNT];
                char[] cDurationfieldMappings = new char[(int)MSPDataAccess.DurationFields.DURNFIELD_COUNT];
                char[] cTextfieldMappings = new char[(int)MSPDataAccess.TextFields.TEXTFIELD_COUNT];
                char[] cCostfieldMappings = new char[(int)MSPDataAccess.CostFields.COSTFIELD_COUNT];
                char[] cNumericfieldMappings = new char[(int)MSPDataAccess.NumericFields.NUMFIELD_COUNT];
                for (int i = 0; i < cDatafieldMappings.Length; i++)
                {
                    cDatafieldMappings[i] = '0';
                }
                for (int i = 0; i < cDurationfieldMappings.Length; i++)
                {
                    cDurationfieldMappings[i] = '0';
                }
                for (int i = 0; i < cTextfieldMappings.Length; i++)
                {
                    cTextfieldMappings[i] = '0';
                }
                for (int i = 0; i < cCostfieldMappings.Length; i++)
                {
                    cCostfieldMappings[i] = '0';
                }
                for (int i = 0; i < cNumericfieldMappings.Length; i++)
                {
                    cNumericfieldMappings[i] = '0';
                }
                //change all mapped fields from principal project
                foreach (KeyValuePair<string, MappingData> pair in map)
                {
                    if (!pair.Value.m_bPopulated)
                    {
                        switch (pair.Value.m_cDataType)
                        {
                            case 'D':
                                cDatafieldMappings[pair.Value.m_nIndex] = MSPDataAccess.GetMappingCharacter(pair.Key);
                                break;
                            case 'U':
                                cDurationfieldMappings[pair.Value.m_nIndex] = MSPDataAccess.GetMappingCharacter(pair.Key);
                                break;
                            case 'T':
                                cTextfieldMappings[pair.Value.m_nIndex] = MSPDataAccess.GetMappingCharacter(pair.Key);
                                break;
                            case 'C':
                                cCostfieldMappings[pair.Value.m_nIndex] = MSPDataAccess.GetMappingCharacter(pair.Key);
                                break;
                            case 'N':
                                cNumericfieldMappings[pair.Value.m_nIndex] = MSPDataAccess.GetMappingCharacter(pair.Key);
                                break;
                        }
                    }
                }
                // The constructor takes the strings in date, duration, numeric, cost, text order,
                // which differs from the order the arrays were built in.
                MSPDataAccess proposedDataAccess = new MSPDataAccess(new string(cDatafieldMappings), new string(cDurationfieldMappings),
                    new string(cNumericfieldMappings), new string(cCostfieldMappings), new string(cTextfieldMappings));
                FieldMappingDialog f = new FieldMappingDialog(false, proposedDataAccess);
                f.Initialize();
                // Accepting the proposal returns true, and applying it to the open project first
                // repairs that project through UpdateMappings. Closing the dialog any other way
                // returns false.
                if (f.ShowDialog() == DialogResult.OK)
                {
                    if (f.GetApplyToCurrentProject())
                    {
                        UpdateMappings();
                    }
                    // The accepted mapping is now the installation's, and the job goes on with it.
                    m_dataAccess = MSPDataAccess.GetCurrentDataAccess();
                    return true;
                }
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message, "Check For Collisions");
                // On an exception the progress dialog is closed if it was created, and false is
                // returned.
                if (dlg != null)
                {
                    dlg.Close();
                }
            }
            return false;
        }
        
        /// <summary>
        /// For each populated field, finds the custom field for its slot through m_dataAccess and
        /// resets that field's attribute and summary calculation to none through the host.
        /// Type.Missing leaves the remaining optional arguments at their defaults.
        /// pjCustomTaskOutlineCode10 is skipped. An exception ends the loop and is reported.
        /// </summary>
        private void ClearAllFormulae(Dictionary<String, MappingData> map)
        {
            try
            {
                PjCustomField customField;
                _MSProject application = GetApplication();
                foreach (KeyValuePair<string, MappingData> pair in map)
                {
                    if (pair.Value.m_bPopulated)
                    {
                        switch (pair.Value.m_cDataType)
                        {
                            case 'D':
                                customField = m_dataAccess.GetCustomDateField(pair.Value.m_nIndex);
                                break;
                            case 'U':
                                customField = m_dataAccess.GetCustomDurationField(pair.Value.m_nIndex);
                                break;
                            case 'N':
                                customField = m_dataAccess.GetCustomNumericField(pair.Value.m_nIndex);
                                break;
                            case 'C':
                                customField = m_dataAccess.GetCustomCostField(pair.Value.m_nIndex);
                                break;
                            case 'T':
                                customField = m_dataAccess.GetCustomTextField(pair.Value.m_nIndex);
                                break;
                            default:
                                continue;
                        }
                        if (customField == PjCustomField.pjCustomTaskOutlineCode10)
                        {
                            continue;
                        }
                        application.CustomFieldPropertiesEx(customField
                              , PjCustomFieldAttribute.pjFieldAttributeNone
                              , PjSummaryCalc.pjCalcNone
                              , Type.Missing
                              , Type.Missing
                              , Type.Missing);
                    }
                }
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message, "Clear Formulae");
            }
        }

        /// <summary>
        /// Empties the DURN_DIST text field of each task in p_project, using m_dataAccess's
        /// mapping, between StartBulkUpdate and FinishBulkUpdate; an exception is reported and
        /// FinishBulkUpdate is then not reached.
        /// </summary>
        private void BlankOutInputDatafield(MSP.Project p_project)
        {
            try
            {
                m_dataAccess.StartBulkUpdate();
                foreach (MSP.Task t in p_project.Tasks)
                {
                    if (t != null)
                    {
                        m_dataAccess.SetTextField(t, MSPDataAccess.TextFields.DURN_DIST, String.Empty);
                    }
                }
                m_dataAccess.FinishBulkUpdate();
            }
            catch (System.Exception ex)
            {
                ShowMessage(ex.Message, "Blank Out Input Data Field");
            }
        }

        /// <summary>
        /// Searches for a free date field for slot p_nIndex. A slot whose user label contains
        /// "START" tries fields 11 to 20 first, any other slot tries 21 to 30, and both then fall
        /// back to 1 to 10. Fields already in the map are skipped. Each newly checked field is
        /// added as occupied, or, for the first empty one, as claimed for the slot, which ends the
        /// search. Example: with a START label, 11 mapped and 12 holding data, 12 is marked
        /// occupied and 13 claimed if empty.
        /// </summary>
        private void FindUnpopulatedDateField(Dictionary<String, MappingData> p_map, int p_nIndex)
        {
            try
            {
                MappingData used;
                //don't change ES, LS, EF or LF with better choice.  Arcane but better than stupid.
                if (m_dataAccess.GetDateFieldUserString((MSPDataAccess.DateFields)p_nIndex).ToUpper().Contains("START"))
                {
                    for (int i = 11; i <= 20; i++)
                    {
                        String sField = MSPDataAccess.GetDateFieldMSPString(i);
                        if (!p_map.TryGetValue(sField, out used))
                        {
                            if (IsDateFieldPopulated(i))
                            {
                                p_map.Add(sField, new MappingData('D', -1, true));   // occupied
                            }
                            else
                            {
                                p_map.Add(sField, new MappingData('D', p_nIndex, false));   // empty and may be used later
                                return;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 21; i <= 30; i++)
                    {
                        String sField = MSPDataAccess.GetDateFieldMSPString(i);
                        if (!p_map.TryGetValue(sField, out used))
                        {
                            if (IsDateFieldPopulated(i))
                            {
                                p_map.Add(sField, new MappingData('D', -1, true));   // occupied
                            }
                            else
                            {
                                p_map.Add(sField, new MappingData('D', p_nIndex, false));   // empty and may be used later
                                return;
                            }
                        }
                    }
                }
                for (int i = 1; i <= 10; i++)
                {
                    String sField = MSPDataAccess.GetDateFieldMSPString(i);
                    if (!p_map.TryGetValue(sField, out used))
                    {
                        if (IsDateFieldPopulated(i))
                        {
                            p_map.Add(sField, new MappingData('D', -1, true));   // occupied
                        }
                        else
                        {
                            p_map.Add(sField, new MappingData('D', p_nIndex, false));   // empty and may be used later
                            return;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ShowMessage(ex.Message, "Find Unpopulated Date Feld");
            }
        }
        /// <summary>
        /// Same claim-the-first-free-field scheme as the date search, over duration fields 1 to 10
        /// with no preferred range.
        /// </summary>
        private void FindUnpopulatedDurationField(Dictionary<String, MappingData> p_map, int p_nIndex)
        {
            try
            {
                MappingData used;
                for (int i = 1; i <= 10; i++)
                {
                    String sField = MSPDataAccess.GetDurationFieldMSPString(i);
                    if (!p_map.TryGetValue(sField, out used))
                    {
                        if (IsDurationFieldPopulated(i))
                        {
                            p_map.Add(sField, new MappingData('U', -1, true));   // occupied
                        }
                        else
                        {
                            p_map.Add(sField, new MappingData('U', p_nIndex, false));   // empty and may be used later
                            return;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ShowMessage(ex.Message, "Find Unpopulated Duration Feld");
            }
        }

        /// <summary>
        /// Same scheme over text fields 1 to 30.
        /// </summary>
        private void FindUnpopulatedTextField(Dictionary<String, MappingData> p_map, int p_nIndex)
        {
            try
            {
                MappingData used;
                for (int i = 1; i <= 30; i++)
                {
                    String sField = MSPDataAccess.GetTextFieldMSPString(i);
                    if (!p_map.TryGetValue(sField, out used))
                    {
                        if (IsTextFieldPopulated(i))
                        {
                            p_map.Add(sField, new MappingData('T', -1, true));   // occupied
                        }
                        else
                        {
                            p_map.Add(sField, new MappingData('T', p_nIndex, false));   // empty and may be used later
                            return;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ShowMessage(ex.Message, "Find Unpopulated Text Feld");
            }
        }
        /// <summary>
        /// Same scheme over cost fields 1 to 10.
        /// </summary>
        private void FindUnpopulatedCostField(Dictionary<String, MappingData> p_map, int p_nIndex)
        {
            try
            {
                MappingData used;
                for (int i = 1; i <= 10; i++)
                {
                    String sField = MSPDataAccess.GetCostFieldMSPString(i);
                    if (!p_map.TryGetValue(sField, out used))
                    {
                        if (IsCostFieldPopulated(i))
                        {
                            p_map.Add(sField, new MappingData('C', -1, true));   // occupied
                        }
                        else
                        {
                            p_map.Add(sField, new MappingData('C', p_nIndex, false));   // empty and may be used later
                            return;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ShowMessage(ex.Message, "Find Unpopulated Cost Feld");
            }
        }
        /// <summary>
        /// Same scheme over number fields 1 to 20.
        /// </summary>
        private void FindUnpopulatedNumericField(Dictionary<String, MappingData> p_map, int p_nIndex)
        {
            try
            {
                MappingData used;
                for (int i = 1; i <= 20; i++)
                {
                    String sField = MSPDataAccess.GetNumericFieldMSPString(i);
                    if (!p_map.TryGetValue(sField, out used))
                    {
                        if (IsNumericFieldPopulated(i))
                        {
                            p_map.Add(sField, new MappingData('N', -1, true));   // occupied
                        }
                        else
                        {
                            p_map.Add(sField, new MappingData('N', p_nIndex, false));   // empty and may be used later
                            return;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ShowMessage(ex.Message, "Find Unpopulated Numeric Feld");
            }
        }

 
        /// <summary>
        /// Index-based check used by the searches. It scans m_project's flat task list through
        /// m_dataAccess and counts the field as populated when any task has a valid Project date,
        /// or a non-date value other than "NA". An exception also counts as populated, so a field
        /// that cannot be read is never claimed.
        /// </summary>
        private bool IsDateFieldPopulated(int p_nIndex)
        {
            try
            {
                object value;
                foreach (MSP.Task t in m_project.Tasks)
                {
                    if (t != null)
                    {
                        value = m_dataAccess.GetDateField(t, p_nIndex);
                        if (value != null)
                        {
                            if (value is DateTime)
                            {
                                if (Date.IsValidMSPDate((DateTime)value))
                                {
                                    return true;
                                }
                            }
                            else if (value.ToString() != "NA")
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any non-zero duration counts as populated, and so does an exception.
        /// </summary>
        private bool IsDurationFieldPopulated(int p_nIndex)
        {
            try
            {
                foreach (MSP.Task t in m_project.Tasks)
                {
                    if (t != null)
                    {
                        if (m_dataAccess.GetDurationField(t, p_nIndex) != 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any non-empty text counts as populated, and so does an exception.
        /// </summary>
        private bool IsTextFieldPopulated(int p_nIndex)
        {
            try
            {
                foreach (MSP.Task t in m_project.Tasks)
                {
                    if (t != null)
                    {
                        if (m_dataAccess.GetTextField(t, p_nIndex).Length != 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any non-zero cost counts as populated, and so does an exception.
        /// </summary>
        private bool IsCostFieldPopulated(int p_nIndex)
        {
            try
            {
                foreach (MSP.Task t in m_project.Tasks)
                {
                    if (t != null)
                    {
                        if (m_dataAccess.GetCostField(t, p_nIndex) != 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any non-zero number counts as populated, and so does an exception.
        /// </summary>
        private bool IsNumericFieldPopulated(int p_nIndex)
        {
            try
            {
                foreach (MSP.Task t in m_project.Tasks)
                {
                    if (t != null)
                    {
                        if (m_dataAccess.GetNumericField(t, p_nIndex) != 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// The slot-based overloads start at the project's summary task and recurse depth-first
        /// through OutlineChildren, stopping at the first populated task.
        /// </summary>
        private bool IsDateFieldPopulated(MSP.Project p_project, MSPDataAccess.DateFields e)
        {
            return IsDateFieldPopulated(p_project.ProjectSummaryTask, e);
        }

        /// <summary>
        /// Same value rule as the index overload: a valid date, or a non-date value other than
        /// "NA"; an exception counts as populated.
        /// </summary>
        private bool IsDateFieldPopulated(MSP.Task p_task, MSPDataAccess.DateFields e)
        {
            try
            {
                object value;
                foreach (MSP.Task t in p_task.OutlineChildren)
                {
                    if (t != null)
                    {
                        value = m_dataAccess.GetDateField(t, e);
                        if (value != null)
                        {
                            if (value is DateTime)
                            {
                                if (Date.IsValidMSPDate((DateTime)value))
                                {
                                    return true;
                                }
                            }
                            else if (value.ToString() != "NA")
                            {
                                return true;
                            }
                        }
                        if (this.IsDateFieldPopulated(t, e))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Durations use the same depth-first walk, with any non-zero value counting as populated.
        /// </summary>
        private bool IsDurationFieldPopulated(MSP.Project p_project, MSPDataAccess.DurationFields e)
        {
            return IsDurationFieldPopulated(p_project.ProjectSummaryTask, e);
        }

        private bool IsDurationFieldPopulated(MSP.Task p_task, MSPDataAccess.DurationFields e)
        {
            try
            {
                foreach (MSP.Task t in p_task.OutlineChildren)
                {
                    if (t != null)
                    {
                        if (m_dataAccess.GetDurationField(t, e) != 0)
                        {
                            return true;
                        }
                    }
                    if (this.IsDurationFieldPopulated(t, e))
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Text uses the same depth-first walk, with any non-empty value counting as populated.
        /// </summary>
        private bool IsTextFieldPopulated(MSP.Project p_project, MSPDataAccess.TextFields e)
        {
            return IsTextFieldPopulated(p_project.ProjectSummaryTask, e);
        }

        private bool IsTextFieldPopulated(MSP.Task p_task, MSPDataAccess.TextFields e)
        {
            try
            {
                foreach (MSP.Task t in p_task.OutlineChildren)
                {
                    if (t != null)
                    {
                        if (m_dataAccess.GetTextField(t, e).Length != 0)
                        {
                            return true;
                        }
                    }
                    if (this.IsTextFieldPopulated(t, e))
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Costs use the same depth-first walk, with any non-zero value counting as populated.
        /// </summary>
        private bool IsCostFieldPopulated(MSP.Project p_project, MSPDataAccess.CostFields e)
        {
            return IsCostFieldPopulated(p_project.ProjectSummaryTask, e);
        }

        private bool IsCostFieldPopulated(MSP.Task p_task, MSPDataAccess.CostFields e)
        {
            try
            {
                foreach (MSP.Task t in p_task.OutlineChildren)
                {
                    if (t != null)
                    {
                        if (m_dataAccess.GetCostField(t, e) != 0)
                        {
                            return true;
                        }
                    }
                    if (this.IsCostFieldPopulated(t, e))
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Numbers use the same depth-first walk, with any non-zero value counting as populated.
        /// </summary>
        private bool IsNumericFieldPopulated(MSP.Project p_project, MSPDataAccess.NumericFields e)
        {
            return IsNumericFieldPopulated(p_project.ProjectSummaryTask, e);
        }

        private bool IsNumericFieldPopulated(MSP.Task p_task, MSPDataAccess.NumericFields e)
        {
            try
            {
                foreach (MSP.Task t in p_task.OutlineChildren)
                {
                    if (t != null)
                    {
                        if (m_dataAccess.GetNumericField(t, e) != 0)
                        {
                            return true;
                        }
                    }
                    if (this.IsNumericFieldPopulated(t, e))
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Adds only when the field name is new, so the first slot mapped to a field keeps it.
        /// </summary>
        private void AddToMap(Dictionary<string, MappingData> p_map, string s, char p_cDataType, int p_nIndex, bool p_bIsPopulated)
        {
            MappingData x;
            if (!p_map.TryGetValue(s, out x))
            {
                p_map.Add(s, new MappingData(p_cDataType, p_nIndex, p_bIsPopulated));
            }
        }

        /// <summary>
        /// Updates mappings or asks user about doing so and then updates them.
        /// </summary>
        /// <returns>true if no update needed or update successful</returns>
        private bool AskUpdateMappings()
        {
            // Once this instance has asked about a project, it returns true without asking again.
            // Yes returns the result of UpdateMappings, No returns true and keeps the old mapping,
            // and Cancel or closing returns false.
            if (AlreadyAskedAboutMappings())
            {
                return true;
            }
            switch (MessageBox.Show(m_sOldMappingMessage, "Update Mappings?", MessageBoxButtons.YesNoCancel))
            {
                case DialogResult.Yes:
                    return UpdateMappings();
                case DialogResult.No:
                    return true;
                case DialogResult.Cancel:
                default:
                    return false;
            }
        }

        /// <summary>
        /// A null project counts as already asked. Otherwise the first call records the project and
        /// returns false, and later calls for it return true.
        /// </summary>
        private bool AlreadyAskedAboutMappings()
        {
            if (m_project == null)
            {
                return true;
            }
            if (m_mapProjectsAsked == null)
            {
                m_mapProjectsAsked = new Dictionary<MSP.Project, int>();
            }
            if (m_mapProjectsAsked.ContainsKey(m_project))
            {
                return true;
            }
            else
            {
                m_mapProjectsAsked.Add(m_project, 0);
                return false;
            }
        }

        /// <summary>
        /// Saves mappings and parameters to the Project file.
        /// </summary>
        private void SaveMappingsAndParameters()
        {
            SaveMappingsAndParameters(m_project);
        }

        /// <summary>
        /// Writes options and mappings from m_dataAccess into the project and then, recursively,
        /// into each subproject, so subprojects receive the same mapping and options as the master.
        /// </summary>
        private void SaveMappingsAndParameters(MSP.Project p_project)
        {
            Options.SaveToProject(p_project, m_dataAccess);
            m_dataAccess.SaveDataMappings(p_project);

            foreach (MSP.Subproject subproject in p_project.Subprojects)
            {
                SaveMappingsAndParameters(subproject.SourceProject);
            }
        }

        #region Launching of Demonstration Project, User Guide and Guided Tour

        /// <summary>
        /// Open an MPP file that demonstrates demonstration features of the software.
        /// </summary>
        public static void OpenDemonstrationProject(bool p_bPromptToReset)
        {
            // An optional reset is offered first. The folder under Documents is created if needed,
            // and the file is opened by its name without extension, with the prompt option for
            // resource pools.
            if (p_bPromptToReset)
            {
                ResetDemonstrationProject();
            }
            String sName = "Full Monte Demonstration";

            string sDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\Zenvilio\\Full Monte\\";
            Directory.CreateDirectory(sDir);
            string fileName = System.IO.Path.Combine(sDir, sName);
            // Installing puts the demonstration project here; where no copy is here yet, the
            // installation's is copied.
            if (!File.Exists(fileName + ".mpp"))
                File.Copy(System.IO.Path.Combine(TopLevelObject.s_sInstallDir, sName + ".mpp"), fileName + ".mpp");

            s_Application.FileOpenEx(fileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, PjPoolOpen.pjPromptPool, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
        }

        private static void ResetDemonstrationProject()
        {
            String sName = "Full Monte Demonstration";
            // Yes is the default button; No returns with nothing copied. Otherwise the installed
            // copy overwrites the user's, and any copy failure shows one generic message.
            if (MessageBox.Show("If you or someone else has changed the project called " + sName + " you may want to reset it "
                + "to how it was when the software was installed.  This will make it easier to follow the Guided Tour but will lose "
                + "any changes made unless these were saved under a different name.\n\r\n\r" + "Do you want to reset " + sName + "?",
                "Reset Demonstration Data", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                == DialogResult.No)
            {
                return;
            }
            sName += ".mpp";
            try
            {
                String destDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\Zenvilio\\Full Monte\\";
                Directory.CreateDirectory(destDir);
                string destPath = System.IO.Path.Combine(destDir, sName);
                File.Copy(System.IO.Path.Combine(TopLevelObject.s_sInstallDir, sName), destPath, true);
                MessageBox.Show("A new copy of " + sName + " has been copied to " + destDir + ".");
            }
            catch (System.Exception)
            {
                MessageBox.Show("Full Monte was unable to reset the demonstration project, probably because it is already open.");
            }
        }

        public static void OpenUserGuide()
        {
            TopLevelObject.OpenAdobeDocument("UserGuide");
        }

        public static void OpenGuidedTour()
        {
            TopLevelObject.OpenAdobeDocument("GuidedTour");
        }

        public static void OpenSIUserGuide()
        {
            TopLevelObject.OpenAdobeDocument("Schedule Inspector User Guide");
        }

        /// <summary>
        /// Builds the PDF path in the install folder and asks the system to start it; a failure is
        /// reported along with the path that was tried.
        /// </summary>
        private static void OpenAdobeDocument(string p_sDocName)
        {
            String sFilename = string.Empty;
            try
            {
                ProcessStartInfo startinfo = new ProcessStartInfo();
                startinfo.FileName = System.IO.Path.Combine(TopLevelObject.s_sInstallDir, p_sDocName + ".pdf");
                sFilename = startinfo.FileName;
                System.Diagnostics.Process.Start(startinfo);
            }
            catch (System.Exception e)
            {
                ShowMessage(e.Message, "Open pdf " + sFilename);
            }
        }
        #endregion
    }
}
