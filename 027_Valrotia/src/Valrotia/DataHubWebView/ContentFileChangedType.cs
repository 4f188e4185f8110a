namespace Valrotia.DataHubWebView
{
    using System;

    /// <summary>
    /// These are bit flags, so one value can combine changes, for example Added | ContentChanged =
    /// 0x09.
    /// </summary>
    [Flags]
    public enum ContentFileChangedType
    {
        None = 0x00,
        Added = 0x01,
        Removed = 0x02,
        PropertiesChanged = 0x04,
        ContentChanged = 0x08
    }
}
