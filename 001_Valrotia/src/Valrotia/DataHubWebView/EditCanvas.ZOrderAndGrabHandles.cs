/*
 * Builds flattened lists of an edit canvas's dynamic elements and changes their stacking order
 * through Canvas z-indexes. It also creates, places and colours the eight grab handles drawn
 * around the current selection. Each z-order method calls SortChildren before it reads any z-index
 * and calls UpdateElementLists after it writes them. The relative moves (BringForward,
 * SendBackward, BringInFrontOf, SendBehind) use two calls to BringToFront or SendToBack, and the
 * second call places a group of neighbours on the far side of the moved elements. PlaceGrabHandles
 * reads m_SelectedElements and sets m_IsSelectionMovable and m_IsSelectionResizable, which decide
 * the handle brushes and cursors.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml.Linq;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals;
using Scripting.SSharp.Runtime;
using System.Collections.Generic;



namespace Valrotia.DataHubWebView
{
    public partial class EditCanvas : System.Windows.Controls.Canvas, IPage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IList<DynamicElement> CreateListOfAllDynamicElements(BannerPosition bannerPosition = BannerPosition.None, bool includeContainerChildren = true)
        {
            // Top-level elements come first, and all descendants are appended after them by the
            // overload below.
            List<DynamicElement> top_de = new List<DynamicElement>();

            // BannerPosition is tested as flags, so Top|Left collects both banners in the order
            // Top, Bottom, Left, Right. Banners that are null are skipped, and None means the main
            // sorted children instead of any banner.
            if (bannerPosition == BannerPosition.None) {
                if (m_SortedChildren != null) {
                    top_de.AddRange(m_SortedChildren.OfType<DynamicElement>());
                }
            } else {
                if ((bannerPosition & BannerPosition.Top) == BannerPosition.Top && m_BannerTop != null) {
                    top_de.AddRange(m_BannerTop.Children.OfType<DynamicElement>());
                }
                if ((bannerPosition & BannerPosition.Bottom) == BannerPosition.Bottom  && m_BannerBottom != null) {
                    top_de.AddRange(m_BannerBottom.Children.OfType<DynamicElement>());
                }
                if ((bannerPosition & BannerPosition.Left) == BannerPosition.Left  && m_BannerLeft != null) {
                    top_de.AddRange(m_BannerLeft.Children.OfType<DynamicElement>());
                }
                if ((bannerPosition & BannerPosition.Right) == BannerPosition.Right  && m_BannerRight != null) {
                    top_de.AddRange(m_BannerRight.Children.OfType<DynamicElement>());
                }
            }

            return this.CreateListOfAllDynamicElements(top_de, includeContainerChildren);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IList<DynamicElement> CreateListOfAllDynamicElements(List<DynamicElement> elements, bool includeContainerChildren = true)
        {
            // The caller's list is extended in place and returned, so the caller gets back the
            // same list it passed in. Each child collection is copied with ToList before
            // recursing, so the element's own children collection is never modified. The recursion
            // keeps the default includeContainerChildren of true, so every nesting level is
            // flattened.
            if (includeContainerChildren) {
                List<DynamicElement> child_de = new List<DynamicElement>();
                foreach (var de in elements) {
                    if (de.DynamicElementChildren != null) {
                        child_de.AddRange(CreateListOfAllDynamicElements(de.DynamicElementChildren.ToList()));
                    }
                }
                elements.AddRange(child_de);
            }
            return elements;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BringToFront(IEnumerable<DynamicElement> elements)
        {
            SortChildren();

            //Z-index 0 is in the middle of the stack, not the top. The top is the biggest number.
            var zIndex = ZINDEX_ChildTop;
            // Walking from the highest current z-index downward keeps the elements' relative
            // order. For example, elements at 5, 2 and -1 receive ZINDEX_ChildTop,
            // ZINDEX_ChildTop-1 and ZINDEX_ChildTop-2.
            foreach (var e in elements.OrderByDescending((de) => Canvas.GetZIndex(de))) {
                Canvas.SetZIndex(e, zIndex--);
            }

            this.UpdateElementLists();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendToBack(IEnumerable<DynamicElement> elements)
        {
            SortChildren();

            //Z-index 0 is in the middle of the stack, not the top. Negative numbers are on the bottom.
            var zIndex = -1;
            // The element with the highest current z-index gets -1, and the rest follow at -2, -3
            // and so on, so their relative order is preserved below zero. Given z-indexes 4 and 1,
            // the results are -1 and -2.
            foreach (var e in elements.OrderByDescending((de) => Canvas.GetZIndex(de))) {
                Canvas.SetZIndex(e, zIndex--);
            }

            this.UpdateElementLists();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SendToBack(DynamicElement element)
        {
            SendToBack(new List<DynamicElement>() { element });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BringForward(IEnumerable<DynamicElement> elements)
        {
            // If one or more of the element to bring forward are already in front, we do not want to lower them back down behind
            // the others. Therefore, we need to break them out of the normal layering process.
            this.SortChildren();

            // Max throws on an empty sequence, so callers must pass at least one element.
            var highestZIndexAmongElements = elements.Max((el) => Canvas.GetZIndex(el));

            var allOtherElements = this.GetAllDynamicElements(true, false).Where((el) => Canvas.GetZIndex(el) > highestZIndexAmongElements).ToList();

            // If nothing sits above the selection, it is already frontmost and its z-indexes are
            // left as they are.
            if (allOtherElements.Count() > 0) {
                // This is the nearest element directly above the selection, which the selection
                // should end up in front of. Everything strictly above that neighbour is kept
                // above the selection. For example, with the selection at 3 and others at 4, 6 and
                // 7, the neighbour is 4 and the kept group is 6 and 7.
                var lowestZIndexAboveElements = allOtherElements.Min((el) => Canvas.GetZIndex(el));
                var alreadyOnTopElements = allOtherElements.Where((el) => Canvas.GetZIndex(el) > lowestZIndexAboveElements).ToList();

                // The order of these calls matters: the selection is brought to the front first,
                // and then the kept group has its z-indexes reassigned from ZINDEX_ChildTop
                // downward.
                this.BringToFront(elements);
                this.BringToFront(alreadyOnTopElements);
            }

            this.UpdateElementLists();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendBackward(IEnumerable<DynamicElement> elements)
        {
            this.SortChildren();

            // Mirror of BringForward: Min throws on an empty sequence, and a selection with
            // nothing below it is left untouched.
            var lowestZIndexAmongElements = elements.Min((el) => Canvas.GetZIndex(el));

            var allOtherElements = this.GetAllDynamicElements(true, false).Where((el) => Canvas.GetZIndex(el) < lowestZIndexAmongElements).ToList();

            if (allOtherElements.Count() > 0) {
                // This is the nearest element directly below the selection. Only the elements
                // strictly below it are sent back a second time, so that neighbour is the one that
                // ends up behind the selection.
                var highestZIndexBelowElements = allOtherElements.Max((el) => Canvas.GetZIndex(el));
                var alreadyOnBottomElements = allOtherElements.Where((el) => Canvas.GetZIndex(el) < highestZIndexBelowElements).ToList();

                this.SendToBack(elements);
                this.SendToBack(alreadyOnBottomElements);
            }

            this.UpdateElementLists();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BringInFrontOf(IEnumerable<DynamicElement> elements, DynamicElement targetElement)
        {
            // A null or empty selection, or a missing target, leaves the z-order unchanged.
            if (elements != null && elements.Count() > 0 && targetElement != null)
            {
                SortChildren();
                int targetZIndex = Canvas.GetZIndex(targetElement);
                // Only elements strictly above the target are collected, so the target itself and
                // any element that shares its z-index are not moved. The selection is pushed to
                // the front, and then this group is pushed to the front after it, which leaves the
                // selection just over the target.
                var allOtherElements = GetAllDynamicElements(true, false).Where((el) => !elements.Contains(el) && Canvas.GetZIndex(el) > targetZIndex).ToList();
                BringToFront(elements);
                BringToFront(allOtherElements);

                UpdateElementLists();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendBehind(IEnumerable<DynamicElement> elements, DynamicElement targetElement)
        {
            if (elements != null && elements.Count() > 0 && targetElement != null)
            {
                SortChildren();
                int targetZIndex = Canvas.GetZIndex(targetElement);
                // Mirror of BringInFrontOf: the selection is sent to the back first, and then
                // elements strictly below the target are sent back after it.
                var allOtherElements = GetAllDynamicElements(true, false).Where((el) => !elements.Contains(el) && Canvas.GetZIndex(el) < targetZIndex).ToList();
                SendToBack(elements);
                SendToBack(allOtherElements);

                UpdateElementLists();
            }
        }

        /// <summary>
        /// Generates eight tiny Rectanges on this canvas which will serve as our resize/move grab-handles.
        /// </summary>
        /// <returns>array of Shape objects.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private System.Windows.Shapes.Shape[] CreateGrabHandles()
        {
            // The array is created as Rectangle[] but typed as Shape[]. Storing Rectangle
            // instances in it is valid under array covariance.
            System.Windows.Shapes.Shape[] array = new System.Windows.Shapes.Rectangle[8];

            for (int i = 0; i < array.Length; ++i) {
                Shape resizer = new Rectangle();
                resizer.Fill = new SolidColorBrush(Colors.Red);
                // The handle size here must match the space used in PlaceGrabHandles, which
                // offsets each handle by this same width.
                resizer.Width = this.UseLargeGrabHandles ? 24 : 8;
                resizer.Height = resizer.Width;
                resizer.MouseLeftButtonDown += new MouseButtonEventHandler(Handle_MouseLeftButtonDown);
                resizer.MouseLeftButtonUp += new MouseButtonEventHandler(Handle_MouseLeftButtonUp);
                resizer.MouseRightButtonDown += new MouseButtonEventHandler(Handle_MouseRightButtonDown);
                resizer.MouseMove += new MouseEventHandler(Handle_MouseMove);
                // Handles are created hidden inside m_Cover at (0,0). PlaceGrabHandles moves them
                // into position, and its brush step replaces this red fill.
                resizer.Visibility = Visibility.Collapsed;
                this.m_Cover.Children.Add(resizer);
                resizer.SetValue(Canvas.TopProperty, 0.0);
                resizer.SetValue(Canvas.LeftProperty, 0.0);
                // Each handle's index from 0 to 7 is stored in Tag, and this index is shared by
                // all four mouse handlers.
                resizer.Tag = i;
                array[i] = resizer;
            }

            return array;
        }

        /// <summary>
        /// Calculate where all eight (8) grab handles should all go and then move them into place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlaceGrabHandles(bool setBrushes = false)
        {
            // In run mode, or while grab handles are disabled, the handles are left exactly as
            // they are.
            if (!this.m_GrabHandlesEnabled || this.IsRunMode()) {
                return;
            } else if (this.m_SelectedElements == null || this.m_SelectedElements.Count == 0) {
                this.HideHandles();
                return;
            }

            if (this.m_DragElement != null) {
                // Holding Control during a drag hides the handles and the drag element's
                // adornment.
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) {
                    this.HideHandles();
                    this.m_DragElement.SetAdorningRectangle(AdornmentStyle.None);
                    return;
                }
            }

            // A ClientScriptWorker is judged by its parent element. If any selected element falls
            // under a container that always allows design-mode interaction, the handles are
            // hidden. A single selection then gets only a selected adornment rectangle.
            if (this.m_SelectedElements.Any((de) => this.ShouldGrabHandlesOnChildrenBeHidden(de is ClientScriptWorker ? de.ParentDynamicElement : de))) {
                this.HideHandles();

                if (this.m_SelectedElements.Count == 1)
                {
                    m_SelectedElements.First().SetAdorningRectangle(AdornmentStyle.Selected);
                }
                return;
            }

            Rect bounds = this.GetBoundsOfElements(this.m_SelectedElements);

            // When the bounds are empty, a warning is traced and the handles stay where they were.
            // The method still goes on to the brush step when setBrushes is true.
            if (bounds == Rect.Empty) {
                Trace.TraceWarning("Grab handle placement Rect is null or empty", true);
            } else {
                int space = this.UseLargeGrabHandles ? 24 : 8;

                // Each handle sits one pixel outside the bounds and is centred on its edge. For
                // example, with Left=100, Top=50, Width=200, Height=80 and space=8: TL is at
                // (91,41), T at (196,41), R at (301,86) and BR at (301,131).
                this.MoveHandle(GrabHandle.GRAB_TL, bounds.Left - space - 1, bounds.Top - space - 1);
                this.MoveHandle(GrabHandle.GRAB_T, bounds.Left + (bounds.Width - space) / 2, bounds.Top - space - 1);
                this.MoveHandle(GrabHandle.GRAB_TR, bounds.Right + 1, bounds.Top - space - 1);
                this.MoveHandle(GrabHandle.GRAB_R, bounds.Right + 1, bounds.Top + (bounds.Height - space) / 2);
                this.MoveHandle(GrabHandle.GRAB_BR, bounds.Right + 1, bounds.Bottom + 1);
                this.MoveHandle(GrabHandle.GRAB_B, bounds.Left + (bounds.Width - space) / 2, bounds.Bottom + 1);
                this.MoveHandle(GrabHandle.GRAB_BL, bounds.Left - space - 1, bounds.Bottom + 1);
                this.MoveHandle(GrabHandle.GRAB_L, bounds.Left - space - 1, bounds.Top + (bounds.Height - space) / 2);
            }

            if (!setBrushes)
            {
                return;
            }

            // A read-only page config disables both moving and resizing, whatever is selected.
            if (m_CurrentInterfaceLayout.PageConfig.IsReadOnly)
            {
                m_IsSelectionMovable = false;
                m_IsSelectionResizable = false;
            }
            else
            {
                m_IsSelectionMovable = true;
                m_IsSelectionResizable = true;

                if (m_SelectedElements.Any((de) => de is IWire))
                {
                    m_IsSelectionResizable = false;
                }

                // A mixed selection stays movable only if all its elements are top-level controls
                // or all share the first element's parent.
                bool allTopLevelControls = m_SelectedElements.All((de) => de.IsControl()) && m_SelectedElements.All((de) => de.ParentDynamicElement == null);
                bool allShareParent = m_SelectedElements.All((de) => de.ParentDynamicElement == this.m_SelectedElements.First().ParentDynamicElement);

                if (!allTopLevelControls && !allShareParent)
                {
                    m_IsSelectionMovable = false;
                    m_IsSelectionResizable = false;
                }

                if (m_SelectedElements.Any((de) => de is ClientScriptWorker || !de.IsControl()))
                {
                    m_IsSelectionMovable = false;
                    m_IsSelectionResizable = false;
                }

                // Any element that is not an IControlBase, and whose DynamicElementChildren is not
                // an IControlClassProperty, disables both flags. Any element that is an
                // IScriptIntellisense does the same.
                if (m_SelectedElements.Any((de) => (!(de is IControlBase) && !(((DynamicElement)de).DynamicElementChildren is IControlClassProperty)) || de is IScriptIntellisense))
                {
                    m_IsSelectionMovable = false;
                    m_IsSelectionResizable = false;
                }

                // A selection that cannot be moved is never shown as resizable.
                if (!m_IsSelectionMovable)
                {
                    m_IsSelectionResizable = false;
                }
            }

            Brush fill;
            Brush stroke;

            // The three brush pairs show the three states: resizable, movable only, or locked. The
            // locked state uses the resizable colours swapped.
            if (this.m_IsSelectionResizable) {
                stroke = (Brush)Application.Current.Resources["ThemeNeutralVeryLightBrush"];
                fill = (Brush)Application.Current.Resources["ThemeNeutralVeryDarkBrush"];
            } else if (this.m_IsSelectionMovable) {
                stroke = (Brush)Application.Current.Resources["ThemeNeutralMediumBrush"];
                fill = (Brush)Application.Current.Resources["ThemeNeutralDarkBrush"];
            } else {
                stroke = (Brush)Application.Current.Resources["ThemeNeutralVeryDarkBrush"];
                fill = (Brush)Application.Current.Resources["ThemeNeutralVeryLightBrush"];
            }

            foreach (Shape shape in this.m_GrabHandles) {
                shape.Fill = fill;
                shape.Stroke = stroke;
            }

            // The cursors are updated only when setBrushes is true, which is also the only path
            // that recomputes the two flags.
            SetGrabHandleCursors(m_IsSelectionResizable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShouldGrabHandlesOnChildrenBeHidden(DynamicElement parentDE)
        {
            // The method climbs to the root ancestor before testing anything, so the answer is the
            // same for every element under one root. A null element yields false.
            if (parentDE == null) {
                return false;
            } else if (parentDE.ParentDynamicElement != null) {
                return ShouldGrabHandlesOnChildrenBeHidden(parentDE.ParentDynamicElement);
            } else {
                return parentDE.GetAllObjectsThatImplementInterface(typeof(IControlContainer), false).Any((de) => de is IAlwaysAllowDesignModeInteraction);
            }
        }

        /// <summary>
        /// For the occasion that we have more than one element selected, this method is used to aggregate
        /// the Location and Size of all the selected elements into one rectangle from which we can
        /// draw our resizing grab handles.
        /// </summary>
        /// <param name="elements">The elements to get the bounds of</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Rect GetBoundsOfElements(ICollection<DynamicElement> elements)
        {
            // An empty collection returns Rect.Empty, which PlaceGrabHandles checks for.
            Rect bounds = Rect.Empty;
            Rect nextBounds = new Rect();
            bool first = true;

            foreach (DynamicElement item in elements) {
                // Both corners are converted into edit-canvas coordinates, so nested elements are
                // measured in the same space as the handles on m_Cover.
                Point tl = item.GetPointRelativeToEditCanvas(new Point(Canvas.GetLeft(item), Canvas.GetTop(item)), true);
                Point br = item.GetPointRelativeToEditCanvas(new Point(Canvas.GetLeft(item) + item.Width, Canvas.GetTop(item) + item.Height), true);

                nextBounds.X = tl.X;
                nextBounds.Y = tl.Y;
                // Rect's Width and Height setters reject negative values, so the converted
                // bottom-right corner must not lie left of or above the top-left corner.
                nextBounds.Width = br.X - tl.X;
                nextBounds.Height = br.Y - tl.Y;

                // The first element's rectangle seeds the result, and each later one is merged
                // with Union. Two elements at (0,0,10,10) and (20,5,10,10) give (0,0,30,15).
                if (first) {
                    bounds = new Rect(nextBounds.X, nextBounds.Y, nextBounds.Width, nextBounds.Height);
                } else {
                    bounds.Union(nextBounds);
                }

                first = false;
            }

            return bounds;
        }

    }
}
