using System.Reflection;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// An item of a property editor's list whose columns are bound by field name: a derived item
    /// gives each column as a public property or field.
    /// </summary>
    public class AnonymousClass_Controls
    {
        /// <summary>
        /// The value of the item's public property or field of that name; null when it has none.
        /// </summary>
        public object GetFieldByName(string name)
        {
            PropertyInfo property = GetType().GetProperty(name);
            if (property != null)
                return property.GetValue(this, null);
            FieldInfo field = GetType().GetField(name);
            return field != null ? field.GetValue(this) : null;
        }
    }
}
