/*
 * Equality comparer for symbols: two symbols match when their IDs and their parent maps' symbol
 * sets are equal, and, if version sensitive, their parent maps' set versions too.
 */
using System.Collections.Generic;

namespace Valrotia.DataHubWebView
{
	public class SymbolComparer : IEqualityComparer<Symbol>
	{
		/// <summary>
		/// Decides in both Equals and GetHashCode whether the set version counts.
		/// </summary>
		public bool IsVersionSensitive = false;

		public SymbolComparer(bool isVersionSensitive)
		{
			IsVersionSensitive = isVersionSensitive;
		}
		
		public bool Equals(Symbol x, Symbol y)
		{
			// Both symbols and their ParentSymbolMap must be non-null.
			bool idsAreEqual = (x.SymbolID == y.SymbolID);

			if (IsVersionSensitive)
			{
				if (idsAreEqual && x.ParentSymbolMap.SymbolSet == y.ParentSymbolMap.SymbolSet)
				{
					return (x.ParentSymbolMap.SymbolSetVersion == y.ParentSymbolMap.SymbolSetVersion);
				}
			}
			else
			{
				if (idsAreEqual && x.ParentSymbolMap.SymbolSet == y.ParentSymbolMap.SymbolSet)
				{
					return true;
				}
			}

			return false;
		}

		public int GetHashCode(Symbol symbol)
		{
			if (symbol != null)
			{
				int hashSymbolSet  = (symbol.ParentSymbolMap.SymbolSet == null) ? 0 : symbol.ParentSymbolMap.SymbolSet.GetHashCode();
				int hashSymbolId   = (symbol.SymbolID == null) ? 0 : symbol.SymbolID.GetHashCode();

				// XOR of the set and ID hashes, so equal symbols always hash alike.
				int hashCode       =  hashSymbolSet ^ hashSymbolId;

				if (IsVersionSensitive)
				{
					int hashSymbolVersion = symbol.ParentSymbolMap.SymbolSetVersion.GetHashCode();
					
					hashCode          = hashCode ^ hashSymbolVersion;
				}

				return hashCode;
			}

			// A null symbol hashes to 0.
			return 0;
		}
	}
}
