/*
 * Combinable bit flags for overriding settings when a new item is created.
 */
namespace Valrotia.DataHubWebView
{
    using System;

    [Flags]
    public enum FileNewOverrideFlags
    {
        /// <summary>
        /// Zero means no override bit is set.
        /// </summary>
        None = 0,
        UseHtmlBackground = 1,
        UseUserDefaultCanvasProperties = 2,
        SelectPageExplorer = 4
    }
}
