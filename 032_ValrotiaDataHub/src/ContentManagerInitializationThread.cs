using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valrotia.DataHub.lib;
using Valrotia.DataHub.Manager;
using Valrotia.DataHub.OPCXML;

namespace Valrotia.DataHub
{
	/// <summary>
	/// Runs once at startup: optionally migrates older user content, then creates and initializes
	/// the ContentManager and terminates itself.
	/// </summary>
	public class ContentManagerInitializationThread : ThreadClass
	{
		/// <summary>
		/// To avoid circular dependencies during initialization, cache
		/// created points until ContentManager fully initialized.
		/// </summary>
		private readonly PointCache<DataPoint> m_PointCache = new PointCache<DataPoint>();

		public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, Valrotia.DataPoint> referencePoints = null)
		{
			// Points requested during initialization are served from the local cache rather than
			// the manager, avoiding a circular dependency on ContentManager.
			return m_PointCache.LookupOrCreate(name, referencePoints);
		}
		
		public override DataPoint LookupExistingPoint(string name)
		{
		    return m_PointCache.Lookup(name);
		}
	
		public override void Run()
		{
			base.Run();

			SetTypeName("Content Manager");
			SetDescription("Handles Content Manager initialization");
			SetLabel("Content Manager Initialization");
			SetStatus("Starting");
			
			// Do not run when a Cloud configuration
			if (!IsCloudConfiguration)
			{
			    // Migrate any V8 user content
			    var updateSetting = GetSetting("Config.IsUpgrade");
			    // Migration runs only when Config.IsUpgrade is a nonzero int and
			    // Config.FileMajorVersion is an int below 9; a missing or non-int setting skips
			    // it.
			    if ((updateSetting is int) && ((int)updateSetting != 0))
			    {
			        var majorVersion = GetSetting("Config.FileMajorVersion");
			        if ((majorVersion is int) && ((int)majorVersion < 9))
			        {
			            CopyV8UserContentToWebConfig();
			        }
			    }
			}
			
			// Lower my priority
			System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.BelowNormal;

			// Get current web server root folder
			var rootPathPoint = RegisterPoint("Status:WebServer.Root");
			// Without the root point the ContentManager is never created or initialized, so the
			// cache processor thread keeps waiting on InitializationComplete.
			if (rootPathPoint != null)
			{
				var webRootPath = rootPathPoint.StrVal;
				ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Trace, "Content Manager: calling Initialize from ContentManagerInitializationThread");
				ContentManager.CreateInstance();
				
				// Null-conditional: if CreateInstance left no instance, Initialize is skipped
				// silently.
				ContentManager.InternalInstance?.Initialize(this, webRootPath, PluginClassInstance.m_ConfigDir);
			}
			else
			{
				DataHubLog(LogFacility.WebServer, LogLevel.Important, "Could not find web server root point");
			}

