/*
 * Decides whether the process runs on Azure and hands out Azure metadata. IsAzure is true when the
 * IsAzureManagedApp setting is on, or when DetectAzure finds evidence. That evidence is either a
 * registry AssumeAzure value of 1, or a running vmbus device service plus a four-byte reply to
 * DHCP option 245 on some DHCP-enabled Ethernet interface. Both answers are cached in static
 * fields after the first computation. An instance wraps the Windows DHCP client API, initializing
 * it in the constructor and cleaning it up in Dispose, so DhcpRequestParams must be called between
 * the two. Metadata is not fetched here; it comes from raising the static AzureMetadataRequest
 * event for a subscriber to fill in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using Valrotia.DataHub.Security;

namespace Valrotia
{
    public class AzureDetector : IDisposable
    {

        /// <summary>
        /// Cache for IsAzureManagedApp: null until the first read, then fixed for the rest of the
        /// process.
        /// </summary>
        static bool? m_IsAzureManagedApp;
        public static bool IsAzureManagedApp
        {
            get
            {
                // The setting is read once. If the main thread is not set yet, the lookup yields
                // null and false is cached, so a read made before that thread exists fixes the
                // answer at false.
                if (m_IsAzureManagedApp == null)
                {
                    var appSetting = PluginClass.m_MainThread?.GetSetting("IsAzureManagedApp");
                    m_IsAzureManagedApp = appSetting != null && appSetting.ToString().ParseAsBoolean(false);
                }
                return m_IsAzureManagedApp == true;
            }
        }
        /// <summary>
        /// Cache for DetectAzure; IsAzure never writes it.
        /// </summary>
        static bool? m_IsAzure;
        public static bool IsAzure
        {
            get
            {
                // Short-circuits: when the managed-app setting is on, DetectAzure is not run at
                // all.
                return IsAzureManagedApp || DetectAzure();
            }
        }

        /// <summary>
        /// Returns true if AppInit is Azure.
        /// Cached thereafter
        /// </summary>
        public static bool DetectAzure()
        {
            // Detection runs once; the result, true or false, is stored in m_IsAzure and returned
            // on every later call.
            if (m_IsAzure == null)
            {
                bool azure = false;
                // A per-user registry value of AssumeAzure=1 forces true; any other value leaves
                // azure false. The key is closed before the value is inspected.
                var legacyReg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Valrotia\Valrotia DataHub");
                if (legacyReg != null)
                {
                    object keyValue = legacyReg.GetValue("AssumeAzure");
                    legacyReg.Close();
                    if (keyValue.IsNumeric())
                        if (Convert.ToInt32(keyValue) == 1)
                        azure = true;
                }

                // The DHCP probe runs only when a device service named vmbus exists and is
                // running. The registry result is kept either way, since the later steps can only
                // set azure to true.
                var vmBus = ServiceController.GetDevices().FirstOrDefault(x => x.ServiceName == "vmbus"); 
                if (vmBus != null && vmBus.Status == ServiceControllerStatus.Running)
                {
                    using (var detector = new AzureDetector())
                    {
                        // Exceptions while enumerating interfaces or querying DHCP are swallowed,
                        // leaving azure at whatever the earlier steps set. GetDhcpInterfaces is
                        // lazy, so its own failures also surface inside this try.
                        try
                        {
                            var dhcpInterfaces = AzureDetector.GetDhcpInterfaces();
                            if (dhcpInterfaces != null)
                            {
                                foreach (var dhcpInterface in dhcpInterfaces)
                                {
                                    // Each DHCP-enabled interface is queried by its Id. A reply of
                                    // exactly four bytes on any one of them sets azure, and the
                                    // loop carries on over the rest.
                                    var wireServerEndPoint = detector.DhcpRequestParams(dhcpInterface.Id, 245);
                                    if (wireServerEndPoint != null && wireServerEndPoint.Length == 4)
                                        azure = true;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                m_IsAzure = azure;
            }
            return (bool)m_IsAzure;
        }

        /// <summary>
        /// Initializes the dynamic host configuration protocol (DHCP) API. 
        /// This function must be called before any other DHCP APIs are called.
        /// This must only be called from one thread, and before other methods are called. Just call it from the Main thread at the very start.
        /// </summary>
        public AzureDetector()
        {
            // The version reported by the API is not used. A nonzero status becomes a
            // Win32Exception, so an instance that finishes construction has the API initialized.
            uint version;
            var status = NativeMethods.DhcpCApiInitialize(out version);
            if (status != 0)
            {
                throw new Win32Exception(status);
            }
        }

        /// <summary>
        /// Releases system resources that were allocated with DhcpCApiInitialize.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Cleanup is tied to the disposing flag, so only an explicit Dispose call releases what
        /// the constructor initialized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                NativeMethods.DhcpCApiCleanup();
            }
        }

        /// <summary>
        /// Lazily yields Ethernet interfaces that support IPv4 and have DHCP enabled; each null
        /// check skips the interface rather than failing. Nothing runs until the caller enumerates.
        /// </summary>
        public static IEnumerable<NetworkInterface> GetDhcpInterfaces()
        {
            var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var networkInterface in networkInterfaces)
            {
                if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet && networkInterface.Supports(NetworkInterfaceComponent.IPv4))
                {
                    var ipProperties = networkInterface.GetIPProperties();
                    if (ipProperties != null)
                    {
                        var ipv4Properties = ipProperties.GetIPv4Properties();
                        if (ipv4Properties != null)
                        {
                            if (ipv4Properties.IsDhcpEnabled)
                                yield return networkInterface;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves information about specific DHCP parameters. 
        /// Parameters that can be requested are the fields in the DHCP message. Additional information can be requested by specifying option identifiers, which are encoded variables that follow vendor-independent or vendor-specific conventions defined for DHCP.
        /// </summary>
        /// <param name="adapterName"></param>
        /// <param name="optionId"></param>
        /// <returns></returns>
        public byte[] DhcpRequestParams(string adapterName, UInt32 optionId)
        {
            byte[] byteArray = null;
            // Starting receive buffer size in bytes; it grows on retry.
            uint size = 1024;

            while (true)
            {
                // Each pass allocates a fresh receive buffer. The outer finally frees it on every
                // exit, including continue and exceptions.
                IntPtr ptrReceiveBuffer = Marshal.AllocHGlobal((int)size);
                try
                {
                    // Nothing is sent: the send array is empty.
                    NativeMethods.DHCPCAPI_PARAMS_ARRAY SendParams = new NativeMethods.DHCPCAPI_PARAMS_ARRAY();
                    SendParams.nParams = 0;
                    SendParams.Params = IntPtr.Zero;

                    NativeMethods.DHCPCAPI_PARAMS RequestParam = new NativeMethods.DHCPCAPI_PARAMS();
                    RequestParam.Flags = 0;
                    RequestParam.OptionId = optionId;
                    RequestParam.IsVendor = false;
                    RequestParam.Data = IntPtr.Zero;
                    RequestParam.nBytesData = 0;

                    // The single requested parameter is copied into unmanaged memory because the
                    // receive array refers to it by pointer.
                    IntPtr subPtr = Marshal.AllocHGlobal(Marshal.SizeOf(RequestParam));

                    try
                    {
                        Marshal.StructureToPtr(RequestParam, subPtr, false);

                        NativeMethods.DHCPCAPI_PARAMS_ARRAY RecdParams = new NativeMethods.DHCPCAPI_PARAMS_ARRAY();
                        RecdParams.nParams = 1;
                        RecdParams.Params = subPtr;

                        var flags = NativeMethods.DhcpRequestFlags.DHCPCAPI_REQUEST_SYNCHRONOUS;

                        // Synchronous call on the named adapter. Size is passed by reference, so
                        // the call can change it before a retry.
                        var result = NativeMethods.DhcpRequestParams(
                            flags,
                            IntPtr.Zero,
                            adapterName,
                            IntPtr.Zero,
                            SendParams,
                            RecdParams,
                            ptrReceiveBuffer,
                            ref size,
                            null);

                        // A result of 124 makes the loop retry with size, as left by the call,
                        // doubled, e.g. 1024 then 2048 then 4096. Both blocks are freed by the
                        // finally clauses before the next pass; any other nonzero result throws.
                        if (result == 124)
                        {
                            size = size * 2;
                            continue;
                        }
                        else if (result != 0)
                        {
                            throw new Win32Exception(result);
                        }

                        // Any Data pointer and length the call wrote are in the unmanaged copy, so
                        // the struct is read back from subPtr instead of trusting the local.
                        RequestParam = (NativeMethods.DHCPCAPI_PARAMS)Marshal.PtrToStructure(subPtr, typeof(NativeMethods.DHCPCAPI_PARAMS));

                        // No data for the option yields null rather than an empty array.
                        if (RequestParam.Data == IntPtr.Zero)
                        {
                            return null;
                        }

                        byteArray = new byte[RequestParam.nBytesData];
                        // The bytes are copied into a managed array before the finally blocks free
                        // both unmanaged blocks, so the result does not depend on that memory.
                        Marshal.Copy(RequestParam.Data, byteArray, 0, (int)RequestParam.nBytesData);

                        break;
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(subPtr);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(ptrReceiveBuffer);
                }
            }
            return byteArray;
        }

        /// <summary>
        /// Arguments for AzureMetadataRequest. Data is created up front so a handler can fill it in
        /// place; setting Handled is what makes the caller keep it.
        /// </summary>
        public class AzureMetadataRequestEventArgs : EventArgs
        {
            public bool Handled;
            public AzureMetadata Data;

            public AzureMetadataRequestEventArgs()
            {
                Data = new AzureMetadata();
            }
        }
        /// <summary>
        /// Property bag that a metadata handler fills in; the detector only stores and returns it.
        /// </summary>
        public class AzureMetadata
        {
            public string LormelinApplicationId { get { return @"YOUR_APPLICATION_ID"; } }
            public string LormelinTenantId { get { return @"YOUR_TENANT_ID"; } }
            public Guid ResourceUsageId { get; set; }
            public string ResourceGroupName { get; set; }
            public Guid SubscriptionId { get; set; }
            public string ManagedResourceGroupId { get; set; }
            public string ManagedResourceGroupName { get; set; }
            public string AppId { get; set; }
            public string AppName { get; set; }
            public string AppKind { get; set; }
            public string AppLocation { get; set; }
            public string PlanName { get; set; }
            public string PlanProduct { get; set; }
            public string PlanPublisher { get; set; }
            public string PlanVersion { get; set; }
            public string ProvisioningState { get; set; }
            public string FullyQualifiedDomainName { get; set; }
            public string AdminUserName { get; set; }
            public string AdminEmailAddress { get; set; }
            public string ContactFirstName { get; set; }
            public string ContactLastName { get; set; }
            public string ContactCompanyName { get; set; }
            public string ContactCompanyAddress { get; set; }
            public string ContactPhone { get; set; }
        }

        //If this is an Azure Managed app, we need to invoke this event to retrieve the Azure metadata
        public static event EventHandler<AzureMetadataRequestEventArgs> AzureMetadataRequest; 
        
        /// <summary>
        /// Shared cache of the last handled metadata; null until some handler sets Handled.
        /// </summary>
        private static AzureMetadata m_AzureMetadata = null;

        /// <summary>
        /// Blocking operation to retrieve the Azure metadata. Check return value for null.
        /// </summary>
        /// <returns></returns>
        public static AzureMetadata GetAzureMetadata()
        {
            (new AzureDetector()).GetAzureMetadata(false);
            // Returns the static cache that the instance call just filled or kept, so callers get
            // null when no handler handled the request. Creating the instance initializes the DHCP
            // API, and the call throws InvalidOperationException when the app is not
            // Azure-managed.
            return m_AzureMetadata;
        }

        /// <summary>
        /// Blocking operation to retrieve the Azure metadata. Returns true if metadata is available.
        /// </summary>
        /// <returns></returns>
        bool GetAzureMetadata(bool refresh = false)
        {
            // Metadata is only available to Azure-managed apps. Anything else gets
            // InvalidOperationException, even when DetectAzure would report Azure.
            if (IsAzureManagedApp)
            {
                // The event is raised only when nothing is cached or a refresh is asked for. The
                // cache is cleared first, so a refresh with no handler, or one that leaves Handled
                // false, ends with null.
                if ((m_AzureMetadata == null) || refresh)
                {
                    m_AzureMetadata = null;
                    var args = new AzureMetadataRequestEventArgs();
                    // With no subscribers nothing is raised and the result is false. All
                    // subscribers share the same args, and the values of Handled and Data after
                    // the last one runs decide the outcome.
                    AzureMetadataRequest?.Invoke(this, args);
                    if (args.Handled)
                        m_AzureMetadata = args.Data;
                }
                return (m_AzureMetadata != null);
            }
            else
            {
                throw new InvalidOperationException("Unable to query Azure metadata because this program is not running on Azure.");
            }
        }
    }
}
