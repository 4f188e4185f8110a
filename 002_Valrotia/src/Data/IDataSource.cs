/*
 * Contract for a named row source that can copy itself and give bindable data for a Connector.
 */
using System.Collections;

namespace Valrotia.Data
{
    public interface IDataSource
    {
        string Name { get; }
        DataRowCollection Rows { get; }
        IDataSource Copy(bool addPrefix);
        IList GetBindableData(Connector connector);
    }
}
