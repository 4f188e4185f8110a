/*
 * Nine grid alignments numbered row by row from TopLeft 0 to BottomRight 8, then Stretch as 9.
 */
namespace Valrotia.DataHubWebView
{
    public enum ControlContainerImageAlignment
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        MiddleLeft = 3,
        Center = 4,
        MiddleRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
        Stretch = 9
    }
}
