/*
 * Builds a sorted, de-duplicated host list that always contains localhost.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
	public class HostListHelper
	{
		public List<string> ListWindowsComputers(ThreadClass thread)
		{
			object[] result = null;
			if(thread == null)
				result = new[] { "localhost" };
			else
				thread.RunInThread(() => result = thread.Callbacks.PluginCall("Mainline", "GetComputers", false, 0, new string[0]) as object[]);

			List<string> hostNamesSorted;
			if(result != null)
			{
				// Backslashes are stripped, so "\\PC1" becomes "PC1". Non-string elements make
				// Cast throw.
				hostNamesSorted = result
					.Cast<string>()
					.Select(x => x.Replace("\\", ""))
					.Distinct()
					.ToList();
			}
			else
				hostNamesSorted = new List<string>();

			if(!hostNamesSorted.Contains("localhost"))
				hostNamesSorted.Add("localhost");
			hostNamesSorted.Sort();
			return hostNamesSorted;
		}
	}
}
