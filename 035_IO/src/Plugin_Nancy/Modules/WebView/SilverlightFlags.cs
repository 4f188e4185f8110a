/*
 * Declares bit flags that combine with bitwise OR; NONE (zero) means no flag is set.
 */
using System;
using System.Windows.Forms;

namespace Plugin_Nancy.Modules.WebView
{
    /// <summary>
    /// Each value is a distinct power of two, so READONLY | KIOSKMODE gives 5.
    /// </summary>
    [Flags]
    enum SilverlightFlags
    {
        NONE = 0,
        READONLY = 1,
        RUNMODE = 2,
        KIOSKMODE = 4,
        AUTOLOAD = 8,
        DISABLEDESIGN = 16,
        PAGEINFO = 32,
        REBRAND = 64,
        LIMITDOMAINS = 128
    }
}
