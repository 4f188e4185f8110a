/*
 * Dialog for editing an MQTT parser configuration that also shows where each point placeholder
 * sits inside the message format. The config is the data context, and a change to the headers,
 * header, point, separator or trailer format rebuilds the mapping. The header, point and trailer
 * formats are joined, each placeholder is wrapped in quotes so the text can parse as JSON, and the
 * tree is searched for each placeholder's JSON path. Those paths are published through ten
 * change-notifying properties, with an empty string when a placeholder is absent. OK and Cancel
 * set the dialog result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Valrotia.NancyApi.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Valrotia.NancyApi.Client;
using System.Windows.Controls;
using System.Text;
using System.IO;

namespace RemoteConfig.MqttClient
{
	/// <summary>
	/// Interaction logic for MqttParserConfigDialog.xaml
	/// </summary>
	public partial class MqttParserConfigDialog : PersistentWindow
	{
		MqttParserConfig Config;
		/// <summary>
		/// Placeholder names that are quoted and searched for. Set membership ignores case, but the
		/// string searches use these exact lowercase spellings.
		/// </summary>
		HashSet<string> PointMembers = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
		{
			"topic", "point", "value", "quality", "unixtimestamp", "isotimestamp", "jsontimestamp", "qualityname", "sender", "clientid"
		};
        public override string TranslationDomain => "mqtt";

        public MqttParserConfigDialog(MqttParserConfig config)
		{
			InitializeComponent();
			SetWindowConfiguration("MqttParserConfigDialogPosition");

			Config = config;
			this.DataContext = Config;
			// Later edits keep the mapping current, and the call below fills it for the starting
			// values.
			Config.PropertyChanged += Config_PropertyChanged;
			UpdatePlaceholderMappings(Config);
		}

		private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only properties that affect the format text trigger a rebuild.
			if (e.PropertyName == nameof(MqttParserConfig.HttpHeaders) ||
				e.PropertyName == nameof(MqttParserConfig.MessageHeaderFormat) ||
				e.PropertyName == nameof(MqttParserConfig.MessagePointFormat) ||
				e.PropertyName == nameof(MqttParserConfig.MessagePointSeparator) ||
				e.PropertyName == nameof(MqttParserConfig.MessageTrailerFormat))
			{
				this.UpdatePlaceholderMappings(Config);
			}
		}

		public void UpdatePlaceholderMappings(MqttParserConfig parser)
		{
			if (parser != null)
			{
				// Exceptions from either step are caught here, so a format that cannot be parsed
				// raises nothing to the caller.
				try
				{
					string json = GetValidJson(parser);
					string f = ExtractMemberMappingFromFormatString(parser, json);
				}
				catch { }
			}
		}

		/// <summary>
		/// Joins header, point and trailer formats in that order; the separator is not included.
		/// Example: header "{", point "\"v\":{value}", trailer "}" gives {"v":{value}}, which
		/// becomes {"v":"{value}"} after quoting and parses as an object.
		/// </summary>
		public string GetValidJson(MqttParserConfig parser)
		{
			StringBuilder sb = new StringBuilder();

			if (!string.IsNullOrEmpty(parser.MessageHeaderFormat))
			{
				sb.Append(parser.MessageHeaderFormat);
			}

			string pointFormat = parser.MessagePointFormat;
			sb.Append(pointFormat);

			if (!string.IsNullOrEmpty(parser.MessageTrailerFormat))
			{
				sb.Append(parser.MessageTrailerFormat);
			}

			string result = sb.ToString();

			foreach (string member in PointMembers)
			{
				string search = '{' + member + '}';
				// Replace is ordinal, so only placeholders written exactly as in the set are
				// quoted.
				result = result.Replace(search, '"' + search + '"');
			}

			return result;
		}

		/// <summary>
		/// Returns the input on success or null on any failure. As a side effect it assigns all ten
		/// mapping properties when parsing succeeds.
		/// </summary>
		public string ExtractMemberMappingFromFormatString(MqttParserConfig parser, string formatString)
		{
			try
			{
				object o = JsonConvert.DeserializeObject(formatString);
				Dictionary<string, string> pointMapping = new Dictionary<string, string>();

				// A format that is only a quoted placeholder, such as "{value}", parses to a plain
				// string, so the value is mapped to "value".
				if (o is string)
				{
					pointMapping.Add("value", "value");
				}
				else
				{
					JToken root = o is JToken ? o as JToken : (o as JObject).Root;
					foreach (string member in PointMembers)
					{
						string search = '{' + member + '}';
						// Only the first path found for each placeholder is kept.
						string path = FindObjectWithValue(root, search);
						if (path != null)
						{
							if (!pointMapping.ContainsKey(member))
								pointMapping.Add(member, path);
						}
					}
				}

				// Every member is assigned, with an empty string when it was not found, so paths
				// from an earlier format do not linger.
				foreach (string member in PointMembers)
				{
					string val = pointMapping.ContainsKey(member) ? pointMapping[member] : "";
					switch (member)
					{
						case "topic": TopicNameMember = val; break;
						case "point": PointNameMember = val; break;
						case "value": ValueMember = val; break;
						case "quality": QualityMember = val; break;
						case "unixtimestamp": UnixTimestampMember = val; break;
						case "isotimestamp": IsoTimestampMember = val; break;
						case "jsontimestamp": JsonTimestampMember = val; break;
						case "qualityname": QualityNameMember = val; break;
						case "sender": SenderIdMember = val; break;
						case "clientid": ClientIdMember = val; break;
					}
				}
			}
			catch
			{
				formatString = null;
			}

			return formatString;

		}

		/// <summary>
		/// Depth-first search for a string token exactly equal to value. At each level it first
		/// compares the direct children (property values or array items), then descends further.
		/// Returns the Json.NET path of the first match, e.g. "data.v" or "items[0].val", or null.
		/// </summary>
		public string FindObjectWithValue(JToken root, string value)
		{
			string path = null;

			if (root != null)
			{
				// search direct children first
				foreach (JToken jToken in root.Children())
				{
					JToken Member = jToken;

					if (jToken is JProperty)
					{
						Member = (jToken as JProperty).Value;
					}

					if (Member.Type == JTokenType.String)
					{
						if ((string)Member == value)
						{
							path = Member.Path;
							break;
						}
					}
				}

				// No direct child matched, so the search looks one level deeper and stops at the
				// first nested hit.
				if (path == null)
				{
					foreach (JToken jToken in root.Values())
					{
						path = FindObjectWithValue(jToken, value);
						if (path != null)
							break;
					}
				}
			}

			return path;
		}
		
		/// <summary>
		/// Each mapping property compares ordinally and raises a change notification only when the
		/// value actually changes, so repeated rebuilds with the same result stay quiet.
		/// </summary>
		public string TopicNameMember
		{
			get { return _TopicNameMember; }
			set
			{
				if (string.Equals(_TopicNameMember, value, StringComparison.Ordinal))
					return;
				_TopicNameMember = value;
				OnPropertyChanged("TopicNameMember");
			}
		}
		private string _TopicNameMember;

		public string PointNameMember
		{
			get { return _PointNameMember; }
			set
			{
				if (string.Equals(_PointNameMember, value, StringComparison.Ordinal))
					return;
				_PointNameMember = value;
				OnPropertyChanged("PointNameMember");
			}
		}
		private string _PointNameMember;

		public string ValueMember
		{
			get { return _ValueMember; }
			set
			{
				if (string.Equals(_ValueMember, value, StringComparison.Ordinal))
					return;
				_ValueMember = value;
				OnPropertyChanged("ValueMember");
			}
		}
		private string _ValueMember;

		public string QualityMember
		{
			get { return _QualityMember; }
			set
			{
				if (string.Equals(_QualityMember, value, StringComparison.Ordinal))
					return;
				_QualityMember = value;
				OnPropertyChanged("QualityMember");
			}
		}
		private string _QualityMember;

		public string UnixTimestampMember
		{
			get { return _UnixTimestampMember; }
			set
			{
				if (string.Equals(_UnixTimestampMember, value, StringComparison.Ordinal))
					return;
				_UnixTimestampMember = value;
				OnPropertyChanged("UnixTimestampMember");
			}
		}
		private string _UnixTimestampMember;

		public string IsoTimestampMember
		{
			get { return _IsoTimestampMember; }
			set
			{
				if (string.Equals(_IsoTimestampMember, value, StringComparison.Ordinal))
					return;
				_IsoTimestampMember = value;
				OnPropertyChanged("IsoTimestampMember");
			}
		}
		private string _IsoTimestampMember;

		public string JsonTimestampMember
		{
			get { return _JsonTimestampMember; }
			set
			{
				if (string.Equals(_JsonTimestampMember, value, StringComparison.Ordinal))
					return;
				_JsonTimestampMember = value;
				OnPropertyChanged("JsonTimestampMember");
			}
		}
		private string _JsonTimestampMember;

		public string QualityNameMember
		{
			get { return _QualityNameMember; }
			set
			{
				if (string.Equals(_QualityNameMember, value, StringComparison.Ordinal))
					return;
				_QualityNameMember = value;
				OnPropertyChanged("QualityNameMember");
			}
		}
		private string _QualityNameMember;

		public string SenderIdMember
		{
			get { return _SenderIdMember; }
			set
			{
				if (string.Equals(_SenderIdMember, value, StringComparison.Ordinal))
					return;
				_SenderIdMember = value;
				OnPropertyChanged("SenderIdMember");
			}
		}
		private string _SenderIdMember;

		public string ClientIdMember
		{
			get { return _ClientIdMember; }
			set
			{
				if (string.Equals(_ClientIdMember, value, StringComparison.Ordinal))
					return;
				_ClientIdMember = value;
				OnPropertyChanged("ClientIdMember");
			}
		}
		private string _ClientIdMember;


		private void BOk_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult on a window opened with ShowDialog closes it and returns this
			// value to the caller.
			DialogResult = true;
		}

		private void BCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
