/*
 * Copies user content left by an older install into the web configuration folder during an
 * upgrade, then sets up the content manager and keeps it tied to the web server root point. Run
 * works in a fixed order: the upgrade check and copy, then a lower thread priority, then
 * initialization. Initialization registers the root point, creates the content manager singleton,
 * initializes it with the root path and ConfigDir, and reinitializes it whenever the point
 * changes. Termination stops the manager's processing timer. Point lookups for this thread go
 * through a private PointCache.
 */
using System;
using System.IO;
using System.Threading;
using System.Linq;
using System.Collections.Generic;

namespace Valrotia.DataHub
{
    /// <summary>
    /// ContentManagerThread continues the initialization of the ContentManager in a dedicated thread
    /// </summary>
    public class ContentManagerThread
        : Valrotia.ThreadClass
    {
        /// <summary>
        /// Per-thread store of data points that backs both point lookup overrides at the bottom of
        /// the class.
        /// </summary>
        private PointCache<DataPoint> m_PointCache = new PointCache<DataPoint>();

        /// <summary>
        /// The <see cref="ContentManagerThread"/> constructor.
        /// This does not construct the main Content Manager, that will be done in the Run function.
        /// </summary>
        public ContentManagerThread()
            : base()
        {
        }

        /// <summary>
        /// The main thread function.
        /// The thread remains in this function until shutdown or termination of the plugin.
        /// </summary>
        public override void Run()
        {
            base.Run();

            // Set the status of the thread task
            SetTypeName("Content Manager");
            SetDescription("Maintains a cache of web content file information");
            SetStatus("Starting");

            SetLabel("Upgrade Check");
            // The upgrade copy finishes before the priority drop and before
            // ContentManager.Initialize is called, so the copied files are already in the config
            // folder when the manager is first initialized.
            PerformUpgradeCheck();

            Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;

            SetLabel("Initialization");
            PerformInitialization();

            // Run returns after this label is set; all later work happens in the root point's
            // OnChanged handler and in the content manager itself.
            SetLabel("Cache Processor");
        }

        private void PerformUpgradeCheck()
        {
            // The copy runs only when all of these hold: the configuration is not a cloud one,
            // Config.IsUpgrade is a nonzero int, and Config.FileMajorVersion is an int below 9. A
            // setting of any other type skips the copy.
            if (!IsCloudConfiguration)
            {
                object obj = GetSetting("Config.IsUpgrade");
                if ((obj is int) && ((int)obj != 0))
                {
                    object current_major = GetSetting("Config.FileMajorVersion");
                    if ((current_major is int) && ((int)current_major < 9))
                    {
                        CopyV8UserContentToWebConfig();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the folder exists or was created, and false after logging an error;
        /// callers use this to decide whether to attempt a file copy.
        /// </summary>
        private bool CreateFolder(string folder)
        {
            bool result = false;
            try
            {
                while (!Directory.Exists(folder))
                {
                    // Creating the parent first builds the whole missing chain one level at a
                    // time; for example, for A\B\C with only A present, B is created before C.
                    CreateFolder(Path.GetDirectoryName(folder));
                    Directory.CreateDirectory(folder);
                }
                result = true;
            }
            catch (Exception ex)
            {
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, $"Content Manager: Could not create WebView content folder: {folder}: {ex.Message}");
            }
            return result;
        }

        /// <summary>
        /// Copies files recursively without overwriting. An existing target file is left untouched,
        /// and an empty source folder creates nothing at the target. excludeFolders is matched
        /// case-insensitively against child folder names at every depth. excludeBase skips only the
        /// files directly in fromFolder; children are always copied with excludeBase false. Files
        /// are placed in toFolder\suffix while child folders go to toFolder\childName, and the
        /// suffix is carried down. For example, Controls\Acme\a.dll with suffix Silverlight lands
        /// in Controls\Acme\Silverlight\a.dll.
        /// </summary>
        private void CopyFolder(string fromFolder, string toFolder, List<string> excludeFolders, bool excludeBase = false, string suffix = null)
        {
            if (Directory.Exists(fromFolder))
            {
                var files = Directory.GetFiles(fromFolder);
                var folders = Directory.GetDirectories(fromFolder);
                if ((files.Length != 0) || (folders.Length != 0))
                {
                    if (!excludeBase)
                    {
                        string fromToFolder = toFolder;
                        if (!string.IsNullOrEmpty(suffix))
                        {
                            fromToFolder = Path.Combine(fromToFolder, suffix);
                        }
                        // add files to toFolder
                        foreach (var file in files)
                        {
                            string fileName = Path.GetFileName(file);
                            string toFileName = Path.Combine(fromToFolder, fileName);
                            // The target folder is created only when there is a file to place in
                            // it, and a failed creation skips that file without logging a copy
                            // error.
                            if (!File.Exists(toFileName) && (Directory.Exists(fromToFolder) || CreateFolder(fromToFolder)))
                            {
                                try
                                {
                                    // A failure on one file is logged and the loop moves on, so a
                                    // single bad file does not stop the rest of the copy.
                                    File.Copy(file, toFileName);
                                }
                                catch (Exception ex)
                                {
                                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, $"Content Manager: Could not create file: {toFileName}: {ex.Message}");
                                }
                            }
                        }
                    }
                    foreach (var folder in folders)
                    {
                        string childName = Path.GetFileName(folder);
                        if (excludeFolders.FirstOrDefault(x => x.Equals(childName, StringComparison.InvariantCultureIgnoreCase)) == null)
                        {
                            string fromChild = folder;
                            string toChild = Path.Combine(toFolder, childName);
                            CopyFolder(fromChild, toChild, excludeFolders, excludeBase: false, suffix: suffix);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks for the old Silverlight content folder in three places and stops at the first that
        /// exists: the install directory rewritten for the 32-bit Program Files folder, then
        /// ProgramFiles32\Publisher\ProductName, then the install directory unchanged. If none is
        /// found, nothing is copied.
        /// </summary>
        private void CopyV8UserContentToWebConfig()
        {
            string v8src = @"Plugin\WebServer\html\Silverlight";
            string v8folder = PluginClassInstance.m_InstallDir;
            string v8found = null;
            string programFiles32 = Environment.ExpandEnvironmentVariables("%ProgramFiles(x86)%");
            bool is32bitWindows = Convert.ToBoolean(GetSetting("System.IsWindows32"));
            // The Program Files path falls back from %ProgramFiles(x86)% to %ProgramFiles%, then
            // to a hard-coded path chosen by the System.IsWindows32 setting, each time only if the
            // previous result is empty.
            if (string.IsNullOrEmpty(programFiles32))
            {
                programFiles32 = Environment.ExpandEnvironmentVariables("%ProgramFiles%");
            }
            if (string.IsNullOrEmpty(programFiles32))
            {
                programFiles32 = is32bitWindows ? @"C:\Program Files" : @"C:\Program Files (x86)";
            }
            if (v8folder.ToLowerInvariant().Contains("program files"))
            {
                // The whole path is lower-cased so the match is case-insensitive. On 64-bit
                // Windows, "...\program files\vendor" becomes "...\program files (x86)\vendor"; a
                // path already under "program files (x86)\" does not contain "program files\" and
                // stays unchanged.
                v8folder = v8folder.ToLowerInvariant().Replace(@"program files\", is32bitWindows ? @"program files\" : @"program files (x86)\");
                if (Directory.Exists(Path.Combine(v8folder, v8src)))
                {
                    v8found = Path.Combine(v8folder, v8src);
                }
            }
            if (v8found == null)
            {
                v8folder = Path.Combine(programFiles32, PluginClassInstance.m_Publisher, PluginClassInstance.m_ProductName);
                if (Directory.Exists(Path.Combine(v8folder, v8src)))
                {
                    v8found = Path.Combine(v8folder, v8src);
                }
            }
            if (v8found == null)
            {
                v8folder = PluginClassInstance.m_InstallDir;
                if (Directory.Exists(Path.Combine(v8folder, v8src)))
                {
                    v8found = Path.Combine(v8folder, v8src);
                }
            }
            if (v8found != null)
            {
                CopyV8UserContentToWebConfig(v8found);
            }
        }

        /// <summary>
        /// Each old content area is mapped to the same name under the config folder's
        /// WebContent\Content\Organizations\Local, each with its own exclusion list.
        /// </summary>
        private void CopyV8UserContentToWebConfig(string v8Folder)
        {
            // "Users" is left out of the Pages copy because each user's pages are copied below
            // into Users\<name>\Pages.
            var excludePages = new List<string>() { "Valrotia", "Users" };
            var excludeBranding = new List<string>() { "Valrotia", "Telerik", "Microsoft" };
            var excludeBrandingOnly = new List<string>() { "Template" };
            var excludeUsers = new List<string>() { };
            var excludeSymbols = new List<string>() { "Valrotia V1.0", "Symbol Factory V1.0" };
            string dstContentFolder = Path.Combine(PluginClassInstance.m_ConfigDir, @"WebContent\Content\Organizations\Local");

            CopyFolder(Path.Combine(v8Folder, "Pages"), Path.Combine(dstContentFolder, "Pages"), excludePages);
            // excludeBase skips the files directly under Branding, so only subfolders other than
            // Template are copied.
            CopyFolder(Path.Combine(v8Folder, "Branding"), Path.Combine(dstContentFolder, "Branding"), excludeBrandingOnly, excludeBase: true);
            // Control assemblies and controls get the Silverlight suffix, so their files end up in
            // a Silverlight subfolder at each level.
            CopyFolder(Path.Combine(v8Folder, "ControlAssemblies"), Path.Combine(dstContentFolder, "ControlAssemblies"), excludeBranding, suffix: "Silverlight");
            CopyFolder(Path.Combine(v8Folder, "Controls"), Path.Combine(dstContentFolder, "Controls"), excludeBranding, suffix: "Silverlight");
            CopyFolder(Path.Combine(v8Folder, "Images"), Path.Combine(dstContentFolder, "Images"), excludeBranding);
            CopyFolder(Path.Combine(v8Folder, "Media"), Path.Combine(dstContentFolder, "Media"), excludeBranding);
            CopyFolder(Path.Combine(v8Folder, "Scripts"), Path.Combine(dstContentFolder, "Scripts"), excludeBranding);
            CopyFolder(Path.Combine(v8Folder, "Symbols"), Path.Combine(dstContentFolder, "Symbols"), excludeSymbols);

            // Copy user pages...
            string usersFolder = Path.Combine(v8Folder, "Pages", "Users");
            if (Directory.Exists(usersFolder))
            {
                // Each user folder name becomes the destination user name, and nothing is excluded
                // inside it.
                foreach (string userFolder in Directory.GetDirectories(usersFolder))
                {
                    string userName = Path.GetFileName(userFolder);
                    string destFolder = Path.Combine(dstContentFolder, "Users", userName, "Pages");
                    CopyFolder(Path.Combine(usersFolder, userName), destFolder, excludeUsers);
                }
            }
        }

        /// <summary>
        /// Throws ContentManagerException when the root point cannot be registered; because Run
        /// calls this last, the exception ends Run.
        /// </summary>
        private void PerformInitialization()
        {
            // Singleton
            var m_WebServerRootPathPoint = RegisterPoint("Status:WebServer.Root");
            if (m_WebServerRootPathPoint != null)
            {
                // The singleton must exist before Initialize is called, since Initialize and the
                // change handler both reach it through InternalInstance.
                ContentManager.CreateInstance(this);
                String dir = m_WebServerRootPathPoint?.StrVal;
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Debug, "Content Manager: calling Initialize (with ConfigDir)");
                ContentManager.InternalInstance?.Initialize(dir, PluginClassInstance.m_ConfigDir);
                // NOTE: don't change DataHub defined paths ('ConfigDir','DataDir')...
                m_WebServerRootPathPoint.OnChanged += new DataPointBase.OnChangeDelegate(delegate (DataPointBase p, PointVQT previous, ChangeFlags flags)
                {
                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Debug, $"Content Manager: calling Initialize (per {m_WebServerRootPathPoint.Name} OnChanged [{m_WebServerRootPathPoint.getQualityString()}])");
                    // Later root changes pass null for the config directory, so only the web root
                    // is replaced while the directory from the first call is kept.
                    ContentManager.InternalInstance?.Initialize(p.StrVal, null);
                });
            }
            else
            {
                throw new ContentManagerException($"{this.GetType().Name} initialization failed: WebServerRootPath is null and unable to RegisterPoint({"Status:WebServer.Root"})");
            }
        }

        /// <summary>
        /// Function called by Valrotia DataHub because the plugin is being terminated. The content
        /// files are no longer processed.
        /// </summary>
        public override void OnTerminate()
        {
            // The processing timer is stopped before the base termination runs.
            ContentManager.InternalInstance?.StopContentProcessingTimer();
            base.OnTerminate();
        }

        #region ThreadClass overrrides

        /// <summary>
        /// Return the point for the specified name, or null.
        /// </summary>
        /// <param name="name">The name of the point to look up</param>
        /// <param name="referencePoints">A list of pre-defined points to reference first before creating an external point</param>
        /// <returns></returns>
        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            // Lookups and creations go to this thread's own cache; whether the reference points
            // are used is left to PointCache.
            return m_PointCache.LookupOrCreate(name, referencePoints);
        }

        /// <summary>
        /// Return the point for the specified name, or null.
        /// </summary>
        /// <param name="name">The name of the point to look up</param>
        /// <returns></returns>
        public override DataPoint LookupExistingPoint(string name)
        {
            return m_PointCache.Lookup(name);
        }

        #endregion

    }
}
