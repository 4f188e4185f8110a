/*
 * Parses one client list entry, held as text, with LispString: the first expression gives six text
 * fields, and its seventh item is a list of name/value pairs that fills Values. ClientId and the
 * two addresses are then read out of that dictionary. The Get methods read Values at any later
 * time and return an empty string, zero or a zero pointer for names that are absent, and ToString
 * chooses which field to show from the Type text.
 */
using System;
using System.Collections.Generic;

namespace Valrotia
{
	/// <summary>
	/// Object representing a DataHub client list entry
	/// </summary>
	public class DataHubClientInfo
	{
		/// <summary>
		/// Label
		/// </summary>
		public string Label;

		/// <summary>
		/// Type
		/// </summary>
		public string Type;

		/// <summary>
		/// Detail
		/// </summary>
		public string Detail;

		/// <summary>
		/// Status
		/// </summary>
		public string Status;

		/// <summary>
		/// User name
		/// </summary>
		public string Username;

		/// <summary>
		/// Session ID
		/// </summary>
		public string SessionId;

		public UIntPtr ClientAddress;
		public UIntPtr PluginAddress;
		public int ClientId;

		public Dictionary<string, string> Values;

		public DataHubClientInfo()
		{
			Values = new Dictionary<string, string>();
		}

		public DataHubClientInfo(string clientdata)
			: this()
		{
			Populate(clientdata);
		}

		private bool Populate(string clientdata)
		{
			var parser = new LispString(clientdata);
			var outer = parser.GetNextExpression();
			Label = outer[0];
			Type = outer[1];
			Detail = outer[2];
			Status = outer[3];
			Username = outer[4];
			SessionId = outer[5];
			string valueString = outer[6];
			var valueParser = new LispString(valueString);

			var varlist = valueParser.GetNextExpression();
			foreach (var vars in varlist)
			{
				var varPair = new LispString(vars);
				var pairList = varPair.GetNextExpression();
				// Dictionary.Add throws on a repeated name, so a duplicate variable stops
				// construction.
				Values.Add(pairList[0], pairList[1]);
			}

			ClientId = (int)GetInt("ClientID");
			ClientAddress = GetPointer("ClientAddress");
			PluginAddress = GetPointer("PluginAddress");

			return true;
		}

		public string GetString(string varName)
		{
			string retVal = String.Empty;
			if (Values.ContainsKey(varName))
			{
				retVal = Values[varName];
			}
			return retVal;
		}

		public long GetInt(string varName)
		{
			long retVal = 0;
			if (Values.ContainsKey(varName))
			{
				var temp = Values[varName];
				// A failed parse leaves retVal at zero, so non-numeric text reads as 0.
				long.TryParse(temp, out retVal);
			}
			return retVal;
		}

		public UIntPtr GetPointer(string varName)
		{
			UIntPtr retVal = UIntPtr.Zero;
			if (Values.ContainsKey(varName))
			{
				var temp = Values[varName];
				ulong value;
				// A "0x1A" value is read as the hex digits "1A", giving 26, and "26" is read as
				// decimal, also 26; other non-numeric text makes Convert throw.
				if (temp.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
				{
					value = Convert.ToUInt64(temp.Substring(2), 16);
				}
				else
				{
					value = Convert.ToUInt64(temp);
				}
				retVal = new UIntPtr(value);
			}
			return retVal;
		}

		public bool IsType(string name)
		{
			// Type must already be set, which Populate does; otherwise Equals is called on null.
			return Type.Equals(name, StringComparison.InvariantCultureIgnoreCase);
		}

		public override string ToString()
		{
			// Unlike IsType, these matches are case-sensitive, and unlisted types show only Type.
			switch (Type)
			{
				case "WebView Client":
				case "WebView Client (mobile)":
					return String.Format("{0} ({1} {2})", Type, Username, SessionId);
				case "Content Manager":
				case "Security Manager":
				case "Statistics":
				case "Sysmon":
					return String.Format("{0} ({1})", Type, Status);
				case "Web Server":
				case "WebView":
					return String.Format("{0} ({1})", Type, Detail);
				case "Content Manager File Watcher":
				case "WebSocket":
					return String.Format("{0} ({1})", Type, Label);
				default:
					return String.Format("{0}", Type);
			}
		}
	}
}
