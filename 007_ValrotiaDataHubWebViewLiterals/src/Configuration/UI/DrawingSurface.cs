using System.Windows.Input;

namespace Valrotia.DataHubWebView.Literals.Configuration.UI
{
    /// <summary>
    /// Literals having to do with the drawing surface.
    /// </summary>
    public static class DrawingSurface
    {
        /// <summary>
        /// The modifier(s) which need to be held to stop a control from
        /// automatically snapping to grid when the mouse is dragged across
        /// the drawing surface to place it.
        /// </summary>
        public const ModifierKeys ModifierKeysManuallyPlaceControl
            = ModifierKeys.Shift;

        /// <summary>
        /// The modifier(s) which need to be held to enter small nudge mode
        /// when moving controls on the drawing surface with the keyboard.
        /// </summary>
        public const ModifierKeys ModifierKeysSmallNudge
            = ModifierKeys.Control;

        /// <summary>
        /// The modifier(s) which need to be held to enter medium nudge mode
        /// when moving controls on the drawing surface with the keyboard.
        /// </summary>
        public const ModifierKeys ModifierKeysMediumNudge
            = ModifierKeys.None;

        /// <summary>
        /// The modifier(s) which need to be held to enter large nudge mode
        /// when moving controls on the drawing surface with the keyboard.
        /// </summary>
        public const ModifierKeys ModifierKeysLargeNudge
            = ModifierKeys.Control | ModifierKeys.Shift;

        /// <summary>
        /// The distance in pixels to move a control when it is in small nudge mode.
        /// </summary>
        public const int SmallNudge
            = 1;

        /// <summary>
        /// The distance in pixels to move a control when it is in medium nudge mode.
        /// </summary>
        public const int MediumNudge
            = 10;

        /// <summary>
        /// The distance in pixels to move a control when it is in large nudge mode.
        /// </summary>
        public const int LargeNudge
            = 100;

        /// <summary>
        /// The default width of a newly placed control.
        /// </summary>
        public const double DefaultControlWidth
            = 200.0;

        /// <summary>
        /// The default height of a newly placed control.
        /// </summary>
        public const double DefaultControlHeight
            = 50.0;

        /// <summary>
        /// The default width of a new page.
        /// </summary>
        public static int DefaultPageWidth
            = 800;

        /// <summary>
        /// The default height of a new page.
        /// </summary>
        public static int DefaultPageHeight
            = 600;

        /// <summary>
        /// The default grid size of a new page.
        /// </summary>
        public static int DefaultGridSize
            = 20;

        /// <summary>
        /// The extent of the drawing surface; an element further left or up than its negative has
        /// no position the info bar can show.
        /// </summary>
        public const double DrawingSurfaceSize
            = 10000.0;

        /// <summary>
        /// Static fields, unlike the const values above, are read at run time, so a change made
        /// here reaches every caller without recompiling. This flag is tagged with the
        /// PageEditingPageDefaults option and starts out true.
        /// </summary>
        [Option("PageEditingPageDefaults")]
        public static bool UseCurrentPagePropertiesForNewPage = true;

        /// <summary>
        /// Tagged with the AutoCorrect option rather than a page-editing one. It starts out true,
        /// so URI resolving is on unless it is switched off.
        /// </summary>
        [Option("AutoCorrect")]
        public static bool AutoResolveUris
            = true;

        /// <summary>
        /// The opacity to use when showing the image in the custom cursor.
        /// </summary>
        public const double CustomCursorImageOpacity
            = 1.0;

        /// <summary>
        /// The opacity to use when showing the image of the selected control inside the custom cursor.
        /// </summary>
        public const double CustomCursorControlOpacity
            = 0.50;

        /// <summary>
        /// Width and height of the grab handle used to resize things on the design surface.
        /// </summary>
        public const int GrabHandleSize
            = 8;

        /// <summary>
        /// Larger variant of the grab handle. 24 is three times GrabHandleSize of 8, and
        /// GrabHandleOffset of 1 still applies.
        /// </summary>
        public const int GrabHandleSize_Large
            = 24;

        /// <summary>
        /// Distance of the grab handle from the edges of the thing being resized.
        /// </summary>
        public const int GrabHandleOffset
            = 1;

        /// <summary>
        /// Animation values for the DynamicElementSelectIgnore effect, kept apart from the
        /// placement and sizing literals.
        /// </summary>
        public static class Animation
        {
            /// <summary>
            /// Opacity runs from 0 to 1, so 0.25 leaves a quarter of the element visible.
            /// </summary>
            public const double DynamicElementSelectIgnore_Opacity
                = 0.25;

            /// <summary>
            /// This equals the opacity above in number only. The two are separate quantities, and
            /// either can change without the other.
            /// </summary>
            public const double DynamicElementSelectIgnore_Duration
                = 0.25;
        }
    }
}
