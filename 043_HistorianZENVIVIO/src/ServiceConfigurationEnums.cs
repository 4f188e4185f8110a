namespace Historian.ZENVIVIO
{
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/ServiceHosting/2008/10/ServiceConfiguration")]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    public enum SchemaVersion
    {
        [System.Xml.Serialization.XmlEnum("2013-10.2.2")]
        Item20131022,
        unspecified
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/ServiceHosting/2008/10/ServiceConfiguration")]
    public enum ThumbprintAlgorithmTypes
    {
        sha1,
    }
}
