/*
 * Validates, stores and reports single-user license keys, keeping them as registry values under a
 * per-user subkey with machine-wide fallbacks. CheckLicenseKey and CheckSingleUserLicense(char)
 * read the stored key, creating and saving a 14-day trial key on first run.
 * CheckSingleUserTypeDLicense verifies a key's hash against its licensee and decodes the serial,
 * expiry day, version and feature bits. Results live in instance fields and in shared statics:
 * ThisAddIn.m_nSerial marks validity (negative means no key), TopLevelObject holds the feature
 * flags, and s_bRestricted marks restricted mode. RegisterLicense checks a key from a dialog on a
 * fresh instance and writes it only when it passes, while GetLicenseInformation re-reads the key
 * to build user-facing text.
 */
using System;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Reflection;
using EvvoLix;

namespace ScheduleInspector
{
  public class LicenseKey
  {
    /// <summary>
    /// Detailed outcome of a key check. Of the OK values, only OK_MACHINE is returned by the checks
    /// here; callers branch on it to accept, restrict or report the result through GetMessage.
    /// </summary>
    public enum LicenseStatusExt
    {
      OK_MACHINE,
      OK_NAMED_USER,
      OK_CONCURRENT_USER,
      TRIAL,
      COULD_NOT_CREATE,
      KEY_LENGTH,
      KEY_TYPE,
      KEY_MATCH,
      EXPIRED,
      MAC_ERROR,
      LICENSEE_ERROR,
      UNKNOWN_ERROR,
      REMOVE_LICENSE_KEY,
      KEY_VERSION
    };

    /// <summary>
    /// Coarse state that GetLicenseStatus derives from the fields a successful check fills in.
    /// </summary>
    public enum LicenseStatus
    {
      INVALID,
      EXPIRED,
      UNEXPIRED,
      FOREVER
    };

    /// <summary>
    /// The same subkey path is used under the per-user hive and under both machine-wide registry
    /// views.
    /// </summary>
    public static string s_sRegistrySubKey = "Software\\Zenvilio\\Schedule Inspector\\MSP";

    const long TICKS_PER_DAY = 864000000000; // DateTime.Ticks / TICKS_PER_DAY => days since 1/1/0001.
    const int DAY_OFFSET = 735000;           // Encoded day counts are relative to this day number

    /// <summary>
    /// Holds -1 until a check or trial creation succeeds, then 1; GetUserCountString turns 1 into
    /// "single".
    /// </summary>
    public int m_nUserCount;
    /// <summary>
    /// Decoded from key characters 8-11. Until a check sets it, it keeps the default DateTime,
    /// which compares as earlier than now.
    /// </summary>
    private DateTime m_dtExpiry;
    /// <summary>
    /// Stored without dashes. It holds "None" before any key is accepted, and AddDashes maps that
    /// to an empty string.
    /// </summary>
    private string m_sKey;
    private string m_sLicensee;

    /// <summary>
    /// The second character of a type D key must equal this, so another product code's key is
    /// rejected with KEY_TYPE.
    /// </summary>
    public char m_cProductCode;

    /// <summary>
    /// Shared by all instances. CheckLicenseKey sets it for an expired key, and RegisterLicense
    /// clears it after a successful register or remove.
    /// </summary>
    public static bool s_bRestricted = false;

    /// <summary>
    /// Resets the shared ThisAddIn.m_nSerial to -1, so constructing any instance makes GetIsValid
    /// false everywhere until a check sets the serial again.
    /// </summary>
    public LicenseKey(char p_cProductCode)
    {
      m_cProductCode = p_cProductCode;
      ThisAddIn.m_nSerial = -1;
      m_nUserCount = -1;
      m_sKey = "None";
    }

    /// <summary>
    /// Recognises database keys only by a leading E or C; the single-user checks dispatch only on
    /// D.
    /// </summary>
    public bool IsDatabaseLicense()
    {
      if (m_sKey.StartsWith("E") || m_sKey.StartsWith("C"))
        return true;

      return false;
    }

