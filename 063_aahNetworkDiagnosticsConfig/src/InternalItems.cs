/*
 * Supplies a fixed built-in set of endpoints, each with a location label and a mandatory flag,
 * exposed only as a read-only view. The entries are grouped by region blocks, and every entry is
 * mandatory except the last one. The list can be passed to AccessibleURLs to build a checkable
 * set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace aahNetworkDiagnostics.Config
{
	public class InternalItems
	{
		/// <summary>
		/// One static array is shared by all callers. The read-only view stops elements from being
		/// replaced, but each AccessibleURL is still mutable (CheckedAndDone has a setter). A
		/// change made through the view is therefore seen by every later reader.
		/// </summary>
		private static readonly AccessibleURL[] AllowedURLsList = new AccessibleURL[]
			{
				#region MELNOVO Common - Mandtory
				new AccessibleURL { URL = "https://online.galleto.com", Location = "North America", AccessMandatory = true },
				new AccessibleURL { URL = "https://online.galleto.eu", Location = "Europe", AccessMandatory = true},
				new AccessibleURL { URL = "https://online.galleto.net.au", Location = "Australia", AccessMandatory = true},
				new AccessibleURL { URL = "https://signin.connect.melnovo.com", Location = "Common", AccessMandatory = true},
				new AccessibleURL { URL = "https://identity.connect.melnovo.com", Location = "Common", AccessMandatory = true},
				#endregion

				#region MELNOVO Insight - Mandtory
				new AccessibleURL { URL = "https://nch.online.galleto.com/ProcessHistorianClientAccessService.svc", Location = "North America", AccessMandatory = true},
				new AccessibleURL { URL = "https://nch.online.galleto.eu/ProcessHistorianClientAccessService.svc", Location = "Europe", AccessMandatory = true},
				new AccessibleURL { URL = "https://nch-au.online.galleto.com/ProcessHistorianClientAccessService.svc", Location = "Australia", AccessMandatory = true},
				#endregion

				#region Additional Urls listed in WWO - Mandatory
				new AccessibleURL {URL = "https://www.google.com", Location = "Common", AccessMandatory = true},
				new AccessibleURL {URL = "https://fonts.googleapis.com/css?family=Oswald:400,700", Location = "Common", AccessMandatory = true},
				new AccessibleURL {URL = "https://fonts.gstatic.com/s/opensans/v15/mem8YaGs126MiZpBA-UFVZ0bf8pkAg.woff2", Location = "Common", AccessMandatory = true},
				new AccessibleURL {URL = "https://stats.g.doubleclick.net", Location = "Common", AccessMandatory = true},
				new AccessibleURL {URL = "https://cdn.connect.melnovo.com/staticresources/insight/ContentServer/Images/MELNOVO_Blue.svg", Location = "Common", AccessMandatory = true},

				#endregion

				#region Allowed Urls - Only if
				new AccessibleURL {URL = "https://www.google-analytics.com", Location = "Common", AccessMandatory = false},
				#endregion
			};

		/// <summary>
		/// Each read wraps the same array in a new ReadOnlyCollection without copying it.
		/// </summary>
		public static ReadOnlyCollection<AccessibleURL> AllowedURLs => System.Array.AsReadOnly(AllowedURLsList);
	}
}
