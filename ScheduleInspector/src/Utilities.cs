using System;
using System.Security.Cryptography;
using System.Text;

namespace ScheduleInspector
{
  /// <summary>
  /// Helpers for the licence key: the key hash and the base-36 serial number.
  /// </summary>
  public static class Utilities
  {
    const string BASE36_DIGITS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    const int HASH_LENGTH = 16;

    /// <summary>
    /// Hashes a text with SHA-512 and returns the first bytes of the hash as upper-case hex.
    /// </summary>
    /// <param name="p_sText">The text to hash, e.g. the fixed part of a key plus the licensee.</param>
    /// <returns>16 characters, the length of the hash part of both key layouts.</returns>
    public static string Hash512(string p_sText)
    {
      byte[] abHash;
      using (SHA512 sha = SHA512.Create())
      {
        abHash = sha.ComputeHash(Encoding.UTF8.GetBytes(p_sText));
      }

      StringBuilder sbHash = new StringBuilder(HASH_LENGTH);
      for (int i = 0; i < HASH_LENGTH / 2; i++)
      {
        sbHash.Append(abHash[i].ToString("X2"));
      }

      return sbHash.ToString();
    }

    /// <summary>
    /// Reads a number written in base 36 (digits 0-9, then A-Z).
    /// </summary>
    /// <param name="p_sText">The digits, e.g. the serial number "0000" of a key.</param>
    /// <returns>The value; "0000" gives 0.</returns>
    public static int FromBase36(string p_sText)
    {
      int nValue = 0;
      foreach (char c in p_sText)
      {
        int nDigit = BASE36_DIGITS.IndexOf(c);
        if (nDigit < 0)
          throw new FormatException("'" + c + "' is not a base-36 digit.");

        nValue = checked(nValue * 36 + nDigit);
      }

      return nValue;
    }
  }
}