    /// <summary>
    /// Looks for the key in a fixed order. It uses the per-user value unless that is missing, empty
    /// or has "0000" at characters 4-7; then it tries the 32-bit and 64-bit machine-wide views;
    /// then it falls back to the per-user value. A trial is created only when the per-user value is
    /// not a string at all. p_cProduct is used only for that trial, while validation compares
    /// against m_cProductCode.
    /// </summary>
    public LicenseKey.LicenseStatusExt CheckSingleUserLicense(char p_cProduct)
    {
      RegistryKey rkUser = Microsoft.Win32.Registry.CurrentUser;
      if (rkUser != null)
      {
        // CreateSubKey creates the subkey if it is absent, so a first run has a writable place for
        // the trial key.
        RegistryKey rkProgram = rkUser.CreateSubKey(s_sRegistrySubKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
        if (rkProgram != null)
        {
          object oKey = rkProgram.GetValue("LicenseKey");
          // A trial key has "0000" at characters 4-7 (its serial), so it takes this branch too.
          // With no machine-wide key present, it falls through to the per-user check below.
          if (!(oKey is string) || oKey.ToString().Length == 0 || oKey.ToString().Substring(4, 4) == "0000")
          {
            // Key is empty or a "provider key" with no user information. Try to get a key from HKLM
            RegistryKey rkModuleCommon = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            RegistryKey rkProgram32 = rkModuleCommon.OpenSubKey(s_sRegistrySubKey, false);

            if (rkProgram32 != null)
            {
              object oKey32 = rkProgram32.GetValue("Licensekey");

              if (oKey32 is string && oKey32.ToString().Length > 0)
              {
                string sKey = (string)oKey32;
                // Strips dashes so the type D length check sees exactly 28 or 32 characters.
                sKey = sKey.Replace("-", "");

                object oLicensee = rkProgram32.GetValue("Licensee");
                if(oLicensee is string)
                  return CheckSingleUserLicense(sKey, (string)oLicensee);

                return CheckSingleUserLicense(sKey, null);
              }
            }

            // Reached when the 32-bit view has no usable key; the same lookup is repeated in the
            // 64-bit view.
            RegistryKey rkProgram64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
              .OpenSubKey(s_sRegistrySubKey, false);

            if (rkProgram64 != null)
            {
              object oKey64 = rkProgram64.GetValue("Licensekey");

              if (oKey64 is string && oKey64.ToString().Length > 0)
              {
                string sKey = (string)oKey64;
                sKey = sKey.Replace("-", "");

                object oLicensee = rkProgram64.GetValue("Licensee");
                if(oLicensee is string)
                  return CheckSingleUserLicense(sKey, (string)oLicensee);

                return CheckSingleUserLicense(sKey, null);
              }
            }

            // An empty or "0000" per-user key skips trial creation and is validated below. An
            // empty value, as written by RemoveSingleUserLicense, ends as KEY_LENGTH.
            if(!(oKey is string))
            {
              if(!CreateTrialLicense(p_cProduct))
                return LicenseKey.LicenseStatusExt.COULD_NOT_CREATE;

              // CreateTrialLicense has already filled the fields and feature flags, so no further
              // check runs.
              return LicenseKey.LicenseStatusExt.OK_MACHINE;// User is allowed 14 days past install.
            }
          }

          // A missing licensee value passes null, which a type D key rejects as LICENSEE_ERROR.
          object oLicensee2 = rkProgram.GetValue("Licensee");
          if (oLicensee2 is string)
            return CheckSingleUserLicense((string)oKey, (string)oLicensee2);

          return CheckSingleUserLicense((string)oKey, null);
        }
      }

      // Returned only when the per-user hive or subkey cannot be obtained.
      return LicenseKey.LicenseStatusExt.UNKNOWN_ERROR;
    }

    /// <summary>
    /// Uses OpenSubKey, so it returns false rather than creating the subkey when it is absent. A
    /// null licensee leaves any previously stored licensee in place.
    /// </summary>
    public static bool RegisterSingleUserLicense(string p_sKey, string p_sLicensee)
    {
      RegistryKey rkUser = Microsoft.Win32.Registry.CurrentUser;
      if (rkUser != null)
      {
        RegistryKey rkProgram = rkUser.OpenSubKey(s_sRegistrySubKey, true);
        if (rkProgram != null)
        {
          string sKey = p_sKey.Replace("-", "");
          rkProgram.SetValue("LicenseKey", sKey);
          if (p_sLicensee != null)
            rkProgram.SetValue("Licensee", p_sLicensee);
          return true;
        } // if(rkProgram)
      } // if(rkUser) 

      return false;
    }

    public string GetLicenseKey()
    {
      return m_sKey;
    }

    public string GetLicenseKeyWithDashes()
    {
      return AddDashes(m_sKey);
    }

    /// <summary>
    /// Groups characters in fours from the right, so a short remainder leads. A 28-character key
    /// gives seven groups of 4; a 30-character key gives 2 characters followed by seven groups of
    /// 4.
    /// </summary>
    public static string AddDashes(string p_sKey)
    {
      if (string.IsNullOrEmpty(p_sKey) || p_sKey == "None")
        return string.Empty;

      int nFirst = p_sKey.Length % 4;
      if (nFirst == 0)
        nFirst = 4;

      if (p_sKey.Length < nFirst)
        return p_sKey;

      string sInsert = p_sKey.Substring(0, nFirst);
      for (int i = nFirst; i <= (p_sKey.Length - 4); i += 4)
      {
        sInsert = sInsert + "-" + p_sKey.Substring(i, 4);
      }

      return sInsert;
    }

    /// <summary>
    /// Order matters: an invalid serial wins over the perpetual date, and the perpetual date is
    /// tested before expiry.
    /// </summary>
    public LicenseStatus GetLicenseStatus()
    {
      if (!GetIsValid())
        return LicenseStatus.INVALID;

      if (GetIsForever())
        return LicenseStatus.FOREVER;

      if (GetIsExpired())
        return LicenseStatus.EXPIRED;

      return LicenseStatus.UNEXPIRED;
    }

    public DateTime GetExpiryDate()
    {
      return m_dtExpiry;
    }

    public string GetExpiryDateString()
    {
      return m_dtExpiry.ToShortDateString();
    }

    public bool GetIsForever()
    {
      // A fixed sentinel date meaning perpetual. The comparison is exact, and DecodeDate always
      // yields midnight, so the encoded day must land exactly on it.
      return m_dtExpiry == new DateTime(2190, 12, 31);  // don't like using magic numbers
    }

    public bool GetIsExpired()
    {
      return m_dtExpiry < DateTime.Now;
    }

    /// <summary>
    /// p_bTemporary is true only for a valid key that is neither perpetual nor expired. Unlike
    /// GetLicenseStatus, this tests for perpetual before validity.
    /// </summary>
    public string GetExpiryString(out bool p_bTemporary)
    {
      p_bTemporary = false;

      if (GetIsForever())
        return "a perpetual";

      if (!GetIsValid())
        return "an invalid";

      if (GetIsExpired())
        return "an expired";

      p_bTemporary = true;
      return "a temporary";
    }

    public int GetUserCount()
    {
      return m_nUserCount;
    }

    public string GetUserCountString()
    {
      if (m_nUserCount == 1)
        return "single";

      return m_nUserCount.ToString();
    }

    public int GetSerialNumber()
    {
      // The serial is a shared static, not an instance field, so it reflects the most recent check
      // by any instance.
      return ThisAddIn.m_nSerial;
    }

    public string GetSerialNumberString()
    {
      return ThisAddIn.m_nSerial.ToString();
    }

    public string GetLicenseeString()
    {
      if (string.IsNullOrEmpty(m_sLicensee))
        return "unknown.";

      // Wraps the licensee in quotes and ends with a period, for use inside a sentence.
      return "\"" + m_sLicensee + "\".";
    }

    public bool GetIsValid()
    {
      // Zero (the trial serial) counts as valid; only the -1 set by the constructor means no key.
      return ThisAddIn.m_nSerial >= 0;
    }

    private LicenseStatusExt CheckMultiUserLicense(string p_sKey)
    {
      if (p_sKey.Length < 1)
        return LicenseStatusExt.KEY_LENGTH;

      char cType = p_sKey[0];

      return LicenseStatusExt.KEY_TYPE;
    }

    /// <summary>
    /// Takes the key as typed. "remove" in any letter case requests removal and is answered before
    /// dashes are stripped. Only a first character of D is validated; any other returns KEY_TYPE.
    /// </summary>
    public LicenseStatusExt CheckSingleUserLicense(string p_sKey, string p_sLicensee)
    {
      if (p_sKey == null)
        return LicenseStatusExt.KEY_LENGTH;

      if (p_sKey.ToUpper() == "REMOVE")
        return LicenseStatusExt.REMOVE_LICENSE_KEY;

      string sKey = p_sKey.Replace("-", "");

      if (sKey.Length < 1)
        return LicenseStatusExt.KEY_LENGTH;

      char cType = sKey[0];

      switch (cType)
      {
        case 'D':
          return CheckSingleUserTypeDLicense(sKey, p_sLicensee, m_cProductCode);
        default:
          return LicenseStatusExt.KEY_TYPE;
      }
    }

    // Single User Keys
    private LicenseStatusExt CheckSingleUserTypeDLicense(string p_sKey, string p_sLicensee, char p_cProductCode)
    {
      // Reads the key by character index: 0 is D, 1 the product code, 4-7 the base-36 serial and
      // 8-11 the hex expiry day. A 32-character key adds the version at 12-13 and feature bits at
      // 14-15. The rest of the key after the first 12 or 16 characters (16 characters either way)
      // must equal Utilities.Hash512 of those leading characters plus the space-free licensee. Any
      // exception is shown and returned as UNKNOWN_ERROR.
      try
      {
        if (p_sKey == null || (p_sKey.Length != 28 && p_sKey.Length != 32))
          return LicenseStatusExt.KEY_LENGTH;

        if (string.IsNullOrEmpty(p_sLicensee))
          return LicenseStatusExt.LICENSEE_ERROR;

        // Removes spaces before hashing, so "A B" and "AB" validate the same key; a licensee made
        // only of spaces is rejected.
        string sLicensee = p_sLicensee.Replace(" ", "");
        if (string.IsNullOrEmpty(sLicensee))
          return LicenseStatusExt.LICENSEE_ERROR;

        if (p_sKey[0] != 'D' || p_sKey[1] != p_cProductCode)
          return LicenseStatusExt.KEY_TYPE;

        string sKeyVar1 = string.Empty;
        string sKeyVar2 = string.Empty;

        // Takes the assembly version's digits with dots removed and keeps the first two, so a 2.3
        // build gives "23".
        string sProductVersionMajor = Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".", "").Substring(0, 2);

        string sKeyProductVersionMajor = string.Empty;
        string sKeyUpdateCycleMajor = string.Empty;
        if (p_sKey.Length == 28)
        {
          sKeyVar1 = p_sKey.Substring(0, 12);
          sKeyVar2 = p_sKey.Substring(12);
        }
        else
        {
          sKeyVar1 = p_sKey.Substring(0, 16);
          sKeyVar2 = p_sKey.Substring(16);
          sKeyProductVersionMajor = p_sKey.Substring(12, 2);
          sKeyUpdateCycleMajor = p_sKey.Substring(14, 2);
        }

        // Runs before any field is set, so a hash mismatch leaves the previous serial and fields
        // untouched.
        if (sKeyVar2 != Utilities.Hash512(sKeyVar1 + sLicensee))
          return LicenseStatusExt.LICENSEE_ERROR;

        string sKeyProductCode = p_sKey.Substring(4, 4);
        string sKeyProductCord = p_sKey.Substring(8, 4);

        // Sets the serial, user count, licensee and key before the version and expiry checks, so
        // KEY_VERSION and EXPIRED results still leave a valid serial. GetMessage and
        // CheckLicenseKey's restricted mode rely on this.
        ThisAddIn.m_nSerial = Utilities.FromBase36(sKeyProductCode);
        m_nUserCount = 1;
        m_sLicensee = p_sLicensee;
        m_sKey = p_sKey;

        if (p_sKey.Length == 32)
        {
          // Compares the two digits as integers: key "21" against build "23" gives KEY_VERSION,
          // while an equal or higher key passes. Non-digits throw and end as UNKNOWN_ERROR.
          if(int.Parse(sKeyProductVersionMajor) < int.Parse(sProductVersionMajor))
            return LicenseStatusExt.KEY_VERSION;

          // Parses the field as decimal, and its low three bits enable features 1 to 3: "05" is 5,
          // which turns on features 1 and 3.
          byte nBits = (byte) int.Parse(sKeyUpdateCycleMajor);
          EvvoLix.TopLevelObject.m_bFeature0 = true;
          EvvoLix.TopLevelObject.m_bFeature1 = (nBits & 1) == 1;
          EvvoLix.TopLevelObject.m_bFeature2 = (nBits & 2) == 2;
          EvvoLix.TopLevelObject.m_bFeature3 = (nBits & 4) == 4;
        }
        else
        {
          // A 28-character key carries no version or feature bits, so every feature flag is turned
          // off.
          EvvoLix.TopLevelObject.m_bFeature0 = false;
          EvvoLix.TopLevelObject.m_bFeature1 = false;
          EvvoLix.TopLevelObject.m_bFeature2 = false;
          EvvoLix.TopLevelObject.m_bFeature3 = false;
        }

        // A day outside the decodable range becomes the minimum DateTime and therefore reports
        // EXPIRED.
        m_dtExpiry = DecodeDate(sKeyProductCord);
        if (m_dtExpiry < DateTime.Now)
          return LicenseStatusExt.EXPIRED;

        return LicenseStatusExt.OK_MACHINE;
      }
      catch (Exception e)
      {
        EvvoLix.TopLevelObject.ShowMessage(e.Message, "CheckSingleUserTypeGLicense");
        return LicenseStatusExt.UNKNOWN_ERROR;
      }
    } // LicenseStatus CheckSingleUserLicense(string p_sKey)

