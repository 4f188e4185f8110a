using System;
using System.Windows.Threading;

namespace Valrotia
{
	/// <summary>
	/// A JavaScript-style single-shot timeout, capable of executing any lambda expression within
	/// an arbitrary User Interface thread.
	/// </summary>
	public class OneShotTimer
	{
		/// <summary>
		/// A parameterless delegate, such as '() => { }'.
		/// </summary>
		public delegate void Lambda();

		private Delegate TickAction;

		private DispatcherTimer MyTimer;

		private bool HasFired;

		/// <summary>
		/// Constructs and starts a single-shot JavaScript-style timeout, like
		///
		/// OneShotTimeout = setTimeout(function { }, 3000);
		/// </summary>
		/// <param name="dispatcher"></param>
		/// <param name="waitTime"></param>
		/// <param name="action"></param>
		public OneShotTimer(Dispatcher dispatcher, TimeSpan waitTime, Lambda action)
		{
			// The tick runs on the thread of the given dispatcher, so the action runs on that UI
			// thread.
			MyTimer = new DispatcherTimer(DispatcherPriority.Normal, dispatcher);
			TickAction = action;
			MyTimer.Interval = waitTime;
			MyTimer.Tick += Timer_Tick;
			MyTimer.Start();
		}

		void Timer_Tick(object sender, EventArgs e)
		{
			// HasFired guards against a second tick queued before Stop takes effect, so the action
			// runs at most once.
			if (!HasFired)
			{
				HasFired = true;
				MyTimer.Stop();
				// If the action throws, MyTimer is not cleared but the timer is already stopped.
				TickAction.DynamicInvoke();
				MyTimer = null;
			}
		}
	}
}
