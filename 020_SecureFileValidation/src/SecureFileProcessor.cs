/*
 * Collects files, keeps the executable ones and decides which are authorized against rule lists.
 * Add builds a DllFile and hands it the shared DllFiles list before its content triggers key
 * lookup, then checks the strong name and sets IsTampered and IsAuthorized. Authorized and
 * rejected rules are kept through XML serialization while the file list is not; Reset clears only
 * files, and ResetAuthorization clears only rules. A rule matches a file when the file's
 * thumbprint, short name and SHA-256 all match the rule's regular expressions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace SecureFileValidation
{
  [XmlRoot]
  public class SecureFileProcessor
  {
    [XmlIgnore]
    public List<DllFile> DllFiles { get; set; }

    [XmlElement]
    public List<AuthorizedThumbprint> AuthorizedThumbprints { get; set; }
    [XmlElement]
    public List<AuthorizedThumbprint> RejectedThumbprints { get; set; }

    public SecureFileProcessor()
    {
      Reset();
      ResetAuthorization();
    }

    public void Reset()
    {
      DllFiles = new List<DllFile>();
    }

    public void ResetAuthorization()
    {
      AuthorizedThumbprints = new List<AuthorizedThumbprint>();
      RejectedThumbprints = new List<AuthorizedThumbprint>();
    }

    /// <summary>
    /// Treats the file as new, so its content is written to disk.
    /// </summary>
    public bool Add(string filename, byte[] content, DateTime changedTime)
    {
      return Add(filename, content, changedTime, false);
    }

    public bool Add(string filename, byte[] content, DateTime changedTime, bool isCurrent)
    {
      // AllFiles is set in the initializer because assigning Content immediately looks up the
      // certificate against it.
      var newFile = new DllFile(filename) { LastChangedTime = changedTime, AllFiles = DllFiles };

      // isCurrent means the bytes were read from the file itself, so the file is not rewritten.
      if (isCurrent)
      {
        newFile.SetExistingContent(content);
      }
      else
      {
        newFile.Content = content;
      }

      // Non-executable files are written but not tracked; the result is true either way.
      if (newFile.IsExecutable)
      {
        DllFiles.Add(newFile);
        var strongNameVerifier = new StrongNameValidator(filename);
        var valid = strongNameVerifier.VerifyStrongName(filename, true);
        newFile.IsTampered = !valid;
        // Authorization needs a matching authorized rule and an unbroken strong name; rejected
        // rules are not consulted here.
        newFile.IsAuthorized = HaveAuthorizedThumbprint(newFile) && !newFile.IsTampered;
      }

      return true;
    }

    /// <summary>
    /// Returns false when the file does not exist; otherwise the file is added as current content
    /// with its local last-write time.
    /// </summary>
    public bool Add(string filename)
    {
      bool added = false;
      if (File.Exists(filename))
      {
        var content = File.ReadAllBytes(filename);

        var time = File.GetLastWriteTime(filename);
        added = Add(filename, content, time, true);
      }

      return added;
    }

    /// <summary>
    /// These three lists split DllFiles without overlap: signed files, files with a strong name but
    /// no usable signature, and files with neither.
    /// </summary>
    public List<DllFile> GetSignedFiles()
    {
      return DllFiles.Where(file => file.CertStatus != null).ToList();
    }

    public List<DllFile> GetUnsignedFiles()
    {
      return DllFiles.Where(file => file.CertStatus == null && !String.IsNullOrEmpty(file.StrongNameThumbprint)).ToList();
    }

    public List<DllFile> GetInvalidFiles()
    {
      return DllFiles.Where(file => file.CertStatus == null && String.IsNullOrEmpty(file.StrongNameThumbprint)).ToList();
    }

    public bool HaveAuthorizedThumbprint(DllFile file)
    {
      return HaveAuthorizedThumbprint(file.StrongNameThumbprint, file.ShortFileName, file.Sha256);
    }

    /// <summary>
    /// Example: a rule with thumbprint "AB", name pattern ".+" and hash ".+" matches any file whose
    /// thumbprint contains "AB", since the patterns are unanchored. A file with no strong name has
    /// an empty thumbprint, which ".+" does not match.
    /// </summary>
    public bool HaveAuthorizedThumbprint(string thumbprint, string filename, string sha256)
    {
      filename = Path.GetFileName(filename);

      return AuthorizedThumbprints.Any(x =>
        Regex.IsMatch(filename, x.FileNamePattern) &&
        Regex.IsMatch(thumbprint, x.Thumbprint) &&
        Regex.IsMatch(sha256, x.Sha256));
    }

    public bool HaveRejectedThumbprint(DllFile file)
    {
      return HaveRejectedThumbprint(file.StrongNameThumbprint, file.ShortFileName, file.Sha256);
    }

    public bool HaveRejectedThumbprint(string thumbprint, string filename, string sha256)
    {
      filename = Path.GetFileName(filename);

      return RejectedThumbprints.Any(x =>
        Regex.IsMatch(filename, x.FileNamePattern) &&
        Regex.IsMatch(thumbprint, x.Thumbprint) &&
        Regex.IsMatch(sha256, x.Sha256));
    }

    public void AddAuthorizedThumbprint(string thumbprint, string fileNamePattern, string sha256)
    {
      AddThumbprint(AuthorizedThumbprints, thumbprint, fileNamePattern, sha256);
    }

    public void AddRejectedThumbprint(string thumbprint, string fileNamePattern, string sha256)
    {
      AddThumbprint(RejectedThumbprints, thumbprint, fileNamePattern, sha256);
    }

    public void RemoveAuthorizedThumbprint(string thumbprint)
    {
      RemoveThumbprint(AuthorizedThumbprints, thumbprint);
    }

    public void RemoveRejectedThumbprint(string thumbprint)
    {
      RemoveThumbprint(RejectedThumbprints, thumbprint);
    }

    /// <summary>
    /// Two rules are equal only when all three strings match exactly. A repeat refreshes
    /// DateOfMostRecentItem instead of adding a rule, and a new rule keeps DateAuthorized at
    /// MinValue.
    /// </summary>
    void AddThumbprint(List<AuthorizedThumbprint> thumbprints, string thumbprint, string fileNamePattern, string sha256)
    {
      var t = thumbprints.FirstOrDefault(x => x.Thumbprint == thumbprint && x.FileNamePattern == fileNamePattern && x.Sha256 == sha256);
      if (t == null)
      {
        thumbprints.Add(new AuthorizedThumbprint(thumbprint, fileNamePattern, sha256));
      }
      else
      {
        t.DateOfMostRecentItem = DateTime.UtcNow;
      }
    }

    /// <summary>
    /// Removes every rule with this exact thumbprint string, whatever its name and hash patterns,
    /// searching again after each removal until none is left.
    /// </summary>
    void RemoveThumbprint(List<AuthorizedThumbprint> thumbprints, string thumbprint)
    {
      AuthorizedThumbprint thb;
      do
      {
        thb = thumbprints.FirstOrDefault(x => x.Thumbprint == thumbprint);
        if (thb != null)
        {
          thumbprints.Remove(thb);
        }
      }
      while (thb != null);
    }
  }
}
