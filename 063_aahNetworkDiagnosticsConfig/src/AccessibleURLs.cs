/*
 * Keeps a list of AccessibleURL entries, adding an entry only when no equal entry is already
 * there.
 */
using System.Collections.Generic;

namespace aahNetworkDiagnostics.Config
{
	public class AccessibleURLs
	{
		public void AddURL(AccessibleURL url)
		{
			if (URLs.Contains(url))
				return;
			URLs.Add(url);
		}

		public void RemoveURL(AccessibleURL url)
		{
			if (URLs.Contains(url))
				URLs.Remove(url);
		}

		public void AddURLs(params AccessibleURL[] urls)
		{
			foreach (AccessibleURL url in urls)
			{
				if (!URLs.Contains(url))
					URLs.Add(url);
			}
		}

		/// <summary>
		/// There is no setter, so the list object is fixed; Json.NET fills it in place without
		/// going through AddURL.
		/// </summary>
		public List<AccessibleURL> URLs { get; } = new List<AccessibleURL>();
	}
}
