/*
 * Describes one notifier: an enable flag, a name, a type string and a list of settings properties.
 * It is created either by a serializer or through the nested builder's Builder() or With()
 * followed by Build(). The Settings list passes by reference through builder and instance, and
 * equality is reference identity inherited from object.
 */
using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
	public sealed class Notifier : IEquatable<Notifier>
	{
		public bool? IsEnabled { get; set; }

		public string Name { get; set; }

		public string NotifierType { get; set; }

		public List<SettingsProperty> Settings { get; set; }

		/// <summary>
		/// INTERNAL USE ONLY - for serialization frameworks
		/// </summary>
		[Obsolete]
		public Notifier() { }

		private Notifier(bool? IsEnabled, string Name, string NotifierType, List<SettingsProperty> Settings) 
		{
			this.IsEnabled = IsEnabled;
			this.Name = Name;
			this.NotifierType = NotifierType;
			this.Settings = Settings;
		}

		public static NotifierBuilder Builder() 
		{
			return new NotifierBuilder();
		}

		/// <summary>
		/// For example, n.With().IsEnabled(false).Build() gives a disabled copy whose Settings is
		/// the very same list as n's.
		/// </summary>
		public NotifierBuilder With()
		{
			return Builder()
				.IsEnabled(this.IsEnabled)
				.Name(this.Name)
				.NotifierType(this.NotifierType)
				.Settings(this.Settings);
		}

		public override string ToString()
		{
			return this.PropertiesToString();
		}

		/// <summary>
		/// Two notifiers with the same Name and NotifierType are unequal unless they are one
		/// object, so List.Contains finds only the identical instance.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public bool Equals(Notifier other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(Notifier left, Notifier right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(Notifier left, Notifier right)
		{
			return !object.Equals(left, right);
		}

		public sealed class NotifierBuilder
		{
			private bool? _IsEnabled;
			private string _Name;
			private string _NotifierType;
			private List<SettingsProperty> _Settings;

			internal NotifierBuilder() 
			{
				this.SetupDefaults();
			}

			private void SetupDefaults()
			{
			}

			public NotifierBuilder IsEnabled(bool? value)
			{
				_IsEnabled = value;
				return this;
			}

			public NotifierBuilder Name(string value)
			{
				_Name = value;
				return this;
			}

			public NotifierBuilder NotifierType(string value)
			{
				_NotifierType = value;
				return this;
			}

			public NotifierBuilder Settings(List<SettingsProperty> value)
			{
				_Settings = value;
				return this;
			}

			/// <summary>
			/// No validation takes place, so Name, NotifierType and Settings may be null in the
			/// result.
			/// </summary>
			public Notifier Build()
			{
				Validate();
				return new Notifier(_IsEnabled, _Name, _NotifierType, _Settings);
			}

			private void Validate()
			{
			}
		}
	}
}
