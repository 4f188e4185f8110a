/*
 * Describes one ODBC point: column metadata (name, type name, length), a key flag, an as-string
 * flag, a point name, a property and a transform string. It is filled either by a serializer or by
 * chaining builder setters and calling Build, which hands the values to the private constructor in
 * a fixed order. Equality is reference identity, so points in a list that look like duplicates
 * stay distinct.
 */
using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
	public sealed class ODBCPoint : IEquatable<ODBCPoint>
	{
		public bool? AsString { get; set; }

		public int? Collength { get; set; }

		public string Colname { get; set; }

		public string Coltypename { get; set; }

		public bool? IsKey { get; set; }

		public string Name { get; set; }

		public string Property { get; set; }

		public string Xform { get; set; }

		/// <summary>
		/// INTERNAL USE ONLY - for serialization frameworks
		/// </summary>
		[Obsolete]
		public ODBCPoint() { }

		/// <summary>
		/// Five parameters are strings and two are bool?, so the order in Build must match this
		/// signature exactly. Swapping Colname and Coltypename there would compile and silently
		/// exchange the two values.
		/// </summary>
		private ODBCPoint(bool? AsString, int? Collength, string Colname, string Coltypename, bool? IsKey, string Name, string Property, string Xform) 
		{
			this.AsString = AsString;
			this.Collength = Collength;
			this.Colname = Colname;
			this.Coltypename = Coltypename;
			this.IsKey = IsKey;
			this.Name = Name;
			this.Property = Property;
			this.Xform = Xform;
		}

		public static ODBCPointBuilder Builder() 
		{
			return new ODBCPointBuilder();
		}

		/// <summary>
		/// Copies each value into a fresh builder. For example, p.With().IsKey(true).Build() gives
		/// a key point with the same column fields, while p keeps its own IsKey.
		/// </summary>
		public ODBCPointBuilder With()
		{
			return Builder()
				.AsString(this.AsString)
				.Collength(this.Collength)
				.Colname(this.Colname)
				.Coltypename(this.Coltypename)
				.IsKey(this.IsKey)
				.Name(this.Name)
				.Property(this.Property)
				.Xform(this.Xform);
		}

		public override string ToString()
		{
			return this.PropertiesToString();
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public bool Equals(ODBCPoint other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(ODBCPoint left, ODBCPoint right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(ODBCPoint left, ODBCPoint right)
		{
			return !object.Equals(left, right);
		}

		public sealed class ODBCPointBuilder
		{
			private bool? _AsString;
			/// <summary>
			/// Nullable, so an unset length reaches the point as null rather than 0.
			/// </summary>
			private int? _Collength;
			private string _Colname;
			private string _Coltypename;
			private bool? _IsKey;
			private string _Name;
			private string _Property;
			private string _Xform;

			internal ODBCPointBuilder() 
			{
				this.SetupDefaults();
			}

			private void SetupDefaults()
			{
			}

			public ODBCPointBuilder AsString(bool? value)
			{
				_AsString = value;
				return this;
			}

			public ODBCPointBuilder Collength(int? value)
			{
				_Collength = value;
				return this;
			}

			public ODBCPointBuilder Colname(string value)
			{
				_Colname = value;
				return this;
			}

			public ODBCPointBuilder Coltypename(string value)
			{
				_Coltypename = value;
				return this;
			}

			public ODBCPointBuilder IsKey(bool? value)
			{
				_IsKey = value;
				return this;
			}

			public ODBCPointBuilder Name(string value)
			{
				_Name = value;
				return this;
			}

			public ODBCPointBuilder Property(string value)
			{
				_Property = value;
				return this;
			}

			public ODBCPointBuilder Xform(string value)
			{
				_Xform = value;
				return this;
			}

			/// <summary>
			/// Performs no checks, so a point without a Colname or Name is built as given.
			/// </summary>
			public ODBCPoint Build()
			{
				Validate();
				return new ODBCPoint(_AsString, _Collength, _Colname, _Coltypename, _IsKey, _Name, _Property, _Xform);
			}

			private void Validate()
			{
			}
		}
	}
}
