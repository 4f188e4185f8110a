/*
 * Lists ZENVIVIO versions; an unset value defaults to zero, meaning Unknown.
 */
namespace Historian.ZENVIVIO
{
    public enum ZENVIVIOVersion
    {
        Unknown = 0,
        Version1 = 1,
        Version2 = 2
    }
}