    // This function checks to see if the license is valid, and if it is, 
    // stores the information in memory for later use

    public LicenseStatusExt CheckLicense(string p_sKey)
    {
      // Dispatches on the first character after dashes are removed. Only a D key prompts for a
      // licensee, and cancelling that dialog returns LICENSEE_ERROR without checking the key.
      string sKey = p_sKey.Replace("-", "");
      if (string.IsNullOrEmpty(sKey))
        return LicenseStatusExt.KEY_LENGTH;

      char cType = sKey[0];
      switch ((char)cType)
      {
        case 'A':
        case 'B':
          // no licensee needed - ignored
          return CheckSingleUserLicense(sKey, null);
        case 'D':
          {
            Licensee dlgLicensee = new Licensee();
            if (dlgLicensee.ShowDialog() != DialogResult.OK)
              return LicenseStatusExt.LICENSEE_ERROR;

            return CheckSingleUserLicense(sKey, dlgLicensee.m_sLicensee);
          }
        default:
          return LicenseStatusExt.KEY_TYPE;
      }
    }

    /// <summary>
    /// Validates on a separate instance with product code 'S', leaving this instance's fields
    /// alone, though that constructor resets the shared serial to -1 first. Only OK_MACHINE and the
    /// remove command touch the registry; any other result, including EXPIRED, shows its message
    /// and returns false.
    /// </summary>
    public bool RegisterLicense()
    {
      MSPLicense dlgSingleUserNamed = new MSPLicense();
      if (dlgSingleUserNamed.ShowDialog() == DialogResult.OK)
      {
        LicenseKey tmpLicense = new LicenseKey('S');
        LicenseKey.LicenseStatusExt ret = tmpLicense.CheckSingleUserLicense(dlgSingleUserNamed.m_sKey, dlgSingleUserNamed.m_sLicensee);
        switch (ret)
        {
          case LicenseKey.LicenseStatusExt.OK_MACHINE:
            // The raw key was checked as typed; dashes are stripped again when it is written.
            RegisterSingleUserLicense(dlgSingleUserNamed.m_sKey, dlgSingleUserNamed.m_sLicensee);
            s_bRestricted = false;
            return true;
          case LicenseStatusExt.REMOVE_LICENSE_KEY:
            RemoveSingleUserLicense(dlgSingleUserNamed.m_sKey);
            s_bRestricted = false;
            return true;
          default:
            System.Windows.Forms.MessageBox.Show(GetMessage(ret));
            return false;
        }
      } // if(MSPLicense.ShowDialog())
      return false;
    }

