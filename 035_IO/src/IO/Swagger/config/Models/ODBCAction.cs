/*
 * Describes one ODBC action as two flags (Enabled, Verbose), a type string and five nested parts:
 * a query definition, a table definition, a condition, connection identity and an event trigger.
 * It is filled either by a serializer through the obsolete constructor and setters, or through
 * Builder() or With() and then Build(). The nested parts are stored by reference, so an action
 * made with With() shares them with its source. Changing a nested object through one action is
 * visible through the other.
 */
using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
	public sealed class ODBCAction : IEquatable<ODBCAction>
	{
		public bool? Enabled { get; set; }

		public string Type { get; set; }

		public bool? Verbose { get; set; }

		public ODBCQueryDef ODBCQueryDef { get; set; }

		public ODBCTableDef ODBCTableDef { get; set; }

		public Condition Condition { get; set; }

		public ODBCIdent ODBCIdent { get; set; }

		public EventTrigger EventTrigger { get; set; }

		/// <summary>
		/// INTERNAL USE ONLY - for serialization frameworks
		/// </summary>
		[Obsolete]
		public ODBCAction() { }

		/// <summary>
		/// Each nested parameter shares its name, and its type, with a property. this. marks the
		/// property side of each assignment.
		/// </summary>
		private ODBCAction(bool? Enabled, string Type, bool? Verbose, ODBCQueryDef ODBCQueryDef, ODBCTableDef ODBCTableDef, Condition Condition, ODBCIdent ODBCIdent, EventTrigger EventTrigger) 
		{
			this.Enabled = Enabled;
			this.Type = Type;
			this.Verbose = Verbose;
			this.ODBCQueryDef = ODBCQueryDef;
			this.ODBCTableDef = ODBCTableDef;
			this.Condition = Condition;
			this.ODBCIdent = ODBCIdent;
			this.EventTrigger = EventTrigger;
		}

		public static ODBCActionBuilder Builder() 
		{
			return new ODBCActionBuilder();
		}

		/// <summary>
		/// For example, action.With().Enabled(false).Build() keeps the same Condition and
		/// EventTrigger objects but has a new Enabled value.
		/// </summary>
		public ODBCActionBuilder With()
		{
			return Builder()
				.Enabled(this.Enabled)
				.Type(this.Type)
				.Verbose(this.Verbose)
				.ODBCQueryDef(this.ODBCQueryDef)
				.ODBCTableDef(this.ODBCTableDef)
				.Condition(this.Condition)
				.ODBCIdent(this.ODBCIdent)
				.EventTrigger(this.EventTrigger);
		}

		public override string ToString()
		{
			return this.PropertiesToString();
		}

		/// <summary>
		/// Reference equality only: a HashSet or Dictionary treats every ODBCAction instance as a
		/// distinct key, even when all eight properties match.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public bool Equals(ODBCAction other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(ODBCAction left, ODBCAction right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(ODBCAction left, ODBCAction right)
		{
			return !object.Equals(left, right);
		}

		public sealed class ODBCActionBuilder
		{
			private bool? _Enabled;
			private string _Type;
			private bool? _Verbose;
			private ODBCQueryDef _ODBCQueryDef;
			private ODBCTableDef _ODBCTableDef;
			private Condition _Condition;
			private ODBCIdent _ODBCIdent;
			private EventTrigger _EventTrigger;

			internal ODBCActionBuilder() 
			{
				this.SetupDefaults();
			}

			private void SetupDefaults()
			{
			}

			public ODBCActionBuilder Enabled(bool? value)
			{
				_Enabled = value;
				return this;
			}

			public ODBCActionBuilder Type(string value)
			{
				_Type = value;
				return this;
			}

			public ODBCActionBuilder Verbose(bool? value)
			{
				_Verbose = value;
				return this;
			}

			public ODBCActionBuilder ODBCQueryDef(ODBCQueryDef value)
			{
				_ODBCQueryDef = value;
				return this;
			}

			public ODBCActionBuilder ODBCTableDef(ODBCTableDef value)
			{
				_ODBCTableDef = value;
				return this;
			}

			public ODBCActionBuilder Condition(Condition value)
			{
				_Condition = value;
				return this;
			}

			public ODBCActionBuilder ODBCIdent(ODBCIdent value)
			{
				_ODBCIdent = value;
				return this;
			}

			public ODBCActionBuilder EventTrigger(EventTrigger value)
			{
				_EventTrigger = value;
				return this;
			}

			/// <summary>
			/// Accepts any combination of nulls because Validate is empty, so a null Condition or
			/// EventTrigger passes through unchanged.
			/// </summary>
			public ODBCAction Build()
			{
				Validate();
				return new ODBCAction(_Enabled, _Type, _Verbose, _ODBCQueryDef, _ODBCTableDef, _Condition, _ODBCIdent, _EventTrigger);
			}

			private void Validate()
			{
			}
		}
	}
}
