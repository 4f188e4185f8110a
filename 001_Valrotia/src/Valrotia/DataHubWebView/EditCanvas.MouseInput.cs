/*
 * Handles mouse input on the editing canvas: move and left-button-down events on the cover,
 * throttling of move events, reading the zoom scale, and hover opacity for dynamic elements.
 * Cover_MouseLeftButtonDown sets the state that Cover_MouseMove reads later: the drag start and
 * origin points, the dragged element via BeginDragging, the lasso via BeginLasso, and the
 * selection set. Cover_MouseMove first asks IgnoreMouseMoveDueToThrottling whether to drop the
 * event, then acts by state in a fixed priority: custom cursor, run mode, element drag, lasso,
 * handle drag, and finally hover detection. The throttle counters are static, so every canvas
 * shares them and a reset affects all of them.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using Valrotia.DataHubWebView.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Browser;
using Color = System.Windows.Media.Color;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView
{
    public partial class EditCanvas : Canvas, Controls.IPage
    {
        /// <summary>
        /// With set true this raises the element's content to full opacity, and with false it
        /// restores the configured ContentOpacity. Both paths act only when both parameters exist,
        /// ContentOpacity parses as a double below 1.0, ShowOpaqueOnHoverInRunMode holds a boxed
        /// bool that is true, and the element has a ControlContainer; any failed check returns
        /// silently. Example: ContentOpacity "0.4" and flag true give 1.0 on set and 0.4 on unset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetOpacityOfDynamicElement(DynamicElement de, Boolean set)
        {
            Parameter contentOpacityParameter;
            Parameter showOpaqueOnHoverInRunModeParameter;

            if ((de == null) || (de.EditableObjectConfig == null))
            {
                return;
            }

            contentOpacityParameter = de.EditableObjectConfig.GetParameter("ContentOpacity");
            showOpaqueOnHoverInRunModeParameter = de.EditableObjectConfig.GetParameter("ShowOpaqueOnHoverInRunMode");

            if (set == true)
            {
                double opacity;

                // When either parameter is missing, the set branch falls through to the end of the
                // method and changes nothing.
                if (contentOpacityParameter != null && showOpaqueOnHoverInRunModeParameter != null)
                {
                    if (contentOpacityParameter.Value == null)
                    {
                        return;
                    }

                    // The value goes through ToString, so both a string and a boxed double are
                    // accepted; parsing uses the current culture.
                    if (double.TryParse(contentOpacityParameter.Value.ToString(), out opacity) == false)
                    {
                        return;
                    }

                    // Written as a negation so that NaN is also rejected, because every comparison
                    // with NaN is false; a value of 1 or more also returns, since the content is
                    // already opaque.
                    if (!(opacity < 1.0))
                    {
                        return;
                    }

                    // Only a real bool passes this check; a string such as "true" makes the method
                    // return.
                    if (showOpaqueOnHoverInRunModeParameter.Value is bool == false)
                    {
                        return;
                    }

                    if ((bool)showOpaqueOnHoverInRunModeParameter.Value == false)
                    {
                        return;
                    }

                    if (de.ControlContainer == null)
                    {
                        return;
                    }

                    de.ControlContainer.SetContentOpacity(1.0);

                    return;
                }
            }
            else
            {
                // Unlike the set branch, the unset branch folds the null check on the value into
                // this single guard.
                if (contentOpacityParameter != null && showOpaqueOnHoverInRunModeParameter != null && contentOpacityParameter.Value != null)
                {
                    double opacity;

                    if (double.TryParse(contentOpacityParameter.Value.ToString(), out opacity) == false)
                    {
                        return;
                    }

                    if (!(opacity < 1.0))
                    {
                        return;
                    }

                    if (showOpaqueOnHoverInRunModeParameter.Value is bool == false)
                    {
                        return;
                    }

                    if ((bool)showOpaqueOnHoverInRunModeParameter.Value == false)
                    {
                        return;
                    }

                    if (de.ControlContainer == null)
                    {
                        return;
                    }

                    de.ControlContainer.SetContentOpacity(opacity);
                }
            }
        }

        /// <summary>
        /// Only a ScaleTransform counts as zoom, and only its ScaleX is read; any other transform
        /// type, or no transform at all, yields 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetCurrentZoomScale()
        {
            //
            // If the render transform is a scale transform, then return the scale x which is also the currently used zoom scale
            //
            ScaleTransform scale = this.RenderTransform as ScaleTransform;

            if (scale == null)
            {
                return 1;
            }

            return scale.ScaleX;
        }

        //
        // Keeps the custom mouse cursor of the designer in step with the render transform.
        //
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RenderTransformChanged()
        {
            SynchCustomCursorRenderTransform();
        }

        /// <summary>
        /// Returns true when a move event should be dropped, and only ever does so while throttling
        /// is enabled. An event that follows a gap longer than the consider threshold is always
        /// handled. Within a fast burst, the rate metrics are updated once per metrics period, and
        /// events whose counter is not a multiple of the sampling interval are dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean IgnoreMouseMoveDueToThrottling()
        {
            if (EnableMouseThrottling == false)
            {
                return false;
            }

            // The counter is incremented before the early returns, so it counts handled and
            // dropped events alike.
            m_MouseThrottle_MoveCounter++;

            long thisMouseMoveTicks = DateTime.Now.Ticks;

            //
            // Sampling, aka multi-ignore, normalizes perf results across all PCs.  On faster PCs, ignore events (sample) at an increasingly large
            // number.  This number increases in exponential growth.
            //

            long currentMouseMoveTicksDelta = thisMouseMoveTicks - m_MouseThrottle_PreviousTicks;

            // Updated on every event, so the delta is always measured against the immediately
            // preceding event, whether that event was dropped or not.
            m_MouseThrottle_PreviousTicks = thisMouseMoveTicks;

            //
            // Only consider ignore if we are in the ticking window, otherwise, greedily handle all events
            //
            if (currentMouseMoveTicksDelta > m_MouseThrottle_ConsiderIgnore_TickThreshhold)
            {
                // Counts events that start a new burst after a pause; these bypass sampling
                // entirely.
                m_MouseThrottle_Metrics_FirstMoveCounter++;

                return false;
            }

            //
            // Metrics information
            //
            long currentMouseMoveTicksDiff = thisMouseMoveTicks - m_MouseThrottle_Metrics_PreviousTicks;

            if (currentMouseMoveTicksDiff > m_MouseThrottle_Metrics_TickThreshhold)
            {
                //
                // Update the peak and the average of the mouse moves per second
                //
                double currentFrameMouseMovesPerSecond = (m_MouseThrottle_MoveCounter - m_MouseThrottle_MoveCounterPreviousPeriod) / (currentMouseMoveTicksDiff / TICKS_PER_SECOND);

                if (currentFrameMouseMovesPerSecond > m_MouseThrottle_Metrics_PeakMovesPerSecond)
                {
                    m_MouseThrottle_Metrics_PeakMovesPerSecond = currentFrameMouseMovesPerSecond;
                }

                // Running mean: the new average equals (old average × n + sample) / (n + 1), with
                // n incremented in place. Example: an average of 50 over 3 samples plus a new
                // sample of 90 gives (150 + 90) / 4 = 60.
                m_MouseThrottle_Metrics_AverageMovesPerSecond = ((m_MouseThrottle_Metrics_AverageMovesPerSecond * m_MouseThrottle_Metrics_AverageMovesPerSecond_SampleCount) + currentFrameMouseMovesPerSecond) / (++m_MouseThrottle_Metrics_AverageMovesPerSecond_SampleCount);

                // Starts the next metrics period from this event and this counter value.
                m_MouseThrottle_Metrics_PreviousTicks = thisMouseMoveTicks;

                m_MouseThrottle_MoveCounterPreviousPeriod = m_MouseThrottle_MoveCounter;

                // The peak-to-typical ratio is truncated to an int and then rounded down to a
                // power of two. Example: a peak of 500 and a typical peak of 120 give a ratio of 4
                // and an interval of 4; a ratio of 6 gives log2 ≈ 2.58, truncated to 2, which also
                // yields 4.
                int DEBUG_UpperLimit = (int)(m_MouseThrottle_Metrics_PeakMovesPerSecond / m_MouseThrottle_Metrics_TypicalPeakMovesPerSecond);
                int newUpperLimit = (int)Math.Pow(2, (int)Math.Log(DEBUG_UpperLimit, 2));

                //
                // If we are insufficing our max mouse moves/sec, then push up the ignore #
                //
                if (newUpperLimit > m_MouseThrottle_SamplingInterval)
                {
                    m_MouseThrottle_SamplingInterval = newUpperLimit;
                }
            }

            // With an interval of 4, only counter values 4, 8, 12 and so on pass, so one event in
            // four is handled; with an interval of 1, every event passes.
            if ((m_MouseThrottle_MoveCounter % m_MouseThrottle_SamplingInterval) > 0)
            {
                m_MouseThrottle_Metrics_MoveIgnoredCounter++;
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetMouseThrottleMetrics()
        {
            return String.Format("Mouse Throttle Metrics\n" +
                "\tMoveCounter: {0}\n" +
                "\tSamplingInterval: {1}\n" +
                "\tPeakMovesPerSecond: {2}\n" +
                "\tAverageMovesPerSecond: {3}\n" +
                "\tFirstMoveCounter: {4}\n" +
                "\tMoveIgnoredCounter: {5}",
                m_MouseThrottle_MoveCounter,
                m_MouseThrottle_SamplingInterval,
                m_MouseThrottle_Metrics_PeakMovesPerSecond,
                m_MouseThrottle_Metrics_AverageMovesPerSecond,
                m_MouseThrottle_Metrics_FirstMoveCounter,
                m_MouseThrottle_Metrics_MoveIgnoredCounter);
        }

        /// <summary>
        /// Resetting the interval to 1 means no events are dropped until the metrics raise the
        /// interval again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResetMouseThrottleMetrics()
        {
            m_MouseThrottle_MoveCounter = 0;
            m_MouseThrottle_MoveCounterPreviousPeriod = 0;

            m_MouseThrottle_PreviousTicks = 0;
            m_MouseThrottle_Metrics_PreviousTicks = 0;

            m_MouseThrottle_SamplingInterval = 1;

            m_MouseThrottle_Metrics_FirstMoveCounter = 0;
            m_MouseThrottle_Metrics_MoveIgnoredCounter = 0;
            m_MouseThrottle_Metrics_PeakMovesPerSecond = 0;

            m_MouseThrottle_Metrics_AverageMovesPerSecond_SampleCount = 0;
            m_MouseThrottle_Metrics_AverageMovesPerSecond = 0;
        }

        /// <summary>
        /// The order of the checks sets the priority: custom cursor mode, then run mode, element
        /// drag, lasso, handle drag, and hover last.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cover_MouseMove(object sender, MouseEventArgs e)
        {
            if (IgnoreMouseMoveDueToThrottling() == true)
            {
                return;
            }

            Point p = e.GetPosition(this);

            if (m_CustomCursorType != DrawingSurfaceCursor.None)
            {
                if (m_CustomCursorContainer != null)
                {
                    if (m_CustomCursorContainer.Visibility != Visibility.Visible)
                    {
                        m_CustomCursorContainer.Visibility = Visibility.Visible;
                    }

                    // Centres the cursor container on the pointer; for example, a width of 32 at X
                    // 100 gives a left of 84.
                    m_CustomCursorContainer.SetValue(Canvas.LeftProperty, p.X - m_CustomCursorContainer.Width / 2);
                    m_CustomCursorContainer.SetValue(Canvas.TopProperty, p.Y - m_CustomCursorContainer.Height / 2);
                }

                // Hover detection still runs while a target element is being picked, so the
                // element under the pointer can be found.
                if (m_IsCapturingTargetDynamicElement == true)
                {
                    CheckIfHoveringOverDynamicElement(GetAllDynamicElements(true, true), e, false, false);
                }

                // Returning here means that custom cursor mode never drags or lassoes.
                FireMousePositionEvent(MouseMoveMode.Hover, p, new Point(0, 0), Size.Empty, null);
                return;
            }

            if (IsRunMode())
            {
                return;
            }

            if (m_DragElement != null)
            {
                // XOR makes Alt invert the snap setting: with the grid on, Alt moves freely; with
                // the grid off, Alt snaps.
                bool snap = ((Keyboard.Modifiers & ModifierKeys.Alt) != 0) ^ m_SnapToGrid;

                double dx = p.X - m_DragStart.X;
                double dy = p.Y - m_DragStart.Y;

                // The first movement must reach the deadband on either axis. Until it does, dx and
                // dy keep accumulating, because m_DragStart is not updated; for example, with a
                // deadband of 4, moves of 2 and then 3 pixels start the drag on the second move.
                // After m_WasDragged is set, every move is applied.
                if (m_WasDragged || Math.Abs(dx) >= m_DragDeadband || Math.Abs(dy) >= m_DragDeadband)
                {
                    // The started-moving event fires only once per drag.
                    if (!m_WasDragged)
                    {
                        FireSelectedElementsStartedMovingEvent();
                    }
                    FireSelectedElementsMovingEvent();

                    //
                    // Passing the dragged element in fires the edit event handler that will use the asserted coords.
                    // This happens in a very high-traffic code path.
                    //
                    FireMousePositionEvent(MouseMoveMode.Hover, p, e.GetPosition(m_DragElement), Size.Empty, m_DragElement);

                    if (snap)
                    {
                        // Rounds the dragged element's new position to the nearest grid line.
                        // Example: grid 10, left 23, dx 5 gives a remainder of 8, which is above
                        // 5, so dx becomes 7 and left becomes 30; with dx 1 the remainder is 4, so
                        // dx becomes -3 and left becomes 20.
                        double x = (((double)m_DragElement.GetValue(Canvas.LeftProperty) + dx) % m_GridSize);
                        double y = (((double)m_DragElement.GetValue(Canvas.TopProperty) + dy) % m_GridSize);

                        dx += x > m_GridSize / 2 ? m_GridSize - x : -x;
                        dy += y > m_GridSize / 2 ? m_GridSize - y : -y;

                        // The pointer position is moved to the snapped spot, so the next delta is
                        // measured from the aligned location and not from the raw pointer.
                        p.X = m_DragStart.X + dx;
                        p.Y = m_DragStart.Y + dy;
                    }

                    // Every selected element is shifted by the same dx and dy, so only the dragged
                    // element lands on the grid and the others keep their offsets from it.
                    foreach (var de in m_SelectedElements)
                    {
                        de.SetValue(Canvas.LeftProperty, (double)de.GetValue(Canvas.LeftProperty) + dx);
                        de.SetValue(Canvas.TopProperty, (double)de.GetValue(Canvas.TopProperty) + dy);
                    }

                    DoSizeChanged(m_DragElement, true);

                    m_DragStart = p;

                    //
                    // SL#11635; Flag that this is a drag event, not a just a mouse down event
                    //
                    m_WasDragged = true;
                }

                return;
            }

            // Sets the rectangle from the minimum corner and absolute sizes, so it stays valid in
            // any drag direction. Example: origin (100,100) and pointer (60,130) give left 60,
            // width 40, top 100, height 30.
            if (m_Lasso.Visibility == Visibility.Visible)
            {
                m_Lasso.SetValue(Canvas.LeftProperty, Math.Min(p.X, m_DragOrigin.X));
                m_Lasso.Width = Math.Abs(m_DragOrigin.X - p.X);
                m_Lasso.SetValue(Canvas.TopProperty, Math.Min(p.Y, m_DragOrigin.Y));
                m_Lasso.Height = Math.Abs(m_DragOrigin.Y - p.Y);

                FireMousePositionEvent(MouseMoveMode.Lasso, p, new Point(0, 0), new Size(m_Lasso.Width, m_Lasso.Height), null);
                return;
            }

            //
            // While a handle is being dragged, no other element must get a hover, as that would show its control container
            // (context menu/h. anchors) instead of the one currently displayed
            //
            if (m_DraggingHandle != null)
            {
                return;
            }

            CheckIfHoveringOverDynamicElement(GetAllDynamicElements(true, true), e, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cover_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marked handled at the start, so every return path below leaves the event handled.
            e.Handled = true;

            // These three capture checks run before the run-mode check, so they also apply in run
            // mode; each one releases the capture and clears the drag element so that no drag
            // follows the click.
            if (IsCapturingZoomFocalPoint())
            {
                m_Cover.ReleaseMouseCapture();
                m_DragElement = null;
                e.Handled = true;
                return;
            }

            if (IsCapturingNewControlPlacementPoint())
            {
                m_Cover.ReleaseMouseCapture();
                m_DragElement = null;
                e.Handled = true;
                return;
            }

            if (IsCapturingTargetDynamicElement())
            {
                m_Cover.ReleaseMouseCapture();
                m_DragElement = null;
                e.Handled = true;
                return;
            }

            if (IsRunMode())
            {
                return;
            }

            Point p = e.GetPosition(this);

            // m_DragStart advances with each applied drag step, while m_DragOrigin stays fixed as
            // the lasso anchor.
            m_DragStart = p;
            m_DragOrigin = p;
            m_DragElement = null;

            if (m_SortedChildren == null)
            {
                SortChildren();
            }

            FireWantFocusEvent();

            // The hit test comes before the double-click check, so a double click reports the
            // element under the pointer, or null on empty space.
            DynamicElement de = GetHitDynamicElement(GetAllDynamicElements(true, true), p, true);

            if (IsMouseLeftButtonDoubleClick(sender, e))
            {
                FireDoubleClickEvent(de);
                e.Handled = true;
                return;
            }

            if (de != null)
            {
                if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                {
                    //
                    // Shift + click, toggle selection state
                    //
                    if (m_SelectedElements.Contains(de))
                    {
                        m_SelectedElements.Remove(de);

                        // After removing an element from the selection, the first remaining
                        // selected element, or null, is reported as the current one.
                        de = m_SelectedElements.Count > 0 ? m_SelectedElements.First() : null;
                    }
                    else
                    {
                        m_SelectedElements.Add(de);
                    }

                    DoSelectionChanged(de);
                }
                else
                {
                    SortChildren();

                    BeginDragging(de, e.GetPosition(this));
                }
            }
            else
            {
                // The selection is cleared and reported only when it is not already empty, which
                // avoids a change event when nothing was selected; then a lasso starts at the
                // pointer.
                if (m_SelectedElements.Count != 0)
                {
                    m_SelectedElements.Clear();
                    DoSelectionChanged(de);
                }

                BeginLasso(e.GetPosition(this));
            }

            // Capturing keeps later moves and the button release coming to the cover even when the
            // pointer leaves it.
            if (m_IsSelectionMovable)
            {
                m_Cover.CaptureMouse();
            }

            // The grab handles are hidden and disabled while a drag is in progress.
            if (IsDragging())
            {
                m_GrabHandlesEnabled = false;
                HideHandles();
            }

            e.Handled = true;
        }
    }
}
