using System;
using System.Diagnostics;
using System.Threading;

namespace Valrotia
{
	/// <summary>
	/// High Resolution Timer general interface and functionality
	/// </summary>
	public abstract class HighResTimer : IDisposable
	{
		/// <summary>
		/// Set to 1 while a user callback runs, so that a tick arriving meanwhile is counted as
		/// missed and not run alongside it.
		/// </summary>
		protected int TimerInterlock = 0;

		/// <summary>
		/// Number of ticks missed. This is a count of the number of times the previous tick interval has not completed.
		/// </summary>
		public long MissedTicks { get; protected set; }

		/// <summary>
		/// The total number of OnTimerTick calls. This includes the number that were missed.
		/// </summary>
		public long TotalTicks { get; protected set; }

		/// <summary>
		/// The number of ticks that happened. This does NOT include missed ticks.
		/// </summary>
		public long TickCount
		{
			get
			{
				return TotalTicks - MissedTicks;
			}
		}

		/// <summary>
		/// This is the total elapsed ms for the nominal duration of the timer. This does NOT include the delay of the actual
		/// timer, so a 10ms timer that's long by 10% will therefore say 100 instead of 110, but will still have Total ticks of 11
		/// instead of 10.
		/// </summary>
		public long ExpectedElapsedMs
		{
			get
			{
				// Elapsed time of the tick now being handled: the due time for the first tick,
				// then one interval per tick after it. For example, with due time 50, interval 10
				// and TotalTicks 3, this gives 70.
				return (_interval * (TotalTicks - 1)) + _dueTime;
			}
		}

		/// <summary>
		/// The analysis delta between the current time and what the actual time should be. A positive delta means we're
		/// running slow (have a positive drift).
		/// </summary>
		public TimeSpan Delta { get; protected set; }

		/// <summary>
		/// Delay between ticks in ms.
		/// </summary>
		public double DelayTime { get; protected set; }

		/// <summary>
		/// Actual delay measured between ticks in ms.
		/// </summary>
		public double ActualDelayTime { get; protected set; }

		protected int _interval;
		protected int _dueTime;

		protected TimerCallback ThreadingTimerHandler;
		private TimerCallback UserCallback;
		public DateTime StartTime { get; protected set; }
		private DateTime LastTickTime;
		public HighResTimer(int dueTime, int intervalMS, TimerCallback callback)
		{
			_interval = intervalMS;
			_dueTime = dueTime;
			UserCallback = callback;
		}

		protected void CallUserCallback(object state)
		{
			// Counted before the lock, so TotalTicks includes ticks that are skipped.
			TotalTicks++;

			// Timer actions should be atomic. If this tick interrupts a previous one, we have to eat it.
			if (Interlocked.Exchange(ref TimerInterlock, 1) == 0)
			{
				try
				{
					DateTime now = DateTime.UtcNow;

					// Record how long it's been since we last ran.
					ActualDelayTime = (now - LastTickTime).TotalMilliseconds;
					LastTickTime = now;

					Delta = now - StartTime - TimeSpan.FromMilliseconds(ExpectedElapsedMs);

					UserCallback(state);
				}
				catch
				{
				}
				finally
				{
					Interlocked.Exchange(ref TimerInterlock, 0);
				}
			}
			else
			{
				MissedTicks++;
				// Note: this should be happening quite seldom, it's basically "normal" but should be somewhat proportional
				// to the length of time that your handlers take. The longer your handlers take, the more likely this is.
			}
		}

		public virtual void Start()
		{
			StartTime = DateTime.UtcNow;
		}

		public virtual void Stop()
		{

		}

		/// <summary>
		/// Restarts the timing baseline, so Delta and the tick counts refer to the new schedule.
		/// </summary>
		public virtual void Change(int delayTime, int intervalTime)
		{
			_dueTime = delayTime;
			_interval = intervalTime;
			StartTime = DateTime.UtcNow;
			TotalTicks = 0;
			MissedTicks = 0;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposedValue)
			{
				if (disposing)
				{
					Stop();
				}
				this.disposedValue = true;
			}
		}

