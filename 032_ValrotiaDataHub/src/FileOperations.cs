/*
 * Runs authenticated read, save, delete, rename and read-only-flag requests against web content
 * files and returns a result string. PerformContentFileOperation is the single entry point. It
 * normalises the folder, appends the required extension and resolves FileInfo objects through the
 * content manager. It then finds the existing file's owner, checks permissions and dispatches to
 * private helpers that read, write, back up, move or delete files. Each request ends by logging
 * the result and, for all but successful reads, recording a significant change event for the
 * organization found in the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using Valrotia.DataHub;
using Valrotia.DataHub.Security;

namespace Valrotia.DataHub
{
	public static class FileOperations
	{
		/// <summary>
		/// Each alias below has the same underlying value as its base member, so a switch case on
		/// Read also matches Read_File, and so on.
		/// </summary>
		public enum Operations
		{
			Read,
			Save,
			Delete,
			Rename,
			SetReadOnly,
			ClearReadOnly,
			// The names the WebView request handler uses.
			Read_File = Read,
			Write_File = Save,
			Delete_File = Delete,
			Rename_File = Rename,
			SetPageReadOnlyFlag = SetReadOnly,
			ClearPageReadOnlyFlag = ClearReadOnly
		}

		/// <summary>
		/// Passes null data, so a Save through this overload always ends with the missing-data
		/// error; the file info is discarded.
		/// </summary>
		public static string PerformContentFileOperation(Operations operation, IDataHubSessionInfo session, WebServerFileContentType contentType, string folder, string oldFileName, string newFileName)
		{
			WebServerContentFileInfo resultContentFileInfo = null;
			return PerformContentFileOperation(operation, session, contentType, folder, oldFileName, newFileName, null, out resultContentFileInfo);
		}

		/// <summary>
		/// Also passes null data, so it only suits operations other than Save.
		/// </summary>
		public static string PerformContentFileOperation(Operations operation, IDataHubSessionInfo session, WebServerFileContentType contentType, string folder, string oldFileName, string newFileName, out WebServerContentFileInfo resultContentFileInfo)
		{
			return PerformContentFileOperation(operation, session, contentType, folder, oldFileName, newFileName, null, out resultContentFileInfo);
		}

		/// <summary>
		/// The returned string is either "(error WebContent: ...)", "(success &lt;operation&gt;)",
		/// or, for a successful Read, the file's raw text. resultContentFileInfo stays null on
		/// errors and after a delete that removed the file.
		/// </summary>
		public static string PerformContentFileOperation(Operations operation, IDataHubSessionInfo session, WebServerFileContentType contentType, string folder, string oldFileName, string newFileName, string data, out WebServerContentFileInfo resultContentFileInfo)
		{
			resultContentFileInfo = null;

			// These checks run before any logging or change-event recording, so rejected calls
			// leave no trace in the logs.
			if (session == null || !session.IsAuthenticated)
				return "(error WebContent: Unable to save. Session is null or not authenticated.)";

			if (String.IsNullOrEmpty(folder))
				return "(error WebContent: Unable to save. Missing file arguments.)";

			// Reads are logged at Audit severity and all other operations at Info; the variable is
			// reused for the final result log.
			var severity = (operation == Operations.Read) ? DataHubLogSeverity.Audit : DataHubLogSeverity.Info;
			ManagerAccessor.LogAndMetadataHelper.LogMessage(
				severity, String.Format("WebContent {0} {1} requested by {5}: folder='{2}'; old='{3}'; new='{4}'", operation, contentType, folder, oldFileName, newFileName, session.Principal.Identity.FullUserName));

			string change_log_category = "ContentFileSystem";
			string change_log_event = "Unknown";

			var change_log_description = new StringBuilder();
			// Only a Read that gets past its filename check clears this, so failed or refused
			// reads are still recorded as significant.
			bool significant = true;

			string result = null;

			try
			{
				// Convert folder path to "/" seperator.
				folder = PathHelper.ConvertToWebPath(folder);

				if (session.Principal is IUserProfile)
				{
					var pathOrganization = (session.Principal as IUserProfile).GetPersonalFolder(WebServerFileContentType.BrowserOrganizationContent);
					var pathCommon = (session.Principal as IUserProfile).GetPersonalFolder(contentType);

					// Folders already inside the user's folder for this content type are left
					// alone. Otherwise, with an organization folder of A/Org and a content folder
					// of A/Common, "A/Org" becomes "A/Common" and "A/Org/x" becomes "A/Common/x";
					// other folders pass through unchanged.
					if (!folder.Equals(pathCommon, StringComparison.InvariantCultureIgnoreCase) && !folder.StartsWith(pathCommon + "/", StringComparison.InvariantCultureIgnoreCase))
					{
						// Replace user's general "Common" folder references when path starts with user's "Organization" folder
						if (folder.Equals(pathOrganization, StringComparison.InvariantCultureIgnoreCase))
						{
							folder = pathCommon;
						}
						else if (folder.StartsWith(pathOrganization + "/", StringComparison.InvariantCultureIgnoreCase))
						{
							var subpath = folder.Substring(pathOrganization.Length + 1);
							folder = pathCommon + "/" + subpath;
						}
					}
				}

				// Make sure filenames have the right extension
				string requiredFileExtension = GetFileExtensionByContentType(contentType);
				// Content types without an extension get an empty string here, and EndsWith("") is
				// always true, so no extension is appended for them.
				if (!String.IsNullOrEmpty(requiredFileExtension))
				{
					requiredFileExtension = "." + requiredFileExtension;
				}

				FileInfo fiOld = null, fiNew = null;

				if (!String.IsNullOrEmpty(oldFileName))
				{
					// With ".xml" required, "home" becomes "home.xml", while "home.XML" is kept as
					// is because the comparison ignores case.
					if (!oldFileName.EndsWith(requiredFileExtension, StringComparison.InvariantCultureIgnoreCase))
						oldFileName += requiredFileExtension;

					fiOld = ManagerAccessor.ContentManager.GetFileInfoForContentFile(contentType, folder + "/" + oldFileName, false);
				}

				if (!String.IsNullOrEmpty(newFileName))
				{
					if (!newFileName.EndsWith(requiredFileExtension, StringComparison.InvariantCultureIgnoreCase))
						newFileName += requiredFileExtension;

					fiNew = ManagerAccessor.ContentManager.GetFileInfoForContentFile(contentType, folder + "/" + newFileName, true);
				}

				// Establish ownership of pages and controls
				bool isOtherOwner = false;

				// Operations that act on an existing file take it from oldFileName; Save takes it
				// from newFileName. This is also the file whose owner and read-only state are
				// checked.
				var operationBase = (operation == Operations.Read || operation == Operations.Delete || operation == Operations.Rename || operation == Operations.SetReadOnly || operation == Operations.ClearReadOnly) ? fiOld : fiNew;

				// Missing or empty files have no owner, so they count as the caller's own.
				if (operationBase != null && operationBase.Exists && operationBase.Length > 0)
				{
					var existingFileOwner = GetOwnerOfExistingContentFile(contentType, operationBase);
					// GetOwnerOfExistingContentFile returns null for non-XML types and for pages
					// or controls without owner info. Any such existing, non-empty file therefore
					// counts as belonging to another owner.
					isOtherOwner = !session.Principal.Identity.FullUserName.Equals(existingFileOwner, StringComparison.InvariantCultureIgnoreCase);
				}

				// Changing the read-only flag is authorized under the Save rules, since
				// IsAuthorizedForContentFileOperation has no case for it.
				var authorizationOperation = (operation == Operations.SetReadOnly || operation == Operations.ClearReadOnly) ? Operations.Save : operation;
				var isAuthorized = IsAuthorizedForContentFileOperation(session.Principal, contentType, folder, authorizationOperation, isOtherOwner);
				if (isAuthorized)
				{
					// Redirect write operations into user's content cache, if the target is Read-Only
					switch (operation)
					{
						case Operations.Save:
							if (ManagerAccessor.ContentManager.FindContentCache(fiNew)?.IsReadOnly == true)
							{
								fiNew = ManagerAccessor.ContentManager.GetFileInfoForWritableContentCache(fiNew);
							}
							break;
					}

					switch (operation)
					{
						case Operations.Read:
							if (fiOld == null)
							{
								result = "(error WebContent: Unable to read. Missing filename.)";
								break;
							}

							change_log_event = contentType + "InfoRead";
							change_log_description.Append(GetFileDisplayName(folder, fiOld));

							significant = false;

							result = ReadContentFile(contentType, fiOld);

							fiOld.Refresh();
							resultContentFileInfo = WebServerContentFileInfo.Create(contentType, fiOld);
							break;

						case Operations.Save:
							// Empty data is rejected as well as null, so this call cannot create a
							// zero-length file.
							if (fiNew == null || String.IsNullOrEmpty(data))
							{
								result = "(error WebContent: Unable to save. Missing filename and/or data.)";
								break;
							}

							// Runs again on the possibly redirected target; if the writable cache
							// is itself read-only, the save is refused.
							if (ManagerAccessor.ContentManager.FindContentCache(fiNew)?.IsReadOnly == true)
							{
								result = "(error WebContent: Unable to save. Path is read-only.)";
								break;
							}

							change_log_event = contentType + "Saved";
							change_log_description.Append(GetFileDisplayName(folder, fiNew));

							// FileInfo caches its state, so the directory is refreshed after
							// Create before Exists is tested again.
							var dir = fiNew.Directory;
							if (!dir.Exists)
							{
								dir.Create();
								dir.Refresh();
							}
							if (dir.Exists)
							{
								SaveContentFile(contentType, fiNew, data);

								// Save ReadOnly attribute, if set
								var wsfi_old = (operationBase != null) ? ManagerAccessor.ContentManager.GetWebServerContentFileInfo(contentType, operationBase) : null;
								if (wsfi_old?.IsReadOnly == true)
									fiNew.IsReadOnly = true;

								fiNew.Refresh();
								resultContentFileInfo = WebServerContentFileInfo.Create(contentType, fiNew);
							}
							else
								result = "(error WebContent: Unable to save. Unable to create target folder.)";
							break;

						case Operations.Delete:
							if (fiOld == null)
							{
								result = "(error WebContent: Unable to delete. Missing filename.)";
								break;
							}

							if (ManagerAccessor.ContentManager.FindContentCache(fiOld)?.IsReadOnly == true)
							{
								result = "(error WebContent: Unable to delete. Path is read-only.)";
								break;
							}

							change_log_event = contentType + "Deleted";
							change_log_description.Append(GetFileDisplayName(folder, fiOld));

							DeleteContentFile(contentType, fiOld);
							fiOld.Refresh();
							// The refresh above is what makes Exists reflect the deletion rather
							// than the cached state.
							if (!fiOld.Exists)
							{
								resultContentFileInfo = null;
							}
							else
								resultContentFileInfo = WebServerContentFileInfo.Create(contentType, fiOld);
							break;						

						case Operations.Rename:
							if (fiOld == null || fiNew == null)
							{
								result = "(error WebContent: Unable to rename. Missing filename(s).)";
								break;
							}
							else if (fiNew.Exists && fiNew.Length > 0)
							{
								result = "(error WebContent: Unable to rename. File with new name already exists.)";
								break;
							}
							else if (ManagerAccessor.ContentManager.FindContentCache(fiOld)?.IsReadOnly == true || ManagerAccessor.ContentManager.FindContentCache(fiNew)?.IsReadOnly == true)
							{
								result = "(error WebContent: Unable to rename. Path is read-only.)";
								break;
							}

							change_log_event = contentType + "Renamed";
							string oldName = GetFileDisplayName(folder, fiOld);
							change_log_description.AppendFormat("{0} => {1}", oldName, fiNew.Name);

							RenameContentFile(contentType, fiOld, fiNew);
							fiNew.Refresh();
							resultContentFileInfo = WebServerContentFileInfo.Create(contentType, fiNew);
							break;

						case Operations.SetReadOnly:
						case Operations.ClearReadOnly:
							// Unlike the other branches, this one requires the file to exist.
							if (operationBase == null || !operationBase.Exists)
							{
								result = string.Format("(error WebContent: Unable to set ReadOnly attribute. Missing filename or file does not exist.)");
								break;
							}
							else if (ManagerAccessor.ContentManager.FindContentCache(operationBase)?.IsReadOnly == true)
							{
								result = string.Format("(error WebContent: Unable to set ReadOnly attribute. Path is read-only.)");
								break;
							}

							change_log_event = (operation == Operations.SetReadOnly) ? "ReadOnlySet" : "ReadOnlyCleared";
							change_log_description.Append(GetFileDisplayName(folder, operationBase));

							operationBase.IsReadOnly = (operation == Operations.SetReadOnly);
							operationBase.Refresh();
							resultContentFileInfo = WebServerContentFileInfo.Create(contentType, operationBase);
							break;
					}
				}
				else
				{
					// Refusals are reported as errors and recorded under the "OperationRefused"
					// event, with the folder in display form.
					result = string.Format("(error WebContent: Unable to {0} {1}. Not authorized.)", operation.ToString().ToLower(), contentType.ToString());
					change_log_description.AppendFormat("{0} access not authorized for {1}", operation.ToString().ToLower(), GetFolderDisplayName(folder));

					change_log_event = ("OperationRefused");
				}
			}
			catch (Exception ex)
			{
				// Any exception, including I/O errors from the helpers, becomes an error string
				// with the exception's type and message; nothing is rethrown.
				result = string.Format("(error WebContent: Unable to {0} {1}. {2}: {3})", operation.ToString().ToLower(), contentType.ToString(), ex.GetType().Name, ex.Message);

				change_log_event = (change_log_event + "Error");
				// The failure line goes in front of whatever description the branch had already
				// built.
				change_log_description.Insert(0, string.Format("{0}: {1} {2} failed.\n", ex.GetType().Name, contentType.ToString(), operation));
			}

			// Successful branches other than Read leave result null, so for example a Save reports
			// "(success save)".
			if (String.IsNullOrEmpty(result) == true)
				result = String.Format("(success {0})", operation.ToString().ToLowerInvariant());

			// Read content normally matches neither prefix, so successful reads are not logged a
			// second time here.
			if (result.StartsWith("(success ") || result.StartsWith("(error "))
			{
				severity = result.StartsWith("(error ") ? DataHubLogSeverity.Error : DataHubLogSeverity.Audit;
				ManagerAccessor.LogAndMetadataHelper.LogMessage(
					severity, result);
			}

			// Because the event name is never empty, only the significant flag decides; the
			// organization comes from the rewritten folder.
			if (significant && !string.IsNullOrEmpty(change_log_event))
			{
				((ILogAndMetadataHelper)ManagerAccessor.SecurityManagerHelper).InsertSignificantEvent(
					change_log_category,
					change_log_event,
					true,
					GetRelevantOrganizationNameFromPath(folder),
					session,
					change_log_description.ToString());
			}

			// Return the result content (or error) to caller
			return result;
		}

		/// <summary>
		/// For example, "/Content/Common" becomes "Content/Common/". A folder already ending in "/"
		/// is left unchanged.
		/// </summary>
		private static string GetFolderDisplayName(string folder)
		{
			if (folder.StartsWith("/"))
			{
				folder = folder.Substring(1);
			}
			if (!folder.EndsWith("/"))
			{
				folder += "/";
			}
			return folder;
		}

		/// <summary>
		/// Joins the display folder and the bare file name, for example "Content/Common/" and
		/// "home.xml" give "Content/Common/home.xml".
		/// </summary>
		private static string GetFileDisplayName(string folder, FileInfo fi)
		{
			return GetFolderDisplayName(folder) + fi.Name;
		}

		/// <summary>
		/// Accepts "/" or "\" separators and an optional leading separator.
		/// "/Content/Organizations/Acme/pages" yields "Acme", while anything under Content/Common
		/// yields null.
		/// </summary>
		private static string GetRelevantOrganizationNameFromPath(string folder)
		{
			// Ignore changes in the "Content/Common" folder.
			if (Regex.Match(folder, @"^(/|\\)?Content(/|\\)Common(/|\\|$)").Success)
				return null;

			// Else match Organization path for name
			var match_org = Regex.Match(folder, @"^(/|\\)?Content(/|\\)Organizations(/|\\)(?<orgName>[0-9A-Za-z_-]*)(/|\\|$)");
			if (match_org.Success)
			{
				return match_org.Groups["orgName"].Value;
			}
			else
			{
				// Paths outside both patterns are logged as errors and yield null, so the
				// significant event carries no organization.
				ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, String.Format("File Operations: Unable to determine relevant organization from path {0}.", folder));
				return null;
			}
		}

		/// <summary>
		/// For example, "page.xml" maps to "page.xml~". Missing, empty or already-backup files give
		/// null, so callers must handle a null result.
		/// </summary>
		public static FileInfo GetFileInfoForBackup(FileInfo fi)
		{
			if (fi == null || !fi.Exists || fi.Length <= 0 || fi.FullName.EndsWith("~"))
				return null;

			return new FileInfo(fi.FullName + "~");
		}

		/// <summary>
		/// This is the inverse of GetFileInfoForBackup: "page.xml~" becomes "page.xml", and null or
		/// names without "~" come back as they are.
		/// </summary>
		public static string GetContentFileNameFromBackup(string backupFileName)
		{
			if (backupFileName == null || !backupFileName.EndsWith("~"))
				return backupFileName;

			return backupFileName.Substring(0, backupFileName.Length - "~".Length);
		}

		/// <summary>
		/// The whole file is returned as text through OpenText, whatever the content type.
		/// </summary>
		private static string ReadContentFile(WebServerFileContentType contentType, FileInfo fi)
		{
			string result = null;

			using (var sr = fi.OpenText())
			{
				result = sr.ReadToEnd();
			}

			if (contentType == WebServerFileContentType.XmlLayout)
			{
				ZipHelper.IsZipped(result);
			}

			return result;
		}

		/// <summary>
		/// The existing file is backed up before anything is overwritten. Zipped input is then
		/// expanded, so files are always stored as raw content.
		/// </summary>
		private static void SaveContentFile(WebServerFileContentType contentType, FileInfo fi, string data)
		{
			// Special "Backup" function for XML layout and control file definitions
			if (IsBackupRequired(contentType))
				BackupFile(fi);

			// Backward compatabilty support for binary XML content files
			if (ZipHelper.IsZipped(data))
			{
				// Unzip to maintain uniform file system for raw XML
				data = ZipHelper.Unzip(data);
			}

			// "Reset" read-only attribute before writing
			if (fi.Exists)
				fi.IsReadOnly = false;

			using (var fs = fi.Create())
			{
				// Image and Media data arrive as base64 text and are decoded (four characters
				// become three bytes); all other types are written as UTF-8.
				var buffer = contentType == WebServerFileContentType.Image || contentType == WebServerFileContentType.Media
					? Convert.FromBase64String(data)
					: Encoding.UTF8.GetBytes(data);
				fs.Write(buffer, 0, buffer.Length);

				fs.Flush();
			}
		}

		/// <summary>
		/// The backup is made first, so a deleted XML layout, control or script still leaves its
		/// "~" copy. The read-only flag is cleared because Delete fails on read-only files.
		/// </summary>
		private static void DeleteContentFile(WebServerFileContentType contentType, FileInfo fi)
		{
			// Special "Backup" function for XML layout and control file definitions
			if (IsBackupRequired(contentType))
				BackupFile(fi);

			// "Reset" read-only attribute before writing
			fi.IsReadOnly = false;
			fi.Delete();
		}

		/// <summary>
		/// The backup names are computed before the move because MoveTo changes fiFrom to point at
		/// the new path.
		/// </summary>
		private static void RenameContentFile(WebServerFileContentType contentType, FileInfo fiFrom, FileInfo fiTo)
		{
			// Record the information for any backup file
			var fiFromBackupName = fiFrom.FullName + "~";
			var fiToBackupName = fiTo.FullName + "~";

			// Move the main file
			fiFrom.MoveTo(fiTo.FullName);

			// Backups will follow for "Xml" type files
			if (IsBackupRequired(contentType))
			{
				// Backup "to"
				var fiBackupTo = new FileInfo(fiToBackupName);
				// An old backup at the destination is removed so that the source's backup can be
				// moved onto its name; otherwise the destination keeps a stale backup.
				if (fiBackupTo.Exists)
				{
					fiBackupTo.IsReadOnly = false;
					fiBackupTo.Delete();
				}

				// Backups can sometimes lag with the content file... so
				// take the time to move the backup of the file too
				var fiBackupFrom = new FileInfo(fiFromBackupName);
				if (fiBackupFrom.Exists)
				{
					fiBackupFrom.MoveTo(fiToBackupName);
				}
			}
		}

		/// <summary>
		/// The previous backup is read-only, so its attributes are reset before it is deleted. A
		/// new copy is then made only when the source has content.
		/// </summary>
		private static void BackupFile(FileInfo fi)
		{
			var fiBackup = GetFileInfoForBackup(fi);

			// Reset read only attribute to allow deletion
			if (fiBackup != null && fiBackup.Exists)
			{
				fiBackup.Attributes = FileAttributes.Normal;
				fiBackup.IsReadOnly = false;
				fiBackup.Delete();
			}

			// Backup file to "[filename]~"
			if (fi.Exists && fi.Length > 0)
			{
				// The copy overwrites any existing file. Marking it NotContentIndexed and
				// read-only sets backups apart from live content files.
				fi.CopyTo(fiBackup.FullName, true);

				// Set "backup" characteristics (easy for filtering)
				fiBackup.Attributes = FileAttributes.Normal | FileAttributes.NotContentIndexed;

				// Set Read-only attribute to discourage modification
				fiBackup.IsReadOnly = true;
			}
		}

		/// <summary>
		/// The returned extension has no dot. Both XML types map to "xml" and both backup types to
		/// "xml~"; any other type returns an empty string, so no extension is enforced for it.
		/// </summary>
		private static string GetFileExtensionByContentType(WebServerFileContentType contentType)
		{
			switch (contentType)
			{
				case WebServerFileContentType.XmlLayout:
					return "xml";

				case WebServerFileContentType.XmlLayoutBackUp:
					return "xml~";

				case WebServerFileContentType.XmlControl:
					return "xml";

				case WebServerFileContentType.XmlControlBackUp:
					return "xml~";

				case WebServerFileContentType.JavaScript:
					return "ss";

				default:
					return String.Empty;
			}
		}

		/// <summary>
		/// Any operation and content-type pair not listed falls through to false. For example, Css
		/// may be read but never saved, and WebControlAssembly may be saved but not read.
		/// </summary>
		private static bool IsAuthorizedForContentFileOperation(IDataHubPrincipal principal, WebServerFileContentType contentType, string folder, Operations operation, bool isOtherOwner)
		{
			if (principal == null || principal.Identity == null || String.IsNullOrEmpty(folder))
				return false;

			switch (operation)
			{
				case Operations.Read:
					switch (contentType)
					{
						case WebServerFileContentType.XmlLayout:
							if (!isOtherOwner)
								return principal.HasWebPermission(folder, "WebRunMode_ViewPage");
							else
								return principal.HasWebPermission(folder, "WebRunMode_ViewOtherOwnerPage") && principal.HasWebPermission(folder, "WebRunMode_ViewPage");

						// For controls, either view permission is enough, and ownership is
						// ignored.
						case WebServerFileContentType.XmlControl:
							return principal.HasWebPermission(folder, "WebRunMode_ViewPage") || principal.HasWebPermission(folder, "WebRunMode_ViewOtherOwnerPage");

						case WebServerFileContentType.Image:
						case WebServerFileContentType.Media:
						case WebServerFileContentType.JavaScript:
						case WebServerFileContentType.Css:
							return principal.HasWebPermission(folder, "WebContent_Read");
					}
					break;

				case Operations.Save:
					switch (contentType)
					{
						case WebServerFileContentType.XmlLayout:
							if (!isOtherOwner)
								return principal.HasWebPermission(folder, "WebDesignMode_SavePage");
							else
								return principal.HasWebPermission(folder, "WebDesignMode_SaveOtherOwnerPage") && principal.HasWebPermission(folder, "WebDesignMode_SavePage");

						case WebServerFileContentType.XmlControl:
							if (!isOtherOwner)
								return principal.HasWebPermission(folder, "WebDesignMode_SaveControl");
							else
								return principal.HasWebPermission(folder, "WebDesignMode_SaveOtherOwnerControl") && principal.HasWebPermission(folder, "WebDesignMode_SaveControl");

						case WebServerFileContentType.WebControlAssembly:
							return principal.HasWebPermission(folder, "WebContent_UploadControlAssembly");

						case WebServerFileContentType.Image:
							return principal.HasWebPermission(folder, "WebContent_UploadImage");

						case WebServerFileContentType.Media:
							return principal.HasWebPermission(folder, "WebContent_UploadMedia");

						case WebServerFileContentType.JavaScript:
							return principal.HasWebPermission(folder, "WebContent_UploadJavascript") || principal.HasWebPermission(folder, "WebContent_UploadWebViewScript");
					}
					break;

				case Operations.Delete:
					switch (contentType)
					{
						case WebServerFileContentType.XmlLayout:
							if (!isOtherOwner)
								return principal.HasWebPermission(folder, "WebDesignMode_DeletePage");
							else
								return principal.HasWebPermission(folder, "WebDesignMode_DeleteOtherOwnerPage") && principal.HasWebPermission(folder, "WebDesignMode_DeletePage");

						case WebServerFileContentType.XmlControl:
							if (!isOtherOwner)
								return principal.HasWebPermission(folder, "WebDesignMode_DeleteControl");
							else
								return principal.HasWebPermission(folder, "WebDesignMode_DeleteOtherOwnerControl") && principal.HasWebPermission(folder, "WebDesignMode_DeleteControl");

						case WebServerFileContentType.Image:
						case WebServerFileContentType.Media:
						case WebServerFileContentType.JavaScript:
							// Deleting images, media or scripts requires the same permission as
							// uploading them.
							return IsAuthorizedForContentFileOperation(principal, contentType, folder, Operations.Save, isOtherOwner);
					}
					break;

				case Operations.Rename:
					switch (contentType)
					{
						case WebServerFileContentType.XmlLayout:
							if (!isOtherOwner)
								return principal.HasWebPermission(folder, "WebDesignMode_SavePage") && principal.HasWebPermission(folder, "WebDesignMode_DeletePage");
							else
								return principal.HasWebPermission(folder, "WebDesignMode_SaveOtherOwnerPage") && principal.HasWebPermission(folder, "WebDesignMode_SavePage") && principal.HasWebPermission(folder, "WebDesignMode_DeleteOtherOwnerPage") && principal.HasWebPermission(folder, "WebDesignMode_DeletePage");

						case WebServerFileContentType.XmlControl:
							if (!isOtherOwner)
								return principal.HasWebPermission(folder, "WebDesignMode_SaveControl") && principal.HasWebPermission(folder, "WebDesignMode_DeleteControl");
							else
								return principal.HasWebPermission(folder, "WebDesignMode_SaveOtherOwnerControl") && principal.HasWebPermission(folder, "WebDesignMode_SaveControl") && principal.HasWebPermission(folder, "WebDesignMode_DeleteOtherOwnerControl") && principal.HasWebPermission(folder, "WebDesignMode_DeleteControl");

						case WebServerFileContentType.Image:
						case WebServerFileContentType.Media:
						case WebServerFileContentType.JavaScript:
							// Renaming these types likewise requires only the upload permission,
							// not a separate delete permission.
							return IsAuthorizedForContentFileOperation(principal, contentType, folder, Operations.Save, isOtherOwner);
					}
					break;
			}
			
			// This is reached for unlisted content types and for SetReadOnly or ClearReadOnly
			// passed in directly.
			return false;
		}

		/// <summary>
		/// Owners are read only for pages and controls, through the content manager's parsed file
		/// info. Any other type, or info of an unexpected class, gives null.
		/// </summary>
		private static string GetOwnerOfExistingContentFile(WebServerFileContentType contentType, FileInfo fi)
		{
			if (fi == null || !fi.Exists)
				return null;

			if (contentType == WebServerFileContentType.XmlLayout)
			{
				var pageFileInfo = ManagerAccessor.ContentManager.GetWebServerContentFileInfo(contentType, fi) as WebServerPageFileInfo;
				if (pageFileInfo == null)
					return null;

				return pageFileInfo.Owner;
			}

			if (contentType == WebServerFileContentType.XmlControl)
			{
				var controlFileInfo = ManagerAccessor.ContentManager.GetWebServerContentFileInfo(contentType, fi) as WebServerControlFileInfo;
				if (controlFileInfo == null)
					return null;

				return controlFileInfo.Owner;
			}

			return null;
		}

		/// <summary>
		/// These are the types whose save, delete and rename keep a "~" backup copy next to the
		/// file.
		/// </summary>
		private static bool IsBackupRequired(WebServerFileContentType contentType)
		{
			switch (contentType)
			{
				case WebServerFileContentType.XmlLayout:
				case WebServerFileContentType.XmlControl:
				case WebServerFileContentType.JavaScript:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Joins the folder and file name with "/", in the same way PerformContentFileOperation
		/// builds its paths.
		/// </summary>
		private static FileInfo GetFileInfo(string folder, string fileName)
		{
			return new FileInfo(folder + "/" + fileName);
		}
	}
}
