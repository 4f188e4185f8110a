using Valrotia;
using Valrotia.Historian;
using Plugin_GeneralHistorian;

namespace Plugin_OsiPi
{
    /// <summary>
    /// Holds the thread and provides for startup and shutdown of the thread
    /// </summary>
    public class PiThread : GeneralHistorianThread
    {
        public override void Run()
        {
            // All thread work is inherited from GeneralHistorianThread.
            base.Run();
        }
    }

}
