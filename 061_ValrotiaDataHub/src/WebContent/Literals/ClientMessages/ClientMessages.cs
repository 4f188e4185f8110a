/*
 * Names for messages sent to clients. Events splits content events from session events, and
 * MessageVerbs names the kinds of message.
 */
namespace Valrotia.DataHub.WebContent.Literals.ClientMessages {
	public static class Events {
		public static class Content {
			/// <summary>
			/// Each content event name here except WebContentRecached ends with this suffix, as in
			/// PageChanged.
			/// </summary>
			public const string ChangedSuffix = "Changed";

			public const string WebServerRootPathChanged = "WebServerRootPathChanged";

			/// <summary>
			/// The only content event whose name does not end in ChangedSuffix.
			/// </summary>
			public const string WebContentRecached = "WebContentRecached";

			public const string PageChanged = "PageChanged";

			public const string ControlChanged = "ControlChanged";

			public const string ControlXamlChanged = "ControlXamlChanged";

			public const string ImageChanged = "ImageChanged";

			public const string MediaChanged = "MediaChanged";

			public const string SymbolChanged = "SymbolChanged";

			public const string SymbolMapChanged = "SymbolMapChanged";

			public const string ControlAssemblyChanged = "ControlAssemblyChanged";

			public const string ScriptChanged = "ScriptChanged";
		}

		/// <summary>
		/// Session events: the principal's permissions changed, or the session closed.
		/// </summary>
		public static class Session {
			public const string PrincipalPermissionsChanged = "PrincipalPermissionsChanged";

			public const string SessionClosed = "SessionClosed";
		}
	}

	/// <summary>
	/// EventNotification carries one of the Events names, and ShowMessage is a separate verb.
	/// </summary>
	public static class MessageVerbs {
		public const string EventNotification = "EventNotification";

		public const string ShowMessage = "ShowMessage";
	}
}
