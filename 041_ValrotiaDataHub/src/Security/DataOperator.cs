using System;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Base of the objects that read and write the security database. They live as long as the
    /// plugin (no remoting lease runs out), and the one reader, writer and remote configuration
    /// on the plugin's SQLite settings database are reached through this class.
    /// </summary>
    public abstract class DataOperator : MarshalByRefObject
    {
        public static DataSelector Selector { get; } = new DataSelector_SQLite();
        public static DataUpdater Updater { get; } = new DataUpdater_SQLite();
        public static RemoteConfig RemoteConfig { get; } = new RemoteConfig();

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
