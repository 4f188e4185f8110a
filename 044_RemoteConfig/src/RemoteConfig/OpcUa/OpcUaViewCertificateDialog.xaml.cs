/*
 * Shows one X509Certificate2 in a window whose DataContext is that certificate, and lets the user
 * export it, load a replacement from a file or ask for a new one. Loading and regeneration are not
 * applied here; they are raised as the AssignCertificate and RegenerateCertificate events for the
 * owner to handle, and the shown certificate changes only through SetCertificate. Both file
 * actions get their path from GetCertificateFileName. The two static parsers pull subject fields
 * and alternative names out of a certificate, and the display converters call them too.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using Microsoft.Win32;
using RemoteConfig.Extras;

namespace RemoteConfig.OpcUa
{
  public partial class OpcUaViewCertificateDialog : PersistentWindow, INotifyPropertyChanged
  {
    X509Certificate2 Certificate;
    UiConfig m_UiConfig;
    bool m_AllowModification;

    public event EventHandler<X509Certificate> AssignCertificate;
    public event EventHandler RegenerateCertificate;

    public override string TranslationDomain { get { return "opcua"; } }
    public UiConfig UiConfig { get { return m_UiConfig; } set { if (object.Equals(m_UiConfig, value)) { return; } m_UiConfig = value; OnPropertyChanged("UiConfig"); } }
    public bool AllowModification { get { return m_AllowModification; } set { if (m_AllowModification == value) { return; } m_AllowModification = value; OnPropertyChanged("AllowModification"); } }

    public OpcUaViewCertificateDialog(X509Certificate2 certificate, bool allowModification)
    {
      InitializeComponent();

      AllowModification = allowModification;
      SetCertificate(certificate);
      SetWindowConfiguration("OpcUaViewCertificateDialogPosition");
    }

    /// <summary>
    /// Replacing DataContext makes every binding that reads from the certificate show the new one
    /// at once.
    /// </summary>
    public void SetCertificate(X509Certificate2 certificate)
    {
      Certificate = certificate;
      this.DataContext = Certificate;
    }

    /// <summary>
    /// Returns the chosen path, or null when the user cancels. Passing onlyExisting as false lets a
    /// new file name be typed, as export needs, and a null or empty filter falls back to PFX, DER
    /// and all files.
    /// </summary>
    string GetCertificateFileName(string title, bool onlyExisting = true, string filter = null)
    {
      string fileName = null;
      var openFileDlg = new OpenFileDialog()
      {
        AddExtension = false,
        CheckFileExists = onlyExisting,
        Filter = (string.IsNullOrEmpty(filter)) ? "PFX Files (*.pfx)|*.pfx|DER Files (*.der)|*.der|All files (*.*)|*.*" : filter,
        ShowReadOnly = false,
        Multiselect = false,
        ValidateNames = true,
        Title = title,
      };
      if (openFileDlg.ShowDialog(this) == true)
        fileName = openFileDlg.FileName;

      return fileName;
    }

    private void BDetails_Click(object sender, RoutedEventArgs e)
    {

    }

    private void BExport_Click(object sender, RoutedEventArgs e)
    {
      // Export as .DER
      string certFilename = GetCertificateFileName("Export application certificate", false, "DER Files (*.der)|*.der");
      if (!string.IsNullOrEmpty(certFilename))
      {
        bool proceed = true;
        if (File.Exists(certFilename) && MessageBox.Show("File exists. Do you want to overwrite it?", "Export Certificate", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
          proceed = false;
        if (proceed)
        {
          try
          {
            // X509ContentType.Cert writes only the public certificate in DER form, without a
            // private key; write errors are shown to the user instead of propagating.
            File.WriteAllBytes(certFilename, Certificate.Export(X509ContentType.Cert));
          }
          catch (Exception x)
          {
            MessageBox.Show("Could not write file.\n\n" + x.Message, "Export Certificate", MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }

    /// <summary>
    /// Opens the file with an empty password first. Any CryptographicException, such as one from a
    /// missing or wrong password, prompts for a password and retries. The loop therefore runs until
    /// loading succeeds, another error is shown or the prompt is cancelled.
    /// </summary>
    private void BAssign_Click(object sender, RoutedEventArgs e)
    {
      string certFilename = GetCertificateFileName("Assign application certificate");
      string password = "";
      bool tryAgain;
      do
      {
        tryAgain = false;
        // A cancelled file dialog leaves certFilename null, so the loop ends with tryAgain still
        // false.
        if (!string.IsNullOrEmpty(certFilename))
        {
          // Import from .pfx
          try
          {
            // Exportable lets the private key of the loaded certificate be exported again by
            // whoever handles AssignCertificate.
            var cert = new X509Certificate2(certFilename, password, X509KeyStorageFlags.Exportable);
            AssignCertificate?.Invoke(this, cert);
          }
          catch (CryptographicException)
          {
            var promptDlg = new TextPromptDialog(this, _("Please input password"), _("Password:"), "", TextPromptOptions.None, "PasswordDialog");
            if (promptDlg.ShowDialog() == true)
            {
              password = promptDlg.Text;
              tryAgain = true;
            }
          }
          catch (Exception x)
          {
            MessageBox.Show("Could not load certificate.\n\n" + x.Message, "Assign Certificate", MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      } while (tryAgain);
    }

    private void BRegenerate_Click(object sender, RoutedEventArgs e)
    {
      RegenerateCertificate?.Invoke(this, e);
    }

    private void BOk_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }

    /// <summary>
    /// Formats the first Subject Alternative Name extension as multi-line text and keeps the value
    /// of each line of the form topic=value. With topic "DNS Name", the line "DNS Name=plant01"
    /// adds "plant01". Without the extension the list is empty.
    /// </summary>
    public static IEnumerable<string> ParseSubjectAlternativeNames(X509Certificate2 cert, string topic)
    {
      var list = new List<string>();
      var ext = cert.Extensions.Cast<X509Extension>().Where(x => x.Oid.FriendlyName.Equals("Subject Alternative Name")).Select(x => new AsnEncodedData(x.Oid, x.RawData)).Select(asn => asn.Format(true)).FirstOrDefault();
      // What a pain to parse ...
      if (ext != null)
      {
        foreach (var line in ext.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries))
        {
          var match = Regex.Match(line, "^" + topic + "=" + @"(.*)").Groups;
          // Lines that don't match, or that match with an empty value, are skipped.
          if (match.Count > 0 && !string.IsNullOrEmpty(match[1].Value))
            list.Add(match[1].Value);
        }
      }
      return list;
    }

    /// <summary>
    /// Splits the subject on commas and keeps the text after the first '=' of each entry named
    /// element, joined by ", ". Subject "CN=Srv, O=Plant, O=Lab" with "O" gives "Plant, Lab", and
    /// no match gives "".
    /// </summary>
    public static String ParseSubjectElement(X509Certificate cert, string element)
    {
      var strs = cert.Subject.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim()).Where(e => Regex.IsMatch(e, "^" + element + "=")).Select(e => e.Split(new char[] { '=' }, 2)[1]).ToList();
      return String.Join(", ", strs);
    }
  }
}
