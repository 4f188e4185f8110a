using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Valrotia.DataHub.Security;
using Valrotia.DataHub.Serialization;

namespace Valrotia.DataHub
{
    /// <summary>
    /// Provides utility methods for querying the contents of the server repository.
    /// </summary>
    public static class ContentOperations
    {
        #region Methods (6)

        /// <summary>
        /// Gets a serializable container of all of the pages on the given platform that the user
        /// has permission to view.
        /// </summary>
        /// <param name="principal">The user for whom to evaluate permissions.</param>
        /// <param name="hostOrganizationName">The name of the organization to which this Server Host Repository belongs.</param>
        /// <param name="platform">The platform for which pages should be included.</param>
        /// <param name="acceptNullPrincipal">If true, return all matching pages if no principal is provided</param>
        /// <returns>Serializable container of pages</returns>
        public static SerializablePageList GetPageList(IDataHubPrincipal principal, string hostOrganizationName, string platform, bool acceptNullPrincipal = false)
        {
            SerializablePageList serializedPageList = new SerializablePageList();
            // Any other principal type, or a null principal without acceptNullPrincipal, gets an
            // empty list and no User name.
            if (principal is IUserProfile || (principal == null && acceptNullPrincipal))
            {
                string personalFolder = null;
                // Without a profile, personalFolder stays null and no page can count as personal.
                if (principal is IUserProfile)
                {
                    serializedPageList.User = principal.Identity.FullUserName;
                    personalFolder = (principal as IUserProfile).GetPersonalFolder(WebServerFileContentType.WebPage);
                }

                IEnumerable<IWebServerContentFileInfo> webServerContentFileInfo = ManagerAccessor.ContentManager.GetWebServerContentFileInfo(WebServerFileContentType.WebPage);
                List<SerializablePageFileInfo> serializedPageFileInfoList = new List<SerializablePageFileInfo>();
                if (webServerContentFileInfo != null)
                {
                    IEnumerable<IWebServerPageFileInfo> webServerPagesFileInfo = webServerContentFileInfo.OfType<IWebServerPageFileInfo>();

                    // get web server pages, set to resolve duplicate pages by relevancy, and set
                    // to filter by platform
                    IEnumerable<IWebServerContentFileInfo> wsPageFileInfos = 
                        WebServerContentFileInfo.OrderByMostRelevantFirst(string.IsNullOrWhiteSpace(platform) ? 
                            webServerPagesFileInfo : webServerPagesFileInfo.Where(p => p.TargetsPlatform(platform)));

                    // The cast to the concrete class throws if an item implements the page
                    // interface without inheriting WebServerContentFileInfo.
                    foreach (WebServerContentFileInfo pageFileInfo in wsPageFileInfos.OfType<IWebServerPageFileInfo>())
                    {
                        if (!(pageFileInfo is WebServerPageFileInfo))
                        {
                            continue;
                        }

                        bool userHasPermissionToFile = false;
                        if (principal != null)
                        {
                            // Both read permission and view-page permission are needed; read
                            // access alone does not list a page.
                            userHasPermissionToFile = principal.HasWebPermission(pageFileInfo.Folder, "WebContent_Read", false) &&
                                                        principal.HasWebPermission(pageFileInfo.Folder, "WebRunMode_ViewPage", false);
                        }
                        else if (acceptNullPrincipal)
                        {
                            userHasPermissionToFile = true;
                        }

                        // The personal folder counts even without permissions, so a user always
                        // sees their own pages unless they belong to a foreign organization.
                        bool isPersonalFile = !string.IsNullOrEmpty(personalFolder) && pageFileInfo.Folder.StartsWith(personalFolder, System.StringComparison.InvariantCultureIgnoreCase);
                        // A null hostOrganizationName turns off the organization check, so content
                        // from any organization can be listed.
                        bool isForeignOrganization = (hostOrganizationName != null && pageFileInfo.IsContentOrganization && !pageFileInfo.OrganizationName.Equals(hostOrganizationName, System.StringComparison.InvariantCultureIgnoreCase));

                        if ((userHasPermissionToFile || isPersonalFile) && !isForeignOrganization)
                        {
                            SerializablePageFileInfo serializedPage = new SerializablePageFileInfo(pageFileInfo as WebServerPageFileInfo, isPersonalFile);
                            // The first entry for a folder and file name wins, compared
                            // case-insensitively; because the input is ordered most relevant
                            // first, this keeps the most relevant duplicate.
                            if (!serializedPageFileInfoList.Any(fi => serializedPage.Folder.Equals(fi.Folder, System.StringComparison.InvariantCultureIgnoreCase) &&
                                                                        serializedPage.FileName.Equals(fi.FileName, System.StringComparison.InvariantCultureIgnoreCase)))
                            {
                                serializedPageFileInfoList.Add(serializedPage);
                            }
                        }
                    }
                }
                // Relevance order is dropped here; the result is sorted by folder and then by file
                // name.
                serializedPageList.Items = serializedPageFileInfoList.OrderBy(fi => fi.Folder).ThenBy(fi => fi.FileName).ToList();
            }
            else
            {
                serializedPageList.Items = new List<SerializablePageFileInfo>();
            }

            return serializedPageList;
        }

