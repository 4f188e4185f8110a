/*
 * Builds the layout choices for one editor mode: which panels, tabs, toolbars, menu and status
 * parts are shown, and how the property column and the drawing surface column share the width. The
 * public constructor passes the mode to the private constructor with defaults turned on, and a
 * switch there fills the fields for that mode in one pass. Design mode works differently: it hands
 * the half-built instance to the main view, which supplies the explorer-side values, so part of
 * that layout depends on the window's state rather than on this class. The values are plain public
 * fields with no change notification.
 */
using Valrotia.Helper;

using System;
using System.Windows;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Holds two kinds of switch. Containers, panels and tabs use Visibility, where Collapsed also
    /// removes the element from layout. Each toolbar entry is a plain bool, and
    /// ToolbarContainerVisibility gates all of them.
    /// </summary>
    public class EditorEnvironmentSettings
    {
        public EditorModes EditorMode;
        /// <summary>
        /// False in every mode handled below; nothing in this class sets it to true.
        /// </summary>
        public bool IsFullscreen;

        public Visibility InitializationWallpaperVisibility;
        public Visibility PropertyContainerGridColumnVisibility;
        /// <summary>
        /// Works together with DrawingSurfaceGridColumnWidth. A width of 0 in Pixel units removes a
        /// column's space, and a width of 1 in Star units gives that column the remaining space.
        /// </summary>
        public GridLength PropertyContainerGridColumnWidth;
        public double PropertyContainerGridColumnMinWidth;
        public Visibility ConnectTabVisibility;
        /// <summary>
        /// Visible only in Run and Kiosk. Initialization and Login collapse it, and the Design case
        /// does not assign it here.
        /// </summary>
        public Visibility DockManagerVisibillity;
        public Visibility PagesTabVisibility;
        public Visibility ControlsTabVisibility;
        public Visibility PropertiesTabVisibility;
        public Visibility ScriptsTabVisibility;
        public Visibility MessagesTabVisibility;

        /// <summary>
        /// No case assigns this field, so it keeps the enum default, Visibility.Visible, whatever
        /// the mode.
        /// </summary>
        public Visibility TestingTabVisibility;

        /// <summary>
        /// Selects a tab by its name string. Initialization and Login choose ConnectTab and the
        /// other modes choose PagesTab, even in modes where that tab is collapsed.
        /// </summary>
        public string PropertyGridSelectedTabName;

        /// <summary>
        /// Example: Login sets this to 0 pixels and the property column to 1 star, so the property
        /// column gets the whole width. Run and Kiosk reverse this: the drawing surface is 1 star
        /// and the property column is 0 pixels, so the drawing surface fills the width.
        /// </summary>
        public GridLength DrawingSurfaceGridColumnWidth;
        public Visibility DrawingBackgroundVisibility;
        public Visibility ResizeSplitterVisibility;
        /// <summary>
        /// False in all five modes.
        /// </summary>
        public bool HasGridlines;

        /// <summary>
        /// When this is Collapsed, the bool toolbar flags below have no visible effect, whatever
        /// their values.
        /// </summary>
        public Visibility ToolbarContainerVisibility;
        public bool StandardToolbarVisibility;
        public bool LanguageToolbarVisibility;
        public bool FormattingToolbarVisibility;
        public bool DrawingToolbarVisibility;
        public bool ArrangingToolbarVisibility;
        public bool ZoomToolbarVisibility;
        public bool PageToolbarVisibility;
        public bool DataToolbarVisibility;
        public bool ToolsToolbarVisibility;
        public bool ControlToolbarVisibility;

        public Visibility MenuContainerVisibility;


        public Visibility StatusContainerVisibility;
        public Visibility MousePositionBarVisibility;
        public Visibility InfoBarVisibility;

        /// <summary>
        /// Collapsed in every mode set here, Design included.
        /// </summary>
        public Visibility ScriptDebugWindowVisibility;


        #region Public Constructors
        /// <summary>
        /// Always asks for defaults, so an instance built here either has its mode's layout filled
        /// in or is never created because the switch throws for an unknown mode.
        /// </summary>
        public EditorEnvironmentSettings(EditorModes editorMode)
        : this(editorMode, true)
        {

        }
        #endregion

        #region Private Constructors
        // This constructor allows us to create settings of all false or default values when initializeWithDefaults is false.
        private EditorEnvironmentSettings(EditorModes editorMode, bool initializeWithDefaults)
        {
            // With defaults off, every field keeps its type default. The Visibility fields then
            // read Visible, not Collapsed, because Visible is that enum's zero value.
            if (initializeWithDefaults == false)
            {
                return;    // ************************************************************** RETURN *********
            }

            // Assigned before the switch, so in Design mode the main view already sees the
            // requested mode on the instance it receives.
            this.EditorMode = editorMode;

            // Each case assigns the whole set of fields for its mode, apart from the ones noted on
            // those fields and in the Design case. Adding a field therefore means adding an
            // assignment to every case.
            switch (editorMode)
            {
                // Only the wallpaper is shown. Both grid columns get 0 pixels, and every tab,
                // toolbar, menu and status element is collapsed.
                case EditorModes.Initialization:
                    IsFullscreen = false;

                    InitializationWallpaperVisibility = Visibility.Visible;

                    PropertyContainerGridColumnVisibility = Visibility.Collapsed;
                    PropertyContainerGridColumnWidth = new GridLength(0, GridUnitType.Pixel);
                    PropertyContainerGridColumnMinWidth = 0;

                    ConnectTabVisibility = Visibility.Collapsed;
                    DockManagerVisibillity = Visibility.Collapsed;
                    PagesTabVisibility = Visibility.Collapsed;
                    ControlsTabVisibility = Visibility.Collapsed;
                    PropertiesTabVisibility = Visibility.Collapsed;
                    ScriptsTabVisibility = Visibility.Collapsed;
                    MessagesTabVisibility = Visibility.Collapsed;

                    PropertyGridSelectedTabName = "ConnectTab";

                    DrawingSurfaceGridColumnWidth = new GridLength(0, GridUnitType.Pixel);
                    DrawingBackgroundVisibility = Visibility.Collapsed;
                    ResizeSplitterVisibility = Visibility.Collapsed;
                    HasGridlines = false;

                    ToolbarContainerVisibility = Visibility.Collapsed;
                    // A chained assignment runs from right to left, so the single false at the end
                    // reaches all ten toolbar flags.
                    StandardToolbarVisibility =
                      LanguageToolbarVisibility =
                      FormattingToolbarVisibility =
                      DrawingToolbarVisibility =
                      ArrangingToolbarVisibility =
                      ZoomToolbarVisibility =
                      PageToolbarVisibility =
                      DataToolbarVisibility =
                      ToolsToolbarVisibility =
                      ControlToolbarVisibility = false;

                    MenuContainerVisibility = Visibility.Collapsed;

                    StatusContainerVisibility = Visibility.Collapsed;
                    MousePositionBarVisibility = Visibility.Collapsed;
                    InfoBarVisibility = Visibility.Collapsed;
                    ScriptDebugWindowVisibility = Visibility.Collapsed;
                    break;
                // The property column is visible and takes the full width, but every tab inside it
                // is collapsed, including the Connect tab that is selected by name below.
                case EditorModes.Login:
                    IsFullscreen = false;

                    InitializationWallpaperVisibility = Visibility.Collapsed;

                    PropertyContainerGridColumnVisibility = Visibility.Visible;
                    PropertyContainerGridColumnWidth = new GridLength(1, GridUnitType.Star);
                    PropertyContainerGridColumnMinWidth = 0;

                    ConnectTabVisibility = Visibility.Collapsed;
                    DockManagerVisibillity = Visibility.Collapsed;
                    PagesTabVisibility = Visibility.Collapsed;
                    ControlsTabVisibility = Visibility.Collapsed;
                    PropertiesTabVisibility = Visibility.Collapsed;
                    ScriptsTabVisibility = Visibility.Collapsed;
                    MessagesTabVisibility = Visibility.Collapsed;

                    PropertyGridSelectedTabName = "ConnectTab";

                    DrawingSurfaceGridColumnWidth = new GridLength(0, GridUnitType.Pixel);
                    DrawingBackgroundVisibility = Visibility.Collapsed;
                    ResizeSplitterVisibility = Visibility.Collapsed;
                    HasGridlines = false;

                    ToolbarContainerVisibility = Visibility.Collapsed;
                    StandardToolbarVisibility =
                      LanguageToolbarVisibility =
                      FormattingToolbarVisibility =
                      DrawingToolbarVisibility =
                      ArrangingToolbarVisibility =
                      ZoomToolbarVisibility =
                      PageToolbarVisibility =
                      DataToolbarVisibility =
                      ToolsToolbarVisibility =
                      ControlToolbarVisibility = false;


                    MenuContainerVisibility = Visibility.Collapsed;
                    StatusContainerVisibility = Visibility.Collapsed;
                    MousePositionBarVisibility = Visibility.Collapsed;
                    InfoBarVisibility = Visibility.Collapsed;
                    ScriptDebugWindowVisibility = Visibility.Collapsed;
                    break;
                // The only case whose result depends on the current main window. Every other case
                // builds the same values each time for the same mode.
                case EditorModes.Design:

                    IsFullscreen = false;

                    InitializationWallpaperVisibility = Visibility.Collapsed;

                    // The call that follows receives this half-built instance and fills in the
                    // explorer-side fields, so any field it sets must not be assigned again
                    // further down, or the later assignment wins. The column width, minimum width
                    // and the individual tab visibilities are not assigned anywhere in this case,
                    // so in design mode they are left entirely to that call. The cast uses "as",
                    // so if the root visual is not a DataHubWebViewMain the call runs on null and
                    // throws a NullReferenceException instead of returning settings.
                    PropertyContainerGridColumnVisibility = Visibility.Visible;
                    (Valrotia.Helper.Extensions.RootVisual as DataHubWebViewMain).ApplyExplorerTabVisibilityDesignModeOptions(this);

                    PropertyGridSelectedTabName = "PagesTab";

                    // Here the drawing surface gets 1 star, next to a property column whose width
                    // the main view set, and the visible resize splitter lets the user move the
                    // boundary between them.
                    DrawingSurfaceGridColumnWidth = new GridLength(1, GridUnitType.Star);
                    DrawingBackgroundVisibility = Visibility.Visible;
                    ResizeSplitterVisibility = Visibility.Visible;
                    HasGridlines = false;

                    ToolbarContainerVisibility = Visibility.Visible;
                    // All ten toolbar entries are on only in this mode.
                    StandardToolbarVisibility =
                      LanguageToolbarVisibility =
                      FormattingToolbarVisibility =
                      DrawingToolbarVisibility =
                      ArrangingToolbarVisibility =
                      ZoomToolbarVisibility =
                      PageToolbarVisibility =
                      DataToolbarVisibility =
                      ToolsToolbarVisibility =
                      ControlToolbarVisibility = true;

                    MenuContainerVisibility = Visibility.Visible;

                    // Design is the only mode that shows the mouse position and info bars inside
                    // the status container.
                    StatusContainerVisibility = Visibility.Visible;
                    MousePositionBarVisibility = Visibility.Visible;
                    InfoBarVisibility = Visibility.Visible;
                    ScriptDebugWindowVisibility = Visibility.Collapsed;
                    break;

                // Run mode shows only the language, zoom, page, data and tools toolbars. Its
                // resize splitter and property column are hidden, so the drawing surface cannot be
                // resized against a side panel.
                case EditorModes.Run:
                    IsFullscreen = false;
                    InitializationWallpaperVisibility = Visibility.Collapsed;
                    PropertyContainerGridColumnVisibility = Visibility.Collapsed;
                    PropertyContainerGridColumnWidth = new GridLength(0, GridUnitType.Pixel);
                    PropertyContainerGridColumnMinWidth = 0;
                    ConnectTabVisibility = Visibility.Collapsed;
                    DockManagerVisibillity = Visibility.Visible;
                    PagesTabVisibility = Visibility.Collapsed;
                    ControlsTabVisibility = Visibility.Collapsed;
                    PropertiesTabVisibility = Visibility.Collapsed;
                    ScriptsTabVisibility = Visibility.Collapsed;
                    MessagesTabVisibility = Visibility.Collapsed;
                    PropertyGridSelectedTabName = "PagesTab";
                    DrawingSurfaceGridColumnWidth = new GridLength(1, GridUnitType.Star);
                    DrawingBackgroundVisibility = Visibility.Visible;
                    ResizeSplitterVisibility = Visibility.Collapsed;
                    HasGridlines = false;
                    ToolbarContainerVisibility = Visibility.Visible;
                    StandardToolbarVisibility = false;
                    LanguageToolbarVisibility = true;
                    FormattingToolbarVisibility = false;
                    DrawingToolbarVisibility = false;
                    ArrangingToolbarVisibility = false;
                    ZoomToolbarVisibility = true;
                    PageToolbarVisibility = true;
                    DataToolbarVisibility = true;
                    ToolsToolbarVisibility = true;
                    ControlToolbarVisibility = false;

                    MenuContainerVisibility = Visibility.Visible;

                    StatusContainerVisibility = Visibility.Visible;
                    // The status container stays visible in Run, but both of its bars are
                    // collapsed.
                    MousePositionBarVisibility = Visibility.Collapsed;
                    InfoBarVisibility = Visibility.Collapsed;
                    ScriptDebugWindowVisibility = Visibility.Collapsed;
                    break;

                // Kiosk matches Run except that the toolbar, menu and status containers are
                // collapsed. The individual toolbar flags are still set, but they cannot show
                // while their container is hidden.
                case EditorModes.Kiosk:
                    IsFullscreen = false;
                    InitializationWallpaperVisibility = Visibility.Collapsed;
                    PropertyContainerGridColumnVisibility = Visibility.Collapsed;
                    PropertyContainerGridColumnWidth = new GridLength(0, GridUnitType.Pixel);
                    PropertyContainerGridColumnMinWidth = 0;
                    ConnectTabVisibility = Visibility.Collapsed;
                    DockManagerVisibillity = Visibility.Visible;
                    PagesTabVisibility = Visibility.Collapsed;
                    ControlsTabVisibility = Visibility.Collapsed;
                    PropertiesTabVisibility = Visibility.Collapsed;
                    ScriptsTabVisibility = Visibility.Collapsed;
                    MessagesTabVisibility = Visibility.Collapsed;
                    PropertyGridSelectedTabName = "PagesTab";
                    DrawingSurfaceGridColumnWidth = new GridLength(1, GridUnitType.Star);
                    DrawingBackgroundVisibility = Visibility.Visible;
                    ResizeSplitterVisibility = Visibility.Collapsed;
                    HasGridlines = false;
                    ToolbarContainerVisibility = Visibility.Collapsed;
                    StandardToolbarVisibility = false;
                    LanguageToolbarVisibility = true;
                    FormattingToolbarVisibility = false;
                    DrawingToolbarVisibility = false;
                    ArrangingToolbarVisibility = false;
                    ZoomToolbarVisibility = true;
                    PageToolbarVisibility = true;
                    DataToolbarVisibility = true;
                    ToolsToolbarVisibility = true;
                    ControlToolbarVisibility = false;

                    // With menu, toolbar and status containers collapsed, the drawing surface and
                    // the dock manager are left as the visible parts of the window.
                    MenuContainerVisibility = Visibility.Collapsed;

                    StatusContainerVisibility = Visibility.Collapsed;
                    MousePositionBarVisibility = Visibility.Collapsed;
                    InfoBarVisibility = Visibility.Collapsed;
                    ScriptDebugWindowVisibility = Visibility.Collapsed;
                    break;

                // Reached by any enum value without its own case, such as an integer cast to
                // EditorModes. The message is a localized format string filled with the mode's
                // name, and the throw stops the constructor, so no instance is produced.
                default:
                    throw new Exception(String.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), editorMode.ToString()));
            }
        }
        #endregion
    }
}
