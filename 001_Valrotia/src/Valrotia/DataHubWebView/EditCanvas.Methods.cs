/*
 * Handles mouse input, selection, lasso, grid settings and deletion for the editing canvas. A
 * left-button release on the cover is resolved in a fixed order: zoom focal point capture, then
 * target element capture, then run mode, then new-control placement, and only then drag or lasso
 * completion. A right-button press cancels any drag and selects the topmost element under the
 * pointer. Every grid setter rebuilds the grid lines straight away. Deletion removes elements
 * depth first, disposes those that are disposable, and then rebinds expressions on the remaining
 * elements that referred to the removed names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using Valrotia.DataHubWebView.Controls.Helpers;

namespace Valrotia.DataHubWebView
{
    public partial class EditCanvas : Canvas, Controls.IPage
    {
        #region Event Handlers

        /// <summary>
        /// Two clicks count as a double click when the second comes within 300 ms of the first and
        /// within 4 units of it on both axes. A first click, or one that comes too late, records
        /// its time and position and returns false. Otherwise the flag is reset, so a third click
        /// starts a new pair. Example: a click at (10,10) followed 200 ms later by one at (13,12)
        /// gives true, but a second click at (15,10) gives false because 5 is not below 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsMouseLeftButtonDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TimeSpan timeDifference = DateTime.Now - m_MouseLeftButtonDoubleClickLastClickTime;

            if (!m_MouseLeftButtonDoubleClickFirstClickDone || timeDifference.TotalMilliseconds > 300)
            {
                m_MouseLeftButtonDoubleClickFirstClickDone = true;
                m_MouseLeftButtonDoubleClickLastClickTime = DateTime.Now;
                m_MouseLeftButtonDoubleClickLastClickPoint = e.GetPosition(sender as UIElement);
                return false;
            }

            m_MouseLeftButtonDoubleClickFirstClickDone = false;
            Point clickedPoint = e.GetPosition(sender as UIElement);

            return Math.Abs(m_MouseLeftButtonDoubleClickLastClickPoint.X - clickedPoint.X) < 4
                && Math.Abs(m_MouseLeftButtonDoubleClickLastClickPoint.Y - clickedPoint.Y) < 4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cover_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Grab handles are re-enabled on every left-button release, including in run mode and
            // in the capture modes that return early below.
            m_GrabHandlesEnabled = true;

            if (IsCapturingZoomFocalPoint())
            {
                Point focalPoint = e.GetPosition(this);
                FireZoomFocalPointCapturedEvent(focalPoint);
                CaptureZoomFocalPoint(false);
                e.Handled = true;
                return;
            }

            // The element recorded for possible capture is reported, its adorning icons are
            // cleared, and the capture mode is ended before the mouse capture is released.
            if (IsCapturingTargetDynamicElement())
            {
                FireTargetDynamicElementCapturedEvent(m_DynamicElementForPossibleCapture, e);
                SetElementAdorningIcons(null, false);
                CaptureTargetDynamicElement(false);
                m_Cover.ReleaseMouseCapture();
                e.Handled = true;
                return;
            }

            // In run mode, nothing after this point runs, so no placement, drag or lasso handling
            // happens.
            if (IsRunMode())
                return;

            if (IsCapturingNewControlPlacementPoint())
            {
                Point mousePosition = e.GetPosition(this);
                // Both coordinates are replaced with the custom cursor container's canvas
                // position, so the new control lands where the cursor visual is drawn rather than
                // at the raw mouse point.
                mousePosition.X = Canvas.GetLeft(m_CustomCursorContainer);
                mousePosition.Y = Canvas.GetTop(m_CustomCursorContainer);
                FireNewControlPlacedEvent(mousePosition);
                CaptureNewControlPlacementPoint(false);
                e.Handled = true;
                return;
            }

            m_Cover.ReleaseMouseCapture();

            // With no element being dragged, the release can only end a visible lasso.
            if (m_DragElement == null)
            {
                if (m_Lasso.Visibility == Visibility.Visible)
                {
                    FinishLasso();
                    e.Handled = true;
                }
                return;
            }

            // A click without movement on an element that is not already the only selected one
            // replaces the selection with that element. A drag, or a click on the sole selected
            // element, keeps the selection and only repositions the grab handles.
            if (!m_WasDragged && !(m_SelectedElements.Count == 1 && m_SelectedElements.First() == m_DragElement))
            {
                m_SelectedElements.Clear();
                m_SelectedElements.Add(m_DragElement);
                DoSelectionChanged(m_DragElement);
            }
            else
            {
                PlaceGrabHandles(true);
            }

            // The finished-moving event is raised only when the pointer actually moved the
            // selection.
            if (m_WasDragged)
            {
                FireSelectedElementsFinishedMovingEvent();
            }

            m_DragElement = null;
            e.Handled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDragging()
        {
            return m_DragElement != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cover_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The event is marked handled before the run-mode check, so right clicks never pass
            // through the canvas, even in run mode.
            e.Handled = true;

            if (IsRunMode())
                return;

            m_Cover.ReleaseMouseCapture();
            m_DragElement = null;

            // The sorted child list is built on demand if it does not exist yet.
            if (this.m_SortedChildren == null)
                SortChildren();

            FireWantFocusEvent();

            Point point = e.GetPosition(this);
            DynamicElement hitDynamicElement = GetHitDynamicElement(GetAllDynamicElements(true, true), point, true);
            // The selection is replaced only when the hit element is unselected and the point lies
            // outside the bounding rectangle of the current selection. Right-clicking inside a
            // multi-selection therefore keeps the whole selection.
            if (hitDynamicElement != null && !m_SelectedElements.Contains(hitDynamicElement) && !GetBoundsOfElements(m_SelectedElements).Contains(point))
            {
                m_SelectedElements.Clear();
                m_SelectedElements.Add(hitDynamicElement);
                DoSelectionChanged(hitDynamicElement);
            }
        }

        /// <summary>
        /// Returns the first element, in the order supplied, whose rectangle in edit canvas
        /// coordinates contains the point and which a visual-tree hit test at that point also
        /// reports. Ignored elements are never returned themselves. If an ignored element is a
        /// container that allows child selection, its children are searched instead, highest ZIndex
        /// first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DynamicElement GetHitDynamicElement(IEnumerable<DynamicElement> elements, Point p, bool honorIgnoredElements = true)
        {
            if (elements == null)
                return null;

            foreach (DynamicElement element in elements)
            {
                if (honorIgnoredElements && m_DynamicElementsToIgnoreForSelect.Contains(element))
                {
                    Controls.IControlContainer container = element.GetInterface(typeof(Controls.IControlContainer), false, false) as Controls.IControlContainer;
                    if (element.EditableObjectConfig != null && element.EditableObjectConfig.IsContainer && element.DynamicElementChildren.Count > 0 && container != null && container.CanSelectChild)
                    {
                        DynamicElement childHit = GetHitDynamicElement(element.DynamicElementChildren.OrderByDescending(x => Canvas.GetZIndex(x)), p, honorIgnoredElements);
                        if (childHit != null)
                            return childHit;
                    }

                    continue;
                }

                // Both corners are built from the canvas Left/Top attached values plus
                // Width/Height and then mapped into edit canvas coordinates.
                Point topLeft = element.GetPointRelativeToEditCanvas(new Point(Canvas.GetLeft(element), Canvas.GetTop(element)), true);
                Point bottomRight = element.GetPointRelativeToEditCanvas(new Point(Canvas.GetLeft(element) + element.Width, Canvas.GetTop(element) + element.Height), true);

                if (new Rect(topLeft, bottomRight).Contains(p))
                {
                    // position of this canvas within the application
                    var screenPoint = this.TransformToVisual(AppHelper.GetApplication() as UIElement).Transform(new Point(0, 0));
                    // The point is passed through this canvas's render transform and then offset
                    // by the canvas origin within the application, giving host coordinates for the
                    // hit test.
                    var relativePoint = this.RenderTransform.Transform(p);
                    // adjust for the actual screen position of the canvas
                    var pointToUse = new Point(relativePoint.X + screenPoint.X, relativePoint.Y + screenPoint.Y);

                    var intersectingElements = this.FindElementsInHostCoordinates(pointToUse);
                    // The rectangle test alone is coarse. This second check requires the element
                    // to actually appear among the visuals at that host point.
                    if (intersectingElements.Contains(element))
                    {
                        return element;
                    }
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cover_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearSelection()
        {
            m_SelectedElements.Clear();
            DoSelectionChanged(null);
        }

        /// <summary>
        /// Only hit-test-visible direct children that lie wholly inside the lasso are added, and
        /// they are added to the existing selection without clearing it. Example: a lasso at (0,0)
        /// measuring 100×100 selects an element at (10,10) of size 50×50, whose corners are (10,10)
        /// and (60,60), but not one of size 95×95, whose far corner (105,105) falls outside.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FinishLasso()
        {
            Rect lassoRect = new Rect(Canvas.GetLeft(this.m_Lasso), Canvas.GetTop(this.m_Lasso), this.m_Lasso.Width, this.m_Lasso.Height);

            this.m_Lasso.Visibility = Visibility.Collapsed;

            Point p1 = new Point();
            Point p2 = new Point();

            foreach (DynamicElement dynamicElement in this.Children.OfType<DynamicElement>())
            {
                if (!dynamicElement.IsHitTestVisible)
                    continue;

                p1.X = Canvas.GetLeft(dynamicElement);
                p1.Y = Canvas.GetTop(dynamicElement);
                p2.X = p1.X + dynamicElement.Width;
                p2.Y = p1.Y + dynamicElement.Height;

                if (lassoRect.Contains(p1) && lassoRect.Contains(p2))
                    m_SelectedElements.Add(dynamicElement);
            }

            // Selection-changed is raised only if the selection is non-empty, using its first
            // element.
            if (m_SelectedElements.Count > 0)
                DoSelectionChanged(m_SelectedElements.First());
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The overlays take the declared Width/Height of the canvas, not the rendered size,
            // and the grid is rebuilt to match.
            this.m_Cover.Width = this.Width;
            this.m_Cover.Height = this.Height;
            this.m_GridContainer.Width = this.Width;
            this.m_GridContainer.Height = this.Height;
            this.m_AdorningCanvas.Width = this.Width;
            this.m_AdorningCanvas.Height = this.Height;

            if (this.m_AdorningCanvasBackgroundImage != null)
            {
                this.m_AdorningCanvasBackgroundImage.Width = this.m_AdorningCanvas.Width;
                this.m_AdorningCanvasBackgroundImage.Height = this.m_AdorningCanvas.Height;
            }

            m_ConnectionFailureNotificationCanvas.Width = this.Width;
            m_ConnectionFailureNotificationCanvas.Height = this.Height;

            CreateGridLines();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToggleGrid()
        {
            // Any visibility other than Collapsed is treated as shown, so this call hides the
            // grid.
            DisplayGrid(m_GridContainer.Visibility == Visibility.Collapsed);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisplayGrid(bool displayed)
        {
            m_GridContainer.Visibility = displayed ? Visibility.Visible : Visibility.Collapsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsGridDisplayed()
        {
            return m_GridContainer.Visibility == Visibility.Visible;
        }

        #region Grid Lines
        public bool DrawGridlinesAsDots
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_DrawGridlinesAsDots;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Changing the dot style redraws the grid at once.
                m_DrawGridlinesAsDots = value;
                CreateGridLines();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetGridSize(int value)
        {
            // The value is not validated, and the grid is rebuilt even if the size is unchanged.
            this.m_GridSize = value;
            CreateGridLines();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetGridSize()
        {
            return m_GridSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetGridLineColor(System.Windows.Media.Color value)
        {
            m_GridLineColor = value;
            CreateGridLines();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Color GetGridLineColor()
        {
            return m_GridLineColor;
        }
        #endregion Grid Lines

        #region Target control

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTargetControl(EditableObjectConfig editableObjectConfig)
        {
            // The configuration is only stored here. No other code in this file reads it.
            m_TargetControl = editableObjectConfig;
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisposeElement(DependencyObject obj)
        {
            // Elements that are not IDisposable are left as they are.
            if (obj is IDisposable)
                (obj as IDisposable).Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteSelectedElements()
        {
            DeleteElements(m_SelectedElements, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteAllElements()
        {
            // Only children whose runtime type is exactly DynamicElement are dropped. Every other
            // child, including a subclass of DynamicElement, is snapshotted here and re-added
            // after the clear.
            IEnumerable<UIElement> childrenToCopy = new List<UIElement>(this.Children.Cast<UIElement>().Where(et => !et.GetType().Equals(typeof(DynamicElement))));
            IList<DynamicElement> allElements = GetAllDynamicElements(false, false);

            // Each element is unregistered by name, announced through ElementDeleted with the
            // selection as it was before clearing, and disposed. Removal itself happens through
            // the single Children.Clear below.
            foreach (DynamicElement element in allElements)
            {
                UnregisterDynamicElementName(element);

                if (ElementDeleted != null)
                    this.ElementDeleted(this, new DynamicElementEventArgs(this, element, m_SelectedElements));

                DisposeElement(element);
            }

            m_SelectedElements.Clear();
            UpdateElementLists();
            DoSelectionChanged(null);
            this.Children.Clear();

            // Re-adding the snapshot restores the non-element children in their original relative
            // order.
            foreach (UIElement element in childrenToCopy)
            {
                this.Children.Add(element);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteElements(IEnumerable<DynamicElement> elements, bool updateElementLists = true)
        {
            // Names are captured before anything is removed so the rebinding pass at the end can
            // still find references to them.
            IList<string> childNames = elements.Select(e => e.Name).ToList();

            Collection<DynamicElement> childrenToRemove = new Collection<DynamicElement>();

            // The input is copied first. DeleteSelectedElements passes the selection itself, and
            // removing items from it while enumerating it would break the loop.
            foreach (DynamicElement dynamicElement in elements)
            {
                childrenToRemove.Add(dynamicElement);
            }

            foreach (DynamicElement dynamicElement1 in childrenToRemove)
            {
                // Children are deleted first, depth first, with list updates suppressed so that
                // only the outermost call refreshes the lists and the selection.
                if (dynamicElement1.DynamicElementChildren.Count > 0)
                    this.DeleteElements(dynamicElement1.DynamicElementChildren, false);

                this.RemoveChildElement(dynamicElement1);
                this.m_SelectedElements.Remove(dynamicElement1);
                this.DisposeElement(dynamicElement1);
            }

            if (updateElementLists)
            {
                this.UpdateElementLists();
                // After deletion, the selection changes to whatever selected element is left, or
                // to null.
                DoSelectionChanged((m_SelectedElements.Count > 0) ? m_SelectedElements.First() : null);
            }

            foreach (DynamicElement dynamicElement1 in GetAllDynamicElements(false, false))
            {
                // Every remaining element rebinds the simple binding expressions that named any
                // deleted element.
                if (dynamicElement1.EditableObjectConfig != null)
                    dynamicElement1.EditableObjectConfig.RebindSimpleBindingExpressionsThatReferToElements(childNames, false);
            }
        }
    }
}
