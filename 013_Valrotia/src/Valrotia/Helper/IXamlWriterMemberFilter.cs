/*
 * Contract for deciding whether an object should be written, and whether each property should be
 * written given its current value.
 */
using System.Reflection;

namespace Valrotia.Helper
{
    public interface IXamlWriterMemberFilter
    {
        bool ShouldWrite();
        bool ShouldWriteProperty(PropertyInfo property, object currentValue);
    }
}