			// Done
			SelfTerminate();
        }
        
        /// <summary>
        /// Creates folders and parent folders as needed.
        /// </summary>
        /// <param name="folder">Folder path to create.</param>
        /// <returns>True if succeeded.</returns>
        private bool CreateFolder(string folder)
        {
            bool result = false;
            try
            {
                // Parents are created first by recursion; the loop re-checks existence so a folder
                // that already exists costs nothing, and a failure anywhere throws into the catch
                // below.
                while (!Directory.Exists(folder))
                {
                    CreateFolder(Path.GetDirectoryName(folder));
                    Directory.CreateDirectory(folder);
                }

                result = true;
            }
            catch (Exception ex)
            {
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error,
                    string.Format("Content Manager: Could not create WebView content folder: {0}: {1}", folder, ex.Message));
            }
            
            // False only when an exception was caught; callers then skip copying into that folder.
            return result;
        }
        
        /// <summary>
        /// Recursively copies the contents of the specified directory to an
        /// alternate folder. Any contained subfolders are copied in a like fashion.
        /// </summary>
        /// <param name="fromFolder">Source folder to copy from.</param>
        /// <param name="toFolder">Destination folder to copy contents to.</param>
        /// <param name="excludeFolders">List of folder names to exclude from copy.</param>
        /// <param name="excludeBase">True to exclude base (fromFolder) content files.</param>
        /// <param name="suffix">Extra sub folder name to add to toFolder when writing base files (no effect on subfolders).</param>
        private void CopyFolder(string fromFolder, string toFolder, List<string> excludeFolders,
            bool excludeBase = false, string suffix = null)
        {
            if (Directory.Exists(fromFolder))
            {
                var files = Directory.GetFiles(fromFolder);
                var folders = Directory.GetDirectories(fromFolder);
                // An empty source folder is skipped entirely, so no empty destination folder is
                // created for it.
                if ((files.Any()) || (folders.Any()))
                {
                    if (!excludeBase)
                    {
                        var toWriteFolder = toFolder;
                        if (!string.IsNullOrEmpty(suffix))
                        {
                            // Suffix applies only to files directly in fromFolder, but is passed
                            // unchanged to every recursive call, so each nested level also writes
                            // its files into its own suffix subfolder.
                            toWriteFolder = Path.Combine(toWriteFolder, suffix);
                        }
                        
                        // Copy any source file files to destination (do not overwrite)
                        foreach (var fileName in files)
                        {
                            var name = Path.GetFileName(fileName);
                            var toFileName = Path.Combine(toWriteFolder, name);
                            // Existing destination files are never overwritten, so running the
                            // migration again only fills gaps.
                            if (!File.Exists(toFileName))
                            {
                                // The destination folder is created lazily, only when there is at
                                // least one file to copy.
                                if ((Directory.Exists(toWriteFolder)) || (CreateFolder(toWriteFolder)))
                                {
                                    try
                                    {
                                        File.Copy(fileName, toFileName);
                                    }
                                    catch (Exception ex)
                                    {
                                        ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error,
                                            string.Format("Content Manager: Could not create file: {0}: {1}", toFileName, ex.Message));
                                    }
                                }
                            }
                        }
                    }

					// Copy any source sub-folders to destination (recursively)
                    foreach (var folderName in folders)
                    {
                        var childName = Path.GetFileName(folderName);
                        // Exclusion matches the immediate child folder name, case-insensitively,
                        // at every depth, since the same list is passed down.
                        if (excludeFolders.FirstOrDefault(x => x.Equals(childName, StringComparison.InvariantCultureIgnoreCase)) == null)
                        {
                            var toChildFolder = Path.Combine(toFolder, childName);
                            // Recursive calls always pass excludeBase false, so excludeBase only
                            // suppresses files at the top level.
                            CopyFolder(folderName, toChildFolder, excludeFolders, false, suffix);
                        }
                    }
                }
            }
        }

		private void CopyV8UserContentToWebConfig()
		{
			string serverFolderPath = "Plugin\\WebServer\\html\\Silverlight";
			string installFolder = PluginClassInstance.m_InstallDir;
			string v8Folder = null;
			
			var pf86 = Environment.ExpandEnvironmentVariables("%ProgramFiles(x86)%");
			// A missing setting converts to false.
			bool iswin32 = Convert.ToBoolean(GetSetting("System.IsWindows32"));
			if (string.IsNullOrEmpty(pf86))
			{
				pf86 = Environment.ExpandEnvironmentVariables("%ProgramFiles%");
			}
			if (string.IsNullOrEmpty(pf86))
			{
				// Last-resort default when neither environment variable expands; with iswin32 true
				// the plain Program Files folder is used.
				pf86 = iswin32 ? @"C:\Program Files" : @"C:\Program Files (x86)";
			}
		
			// First, try DataHub 32-bit-configured relative to this 64-bit DataHub
			if (installFolder.ToLower().Contains(@"program files\"))
			{
				// The whole path is lowercased here; Windows paths are case-insensitive so the
				// lookup still works.
				installFolder = installFolder.ToLower().Replace(@"program files\",
					iswin32 ? @"program files\" : @"program files (x86)\");
				
				if (Directory.Exists(Path.Combine(installFolder, serverFolderPath)))
				{
					v8Folder = Path.Combine(installFolder, serverFolderPath);
				}
			}
			
			if (v8Folder == null)
			{
				// Next, try standard publisher and product name
				installFolder = Path.Combine(pf86, PluginClassInstance.m_Publisher, PluginClassInstance.m_ProductName);
				
				if (Directory.Exists(Path.Combine(installFolder, serverFolderPath)))
				{
					v8Folder = Path.Combine(installFolder, serverFolderPath);
				}
			}
			
			
			if (v8Folder == null)
			{
				// Finally, just use this DataHub instance
				installFolder = PluginClassInstance.m_InstallDir;
				if (Directory.Exists(Path.Combine(installFolder, serverFolderPath)))
				{
					v8Folder = Path.Combine(installFolder, serverFolderPath);
				}
			}
			
			// See if we actually found V8 folder content
			if (v8Folder != null)
			{ 
				CopyV8UserContentToWebConfig(v8Folder);
			}
		}
		
		private void CopyV8UserContentToWebConfig(string v8Folder)
		{
			// Users is excluded from the Pages copy because per-user pages are copied separately
			// below into each user's own folder.
			var excludePages = new List<string>{"Valrotia", "Users"};
			var excludeSlView = new List<string>{"Valrotia", "Telerik", "Microsoft"};
			var excludeHtml5View = new List<string>{"Template"};
			var emptyList = new List<string>();
			var excludeSymbols = new List<string>{"Valrotia V1.0", "Symbol Factory V1.0"};
			var orgFolder = Path.Combine(PluginClassInstance.m_ConfigDir,
				"WebContent\\Content\\Organizations\\Local");

			CopyFolder(Path.Combine(v8Folder, "Pages"), Path.Combine(orgFolder, "Pages"), excludePages, false, null);
			// excludeBase true: top-level Branding files are not copied, only its subfolders other
			// than Template.
			CopyFolder(Path.Combine(v8Folder, "Branding"), Path.Combine(orgFolder, "Branding"), excludeHtml5View, true, null);
			
			// Copy the Silverlight-specific files
			CopyFolder(Path.Combine(v8Folder, "ControlAssemblies"), Path.Combine(orgFolder, "ControlAssemblies"), excludeSlView, false, "Silverlight");
			CopyFolder(Path.Combine(v8Folder, "Controls"), Path.Combine(orgFolder, "Controls"), excludeSlView, false, "Silverlight");
			CopyFolder(Path.Combine(v8Folder, "Images"), Path.Combine(orgFolder, "Images"), excludeSlView, false, null);
			CopyFolder(Path.Combine(v8Folder, "Media"), Path.Combine(orgFolder, "Media"), excludeSlView, false, null);
			CopyFolder(Path.Combine(v8Folder, "Scripts"), Path.Combine(orgFolder, "Scripts"), excludeSlView, false, null);
			
			// Copy the symbols files
			CopyFolder(Path.Combine(v8Folder, "Symbols"), Path.Combine(orgFolder, "Symbols"), excludeSymbols, false, null);


			// Example: <v8>\Pages\Users\alice is copied to
			// <config>\WebContent\Content\Organizations\Local\Users\alice\Pages.
			var v8PagesFolder = Path.Combine(v8Folder, "Pages\\Users");
			if (Directory.Exists(v8PagesFolder))
			{
				foreach (var userName in Directory.GetDirectories(v8PagesFolder))
				{
					var pageName = Path.GetFileName(userName);
					var webPagesFolder = Path.Combine(orgFolder, "Users", pageName, "Pages");
					CopyFolder(Path.Combine(v8PagesFolder, pageName), webPagesFolder, emptyList, false, null);
				}
			}
		}

        /// <summary>
		/// Override OnTerminate to clean up any resources allocated by 'Initialize'.
		/// IMPORTANT: avoid throwing exceptions from any code called within this method.
		/// </summary>
		public override void OnTerminate()
		{
			base.OnTerminate();
		}
	}
}
