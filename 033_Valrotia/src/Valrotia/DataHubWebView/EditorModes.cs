#region Using Directives

using System.Runtime.CompilerServices;

#endregion

namespace Valrotia.DataHubWebView
{
    #region Enumerations

    [SuppressIldasm]
    public enum EditorModes
    {
        /// <summary>
        /// Declaration order sets the underlying values, Initialization 0 through Design 4.
        /// </summary>
        Initialization,
        Login,
        Run,
        Kiosk,
        Design
    }

    #endregion Enumerations
}
