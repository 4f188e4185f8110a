// Stand-in for the native DataHub core (see Host.cs): the plugin threads the hub runs for a plugin.
using System.Linq;
using Valrotia;

namespace DataHub
{
    public partial class Host
    {
        /// <summary>
        /// The running threads of the plugin.
        /// </summary>
        public ThreadClass[] ThreadsOf(PluginClass plugin)
        {
            HostPlugin hp = loaded.FirstOrDefault(p => p.Plugin == plugin);
            return hp == null ? new ThreadClass[0] : ThreadsOf(hp).Select(t => t.Thread).ToArray();
        }
    }
}
