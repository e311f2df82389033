/*
 * Reads an install path from the local machine registry and manages one named value under the
 * current user's Run key, which controls autostart. Add, delete and check all work on that same
 * Run key.
 */
using System;
using Microsoft.Win32;

namespace Evrolor.Common
{
    public static class RegistryUtil
    {
        public static string GetWawiInstallPath()
        {
            // This is the full key path with its hive, which is the form Registry.GetValue
            // expects.
            string SUBKEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\Evrolor\Warenwirtschaft"; 
            string installPath = null;
            try
            {
                // GetValue returns null when the key or the value is missing. Any exception,
                // including a failed cast of a non-string value, is swallowed, so the caller then
                // gets null.
                if (Microsoft.Win32.Registry.GetValue(SUBKEY, "Path", null) != null)
                {
                    installPath = (string)Registry.GetValue(SUBKEY, "Path", null);
                }
            }
            catch (Exception)
            {

            }
            return installPath;
        }

        /// <summary>
        /// This path is relative to HKEY_CURRENT_USER and is opened through OpenSubKey.
        /// </summary>
        private static string SUBKEY_AUTOSTART = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public static void AddToAutostart(string ExecutingAssemblyLocation, string EntryValue)
        {
            try
            {
                using RegistryKey registry = Registry.CurrentUser.OpenSubKey(SUBKEY_AUTOSTART, true);

                // registry.Name gives the full path, including HKEY_CURRENT_USER, which is what
                // the static GetValue needs. If the Run key is missing, OpenSubKey returns null,
                // and the exception that follows reaches the caller.
                if (Microsoft.Win32.Registry.GetValue(registry.Name, EntryValue, null) == null)
                {
                    // The path is stored in double quotes so that paths containing spaces start
                    // correctly.
                    registry.SetValue(EntryValue, "\"" + ExecutingAssemblyLocation + "\"");
                }
                else
                {
                    var valueExisting = registry.GetValue(EntryValue).ToString();

                    // The comparison uses the quoted form. An entry with the same path stored
                    // without quotes is therefore rewritten.
                    if (valueExisting != "\"" + ExecutingAssemblyLocation + "\"")
                    {
                        registry.SetValue(EntryValue, "\"" + ExecutingAssemblyLocation + "\"");
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static bool DeleteAutostartKey(string EntryValue)
        {
            bool deleted = false;

            try
            {
                using RegistryKey registry = Registry.CurrentUser.OpenSubKey(SUBKEY_AUTOSTART, true);

                // DeleteValue throws when the value does not exist, and that exception is
                // rethrown. The method returns true or throws; it never returns false.
                registry.DeleteValue(EntryValue);
                deleted = true;
            }
            catch (Exception)
            {
                throw;
            }

            return deleted;
        }

        /// <summary>
        /// Opens the Run key read-only. Any exception counts as "not present" and gives false.
        /// </summary>
        public static bool HasValue(string EntryValue)
        {
            bool exists = false;

            try
            {
                using RegistryKey registry = Registry.CurrentUser.OpenSubKey(SUBKEY_AUTOSTART);

                if (Microsoft.Win32.Registry.GetValue(registry.Name, EntryValue, null) != null)
                {
                    exists = true;
                }
            }
            catch (Exception)
            {
            }

            return exists;
        }
    }
}
