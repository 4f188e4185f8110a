/*
 * Tracks one file and, for .dll and .exe files, works out its identity: a SHA-256 of its
 * strong-name public key, its Authenticode certificate when the signature still matches the file,
 * and the key rules it carries in an embedded StrongNameKeys.xml resource. Setting Content writes
 * the bytes to Filename first, because every one of these lookups reads the file from disk.
 * Certificate status objects are shared through AllFiles, which SecureFileProcessor sets to its
 * file list. HasAssociatedThumbprint then tests another file against the collected rules as
 * regular expressions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;

namespace SecureFileValidation
{
  public class DllFile
  {
    private byte[] _Content;
    public byte[] Content
    {
      get
      {
        return _Content;

      }
      // Writing comes before UpdateKeys because the strong-name, signature and resource checks all
      // open Filename rather than reading these bytes.
      set
      {
        _Content = value;
        WriteContentToFile();

        UpdateKeys();
      }
    }

    public string Filename { get; private set; }

    public string StrongNameThumbprint { get; private set; }
    public HashSet<ClaimedKey> AssociatedThumbprints { get; private set; }

    public CertificateStatus CertStatus { get; private set; }

    /// <summary>
    /// Applied as the file's UTC last-write time when Content is written.
    /// </summary>
    public DateTime LastChangedTime { get; set; }

    public ClaimedKeys OtherClaimedKeys { get; set; }

    public bool IsDeleted { get; set; }
    /// <summary>
    /// Null means not yet decided; SecureFileProcessor.Add sets it for executable files.
    /// </summary>
    public bool? IsAuthorized { get; set; }
    public bool IsTampered { get; set; }
    public bool IsRejected { get; set; }

    /// <summary>
    /// Must be set before Content so GetSigningCertificate can reuse another file's
    /// CertificateStatus.
    /// </summary>
    public List<DllFile> AllFiles { get; set; }

    private static string[] ExecutableExtensions = new[] { ".dll", ".exe" };

    public string ShortFileName
    {
      get
      {
        return Path.GetFileName(Filename);
      }
    }

    public DllFile(string filename)
    {
      Filename = filename;
      AssociatedThumbprints = new HashSet<ClaimedKey>();
      IsAuthorized = null;
    }

    /// <summary>
    /// For files already on disk: stores the bytes and rebuilds keys without writing the file.
    /// </summary>
    public void SetExistingContent(byte[] content)
    {
      _Content = content;
      UpdateKeys();
    }

    public bool IsExecutable
    {
      get
      {
        var extension = Path.GetExtension(Filename);
        // Case-insensitive, so "APP.EXE" counts.
        return extension != null && ExecutableExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase);
      }
    }

    /// <summary>
    /// Hashed anew on every read; throws if Content is null.
    /// </summary>
    public string Sha256 { get { return GetSha(Content); } }

    /// <summary>
    /// Only executables get keys. The file's own rule (any name, any hash, this strong-name
    /// thumbprint) is added only when a certificate was found. With no public key, the empty
    /// thumbprint makes AddAssociatedThumbprint skip that rule. Any exception ends the update
    /// silently and keeps whatever was set so far.
    /// </summary>
    public void UpdateKeys()
    {
      try
      {
        if (IsExecutable)
        {
          StrongNameThumbprint = GetStrongNameThumbprint(Filename);
          GetSigningCertificate();

          if (CertStatus != null)
          {
            GetEmbeddedThumbprints();
            AddAssociatedThumbprint(new ClaimedKey() { Filename = ".+", Thumbprint = StrongNameThumbprint, Sha256 = ".+" });
          }
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Does nothing for an empty name or empty content; creates the target directory if needed.
    /// </summary>
    private void WriteContentToFile()
    {
      if (!String.IsNullOrEmpty(Filename) && Content != null && Content.Length != 0)
      {
        string directory = Path.GetDirectoryName(Filename);

        if (!Directory.Exists(directory))
        {
          Directory.CreateDirectory(directory);
        }

        File.WriteAllBytes(Filename, Content);
        File.SetLastWriteTimeUtc(Filename, LastChangedTime);
      }
    }

    /// <summary>
    /// Hash of the assembly's public key; any failure, such as a file that is not an assembly,
    /// leaves the empty string.
    /// </summary>
    public static string GetStrongNameThumbprint(string filePath)
    {
      string thb = "";
      try
      {
        var assemblyName = AssemblyName.GetAssemblyName(filePath);
        thb = GetSha(assemblyName.GetPublicKey());
      }
      catch
      {
      }
      return thb;
    }

    /// <summary>
    /// Keys with any empty field are ignored; ClaimedKey has no equality override, so the HashSet
    /// keeps two keys with equal fields as separate entries.
    /// </summary>
    public void AddAssociatedThumbprint(ClaimedKey key)
    {
      if (!String.IsNullOrEmpty(key.Filename) && !String.IsNullOrEmpty(key.Thumbprint) && !String.IsNullOrEmpty(key.Sha256))
      {
        AssociatedThumbprints.Add(key);
      }
    }

    public bool HasAssociatedThumbprint(DllFile other)
    {
      return HasAssociatedThumbprint(other.StrongNameThumbprint, other.ShortFileName, other.Sha256);
    }

    /// <summary>
    /// The name is cut to its short form, and a rule matches when all three of its patterns match.
    /// Patterns are unanchored unless they carry ^ and $, so ".+" accepts anything non-empty.
    /// </summary>
    public bool HasAssociatedThumbprint(string thumbprint, string filename, string sha256)
    {
      filename = Path.GetFileName(filename);

      return AssociatedThumbprints.Any(x =>
        Regex.IsMatch(filename, x.ShortFileName) && 
        Regex.IsMatch(thumbprint, x.Thumbprint) && 
        Regex.IsMatch(sha256, x.Sha256));
    }

    /// <summary>
    /// Bytes are written as uppercase hex with no padding, so 0x0A becomes "A" and 0xFF becomes
    /// "FF".
    /// </summary>
    private static string GetSha(byte[] bytes)
    {
      var sha = SHA256.Create();
      var hash = sha.ComputeHash(bytes);

      var sb = new StringBuilder();
      foreach (var b in hash)
      {
        sb.AppendFormat("{0:X}", b);
      }
      return sb.ToString();
    }

    /// <summary>
    /// The assembly is loaded in a throwaway AppDomain so it can be unloaded afterward; the file
    /// name goes in and the resource text comes back through domain data slots.
    /// </summary>
    public string GetEmbeddedThumbprints()
    {
      AppDomain domain = null;
      string res = null;

      try
      {
        domain = AppDomain.CreateDomain(Guid.NewGuid().ToString());
        domain.SetData("filename", Filename);
        domain.DoCallBack(new CrossAppDomainDelegate(GetThumbprintsCallback));
        res = domain.GetData("xml") as string;
      }
      catch
      {
      }

      // Unloading also runs after a failure, which releases the loaded assembly.
      if (domain != null)
      {
        AppDomain.Unload(domain);
      }

      if (!string.IsNullOrEmpty(res))
      {
        var xmlSerializer = new XmlSerializer(typeof(ClaimedKeys));
        ClaimedKeys keys = null;

        try
        {
          // DTDs are prohibited and no resolver is set, so the embedded XML cannot pull in
          // external content.
          using (MemoryStream ms = new MemoryStream(UTF8Encoding.UTF8.GetBytes(res)))
          using (XmlReader reader = XmlReader.Create(ms, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
          {
            keys = xmlSerializer.Deserialize(reader) as ClaimedKeys;
          }

        }
        catch
        {
        }

        // Stays null when the text is not a valid key list.
        OtherClaimedKeys = keys;

        if (keys != null)
        {
          foreach (var key in keys.Keys)
          {
            // Before a key becomes anchored exact patterns, its hash and thumbprint must be plain
            // alphanumeric and its name must not contain '^'; e.g. "bin/Foo.dll" becomes
            // "^Foo[.]dll$".
            if (IsAlphanumeric(key.Sha256) && IsAlphanumeric(key.Thumbprint) &&
              !String.IsNullOrEmpty(key.ShortFileName) && key.ShortFileName.IndexOf('^') < 0)
            {
              AddAssociatedThumbprint(new ClaimedKey()
              {
                Filename = ExactPattern(key.ShortFileName),
                Thumbprint = "^" + key.Thumbprint + "$",
                Sha256 = "^" + key.Sha256 + "$"
              });
            }
            else
            {
              Console.WriteLine("Non-alphs key in associated XML file");
            }
          }
        }
      }

      return res;
    }

    bool IsAlphanumeric(string s)
    {
      return Regex.IsMatch(s, @"^[a-zA-Z0-9]+$");
    }

    /// <summary>
    /// Each character that Regex.Escape would change is wrapped in a character class instead, e.g.
    /// "a.b" becomes "^a[.]b$"; a '^' would yield "[^]", and callers refuse such names.
    /// </summary>
    private static string ExactPattern(string name)
    {
      var sb = new StringBuilder("^");
      foreach (var c in name)
      {
        var s = c.ToString();
        sb.Append(Regex.Escape(s) == s ? s : "[" + s + "]");
      }
      return sb.Append("$").ToString();
    }

    /// <summary>
    /// Runs inside the temporary domain, so it is static and talks only through that domain's data
    /// slots. The resource name comes from the file name, e.g. "Foo.dll" looks for
    /// "Foo.StrongNameKeys.xml", and "xml" is set to null when that resource is absent.
    /// </summary>
    private static void GetThumbprintsCallback()
    {
      var file = AppDomain.CurrentDomain.GetData("filename") as string;
      var assembly = Assembly.ReflectionOnlyLoadFrom(file);
      var manifestResourceName = Path.GetFileNameWithoutExtension(file) + ".StrongNameKeys.xml";
      var stream = assembly.GetManifestResourceStream(manifestResourceName);
      String str = null;
      
      if (stream != null)
      {
        Byte[] bytes = new byte[stream.Length];
        stream.Read(bytes, 0, (int) stream.Length);
        stream.Close();
        str = UTF8Encoding.UTF8.GetString(bytes);
      }

      AppDomain.CurrentDomain.SetData("xml", str);
    }

    /// <summary>
    /// An unsigned file makes CreateFromSignedFile throw, and a signature that no longer matches
    /// the content is turned into an exception; both leave CertStatus null. When another file in
    /// AllFiles has the same certificate thumbprint, its CertificateStatus is reused, so the chain
    /// is built once per certificate.
    /// </summary>
    private CertificateStatus GetSigningCertificate()
    {
      CertificateStatus res = null;

      try
      {
        var cer = X509Certificate.CreateFromSignedFile(Filename);
        if (!IsSignatureIntact(Filename))
        {
          throw new CryptographicException();
        }
        var x = new X509Certificate2(cer);
        if (x != null)
        {
          var existing = AllFiles.FirstOrDefault(x2 => x2.CertStatus != null && x2.CertStatus.Certificate.Thumbprint == x.Thumbprint);
          if (existing != null)
          {
            res = existing.CertStatus;
          }
          else
          {
            res = new CertificateStatus(x);
          }
        }
      }
      catch
      {
      }

      CertStatus = res;
      return res;
    }

    [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
    private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, ref Valrotia.WINTRUST_DATA pWVTData);

    private static readonly Guid GenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

    // Chain-trust results still mean the signature matches the file contents; chain validity is reported by CertificateStatus.
    private static readonly uint[] SignatureIntactResults = { 0, 0x800B0101, 0x800B0109, 0x800B010A, 0x800B010D };

    /// <summary>
    /// Asks WinVerifyTrust about the file and accepts only the listed results; the unchecked cast
    /// lets negative error codes compare with the uint table.
    /// </summary>
    private static bool IsSignatureIntact(string filePath)
    {
      using (var fileInfo = new Valrotia.WINTRUST_FILE_INFO(filePath, Guid.Empty))
      {
        // Only the signature's match with the file is asked for here, so no revocation check.
        var data = new Valrotia.WINTRUST_DATA(fileInfo) { fdwRevocationChecks = 0, dwProvFlags = 0 };
        try
        {
          var result = unchecked((uint)WinVerifyTrust(IntPtr.Zero, GenericVerifyV2, ref data));
          return SignatureIntactResults.Contains(result);
        }
        finally
        {
          data.Dispose();
        }
      }
    }

    /// <summary>
    /// Authorized prints "Unknown" while it is still null.
    /// </summary>
    public override string ToString()
    {
      return String.Format("{0}: {1} [Authorized:{2} | Rejected:{3} | Tampered:{4} | Certificate:{5}]", GetType().Name,
        ShortFileName,
        IsAuthorized == null ? "Unknown" : IsAuthorized.Value.ToString(),
        IsRejected,
        IsTampered,
        CertStatus == null ? "N/A" : CertStatus.IsCertificateValid ? "Valid" : "Invalid");
    }
  }
}
