/*
 * XML shape of a key list: a <Keys> root of <Key> elements that carry Filename, Sha256 and
 * Thumbprint as attributes. DllFile reads this shape from an assembly resource, and
 * FileDeletionDialog writes it to the clipboard.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace SecureFileValidation
{
  [XmlRoot(ElementName = "Keys")]
  public class ClaimedKeys
  {
    [XmlElement(ElementName = "Key")]
    public List<ClaimedKey> Keys = new List<ClaimedKey>();
  }

  [XmlRoot(ElementName = "Key")]
  public class ClaimedKey
  {
    [XmlAttribute]
    public string Filename { get; set; }
    [XmlAttribute]
    public string Sha256 { get; set; }
    [XmlAttribute]
    public string Thumbprint { get; set; }

    /// <summary>
    /// Filename with any directory stripped; not serialized.
    /// </summary>
    [XmlIgnore]
    public string ShortFileName
    {
      get
      {
        return Path.GetFileName(Filename);
      }
    }
  }
}
