/*
 * Query parameter names for web view requests. They cover content type, location within
 * organization, area, project and folder, file and data pairs, filters, events, editor mode, notes
 * and platform.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class WebView {
		/// <summary>
		/// This value contains an uppercase letter, unlike the other keys here.
		/// </summary>
		public const string ContentItemType = "contentItemType";

		public const string Context = "context";

		public const string Organization = "organization";

		public const string Area = "area";

		public const string Project = "project";

		public const string Folder = "folder";

		public const string File = "file";

		/// <summary>
		/// File2 and Data2 are second values beside File and Data.
		/// </summary>
		public const string File2 = "file2";

		public const string Data = "data";

		public const string Data2 = "data2";

		public const string ContentFolder = "contentfolder";

		public const string Filter = "filter";

		public const string EventName = "event";

		public const string EditorMode = "editormode";

		public const string Note = "note";

		public const string Platform = "platform";
	}
}