    /// <summary>
    /// Writes an empty value instead of deleting it. The next CheckSingleUserLicense(char) then
    /// finds a string, skips trial creation and returns KEY_LENGTH unless a machine-wide key
    /// exists.
    /// </summary>
    public static bool RemoveSingleUserLicense(string p_sKey)
    {
      RegistryKey rkUser = Microsoft.Win32.Registry.CurrentUser;
      if (rkUser != null)
      {
        RegistryKey rkProgram = rkUser.OpenSubKey(s_sRegistrySubKey, true);
        if (rkProgram != null)
        {
          rkProgram.SetValue("LicenseKey", "");
          return true;
        } // if(rkProgram)
      } // if(rkUser) 

      return false;
    }

    /// <summary>
    /// Treats four hex digits as a day count added to DAY_OFFSET: "0010" is 16, giving day 735016
    /// at midnight. Non-hex input throws FormatException.
    /// </summary>
    static private DateTime DecodeDate(string p_s)
    {
      long val;
      long tmp = Convert.ToInt32(p_s, 16);
      // Values outside 0 to 0x10000 map to tick 0, the minimum DateTime, which is always in the
      // past.
      if (tmp < 0L || tmp > 0x10000)
        val = 0;
      else
        val = (tmp + DAY_OFFSET) * TICKS_PER_DAY;

      return new DateTime(val);
    }

