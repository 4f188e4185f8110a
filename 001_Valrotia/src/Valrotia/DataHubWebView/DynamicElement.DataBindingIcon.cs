/*
 * Keeps the data-binding status icon of a DynamicElement in line with its binding state and the
 * display settings, maps points from nested elements up to the edit canvas, and finds and drives
 * the controls inside the element that implement the control interfaces. SetDataBindingIcon
 * decides visibility from configuration, editor mode, a bound VisibleInRunMode parameter and the
 * bad-data adornment settings. It reloads the image only when the state changed or the image is
 * missing, and it stores the state in the icon's Tag so the next call can detect a change.
 * FindAndStoreControlInterfaces fills ImplementedInterfaces from the loaded content's visual tree
 * plus the container itself. The host, initialization, behavior and sizing methods reach controls
 * by interface through GetAllObjectsThatImplementInterface.
 */
using Valrotia.DataHubWebView.Controls;
using Valrotia.Helper;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;


namespace Valrotia.DataHubWebView
{
    public partial class DynamicElement : PageElement
    {
        #region Public Methods

        /// <summary>
        /// Applies a DataBindingIcon to any PageElement and adjusts its position and state to match the parented control.
        /// </summary>
        public void SetDataBindingIcon()
        {
            // Every later step reads or writes properties of the icon, so without one there is
            // nothing to update.
            if (DataBindingIcon == null)
            {
                return;
            }

            // True only when the current Effect disagrees with the setting: no effect while a
            // shadow is wanted, or an effect while none is wanted. The Effect is therefore
            // reassigned only on a mismatch.
            if ((DataBindingIcon.Effect == null) == Literals.Configuration.UI.DynamicElement.ShowAdorningIconShadow)
            {
                DataBindingIcon.Effect = Literals.Configuration.UI.DynamicElement.ShowAdorningIconShadow ? DataBindingIconEffect : null;
            }

            // Stays empty for None, which later leads to a null image Source.
            string IconNameSuffix = string.Empty;
            switch (DataBindingState)
            {
                case DataBindingState.None:
                    break;

                case DataBindingState.Good:
                case DataBindingState.Bad:
                case DataBindingState.Unauthorized:
                    // [item]_[DataBindingState]
                    // Examples:  DataQuality_Good, DataQuality_Bad, DataQuality_Unauthorized
                    IconNameSuffix = "Data" + "Quality_" + DataBindingState.ToString();
                    break;

                // A state not listed here throws with a resource-formatted message, so this switch
                // and the next must be extended together.
                default:
                    throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"),
                        DataBindingState.ToString()));
            }

            // On the first call Tag is not a DataBindingState, so the enum's zero value is
            // assumed; a first call in that state counts as unchanged.
            DataBindingState previousState = DataBindingIcon.Tag is DataBindingState ? (DataBindingState)DataBindingIcon.Tag : default(DataBindingState);
            bool imageChanged = previousState != DataBindingState;

            bool showDataBindingIcon;

