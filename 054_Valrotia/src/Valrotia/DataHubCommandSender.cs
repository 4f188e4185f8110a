/*
 * Holds a plugin handle, thread status and session id; Copy builds a new instance and fills all
 * three properties from this one through CopyFrom.
 */
using System;

namespace Valrotia
{
	public class DataHubCommandSender
	{
		public UIntPtr PluginHandle { get; set; }
		public string ThreadStatus { get; set; }
		public string SessionId { get; set; }

		public DataHubCommandSender()
		{
		}

		public void CopyFrom(DataHubCommandSender other)
		{
			this.PluginHandle = other.PluginHandle;
			this.ThreadStatus = other.ThreadStatus;
			this.SessionId = other.SessionId;
		}

		public DataHubCommandSender Copy()
		{
			var result = new DataHubCommandSender();

			result.CopyFrom(this);

			return result;
		}
	}
}
