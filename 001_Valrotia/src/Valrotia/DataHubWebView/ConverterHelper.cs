/*
 * Chooses a WPF value converter for a property editor from its editor type name, and works out
 * which type such a converter should target. GetConverter(Parameter, purpose) resolves an editor
 * type string and passes it to GetConverter(string), which matches the lower-cased name to a new
 * converter instance or null. GetTrueTargetType is a separate lookup with no shared state, and the
 * class holds no fields.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Valrotia.DataHubWebView.Diagnostics;


namespace Valrotia.DataHubWebView
{
  public static class ConverterHelper
  {
    /// <summary>
    /// The checks run in order, so a PathGeometry, whether declared as inputType or found as the
    /// runtime value, maps to String before any other rule. An Object input with a
    /// BindingParameterHelper parameter takes the helper's TargetType.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Type GetTrueTargetType(IValueConverter converter, Type inputType, object value, object parameter)
    {
      if (inputType == typeof(System.Windows.Media.PathGeometry))
      {
        return typeof(String);
      }
      else if (value != null && value.GetType() == typeof(System.Windows.Media.PathGeometry))
      {
        return typeof(String);
      }
      else if (inputType == typeof(Object) && parameter is BindingParameterHelper)
      {
        return (parameter as BindingParameterHelper).TargetType;
      }
      else if (inputType == null && value != null)
      {
        return value.GetType();
      }
      else if (inputType != null && inputType.IsGenericType && inputType.GetGenericTypeDefinition() == typeof(Nullable<>))
      {
        return Nullable.GetUnderlyingType(inputType);
      }

      return inputType;
    }


    /// <summary>
    /// The Value and ValueExpanded purposes read parameter.EditorType, so parameter must be
    /// non-null for them. BindingType uses a fixed name that resolves to the enum converter, and
    /// any other purpose throws ArgumentException.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static IValueConverter GetConverter(Parameter parameter, PropertyEditorPurposes editorPurpose = PropertyEditorPurposes.Value)
    {
      string editorType = null;
 
      switch (editorPurpose)
      {
        default:
          throw new ArgumentException(String.Format("Unexpected value '{0}' for editorPurpose", editorPurpose), "editorPurpose");


        case PropertyEditorPurposes.Value:
        case PropertyEditorPurposes.ValueExpanded:
          // For "builder" editors, EditorTypeClass is looked up in place of the generic name
          // "builder".
          editorType = parameter.EditorType == "builder" ? parameter.EditorTypeClass : parameter.EditorType;
          break;


        case PropertyEditorPurposes.BindingType:
          editorType = "BindingType";
          break;
      }


      return GetConverter(editorType);
    }


    /// <summary>
    /// Null or empty names return null without a warning. Unknown names log a trace warning and
    /// also return null. Several recognised names map to null too, so a null result does not show
    /// whether the name was known. Each match builds a new converter instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static IValueConverter GetConverter(string editorType)
    {
      IValueConverter converter = null;
      string type = null;


      if (String.IsNullOrEmpty(editorType))
        return null;

      // Lower-casing makes the match case-insensitive, so "TrueFalse" hits the "truefalse" case.
      type = editorType.ToLower();


      switch (type)
      {
        default:
          // editorType is already known to be non-empty here, so the warning shows the name with
          // its original casing.
          Trace.TraceWarning(String.Format("Unexpected EditorType ('{0}')", ((editorType==null) ? (String)null : editorType.ToString())), true);
          break;


        case "general":
        case "text":
        case "multilinegeneral":
          converter = new TextEditorTypeConverter();
          break;


        case "enum":
        case "bindingtype":
          converter = new EnumEditorTypeConverter();
          break;


        case "range":
        case "size":
        case "rect":
          converter = new SizeEditorTypeConverter();
          break;


        case "point":
          converter = new SizeEditorTypeConverter();
          break;


        case "pushpins":
          converter = null;
          break;


        case "duration":
        case "timespan":
        case "repeatbehavior":
          converter = new DurationEditorTypeConverter();
          break;


        case "repeatbehaviornotimespan":
          converter = new RepeatBehaviorNoTimespanEditorTypeConverter();
          break;


        case "path":
          converter = new PathEditorTypeConverter();
          break;


        case "boolean":
        case "bool":
        case "truefalse":
        case "checkbox":
        case "togglebutton":
        case "simplebutton":
          converter = new BooleanEditorTypeConverter();
          break;


        case "script":
        case "imageuri":
        case "symboluri":
        case "mediauri":
        case "pageuri":
        case "selectpages":
        case "itempicker":
        case "stringlist":
        case "combobox":
        case "datapoint":
          converter = null;
          break;


        // "builder", "collectioncount" and "objecttostring" all get a NullStringConverter built
        // with a null argument.
        case "builder":
          converter = new NullStringConverter(null);
          break;


        case "color":
        case "brush":
          converter = new ColorEditorTypeConverter();
          break;


        case "location":
          converter = new LocationEditorTypeConverter();
          break;


        case "pointselector":
          converter = new PointSelectorTypeConverter();
          break;


        case "collectioncount":
          converter = new NullStringConverter(null);
          break;


        case "objecttostring":
          converter = new NullStringConverter(null);
          break;


        case "targetplatforms":
          converter = null;
          break;


        case "none":
        case "readonly":
          converter = null;
          break;
      }

      return converter;
    }


    /// <summary>
    /// NoInlining asks the JIT to keep this as a real call rather than inline the constant false.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static Boolean AlwaysFalse()
    {
      return false;
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static Boolean AlwaysTrue()
    {
      return true;
    }
  }
}
