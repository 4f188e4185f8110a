/*
 * Renders the O entries of a bound certificate's subject, joined with ", ", and falls back to an
 * empty string when the value is not a certificate; converting back throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using System.Security.Cryptography.X509Certificates;

namespace RemoteConfig.OpcUa
{
  public class CertificateOrganizationConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      X509Certificate2 cert = value as X509Certificate2;
      string ret = "";

      if (cert != null)
        ret = OpcUaViewCertificateDialog.ParseSubjectElement(cert, "O");

      return ret;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
