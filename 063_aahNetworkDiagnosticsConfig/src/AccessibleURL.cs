/*
 * Describes one endpoint to test: a URL, a location label and whether reaching it is mandatory.
 * Equality and hashing use only those three fields, so lists can skip value duplicates.
 * CheckedAndDone is left out of both equality and JSON, so it acts only as in-memory state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace aahNetworkDiagnostics.Config
{
	public class AccessibleURL : IEquatable<AccessibleURL>
	{
		[SuppressMessage("ReSharper", "RedundantCheckBeforeAssignment")]
		public string URL { get; set;  }
		public string Location { get; set;  }
		public bool AccessMandatory { get; set; }
		[JsonIgnore]
		public bool CheckedAndDone { get; set; }

		public bool Equals(AccessibleURL other)
		{
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;

			// CheckedAndDone is not compared, so two entries that differ only in it count as
			// equal.
			return URL == other.URL && Location == other.Location && AccessMandatory == other.AccessMandatory;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			if (obj.GetType() != GetType())
				return false;
			return Equals((AccessibleURL) obj);
		}

		/// <summary>
		/// Mixes the same three fields as Equals with the multiplier 397, so equal entries hash
		/// alike; unchecked lets the products wrap instead of throwing.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = (URL != null ? URL.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (Location != null ? Location.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ AccessMandatory.GetHashCode();
				return hashCode;
			}
		}

		public static bool operator ==(AccessibleURL left, AccessibleURL right)
		{
			// The static object.Equals returns true when both sides are null and false when only
			// one is, and otherwise calls the Equals override.
			return Equals(left, right);
		}

		public static bool operator !=(AccessibleURL left, AccessibleURL right)
		{
			return !Equals(left, right);
		}
	}
}
