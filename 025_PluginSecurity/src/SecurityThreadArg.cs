/*
 * Bundles the plugin, initialize-only flag and reset type that a SecurityThread is created with.
 */
using Valrotia ;

namespace Plugin_Security
{
	public class SecurityThreadArg {
		public PluginClass Plugin ;
		public SecurityInitializeType InitType ;

		public bool InitOnly ;
		public SecurityThreadArg(PluginClass plugin, bool initialize_only, SecurityInitializeType type) {
			Plugin = plugin ;
			InitOnly = initialize_only ;
			InitType = type ;
		}
	}
}
