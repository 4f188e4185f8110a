/*
 * Handles several parts of the main web-view control: binary file upload, toolbar visibility,
 * drawing-surface zoom with its focal-point marker animation, trace logging and the message log,
 * isolated-storage warnings, log purging, and docking-panel and design-mode tab visibility. The
 * zoom path runs from a Zoom choice through ApplyZoom(Zoom, bool), which turns it into a scale
 * factor, to ApplyZoom(double, bool), which transforms DrawingSurface, updates the view-model
 * selection and raises the zoom-changed event. Trace event handlers may be called on any thread,
 * so each one first re-posts itself to StaticDispatcher. Trace messages collect in m_MessageLog,
 * which a ten-minute DispatcherTimer trims through TruncateMessageLog. The focal-point marker's
 * element, shape and storyboard are created on demand and all reset together when the animation
 * completes.
 */
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using DataHubWebView;
using DataHubWebView.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.IO;
using System.Windows.Media;
using Valrotia.DataHubWebView;
using System.Threading;
using System.Windows.Media.Animation;
using AvalonDock.Layout;
using System.Windows.Shapes;
using WebViewEmbedding;
using Valrotia.DataHubWebView.Resources;
using System.ComponentModel.Design;
namespace Valrotia.DataHubWebView
{
    #region Control main interface Methods

    public partial class DataHubWebViewMain : UserControl, IApplication, IApplicationConnection, IApplicationUserSettings, IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics, IApplicationData, global::DataHubWebView.IWebViewMain
    {
        #region Uploads

        /// <summary>
        /// Binary content upload (can upload any file type as base-64 bytes)
        /// </summary>
        /// <remarks>
        ///<para>Your source code file MUST NOT exceed 2^31 bytes in size.</para>
        ///</remarks>
        private void UploadFileAsBinary(ContentItemType contentItemType, ContentFolder contentFolder, System.IO.FileInfo fileInfo)
        {

            // Any failure while opening, reading or uploading lands in the catch below, which
            // traces the message and shows an error box.
            try
            {
                // Sets up an open file for reading
                System.IO.Stream fileStream = fileInfo.OpenRead();
                // Disposing the BinaryReader at the end of this block also closes fileStream,
                // because BinaryReader owns the stream it wraps by default.
                using (System.IO.BinaryReader sourceScriptReader = new System.IO.BinaryReader(fileStream))
                {
                    // Read the uploaded file
                    byte[] fileContent = null;
                    // ReadBytes takes an int count, so a length above Int32.MaxValue is refused
                    // with a warning. fileContent then stays null, and the upload check below
                    // skips the file.
                    if (fileInfo.Length > Int32.MaxValue)
                    {
                        // The caption names the content item type, for example "Upload" followed
                        // by that enum value's name.
                        string caption = string.Format("Upload {0}", contentItemType.ToString());
                        string message = string.Format("File '{0}' is too large to upload.", fileInfo.Name);
                        ShowMessageBox(caption, message, null, DialogIconType.Warning);
                    }
                    else
                    {
                        // ReadBytes may return fewer bytes than requested if the stream ends
                        // early. It returns an empty array for a zero-length file, and the check
                        // below then skips the upload without any message.
                        fileContent = sourceScriptReader.ReadBytes(Convert.ToInt32(fileInfo.Length));
                    }

                    // Make sure there is something to upload
                    if (fileContent != null && fileContent.Length > 0)
                    {
                        // Only non-empty content gets here, so an empty file causes no call to the
                        // connection controller.
                        DataHubConnectionController dataHubConnection = DataHubConnectionController.Instance;
                        // The bytes are sent as a Base64 string, which is four characters for
                        // every three bytes (rounded up), so a 3,000-byte file becomes a
                        // 4,000-character string.
                        dataHubConnection.UploadContentItem(contentItemType, contentFolder, null, fileInfo.Name, Convert.ToBase64String(fileContent));
                    }
                }

                // At this point the using block has already closed the stream through the reader.
                fileStream.Close();
            }
            catch (Exception ex)
            {
                // The trace entry is written before the dialog, so the error is recorded even
                // while the dialog is open.
                Trace.TraceError(ex.Message, true);
                ShowMessageBox(ResourceManagerHelper.GetResourceTextString("LABEL_MessageSeverityError"), ex.Message, null, DialogIconType.Error);
            }
        }

        #endregion


        #region Toolbar visibility control

