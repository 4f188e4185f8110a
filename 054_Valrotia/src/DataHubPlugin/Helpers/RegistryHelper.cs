/*
 * Reads the machine GUID and the computer name from fixed HKEY_LOCAL_MACHINE registry paths,
 * afresh on every property access.
 */
using System;

namespace DataHubPlugin.Helpers
{
    public class RegistryHelper
    {
        public static Guid MachineId { get { return GetMachineGuidFromRegistry(); } }
        public static Guid GetMachineGuidFromRegistry()
        {
            // LocalMachine.ToString() yields the root name that Registry.GetValue needs in a full
            // key path. A missing or non-string value becomes null, TryParse fails, and the result
            // is Guid.Empty.
            string machineId = Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.LocalMachine?.ToString() + @"\Software\Microsoft\Cryptography", "MachineGuid", null) as string;
            Guid guidInst;
            if (!Guid.TryParse(machineId, out guidInst))
                return Guid.Empty;

            return guidInst;
        }

        public static string ComputerName { get { return GetComputerNameFromRegistry(); } }
        /// <summary>
        /// Returns null when the key or value is missing.
        /// </summary>
        public static string GetComputerNameFromRegistry()
        {
            //System Name
            return Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.LocalMachine?.ToString() +
                                                     @"\System\CurrentControlSet\Control\ComputerName\ComputerName",
                "ComputerName", null) as string;
            
        }
    }
}
