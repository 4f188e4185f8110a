/*
 * Field bag handed to a worker; the constructor sets only the PluginClass reference, so every
 * other field starts null or zero until the caller fills it.
 */
using System;
using System.Collections.Generic;
using Valrotia;

namespace Plugin_AutoUpdate
{
	class AutoUpdateThreadArgs
	{
		public string Command;
		public string ServerUrl;
		public string ClientId;
		public AutoUpdateConfig Config;
		public PluginClass MainThread;

		public Guid AccountId;
		public string AccountName;
		public Guid MachineId;
		public string MachineName;

		public string Platform;

		public int Days;
		public List<LicenseRequest> LicenseTypes;

		public AutoUpdateThreadArgs(PluginClass mainThread)
		{
			MainThread = mainThread;

		}
	}
}
