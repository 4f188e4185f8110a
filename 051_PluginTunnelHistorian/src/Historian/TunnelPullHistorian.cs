/*
 * Pulls historical data through a tunnel. A timer keeps asking the remote end, through the
 * streamer, to start sending history for this connection's label. Points handed to Write are
 * forwarded to the historian named by the RemoteHistorian setting, and the write runs on that
 * historian's thread. RequestInterlock keeps overlapping timer ticks from sending at the same
 * time. A one-shot ResetToId setting is cleared once a request has been sent.
 */
using Valrotia;
using Valrotia.Historian;
using Valrotia.Streaming;
using Plugin_GeneralHistorian;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin_TunnelHistorian.Historian
{
    [HistorianAttribute(
        Id = "TunnelPullHistorian",
        Name = "Tunnel (Pull)",
        LicenseKey = "MIR"
        )]
    public class TunnelPullHistorian : TunnelHistorian
    {
        /// <summary>
        /// Hides the base factory, so connections of this type get a pull-specific config object
        /// bound to the owning thread.
        /// </summary>
        new public static IHistorianConnection CreateConnection( ThreadClass owner)
        {
            TunnelPullHistorianConnectionConfig ret = new TunnelPullHistorianConnectionConfig();
            ret.Thread = owner;
            return ret;
        }

        /// <summary>
        /// Set to 1 while a forwarding request is in progress and back to 0 in the finally block; a
        /// tick that finds it already at 1 skips its request and returns false.
        /// </summary>
        private int RequestInterlock = 0;

        #region HistorianThread Overrides
        private Timer ForwardStartTimer = null;

        public override void Initialize( HistorianThread owner, HistorianSettings settings )
        {
            base.Initialize( owner, settings );
            // The first request goes out two seconds after initialization, then one every ten
            // seconds until Uninitialize disposes the timer; ticks run on thread-pool threads,
            // hence the interlock.
            ForwardStartTimer = new Timer( OnForwardStartTimerTick, null, 2000, 10000 );
        }

        /// <summary>
        /// The requests stop with the connection's thread.
        /// </summary>
        public override void Uninitialize( )
        {
            // Stops further ticks before the base teardown runs; the null check covers an
            // Uninitialize with no prior Initialize.
            ForwardStartTimer?.Dispose( );
            base.Uninitialize( );
        }

        private void OnForwardStartTimerTick( object state )
        {
            RequestForwarding();
        }
        /// <summary>
        /// Returns true only when this call sent the request; returns false when another call held
        /// the interlock or Send failed.
        /// </summary>
        bool RequestForwarding( )
        {
            bool gotSent = false;
            if( Interlocked.Exchange( ref RequestInterlock, 1 ) == 0 )
            {
                try
                {
                    string requestStrategy = Settings.GetString( "ForwardingStrategy" );
                    string requestId = Settings.GetString( "ForwardingId" );
                    string resetToId = Settings.GetString( "ResetToId" );
                    // After the fixed arguments, the request carries the strategy, this
                    // connection's label, the reset id and the forwarding id, in that order.
                    gotSent = Streamer.Send( "HistorianStartTunnel", "HistorianStartTunnelResponse", "", false, requestStrategy, Owner.HistorianConnection.Label, resetToId, requestId );
                    if( !gotSent )
                    {
                        if( Streamer.Target == null )
                        {
                            // The error prefers the configured connection label; with no label,
                            // host h1 and port 4600 would show as h1:4600.
                            string hostPort = string.IsNullOrEmpty( Streamer.ConnLabel ) ? $"{Streamer.Hostname}:{Streamer.Port}": Streamer.ConnLabel;
                            Log( LogLevel.Error, "Could not locate an open tunnel to {0}", hostPort );
                        }
                        else
                        {
                            Log( LogLevel.Error, "Request to start historical data transmission failed" );
                        }
                    }
                    else
                    {
                        // ResetToId is one-shot: after a successful send it is blanked in settings
                        // so later ticks don't repeat the reset, and a GeneralHistorianMain main
                        // thread asynchronously zeroes its stored reset location for this label.
                        if( !string.IsNullOrEmpty( resetToId ) )
                        {
                            Settings.SetPropertyValue( "ResetToId", "" );
                            if( Owner.MainThread is GeneralHistorianMain mainThread )
                            {
                                mainThread.RunInMainlineAsync( ( ) => { mainThread.ZeroResetLocation( Owner.HistorianConnection.Label ); } );
                            }
                        }
                    }
                }
                finally
                {
                    // Released even if Send or logging throws, so the next tick can try again.
                    Interlocked.Exchange( ref RequestInterlock, 0 );
                }
            }

            return gotSent;
        }

        #endregion

        #region HistorianConnectionThread Overrides

        /// <summary>
        /// Returns false on a missing setting, target or thread, on a failed write, and on any
        /// exception, which is logged as fatal rather than rethrown.
        /// </summary>
        public override async Task<bool> Write( IEnumerable<PointVQT> points )
        {
            bool success = false;
            try
            {
                GeneralHistorianMain mainThread = Owner.MainThread as GeneralHistorianMain;
                string targetHistorian = Settings.GetString( "RemoteHistorian" );
                if( !string.IsNullOrEmpty( targetHistorian ) )
                {
                    HistorianConnection target = null; ;
                    // The lookup runs synchronously on the main thread, so target is set before
                    // the null check below.
                    mainThread.RunInMainlineSync( ( ) => { target = mainThread.GetHistorianConnection( targetHistorian ); } );
                    if( target != null )
                    {
                        HistorianThread thread = target.Thread as HistorianThread;
                        if( thread != null )
                        {
                            // The target's MaxBufferedValues becomes this connection's buffer
                            // limit when positive; zero or negative leaves the limit unchanged.
                            int buffered = ( int ) thread.HistorianConnection.Settings.GetInt( "MaxBufferedValues" );
                            if( buffered > 0 )
                            {
                                Owner.SetMaxBufferedValues( buffered );
                            }
                            // The write runs on the target historian's thread, and its awaited
                            // result is stored in success, which is read right after RunInThread
                            // returns.
                            thread.RunInThread( ( ) => { success = Task.Run( async ( ) => { return await thread.WritePointsImmediately( points ); } ).Result; } );
                            if( !success )
                            {
                                Log( LogLevel.Error, "Failed to write {0} points to {1} historian named: {2}", points.Count(), target.HistorianType, targetHistorian );
                            }
                        }
                        else
                        {
                            Log( LogLevel.Error, "No running thread for historian named: {0}", targetHistorian );
                        }
                    }
                    else
                    {
                        Log( LogLevel.Error, "No target historian named: {0}", targetHistorian );
                    }
                }
                else
                {
                    Log( LogLevel.Error, "No target historian name configured" );
                }
            }
            catch( Exception ex )
            {
                Log( LogLevel.Fatal, "Error while writing to target historian: {0}", ex.Message );
            }

            return success;
        }
        #endregion

        #region DataHub Command Handlers

        public void HistorianStartTunnelResponseHandler( )
        {
            // do nothing - just to avoid unknown command handler warnings
        }

        #endregion

    }
}
