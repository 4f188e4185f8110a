using System;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The converter parameter of a parameter's target path binding: it carries the type of the
    /// bound member, which the value converters convert to when the binding asks for Object.
    /// </summary>
    public class BindingParameterHelper
    {
        public object Parameter { get; private set; }
        public Type TargetType { get; private set; }

        public BindingParameterHelper(object parameter, Type targetType)
        {
            Parameter = parameter;
            TargetType = targetType;
        }
    }
}
