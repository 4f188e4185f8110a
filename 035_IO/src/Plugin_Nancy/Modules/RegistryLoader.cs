/*
 * Reads and writes per-product registry values under Software\publisher\product in a given hive.
 * The publisher and product names come from the current NancyThread's plugin instance. Reads treat
 * a missing key, a missing value or any failure as absent, and turn values into booleans by
 * integer conversion, where non-zero means true. Writes store booleans as DWORD 1 or 0 and only
 * log failures.
 */
using Valrotia;
using Microsoft.Win32;
using System;
using System.IO;
using System.Security.Principal;

namespace Plugin_Nancy.Modules
{
   class RegistryLoader
   {
      public RegistryLoader()
      {

      }

      public bool ReadBool(string regName)
      {
         // The current user's value wins whenever present, even if it is 0; the machine-wide value
         // is read only when the user has none. A value that cannot convert to an integer reads as
         // false, and the machine value is then not consulted.
         Int32 value = 0;
         object o = this.ReadValue(Registry.CurrentUser, regName);
         if (o == null) o = this.ReadValue(Registry.LocalMachine, regName);
         if (o != null)
         {
            try
            {
               value = Convert.ToInt32(o);
            }
            catch (OutOfMemoryException) { throw; }
            catch { }
         }
         return value != 0;
      }

      public bool ReadBool(RegistryKey baseKey, string regName)
      {
         Int32 value = 0;
         object o = this.ReadValue(baseKey, regName);
         if (o != null)
         {
            try
            {
               value = Convert.ToInt32(o);
            }
            catch (OutOfMemoryException) { throw; }
            catch { }
         }
         return value != 0;
      }

      public object ReadValue(RegistryKey baseKey, string regName)
      {
         // On Windows, Path.Combine joins with backslashes, which gives the registry path form
         // Software\publisher\product.
         string keyname = Path.Combine("Software", NancyThread.Current.PluginClassInstance.m_Publisher, NancyThread.Current.PluginClassInstance.m_ProductName);

         RegistryKey rk = null;
         object value = null;
         // Every exception except OutOfMemoryException is swallowed, so null covers a missing key,
         // a missing value and an access failure alike.
         try
         {
            rk = baseKey.OpenSubKey(keyname);
            if (rk != null)
            {
               value = rk.GetValue(regName);
            }
         }
         catch (OutOfMemoryException) { throw; }
         catch (Exception) { }
         finally
         {
            if (rk != null)
            {
               rk.Close();
            }
         }
         return value;
      }

      public void WriteBool(RegistryKey baseKey, string regName, bool value)
      {
         string keyname = Path.Combine("Software", NancyThread.Current.PluginClassInstance.m_Publisher, NancyThread.Current.PluginClassInstance.m_ProductName);
         RegistryKey rk = null;
         try
         {
            // The key is opened writable and created when absent, so the first write also sets up
            // the product key.
            rk = baseKey.OpenSubKey(keyname, true);
            if (rk == null)
            {
               rk = baseKey.CreateSubKey(keyname, true);
            }
            rk.SetValue(regName, value ? 1 : 0, RegistryValueKind.DWord);
         }
         catch (Exception E)
         {
            // Failures are logged at debug level and not rethrown, so callers cannot tell whether
            // the write succeeded.
            ConcreteHelper.Log(LogFacility.System, LogLevel.Debug, "Could not write registry: {0}\\{1} = {2}: {3}", baseKey, keyname, value, E.Message);
         }
         finally
         {
            if (rk != null)
            {
               rk.Close();
            }
         }

      }

      public void WriteBool(RegistryKey baseKey, string regName, bool? value)
      {
         // A null value is stored as 0.
         WriteBool(baseKey, regName, value.HasValue ? value.Value : false);
      }

   }
}
