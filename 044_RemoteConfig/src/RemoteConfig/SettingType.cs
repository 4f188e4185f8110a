/*
 * Converts setting values to and from their text form, keyed by a setting's type name. The static
 * constructor registers a writer and an optional parser for each built-in type through Add, and
 * callers can register more names the same way. ToString requires a writer for the property's
 * type, while FromString falls back to returning the raw text when no parser is registered.
 */
using System;
using System.Collections.Generic;
using Valrotia.NancyApi.Model;

namespace RemoteConfig
{
	public static class SettingType
	{
		public const string String = "String";
		public const string Integer = "Integer";
		public const string Real = "Real";
		public const string Boolean = "Boolean";
		public const string Enum = "Enum";
		public const string Folder = "Folder";
		public const string File = "File";
		public const string Password = "Password";
		public const string Identifier = "Identifier";

		public static Dictionary<string, Func<SettingsProperty, object, string>> ToStringConverter = new Dictionary<string, Func<SettingsProperty, object, string>>();
		public static Dictionary<string, Func<SettingsProperty, string, object>> FromStringConverter = new Dictionary<string, Func<SettingsProperty, string, object>>();

		static SettingType()
		{
			// Types registered here with a null parser get no FromString entry, so FromString
			// returns their text unchanged.
			Add(String, (prop, value) => value?.ToString(), null);
			Add(Identifier, (prop, value) => value?.ToString(), null);
			Add(File, (prop, value) => value?.ToString(), null);
			Add(Folder, (prop, value) => value?.ToString(), null);
			Add(Password, (prop, value) => value?.ToString(), null);
			// double.Parse and long.Parse throw on text they cannot read, for example "1.5" given
			// to an Integer setting.
			Add(Real, (prop, value) => value?.ToString(), (prop, value) => double.Parse(value));
			Add(Integer, (prop, value) => value?.ToString(), (prop, value) => long.Parse(value));
			// Booleans are written in lowercase, e.g. "true"; bool.Parse ignores case, so the
			// written text reads back.
			Add(Boolean, (prop, value) => value?.ToString()?.ToLower(), (prop, value) => bool.Parse(value));
			Add(Enum, (prop, value) => prop.GetEnumValue(value?.ToString())?.ToString(), (prop, value) => prop.GetEnumValue(value));
		}

		public static string ToString(SettingsProperty prop, object value)
		{
			string val = null;

			// A null prop.Type makes ContainsKey throw ArgumentNullException before the explicit
			// type check is reached.
			if (ToStringConverter.ContainsKey(prop.Type))
			{
				val = ToStringConverter[prop.Type](prop, value);
			}
			else
			{
				throw new ArgumentException($"Unrecognized property type: {prop.Type} and value: {value}");
			}

			return val;
		}

		// Returns object because the type can vary and will depend
		// on the 'FromStringConverter' functions that are set for
		// each type.
		public static object FromString(SettingsProperty prop, string value)
		{
			object output = null;

			// Unlike ToString, a null or unregistered type is not an error here.
			if (prop.Type != null && FromStringConverter.ContainsKey(prop.Type) )
			{
				output = FromStringConverter[prop.Type](prop, value);
			}
			else
			{
				output = value;
			}

			return output;
		}

		/// <summary>
		/// Existing entries are kept, so calling Add again for a built-in name replaces nothing,
		/// though it can fill a parser slot that is still empty.
		/// </summary>
		public static void Add( string typeName, Func<SettingsProperty, object, string> toStringConverter, Func<SettingsProperty, string, object> fromStringConverter = null)
		{
			if (!ToStringConverter.ContainsKey(typeName))
			{
				ToStringConverter.Add(typeName, toStringConverter);
			}

			if ( fromStringConverter != null && !FromStringConverter.ContainsKey(typeName))
			{
				FromStringConverter.Add(typeName, fromStringConverter);
			}
		}
	}

}
