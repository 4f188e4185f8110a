/*
 * Translates between the two binding-type enumerations by member name, and maps a binding type to
 * the error category reported for it; each conversion falls back to a None or InvalidValue member
 * instead of throwing when no match exists.
 */
using System;
using Scripting.SSharp.Runtime;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView
{
    public static class BindingTypeConverterExtensions
    {
        public static Valrotia.DataHubWebView.Controls.BindingType ToControlHelperBindingType(this ParameterBindingType value)
        {
            // Matching is by exact, case-sensitive name, so a member whose name has no counterpart
            // in the target enum returns None rather than letting Enum.Parse throw.
            if (!Enum.IsDefined(typeof(Valrotia.DataHubWebView.Controls.BindingType), value.ToString()))
                return Valrotia.DataHubWebView.Controls.BindingType.None;

            return (BindingType)Enum.Parse(typeof(BindingType), value.ToString(), false);
        }

        public static ParameterBindingType ToParameterBindingType(this Valrotia.DataHubWebView.Controls.BindingType value)
        {
            if (!Enum.IsDefined(typeof(ParameterBindingType), value.ToString()))
                return ParameterBindingType.None;

            return (ParameterBindingType)Enum.Parse(typeof(ParameterBindingType), value.ToString(), false);
        }

        public static ParameterErrorType ToParameterErrorType(this ParameterBindingType value)
        {
            switch(value)
            {
                // None and any unlisted value both report InvalidValue.
                case ParameterBindingType.None: return ParameterErrorType.InvalidValue;
                case ParameterBindingType.Point: return ParameterErrorType.PointBinding;
                case ParameterBindingType.Simple: return ParameterErrorType.SimpleBinding;
                case ParameterBindingType.Script: return ParameterErrorType.Script; 
                default: return ParameterErrorType.InvalidValue;
            }
        }
    }
}