    /// <summary>
    /// Inverse of DecodeDate, dropping the time of day: day number 735100 gives 100, written as
    /// "0064". Out-of-range dates give "??", which is only two characters.
    /// </summary>
    static private string EncodeDate(DateTime p_dt)
    {
      int days = (int)(p_dt.Ticks / TICKS_PER_DAY - DAY_OFFSET);
      if (days < 0 || days > 0x10000)
        return "??";

      return days.ToString("X4");
    }

    /// <summary>
    /// Builds a 32-character type D key signed for licensee "trial", with serial "0000" and expiry
    /// 14 days ahead. It stores the key and licensee per user and fills the fields and shared
    /// serial as a passing check would. It returns false, changing nothing, only when the registry
    /// location cannot be obtained.
    /// </summary>
    public bool CreateTrialLicense(char p_cProduct)
    {
      string sMachineID = "0000";                  // Four nibble MachineID
      string sLicensee = "trial";                  // Trial licensee is "trial"
      DateTime dtExpiry = DateTime.Now.AddDays(14);  // Trial license expires in 14 days
      string sExpiryCode = EncodeDate(dtExpiry);   // Nibbles 8-11 is the (encoded) expiry date
      // Computes the same two digits as CheckSingleUserTypeDLicense, so the trial key passes the
      // version check in this build.
      string sMajorVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".", "").Substring(0, 2);
      // Read back later as the feature-bit field: 63 has its low three bits set, so rechecking
      // this key enables every feature, matching the flags set below.
      string sDotNetMajorVersion = "63";

