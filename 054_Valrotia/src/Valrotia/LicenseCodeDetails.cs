/*
 * A list of LicenseCodeInfo entries, each carrying a license code and its plugins, queried to map
 * an extension or module name to license codes or DLL names. The queries are lazy LINQ, so they
 * reflect the collection's contents when enumerated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using System.Windows.Controls;
using System.Collections;
using System.Xml.Serialization;

namespace Valrotia
{
	public class LicenseCodeDetails : ObservableCollection<LicenseCodeInfo>
	{
		public LicenseCodeDetails()
		{

		}
		
		public IEnumerable<string> GetLicenseTypeFromExtensionName(string extensionName)
		{
			// Matches case-insensitively and yields an entry's code once, however many of its
			// plugins match.
			var result = from x in this
						 where x.Plugins.Any(p => p.ExtensionName.Equals(extensionName, System.StringComparison.InvariantCultureIgnoreCase))
						 select x;

			return result.Select(x => x.LicenseCode);
		}

		public IEnumerable<string> GetLicenseTypeFromModuleName(string moduleName)
		{
			var result = from x in this
						 where x.Plugins.Any(p => p.ModuleName.Equals(moduleName, System.StringComparison.InvariantCultureIgnoreCase))
						 select x;

			return result.Select(x => x.LicenseCode);
		}

		public IEnumerable<string> GetDllNamesFromExtensionName(string extensionName)
		{
			// Uses == so matching is case-sensitive, and it yields one DLL name per matching
			// plugin, keeping duplicates.
			var result  = from i in this 
						  from p in i.Plugins 
						  where p.ExtensionName == extensionName 
						  select p;

			return result.Select(x=> x.DllName);
		}

		public IEnumerable<string> GetDllNamesFromModuleName(string moduleName)
		{
			var result  = from i in this 
						  from p in i.Plugins 
						  where p.ModuleName == moduleName 
						  select p;

			return result.Select(x=> x.DllName);
		}
	}
}
