/*
 * Raises the editing canvas's events, tracks which dynamic elements are skipped during hover
 * capture, and starts lasso and drag operations. Most Fire helpers raise their event only when it
 * has subscribers, and the element events pass the canvas, the element and the current
 * m_SelectedElements in their event args. The ignore list m_DynamicElementsToIgnoreForSelect and
 * the saved mouse args let the ignore and reset methods rerun CheckIfHoveringOverDynamicElement
 * straight away. BeginDragging sets the drag state (m_DragElement, m_IsSelectionMovable,
 * m_WasDragged) and updates the selection. HookMouseEventsAndForwardToCover attaches the same
 * Cover_* handlers to other elements, and those handlers branch on the sender.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using Valrotia.DataHubWebView.Controls;


namespace Valrotia.DataHubWebView
{
    public partial class EditCanvas : Canvas, IPage
    {
        /// <summary>
        /// Closes the tooltip first if it is a ToolTip object, then detaches it from the cover. If
        /// the tooltip value is anything else, such as a plain string, the cast gives null and the
        /// value is only detached.
        /// </summary>
        public void ClearDynamicElementToolTip()
        {
            ToolTip toolTip = m_Cover.GetValue(ToolTipService.ToolTipProperty) as ToolTip;

            if (toolTip != null)
            {
                toolTip.IsOpen = false;
            }

            ToolTipService.SetToolTip(m_Cover, null);
        }

        /// <summary>
        /// Adds the current capture candidate to the ignore list at most once, because the Contains
        /// check skips duplicates. It plays the IgnoreHover animation on that element and, if mouse
        /// args were saved, recomputes hovering at once with the updated list.
        /// </summary>
        public void IgnoreCurrentTargetDynamicElementForCapture()
        {
            if ((m_DynamicElementForPossibleCapture != null) && 
                (!m_DynamicElementsToIgnoreForSelect.Contains(m_DynamicElementForPossibleCapture)))
            {
                m_DynamicElementsToIgnoreForSelect.Add(m_DynamicElementForPossibleCapture);

                AnimationHelper.RunAnimation(m_DynamicElementForPossibleCapture, DynamicElementAnimationType.IgnoreHover);

                // we call these explicity instead of waiting for the smoothed mouse move event to do so because
                // otherwise it causes flickering - two events fire first before this one and update the z-order
                // of adorning rects, and then (1/4 second later) it's reset in the smoothed event handler, causing flickering

                if (m_DynamicElementForPossibleCaptureSavedMouseEventArgs != null)
                {
                    CheckIfHoveringOverDynamicElement(GetAllDynamicElements(true, true),
                        m_DynamicElementForPossibleCaptureSavedMouseEventArgs);
                }
            }
        }

        /// <summary>
        /// Returns early with the ignore list untouched when m_SortedChildren is null. Otherwise it
        /// undoes the ignore animations, empties the list, and rechecks hovering only when the
        /// caller passes continueCapture and mouse args were saved.
        /// </summary>
        public void ResetDynamicElementIgnoreListForCapture(bool continueCapture = false)
        {
            if (m_SortedChildren == null)
            {
                return;
            }

            // OfType skips children that are not DynamicElements; elements nested inside
            // containers are reached by the recursion in ResetAnimationsForIgnore.
            ResetAnimationsForIgnore
                (m_SortedChildren.OfType<DynamicElement>());

            m_DynamicElementsToIgnoreForSelect.Clear();

            // we call these explicity instead of waiting for the smoothed mouse move event to do so because otherwise 
            // it causes flickering - two events fire first before this one and update the z-order
            // of adorning rects, and then (1/4 second later) it's reset in the smoothed event handler, causing flickering

            if (continueCapture && (m_DynamicElementForPossibleCaptureSavedMouseEventArgs != null))
            {
                CheckIfHoveringOverDynamicElement(GetAllDynamicElements(true, true),
                    m_DynamicElementForPossibleCaptureSavedMouseEventArgs);
            }
        }

        /// <summary>
        /// Walks the element tree depth first, running ResetIgnoreHover on each element. It
        /// descends only into elements whose EditableObjectConfig marks them as containers. Null
        /// elements and a null sequence are skipped, so leaf elements with no children list are
        /// handled.
        /// </summary>
        public void ResetAnimationsForIgnore(IEnumerable<DynamicElement> elements)
        {
            if (elements == null)
            {
                return;
            }

            foreach (DynamicElement element in elements)
            {
                if (element != null)
                {
                    AnimationHelper.RunAnimation(element, DynamicElementAnimationType.ResetIgnoreHover);

                    if ((element.EditableObjectConfig != null) && element.EditableObjectConfig.IsContainer)
                    {
                        ResetAnimationsForIgnore(element.DynamicElementChildren);
                    }
                }
            }
        }

        /// <summary>
        /// The null check means no event args are allocated when nothing listens. The args carry
        /// the selection collection as it is at the moment of raising.
        /// </summary>
        private void FireSelectionEvent(DynamicElement element)
        {
            if (ElementSelected != null)
            {
                ElementSelected(this,
                    new DynamicElementEventArgs(this, element, m_SelectedElements));
            }
        }

        /// <summary>
        /// Same pattern as selection: the double-clicked element plus the current selection go to
        /// subscribers.
        /// </summary>
        private void FireDoubleClickEvent(DynamicElement element)
        {
            if (ElementDoubleClicked != null)
            {
                ElementDoubleClicked(this,
                    new DynamicElementEventArgs(this, element, m_SelectedElements));
            }
        }

        private void FireWantFocusEvent()
        {
            if (WantsFocus != null)
            {
                WantsFocus(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raised with the modified element and the current selection, so a handler can tell
        /// whether the change touched more than one selected element.
        /// </summary>
        private void FireModifiedEvent(DynamicElement element)
        {
            if (ElementModified != null)
            {
                ElementModified(this,
                    new DynamicElementEventArgs(this, element, m_SelectedElements));
            }
        }

        /// <summary>
        /// Every resize or move raises ElementSized; only a real size change also notifies
        /// embedded controls.
        /// </summary>
        private void FireSizedEvent(DynamicElement element, bool isPositionChangeOnly)
        {
            if (ElementSized != null)
            {
                ElementSized(this,
                    new DynamicElementEventArgs(this, element, m_SelectedElements));
            }

            // notify child controls that might be interested in being resized
            if (!isPositionChangeOnly)
            {
                // Only controls that set NeedsResizeNotification are told. For an element sized
                // 200 by 100, each one receives Size.Empty as the old size and 200x100 as the new
                // size. The element is dereferenced here even when no one subscribes to
                // ElementSized, so it must not be null for a real resize.
                foreach (IControlSizing resizablePluginControl in element.GetAllObjectsThatImplementInterface(typeof(IControlSizing), false))
                {
                    if (resizablePluginControl.NeedsResizeNotification)
                    {
                        resizablePluginControl.ControlResized(true, Size.Empty,
                            new Size(element.Width, element.Height));
                    }
                }
            }
        }

        private void FireNewControlPlacedEvent(Point p)
        {
            if (NewControlPlaced != null)
            {
                NewControlPlaced(this, new MouseCaptureEventArgs(p));
            }
        }

        /// <summary>
        /// Raised with the canvas as sender and the captured point wrapped in
        /// MouseCaptureEventArgs.
        /// </summary>
        private void FireZoomFocalPointCapturedEvent(Point p)
        {
            if (m_ZoomFocalPointCaptured != null)
            {
                m_ZoomFocalPointCaptured(this, new MouseCaptureEventArgs(p));
            }
        }

        /// <summary>
        /// Unlike the other helpers, this passes the captured element itself as the sender and
        /// forwards the original mouse args unchanged.
        /// </summary>
        private void FireTargetDynamicElementCapturedEvent(DynamicElement element, MouseEventArgs e)
        {
            if (m_TargetDynamicElementCaptured != null)
            {
                m_TargetDynamicElementCaptured(element, e);
            }
        }

        private void FireSelectedElementsMovingEvent()
        {
            if (m_SelectedElementsMoving != null)
            {
                m_SelectedElementsMoving(this, new EventArgs());
            }
        }

        private void FireSelectedElementsStartedMovingEvent()
        {
            // Uses null-conditional invoke and the shared EventArgs.Empty instance instead of
            // allocating new args; the three helpers below follow the same form.
            SelectedElementsStartedMoving?.Invoke(this, EventArgs.Empty);
        }

        private void FireSelectedElementsFinishedMovingEvent()
        {
            SelectedElementsFinishedMoving?.Invoke(this, EventArgs.Empty);
        }

        private void FireSelectedElementsStartedResizingEvent()
        {
            SelectedElementsStartedResizing?.Invoke(this, EventArgs.Empty);
        }

        private void FireSelectedElementsFinishedResizingEvent()
        {
            SelectedElementsFinishedResizing?.Invoke(this, EventArgs.Empty);
        }

        public void FireDynamicElementToolTipEvent(DynamicElementToolTipReasons reason)
        {
            // Shortest overload: no element and no text. It delegates to the three-argument form,
            // which in turn throws away the returned text.
            FireDynamicElementToolTipEvent(reason, null, null);
        }

        public void FireDynamicElementToolTipEvent(DynamicElementToolTipReasons reason,
            DynamicElement element, string toolTipText)
        {
            string toolTipTextTemp;
            // The out value is received only to satisfy the full overload and is then discarded.
            FireDynamicElementToolTipEvent(reason, element, toolTipText, out toolTipTextTemp);
        }

        public void FireDynamicElementToolTipEvent(DynamicElementToolTipReasons reason,
            DynamicElement element, string toolTipTextIn, out string toolTipTextOut)
        {
            // The args object is created even with no subscribers, so the out parameter always has
            // a value to read.
            DynamicElementToolTipEventArgs eventArgs =
                new DynamicElementToolTipEventArgs(element, reason, toolTipTextIn);

            if (m_ShowDynamicElementToolTipRequested != null)
            {
                m_ShowDynamicElementToolTipRequested(this, eventArgs);
            }

            // Handlers may change ToolTipText on the shared args, and the value read back here is
            // what the caller gets. With no subscribers, it is whatever ToolTipText held after the
            // args were constructed.
            toolTipTextOut = eventArgs.ToolTipText;
        }

        private void FirePlatformSupportChangedEvent()
        {
            if (m_PlatformSupportChanged != null)
            {
                m_PlatformSupportChanged(this, new EventArgs());
            }
        }

        private void FirePagePropertiesChangedEvent()
        {
            if (m_PagePropertiesChanged != null)
            {
                m_PagePropertiesChanged(this, new EventArgs());
            }
        }

        private void FirePageSizeChangedEvent()
        {
            if (PageSizeChanged != null)
            {
                PageSizeChanged(this, new EventArgs());
            }
        }

        private void FirePageLoadStartedEvent()
        {
            if (m_PageLoadStarted != null)
            {
                m_PageLoadStarted(this, new EventArgs());
            }
        }

        private void FirePageLoadProgressChangedEvent(int progressPercentage)
        {
            if (m_PageLoadProgressChanged != null)
            {
                // The percentage is passed through unchecked, and the user state is always null.
                m_PageLoadProgressChanged(this, new ProgressChangedEventArgs(progressPercentage, null));
            }
        }

        private void FirePageLoadReadyToBindEvent()
        {
            if (m_PageLoadReadyToBind != null)
            {
                m_PageLoadReadyToBind(this, new EventArgs());
            }
        }

        private void FirePageLoadCompleteEvent()
        {
            if (m_PageLoadComplete != null)
            {
                m_PageLoadComplete(this, new EventArgs());
            }
        }

        /// <summary>
        /// Both arguments are optional, so callers can signal a general change and subscribers
        /// receive null for the command name and parameter.
        /// </summary>
        private void FireCommandStateChangedEvent(string commandName = null, Object parameter = null)
        {
            if (m_CommandStateChanged != null)
            {
                m_CommandStateChanged(this, new Controls.CommandEventArgs(commandName, parameter));
            }
        }

        private void FireMousePositionEvent(MouseMoveMode mode, Point relativeToCanvas,
            Point relativeToElement, Size lassoSize, DynamicElement element)
        {
            if (m_MousePositionChanged != null)
            {
                // Bundles the move mode, both coordinate frames, the lasso size and the element
                // into one args object per move.
                m_MousePositionChanged(this, new MousePositionEventArgs(mode, relativeToCanvas,
                    relativeToElement, lassoSize, element));
            }
        }

        public void FireCommandRequestedEvent(
                Controls.CommandRequestedEventArgs e)
        {
            // Public so that code outside the canvas can route command requests through the
            // canvas's single event.
            if (m_CommandRequested != null)
            {
                m_CommandRequested(this, e);
            }
        }

        public void FirePageElementNameChangedEvent(DynamicElement de)
        {
            if (PageElementNameChanged != null)
            {
                // Wraps the renamed element in PageElementEventArgs; the canvas is the sender.
                PageElementNameChanged(this, new PageElementEventArgs(de));
            }
        }

        public void FireBindingExpressionChangedEvent(DynamicElement de, Parameter parameter)
        {
            if (BindingExpressionChanged != null)
            {
                // Pairs the element with the changed parameter so subscribers know which binding
                // changed.
                BindingExpressionChanged(this,
                    new PageElementParameterEventArgs(de, parameter));
            }
        }

        private void BeginLasso(Point p)
        {
            // set location, reset size, and show
            Canvas.SetLeft(m_Lasso, p.X);
            Canvas.SetTop(m_Lasso, p.Y);
            // Zero width and height mean a new lasso covers no area and shows nothing from an
            // earlier lasso until it is resized.
            m_Lasso.Width = 0;
            m_Lasso.Height = 0;
            m_Lasso.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// An element prevents dragging while one of its controls holds the mouse (it is being
        /// operated).
        /// </summary>
        private static bool IsDragPrevented(DynamicElement element)
        {
            return element.IsMouseCaptureWithin;
        }

        /// <summary>
        /// Decides whether the press can drag and then makes sure the clicked element is selected.
        /// Movability is judged on the existing selection if the element is in it, or on the
        /// element alone otherwise, which matches the selection it will replace. For example, if
        /// two top-level elements are selected and one has SizeAndPositionAreLocked, clicking
        /// either leaves the whole selection immovable.
        /// </summary>
        private void BeginDragging(DynamicElement element, Point p)
        {
            // If any element on the page prevents dragging, the selection cannot move, but the
            // clicked element is still selected below.
            bool dragPrevented = GetAllDynamicElements(false, false).Any(IsDragPrevented);

            // further movability rules
            if (m_SelectedElements.Contains(element))
            {
                // if one thing in the selection is locked, they all become immovable
                m_IsSelectionMovable = m_SelectedElements.All(e => e.ParentDynamicElement == null);
                // Each rule is combined with &=, so once any check fails the result stays false.
                // An element with a parent DynamicElement counts as immovable, just like a locked
                // one.
                m_IsSelectionMovable &= m_SelectedElements.All(e => !e.ControlContainer.SizeAndPositionAreLocked);
            }
            else
            {
                m_IsSelectionMovable = (element.ParentDynamicElement == null);
                m_IsSelectionMovable &= !element.ControlContainer.SizeAndPositionAreLocked;
            }

            // A read-only page and a control holding the mouse capture both override every
            // per-element rule.
            m_IsSelectionMovable &= !m_CurrentInterfaceLayout.PageConfig.IsReadOnly;
            m_IsSelectionMovable &= !dragPrevented;

            if (m_IsSelectionMovable)
            {
                // actually set dynamic element and begin drag, hiding handles meanwhile
                m_DragElement = element;
                // Clearing the handle marks this as an element drag rather than a handle resize,
                // and m_WasDragged is reset so earlier movement does not carry over into this
                // press.
                m_DraggingHandle = null;
                m_WasDragged = false;
                HideHandles();

                // hide the selection adorner during move or until mouse goes away
                m_DragElement.SetAdorningRectangle(AdornmentStyle.None);

                // hide tooltip as well
                ClearDynamicElementToolTip();
            }

            // when the clicked-on element is not selected yet, select it alone
            if (!m_SelectedElements.Contains(element))
            {
                // The clicked element replaces the whole selection, and DoSelectionChanged runs
                // only after the collection holds just that element.
                m_SelectedElements.Clear();
                m_SelectedElements.Add(element);

                DoSelectionChanged(element);
            }
        }

        /// <summary>
        /// Attaches or detaches the throttled move forwarding plus the enter, leave and button
        /// handlers, so the element behaves like the cover. Unhooking with a new delegate works
        /// because delegate equality compares target and method. Handlers are removed in the
        /// reverse order of adding.
        /// </summary>
        private void HookMouseEventsAndForwardToCover(UIElement element, bool hook)
        {
            if (hook)
            {
                // throttled OTR mouse move
                m_MouseMoveThrottle.AddElementToThrottle(element);

                // OTR mouse moves, enter/leave, left/right button
                element.MouseEnter += new MouseEventHandler(Cover_MouseEnter);
                element.MouseLeave += new MouseEventHandler(Cover_MouseLeave);
                element.MouseLeftButtonDown += new MouseButtonEventHandler(Cover_MouseLeftButtonDown);
                element.MouseLeftButtonUp += new MouseButtonEventHandler(Cover_MouseLeftButtonUp);
                element.MouseRightButtonDown += new MouseButtonEventHandler(Cover_MouseRightButtonDown);
                element.MouseRightButtonUp += new MouseButtonEventHandler(Cover_MouseRightButtonUp);
            }
            else
            {
                // throttled OTR mouse move
                m_MouseMoveThrottle.RemoveElementFromThrottle(element);

                // OTR mouse moves, enter/leave, left/right button
                element.MouseRightButtonUp -= new MouseButtonEventHandler(Cover_MouseRightButtonUp);
                element.MouseRightButtonDown -= new MouseButtonEventHandler(Cover_MouseRightButtonDown);
                element.MouseLeftButtonUp -= new MouseButtonEventHandler(Cover_MouseLeftButtonUp);
                element.MouseLeftButtonDown -= new MouseButtonEventHandler(Cover_MouseLeftButtonDown);
                element.MouseLeave -= new MouseEventHandler(Cover_MouseLeave);
                element.MouseEnter -= new MouseEventHandler(Cover_MouseEnter);
            }
        }

        /// <summary>
        /// One handler serves the canvas, the cover and dynamic elements. The canvas forwards a
        /// mouse move only in run mode with a custom cursor, the cover forwards one whenever a
        /// custom cursor is set, and an element changes its opacity in run mode.
        /// </summary>
        private void Cover_MouseEnter(object sender, MouseEventArgs e)
        {
            // mouse could enter control and have Cover not know it, so force Cover mouse move event,
            // which will recalc everything as if mouse entered there instead
            // (though in this case it wouldn't really matter since events wouldn't go to teh Cover)
            if (sender == this)
            {
                if (IsRunMode() && (m_CustomCursorType != DrawingSurfaceCursor.None))
                {
                    Cover_MouseMove(sender, e);
                }
            }
            else if (sender == m_Cover)
            {
                // set the cursor
                if (m_CustomCursorType != DrawingSurfaceCursor.None)
                {
                    Cover_MouseMove(sender, e);
                }
            }
            else if (sender is DynamicElement)
            {
                if (IsRunMode())
                {
                    SetOpacityOfDynamicElement(sender as DynamicElement, true);
                }
            }
        }

        private void Cover_MouseLeave(object sender, MouseEventArgs e)
        {
            // The canvas counts only in run mode, while the cover counts in any mode. Either one
            // hides the custom cursor, clears hover adorners and removes the tooltip.
            if (((sender == this) && IsRunMode()) || (sender == m_Cover))
            {
                if ((m_CustomCursorType != DrawingSurfaceCursor.None) &&
                    (m_CustomCursorContainer != null)) // checking for Container helps if mouse suddenly
                {
                    // leaves browser, thus orphaning the Cover
                    m_CustomCursorContainer.Visibility = Visibility.Collapsed; 
                }

                ClearHoverEffects();

                ClearDynamicElementToolTip();
            }
            else if (sender is DynamicElement)
            {
                // beware: a 'leave' event may have already appeared on a parent control
                // before a child element (or even control) ever got a 'enter' event
                if (IsRunMode())
                {
                    // Restores the element's normal opacity in run mode, mirroring the true call
                    // made on enter.
                    SetOpacityOfDynamicElement(sender as DynamicElement, false);
                }
            }
        }

        /// <summary>
        /// Resets only adorners tagged as Hover, so selection adorners survive. The is check guards
        /// the unboxing cast, which would throw on a null or non-AdornmentStyle Tag.
        /// </summary>
        public void ClearHoverEffects()
        {
            foreach (DynamicElement element in GetAllDynamicElements(true, false))
            {
                if ((element.AdorningRectangle != null) && (element.AdorningRectangle.Tag is AdornmentStyle))
                {
                    if ((AdornmentStyle)element.AdorningRectangle.Tag == AdornmentStyle.Hover)
                    {
                        element.SetAdorningRectangle(AdornmentStyle.None);
                    }
                }
            }
        }
    }
}
