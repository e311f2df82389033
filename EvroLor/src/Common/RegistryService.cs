/*
 * Reads and writes settings in the Windows registry and finds installation data of related
 * products. The culture name is stored as the Culture value under the current user's suite key:
 * writeCulture stores the current thread culture, and getCultureName reads it back, creating the
 * key with a default when it is missing. The install lookups open the local machine hive through
 * GetBaseRegistryKey, build a subkey path with GetOSVersionDependentPath and read a Version or
 * Path value. All of them except getUM4StartPath log the stack trace on failure and return a
 * marker string or null.
 */
using System;
using Microsoft.Win32;
using System.Data;
using System.Threading;
using System.Windows;
using System.Reflection;
using log4net;

namespace Evrolor.Common
{
	public class RegistryService
	{
		const string root = "HKEY_CURRENT_USER";
		const string subkey = @"SOFTWARE\EvroLor\EvroLorSuite";
		/// <summary>
		/// Registry.GetValue and SetValue need the full key name starting with the hive, so this
		/// repeats root and subkey in one string.
		/// </summary>
		const string keyName = @"HKEY_CURRENT_USER\SOFTWARE\EvroLor\EvroLorSuite";

    const string machine = "HKEY_LOCAL_MACHINE";
    const string subkey_suite = @"SOFTWARE\EvroLor Solutions";

    const string subkey_um4 = @"EvroLor UrlaubsManager 4";

    public static Microsoft.Win32.RegistryKey GetBaseRegistryKey(RegistryHive hive)
    {

      Microsoft.Win32.RegistryKey key;
      // On a 64-bit system the 64-bit view is opened explicitly, so the lookups see the native
      // keys even from a 32-bit process.
      if (Environment.Is64BitOperatingSystem)
      {
        key = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64);
      }
      else
      {
        key = RegistryKey.OpenBaseKey(hive, RegistryView.Registry32);
      }
      return key;

    }

    public static string GetOSVersionDependentPath()
    {
      String wow6432Node = "";
      var os = Environment.OSVersion;
      // Returns "Wow6432Node" only when Major is 6 and Minor is 1 (Windows 7), and an empty string
      // otherwise. The result goes between SOFTWARE and the vendor key in the lookups below.
      if (os.Version.Major == 6 &&  os.Version.Minor == 1)
      {
        wow6432Node = "Wow6432Node";
      }
      return wow6432Node;
    }

    public static void writeCulture()
    {
      System.Globalization.CultureInfo currCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
      Registry.SetValue(RegistryService.keyName, "Culture", currCulture.Name);
    }

    public static String getCultureName(String standardwert)
    {
      if (standardwert == null)
      {
        standardwert = "de-DE";
      }
      // Registry.GetValue returns the default when the key exists but has no Culture value, and
      // null only when the key itself does not exist; in that case the key is created holding the
      // default.
      String cultureName = (String)Registry.GetValue(RegistryService.keyName, "Culture", standardwert);
      if (cultureName == null)
      {
        Registry.SetValue(RegistryService.keyName, "Culture", standardwert);
        cultureName = standardwert;
      }
      return cultureName;
    }

    public static String getCultureName()
    {
      return getCultureName(null);
    }

    public static String getUM4Version()
    {
      string version = "0.0";
      try
      {
        using RegistryKey rbase_machine = GetBaseRegistryKey(RegistryHive.LocalMachine);
        using RegistryKey key = rbase_machine.OpenSubKey(@"SOFTWARE\\" + RegistryService.GetOSVersionDependentPath() + @"\EvroLor Solutions\EvroLor UrlaubsManager 4");
        version = key.GetValue("Version").ToString();
      }
      catch (Exception e)
      {
        Log.Error(e.StackTrace);
        // Any failure, such as a missing key or Version value, yields the string 0.ex instead of a
        // version number.
        version = "0.ex";
      }

      return version;
   }
    public static String GetWawiInstallPath()
    {
      try
      {
        using RegistryKey rbase_machine = GetBaseRegistryKey(RegistryHive.LocalMachine); ;
        // This path is under Evrolor\Warenwirtschaft, not under EvroLor Solutions. On failure the
        // method returns null.
        using RegistryKey keyWWS = rbase_machine.OpenSubKey(@"SOFTWARE\\" + RegistryService.GetOSVersionDependentPath() + @"\Evrolor\Warenwirtschaft");
        return keyWWS.GetValue("Path").ToString();
      }
      catch (Exception e)
      {
        Log.Error(e.StackTrace);

        return null;
      }
    }

    public static String getUM4StartPath()
    {
      using RegistryKey rbase_machine = GetBaseRegistryKey(RegistryHive.LocalMachine);
      using RegistryKey key = rbase_machine.OpenSubKey(@"SOFTWARE\\" + RegistryService.GetOSVersionDependentPath() + @"\EvroLor Solutions\EvroLor UrlaubsManager 4");
      return key.GetValue("Path").ToString();
  }

    public static String GetZEInstallPath()
    {
      try
      {
        using RegistryKey rbase_machine = GetBaseRegistryKey(RegistryHive.LocalMachine); ;
        using RegistryKey keyZE = rbase_machine.OpenSubKey(@"SOFTWARE\\" + RegistryService.GetOSVersionDependentPath() + @"\EvroLor Solutions\EvroLor Zeiterfassung");
        return keyZE.GetValue("Path").ToString();
      }
      catch (Exception e)
      {
        Log.Error(e.StackTrace);
        Log.Error("Zeiterfassung nicht installiert !!!");
        return null;
      }
    }

    private static readonly ILog Log =
      LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
  }
}
