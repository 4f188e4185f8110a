/*
 * Switches a historian connection to a new plugin type. When a template of the same type Id
 * exists, it also resets the connection's settings, enabled state and read and connection flags
 * from that template.
 */
using System.Linq;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Extras
{
    public static class HistorianConnectionExtension
    {
        public static void SetHistorianType(this HistorianConnection conn,
            HistorianPluginType historianType,
            System.Collections.Generic.IEnumerable<HistorianConnection> connectionTemplates)
        {
            conn.HistorianType = historianType;
            // setting defaults
            var theTemplate = connectionTemplates.SingleOrDefault(x => x.HistorianType.Id == historianType.Id);

            if (theTemplate != null)
            {
                conn.Settings.CopyFrom(theTemplate.Settings);
                conn.IsEnabled = conn.Settings.IsEnabled;
                conn.IsReadConnection = theTemplate.IsReadConnection;
                conn.CanRead = theTemplate.CanRead;
                conn.ConnectionFlags = theTemplate.ConnectionFlags;
            }
        }
    }
}