      // Adds up to 1 + 1 + 2 + 4 + 4 + 2 + 2 = 16 characters, the signed part of a 32-character
      // key.
      string sKeyVar1 = "D" + p_cProduct + "01" +  // Var1 = "D" + product + "01" + MachineID + Expiry Code + versions
          sMachineID + sExpiryCode + sMajorVersion + sDotNetMajorVersion;

      string sKeyVar2 = Utilities.Hash512(sKeyVar1 + sLicensee);

      string sKey = sKeyVar1 + sKeyVar2; // Key = Var1 + Var2

      RegistryKey rkUser = Microsoft.Win32.Registry.CurrentUser;
      if (rkUser == null)
        return false;

      RegistryKey rkProgram = rkUser.CreateSubKey(s_sRegistrySubKey,
          RegistryKeyPermissionCheck.ReadWriteSubTree);

      if (rkProgram == null)
        return false;

      m_nUserCount = 1; // one named user
      ThisAddIn.m_nSerial = 0; // serial number zero - trial mode
      m_dtExpiry = dtExpiry;
      m_sLicensee = sLicensee;
      m_sKey = sKey;

      rkProgram.SetValue("LicenseKey", m_sKey);
      rkProgram.SetValue("Licensee", m_sLicensee);

      EvvoLix.TopLevelObject.m_bFeature0 = true;
      EvvoLix.TopLevelObject.m_bFeature1 = true;
      EvvoLix.TopLevelObject.m_bFeature2 = true;
      EvvoLix.TopLevelObject.m_bFeature3 = true;

      return true;
    }

