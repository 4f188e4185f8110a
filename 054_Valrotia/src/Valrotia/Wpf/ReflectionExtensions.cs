using System;
using System.Linq;
using System.Reflection;

namespace Valrotia.Wpf
{
    /// <summary>
    /// Names of types and methods as the script help shows them.
    /// </summary>
    public static class ReflectionExtensions
    {
        /// <summary>
        /// The type's short name, with generic arguments: List&lt;String&gt;.
        /// </summary>
        public static string TypeName(this Type type)
        {
            if (!type.IsGenericType)
                return type.Name;
            string name = type.Name.Substring(0, type.Name.IndexOf('`'));
            return name + "<" + string.Join(", ", type.GetGenericArguments().Select(TypeName)) + ">";
        }

        /// <summary>
        /// The method as it is called, Round(value, digits), or, not callable, with its types:
        /// Double Round(Double value, Int32 digits).
        /// </summary>
        public static string GetSignature(this MethodInfo method, bool callable)
        {
            var parameters = method.GetParameters().Select(p => callable ? p.Name : p.ParameterType.TypeName() + " " + p.Name);
            string call = method.Name + "(" + string.Join(", ", parameters) + ")";
            return callable ? call : method.ReturnType.TypeName() + " " + call;
        }

        /// <summary>
        /// Hides the window's minimize and maximize buttons.
        /// </summary>
        public static void HideMinimizeAndMaximizeButtons(this System.Windows.Window window)
        {
            WindowWrapper.ShowMinimizeAndMaximizeButtons(new System.Windows.Interop.WindowInteropHelper(window).Handle, false, false);
        }
    }
}
