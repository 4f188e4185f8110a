/*
 * Responds to dynamic elements finishing their load, tracks page-load progress and, once every
 * element has reported, runs the page-wide steps in order: bind, rebind, notify initialization,
 * then signal completion. Binding expressions and page scripts are updated after an element is
 * renamed, and elements that depend on a renamed or changed element are rebound. The selected
 * elements can be aligned against their shared bounding box and moved through the z-order.
 * SortChildren renumbers element z-indexes into a dense sequence on top of fixed layers. Most
 * operations walk the list from GetAllDynamicElements(false, false) or the shared
 * m_SelectedElements selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Controls.Primitives;
using Valrotia.DataHubWebView.Literals;
using System.Windows.Browser;
using System.Runtime.CompilerServices;

using Scripting.SSharp.Runtime;
using System.Linq.Expressions;

using Literals = Valrotia.DataHubWebView.Literals;
using System.Text.RegularExpressions;
using Valrotia.DataHubWebView.Controls;
using System.Windows.Controls.DataVisualization.Charting;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The top level user control starting point for adding dynamic content 
    /// as well as an operations center and an panel for placing and organizing other controls.
    /// </summary>
    public partial class EditCanvas : Canvas, IPage
    {
        /// <summary>
        /// Runs once per element load event. While the page is loading, it counts progress and only
        /// does the page-wide work on the event that brings the remaining count to zero. Otherwise,
        /// the element was added after the page load, and it is initialized on its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Control_LoadCompleteEvent(object sender, LoadCompleteEventArgs e)
        {
            // Only DynamicElement senders are handled; any other sender throws instead of being
            // ignored.
            DynamicElement deSender = sender as DynamicElement;
            if (deSender == null) throw new Exception("sender should be a DynamicElement, but is not!");

            if (deSender.ControlContainer != null)
            {
                // Watches the container's SizeAndPositionAreLocked property through the property
                // editor helper, so changes to it can be picked up.
                PropertyEditorHelper.RegisterForNotification("SizeAndPositionAreLocked", (DependencyObject)deSender.ControlContainer);
            }

            // Nested container controls are told they may now load their own children, because
            // their host element has finished loading.
            foreach (var control in deSender.GetAllObjectsThatImplementInterface(typeof(IControlContainer), false))
            {
                ((IControlContainer)control).ReadyToLoadChildren();
            }

            if (m_ProgressIndicator_IsPageCurrentlyLoading)
            {
                // The total is counted lazily on the first event of a load. It stays fixed after
                // that, so elements added later in the same load are not counted.
                if (m_ProgressIndicator_TotalNumberOfControls == 0)
                {
                    m_ProgressIndicator_TotalNumberOfControls = GetAllDynamicElements(false, false).Count;
                }
                // An event with no Data stands for every element that has a control so far; all of
                // those are added to the loaded count at once.
                if (e.Data != null)
                {
                    m_ProgressIndicator_NumberOfControlsLoaded++;
                }
                else
                {
                    var controlsThusFar = GetAllDynamicElements(false, false).Where(de => de.ControlContainer != null).ToList();
                    m_ProgressIndicator_NumberOfControlsLoaded += controlsThusFar.Count();
                }
                // Example: with 8 elements in total and 2 loaded, remaining is 6 and percentLoaded
                // = 100 * (8 - 6) / 8 = 25. Integer division truncates, so 1 of 3 gives 33.
                int numberOfControlsRemainingToLoad = m_ProgressIndicator_TotalNumberOfControls - m_ProgressIndicator_NumberOfControlsLoaded;
                int percentLoaded = 100 * (m_ProgressIndicator_TotalNumberOfControls - numberOfControlsRemainingToLoad) / m_ProgressIndicator_TotalNumberOfControls;
                FirePageLoadProgressChangedEvent(percentLoaded);
                // While any elements are still outstanding, only progress is reported, and the
                // finishing steps wait for a later event.
                if (numberOfControlsRemainingToLoad > 0)
                {
                    return;
                }

                // The flag is cleared before the finishing steps, so any load events they raise
                // take the per-element branch instead of counting progress again.
                m_ProgressIndicator_IsPageCurrentlyLoading = false;

                // Ready-to-bind fires first, so listeners can prepare before every element's
                // binding expressions are rebound. Initialization is then reported only after
                // bindings are in place, and the complete event fires last.
                FirePageLoadReadyToBindEvent();
                RebindAllControls();
                NotifyAllControlsInitializationComplete();
                FirePageLoadCompleteEvent();

                // The load ends with an empty selection. DoSelectionChanged(null) reports this,
                // and the element lists are refreshed to include every loaded element.
                m_SelectedElements.Clear();
                DoSelectionChanged(null);
                UpdateElementLists();
            }
            else
            {
                // Notify all IControlInitialization implementors of this element 
                // that the instance has been fully loaded (and the settings have been initialized) 
                // but not part of the initial loading routine, since InitializedFromPrototype == false 
                foreach (IControlInitialization control in deSender.GetAllObjectsThatImplementInterface(typeof(IControlInitialization), false))
                {
                    // Passes the element's InitializedFromPrototype value on, so implementors can
                    // tell a prototype-based setup from a fresh one.
                    control.InitializationComplete(deSender.InitializedFromPrototype);
                }

                if (deSender.ControlContainer != null)
                {
                    deSender.ControlContainer.OnControlInitialized();
                }
                // Marking the element here keeps NotifyAllControlsInitializationComplete from
                // notifying it a second time.
                deSender.IntializationCompleteHasBeenNotified = true;

                // Standalone elements skip the element-list refresh and grab-handle placement done
                // for elements placed on this canvas.
                if (!deSender.IsStandalone)
                {
                    UpdateElementLists();
                    PlaceGrabHandles(true);
                }
            }
        }

        /// <summary>
        /// Public entry point for rebinding. For now, it only rebinds the simple binding
        /// expressions of every element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RebindAllControls()
        {
            RebindAllSimpleBindingExpressions();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RebindAllSimpleBindingExpressions()
        {
            // Elements without an EditableObjectConfig have no binding expressions and are
            // skipped.
            foreach (DynamicElement control in GetAllDynamicElements(false, false).Where(de => de.EditableObjectConfig != null))
            {
                control.EditableObjectConfig.RebindSimpleBindingExpressionsThatReferToElements(null, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyAllControlsInitializationComplete()
        {
            // Only elements not yet notified are visited, so elements already initialized one by
            // one are not notified again. ControlContainer is checked for null before it is
            // notified.
            foreach (DynamicElement control in GetAllDynamicElements(false, false).Where(de => de.IntializationCompleteHasBeenNotified == false))
            {
                // Notify all IControlInitialization implementors of this element
                // that the instance has been fully loaded (and the settings have been initialized)
                // but in the context of the initial loading routine, since InitializedFromPrototype == true
                foreach (IControlInitialization item in control.GetAllObjectsThatImplementInterface(typeof(IControlInitialization), false))
                {
                    // Each element's own InitializedFromPrototype flag is passed on, just as the
                    // per-element path does.
                    item.InitializationComplete(control.InitializedFromPrototype);
                }
                if (control.ControlContainer != null)
                {
                    control.ControlContainer.OnControlInitialized();
                }
                control.IntializationCompleteHasBeenNotified = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NotifyAllControlsShortcutKeyPressed(ShortcutKeyEventArgs e)
        {
            // Every element with a control container is checked. An empty or null
            // ShortcutKeyPatternHandledHere means that container gets every shortcut key.
            foreach (DynamicElement control in GetAllDynamicElements(false, false).Where(de => de.ControlContainer != null))
            {
                // The pattern is a regular expression matched case-insensitively, with unescaped
                // whitespace in the pattern ignored. For example, the pattern "ctrl \+ s" matches
                // the key text "Ctrl+S". Matching is not anchored, so a pattern can also match
                // part of the key text.
                if (string.IsNullOrEmpty(control.ControlContainer.ShortcutKeyPatternHandledHere)
                    || Regex.IsMatch(e.ShortcutKey, control.ControlContainer.ShortcutKeyPatternHandledHere, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace)
                   )
                {
                    control.ControlContainer.OnShortcutKeyPressed(e);
                }
            }
        }

        /// <summary>
        /// Updates references to oldName after an element is renamed. Page scripts change only when
        /// the configuration setting is true. For element binding expressions, the setting decides
        /// the outcome: unset shows a prompt, true renames, false stops the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangeParameterBindingExpressionsToUseNewElementName(ICollection<DynamicElement> elements, string oldName, string newName)
        {
            bool isElementNameReferenced = false;
            bool isStillHaveReferencesToElementName = false;

            // The page-level load-started, load-complete and shortcut-key scripts are rewritten
            // only when the setting is explicitly true. A script is replaced only when it actually
            // references oldName.
            if (Literals.Configuration.UI.DynamicElement.UpdateParameterBindingExpressionsWhenElementIsRenamed.HasValue
                && Literals.Configuration.UI.DynamicElement.UpdateParameterBindingExpressionsWhenElementIsRenamed.Value)
            {
                if (ScriptHelper.IsElementNameReferencedInScriptExpression(m_CurrentInterfaceLayout.PageLoadStartedScript, oldName))
                {
                    m_CurrentInterfaceLayout.PageLoadStartedScript = ScriptHelper.ReplaceElementNameInScriptExpression(m_CurrentInterfaceLayout.PageLoadStartedScript, oldName, newName);
                }
                if (ScriptHelper.IsElementNameReferencedInScriptExpression(m_CurrentInterfaceLayout.PageLoadCompleteScript, oldName))
                {
                    m_CurrentInterfaceLayout.PageLoadCompleteScript = ScriptHelper.ReplaceElementNameInScriptExpression(m_CurrentInterfaceLayout.PageLoadCompleteScript, oldName, newName);
                }
                if (ScriptHelper.IsElementNameReferencedInScriptExpression(m_CurrentInterfaceLayout.ShortcutKeyPressedScript, oldName))
                {
                    m_CurrentInterfaceLayout.ShortcutKeyPressedScript = ScriptHelper.ReplaceElementNameInScriptExpression(m_CurrentInterfaceLayout.ShortcutKeyPressedScript, oldName, newName);
                }
            }

            foreach (DynamicElement control in elements)
            {
                if (control.EditableObjectConfig != null && control.EditableObjectConfig.IsElementNameReferencedInBindingExpressions(oldName))
                {
                    isStillHaveReferencesToElementName = true;

                    // With the setting unset, a message box is shown for each element that
                    // references oldName, and its expressions are left unchanged.
                    if (!Literals.Configuration.UI.DynamicElement.UpdateParameterBindingExpressionsWhenElementIsRenamed.HasValue)
                    {
                        MessageBox.Show("Prompt user for confirmation");
                    }
                    else if (Literals.Configuration.UI.DynamicElement.UpdateParameterBindingExpressionsWhenElementIsRenamed.HasValue
                        && Literals.Configuration.UI.DynamicElement.UpdateParameterBindingExpressionsWhenElementIsRenamed.Value)
                    {
                        // Renaming is done per element, and only for elements whose binding
                        // expressions reference oldName.
                        control.EditableObjectConfig.RenameElementsInBindingExpressions(oldName, newName);
                    }
                    else break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RebindControlsThatReferToThisElement(ICollection<DynamicElement> elements, DynamicElement sourceDE)
        {
            // Nothing is rebound when the source element has no configuration.
            if (sourceDE.EditableObjectConfig != null)
            {
                foreach (DynamicElement control in elements)
                {
                    // The source element is skipped so it does not rebind itself. Only elements
                    // whose binding expressions reference the source's UniqueName are rebound.
                    if (control != sourceDE && control.EditableObjectConfig != null && control.EditableObjectConfig.IsElementNameReferencedInBindingExpressions(sourceDE.UniqueName))
                    {
                        control.EditableObjectConfig.BindParameters(false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Aligns the currently selected items according to the given parameter.
        /// </summary>
        /// <param name="align">Indicator for how items should be aligned in relation to each other.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AlignSelectedElements(ElementAlign align)
        {
            // The alignment box is the union of all selected elements' bounds, read from their
            // canvas positions and sizes. For example, X=10/W=30 and X=50/W=20 give minX=10,
            // maxXPlusWidth=70 and centerX=40. Min and Max throw on an empty sequence, so at least
            // one element must be selected.
            double minX = m_SelectedElements.Min(e => Canvas.GetLeft(e));
            // Right and bottom edges are left/top plus Width/Height. Because these sizes are read
            // from the element properties, an unset size gives NaN bounds.
            double maxXPlusWidth = m_SelectedElements.Max(e => Canvas.GetLeft(e) + e.Width);
            double minY = m_SelectedElements.Min(e => Canvas.GetTop(e));
            double maxYPlusHeight = m_SelectedElements.Max(e => Canvas.GetTop(e) + e.Height);
            // Center and middle are midpoints of the box. Using the example above, centerX = (10 +
            // 70) / 2 = 40.
            double centerX = (minX + maxXPlusWidth) / 2;
            double middleY = (minY + maxYPlusHeight) / 2;

            if (align == ElementAlign.AlignLeft)
            {
                foreach (DynamicElement element in m_SelectedElements)
                {
                    Canvas.SetLeft(element, minX);
                }
            }
            else if (align == ElementAlign.AlignRight)
            {
                foreach (DynamicElement element in m_SelectedElements)
                {
                    // Right alignment puts each element's right edge on the box edge. With the
                    // example above, a 20-wide
                    // element gets Left = 70 - 20 = 50.
                    Canvas.SetLeft(element, maxXPlusWidth - element.Width);
                }
            }
            else if (align == ElementAlign.AlignCenter)
            {
                foreach (DynamicElement element in m_SelectedElements)
                {
                    // Each element is centered on the box's midline. Using the example above, a
                    // 20-wide element gets Left = 40 - 20 / 2 = 30.
                    Canvas.SetLeft(element, centerX - element.Width / 2);
                }
            }
            else if (align == ElementAlign.AlignTop)
            {
                foreach (DynamicElement element in m_SelectedElements)
                {
                    Canvas.SetTop(element, minY);
                }
            }
            else if (align == ElementAlign.AlignBottom)
            {
                foreach (DynamicElement element in m_SelectedElements)
                {
                    // The vertical cases mirror the horizontal ones: bottom edges line up on
                    // maxYPlusHeight, so a 15-high element with a box bottom of 100 gets Top = 85.
                    Canvas.SetTop(element, maxYPlusHeight - element.Height);
                }
            }
            else if (align == ElementAlign.AlignMiddle)
            {
                foreach (DynamicElement element in m_SelectedElements)
                {
                    // Each element's vertical center is set to middleY.
                    Canvas.SetTop(element, middleY - element.Height / 2);
                }
            }
            else throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), align.ToString()));
            // Grab handles are repositioned after the move, so they follow the elements to their
            // new positions.
            PlaceGrabHandles(false);
        }

        /// <summary>
        /// Sets the specified z-order of the selected elements relative to either each other or all elements in the window depending on the given parameters.
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="deTarget"></param>
        /// <param name="zorder"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ArrangeElementsRelativeTo(ICollection<DynamicElement> elements, DynamicElement deTarget, ElementZOrder zorder)
        {
            // A null or empty collection does nothing, and in that case even an unknown zorder
            // value does not throw.
            if (elements != null && elements.Count > 0)
            {
                switch (zorder)
                {
                    // The first four modes move the elements relative to all other elements.
                    // deTarget is read only by BringInFrontOf and SendBehind.
                    case ElementZOrder.BringToFront:
                        BringToFront(elements);
                        break;
                    case ElementZOrder.SendToBack:
                        SendToBack(elements);
                        break;
                    case ElementZOrder.BringForward:
                        BringForward(elements);
                        break;
                    case ElementZOrder.SendBackward:
                        SendBackward(elements);
                        break;
                    case ElementZOrder.BringInFrontOf:
                        BringInFrontOf(elements, deTarget);
                        break;
                    case ElementZOrder.SendBehind:
                        SendBehind(elements, deTarget);
                        break;
                    default:
                        throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), zorder.ToString()));
                }
            }
        }

        /// <summary>
        /// Called by the UI to set the specified z-order of the selected elements relative to either each other or all elements in the window
        /// , depending on the given parameters.
        /// </summary>
        /// <param name="zorder"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ArrangeSelectedElements(ElementZOrder zorder)
        {
            // Only the four modes that need no target element are accepted here. BringInFrontOf
            // and SendBehind fall into the default case and throw.
            switch (zorder)
            {
                case ElementZOrder.BringToFront:
                    BringToFront(m_SelectedElements);
                    break;
                case ElementZOrder.SendToBack:
                    SendToBack(m_SelectedElements);
                    break;
                case ElementZOrder.BringForward:
                    BringForward(m_SelectedElements);
                    break;
                case ElementZOrder.SendBackward:
                    SendBackward(m_SelectedElements);
                    break;
                default:
                    throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"), zorder.ToString()));
            }
            // Grab handles are repositioned after the z-order changes, which
            // ArrangeElementsRelativeTo does not do.
            PlaceGrabHandles(false);
        }

        /// <summary>
        /// This function sorts the children of this UIElement in order to handle control Z ordering.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SortChildren()
        {
            // OrderBy is stable, so children with equal z-index keep their order in Children.
            // Evaluation is deferred until the loop below enumerates it.
            m_SortedChildren = base.Children.Cast<UIElement>().OrderBy(item => (int)item.GetValue(System.Windows.Controls.Canvas.ZIndexProperty));

            // The cover, adorning canvas, grid container, notification canvas and any banners get
            // their fixed z-index constants. These layers are not DynamicElements, so the
            // renumbering below leaves them alone.
            System.Windows.Controls.Canvas.SetZIndex(m_Cover, ZINDEX_Cover);
            System.Windows.Controls.Canvas.SetZIndex(m_AdorningCanvas, ZINDEX_AdorningCanvas);
            System.Windows.Controls.Canvas.SetZIndex(m_GridContainer, ZINDEX_GridContainer);
            System.Windows.Controls.Canvas.SetZIndex(m_ConnectionFailureNotificationCanvas, ZINDEX_ConnectionFailureNotificationCanvas);

            if (m_BannerContainerTop != null)
                System.Windows.Controls.Canvas.SetZIndex(m_BannerContainerTop, ZINDEX_BannerTop);
            if (m_BannerContainerBottom != null)
                System.Windows.Controls.Canvas.SetZIndex(m_BannerContainerBottom, ZINDEX_BannerBottom);
            if (m_BannerContainerLeft != null)
                System.Windows.Controls.Canvas.SetZIndex(m_BannerContainerLeft, ZINDEX_BannerLeft);
            if (m_BannerContainerRight != null)
                System.Windows.Controls.Canvas.SetZIndex(m_BannerContainerRight, ZINDEX_BannerRight);

            // DynamicElements are renumbered 0, 1, 2, and so on in sorted order, which removes
            // gaps. For example, z-indexes 5, 12 and 40 become 0, 1 and 2.
            int nIndex = 0;
            foreach (FrameworkElement originalItem in m_SortedChildren)
            {
                DynamicElement originalControlInUi = originalItem as DynamicElement;
                if (originalControlInUi != null)
                {
                    if (originalControlInUi.EditableObjectConfig != null)
                    {
                        // The stored configuration Z is kept equal to the new z-index, so the
                        // saved order matches what is displayed.
                        originalControlInUi.EditableObjectConfig.Z = nIndex;
                    }
                    System.Windows.Controls.Canvas.SetZIndex(originalItem, nIndex);
                    nIndex++;
                }
            }
        }
    }
}
