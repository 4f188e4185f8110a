/*
 * An empty Windows Forms user control with only a constructor.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Valrotia
{
    public class ConfigurationHostControl : UserControl
    {
        public ConfigurationHostControl()
        {
        }
    }
}
