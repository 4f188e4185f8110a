/*
 * Models files of web content. Control XML files get their root attributes read, plus a
 * case-insensitive table of which client platforms they support. Image files record their pixel
 * size through System.Drawing, while generic and control-XAML files read no content. The platform
 * table comes from explicit "c:EditableObjectConfigPlatform" entries when present, otherwise it is
 * guessed from the file's path. GetControlXamlPath then combines that table with the control's
 * folder name to find the XAML file for a requested platform.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Drawing;
using ClientPlatforms = Valrotia.DataHub.WebContent.Literals.PlatformSupport.ClientPlatforms;

namespace Valrotia.DataHub
{
	public class WebServerControlFileInfo : WebServerXmlContentFileInfo, IWebServerControlFileInfo
	{
		/// <summary>
		/// Lazily cached names of the public static fields of ClientPlatforms, rebuilt by
		/// GetPlatformLiterals whenever it is null or empty.
		/// </summary>
		IList<string> m_PlatformLiterals;

		public string ControlID { get; private set; }
		public string ControlName { get; private set; }
		public string Category { get; private set; }
		public string ControlFileName { get; private set; }

		/// <summary>
		/// Keyed by platform name ignoring case, so "wpf" and "WPF" share one entry; AddPlatform
		/// replaces any earlier entry for the same key.
		/// </summary>
		System.Collections.Concurrent.ConcurrentDictionary<string, EditableObjectConfigPlatform> m_PlatformSupport = new System.Collections.Concurrent.ConcurrentDictionary<string, EditableObjectConfigPlatform>(System.StringComparer.InvariantCultureIgnoreCase);

		internal WebServerControlFileInfo(FileInfo fi)
			: base(fi)
		{
		}

		protected override bool UseNamespacesWhenLoadingXmlDocument { get { return false; } }
		protected override void ProcessFileContent()
		{
			// XmlElement.GetAttribute returns an empty string, not null, for a missing attribute,
			// so these properties are empty rather than null when the XML omits them.
			ControlID = m_XmlDoc.DocumentElement.GetAttribute("ControlID");
			ControlName = m_XmlDoc.DocumentElement.GetAttribute("ControlName");
			Category = m_XmlDoc.DocumentElement.GetAttribute("Category");
			ControlFileName = m_XmlDoc.DocumentElement.GetAttribute("ControlFileName");
			Owner = m_XmlDoc.DocumentElement.GetAttribute("Owner");
			Description = m_XmlDoc.DocumentElement.GetAttribute("Description");
			LastEditedBy = m_XmlDoc.DocumentElement.GetAttribute("LastEditedBy");
			// Must run after ControlID and ControlFileName are set, because default platform
			// entries and the warning messages use them.
			DeterminePlatformSupport();
		}

		protected override string ContentType { get { return "Control"; } }

		public override string ToString()
		{
			return string.Format("{0}: {1} ({2})", ContentType, ControlID, FullName);
		}

		bool IWebServerControlPlatformSupport.SupportsPlatform(string platform)
		{
			EditableObjectConfigPlatform platformInfo;
			// Unknown platforms count as unsupported; an entry present with IsSupported false also
			// gives false.
			if (!m_PlatformSupport.TryGetValue(platform, out platformInfo))
				return false;
			return platformInfo.IsSupported;
		}

		int IWebServerControlPlatformSupport.NumberOfSupportedPlatforms
		{
			get
			{
				// Counts every entry, including ones marked unsupported.
				return m_PlatformSupport.Count;
			}
		}

		string IWebServerControlPlatformSupport.GetControlXamlPath(string platform)
		{
			// True when the last folder of the file's directory equals the platform, with an
			// optional trailing backslash, e.g. "C:\Content\WPF" for "WPF".
			bool inRoot = System.Text.RegularExpressions.Regex.IsMatch(FileInfo.DirectoryName, string.Format(@".*\\{0}(\\)?$", platform));
			// A file sitting in a folder named after a different ClientPlatforms field gives null,
			// e.g. a file in "...\HTML5" asked for "WPF".
			if (!inRoot && GetPlatformLiterals().Any((s) => System.Text.RegularExpressions.Regex.IsMatch(FileInfo.DirectoryName, string.Format(@".*\\{0}(\\)?$", s))))
				// Infer that the control is platform-specific without regard to the platform ...
				return null;

			string controlFile;
			bool inPlatformFolder = false;
			EditableObjectConfigPlatform platformInfo = null;
			// An explicit per-platform ControlFileName wins; it may already carry a subfolder,
			// e.g. "WPF/X.xaml" from AddPlatformWithDefaultProperties.
			if (m_PlatformSupport.TryGetValue(platform, out platformInfo) && !string.IsNullOrEmpty(platformInfo.ControlFileName))
			{
				controlFile = platformInfo.ControlFileName;
				inPlatformFolder = false; // Definitive; The ControlFileName already provides the folder
			}
			else
			{
				controlFile = this.ControlFileName;
				// Falls back to the root ControlFileName and inserts the platform folder only when
				// the file is not already inside it.
				inPlatformFolder = !inRoot;
			}

			// Example: directory "C:\c", platform "WPF", no table entry, ControlFileName "X.xaml",
			// not in root gives "C:\c\WPF\X.xaml".
			if (inPlatformFolder)
				return string.Format(@"{0}\{1}\{2}", FileInfo.DirectoryName, platform, controlFile);

			return string.Format(@"{0}\{1}", FileInfo.DirectoryName, controlFile);
		}

		public string GetControlFileFolder(string organizationName, string requestedPlatform)
		{
			// Resolves the XAML path, then converts its directory to a web path; a null or empty
			// path yields null.
			var path = ((IWebServerControlPlatformSupport)this).GetControlXamlPath(requestedPlatform);
			if (!String.IsNullOrEmpty(path))
			{
				var fileInfo = new FileInfo(path);
				return PathHelper.GetWebPathFromFilePath(fileInfo.DirectoryName);
			}
			return null;
		}

		IList<string> GetPlatformLiterals()
		{
			// Reflection runs only while the cache is empty, so later calls reuse the same list.
			if (m_PlatformLiterals == null || m_PlatformLiterals.Count == 0)
			{
				var fields = typeof(Valrotia.DataHub.WebContent.Literals.PlatformSupport.ClientPlatforms).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
				m_PlatformLiterals = fields.Select((fi) => fi.Name).ToList();
			}
			return m_PlatformLiterals;
		}

		void DeterminePlatformSupport()
		{
			// Load the platform-specific information from the Control XML

			var node = m_XmlDoc.DocumentElement["c:EditableObjectConfig.PlatformSupport"];
			// The indexer matches a child element by its literal name, including the "c:" prefix.
			if (node != null)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					if (child.Name == "c:EditableObjectConfigPlatform")
					{
						string platform = null;
						bool isSupported = false;
						string controlFileName = null;

						var platformProperty = child.Attributes["Platform"];
						// Entries without a Platform attribute are skipped; a missing or
						// unparsable IsSupported stays false.
						if (platformProperty != null)
							platform = platformProperty.Value;

						var isSupportedProperty = child.Attributes["IsSupported"];
						if (isSupportedProperty != null)
							bool.TryParse(isSupportedProperty.Value, out isSupported);

						var controlFileProperty = child.Attributes["ControlFileName"];
						if (controlFileProperty != null)
							controlFileName = controlFileProperty.Value;

						// A repeated platform replaces the earlier entry for it.
						if (platform != null)
							AddPlatform(platform, isSupported, controlFileName);
					}
				}
			}
			else
			{
				// Based on the path of the control, determine which platform it was written for and assume it will only work there

				string assumedPlatform = null;
				// Checks "/HTML5/", "/Silverlight/", "/WPF/", "/UWP/" in that order with forward
				// slashes; the first match wins.
				if (FullName.Contains(string.Format("/{0}/", ClientPlatforms.HTML5)))
					assumedPlatform = ClientPlatforms.HTML5;
				else if (FullName.Contains(string.Format("/{0}/", ClientPlatforms.Silverlight)))
					assumedPlatform = ClientPlatforms.Silverlight;
				else if (FullName.Contains(string.Format("/{0}/", ClientPlatforms.WPF)))
					assumedPlatform = ClientPlatforms.WPF;
				else if (FullName.Contains(string.Format("/{0}/", ClientPlatforms.UWP)))
					assumedPlatform = ClientPlatforms.UWP;

				// No platform folder in the path: all four platforms are registered as supported,
				// each at "<platform>/<ControlFileName>".
				if (String.IsNullOrEmpty(assumedPlatform))
				{
					// No guess available: Assume it works everywhere...
					AddPlatformWithDefaultProperties(ClientPlatforms.HTML5, false);
					AddPlatformWithDefaultProperties(ClientPlatforms.Silverlight, false);
					AddPlatformWithDefaultProperties(ClientPlatforms.WPF, false);
					AddPlatformWithDefaultProperties(ClientPlatforms.UWP, false);

					ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, 
                        string.Format("Content Manager: Control does not explicitly encode PlatformSupport [{0}] ({1}) -- default assumed", ControlID, FullName));
				}
				else
				{
					// Use the path to determine which platform the control belongs to
					AddPlatformWithDefaultProperties(assumedPlatform, true);
					ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning,
                        string.Format("Content Manager: Control does not explicitly encode PlatformSupport [{0}] ({1}) -- {2} assumed because of path", ControlID, FullName, assumedPlatform));
				}
			}
		}

		/// <summary>
		/// Always marks the platform supported; the flag decides whether ControlFileName is used
		/// as-is or prefixed with the platform folder, e.g. "UWP/MyControl.xaml".
		/// </summary>
		EditableObjectConfigPlatform AddPlatformWithDefaultProperties(string platform, bool controlFilePathIsAlreadyPlatformSpecific)
		{
			// Note the path no separators at the ends here in the platform part:
			if (controlFilePathIsAlreadyPlatformSpecific)
				return AddPlatform(platform, /*IsSupported*/ true, ControlFileName); // I.e. platform-supported at the control's default path
			else
				return AddPlatform(platform, /*IsSupported*/ true, string.Format(@"{0}/{1}", platform, ControlFileName)); // I.e. platform-supported at the control's platform subdirectory
		}

		EditableObjectConfigPlatform AddPlatform(string platform, bool isSupported, string controlFileName)
		{
			var newPlatform = new EditableObjectConfigPlatform(platform, isSupported, controlFileName);
			// AddOrUpdate returns the newly stored entry whether the key was new or already
			// present.
			return m_PlatformSupport.AddOrUpdate(newPlatform.Platform, newPlatform, (k, v) => newPlatform);
		}
	}

	public class WebServerControlXamlFileInfo : WebServerGenericFileInfo, IWebServerGenericFileInfo
	{
		internal WebServerControlXamlFileInfo(FileInfo fi)
			: base(fi)
		{
		}
		/// <summary>
		/// Control XAML files are tracked by path only; no content is parsed.
		/// </summary>
		protected override void ProcessFileContent()
		{
		}

		protected override string ContentType { get { return "ControlXaml"; } }
	}

	public class WebServerImageFileInfo : WebServerContentFileInfo, IWebServerImageFileInfo
	{
		public string ImageSize { get; private set; }

		internal WebServerImageFileInfo(FileInfo fi)
			: base(fi)
		{
			// The constructor itself reads the image size when the object is created.
			ProcessFileContent();
		}

		/// <summary>
		/// The debugger steps over this method, so failures caught inside it do not interrupt
		/// stepping.
		/// </summary>
		[DebuggerStepThrough]
		protected override void ProcessFileContent()
		{
			try
			{
				// The bitmap is disposed right after reading its size, releasing the file.
				using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(FileInfo.FullName))
				{
					// Stored as Size's text form, e.g. "{Width=32, Height=16}"; stays null when
					// loading fails.
					ImageSize = image.Size.ToString();
				}
			}
			catch
			{
				// Silent-fail OK if the image turns out to be something System.Drawing can't handle (should be very rare)
			}
		}

		protected override string ContentType { get { return "Image"; } }
	}

	public class WebServerGenericFileInfo : WebServerContentFileInfo, IWebServerGenericFileInfo
	{
		internal WebServerGenericFileInfo(FileInfo fi)
			: base(fi)
		{
		}
		protected override void ProcessFileContent()
		{
		}
		protected override string ContentType { get { return "Generic"; } }
	}

	/// <summary>
	/// Pairs a platform name with whether a layout targets it; ToString gives e.g. "WPF is not
	/// required".
	/// </summary>
	public class InterfaceLayoutPlatform
	{
		public string Platform { get; private set; }
		public bool IsTargeted { get; private set; }

		public InterfaceLayoutPlatform()
		{
		}

		public InterfaceLayoutPlatform(string platform, bool isTargeted)
		{
			this.Platform = platform;
			this.IsTargeted = isTargeted;
		}

		public override string ToString()
		{
			return string.Format("{0} is {1}required", Platform, IsTargeted ? string.Empty : "not ");
		}
	}

	/// <summary>
	/// One platform row of a control's support table; ToString gives e.g. "WPF is
	/// supported(WPF/X.xaml)".
	/// </summary>
	public class EditableObjectConfigPlatform
	{
		public string Platform { get; private set; }
		public bool IsSupported { get; private set; }
		public string ControlFileName { get; private set; }

		public EditableObjectConfigPlatform()
		{
		}

		public EditableObjectConfigPlatform(string platform, bool isSupported, string controlFileName)
		{
			this.Platform = platform;
			this.IsSupported = isSupported;
			this.ControlFileName = controlFileName;
		}

		public override string ToString()
		{
			var result = string.Format("{0} is {1}supported", Platform, IsSupported ? string.Empty : "not ");
			if (!string.IsNullOrEmpty(ControlFileName))
				result += "(" + ControlFileName + ")";

			return result;
		}
	}
}
