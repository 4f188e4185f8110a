using System;

namespace Valrotia.DHSilverlightAPI
{
	/// <summary>
	/// Generic Action Engine hard coded paths.  These paths are in more than one e-BR
	/// </summary>
	public static class AEPaths
	{
		/// <summary>The Action Engine's configuration directory point name.</summary>
		public const string ConfigPath = "Config";

		/// <summary>The Action Engine's source directory point name.</summary>
		public const string SourcePath = "Config.Sources";

		/// <summary>The Action Engine's event directory point name.</summary>
		public const string EventPath = "Config.Events";

		/// <summary>The Action Engine's condition directory point name.</summary>
		public const string CondPath = "Config.Conditions";

		/// <summary>The Action Engine's Event history path.</summary>
		public const string EventStatusPath = "EventHistory.LastEvent";

		/// <summary>The Action Engine's Condition history acknowledgement path.</summary>
		public const string CondAckPath = "Ack";

		/// <summary>The Action Engine's status point for the entire DataHub model.</summary>
		public const string StatusPath = "Status";
	}
}
