/*
 * Window listing DllFile entries with a status message and three buttons. One button closes it
 * with DialogResult false, one asks the owner to reset through ResetClicked, and one copies the
 * files' keys to the clipboard as ClaimedKeys XML. That XML has the same shape DllFile reads from
 * an assembly's StrongNameKeys.xml resource.
 */
using SecureFileValidation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Serialization;

namespace SecureFileValidation
{
  /// <summary>
  /// Interaction logic for FileDeletionDialog.xaml
  /// </summary>
  public partial class FileDeletionDialog : Window, INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;
    public event EventHandler ResetClicked;

    public List<DllFile> Keys { get; set; }
    public string StatusMessage { get; set; }

    public FileDeletionDialog(List<DllFile> keys)
    {
      Keys = keys;

      InitializeComponent();

      SetMessage("");
    }

    /// <summary>
    /// Only stores the text; no PropertyChanged is raised.
    /// </summary>
    public void SetMessage(string message)
    {
      StatusMessage = message;
    }

    private void BAccept_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void BReset_Click(object sender, RoutedEventArgs e)
    {
      SetMessage("Restart the download to re-authorize executable files");

      // Raised only when a handler is attached.
      if (ResetClicked != null)
      {
        ResetClicked(sender, e);
      }
    }

    private void BCopy_Click(object sender, RoutedEventArgs e)
    {
      var claimedKeys = new ClaimedKeys();
      string result = null;

      // Each file becomes one key with its short name, content hash and strong-name thumbprint.
      claimedKeys.Keys =
        Keys
        .Select(x =>
          new ClaimedKey() { Filename = x.ShortFileName, Sha256 = x.Sha256, Thumbprint = x.StrongNameThumbprint })
        .ToList();

      var xmlSerializer = new XmlSerializer(typeof(ClaimedKeys));

      using (MemoryStream ms = new MemoryStream())
      {
        // The writer is disposed before ToArray so its buffer is flushed into the stream; ToArray
        // still works on the closed MemoryStream.
        using (var sw = new StreamWriter(ms))
        {
          xmlSerializer.Serialize(sw, claimedKeys);
        }

        result = Encoding.UTF8.GetString(ms.ToArray());
      }

      Clipboard.SetText(result);
    }
  }
}
