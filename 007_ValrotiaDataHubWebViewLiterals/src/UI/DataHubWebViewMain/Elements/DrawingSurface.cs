/*
 * Names the elements of the main drawing surface so that code can find them by name. The values do
 * not follow one pattern: most carry an m_ prefix, some match the member name without it, and
 * OutsideBorder, EditCanvas and EditCanvasBorder map to DrawingBackgroundBorder, DrawingSurface
 * and DrawingSurfaceBorder.
 */
namespace Valrotia.DataHubWebView.Literals.UI.DataHubWebViewMain.Elements
{
    /// <summary>
    /// Literals corresponding to names of objects in MainPage.xaml.
    /// </summary>
    public static class DrawingSurface
    {
        public const string GridContainer = "m_GridContainer";
        public const string Cover = "m_Cover";
        public const string AdorningCanvas = "m_AdorningCanvas";
        public const string ConnectionFailureNotificationCanvas = "m_ConnectionFailureNotificationCanvas";
        public const string CustomCursorContainer = "CustomCursorContainer";
        public const string CustomCursorImage = "CustomCursorImage";

        public const string OutsideBorder = "DrawingBackgroundBorder";
        public const string DrawingBackground = "DrawingBackground";

        public const string EditCanvas = "DrawingSurface";
        public const string EditCanvasBorder = "DrawingSurfaceBorder";

        /// <summary>
        /// The six Prefix members are stems; the Container, Border and Banner names below are a
        /// stem followed by Top, Bottom, Left or Right, so BannerContainerPrefix plus Top gives
        /// m_BannerContainerTop.
        /// </summary>
        public const string BannerContainerPrefix = "m_BannerContainer";
        public const string BannerBorderPrefix = "m_BannerBorder";
        public const string BannerPrefix = "m_Banner";
        public const string BannerLabelContainerPrefix = "m_BannerLabelContainer";
        public const string BannerLabelPrefix = "m_BannerLabel";
        public const string BannerCoverPrefix = "m_BannerCover";

        /// <summary>
        /// These side names are written out in full rather than built from the prefix constants, so
        /// renaming a prefix leaves them unchanged.
        /// </summary>
        public const string BannerContainerTop = "m_BannerContainerTop";
        public const string BannerContainerBottom = "m_BannerContainerBottom";
        public const string BannerContainerLeft = "m_BannerContainerLeft";
        public const string BannerContainerRight = "m_BannerContainerRight";

        public const string BannerBorderTop = "m_BannerBorderTop";
        public const string BannerBorderBottom = "m_BannerBorderBottom";
        public const string BannerBorderLeft = "m_BannerBorderLeft";
        public const string BannerBorderRight = "m_BannerBorderRight";

        public const string BannerTop = "m_BannerTop";
        public const string BannerBottom = "m_BannerBottom";
        public const string BannerLeft = "m_BannerLeft";
        public const string BannerRight = "m_BannerRight";
    }
}
