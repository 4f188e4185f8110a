using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Valrotia
{
	/// <summary>
	/// This closely mimics the behaviour of the DataHub's "HubClientInterface" C++ class and
	/// its threads to grant either API-based access to DataHub data.
	/// </summary>
	public class ServiceConnectorThread<PointType> : ThreadWithModel<PointType>
		where PointType : DataPoint, new()
	{
		private System.Threading.Timer TransmitTimer;
		private Dictionary<String, PointType> ChangedPoints;
		private int transmitTimerLock;

		/// <summary>
		/// Denotes that the transmit timer has fired
		/// </summary>
		protected event EventHandler<EventArgs> OnTransmissionTick;

		/// <summary>
		/// Denotes that a point changed and is ready for transmit
		/// </summary>
		protected event EventHandler<DataPointChangedEventArgs> OnPointTransmitReady;

		/// <summary>
		/// Constructor sets up connection/service name and point instance lists
		/// </summary>
		public ServiceConnectorThread()
		{
			ChangedPoints = new Dictionary<string, PointType>();
		}

		/// <summary>
		/// Stop the current transmit timer and change the timer's settings.
		/// </summary>
		/// <param name="dueTimeMs">Initial timer fire tick, in milliseconds.</param>
		/// <param name="periodMs">Timer repeat interval, in milliseconds.</param>
		protected void StartTransmitTimer(int dueTimeMs, int periodMs)
		{
			if (TransmitTimer != null)
			{
				StopTransmitTimer();
			}
			TransmitTimer = new Timer(OnTransmitTick, null, dueTimeMs, periodMs);
		}

		/// <summary>
		/// Stop the current transmit timer
		/// </summary>
		protected void StopTransmitTimer()
		{
			TransmitTimer?.Dispose();
			TransmitTimer = null;
		}

		/// <summary>
		/// The current transmit timer has fired - send a tick to our derived class event
		/// recipients
		/// </summary>
		/// <param name="userData">Not used</param>
		private void OnTransmitTick(object userData)
		{
			// The flag lets only one tick be queued at a time; timer fires that come while a tick
			// is pending or running are dropped.
			if (Interlocked.CompareExchange(ref transmitTimerLock, 1, 0) == 0)
			{
				RunInThreadAsync(() =>
				{
					try
					{
						OnTransmissionTick?.Invoke(this, new EventArgs());
					}
					finally
					{
						// The flag is cleared in finally so a handler that throws cannot block
						// every later tick.
						Interlocked.Exchange(ref transmitTimerLock, 0);
					}
				});
			}
		}

		/// <summary>
		/// Maintain a collection of points that have changed.  If a point has changed more
		/// than once since the last update tick, remove its previous entry from the list
		/// and replace it.
		/// </summary>
		/// <param name="point">The point that is ready for transmit</param>
		/// <param name="previous">Previous state</param>
		/// <param name="flags">Change flags</param>
		protected void AddPointChange(PointType point, PointVQT previous, ChangeFlags flags)
		{
			// The lock is needed because changes come from point events while the thread drains
			// the list; keying by name keeps only the newest state of each point.
			lock (ChangedPoints)
			{
				if (!ChangedPoints.ContainsKey(point.Name))
				{
					ChangedPoints.Add(point.Name, point);
				}
				else
				{
					ChangedPoints[point.Name] = point;
				}
			}
			// The event is raised outside the lock so handlers cannot deadlock against
			// GetChangedPoints.
			OnPointTransmitReady?.Invoke(this, new DataPointChangedEventArgs(){ Point=point, Previous = previous, Flags = flags});
		}

		/// <summary>
		/// Get a list of all points that changed since the last list clearing operation.
		/// </summary>
		/// <returns>List of changed points</returns>
		protected List<PointType> GetChangedPoints()
		{
			List<PointType> changes;
			lock (ChangedPoints)
			{
				// Copying and clearing under one lock means a change is never lost between the two
				// steps.
				changes = ChangedPoints.Values.ToList();
				ChangedPoints.Clear();
			}
			return changes;
		}

		/// <summary>
		/// Incoming point changes.
		/// </summary>
		/// <param name="point">Changed point</param>
		/// <param name="previous">Previous state</param>
		/// <param name="flags">Change flags</param>
		public override PointChangeStatus OnPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
		{
			return base.OnPointChange(point, previous, flags);
		}

		/// <summary>
		/// Clean up threaded resources
		/// </summary>
		public override void OnTerminate()
		{
			// The timer is stopped before base cleanup so no tick can queue work during teardown.
			StopTransmitTimer();
			base.OnTerminate();
		}

		/// <summary>
		/// Register a point and attach a local handler to its changes
		/// </summary>
		/// <param name="name">Point to register</param>
		/// <returns>Registered point, or null if failed</returns>
		public override DataPoint RegisterPoint(string name)
		{
			var point = base.RegisterPoint(name);
			if (point != null)
			{
				// Removing the handler first keeps a point that is registered twice from being
				// queued twice per change.
				point.OnChanged -= OnRegisteredPointChanged;
				point.OnChanged += OnRegisteredPointChanged;
			}
			return point;
		}

        /// <summary>
        /// Register one or more points and attach local handlers to their changes.
        /// </summary>
        /// <param name="names">Points to register</param>
        /// <returns>Array of registered points; failed (not found) points present as null entries.</returns>
        public override DataPoint[] RegisterPoints(string[] names)
		{
			var points = base.RegisterPoints(names);
			if (points != null)
			{
				foreach (var pt in points.Where(x => x != null))
				{
					pt.OnChanged -= OnRegisteredPointChanged;
					pt.OnChanged += OnRegisteredPointChanged;
				}
			}
			return points;
		}

		/// <summary>
		/// Unregister a previously registered point, as a way to disable listening for changes
		/// on that point.
		/// </summary>
		/// <param name="name">Name to unregister</param>
		/// <returns>Unregistered point, or null if failed.</returns>
		public override DataPoint UnregisterPoint(string name)
		{
			var point = base.UnregisterPoint(name);
			if (point != null)
			{
				point.OnChanged -= OnRegisteredPointChanged;
			}
			return point;
		}

		/// <summary>
		/// Forward registered point to internal point queue
		/// </summary>
		/// <param name="point">Point</param>
		/// <param name="previous">Previous</param>
		/// <param name="flags">Change flags</param>
		private void OnRegisteredPointChanged(DataPointBase point, PointVQT previous, ChangeFlags flags)
		{
			// A point that is not a PointType becomes null here.
			AddPointChange(point as PointType, previous, flags);
		}
	}

	/// <summary>
	/// This closely mimics the behaviour of the DataHub's "HubClientInterface" C++ class and
	/// its threads to grant either API-based access to DataHub data.
	/// </summary>
	public class ServiceConnectorThread : ServiceConnectorThread<DataPoint>
	{
	}

	/// <summary>
	/// Point change event arguments
	/// </summary>
	public class DataPointChangedEventArgs
	{
		/// <summary>
		/// Point that changed
		/// </summary>
		public DataPointBase Point { get; set; }
		/// <summary>
		/// Point change flags
		/// </summary>
		public ChangeFlags Flags { get; set; }
		/// <summary>
		/// Point value before the change
		/// </summary>
		public PointVQT Previous { get; set; }
	}
}
