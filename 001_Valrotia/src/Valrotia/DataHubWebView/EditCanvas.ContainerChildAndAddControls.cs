/*
 * Handles how the EditCanvas reacts to container controls, and adds new controls to the page. The
 * static dependency-property callbacks walk up the visual tree from the sender to find the hosting
 * DynamicElement and the EditCanvas. They do nothing while
 * m_ProgressIndicator_IsPageCurrentlyLoading is set, and otherwise flash, select or remove the
 * container's named child, or refresh editor state. AddControl and AddControls create elements
 * through InternalAdd, resync the element lists with UpdateElementLists and make the new elements
 * the selection. ResetPageLoadProgressCounters sets the loading flag that gates all of those
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Runtime.CompilerServices;

using Scripting.SSharp.Runtime;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals;
using Valrotia.Helper;
using System.Linq.Expressions;

using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView
{
    public partial class EditCanvas : Canvas, IPage
    {
        #region Local Events and Members

        // If someone selects a child page element of a container, we need to update any read_only information
        // for the various container-related parameters.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ContainerSelectedChildName_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Both casts must succeed: IControlContainer supplies the child name and flags, and
            // UIElement is needed for the visual-tree lookups.
            var container = sender as IControlContainer;
            UIElement senderAsUiElement = sender as UIElement;
            if (container == null || senderAsUiElement == null)
                return;

            EditCanvas editCanvas;
            // The nearest DynamicElement ancestor is the element hosting this container, and its
            // DynamicElementChildren are searched by UniqueName.
            DynamicElement de = senderAsUiElement.FindVisualParent(typeof(DynamicElement)) as DynamicElement;
            // Only react when the page is not currently loading
            if (de != null
                && (editCanvas = senderAsUiElement.FindVisualParent(typeof(EditCanvas)) as EditCanvas) != null
                && editCanvas.m_ProgressIndicator_IsPageCurrentlyLoading == false)
            {
                // A null or empty name flashes nothing, but the property editors below are still
                // refreshed so they can turn read-only.
                if (!String.IsNullOrEmpty(container.SelectedChildName))
                {
                    // FirstOrDefault means an unknown name flashes nothing, and if two children
                    // share the name only the first flashes.
                    var childDe = de.DynamicElementChildren.FirstOrDefault(c => c.UniqueName == container.SelectedChildName);
                    if (childDe != null)
                        childDe.SetAdorningRectangle(AdornmentStyle.Flash);
                }

                SetContainerRelatedPropertyEditorsReadOnlyForSelectedChildName(de);
            }

        }

        /// <summary>
        /// Reacts to the SelectSelectedChild request by making the named child the single selected
        /// element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ContainerSelectedChildName_SelectRequested(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var container = sender as IControlContainer;
            UIElement senderAsUiElement = sender as UIElement;
            if (container == null || senderAsUiElement == null)
                return;

            EditCanvas editCanvas;

            DynamicElement de = senderAsUiElement.FindVisualParent(typeof(DynamicElement)) as DynamicElement;
            if (de != null
                && (editCanvas = senderAsUiElement.FindVisualParent(typeof(EditCanvas)) as EditCanvas) != null
                && !editCanvas.m_ProgressIndicator_IsPageCurrentlyLoading)
            {
                // Only a true value acts, so when this handler resets the flag to false further
                // down, nothing more is done here.
                if (e.NewValue is bool && (bool)e.NewValue)
                {
                    if (container.CanSelectChild
                        && !String.IsNullOrEmpty(container.SelectedChildName))
                    {
                        var childDe = de.DynamicElementChildren.FirstOrDefault(c => c.UniqueName == container.SelectedChildName);
                        if (childDe != null)
                        {
                            // The whole selection is replaced, so the child becomes the only
                            // selected element before the selection change is raised.
                            editCanvas.m_SelectedElements.Clear();
                            editCanvas.m_SelectedElements.Add(childDe);
                            editCanvas.DoSelectionChanged(childDe);
                        }
                    }
                    // The name and the flag are cleared whether or not a child was found or
                    // selection was allowed, so each request is used only once.
                    container.SelectedChildName = null;
                    container.SelectSelectedChild = false;
                }
            }
        }

        /// <summary>
        /// Follows the same request pattern as the select handler, but removes the named child from
        /// its container.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ContainerSelectedChildName_RemoveRequested(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var container = sender as IControlContainer;
            UIElement senderAsUiElement = sender as UIElement;
            if (container == null || senderAsUiElement == null)
                return;

            EditCanvas editCanvas;

            DynamicElement containerDe = senderAsUiElement.FindVisualParent(typeof(DynamicElement)) as DynamicElement;
            if (containerDe != null
                && (editCanvas = senderAsUiElement.FindVisualParent(typeof(EditCanvas)) as EditCanvas) != null
                && !editCanvas.m_ProgressIndicator_IsPageCurrentlyLoading)
            {
                if (e.NewValue is bool && (bool)e.NewValue)
                {
                    if (container.CanSelectChild
                        && !String.IsNullOrEmpty(container.SelectedChildName))
                    {
                        DynamicElement ce = containerDe.DynamicElementChildren.FirstOrDefault(c => c.UniqueName == container.SelectedChildName);
                        if (ce != null)
                        {
                            // Despite its name, childDe is the parent element of the found child,
                            // and removal permission is checked against that parent.
                            var childDe = ce.ParentDynamicElement;
                            if (childDe != null)
                            {
                                // Removal goes ahead if any IControlContainer inside that parent
                                // reports CanRemoveChild; otherwise only a warning is traced and
                                // the child stays.
                                if (childDe.GetAllObjectsThatImplementInterface(typeof(IControlContainer), false).Any(o => ((IControlContainer)o).CanRemoveChild))
                                    editCanvas.RemoveElementFromItsContainer(ce, true);
                                else
                                    Trace.TraceWarning(string.Format("You are not allowed to remove child controls from {0}.", childDe.PageElementName), true);
                            }
                        }

                    }
                    // The reset happens on every true request, even when nothing was removed.
                    container.SelectedChildName = null;
                    container.RemoveSelectedChild = false;
                }
            }
        }

        /// <summary>
        /// Keeps the SelectChild and RemoveChild property editors read-only unless the matching
        /// capability is on and a child name is set. For example, CanSelectChild true with
        /// SelectedChildName "" gives IsReadOnly true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetContainerRelatedPropertyEditorsReadOnlyForSelectedChildName(DynamicElement de)
        {
            // Acts only on elements whose config is flagged IsContainer and that also expose
            // IControlContainer.
            IControlContainer container = de.GetInterface(typeof(IControlContainer), false, false) as IControlContainer;
            if (de.EditableObjectConfig != null && de.EditableObjectConfig.IsContainer && container != null)
            {
                Parameter p = de.EditableObjectConfig.GetParameter("SelectChild");
                // If the parameter or its editor is missing, that editor is skipped without any
                // error.
                PropertyEditor pe = (p != null) ? PropertyEditorHelper.GetPropertyEditor(p, PropertyEditorPurposes.Value) : null;
                
                if (pe != null)
                    pe.IsReadOnly = !container.CanSelectChild || string.IsNullOrEmpty(container.SelectedChildName);

                p = de.EditableObjectConfig.GetParameter("RemoveChild");
                pe = (p != null) ? PropertyEditorHelper.GetPropertyEditor(p, PropertyEditorPurposes.Value) : null;
                if (pe != null)
                    pe.IsReadOnly = !container.CanRemoveChild || string.IsNullOrEmpty(container.SelectedChildName);
            }
            
        }

        /// <summary>
        /// Reruns the mouse hover animation on the DynamicElement hosting the container, depending on whether
        /// that element is ignored for selection, and then updates the container-related property editors.
        /// </summary>
        /// <param name="sender">The container control.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RerunMouseHoverAnimationsForControlContainer(DependencyObject sender)
        {
            var container = sender as IControlContainer;
            UIElement senderAsUiElement = sender as UIElement;
            if (container != null && senderAsUiElement != null )
            {
                EditCanvas editCanvas = senderAsUiElement.FindVisualParent(typeof(EditCanvas)) as EditCanvas;
                if( editCanvas != null)
                {
                    if (!editCanvas.m_ProgressIndicator_IsPageCurrentlyLoading)
                    {
                        DynamicElement de = senderAsUiElement.FindVisualParent(typeof(DynamicElement)) as DynamicElement;
                        if (de != null )
                        {
                            // The animation follows the element's current membership in the
                            // ignore-for-select set: members get IgnoreHover and all others get
                            // ResetIgnoreHover.
                            if (editCanvas.m_DynamicElementsToIgnoreForSelect.Contains(de) )
                                AnimationHelper.RunAnimation(de, DynamicElementAnimationType.IgnoreHover);
                            else
                                AnimationHelper.RunAnimation(de, DynamicElementAnimationType.ResetIgnoreHover);

                            // The read-only state is refreshed after the hover animation, just as
                            // in the name-changed handler.
                            SetContainerRelatedPropertyEditorsReadOnlyForSelectedChildName(de);
                        }
                    }
                }
                
            }

        }

        /// <summary>
        /// When the lock flag changes, it refreshes the grab handles, the adorning icons and the
        /// command states for the hosting element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ElementSizeAndPositionAreLocked_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            EditCanvas editCanvas = sender.FindVisualParent(typeof(EditCanvas)) as EditCanvas;
            if (editCanvas != null)
            {
                if( !editCanvas.m_ProgressIndicator_IsPageCurrentlyLoading)
                {
                    // The host is taken as the sender's direct Parent, not found by searching the
                    // visual tree, and standalone elements are skipped.
                    DynamicElement de = (sender as DHControlContainer).Parent as DynamicElement;
                    if( de != null &&
                        !de.IsStandalone )
                    {
                        editCanvas.PlaceGrabHandles(true);
                        editCanvas.SetElementAdorningIcons(new List<DynamicElement>() { de }, false);
                        editCanvas.FireCommandStateChangedEvent(null, null);
                    }
                }
            }
        }

        #endregion Local Events and Members

        #region Control Page Editing - EditCanvas

        /// <summary>
        /// Adds one control with InternalAdd, non-standalone and with container support, using the
        /// optional de when it is given, and makes that control the sole selection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DynamicElement AddControl(EditableObjectConfig ec, double x, double y, int z, double w, double h, DynamicElement de = null)
        {
            de = InternalAdd(de, ec, x, y, z, w, h, false, true);
            de.InitializedFromPrototype = true;
            // Keep the DynamicElements to Ignore for Select collection in sync with the Dynamic Elements
            UpdateElementLists();

            m_SelectedElements.Clear();
            m_SelectedElements.Add(de);
            DoSelectionChanged(de);
            return de;
        }

        /// <summary>
        /// Adds multiple controls at once to the page.
        /// </summary>
        /// <param name="eclist">the list of controls</param>
        /// <param name="xoff">x addition/displacement</param>
        /// <param name="yoff">y addition/displacement</param>
        /// <param name="z">z-order of first control, next is z+1 etc</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<DynamicElement> AddControls(Collection<EditableObjectConfig> eclist, double xoff, double yoff, int z)
        {
            // The selection is rebuilt from scratch, holding only the controls added by this call.
            m_SelectedElements.Clear();

            ICollection<DynamicElement> des = new Collection<DynamicElement>();
            // Holds an entry only when InternalAdd gave an element a UniqueName that differs from
            // the name carried by the copied config.
            IDictionary<DynamicElement, string> adjustBindings = new Dictionary<DynamicElement, string>(); // track controls that might need adjusting for earlier paste
            foreach (EditableObjectConfig ec in eclist)
            {
                // This name is read before InternalAdd, so the comparison below uses the element
                // name recorded in the copied config.
                string duplicateOfDecName = ec.HostingDynamicElementName;

                // Each config keeps its own position shifted by the offsets, and z goes up by one
                // per control. For example, z=10 with three configs gives 10, 11 and 12, and
                // ec.X=100 with xoff=20 gives 120.
                DynamicElement de = InternalAdd(null, ec, ec.X + xoff, ec.Y + yoff, z++, ec.Width, ec.Height, false, true);
                des.Add(de);
                if (duplicateOfDecName != de.UniqueName) // there was no naming conflict, so nothing to adjust
                    adjustBindings.Add(de, duplicateOfDecName);

                // Children of a container are added to the same des and adjustBindings
                // collections, so their renames are also reflected in the bindings.
                SetContainerChildConfigs(de, de.EditableObjectConfig, des, adjustBindings);

                m_SelectedElements.Add(de);

                // Parameters are bound as each element is added, before any binding expressions
                // are rewritten.
                de.EditableObjectConfig.BindParameters(false, false);  // bind parameters

            }

            UpdateElementLists();

            // adjust all binding expressions that might reference pasted controls that have a changed name
            foreach (DynamicElement de in adjustBindings.Keys)
                ChangeParameterBindingExpressionsToUseNewElementName(des, adjustBindings[de], de.UniqueName);

            // The lists are updated a second time, after the bindings have been rewritten.
            UpdateElementLists();

            // The selection change is raised with the first pasted element; with an empty eclist
            // no event is raised.
            if (m_SelectedElements.Count > 0)
                DoSelectionChanged(m_SelectedElements.First());

            return des.ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DynamicElement CreateStandaloneControl(EditableObjectConfig ec, double x, double y, double w, double h)
        {
            DynamicElement de = null;

            // Uses the config's own Z and does not touch the selection or the element lists.
            de = InternalAdd(null, ec, x, y, ec.Z, w, h, true, false /* N.B. Standalone controls don't support Containers */);
            return de;
        }

        /// <summary>
        /// Resets the page load progress counters which are managed here by the EditCanvas.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetPageLoadProgressCounters(bool isEmptyPage)
        {
            // For a page with content, the loading flag is set so that the container callbacks
            // stay idle; for an empty page it is cleared at once.
            m_ProgressIndicator_TotalNumberOfControls = 0;
            m_ProgressIndicator_IsPageCurrentlyLoading = !isEmptyPage;
            m_ProgressIndicator_NumberOfControlsLoaded = 0;            
        }
        #endregion Control Page Editing - EditCanvas
    }
}