            // Good shows only when both the global flag and the good-quality flag are on; Bad and
            // Unauthorized need only the global flag.
            switch (DataBindingState)
            {
                case DataBindingState.None:
                    showDataBindingIcon = false;
                    break;

                case DataBindingState.Good:
                    showDataBindingIcon = Literals.Configuration.UI.DynamicElement.ShowDataBindingIcon &&
                        Literals.Configuration.UI.DynamicElement.ShowDataBindingIconForGoodDataQuality;
                    break;

                case DataBindingState.Bad:
                case DataBindingState.Unauthorized:
                    showDataBindingIcon = Literals.Configuration.UI.DynamicElement.ShowDataBindingIcon;
                    break;

                default:
                    throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"),
                        DataBindingState.ToString()));
            }

            // In run mode, elements that are not visible in run mode and design time controls don't show the icon.
            bool hideInRunMode;
            // The run-mode rule applies only in Run mode: a container hidden in run mode, or a
            // design-time control (IsDTC), hides the icon.
            if (m_HostingApplication != null && m_HostingApplication.EditorMode == Controls.EditorModes.Run)
            {
                if (ControlContainer != null && !ControlContainer.VisibleInRunMode)
                {
                    hideInRunMode = true;
                }
                else
                {
                    hideInRunMode = EditableObjectConfig != null && EditableObjectConfig.IsDTC;
                }
            }
            else
            {
                hideInRunMode = false;
            }

            // A VisibleInRunMode parameter that is value-bound hides the icon in any editor mode,
            // overriding the result above.
            IPageElementParameter visibleInRunModeParameter = GetParameter("VisibleInRunMode");
            if (visibleInRunModeParameter != null && visibleInRunModeParameter.IsValueBound)
            {
                hideInRunMode = true;
            }

            if (hideInRunMode)
            {
                showDataBindingIcon = false;
            }

            // Element adornment None, or PageDefault while the page default is None, suppresses
            // the icon; IconOnly and other values leave the decision unchanged.
            if ((BadDataAdornment == BadDataAdornmentType.PageDefault && m_HostingPage.BadDataAdornmentDefault == BadDataAdornmentDefaultType.None) ||
                BadDataAdornment == BadDataAdornmentType.None)
            {
                showDataBindingIcon = false;
            }

            // Reloads when the state differs from the last call, or when the icon should show but
            // has no image yet. The old bitmap is released first; a new one is loaded only if the
            // icon is shown.
            if (imageChanged == true || (showDataBindingIcon && DataBindingIcon.Source == null))
            {
                ImageHelper.ReleaseBitmapImage(DataBindingIcon, DataBindingIcon.Source);

                if (showDataBindingIcon)
                {
                    // The path is built from the suffix at size 16, for example DataQuality_Bad;
                    // an empty suffix (state None) gives a null Source.
                    DataBindingIcon.Source = string.IsNullOrEmpty(IconNameSuffix)
                        ? null
                        : ImageHelper.CreateBitmapImage(DataBindingIcon, new Uri(ResourceManagerHelper.GetIconPath(IconNameSuffix, 16), UriKind.Relative));

                    // Counter-scales the icon against the parent's transform so it keeps its own
                    // size inside a scaled parent.
                    if (!string.IsNullOrEmpty(IconNameSuffix) && ParentDynamicElement != null)
                    {
                        // keep the icon at its own size when the parent dynamic element is scaled
                        IControlContainer parentContainer = ParentDynamicElement.GetInterface(typeof(IControlContainer), false, false) as IControlContainer;

                        if (parentContainer != null && parentContainer.GetTransform(true) is TransformGroup)
                        {
                            TransformGroup parentTransform = parentContainer.GetTransform(true) as TransformGroup;

                            TransformGroup iconTransform = Valrotia.Helper.CompositeTransformExtensions.CreateCompositeTransform();
                            // Example: a parent ScaleX of 2 gives an icon ScaleX of 0.5, so the
                            // icon renders at its original width; a parent scale of zero or less
                            // leaves the icon at scale 1.
                            iconTransform.SetScaleX(parentTransform.GetScaleX() > 0 ? 1 / parentTransform.GetScaleX() : 1);
                            iconTransform.SetScaleY(parentTransform.GetScaleY() > 0 ? 1 / parentTransform.GetScaleY() : 1);
                            iconTransform.SetTranslateX(0);
                            // Worked example: Height 16 and parent ScaleY 2 give icon ScaleY 0.5
                            // and an offset of 16 * (2 - 1) * 0.5 = 8. With parent ScaleY 0.5 the
                            // icon ScaleY is 2 and the offset is 16 * (-0.5) * 2 = -16.
                            iconTransform.SetTranslateY(0 + DataBindingIcon.Height * (parentTransform.GetScaleY() - 1) * iconTransform.GetScaleY());

                            // A shrunken parent yields a negative offset, which is clamped to 0 so
                            // the icon is not pushed upward.
                            if (iconTransform.GetTranslateY() < 0)
                            {
                                iconTransform.SetTranslateY(0);
                            }

                            DataBindingIcon.RenderTransform = iconTransform;
                        }
                    }
                }
            }

            // Visibility is set on every call, even when the image did not change.
            DataBindingIcon.Visibility = showDataBindingIcon ? Visibility.Visible : Visibility.Collapsed;

            if (showDataBindingIcon)
            {
                // The tooltip is refreshed only while the icon is visible.
                SetDataBindingIconToolTip(DataBindingIconToolTip);
            }

            // Highlighting starts from the global option and is then cleared by the run-mode
            // hiding rule and by adornment settings of None or IconOnly, whether set on the
            // element or taken from the page default.
            bool newHighlightingValue = Literals.DataHub.DataPoint.Options.HighlightControlWhenDataBindingQualityBad;

            if (hideInRunMode)
            {
                newHighlightingValue = false;
            }

            if (BadDataAdornment == BadDataAdornmentType.PageDefault)
            {
                if (m_HostingPage.BadDataAdornmentDefault == BadDataAdornmentDefaultType.None ||
                    m_HostingPage.BadDataAdornmentDefault == BadDataAdornmentDefaultType.IconOnly)
                {
                    newHighlightingValue = false;
                }
            }
            else if (BadDataAdornment == BadDataAdornmentType.None || BadDataAdornment == BadDataAdornmentType.IconOnly)
            {
                newHighlightingValue = false;
            }

            // The adorning rectangle is touched only in Run mode; its Tag holds the last applied
            // style, so SetAdorningRectangle runs only when bad or unauthorized data changes the
            // wanted style.
            if (newHighlightingValue && m_HostingApplication != null && m_HostingApplication.EditorMode == Controls.EditorModes.Run)
            {
                AdornmentStyle currentStyle = AdorningRectangle.Tag is AdornmentStyle ? (AdornmentStyle)AdorningRectangle.Tag : default(AdornmentStyle);
                AdornmentStyle newStyle = (SomeDataIsUnauthorized || SomeDataIsBad) ? AdornmentStyle.DataBindingQualityBad : AdornmentStyle.None;

                if (currentStyle != newStyle)
                {
                    SetAdorningRectangle(newStyle);
                }
            }

            // Recorded last so that the next call's change detection compares against this call's
            // state.
            DataBindingIcon.Tag = DataBindingState;
        }

        private void SetDataBindingIconToolTip(string tooltip)
        {
            if (DataBindingIcon == null)
            {
                return;
            }

            #region If tooltip for the databinding is empty
            // An empty tooltip removes any tooltip from the icon.
            if (string.IsNullOrEmpty(tooltip))
            {
                DataBindingIcon.SetValue(ToolTipService.ToolTipProperty, null);
                return;
            }
            #endregion

            // An existing ToolTip is reused; if none is set, or the value is not a ToolTip, the
            // as-cast gives null and a new ToolTip is attached.
            ToolTip toolTip = ToolTipService.GetToolTip(DataBindingIcon) as ToolTip;

            if ((toolTip == null))
            {
                toolTip = new ToolTip();

                ToolTipService.SetToolTip(DataBindingIcon, toolTip);
            }

            // leave an open tool tip as it is
            if (toolTip.IsOpen)
            {
                return;
            }

            // Content is compared by its string form and assigned only when it differs.
            if (toolTip.Content == null || toolTip.Content.ToString() != tooltip)
            {
                toolTip.Content = tooltip;
            }
        }
        #endregion

        #region PointTransform Methods

        /// <summary>
        /// Transforms the given point relative to the EditCanvas.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public Point GetPointRelativeToEditCanvas(Point p, bool isInnerMostElement)
        {
            // Translate the given point into the coordinate system of the parent / parent's parent / etc ... DynamicElement until the
            // outermost parent / parent's parent / etc... DynamicElement whose parent is the EditCanvas.
            // Notes:
            //      1) at the same time, we need to add the raw Left and Top values (from Canvas.GetLeft / GetTop) for each DynamicElement.
            //      The transform of the parent's inner container is only applied to the given point if isInnerMostElement is true.

            Point ret, rawParentLeftTop, topLeftOffsetToContent, tmp;
            Valrotia.DataHubWebView.Controls.IControlContainer parentDERotatableInnerContainer;
            GeneralTransform gt;
            Point parentDERotatableTransformOffset;

            // A top-level element's point is already in edit-canvas coordinates, which ends the
            // recursion.
            if (ParentDynamicElement == null)
            {
                return p;
            }

            parentDERotatableInnerContainer = ParentDynamicElement.GetInterface(typeof(IControlContainer), false, false) as IControlContainer;

            // When the parent has no inner container, only the parent's Canvas Left/Top is added.
            // Example: p (5,5) with the parent at Left 100, Top 40 gives (105,45), which is passed
            // up with isInnerMostElement false.
            if (parentDERotatableInnerContainer == null)
            {
                parentDERotatableTransformOffset = new Point(Canvas.GetLeft(this.ParentDynamicElement), Canvas.GetTop(this.ParentDynamicElement));

                tmp = new Point(
                    p.X + parentDERotatableTransformOffset.X,
                    p.Y + parentDERotatableTransformOffset.Y
                );

                return ParentDynamicElement.GetPointRelativeToEditCanvas(tmp, false);
            }

            gt = parentDERotatableInnerContainer.GetTransform(true);

            Point gtr;

            // Only the first, innermost call applies the parent's inner-container transform; every
            // recursive call passes false, so outer parents' inner transforms are not applied to
            // the point.
            if (isInnerMostElement)
            {
                gtr = gt.Transform(p);
            }
            else
            {
                gtr = p;
            }

            // The offset of the content inside the parent's container is added; it is zero when
            // the parent has no ControlContainer.
            if (ParentDynamicElement.ControlContainer != null)
            {
                topLeftOffsetToContent = ParentDynamicElement.ControlContainer.GetTopLeftOffsetToContent();
            }
            else
            {
                topLeftOffsetToContent = new Point();
            }

            tmp = new Point(
                gtr.X + topLeftOffsetToContent.X,
                gtr.Y + topLeftOffsetToContent.Y
            );

            // Get the Left and Top values from the DynamicElement:
            rawParentLeftTop = new Point(
                Canvas.GetLeft(ParentDynamicElement),
                Canvas.GetTop(ParentDynamicElement)
                );
            // Example: a transformed point (10,20), a content offset (2,3) and a parent Left/Top
            // of (100,50) give (112,73), which the parent then maps further out.
            ret = new Point(
                    // Add the raw left and top values together:
                    tmp.X + rawParentLeftTop.X,
                    tmp.Y + rawParentLeftTop.Y
                    );

            return ParentDynamicElement.GetPointRelativeToEditCanvas(ret, false);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The dictionary is recreated on every call, so earlier entries are discarded; it stays
        /// empty when no control is loaded.
        /// </summary>
        public void FindAndStoreControlInterfaces()
        {
            // Initialise our dictionary to potentially store the implemented interfaces
            ImplementedInterfaces = new Dictionary<string, List<DependencyObject>>();

            // Only possible when a Control has been loaded into this element
            if (ControlContainer != null)
            {
                // Find all child controls that implement the control interfaces
                var trackedSpatialCircuit = ControlContainer.Content as DependencyObject;

                // Each visited object is checked against six interfaces, and an object
                // implementing several is listed under each of them.
                Func<DependencyObject, object, bool> commonController = (child, extra) =>
                {
                    AddImplementedInterface(ImplementedInterfaces, typeof(IControlInitialization), child);
                    AddImplementedInterface(ImplementedInterfaces, typeof(IControlSizing), child);
                    AddImplementedInterface(ImplementedInterfaces, typeof(IScaleToFit), child);
                    AddImplementedInterface(ImplementedInterfaces, typeof(IControlSupportedBehavior), child);
                    AddImplementedInterface(ImplementedInterfaces, typeof(IHostAware), child);
                    AddImplementedInterface(ImplementedInterfaces, typeof(IHostSupport), child);
                    return true;
                };

                if (trackedSpatialCircuit != null)
                {
                    // Walks the visual descendants of the loaded content and applies the check to
                    // each one.
                    trackedSpatialCircuit.TraverseAllVisualChildren<DependencyObject>(null, commonController);
                }

                // The container itself is checked as well, after its content.
                commonController(ControlContainer, null);
            }
        }

        /// <summary>
        /// Lists are keyed by the interface's simple Name rather than its full name and are created
        /// on first use; objects that do not implement the interface are skipped.
        /// </summary>
        private void AddImplementedInterface(IDictionary<string, List<DependencyObject>> interfaces, Type interfaceToFind, DependencyObject child)
        {
            Type childType = child.GetType();
            if (interfaceToFind.IsAssignableFrom(childType))
            {
                if (!interfaces.ContainsKey(interfaceToFind.Name))
                {
                    interfaces[interfaceToFind.Name] = new List<DependencyObject>();
                }
                interfaces[interfaceToFind.Name].Add(child);
            }
        }

        private void SetSupportedBehavior()
        {
            // Subscribes this element to the behavior-change event of each control that implements
            // IControlSupportedBehavior.
            var controlSupportedBehaviors = GetAllObjectsThatImplementInterface(typeof(IControlSupportedBehavior), false);
            foreach (IControlSupportedBehavior controlSupportedBehavior in controlSupportedBehaviors)
            {
                controlSupportedBehavior.SupportedBehaviorChanged += IControlSupportedBehavior_SupportedBehaviorChanged;
            }
        }

        /// <summary>
        /// Raised when the Control wish to change its supported behavior inside \ outside a DynamicElement.
        /// </summary>
        /// <param name="sender">Control that sent this event.</param>
        /// <param name="e">Arguments</param>
        private void IControlSupportedBehavior_SupportedBehaviorChanged(object sender, EventArgs e)
        {
            // A control's behavior change makes the element's configuration query the supported
            // behavior again; it is ignored when there is no configuration.
            if (this.EditableObjectConfig != null)
            {
                this.EditableObjectConfig.QuerySupportedBehavior();
            }
        }

        private void SetHostAwareness()
        {
            //just in case that the page is null
            if (this.EditableObjectConfig == null || m_HostingPage == null)
            {
                return;
            }

            var hostAwareControls = GetAllObjectsThatImplementInterface(typeof(IHostAware), false);
            foreach (IHostAware hostAwareControl in hostAwareControls)
            {
                hostAwareControl.SetHostingApplication(m_HostingApplication);
                hostAwareControl.SetHostingPage(m_HostingPage);
                hostAwareControl.SetHostingElement(this);
            }
        }

        private void UnsetHostAwareness() 
        {
            // Clears all three host references on every host-aware control, with no check of
            // configuration or page.
            var hostAwareControls = GetAllObjectsThatImplementInterface(typeof(IHostAware), false);
            foreach (IHostAware hostAwareControl in hostAwareControls)
            {
                hostAwareControl.SetHostingApplication(null);
                hostAwareControl.SetHostingPage(null);
                hostAwareControl.SetHostingElement(null);
            }
        }

        private void SetControlInitializationString()
        {
            // Copies the configuration's initialization string to each initializable control;
            // nothing happens without a configuration.
            if (this.EditableObjectConfig != null)
            {
                var initializeControls = GetAllObjectsThatImplementInterface(typeof(IControlInitialization), false);
                foreach (IControlInitialization controlInitialization in initializeControls)
                {
                    controlInitialization.InitializationString = this.EditableObjectConfig.InitializationString;
                }
            }
        }

        private void DynamicElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Forwards the element's old and new size with isScalingAdjustment false.
            NotifyContainedControlOfSizeChanged(false, e.PreviousSize, e.NewSize);
        }
        #endregion


        #region Dependency Properties

        private Thickness ContainerBorderThickness
        {
            get { return (Thickness)GetValue(ContainerBorderThicknessProperty); }
            set { SetValue(ContainerBorderThicknessProperty, value); }
        }

        private Thickness ContainerInnerBorderThickness
        {
            get { return (Thickness)GetValue(ContainerInnerBorderThicknessProperty); }
            set { SetValue(ContainerInnerBorderThicknessProperty, value); }
        }

        /// <summary>
        /// A border thickness change passes the same current size as both old and new, so sizing
        /// controls can react to the changed border even though the element's size stayed the same.
        /// </summary>
        private static void ContainerBorderThicknessProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DynamicElement that = sender as DynamicElement;
            that.NotifyContainedControlOfSizeChanged(false, that.PageElementSize, that.PageElementSize);
        }

        #region Notify Control

        /// <summary>
        /// Only controls whose NeedsResizeNotification is true receive ControlResized.
        /// </summary>
        private void NotifyContainedControlOfSizeChanged(bool isScalingAdjustment, Size previousSize, Size newSize)
        {
            var controlSizing = GetAllObjectsThatImplementInterface(typeof(IControlSizing), false);

            foreach (IControlSizing controlSizingObject in controlSizing)
            {
                if (controlSizingObject.NeedsResizeNotification)
                {
                    controlSizingObject.ControlResized(
                            isScalingAdjustment,
                            previousSize,
                            newSize
                        );
                }
            }
        }
         #endregion

        #endregion
    }
}
