#define TRACE
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView
{
    public partial class EditCanvas : Canvas, IPage
    {

        #region Canvas Grab Capture

        /// <summary>
        /// Captures the zoom focal point and notifies the listeners.
        /// </summary>
        /// <param name="p"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CaptureZoomFocalPoint(Point p)
        {
            // The capture flag is set only for the length of the event, so listeners see it as
            // active while they run and it is always cleared afterwards, unless a listener throws.
            CaptureZoomFocalPoint(true);
            FireZoomFocalPointCapturedEvent(p);
            CaptureZoomFocalPoint(false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CaptureTargetDynamicElement(bool capture)
        {
            if (m_DynamicElementForPossibleCapture != null)
            {
                // Any highlight on the previous candidate is cleared before the reference is
                // dropped, whether capture is starting or stopping.
                m_DynamicElementForPossibleCapture.SetAdorningRectangle(AdornmentStyle.None);
            }
            m_DynamicElementForPossibleCapture = null;
            // reset filter in case we've called the function to start a capture
            ResetDynamicElementIgnoreListForCapture(capture);
            m_IsCapturingTargetDynamicElement = capture;
            // The cursor shows the capture state: a cross while capturing and an arrow otherwise.
            SetCursor(m_IsCapturingTargetDynamicElement ? DrawingSurfaceCursor.ParameterPicker : DrawingSurfaceCursor.None);
        }

        #endregion

        #region Snap

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsSnapToGrid()
        {
            return m_SnapToGrid;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ToggleSnap()
        {
            ToggleSnap(!m_SnapToGrid);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ToggleSnap(bool snapOn)
        {
            m_SnapToGrid = snapOn;
        }

        #endregion

        #region Nudge

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void NudgeElement(DynamicElement element, int dx, int dy)
        {
            // Zero deltas skip the setter, so an axis that has never been set keeps its NaN
            // instead of being written back.
            if (dx != 0) Canvas.SetLeft(element, Canvas.GetLeft(element) + dx);
            if (dy != 0) Canvas.SetTop(element, Canvas.GetTop(element) + dy);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Nudge(int dx, int dy)
        {
            if (m_SelectedElements.Count > 0)
            {
                // A selection that cannot be moved ignores the nudge without reporting anything.
                if (m_IsSelectionMovable)
                {
                    foreach (DynamicElement element in m_SelectedElements)
                    {
                        NudgeElement(element, dx, dy);
                    }                    
                    // A single sized event is raised for the whole nudge, reported as a
                    // position-only change on the first selected element.
                    DoSizeChanged(m_SelectedElements.First(), true);
                }
            }
        }

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DoSelectionChanged(DynamicElement element)
        {
            PlaceGrabHandles(true);
            SetElementAdorningIcons(null);
            FireWantFocusEvent();
            FireSelectionEvent(element);
            ResetDynamicElementIgnoreListForCapture();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DoSizeChanged(DynamicElement element, bool isPositionChangeOnly = false)
        {
            PlaceGrabHandles();
            FireSizedEvent(element, isPositionChangeOnly);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RefreshGrabHandles(DynamicElement element = null)
        {
            // A null element means refresh unconditionally; otherwise only a change to a selected
            // element moves the handles.
            if (element == null || m_SelectedElements.Contains(element))
            {
                PlaceGrabHandles(true);
                SetElementAdorningIcons(null);
            }
        }

        #region IPage - Edit canvas specific observers

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsRunMode()
        {
            // Run mode is decided by whichever handler is subscribed. With no subscriber the
            // canvas counts as being in run mode.
            if (m_IsRunModeRequested != null)
            {
                IsRunModeEventArgs e = new IsRunModeEventArgs();
                m_IsRunModeRequested(this, e);
                return e.IsRunMode;
            }
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClipToWindowSize(bool limitToWindow)
        {
            if (limitToWindow)
            {
                // Clipping is only applied when Width and Height are explicit. With NaN sizes, any
                // clip that was already set stays as it is.
                if (!double.IsNaN(this.Width) && !double.IsNaN(this.Height))
                {
                    RectangleGeometry clippingRect = new RectangleGeometry();
                    clippingRect.Rect = new Rect(0, 0, this.Width, this.Height);
                    this.Clip = clippingRect;
                }
            }
            else
            {
                this.Clip = null;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RunModeChanged()
        {
            bool isRunMode = IsRunMode();

            ClearDynamicElementToolTip();      

            // Selection handling is refreshed first so the grab handles and icons reflect the new
            // mode before the cover and clip change.
            if (m_SelectedElements != null && m_SelectedElements.Count > 0)
                DoSelectionChanged(m_SelectedElements.First());
            else
                DoSelectionChanged(null);

            if (isRunMode)
            {
                // In run mode the cover stops taking hits, so input reaches the controls beneath
                // it.
                this.m_Cover.IsHitTestVisible = false;

                HideHandles();

                // The cover's layout is updated right away after the handles are hidden, before
                // clipping is applied.
                this.m_Cover.UpdateLayout();

                ClipToWindowSize(true);
            }
            else
            {
                this.m_Cover.IsHitTestVisible = true;

                ClipToWindowSize(false);
            }

            ApplyBanners();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetCoverRunModeHitTestVisible()
        {
            // always make the cover hit test visible in run mode, since we can select anything in run mode.
            if (IsRunMode())
                this.m_Cover.IsHitTestVisible = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetCoverRunModeHitTestVisible()
        {
            // Outside run mode the cover takes hits so elements can be picked for editing; in run
            // mode this undoes SetCoverRunModeHitTestVisible.
            this.m_Cover.IsHitTestVisible = !IsRunMode();
        }

        #endregion

        #region Container Control Support 

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OptionsChanged()
        {
            // now when hide DataHub outline or handles changes the icon will update.
            SetElementAdorningIcons(null);
        }

        /// <summary>
        /// Create a group container from one or more selected elements.
        /// </summary>
        /// <remarks>
        /// This method assumes that you have already selected one or more DynamicElements. It uses the default container control
        /// to create a new container using these elements.
        /// </remarks>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSelectedElementsToNewGroup()
        {
            AddSelectedElementsToContainer(null);
        }

        /// <summary>
        /// Create a group container from one or more selected elements.
        /// </summary>
        /// <remarks>
        /// This method assume that you have already selected one or more DynamicElements and create
        /// a container based on that selection. You can specify the container and the type of container
        /// to create.
        /// </remarks>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSelectedElementsToContainer(DynamicElement container, string containerControlId = "Valrotia:GroupContainer:1")
        {
            // A given container's own ControlID overrides the id that was passed in.
            if (container != null && container.EditableObjectConfig != null)
            {
                containerControlId = container.EditableObjectConfig.ControlID;
            }

            container = AddElementsToControlContainer(m_SelectedElements, container, containerControlId);

            UpdateElementLists();

            // After grouping, the selection holds only the new container, or nothing when grouping
            // failed.
            m_SelectedElements.Clear();
            if (container != null)
            {
                m_SelectedElements.Add(container);
            }
            DoSelectionChanged(container);
        }

        /// <summary>
        /// Removes the element from the specified container.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RemoveElementFromItsContainer(DynamicElement element, bool preserveScalingAndAlignment)
        {
            if (element != null && element.ParentDynamicElement != null)
            {
                RemoveElementsFromControlContainer(new Collection<DynamicElement> { element }, element.ParentDynamicElement, preserveScalingAndAlignment);
                UpdateElementLists();
                // The current selection must hold at least one element, since First() throws on an
                // empty list.
                DoSelectionChanged(this.m_SelectedElements.First());
            }
        }

        /// <summary>
        /// Ungroups a currently selected element. 
        /// </summary>
        /// <remarks>
        /// The ability to ungroup a single selected element just means that the first element of the selection list will be ungrouped. This is just
        /// a shortcut for removing all the children.
        /// </remarks>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UngroupSelectedElement(bool preserveScalingAndAlignment)
        {
            // This runs at most once. A selection of exactly one element is ungrouped and the
            // method returns; any other count, including zero, falls through to the error.
            while (m_SelectedElements.Count == 1)
            {
                DynamicElement group = m_SelectedElements.First();
                if (group == null || group.EditableObjectConfig == null || !group.EditableObjectConfig.IsContainer
                    || !(group.GetInterface(typeof(IControlContainer), false, false) is IControlContainer))
                {
                    Valrotia.DataHubWebView.Diagnostics.Trace.TraceError("Only a container element can be ungrouped.", true);
                    return;
                }
                {
                    // The child list is copied before removal so that it can become the new
                    // selection after the group is disposed.
                    var children = group.DynamicElementChildren.ToList();
                    RemoveElementsFromControlContainer(children, group, preserveScalingAndAlignment);

                    // The group is detached from the canvas only after its children have been
                    // moved back onto it, so they are never left without a parent.
                    RemoveChildElement(group);
                    DisposeElement(group);
                    this.m_SelectedElements.Clear();
                    if (children != null)
                    {
                        foreach (var child in children)
                        {
                            this.m_SelectedElements.Add(child);
                        }
                    }

                    UpdateElementLists();
                    // If the group had no children the selection is now empty and null is reported.
                    DoSelectionChanged(this.m_SelectedElements.FirstOrDefault());
                    return;
                }
            }
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceError("Only a single element can be ungrouped at a time.", true);
            return;
        }

        /// <summary>
        /// Adds the specified elements to the ElementContainer (creates one if needed).
        /// </summary>
        /// <remarks>
        /// When no container is given, one is created from the specified container control id.
        /// </remarks>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DynamicElement AddElementsToControlContainer(ICollection<DynamicElement> elements, DynamicElement containerDE,
            string containerControlId = "Valrotia:GroupContainer:1")
        {
            // An empty or null collection creates no container and returns null.
            if (elements == null || elements.Count == 0)
            {
                return null;
            }

            // If we weren't given a parent, make one to put these elements in. otherwise, it has to be the controlId that is desired.
            if (containerDE == null || containerDE.EditableObjectConfig == null || string.IsNullOrEmpty(containerDE.EditableObjectConfig.ControlID))
            {
                // With no usable container given, a new one is sized to the bounding box of the
                // elements. For example, elements at (10,20) sized 30x40 and at (50,5) sized 20x10
                // give a container at (10,5) sized 60x55.
                double minLeft = elements.Min(DynamicElement => Canvas.GetLeft(DynamicElement));
                double minTop = elements.Min(DynamicElement => Canvas.GetTop(DynamicElement));
                double w = elements.Max(DynamicElement => Canvas.GetLeft(DynamicElement) + DynamicElement.Width) - minLeft;
                double h = elements.Max(DynamicElement => Canvas.GetTop(DynamicElement) + DynamicElement.Height) - minTop;
                // The new container takes the Z index of the first element in the collection, not
                // of the lowest or highest one.
                int z = Canvas.GetZIndex(elements.First());

                // Get the preferred type and add it to where we've specified.
                containerDE = InternalAdd(null, DynamicElement.LookupCachedElement(containerControlId).Copy(false, false), minLeft, minTop, z, w, h, false, true);
                containerDE.InitializedFromPrototype = true;
            }

            // Ensure that the target container is a group of some sort.
            if (!containerDE.EditableObjectConfig.IsContainer)
            {
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceError(
                    string.Format("Container control is required for grouping. '{0}' is not a container.", containerDE.EditableObjectConfig.ControlName), true);
                return null;
            }

            // Add the elements to the container while we determine relative placements.
            int i = 0;
            // Children are added in ascending Z order and renumbered 0, 1, 2 and so on, which
            // keeps their stacking order inside the container while compacting the indices.
            foreach (DynamicElement element in elements.OrderBy(DynamicElement => Canvas.GetZIndex(DynamicElement)))
            {
                // First, take the old child away from all parents. This means we have to remove it from it's container,
                // set its parent references, update its corresponding EditableObjectConfig objects.
                RemoveChildElement(element);

                // Update position to be relative to the containerDE's position and scale.
                Canvas.SetLeft(element, Canvas.GetLeft(element) - Canvas.GetLeft(containerDE));
                Canvas.SetTop(element, Canvas.GetTop(element) - Canvas.GetTop(containerDE));
                Canvas.SetZIndex(element, i++);
                // Don't need to adjust scale, all elements are the default scale of 1 at the time they're grouped.

                // Update the config parameters to make sure that things are in place when the eoc is serialized later.
                if (element.EditableObjectConfig != null)
                {
                    element.EditableObjectConfig.X = Canvas.GetLeft(element);
                    element.EditableObjectConfig.Y = Canvas.GetTop(element);
                    element.EditableObjectConfig.Z = Canvas.GetZIndex(element);
                }

                // Update the DynamicElement references to reflect the new containment hierarchy.
                element.ParentDynamicElement = containerDE;
                element.ParentContainerIndex = 0;         // should always be zero since it's a control that a config will create, not something from the DataHub.
                containerDE.DynamicElementChildren.Add(element);

                // Add the child to the parent's configuration children.
                containerDE.EditableObjectConfig.Children.Add(element.EditableObjectConfig);
            }
            // If one of our elements is locked, we're all locked.
            containerDE.EditableObjectConfig.IsLocked = elements.Any(j => j.EditableObjectConfig.IsLocked);

            return containerDE;
        }

        /// <summary>
        /// Removes the specified elements from the container and places them back on the canvas.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RemoveElementsFromControlContainer(ICollection<DynamicElement> elements, DynamicElement containerDE,
            bool preserveScalingAndAlignment)
        {
            if (elements == null || elements.Count == 0 || containerDE == null)
            {
                return;
            }

            // Ensure all elements are the children of the container to be ungrouped.
            if (elements.Any(i => i.ParentDynamicElement != containerDE))
            {
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceWarning("Unable to remove elements. All elements must be directly inside the same parent container.", true);
                return;
            }

            var containerControl = containerDE.GetInterface(typeof(IControlContainer), false, false) as IControlContainer;
            if (containerDE.EditableObjectConfig == null || !containerDE.EditableObjectConfig.IsContainer || containerControl == null)
            {
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceError(
                    string.Format("Element '{0}' is not a container even though it seems to contain the specified elements.", containerDE.UniqueName), true);
                return;
            }

            // Containers that report they cannot keep scaling and alignment on ungroup always fall
            // back to plain repositioning, whatever the caller asked for.
            if (!containerControl.CanPreserveScalingAndAlignmentOnUngroup)
                preserveScalingAndAlignment = false;

            // if we are preserving the scaling and alignment of our grouped elements, then get the 
            // transform that was applied to them after first grouping.
            Transform transform = CopyTransform(containerControl.GetTransform(true));

            // Ungroup all elements. They all belong in the containerDE, so we can just remove them all.
            foreach (var element in new Collection<DynamicElement>(elements.ToList()))
            {
                // This is where we have to do all the work on the DynamicElementChildren, DynamicElement.Parent, and EditableObjectConfig collections.
                containerDE.DynamicElementChildren.Remove(element);
                element.ParentDynamicElement = null;
                containerDE.EditableObjectConfig.Children.Remove(element.EditableObjectConfig);

                if (preserveScalingAndAlignment && transform != null)
                {
                    Point topLeft;
                    bool tryTopLeft = transform.TryTransform(new Point(Canvas.GetLeft(element), Canvas.GetTop(element)), out topLeft);
                    Point bottomRight;

                    bool tryBottomRight = transform.TryTransform(new Point(Canvas.GetLeft(element) + element.Width, Canvas.GetTop(element) + element.Height), out bottomRight);
                    if (tryTopLeft && tryBottomRight)
                    {
                        Size originalSize = new Size(element.Width, element.Height);
                        // Canvas already manages the neceessary left and top coordinates, so update those.
                        Canvas.SetLeft(element, topLeft.X + Canvas.GetLeft(containerDE));
                        Canvas.SetTop(element, topLeft.Y + Canvas.GetTop(containerDE));
                        // and also update teh actual render size which will respect any scaling and rotation that
                        // was applied to the containing element, without removing that containing element.
                        element.Width = bottomRight.X - topLeft.X;
                        element.Height = bottomRight.Y - topLeft.Y;
                        Size newSize = new Size(element.Width, element.Height);
                        // We have to resize all elements to their new size as well.
                        foreach (IControlSizing sizingControl in element.GetAllObjectsThatImplementInterface(typeof(IControlSizing), false))
                        {
                            if (sizingControl.NeedsResizeNotification)
                            {
                                // I use the ControlResized event here as per docs because I want Left and Top changes to not require a notification.
                                sizingControl.ControlResized(true, originalSize, newSize);
                            }
                        }

                    }
                    else
                    {
                        Valrotia.DataHubWebView.Diagnostics.Trace.TraceError(
                            string.Format("Failed to apply transformations to all grouped controls (based on {0}).", transform.GetType().Name), true);
                        Canvas.SetLeft(element, Canvas.GetLeft(element) + Canvas.GetLeft(containerDE));
                        Canvas.SetTop(element, Canvas.GetTop(element) + Canvas.GetTop(containerDE));
                    }
                }
                else
                {
                    Canvas.SetLeft(element, Canvas.GetLeft(element) + Canvas.GetLeft(containerDE));
                    Canvas.SetTop(element, Canvas.GetTop(element) + Canvas.GetTop(containerDE));
                    // Don't need to adjust scale, all elements are the default scale of 1 at the time they're grouped.
                }
                // Every ungrouped child takes the container's Z index, so children stay at the
                // group's depth on the canvas but tie with each other; their order among
                // themselves then depends on the order in which they are added back.
                Canvas.SetZIndex(element, Canvas.GetZIndex(containerDE));

                this.AddChildElement(element);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Transform CopyTransform(Transform original)
        {
            if (original is TransformGroup)
            {
                // WPF has no CompositeTransform; a composite transform is a TransformGroup of
                // scale, skew, rotate and translate (Valrotia.Helper.CompositeTransformExtensions).
                return (original as TransformGroup).Clone();
            }
            else
            {
                Valrotia.DataHubWebView.Diagnostics.Trace.TraceError("Only CompositeTransforms are currently supported for ContainerControls.", true);
                return null;
            }
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Select(DynamicElement de)
        {
            // Selecting replaces the whole selection with this single element. A null argument is
            // added as it is.
            m_SelectedElements.Clear();
            m_SelectedElements.Add(de);
            DoSelectionChanged(de);
        }
    }
}
