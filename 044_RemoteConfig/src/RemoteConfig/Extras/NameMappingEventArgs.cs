/*
 * Carries the points given to the constructor and an AlternateNames sequence that stays null until
 * something assigns it.
 */
using Valrotia.DataHubAPI;
using System.Collections.Generic;

namespace RemoteConfig.Extras
{
    public class NameMappingEventArgs
    {
        public IEnumerable<DataPointBase> Points;
        public IEnumerable<string> AlternateNames;

        public NameMappingEventArgs(IEnumerable<DataPointBase> points)
        {
            Points = points;
        }
    }
}
