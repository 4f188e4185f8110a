/*
 * Kinds of content a dialog body can show, from images and text to editors, progress waits and
 * security; None is zero.
 */
namespace Valrotia.DataHubWebView
{
    public enum DialogContentType
    {
        None = 0,
        Image = 1,
        ListBox = 2,
        TextBlock = 3,
        TextBox = 4,
        InputBox = 5,
        MessageHistory = 6,
        Options = 7,
        SavePageAs = 8,
        RenamePage = 9,
        TraceFilterConfiguration = 10,
        WaitMessage = 11,
        WaitProgressMessage = 12,
        PropertyEditor = 13,
        Security = 14
    }
}
