/*
 * Element alignments: three horizontal, then three vertical, numbered 0 to 5.
 */
namespace Valrotia.DataHubWebView
{
    public enum ElementAlign
    {
        AlignLeft = 0,
        AlignCenter = 1,
        AlignRight = 2,
        AlignTop = 3,
        AlignMiddle = 4,
        AlignBottom = 5
    }
}
