// Stand-in for the results, exceptions and helper functions of the OPC UA .NET stack (not served):
// service results and their exception, the stack's trace (raised as events that the OPC UA
// plugin's log-trace thread (057) forwards to the hub log), and the path, URI, hex and
// distinguished-name helpers the plugin calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Opc.Ua
{
    /// <summary>
    /// The result of an operation: a status code and, for errors, a text and an inner result.
    /// </summary>
    public class ServiceResult
    {
        public ServiceResult(StatusCode code) { StatusCode = code; }
        public ServiceResult(uint code) { StatusCode = code; }
        public ServiceResult(StatusCode code, string localizedText) { StatusCode = code; LocalizedText = localizedText; }
        public ServiceResult(StatusCode code, string localizedText, ServiceResult innerResult) : this(code, localizedText) { InnerResult = innerResult; }

        /// <summary>
        /// A result from a response: the text is the diagnostic's entry in the string table.
        /// </summary>
        public ServiceResult(StatusCode code, DiagnosticInfo diagnosticInfo, IList<string> stringTable) : this(code)
        {
            if (diagnosticInfo != null && stringTable != null && diagnosticInfo.LocalizedText >= 0 && diagnosticInfo.LocalizedText < stringTable.Count)
                LocalizedText = stringTable[diagnosticInfo.LocalizedText];
        }

        public ServiceResult(Exception e, uint defaultCode)
        {
            var sre = e as ServiceResultException;
            StatusCode = sre != null ? sre.StatusCode : defaultCode;
            LocalizedText = e.Message;
        }

        public static ServiceResult Good => new ServiceResult(StatusCodes.Good);

        public StatusCode StatusCode { get; private set; }
        public uint Code => StatusCode.Code;
        public LocalizedText LocalizedText { get; private set; }
        public string AdditionalInfo { get; set; }
        public ServiceResult InnerResult { get; private set; }

        public static bool IsGood(ServiceResult result) => result == null || StatusCode.IsGood(result.StatusCode);
        public static bool IsBad(ServiceResult result) => result != null && StatusCode.IsBad(result.StatusCode);
        public static bool IsNotBad(ServiceResult result) => !IsBad(result);
        public static bool IsUncertain(ServiceResult result) => result != null && StatusCode.IsUncertain(result.StatusCode);

        public static implicit operator ServiceResult(uint code) => new ServiceResult(code);
        public static implicit operator ServiceResult(StatusCode code) => new ServiceResult(code);

        public override string ToString()
        {
            string text = StatusCode.ToString();
            return LocalizedText == null || string.IsNullOrEmpty(LocalizedText.Text) ? text : text + " '" + LocalizedText.Text + "'";
        }
    }

    /// <summary>
    /// An exception that carries a status code.
    /// </summary>
    public class ServiceResultException : Exception
    {
        public ServiceResultException() : this(StatusCodes.Bad) { }
        public ServiceResultException(string message) : this(StatusCodes.Bad, message) { }
        public ServiceResultException(uint statusCode) : this(statusCode, StatusCodes.GetBrowseName(statusCode)) { }
        public ServiceResultException(uint statusCode, string message) : base(message) { StatusCode = statusCode; }
        public ServiceResultException(uint statusCode, string message, Exception innerException) : base(message, innerException) { StatusCode = statusCode; }
        public ServiceResultException(Exception e, uint defaultCode) : base(e.Message, e) { StatusCode = e is ServiceResultException ? ((ServiceResultException)e).StatusCode : defaultCode; }
        public ServiceResultException(ServiceResult result) : this(result.Code, result.LocalizedText == null ? null : result.LocalizedText.Text) { }

        public uint StatusCode { get; private set; }
        public ServiceResult Result => new ServiceResult(StatusCode, Message);
    }

    /// <summary>
    /// One trace message of the stack: its category mask, format text and arguments.
    /// </summary>
    public class TraceEventArgs : EventArgs
    {
        public TraceEventArgs(int traceMask, string format, string message, Exception exception, object[] arguments)
        {
            TraceMask = traceMask;
            Format = format;
            Message = message;
            Exception = exception;
            Arguments = arguments;
        }

        public int TraceMask { get; private set; }
        public string Format { get; private set; }
        public string Message { get; private set; }
        public Exception Exception { get; private set; }
        public object[] Arguments { get; private set; }
    }

    /// <summary>
    /// The listeners of the stack's trace messages.
    /// </summary>
    public class Tracing
    {
        public event EventHandler<TraceEventArgs> TraceEventHandler;

        internal void Raise(TraceEventArgs e)
        {
            EventHandler<TraceEventArgs> handler = TraceEventHandler;
            if (handler != null) handler(this, e);
        }
    }

    public static partial class Utils
    {
        public const string UriSchemeOpcTcp = "opc.tcp";
        public const string UriSchemeHttp = "http";
        public const string UriSchemeHttps = "https";
        public const string DiscoverySuffix = "/discovery";

        /// <summary>
        /// The addresses at which a local discovery server listens.
        /// </summary>
        public static readonly string[] DiscoveryUrls = new string[] { "opc.tcp://{0}:4840", "http://{0}:52601/UADiscovery", "http://{0}/UADiscovery/Default.svc" };

        public static class TraceMasks
        {
            public const int None = 0x0;
            public const int Error = 0x1;
            public const int Information = 0x2;
            public const int StackTrace = 0x4;
            public const int Service = 0x8;
            public const int ServiceDetail = 0x10;
            public const int Operation = 0x20;
            public const int OperationDetail = 0x40;
            public const int StartStop = 0x80;
            public const int ExternalSystem = 0x100;
            public const int Security = 0x200;
            public const int All = 0x3FF;
        }

        /// <summary>
        /// The categories that are traced.
        /// </summary>
        public static int TraceMask { get; set; } = TraceMasks.All;

        public static Tracing Tracing { get; } = new Tracing();

        public static void Trace(string format, params object[] args) => Trace(TraceMasks.Information, format, args);

        public static void Trace(Exception e, string format, params object[] args)
        {
            string message = Format(format, args) + (e == null ? "" : ": " + e.Message);
            Tracing.Raise(new TraceEventArgs(TraceMasks.Error, message, message, e, null));
        }

        /// <summary>
        /// Raises a trace message of the given category to the listeners.
        /// </summary>
        public static void Trace(int traceMask, string format, params object[] args)
        {
            string message = args == null || args.Length == 0 ? format : Format(format, args);
            Tracing.Raise(new TraceEventArgs(traceMask, format, message, null, args));
        }

        /// <summary>
        /// Formats with the invariant culture; a format that does not fit its arguments is given
        /// back as it is.
        /// </summary>
        public static string Format(string text, params object[] args)
        {
            if (text == null || args == null || args.Length == 0) return text;
            try { return string.Format(CultureInfo.InvariantCulture, text, args); }
            catch (FormatException) { return text; }
        }

        /// <summary>
        /// Compares values, arrays and lists element by element.
        /// </summary>
        public static bool IsEqual(object value1, object value2)
        {
            if (ReferenceEquals(value1, value2)) return true;
            if (value1 == null || value2 == null) return false;
            if (value1.Equals(value2)) return true;
            var list1 = value1 as IEnumerable;
            var list2 = value2 as IEnumerable;
            if (list1 == null || list2 == null || value1 is string || value2 is string) return false;
            IEnumerator e1 = list1.GetEnumerator(), e2 = list2.GetEnumerator();
            while (true)
            {
                bool more1 = e1.MoveNext(), more2 = e2.MoveNext();
                if (more1 != more2) return false;
                if (!more1) return true;
                if (!IsEqual(e1.Current, e2.Current)) return false;
            }
        }

        static readonly Dictionary<string, List<string>> s_recentFiles = new Dictionary<string, List<string>>();

        /// <summary>
        /// Puts the file first in the recent list of the group, keeping at most the given number.
        /// </summary>
        public static void UpdateRecentFileList(string groupName, string filePath, int maxFiles)
        {
            lock (s_recentFiles)
            {
                List<string> files;
                if (!s_recentFiles.TryGetValue(groupName, out files)) s_recentFiles[groupName] = files = new List<string>();
                files.Remove(filePath);
                files.Insert(0, filePath);
                if (files.Count > maxFiles) files.RemoveRange(maxFiles, files.Count - maxFiles);
            }
        }

        public static string ToHexString(byte[] buffer)
        {
            if (buffer == null || buffer.Length == 0) return string.Empty;
            var builder = new StringBuilder(buffer.Length * 2);
            foreach (byte b in buffer) builder.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            return builder.ToString();
        }

        public static byte[] FromHexString(string text)
        {
            if (text == null) return null;
            var bytes = new byte[text.Length / 2];
            for (int ii = 0; ii < bytes.Length; ii++)
                bytes[ii] = byte.Parse(text.Substring(ii * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return bytes;
        }

        /// <summary>
        /// The URI, or null when the text is not an absolute URI.
        /// </summary>
        public static Uri ParseUri(string uri)
        {
            Uri result;
            return string.IsNullOrEmpty(uri) || !Uri.TryCreate(uri, UriKind.Absolute, out result) ? null : result;
        }

        /// <summary>
        /// Replaces the host name "localhost" in a URL with this machine's name.
        /// </summary>
        public static string ReplaceLocalhost(string uri, string hostname = null)
        {
            if (uri == null) return null;
            int index = uri.IndexOf("localhost", StringComparison.OrdinalIgnoreCase);
            if (index < 0) return uri;
            return uri.Substring(0, index) + (hostname ?? System.Net.Dns.GetHostName()) + uri.Substring(index + "localhost".Length);
        }

        /// <summary>
        /// The absolute directory of a path relative to the working directory; created when asked
        /// and missing; null when it does not exist and is not created.
        /// </summary>
        public static string GetAbsoluteDirectoryPath(string dirPath, bool checkCurrentDirectory, bool throwOnError, bool createAlways = false)
        {
            if (string.IsNullOrEmpty(dirPath)) return null;
            string path = Path.GetFullPath(dirPath.Replace('\\', Path.DirectorySeparatorChar));
            if (!Directory.Exists(path))
            {
                if (createAlways) Directory.CreateDirectory(path);
                else if (throwOnError) throw new ServiceResultException(StatusCodes.BadConfigurationError, "Directory does not exist: " + dirPath);
                else return null;
            }
            return path;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        static extern int GetShortPathName(string longPath, StringBuilder shortPath, int bufferSize);

        /// <summary>
        /// The Windows short (8.3) form of a path; the path itself where there is none.
        /// </summary>
        public static string GetShortPath(string longPath)
        {
            try
            {
                var buffer = new StringBuilder(260);
                int length = GetShortPathName(longPath, buffer, buffer.Capacity);
                return length > 0 ? buffer.ToString() : longPath;
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return longPath;
            }
        }

        /// <summary>
        /// Splits a distinguished name ("CN=x, O=y") into its "CN=x" fields.
        /// </summary>
        public static List<string> ParseDistinguishedName(string name)
        {
            var fields = new List<string>();
            if (string.IsNullOrEmpty(name)) return fields;
            var field = new StringBuilder();
            bool quoted = false;
            foreach (char ch in name)
            {
                if (ch == '"') quoted = !quoted;
                if ((ch == ',' || ch == '/') && !quoted)
                {
                    if (field.ToString().Trim().Length > 0) fields.Add(field.ToString().Trim());
                    field.Clear();
                    continue;
                }
                field.Append(ch);
            }
            if (field.ToString().Trim().Length > 0) fields.Add(field.ToString().Trim());
            return fields;
        }

        /// <summary>
        /// True when both names hold the same fields, in any order.
        /// </summary>
        public static bool CompareDistinguishedName(string name1, string name2)
        {
            if (string.Equals(name1, name2, StringComparison.Ordinal)) return true;
            List<string> fields1 = ParseDistinguishedName(name1), fields2 = ParseDistinguishedName(name2);
            if (fields1.Count != fields2.Count) return false;
            var sorted1 = new List<string>(fields1); sorted1.Sort(StringComparer.OrdinalIgnoreCase);
            var sorted2 = new List<string>(fields2); sorted2.Sort(StringComparer.OrdinalIgnoreCase);
            for (int ii = 0; ii < sorted1.Count; ii++)
                if (!string.Equals(sorted1[ii].Replace(" ", ""), sorted2[ii].Replace(" ", ""), StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }

        /// <summary>
        /// The URIs and DNS names of a certificate's subject alternative name extension.
        /// </summary>
        static List<string> GetAlternateNames(X509Certificate2 certificate, string prefix)
        {
            var names = new List<string>();
            if (certificate == null) return names;
            foreach (X509Extension extension in certificate.Extensions)
            {
                if (extension.Oid.Value != "2.5.29.17" && extension.Oid.Value != "2.5.29.7") continue;
                foreach (string part in extension.Format(false).Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries))
                    if (part.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) names.Add(part.Substring(prefix.Length));
            }
            return names;
        }

        public static string GetApplicationUriFromCertficate(X509Certificate2 certificate)
        {
            List<string> uris = GetAlternateNames(certificate, "URL=");
            return uris.Count > 0 ? uris[0] : null;
        }

        public static IList<string> GetDomainsFromCertficate(X509Certificate2 certificate)
        {
            List<string> domains = GetAlternateNames(certificate, "DNS Name=");
            if (domains.Count == 0 && certificate != null)
                foreach (string field in ParseDistinguishedName(certificate.Subject))
                    if (field.StartsWith("DC=", StringComparison.OrdinalIgnoreCase)) domains.Add(field.Substring(3));
            return domains;
        }
    }
}