        /// <summary>
        /// A non-null showToolbar sets the toolbar state directly. Null toggles only between
        /// Collapsed and Visible, and a Hidden toolbar counts as not collapsed, so toggling it
        /// collapses it.
        /// </summary>
        public void ToggleToolbarVisibility(FrameworkElement toolbar, bool? showToolbar)
        {
            if (showToolbar != null)
                toolbar.Visibility = (bool)showToolbar ? Visibility.Visible : Visibility.Collapsed;
            else
                toolbar.Visibility = (toolbar.Visibility == Visibility.Collapsed) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Expects a fixed visual layout: the first child of ControlToolbarContainer is a
        /// DockPanel, and that DockPanel's first child is a ToolBarTray. If either is missing or of
        /// another type, the method returns without changing anything.
        /// </summary>
        public void ShowHideAllControlToolbars(bool show)
        {
            // An empty container, or a first child that is not a DockPanel, leaves
            // toolbarContainers null.
            DockPanel toolbarContainers = ControlToolbarContainer.Children.Count > 0
                                        ? ControlToolbarContainer.Children[0] as DockPanel
                                        : null;

            ToolBarTray toolbars = toolbarContainers != null
                                 ? toolbarContainers.Children[0] as ToolBarTray
                                 : null;

            // A null tray means there is no toolbar layout to update.
            if (toolbars == null) return;    // nothing to do

            // Each entry in the tray's ToolBars is treated as a host whose Items may hold nested
            // ToolBar objects, and those nested toolbars are the ones shown or hidden.
            foreach (var toolbarItem in toolbars.ToolBars)
            {
                // GetType() == typeof(ToolBar) matches the exact type only, so items of a class
                // derived from ToolBar are skipped.
                foreach (var toolbar in toolbarItem.Items.Cast<object>().Where(x => x.GetType() == typeof(ToolBar)).Cast<ToolBar>())
                {
                    // Passing a non-null bool means every matched toolbar gets the requested state
                    // rather than being toggled.
                    ToggleToolbarVisibility(toolbar, show);

                    // The visibility menu entry for this toolbar is found by comparing the toolbar
                    // Name with the ToolBar held in each entry's CommandParameter. Every entry
                    // whose CommandParameter is set must hold a ToolBar, or the cast throws.
                    // SingleOrDefault throws if two entries match the same name.
                    var item = ControlToolbarVisibilityMenuContainer.ItemsSource.OfType<MenuItemViewModel>().ToList().SingleOrDefault(x => x.CommandParameter != null && ((ToolBar)x.CommandParameter).Name == toolbar.Name);
                    if (item != null)
                    {
                        // Keeps the menu check mark in step with the visibility just applied.
                        item.IsChecked = show;
                    }
                }
            }
        }

        #endregion


        #region Application Zoom

        /// <summary>
        /// Turn the zoom focus-point on or off, or toggle it
        /// </summary>
        /// <param name="setFocalPoint">false removes the focus-point; true sets the focus-point; null toggles it</param>
        public void SetZoomFocalPoint(bool? setFocalPoint)
        {
            // Set the View-Model property
            ViewModel.IsFocalPointOn = setFocalPoint ?? !ViewModel.ZoomFocalPoint.HasValue;

            // Toggle when no explicit choice was made
            if (setFocalPoint == null)
            {
                // Computed from the same ZoomFocalPoint test as IsFocalPointOn above, so the flag
                // and the action taken agree when nothing was chosen.
                setFocalPoint = !ViewModel.ZoomFocalPoint.HasValue;
            }

            // setFocalPoint is non-null here, either as given or as resolved by the toggle above.
            if ((bool)setFocalPoint)
            {
                // Set/update the current zoom focal point
                DrawingSurface.CaptureZoomFocalPoint(true);
            }
            else
            {
                // Turn off the zoom focal point property
                ViewModel.ZoomFocalPoint = null;
            }
        }

        /// <summary>
        /// Sets the focal point at a given point. Null falls back to SetZoomFocalPoint(true), which
        /// captures a focal point through DrawingSurface.CaptureZoomFocalPoint(true).
        /// </summary>
        public void SetZoomFocalPointHere(Point? p)
        {
            // A non-null p is unwrapped and passed to DrawingSurface directly, and
            // ViewModel.IsFocalPointOn is not changed.
            if (p != null)
            {
                DrawingSurface.CaptureZoomFocalPoint((Point)p);
            }
            else
            {
                SetZoomFocalPoint(true);
            }
        }

        /// <summary>
        /// Re-applies the current zoom mode, for example after the drawing area changes size. Best
        /// fit is computed again from the current sizes, and any other mode keeps the current
        /// scale. Both calls use the default reApply of true.
        /// </summary>
        private void ApplyZoom()
        {
            // m_CurrentZoomIsBestFit is set only by ApplyZoom(double, bool).
            if (m_CurrentZoomIsBestFit)
            {
                // Best fit is recomputed because the page or background size may have changed
                // since it was last applied.
                ApplyZoom(Zoom.ZoomBestFit);
            }
            else
            {
                // Zoom.None resolves to the current scale, which is then applied again.
                ApplyZoom(Zoom.None);
            }
        }

        /// <summary>
        /// Main point of activity for authored selection of zoom
        /// </summary>
        /// <param name="zoomTo">Zoom parameter that will result in a scaling transformation computed regardless of specific zoom level passed</param>
        /// <param name="reApply">If parameter results in re-application of current zoom, this value ensures re-application</param>
        private void ApplyZoom(Zoom zoomTo, bool reApply = true)
        {
            // The current scale is the starting point for the relative steps (None, ZoomIn,
            // ZoomOut).
            double currentZoom = DrawingSurface.GetCurrentZoomScale();
            // Every case below assigns applyZoom. The initial 1d matters only for ZoomIn and
            // ZoomOut when no level is found.
            double applyZoom = 1d;

            switch (zoomTo)
            {
                // Keeps the current scale. It is then re-applied, or left alone when reApply is
                // false.
                case Zoom.None:
                    applyZoom = currentZoom;
                    break;

                // Levels are visited from largest to smallest, and each one above the current
                // scale overwrites applyZoom, so the last one kept is the smallest level above the
                // current scale. With levels of 50, 100 and 200 percent and a current scale of
                // 0.6, it visits 2.0 (kept), 1.0 (kept) and 0.5 (not above), and ends at 1.0.
                case Zoom.ZoomIn:
                    foreach (var zoom in EnumHelper.GetEnumValues<ZoomInOutPercent>().OrderByDescending(x => (int)x).Select(x => (int)x))
                    {
                        // The enum values are percentages, so 150 becomes a factor of 1.5.
                        var compareTo = (double)zoom / 100;
                        if (currentZoom < compareTo)
                        {
                            applyZoom = compareTo;
                        }
                    }
                    // Stops a zoom-in from ever shrinking. If no level was found and the initial
                    // 1.0 is not above the current scale, the current scale is kept.
                    if (applyZoom <= currentZoom)
                    {
                        applyZoom = currentZoom;
                    }
                    break;


                // Mirrors ZoomIn. Levels are visited from smallest to largest, and the last one
                // kept is the largest level below the current scale. With levels of 50, 100 and
                // 200 percent and a current scale of 1.2, it ends at 1.0.
                case Zoom.ZoomOut:
                    foreach (var zoom in EnumHelper.GetEnumValues<ZoomInOutPercent>().OrderBy(x => (int)x).Select(x => (int)x))
                    {
                        var compareTo = (double)zoom / 100;
                        if (currentZoom > compareTo)
                        {
                            applyZoom = compareTo;
                        }
                    }
                    // Stops a zoom-out from ever growing. If no lower level exists, the scale
                    // stays where it is.
                    if (applyZoom >= currentZoom)
                    {
                        applyZoom = currentZoom;
                    }
                    break;

                case Zoom.ZoomBestFit:
                    // A negative scale tells ApplyZoom(double, bool) to compute best fit.
                    applyZoom = -1.0;
                    break;

                case Zoom.ZoomToggleBestFit:
                    // Switches between best fit and the last scale that was not best fit. If best
                    // fit is on, it goes back to m_MostRecentNonBestFitZoom; otherwise it asks for
                    // best fit (-1.0).
                    applyZoom = m_CurrentZoomIsBestFit ? m_MostRecentNonBestFitZoom : -1.0;
                    break;

                case Zoom.Zoom25:
                    applyZoom = 0.25;
                    break;

                case Zoom.Zoom50:
                    applyZoom = 0.5;
                    break;

                case Zoom.Zoom75:
                    applyZoom = 0.75;
                    break;

                case Zoom.Zoom100:
                    applyZoom = 1.0;
                    break;

                case Zoom.Zoom150:
                    applyZoom = 1.5;
                    break;

                case Zoom.Zoom200:
                    applyZoom = 2.0;
                    break;

                case Zoom.Zoom400:
                    applyZoom = 4.0;
                    break;

                case Zoom.Zoom800:
                    applyZoom = 8.0;
                    break;

                case Zoom.ZoomMax:
                    // The largest ZoomInOutPercent value as a factor, so a highest level of 800
                    // gives 8.0.
                    applyZoom = EnumHelper.GetEnumValues<ZoomInOutPercent>().Select(x => (int)x / 100D).Max();
                    break;

                case Zoom.ZoomMin:
                    // The smallest ZoomInOutPercent value as a factor.
                    applyZoom = EnumHelper.GetEnumValues<ZoomInOutPercent>().Select(x => (int)x / 100D).Min();
                    break;

                default:
                    // Any Zoom value without a case here throws, using the localized
                    // unexpected-switch-value text.
                    throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), zoomTo.ToString()));
            }

