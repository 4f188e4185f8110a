using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Controls;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Returns the corresponding error indicator icon path, based on an object
    /// that is a string and belongs to one of the following categories
    /// (an optional "Error: " prefix is skipped first):
    /// 
    /// - "", empty string or null - an empty string is returned.
    /// - "ReadOnly: ..." - the "ReadOnly" icon is returned.
    /// - "UnsupportedBehavior: ..." - the "UnsupportedBehavior" icon is returned.
    /// - "ScriptError: ..." - the "ScriptError" icon is returned.
    /// - "ControlError: ..." - the "RedOnWhiteToolTip" icon is returned.
    /// - any other "Error: ..." message - the "Warning" icon is returned.
    /// - anything else - the "ToolTip" icon is returned.
    /// 
    /// </summary>
    public class ExplorerErrorIndicatorImageConverter : IValueConverter
    {
        /// <summary>
        /// Determines the icon to be displayed (in the error column) for a given 
        /// error message.
        /// </summary>
        /// <param name="value">
        /// The non-array error message.
        /// </param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str;

            if (value == null)
                return string.Empty;

            // Trimming first means a message of only whitespace counts as empty below, and leading
            // spaces do not hide a prefix.
            str = value.ToString().Trim();

            // All icon paths are resolved on every call, even when the message turns out empty.
            string unsupportedBehaviorStr = ResourceManagerHelper.GetIconPath("UnsupportedBehavior", 16);
            string controlErrorStr = ResourceManagerHelper.GetIconPath("RedOnWhiteToolTip", 16);
            string scriptErrorStr = ResourceManagerHelper.GetIconPath("ScriptError", 16);
            string readOnlyStr = ResourceManagerHelper.GetIconPath("ReadOnly", 16);

            string tooltipStr = ResourceManagerHelper.GetIconPath("ToolTip", 16);
            string warningStr = ResourceManagerHelper.GetIconPath("Warning", 16);
            bool isError;

            if (str == string.Empty)
                return string.Empty;
            // The "Error: " prefix is stripped before the category checks, so "Error: ReadOnly: x"
            // and "ReadOnly: x" get the same icon; isError only decides between Warning and
            // ToolTip when no category matches.
            isError = str.StartsWith("Error: ", StringComparison.Ordinal);
            if (isError)
                str = str.Substring("Error: ".Length);
            // Prefix checks are ordinal and case-sensitive, and each includes the trailing ": ",
            // so "readonly: x" or "ReadOnly x" falls through to the Warning or ToolTip icon.
            if (str.StartsWith("ReadOnly: ", StringComparison.Ordinal))
                return readOnlyStr;
            if (str.StartsWith("UnsupportedBehavior: ", StringComparison.Ordinal))
                return unsupportedBehaviorStr;
            if (str.StartsWith("ControlError: ", StringComparison.Ordinal))
                return controlErrorStr;
            if (str.StartsWith("ScriptError: ", StringComparison.Ordinal))
                return scriptErrorStr;

            // Example: "Error: Timeout" gives the Warning icon, while "Timeout" gives the ToolTip
            // icon.
            return (isError ? warningStr : tooltipStr);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Value converter used for displaying tooltips in the PropertyExplorer's List column. 
    /// </summary>
    public class BindingToolTipConverter : IValueConverter
    {
        /// <summary>
        /// If the given 'value' is a ParameterBindingInfo object (as should be), 
        /// a formatted tool tip will be returned (designed to be attached to the 
        /// PropertyExplorer's List column items). See 'GetToolTipFromBindingInfo()'
        /// for details concerning the formatted tool tip.
        /// 
        /// If the value is a ParameterBindingType, its name followed by " binding" 
        /// is returned. If the value being passed in is neither, null will be 
        /// returned. If the value is null, an empty string will be returned.
        /// </summary>
        /// <param name="value">A ParameterBindingInfo object.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;
            // BindingType is tested before BindingInfo so a bare enum value produces a short label
            // such as "Script binding" without needing a format resource.
            if (value is ParameterBindingType)
                return value.ToString() + " binding";
            if (value is ParameterBindingInfo)
                return GetToolTipFromBindingInfo((ParameterBindingInfo)value);
            // Any other type gives null rather than an empty string, so the binding gets no
            // tooltip object at all.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Generates the content to be displayed in the tool tip that is attached 
        /// to the PropertyExplorer's List column items.
        /// 
        /// For point bindings, the expression is formatted as follows:
        /// 
        /// {0} [{1}]{2}
        /// 
        /// Where the expression is a string that contains the point name being bound to, 
        /// followed by the binding's other information in brackets and, if the point's 
        /// quality is not good, the quality on a new line.
        /// 
        /// If the point cannot be resolved, the point name will be represented by a 
        /// question mark ('?') and no quality is shown.
        /// </summary>
        /// <param name="bindingInfo">The ParameterBindingInfo object containing the information 
        /// necessary to format the tool tip.</param>
        public static string GetToolTipFromBindingInfo(ParameterBindingInfo bindingInfo)
        {
            string format = ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_BindingToolTip");
            string content;
            DataPointQuality quality;
            string qualityInfo;
            string tooltipStr;

            // Each case must assign tooltipStr or return; the default throws, so a new binding
            // type added to the enum fails loudly here until it is handled.
            switch (bindingInfo.BindingType)
            {
                case ParameterBindingType.None:
                    // A None binding returns its plain name and skips the 200-character truncation
                    // below.
                    return bindingInfo.BindingType.ToString();
                case ParameterBindingType.Simple:
                    tooltipStr = string.Format(format, bindingInfo.BindingType.ToString(), bindingInfo.BindingExpression);
                    break;
                case ParameterBindingType.Script:
                    // Only a carriage return switches to the multiline format; text using bare
                    // "\n" line breaks keeps the single-line format.
                    if (bindingInfo.BindingExpression.Contains("\r"))
                        format = ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_MultilineScriptBindingToolTip");
                    tooltipStr = string.Format(format, bindingInfo.BindingType.ToString(), bindingInfo.BindingExpression);
                    break;
                case ParameterBindingType.Point:
                    content = "?";
                    qualityInfo = null;
                    // Without a resolved point name the content stays "?" and no quality line is
                    // added, even when a data point exists.
                    if (bindingInfo.DataPoint != null && bindingInfo.DataPoint.PointName != null)
                    {
                        content = bindingInfo.DataPoint.PointName;
                        quality = (Valrotia.DataHubWebView.DataPointQuality)bindingInfo.DataPoint.Quality;
                        // Only qualities below 192 are shown, each on its own line; 192 and above
                        // add nothing.
                        qualityInfo = ((int)quality < 192) ? "\n" + quality.ToString() : null;
                    }
                    // Example: name "Tank1", other info "Level", quality below 192 gives "Tank1
                    // [Level]" followed by a new line and the quality name.
                    content = string.Format("{0} [{1}]{2}", content, bindingInfo.OtherInfo, qualityInfo);
                    // A point binding whose expression starts with "=" also lists that script
                    // under the point details.
                    if (bindingInfo.BindingExpression.StartsWith("="))
                        content += string.Format("\n\nDerived from script:\n{0}", bindingInfo.BindingExpression);
                    tooltipStr = string.Format(format, bindingInfo.BindingType.ToString(), content);
                    break;
                default:
                    throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString
                        ("EX_UnexpectedSwitchValue"), bindingInfo.BindingType));
            }

            // The cap counts the whole formatted string, format text included; a 250-character
            // result becomes its first 200 characters plus "...", 203 in total.
            if (tooltipStr.Length > 200)
                tooltipStr = tooltipStr.Substring(0, 200) + "...";

            return tooltipStr;
        }
    }

    /// <summary>
    /// Value converter used to display a header textblock's tooltip.
    /// </summary>
    public class StringToToolTipConverter : IValueConverter
    {
        /// <summary>
        /// This method simply returns the given value. If the value is an empty 
        /// string or null, the tooltip will not be displayed.
        /// </summary>
        /// <param name="value">A string.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is returned instead of an empty string because an empty string would still open
            // an empty tooltip.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
                return null;
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Value converter designed to enable column identifiers to be resolved by 
    /// an array of anonymous types.
    /// </summary>
    public class AnonymousArrayToElementConverter : IValueConverter
    {
        /// <summary>
        /// Compares the given 'value' and 'parameter' arguments. If they match, the 
        /// object in the containing array corresponding to the 'value' key is returned.
        /// 
        /// In the PropertyEditor, this converter is used to resolve the key being bound 
        /// to in the list items columns (using SelectedObject.Details[].PropertyType.Name).
        /// </summary>
        /// <param name="value">The value (of the Property/Parameter.Type.Name type) being bound to.</param>
        /// <param name="parameter">A string representing the property or parameter being bound to.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value's own ToString must be non-empty as well, so an anonymous object that
            // prints as empty resolves to null.
            if (value is AnonymousClass_Controls && parameter != null && !string.IsNullOrEmpty(value.ToString()))
                return ((AnonymousClass_Controls)value).GetFieldByName(parameter.ToString());
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Determines if the object being passed in should be read only depending on the 
    /// parameter (used for Value/BindingType differentiation).
    /// </summary>
    public class ParameterDetailsToIsReadOnlyConverter : IValueConverter
    {
        /// <summary>
        /// If the object is null, or a Parameter object that is read only, it will be read only.
        /// Otherwise the Value column is read only when the parameter has any binding, and the 
        /// BindingType column is read only when the parameter is not bindable. Objects that are 
        /// not Parameter objects are not read only.
        /// </summary>
        /// <param name="value">A Parameter object containing the 'isReadOnly' DataNode.</param>
        /// <param name="parameter">A enum denoting whether or not to check for read-only.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Parameter prop;
            PropertyEditorPurposes purpose;

            // A null row is read-only, while a non-Parameter object is editable; the two cases are
            // kept apart on purpose by the order of these checks.
            if (value == null)
                return true;
            prop = value as Parameter;
            if (prop == null)
                return false;
            // A read-only Parameter locks every column, so this check comes before the purpose is
            // looked at.
            if (prop.IsReadOnly)
                return true;
            // A missing or mistyped ConverterParameter leaves the cell read-only rather than
            // editable.
            if (!(parameter is PropertyEditorPurposes))
                return true;
            purpose = (PropertyEditorPurposes)parameter;
            switch (purpose)
            {
                case PropertyEditorPurposes.Value:
                    // The Value cell can only be edited while the parameter has no binding; any
                    // binding makes the bound source supply the value.
                    return ((ParameterBindingType)prop.BindingType != ParameterBindingType.None);
                // The expanded value and the three binding-expression columns are always editable
                // once the Parameter itself is not read-only.
                case PropertyEditorPurposes.ValueExpanded:
                case PropertyEditorPurposes.PointBindingExpression:
                case PropertyEditorPurposes.SimpleBindingExpression:
                case PropertyEditorPurposes.ScriptBindingExpression:
                    return false;
                case PropertyEditorPurposes.BindingType:
                    if (prop.IsReadOnly)
                        return true;
                    // The BindingType column opens only for bindable parameters.
                    return !prop.IsBindable;
                default:
                    // An unknown purpose is traced and treated as read-only.
                    Trace.TraceError(string.Format("Unexpected column '{0}'. Unable to determine if the column should be ReadOnly.",
                        parameter.ToString()), true);
                    return true;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts null to Collapsed
    /// </summary>
    public class EqualIntegersToVisibiltyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Int32 value1;
            Int32 value2;

            // A null value collapses the element whatever the parameter is.
            if (value == null)
                return Visibility.Collapsed;
            if (parameter != null)
            {
                // Both sides are parsed from their text, so a number bound as 5 and a parameter
                // written as "5" compare equal; text that is not an integer collapses the element.
                if (Int32.TryParse(value.ToString(), out value1) && Int32.TryParse(parameter.ToString(), out value2))
                {
                    return value1 == value2 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts null to Collapsed
    /// </summary>
    public class NotEqualIntegersToVisibiltyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Int32 value1;
            Int32 value2;

            if (value == null)
                return Visibility.Collapsed;
            if (parameter != null)
            {
                // Unlike a plain inequality, a value or parameter that fails to parse collapses
                // the element instead of showing it.
                if (Int32.TryParse(value.ToString(), out value1) && Int32.TryParse(parameter.ToString(), out value2))
                {
                    // Example: value 3 with parameter "5" is Visible; value 5 with "5" is
                    // Collapsed.
                    return value1 != value2 ? Visibility.Visible : Visibility.Collapsed; 
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A converter to display a distinct header textblock when the Option's data 
    /// differs from its default by making the given option bold.
    /// </summary>
    public class OptionIsDefaultToFontWeightConverter : IValueConverter
    {
        /// <summary>
        /// This method expects the given 'value' to be an OptionAttribute object. If 
        /// the object's Value is equal to its DefaultValue, FontWeights.Normal will be 
        /// returned. Otherwise, FontWeights.Bold will be returned.
        /// </summary>
        /// <param name="value">An OptionAttribute object.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            OptionAttribute option;

            // Every fallback returns Normal, so only a real difference from the default makes the
            // text bold.
            if (value == null)
            {
                Trace.TraceWarning("Value is null.", true);
                // The weight is returned as its name string, which the binding turns back into a
                // FontWeight.
                return FontWeights.Normal.ToString();
            }
            option = value as OptionAttribute;
            if (option == null)
            {
                Trace.TraceWarning(string.Format("Unexpected Type ({0}). Value should be OptionAttribute."
                    , value.GetType().Name), true);
                return FontWeights.Normal.ToString();
            }
            // A missing Value or DefaultValue is traced and shown as Normal rather than treated as
            // a difference.
            if (option.Value == null || option.DefaultValue == null)
            {
                Trace.TraceWarning(string.Format("OptionAttribute Value and/or DefaultValue is null ({0})"
                    , option.LabelKey), true);
                return FontWeights.Normal.ToString();
            }
            // The cast to object makes this the value's own Equals, so boxed values must match in
            // type too: an int 1 and a long 1 are not equal and would show bold.
            if (!((object)option.Value).Equals(option.DefaultValue))
                return FontWeights.Bold.ToString();
            return FontWeights.Normal.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
