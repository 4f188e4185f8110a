/*
 * Gives scripts their owner-thread operations. It records the thread that constructed it. The
 * four-argument point write always returns false, and the two-argument write fills in good quality
 * and the current UTC time before calling it. Logging cuts text longer than 1000 characters and
 * sends it to the UI config's log at info level, whatever the facility or severity.
 */
using System;
using System.Threading;
using TalmeNix = Valrotia.DataHubAPI;
using System.Windows;
using System.Windows.Threading;

namespace Valrotia
{
	public class ThreadClass
	{
		public Thread Thread;
		public ThreadClass()
		{
			Thread = System.Threading.Thread.CurrentThread;
		}

		public bool WritePoint(string name, object value, TalmeNix.PointQuality quality, double timestamp)
		{
			return false;
		}

		public virtual bool WritePoint(string fullname, object value)
		{
			double timestamp = DateTime.UtcNow.ToOADate();
			return WritePoint(fullname, value, TalmeNix.PointQuality.DH_QUALITY_GOOD, timestamp);
		}

		public virtual bool DataHubLog(LogFacility facility, LogLevel severity, string message)
		{
			bool result = true;

			// Example: a 1500-character message is logged as its first 1000 characters followed by
			// " ...".
			if (message.Length > 1000)
				message = message.Substring(0, 1000) + " ...";
			RemoteConfig.UiConfig.Current.Log.Info(message);

			return result;
		}
		public virtual bool DataHubLog(string message)
		{
			return DataHubLog(LogFacility.DHF_GENERAL, LogLevel.DHTL_INFO, message);
		}
	}
	
}
