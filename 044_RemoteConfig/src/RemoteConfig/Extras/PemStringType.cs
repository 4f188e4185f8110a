/*
 * Kinds of PEM-encoded text: a certificate or an RSA private key.
 */
using System.Windows.Controls;
using System.Windows;

namespace RemoteConfig.Extras
{
    public enum PemStringType
    {
        Certificate,
        RsaPrivateKey,
    }
}
