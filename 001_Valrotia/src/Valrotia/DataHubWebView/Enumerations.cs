/*
 * Declares three plain enumerations: reasons a work-area cover is shown, drawing-surface cursor
 * kinds, and explorer components.
 */
#region Using Directives

#endregion

namespace Valrotia.DataHubWebView {
  public enum WorkAreaCoverVisibilityReasons {
    None,
    DraggingObject,
    DrawingSurfaceOperation,
    ProhibitUserInteraction,
    ProhibitUserInteractionLightCover
  }

  public enum DrawingSurfaceCursors {
    None,
    CustomObject,
    DraggingControl,
    DraggingPage,
    DraggingControlGroup,
    ZoomFocalPoint,
    ParameterPicker
  }

  public enum ExplorerComponents {
    /// <summary>
    /// Numbering starts at 1, so ControlExplorer is 2 and PropertyExplorer 3, and the default value
    /// 0 matches no member.
    /// </summary>
    PageExplorer = 1,
    ControlExplorer,
    PropertyExplorer
  }
}