        /// <summary>
        /// Gets a serializable container of all of the controls on the given platform that the user
        /// has permission to view.
        /// </summary>
        /// <param name="principal">The user for whom to evaluate permissions.</param>
        /// <param name="hostOrganizationName">The name of the organization to which this Server Host Repository belongs.</param>
        /// <param name="platform">The platform for which controls should be included.</param>
        /// <param name="acceptNullPrincipal">If true, return all matching controls if no principal is provided</param>
        /// <returns>Serializable container of controls</returns>
        public static SerializableControlList GetControlList(IDataHubPrincipal principal, string hostOrganizationName, string platform, bool acceptNullPrincipal = false)
        {
            SerializableControlList serializedList = new SerializableControlList();
            if (principal is IUserProfile || (principal == null && acceptNullPrincipal))
            {
                string personalFolder = null;
                if (principal is IUserProfile)
                {
                    serializedList.User = principal.Identity.FullUserName;
                    personalFolder = (principal as IUserProfile).GetPersonalFolder(WebServerFileContentType.PageControl);
                }

                // The control definitions are cached as PageControl (XmlControl) content.
                IEnumerable<IWebServerContentFileInfo> webServerContentFileInfo = ManagerAccessor.ContentManager.GetWebServerContentFileInfo(WebServerFileContentType.PageControl);
                List<SerializableControlFileInfo> controlFileInfoList = new List<SerializableControlFileInfo>();
                if (webServerContentFileInfo != null)
                {
                    // Every platform value is passed through, including null or empty, unlike
                    // pages, where a blank platform skips the filter.
                    IEnumerable<IWebServerControlFileInfo> webServerControlsFileInfo = 
                        webServerContentFileInfo.OfType<IWebServerControlFileInfo>().Where(c => c.SupportsPlatform(platform));

                    // order the platform's controls so that duplicates resolve by relevancy
                    IEnumerable<IWebServerContentFileInfo> wsControlFileInfos =
                        WebServerContentFileInfo.OrderByMostRelevantFirst(webServerControlsFileInfo);

                    foreach (IWebServerControlFileInfo controlFileInfo in wsControlFileInfos.OfType<IWebServerControlFileInfo>())
                    {
                        // Controls need only read permission. A null principal has permission
                        // here only when acceptNullPrincipal is set.
                        bool userHasPermissionToFile = (principal != null ? principal.HasWebPermission(controlFileInfo.Folder, "WebContent_Read", false) : acceptNullPrincipal);
                        bool isPersonalFile = !string.IsNullOrEmpty(personalFolder) && controlFileInfo.Folder.StartsWith(personalFolder, System.StringComparison.InvariantCultureIgnoreCase);
                        bool isForeignOrganization = (hostOrganizationName != null && controlFileInfo.IsContentOrganization && !controlFileInfo.OrganizationName.Equals(hostOrganizationName, System.StringComparison.InvariantCultureIgnoreCase));
                        
                        
                        if ((userHasPermissionToFile || isPersonalFile) && !isForeignOrganization)
                        {
                            // With a null principal no organization name is passed.
                            string controlFileFolder = controlFileInfo.GetControlFileFolder(principal != null ? principal.Identity.OrganizationName : null, platform);
                            // A control that gives no folder for this organization and platform is
                            // left out entirely.
                            if (!string.IsNullOrEmpty(controlFileFolder))
                            {
                                SerializableControlFileInfo serializedControl = new SerializableControlFileInfo(controlFileInfo, isPersonalFile, controlFileFolder);
                                // Controls are de-duplicated by ControlID alone, ignoring case, so
                                // one ID appears once even if it sits in several folders.
                                if (!controlFileInfoList.Any(fi => serializedControl.ControlID.Equals(fi.ControlID, System.StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    controlFileInfoList.Add(serializedControl);
                                }
                            }
                        }
                    }
                }    
                
                serializedList.Items = controlFileInfoList.OrderBy(fi => fi.Folder).ThenBy(fi => fi.FileName).ToList();
            }
            else
            {
                serializedList.Items = new List<SerializableControlFileInfo>();
            }

            return serializedList;
        }

        /// <summary>
        /// Gets a serializable container of all of the generic items of the requested content type that the user
        /// has permission to view.
        /// </summary>
        /// <param name="principal">The user for whom to evaluate permissions.</param>
        /// <param name="hostOrganizationName">The name of the organization to which this Server Host Repository belongs.</param>
        /// <param name="contentType">The content type to include in returned list</param>
        /// <param name="filter">The folder/filename filter string to apply for each content type as follows:<br />
        ///<list type="table">
        ///<listheader><term>Content Type</term><description>Filter</description></listheader>
        ///<item><term>WebServerFileContentType.ControlSupportFile</term><description>The folder of support files for a given control ID</description></item>
        ///<item><term>WebServerFileContentType.GlobalResource</term><description>File extension indicating global resource type to list, i.e. Commands or TextStrings</description></item>
        ///</list></param>
        /// <param name="acceptNullPrincipal">If true, return all matching items if no principal is provided</param>
        /// <returns>Serializable container of items</returns>
        public static SerializableContentItemList GetContentItemList(IDataHubPrincipal principal, string hostOrganizationName, WebServerFileContentType contentType, string filter = null, bool acceptNullPrincipal = false)
        {
            SerializableContentItemList serializedList = new SerializableContentItemList(contentType);
            if (principal is IUserProfile || (principal == null && acceptNullPrincipal))
            {
                string personalFolder = null;
                if (principal is IUserProfile)
                {
                    serializedList.User = principal.Identity.FullUserName;
                    personalFolder = (principal as IUserProfile).GetPersonalFolder(contentType);
                }

                IEnumerable<IWebServerContentFileInfo> webServerContentFileInfo = ManagerAccessor.ContentManager.GetWebServerContentFileInfo(contentType);
                List<SerializableContentItemFileInfo> serializedItemFileInfoList = new List<SerializableContentItemFileInfo>();

                if (webServerContentFileInfo != null)
                {
                    // order the items so that duplicates resolve by relevancy
                    IEnumerable<IWebServerContentFileInfo> wsItemFileInfos =
                        WebServerContentFileInfo.OrderByMostRelevantFirst(webServerContentFileInfo);

                    Regex regex = null;
                    switch (contentType)
                    {
                        case WebServerFileContentType.ControlSupportFile:
                            string controlSupportFolderPattern = string.Format(@".*/{0}/{1}/", "ControlAssemblies", filter);
                            regex = new Regex(controlSupportFolderPattern);
                            break;

                        case WebServerFileContentType.GlobalResource:
                            // The unescaped "." matches any character, so for example a "resx"
                            // filter matches names that begin with Commands or TextStrings, then
                            // any one character, then "resx".
                            string globalResourceFilePattern = string.Format(@"^(Commands|TextStrings).{0}", filter);
                            regex = new Regex(globalResourceFilePattern);
                            break;
                    }

                    

                    // Throws InvalidCastException for any item that is not a
                    // WebServerContentFileInfo, since foreach casts implicitly.
                    foreach (WebServerContentFileInfo itemFileInfo in wsItemFileInfos)
                    {
                        // matches chosen content type -- but for control support files or global resources, restrict by the filter
                        bool platformMatch;
                        // Only ControlSupportFile and GlobalResource are filtered by the regex;
                        // every other type uses no regex, so regex is null only where it is never
                        // read.
                        switch (contentType)
                        {
                            case WebServerFileContentType.ControlSupportFile:
                                platformMatch = regex.IsMatch(itemFileInfo.Folder);
                                break;
                            case WebServerFileContentType.GlobalResource:
                                platformMatch = regex.IsMatch(itemFileInfo.FileName);    
                                break;
                            default:
                                platformMatch = true;
                                break;
                        }

                        if (platformMatch)
                        { 
                            bool userHasPermissionToFile = false;

                            // Global resources ignore the principal: they are listed only when
                            // they sit under the common path, unless the file is personal.
                            if (contentType == WebServerFileContentType.GlobalResource)
                            {
                                userHasPermissionToFile = PathHelper.IsCommonPath(itemFileInfo.FullName);
                            }
                            else if (principal != null)
                            {
                                userHasPermissionToFile = principal.HasWebPermission(itemFileInfo.Folder, "WebContent_Read", false);
                            }
                            else if (acceptNullPrincipal)
                            {
                                userHasPermissionToFile = true;
                            }

                            bool isPersonalFile = !string.IsNullOrEmpty(personalFolder) && itemFileInfo.Folder.StartsWith(personalFolder, System.StringComparison.InvariantCultureIgnoreCase);
                            bool isForeignOrganization = (hostOrganizationName != null && itemFileInfo.IsContentOrganization && !itemFileInfo.OrganizationName.Equals(hostOrganizationName, System.StringComparison.InvariantCultureIgnoreCase));
                            
                            if ((userHasPermissionToFile || isPersonalFile) && !isForeignOrganization)
                            {
                                SerializableContentItemFileInfo serializedItem = new SerializableContentItemFileInfo(itemFileInfo, isPersonalFile);
                                if (!serializedItemFileInfoList.Any(fi => serializedItem.Folder.Equals(fi.Folder, System.StringComparison.InvariantCultureIgnoreCase) &&
                                                                            serializedItem.FileName.Equals(fi.FileName, System.StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    serializedItemFileInfoList.Add(serializedItem);
                                }
                            }
                        }
                    }
                }

                serializedList.Items = serializedItemFileInfoList.OrderBy(fi => fi.Folder).ThenBy(fi => fi.FileName).ToList();
            }
            else
            {
                serializedList.Items = new List<SerializableContentItemFileInfo>();
            }

            return serializedList;
        }

        /// <summary>
        /// Gets the contents of the default branding file from the server.
        /// </summary>
        /// <param name="sourceFolder">Folder in which the contents of the branding file were found, null if not found.</param>
        /// <returns>Contents of the file, or empty string if not found or other problem</returns>
        public static string GetBrandingData(out string sourceFolder)
        {
            // Null arguments skip the subfolder, project and area steps, leaving only the
            // organization and common Default folders.
            return GetBrandingFile(null, null, null, null, "Branding.xml", out sourceFolder);
        }

        /// <summary>
        /// Gets the contents of a branding file from the server, configured for the given organization, area, project, and subfolder.
        /// </summary>
        /// <param name="organization">Name of the organization whose branding file to retrieve, or null for none.</param>
        /// <param name="area">Name of the area to search for the file, if not found look in organization-level</param>
        /// <param name="project">Name of the project to search for the file, if not found look in area then organization-level</param>
        /// <param name="folder">The name of the sub-folder, if provided search before looking in central Default organization</param>
        /// <param name="sourceFolder">Folder in which the contents of the branding file were found, null if not found.</param>
        /// <returns>Contents of the file, or empty string if not found or other problem</returns>
        public static string GetBrandingData(string organization, string area, string project, string folder, out string sourceFolder)
        {
            return GetBrandingFile(organization, area, project, folder, "Branding.xml", out sourceFolder);
        }

        /// <summary>
        /// Gets the contents of the default LoginPage.xaml file from the server.
        /// </summary>
        /// <param name="sourceFolder">Folder in which the contents of the login page were found, null if not found.</param>
        /// <returns>Contents of the file, or empty string if not found or other problem</returns>
        public static string GetBrandedLoginPage(out string sourceFolder)
        {
            return GetBrandingFile(null, null, null, null, "LoginPage.xaml", out sourceFolder);
        }

        /// <summary>
        /// Gets the contents of a LoginPage.xaml file from the server, configured for the given organization, area, project, and subfolder.
        /// </summary>
        /// <param name="organization">Name of the organization whose branding file to retrieve, or null for none.</param>
        /// <param name="area">Name of the area to search for the file, if not found look in organization-level</param>
        /// <param name="project">Name of the project to search for the file, if not found look in area then organization-level</param>
        /// <param name="folder">The name of the sub-folder, if provided search before looking in central Default organization</param>
        /// <param name="sourceFolder">Folder in which the contents of the login page were found, null if not found.</param>
        /// <returns>Contents of the file, or empty string if not found or other problem</returns>
        public static string GetBrandedLoginPage(string organization, string area, string project, string folder, out string sourceFolder)
        {
            return GetBrandingFile(organization, area, project, folder, "LoginPage.xaml", out sourceFolder);
        }
        #endregion Methods

        #region Other Methods
        private static string GetBrandingFile(string organization, string area, string project, string folder, string fileName, out string sourceFolder)
        {
            // Outside a cloud configuration, a missing organization falls back to "Local"; in a
            // cloud configuration it stays null or empty.
            if (string.IsNullOrEmpty(organization) && !ManagerAccessor.IsCloudConfiguration)
            {
                organization = "Local";
            }

            string hostOrganizationRootFolderOnServer = PathHelper.GetOrganizationContentFolder(organization, WebServerFileContentType.WebImage);
            string commonFolderOnServer = PathHelper.GetCommonContentFolder(WebServerFileContentType.WebImage);
            FileInfo fiBranding = null;


            // Search for the branding in the following order:
            // 1. Last directory in the current hierarchy specified in the argument
            // 2. Project-level branding for this project
            // 3. Area-level branding for this area
            // 4. Organization-level Default for this organization
            // 5. Common Default folder

            //1. 
            if (!string.IsNullOrWhiteSpace(folder))
            {
                // For each level the organization folder is checked before the common folder.
                if (fiBranding == null && hostOrganizationRootFolderOnServer != null)    // organization-specific
                {
                    fiBranding = GetBrandingFileInfo(Path.Combine(hostOrganizationRootFolderOnServer, folder), fileName);
                }

                if (fiBranding == null && commonFolderOnServer != null)
                {
                    fiBranding = GetBrandingFileInfo(Path.Combine(commonFolderOnServer, folder), fileName);
                }
            }

            // 2.
            if (fiBranding == null)
            {
                // Project and area lookups run even when their names are null; whatever path
                // PathHelper returns for null is searched as given.
                fiBranding = GetBrandingFileInfo(PathHelper.GetProjectContentFolder(organization, area, project, WebServerFileContentType.WebImage), fileName);
            }

            // 3.
            if (fiBranding == null)
            {
                fiBranding = GetBrandingFileInfo(PathHelper.GetAreaContentFolder(organization, area, WebServerFileContentType.WebImage), fileName);
            }

            // 4.
            if (fiBranding == null && hostOrganizationRootFolderOnServer != null)    // organization-specific
            {
                fiBranding = GetBrandingFileInfo(Path.Combine(hostOrganizationRootFolderOnServer, "Default"), fileName);
            }

            // 5.
            if (fiBranding == null && commonFolderOnServer != null)  // common files
            {
                fiBranding = GetBrandingFileInfo(Path.Combine(commonFolderOnServer, "Default"), fileName);
            }

            string retVal;
            // Exists is checked again even though the content manager returned the file, so a file
            // deleted since then comes back as empty rather than throwing.
            if (fiBranding != null && fiBranding.Exists)
            {
                // Returns the web path of the folder where the file was found, so callers can
                // resolve relative references against the level that matched.
                sourceFolder = PathHelper.GetWebPathFromFilePath(fiBranding.Directory.FullName);
                using (StreamReader reader = fiBranding.OpenText())
                {
                    retVal = reader.ReadToEnd();
                }
            }
            else
            {
                sourceFolder = null;
                return string.Empty; // not found, bail...
            }

            return retVal;
        }

        /// <summary>
        /// Built with a forward slash, so the content manager receives a mixed-separator path when
        /// folder uses backslashes.
        /// </summary>
        private static FileInfo GetBrandingFileInfo(string folder, string fileName)
        {
            string sourceFile = string.Format(@"{0}/{1}", folder, fileName);
            // Looked up as Configuration content even though the folders come from WebImage
            // locations.
            return ManagerAccessor.ContentManager.GetFileInfoForContentFile(WebServerFileContentType.Configuration, sourceFile, false);
        }
        #endregion Other Methods
    }
}
