/*
 * Holds ODBC connection identity: a data source name, user name, password and an async flag. The
 * flag's property is _Async, and the JsonProperty attribute makes Newtonsoft.Json read and write
 * it under the key "async" rather than "_Async". Builder(), With() and Build() follow the
 * copy-by-assignment pattern of the other models.
 */
using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
	public sealed class ODBCIdent : IEquatable<ODBCIdent>
	{
		[Newtonsoft.Json.JsonProperty("async")]
		public bool? _Async { get; set; }

		public string Dsn { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// INTERNAL USE ONLY - for serialization frameworks
		/// </summary>
		[Obsolete]
		public ODBCIdent() { }

		private ODBCIdent(bool? _Async, string Dsn, string Username, string Password) 
		{
			this._Async = _Async;
			this.Dsn = Dsn;
			this.Username = Username;
			this.Password = Password;
		}

		public static ODBCIdentBuilder Builder() 
		{
			return new ODBCIdentBuilder();
		}

		public ODBCIdentBuilder With()
		{
			return Builder()
				._Async(this._Async)
				.Dsn(this.Dsn)
				.Username(this.Username)
				.Password(this.Password);
		}

		public override string ToString()
		{
			return this.PropertiesToString();
		}

		/// <summary>
		/// Reference equality: two identities with the same Dsn and Username compare unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public bool Equals(ODBCIdent other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(ODBCIdent left, ODBCIdent right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(ODBCIdent left, ODBCIdent right)
		{
			return !object.Equals(left, right);
		}

		public sealed class ODBCIdentBuilder
		{
			/// <summary>
			/// The builder prefixes each property name with an underscore, and this property name
			/// already starts with one, hence the double underscore. The builder method _Async sets
			/// this field.
			/// </summary>
			private bool? __Async;
			private string _Dsn;
			private string _Username;
			private string _Password;

			internal ODBCIdentBuilder() 
			{
				this.SetupDefaults();
			}

			private void SetupDefaults()
			{
			}

			public ODBCIdentBuilder _Async(bool? value)
			{
				__Async = value;
				return this;
			}

			public ODBCIdentBuilder Dsn(string value)
			{
				_Dsn = value;
				return this;
			}

			public ODBCIdentBuilder Username(string value)
			{
				_Username = value;
				return this;
			}

			public ODBCIdentBuilder Password(string value)
			{
				_Password = value;
				return this;
			}

			public ODBCIdent Build()
			{
				Validate();
				// Passes the four values straight through with no checks, so any of them, the
				// password included, may be null.
				return new ODBCIdent(__Async, _Dsn, _Username, _Password);
			}

			private void Validate()
			{
			}
		}
	}
}
