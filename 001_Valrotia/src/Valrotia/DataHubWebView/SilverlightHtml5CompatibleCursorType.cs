namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Values are explicit and contiguous from 0 to 7; when adding a member, keep its HTML5 cursor
    /// name beside it.
    /// </summary>
    public enum SilverlightHtml5CompatibleCursorType
    {
        /* ♦================= COMPATIBLE WITH BOTH SILVERLIGHT AND HTML5 =================♦ */
        Default             = 0,        // auto in html5
        Hand                = 1,        // pointer in html5
        Wait                = 2,        // wait in html5
        IBeam               = 3,        // text in html5
        SizeNS              = 4,        // ns-resize in html5
        SizeWE              = 5,        // ew-resize in html5
        SizeNESW            = 6,        // nesw-resize in html5
        SizeNWSE            = 7         // nwse-resize in html5
    }
}
