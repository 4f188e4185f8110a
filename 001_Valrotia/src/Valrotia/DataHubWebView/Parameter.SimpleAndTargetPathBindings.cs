/*
 * Turns a Parameter's simple binding expression or its TargetPath into WPF bindings.
 * ProcessSimpleBindingExpression splits the expression into an element name and a path, then finds
 * the referenced DynamicElement on the edit canvas, on a banner, or as the parameter's own
 * element. If the path names a parameter, it follows that parameter once, then hands off to
 * BindToPath. BindTargetPath binds the hosting element's own TargetPath through the same
 * BindToPath. BindToPath binds Value to another parameter's Value or to a single referenced
 * control, or builds one TargetPathBinding per matched control, seeding values and labels as it
 * goes. Problems are reported through Helper.SetInformationString as errors or warnings, apart
 * from one exception for DataPoint controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Runtime.CompilerServices;
using Valrotia.Helper;
using System.Windows.Media;
using Valrotia.DataHubWebView.Controls;
using System.Collections.ObjectModel;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Represents an individual setting that is configurable on our instance components.
    /// </summary>
    public partial class Parameter : DependencyObject, IPageElementParameter, IXamlWriterMemberFilter
    {
        /// <summary>
        /// Turns a user-entered BindingExpression into a valid bindingexpression referencing a valid
        /// target path on a valid element in a visual tree.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private void ProcessSimpleBindingExpression()
        {
            String refElementName = null;

            DynamicElement refElement = null;
            Parameter refParameter = null;
            String refPath = null;
            Boolean hasAtSyntax = false;
            Boolean hasElementName = false;

            // An "@" anywhere in the expression selects named-parameter lookup on the referenced
            // element; without it the expression is treated as dot notation and its path is used
            // directly, with a warning.
            hasAtSyntax = SimpleBindingExpression.Contains( "@" );

            refElementName = GetReferencedElementNameFromBindingExpression(ParameterBindingType.Simple);
            String referencedPath = GetReferencedPathFromBindingExpression(ParameterBindingType.Simple);

            // A null from either parser means the expression could not be split; an empty element
            // name is still valid and means the parameter's own element.
            if ((refElementName == null)
                || (referencedPath == null))
            {
                Helper.SetInformationString<Valrotia.DataHubWebView.Parameter>(
                    this,
                    ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_InvalidBindingExpression"),
                    ParameterErrorType.SimpleBinding,
                    InformationStringType.Error);
                return;
            }

            hasElementName = (refElementName != String.Empty);

            if (hasElementName)
            {
                // Without a parent edit canvas no named element can be resolved, so refElement
                // stays null and the error below reports it.
                if (GetParentEditCanvas() != null)
                {
                    // if we're hosted inside a VDS it means we can reference other elements
                    BannerPosition bannerPosition = GetParentEditCanvas().GetBannerPosition(GetHostingDynamicElement());
                    // BannerPosition.None means the hosting element sits on the canvas itself, so
                    // the plain name lookup applies; otherwise the name is looked up on that
                    // banner only.
                    if (bannerPosition == BannerPosition.None)
                    {
                        refElement = GetParentEditCanvas().GetNamedDynamicElement(refElementName);
                    }
                    else
                    {
                        // we're in a manip window and need special processing
                        refElement = GetParentEditCanvas().GetNamedDynamicElementOnBanner(bannerPosition, refElementName);
                    }
                }
                else
                {
                    refElement = null;
                }
            }
            else
            {
                // without an element name, the reference is to this Parameter's own element
                refElement = Parent.Parent.DynamicElement;
            }

            // EditableObjectConfig is required because the @ branch looks parameters up through
            // it; when no name was given, the message is formatted with an empty element name.
            if ((refElement == null)
                || (refElement.EditableObjectConfig == null))
            {
                // we couldn't find a reference element; give up
                Helper.SetInformationString<Valrotia.DataHubWebView.Parameter>(
                    this,
                    String.Format(ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_ReferencedElementDoesNotExist"), refElementName),
                    ParameterErrorType.SimpleBinding,
                    InformationStringType.Error);
                return;
            }

            // A self-reference is only detected when a name was given; the expression is rewritten
            // to the bare form, so with @ syntax and path "Width" it becomes "@Width", and nothing
            // is bound in this pass.
            if (hasElementName
                && (refElement == GetHostingDynamicElement()))
            {
                // the expression names the element hosting this Parameter
                Helper.SetInformationString<Valrotia.DataHubWebView.Parameter>(
                    this,
                    String.Format(ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_BindingExpressionReferencesSelf"), SimpleBindingExpression),
                    ParameterErrorType.SimpleBinding,
                    InformationStringType.Warning);
                // strip the element name from the binding expression
                SimpleBindingExpression = (hasAtSyntax ? "@" : ".") + referencedPath;
                return;
            }

            // With @ syntax the path is a parameter name in the referenced element's
            // configuration, not a control path.
            if (hasAtSyntax)
            {
                // got a named parameter; ensure it exists
                Valrotia.DataHubWebView.Parameter referencedParameter = refElement.EditableObjectConfig.GetParameter(referencedPath);
                if (referencedParameter == null)
                {
                    // referenced parameter doesn't exist
                    Helper.SetInformationString<Valrotia.DataHubWebView.Parameter>(
                        this,
                        String.Format(ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_ReferencedParameterDoesNotExist"), referencedPath),
                        ParameterErrorType.SimpleBinding,
                        InformationStringType.Error);
                    return;
                }

                refParameter = referencedParameter;
                // refParameter is already set here, so BindToPath takes its parameter-to-parameter
                // branch and binds to that parameter's Value; refElement and refPath only count if
                // that branch bails out.
                if (referencedParameter.TargetPath != null)
                {
                    refPath = referencedParameter.TargetPath;
                }
                else
                {
                    // the referenced parameter is itself bound by an expression; follow it
                    refElementName = referencedParameter.GetReferencedElementNameFromBindingExpression(ParameterBindingType.Simple);
                    referencedPath = referencedParameter.GetReferencedPathFromBindingExpression(ParameterBindingType.Simple);
                    hasElementName = (refElementName != String.Empty);

                    if (hasElementName)
                        refElement = (referencedParameter.GetParentEditCanvas() != null)
                            ? referencedParameter.GetParentEditCanvas().GetNamedDynamicElement(refElementName)
                            : null;
                    else
                        refElement = referencedParameter.Parent.Parent.DynamicElement;

                    refPath = referencedPath;
                }
            }
            else
            {
                // Dot notation still binds after the warning; the path is resolved against
                // refElement's controls in BindToPath.
                refPath = referencedPath;
                Helper.SetInformationString<Valrotia.DataHubWebView.Parameter>(
                    this,
                    String.Format(ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_BindingExpressionUsesDotNotation"), referencedPath),
                    ParameterErrorType.SimpleBinding,
                    InformationStringType.Warning);
            }

            // A found parameter alone is enough to continue, since binding to it does not need the
            // element.
            if ((refElement == null)
                && (refParameter == null))
                return;

            if (refPath == null)
                return;

            // rebind is true and pathIsTarget false: with refParameter set this binds Value to
            // that parameter; otherwise the path must resolve to exactly one control of
            // refElement.
            BindToPath(refElement, refParameter, refPath, false, true);
        }

        /// <summary>
        /// Binds a Parameter to its target path.
        /// </summary>
        /// <param name="rebind">True to re-create the bindings and report a missing target path.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindTargetPath(Boolean rebind)
        {
            // Without a hosting element there are no controls to bind, so nothing is reported.
            DynamicElement hostingDynamicElement = this.GetHostingDynamicElement();
            if (hostingDynamicElement == null)
                return;

            if (!String.IsNullOrEmpty(this.TargetPath))
            {
                // pathIsTarget true makes BindToPath bind every control the TargetPath matches,
                // not just one.
                BindToPath(hostingDynamicElement, null, TargetPath, true, rebind);
            }
            else if (IsEventHandler)
            {
                // there are no target paths for event handlers
                m_TargetPathMemberType = typeof(String);
            }
            else
            {
                // A missing TargetPath is only reported when rebinding, so passes that merely
                // refresh values stay silent.
                if (rebind)
                {
                    // there should be a target path; something probably wasn't deserialized properly
                    Helper.SetInformationString<Parameter>(
                    this,
                    ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_TargetPathIsNull"),
                    ParameterErrorType.Configuration,
                    InformationStringType.Error);
                }
            }
        }

        /// <summary>
        /// Binds the parameter to a specified path.
        /// </summary>
        /// <param name="de">The DynamicElement to bind to.</param>
        /// <param name="sourceParameter">The parameter that we're binding (null in the case that we're binding the TargetPath itself).</param>
        /// <param name="path">The XPath-*like* path (not necessarily true XPath syntax) from the DE to the target.</param>
        /// <param name="pathIsTarget">If true, then the path passed in is meant to be the TargetPath, not a path to something else.</param>
        /// <param name="rebind">True to re-establish a deliberately cleared or incomplete binding.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindToPath(DynamicElement de, Parameter sourceParameter, String path, Boolean pathIsTarget, Boolean rebind)
        {
            // The parameter-to-parameter branch runs only when rebinding; a source parameter with
            // rebind false falls through to path parsing instead.
            if ((sourceParameter != null) && !pathIsTarget && rebind)
            {
                // A null member type means the target type has not been worked out yet (see
                // FindTargetPathMemberType below), so no binding is made.
                if (m_TargetPathMemberType == null)
                    return;

                // the parameter is the target (external mapping to this parameter)
                Binding descriptiveBinding = new Binding();
                descriptiveBinding.NotifyOnValidationError = true;
                descriptiveBinding.ValidatesOnDataErrors = true;
                descriptiveBinding.ValidatesOnExceptions = true;
                descriptiveBinding.ValidatesOnNotifyDataErrors = true;
                descriptiveBinding.BindsDirectlyToSource = true;
                descriptiveBinding.Mode = BindingMode.TwoWay;
                descriptiveBinding.Converter = ValueConverter;
                descriptiveBinding.FallbackValue = Default;
                descriptiveBinding.Source = sourceParameter;

                // When the source holds a VQT and this parameter cannot take one, the binding
                // reaches into the VQT's own Value property instead.
                if ((sourceParameter.Value is VQT) && !ValueSupportsVQT)
                {
                    descriptiveBinding.Path = new PropertyPath("Value.Value");
                }
                else
                {
                    descriptiveBinding.Path = new PropertyPath("Value");
                }

                descriptiveBinding.ConverterParameter = ValueConverterParameter;

                SimpleBindingExpressionBase = RebindValue(descriptiveBinding);
                return;
            }

            String elementId;
            ObservableCollection<DependencyObject> subTreeElements;
            String propertyPath;
            // The parser yields the element ID, the matched controls and the property path; rebind
            // is passed along to it.
            ParseTargetPathToSetControlsAndPropertyPath(de, path, out elementId, out subTreeElements, out propertyPath, rebind);

            // An empty property path or no match list ends the method without a message here.
            if (String.IsNullOrEmpty(propertyPath))
                return;

            if (subTreeElements == null)
                return;

            // The member type is worked out before either branch, so the Convert call further down
            // has a target type.
            FindTargetPathMemberType(subTreeElements, propertyPath);
            PropertyPath targetPropertyPath = new PropertyPath(propertyPath);

            if (!pathIsTarget)
            {
                // a reference to another element has to resolve to exactly one control
                if (subTreeElements.Count != 1)
                {
                    Helper.SetInformationString<Parameter>(
                        this,
                        String.Format(ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_DynamicElementIDMustMapToSingle"), elementId),
                        ParameterErrorType.Configuration,
                        InformationStringType.Error);
                    return;
                }

                DependencyObject referencedElement = subTreeElements[0];
                if (referencedElement is DataPoint)
                {
                    // Value is cleared to unset and an error is set, but execution continues, so a
                    // rebind still creates the binding below.
                    SetValue(ValueProperty, DependencyProperty.UnsetValue);
                    Helper.SetInformationString<Parameter>(
                        this,
                        ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_BindingExpressionMapsToDataPoint"),
                        ParameterErrorType.Configuration,
                        InformationStringType.Error);
                }

                // Without rebind this branch only validates the reference.
                if (!rebind)
                    return;

                Binding newPointBinding = new Binding();
                newPointBinding.NotifyOnValidationError = true;
                newPointBinding.ValidatesOnDataErrors = true;
                newPointBinding.ValidatesOnExceptions = true;
                newPointBinding.ValidatesOnNotifyDataErrors = true;
                newPointBinding.BindsDirectlyToSource = true;
                newPointBinding.Mode = BindingMode.TwoWay;
                newPointBinding.Converter = ValueConverter;
                newPointBinding.FallbackValue = Default;
                newPointBinding.Source = referencedElement;
                newPointBinding.Path = new PropertyPath(propertyPath);
                // A non-empty EditorTypeClass takes precedence over ValueConverterParameter as the
                // converter parameter.
                newPointBinding.ConverterParameter = String.IsNullOrEmpty(EditorTypeClass) ? ValueConverterParameter : EditorTypeClass;

                SimpleBindingExpressionBase = RebindValue(newPointBinding);
                return;
            }

            // the targetpath is the target (manipulation control maps to this parameter)
            if (rebind)
            {
                // clear our context before we add more bindings to it
                Object valueSeed = Value;
                foreach (TargetPathBinding existingBinding in TargetPathBindings)
                {
                    existingBinding.Dispose();
                }
                TargetPathBindings.Clear();
                Value = valueSeed;
            }

            foreach (DependencyObject subTreeElement in subTreeElements)
            {
                // The DataPoint check throws even when not rebinding.
                if (subTreeElement is DataPoint)
                {
                    throw new Exception("DataPoint-type controls are obsolete. PointBindingExpressions should be used instead.");
                }

                // Without rebind the loop only performs the DataPoint check; existing bindings are
                // refreshed after the loop.
                if (!rebind)
                    continue;

                Binding newBindingPath;
                if (TargetPathUsesCustomAttachedProperties)
                {
                    newBindingPath = CreateXamlBinding(propertyPath);
                }
                else
                {
                    newBindingPath = new Binding(targetPropertyPath.Path);
                }

                // A null from CreateXamlBinding ends the whole method; bindings already added for
                // earlier controls stay in place.
                if (newBindingPath == null)
                    return;

                newBindingPath.Source = subTreeElement;
                newBindingPath.Mode = BindingMode.TwoWay;
                newBindingPath.Converter = ValueConverter;

                newBindingPath.ConverterParameter = String.IsNullOrEmpty(EditorTypeClass) ? ValueConverterParameter : EditorTypeClass;
                newBindingPath.FallbackValue = Default;

                newBindingPath.UpdateSourceTrigger = UpdateSourceTrigger.Default;

                TargetPathBinding newTargetPathBinding = new TargetPathBinding(this);
                newTargetPathBinding.PropertyPath = newBindingPath.Path;

                // an empty value (null or fully transparent color) is replaced by the default
                Boolean valueIsEmpty;
                // Only null and fully transparent black, ARGB (0,0,0,0), count as empty; a
                // transparent white, ARGB (0,255,255,255), is not empty.
                if (Value == null)
                {
                    valueIsEmpty = true;
                }
                else if (Value is System.Windows.Media.Color)
                {
                    System.Windows.Media.Color existingColor = (System.Windows.Media.Color)Value;
                    valueIsEmpty = existingColor.Equals(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
                }
                else
                {
                    valueIsEmpty = false;
                }

                // The Default replaces Value only when the value is empty, a Default exists and
                // the parameter is not initialized from the target; Point bindings never take the
                // Default.
                Boolean useDefault = valueIsEmpty && (Default != null) && !InitializeFromTargetPath;
                if (BindingType == ParameterBindingType.Point)
                    useDefault = false;

                // When the parameter's value seeds the control, SuspendParameterValueUpdates stays
                // on while SetBinding attaches and is cleared further down after the seed is
                // pushed.
                newTargetPathBinding.SuspendParameterValueUpdates = !InitializeFromTargetPath;
                newTargetPathBinding.BindingExpression = BindingOperations.SetBinding(
                    newTargetPathBinding,
                    TargetPathBinding.BoundValueProperty,
                    newBindingPath);
                TargetPathBindings.Add(newTargetPathBinding);

                if (!InitializeFromTargetPath)
                {
                    // The seed is converted to the target member type while
                    // m_BindingUpdatesEnabled is off, then the flag is restored to its previous
                    // state rather than forced on.
                    Object initialValue = useDefault ? (Object)Default : Value;
                    Boolean old = m_BindingUpdatesEnabled;
                    m_BindingUpdatesEnabled = false;
                    if (newBindingPath.Converter != null)
                        Value = newBindingPath.Converter.Convert(initialValue, TargetPathMemberType, null, null);
                    else
                        Value = initialValue;
                    m_BindingUpdatesEnabled = old;

                    // Read-only parameters never write their value into the control.
                    if (!IsReadOnly)
                        newTargetPathBinding.BoundValue = Value;

                    // A null DynamicElement on the grandparent ends the whole method here, so
                    // updates stay suspended and later controls are not bound.
                    if (Parent.Parent.DynamicElement == null)
                        return;
                }

                newTargetPathBinding.SuspendParameterValueUpdates = false;

                // elements that support custom labels supply the label for this parameter
                IHostParameterLabel theElement = de.GetInterface(typeof(IHostParameterLabel), false, false) as IHostParameterLabel;
                if (theElement == null)
                    continue;

                BindingExpression existingExpression = newTargetPathBinding.BindingExpression as BindingExpression;
                if ((existingExpression == null)
                    || (existingExpression.ParentBinding == null)
                    || (existingExpression.ParentBinding.Path == null))
                    continue;

                // The label comes from the binding's property path; with several controls, the
                // last non-empty label wins.
                String referencedElementLabel = theElement.GetBindingLabel(existingExpression.ParentBinding.Path.Path);
                if (String.IsNullOrEmpty(referencedElementLabel))
                    continue;

                Label = referencedElementLabel;
            }

            // After a rebind the new bindings are already seeded; otherwise the current Value is
            // pushed to the bindings that already exist.
            if (rebind)
                return;

            // push the current value out to the existing bindings
            foreach (TargetPathBinding existingBinding in TargetPathBindings)
            {
                // Only bindings whose value differs are written, and read-only parameters write
                // none.
                if (!IsReadOnly && !object.Equals(existingBinding.BoundValue, Value))
                {
                    existingBinding.BoundValue = Value;
                }
            }
        }
    }
}
