/*
 * Extends the general historian thread so that any points still waiting are flushed before the
 * base termination runs; Run only defers to the base.
 */
using System.Timers;
using Valrotia;
using System.IO.Compression;
using System.Net.Mime;
using System.Net.NetworkInformation;
using Plugin_GeneralHistorian;
using System.Collections.Concurrent;


namespace Plugin_TunnelHistorian
{
    public class TunnelHistorianThread : GeneralHistorianThread
    {
        public override void Run()
        {
            base.Run();
        }

        public override void OnTerminate()
        {
            if (WaitingPointCount > 0)
            {
                Flush();
            }

            base.OnTerminate();
        }
    }
}
