using System;

namespace Valrotia.DataHubWebView.Literals.Configuration
{
    //-------------------------------------------------------------------------
    //  Important: These values must match the EditorTypes register in the 
    //  PropertyEditorHelper class
    //-------------------------------------------------------------------------

    public static class EditorTypes
    {
        /// <summary>
        /// Renaming a constant is harmless, but changing its text breaks the required match noted
        /// above.
        /// </summary>
        public const String imageuri    = @"imageuri";
        public const String mediauri    = @"mediauri";
        public const String pageuri     = @"pageuri";
    }
}
