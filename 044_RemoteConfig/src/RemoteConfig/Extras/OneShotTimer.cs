/*
 * Runs an action once on a given dispatcher's thread after a delay, using a DispatcherTimer that
 * is started in the constructor and stopped on its first tick.
 */
using System;
using System.Windows.Threading;

namespace RemoteConfig.Extras
{
    internal class OneShotTimer
    {
        public delegate void Lambda ( );

        private Delegate TickAction;
        private DispatcherTimer MyTimer;
        private bool HasFired = false;

        public OneShotTimer ( Dispatcher dispatcher, TimeSpan waitTime, Lambda action )
        {
            MyTimer = new DispatcherTimer ( DispatcherPriority.Normal, dispatcher );
            TickAction = action;
            MyTimer.Interval = waitTime;
            MyTimer.Tick += Timer_Tick;
            MyTimer.Start ( );
        }

        private void Timer_Tick ( object sender, EventArgs e )
        {
            // HasFired blocks a second tick from running the action again, and the timer is
            // stopped before the action runs.
            if ( ! HasFired) {
                HasFired = true;
                MyTimer.Stop ( );
                TickAction.DynamicInvoke ( null );
                MyTimer = null;
            }
        }
    }
}
