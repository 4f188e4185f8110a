/*
 * Static helpers for an OPC UA client plug-in. They find servers and endpoints, build a secure
 * channel and a session from a stored connection record, and split Browse, Read and
 * TranslateBrowsePathsToNodeIds requests into batches that respect a caller-given per-request
 * limit. Connect runs the connection path in a fixed order: CheckConnectionParameter, then
 * TryCreateChannel (which calls SelectEndpoint and ValidateCertificate and builds the user
 * identity), then a new Session passed to TryOpenSession. The batching helpers call
 * UpdateLastKeepAliveTime after each successful service call. The remaining members convert
 * between the plug-in's variant-type codes, .NET types, OPC UA built-in types and point qualities;
 * turn Range, EUInformation and TimeZoneDataType values into "Key=value,Key=value" strings and
 * back; and map status codes to readable text. Some members show Windows Forms dialogs, so they
 * must run where UI is allowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.Security.Principal;

using Valrotia;

using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Configuration;
using Opc.Ua.Client.Controls;
using DataPointValueType = Valrotia.VariantType;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Holds no fields, so calls share no state through the class. Most members are static.
    /// ValidateAndImport and HandleValidationError are instance methods and need an instance.
    /// </summary>
    public class OpcUaUtils
    {
        #region Public Methods
        /// <summary>
        /// Certificate key length in bits, published as a constant for callers that create or check
        /// application certificates.
        /// </summary>
        public const ushort CertificateKeySize = 2048;

        /// <summary>
        /// 주어진 호스트네임에서 가능한 OPC UA 서버 목록(검색결과)을 반환합니다.
        /// SSDK 의 검색 가이드 코드.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="hostname">검색할 호스트명</param>
        /// <returns></returns>
        public static IList<string> DiscoverServers(ApplicationConfiguration configuration, string hostname)
        {
            // Collects URLs with the "/discovery" suffix removed. Duplicates are skipped, so a URL
            // reported by two servers appears only once.
            List<string> servers = new List<string>();

            // Endpoint settings such as timeouts and message limits come from the caller's
            // application configuration, not from defaults.
            EndpointConfiguration endpointConfig = EndpointConfiguration.Create(configuration);

            using (var client = DiscoveryClient.Create(new Uri(string.Format("opc.tcp://{0}:4840", hostname)), endpointConfig))
            {
                // A null request header lets the client build a default one. The result lists each
                // application registered with the discovery endpoint at that host, together with
                // its discovery URLs.
                ApplicationDescriptionCollection ads = client.FindServers(null);

                // process the list of servers.
                for (int ii = 0; ii < ads.Count; ii++)
                {
                    // filter out discovery servers.
                    if (ads[ii].ApplicationType == ApplicationType.DiscoveryServer)
                    {
                        // Entries typed as discovery servers are dropped, so only real data
                        // servers reach the list.
                        continue;
                    }

                    // build a list of discovery urls for the server.
                    for (int jj = 0; jj < ads[ii].DiscoveryUrls.Count; jj++)
                    {
                        // One server can advertise several discovery URLs, for example one per
                        // network interface or transport. Each is considered on its own.
                        string url = ads[ii].DiscoveryUrls[jj];

                        // remove discovery suffix.
                        if (url.EndsWith("/discovery"))
                        {
                            url = url.Substring(0, url.Length - "/discovery".Length);
                        }

                        // add url to list.
                        if (!servers.Contains(url))
                        {
                            // Contains is a linear scan, which stays cheap for the short lists a
                            // discovery server returns.
                            servers.Add(url);
                        }
                    }
                }
            }
            // An empty list means the host answered but advertised no non-discovery servers. A
            // connection failure surfaces as an exception instead.
            return servers;
        }

        /// <summary>
        /// Browses the address space and returns the references found.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="nodesToBrowse">The browse desriptions for the root nodes to browse.</param>
        /// <param name="throwOnError">if set to <c>true</c> a exception is thrown on error.</param>
        /// <param name="maxNodesPerRead">The maximum number of references to return per node.</param>
        /// <param name="aggregatedResults">The aggregated results.</param>
        /// <param name="aggregatedDiagnostics">The aggregated diagnostics.</param>
        /// <returns></returns>
        public static bool Browse(
            Session session,
            BrowseDescriptionCollection nodesToBrowse,
            bool throwOnError,
            int maxNodesPerRead,
            out BrowseResultCollection aggregatedResults,
            out DiagnosticInfoCollection aggregatedDiagnostics)
        {
            // Both outputs are created before the try block, so a caller always receives non-null
            // collections, even when the method returns false.
            aggregatedResults = new BrowseResultCollection();
            aggregatedDiagnostics = new DiagnosticInfoCollection();

            // Any exception in the browse sequence, including a failed response validation, ends
            // up in the catch below. The catch either swallows it or rethrows it as a
            // ServiceResultException, depending on throwOnError.
            try
            {
                // initialize the queue.
                BrowseDescriptionCollection unprocessedOperations = new BrowseDescriptionCollection();

                // An empty request skips the service call entirely and reports success with empty
                // collections.
                if (nodesToBrowse.Count > 0)
                {
                    // start the browse operation.
                    BrowseResultCollection results = null;
                    DiagnosticInfoCollection diagnosticInfos = null;

                    // maxNodesPerRead is passed as the per-node reference limit of the Browse
                    // service, not as a node-count limit. Convert.ToUInt32 throws
                    // OverflowException for a negative value, and that exception is handled like
                    // any other failure. Null header and null view mean a default header and the
                    // whole address space.
                    session.Browse(
                        null,
                        null,
                        Convert.ToUInt32(maxNodesPerRead),
                        nodesToBrowse,
                        out results,
                        out diagnosticInfos);

                    // Marks the session as recently used after the round trip, so keep-alive
                    // bookkeeping does not treat it as idle.
                    UpdateLastKeepAliveTime(session);
                    // Throws when the result count does not match the request count. Without this
                    // check, the indexed loop below could read past the end of results.
                    ClientBase.ValidateResponse(results, nodesToBrowse);
                    // Applies the same count check to the diagnostics, which the caller receives
                    // unchanged through aggregatedDiagnostics.
                    ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToBrowse);
                    // Added before continuation points are followed. The later loop appends
                    // references to the same BrowseResult objects held in results, so
                    // aggregatedResults ends up with the complete reference lists.
                    aggregatedResults.AddRange(results);

                    // collect the references of each node.
                    for (int ii = 0; ii < nodesToBrowse.Count; ii++)
                    {
                        // A bad per-node status leaves that node's result in aggregatedResults
                        // with its status code and no further paging.
                        if (StatusCode.IsBad(results[ii].StatusCode))
                        {
                            // remember the operation if the server has no continuation points left.
                            if (results[ii].StatusCode == StatusCodes.BadNoContinuationPoints)
                            {
                                // Only the "no continuation points left" failure is remembered in
                                // unprocessedOperations. Every other bad status is left as
                                // reported.
                                unprocessedOperations.Add(nodesToBrowse[ii]);
                            }
                        }
                        // check if more references exist.
                        else if (results[ii].References.Count != 0 && IsValidContinuationPoint(results[ii]))
                        {
                            // get next refences.
                            byte[] continuationPoint = results[ii].ContinuationPoint;

                            // request more results.
                            while (continuationPoint != null)
                            {
                                // Receives the next page of references from each BrowseNext call.
                                ReferenceDescriptionCollection additionalReferences;

                                // releaseContinuationPoint is false, so the server returns the
                                // next page. The out parameter overwrites continuationPoint, and
                                // the loop ends once the server sends back null.
                                session.BrowseNext(
                                    null,
                                    false,
                                    continuationPoint,
                                    out continuationPoint,
                                    out additionalReferences);

                                // Each page is a separate round trip, so the keep-alive time is
                                // refreshed per page.
                                UpdateLastKeepAliveTime(session);

                                // Appends in place on results[ii]. Because that object is shared
                                // with aggregatedResults, the caller sees the extra references
                                // without any copy.
                                results[ii].References.AddRange(additionalReferences);
                            }
                        }
                    }
                }

                // all done.
                return true;
            }
            catch (Exception e)
            {
                // With throwOnError false, the failure is hidden and the method returns false. The
                // caller's collections may then hold partial results from before the exception.
                if (throwOnError)
                {
                    // Wraps the original exception as the inner cause under BadUnexpectedError, so
                    // callers catch a single exception type whatever failed.
                    throw new ServiceResultException(e, StatusCodes.BadUnexpectedError);
                }
            }

            // Reached only when an exception was caught and throwOnError was false.
            return false;
        }

        /// <summary>
        /// 세션의 사용시간 업데이트
        /// 세션이 메시지를 보내거나 받으면 사용시간을 업데이트 해 준다.
        /// </summary>
        /// <param name="session">Opc.Ua.Client.Session 인스턴스</param>
        public static void UpdateLastKeepAliveTime(Opc.Ua.Client.Session session)
        {
            // A null or disposed session is skipped silently, so service helpers can call this
            // after any request without checking the session first.
            if (session != null && session.Disposed == false)
            {
                // send any message to the server to update the last send information 
                // then the session will not timeout.
                session.UpdateLastKeepAliveTime();
            }
        }

        /// <summary>
        /// Finds the endpoint of the server that best matches the requested security settings.
        /// </summary>
        /// <param name="baseDiscoveryUrl">The url of the server.</param>
        /// <param name="useSecurity">If True, only secured endpoints are selected.</param>
        /// <param name="securityPolicyName">The display name of the preferred security policy.</param>
        /// <param name="availableEndpoints">All endpoints returned by the server.</param>
        /// <param name="message">The error message, if any.</param>
        /// <returns>The selected endpoint, or null.</returns>
        public static EndpointDescription SelectEndpoint(
            string baseDiscoveryUrl,
            bool useSecurity,
            string securityPolicyName,
            out EndpointDescriptionCollection availableEndpoints,
            out string message)
        {
            string[] discoverySuffixes = new string[] { "", "/discovery" };
            // Holds the list from the attempt that ended the loop. It stays null when every
            // attempt threw.
            EndpointDescriptionCollection endpoints = null;
            // After the loop, this holds the URL of the last attempt. Its scheme filters the
            // endpoints below, and its host and port are copied into the chosen endpoint.
            Uri discoveryUrl = null;
            // Starts as an empty collection, so callers still get a non-null list when discovery
            // or selection fails.
            availableEndpoints = new EndpointDescriptionCollection();
            // Null means "no error seen". The check after the loop uses this to decide whether to
            // supply a generic message.
            message = null;

            // try the url with and without the discovery suffix.
            foreach (string suffix in discoverySuffixes)
            {
                // A malformed base URL throws UriFormatException here. Nothing in this method
                // catches it, so it reaches the caller.
                discoveryUrl = new Uri(baseDiscoveryUrl + suffix);
                // The default endpoint configuration is used, so discovery does not depend on any
                // application configuration.
                EndpointConfiguration configuration = EndpointConfiguration.Create();

                // The discovery client is disposed after each attempt, including the attempt that
                // succeeds.
                using (DiscoveryClient client = DiscoveryClient.Create(discoveryUrl, configuration))
                {
                    try
                    {
                        // A failure is caught per attempt, so the second suffix is still tried
                        // after the first one throws.
                        endpoints = client.GetEndpoints(null);
                    }
                    catch (Exception e)
                    {
                        // Keeps the text of the most recent failure for the caller.
                        message = e.Message;
                    }

                    if (endpoints != null && endpoints.Count > 0)
                    {
                        // Only a non-empty list stops the search. An empty list from the first URL
                        // still leads to a try with the second suffix.
                        break;
                    }
                }
            }

            // Stays null when no endpoint was returned at all.
            EndpointDescription selectedEndpoint = null;

            // Supplies a generic message when no attempt threw but the server still returned no
            // endpoints.
            if (message == null && endpoints == null)
            {
                message = "The server does not have an endpoint matching the requested parameters.  Check the event log for possible additional information.";
            }

            // When every attempt failed, no selection runs, and the method returns null with
            // availableEndpoints empty.
            if (endpoints != null)
            {
                try
                {
                    // Selection makes one pass over all endpoints. Later endpoints can replace
                    // earlier choices, following the three rules below.
                    for (int ii = 0; ii < endpoints.Count; ii++)
                    {
                        EndpointDescription endpoint = endpoints[ii];
                        // Throws for an unparsable endpoint URL. The catch below logs it, and the
                        // loop stops at that point.
                        Uri endpointUrl = new Uri(endpoint.EndpointUrl);

                        // only consider endpoints with the same protocol.
                        if (endpointUrl.Scheme != discoveryUrl.Scheme)
                        {
                            // For example, an https endpoint is skipped when discovery went
                            // through opc.tcp, because the client would connect over a different
                            // transport.
                            continue;
                        }

                        // With useSecurity, only signed or encrypted endpoints pass. Without it,
                        // only MessageSecurityMode.None passes. No endpoint qualifies for both.
                        if (useSecurity)
                        {
                            if (endpoint.SecurityMode == MessageSecurityMode.None)
                            {
                                // Skips the unsecured endpoint because security was requested.
                                continue;
                            }
                        }
                        else if (endpoint.SecurityMode != MessageSecurityMode.None)
                        {
                            // Skips the secured endpoint because an unsecured connection was
                            // requested.
                            continue;
                        }

                        if (selectedEndpoint == null)
                        {
                            // The first endpoint that passes the filters becomes the baseline for
                            // the comparisons below.
                            selectedEndpoint = endpoint;
                        }

                        // prefer the highest security level.
                        if (endpoint.SecurityLevel > selectedEndpoint.SecurityLevel)
                        {
                            // A higher SecurityLevel replaces the current choice. With levels 1, 3
                            // and 2 in that order, the endpoint with level 3 is kept.
                            selectedEndpoint = endpoint;
                        }

                        // prefer the requested security policy.
                        if (securityPolicyName == SecurityPolicies.GetDisplayName(endpoint.SecurityPolicyUri))
                        {
                            // A matching policy name overrides the level rule. The last matching
                            // endpoint in the list wins, even if an earlier one had a higher
                            // SecurityLevel.
                            selectedEndpoint = endpoint;
                        }
                    }

                    if (selectedEndpoint == null && endpoints.Count > 0)
                    {
                        // When no endpoint passed the filters, the first one returned is used
                        // anyway, even if its scheme or security mode does not match the request.
                        selectedEndpoint = endpoints[0];
                    }

                    // Assigned only after selection finishes without an exception. A failure
                    // leaves the caller with the empty collection created at the start.
                    availableEndpoints = endpoints;
                }
                catch (Exception e)
                {
                    // Logs the failure without rethrowing. Whatever endpoint was selected before
                    // the failure is still returned below.
                    Utils.Trace(Utils.TraceMasks.Error, "UA Client: Failure while selecting endpoint:  {0}", e.Message);
                }
            }

            // use the host and port of the discovery url.
            if (selectedEndpoint != null)
            {
                // A null parse result skips the host and port rewrite, so the server's own URL is
                // used as reported.
                Uri endpointUrl = Utils.ParseUri(selectedEndpoint.EndpointUrl);

                if (endpointUrl != null && endpointUrl.Scheme == discoveryUrl.Scheme)
                {
                    // Only the host and port change. The scheme and path of the server's endpoint
                    // URL are kept.
                    UriBuilder builder = new UriBuilder(endpointUrl);
                    builder.Host = discoveryUrl.DnsSafeHost;
                    builder.Port = discoveryUrl.Port;
                    // Changes the description object in place, so the same endpoint inside
                    // availableEndpoints shows the rewritten URL too.
                    selectedEndpoint.EndpointUrl = builder.ToString();
                }
            }

            // Can be null when discovery failed or the server listed no endpoints. The reason is
            // then in message.
            return selectedEndpoint;
        }

        /// <summary>
        /// 읽기 방식의 표시 이름을 OpcUaReadBehaviorType 으로 변환한다.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static OpcUaReadBehaviorType ConverOpcUaReadBehaviorType(string type)
        {
            // An unknown or null label falls through the switch and leaves Subscription as the
            // result.
            var result = OpcUaReadBehaviorType.Subscription;

            // Matching is exact and case-sensitive against the display labels shown to users.
            switch (type)
            {
                case "Synchronous Read":
                // Both labels map to SyncRead. The reverse conversion produces only "Synchronous
                // Device Read", so "Synchronous Read" does not survive a round trip.
                case "Synchronous Device Read":
                    // Chosen for the two synchronous device-read labels.
                    result = OpcUaReadBehaviorType.SyncRead;
                    break;
                case "Asynchronous Read":
                    // Chosen for the asynchronous read label.
                    result = OpcUaReadBehaviorType.AsyncRead;
                    break;
                case "Subscription":
                    // Listed explicitly even though it equals the starting value, so every
                    // supported label appears in the switch.
                    result = OpcUaReadBehaviorType.Subscription;
                    break;
                case "Synchronous Cache Read":
                    // The cache variant has its own label and enum value, separate from device
                    // reads.
                    result = OpcUaReadBehaviorType.SyncCacheRead;
                    break;
            }

            // Always returns a defined enum value and never throws, whatever the input.
            return result;
        }

        /// <summary>
        /// The reverse of the string overload. It produces the display label used in configuration
        /// and the UI.
        /// </summary>
        public static string ConverOpcUaReadBehaviorType(OpcUaReadBehaviorType type)
        {
            // For an enum value outside the four cases, the label falls back to "Subscription".
            var result = OpcUaReadBehaviorType.Subscription.ToString();

            switch (type)
            {
                case OpcUaReadBehaviorType.SyncRead:
                    // SyncRead is always written with the "Device" label, the newer of the two
                    // accepted spellings.
                    result = "Synchronous Device Read";
                    break;
                case OpcUaReadBehaviorType.AsyncRead:
                    // Label for the asynchronous read mode.
                    result = "Asynchronous Read";
                    break;
                case OpcUaReadBehaviorType.Subscription:
                    // Label for the subscription mode.
                    result = "Subscription";
                    break;
                case OpcUaReadBehaviorType.SyncCacheRead:
                    // Label for the cache read mode.
                    result = "Synchronous Cache Read";
                    break;
            }

            // Every case returns text that the string overload maps back to the same enum value.
            return result;
        }

        /// <summary>
        /// Accepts both the enum member names and the display labels, so stored values written in
        /// either form load the same way.
        /// </summary>
        public static OpcUaBehaviorType ConverOpcUaWriteBehaviorType(string type)
        {
            // Unknown or null input gives SyncBehavior.
            var result = OpcUaBehaviorType.SyncBehavior;

            switch (type)
            {
                case "SyncBehavior":
                case "Synchronous Write":
                    // Synchronous write is chosen for either spelling.
                    result = OpcUaBehaviorType.SyncBehavior;
                    break;

                case "AsyncBehavior":
                case "Asynchronous Write":
                    // Asynchronous write is chosen for either spelling.
                    result = OpcUaBehaviorType.AsyncBehavior;
                    break;
            }

            // Never throws. Anything unrecognized means a synchronous write.
            return result;
        }

        /// <summary>
        /// Produces the display label, not the enum name. Both forms are accepted by the string
        /// overload above.
        /// </summary>
        public static string ConverOpcUaWriteBehaviorType(OpcUaBehaviorType type)
        {
            // For an unlisted enum value, the fallback is the enum name "SyncBehavior", not the
            // "Synchronous Write" label.
            var result = OpcUaBehaviorType.SyncBehavior.ToString();

            switch (type)
            {
                case OpcUaBehaviorType.SyncBehavior:
                    // Label for synchronous writes.
                    result = "Synchronous Write";
                    break;

                case OpcUaBehaviorType.AsyncBehavior:
                    // Label for asynchronous writes.
                    result = "Asynchronous Write";
                    break;
            }

            // Either label parses back to the same enum value through the string overload.
            return result;
        }

        /// <summary>
        /// Validates the certificate and imports it into the specified store.
        /// </summary>
        /// <param name="store">The store.</param>
        /// <param name="certificate">The certificate.</param>
        private void ValidateAndImport(CertificateStoreIdentifier store, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, ApplicationConfiguration m_configuration)
        {
            // A missing store or certificate ends the import silently, with no dialog and no
            // exception.
            if (store == null || certificate == null)
            {
                return;
            }

            // validate the certificate.
            try
            {
                // A fresh validator is built from the configuration passed in, so changes to trust
                // lists apply at once. Validate throws ServiceResultException when the certificate
                // fails a check.
                DataHubCertificateValidator validator = new DataHubCertificateValidator();
                validator.Update(m_configuration);
                validator.Validate(certificate);
            }
            catch (ServiceResultException exception)
            {
                // check for missing issuer.
                if (!HandleValidationError(certificate, exception))
                {
                    // The user declined, or the error cannot be ignored, so nothing is written to
                    // the store.
                    return;
                }
            }

            // update the certificate store.
            StringBuilder text = new StringBuilder();

            // The trust-list warning is shown even after a certificate passed validation, because
            // adding it affects every application that shares the store.
            text.Append(Utils.Format("You are adding this certificate to a trust list that may be shared with other applications."));
            text.Append("\r\n");
            text.Append("\r\n");

            text.Append(Utils.Format("Would you still like to accept the certificate?\r\n"));
            text.Append("\r\n");

            text.Append(Utils.Format("Target Trust List = "));
            text.Append(store.ToString());
            text.Append("\r\n");

            text.Append(Utils.Format("Certificate to Add = "));
            text.Append(certificate.Subject);

            // Anything other than Yes, including closing the dialog, cancels the import.
            if (new YesNoDlg().ShowDialog(text.ToString(), "Import Certificate to Trust List") != DialogResult.Yes)
            {
                return;
            }

            // add certificate
            ICertificateStore storeToAddTo = store.OpenStore();

            // check if already exists.
            if (storeToAddTo.FindByThumbprint(certificate.Thumbprint) == null)
            {
                // The new certificate is built from RawData, so only the public certificate goes
                // into the trust list and any private key is left out. The thumbprint check above
                // prevents duplicate entries.
                storeToAddTo.Add(new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate.RawData));
            }
        }

        /// <summary>
        /// Handles a certificate validation error.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        /// <param name="e">The exception that occurred validating the certificate.</param>
        /// <returns>True if the error can be ignored.</returns>
        private bool HandleValidationError(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, ServiceResultException e)
        {
            // Gathers a per-error explanation. The text is shown in one of the Yes/No dialogs
            // below.
            StringBuilder text = new StringBuilder();

            // Each recognized validation failure gets its own explanation and can still be
            // accepted by the user. Everything else goes to the default case, which always
            // rejects.
            switch (e.StatusCode)
            {
                case StatusCodes.BadCertificateTimeInvalid:
                    {
                        // Time-validity failure. The text shows the validity window converted to
                        // local time, so the user can compare it with the clock.
                        text.AppendFormat(Utils.Format("The certificate has expired or is not yet valid."));
                        text.Append("\r\n");
                        text.Append(Utils.Format("Would you still like to accept the certificate?\r\n"));
                        text.Append("\r\n");
                        text.Append(Utils.Format("Certificate = "));
                        text.Append(certificate.Subject);
                        text.Append("\r\n");
                        text.Append(Utils.Format("Valid From = "));
                        text.Append(certificate.NotBefore.ToLocalTime());
                        text.Append("\r\n");
                        text.Append(Utils.Format("Valid To = "));
                        text.Append(certificate.NotAfter.ToLocalTime());
                        break;
                    }
                // The revocation state of the certificate could not be determined.
                case StatusCodes.BadCertificateRevocationUnknown:
                    {
                        text.AppendFormat(Utils.Format("Could not determine whether the certificate was revoked by the Certificate Authority."));
                        text.Append("\r\n");
                        text.Append(Utils.Format("Would you still like to accept the certificate?\r\n"));
                        break;
                    }
                // The issuer certificate is outside its validity period.
                case StatusCodes.BadCertificateIssuerTimeInvalid:
                    {
                        text.AppendFormat(Utils.Format("The issuing certificate has expired or is not yet valid."));
                        text.Append("\r\n");
                        text.Append(Utils.Format("Would you still like to accept the certificate?\r\n"));
                        break;
                    }
                // The revocation state of the issuer could not be determined.
                case StatusCodes.BadCertificateIssuerRevocationUnknown:
                    {
                        text.AppendFormat(Utils.Format("Could not determine whether the issuing certificate was revoked."));
                        text.Append("\r\n");
                        text.Append(Utils.Format("Would you still like to accept the certificate?\r\n"));
                        break;
                    }
                case StatusCodes.BadCertificateUntrusted:
                    {
                        // A self-signed certificate, whose issuer name equals its subject name, is
                        // accepted without asking.
                        if (Utils.CompareDistinguishedName(certificate.Issuer, certificate.Subject))
                        {
                            return true;
                        }

                        // For certificates from an unknown authority, the text names both the
                        // subject and the issuer, so the user can judge the source.
                        text.Append(Utils.Format("This certificates was issued by an unknown Certificate Authority."));
                        text.Append("This means it could have been altered and there is no way to detect changes.");
                        text.Append("You should only accept it if you are absolutely certain the certificate has come via a secure channel from a legimate source.");
                        text.Append("\r\n");
                        text.Append("\r\n");
                        text.Append(Utils.Format("Would you still like to accept the certificate?\r\n"));
                        text.Append("\r\n");

                        text.Append(Utils.Format("Certificate = "));
                        text.Append(certificate.Subject);
                        text.Append("\r\n");
                        text.Append(Utils.Format("Certificate Authority = "));
                        text.Append(certificate.Issuer);
                        break;
                    }
                default:
                    {
                        // Errors not listed above are shown for information only. The return below
                        // rejects the certificate whatever the user clicks.
                        text.Append(Utils.Format("An error that cannot be ignored occurred during validation.\r\n"));
                        text.Append("\r\n");

                        text.Append(Utils.Format("Certificate = "));
                        text.Append(certificate.Subject);
                        text.Append("\r\n");

                        text.Append(Utils.Format("ErrorCode = "));
                        // Shows the symbolic status name, which is easier to search for than the
                        // numeric code.
                        text.Append(StatusCodes.GetBrowseName(e.StatusCode));
                        text.Append("\r\n");

                        text.Append(Utils.Format("Message = "));
                        text.Append(e.Message);

                        new YesNoDlg().ShowDialog(text.ToString(), "Certificate Validation Error");
                        // Always rejects, even if the user pressed Yes in the dialog above.
                        return false;
                    }
            }

            // Shared prompt for the acceptable error types. Anything other than Yes rejects the
            // certificate.
            if (new YesNoDlg().ShowDialog(text.ToString(), "Certificate Validation Error") != DialogResult.Yes)
            {
                return false;
            }

            // True lets ValidateAndImport go on to the trust-list confirmation.
            return true;
        }

        /// <summary>
        /// Maps the plug-in's variant-type code to an OPC UA built-in type. Codes that are not
        /// listed map to BuiltInType.Null.
        /// </summary>
        public static BuiltInType CanonicalTypeToDataType(int canonical)
        {
            // Returned for VT_EMPTY and for any code that no case matches.
            BuiltInType type = BuiltInType.Null;
            // Masking with 0xFFF keeps only the low 12 bits. A code carrying VT_I4 plus any flag
            // bits above that mask maps exactly like plain VT_I4.
            switch ((DataPointValueType)(canonical & 0xFFF))
            {
                case DataPointValueType.VT_EMPTY: type = BuiltInType.Null; break;
                case DataPointValueType.VT_I2: type = BuiltInType.Int16; break;
                case DataPointValueType.VT_I4: type = BuiltInType.Int32; break;
                case DataPointValueType.VT_R4: type = BuiltInType.Float; break;
                case DataPointValueType.VT_R8: type = BuiltInType.Double; break;
                // Currency has no OPC UA counterpart here, so it is widened to Double. Decimal
                // below is handled the same way.
                case DataPointValueType.VT_CY: type = BuiltInType.Double; break;
                case DataPointValueType.VT_DATE: type = BuiltInType.DateTime; break;
                case DataPointValueType.VT_BSTR: type = BuiltInType.String; break;
                case DataPointValueType.VT_BOOL: type = BuiltInType.Boolean; break;
                // A variant-typed point is represented as ExtensionObject on the OPC UA side.
                case DataPointValueType.VT_VARIANT: type = BuiltInType.ExtensionObject; break;
                case DataPointValueType.VT_DECIMAL: type = BuiltInType.Double; break;
                case DataPointValueType.VT_I1: type = BuiltInType.SByte; break;
                case DataPointValueType.VT_UI1: type = BuiltInType.Byte; break;
                case DataPointValueType.VT_UI2: type = BuiltInType.UInt16; break;
                case DataPointValueType.VT_UI4: type = BuiltInType.UInt32; break;
                case DataPointValueType.VT_I8: type = BuiltInType.Int64; break;
                case DataPointValueType.VT_UI8: type = BuiltInType.UInt64; break;
                // VT_INT and VT_UINT map to the abstract Integer and UInteger built-in types, not
                // to fixed-width ones.
                case DataPointValueType.VT_INT: type = BuiltInType.Integer; break;
                case DataPointValueType.VT_UINT: type = BuiltInType.UInteger; break;
            }
            // Never throws. Unknown codes give Null instead of an error.
            return type;
        }

        /// <summary>
        /// Maps the same variant-type codes to .NET types instead of built-in types. Unknown codes,
        /// and VT_EMPTY, give typeof(object).
        /// </summary>
        public static System.Type CanonicalTypeToType(int canonical)
        {
            System.Type type = typeof(object);
            // Uses the same 0xFFF mask as CanonicalTypeToDataType, so flagged and plain codes map
            // to the same type.
            switch ((DataPointValueType)(canonical & 0xFFF))
            {
                case DataPointValueType.VT_EMPTY: break;
                case DataPointValueType.VT_I2: type = typeof(short); break;
                case DataPointValueType.VT_I4: type = typeof(int); break;
                case DataPointValueType.VT_R4: type = typeof(float); break;
                case DataPointValueType.VT_R8: type = typeof(double); break;
                case DataPointValueType.VT_CY: type = typeof(double); break;
                case DataPointValueType.VT_DATE: type = typeof(DateTime); break;
                case DataPointValueType.VT_BSTR: type = typeof(string); break;
                case DataPointValueType.VT_BOOL: type = typeof(bool); break;
                // VT_VARIANT maps to the OPC UA ExtensionObject class, matching the
                // ExtensionObject built-in type chosen in CanonicalTypeToDataType.
                case DataPointValueType.VT_VARIANT: type = typeof(Opc.Ua.ExtensionObject); break;
                case DataPointValueType.VT_DECIMAL: type = typeof(double); break;
                case DataPointValueType.VT_I1: type = typeof(sbyte); break;
                case DataPointValueType.VT_UI1: type = typeof(byte); break;
                case DataPointValueType.VT_UI2: type = typeof(ushort); break;
                case DataPointValueType.VT_UI4: type = typeof(uint); break;
                case DataPointValueType.VT_I8: type = typeof(long); break;
                case DataPointValueType.VT_UI8: type = typeof(ulong); break;
                // Unlike CanonicalTypeToDataType, VT_INT and VT_UINT become concrete 32-bit .NET
                // types here.
                case DataPointValueType.VT_INT: type = typeof(int); break;
                case DataPointValueType.VT_UINT: type = typeof(uint); break;
                default: break;
            }
            // Always returns a usable type, never null.
            return type;
        }

        /// <summary>
        /// Maps a data-type NodeId to a variant-type code. Only numeric identifiers in the switch
        /// are recognized.
        /// </summary>
        public static int DataTypeToCanonicalType(NodeId dataType)
        {
            // Stays VT_EMPTY for string, GUID or opaque identifiers, and for numeric ids not
            // listed below.
            DataPointValueType type = DataPointValueType.VT_EMPTY;
            // A non-numeric identifier is switched as 0, which matches no case and falls through
            // to VT_EMPTY. A null NodeId throws NullReferenceException here.
            switch (dataType.Identifier is uint ? (uint)dataType.Identifier : 0u)
            {
                // BaseDataType means "any type", so it is given the empty code explicitly instead
                // of a concrete one.
                case Opc.Ua.DataTypes.BaseDataType: type = DataPointValueType.VT_EMPTY; break;

                case Opc.Ua.DataTypes.SByte: type = DataPointValueType.VT_I1; break;
                case Opc.Ua.DataTypes.Int16: type = DataPointValueType.VT_I2; break;
                case Opc.Ua.DataTypes.Int32: type = DataPointValueType.VT_I4; break;
                case Opc.Ua.DataTypes.Float: type = DataPointValueType.VT_R4; break;
                case Opc.Ua.DataTypes.Double: type = DataPointValueType.VT_R8; break;
                case Opc.Ua.DataTypes.DateTime: type = DataPointValueType.VT_DATE; break;
                case Opc.Ua.DataTypes.String: type = DataPointValueType.VT_BSTR; break;
                case Opc.Ua.DataTypes.Boolean: type = DataPointValueType.VT_BOOL; break;

                case 261: type = DataPointValueType.VT_VARIANT; break;
                case Opc.Ua.DataTypes.Byte: type = DataPointValueType.VT_UI1; break;
                case Opc.Ua.DataTypes.UInt16: type = DataPointValueType.VT_UI2; break;
                case Opc.Ua.DataTypes.UInt32: type = DataPointValueType.VT_UI4; break;
                case Opc.Ua.DataTypes.UInt64: type = DataPointValueType.VT_UI8; break;
                case Opc.Ua.DataTypes.Int64: type = DataPointValueType.VT_I8; break;
                case Opc.Ua.DataTypes.Integer: type = DataPointValueType.VT_INT; break;
                case Opc.Ua.DataTypes.UInteger: type = DataPointValueType.VT_UINT; break;
            }
            // Returned as int, while the System.Type overload below returns short. Callers get the
            // same code values in different widths.
            return (int)type;
        }

        /// <summary>
        /// Matches only on Type.Name, so the namespace is ignored. Array types such as "Int32[]"
        /// match no case and give VT_EMPTY.
        /// </summary>
        public static short DataTypeToCanonicalType(System.Type dataType)
        {
            DataPointValueType type = DataPointValueType.VT_EMPTY;
            // A null type gives VT_EMPTY instead of throwing.
            if (dataType == null)
            {
                return (short)type;
            }
            switch (dataType.Name)
            {
                case "Int16": type = DataPointValueType.VT_I2; break;
                case "Int32": type = DataPointValueType.VT_I4; break;
                // "Float" and "Single" both appear, so names coming from either naming style map
                // to VT_R4.
                case "Float": type = DataPointValueType.VT_R4; break;
                case "Single": type = DataPointValueType.VT_R4; break;
                case "Double": type = DataPointValueType.VT_R8; break;
                case "DateTime": type = DataPointValueType.VT_DATE; break;
                case "String": type = DataPointValueType.VT_BSTR; break;
                case "Boolean": type = DataPointValueType.VT_BOOL; break;
                // Object maps to the variant code, mirroring the ExtensionObject mapping used in
                // the other direction.
                case "Object": type = DataPointValueType.VT_VARIANT; break;

                case "SByte": type = DataPointValueType.VT_I1; break;
                case "Byte": type = DataPointValueType.VT_UI1; break;
                case "UInt16": type = DataPointValueType.VT_UI2; break;
                case "UInt32": type = DataPointValueType.VT_UI4; break;
                case "Int64": type = DataPointValueType.VT_I8; break;
                case "UInt64": type = DataPointValueType.VT_UI8; break;
                case "Integer": type = DataPointValueType.VT_INT; break;
                case "UInteger": type = DataPointValueType.VT_UINT; break;
            }
            // The enum is narrowed to short. The codes used here all fit in that range.
            return (short)type;
        }

        /// <summary>
        /// Maps an OPC UA built-in type to a variant-type code. Structured and identifier types are
        /// flattened to VT_BSTR, so they travel as text.
        /// </summary>
        public static short BuiltinTypeToCanonicalType(BuiltInType dataType)
        {
            // Returned for Null and for any built-in type not listed below.
            DataPointValueType type = DataPointValueType.VT_EMPTY;
            switch (dataType)
            {
                case BuiltInType.Boolean: type = DataPointValueType.VT_BOOL; break;
                case BuiltInType.SByte: type = DataPointValueType.VT_I1; break;
                case BuiltInType.Byte: type = DataPointValueType.VT_UI1; break;
                case BuiltInType.Int16: type = DataPointValueType.VT_I2; break;
                case BuiltInType.UInt16: type = DataPointValueType.VT_UI2; break;
                case BuiltInType.Int32: type = DataPointValueType.VT_I4; break;
                // An Enumeration is carried as its 32-bit integer value.
                case BuiltInType.Enumeration: type = DataPointValueType.VT_I4; break;
                case BuiltInType.UInt32: type = DataPointValueType.VT_UI4; break;
                // A StatusCode is carried as its raw 32-bit unsigned value.
                case BuiltInType.StatusCode: type = DataPointValueType.VT_UI4; break;
                case BuiltInType.Int64: type = DataPointValueType.VT_I8; break;
                case BuiltInType.UInt64: type = DataPointValueType.VT_UI8; break;
                case BuiltInType.Float: type = DataPointValueType.VT_R4; break;
                case BuiltInType.Double: type = DataPointValueType.VT_R8; break;
                // The abstract Number type is carried as Double, the widest floating type here.
                case BuiltInType.Number: type = DataPointValueType.VT_R8; break;
                case BuiltInType.DateTime: type = DataPointValueType.VT_DATE; break;
                case BuiltInType.String: type = DataPointValueType.VT_BSTR; break;
                case BuiltInType.XmlElement: type = DataPointValueType.VT_BSTR; break;
                case BuiltInType.Variant: type = DataPointValueType.VT_VARIANT; break;
                // Integer maps to VT_I8 here, while the NodeId overload maps the Integer data type
                // to VT_INT. The two directions do not agree for this type.
                case BuiltInType.Integer: type = DataPointValueType.VT_I8; break;
                case BuiltInType.UInteger: type = DataPointValueType.VT_UI8; break;
                // Guid and the identifier types from here to ByteString are all carried as
                // strings, so points hold their text form.
                case BuiltInType.Guid: type = DataPointValueType.VT_BSTR; break;
                case BuiltInType.NodeId: type = DataPointValueType.VT_BSTR; break;
                case BuiltInType.ExpandedNodeId: type = DataPointValueType.VT_BSTR; break;
                case BuiltInType.QualifiedName: type = DataPointValueType.VT_BSTR; break;
                case BuiltInType.LocalizedText: type = DataPointValueType.VT_BSTR; break;
                // An ExtensionObject becomes a string point, which matches the text formats
                // produced by the ExtensionObject conversion helpers further down.
                case BuiltInType.ExtensionObject: type = DataPointValueType.VT_BSTR; break;
                case BuiltInType.DataValue: type = DataPointValueType.VT_BSTR; break;
                case BuiltInType.DiagnosticInfo: type = DataPointValueType.VT_BSTR; break;
                case BuiltInType.ByteString: type = DataPointValueType.VT_BSTR; break;
            }
            // Narrowed to short like the System.Type overload, so both can feed the same point
            // fields.
            return (short)type;
        }

        /// <summary>
        /// Despite the name, this returns the data-type NodeId for a .NET type. Array names map to
        /// their element's data type.
        /// </summary>
        public static NodeId DataTypeToBuiltInType(System.Type dataType)
        {
            // Always replaced, because the default case below also assigns a value.
            NodeId result = new NodeId(0u);

            // Matching is by Type.Name only. A null type throws NullReferenceException here.
            switch (dataType.Name)
            {
                case "Int16":
                case "Int16[]":
                    result = Opc.Ua.DataTypes.Int16;
                    break;

                case "Int32":
                case "Int32[]":
                    result = Opc.Ua.DataTypes.Int32;
                    break;

                case "Float":
                case "Single":
                case "Float[]":
                case "Single[]":
                    result = Opc.Ua.DataTypes.Float;
                    break;

                case "Double":
                case "Double[]":
                    result = Opc.Ua.DataTypes.Double;
                    break;

                case "DateTime":
                case "DateTime[]":
                    result = Opc.Ua.DataTypes.DateTime;
                    break;

                case "String":
                case "String[]":
                    result = Opc.Ua.DataTypes.String;
                    break;

                case "Boolean":
                case "Boolean[]":
                    result = Opc.Ua.DataTypes.Boolean;
                    break;

                case "Object":
                case "Object[]":
                    // Object, Object[] and ExtensionObject all map to the generic Structure data
                    // type.
                    result = Opc.Ua.DataTypes.Structure;
                    break;

                case "SByte":
                case "SByte[]":
                    result = Opc.Ua.DataTypes.SByte;
                    break;

                case "Byte":
                case "Byte[]":
                    result = Opc.Ua.DataTypes.Byte;
                    break;

                case "UInt16":
                case "UInt16[]":
                    result = Opc.Ua.DataTypes.UInt16;
                    break;

                case "UInt32":
                case "UInt32[]":
                    result = Opc.Ua.DataTypes.UInt32;
                    break;

                case "Int64":
                case "Int64[]":
                    result = Opc.Ua.DataTypes.Int64;
                    break;

                case "UInt64":
                case "UInt64[]":
                    result = Opc.Ua.DataTypes.UInt64;
                    break;

                case "Integer":
                case "Integer[]":
                    result = Opc.Ua.DataTypes.Integer;
                    break;

                case "UInteger":
                case "UInteger[]":
                    result = Opc.Ua.DataTypes.UInteger;
                    break;

                case "EUInformation":
                    // Structure names get their specific data-type ids, so the server can encode
                    // the matching ExtensionObject.
                    result = Opc.Ua.DataTypeIds.EUInformation;
                    break;

                case "Range":
                    result = Opc.Ua.DataTypeIds.Range;
                    break;

                case "ExtensionObject":
                    result = Opc.Ua.DataTypes.Structure;
                    break;

                default:
                    // Any unknown type name maps to BaseDataType, which accepts any value.
                    result = Opc.Ua.DataTypes.BaseDataType;
                    break;
            }

            // Never null. Unknown types give BaseDataType.
            return result;
        }

        /// <summary>
        /// Produces a default value that matches a type name, for initializing points before the
        /// first read.
        /// </summary>
        public static object GetInitializeValue(System.Type dataType)
        {
            // Returned for any type name not listed below.
            object value = new object();
            switch (dataType.Name)
            {
                case "Byte":
                case "SByte":
                case "Int16":
                case "Int32":
                case "Int64":
                case "UInt16":
                case "UInt32":
                case "UInt64":
                case "Integer":
                case "UInteger":
                    // All integer type names get a boxed Int32 zero, whatever their width. For
                    // example, "Int64" yields (int)0, not (long)0.
                    value = 0;
                    break;

                case "Float":
                case "Single":
                case "Double":
                    // Float and Single also get a boxed Double 0.0, not a float.
                    value = 0.0;
                    break;

                case "DateTime":
                    // DateTime.MinValue marks "no timestamp yet".
                    value = DateTime.MinValue;
                    break;

                case "Boolean":
                    value = false;
                    break;

                case "String":
                    // Strings start empty instead of null, so string operations on the initial
                    // value do not fail.
                    value = String.Empty;
                    break;

                case "Object":
                    value = new object();
                    break;

                case "Byte[]":
                    // Array types get zero-length arrays of the exact element type, unlike the
                    // scalar cases above.
                    value = new byte[0];
                    break;

                case "SByte[]":
                    value = new sbyte[0];
                    break;

                case "Int16[]":
                    value = new short[0];
                    break;

                case "Int32[]":
                case "Integer[]":
                    // Integer[] shares int[] with Int32[].
                    value = new int[0];
                    break;

                case "Int64[]":
                    value = new long[0];
                    break;

                case "UInt16[]":
                    value = new ushort[0];
                    break;

                case "UInt32[]":
                case "UInteger[]":
                    // UInteger[] shares uint[] with UInt32[].
                    value = new uint[0];
                    break;

                case "UInt64[]":
                    value = new ulong[0];
                    break;

                case "Float[]":
                case "Single[]":
                    value = new float[0];
                    break;

                case "Double[]":
                    value = new double[0];
                    break;

                case "DateTime[]":
                    value = new DateTime[0];
                    break;

                case "String[]":
                    value = new string[0];
                    break;

                case "Boolean[]":
                    value = new bool[0];
                    break;

                case "Object[]":
                    value = new object[0];
                    break;
            }

            // Never null. Unknown names give a plain object instance.
            return value;
        }

        #region UpdateRange
        /// <summary>
        /// Writes src into dst at the positions given by range and returns a status code instead of
        /// throwing. dst is passed by ref because a string target is replaced with a new string,
        /// while array targets are changed in place.
        /// </summary>
        public static StatusCode UpdateRange(ref object dst, object src, NumericRange range)
        {
            // nothing to update.
            if (dst == null)
            {
                // Nothing to write into, so this is reported as "no data in range".
                return StatusCodes.BadIndexRangeNoData;
            }

            // find the type and rank of the existing array.
            Opc.Ua.TypeInfo typeInfo = Opc.Ua.TypeInfo.Construct(dst);

            // handle scalars.
            if (typeInfo.ValueRank == ValueRanks.Scalar)
            {
                // only one dimension can be applied to a scalar.
                if (range.Dimensions > 1)
                {
                    // A scalar string or byte string has only one indexable dimension, so a range
                    // like "1:2,0:1" is rejected.
                    return StatusCodes.BadIndexRangeInvalid;
                }

                // update a string.
                if (typeInfo.BuiltInType == BuiltInType.String)
                {
                    // The source must be a string as well. Any other type fails the length check
                    // below.
                    string valueToWrite = src as string;

                    // attempt replace a character within a string.
                    char[] chars = ((string)dst).ToCharArray();

                    // check that the strings match.
                    if (valueToWrite == null || valueToWrite.Length != range.Count)
                    {
                        // The source length must equal the range size. For example, range "1:3"
                        // has Count 3, so src must have exactly three characters.
                        return StatusCodes.BadIndexRangeInvalid;
                    }

                    // check that the range is valid,
                    if (range.Begin >= chars.Length || (range.End > 0 && range.End >= chars.Length))
                    {
                        // Begin must be inside the string. End is checked only when it is
                        // positive.
                        return StatusCodes.BadIndexRangeNoData;
                    }

                    // update characters.
                    for (int jj = 0; jj < valueToWrite.Length; jj++)
                    {
                        // For example, dst "ABCDEF", range "1:3" and src "xyz" give "AxyzEF".
                        chars[range.Begin + jj] = valueToWrite[jj];
                    }

                    // Strings are immutable, so the edited characters become a new string returned
                    // through the ref parameter.
                    dst = new String(chars);

                    return StatusCodes.Good;
                }

                // update a bytestring.
                if (typeInfo.BuiltInType == BuiltInType.ByteString)
                {
                    // The source must be a byte array of exactly range.Count bytes.
                    byte[] valueToWrite = src as byte[];
                    // The target array is changed in place, so dst keeps referring to the same
                    // array.
                    byte[] existingValue = (byte[])dst;

                    // check that the bytestrings match.
                    if (valueToWrite == null || valueToWrite.Length != range.Count)
                    {
                        // Rejected for a wrong type or length. No byte has been changed yet.
                        return StatusCodes.BadIndexRangeInvalid;
                    }

                    // check that the range is valid,
                    if (range.Begin >= existingValue.Length || (range.End > 0 && range.End >= existingValue.Length))
                    {
                        // Same bounds rule as for strings: Begin must be inside the array, and End
                        // is checked when positive.
                        return StatusCodes.BadIndexRangeNoData;
                    }

                    // update bytestring.
                    for (int jj = 0; jj < valueToWrite.Length; jj++)
                    {
                        if (existingValue[range.Begin + jj] != valueToWrite[jj])
                        {
                            // Only differing bytes are written, which leaves the array's content
                            // the same as a full copy would.
                            existingValue[range.Begin + jj] = valueToWrite[jj];
                        }
                    }

                    // Success without reassigning dst, because the byte array was changed in
                    // place.
                    return StatusCodes.Good;
                }

                // do not other indexed writes for scalars.
                return StatusCodes.BadIndexRangeInvalid;
            }

            // get array being written.
            Array srcArray = src as Array;
            // Array.GetValue and SetValue let one code path handle any element type and rank.
            Array dstArray = dst as Array;

            // cannot write a scalar into an array.
            if (dstArray == null)
            {
                // The type information said "array", but dst is not a .NET Array, so the write
                // cannot go ahead.
                return StatusCodes.BadIndexRangeInvalid;
            }

            // convert a matrix into an array.
            if (srcArray == null)
            {
                // A multi-dimensional source may arrive as a Matrix wrapper instead of a .NET
                // array.
                Matrix matrix = src as Matrix;

                // cannot write something that isn't an array or matrix.
                if (matrix == null || matrix.Dimensions.Length != range.SubRanges.Length)
                {
                    // The matrix rank must equal the number of sub-ranges. For example, a 2-D
                    // matrix needs a range like "0:1,2:3".
                    return StatusCodes.BadIndexRangeInvalid;
                }

                // Converts to a real multi-dimensional array, so the index arithmetic below works
                // for either source form.
                srcArray = matrix.ToArray();
            }

            // check that the built-in types are the same.
            Opc.Ua.TypeInfo srcTypeInfo = Opc.Ua.TypeInfo.Construct(srcArray);

            // Element types must match, unless dst holds Variant elements, which can accept any
            // built-in type.
            if (srcTypeInfo.BuiltInType != typeInfo.BuiltInType && typeInfo.BuiltInType != BuiltInType.Variant)
            {
                return StatusCodes.BadIndexRangeInvalid;
            }

            // check that the value ranks are the same.
            if (srcTypeInfo.ValueRank != typeInfo.ValueRank)
            {
                // A 1-D source cannot fill a 2-D target, and the reverse is rejected too.
                return StatusCodes.BadIndexRangeInvalid;
            }

            // handle a simple array value.
            if (range.SubRanges == null)
            {
                // range not applicable to arrays with more than 2 dimensions.
                if (typeInfo.ValueRank > 1)
                {
                    // A range without sub-ranges describes one dimension only, so
                    // multi-dimensional targets are rejected.
                    return StatusCodes.BadIndexRangeInvalid;
                }

                // check the range.
                if (srcArray.Length != range.Count)
                {
                    // For example, range "2:4" has Count 3, so the source array must hold exactly
                    // three elements.
                    return StatusCodes.BadIndexRangeInvalid;
                }

                // update array.
                if (range.Begin >= dstArray.Length || (range.End > 0 && range.End >= dstArray.Length))
                {
                    // Begin must lie inside dst, and End too when positive. A range reaching past
                    // the end reports no data.
                    return StatusCodes.BadIndexRangeNoData;
                }

                for (int ii = 0; ii < srcArray.Length; ii++)
                {
                    if (dstArray.GetValue(ii) != srcArray.GetValue(ii))
                    {
                        // Source element ii goes to position Begin+ii. For example, dst
                        // [0,0,0,0,0], range "1:3" and src [7,8,9] give [0,7,8,9,0].
                        dstArray.SetValue(srcArray.GetValue(ii), range.Begin + ii);
                    }
                }

                // One-dimensional update done. The multi-dimensional path below is not used.
                return StatusCodes.Good;
            }

            // check for a sub-range to apply for an array of strings or bytestrings.
            NumericRange? subRange = null;

            // A range with one more sub-range than the array rank addresses characters or bytes
            // inside each element. For example, "0:1,2:3" on a 1-D string array selects characters
            // 2 to 3 of elements 0 and 1.
            if (range.SubRanges != null && range.SubRanges.Length > srcTypeInfo.ValueRank)
            {
                // Only strings and byte strings can take that extra inner range.
                if (srcTypeInfo.BuiltInType == BuiltInType.ByteString ||
                    srcTypeInfo.BuiltInType == BuiltInType.String)
                {
                    // Exactly one extra sub-range is allowed. Two or more extra levels leave
                    // subRange unset and are rejected below.
                    if (range.SubRanges.Length == srcTypeInfo.ValueRank + 1)
                    {
                        // The last sub-range is the inner one, applied inside each element.
                        subRange = range.SubRanges[range.SubRanges.Length - 1];
                    }
                }

                // must be a range that cannot be applied to the target data.
                if (!subRange.HasValue)
                {
                    // The extra range cannot apply to this element type, or there were too many
                    // levels.
                    return StatusCodes.BadIndexRangeNoData;
                }
            }

            // calculate strides for all dimensions.
            int count = 1;

            // Dimensions come from the source array, because every source element must be placed
            // somewhere in dst.
            int[] dimensions = new int[srcTypeInfo.ValueRank];
            for (int ii = 0; ii < dimensions.Length; ii++)
            {
                if (range.SubRanges.Length < ii && range.SubRanges[ii].Count != srcArray.GetLength(ii))
                {
                    return StatusCodes.BadIndexRangeInvalid;
                }

                // For a 2x3 source, dimensions becomes [2,3].
                dimensions[ii] = srcArray.GetLength(ii);
                // The total element count. For a 2x3 source, count is 6.
                count *= dimensions[ii];
            }

            // Reused for each element to hold the destination index in every dimension.
            int[] indexes = new int[dimensions.Length];

            // first pass - check the ranges.
            for (int ii = 0; ii < count; ii++)
            {
                // calculate indexes for each dimension.
                int divisor = count;

                // Turns the flat counter ii into row-major indexes. For a 2x3 source and ii 4: the
                // divisor becomes 3, giving 4/3%2 = 1, then 1, giving 4%3 = 1, so the element is
                // (1,1).
                for (int jj = 0; jj < dimensions.Length; jj++)
                {
                    divisor = divisor / dimensions[jj];
                    // The uint cast keeps the modulo non-negative.
                    int index = (int)(((uint)(ii / divisor)) % dimensions[jj]);

                    int beginOffset = 0;

                    if (range.SubRanges.Length > jj)
                    {
                        // Each dimension's sub-range Begin shifts the target position. For
                        // example, range "1:2,0:2" moves source row 0 to destination row 1.
                        beginOffset = range.SubRanges[jj].Begin;
                    }

                    if (beginOffset + index >= dstArray.GetLength(jj))
                    {
                        // This first pass only checks bounds. Returning here leaves dst untouched,
                        // so a bad range never causes a partial write.
                        return StatusCodes.BadIndexRangeNoData;
                    }

                    // Computed for the check only. The second pass recomputes it before writing.
                    indexes[jj] = beginOffset + index;
                }

                if (subRange != null)
                {
                    // The furthest index the inner range reaches: End when it is positive,
                    // otherwise Begin.
                    int subOffset = subRange.Value.Begin;

                    if (subRange.Value.End > 0)
                    {
                        subOffset = subRange.Value.End;
                    }

                    object dstValue = dstArray.GetValue(indexes);

                    if (typeInfo.BuiltInType == BuiltInType.String)
                    {
                        string dstString = (string)dstValue;

                        // A null string, or one too short to reach the inner range, stops the
                        // whole write before anything changes.
                        if (dstString == null || subOffset >= dstString.Length)
                        {
                            return StatusCodes.BadIndexRangeNoData;
                        }
                    }

                    if (typeInfo.BuiltInType == BuiltInType.ByteString)
                    {
                        byte[] dstBytes = (byte[])dstValue;

                        // Same check for byte strings: the inner range must fit inside each
                        // destination element.
                        if (dstBytes == null || subOffset >= dstBytes.Length)
                        {
                            return StatusCodes.BadIndexRangeNoData;
                        }
                    }
                }
            }

            // 두번째 패스 - 데이타를 업데이트한다.
            int[] srcIndexes = new int[dimensions.Length];
            // Second pass. The checks above have passed, so every write from here on stays in
            // bounds.
            for (int ii = 0; ii < count; ii++)
            {
                // 각 차원에 해당하는 인덱스를 계산한다.
                int divisor = count;

                for (int jj = 0; jj < dimensions.Length; jj++)
                {
                    divisor = divisor / dimensions[jj];
                    // The same row-major decomposition as the first pass, giving the source index
                    // per dimension.
                    int srcIndex = (int)(((uint)(ii / divisor)) % dimensions[jj]);

                    int beginOffset = 0;

                    if (range.SubRanges.Length > jj)
                    {
                        beginOffset = range.SubRanges[jj].Begin;
                    }

                    if (beginOffset + srcIndex >= dstArray.GetLength(jj))
                    {
                        // The first pass already ruled this out. The check is repeated before each
                        // write.
                        return StatusCodes.BadIndexRangeNoData;
                    }

                    // The source index has no offset. The destination index adds each dimension's
                    // sub-range Begin.
                    srcIndexes[jj] = srcIndex;
                    indexes[jj] = beginOffset + srcIndex;
                }

                // Reads the source element at the unshifted index.
                object srcValue = srcArray.GetValue(srcIndexes);

                // 인덱스 범위가 없는 경우
                if (subRange == null)
                {
                    // Without an inner range, the whole element is replaced.
                    dstArray.SetValue(srcValue, indexes);
                    continue;
                }

                // 인덱스 범위를 갖는 경우
                object dstValue = dstArray.GetValue(indexes);

                if (typeInfo.BuiltInType == BuiltInType.String)
                {
                    string srcString = (string)srcValue;
                    // Copies the destination string into a char array so that the inner range can
                    // be overwritten.
                    char[] dstChars = ((string)dstValue).ToCharArray();

                    if (srcString != null)
                    {
                        for (int jj = 0; jj < srcString.Length; jj++)
                        {
                            // Source characters start at the inner range's Begin. For example,
                            // "XY" into "abcd" with inner range 1:2 gives "aXYd".
                            dstChars[subRange.Value.Begin + jj] = srcString[jj];
                        }
                    }

                    // The new string replaces the element, because strings cannot be edited in
                    // place. A null source element writes the original text back unchanged.
                    dstArray.SetValue(new String(dstChars), indexes);
                    continue;
                }

                if (typeInfo.BuiltInType == BuiltInType.ByteString)
                {
                    byte[] srcBytes = (byte[])srcValue;
                    // The destination byte array is changed directly, so no SetValue call is
                    // needed afterwards.
                    byte[] dstBytes = (byte[])dstValue;

                    if (srcBytes != null)
                    {
                        for (int jj = 0; jj < srcBytes.Length; jj++)
                        {
                            // Bytes from the source overwrite the inner range, starting at its
                            // Begin.
                            dstBytes[subRange.Value.Begin + jj] = srcBytes[jj];
                        }
                    }
                }
            }

            // All elements were written. Reaching this point means every bounds check passed.
            return StatusCodes.Good;
        }
        #endregion
        #endregion

        #region Security Public Methods
        /// <summary>
        /// Loads a private key.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="fileName">The filename.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public static System.Security.Cryptography.X509Certificates.X509Certificate2 SelectCertificate(IWin32Window owner, bool showMbox, ref string fileName, ref string password)
        {
            // The outer catch turns any failure into null after a trace. That includes the
            // missing-private-key exception thrown below when showMbox is false.
            try
            {
                // A null or invalid path throws here and ends in the outer catch.
                System.IO.FileInfo file = new FileInfo(fileName);

                System.Security.Cryptography.X509Certificates.X509Certificate2 output = null;

                // Repeats only while the user keeps entering new passwords after a cryptographic
                // failure.
                while (true)
                {
                    try
                    {
                        // Exportable lets the private key be exported later. Loading fails with a
                        // CryptographicException for a wrong password or an unreadable file.
                        output = new System.Security.Cryptography.X509Certificates.X509Certificate2(
                            file.FullName,
                            password,
                            System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.Exportable);

                        // A certificate without a private key cannot sign for a user identity, so
                        // it is rejected.
                        if (!output.HasPrivateKey)
                        {
                            if (showMbox == true)
                            {
                                // Interactive mode only: tells the user, then the method returns
                                // null.
                                MessageBox.Show(
                                    "Certificate does not have a private key.",
                                    "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }
                            else
                            {
                                // Non-interactive mode: the exception carries the subject, is
                                // caught by the outer handler, traced, and null is returned.
                                throw new ArgumentException("Certificate does not have a private key. Subject=" + output.Subject);
                            }

                            return null;
                        }

                        // Loaded with a private key, so the retry loop ends.
                        break;
                    }
                    catch (System.Security.Cryptography.CryptographicException e)
                    {
                        if (showMbox == true)
                        {
                            // Asks again, showing the crypto error. Because password is by ref,
                            // the caller receives whichever password finally worked.
                            password = new PasswordDlg().ShowDialog(password, e.Message);

                            if (password == null)
                            {
                                // The user cancelled the password prompt.
                                return null;
                            }

                            // Retries the load with the newly entered password.
                            continue;
                        }

                        // Without a dialog there is no retry, so the error goes to the outer catch
                        // and becomes a null result.
                        throw e;
                    }
                }

                // The caller owns the returned certificate, including its exportable private key.
                return output;
            }
            catch (Exception e)
            {
                // Only the message is traced. The caller gets null with no exception details.
                Utils.Trace(Utils.TraceMasks.Error, "Failured certificate selection. : {0}", e.Message);
            }

            // Null covers every failure path: bad path, bad password, missing key, or cancel.
            return null;
        }

        /// <summary>
        /// config 설정값이 연결가능한지 확인한다.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool CheckConnectionParameter(OpcUaClientConnection config, out string errorMessage)
        {
            // Empty on success. Otherwise it holds the first failed check's message, and later
            // checks are not run.
            errorMessage = string.Empty;
            // Checks run in a fixed order, so the user sees the first problem in form order.
            if (string.IsNullOrEmpty(config.ConnectionName))
            {
                errorMessage = "Parameter error: 'Connection Name' is empty. Please input 'Connection Name'.";
                return false;
            }
            if (string.IsNullOrEmpty(config.EndpointURI))
            {
                errorMessage = "Parameter error: 'End point URI' is empty. Please select 'End point URI'.";
                return false;
            }
            if (string.IsNullOrEmpty(config.SecurityPolicy))
            {
                errorMessage = "Parameter error: 'Security Policy' is empty. Please select 'Security Policy'.";
                return false;
            }
            // A token type cast from 99 triggers the "empty" message, so that value marks a type
            // that was never chosen.
            if (config.UserTokenType == (UserTokenType)99)
            {
                errorMessage = "Parameter error: 'UserToken Type' is empty. Please select 'User Token Type'.";
                return false;
            }

            switch (config.UserTokenType)
            {
                case UserTokenType.UserName:
                    // Username tokens need both a name and a stored password. Neither may be
                    // empty.
                    if (string.IsNullOrEmpty(config.UserTokenKey))
                    {
                        errorMessage = "Parameter error: 'User name' is empty. Please input user name.";
                        return false;
                    }

                    if (string.IsNullOrEmpty(config.UserTokenValue))
                    {
                        errorMessage = "Parameter error: 'Password' is empty. Please input password.";
                        return false;
                    }
                    break;
                case UserTokenType.Certificate:
                    // "My Certificate" means the application's own certificate, as
                    // TryCreateChannel also treats it, so no file path check is needed.
                    if (config.UserTokenKey != "My Certificate")
                    {
                        string fileName = config.UserTokenKey;

                        if (string.IsNullOrEmpty(fileName))
                        {
                            errorMessage = "Parameter error: 'Certificate path' is empty. Please select the certificate file.";
                            return false;
                        }

                        // The file must exist now. Whether it contains a private key is checked
                        // later, when the channel is built.
                        if (!System.IO.File.Exists(fileName))
                        {
                            errorMessage = "The file does not exist. file name=" + config.UserTokenKey;
                            return false;
                        }
                    }
                    break;
                // Anonymous and other token types need no extra fields.
                default:
                    break;
            }

            // The data domain is checked last, so a missing domain is reported only after all
            // token checks pass.
            if (string.IsNullOrEmpty(config.DataDomain))
            {
                errorMessage = "Parameter error: 'Data Domain Name' is empty. Please input 'Data Domain Name'.";
                return false;
            }

            // All required fields are present. This does not mean the server will accept them.
            return true;
        }
        #endregion

        /// <summary>
        /// DoubleBuffered is a protected property of Control, so it can only be set from outside
        /// through reflection.
        /// </summary>
        public static void EnableDoubleBuffering(Control control)
        {
            // Sets the non-public instance property to true on the given control. Reflection
            // throws if the property cannot be found.
            control.GetType().InvokeMember(
                "DoubleBuffered",
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null,
                control,
                new object[] { true }
            );
        }

        public static bool IsAdministrator()
        {
            // Tells the whole AppDomain to use Windows principals, so Thread.CurrentPrincipal
            // reflects the Windows account of the process.
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
            // True when the current Windows identity is in the built-in Administrators role.
            return ((WindowsPrincipal)Thread.CurrentPrincipal).IsInRole(WindowsBuiltInRole.Administrator);
        }

        public static Point GetLocation(Point location)
        {
            // Returns the point unchanged.
            return location;
        }

        public static void SetLocalCurrentTime(ref DateTime time)
        {
            // Writes the local wall-clock time into the caller's variable.
            time = DateTime.Now;
        }

        public static void SetUtcCurrentTime(ref DateTime time)
        {
            // Writes the UTC time into the caller's variable.
            time = DateTime.UtcNow;
        }

        /// <summary>
        /// Turns a connection record into a transport channel and a configured endpoint. Results
        /// come back through out parameters, and errors are reported through the boolean result and
        /// message instead of exceptions.
        /// </summary>
        public static bool TryCreateChannel(
            OpcUaClientConnection config,
            ApplicationInstance appInstance,
            out string message,
            out ITransportChannel channel,
            out ConfiguredEndpoint endpoint,
            out EndpointDescriptionCollection availableEndpoints)
        {
            // "OK" is left as the message on success. Every failure path overwrites it.
            message = "OK";
            channel = null;
            endpoint = null;
            availableEndpoints = null;
            // Cleared by each early return below, and by the catch at the end.
            bool result = true;

            try
            {
                // Replaces a "localhost" host with the machine's name, so the URL can be compared
                // with what the server reports.
                string endpointURI = Opc.Ua.Utils.ReplaceLocalhost(config.EndpointURI);

                // Only two policy names ask SelectEndpoint for secured endpoints. Any other name
                // asks for unsecured ones.
                bool useSecurity = false;

                if (config.SecurityPolicy == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic128Rsa15) ||
                    config.SecurityPolicy == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256))
                {
                    useSecurity = true;
                }

                string discoveryUrl;
                // The returned endpoint is ignored. Only the full endpoint list and the error text
                // are used. The error text lands in discoveryUrl despite the variable's name.
                SelectEndpoint(endpointURI, useSecurity, config.SecurityPolicy, out availableEndpoints, out discoveryUrl);

                // Throws for a malformed URI. The catch below turns that into a false result with
                // the exception message.
                Uri serverUrl = new Uri(endpointURI);

                EndpointDescription descriptionToUse = null;
                byte[] serverCertificate = null;
                ApplicationDescription serverDescription = null;

                // Scans every reported endpoint. The scan keeps a matching description, and also
                // the first server certificate and server description seen.
                foreach (var validEndpoint in availableEndpoints)
                {
                    if (validEndpoint == null)
                    {
                        continue;
                    }

                    // ReplaceLocalhost(adjust) : Helper function that ensures the host part of a URL is not 'localhost'.
                    string endpointUri = Utils.ReplaceLocalhost(validEndpoint.EndpointUrl);
                    // Parsed so scheme, host, port and path can be compared field by field below.
                    Uri endpointServerUrl = new Uri(endpointUri);

                    // An endpoint matches if its URL starts with the configured URI, or if scheme,
                    // host and port are equal and its path starts with the configured path, or if
                    // it is the configured URI plus "/None" or "/Basic256". All comparisons ignore
                    // case.
                    if ((endpointUri.ToUpperInvariant().StartsWith(endpointURI.ToUpperInvariant())) ||
                        (
                            (endpointServerUrl.Scheme == serverUrl.Scheme) &&
                            (endpointServerUrl.Host == serverUrl.Host) &&
                            (endpointServerUrl.Port == serverUrl.Port) &&
                            (endpointServerUrl.LocalPath.ToUpperInvariant().StartsWith(serverUrl.LocalPath.ToUpperInvariant()))
                        ) ||
                        ((endpointURI + "/None").ToUpperInvariant() == endpointUri.ToUpperInvariant() ||
                         (endpointURI + "/Basic256").ToUpperInvariant() == endpointUri.ToUpperInvariant()))
                    {
                        // Among URL matches, only endpoints whose policy display name equals the
                        // configured policy are considered.
                        if (config.SecurityPolicy == SecurityPolicies.GetDisplayName(validEndpoint.SecurityPolicyUri))
                        {
                            // Prefers the strongest message security mode. For example,
                            // SignAndEncrypt replaces Sign, and Sign replaces None.
                            if (descriptionToUse == null || descriptionToUse.SecurityMode < validEndpoint.SecurityMode)
                            {
                                descriptionToUse = validEndpoint;
                            }
                        }
                    }

                    // save server certificate
                    if (serverCertificate == null && validEndpoint.ServerCertificate != null)
                    {
                        // Kept from the first endpoint that has one, whether or not that endpoint
                        // matched, for the fallback below.
                        serverCertificate = validEndpoint.ServerCertificate;
                    }

                    // save server description
                    if (serverDescription == null && validEndpoint.Server != null)
                    {
                        // The first server description seen is also kept for the fallback.
                        serverDescription = validEndpoint.Server;
                    }
                }

                // 일치하는 endpoint 가 없으면 사용자 설정으로 만든다.
                if (descriptionToUse == null)
                {
                    // No advertised endpoint fits, so a description is built from the user's
                    // settings and the server data gathered above.
                    if (!CreateEndpointDescriptionFromUserSetting(endpointURI,
                        config,
                        appInstance,
                        serverCertificate,
                        serverDescription,
                        out descriptionToUse))
                    {
                        result = false;
                        // Reports the discovery error text when there is one, since it usually
                        // explains why nothing matched.
                        message = discoveryUrl;     // error message
                        if (string.IsNullOrEmpty(message))
                        {
                            // Generic text when discovery itself produced no error message.
                            message = "Could not get server connection information.";
                        }

                        // Returns false with channel and endpoint still null.
                        return result;
                    }
                }

                // Certificate 유효성 검사
                ValidateCertificate(appInstance.ApplicationConfiguration.CertificateValidator as ClientCertificateValidator,
                    descriptionToUse.EndpointUrl,
                    descriptionToUse.SecurityMode,
                    descriptionToUse.ServerCertificate);

                // update endpoint description using the discovery endpoint.
                EndpointConfiguration endpointConfiguration = EndpointConfiguration.Create(appInstance.ApplicationConfiguration);
                // The certificate check just above can throw for an untrusted server certificate.
                // That ends in the catch below before any endpoint or channel exists.
                endpoint = new ConfiguredEndpoint(null, descriptionToUse, endpointConfiguration);

                // UserIdentityTokenKind.Anonymous를 제외하고는 무조건 여기 들어와야 설정이 된다.
                // Initalize the User Identity.
                for (int ii = 0; ii < descriptionToUse.UserIdentityTokens.Count; ii++)
                {
                    // select the security policy for the user token.
                    if (descriptionToUse.UserIdentityTokens[ii].TokenType == config.UserTokenType)
                    {
                        // If several token policies share the configured type, the last one wins.
                        // If none match, the index keeps its default.
                        endpoint.SelectedUserTokenPolicyIndex = ii;
                    }
                }

                // Anonymous is not listed, so the endpoint keeps no explicit user identity token.
                switch (config.UserTokenType)
                {
                    case UserTokenType.Certificate:
                        X509IdentityToken x509Token = new X509IdentityToken();
                        // Supplies the PolicyId for the certificate token, so the server can match
                        // it to one of its token policies.
                        UserTokenItem user_token_policy = new UserTokenItem(UserTokenType.Certificate);
                        if (config.UserTokenKey == "My Certificate")
                        {
                            // Uses the application's own certificate as the user identity instead
                            // of loading a file.
                            x509Token.Certificate = appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.Certificate;
                            // The raw certificate bytes are what the token carries on the wire.
                            x509Token.CertificateData = x509Token.Certificate.GetRawCertData();
                            x509Token.PolicyId = user_token_policy.Policy.PolicyId;
                        }
                        else
                        {
                            // Local copy so SelectCertificate can rewrite the path through ref
                            // without changing config too early.
                            string UserTokenKeyFile = config.UserTokenKey;
                            // An empty password is passed when none is stored. That works only for
                            // files without password protection.
                            string password = string.Empty;
                            // password 가 비어 있는 경우에는 복호화 하지 않는다.
                            if (!string.IsNullOrEmpty(config.UserTokenValue))
                            {
                                try
                                {
                                    // The stored password is kept as an encrypted hex string. A
                                    // decryption failure ends the connection attempt with a clear
                                    // message.
                                    password = TripleDES.DecryptDataFromHexString(UserIdentityManager.DesKey, UserIdentityManager.DesIv, config.UserTokenValue);
                                }
                                catch
                                {
                                    result = false;
                                    message = "Password is invalid. file name=" + UserTokenKeyFile;
                                    return result;
                                }
                            }

                            // Non-interactive load, so no dialogs appear. Any failure comes back
                            // as null.
                            System.Security.Cryptography.X509Certificates.X509Certificate2 newCertificate = SelectCertificate(null, false, ref UserTokenKeyFile, ref password);

                            if (newCertificate != null)
                            {
                                x509Token.Certificate = newCertificate;
                                x509Token.CertificateData = x509Token.Certificate.GetRawCertData();
                                x509Token.PolicyId = user_token_policy.Policy.PolicyId;
                                // 파일이 존재하면 파일이름으로 만들어 줌
                                config.UserTokenKey = UserTokenKeyFile;
                                // Re-encrypts the password that worked and stores it in config, so
                                // the connection record now holds it. The record is changed for
                                // the caller.
                                if (!string.IsNullOrEmpty(password))
                                {
                                    // 패스워드가 비어 있지 않으면 암호화 해서 다시 저장
                                    // 첫 로딩에서 파일은 없지만 패스워드는 있기 때문에, OPC UA Configuration을 띄운 후 서버연결을 하면 패스워드도 같이 바뀌어야 함
                                    try
                                    {
                                        // The stored hex text is refreshed even if it was already
                                        // the same, because the password may have been entered
                                        // again.
                                        config.UserTokenValue = TripleDES.EncryptDataToHexString(UserIdentityManager.DesKey, UserIdentityManager.DesIv, password);
                                    }
                                    catch
                                    {
                                        result = false;
                                        message = "Password is invalid. file name=" + UserTokenKeyFile;
                                        return result;
                                    }
                                }
                            }
                            else
                            {
                                // Null from SelectCertificate covers a bad path, a bad password
                                // and a missing private key. All three give the same message.
                                result = false;
                                message = "The certificate load error.";
                                return result;
                            }
                        }
                        // Set for both the application-certificate path and the file path.
                        endpoint.UserIdentity = x509Token;
                        break;
                    case UserTokenType.UserName:
                        UserNameIdentityToken userToken = new UserNameIdentityToken();
                        // UserTokenKey holds the user name for username tokens.
                        userToken.UserName = config.UserTokenKey;
                        try
                        {
                            // The password is decrypted again at each connect, so the plain text
                            // is not stored in the record.
                            string decryptedString = TripleDES.DecryptDataFromHexString(UserIdentityManager.DesKey, UserIdentityManager.DesIv, config.UserTokenValue);
                            userToken.DecryptedPassword = decryptedString;
                            // The password is encoded as UTF-8 bytes for the token.
                            userToken.Password = new UTF8Encoding().GetBytes(userToken.DecryptedPassword);
                        }
                        catch
                        {
                            result = false;
                            // Reports the user name so the operator knows which record to fix.
                            message = "Password is invalid. user name=" + userToken.UserName;
                            return result;
                        }
                        endpoint.UserIdentity = userToken;
                        break;
                    case UserTokenType.IssuedToken:
                        result = false;
                        // Issued tokens are refused before any channel is created.
                        message = "'IssuedToken' not suppored.";
                        return result;
                }

                // Builds the secure channel from the chosen description and the application
                // certificate. Find(true) asks for the certificate with its private key, which
                // signing and encryption need.
                channel = SessionChannel.Create(
                    appInstance.ApplicationConfiguration,
                    endpoint.Description,
                    endpoint.Configuration,
                    appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.Find(
                        true),
                    appInstance.ApplicationConfiguration.CreateMessageContext());
            }

            catch (Exception e)
            {
                // Any exception in the sequence becomes a false result. The out parameters keep
                // whatever was assigned before the throw.
                result = false;
                message = e.Message;

                ServiceResultException sre = e as ServiceResultException;

                if (sre != null)
                {
                    // For OPC UA status failures, the text is replaced by the readable explanation
                    // from GetErrorMessage when the code is known.
                    message = GetErrorMessage(sre.StatusCode, message);
                }
            }

            // True only when the channel was created.
            return result;
        }

        private static bool CreateEndpointDescriptionFromUserSetting(string endpointUriStr, OpcUaClientConnection config, ApplicationInstance appInstance,
            byte[] serverCertificate, ApplicationDescription serverDescription, out EndpointDescription endpointDescription)
        {
            // Without a server description, no usable endpoint can be made, so an empty
            // description is returned with false.
            bool result = false;
            if (string.IsNullOrEmpty(endpointUriStr) || serverDescription == null)
            {
                endpointDescription = new EndpointDescription();
                return result;
            }

            // The endpoint URL is taken from the user's configured URI.
            endpointDescription = new EndpointDescription(endpointUriStr);

            if (config.SecurityPolicy == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic128Rsa15))
            {
                // The two known secured policies get SignAndEncrypt and level 3.
                endpointDescription.SecurityLevel = 3;
                endpointDescription.SecurityMode = MessageSecurityMode.SignAndEncrypt;
                endpointDescription.SecurityPolicyUri = SecurityPolicies.Basic128Rsa15;
            }
            else if (config.SecurityPolicy == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256))
            {
                endpointDescription.SecurityLevel = 3;
                endpointDescription.SecurityMode = MessageSecurityMode.SignAndEncrypt;
                endpointDescription.SecurityPolicyUri = SecurityPolicies.Basic256;
            }
            else
            {
                // Every other policy name falls back to no security, level 1.
                endpointDescription.SecurityLevel = 1;
                endpointDescription.SecurityMode = MessageSecurityMode.None;
                endpointDescription.SecurityPolicyUri = SecurityPolicies.None;
            }

            // A secured endpoint needs the server certificate. Without one, the method returns
            // false, and the partly filled description is ignored by the caller.
            if (endpointDescription.SecurityLevel > 1 && serverCertificate == null)
            {
                return result;
            }
            else
            {
                // May store null for the unsecured case, which is allowed.
                endpointDescription.ServerCertificate = serverCertificate;
            }

            // initialize its user identity tokens based on the available policies
            endpointDescription.UserIdentityTokens.Add(new UserTokenPolicy(UserTokenType.Anonymous) { PolicyId = "0" });
            // Policy ids "0", "1" and "2" are assigned in the order Anonymous, UserName,
            // Certificate. TryCreateChannel picks among them by token type.
            endpointDescription.UserIdentityTokens.Add(new UserTokenPolicy(UserTokenType.UserName) { PolicyId = "1" });
            endpointDescription.UserIdentityTokens.Add(new UserTokenPolicy(UserTokenType.Certificate) { PolicyId = "2" });

            // initialize the transport profile (UA TCP binary).
            endpointDescription.TransportProfileUri = Profiles.UaTcpTransport;

            // initialize the server with the server's application description.
            endpointDescription.Server = serverDescription;

            // The built description can now be used like one returned by the server.
            result = true;

            return result;
        }

        public static void ValidateCertificate(ClientCertificateValidator validator, string endpointUrl, MessageSecurityMode securityMode, byte[] serverCertificate)
        {
            // Without a client validator, no check runs and connecting continues.
            if (validator != null)
            {
                // Binds the validator's per-endpoint result to this URL before any decision is
                // recorded.
                validator.Initialize(endpointUrl);
                Uri finalServerUrl = new Uri(endpointUrl);

                // An unsecured non-https endpoint has no server certificate to check, so it is
                // marked accepted at once.
                if (finalServerUrl.Scheme.ToLowerInvariant() != "https" &&
                    securityMode == MessageSecurityMode.None)
                {
                    validator.EndpointResult.IsAccepted = true;
                    return;
                }
                else if ((securityMode == MessageSecurityMode.Sign ||
                          securityMode == MessageSecurityMode.SignAndEncrypt))
                {
                    // 서버인증서 유효성을 확인
                    System.Security.Cryptography.X509Certificates.X509Certificate2 serverCert = new System.Security.Cryptography.X509Certificates.X509Certificate2(serverCertificate);
                    // The server certificate is wrapped alone in a collection, with no chain, for
                    // the validator.
                    var certCollection = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection(serverCert);

                    // Runs for Sign and SignAndEncrypt over any transport. A rejection surfaces
                    // from here to the caller.
                    validator.Validate(certCollection);
                    return;
                }
                else if (finalServerUrl.Scheme.ToLowerInvariant() == "https")
                {
                    // An https endpoint with no message security still has its transport
                    // certificate validated.
                    System.Security.Cryptography.X509Certificates.X509Certificate2 serverCert = new System.Security.Cryptography.X509Certificates.X509Certificate2(serverCertificate);
                    var certCollection = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection(serverCert);

                    validator.Validate(certCollection);
                    return;
                }
            }
        }

        /// <summary>
        /// Opens the already created session with the configured identity. It reports failure
        /// through the boolean and message instead of throwing.
        /// </summary>
        public static bool TryOpenSession(
            OpcUaClientConnection config,
            ApplicationInstance appInstance,
            ITransportChannel channel,
            ConfiguredEndpoint endpoint,
            EndpointDescriptionCollection availableEndpoints,
            ref Session session,
            out string message)
        {
            // Left as "OK" only when Open returns normally.
            message = "OK";
            bool result = true;

            try
            {
                IUserIdentity identity = null;

                // No identity token means identity stays null, which opens the session
                // anonymously.
                if (endpoint.UserIdentity != null)
                {
                    if (endpoint.UserIdentity is X509IdentityToken x509Identity)
                    {
                        // Certificate tokens are rebuilt from the certificate object, so the
                        // identity keeps its private key for signing.
                        identity = new UserIdentity(x509Identity.Certificate);
                    }
                    else
                    {
                        // Username tokens are wrapped unchanged.
                        identity = new UserIdentity(endpoint.UserIdentity);
                    }
                }

                // Null lets the server choose its default locale.
                string[] preferredLocales = null;

                ClientCertificateValidator certificateValidator = appInstance.ApplicationConfiguration.CertificateValidator as ClientCertificateValidator;

                // ClientCertificateValidator
                if (certificateValidator != null)
                {
                    // Prepares the per-endpoint result for the configured URI before certificate
                    // checks run during Open.
                    certificateValidator.Initialize(config.EndpointURI);
                }

                // The session name is the application name when the connection has no name.
                // Otherwise it is the connection name combined with the computer name.
                string sessionId = string.IsNullOrEmpty(config.ConnectionName) ? appInstance.ApplicationConfiguration.ApplicationName : config.GetConnectionNameWithComputerName();
                // The counter is post-incremented on the shared record. With RetryCount 3, the
                // name ends in "_3" and the record keeps 4, so each attempt uses a different name.
                sessionId = $"{sessionId}_{config.RetryCount++}";

                // Uses the session's configured timeout. Failures during activation land in the
                // handlers below.
                session.Open(
                    sessionId,
                    (uint)session.SessionTimeout,
                    identity,
                    preferredLocales);
            }
            catch(MessageSecurityException mse)
            {
                result = false;
                // Security faults carry a WS-Security code in an inner FaultException, which is
                // turned into a hint. Without one, the original message is kept.
                message = GetErrorMessageByHttp(mse.InnerException as FaultException, mse.Message);
            }
            catch (Exception e)
            {
                result = false;
                // The plain exception text is the default message.
                message = e.Message;

                ServiceResultException sre = e as ServiceResultException;

                if (sre != null)
                {
                    // Known OPC UA status codes replace the text with a readable explanation.
                    message = GetErrorMessage(sre.StatusCode, message);
                }
            }

            // False leaves the session object in place but not open.
            return result;
        }

        /// <summary>
        /// Connects a client to the server.
        /// </summary>
        /// <param name="config">The connection settings to use.</param>
        /// <param name="appInstance">The client application instance.</param>
        /// <param name="session">The opened session.</param>
        /// <param name="message">The error message, if the connection failed.</param>
        /// <returns></returns>
        public static bool Connect(OpcUaClientConnection config, ApplicationInstance appInstance, out Opc.Ua.Client.Session session, out string message)
        {
            // Stays false until every step succeeds.
            bool result = false;

            // Null unless a Session object gets created below.
            session = null;

            message = "";

            // Stops before any network activity when required fields are missing.
            if (!CheckConnectionParameter(config, out message))
            {
                return result;
            }

            // 유효하지 않은 서버 인증서를 허용하도록 설정된 경우에만 인증서 Time 유효성 체크를 하지 않음
            var certificateValidator = appInstance.ApplicationConfiguration.CertificateValidator as ClientCertificateValidator;

            // Certificate time checks are disabled only when the connection allows invalid server
            // certificates. The setting stays on the shared validator for later connections of the
            // same application.
            if (certificateValidator != null && config.AcceptInvalidServerCert)
            {
                // 인증서 유효성 검사를 하지 않음
                certificateValidator.ValidateCertificateTime = 0;
            }

            // On failure, message already holds the reason, and session stays null.
            if (!TryCreateChannel(config, appInstance, out message, out ITransportChannel channel, out ConfiguredEndpoint endpoint, out EndpointDescriptionCollection availableEndpoints))
            {
                return result;
            }

            // The session gets the endpoint list from discovery, so it can compare endpoints
            // later. It is not yet open at this point.
            session = new Opc.Ua.Client.Session(channel, appInstance.ApplicationConfiguration, endpoint, null, availableEndpoints);
            // Copies the per-connection acceptance flag onto the session.
            session.AcceptInvalidServerCert = config.AcceptInvalidServerCert;
            // Asks the server for all service-level diagnostics in responses.
            session.ReturnDiagnostics = Opc.Ua.DiagnosticsMasks.ServiceAll;

            // On failure, the out session is not null, but it is not open either.
            if (!TryOpenSession(config, appInstance, channel, endpoint, availableEndpoints, ref session, out message))
            {
                return result;
            }

            // Both the channel and the activated session are ready.
            result = true;
            return result;
        }

        #region Convert
        // Point 클래스에서만 사용
        public static PointQuality StatusCodesToPointQuality(Opc.Ua.DataValue dataValue)
        {
            // Uses only the status code. The value and timestamps of the data value are ignored.
            return StatusCodesToPointQuality(dataValue.StatusCode);
        }

        /// <summary>
        /// Maps a status code to a point quality. Bad codes go through UAStatusToDAQuality, and the
        /// rest are matched below.
        /// </summary>
        public static Valrotia.PointQuality StatusCodesToPointQuality(Opc.Ua.StatusCode statusCode)
        {
            // No "Status Code" is treated as a "Good" Quality.
            PointQuality quality = PointQuality.Good;

            // Bad codes are delegated, so both mappings agree for failures.
            if (Opc.Ua.StatusCode.IsBad(statusCode))
            {
                return UAStatusToDAQuality(statusCode);
            }

            // Compares full code values. A good or uncertain code not listed below keeps the Good
            // default.
            switch (statusCode.Code)
            {
                case Opc.Ua.StatusCodes.GoodLocalOverride: { quality = PointQuality.LocalOverride; break; }
                case Opc.Ua.StatusCodes.Uncertain:
                case Opc.Ua.StatusCodes.UncertainReferenceOutOfServer:
                case Opc.Ua.StatusCodes.UncertainNoCommunicationLastUsableValue:
                case Opc.Ua.StatusCodes.UncertainSubstituteValue:
                // UncertainSensorNotAccurate gives plain Uncertain here, while UAStatusToDAQuality
                // maps it to SensorCal. This method never sends uncertain codes there.
                case Opc.Ua.StatusCodes.UncertainSensorNotAccurate:
                case Opc.Ua.StatusCodes.UncertainDataSubNormal:
                case Opc.Ua.StatusCodes.UncertainReferenceNotDeleted:
                case Opc.Ua.StatusCodes.UncertainNotAllNodesAvailable: { quality = PointQuality.Uncertain; break; }
                // An initial-value code is reported as waiting for data, not as uncertain.
                case Opc.Ua.StatusCodes.UncertainInitialValue: { quality = PointQuality.WaitingForInitialData; break; }
                case Opc.Ua.StatusCodes.UncertainLastUsableValue: { quality = PointQuality.LastUsable; break; }
                case Opc.Ua.StatusCodes.UncertainSubNormal: { quality = PointQuality.SubNormal; break; }
                case Opc.Ua.StatusCodes.UncertainEngineeringUnitsExceeded: { quality = PointQuality.EguExceeded; break; }
            }

            // Good is returned for good codes and for unlisted uncertain ones.
            return quality;
        }

        /// <summary>
        /// OPC UA 상태 코드를 OPC DA 품질값으로 변환한다.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static PointQuality UAStatusToDAQuality(StatusCode status)
        {
            // Exact matches come first, and broader rules apply only after the switch.
            switch (status.Code)
            {
                case StatusCodes.Good: return PointQuality.Good;
                case StatusCodes.GoodLocalOverride: return PointQuality.LocalOverride;

                case StatusCodes.Uncertain: return PointQuality.Uncertain;
                case StatusCodes.UncertainLastUsableValue: return PointQuality.LastUsable;
                // Sensor-accuracy uncertainty maps to the sensor-calibration quality.
                case StatusCodes.UncertainSensorNotAccurate: return PointQuality.SensorCal;
                case StatusCodes.UncertainEngineeringUnitsExceeded: return PointQuality.EguExceeded;
                case StatusCodes.UncertainSubNormal: return PointQuality.SubNormal;

                case StatusCodes.Bad: return PointQuality.Bad;
                // Communication errors map to their own quality, so they can be told apart from a
                // plain Bad.
                case StatusCodes.BadCommunicationError: return PointQuality.CommFailure;
                case StatusCodes.BadWaitingForInitialData: return PointQuality.WaitingForInitialData;
                case StatusCodes.BadConfigurationError: return PointQuality.ConfigErr;
                case StatusCodes.BadNotConnected: return PointQuality.NotConnected;
                case StatusCodes.BadDeviceFailure: return PointQuality.DeviceFailure;
                case StatusCodes.BadSensorFailure: return PointQuality.SensorFailure;
                case StatusCodes.BadOutOfService: return PointQuality.OutOfService;
            }

            // 위의 모든 경우 중에 없을때
            if (Opc.Ua.StatusCode.IsBad(status))
            {
                // Any other bad code, for example BadTimeout, becomes generic Bad.
                return PointQuality.Bad;
            }
            if (Opc.Ua.StatusCode.IsUncertain(status))
            {
                // Unlisted uncertain codes become generic Uncertain.
                return PointQuality.Uncertain;
            }

            // Anything left is good.
            return PointQuality.Good;
        }

        /// <summary>
        /// 값이 주어진 데이터 타입과 value rank 에 맞는지 확인한다.
        /// </summary>
        /// <param name="type"> Opc.Ua.BuiltInType </param>
        /// <param name="valueRank"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool CheckValueType(BuiltInType type, int valueRank, object value)
        {
            // False unless a matching case sets it.
            bool result = false;

            if (value == null)
            {
                // Null never matches, whatever the type.
                return false;
            }

            // Array cases test by casting. A failed cast throws InvalidCastException, and the
            // catch turns it into false.
            try
            {
                switch (type)
                {
                    case BuiltInType.Boolean:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                // Scalars must be exactly this CLR type. A boxed Int32 offered for
                                // Boolean, for instance, is rejected.
                                result = value.GetType().FullName == typeof(System.Boolean).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // The cast is the check. Reaching the next statement proves the
                                // value is a bool array.
                                var temp = (System.Boolean[])value;
                                result = true;
                            }

                            break;
                        }
                    case BuiltInType.SByte:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                result = value.GetType().FullName == typeof(System.SByte).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // Same cast-as-check for sbyte arrays.
                                var temp = (System.SByte[])value;
                                result = true;
                            }

                            break;
                        }
                    case BuiltInType.Byte:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                result = value.GetType().FullName == typeof(System.Byte).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // The cast proves the value is a byte array.
                                var temp = (System.Byte[])value;
                                result = true;
                            }
                            else
                            {
                                // Ranks other than scalar or one-dimensional are rejected. The
                                // other cases leave result false for them too.
                                result = false;
                            }
                            break;
                        }
                    case BuiltInType.Int16:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                // Exact short type required. An int holding a small number does
                                // not pass.
                                result = value.GetType().FullName == typeof(System.Int16).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // A failed cast to short[] is caught below and gives false.
                                var temp = (System.Int16[])value;
                                result = true;
                            }
                            break;
                        }
                    case BuiltInType.UInt16:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                result = value.GetType().FullName == typeof(System.UInt16).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // A ushort[] cast failure also ends in the catch.
                                var temp = (System.UInt16[])value;
                                result = true;
                            }
                            break;
                        }
                    case BuiltInType.Int32:
                    // The abstract Integer type shares the Int32 checks, so values must be 32-bit
                    // ints.
                    case BuiltInType.Integer:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                // Exact Int32 required for both Int32 and Integer.
                                result = value.GetType().FullName == typeof(System.Int32).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // int[] cast check for both types.
                                var temp = (System.Int32[])value;
                                result = true;
                            }
                            break;
                        }
                    case BuiltInType.UInt32:
                    case BuiltInType.UInteger:
                    // UInteger and StatusCode are both accepted as UInt32 values.
                    case BuiltInType.StatusCode:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                // The value must be exactly a uint.
                                result = value.GetType().FullName == typeof(System.UInt32).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // uint[] cast check.
                                var temp = (System.UInt32[])value;
                                result = true;
                            }
                            break;
                        }
                    case BuiltInType.Int64:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                // The value must be exactly a long. A boxed int is rejected.
                                result = value.GetType().FullName == typeof(System.Int64).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // long[] cast check.
                                var temp = (System.Int64[])value;
                                result = true;
                            }
                            break;
                        }
                    case BuiltInType.UInt64:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                // Exact ulong required.
                                result = value.GetType().FullName == typeof(System.UInt64).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // ulong[] cast check.
                                var temp = (System.UInt64[])value;
                                result = true;
                            }

                            break;
                        }
                    case BuiltInType.Float:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                // The OPC UA Float type corresponds to System.Single.
                                result = value.GetType().FullName == typeof(System.Single).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // float[] cast check.
                                var temp = (System.Single[])value;
                                result = true;
                            }

                            break;
                        }
                    case BuiltInType.Double:
                    // The abstract Number type is accepted as Double.
                    case BuiltInType.Number:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                // Exact double required. Floats and integers are rejected.
                                result = value.GetType().FullName == typeof(System.Double).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // double[] cast check.
                                var temp = (System.Double[])value;
                                result = true;
                            }

                            break;
                        }
                    case BuiltInType.String:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                // Exact string required.
                                result = value.GetType().FullName == typeof(System.String).FullName;
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // string[] cast check.
                                var temp = (System.String[])value;
                                result = true;
                            }

                            break;
                        }
                    case BuiltInType.DateTime:
                        {
                            if (valueRank == ValueRanks.Scalar)
                            {
                                // A scalar DateTime accepts a string value as is.
                                result = value.GetType().FullName == typeof(System.String).FullName;
                                if (result == false)    // string이 아닌 경우 날짜로 변환 가능한지 확인
                                {
                                    // Other values pass when their text parses as a date in the
                                    // current culture. For example, a DateTime object's ToString
                                    // output parses back.
                                    result = DateTime.TryParse((string)value.ToString(), out _);
                                }
                            }
                            else if (valueRank == ValueRanks.OneDimension)
                            {
                                // DateTime[] cast check.
                                var temp = (System.DateTime[])value;
                                result = true;
                            }

                            break;
                        }
                    case BuiltInType.Null:
                    case BuiltInType.ByteString:
                    case BuiltInType.XmlElement:
                    case BuiltInType.Guid:
                    case BuiltInType.NodeId:
                    case BuiltInType.ExpandedNodeId:
                    case BuiltInType.Variant:
                    case BuiltInType.ExtensionObject:
                    case BuiltInType.DataValue:
                    case BuiltInType.DiagnosticInfo:
                    case BuiltInType.QualifiedName:
                    case BuiltInType.LocalizedText:
                    default:
                        // Structured, identifier and variant types are never accepted by this
                        // check.
                        result = false;
                        break;
                }
            }
            catch
            {
                // Any cast failure in the array branches ends here.
                result = false;
            }

            // True only when a case proved the value matches the type and rank.
            return result;
        }

        /// <summary>
        /// Looks up a standard variable type NodeId by its exact, case-sensitive name. Unknown
        /// names give null.
        /// </summary>
        public static Opc.Ua.NodeId GetVariableTypeIds(string name)
        {
            // Null is returned for any name missing from the list below.
            Opc.Ua.NodeId nodeId = null;
            switch (name)
            {
                case "BaseVariableType":
                    nodeId = Opc.Ua.VariableTypeIds.BaseVariableType;
                    break;
                case "BaseDataVariableType":
                    nodeId = Opc.Ua.VariableTypeIds.BaseDataVariableType;
                    break;
                case "PropertyType":
                    nodeId = Opc.Ua.VariableTypeIds.PropertyType;
                    break;
                case "DataTypeDescriptionType":
                    nodeId = Opc.Ua.VariableTypeIds.DataTypeDescriptionType;
                    break;
                case "DataTypeDictionaryType":
                    nodeId = Opc.Ua.VariableTypeIds.DataTypeDictionaryType;
                    break;
                case "ServerVendorCapabilityType":
                    nodeId = Opc.Ua.VariableTypeIds.ServerVendorCapabilityType;
                    break;
                case "ServerStatusType":
                    nodeId = Opc.Ua.VariableTypeIds.ServerStatusType;
                    break;
                case "BuildInfoType":
                    nodeId = Opc.Ua.VariableTypeIds.BuildInfoType;
                    break;
                case "ServerDiagnosticsSummaryType":
                    nodeId = Opc.Ua.VariableTypeIds.ServerDiagnosticsSummaryType;
                    break;
                case "SamplingIntervalDiagnosticsArrayType":
                    nodeId = Opc.Ua.VariableTypeIds.SamplingIntervalDiagnosticsArrayType;
                    break;
                case "SamplingIntervalDiagnosticsType":
                    nodeId = Opc.Ua.VariableTypeIds.SamplingIntervalDiagnosticsType;
                    break;
                case "SubscriptionDiagnosticsArrayType":
                    nodeId = Opc.Ua.VariableTypeIds.SubscriptionDiagnosticsArrayType;
                    break;
                case "SubscriptionDiagnosticsType":
                    nodeId = Opc.Ua.VariableTypeIds.SubscriptionDiagnosticsType;
                    break;
                case "SessionDiagnosticsArrayType":
                    nodeId = Opc.Ua.VariableTypeIds.SessionDiagnosticsArrayType;
                    break;
                case "SessionDiagnosticsVariableType":
                    nodeId = Opc.Ua.VariableTypeIds.SessionDiagnosticsVariableType;
                    break;
                case "SessionSecurityDiagnosticsArrayType":
                    nodeId = Opc.Ua.VariableTypeIds.SessionSecurityDiagnosticsArrayType;
                    break;
                case "SessionSecurityDiagnosticsType":
                    nodeId = Opc.Ua.VariableTypeIds.SessionSecurityDiagnosticsType;
                    break;
                case "OptionSetType":
                    nodeId = Opc.Ua.VariableTypeIds.OptionSetType;
                    break;
                case "StateVariableType":
                    nodeId = Opc.Ua.VariableTypeIds.StateVariableType;
                    break;
                case "TransitionVariableType":
                    nodeId = Opc.Ua.VariableTypeIds.TransitionVariableType;
                    break;
                case "FiniteStateVariableType":
                    nodeId = Opc.Ua.VariableTypeIds.FiniteStateVariableType;
                    break;
                case "FiniteTransitionVariableType":
                    nodeId = Opc.Ua.VariableTypeIds.FiniteTransitionVariableType;
                    break;
                case "DataItemType":
                    nodeId = Opc.Ua.VariableTypeIds.DataItemType;
                    break;
                case "AnalogItemType":
                    nodeId = Opc.Ua.VariableTypeIds.AnalogItemType;
                    break;
                case "DiscreteItemType":
                    nodeId = Opc.Ua.VariableTypeIds.DiscreteItemType;
                    break;
                case "TwoStateDiscreteType":
                    nodeId = Opc.Ua.VariableTypeIds.TwoStateDiscreteType;
                    break;
                case "MultiStateDiscreteType":
                    nodeId = Opc.Ua.VariableTypeIds.MultiStateDiscreteType;
                    break;
                case "MultiStateValueDiscreteType":
                    nodeId = Opc.Ua.VariableTypeIds.MultiStateValueDiscreteType;
                    break;
                case "ArrayItemType":
                    nodeId = Opc.Ua.VariableTypeIds.ArrayItemType;
                    break;
                case "YArrayItemType":
                    nodeId = Opc.Ua.VariableTypeIds.YArrayItemType;
                    break;
                case "XYArrayItemType":
                    nodeId = Opc.Ua.VariableTypeIds.XYArrayItemType;
                    break;
                case "ImageItemType":
                    nodeId = Opc.Ua.VariableTypeIds.ImageItemType;
                    break;
                case "CubeItemType":
                    nodeId = Opc.Ua.VariableTypeIds.CubeItemType;
                    break;
                case "NDimensionArrayItemType":
                    nodeId = Opc.Ua.VariableTypeIds.NDimensionArrayItemType;
                    break;
                case "TwoStateVariableType":
                    nodeId = Opc.Ua.VariableTypeIds.TwoStateVariableType;
                    break;
                case "ConditionVariableType":
                    nodeId = Opc.Ua.VariableTypeIds.ConditionVariableType;
                    break;
                case "ProgramDiagnosticType":
                    nodeId = Opc.Ua.VariableTypeIds.ProgramDiagnosticType;
                    break;
                default:
                    break;
            }
            // Callers must handle null for names that are not listed.
            return nodeId;
        }
        #endregion

        #region Session Services
        /// <summary>
        /// Return the BrowseName for a node
        /// </summary>
        /// <param name="session"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public static QualifiedName GetBrowseName(Opc.Ua.Client.Session session, Opc.Ua.NodeId nodeId)
        {
            // Null is returned on any failure, including a value that is not a QualifiedName.
            QualifiedName result = null;
            Opc.Ua.ReadValueIdCollection nodesToRead = new Opc.Ua.ReadValueIdCollection();

            Opc.Ua.ReadValueId itemValue = new Opc.Ua.ReadValueId();
            itemValue.NodeId = nodeId;
            // Reads only the BrowseName attribute of the one node.
            itemValue.AttributeId = Opc.Ua.Attributes.BrowseName;
            nodesToRead.Add(itemValue);

            Opc.Ua.DataValueCollection results = null;
            Opc.Ua.DiagnosticInfoCollection diagnosticInfos = null;

            try
            {
                Opc.Ua.RequestHeader requestHeader = new Opc.Ua.RequestHeader();
                requestHeader.ReturnDiagnostics = (uint)nodesToRead.Count;
                requestHeader.Timestamp = DateTime.UtcNow;

                // maxAge is in milliseconds. Int32.MaxValue, about 24.8 days, lets the server
                // answer from its cache instead of going to the device.
                double maxAge = (double)0x7fffffff;

                // Timestamps are not needed for a browse name, so none are requested.
                Opc.Ua.ResponseHeader responseHeader = session.Read(
                    null,
                    maxAge,
                    Opc.Ua.TimestampsToReturn.Neither,
                    nodesToRead,
                    out results,
                    out diagnosticInfos);

                // A failed service call is logged, and null is returned without an exception.
                if (!Opc.Ua.StatusCode.IsGood(responseHeader.ServiceResult))
                {
                    string message = "UA Client: GetBrowseName failed";
                    // Passing "" gives an empty string for unknown codes, so the log line then has
                    // no suffix.
                    var errorString = GetErrorMessage(responseHeader.ServiceResult.Code, "");

                    if (!string.IsNullOrEmpty(errorString))
                    {
                        message += ": " + errorString;
                    }

                    Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Error, message);
                    return result;
                }

                if (results.Count == 0)
                {
                    // Thrown on purpose so the catch below logs it with the node id.
                    throw new Exception("Results length is '0'.");
                }

                // A count mismatch is only logged. The first result is still used.
                if (results.Count != nodesToRead.Count)
                {
                    Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Information,
                        "UA Client: Results count does not match with requests count.  NodeId={0}", nodeId.ToString());
                }

                // "as" yields null when the value is not a QualifiedName, for example when the
                // item itself had a bad status.
                result = results[0].Value as Opc.Ua.QualifiedName;
            }
            catch (ThreadAbortException ex)
            {
                // Thread aborts are passed on, so a worker that is being stopped does not carry on
                // as if this were a read error.
                throw ex;
            }
            catch (Exception ex)
            {
                Opc.Ua.ServiceResultException exServiceResult = ex as Opc.Ua.ServiceResultException;

                string message = ex.Message;
                if (exServiceResult != null)
                {
                    // Known status codes are logged with their readable explanation.
                    message = GetErrorMessage(exServiceResult.StatusCode, exServiceResult.Message);
                }

                Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Error,
                    "UA Client: BrowseName read error: NodeId='{0}': {1}",
                    nodeId.ToString(),
                    message);

                // Every logged failure returns null.
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Return the node class for a node
        /// </summary>
        /// <param name="session"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public static Opc.Ua.NodeClass GetNodeClass(Opc.Ua.Client.Session session, Opc.Ua.NodeId nodeId)
        {
            // A failed service call returns Variable, while an exception returns Unspecified
            // below. Callers see different defaults for the two failure kinds.
            Opc.Ua.NodeClass nodeClass = Opc.Ua.NodeClass.Variable;
            Opc.Ua.ReadValueIdCollection nodesToRead = new Opc.Ua.ReadValueIdCollection();

            Opc.Ua.ReadValueId itemValue = new Opc.Ua.ReadValueId();
            itemValue.NodeId = nodeId;
            // Reads the NodeClass attribute of the single node.
            itemValue.AttributeId = Opc.Ua.Attributes.NodeClass;
            nodesToRead.Add(itemValue);

            Opc.Ua.DataValueCollection results = null;
            Opc.Ua.DiagnosticInfoCollection diagnosticInfos = null;

            try
            {
                Opc.Ua.RequestHeader requestHeader = new Opc.Ua.RequestHeader();
                requestHeader.ReturnDiagnostics = (uint)nodesToRead.Count;
                requestHeader.Timestamp = DateTime.UtcNow;

                // Same cache-friendly maxAge as GetBrowseName.
                double maxAge = (double)0x7fffffff;

                Opc.Ua.ResponseHeader responseHeader = session.Read(
                    null,
                    maxAge,
                    Opc.Ua.TimestampsToReturn.Neither,
                    nodesToRead,
                    out results,
                    out diagnosticInfos);

                if (!Opc.Ua.StatusCode.IsGood(responseHeader.ServiceResult))
                {
                    string message = "UA Client: GetNodeClass failed";
                    var errorString = GetErrorMessage(responseHeader.ServiceResult.Code, "");

                    if (!string.IsNullOrEmpty(errorString))
                    {
                        message += ": " + errorString;
                    }

                    Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Error, message);
                    // Returns the Variable default after logging, not Unspecified.
                    return nodeClass;
                }

                if (results.Count == 0)
                {
                    // Thrown so the catch records the failure and returns Unspecified.
                    throw new Exception("Results length is '0'.");
                }

                if (results.Count != nodesToRead.Count)
                {
                    Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Information,
                        "UA Client: Results count does not match with requests count.  NodeId={0}", nodeId.ToString());
                }

                // Unboxes the returned value into the enum. A null value throws, which the catch
                // turns into Unspecified.
                nodeClass = (Opc.Ua.NodeClass)results[0].Value;
            }
            catch (ThreadAbortException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                Opc.Ua.ServiceResultException exServiceResult = ex as Opc.Ua.ServiceResultException;

                string message = ex.Message;
                if (exServiceResult != null)
                {
                    message = GetErrorMessage(exServiceResult.StatusCode, exServiceResult.Message);
                }

                Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Error,
                    "UA Client: NodeClass read error: NodeId='{0}': {1}",
                    nodeId.ToString(),
                    message);

                // Exceptions give Unspecified, which callers can recognize as "unknown".
                nodeClass = Opc.Ua.NodeClass.Unspecified;
            }

            return nodeClass;
        }

        /// <summary>
        /// Return the num value for a node's DataType
        /// </summary>
        /// <param name="session"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public static Opc.Ua.BuiltInType GetDataType(Opc.Ua.Client.Session session, Opc.Ua.NodeId nodeId)
        {
            // Null is returned for every kind of failure, so callers cannot tell them apart.
            Opc.Ua.BuiltInType builtInType = Opc.Ua.BuiltInType.Null;
            Opc.Ua.ReadValueIdCollection nodesToRead = new Opc.Ua.ReadValueIdCollection();

            Opc.Ua.ReadValueId itemValue = new Opc.Ua.ReadValueId();
            itemValue.NodeId = nodeId;
            // Reads the node's DataType attribute, which holds a data-type NodeId.
            itemValue.AttributeId = Opc.Ua.Attributes.DataType;
            nodesToRead.Add(itemValue);

            Opc.Ua.DataValueCollection results = null;
            Opc.Ua.DiagnosticInfoCollection diagnosticInfos = null;

            try
            {
                Opc.Ua.RequestHeader requestHeader = new Opc.Ua.RequestHeader();
                requestHeader.ReturnDiagnostics = (uint)nodesToRead.Count;
                requestHeader.Timestamp = DateTime.UtcNow;

                // Same cache-friendly maxAge as the other single-attribute reads.
                double maxAge = (double)0x7fffffff;

                Opc.Ua.ResponseHeader responseHeader = session.Read(
                    null,
                    maxAge,
                    Opc.Ua.TimestampsToReturn.Neither,
                    nodesToRead,
                    out results,
                    out diagnosticInfos);

                if (!Opc.Ua.StatusCode.IsGood(responseHeader.ServiceResult))
                {
                    string message = "UA Client: DataType failed";
                    var errorString = GetErrorMessage(responseHeader.ServiceResult.Code, "");

                    if (!string.IsNullOrEmpty(errorString))
                    {
                        message += ": " + errorString;
                    }

                    Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Error, message);
                    // The service call failed, so the Null default is returned after logging.
                    return builtInType;
                }

                if (results.Count == 0)
                {
                    throw new Exception("Results length is '0'.");
                }

                if (results.Count != nodesToRead.Count)
                {
                    Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Information,
                        "UA Client: Results count does not match with requests count.  NodeId={0}", nodeId.ToString());
                }

                // The data-type NodeId is mapped to its built-in type by the OPC UA type library.
                builtInType = Opc.Ua.TypeInfo.GetBuiltInType((Opc.Ua.NodeId)results[0].Value);
            }
            catch (ThreadAbortException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                Opc.Ua.ServiceResultException exServiceResult = ex as Opc.Ua.ServiceResultException;

                string message = ex.Message;
                if (exServiceResult != null)
                {
                    message = GetErrorMessage(exServiceResult.StatusCode, exServiceResult.Message);
                }

                Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Error,
                    "UA Client: DataType read error: NodeId='{0}': {1}",
                    nodeId.ToString(),
                    message);
            }

            // Unlike the other readers, the catch leaves the default untouched, so Null is
            // returned there too.
            return builtInType;
        }

        /// <summary>
        /// Parses a browse name and converts it to a node id using the specified IdType.
        /// </summary>
        /// <param name="idType"></param>
        /// <param name="browseName"></param>
        /// <returns></returns>
        public static Opc.Ua.NodeId TryParseNodeId(Opc.Ua.IdType idType, Opc.Ua.QualifiedName browseName)
        {
            // Builds a NodeId of the requested identifier type from the browse name's text and
            // namespace index.
            Opc.Ua.NodeId parsedNodeId = null;
            switch (idType)
            {
                case Opc.Ua.IdType.Numeric:
                    {
                        int value;
                        // Numeric ids need the name to parse as an int. For example, "1001" in
                        // namespace 2 gives ns=2;i=1001.
                        if (int.TryParse(browseName.Name, out value))
                        {
                            parsedNodeId = new Opc.Ua.NodeId(value, browseName.NamespaceIndex);
                        }
                        break;
                    }
                case Opc.Ua.IdType.String:
                    {
                        // The name becomes a string identifier unchanged.
                        parsedNodeId = new Opc.Ua.NodeId(browseName.Name, browseName.NamespaceIndex);
                        break;
                    }
                case Opc.Ua.IdType.Guid:
                    {
                        Guid value;
                        // GUID ids need a parsable GUID string.
                        if (Guid.TryParse(browseName.Name, out value))
                        {
                            parsedNodeId = new NodeId(value, browseName.NamespaceIndex);
                        }
                        break;
                    }
                default:
                    break;
            }

            // fall back to a string identifier.
            if (parsedNodeId == null)
            {
                // Unparsable names, and Opaque or unknown id types, become string ids. For
                // example, Numeric with "Temp" gives ns=n;s=Temp.
                parsedNodeId = new Opc.Ua.NodeId(browseName.Name, browseName.NamespaceIndex);
            }
            // Never null, because the fallback above always produces a NodeId.
            return parsedNodeId;
        }

        public static Opc.Ua.StatusCode BatchRead(
            Opc.Ua.Client.Session session,
            IEnumerable<Opc.Ua.NodeId> nodeIds,
            IEnumerable<uint> attributeIds,
            int maxNodesPerRead,
            out Opc.Ua.DataValueCollection results,
            out Opc.Ua.DiagnosticInfoCollection diagnosticInfos)
        {
            // Builds the cross product of nodes and attributes in node-major order. For 2 nodes
            // and 3 attributes there are 6 requests, node one's three first, and results follow
            // that order.
            Opc.Ua.ReadValueIdCollection undone = new Opc.Ua.ReadValueIdCollection();

            foreach (Opc.Ua.NodeId nodeId in nodeIds)
            {
                foreach (uint attributeId in attributeIds)
                {
                    Opc.Ua.ReadValueId itemValue = new Opc.Ua.ReadValueId();
                    itemValue.NodeId = nodeId;
                    itemValue.AttributeId = attributeId;
                    undone.Add(itemValue);
                }
            }

            // Delegates to the batching overload, which splits the list by maxNodesPerRead.
            return BatchRead(session, undone, maxNodesPerRead, out results, out diagnosticInfos);
        }

        /// <summary>
        /// MaxRead에 설정한 Node를 통해 Attribute 값을 읽는다.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="nodesToRead"></param>
        /// <param name="maxNodesPerRead"></param>
        /// <param name="results"></param>
        /// <param name="diagnosticInfos"></param>
        /// <returns></returns>
        public static Opc.Ua.StatusCode BatchRead(
            Opc.Ua.Client.Session session,
            Opc.Ua.ReadValueIdCollection nodesToRead,
            int maxNodesPerRead,
            out Opc.Ua.DataValueCollection results,
            out Opc.Ua.DiagnosticInfoCollection diagnosticInfos)
        {
            // Returned unchanged when there is nothing to read, because the loop below does not
            // run.
            Opc.Ua.StatusCode result = Opc.Ua.StatusCodes.Bad;

            // Results from all successful batches are appended here in request order.
            results = new Opc.Ua.DataValueCollection();
            diagnosticInfos = new Opc.Ua.DiagnosticInfoCollection();

            Opc.Ua.DataValueCollection resultsPerRead = new Opc.Ua.DataValueCollection();
            Opc.Ua.DiagnosticInfoCollection diagnosticInfosPerRead = new Opc.Ua.DiagnosticInfoCollection();

            // MaxNodesPerRead는 서버의 capability(능력)을 나타내는 속성이라 Read 작업에서 한번의 Request에 서버가 연결될 수 있는 Node의 최대개수를 의미한다.

            // Request 몇 번할 것인가 계산
            int length = Enumerable.Count(nodesToRead);
            // Ceiling division. With 250 items and a limit of 100, 2 + 1 = 3 requests of 100, 100
            // and 50. A limit of 0 throws DivideByZeroException, so maxNodesPerRead must be
            // positive.
            int batchSize = length / maxNodesPerRead + ((length % maxNodesPerRead == 0) ? 0 : 1);

            // Passed as Read's maxAge argument, in milliseconds.
            double timeout = Int32.MaxValue;
            for (int ii = 0; ii < batchSize; ii++)
            {
                // Request시 계속 작업을 해 줌(Take & Skip)
                int offset = ii * maxNodesPerRead;
                // Each request takes up to the limit, starting at its offset.
                int count = maxNodesPerRead;

                if (count + offset > length)
                {
                    // Trims the last batch. With 250 items, offset 200 gives count 50.
                    count = length - offset;
                }

                // Copies the slice into its own collection for this request.
                Opc.Ua.ReadValueIdCollection args = new Opc.Ua.ReadValueIdCollection(Enumerable.Take(Enumerable.Skip(nodesToRead, offset), count));

                // start the batch read operation.
                Opc.Ua.RequestHeader requestHeader = new Opc.Ua.RequestHeader();

                requestHeader.ReturnDiagnostics = (uint)Enumerable.Count(args);
                requestHeader.Timestamp = DateTime.UtcNow;

                // Both source and server timestamps are requested for the values.
                Opc.Ua.ResponseHeader responseHeader = session.Read(
                    requestHeader,
                    timeout,
                    Opc.Ua.TimestampsToReturn.Both,
                    args,
                    out resultsPerRead,
                    out diagnosticInfosPerRead);

                // Holds the last service result, so the return value reflects the batch that ended
                // the loop.
                result = responseHeader.ServiceResult;

                // Good and uncertain results both count as success, and their values are kept.
                if (Opc.Ua.StatusCode.IsNotBad(responseHeader.ServiceResult))
                {
                    // Refreshed once per successful batch.
                    UpdateLastKeepAliveTime(session);

                    // Results stay in the same order as nodesToRead, batch by batch.
                    results.AddRange(resultsPerRead);
                    diagnosticInfos.AddRange(diagnosticInfosPerRead);

                    continue;
                }

                // A bad batch stops the loop. Results then hold only earlier batches, so callers
                // should compare counts.
                break;
            }

            // The status of the last request sent, or Bad if none was sent.
            return result;
        }

        public static Opc.Ua.StatusCode BatchTranslateBrowsePathsToNodeIds(Opc.Ua.Client.Session session, Opc.Ua.BrowsePathCollection nodesToRead, int maxNodesPerRead, out Opc.Ua.BrowsePathResultCollection results, out Opc.Ua.DiagnosticInfoCollection diagnosticInfos)
        {
            // Created before any request, so callers always get non-null collections.
            results = new Opc.Ua.BrowsePathResultCollection();
            diagnosticInfos = new Opc.Ua.DiagnosticInfoCollection();

            // number of calls  ceil(값)   : 올림
            var repeat = (nodesToRead.Count / maxNodesPerRead) + ((nodesToRead.Count % maxNodesPerRead == 0) ? 0 : 1);
            BrowsePathCollection temp;

            // Returned as is when the path list is empty, because no request is sent.
            Opc.Ua.StatusCode ret = StatusCodes.Bad;

            for (int ii = 0; ii < repeat; ii++)
            {
                // Same slicing as BatchRead, with the final batch trimmed to what remains.
                int offset = ii * maxNodesPerRead;
                int count = maxNodesPerRead;

                if (count + offset > nodesToRead.Count)
                {
                    // For 250 paths with a limit of 100, the third request covers 50.
                    count = nodesToRead.Count - offset;
                }

                // Skip and Take select this batch's slice of the paths.
                temp = new BrowsePathCollection(nodesToRead.Skip(ii * maxNodesPerRead).Take(count));

                BrowsePathResultCollection tempResults;
                DiagnosticInfoCollection diagnosticInfosResult;

                // A null request header lets the session build the default one.
                var response = session.TranslateBrowsePathsToNodeIds(null, temp, out tempResults, out diagnosticInfosResult);

                // Records the service result of the last request sent.
                ret = response.ServiceResult;
                if (Opc.Ua.StatusCode.IsNotBad(response.ServiceResult))
                {
                    // Results are appended in the order of the browse paths.
                    results.AddRange(tempResults);
                    diagnosticInfos.AddRange(diagnosticInfosResult);
                    // Refreshed only after a successful batch.
                    UpdateLastKeepAliveTime(session);
                }
                else
                {
                    // Logs the readable error together with the endpoint URL, then stops. Later
                    // batches are not sent.
                    Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Error, $"UA Client: {"TranslateBrowsePathsToNodeIds"} error: {GetErrorMessage(ret.Code, "")}: Endpoint='{session.Endpoint.EndpointUrl}'");
                    break;
                }
            }

            // Bad means the results are incomplete. Good means every batch succeeded.
            return ret;
        }

        /// <summary>
        /// Updates the namespace URIs configured into the client configuration if the 
        /// server namespace table is different.
        /// </summary>
        /// <param name="clientSession"></param>
        /// <param name="connectionConfig"></param>
        public static void UpdateNamespaceUris(Opc.Ua.Client.Session clientSession, OpcUaClientConnection connectionConfig)
        {
            // Without a session there is no namespace table to copy.
            if (clientSession == null)
            {
                return;
            }

            // 서버의 namespace URI 목록
            foreach (string serverUri in clientSession.NamespaceUris.ToArray())
            {
                // Passes each server namespace URI, in table order, to the connection record.
                connectionConfig.AddToNamespaces(serverUri);
            }
        }

        #region Convert To Point
        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertUInt64ArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // With isValiant, each element is wrapped in a Variant. Otherwise the typed array is
            // returned. Either way the index range covers all elements.
            if (isValiant)
            {
                // Set first so the out parameter has a value before the cast, which may throw.
                indexRange = new NumericRange();
                ulong[] array = (ulong[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // For a 4-element array the range is 0:3, meaning the whole array.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            ulong[] array2 = (ulong[])value;
            // The typed array is returned, with the same full-array range.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <returns></returns>
        public static object ConvertInt64ArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // Same conversion for long arrays. A value that is not a long[] throws
            // InvalidCastException.
            if (isValiant)
            {
                indexRange = new NumericRange();
                long[] array = (long[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // The range covers all elements, for example 0:9 for ten values.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            long[] array2 = (long[])value;
            // Unwrapped path with the same full range.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertUInt32ArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // uint[] input. Elements keep their unsigned type inside each Variant.
            if (isValiant)
            {
                indexRange = new NumericRange();
                uint[] array = (uint[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // Full-array range for the wrapped result.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            uint[] array2 = (uint[])value;
            // Full-array range for the typed result.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertUInt16ArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // ushort[] input, converted the same way as the other integer helpers.
            if (isValiant)
            {
                indexRange = new NumericRange();
                ushort[] array = (ushort[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // The index range matches the element count.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            ushort[] array2 = (ushort[])value;
            // The typed array is returned with its full range.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertByteArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // byte[] input. With isValiant, each byte becomes its own Variant, not one byte
            // string.
            if (isValiant)
            {
                indexRange = new NumericRange();
                byte[] array = (byte[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // Full range over the individual byte elements.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            byte[] array2 = (byte[])value;
            // The typed byte array is returned with its full range.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertSByteArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // sbyte[] input, wrapped per element when requested.
            if (isValiant)
            {
                indexRange = new NumericRange();
                sbyte[] array = (sbyte[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // Full range for the wrapped array.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            sbyte[] array2 = (sbyte[])value;
            // Full range for the typed array.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertBooleanArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // bool[] input, wrapped per element when requested.
            if (isValiant)
            {
                indexRange = new NumericRange();
                bool[] array = (bool[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // Full range over all flags.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            bool[] array2 = (bool[])value;
            // Typed bool array with its full range.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertStringArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // string[] input. Unlike the other helpers, the out range is assigned only after
            // wrapping.
            if (isValiant)
            {
                string[] array = (string[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // Full range over the strings.
                indexRange = new NumericRange(0, variant.Length - 1);

                return variant;
            }

            string[] array2 = (string[])value;
            // The typed string array is returned with its full range.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertDateTimeArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // DateTime[] input, wrapped per element when requested.
            if (isValiant)
            {
                indexRange = new NumericRange();
                DateTime[] array = (DateTime[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // Full range over all timestamps.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            DateTime[] array2 = (DateTime[])value;
            // Typed DateTime array with its full range.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertDoubleArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // double[] input, wrapped per element when requested.
            if (isValiant)
            {
                indexRange = new NumericRange();
                double[] array = (double[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // Full range for the wrapped doubles.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            double[] array2 = (double[])value;
            // Typed double array with its full range.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertFloatArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // float[] input, wrapped per element when requested.
            if (isValiant)
            {
                indexRange = new NumericRange();
                float[] array = (float[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // Full range for the wrapped floats.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            float[] array2 = (float[])value;
            // Typed float array with its full range.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertInt32ArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // int[] input, wrapped per element when requested.
            if (isValiant)
            {
                indexRange = new NumericRange();
                int[] array = (int[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // Full range for the wrapped ints.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            int[] array2 = (int[])value;
            // Typed int array with its full range.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexRange"></param>
        /// <returns></returns>
        public static object ConvertInt16ArrayValue(object value, out NumericRange indexRange, bool isValiant)
        {
            // short[] input, wrapped per element when requested.
            if (isValiant)
            {
                indexRange = new NumericRange();
                short[] array = (short[])value;
                Variant[] variant = new Variant[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    variant[i] = new Variant(array[i]);
                }
                // Full range for the wrapped shorts.
                indexRange = new NumericRange(0, variant.Length - 1);
                return variant;
            }

            short[] array2 = (short[])value;
            // Typed short array with its full range.
            indexRange = new NumericRange(0, array2.Length - 1);
            return array2;
        }

        /// <summary>
        /// Turns an array of hex strings into an array of byte strings. There is no Variant option.
        /// </summary>
        public static object ConvertByteStringArrayValue(
            object value,
            out NumericRange indexRange)
        {
            // The input must be a string array. Anything else throws InvalidCastException.
            string[] array = (string[])value;

            byte[][] encodedValue = new byte[array.Length][];

            for (int ii = 0; ii < array.Length; ii++)
            {
                // Each hex string is decoded separately. For example, "0A1B" becomes the two bytes
                // 0x0A and 0x1B.
                encodedValue[ii] = Utils.FromHexString(array[ii]);
            }

            // The range covers every decoded byte string.
            indexRange = new NumericRange(0, encodedValue.Length - 1);
            return encodedValue;
        }
        #endregion

        /// <summary>
        /// Returns true if the browse result has a continuation point.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool IsValidContinuationPoint(BrowseResult result)
        {
            // Only null ends paging. Any returned array, even an empty one, counts as a
            // continuation point.
            return result.ContinuationPoint != null;
        }

        /// <summary>
        /// Returns 0 for every node class except Variable. Variables get 2 when typed as
        /// BaseDataVariableType and 1 otherwise.
        /// </summary>
        public static uint ConvertElementType(NodeClass nodeClass, uint typeDefinitionId)
        {
            // Non-variable nodes keep 0.
            uint ElementType = 0;
            if (nodeClass == NodeClass.Variable)
            {
                // The type-definition id is compared as a plain number, so a match is only
                // possible for namespace-0 style numeric ids.
                if (typeDefinitionId == (uint)VariableTypeIds.BaseDataVariableType)
                {
                    ElementType = 2;
                }
                else
                {
                    ElementType = 1;
                }
            }
            // One of 0, 1 or 2, as described above.
            return ElementType;
        }

        /// <summary>
        /// Works out the same 0, 1 or 2 value from an expanded type-definition id, which may be
        /// missing or non-numeric.
        /// </summary>
        public static uint GetElementType(Opc.Ua.NodeId node, Opc.Ua.ExpandedNodeId typeDefinitionId, NodeClass nodeClass)
        {
            uint ElementType = 0;
            // Both the id and its identifier must be present before parsing.
            if (typeDefinitionId != null && typeDefinitionId.Identifier != null)
            {
                uint typeDeinitionIntId = 0;
                // The identifier's text must parse as uint. For example, a numeric identifier 63
                // parses, while the string identifier "MyType" does not.
                if (uint.TryParse(typeDefinitionId.Identifier.ToString(), out typeDeinitionIntId))
                {
                    // Parsed ids take the same path as ConvertElementType.
                    ElementType = ConvertElementType(nodeClass, typeDeinitionIntId);
                }
                else
                {
                    if (nodeClass == NodeClass.Variable)
                    {
                        // A variable with a non-numeric type definition is logged and given 1.
                        Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.OperationDetail,
                            "UA Client: Set 'AttributeType' to ElementType because not convert the node type.: NodeId='{0}', TypeDefinitionId='{1}'",
                            node == null ? "" : node.ToString(),
                            typeDefinitionId);

                        ElementType = 1;
                    }
                    else
                    {
                        // Non-variables get 0 whatever their type definition.
                        ElementType = 0;
                    }
                }
            }
            else
            {
                if (nodeClass == NodeClass.Variable)
                {
                    // A variable without a type definition is logged and given 1.
                    Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.OperationDetail,
                        "UA Client: Set 'AttributeType' to ElementType because the TypeDefinition is null.: NodeId='{0}'",
                        node == null ? "" : node.ToString());

                    ElementType = 1;
                }
                else
                {
                    // Non-variables without a type definition get 0.
                    ElementType = 0;
                }
            }
            // Always 0, 1 or 2.
            return ElementType;
        }

        /// <summary>
        /// Returns a readable message for a WS-Security fault.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="originalMsg"></param>
        /// <returns></returns>
        public static string GetErrorMessageByHttp(FaultException ex, string originalMsg)
        {
            // The original message is kept unless a recognized fault code is found.
            string errorMessage = originalMsg;

            // Without a FaultException, there is no fault code to read.
            if (ex == null)
            {
                return errorMessage;
            }

            // The deepest sub-code name wins. It is usually the most specific WS-Security reason.
            string faultCode = GetGaultCode(ex.Code);

            // An empty name leaves the caller's message unchanged.
            if (string.IsNullOrEmpty(faultCode))
            {
                return errorMessage;
            }

            // Identifies a problem in the WS-Security SOAP Header block.
            switch (faultCode)
            {
                // see: wssecurity_1.1_spec_os_SOAPMessageSecurity.pdf Error Handling (Page 11)
                case "UnsupportedSecurityToken":
                    {
                        // 지원되지 않는 토큰이 제공됨
                        // The security token referenced is not supported by the Server. 
                        // This should not occur since the Client should only reference tokens obtained from the Server.
                        errorMessage = Opc.Ua.Utils.Format($"An unsupported token was provided. Check the OPC UA stack version of the server.");
                        // The text suggests checking the server's OPC UA stack version.
                        break;
                    }
                case "UnsupportedAlgorithm":
                    {
                        // 지원되지 않는 인증서, 서명 또는 암호화 알고리즘이 사용됨
                        //  The security signature or encryption algorithm used is not     
                        // supported by the Server. Each Server defines its own supported   
                        // algorithms which may be constrained by the Message Security Mode
                        // associated with each  Endpoint. The SignatureAlgorithm 
                        // and EncryptionAlgorithm do not have to be the same either.
                        errorMessage = Opc.Ua.Utils.Format($"An unsupported signature or encryption algorithm was used. Check the OPC UA stack version of the server.");
                        // Algorithm mismatches also point the user at the server's stack version.
                        break;
                    }
                case "InvalidSecurity":
                    {
                        // 보안 헤더 처리 중에 오류 발견됨
                        // An error was discovered processing the 
                        // Security header. The Fault Subcode has more details specific  
                        // to the error. To remediate this problem the Client must 
                        // correct the cited error condition.
                        errorMessage = Opc.Ua.Utils.Format($"An error was discovered processing the Security header. Check the time difference between the server and the client.");
                        // Security-header errors point the user at a clock difference between the
                        // machines.
                        break;
                    }
                case "InvalidSecurityToken":
                    {
                        // 권한 없는 토큰이 제공됨
                        //  An invalid security token was provided.  The Fault Subcode        
                        // has more details specific to the error. To remediate this          
                        // problem the Client may need to Request a new security token 
                        // for the referenced context or if that is not the problem correct
                        // the cited error condition.        
                        errorMessage = Opc.Ua.Utils.Format($"An invalid security token was provided. Check the OPC UA stack version of the server.");
                        // An invalid token points at the server's stack version.
                        break;
                    }
                case "FailedAuthentication":
                    {
                        // 보안 토큰을 인증하거나 권한을 부여할 수 없음
                        //The security token could not be authenticated or authorized.
                        errorMessage = Opc.Ua.Utils.Format($"The security token could not be authenticated or authorized. Check whether a certificate is trusted by the server.");
                        // An authentication failure points at certificate trust on the server.
                        break;
                    }
                case "FailedCheck":
                    {
                        // 서명 또는 암호 해독이 올바르지 않음
                        // The signature or decryption was invalid.
                        errorMessage = Opc.Ua.Utils.Format($"The signature or decryption was invalid. Check the OPC UA stack version of the server.");
                        // A signature or decryption failure points at the server's stack version.
                        break;
                    }
                case "SecurityTokenUnavailable":
                    {
                        // 참조된 보안 토큰을 가져올 수 없음
                        //  A referenced security token could not be retrieved. 
                        errorMessage = Opc.Ua.Utils.Format($"Referenced security token could not be retrieved. Check the OPC UA stack version of the server.");
                        // A missing referenced token points at the server's stack version.
                        break;
                    }
                default:
                    {
                        // Unknown fault names keep the original text.
                        errorMessage = originalMsg;
                        break;
                    }
            }

            // Either a hint text or the caller's original message.
            return errorMessage;
        }

        /// <summary>
        /// Walks down the fault sub-codes and returns the name of the deepest one. Null input gives
        /// null.
        /// </summary>
        public static string GetGaultCode(System.ServiceModel.FaultCode currentCode)
        {
            if (currentCode == null)
            {
                return null;
            }

            // Recurses first, so inner sub-codes take priority. For example, a "Sender" code with
            // sub-code "InvalidSecurity" yields "InvalidSecurity".
            string faultCode = GetGaultCode(currentCode.SubCode);

            if (string.IsNullOrEmpty(faultCode))
            {
                // With no deeper name, this level's own name is used.
                faultCode = currentCode.Name;
            }

            // Null only when the starting code itself was null.
            return faultCode;
        }
        #endregion

        #region Generic Functions
        /// <summary>
        /// Convert From ExObj
        /// </summary>
        /// <param name="name"></param>
        /// <param name="builtInType"></param>
        /// <param name="valueRank"></param>
        /// <param name="dataValue"></param>
        /// <returns></returns>
        public static object ConvertExObjectToDataPoint(string name, BuiltInType builtInType, int valueRank, Opc.Ua.DataValue dataValue)
        {
            // By default the raw value is returned. Only the cases below change it.
            object pointValue = dataValue.Value;
            // The argument is matched against Opc.Ua.DataTypes identifiers. Structured types such
            // as Range and EUInformation are recognized by their data-type id.
            switch ((uint)builtInType)
            {
                case Opc.Ua.DataTypes.Range:
                    {
                        // Range values become "Low=..,High=.." strings, or arrays of them.
                        pointValue = ConvertRangeToDataPoint(name, dataValue, valueRank);
                        break;
                    }
                case Opc.Ua.DataTypes.EUInformation:
                    {
                        // EUInformation becomes its four-field text form.
                        pointValue = ConvertEUInformationToDataPoint(dataValue, valueRank);
                        break;
                    }
                case Opc.Ua.DataTypes.TimeZoneDataType:
                    {
                        // TimeZoneDataType becomes its "Offset=..,DaylightSavingInOffset=.." text
                        // form.
                        pointValue = ConvertTimeZoneToDataPoint(dataValue, valueRank);
                        break;
                    }
                case Opc.Ua.DataTypes.Image:
                case Opc.Ua.DataTypes.ImageBMP:
                case Opc.Ua.DataTypes.ImageGIF:
                case Opc.Ua.DataTypes.ImageJPG:
                case Opc.Ua.DataTypes.ImagePNG:
                    {
                        // Image bytes become Base64 text. Values of any other form are returned
                        // unchanged.
                        if (dataValue.Value is byte[])
                        {
                            Variant variant = dataValue.WrappedValue;
                            // For example, the bytes {0x01,0x02} become "AQI=".
                            pointValue = System.Convert.ToBase64String((byte[])variant.Value);
                        }

                        break;
                    }
                default:
                    {
                        // For any other type, multi-dimensional values are flattened to their
                        // element array.
                        Opc.Ua.Matrix matrix = dataValue.Value as Opc.Ua.Matrix;
                        if (matrix != null)
                        {
                            // Elements is the flat, row-major content of the matrix.
                            pointValue = matrix.Elements;
                        }
                        else if (dataValue.Value is Opc.Ua.ExtensionObject)
                        {
                            try
                            {
                                Opc.Ua.ExtensionObject ex = (Opc.Ua.ExtensionObject)dataValue.Value;
                                // An undecoded binary body is shown as hex.
                                if (ex.Body is byte[])
                                {
                                    pointValue = Opc.Ua.Utils.ToHexString((byte[])((Opc.Ua.ExtensionObject)dataValue.Value).Body);
                                }
                                else if (ex.Body is Opc.Ua.Range)
                                {
                                    // A Range found inside a generic extension object uses the
                                    // Range formatting.
                                    pointValue = ConvertRangeToDataPoint(name, dataValue, valueRank);
                                }
                                else
                                {
                                    // Other decoded bodies are listed as "Property=value" pairs
                                    // through reflection.
                                    pointValue = ConvertValueByReflection(name, ex);
                                    if (pointValue == null)
                                    {
                                        pointValue = dataValue.Value.ToString();
                                    }
                                }
                            }
                            catch
                            {
                                // Any conversion failure falls back to the object's ToString text.
                                pointValue = dataValue.Value.ToString();
                            }
                        }
                        break;
                    }
            }

            // Either the original value or its text or array form.
            return pointValue;
        }

        /// <summary>
        /// Lists the body's public read-write properties as "Name=value" pairs joined by commas.
        /// For example, A=1 and B="x" give "A=1,B=x".
        /// </summary>
        private static string ConvertValueByReflection(string pointName, Opc.Ua.ExtensionObject exObj)
        {
            StringBuilder sb = new StringBuilder();
            foreach (PropertyInfo prop in exObj.Body.GetType().GetProperties())
            {
                if (prop == null)
                {
                    continue;
                }

                // Read-only or write-only properties are skipped. Only properties that the reverse
                // parser below can set again are listed.
                if (!prop.CanRead || !prop.CanWrite)
                {
                    continue;
                }

                string name = prop.Name;
                try
                {
                    // Ex) Property Value = DisplayName=[{"Locale":null,"Text":null}],Description=[{"Locale":"en-US" ,"Text":"This is a description for the Demand Setpoint Algorithm Input object."}]
                    object value = prop.GetValue(exObj.Body, null);

                    // Null values, arrays and empty text are left out, because they cannot
                    // round-trip through the flat format.
                    if (value == null || value.GetType().IsArray || string.IsNullOrEmpty(value.ToString()))
                    {
                        continue;
                    }

                    // Commas go between pairs only, with none leading or trailing.
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }

                    sb.Append(prop.Name);
                    sb.Append("=");

                    // Values use their ToString form, so structured values appear as whatever
                    // their type prints.
                    string strValue = value.ToString();
                    sb.Append(strValue);
                }
                catch
                {
                    // A throwing getter is logged and skipped. The other properties are still
                    // listed.
                    Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.ExternalSystem,
                        "OPC Client: Failed to convert '{0}' value of '{1}' to string value.", name, pointName);
                }
            }

            // Can be empty when no property qualifies.
            return sb.ToString();
        }

        /// <summary>
        /// The reverse of the method above: parses "Name=value,Name=value" text and writes each
        /// value into the body's properties. The same object is changed and returned.
        /// </summary>
        private static object ConvertValueByReflection(string pointName, Opc.Ua.ExtensionObject exObj, string pointValue)
        {
            // Nothing to parse into, or nothing to parse.
            if (exObj == null || string.IsNullOrEmpty(pointValue))
            {
                return null;
            }

            string[] arrSeperater = { "=", "," };
            // Splitting on both separators gives alternating key and value tokens. For example,
            // "Low=10,High=20" becomes [Low, 10, High, 20].
            string[] arrSplit = pointValue.Split(arrSeperater, StringSplitOptions.None);

            // A null body gives no properties, so every key is skipped.
            PropertyInfo[] arrProp = exObj.Body == null ? new PropertyInfo[0] : exObj.Body.GetType().GetProperties();

            Dictionary<string, PropertyInfo> dicProp = new Dictionary<string, PropertyInfo>();
            foreach (PropertyInfo prop in arrProp)
            {
                // Indexed by name for lookup. If two properties share a name, the last one wins.
                dicProp[prop.Name] = prop;
            }

            for (int i = 0; i < arrSplit.Length; i++)
            {
                string key = arrSplit[i];

                try
                {
                    if (string.IsNullOrEmpty(key))
                    {
                        continue;
                    }

                    // An unknown token is skipped without consuming a value, so the next token is
                    // tried as a key.
                    if (!dicProp.ContainsKey(key))
                    {
                        continue;
                    }

                    // Only read-write properties are set, matching what the forward conversion
                    // lists.
                    if (!dicProp[key].CanRead || !dicProp[key].CanWrite)
                    {
                        continue;
                    }

                    // The current value supplies the target type. A property that is currently
                    // null cannot be set.
                    object baseValue = dicProp[key].GetValue(exObj.Body, null);

                    if (baseValue == null || baseValue.GetType().IsArray)
                    {
                        // 자신의 속성이 Array인 경우, Write 수행불가
                        continue;
                    }

                    // Takes the token after the key as its value. A key at the end of the text
                    // throws, which is caught and logged.
                    string convertValue = arrSplit[++i];     // ex. "Low" + "10" // "DisplayName" + "{ "Locale": "null", "Text" : null }"
                    // The text is converted to the current value's type. For example, "10" becomes
                    // a double when Low holds a double.
                    dicProp[key].SetValue(exObj.Body, System.Convert.ChangeType(convertValue, baseValue.GetType()), null);
                }
                catch
                {
                    // Bad conversions are logged per key, and parsing continues.
                    Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.ExternalSystem, "OPC Client: Failed to convert '{0}' value of '{1}' to extension object value.", key, pointName);
                }
            }

            // The same object, changed in place.
            return exObj;
        }

        /// <summary>
        /// Convert From Point
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static object ConvertDataPointToExObject(ClientPoint point)
        {
            // By default the point's value is passed through unchanged.
            object value = point.Value;
            // BuiltInTypeMap is compared with DataTypes identifiers, mirroring
            // ConvertExObjectToDataPoint.
            switch ((uint)point.BuiltInTypeMap)
            {
                case Opc.Ua.DataTypes.Range:
                    {
                        // Rank 1 expects a string array with one Range text per element.
                        if (point.ValueRank == 1)
                        {
                            if (point.Value is string[])
                            {
                                string[] values = (string[])point.Value;
                                // Elements that fail conversion stay null in the result array.
                                Opc.Ua.ExtensionObject[] extensionObjects = new Opc.Ua.ExtensionObject[values.Length];
                                for (int i = 0; i < values.Length; i++)
                                {
                                    // A null or empty string gives null. Any other text gives a
                                    // Range, with defaults of 0.
                                    Opc.Ua.Range range = ConvertDataPointToRange(values[i]);
                                    if (range != null)
                                    {
                                        // Wrapped with the Range data-type id so the encoder knows
                                        // the body's type.
                                        extensionObjects[i] = new Opc.Ua.ExtensionObject(Opc.Ua.DataTypeIds.Range, range);
                                    }
                                    else
                                    {
                                        Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.StackTrace, "Not convert to Range. Format='Low=[value],High=[value]'");
                                    }
                                }
                                // Replaced only when the point held a string array. Other values
                                // pass through unchanged.
                                value = extensionObjects;
                            }
                        }
                        else
                        {
                            // A scalar Range is parsed from the value's text.
                            Opc.Ua.Range range = ConvertDataPointToRange(point.Value.ToString());
                            if (range != null)
                            {
                                // A single wrapped Range.
                                value = new Opc.Ua.ExtensionObject(Opc.Ua.DataTypeIds.Range, range);
                            }
                            else
                            {
                                Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.StackTrace, "Not convert to Range. Format='Low=[value],High=[value]'");
                            }
                        }

                        break;
                    }
                case Opc.Ua.DataTypes.EUInformation:
                    {
                        // The array form of EUInformation follows the same pattern as Range.
                        if (point.ValueRank == 1)
                        {
                            if (point.Value is string[])
                            {
                                string[] values = (string[])point.Value;
                                Opc.Ua.ExtensionObject[] extensionObjects = new Opc.Ua.ExtensionObject[values.Length];
                                for (int i = 0; i < values.Length; i++)
                                {
                                    // Each text is parsed into EUInformation. Missing fields keep
                                    // their defaults.
                                    Opc.Ua.EUInformation eu = ConvertDataPointToEUInformation(values[i]);
                                    if (eu != null)
                                    {
                                        // Wrapped with the EUInformation data-type id.
                                        extensionObjects[i] = new Opc.Ua.ExtensionObject(Opc.Ua.DataTypeIds.EUInformation, eu);
                                    }
                                    else
                                    {
                                        Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.StackTrace, "Not convert to EUInformation. Format='UnitId=[value],NamespaceUri=[value],DisplayName=[value],Description=[value]'");
                                    }
                                }
                                // The converted array replaces the string array.
                                value = extensionObjects;
                            }
                        }
                        else
                        {
                            // A scalar EUInformation is parsed from the value's text.
                            Opc.Ua.EUInformation eu = ConvertDataPointToEUInformation(point.Value.ToString());
                            if (eu != null)
                            {
                                // A single wrapped EUInformation.
                                value = new Opc.Ua.ExtensionObject(Opc.Ua.DataTypeIds.EUInformation, eu);
                            }
                            else
                            {
                                Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.StackTrace, "Not convert to EUInformation. Format='UnitId=[value],NamespaceUri=[value],DisplayName=[value],Description=[value]'");
                            }
                        }
                        break;
                    }
                case Opc.Ua.DataTypes.TimeZoneDataType:
                    {
                        // The array form of TimeZoneDataType follows the same pattern.
                        if (point.ValueRank == 1)
                        {
                            if (point.Value is string[])
                            {
                                string[] values = (string[])point.Value;
                                Opc.Ua.ExtensionObject[] extensionObjects = new Opc.Ua.ExtensionObject[values.Length];
                                for (int i = 0; i < values.Length; i++)
                                {
                                    // Each text is parsed into a TimeZoneDataType. Invalid numbers
                                    // become 0.
                                    Opc.Ua.TimeZoneDataType timeZone = ConvertDataPointToTimeZone(values[i]);
                                    if (timeZone != null)
                                    {
                                        // Wrapped with the TimeZoneDataType data-type id.
                                        extensionObjects[i] = new Opc.Ua.ExtensionObject(Opc.Ua.DataTypeIds.TimeZoneDataType, timeZone);
                                    }
                                    else
                                    {
                                        Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.StackTrace, "Not convert to TimeZoneDataType. Format='Offset=[value],DaylightSavingInOffset=[value]'");
                                    }
                                }
                                // The converted array replaces the string array.
                                value = extensionObjects;
                            }
                        }
                        else
                        {
                            // A scalar time zone is parsed from the value's text.
                            Opc.Ua.TimeZoneDataType timeZone = ConvertDataPointToTimeZone(point.Value.ToString());
                            if (timeZone != null)
                            {
                                // A single wrapped time zone.
                                value = new Opc.Ua.ExtensionObject(Opc.Ua.DataTypeIds.TimeZoneDataType, timeZone);
                            }
                            else
                            {
                                Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.StackTrace, "Not convert to TimeZoneDataType. Format='Offset=[value],DaylightSavingInOffset=[value]'");
                            }
                        }
                        break;
                    }
                case Opc.Ua.DataTypes.Image:
                case Opc.Ua.DataTypes.ImageBMP:
                case Opc.Ua.DataTypes.ImageGIF:
                case Opc.Ua.DataTypes.ImageJPG:
                case Opc.Ua.DataTypes.ImagePNG:
                    {
                        // Image points hold Base64 text, which is decoded back to bytes. Invalid
                        // Base64 throws FormatException to the caller.
                        value = System.Convert.FromBase64String(point.Value.ToString());
                        break;
                    }
                default:
                    {
                        // When the stored template's body is itself an extension object, the point
                        // text is parsed into its properties.
                        if ((point.ExtensionObject != null) && 
                            (point.ExtensionObject.Body is Opc.Ua.ExtensionObject))
                        {
                            // Changes the stored template in place and returns it as the value to
                            // write.
                            value = ConvertValueByReflection(
                                point.Name,
                                point.ExtensionObject.Body as Opc.Ua.ExtensionObject,
                                point.Value.ToString());
                        }
                        else
                        {
                            // Otherwise the value is converted to the point's native .NET type. An
                            // impossible conversion throws.
                            value = System.Convert.ChangeType(point.Value, point.NativeType);
                        }
                        break;
                    }
            }
            // The value in the form the OPC UA write expects.
            return value;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="dataValue"></param>
        /// <returns></returns>
        public static object ConvertRangeToDataPoint(string pointName, Opc.Ua.DataValue dataValue, int valueRank)
        {
            // Other shapes, for example a rank-1 value that is not an ExtensionObject array, are
            // returned unchanged.
            object pointValue = dataValue.Value;
            if (valueRank == 1)
            {
                // Array values must be ExtensionObject arrays. Each element becomes one Range
                // string.
                if (dataValue.Value is Opc.Ua.ExtensionObject[])
                {
                    Opc.Ua.ExtensionObject[] extensionObjects = (Opc.Ua.ExtensionObject[])dataValue.Value;
                    string[] arrayPointValues = new string[extensionObjects.Length];
                    for (int i = 0; i < extensionObjects.Length; i++)
                    {
                        Opc.Ua.Range range = extensionObjects[i].Body as Opc.Ua.Range;

                        if (range != null)
                        {
                            // Reversed bounds are only logged. The value is still converted as
                            // received.
                            if (range.High < range.Low)
                            {
                                Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.StackTrace,
                                    $"PointName='{pointName}': It is not a valid range because High and Low are reversed. Low='{range.Low}', High='{range.High}'");
                            }

                            // For example, Low 0 and High 100 become "Low=0,High=100".
                            arrayPointValues[i] = ConvertRangeToDataPoint(range);
                        }
                        else
                        {
                            // Non-Range bodies become empty strings, so the array length is
                            // unchanged.
                            arrayPointValues[i] = "";
                        }
                    }
                    pointValue = arrayPointValues;
                }
            }
            else
            {
                // The scalar path casts the value directly. A value that is not an ExtensionObject
                // throws.
                Opc.Ua.Range range = ((Opc.Ua.ExtensionObject)dataValue.Value).Body as Opc.Ua.Range;
                if (range != null)
                {
                    if (range.High < range.Low)
                    {
                        Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.StackTrace,
                            $"PointName='{pointName}': It is not a valid range because High and Low are reversed. Low='{range.Low}', High='{range.High}'");
                    }

                    // Formats the single Range.
                    pointValue = ConvertRangeToDataPoint(range);
                }
                else
                {
                    // A non-Range body becomes an empty string.
                    pointValue = "";
                }
            }
            return pointValue;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static string ConvertRangeToDataPoint(Opc.Ua.Range range)
        {
            // Null gives an empty string instead of throwing.
            if (range != null)
            {
                // The field order is fixed, and ConvertDataPointToRange parses this exact format.
                return "Low=" + range.Low.ToString() + "," + "High=" + range.High.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Used in "opcDataSource.set_SetValueExData" and "HandlMonitoInfo.ConvertFromDataPoint". 
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static Opc.Ua.Range ConvertDataPointToRange(string range)
        {
            // Null or empty text means no Range. Any other text produces one.
            if (string.IsNullOrEmpty(range))
            {
                return null;
            }

            string[] arrSeperater = { "=", "," };
            // "Low=10,High=20" splits into [Low, 10, High, 20].
            string[] arrSplit = range.Split(arrSeperater, StringSplitOptions.None);

            // Missing keys leave 0. For example, "High=5" gives Low 0 and High 5.
            double low = 0;
            double high = 0;
            for (int i = 0; i < arrSplit.Length; i++)
            {
                switch (arrSplit[i])
                {
                    case "Low":
                        {
                            // Unparsable numbers leave 0. A key at the very end of the text throws
                            // IndexOutOfRangeException.
                            double.TryParse(arrSplit[++i], out low);
                            break;
                        }
                    case "High":
                        {
                            double.TryParse(arrSplit[++i], out high);
                            break;
                        }
                }
            }

            // The Range constructor takes high first, then low.
            return new Opc.Ua.Range(high, low);
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="dataValue"></param>
        /// <param name="valueRank"></param>
        /// <returns></returns>
        public static object ConvertEUInformationToDataPoint(Opc.Ua.DataValue dataValue, int valueRank)
        {
            // By default the raw value is returned.
            object pointValue = dataValue.Value;

            if (valueRank == 1)
            {
                // Only ExtensionObject arrays are converted for rank 1. Other values pass through.
                if (dataValue.Value is Opc.Ua.ExtensionObject[])
                {
                    Opc.Ua.ExtensionObject[] extensionObjects = (Opc.Ua.ExtensionObject[])dataValue.Value;
                    string[] arrayPointValues = new string[extensionObjects.Length];
                    for (int i = 0; i < extensionObjects.Length; i++)
                    {
                        // Non-EUInformation bodies become empty strings through the null path.
                        arrayPointValues[i] = ConvertEUInformationToDataPoint(extensionObjects[i].Body as Opc.Ua.EUInformation);
                    }
                    pointValue = arrayPointValues;
                }
            }
            else
            {
                // The scalar path casts directly to ExtensionObject. Other values throw.
                pointValue = ConvertEUInformationToDataPoint(((Opc.Ua.ExtensionObject)dataValue.Value).Body as Opc.Ua.EUInformation);
            }

            // A string, or an array of strings.
            return pointValue;
        }

        /// <summary>
        /// Used in "opcDataSource.get_GetValueExData" and "HandleMonitoInfo.ConvertToDataPoint". 
        /// </summary>
        /// <param name="eu"></param>
        /// <returns></returns>
        public static string ConvertEUInformationToDataPoint(Opc.Ua.EUInformation eu)
        {
            // Null gives an empty string.
            if (eu != null)
            {
                // Fields are written in a fixed order. Missing display names or descriptions leave
                // empty text after "=".
                return "UnitId=" + eu.UnitId.ToString() + ","
                    + "NamespaceUri=" + eu.NamespaceUri + ","
                    + "DisplayName=" + eu.DisplayName?.ToString() + ","
                    + "Description=" + eu.Description?.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Used in "opcDataSource.set_SetValueExData" and "HandlMonitoInfo.ConvertFromDataPoint". 
        /// </summary>
        /// <param name="eu"></param>
        /// <returns></returns>
        public static Opc.Ua.EUInformation ConvertDataPointToEUInformation(string eu)
        {
            // Null or empty text means no EUInformation.
            if (string.IsNullOrEmpty(eu))
            {
                return null;
            }

            string[] arrSeperater = { "=", "," };
            // Split on "=" and ",". A namespace URI or text containing either character shifts the
            // following tokens.
            string[] arrSplit = eu.Split(arrSeperater, StringSplitOptions.None);

            // Defaults for fields missing from the text.
            int unitId = 0;
            string namespaceUri = "";
            Opc.Ua.LocalizedText displayName = null;
            Opc.Ua.LocalizedText description = null;
            for (int i = 0; i < arrSplit.Length; i++)
            {
                switch (arrSplit[i])
                {
                    case "UnitId":
                        {
                            // An unparsable unit id leaves 0.
                            int.TryParse(arrSplit[++i], out unitId);
                            break;
                        }
                    case "NamespaceUri":
                        {
                            // The URI is taken as a single raw token.
                            namespaceUri = arrSplit[++i];
                            break;
                        }
                    case "DisplayName":
                        {
                            // The display name becomes LocalizedText without a locale.
                            displayName = new Opc.Ua.LocalizedText(arrSplit[++i]);
                            break;
                        }
                    case "Description":
                        {
                            // The description becomes LocalizedText without a locale.
                            description = new Opc.Ua.LocalizedText(arrSplit[++i]);
                            break;
                        }
                }
            }

            // Always returns an object once the text is non-empty, even if no keys matched.
            return new Opc.Ua.EUInformation()
            {
                UnitId = unitId,
                NamespaceUri = namespaceUri,
                DisplayName = displayName,
                Description = description
            };
        }

        /// <summary>
        /// Formats the offset and daylight flag. Null gives an empty string.
        /// </summary>
        public static string ConvertTimeZoneToDataPoint(Opc.Ua.TimeZoneDataType timeZone)
        {
            if (timeZone != null)
            {
                // For example, offset 60 with no daylight saving gives
                // "Offset=60,DaylightSavingInOffset=False".
                return "Offset=" + timeZone.Offset.ToString() + ","
                    + "DaylightSavingInOffset=" + timeZone.DaylightSavingInOffset.ToString();
            }
            else
            {
                return "";
            }
        }

        public static object ConvertTimeZoneToDataPoint(Opc.Ua.DataValue dataValue, int valueRank)
        {
            // By default the raw value is returned.
            object pointValue = dataValue.Value;
            if (valueRank == 1)
            {
                // Only ExtensionObject arrays are converted for rank 1.
                if (dataValue.Value is Opc.Ua.ExtensionObject[])
                {
                    Opc.Ua.ExtensionObject[] extensionObjects = (Opc.Ua.ExtensionObject[])dataValue.Value;
                    string[] arrayPointValues = new string[extensionObjects.Length];
                    for (int i = 0; i < extensionObjects.Length; i++)
                    {
                        // Non-time-zone bodies become empty strings.
                        arrayPointValues[i] = ConvertTimeZoneToDataPoint(extensionObjects[i].Body as Opc.Ua.TimeZoneDataType);
                    }
                    pointValue = arrayPointValues;
                }
            }
            else
            {
                // The scalar path casts directly to ExtensionObject. Other values throw.
                pointValue = ConvertTimeZoneToDataPoint(((Opc.Ua.ExtensionObject)dataValue.Value).Body as Opc.Ua.TimeZoneDataType);
            }

            // A string, or an array of strings.
            return pointValue;
        }

        public static Opc.Ua.TimeZoneDataType ConvertDataPointToTimeZone(string timeZone)
        {
            // Null or empty text means no time zone.
            if (string.IsNullOrEmpty(timeZone))
            {
                return null;
            }

            string[] arrSeperater = { "=", "," };
            // Same key/value splitting as the other parsers.
            string[] arrSplit = timeZone.Split(arrSeperater, StringSplitOptions.None);

            short offset = 0;
            bool daylightSavingInOffset = false;
            for (int i = 0; i < arrSplit.Length; i++)
            {
                switch (arrSplit[i])
                {
                    case "Offset":
                        {
                            // Values outside the short range fail TryParse and leave 0. For
                            // example, "Offset=40000" gives 0.
                            short.TryParse(arrSplit[++i], out offset);
                            break;
                        }
                    case "DaylightSavingInOffset":
                        {
                            // bool.TryParse ignores case, so "False" written by the formatter
                            // parses back.
                            bool.TryParse(arrSplit[++i], out daylightSavingInOffset);
                            break;
                        }
                }
            }

            // Always returns an object once the text is non-empty.
            return new Opc.Ua.TimeZoneDataType()
            {
                Offset = offset,
                DaylightSavingInOffset = daylightSavingInOffset
            };
        }
        #endregion

        ///<remarks>Fetch the Native Status Code's error string</remarks>
        public static string GetErrorMessage(uint code, string initialMessage)
        {
            // Returned unchanged when the code is not in the table below. Callers that pass "" get
            // an empty string for unknown codes.
            string ErrorCode = initialMessage;

            // Matches the full 32-bit status value against known codes.
            switch (code)
            {
                // Zero is the Good status code.
                case 0: ErrorCode = "Succeeded."; break;

                case 1080819712: ErrorCode = "UncertainReferenceOutOfServer: The path element has targets which are in another Server."; break;
                case 1083113472: ErrorCode = "UncertainNoCommunicationLastUsableValue: Communication to the data source has failed. The variable value is the last value that had a good quality."; break;
                case 1083179008: ErrorCode = "UncertainLastUsableValue: Whatever was updating this value has stopped doing so."; break;
                case 1083244544: ErrorCode = "UncertainSubstituteValue: The value is an operational value that was manually overwritten."; break;
                case 1083310080: ErrorCode = "UncertainInitialValue: The value is an initial value for a variable that normally receives its value from another variable."; break;
                case 1083375616: ErrorCode = "UncertainSensorNotAccurate: The value is at one of the sensor limits."; break;
                case 1083441152: ErrorCode = "UncertainEngineeringUnitsExceeded: The value is outside of the range of values defined for this parameter."; break;
                case 1083506688: ErrorCode = "UncertainSubNormal: The value is derived from multiple sources and has less than the required number of Good sources."; break;
                case 1084489728: ErrorCode = "UncertainDataSubNormal: The value is derived from multiple values and has less than the required number of Good values."; break;
                case 1086062592: ErrorCode = "UncertainReferenceNotDeleted: The Server was not able to delete all target references."; break;
                case 1086324736: ErrorCode = "UncertainNotAllNodesAvailable: The list of references may not be complete because the underlying system is not available."; break;
                case 1088290816: ErrorCode = "UncertainDominantValueChanged: The related EngineeringUnit has been changed but the Variable Value is still provided based on the previous unit."; break;
                case 1088552960: ErrorCode = "UncertainDependentValueChanged: A dependent value has been changed but the change has not been applied to the device. The quality of the dominant variable is uncertain."; break;

                case 2147549184: ErrorCode = "BadUnexpectedError: An unexpected error occurred."; break;
                case 2147614720: ErrorCode = "BadInternalError: An internal error occurred as a result of a programming or configuration error."; break;
                case 2147680256: ErrorCode = "BadOutOfMemory: Not enough memory to complete the operation."; break;
                case 2147745792: ErrorCode = "BadResourceUnavailable: An operating system resource is not available."; break;
                case 2147811328: ErrorCode = "BadCommunicationError: Communication error occurred. Possible cause, the server is stopped or network is unreachable."; break;
                case 2147876864: ErrorCode = "BadEncodingError: Encoding halted because of invalid data in the objects being serialized."; break;
                case 2147942400: ErrorCode = "BadDecodingError: Decoding halted because of invalid data in the stream."; break;
                case 2148007936: ErrorCode = "BadEncodingLimitsExceeded: The message encoding/decoding limits imposed by the stack have been exceeded."; break;
                case 2148073472: ErrorCode = "BadUnknownResponse: An unrecognized response was received from the server."; break;
                case 2148139008: ErrorCode = "BadTimeout: Timeout occurred while processing."; break;
                case 2148204544: ErrorCode = "BadServiceUnsupported: The server does not support the requested."; break;
                case 2148270080: ErrorCode = "BadShutdown: The operation was cancelled because the application is shutting down."; break;
                case 2148335616: ErrorCode = "BadServerNotConnected: The operation could not complete because the client is not connected to the server."; break;
                case 2148401152: ErrorCode = "BadServerHalted: The server is not running."; break;
                case 2148466688: ErrorCode = "BadNothingToDo: There was nothing to do because the client did not request the operation."; break;
                case 2148532224: ErrorCode = "BadTooManyOperations: The request could not be processed because it specified too many operations."; break;
                case 2148597760: ErrorCode = "BadDataTypeIdUnknown: The extension object cannot be (de)serialized because the data type id is not recognized."; break;
                case 2148663296: ErrorCode = "BadCertificateInvalid: The certificate provided as a parameter is not valid."; break;
                case 2148728832: ErrorCode = "BadSecurityChecksFailed: An error occurred while verifying security. Possible cause, my certificate is not trusted on the server or the server does not support the parameters that I requested."; break;
                case 2148794368: ErrorCode = "BadCertificateTimeInvalid: The certificate has expired or is not yet valid."; break;
                case 2148859904: ErrorCode = "BadCertificateIssuerTimeInvalid: The issuer certificate has expired or is not yet valid."; break;
                case 2148925440: ErrorCode = "BadCertificateHostNameInvalid: The host name used to connect to a server does not match any host name in the certificate. Possible cause, The host name of the server URL is not included in the host name list in the certificate."; break;
                case 2148990976: ErrorCode = "BadCertificateUriInvalid: The URI specified in the ApplicationDescription does not match the URI in the certificate."; break;
                case 2149056512: ErrorCode = "BadCertificateUseNotAllowed: The certificate cannot be used for authentication. Create a mew identity certificate on the remote application."; break;
                case 2149122048: ErrorCode = "BadCertificateIssuerUseNotAllowed: The issuer certificate cannot be used on the remote application. Verify the settings on the remote application."; break;
                case 2149187584: ErrorCode = "BadCertificateUntrusted: The certificate is not trusted."; break;
                case 2149253120: ErrorCode = "BadCertificateRevocationUnknown: The certificate is not trusted. Possible cause, the certificate has been revoked."; break;
                case 2149318656: ErrorCode = "BadCertificateIssuerRevocationUnknown:  The issuer certificate is not trusted on the remote application. Possible cause, the issuer certificate has been revoked."; break;
                case 2149384192: ErrorCode = "BadCertificateRevoked: The certificate has been revoked."; break;
                case 2149449728: ErrorCode = "BadCertificateIssuerRevoked: The issuer certificate has been revoked."; break;
                case 2149515264: ErrorCode = "BadUserAccessDenied: User does not have permission to perform the requested operation."; break;
                case 2149580800: ErrorCode = "BadIdentityTokenInvalid: The user identity token is not valid. Possible cause, the user token policy is not supported on the server."; break;
                case 2149646336: ErrorCode = "BadIdentityTokenRejected: The user identity token is valid but the server has rejected it. Possible cause, the user token is not supported on the server or my certificate is not trusted on the server."; break;
                case 2149711872: ErrorCode = "BadSecureChannelIdInvalid: The specified secure channel is not valid."; break;
                case 2149777408: ErrorCode = "BadInvalidTimestamp: The timestamp is outside the range allowed by the server. The system clock skew between client and server computers is outside the acceptable range defined by the UA server."; break;
                case 2149842944: ErrorCode = "BadNonceInvalid: The nonce does appear to be not a random value or it is not the correct length."; break;
                case 2149908480: ErrorCode = "BadSessionIdInvalid: The session ID is not valid."; break;
                case 2149974016: ErrorCode = "BadSessionClosed: The session was closed by the client."; break;
                case 2150039552: ErrorCode = "BadSessionNotActivated: The session cannot be used because ActivateSession has not been called."; break;
                case 2150105088: ErrorCode = "BadSubscriptionIdInvalid: The subscription ID is not valid."; break;
                case 2150236160: ErrorCode = "BadRequestHeaderInvalid: The header for the request is missing or invalid."; break;
                case 2150301696: ErrorCode = "BadTimestampsToReturnInvalid: The timestamps parameter is invalid."; break;
                case 2150367232: ErrorCode = "BadRequestCancelledByClient: The request was cancelled by the client."; break;
                case 2150694912: ErrorCode = "BadNoCommunication: Communication with the data source is defined, but not established, and there is no last known value available."; break;
                case 2150760448: ErrorCode = "BadWaitingForInitialData: Need to wait until the first of the update is sent."; break;
                case 2150825984: ErrorCode = "BadNodeIdInvalid: The syntax of the node id is not valid."; break;
                case 2150891520: ErrorCode = "BadNodeIdUnknown: The node ID refers to a node that does not exist in the Server address space."; break;
                case 2150957056: ErrorCode = "BadAttributeIdInvalid: The attribute is not supported for the specified node."; break;
                case 2151022592: ErrorCode = "BadIndexRangeInvalid: The syntax of the index range parameter is invalid."; break;
                case 2151088128: ErrorCode = "BadIndexRangeNoData: No data exists within the range of indexes specified."; break;
                case 2151153664: ErrorCode = "BadDataEncodingInvalid: The data encoding is invalid."; break;
                case 2151219200: ErrorCode = "BadDataEncodingUnsupported: The server does not support the requested data encoding for the node."; break;
                case 2151284736: ErrorCode = "BadNotReadable: The access level does not allow reading from node or subscribing to the node."; break;
                case 2151350272: ErrorCode = "BadNotWritable: The access level does not allow writing to the node."; break;
                case 2151415808: ErrorCode = "BadOutOfRange: The value was out of range."; break;
                case 2151481344: ErrorCode = "BadNotSupported: The requested operation is not supported."; break;
                case 2151546880: ErrorCode = "BadNotFound: The requested item was not found or a search operation ended without success."; break;
                case 2151612416: ErrorCode = "BadObjectDeleted: The object cannot be used because it has been deleted."; break;
                case 2151677952: ErrorCode = "BadNotImplemented: The requested operation is not implemented."; break;
                case 2151743488: ErrorCode = "BadMonitoringModeInvalid: The monitoring mode is invalid."; break;
                case 2151809024: ErrorCode = "BadMonitoredItemIdInvalid: The monitoring item id does not refer to a valid monitored item."; break;
                case 2151874560: ErrorCode = "BadMonitoredItemFilterInvalid: The monitored item filter parameter is not valid."; break;
                case 2151940096: ErrorCode = "BadMonitoredItemFilterUnsupported: The server does not support the requested monitored item filter."; break;
                case 2152005632: ErrorCode = "BadFilterNotAllowed: A monitoring filter cannot be used in combination with the attribute specified."; break;
                case 2152071168: ErrorCode = "BadStructureMissing: A mandatory structured parameter was missing or null."; break;
                case 2152136704: ErrorCode = "BadEventFilterInvalid: The event filter is not valid."; break;
                case 2152202240: ErrorCode = "BadContentFilterInvalid: The content filter is not valid."; break;
                case 2152267776: ErrorCode = "BadFilterOperandInvalid: The operand used in a content filter is not valid."; break;
                case 2152333312: ErrorCode = "BadContinuationPointInvalid: The continuation point is invalid."; break;
                case 2152398848: ErrorCode = "BadNoContinuationPoints: The operation could not be processed because all continuation points have been allocated."; break;
                case 2152464384: ErrorCode = "BadReferenceTypeIdInvalid: The operation could not be processed because all continuation points have been allocated."; break;
                case 2152529920: ErrorCode = "BadBrowseDirectionInvalid: The browse direction is not valid."; break;
                case 2152595456: ErrorCode = "BadNodeNotInView: The node is not part of the view."; break;
                case 2152660992: ErrorCode = "BadServerUriInvalid: The server URI is not valid."; break;
                case 2152726528: ErrorCode = "BadServerNameMissing: No ServerName was specified."; break;
                case 2152792064: ErrorCode = "BadDiscoveryUrlMissing: No DiscoveryUrl was specified."; break;
                case 2152857600: ErrorCode = "BadSempahoreFileMissing: The semaphore file specified by the client is not valid."; break;
                case 2152923136: ErrorCode = "BadRequestTypeInvalid: The security token request type is not valid. Possible cause, cannot request to rewew a token for a channel that has not been opened."; break;
                case 2152988672: ErrorCode = "BadSecurityModeRejected: The security mode does not meet the requirements set by the server. Possible cause, the security mode is not acceptable to the server."; break;
                case 2153054208: ErrorCode = "BadSecurityPolicyRejected: The security policy does not meet the requirements set by the server. Possible cause, the security policy is not supported on the server."; break;
                case 2153119744: ErrorCode = "BadTooManySessions: The server has reached its maximum number of sessions."; break;
                case 2153185280: ErrorCode = "BadUserSignatureInvalid: The user token signature is missing or invalid."; break;
                case 2153250816: ErrorCode = "BadApplicationSignatureInvalid: The signature provided by the client application is missing or invalid."; break;
                case 2153316352: ErrorCode = "BadNoValidCertificates: The client did not provide at least one software certificate that is valid and meets the profile requirements for the server."; break;
                case 2153381888: ErrorCode = "BadRequestCancelledByRequest: The request was cancelled by the client with the Cancel service."; break;
                case 2153447424: ErrorCode = "BadParentNodeIdInvalid: The parent node ID does not to refer to a valid node."; break;
                case 2153512960: ErrorCode = "BadReferenceNotAllowed: The reference could not be created because it violates constraints imposed by the data model."; break;
                case 2153578496: ErrorCode = "BadNodeIdRejected: The requested node ID was reject because it was either invalid or server does not allow node IDs to be specified by the Client."; break;
                case 2153644032: ErrorCode = "BadNodeIdExists: The requested node ID is already used by another node."; break;
                case 2153709568: ErrorCode = "BadNodeClassInvalid: The node class is not valid."; break;
                case 2153775104: ErrorCode = "BadBrowseNameInvalid: The browse name is invalid."; break;
                case 2153840640: ErrorCode = "BadBrowseNameDuplicated: The browse name is not unique among nodes that share the same relationship with the parent."; break;
                case 2153906176: ErrorCode = "BadNodeAttributesInvalid: The node attributes are not valid for the node class."; break;
                case 2153971712: ErrorCode = "BadTypeDefinitionInvalid: The type definition node ID does not reference an appropriate type node."; break;
                case 2154037248: ErrorCode = "BadSourceNodeIdInvalid: The source node ID does not reference a valid node."; break;
                case 2154102784: ErrorCode = "BadTargetNodeIdInvalid: The target node ID does not reference a valid node."; break;
                case 2154168320: ErrorCode = "BadDuplicateReferenceNotAllowed: The reference type between the nodes is already defined."; break;
                case 2154233856: ErrorCode = "BadInvalidSelfReference: The server does not allow this type of self reference on this node."; break;
                case 2154299392: ErrorCode = "BadReferenceLocalOnly: The reference type is not valid for a reference to a remote server."; break;
                case 2154364928: ErrorCode = "BadNoDeleteRights: The server will not allow the node to be deleted."; break;
                case 2154430464: ErrorCode = "BadServerIndexInvalid: The server index is not valid."; break;
                case 2154496000: ErrorCode = "BadViewIdUnknown: The view ID does not refer to a valid view node."; break;
                case 2154627072: ErrorCode = "BadTooManyMatches: The requested operation has too many matches to return."; break;
                case 2154692608: ErrorCode = "BadQueryTooComplex: The requested operation requires too many resources in the server."; break;
                case 2154758144: ErrorCode = "BadNoMatch: The requested operation has no match to return."; break;
                case 2154823680: ErrorCode = "BadMaxAgeInvalid: The max age parameter is invalid."; break;
                case 2154889216: ErrorCode = "BadHistoryOperationInvalid: The history details parameter is not valid."; break;
                case 2154954752: ErrorCode = "BadHistoryOperationUnsupported: The server does not support the requested operation."; break;
                case 2155020288: ErrorCode = "BadWriteNotSupported: The server not does support writing of the attribute's."; break;
                case 2155085824: ErrorCode = "BadTypeMismatch: The value supplied for the attribute is not of the same type as the attribute's value."; break;
                case 2155151360: ErrorCode = "BadMethodInvalid: The method id does not refer to a method for the specified object."; break;
                case 2155216896: ErrorCode = "BadArgumentsMissing: The client did not specify all of the input arguments for the method."; break;
                case 2155282432: ErrorCode = "BadTooManySubscriptions: The server has reached its maximum number of subscriptions."; break;
                case 2155347968: ErrorCode = "BadTooManyPublishRequests: The server has reached the maximum number of queued publish requests."; break;
                case 2155413504: ErrorCode = "BadNoSubscription: There is no subscription available for this session."; break;
                case 2155479040: ErrorCode = "BadSequenceNumberUnknown: The sequence number is unknown to the server."; break;
                case 2155544576: ErrorCode = "BadMessageNotAvailable: The requested message is no longer available. The message might have been removed on the server."; break;
                case 2155610112: ErrorCode = "BadInsufficientClientProfile: The client of the current session does not support one or more profiles that are necessary for the subscription."; break;
                case 2155675648: ErrorCode = "BadTcpServerTooBusy: The server cannot process the request because it is too busy."; break;
                case 2155741184: ErrorCode = "BadTcpMessageTypeInvalid: The type of the message specified in the header invalid."; break;
                case 2155806720: ErrorCode = "BadTcpSecureChannelUnknown: The SecureChannelId and/or TokenId are not currently in use."; break;
                case 2155872256: ErrorCode = "BadTcpMessageTooLarge: The size of the message specified in the header is too large."; break;
                case 2155937792: ErrorCode = "BadTcpNotEnoughResources: There are not enough resources to process the request."; break;
                case 2156003328: ErrorCode = "BadTcpInternalError: The connection could not be established. Possible cause, the server is not running or the port number defined in the endpoint is incorrect."; break;
                case 2156068864: ErrorCode = "BadTcpEndpointUrlInvalid: The server has recognized as invalid the endpoint URL. Possible cause, the protocol defined in the endpoint is incorrect or mistyped."; break;
                case 2156134400: ErrorCode = "BadRequestInterrupted: The request could not be sent because of a network interruption."; break;
                case 2156199936: ErrorCode = "BadRequestTimeout: No response from server. Timeout occurred while processing the request."; break;
                case 2156265472: ErrorCode = "BadSecureChannelClosed: The secure channel has been closed. Possible cause, connection has been rejected by the server or my certificate is not trusted by the Server."; break;
                case 2156331008: ErrorCode = "BadSecureChannelTokenUnknown: The token has expired or is not recognized."; break;
                case 2156396544: ErrorCode = "BadSequenceNumberInvalid: The sequence number is not valid."; break;
                case 2156462080: ErrorCode = "BadConfigurationError: There is a problem with the configuration that affects the usefulness of the value."; break;
                case 2156527616: ErrorCode = "BadNotConnected: The variable should receive its value from another variable, but has never been configured to do so."; break;
                case 2156593152: ErrorCode = "BadDeviceFailure: There has been a failure in the device/data source that generates the value that has affected the value."; break;
                case 2156658688: ErrorCode = "BadSensorFailure: There has been a failure in the sensor from which the value is derived by the device/data source."; break;
                case 2156724224: ErrorCode = "BadOutOfService: The source of the data is not operational."; break;
                case 2156789760: ErrorCode = "BadDeadbandFilterInvalid: The deadband filter is not valid."; break;
                case 2157379584: ErrorCode = "BadRefreshInProgress: This condition refresh failed because a condition refresh operation is already in progress."; break;
                case 2157445120: ErrorCode = "BadConditionAlreadyDisabled: This condition has already been disabled."; break;
                case 2157510656: ErrorCode = "BadConditionDisabled: Property not available, this condition is disabled."; break;
                case 2157576192: ErrorCode = "BadEventIdUnknown: The specified event id is not recognized."; break;
                case 2157641728: ErrorCode = "BadNoData: No data exists for the requested time range or event filter."; break;
                case 2157772800: ErrorCode = "BadDataLost: Data is missing due to collection started/stopped/lost."; break;
                case 2157838336: ErrorCode = "BadDataUnavailable: Expected data is unavailable for the requested time range due to an un-mounted volume, an off-line archive or tape, or similar reason for temporary unavailability."; break;
                case 2157903872: ErrorCode = "BadEntryExists: The data or event was not successfully inserted because a matching entry exists."; break;
                case 2157969408: ErrorCode = "BadNoEntryExists: The data or event was not successfully updated because no matching entry exists."; break;
                case 2158034944: ErrorCode = "BadTimestampNotSupported: The client requested history using a timestamp format the server does not support."; break;
                case 2158690304: ErrorCode = "BadInvalidArgument: One or more arguments are invalid."; break;
                case 2158755840: ErrorCode = "BadConnectionRejected: Could not establish a network connection to remote server."; break;
                case 2158821376: ErrorCode = "BadDisconnect: The server has disconnected from the client."; break;
                case 2158886912: ErrorCode = "BadConnectionClosed: The network connection is closed."; break;
                case 2158952448: ErrorCode = "BadInvalidState: The operation cannot be completed because the object is closed, uninitialized or in some other invalid state."; break;
                case 2159017984: ErrorCode = "BadEndOfStream: Cannot move beyond end of the stream."; break;
                case 2159083520: ErrorCode = "BadNoDataAvailable: No data is currently available for reading from a non-blocking stream."; break;
                case 2159149056: ErrorCode = "BadWaitingForResponse: The asynchronous operation is waiting for a response."; break;
                case 2159214592: ErrorCode = "BadOperationAbandoned: The asynchronous operation was abandoned by the caller."; break;
                case 2159280128: ErrorCode = "BadExpectedStreamToBlock: The stream did not return all data requested."; break;
                case 2159345664: ErrorCode = "BadWouldBlock: Non blocking behaviour is required and the operation would block."; break;
                case 2159411200: ErrorCode = "BadSyntaxError: A value had an invalid syntax."; break;
                case 2159476736: ErrorCode = "BadMaxConnectionsReached: The operation could not be finished because all available connections are in use."; break;
                case 2159542272: ErrorCode = "BadRequestTooLarge: The request message size exceeds limits set by the Server."; break;
                case 2159607808: ErrorCode = "BadResponseTooLarge: The response message size exceeds limits set by the client."; break;
                case 2159738880: ErrorCode = "BadEventNotAcknowledgeable: The event cannot be acknowledged."; break;
                case 2159869952: ErrorCode = "BadInvalidTimestampArgument: The defined timestamp to return was invalid."; break;
                case 2159935488: ErrorCode = "BadProtocolVersionUnsupported: The applications do not have compatible protocol versions."; break;
                case 2160001024: ErrorCode = "BadStateNotActive: The sub-state machine is not currently active."; break;
                case 2160132096: ErrorCode = "BadFilterOperatorInvalid: An unregognized operator was provided in a filter."; break;
                case 2160197632: ErrorCode = "BadFilterOperatorUnsupported: A valid operator was provided, but the server does not provide support for this filter operator."; break;
                case 2160263168: ErrorCode = "BadFilterOperandCountMismatch: The number of operands provided for the filter operator was less than expected for the operand provided."; break;
                case 2160328704: ErrorCode = "BadFilterElementInvalid: The referenced element is not a valid element in the content filter."; break;
                case 2160394240: ErrorCode = "BadFilterLiteralInvalid: The referenced literal is not a valid BaseDataType."; break;
                case 2160459776: ErrorCode = "BadIdentityChangeNotSupported: The server does not support changing the user identity assigned to the session."; break;
                case 2160590848: ErrorCode = "BadNotTypeDefinition: The provided Nodeid was not a type definition Nodeid."; break;
                case 2160656384: ErrorCode = "BadViewTimestampInvalid: The view timestamp is not available or not supported."; break;
                case 2160721920: ErrorCode = "BadViewParameterMismatch: The view parameters are not consistent with each other."; break;
                case 2160787456: ErrorCode = "BadViewVersionInvalid: The view version is not available or not supported."; break;
                case 2160852992: ErrorCode = "BadConditionAlreadyEnabled: This condition has already been enabled."; break;
                case 2160918528: ErrorCode = "BadDialogNotActive: The dialog condition is not active."; break;
                case 2160984064: ErrorCode = "BadDialogResponseInvalid: The response is not valid for the dialog."; break;
                case 2161049600: ErrorCode = "BadConditionBranchAlreadyAcked: The condition branch has already been acknowledged."; break;
                case 2161115136: ErrorCode = "BadConditionBranchAlreadyConfirmed: The condition branch has already been confirmed."; break;
                case 2161180672: ErrorCode = "BadConditionAlreadyShelved: The condition has already been shelved."; break;
                case 2161246208: ErrorCode = "BadConditionNotShelved: The condition is not currently shelved."; break;
                case 2161311744: ErrorCode = "BadShelvingTimeOutOfRange: The shelving time not within an acceptable range."; break;
                case 2161377280: ErrorCode = "BadAggregateListMismatch: The requested number of aggregates does not match the requested number of NodeIds."; break;
                case 2161442816: ErrorCode = "BadAggregateNotSupported: The requested aggregate is not support by the server."; break;
                case 2161508352: ErrorCode = "BadAggregateInvalidInputs: The aggregate value could not be derived due to invalid data inputs."; break;
                case 2161573888: ErrorCode = "BadBoundNotFound: No data found to provide upper or lower bound value."; break;
                case 2161639424: ErrorCode = "BadBoundNotSupported: The server cannot retrieve a bound for the variable."; break;
                case 2161770496: ErrorCode = "BadAggregateConfigurationRejected: The aggregate configuration is not valid for specified node."; break;
                case 2161836032: ErrorCode = "BadTooManyMonitoredItems: The request could not be processed because there are too many monitored items in the subscription."; break;
                case 2162229248: ErrorCode = "BadDominantValueChanged: The related EngineeringUnit has been changed but this change has not been applied to the device. The Variable Value is still dependent on the previous unit but its status is currently Bad."; break;
                case 2162360320: ErrorCode = "BadDependentValueChanged: A dependent value has been changed but the change has not been applied to the device. The quality of the dominant variable is Bad."; break;
                case 2162425856: ErrorCode = "BadRequestNotAllowed: The request was rejected by the server because it did not meet the criteria set by the server."; break;
                case 2162491392: ErrorCode = "BadTooManyArguments: Too many arguments were provided."; break;
                case 2162556928: ErrorCode = "BadSecurityModeInsufficient: The operation is not permitted over the current secure channel."; break;
                case 2165112832: ErrorCode = "BadCertificateChainIncomplete: The certificate chain is incomplete. Possible cause, the certificate is broken."; break;
                case 2165178368: ErrorCode = "BadLicenseExpired: The UA server requires a license to operate in general or to perform a service or operation, but existing license is expired."; break;
                case 2165243904: ErrorCode = "BadLicenseLimitsExceeded: The UA server has limits on number of allowed operations / objects, based on installed licenses, and these limits where exceeded."; break;
                case 2165309440: ErrorCode = "BadLicenseNotAvailable: The UA server does not have a license which is required to operate in general or to perform a service or operation."; break;
            }

            // Either the readable text for a known code or the caller's fallback.
            return ErrorCode;
        }

        public static string GetProtocolDisplayName(ProtocolType type)
        {
            // Returned for protocol types not listed below.
            var protocol = "None";
            {
                switch (type)
                {
                    case ProtocolType.TCP:
                        // The scheme prefix used in OPC UA binary TCP URLs.
                        protocol = "opc.tcp";
                        break;
                    case ProtocolType.HTTP:
                        protocol = "http";
                        break;
                    case ProtocolType.HTTPS:
                        protocol = "https";
                        break;
                }
            }

            // A URL scheme name, or "None".
            return protocol;
        }

        #region Data type conversion functions.

        /// <summary>
        /// Gets the UA data type for the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static BuiltInType GetVariantDataType(object value)
        {
            // scalar - boolean
            if (value is Boolean || value is Boolean[]) { return BuiltInType.Boolean; }

            // scalar - int8
            if (value is SByte || value is SByte[]) { return BuiltInType.SByte; }

            // scalar - uint8
            if (value is Byte || value is Byte[]) { return BuiltInType.Byte; }

            // scalar - int16
            if (value is Int16 || value is Int16[]) { return BuiltInType.Int16; }

            // scalar - uint16
            if (value is UInt16 || value is UInt16[]) { return BuiltInType.UInt16; }

            // scalar - int32
            if (value is Int32 || value is Int32[]) { return BuiltInType.Int32; }

            // scalar - uint32
            if (value is UInt32 || value is UInt32[]) { return BuiltInType.UInt32; }

            // scalar - int64
            if (value is Int64 || value is Int64[]) { return BuiltInType.Int64; }

            // scalar - uint64
            if (value is UInt64 || value is UInt64[]) { return BuiltInType.UInt64; }

            // scalar - float
            if (value is float || value is float[]) { return BuiltInType.Float; }

            // scalar - double
            if (value is double || value is double[]) { return BuiltInType.Double; }

            // scalar - string
            if (value is string || value is string[]) { return BuiltInType.String; }

            // scalar - datetime
            if (value is DateTime || value is DateTime[]) { return BuiltInType.DateTime; }

            // scalar - GUID
            if (value is Guid || value is Guid[]) { return BuiltInType.Guid; }

            // scalar - node id
            if (value is NodeId || value is NodeId[]) { return BuiltInType.NodeId; }

            // scalar - status code
            if (value is StatusCode || value is StatusCode[]) { return BuiltInType.StatusCode; }

            // scalar - qualified name
            if (value is QualifiedName || value is QualifiedName[]) { return BuiltInType.QualifiedName; }

            // scalar - localized text
            if (value is LocalizedText || value is LocalizedText[]) { return BuiltInType.LocalizedText; }

            // all other unmapped values are treated as variants.
            return BuiltInType.Variant;
        }

        /// <summary>
        /// Queues a command that binds the certificate to the HTTPS port. It is only added to the
        /// list here, not run.
        /// </summary>
        public static void AddSslBindingCertificateCommand(IList<OpcUaServerEndpoint> endpoints, CertificateIdentifier storeId, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, IList<CertificateCommand> commands)
        {
            // -1 means no HTTPS endpoint was found.
            var SslPort = -1;

            foreach(var endpoint in endpoints)
            {
                // The first HTTPS endpoint sets the port. Any later HTTPS endpoints are ignored.
                if(endpoint.ProtocolType == ProtocolType.HTTPS)
                {
                    SslPort = endpoint.Port;
                    break;
                }
            }

            if(SslPort < 0)
            {
                // Without an HTTPS endpoint, no binding is needed, so nothing is queued.
                return;
            }

            SslBindingCertificateCommand command = new SslBindingCertificateCommand();
            string storePath = storeId.StorePath;

            // Directory stores are resolved to an absolute path, so the command does not depend on
            // the working directory.
            if (storeId.StoreType == "Directory")
            {
                storePath = Opc.Ua.Utils.GetAbsoluteDirectoryPath(storePath, false, false, true);
            }
            // 인증서 연결 추가
            command.CommandAction = CertificateCommandAction.Add;
            command.Address = IPAddress.Any.ToString();
            command.Port = SslPort;
            // The application id is written as a GUID in "D" format, with hyphens and without
            // braces.
            command.AppId = DataAccessServer.m_DefaultApplicationId.ToString("D");
            command.CertificateRawData = certificate.GetRawCertData();
            // The certificate's source store, as configured.
            command.SourceStoreId = new CertificateStoreId(storeId.StoreType, storePath);
            // The target is the local machine's personal store, where HTTP.sys bindings look for
            // certificates.
            command.StoreId = new CertificateStoreId("Windows", @"LocalMachine\My");
            // The caller decides when the queued commands run.
            commands.Add(command);
        }

        /// <summary>
        /// The same as the add command, but queues a removal of the HTTPS binding.
        /// </summary>
        public static void DeleteSslBindingCertificateCommand(IList<OpcUaServerEndpoint> endpoints, CertificateIdentifier storeId, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, IList<CertificateCommand> commands)
        {
            // -1 means no HTTPS endpoint was found.
            var SslPort = -1;

            foreach (var endpoint in endpoints)
            {
                // The first HTTPS endpoint supplies the port to unbind.
                if (endpoint.ProtocolType == ProtocolType.HTTPS)
                {
                    SslPort = endpoint.Port;
                    break;
                }
            }

            if (SslPort < 0)
            {
                // Without an HTTPS endpoint there is nothing to unbind.
                return;
            }

            SslBindingCertificateCommand command = new SslBindingCertificateCommand();
            string storePath = storeId.StorePath;

            // The same absolute path resolution as in the add command.
            if (storeId.StoreType == "Directory")
            {
                storePath = Opc.Ua.Utils.GetAbsoluteDirectoryPath(storePath, false, false, true);
            }
            // 인증서 연결 해제
            command.CommandAction = CertificateCommandAction.Delete;
            // The address and port must equal those used when the binding was added.
            command.Address = IPAddress.Any.ToString();
            command.Port = SslPort;
            // The same application id as the add command.
            command.AppId = DataAccessServer.m_DefaultApplicationId.ToString("D");
            command.CertificateRawData = certificate.GetRawCertData();
            command.SourceStoreId = new CertificateStoreId(storeId.StoreType, storePath);
            command.StoreId = new CertificateStoreId("Windows", @"LocalMachine\My");
            // Queued for the caller to run.
            commands.Add(command);
        }

        #endregion

        /// <summary>
        /// A non-blank name is kept. Otherwise the "DnsName" setting is used, and failing that, the
        /// machine's own host name.
        /// </summary>
        public static string GetHostName(string currentName)
        {
            // Kept when the caller supplied a name.
            var hostName = currentName;

            if (string.IsNullOrWhiteSpace(hostName))
            {
                // The configured DNS name is read from the main thread's settings. A value that is
                // not a string gives null here.
                var dnsName = MainThread.Current.GetSetting("DnsName") as string;

                if (!string.IsNullOrWhiteSpace(dnsName))
                {
                    // The configured DNS name takes priority over the machine name.
                    hostName = dnsName;
                }
                else
                {
                    // 자기 컴퓨터를 찾아서 등록해 준다.
                    hostName = Dns.GetHostName();
                }
            }

            // Never blank while the machine name lookup succeeds.
            return hostName;
        }
    }
}