		public delegate void ElapsedTimerDelegate();
		private bool disposedValue;
	}

	/// <summary>
	/// High Resolution Timer returns at approximately the interval specified consistently using absolute math but it will
	/// slowly drift as time goes on.
	/// </summary>
	public class SystemTimer : HighResTimer
	{
		protected System.Threading.Timer InnerTimer;

		public SystemTimer(int dueTime, int intervalMS, TimerCallback callback)
			: base(dueTime, intervalMS, callback)
		{
		}

		private void InternalTickHandler(object sender)
		{
			CallUserCallback(sender);
		}

		protected void BaseStart()
		{
			base.Start();
		}

		public override void Start()
		{
			BaseStart();
			InnerTimer = new System.Threading.Timer(new TimerCallback(InternalTickHandler), null, _dueTime, _interval);
		}

		public override void Stop()
		{
			if (InnerTimer != null)
			{
				// Halts further callbacks before disposing, although a callback already queued may
				// still run.
				InnerTimer.Change(System.Threading.Timeout.Infinite, -1);
				InnerTimer.Dispose();
				InnerTimer = null;
			}
			base.Stop();
		}

		public override void Change(int delayTime, int intervalTime)
		{
			base.Change(delayTime, intervalTime);
			if (InnerTimer != null)
				InnerTimer.Change(delayTime, intervalTime);
		}
	}

	/// <summary>
	/// A high resolution timer that keeps its schedule against the start time (and thus it's driftless).. however at high
	/// accuracy 1-2ms, you WILL miss ticks and possibly more than one in a row so be careful.
	/// </summary>
	public class DriftlessTimer : SystemTimer
	{
		/// <summary>
		/// Started here but not read by the code shown.
		/// </summary>
		protected Stopwatch ElapsedTime;

		protected DateTime LastTick = DateTime.MinValue;

		private int InternalSemaphore;

		public DriftlessTimer(int dueTime, int intervalMS, TimerCallback callback)
			: base(dueTime, intervalMS, callback)
		{

		}

		public override void Start()
		{
			ElapsedTime = new Stopwatch();
			ElapsedTime.Start();
			BaseStart();
			InnerTimer = new System.Threading.Timer(new TimerCallback(InternalTickHandler), null, _dueTime, _interval);
		}

		public override void Stop()
		{
			base.Stop();
		}

		/// <summary>
		/// Each tick works out the next scheduled time from StartTime and re-arms the timer to hit
		/// it, so lateness does not build up.
		/// </summary>
		private void InternalTickHandler(object sender)
		{
			if (Interlocked.Exchange(ref InternalSemaphore, 1) == 0)
			{
				DateTime now = DateTime.UtcNow;
				long newDelay;

				// ExpectedElapsedMs still reflects the previous tick count, because
				// CallUserCallback increments it later. Adding two intervals points to the tick
				// after the one now being handled.
				DateTime nextTick = StartTime + TimeSpan.FromMilliseconds(ExpectedElapsedMs + (2 * _interval));

				// Dealing with time datatypes as integers... grr.. also having a little error in computing a
				// compensating drift since we can't get anything down to 1ms if our DelayValue computation
				// is off by 1 (like uusecs) or the compensation for drift is off.
				long numMissedTicks = 0;
				if (nextTick <= now)
				{
					// Skips whole intervals already past in one step, and the loop then finishes
					// partial steps. For example, if nextTick is 25 ms late with an interval of
					// 10, 2 are skipped and the loop adds 1 more, giving 3 missed ticks.
					long numDelays = Convert.ToInt64(Math.Floor((now - nextTick).TotalMilliseconds / _interval));
					nextTick += TimeSpan.FromMilliseconds(numDelays * _interval);
					numMissedTicks += numDelays;
					while (nextTick <= now)
					{
						nextTick += TimeSpan.FromMilliseconds(_interval);
						numMissedTicks++;
					}
				}
				newDelay = (int)(nextTick - now).TotalMilliseconds;


				System.Threading.Timer timer = InnerTimer;
				if (timer == null)
				{
					Interlocked.Exchange(ref InternalSemaphore, 0);
					return;
				}
				try
				{
					timer.Change(newDelay, _interval);
				}
				catch (ObjectDisposedException)
				{
					Interlocked.Exchange(ref InternalSemaphore, 0);
					return;
				}
				DelayTime = newDelay;

				CallUserCallback(sender);

				// Skipped slots are counted after the callback so that ExpectedElapsedMs, during
				// the callback, matches the tick being handled.
				TotalTicks += numMissedTicks;
				MissedTicks += numMissedTicks;

				// The wall clock went backwards, so the schedule based on StartTime is no longer
				// valid and is reset.
				if (now < LastTick)
				{
					// The Local System Clock adjusted.. restart.
					Change(_interval, _interval);
				}

				LastTick = now;

				Interlocked.Exchange(ref InternalSemaphore, 0);
			}
		}
	}
}
