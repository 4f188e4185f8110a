/*
 * Exposes logging, point writing and sliding-window statistics to scripts through the
 * ScriptEnvironment. Each instance is bound to one NotificationThread and, optionally, to an
 * ActionBinding, and both are fixed at construction. Every WritePoint overload funnels into the
 * four-argument version, which converts the timestamp to a UTC OLE Automation date before writing.
 * Statistics caches accumulators on the owner so that repeated queries share one window.
 */
using System;
using static Plugin_Notification.NotificationMain;
using Valrotia;
using System.ComponentModel;
using Scripting.SSharp.Runtime;
using Plugin_Notification.Functions;
using Scripting.SSharp;

namespace Plugin_Notification {
	[Promote]
	public class ApplicationMethods {
				
		ScriptEnvironment Env;
		NotificationThread Owner;
		ActionBinding ThisBinding;
		
		[Promote(false)]
		public ApplicationMethods(NotificationThread owner, ScriptEnvironment env, ActionBinding actionBinding) {
			Env = env;
			Owner = owner;
			ThisBinding = actionBinding;
		}

		[Promote(true)]
		[Description("Write a message to the event log")]
		public void Log(LogLevel level, string message) {
			Owner.Log(level, message);
		}

		[Promote(true)]
		[Description("Write a point value")]
		public bool WritePoint(object point, object value) {
			// DateTime.Now is passed as a DateTime, so the full overload converts it to UTC.
			return WritePoint(point, value, PointQuality.Good, DateTime.Now);
		}

		[Promote(true)]
		[Description("Write a point value with PointQuality")]
		public bool WritePoint(object point, object value, PointQuality quality) {
			return WritePoint(point, value, quality, DateTime.Now);
		}

		[Promote(true)]
		[Description("Write a point value with PointQuality and timestamp (UTC OADate or DateTime)")]
		public bool WritePoint(object point, object value, PointQuality quality, object timestamp) {
			double fTimestamp;
			{
				// A double below 10000000 is taken as an OLE Automation date as is (for example
				// 45000.5). Larger values such as 1700000000 are treated as Unix time and
				// converted.
				if (timestamp is double) {
					double fValue = (double)timestamp;
					if (fValue < 10000000) {
						fTimestamp = fValue;
					}
					else {
						fTimestamp = DataPointBase.UnixTimeToWindowsTime(fValue);
					}
				}
				else if (timestamp is DateTime) {
					DateTime dt = (DateTime)timestamp;
					dt = dt.ToUniversalTime();
					fTimestamp = dt.ToOADate();
				}
				else {
					DateTime dt = DateTime.Now;
					dt = dt.ToUniversalTime();
					fTimestamp = dt.ToOADate();
				}
			}

			bool success = false;
			DataPoint apoint = point as DataPoint;
			// A string is resolved by name through the owner, which may create the point. Any type
			// other than DataPoint or string leaves apoint null, so the method returns false.
			if (point is string) apoint = Owner.LookupOrCreatePoint(point as string);
			if (apoint != null) {
				// When the script runs under an action binding, the write goes through that
				// binding instead of the owner.
				if (ThisBinding != null) success = ThisBinding.Write(apoint.Name, value, quality, fTimestamp);
				else success = Owner.WritePoint(apoint.Name, value, quality, fTimestamp);
			}
			return success;
		}

		[Description("Query sliding window statistics for the given point and time length in seconds")]
		[Promote(true)]
		public SlidingWindowAccumulator Statistics(object point, double seconds) {
			SlidingWindowAccumulator accumulator = null;
			string sPoint = point as string;
			// Statistics keys on FullName, while WritePoint writes by Name.
			if (point is DataPoint) sPoint = (point as DataPoint).FullName;
			if (!String.IsNullOrEmpty(sPoint) && Owner.Accumulators != null) {
				// Accumulators are cached per point name and window length, so the same point with
				// 60 and 300 seconds gets two separate accumulators.
				PointRange rr = new PointRange(sPoint, seconds);
				accumulator = Owner.Accumulators.Get(rr);
				if (accumulator == null) {
					accumulator = new SlidingWindowAccumulator(seconds);
					Owner.AddAccumulator(rr, accumulator);
				}
			}
			else {
				// Without a point name or an owner cache, a fresh accumulator is returned that is
				// never registered with the owner.
				accumulator = new SlidingWindowAccumulator(seconds);
			}
			return accumulator;
		}
	}

}
