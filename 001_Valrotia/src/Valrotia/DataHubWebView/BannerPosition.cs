/*
 * Flags for banner edges; powers of two combine, e.g. Top|Left is 5.
 */
using System;

namespace Valrotia.DataHubWebView
{
    [Flags]
    public enum BannerPosition
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8
    }
}
