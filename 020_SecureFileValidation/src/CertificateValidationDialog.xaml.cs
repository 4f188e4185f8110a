/*
 * Window that shows one signing certificate's organization, subject, issuer, thumbprint and chain
 * status next to the files it signed. Its two buttons close it with DialogResult true or false.
 * The display strings come from the certificate's distinguished names: each name is split into
 * key/value pairs, and the first preferred key that is present is used.
 */
using SecureFileValidation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;

namespace SecureFileValidation
{
  /// <summary>
  /// Interaction logic for CertificateValidationDialog.xaml
  /// </summary>
  public partial class CertificateValidationDialog : Window, INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;
    public CertificateStatus CertStatus { get; set; }
    public string Organization { get; set; }
    public string Subject { get; set; }
    public string IssuerName { get; set; }
    public string Thumbprint { get; set; }
    public IEnumerable<string> FileNames { get; set; }
    public string Status { get; set; }

    /// <summary>
    /// Splits on commas, then each part on '=', trimming spaces and quotes; e.g. "CN=Signer,
    /// O=\"Org\"" gives {CN: Signer, O: Org}. Parts that don't split into exactly two pieces are
    /// dropped, and when a key repeats the first one wins.
    /// </summary>
    Dictionary<string, string> Decompose(string name)
    {
      var res = new Dictionary<string, string>();

      var parts = name.Split(',').Select(x => x.Trim()).ToArray();

      foreach (var part in parts)
      {
        var f = part.Split('=').Select(x => x.Trim(' ', '"')).ToArray();
        if (f.Length == 2)
        {
          if (!res.ContainsKey(f[0]))
          {
            res.Add(f[0], f[1]);
          }
        }
      }

      return res;
    }

    /// <summary>
    /// Returns the value of the first key in choices that parts contains, or null if none do.
    /// </summary>
    string OneOf(Dictionary<string, string> parts, params string[] choices)
    {
      foreach (var choice in choices)
      {
        if (parts.ContainsKey(choice))
        {
          return parts[choice];
        }
      }

      return null;
    }

    public CertificateValidationDialog(CertificateStatus certStatus, IEnumerable<string> names)
    {
      CertStatus = certStatus;

      var decomposedSubject = Decompose(certStatus.Certificate.Subject);
      var decomposedIssuerName = Decompose(certStatus.Certificate.Issuer);

      // Fallback orders: organization from O, else OU, else CN; subject from CN, else OU; issuer
      // from OU, else O.
      Organization = OneOf(decomposedSubject, "O", "OU", "CN");
      Subject = OneOf(decomposedSubject, "CN", "OU");
      IssuerName = OneOf(decomposedIssuerName, "OU", "O");
      Thumbprint = certStatus.Certificate.Thumbprint;

      if (!certStatus.IsCertificateValid)
      {
        Status = "Invalid";
      }
      else
      {
        Status = "Verified";
      }

      FileNames = names;

      // All display properties are assigned before this call, and none of their setters raise
      // PropertyChanged.
      InitializeComponent();
    }

    private void BAccept_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }

    private void BReject_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }
  }
}
