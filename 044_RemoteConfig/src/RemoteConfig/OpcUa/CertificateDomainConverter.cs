/*
 * Shows the DNS names from a bound certificate's Subject Alternative Name extension as one
 * comma-separated string, or an empty string for a null or non-certificate value; it cannot
 * convert back.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Security.Cryptography.X509Certificates;

namespace RemoteConfig.OpcUa
{
  public class CertificateDomainConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      X509Certificate2 cert = value as X509Certificate2;
      string ret = string.Empty;

      if (cert != null)
      {
        var domains = OpcUaViewCertificateDialog.ParseSubjectAlternativeNames(cert, "DNS Name");
        // No names gives an empty string, and names "a" and "b" give "a, b".
        ret = string.Join(", ", domains);
      }

      return ret;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
