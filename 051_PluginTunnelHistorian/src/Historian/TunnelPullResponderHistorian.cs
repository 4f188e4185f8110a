/*
 * Serves as the responder side of the pull tunnel. It builds a packet streamer over the DataHub
 * sender held in its connection config. It then registers itself with the tunnel main thread under
 * the streamer's id.
 */
using Valrotia;
using Valrotia.Historian;
using Valrotia.Streaming;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Plugin_TunnelHistorian.Historian
{
    [HistorianAttribute(
        Id = "TunnelPullResponderHistorian",
        Name = "Tunnel (Pull Responder)",
        LicenseKey = "MIR",
        IsHidden = true
        )]
    public class TunnelPullResponderHistorian : TunnelHistorian
    {
        new public static IHistorianConnection CreateConnection ( ThreadClass owner )
        {
            TunnelPullResponderHistorianConnectionConfig ret = new TunnelPullResponderHistorianConnectionConfig();
            ret.Thread = owner;
            return ret;
        }

        public override void Initialize ( HistorianThread owner, HistorianSettings settings )
        {
            base.Initialize( owner, settings );
            string remoteHistorian = settings.GetString( "RemoteHistorian" );

        }

        public override void CreateStreamer ( )
        {
            // Creates the streamer only once; later calls keep the existing one and its
            // registration.
            if( Streamer == null )
            {
                DataHubCommandSender dh = ( _Owner.HistorianConnection as TunnelPullResponderHistorianConnectionConfig ).Sender;
                Streamer = new PacketStreamer( Owner, dh );
                Streamer.StateChanged += Streamer_StateChanged;
                TunnelHistorianMain main = TunnelHistorianMain.Current;
                // Registration runs synchronously on the main thread and is keyed by StreamId, so
                // it is in place when CreateStreamer returns.
                main.RunInMainlineSync( ( ) => { main.AddActiveHistorian( Streamer.StreamId, this ); } );
            }
        }

        /// <summary>
        /// Replaces the streamer's sender; Streamer must already exist, so this call has to come
        /// after CreateStreamer.
        /// </summary>
        public void SetSender(DataHubCommandSender sender)
        {
            Streamer.SetSender(sender);
        }
    }

}