    //Return MAC Address of the Ethernet Interface from the system by using the NetworkInterface Class.
    public static string GetMACAddress()
    {
      // Returns a 12-character adapter address, or an empty string when none qualifies or
      // enumeration throws. An Ethernet or Wi-Fi type is preferred: the first one found is taken,
      // then replaced by any later one that is up, so the last up adapter wins. Otherwise it picks
      // the listed address with the lowest dGroup count total, keeping the earliest on a tie.
      string sMAC = string.Empty;
      List<string> lMACs = new List<string>();

      try
      {
        Dictionary<string, int> dGroup = new Dictionary<string, int>();

        string sElement;
        string sPreferredMAC = null;
        foreach(NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
        {
          sElement = nic.GetPhysicalAddress().ToString();
          // Skips any address that is not 12 characters long, including empty ones, before it can
          // be listed or counted.
          if(sElement.Length != 12) // all these devices are OUI-48. We don't use OUI-64 or OUI-16.
            continue;

          switch(nic.NetworkInterfaceType)
          {
            case (NetworkInterfaceType.Ethernet):
            case (NetworkInterfaceType.Ethernet3Megabit):
            case (NetworkInterfaceType.FastEthernetT):
            case (NetworkInterfaceType.FastEthernetFx):
            case (NetworkInterfaceType.Wireless80211):
            case (NetworkInterfaceType.GigabitEthernet):
              // Take the first matching interface, preferring one that is up
              if(nic.OperationalStatus == OperationalStatus.Up || sPreferredMAC == null)
                sPreferredMAC = sElement;

              break;
          } // switch(nic.NetworkInterfaceType)

          // Stores all valid interfaces in a list
          lMACs.Add(sElement);

          // Count how often each part of the address occurs across all interfaces
          string[] pair = sElement.Split(':');

          int nCount;
          for(int i = 0; i < pair.Length; ++i)
          {
            if(dGroup.TryGetValue(pair[i], out nCount))
              dGroup[pair[i]] = ++nCount;
            else
              dGroup.Add(pair[i], 1);
          }
        }

        // If we found a suitable interface, return it

        if (sPreferredMAC != null)
          return sPreferredMAC;

        // No suitable interface: pick the address with the lowest score

        string sAddrTest;
        int nElementCount;
        // Starting at int.MaxValue means the first address always becomes the best; a later one
        // replaces it only with a strictly lower score.
        int nBestScore = int.MaxValue;

        foreach(string s in lMACs)
        {
          sAddrTest = s;
          nElementCount = 0;
          string[] pair = sAddrTest.Split(':');
          for(int i = 0; i < pair.Length; ++i)
          {
            nElementCount += dGroup[pair[i]];
          }

          if(nElementCount < nBestScore)
          {
            nBestScore = nElementCount;
            sMAC = sAddrTest;
          }
        }
      }  // try
      catch(Exception)
      {
      } // catch

      return sMAC;
    } // public static string GetMACAddress()

    /// <summary>
    /// Checks the stored key for product 'S' at load time. An expired key still lets loading
    /// proceed but sets s_bRestricted, while any other failure, including KEY_VERSION, shows a
    /// message and returns false.
    /// </summary>
    public static bool CheckLicenseKey()
    {
      LicenseKey license = new LicenseKey('S');
      LicenseKey.LicenseStatusExt ret = license.CheckSingleUserLicense('S');
      switch (ret)
      {
        case LicenseKey.LicenseStatusExt.OK_MACHINE:
          return true;
        case LicenseKey.LicenseStatusExt.EXPIRED:
          s_bRestricted = true;  // This app won't load with restrictions on...so turn them on before loading....
          return true;
        default:
          System.Windows.Forms.MessageBox.Show(GetMessage(ret));
          return false;
      }
    }

    /// <summary>
    /// Statuses without a case, such as UNKNOWN_ERROR, REMOVE_LICENSE_KEY and the OK values, fall
    /// through to the generic text. The KEY_VERSION text reads the shared serial, which the failing
    /// check has already set.
    /// </summary>
    public static string GetMessage(LicenseKey.LicenseStatusExt p_e)
    {
      switch (p_e)
      {
        case LicenseKey.LicenseStatusExt.KEY_LENGTH:
        case LicenseKey.LicenseStatusExt.KEY_MATCH: return "  License is invalid.";
        case LicenseKey.LicenseStatusExt.KEY_TYPE: return "  License is missing or invalid.";
        case LicenseKey.LicenseStatusExt.EXPIRED: return "  License has expired.";
        case LicenseKey.LicenseStatusExt.MAC_ERROR: return "  License does not match this machine.";
        case LicenseKey.LicenseStatusExt.LICENSEE_ERROR: return "  Invalid licensee.";
        case LicenseKey.LicenseStatusExt.COULD_NOT_CREATE: return "  Could not create trial license.";
        case LicenseKey.LicenseStatusExt.KEY_VERSION: return "Your license key is not valid for this version of the software.\r\n\r\nPlease contact Fabrikam referencing Serial Number " + ThisAddIn.m_nSerial.ToString();
      }
      return "  Unknown error.";
    }

    /// <summary>
    /// The initial "HKCU" is replaced by the out value. A null or empty key gives the unlicensed
    /// text without validating anything.
    /// </summary>
    public string GetLicenseInformation()
    {
      string sLicensee;
      string sRegKeyDescriptor = "HKCU";
      string sKey = GetSingleUserLicenseKey(out sLicensee, out sRegKeyDescriptor);

      if (!string.IsNullOrEmpty(sKey))
        return TypeDLicenseInformation(sKey, sLicensee, sRegKeyDescriptor);

      return "Product is unlicensed.";
    }

    /// <summary>
    /// Follows the same search order as CheckSingleUserLicense(char) but never creates a trial: it
    /// returns null when the per-user value is missing or empty and no machine-wide key exists.
    /// sRegKeySource names the source (HKCU, HKLM32 or HKLM64), and the returned key has its dashes
    /// removed.
    /// </summary>
    public static string GetSingleUserLicenseKey(out string p_sLicensee, out string sRegKeySource)
    {
      p_sLicensee = null;
      sRegKeySource = "HKCU";
      RegistryKey rkUser = Microsoft.Win32.Registry.CurrentUser;

      if (rkUser == null)
        return null;

      // CreateSubKey creates the per-user subkey if it is absent, so even this read may write to
      // the registry.
      RegistryKey rkProgram = rkUser.CreateSubKey(s_sRegistrySubKey, RegistryKeyPermissionCheck.ReadWriteSubTree);

      if (rkProgram == null)
        return null;

      object oKey = rkProgram.GetValue("LicenseKey");

      if (!(oKey is string) || oKey.ToString().Length == 0 || oKey.ToString().Substring(4, 4) == "0000") // "0000" is the machine code in the provider key
      {
        RegistryKey rkModuleCommon = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
        RegistryKey rkProgram32 = rkModuleCommon.OpenSubKey(s_sRegistrySubKey, false);

        if (rkProgram32 != null)
        {
          object oKey32 = rkProgram32.GetValue("Licensekey");

          if (oKey32 is string && oKey32.ToString().Length > 0)
          {
            string sKey = ((string)oKey32).Replace("-", "");

            object oLicensee32 = rkProgram32.GetValue("Licensee");
            if (oLicensee32 is string)
              p_sLicensee = (string)oLicensee32;

            sRegKeySource = "HKLM32";

            return sKey;
          }
        }

        RegistryKey rkProgram64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
            .OpenSubKey(s_sRegistrySubKey, false);

        if (rkProgram64 != null)
        {
          object oKey64 = rkProgram64.GetValue("Licensekey");

          if (oKey64 is string && oKey64.ToString().Length > 0)
          {
            string sKey = ((string)oKey64).Replace("-", "");

            object oLicensee64 = rkProgram64.GetValue("Licensee");
            if (oLicensee64 is string)
              p_sLicensee = (string)oLicensee64;

            sRegKeySource = "HKLM64";

            return sKey;
          }
        }

        // A non-empty "0000" per-user key passes this test and is returned below with the per-user
        // licensee.
        if (!(oKey is string) || (string)oKey == "")
          return null;  
      }

      object oLicensee = rkProgram.GetValue("Licensee");
      if (oLicensee is string)
        p_sLicensee = (string)oLicensee;

      return oKey.ToString().Replace("-", "");
    }

    /// <summary>
    /// Re-runs the type D check only for the fields it sets, ignoring its return value. Serial "0"
    /// marks the trial key, which reads as TRIAL while unexpired and as ACADEMIC mode once expired.
    /// </summary>
    private string TypeDLicenseInformation(string p_sKey, string p_sLicensee, string sRegKeySource)
    {
      CheckSingleUserTypeDLicense(p_sKey, p_sLicensee, m_cProductCode);
      bool bTemporary;
      string sRet = GetSerialNumberString();
      string sVerb = GetExpiryString(out bTemporary);

      if (sRet == "0") // Serial Number zero - trial mode
      {
        if (bTemporary)
        {
          sRet = "No License Key has been entered. This software is in TRIAL mode.";
          sRet += "\r\nThe trial period will end on " + GetExpiryDateString();
        }
        else // Serial Number zero, and the trial has expired
        {
          sRet = "No license has been entered and the trial period has expired.";
          sRet += "\r\nThis software is in ACADEMIC mode, limited to 100 tasks";
        }
      } // if(nSerial == 0)
      else
      {
        sRet = "Your Serial Number is " + GetSerialNumberString();
        sRet += "\r\nLicensee is " + GetLicenseeString();
        if (bTemporary)
          sRet += "\r\nThis license will expire on " + GetExpiryDateString();
        else
          sRet = sRet + "\r\nThis is a " + sVerb + " machine license.";

        // Only 28-character keys get this note, since only that format lacks version and feature
        // bits.
        if (p_sKey.Length == 28) 
          sRet += "\r\nThe installed license key is for versions 2.1 through 2.3. Some features of this newer version will not be available until an updated license key is registered.";
      }

      // Adds the source line only for machine-wide keys; a per-user key ends with a line break
      // instead.
      if(sRegKeySource != "HKCU")
        sRet += "\r\n\r\nLicense Source is " + sRegKeySource;
      else
        sRet += "\r\n";

      return sRet;
    }
  }// class LicenseKey
}
