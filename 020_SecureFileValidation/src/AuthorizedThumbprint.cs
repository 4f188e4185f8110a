/*
 * Holds one authorization rule: three regular expressions that a file's strong-name thumbprint,
 * short file name and SHA-256 must all match. It also records when the rule was first granted and
 * when it was last used, and is serialized to XML inside SecureFileProcessor's authorized and
 * rejected lists.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Xml.Serialization;

namespace SecureFileValidation
{
  [XmlRoot]
  public class AuthorizedThumbprint : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    [XmlElement]
    public string Thumbprint { get; set; }

    [XmlElement]
    public DateTime DateAuthorized { get; set; }

    [XmlElement]
    public DateTime DateOfMostRecentItem { get; set; }

    [XmlElement]
    public string FileNamePattern { get; set; }

    [XmlElement]
    public string Sha256 { get; set; }

    /// <summary>
    /// XmlSerializer needs this parameterless form; ".+" matches any non-empty name or hash.
    /// </summary>
    public AuthorizedThumbprint()
    {
      Thumbprint = "";
      FileNamePattern = ".+";
      Sha256 = ".+";
    }

    public AuthorizedThumbprint(string thumbprint, string fileNamePattern, string sha256)
    {
      FileNamePattern = fileNamePattern;
      Thumbprint = thumbprint;
      Sha256 = sha256;
      DateAuthorized = DateTime.MinValue;
      DateOfMostRecentItem = DateTime.MinValue;
    }

    /// <summary>
    /// DateAuthorized is set only on the first call, while it still holds MinValue;
    /// DateOfMostRecentItem is refreshed on every call.
    /// </summary>
    public void NewAuthorization()
    {
      if (DateAuthorized == DateTime.MinValue)
      {
        DateAuthorized = DateTime.Now;
      }
      DateOfMostRecentItem = DateTime.UtcNow;
    }
  }
}
