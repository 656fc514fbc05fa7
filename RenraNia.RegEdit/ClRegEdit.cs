/*
 * Stores and reads settings under one fixed HKEY_CURRENT_USER subkey. Writes create the subkey
 * when needed and print any exception to the console instead of throwing it. Integers are stored
 * as strings. Reads return the stored value, or, if the subkey or value is missing, write the
 * given default first and return it.
 */
using System;
using Microsoft.Win32;

namespace RenraNia.RegEdit
{
    public abstract class ClRegEdit
    {

        /// <summary>
        /// Relative to HKEY_CURRENT_USER; every method here uses this single subkey.
        /// </summary>
        private const string RegeditPath = @"SOFTWARE\RenraNia\RENVATRA";

        /// <summary>
        /// Záznam hodnoty do registru HKEY_CURRENT_USER\SOFTWARE\RenraNia\RENVATRA
        /// </summary>
        public static void WriteStringValue(string aKey, string aValue)
        {
            try
            {
                using RegistryKey lKey = Registry.CurrentUser.CreateSubKey(RegeditPath);

                lKey.SetValue(aKey, aValue);
                lKey.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        public static void WriteIntegerValue(string aKey, int aValue)
        {
            try
            {
                using RegistryKey lKey = Registry.CurrentUser.CreateSubKey(RegeditPath);

                // Saved as a string value rather than a number, so ReadIntegerValue has to parse
                // it back; 42 is stored as "42".
                lKey.SetValue(aKey, aValue.ToString());
                lKey.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Načtení hodnoty z registru HKEY_CURRENT_USER\SOFTWARE\RenraNia\RENVATRA
        /// </summary>
        public static string ReadStringValue(string aKey, string aDefaultValue)
        {
            // čtení z registru
            RegistryKey lKey = Registry.CurrentUser.OpenSubKey(RegeditPath);
            object lValue = null;
            if (lKey != null)
            {
                lValue = lKey.GetValue(aKey);
                lKey.Close();
            }
            
            // A missing subkey and a missing value both end here; the default is saved so the next
            // read finds it, and it is returned even if that write failed.
            if (lValue == null)
                lValue = WriteDefaultValue(aKey, aDefaultValue);

            return lValue.ToString();
        }

        private static string WriteDefaultValue(string aKey, string aValue)
        {
            WriteStringValue(aKey, aValue);

            return aValue;
        }

        public static int ReadIntegerValue(string aKey, int aDefaultValue)
        {
            // čtení z registru
            RegistryKey lKey = Registry.CurrentUser.OpenSubKey(RegeditPath);
            object lValue = null;
            if (lKey != null)
            {
                lValue = lKey.GetValue(aKey);
                lKey.Close();
            }

            if (lValue == null)
                lValue = WriteDefaultValue(aKey, aDefaultValue.ToString());

            // int.Parse throws FormatException if the stored text is not a whole number, and
            // nothing in this method catches it.
            return int.Parse(lValue.ToString());
        }
    }
}
