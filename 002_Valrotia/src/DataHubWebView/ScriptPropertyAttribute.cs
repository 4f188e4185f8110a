using System;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// This attribute indicates that the implementation for generating XAML to support scripting of class
    /// values should not be supplied for this property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ScriptPropertyAttribute : Attribute
    {
#region Member variables
        private bool m_Register;
#endregion
    }
}
