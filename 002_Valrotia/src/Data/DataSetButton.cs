/*
 * A WPF Button subclass that adds no behavior of its own.
 */
using System.Windows.Controls;

namespace Valrotia.Data
{
    public class DataSetButton : Button
    {
        public DataSetButton()
        {
        }
    }
}
