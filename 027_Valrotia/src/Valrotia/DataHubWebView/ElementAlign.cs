/*
 * None as 0, then three horizontal and three vertical alignment values.
 */
namespace Valrotia.DataHubWebView
{
    public enum ElementAlign
    {
        None,
        AlignLeft,
        AlignCenter,
        AlignRight,
        AlignTop,
        AlignMiddle,
        AlignBottom
    }
}
