/*
 * Declares a contract for types exposing a readable, replaceable TableData value.
 */
namespace Valrotia.DHWebViewNetAPI
{
    public interface IDataTable
    {
        TableData TableData { get; set; }
    }
}
