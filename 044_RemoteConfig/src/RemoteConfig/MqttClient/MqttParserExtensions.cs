/*
 * Provides MQTT configuration helpers: a one-line, length-capped preview of the parser's message
 * format, and a client ID path built from the Google settings.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Text;

namespace RemoteConfig.MqttClient
{
	public static class MqttParserExtensions
	{
		private static int ShortenLength = 80;

		public static string GetShortMessageFormat(this MqttParserConfig parser)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(parser.MessageHeaderFormat ?? "");
			sb.Append(parser.MessagePointFormat ?? "");
			sb.Append(parser.MessageTrailerFormat ?? "");
			// A null part counts as empty. Line feeds are removed but carriage returns stay. Text
			// longer than 80 characters, for example 100, keeps its first 80 characters plus "
			// ...".
			var x = sb.ToString().Replace("\n", "");
			if (x.Length > ShortenLength)
			{
				x = x.Substring(0, ShortenLength) + " ...";
			}
			return x;
		}

		public static string GetClientId(this MqttGoogleConfig google)
		{
			return string.Format("projects/{0}/locations/{1}/registries/{2}/devices/{3}", google.ProjectId, google.CloudRegion, google.RegistryId, google.DeviceId);
		}
	}
}
