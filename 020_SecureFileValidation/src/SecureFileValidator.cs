using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace SecureFileValidation
{
  /// <summary>
  /// Decides, for the files a SecureFileProcessor has gathered, which may stay: a file passes only
  /// when its strong name verifies, it is not rejected, and its thumbprint is authorised (in the
  /// settings, or through a certificate the user accepts). The others can be deleted.
  /// </summary>
  public class SecureFileValidator
  {
    public SecureFileProcessor Settings { get; private set; }

    public SecureFileValidator(SecureFileProcessor settings)
    {
      Settings = settings;
    }

    /// <summary>
    /// Checks every gathered file. Unless silent, the user is asked about each certificate that
    /// signs files not yet authorised, and is shown the files deleted.
    /// </summary>
    /// <param name="removeUnacceptableFiles">Delete each file that does not pass.</param>
    /// <param name="silent">Show no dialogs; unknown files stay unauthorised.</param>
    /// <param name="owner">The window, or an element in the window, that owns the dialogs.</param>
    public void Validate(bool removeUnacceptableFiles, bool silent, DependencyObject owner)
    {
      var files = Settings.DllFiles.Where(file => !file.IsDeleted).ToList();

      foreach (var file in files)
      {
        UpdateAuthorization(file);
      }

      if (!silent)
      {
        AskForCertificates(files, owner);
      }

      // Other files pass when a file signed by an authorised certificate claims their keys
      var vouchers = files.Where(file => file.CertStatus != null && file.IsAuthorized == true).ToList();
      foreach (var file in files.Where(file => file.IsAuthorized != true && !file.IsRejected && !file.IsTampered))
      {
        if (vouchers.Any(voucher => voucher != file && voucher.HasAssociatedThumbprint(file)))
        {
          Settings.AddAuthorizedThumbprint(Exact(file.StrongNameThumbprint), Exact(file.ShortFileName), Exact(file.Sha256));
          UpdateAuthorization(file);
        }
      }

      if (removeUnacceptableFiles)
      {
        var deleted = new List<DllFile>();
        foreach (var file in files.Where(IsUnacceptable))
        {
          try
          {
            File.Delete(file.Filename);
            file.IsDeleted = true;
            deleted.Add(file);
          }
          catch (Exception)
          {
          }
        }

        if (!silent && deleted.Count != 0)
        {
          ShowDeletedFiles(deleted, owner);
        }
      }
    }

    /// <summary>
    /// True when a file that is still present has not passed.
    /// </summary>
    public bool AreAnyFilesUnacceptable()
    {
      return Settings.DllFiles.Any(file => !file.IsDeleted && IsUnacceptable(file));
    }

    static bool IsUnacceptable(DllFile file)
    {
      return file.IsAuthorized != true || file.IsRejected || file.IsTampered;
    }

    void UpdateAuthorization(DllFile file)
    {
      file.IsRejected = Settings.HaveRejectedThumbprint(file);
      file.IsAuthorized = !file.IsTampered && !file.IsRejected && Settings.HaveAuthorizedThumbprint(file);
    }

    void ShowDeletedFiles(List<DllFile> deleted, DependencyObject owner)
    {
      var dialog = new FileDeletionDialog(deleted) { Owner = owner == null ? null : Window.GetWindow(owner) };
      dialog.ResetClicked += (sender, e) => Settings.ResetAuthorization();
      dialog.ShowDialog();
    }

    void AskForCertificates(List<DllFile> files, DependencyObject owner)
    {
      var unknown = files.Where(file => file.CertStatus != null && file.IsAuthorized != true && !file.IsRejected && !file.IsTampered);

      foreach (var group in unknown.GroupBy(file => file.CertStatus.Certificate.Thumbprint).ToList())
      {
        var dialog = new CertificateValidationDialog(group.First().CertStatus, group.Select(file => file.ShortFileName).ToList()) { Owner = owner == null ? null : Window.GetWindow(owner) };
        bool accepted = dialog.ShowDialog() == true;

        foreach (var file in group)
        {
          if (accepted)
          {
            Settings.AddAuthorizedThumbprint(Exact(file.StrongNameThumbprint), Exact(file.ShortFileName), Exact(file.Sha256));
          }
          else
          {
            Settings.AddRejectedThumbprint(Exact(file.StrongNameThumbprint), Exact(file.ShortFileName), Exact(file.Sha256));
          }
          UpdateAuthorization(file);
        }
      }
    }

    static string Exact(string text)
    {
      return "^" + Regex.Escape(text ?? "") + "$";
    }
  }
}
