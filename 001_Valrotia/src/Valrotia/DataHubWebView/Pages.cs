using System.Collections.Generic;
using System.Xml.Serialization;
using Valrotia.DataHubWebView.Controls;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Container for Pages composing an Application.
    /// </summary>
    public class Pages : List<PageConfig>
    {
        /// <summary>
        /// Constructs an instance of <see cref="Pages"/> class.
        /// </summary>
        public Pages()
        {
        }

    }
}