            // ZoomIn and ZoomOut can resolve to the current scale. With reApply false, that result
            // is then skipped by the no-change check.
            ApplyZoom(applyZoom, reApply);
        }

        /// <summary>
        /// Scales the drawing surface by a factor (1.0 is 100%), about the zoom focal point when one
        /// is set; -1.0 is best fit, the largest scale at which the page fits the drawing
        /// background. A scale already in effect is applied again only when reApply is set. The
        /// zoom selection, the last scale that was not best fit and the ZoomChanged event follow.
        /// </summary>
        private void ApplyZoom(double scale, bool reApply)
        {
            // Any negative scale, not only -1.0, is read as a best-fit request.
            bool bestFit = scale < 0;
            if (bestFit)
            {
                // Takes the smaller of the width and height ratios so the whole page fits. For
                // example, a 800x600 background and a 1600x900 surface give Math.Min(0.5, 0.667) =
                // 0.5.
                scale = Math.Min(DrawingBackground.ActualWidth / DrawingSurface.Width, DrawingBackground.ActualHeight / DrawingSurface.Height);
                // A zero or unmeasured size can make the ratio NaN (0/0), infinite (x/0) or zero.
                // The scale then falls back to 1.0.
                if (double.IsNaN(scale) || double.IsInfinity(scale) || scale <= 0)
                {
                    // A best-fit request keeps bestFit true even when this fallback scale is used.
                    scale = 1.0;
                }
            }

            // A call changes nothing only when reApply is false and both the best-fit mode and the
            // numeric scale match what is already in effect.
            if (!reApply && bestFit == m_CurrentZoomIsBestFit && scale == DrawingSurface.GetCurrentZoomScale())
            {
                return;
            }

            // Recorded before the transform is applied, so ApplyZoom() and ZoomToggleBestFit see
            // the new mode.
            m_CurrentZoomIsBestFit = bestFit;
            if (!bestFit)
            {
                // Only explicit scales are remembered. Best-fit scales are not, so
                // ZoomToggleBestFit returns to the last scale the user chose.
                m_MostRecentNonBestFitZoom = scale;
            }

            // Without a focal point the scale is centred on the surface origin, its top-left
            // corner.
            Point focalPoint = ViewModel.ZoomFocalPoint ?? new Point(0, 0);
            // A new ScaleTransform is made each time and centred on the focal point.
            // GetCurrentZoomScale is on DrawingSurface, as is the RenderTransformChanged call that
            // follows.
            DrawingSurface.RenderTransform = new ScaleTransform(scale, scale, focalPoint.X, focalPoint.Y);
            DrawingSurface.RenderTransformChanged();

            // Best fit selects the list entry with a negative value. Any other scale selects the
            // entry with exactly the same value, or null when none matches, for example for an
            // arbitrary best-fit-derived or clamped scale. A null ZoomPercentList leaves the
            // selection null.
            ViewModel.SelectedZoomPercent = ViewModel.ZoomPercentList?.FirstOrDefault(z => bestFit ? z.ZoomPercentValue < 0 : z.ZoomPercentValue == scale);
            // The text is the best-fit label or the rounded percentage, so a scale of 1.5 gives
            // "150%" and 0.333 gives "33%".
            string zoomText = bestFit ? ResourceManagerHelper.GetResourceTextString("LABEL_ZoomPercentComboBoxBestFit") : string.Format("{0:0}%", scale * 100);
            FireZoomChangedEvent(zoomText, scale, bestFit);
        }

        /// <summary>
        /// Shows a shrinking circle at the zoom focal point. It does nothing when zooming on a
        /// selected control while one is selected, or when no focal point is set. Any run already
        /// active is stopped first so a new one starts cleanly.
        /// </summary>
        private void RunZoomFocalPointAnimation()
        {
            // GetCurrentState with no argument reads the storyboard's own clock state, so only a
            // running animation is stopped.
            if (m_ZoomFocalPointAnimationStoryboard != null
                    && m_ZoomFocalPointAnimationStoryboard.GetCurrentState() == ClockState.Active
                )
            {
                m_ZoomFocalPointAnimationStoryboard.Stop();
            }

            // The early return comes after the stop above, so a selected-control zoom still ends
            // any animation in progress.
            if (ViewModel.ZoomOnSelectedControl && m_DrawingSurfaceSelectedControl != null)
                return;

            if (ViewModel.ZoomFocalPoint != null)
            {
                // Create and display zoom focal point element if it doesn't already exist
                if (m_ZoomFocalPointAnimationElement == null)
                {
                    // The host Grid is 24x24 units, cannot be clicked (IsHitTestVisible is false)
                    // and has a ZIndex of 16000 so it draws above the other children. It stays
                    // collapsed until it is positioned below.
                    m_ZoomFocalPointAnimationElement = new Grid();
                    m_ZoomFocalPointAnimationElement.Name = "ZoomFocalPointAnimationElement";
                    m_ZoomFocalPointAnimationElement.Width = 24;
                    m_ZoomFocalPointAnimationElement.Height = 24;
                    m_ZoomFocalPointAnimationElement.IsHitTestVisible = false;
                    m_ZoomFocalPointAnimationElement.Visibility = Visibility.Collapsed;
                    m_ZoomFocalPointAnimationElement.SetValue(Panel.ZIndexProperty, 16000);
                    // The element is a child of DrawingSurface, so it is scaled by the surface's
                    // RenderTransform unless that is offset below.
                    DrawingSurface.Children.Add(m_ZoomFocalPointAnimationElement);
                }

                // Scale the animation element to the inverse of the application zoom 
                double currentZoom = DrawingSurface.GetCurrentZoomScale();
                // The element is placed so that its centre lies on the focal point. The half-width
                // is divided by the zoom because the element's own inverse transform shrinks the
                // on-surface offset: at a zoom of 2 the offset is 24 / 2 / 2 = 6.
                m_ZoomFocalPointAnimationElement.SetValue(Canvas.LeftProperty, ViewModel.ZoomFocalPoint.Value.X - m_ZoomFocalPointAnimationElement.Width / 2 / currentZoom);
                m_ZoomFocalPointAnimationElement.SetValue(Canvas.TopProperty, ViewModel.ZoomFocalPoint.Value.Y - m_ZoomFocalPointAnimationElement.Height / 2 / currentZoom);

                // Create the target shape if it doesn't already exist
                if (m_ZoomFocalPointAnimationShape == null)
                {
                    // The circle is centred in its 24x24 host. The stroke is dashed in a 1:1
                    // pattern, and the fill, stroke and thickness come from application theme
                    // resources, so those keys must exist or the lookups and casts fail.
                    m_ZoomFocalPointAnimationShape = new Ellipse();
                    m_ZoomFocalPointAnimationShape.Name = "ZoomFocalPointAnimationShape";
                    m_ZoomFocalPointAnimationShape.HorizontalAlignment = HorizontalAlignment.Center;
                    m_ZoomFocalPointAnimationShape.VerticalAlignment = VerticalAlignment.Center;
                    m_ZoomFocalPointAnimationShape.IsHitTestVisible = false;
                    m_ZoomFocalPointAnimationShape.Visibility = Visibility.Visible;
                    m_ZoomFocalPointAnimationShape.Fill = (Brush)System.Windows.Application.Current.Resources["ThemeNeutralLightBrush"];
                    m_ZoomFocalPointAnimationShape.Opacity = 0.5;
                    m_ZoomFocalPointAnimationShape.Stroke = (Brush)System.Windows.Application.Current.Resources["ThemeNeutralVeryDarkBrush"];
                    m_ZoomFocalPointAnimationShape.StrokeDashArray = new DoubleCollection() { 1, 1 };
                    m_ZoomFocalPointAnimationShape.StrokeThickness = (double)System.Windows.Application.Current.Resources["ThemeBorderThicknessAsDouble"];
                    m_ZoomFocalPointAnimationElement.Children.Add(m_ZoomFocalPointAnimationShape);
                }

                // Setup the animation the first time
                if (m_ZoomFocalPointAnimationStoryboard == null)
                {
                    // Width and height shrink together from the host's 24 units to 0 over half a
                    // second. HoldEnd keeps the circle at zero size after each pass.
                    DoubleAnimation animationHorizontal = new DoubleAnimation();
                    DoubleAnimation animationVertical = new DoubleAnimation();
                    animationHorizontal.Duration = animationVertical.Duration = TimeSpan.FromSeconds(0.5);
                    animationHorizontal.From = animationVertical.From = m_ZoomFocalPointAnimationElement.Width;
                    animationHorizontal.To = animationVertical.To = 0;
                    animationHorizontal.FillBehavior = animationVertical.FillBehavior = FillBehavior.HoldEnd;

                    // The animation element will be removed when the decrease animation completes
                    animationHorizontal.Completed += ZoomFocalPointAnimation_Completed;

                    // The storyboard targets the current shape instance directly. This is why the
                    // completion handler discards the storyboard along with the shape, so the next
                    // run builds both again.
                    m_ZoomFocalPointAnimationStoryboard = new Storyboard();
                    m_ZoomFocalPointAnimationStoryboard.Children.Add(animationHorizontal);
                    m_ZoomFocalPointAnimationStoryboard.Children.Add(animationVertical);
                    Storyboard.SetTarget(animationHorizontal, m_ZoomFocalPointAnimationShape);
                    Storyboard.SetTarget(animationVertical, m_ZoomFocalPointAnimationShape);
                    Storyboard.SetTargetProperty(animationHorizontal, new PropertyPath(Ellipse.WidthProperty));
                    Storyboard.SetTargetProperty(animationVertical, new PropertyPath(Ellipse.HeightProperty));
                }

                // Set transform such that the focal point animation is placed
                // according to the current location of the overall edit canvas
                m_ZoomFocalPointAnimationElement.RenderTransform = DrawingSurface.RenderTransform.Inverse as Transform;
                // Becomes visible only after its position and inverse transform are set, so it
                // never appears in the wrong place.
                m_ZoomFocalPointAnimationElement.Visibility = Visibility.Visible;

                // Run the animation
                m_ZoomFocalPointAnimationStoryboard.RepeatBehavior = new RepeatBehavior(2);
                // Begin restarts from the first pass. With RepeatBehavior(2) the shrink plays
                // twice before the completion handler clears the marker.
                m_ZoomFocalPointAnimationStoryboard.Begin();
            }
        }

        /// <summary>
        /// Upon completion of the zoom point animation,
        ///  remove the zoom point animation element
        ///  from the drawing surface
        /// </summary>
        private void ZoomFocalPointAnimation_Completed(object sender, EventArgs e)
        {
            // The null check makes a second completion, after the fields were already cleared, do
            // nothing.
            if (m_ZoomFocalPointAnimationElement != null)
            {
                // The element is collapsed before it is removed, and all three fields are cleared
                // together. RunZoomFocalPointAnimation relies on them being null to rebuild the
                // element, shape and storyboard as a matching set.
                m_ZoomFocalPointAnimationElement.Visibility = Visibility.Collapsed;
                DrawingSurface.Children.Remove(m_ZoomFocalPointAnimationElement);
                m_ZoomFocalPointAnimationStoryboard = null;
                m_ZoomFocalPointAnimationShape = null;
                m_ZoomFocalPointAnimationElement = null;
            }
        }

        #endregion

        #region Diagnostics-related

        #region Trace logging

        /// <summary>
        /// Reports the current trace-logging flag from Trace.
        /// </summary>
        public bool IsTraceLoggingEnabled()
        {
            return Trace.TraceLoggingIsEnabled;
        }

        /// <summary>
        /// Flips trace logging and tells the user the outcome. When enabling, the flag is read
        /// again after the isolated-storage free-space check. If that check turned it back off,
        /// enabling counts as failed and a storage warning is shown instead of the enabled/disabled
        /// notice.
        /// </summary>
        public void ToggleTraceLogging()
        {
            // Only the enabling path can set this flag, so turning logging off always shows the
            // normal notice.
            bool failedToEnable = false;

            if (Trace.TraceLoggingIsEnabled)
            {
                Trace.TraceLoggingIsEnabled = false;
            }
            else
            {
                Trace.TraceLoggingIsEnabled = true;
                // This call can turn logging back off, so the flag is tested again on the next
                // line instead of being assumed.
                Trace.CheckIsolatedStorageFreeSpace(true, true);
                if (!Trace.TraceLoggingIsEnabled)
                {
                    failedToEnable = true;
                }
            }

            // The view model gets the flag's final value, after any reset by the storage check.
            ViewModel.IsTraceLoggingEnabled = Trace.TraceLoggingIsEnabled;

            if (failedToEnable)
            {
                // Storage title and failure text, shown with a warning icon and an OK button.
                ShowMessageBox(ResourceManagerHelper.GetResourceTextString("TITLE_IsolatedStorage"),
                               ResourceManagerHelper.GetResourceTextString("CAPTION_TraceLoggingFailedToEnable"),
                               null,
                               DialogIconType.Warning,
                               DialogButtons.OK);
            }
            else
            {
                // The format string receives the localized word for enabled or disabled, chosen
                // from the final flag.
                ShowMessageBox(ResourceManagerHelper.GetResourceTextString("TITLE_Troubleshooting"),
                               string.Format(ResourceManagerHelper.GetResourceTextString("FORMATSTRING_TraceLoggingEnabledOrDisabled"), (Trace.TraceLoggingIsEnabled ? ResourceManagerHelper.GetResourceTextString("KEYWORD_Enabled") : ResourceManagerHelper.GetResourceTextString("KEYWORD_Disabled"))),
                               null,
                               DialogIconType.Information,
                               DialogButtons.OK);
            }
        }

        #endregion

        #region Trace messages and isolated storage handling

        /// <summary>
        /// Re-invokes on the main thread, where required
        /// </summary>
        private void Trace_IsolatedStorageQuotaIncreaseRequiredChanged()
        {
            // Are we on the right thread?
            if (!StaticDispatcher.CheckAccess())
            {
                // Queues this same method on the dispatcher thread and returns at once. The queued
                // call then passes the CheckAccess test and runs the body.
                StaticDispatcher.BeginInvoke(Trace_IsolatedStorageQuotaIncreaseRequiredChanged, DispatcherPriority.Normal);

                // Our work will be performed when we get control back
                return;
            }

            // Nothing is shown while the application initializes. Nothing is recorded either, so a later
            // notification can still prompt the user.
            if (ViewModel.CurrentEditorMode == EditorModes.Initialization)
            {
                // Do-nothing here; we will try back later
                return;
            }

            // In login mode the notice is dropped rather than deferred, as in initialization, and
            // no timestamp is recorded.
            if (ViewModel.CurrentEditorMode == EditorModes.Login)
            {
                // Do-nothing here; we will not notify users of low isolated storage space just-after a DataHub has disconnected due to runtime failure
                return;
            }

            // any required action?
            if (!Trace.IsolatedStorageFreespaceCriticallyLow && !Trace.IsolatedStorageQuotaIncreaseRequired)
            {
                // no action required
                return;
            }

            // caption and icon start neutral. One of the two branches below sets the message text,
            // or the method returns.
            string caption = null;
            string traceMessage = null;
            DialogIconType icon = DialogIconType.Information;

            // Assign trace output based on action
            if (Trace.IsolatedStorageFreespaceCriticallyLow)
            {
                // critical
                traceMessage = ResourceManagerHelper.GetResourceTextString("CAPTION_IsolatedStorageFreespaceCriticallyLow");
                // Critically low free space always raises a warning and is not rate-limited. It
                // does not update the quota-prompt timestamp either.
                icon = DialogIconType.Warning;
            }
            else if (Trace.IsolatedStorageQuotaIncreaseRequired)
            {
                // Quota prompts are limited to one every 30 minutes. A notice 20 minutes after the
                // last prompt returns silently, while one at 31 minutes prompts again.
                if ((DateTime.Now - m_LastNotifiedUserOfIsolatedStorageIncreaseRequired).TotalMinutes > 30)
                {
                    traceMessage = ResourceManagerHelper.GetResourceTextString("CAPTION_IsolatedStorageIncreaseRequired");
                    icon = DialogIconType.Question;

                    // The timestamp is taken when the prompt is decided, so notices that arrive
                    // while the dialog is open are also held back.
                    m_LastNotifiedUserOfIsolatedStorageIncreaseRequired = DateTime.Now;
                }
                else
                {
                    return;
                }
            }

            // The chosen message is traced as a warning before the dialog is shown.
            Trace.TraceWarning(traceMessage, true);

            // Set up user prompt
            caption = ResourceManagerHelper.GetResourceTextString("TITLE_IsolatedStorage");
            // The same text fills a placeholder in the detail format string and travels as
            // asyncState, linking the dialog back to this prompt.
            var optionalStringSelector = "Approve...";
            // The format string takes four arguments in this order: the application title, the
            // selector text, the quota-increase command text and the Tools menu text.
            var detailText = string.Format(ResourceManagerHelper.GetResourceTextString("FORMATSTRING_IsolatedStorageIncreaseRequired"), 
                                                                                       GetApplicationTitle(),
                                                                                       optionalStringSelector,
                                                                                       ResourceManagerHelper.GetResourceCommandText("COMMAND_IncreaseIsolatedStorageQuota", false),
                                                                                       ResourceManagerHelper.GetResourceCommandText("MENUITEM_Tools", false));

            // Shown asynchronously with OK and Cancel buttons, so this handler returns without
            // waiting for the user.
            ShowPopupDialogAsync(caption, traceMessage, null, icon, DialogContentType.TextBlock, detailText, (DialogButtons.OK | DialogButtons.Cancel),
                                 null, true, isAsync: true, 
                                 asyncState: optionalStringSelector);
        }

        /// <summary>
        /// Re-invokes on the main thread, where required
        /// </summary>
        private void Trace_IsolatedStorageQuotaWasIncreased()
        {
            // Are we on the right thread?
            if (!StaticDispatcher.CheckAccess())
            {
                // Re-posts this same method to the dispatcher thread. Once it runs there, it
                // returns without further work.
                StaticDispatcher.BeginInvoke(Trace_IsolatedStorageQuotaWasIncreased, DispatcherPriority.Normal);

                // Our work will be performed when we get control back
                return;
            }
        }

        /// <summary>
        /// Clients may reference the Trace class directly. This application must perform type conversions, event translations, and event marshalling to main thread where necessary
        /// </summary>
        private void Trace_TraceMessageAdded(object sender, Trace.TraceMessageEventArgs e)
        {
            // Are we on the right thread?
            if (!StaticDispatcher.CheckAccess())
            {
                // The event handler delegate type lets sender and e pass through BeginInvoke
                // unchanged, so the queued call receives the original arguments.
                StaticDispatcher.BeginInvoke(new EventHandler<Trace.TraceMessageEventArgs>(Trace_TraceMessageAdded), sender, e);

                // Our work will be performed when we get control back
                return;
            }

            // Message logging 
            switch (e.Severity)
            {
                // Information, warning and error messages are all stored the same way, as a
                // MessageItem built from the event arguments. A severity without a case here is
                // not logged.
                case Trace.TraceMessageSeverity.Information:
                    m_MessageLog.Add(MessageItem.CreateTraceMessageItem(e));
                    break;

                case Trace.TraceMessageSeverity.Warning:
                    m_MessageLog.Add(MessageItem.CreateTraceMessageItem(e));
                    break;

                case Trace.TraceMessageSeverity.Error:
                    m_MessageLog.Add(MessageItem.CreateTraceMessageItem(e));
                    break;
            }

            // Message log size management
            if (m_TruncateMessageLogTimer == null)
            {
                // Created on the first logged message, and on the dispatcher thread because of the
                // marshalling above, so its ticks run on that thread too. Every ten minutes it
                // trims the log to the configured size by calling TruncateMessageLog with no
                // timestamp.
                m_TruncateMessageLogTimer = new DispatcherTimer();
                m_TruncateMessageLogTimer.Tick += (o2, e2) => TruncateMessageLog();
                m_TruncateMessageLogTimer.Interval = TimeSpan.FromMinutes(10);
                m_TruncateMessageLogTimer.Start();
            }
        }

        /// <summary>
        /// Re-invokes on the main thread, where required
        /// </summary>
        private void Trace_UnloggableTraceMessage(object sender, Trace.TraceMessageEventArgs e)
        {
            // Are we on the right thread?
            if (!StaticDispatcher.CheckAccess())
            {
                // Re-posts with the original sender and arguments so the dialog below is shown
                // from the dispatcher thread.
                StaticDispatcher.BeginInvoke(new EventHandler<Trace.TraceMessageEventArgs>(Trace_UnloggableTraceMessage), sender, e);

                // Our work will be performed when we get control back
                return;
            }

            // Messages that could not be logged reach the user only when they are warnings or
            // errors. Information messages are dropped.
            if (e.Severity == Trace.TraceMessageSeverity.Warning || e.Severity == Trace.TraceMessageSeverity.Error)
            {
                // The dialog title is the one used for the trace message history, and the icon
                // follows the severity.
                string caption = GetDialogTitleForTraceMessageHistory(Trace.TraceMessageType.Trace);
                string detailText = string.Format(ResourceManagerHelper.GetResourceTextString("FORMATSTRING_TraceMessageWhileTraceLoggingDisabled"), e.Message);
                DialogIconType icon = (e.Severity == Trace.TraceMessageSeverity.Error) ? DialogIconType.Error : DialogIconType.Warning;

                ShowMessageBox(caption, detailText, null, icon);
            }
        }

        #endregion

        #endregion

        #region Log file management

        #region Log file purge

        /// <summary>
        /// Asks for confirmation before old log files are purged, without blocking the caller. The
        /// callback looks up the no-prompt purge command on the current edit canvas and runs it
        /// only when CanExecute allows it.
        /// </summary>
        public void PromptUserToConfirmLogFilePurge()
        {
            string caption = ResourceManagerHelper.GetResourceTextString("TITLE_IsolatedStorage");
            string detailText = ResourceManagerHelper.GetResourceTextString("CAPTION_PurgeOldLogFiles");
            ShowMessageBoxAsync(caption, detailText, null, DialogIconType.Question, (DialogButtons.Yes | DialogButtons.No), null, isAsync: true, callback: (o) =>
            {
                // The command is looked up when the callback runs, not when the prompt is shown,
                // so it uses whatever canvas is current at that moment.
                var command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_PurgeOldLogFilesNoPrompt"];
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            });
        }

        #endregion

        #region Log file maximum count and total size management

        /// <summary>
        /// Updates the message log to honor display size limit from current authored settings
        /// </summary>
        /// <param name="timestamp">null removes the oldest messages beyond the configured maximum log size; otherwise all messages at or before the argument are removed</param>
        private void TruncateMessageLog(DateTime? timestamp = null)
        {
            // lock callers who may have re-entered this method
            if (Interlocked.CompareExchange(ref m_TruncateMessageLogLock, 1, 0) == 0)
            {
                // The flag is set to 1 only when it was 0. A call that arrives while another is
                // trimming returns at once without waiting. The finally block clears the flag even
                // if the trim throws.
                try
                {
                    // any arguments supplied?
                    if (timestamp == null)
                    {
                        // seek out our timestamp
                        if (m_MessageLog.Count() > m_MessageLogLimit)
                        {
                            // delete oldest messages
                            var timestamped = m_MessageLog.OrderByDescending(m => m.Timestamp);
                            // Messages are sorted newest first, and the first one past the limit
                            // marks the cut. For example, with a limit of 3 and messages at t1 to
                            // t5, the sorted list is t5, t4, t3, t2, t1. Skipping 3 gives t2, so
                            // t1 and t2 are removed and three messages remain.
                            var oldest = timestamped.Skip(m_MessageLogLimit).FirstOrDefault();
                            if (oldest != null)
                            {
                                // Everything at or before this time is removed, so messages with
                                // the same timestamp as the cut go too, and the log can end up
                                // below the limit.
                                timestamp = oldest.Timestamp;
                            }
                        }
                    }

                    // truncate log?
                    if (timestamp != null)
                    {
                        // The matches are copied with ToList before removal, because removing from
                        // m_MessageLog while enumerating it would fail.
                        m_MessageLog.Where(m => (m.Timestamp <= (DateTime)timestamp)).ToList().ForEach(m => { m_MessageLog.Remove(m); });
                    }
                }
                finally
                {
                    // caller reentrances are controlled, release this reference
                    Interlocked.Exchange(ref m_TruncateMessageLogLock, 0);
                }
            }
        }

        #endregion

        #endregion

        #region Docking panels

        /// <summary>
        /// Does nothing when debugPanel is null. Null show toggles from the panel's current
        /// IsVisible, true shows the panel and false hides it.
        /// </summary>
        public void ToggleScriptDebugWindow(bool? show)
        {
            if (debugPanel != null)
            {
                // Toggle if show is not specified
                if (show == null)
                    show = !debugPanel.IsVisible;

                // Show or hide the panel
                if (show == false)
                    debugPanel.Hide();
                else
                    debugPanel.Show();
            }
        }

        #endregion

        #region Utility

        /// <summary>
        /// Fills a design-mode settings object, or the stored m_RecentDesignModeEnvironmentSettings
        /// when none is given, by changing that object in place. The connect, pages and properties
        /// tabs follow their design-mode flags, the controls, scripts and messages tabs mirror
        /// their panels' current visibility, and the dock manager is always visible. With no
        /// settings at all, only the page-explorer selection can change.
        /// </summary>
        public void ApplyExplorerTabVisibilityDesignModeOptions(EditorEnvironmentSettings settings = null)
        {

            // In design mode the page explorer tab is selected every time, whatever settings
            // are given.
            if (ViewModel.CurrentEditorMode == EditorModes.Design)
            {
                // This selection happens before the settings check, so it applies even when there
                // are no settings to fill.
                pageExplorerPanel.IsSelected = true;
            }

            if (settings == null)
            {
                settings = m_RecentDesignModeEnvironmentSettings;
            }

            if (settings != null)
            {

                settings.ConnectTabVisibility = ShowConnectTabInDesignMode ? Visibility.Visible : Visibility.Collapsed;
                settings.DockManagerVisibillity = Visibility.Visible;
                settings.PagesTabVisibility = ShowPagesTabInDesignMode ? Visibility.Visible : Visibility.Collapsed;
                // These three tabs copy their panels' IsVisible at the time of the call, so the
                // result depends on whether each panel is currently shown.
                settings.ControlsTabVisibility = controlsPanel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                settings.PropertiesTabVisibility = ShowPropertiesTabInDesignMode ? Visibility.Visible : Visibility.Collapsed;
                settings.ScriptsTabVisibility = scriptsPanel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                settings.MessagesTabVisibility = messagesPanel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

    }

    #endregion
}
