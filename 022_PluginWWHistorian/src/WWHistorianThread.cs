/*
 * Thread type the connection config names; Run simply calls GeneralHistorianThread's Run.
 */
using System.Xml.Serialization;

using Valrotia;

using Plugin_GeneralHistorian;

namespace Plugin_WWHistorian
{
    public class WWHistorianThread : GeneralHistorianThread
    {
        public override void Run()
        {
            base.Run();
        }
    }
}
