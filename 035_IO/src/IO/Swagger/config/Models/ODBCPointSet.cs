/*
 * Wraps a list of ODBC points with a TypesFixed flag, using the same builder and serializer paths
 * as the other models. The list is stored and copied by reference, so a set made with With()
 * shares the ODBCPoints list of its source. Adding or removing a point through either set
 * therefore shows up in both.
 */
using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
	public sealed class ODBCPointSet : IEquatable<ODBCPointSet>
	{
		public bool? TypesFixed { get; set; }

		public List<ODBCPoint> ODBCPoints { get; set; }

		/// <summary>
		/// INTERNAL USE ONLY - for serialization frameworks
		/// </summary>
		[Obsolete]
		public ODBCPointSet() { }

		private ODBCPointSet(bool? TypesFixed, List<ODBCPoint> ODBCPoints) 
		{
			this.TypesFixed = TypesFixed;
			this.ODBCPoints = ODBCPoints;
		}

		public static ODBCPointSetBuilder Builder() 
		{
			return new ODBCPointSetBuilder();
		}

		public ODBCPointSetBuilder With()
		{
			return Builder()
				.TypesFixed(this.TypesFixed)
				.ODBCPoints(this.ODBCPoints);
		}

		public override string ToString()
		{
			return this.PropertiesToString();
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		/// <summary>
		/// Reference equality, so two sets holding the same points compare unequal unless they are
		/// the same object.
		/// </summary>
		public bool Equals(ODBCPointSet other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(ODBCPointSet left, ODBCPointSet right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(ODBCPointSet left, ODBCPointSet right)
		{
			return !object.Equals(left, right);
		}

		public sealed class ODBCPointSetBuilder
		{
			private bool? _TypesFixed;
			private List<ODBCPoint> _ODBCPoints;

			internal ODBCPointSetBuilder() 
			{
				this.SetupDefaults();
			}

			private void SetupDefaults()
			{
			}

			public ODBCPointSetBuilder TypesFixed(bool? value)
			{
				_TypesFixed = value;
				return this;
			}

			public ODBCPointSetBuilder ODBCPoints(List<ODBCPoint> value)
			{
				_ODBCPoints = value;
				return this;
			}

			/// <summary>
			/// An unset ODBCPoints stays null in the built set rather than becoming an empty list,
			/// so code that iterates it must handle null.
			/// </summary>
			public ODBCPointSet Build()
			{
				Validate();
				return new ODBCPointSet(_TypesFixed, _ODBCPoints);
			}

			private void Validate()
			{
			}
		}
	}
}
